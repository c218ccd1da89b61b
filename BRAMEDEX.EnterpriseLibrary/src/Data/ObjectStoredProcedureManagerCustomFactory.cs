/*
 * Turns the StoredProcedureData entry of a given name into an ObjectStoredProcedure wrapped in an
 * ObjectStoredProcedureManager. Each mapping reference, at procedure level and under each cursor,
 * becomes a bare ObjectSqlMapping built from its ObjectId and Name. When a reference lists
 * overwrite bindings, these are copied into one primary table named "Overwrites". The result holds
 * only references, which ObjectQueryManager later resolves against full mappings from the
 * storage's sets. The manager, or null when no entry exists, is registered under the name and
 * returned.
 */
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;
using Microsoft.Practices.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    public class ObjectStoredProcedureManagerCustomFactory : ICustomFactory
    {
        public object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            ObjectStoredProcedureConfigurationView configurationView =
                new ObjectStoredProcedureConfigurationView(configurationSource);

            ObjectStoredProcedureManager createdObject = null;
            StoredProcedureData storedProcedureData = configurationView.GetStoredProcedureData(name);
            if (storedProcedureData != null)
            {
                ObjectStoredProcedure objectStoredProcedure = new ObjectStoredProcedure(name);

                // Name is reassigned from the configuration entry after the constructor has
                // already received the requested name.
                objectStoredProcedure.Name = storedProcedureData.Name;
                objectStoredProcedure.Mappings = new List<ObjectSqlMapping>();

                foreach (MappingReferenceData mappingReferenceData in storedProcedureData.Mappings)
                {
                    ObjectSqlMapping objectSqlMapping =
                        new ObjectSqlMapping(mappingReferenceData.ObjectId, mappingReferenceData.Name);
                    // A null OverwriteBindings collection means no table is added, while an empty
                    // one still adds an empty "Overwrites" table.
                    if (mappingReferenceData.OverwriteBindings != null)
                    {
                        ObjectSqlMappingTable objectSqlMappingTable = new ObjectSqlMappingTable("Overwrites");
                        objectSqlMappingTable.IsPrimary = true;

                        // PrimaryTableName carries the same literal as the table's name, and the
                        // table itself is flagged IsPrimary.
                        objectSqlMapping.PrimaryTableName = "Overwrites";
                        foreach (PropertyBindingOverwriteData overwriteData in mappingReferenceData.OverwriteBindings)
                        {
                            // Each overwrite copies Ignore, NullableValue and Direction as they
                            // are, with OutName going to OutputFieldName and InName to
                            // InputFieldName.
                            ObjectPropertySqlBinding binding = new ObjectPropertySqlBinding(overwriteData.Name);
                            binding.Ignore = overwriteData.Ignore;
                            binding.OutputFieldName = overwriteData.OutName;
                            binding.InputFieldName = overwriteData.InName;
                            binding.NullableValue = overwriteData.NullableValue;
                            binding.Direction = overwriteData.Direction;
                            objectSqlMappingTable.AddBinding(binding);
                        }

                        objectSqlMapping.AddTable(objectSqlMappingTable);
                    }

                    objectStoredProcedure.Mappings.Add(objectSqlMapping);
                }

                // Cursors is set to a new list even when the entry lists none, so the procedure
                // built here never carries a null Cursors.
                objectStoredProcedure.Cursors = new List<ObjectStoredProcedureCursor>();
                foreach (CursorMappingData cursorMappingData in storedProcedureData.Cursors)
                {
                    ObjectStoredProcedureCursor objectSqlMappingCursor = new ObjectStoredProcedureCursor(cursorMappingData.Name);
                    objectSqlMappingCursor.Mappings = new List<ObjectSqlMapping>();
                    // Cursor mappings go through the same steps as the procedure-level mappings
                    // above, including the "Overwrites" table.
                    foreach (MappingReferenceData mappingReferenceData in cursorMappingData.Mappings)
                    {
                        ObjectSqlMapping objectSqlMapping = new ObjectSqlMapping(mappingReferenceData.ObjectId, mappingReferenceData.Name);
                        if (mappingReferenceData.OverwriteBindings != null)
                        {
                            ObjectSqlMappingTable objectSqlMappingTable = new ObjectSqlMappingTable("Overwrites");
                            objectSqlMappingTable.IsPrimary = true;

                            objectSqlMapping.PrimaryTableName = "Overwrites";
                            foreach (PropertyBindingOverwriteData overwriteData in mappingReferenceData.OverwriteBindings)
                            {
                                ObjectPropertySqlBinding binding = new ObjectPropertySqlBinding(overwriteData.Name);
                                binding.Ignore = overwriteData.Ignore;
                                binding.OutputFieldName = overwriteData.OutName;
                                binding.InputFieldName = overwriteData.InName;
                                binding.NullableValue = overwriteData.NullableValue;
                                binding.Direction = overwriteData.Direction;
                                objectSqlMappingTable.AddBinding(binding);
                            }

                            objectSqlMapping.AddTable(objectSqlMappingTable);
                        }

                        objectSqlMappingCursor.Mappings.Add(objectSqlMapping);
                    }

                    // Cursors keep configuration order, which ObjectQueryManager matches
                    // one-to-one with the result sets after the first.
                    objectStoredProcedure.Cursors.Add(objectSqlMappingCursor);
                }
                createdObject =
                    new ObjectStoredProcedureManager(objectStoredProcedure);
            }
            RegisterObject(context, name, createdObject);
            return createdObject;
        }

        /// <summary>
        /// Same registration as the storage factory: the manager is added under its type and name
        /// only when the locator holds a lifetime container.
        /// </summary>
        private void RegisterObject(IBuilderContext context, string name, ObjectStoredProcedureManager createdObject)
        {
            if (context.Locator != null)
            {
                ILifetimeContainer container = context.Locator.Get<ILifetimeContainer>(typeof(ILifetimeContainer), SearchMode.Local);
                if (container != null)
                {
                    context.Locator.Add(new DependencyResolutionLocatorKey(typeof(ObjectStoredProcedureManager), name), createdObject);
                    container.Add(createdObject);
                }
            }

        }
    }
}
