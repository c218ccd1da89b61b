/*
 * Holds one ObjectStoredProcedure for the custom factory named in the attribute to hand out;
 * nothing can replace it after construction.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Manager class for the ObjectStoredProcedureManagerCustomFactory.
    /// </summary>
    [CustomFactory(typeof(ObjectStoredProcedureManagerCustomFactory))]
    public class ObjectStoredProcedureManager
    {
        ObjectStoredProcedure storedProcedure;

        /// <summary>
        /// Internal, so only code in this assembly can create a manager.
        /// </summary>
        internal ObjectStoredProcedureManager(ObjectStoredProcedure storedProcedure)
        {
            this.storedProcedure = storedProcedure;
        }

        public ObjectStoredProcedure StoredProcedure
        {
            get { return storedProcedure; }
        }
    }
}
