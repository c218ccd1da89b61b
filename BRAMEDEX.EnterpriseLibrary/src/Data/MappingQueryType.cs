namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// The kind of statement a mapping builds.
    /// </summary>
    public enum MappingQueryType
    {
        Select,
        Insert,
        Update,
        Delete
    }
}
