/*
 * Builds an ObjectSqlMappingManager from configuration as an Enterprise Library custom factory.
 * CreateObject looks up the named mapping and, for each object it lists, calls GetMappingQuery.
 * That method instantiates the mapping's query builder from its type name, and GetObjectSqlMapping
 * then turns the object's tables and property bindings into an ObjectSqlMapping, following RefType
 * references recursively into sub-mappings. The filled manager is registered with the builder
 * context's locator and lifetime container, then returned.
 */
using System;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder;

using BRAMEDEX.EnterpriseLibrary.Common.Logging;
using BRAMEDEX.EnterpriseLibrary.Data;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    public class ObjectSqlMappingManagerCustomFactory : ICustomFactory
    {
        #region ICustomFactory Members

        /// <summary>
        /// When no mapping data is found for the name, an empty manager is still registered and
        /// returned. Objects whose mapping comes back null are left out of the manager.
        /// </summary>
        public object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            ObjectSqlMappingConfigurationView view = new ObjectSqlMappingConfigurationView(configurationSource);
            ObjectSqlMappingManager createdObject = new ObjectSqlMappingManager();

            MappingQueryData mappingData = view.GetMappingQueryData(name);
            if (mappingData != null)
            {
                foreach (ObjectMappingData objectData in mappingData.Objects)
                {
                    // Each object gets its own call, so a new query builder instance is created
                    // per object and mappings are not shared between top-level objects.
                    ObjectSqlMapping objSqlMapping = GetMappingQuery(view, mappingData.Name, objectData.Name);
                    if (objSqlMapping != null)
                    {
                        createdObject.AddMapping(objectData.Name, objSqlMapping);
                    }
                }
            }

            RegisterObject(context, name, createdObject);

            return createdObject;
        }

        #endregion

        /// <summary>
        /// Creates the builder from the type name in the mapping's QueryBuilder entry via
        /// Type.GetType and Activator.CreateInstance; the name must resolve and the type needs a
        /// public parameterless constructor, otherwise the call throws. Recursion starts with an
        /// empty in-progress dictionary.
        /// </summary>
        public ObjectSqlMapping GetMappingQuery(ObjectSqlMappingConfigurationView view, string mappingName, string objectName)
        {
            MappingQueryData mappingData = view.GetMappingQueryData(mappingName);
            QueryBuilderData queryBuilderData = view.GetQueryBuilderData(mappingData.QueryBuilder);
            ISqlQueryBuilder queryBuilder = (ISqlQueryBuilder) Activator.CreateInstance(Type.GetType(queryBuilderData.Type));
            return this.GetObjectSqlMapping(view, mappingData, queryBuilder, objectName, new Dictionary<string, ObjectSqlMapping>());
        }

        /// <summary>
        /// inProgress holds the mappings being built around this one, by object name; a reference
        /// back to one of them takes that mapping.
        /// </summary>
        private ObjectSqlMapping GetObjectSqlMapping(
            ObjectSqlMappingConfigurationView view, MappingQueryData mappingQuery, ISqlQueryBuilder queryBuilder, string objectName,
            Dictionary<string, ObjectSqlMapping> inProgress)
        {
            // Stays null, and is returned as null, when the object is not among the mapping's
            // objects.
            ObjectSqlMapping targetObject = null;
            if (inProgress.TryGetValue(objectName, out targetObject))
            {
                // The mapping returned here may still be partly built; its remaining tables are
                // added when the outer call resumes.
                return targetObject;
            }
            if (mappingQuery.Objects.Contains(objectName))
            {
                targetObject = new ObjectSqlMapping(objectName);
                targetObject.QueryBuilder = queryBuilder;
                // Added before its tables are walked, so recursive calls made from its own
                // bindings can find it.
                inProgress.Add(objectName, targetObject);

                TypeData objectTypeData = view.GetObjectQueryData(objectName);
                targetObject.ObjectType = objectTypeData.Type;
                AssemblyData assemblyData = view.GetAssemblyQueryData(objectTypeData.Assembly);
                targetObject.ObjectAssembly = assemblyData.Value;

                ObjectMappingData objectMapping = mappingQuery.Objects.Get(objectName);
                int tableIndex = 0;
                foreach (ObjectTableData tableData  in objectMapping.Tables)
                {
                    ObjectSqlMappingTable sqlTable = new ObjectSqlMappingTable(tableData.Name);
                    // Since && binds tighter than ||, a table is primary when it is named by
                    // PrimaryTable, or when PrimaryTable is empty and it is the first table.
                    // Example: tables Orders then Lines with no PrimaryTable make Orders primary,
                    // and Lines takes its JointColumn.
                    if (tableData.Name == objectMapping.PrimaryTable || String.IsNullOrEmpty(objectMapping.PrimaryTable) && tableIndex == 0)
                    {
                        sqlTable.IsPrimary = true;
                        targetObject.PrimaryTableName = tableData.Name;
                    }
                    else
                    {
                        // Only non-primary tables carry a join column.
                        sqlTable.JointColumn = tableData.JointColumn;
                    }
                    foreach (PropertyBindingData propertyBindingData in tableData.Bindings)
                    {
                        ObjectPropertySqlBinding sqlBinding = new ObjectPropertySqlBinding(propertyBindingData.Name);
                        sqlBinding.PropertyName = propertyBindingData.Property;
                        sqlBinding.ColumnName = propertyBindingData.ColumnName;
                        sqlBinding.InputFieldName = propertyBindingData.InName;
                        sqlBinding.OutputFieldName = propertyBindingData.OutName;
                        sqlBinding.SqlType = propertyBindingData.SqlType;
                        sqlBinding.IsPrimaryKey = propertyBindingData.PrimaryKey;
                        sqlBinding.IsCollection = propertyBindingData.IsCollection;
                        sqlBinding.JointBinding  = propertyBindingData.JointBinding;
                        sqlBinding.JointColumn = propertyBindingData.JointColumn;
                        sqlBinding.JointTable = propertyBindingData.JointTable;
                        sqlBinding.NullableValue = propertyBindingData.NullableValue;
                        sqlBinding.Ignore = propertyBindingData.Ignore;
                        if (!string.IsNullOrEmpty(propertyBindingData.RefType))
                        {
                            // A reference binding with a column but no explicit JointColumn joins
                            // on its own column.
                            if (!string.IsNullOrEmpty(sqlBinding.ColumnName) && string.IsNullOrEmpty(sqlBinding.JointColumn))
                            {
                                sqlBinding.JointColumn = sqlBinding.ColumnName;
                            }
                            // Recurses with the same builder; a RefType chain that leads back to
                            // an object already being mapped takes that object's mapping.
                            sqlBinding.SubQuery = this.GetObjectSqlMapping(view, mappingQuery, queryBuilder, propertyBindingData.RefType, inProgress);
                        }
                        if (sqlBinding.IsPrimaryKey)
                        {
                            // When several bindings are marked as primary keys, the last one
                            // processed becomes the table's PrimaryKey.
                            sqlTable.PrimaryKey = sqlBinding.Name;
                        }
                        sqlTable.AddBinding(sqlBinding);
                    }
                    targetObject.AddTable(sqlTable);
                    tableIndex++;
                }
                // Removed once complete, so a later, non-nested reference to the same object
                // builds a new, separate mapping instead of reusing this one.
                inProgress.Remove(objectName);
            }

            return targetObject;
        }

        private void RegisterObject(IBuilderContext context, string name, ObjectSqlMappingManager createdObject)
        {
            // Registration happens only when both a locator and a local lifetime container exist;
            // otherwise the manager is returned without being registered.
            if (context.Locator != null)
            {
                ILifetimeContainer lifetimeContainer = context.Locator.Get<ILifetimeContainer>(typeof(ILifetimeContainer), SearchMode.Local);
                if (lifetimeContainer != null)
                {
                    // Keyed by the manager type plus the configuration name, so managers built
                    // under different names are kept apart.
                    context.Locator.Add(new DependencyResolutionLocatorKey(typeof(ObjectSqlMappingManager), name), createdObject);
                    lifetimeContainer.Add(createdObject);
                }
            }
        }

    }
}
