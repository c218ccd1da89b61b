namespace BRAMEDEX.EnterpriseLibrary.Common.Logging
{
    /// <summary>
    /// The level of a log entry; LoggingObjectBase.GetLevelCategoryName gives its category.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Information,
        Warning,
        Error
    }
}
