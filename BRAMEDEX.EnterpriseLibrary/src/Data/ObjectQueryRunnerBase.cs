/*
 * Maps objects to SQL through configured mappings: it builds commands whose parameters are read by
 * reflection from an input object, turns result rows into new objects, and saves or deletes whole
 * object graphs inside one transaction. Subclasses supply GetMapping and the per-database query
 * and stored-procedure helpers, and the shared code here fills parameters, reads rows and walks
 * referenced bindings. A read builds query text on a mapping, fills the parameters through
 * PrepareCommandMappingInputs, and turns each row into an object with GetObjectFromReaderPosition,
 * which recurses into sub-mappings when recursive is true. A write opens one connection and
 * transaction and picks insert or update for each object by looking up its primary key. It
 * processes referenced bindings before or after the owning table's statement, depending on whether
 * they are collections and whether the operation is a delete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data;
using System.Reflection;

using Microsoft.Practices.EnterpriseLibrary.Data;
using BRAMEDEX.Common;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// This class provides a template design pattern 
    /// for any IObjectQueryRunner class.
    /// </summary>
    /// <remarks>
    /// This class can be extended for specific databases 
    /// in order to take advantage of any unique database
    /// functionalities.
    /// </remarks>
    public abstract class ObjectQueryRunnerBase : IObjectQueryRunner
    {
        #region Abstract Methods
        /// <summary>
        /// Gets the mapping.
        /// </summary>
        /// <param name="mappingId">The mapping id.</param>
        /// <param name="objectId">The object id.</param>
        /// <returns>ObjectSqlMapping</returns>
        public abstract ObjectSqlMapping GetMapping(string mappingId, string objectId);

        /// <summary>
        /// Implemented per database; ExecuteQueryByName passes recursive true and
        /// ExecuteQueryByNameLightweight passes false, which decides whether sub-query bindings of
        /// the results are loaded.
        /// </summary>
        protected abstract IList ExecuteQueryByNameHelper(Database database, string queryId, object inputObject, bool recursive);
        /// <summary>
        /// Implemented per database and reached through ExecuteStoredProcedureByName, which always
        /// passes recursive true.
        /// </summary>
        protected abstract IList ExecuteStoredProcedureByNameHelper(Database database, string storedProcedureId, object inputObject, bool recursive);

        public abstract DataSet ExecuteDatasetStoredProcedureByName(Database database, string storedProcedureId, object inputObject);

        public abstract DataSet ExecuteDatasetQueryByName(Database database, string queryId, object inputObject);

        public abstract IDataReader ExecuteDatareaderQueryByName(Database database, string queryId, object inputObject);
        #endregion

        #region Protected Methods


		/// <summary>
		/// Overwrites the mapping.
		/// </summary>
		/// <remarks>
		/// The sql for a mapping will overwrite the bindings of the mapping in the 
		/// configuration file with the bindings of <paramref name="map"/>;
		/// field names, nullable values and directions are only overwritten
		/// when the values to overwite are not empty strings.
		/// </remarks>
		/// <param name="objectMapping">The object mapping.</param>
		/// <param name="map">The map.</param>
		protected void OverwriteMapping(ObjectSqlMapping objectMapping, ObjectSqlMapping map)
		{
			// A missing target mapping is reported as a configuration error, and the names in that
			// message come from map, not from objectMapping.
			if (objectMapping != null)
			{
				// Only the primary table of map is read, so bindings in its other tables are never
				// copied onto objectMapping.
				if (map.Tables.Count > 0)
				{
					ObjectSqlMappingTable objectTable = map.GetPrimaryTable();
					if (objectTable.Bindings != null)
					{
						foreach (ObjectPropertySqlBinding bindFromObjectTable in objectTable.Bindings)
						{
							// Overrides are matched by binding name against the whole target
							// mapping, so the matching binding may sit in any of its tables.
							ObjectPropertySqlBinding bindFromMapperTable = objectMapping.GetBinding(bindFromObjectTable.Name);
							if (bindFromMapperTable != null)
							{
								// Ignore is copied unconditionally, so an override can both set
								// and clear it; the string settings below replace the configured
								// value only when non-empty, so a blank value in map keeps what
								// the configuration file had.
								bindFromMapperTable.Ignore = bindFromObjectTable.Ignore;
								if (!string.IsNullOrEmpty(bindFromObjectTable.OutputFieldName))
								{
									bindFromMapperTable.OutputFieldName = bindFromObjectTable.OutputFieldName;
								}
								if (!string.IsNullOrEmpty(bindFromObjectTable.InputFieldName))
								{
									bindFromMapperTable.InputFieldName = bindFromObjectTable.InputFieldName;
								}
								if (!string.IsNullOrEmpty(bindFromObjectTable.NullableValue))
								{
									bindFromMapperTable.NullableValue = bindFromObjectTable.NullableValue;
								}
                                if (!string.IsNullOrEmpty(bindFromObjectTable.Direction))
                                {
                                    bindFromMapperTable.Direction = bindFromObjectTable.Direction;
                                }
							}
							else
							{
								// An override naming a binding the target lacks aborts with a
								// configuration error; bindings overwritten earlier in this loop
								// keep their new values.
								throw new ConfigurationErrorsException(
									string.Format(Properties.Resources.Culture,
													Properties.Resources.ExceptionMappingReferenceIsInvalid,
													map.MapName,map.Name));
							}
						}
					}
				}
			}
			else
			{
				throw new ConfigurationErrorsException(
						string.Format(Properties.Resources.Culture,
										Properties.Resources.ExceptionMappingReferenceIsInvalid,
										map.MapName, map.Name));
			}
		}

        /// <summary>
        /// Prepares the stored procedure command inputs.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="procedure">The procedure.</param>
        /// <param name="inputObject">The input object.</param>
        /// <returns>DbCommand</returns>

        protected DbCommand PrepareStoredProcedureCommandInputs(Database database, ObjectStoredProcedure procedure, object inputObject)
        {
            // The procedure name becomes the command text; parameters are added below only for
            // bindings whose direction marks them as inputs.
            DbCommand command = database.GetStoredProcCommand(procedure.Name);

            if (inputObject != null
                && procedure.Mappings != null)
            {
                foreach (ObjectSqlMapping mapping in procedure.Mappings)
                {
                    // A mapping applies only when its ObjectType equals the input's runtime full
                    // type name exactly, so a mapping for a base type is not used for a derived
                    // instance.
                    if (mapping.ObjectType == inputObject.GetType().FullName)
                    {
                        foreach (ObjectPropertySqlBinding binding in mapping.GetBindings())
                        {
                            // Direction is lower-cased before the comparison, so Input, IN or in
                            // all qualify, while an empty direction or any other value adds no
                            // parameter.
                            if (!string.IsNullOrEmpty(binding.Direction)
                                && (binding.Direction.ToLower().Equals("input") || binding.Direction.ToLower().Equals("in"))
                                )
                            {
                                // No joint object is passed, so a binding with a JointColumn takes
                                // its value from the referenced object's primary key, or adds
                                // nothing when it is a collection.
                                SetCommandInputsFromBinding(database, command, mapping, binding, inputObject, null);
                            }
                        }
                    }
                }
            }
            return command;
        }

        #region PrepareCommandInputs
        /// <summary>
        /// Prepares the command inputs.
        /// </summary>
        /// <remarks>
        /// When the SQL statement of the query contains input parameters, every mapping
        /// of the query sets the corresponding inputs from the values in the inputObject.
        /// </remarks>
        /// <param name="database">The database.</param>
        /// <param name="query">The query.</param>
        /// <param name="inputObject">The input object.</param>
        /// <returns></returns>
        protected DbCommand PrepareCommandInputs(Database database, ObjectSqlQuery query, object inputObject)
        {
            // The query's SqlText is used unchanged as the command text; parameters are only
            // attached, never substituted into the text.
            DbCommand command = database.GetSqlStringCommand(query.SqlText);

            if (inputObject != null
               && query.Mappings != null
               && query.QueryBuilder != null
                && query.QueryBuilder.SqlParser != null
               )
            {
                // The parser lists the parameter names found in the SQL; when it finds none, the
                // loop is skipped and the command carries no parameters.
                List<string> parmNames = query.QueryBuilder.SqlParser.GetInputParameterNames(query.SqlText);

                if (parmNames != null && parmNames.Count > 0)
                {
                    // Every mapping of the query is tried, but SetCommandInputsFromMapping ignores
                    // any whose ObjectType differs from the input's type, so only the matching
                    // mapping adds parameters.
                    foreach (ObjectSqlMapping mapping in query.Mappings)
                    {
                        SetCommandInputsFromMapping(database, command, query.QueryBuilder.SqlParser,
                                        query.SqlText, mapping, inputObject, null);
                    }
                }
            }
			return command;
        }
        #endregion

        #region PrepareCommandMappingInputs
        /// <summary>
        /// Prepares the command inputs.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="objectMapping">The object mapping.</param>
        /// <param name="inputObject">The input object.</param>
        protected DbCommand PrepareCommandMappingInputs(Database database, ObjectSqlMapping objectMapping, object inputObject)
        {
            // Passes no joint object, so bindings with a JointColumn fall to the
            // referenced-primary-key branch of SetCommandInputsFromMapping.
            return PrepareCommandMappingInputs(database, objectMapping, inputObject, null);
        }

        /// <summary>
        /// Prepares the command inputs.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="objectMapping">The object mapping.</param>
        /// <param name="inputObject">The input object.</param>
        /// <param name="jointObject">The input object.</param>
        protected DbCommand PrepareCommandMappingInputs(Database database, ObjectSqlMapping objectMapping, object inputObject, object jointObject)
        {
            // QueryText must already have been built on the mapping, through BuildQueryText or
            // BuildQueryByPropertyBindingText, before this call, because it is read here as the
            // command text.
            DbCommand command = database.GetSqlStringCommand(objectMapping.QueryText);

            // Without an input object, a query builder or a parser, the command is returned with
            // no parameters.
            if (inputObject != null &&
                objectMapping != null &&
                objectMapping.QueryBuilder != null &&
                objectMapping.QueryBuilder.SqlParser != null
                )
            {
                // Parameter names are parsed from the same QueryText used as the command text, so
                // only bindings named in that statement receive values.
                SetCommandInputsFromMapping(database, command, objectMapping.QueryBuilder.SqlParser,
                        objectMapping.QueryText, objectMapping, inputObject, jointObject);
            }

            return command;
        }
        #endregion

        /// <summary>
        /// Sets the command inputs from binding.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="command">The command.</param>
        /// <param name="objectMapping">The object mapping.</param>
        /// <param name="bind">The bind.</param>
        /// <param name="inputObject">The input object.</param>
        /// <param name="jointObject">The joint object.</param>
        protected void SetCommandInputsFromBinding(Database database, DbCommand command,
            ObjectSqlMapping objectMapping, ObjectPropertySqlBinding bind,
            object inputObject, object jointObject)
        {
            // propertyInfo and objectToSet stay null when none of the branches below applies, and
            // then the method adds no parameter.
            object value = null;
            PropertyInfo propertyInfo = null;
            object objectToSet = null;

            // There are three sources for the value. Without a joint column it comes from the
            // input object; for the binding that carries the joint object's key, from the joint
            // object; otherwise, for a single reference, from the primary key of the referenced
            // object. A collection with no joint object adds no parameter.
            if (string.IsNullOrEmpty(bind.JointColumn))
            {
                // GetProperty yields null for a name the input type lacks, and the null check
                // further down then skips the parameter instead of failing.
                propertyInfo = inputObject.GetType().GetProperty(bind.PropertyName);
                objectToSet = inputObject;
            }
            else if (jointObject != null && bind.SubQuery == null)
            {
                // The binding's own PropertyName is read from the joint object; for the key
                // binding that ExecuteReferencedUpdate synthesises, this is the parent's
                // primary-key property.
                propertyInfo = jointObject.GetType().GetProperty(bind.PropertyName);

                objectToSet = jointObject;
            }
            else if (!bind.IsCollection)
            {
                ObjectSqlMapping subQueryMapping = bind.SubQuery;
                // An empty JointTable is normalised to null before the table lookup, so empty and
                // missing values select the table the same way.
                string jointTableName = string.IsNullOrEmpty(bind.JointTable) ? null : bind.JointTable;
                ObjectSqlMappingTable mappingTable = subQueryMapping.GetTable(jointTableName);

                propertyInfo = inputObject.GetType().GetProperty(bind.PropertyName);
                // A null referenced object leaves no key to read, so its column is written as NULL.
                object propertyValue = propertyInfo.GetValue(inputObject, null);

                if (propertyValue != null)
                    propertyInfo = propertyValue.GetType().GetProperty(mappingTable.PrimaryKeyBinding.PropertyName);
                objectToSet = propertyValue;
            }


            if (propertyInfo != null)
            {
                // A null objectToSet, meaning no referenced object, gives a null value here, which
                // the next check turns into DBNull.
                value = objectToSet == null ? null : propertyInfo.GetValue(objectToSet, null);

                // A value equal to the binding's NullableValue sentinel, converted by the parser
                // for SqlType, is also sent as NULL; if NullableValue were -1 on an integer
                // binding, a property holding -1 would be written as DBNull.
                if (value == null ||
                    (!string.IsNullOrEmpty(bind.NullableValue) && value.Equals(objectMapping.QueryBuilder.SqlParser.GetNullableObjectValue(bind.NullableValue, bind.SqlType))))
                {
                    value = DBNull.Value;
                }

                // The parameter is named by InputFieldName, and its DbType comes from the parser's
                // reading of the SqlType string.
                database.AddInParameter(command, bind.InputFieldName, objectMapping.QueryBuilder.SqlParser.GetDbTypeFromString(bind.SqlType), value);
            }
		}

		/// <summary>
		/// Sets the command inputs from mapping.
		/// </summary>
		/// <param name="database">The database.</param>
		/// <param name="command">The command.</param>
		/// <param name="sqlParser">The sql parser.</param>
		/// <param name="sqlText">The sql text.</param>
		/// <param name="objectMapping">The object mapping.</param>
		/// <param name="inputObject">The input object.</param>
		/// <param name="jointObject">The joint object.</param>
        protected void SetCommandInputsFromMapping(Database database, DbCommand command, ISqlParser sqlParser, string sqlText,
            ObjectSqlMapping objectMapping, object inputObject, object jointObject)
        {
            // Nothing is added unless the mapping's ObjectType equals the input's runtime full
            // type name; this is how PrepareCommandInputs picks one mapping out of several.
            if (objectMapping.ObjectType.Equals(inputObject.GetType().FullName))
            {
                // The parameter names come from sqlText, and List.Contains is an exact,
                // case-sensitive match, so a binding whose InputFieldName differs in case from the
                // statement's parameter is skipped.
                List<string> parmNames = sqlParser.GetInputParameterNames(sqlText);

                foreach (ObjectSqlMappingTable objectTable in objectMapping.Tables)
                {
                    foreach (ObjectPropertySqlBinding bind in objectTable.Bindings)
                    {
                        if (parmNames.Contains(bind.InputFieldName))
                        {
                            object value = null;
                            PropertyInfo propertyInfo = null;
                            object objectToSet = null;

                            // The value source follows the same three cases as
                            // SetCommandInputsFromBinding: the input object, the joint object, or
                            // the primary key of a referenced object, with collections lacking a
                            // joint object adding nothing.
                            if (string.IsNullOrEmpty(bind.JointColumn))
                            {
                                propertyInfo = inputObject.GetType().GetProperty(bind.PropertyName);
                                objectToSet = inputObject;
                            }
                            else if (jointObject != null && bind.SubQuery == null)
                            {
                                propertyInfo = jointObject.GetType().GetProperty(bind.PropertyName);
                                objectToSet = jointObject;
                            }
                            else if (!bind.IsCollection)
                            {
                                ObjectSqlMapping subQueryMapping = bind.SubQuery;
                                string jointTableName = string.IsNullOrEmpty(bind.JointTable) ? null
                                                            : bind.JointTable;
                                ObjectSqlMappingTable mappingTable = subQueryMapping.GetTable(jointTableName);

                                propertyInfo = inputObject.GetType().GetProperty(bind.PropertyName);
                                // A null reference property leaves objectToSet null, so the
                                // parameter is still added, but with DBNull.
                                object propertyValue = propertyInfo.GetValue(inputObject, null);

                                if (propertyValue != null)
                                    propertyInfo = propertyValue.GetType().GetProperty(mappingTable.PrimaryKeyBinding.PropertyName);
                                objectToSet = propertyValue;
                            }

                            if (propertyInfo != null)
                            {
                                value = objectToSet == null ? null : propertyInfo.GetValue(objectToSet, null);

                                if (value == null ||
                                    (!string.IsNullOrEmpty(bind.NullableValue) && value.Equals(objectMapping.QueryBuilder.SqlParser.GetNullableObjectValue(bind.NullableValue, bind.SqlType))))
                                {
                                    value = DBNull.Value;
                                }

                                // The DbType comes from the sqlParser argument, while the nullable
                                // comparison above uses the mapping's own query builder parser.
                                database.AddInParameter(command, bind.InputFieldName, sqlParser.GetDbTypeFromString(bind.SqlType), value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the object from mapping query.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns></returns>
        protected object GetObjectFromReaderPosition(Database database, IDataReader reader, ObjectSqlMapping mapping, bool recursive)
        {
            // Each row gets a fresh instance created by type name from the mapping's assembly;
            // Assembly.CreateInstance returns null for an unknown type name, and then the method
            // returns null with no properties set.
            Assembly asm = Assembly.Load(mapping.ObjectAssembly);
            object resultsObject = asm.CreateInstance(mapping.ObjectType);
            if (resultsObject != null)
            {
                foreach (ObjectSqlMappingTable objectTable in mapping.Tables)
                {
                    foreach (ObjectPropertySqlBinding bind in objectTable.Bindings)
                    {
                        string outName = bind.OutputFieldName;

                        // A collection binding with no output column reads the parent's
                        // primary-key column instead, because that key is the value the child
                        // query filters on.
                        if (string.IsNullOrEmpty(outName) && bind.IsCollection)
                        {
                            outName = mapping.PrimaryKeyBinding.OutputFieldName;
                        }

                        int ordinal = reader.GetOrdinal(outName);

                        // A negative ordinal is turned into a mapping error that names the binding
                        // and the column missing from the result set.
                        if (ordinal < 0)
                        {
                            throw new InvalidObjectQueryMappingException(
                                string.Format(Properties.Resources.Culture,
                                              Properties.Resources.ExceptionInvalidObjectMapping,
                                              "outName=" + bind.OutputFieldName + " of binding '" + bind.Name +
                                              "' is not in the resultset",
                                              mapping.MapName, mapping.Name)); 
                        }
                        else
                        {
                            // The property is looked up on the created object's runtime type; a
                            // binding naming a property the type lacks fails with a configuration
                            // error below.
                            PropertyInfo info = resultsObject.GetType().GetProperty(bind.PropertyName);
                            if (info != null)
                            {
                                object objectToSet = null;
                                // Sub-query bindings are filled only when recursive is true; in
                                // lightweight mode objectToSet stays null, so the property is set
                                // to null unless a nullable default applies further down.
                                if (bind.SubQuery != null)
                                {
                                    if (recursive)
                                    {
                                        // The child type is resolved from an assembly-qualified
                                        // name joined from the sub-mapping's ObjectType and
                                        // ObjectAssembly, and only its primary-key property type
                                        // is taken from it.
                                        Type subType = Type.GetType(bind.SubQuery.ObjectType + ", " + bind.SubQuery.ObjectAssembly);
                                        PropertyInfo subPropertyInfo = subType.GetProperty(bind.SubQuery.PrimaryKeyBinding.PropertyName);

                                        if (bind.IsCollection)
                                        {
                                            // The property type must implement IList, because the
                                            // children are copied into a new instance of that type
                                            // made through its parameterless constructor.
                                            if (!typeof(IList).IsAssignableFrom(info.PropertyType))
                                            {
                                                throw new ConfigurationErrorsException(
                                                    string.Format(Properties.Resources.Culture,
                                                                     Properties.Resources.ExceptionCollectionPropertyIsInvalid,
                                                                     bind.Name, bind.SubQuery.MapName, bind.SubQuery.Name));
                                            }

                                            // The parent's key is read as the type of the parent's
                                            // primary-key property.
                                            PropertyInfo propertyInfo = resultsObject.GetType().GetProperty(mapping.PrimaryKeyBinding.PropertyName);

                                            // The key column is cast to the type of the parent's
                                            // primary-key property; when OutputFieldName was
                                            // empty, ordinal points at the parent's key column,
                                            // chosen above.
                                            object pkValue = mapping.QueryBuilder.CastObjectFromReader(reader,
                                                ordinal, mapping.PrimaryKeyBinding.SqlType, propertyInfo.PropertyType);

                                            IList subResults = null;

                                            // Without a JointBinding the children are found
                                            // through the parent mapping by foreign key, which
                                            // requires a JointColumn; with one, they are found by
                                            // that binding on the child mapping.
                                            if (string.IsNullOrEmpty(bind.JointBinding))
                                            {
                                                if (string.IsNullOrEmpty(bind.JointColumn))
                                                {
                                                    throw new ConfigurationErrorsException(
                                                        string.Format(Properties.Resources.Culture,
                                                                      Properties.Resources.ExceptionForeignKeyPropertyNotFound,
                                                                      bind.Name));
                                                }

                                                // The child mapping is used to build each result
                                                // object, while the parent mapping supplies the
                                                // query, built for this binding's PropertyName and
                                                // filtered by the parent's key.
                                                subResults = ExecuteObjectMappingQueryByForeignKey(
                                                    database, bind.SubQuery, mapping, bind.PropertyName,
                                                    pkValue, recursive);
                                            }
                                            else
                                            {
                                                // The joint binding is looked up by name on the
                                                // child mapping; an unknown name is a configuration
                                                // error rather than an empty collection.
                                                ObjectPropertySqlBinding jointBinding = bind.SubQuery.GetBinding(bind.JointBinding);

                                                if(jointBinding == null)
                                                {
                                                    throw new ConfigurationErrorsException(
                                                    string.Format(Properties.Resources.Culture,
                                                                     Properties.Resources.ExceptionBindingPropertyNotFound,
                                                                     bind.JointBinding, bind.SubQuery.MapName, bind.SubQuery.Name));
                                                }

                                                // The joint binding's Name serves both as the
                                                // property that receives the parent key on a probe
                                                // child and as the property the query filters on;
                                                // the same recursive flag passes down, so deeper
                                                // sub-queries load as well.
                                                subResults = ExecuteObjectMappingQueryByProperty(
                                                    database, bind.SubQuery,
                                                    jointBinding.Name,
                                                    pkValue, recursive);

                                            }

                                            if (subResults != null)
                                            {
                                                // An empty result still produces an empty collection
                                                // of the property's type, so the property is set to
                                                // an empty list, not to null.
                                                IList subObjectList = (IList)Activator.CreateInstance(info.PropertyType);

                                                foreach (object subResult in subResults)
                                                {
                                                    subObjectList.Add(subResult);
                                                }
                                                objectToSet = subObjectList;
                                            }
                                        }
                                        else
                                        {
                                            // For a single reference the column holds the child's
                                            // key, cast to the type of the child's primary-key
                                            // property, and QueryObjectByPrimaryKey then loads the
                                            // child with recursion switched on.
                                            object pkValue = mapping.QueryBuilder.CastObjectFromReader(reader,
                                                ordinal, bind.SubQuery.PrimaryKeyBinding.SqlType, subPropertyInfo.PropertyType);

                                            objectToSet = QueryObjectByPrimaryKey(
                                                database, bind.SubQuery.MapName, bind.SubQuery.Name,
                                                pkValue);
                                        }
                                    }
                                }
                                else
                                {
                                    // Plain columns are converted by the query builder from the
                                    // binding's SqlType to the property's declared type.
                                    objectToSet = mapping.QueryBuilder.CastObjectFromReader(reader, ordinal, bind.SqlType,
                                        info.PropertyType);
                                }
                                // With both NullableValue and SqlType set, a null or DBNull result
                                // is replaced by the parser's typed nullable value, the reverse of
                                // the write path, which turns that value into DBNull.
                                if (!string.IsNullOrEmpty(bind.NullableValue) && !string.IsNullOrEmpty(bind.SqlType))
                                {
                                    object nullableValue = mapping.QueryBuilder.SqlParser.GetNullableObjectValue(bind.NullableValue, bind.SqlType);
                                    if (objectToSet == null || objectToSet == DBNull.Value)
                                    {
                                        objectToSet = nullableValue;
                                    }
                                }
                                // The property is set even when objectToSet is null, so any value
                                // left by the type's constructor is overwritten.
                                info.SetValue(resultsObject, objectToSet, null);
                            }
                            else
                            {
                                throw new ConfigurationErrorsException(
                                    string.Format(Properties.Resources.Culture,
                                                  Properties.Resources.ExceptionBindingPropertyNotFound,
                                                  bind.PropertyName,
                                                  mapping.MapName,mapping.Name));
                            }
                        }
                    }
                }
            }
            return resultsObject;
        }
        #endregion

        #region IObjectQueryRunner Members
        /// <summary>
        /// Gets the application mapping object instance.
        /// </summary>
        /// <param name="mapping">The mapping.</param>
        /// <returns></returns>
        public object GetMappingObjectInstance(ObjectSqlMapping mapping)
        {
            // The assembly is loaded by the mapping's assembly name and the type created by its
            // full name; reflection callers below use the result as a probe object that carries
            // one input value.
            Assembly asm = Assembly.Load(mapping.ObjectAssembly);

            return asm.CreateInstance(mapping.ObjectType);
        }

        #region ExecuteQueryByName
        protected IDataReader ExecuteDatareaderQueryByNameHelper(Database database, ObjectSqlQuery query, object inputObject)
        {
            // The command is disposed when this block ends, straight after ExecuteReader returns;
            // the reader is not closed here, so the caller must close it.
            using (DbCommand cmd = PrepareCommandInputs(database, query, inputObject))
            {
                return database.ExecuteReader(cmd);
            }
        }
        #endregion


        #region QueryObjectByPrimaryKey
        protected object QueryObjectByPrimaryKeyHelper(Database database, DbTransaction transaction, string mappingId, string objectId, object pkValue, bool recursive)
        {
            // The Select text is built on a clone of the configured mapping, not on the instance
            // GetMapping returns.
            ObjectSqlMapping mapping = (ObjectSqlMapping)GetMapping(mappingId, objectId).Clone();

            Assembly asm = Assembly.Load(mapping.ObjectAssembly);
            object instance = asm.CreateInstance(mapping.ObjectType);

            // A probe instance carries the key so that the normal input-binding path fills the
            // WHERE parameter; its other properties keep their constructor defaults.
            PropertyInfo info = instance.GetType().GetProperty(mapping.PrimaryKeyBinding.PropertyName);
            if (info != null)
            {
                info.SetValue(instance, pkValue, null);
            }
            
            mapping.BuildQueryText(MappingQueryType.Select);
            using (DbCommand cmd = PrepareCommandMappingInputs(database, mapping, instance))
            {
                // With a transaction the lookup runs on that transaction's connection, which
                // ResolveMappingUpdateType relies on during a save; without one, the database
                // opens its own connection.
                using (IDataReader reader = transaction == null ? database.ExecuteReader(cmd) : database.ExecuteReader(cmd, transaction))
                {
                    // Only the first row is mapped; when no row matches, the method returns null.
                    if (reader.Read())
                    {
                        return GetObjectFromReaderPosition(database, reader, mapping, recursive);
                    }
                }
            }
            return null;
        }

        #endregion

        #region ExecuteObjectMappingQuery
        protected IList ExecuteObjectMappingQueryByProperty(Database database, ObjectSqlMapping mapping, string propertyName, object inputValue, bool recursive)
        {
            object instance = GetMappingObjectInstance(mapping);
            // The filter value travels the same way as a primary key: it is placed on a probe
            // instance and read back by PrepareCommandMappingInputs.
            PropertyInfo info = instance.GetType().GetProperty(propertyName);
            if (info != null)
            {
                info.SetValue(instance, inputValue, null);
            }
            else
            {
                throw new ConfigurationErrorsException(
                    string.Format(Properties.Resources.Culture,
                                 Properties.Resources.ExceptionBindingPropertyNotFound,
                                 propertyName, mapping.MapName, mapping.Name));
            }
            IList resultList = null;

            // The query text is built on the mapping passed in, which is why the public
            // QueryObjectByProperty overloads pass a clone from GetMapping.
            mapping.BuildQueryByPropertyBindingText(propertyName);
            using (DbCommand cmd = PrepareCommandMappingInputs(database, mapping, instance))
            {
                using (IDataReader reader = database.ExecuteReader(cmd))
                {
                    // Results are gathered in an ArrayList, so no matching rows gives an empty
                    // list, not null.
                    resultList = new ArrayList();
                    while (reader.Read())
                    {
                        resultList.Add(GetObjectFromReaderPosition(database, reader, mapping, recursive));
                    }
                }
            }
            return resultList;
        }

		/// <summary>
		/// Executes the object mapping query by foreign key.
		/// </summary>
		/// <param name="database">The database.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="fkMapping">The fk mapping.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="inputValue">The input value.</param>
		/// <param name="recursive">if set to <c>true</c> [recursive].</param>
		/// <returns></returns>
        public IList ExecuteObjectMappingQueryByForeignKey(Database database, ObjectSqlMapping mapping, ObjectSqlMapping fkMapping, string propertyName, object inputValue, bool recursive)
        {
            // The probe is an instance of fkMapping, the parent, and inputValue goes onto its
            // primary-key property, so the query built for propertyName filters the child rows by
            // the parent's key.
            object instance = GetMappingObjectInstance(fkMapping);
            PropertyInfo info = instance.GetType().GetProperty(fkMapping.PrimaryKeyBinding.PropertyName);
            if (info != null)
            {
                info.SetValue(instance, inputValue, null);
            }
            else
            {
                throw new ConfigurationErrorsException(
                    string.Format(Properties.Resources.Culture,
                                 Properties.Resources.ExceptionBindingPropertyNotFound,
                                 propertyName, fkMapping.MapName, fkMapping.Name));
            }
            IList resultList = null;

            fkMapping.BuildQueryByPropertyBindingText(propertyName);
            using (DbCommand cmd = PrepareCommandMappingInputs(database, fkMapping, instance))
            {
                using (IDataReader reader = database.ExecuteReader(cmd))
                {
                    resultList = new ArrayList();
                    while (reader.Read())
                    {
                        // Rows are turned into objects with mapping, the child mapping, not with
                        // fkMapping, which only supplies the query.
                        resultList.Add(GetObjectFromReaderPosition(database, reader, mapping, recursive));
                    }
                }
            }
            return resultList;
        }
        #endregion
        #endregion

        #region Protected Methods - Persistence

        /// <summary>
        /// Resolves the mapping update.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="inputObject">The input object.</param>
        /// <returns>MappingQueryType</returns>
        protected MappingQueryType ResolveMappingUpdateType(Database database, DbTransaction transaction, ObjectSqlMapping mapping, object inputObject)
        {
            // The input's current primary-key value alone decides the outcome, and the property
            // must exist on the input type.
            PropertyInfo info = inputObject.GetType().GetProperty(mapping.PrimaryKeyBinding.PropertyName);
            object pkValue = info.GetValue(inputObject, null);

            // A lightweight lookup on the open transaction: a found row means Update and none
            // means Insert, so a new object whose key is 0 and matches no row is inserted.
            object retObject = QueryObjectByPrimaryKeyHelper(database, transaction, mapping.MapName, mapping.Name, pkValue, false);

            if (retObject != null)
            {
                return MappingQueryType.Update;
            }
            else
            {
                return MappingQueryType.Insert;
            }
        }

        /// <summary>
        /// Determines whether [is collection dependency required] [the specified binding].
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="updateType">Type of the update.</param>
        /// <returns>bool</returns>
        protected bool GetCollectionDependencyRequirement(ObjectPropertySqlBinding binding, MappingQueryType updateType)
        {
            //determines if the binding should be processed before the mapping is saved/deleted or after the mapping
            //is saved/deleted
            bool requirement = !binding.IsCollection;

            // Outside deletes, single references return true and run before the owner's statement,
            // while collections run after it; for a delete this flips, so child collections go
            // first and single references after the owner's row.
            if (updateType == MappingQueryType.Delete)
            {
                return !requirement;
            }
            else
            {
                return requirement;
            }
        }

        /// <summary>
        /// Executes the persistence update.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="mappingId">The mapping id.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="objectToPersist">The object to persist.</param>
        /// <param name="persistenceType">Type of the persistence.</param>
        /// <returns></returns>
        protected int ExecutePersistenceUpdate(Database database, string mappingId, string objectId, object objectToPersist, MappingQueryType persistenceType)
        {
            // The mapping is cloned because the persistence steps build query text on it for every
            // table they process.
            ObjectSqlMapping mapping = (ObjectSqlMapping)this.GetMapping(mappingId, objectId).Clone();

            int results = 0;
            // One connection and one transaction span the whole object graph, so an exception at
            // any depth rolls back every statement already executed.
            using (DbConnection connection = database.CreateConnection())
            {
                connection.Open();
                DbTransaction transaction = connection.BeginTransaction();
                try
                {
                    // The top-level object has no joint object; joint objects appear only for
                    // items of collections further down.
                    results = ExecuteTransactionalUpdate(database, transaction, mapping, objectToPersist, null, persistenceType);
                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    transaction.Rollback();
                    throw exception;
                }
                finally
                {
                    connection.Close();
                }
                return results;
            }
        }

        /// <summary>
        /// Processes the table for updates.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="table">The table.</param>
        /// <param name="objectToPersist">The object to persist.</param>
        /// <param name="jointObject">The joint object.</param>
        /// <param name="persistenceType">Type of the persistence.</param>
        /// <returns></returns>
        protected int ProcessTableForUpdates(Database database, DbTransaction transaction,
            ObjectSqlMapping mapping, ObjectSqlMappingTable table, object objectToPersist, object jointObject,
            MappingQueryType persistenceType)
        {
            int results = 0;
            if (objectToPersist != null)
            {

                foreach (ObjectPropertySqlBinding binding in table.ReferencedBindings)
                {
                    if (GetCollectionDependencyRequirement(binding, persistenceType))
                    {
                        results += ExecuteReferencedUpdate(database, transaction, mapping, binding, objectToPersist, persistenceType);
                    }
                }
                // Statement text is rebuilt for this table before every execution, since one
                // mapping object serves all of its tables and both update types.
                mapping.BuildQueryText(persistenceType, table.Name);
                using (DbCommand cmd = PrepareCommandMappingInputs(database, mapping, objectToPersist, jointObject))
                {
                    // The affected-row count of the statement is added to those of any references
                    // processed before it.
                    results += database.ExecuteNonQuery(cmd, transaction);
                }

                // Trailing references run only if the statements so far reported affected rows; an
                // update that touches nothing, with no earlier reference writes, skips its
                // after-phase bindings.
                if (results > 0)
                {
                    foreach (ObjectPropertySqlBinding binding in table.ReferencedBindings)
                    {
                        if (!GetCollectionDependencyRequirement(binding, persistenceType))
                        {
                            results += ExecuteReferencedUpdate(database, transaction, mapping, binding, objectToPersist, persistenceType);
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Executes the transactional update.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="inputObject">The input object.</param>
        /// <param name="jointObject">The joint object.</param>
        /// <param name="updateType">Type of the update.</param>
        /// <returns></returns>
        protected int ExecuteTransactionalUpdate(Database database, DbTransaction transaction,
            ObjectSqlMapping mapping, object inputObject, object jointObject, MappingQueryType updateType)
        {
            int results = 0;

            // For anything but a delete the given type is replaced, so PersistObject's Update only
            // means not a delete, and each object in the graph gets its own insert or update.
            if (updateType != MappingQueryType.Delete)
            {
                // This lookup runs the lightweight primary-key query on the open transaction, so it
                // sees rows written earlier in it.
                updateType = ResolveMappingUpdateType(database, transaction, mapping, inputObject);

                // The primary table is written first on insert or update, so the secondary tables
                // processed next find its row present.
                results += ProcessTableForUpdates(database, transaction, mapping,
                    mapping.GetPrimaryTable(), inputObject, jointObject, updateType);
            }

            // Secondary tables are matched against PrimaryTableName by name; they run after the
            // primary table for saves and before it for deletes.
            foreach (ObjectSqlMappingTable table in mapping.Tables)
            {
                if (table.Name != mapping.PrimaryTableName)
                {
                    results += ProcessTableForUpdates(database, transaction, mapping,
                        table, inputObject, jointObject, updateType);
                }
            }


            // For a delete the primary table goes last, after every secondary table has been
            // processed.
            if (updateType == MappingQueryType.Delete)
            {
                results += ProcessTableForUpdates(database, transaction, mapping,
                    mapping.GetPrimaryTable(), inputObject, jointObject, updateType);
            }

            return results;
        }

        /// <summary>
        /// Executes the referenced update.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="binding">The binding.</param>
        /// <param name="objectToPersist">The object to persist.</param>
        /// <param name="updateType">Type of the update.</param>
        /// <returns></returns>
        protected int ExecuteReferencedUpdate(Database database, DbTransaction transaction,
            ObjectSqlMapping mapping, ObjectPropertySqlBinding binding,
            object objectToPersist, MappingQueryType updateType)
        {
            object referenceObject = null;
            int results = 0;

            // A reference property the object lacks, or one holding null, is skipped and
            // contributes 0 rows.
            PropertyInfo info = objectToPersist.GetType().GetProperty(binding.PropertyName);
            if (info != null)
            {
                referenceObject = info.GetValue(objectToPersist, null);

                if (referenceObject != null)
                {
                    // The sub-mapping is cloned because a synthesised key binding may be added to
                    // it below, and the persistence steps build query text on it.
                    ObjectSqlMapping subQueryMapping = (ObjectSqlMapping)binding.SubQuery.Clone();

                    // The runtime value decides: any IList is treated as a collection, and the
                    // binding must then be configured as a collection or a configuration error is
                    // raised.
                    if (typeof(IList).IsAssignableFrom(referenceObject.GetType()))
                    {
                        if (!binding.IsCollection)
                        {
                            throw new ConfigurationErrorsException(
                                string.Format(Properties.Resources.Culture,
                                    Properties.Resources.ExceptionCollectionPropertyUndefined,
                                    binding.PropertyName,
                                    binding.Name, mapping.MapName, mapping.Name));
                        }

                        // Without a JointBinding, a binding for the parent's key is synthesised
                        // from the parent's primary-key binding and aimed at the joint column and
                        // input field, so each child statement can carry that key.
                        if (string.IsNullOrEmpty(binding.JointBinding))
                        {

                            //create a new primary key binding
                            ObjectPropertySqlBinding bind = (ObjectPropertySqlBinding)mapping.GetPrimaryTable().PrimaryKeyBinding.Clone();
                            // SubQuery is cleared so that SetCommandInputsFromBinding takes the
                            // joint-object branch for this binding, not the referenced-primary-key
                            // branch.
                            bind.SubQuery = null;

                            bind.ColumnName = binding.JointColumn;
                            bind.JointColumn = binding.JointColumn;

                            bind.JointTable = binding.JointTable;

                            bind.InputFieldName = binding.InputFieldName;

                            // The name is prefixed with the parent mapping's name, so a mapping
                            // named Order with a key binding named Id gives OrderId.
                            bind.Name = mapping.Name + bind.Name;

                            // With no JointTable the key binding joins the child's primary table;
                            // otherwise it joins the named table of the child mapping.
                            if (string.IsNullOrEmpty(binding.JointTable))
                            {
                                subQueryMapping.GetPrimaryTable().AddBinding(bind);
                            }
                            else
                            {
                                subQueryMapping.GetTable(binding.JointTable).AddBinding(bind);
                            }
                        }

                        IList referenceObjectList = (IList)referenceObject;
                        foreach (object item in referenceObjectList)
                        {
                            // Each list item is saved with the parent passed as the joint object,
                            // so the binding that carries the parent's key reads its value from
                            // the parent rather than from the item.
                            results += ExecuteTransactionalUpdate(database, transaction, subQueryMapping, item, objectToPersist, updateType);
                        }
                    }
                    else
                    {
                        // A single reference is saved with no joint object, and its insert or
                        // update is resolved on its own primary key.
                        results += ExecuteTransactionalUpdate(database, transaction, subQueryMapping, referenceObject, null, updateType);
                    }
                }
            }

            return results;
        }

        #endregion

        #region IObjectQueryRunner Members

        /// <summary>
        /// Execute a Stored Procedure that has been wrapped by the object query map.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="storedProcedureId"></param>
        /// <param name="inputObject"></param>
        /// <returns></returns>
        public IList ExecuteStoredProcedureByName(Database database, string storedProcedureId, object inputObject)
        {
            // Recursive true, so sub-query bindings of the returned objects are loaded as well.
            return ExecuteStoredProcedureByNameHelper(database, storedProcedureId, inputObject, true);
        }

        public IList ExecuteQueryByName(Database database, string queryId, object inputObject)
        {
            // Recursive true: sub-query bindings are loaded by further queries for every row.
            return ExecuteQueryByNameHelper(database, queryId, inputObject, true);
        }

        public IList ExecuteQueryByNameLightweight(Database database, string queryId, object inputObject)
        {
            // Recursive false: sub-query properties are left null or set to their nullable
            // default.
            return ExecuteQueryByNameHelper(database, queryId, inputObject, false);
        }

        public object QueryObjectByPrimaryKey(Database database, string objectId, object pkValue)
        {
            // Passes null as the mappingId, leaving the choice of mapping to GetMapping and the
            // objectId.
            return QueryObjectByPrimaryKey(database, null, objectId, pkValue);
        }

        public object QueryObjectByPrimaryKey(Database database, string mappingId, string objectId, object pkValue)
        {
            // No transaction and recursion on, so referenced objects and collections are loaded as
            // well.
            return QueryObjectByPrimaryKeyHelper(database, null, mappingId, objectId, pkValue, true);
        }

        public object QueryObjectByPrimaryKeyLightweight(Database database, string objectId, object pkValue)
        {
            return QueryObjectByPrimaryKeyLightweight(database, null, objectId, pkValue);
        }

        public object QueryObjectByPrimaryKeyLightweight(Database database, string mappingId, string objectId, object pkValue)
        {
            // No transaction and recursion off, so only the object's own columns are filled.
            return QueryObjectByPrimaryKeyHelper(database, null, mappingId, objectId, pkValue, false);
        }

        public IList QueryObjectByProperty(Database database, string objectId, string propertyName, object inputValue)
        {
            return QueryObjectByProperty(database, null, objectId, propertyName, inputValue);
        }

        public IList QueryObjectByProperty(Database database, string mappingId, string objectId, string propertyName, object inputValue)
        {
            // Works on a clone because the by-property query text is built on the mapping it
            // receives.
            ObjectSqlMapping mapping = (ObjectSqlMapping)GetMapping(mappingId, objectId).Clone();
            return ExecuteObjectMappingQueryByProperty(database, mapping, propertyName, inputValue, true);
        }

        public IList QueryObjectByPropertyLightweight(Database database, string objectId, string propertyName, object inputValue)
        {
            return QueryObjectByPropertyLightweight(database, null, objectId, propertyName, inputValue);
        }

        public IList QueryObjectByPropertyLightweight(Database database, string mappingId, string objectId, string propertyName, object inputValue)
        {
            ObjectSqlMapping mapping = (ObjectSqlMapping)GetMapping(mappingId, objectId).Clone();
            // Same as QueryObjectByProperty but with recursion off, so sub-query properties are
            // not loaded.
            return ExecuteObjectMappingQueryByProperty(database, mapping, propertyName, inputValue, false);
        }

        public int PersistObject(Database database, string objectId, object objectToPersist)
        {
            return PersistObject(database, null, objectId, objectToPersist);
        }

        public int PersistObject(Database database, string mappingId, string objectId, object objectToPersist)
        {
            // Update here only means a save that is not a delete; ExecuteTransactionalUpdate picks
            // insert or update for each object from its primary key.
            return ExecutePersistenceUpdate(database, mappingId, objectId, objectToPersist, MappingQueryType.Update);
        }

        public int RemoveObject(Database database, string objectId, object objectToRemove)
        {
            return RemoveObject(database, null, objectId, objectToRemove);
        }

        public int RemoveObject(Database database, string mappingId, string objectId, object objectToRemove)
        {
            // The delete walks the graph in reverse order: child collections first, then secondary
            // tables, then the primary row, then single references.
            return ExecutePersistenceUpdate(database, mappingId, objectId, objectToRemove, MappingQueryType.Delete);
        }
        #endregion
    }
}
