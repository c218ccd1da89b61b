using System;
using System.Collections;
using System.Reflection;
using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;
using BRAMEDEX.EnterpriseLibrary.Naming.Spi;
using BRAMEDEX.Common.Util;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Factories {
    /// <summary>
    /// Represents an implementation of an Object Factory that obtains a new instance of the requested object
    /// by looking it up in the file system.  Object must be named appropriately.  The object names a file system object
    /// of the corresponding file path.  The file represents the initialization data for this object, which in most cases
    /// will identify the desired object type and object state at time of creation.
    /// </summary>
    public class DefaultNamingObjectFactory:IObjectFactory  {
		#region ctor
        /// <summary>
        /// Creates a new instance of DefaultNamingObjectFactory
        /// </summary>
        public DefaultNamingObjectFactory() {
        }
		#endregion        
		#region GetObject methods

		/// <summary>
		/// Builds a typed List or Dictionary from a generic collection initializer. Returns null
		/// for a null initializer or for any collection type other than list or dictionary.
		/// </summary>
		protected object GetObjectFromGenericCollection(GenericCollectionInitializer initializer, INamingContext ctx, Hashtable environment) {
			if (initializer != null) {
				// The collection and element type names may be written as ${...} references, so
				// they are resolved to plain type-name strings before the generic type is built.
				string colType = (string) GetStringDefinedObject(ctx, initializer.GenericType, typeof(string));
				string valType = (string) GetStringDefinedObject(ctx, initializer.GenericValueType, typeof(string));
				if (initializer.Type == GenericCollectionInitializer.TYPE_LIST) {
					object newList = ObjectFactory.CreateGenericList(colType, valType);
					foreach (object entry in initializer.Entries) {
						// Each entry is converted by its own shape: nested initializers and
						// collections are built recursively, and strings are converted to the
						// element type.
						object value = GetObjectFromValue(entry, valType, ctx, environment);
						// Add is looked up by reflection because the closed generic type is only
						// known at run time. Each entry is added in turn, so for a dictionary a
						// duplicate key makes Add throw, and that failure is not caught here.
						MethodInfo add = newList.GetType().GetMethod("Add");
						object [] args = new object[] {value};
						add.Invoke(newList, args);
					}
					return newList;
				}
				else if (initializer.Type == GenericCollectionInitializer.TYPE_DICTIONARY) {
					// A key type is needed only for dictionaries, so it is resolved here and not
					// with the other two types.
					string keyType = (string) GetStringDefinedObject(ctx, initializer.GenericKeyType, typeof(string));
					object newDictionary = ObjectFactory.CreateGenericDictionary(colType, keyType, valType);
					// Entries are cast to KeyValuePair, so a dictionary initializer must hold only
					// key/value pairs or the cast throws.
					foreach (KeyValuePair kvp in initializer.Entries) {
						object key = GetObjectFromValue(kvp.Key, keyType, ctx, environment);
						object value = GetObjectFromValue(kvp.Value, valType, ctx, environment);						
						MethodInfo add = newDictionary.GetType().GetMethod("Add");
						object [] args = new object[] {key, value};
						add.Invoke(newDictionary, args);
					}
					return newDictionary;
				}
			}
			return null;
		}

		/// <summary>
		/// Converts one collection entry. A string is converted with Type.GetType of the value type
		/// name, so that name must be resolvable by Type.GetType or the converter receives a null
		/// target type.
		/// </summary>
		private object GetObjectFromValue(object val, string stringValueType, INamingContext ctx, Hashtable environment) {
			if (val is ComponentInitializer)
				return GetObjectFromInitializer((ComponentInitializer) val, ctx, environment);
			else if (val is string)
				return GetStringDefinedObject(ctx, (string) val, Type.GetType(stringValueType));
			else
				return ResolveObjectByType(val, ctx, environment);
		}

		///<summary>Gets an object defined from a hashtable initializer</summary>
		/// <param name="args">Reference to object to create instance of</param>
		/// <param name="ctx">Context parameter</param>
		/// <param name="environment">Environment settings</param>
		/// <returns>Instance of object</returns>
		protected object GetObjectFromHashtable(IDictionary args, INamingContext ctx, Hashtable environment) {
			// Builds a new Hashtable rather than changing the configured one, so the parsed
			// configuration stays reusable.
			Hashtable infoHash = new Hashtable();
			foreach (string sKey in args.Keys) {
				if (args[sKey] is ComponentInitializer) {
					try {
						// A circular reference cannot be deferred inside a hashtable, so the entry
						// is dropped with a warning instead of failing the whole object.
						infoHash.Add(sKey, GetObjectFromInitializer((ComponentInitializer) args[sKey] , ctx, environment));
					} catch (CircularReferenceException cre) {
						ctx.Log("Circular reference exception caught, cannot resolve circular dependencies on hashtables. Use a property instead if necessary. Ignoring hastable entry", cre, LogLevel.Warning);
					}
				} 
				else {
					// Strings are copied as they are, with no ${...} resolution at this level.
					if (args[sKey] is string)
						infoHash.Add(sKey, args[sKey]);
					else
						infoHash.Add(sKey, ResolveObjectByType(args[sKey], ctx, environment));
				}
			}
			return infoHash;
		}

		/// <summary>
		/// Dispatches untyped values: dictionaries, lists and generic collection initializers are
		/// built recursively, and anything else is returned unchanged.
		/// </summary>
		private object ResolveObjectByType(object obj, INamingContext ctx, Hashtable environment) {
			if (obj is System.Collections.IDictionary) {
				return GetObjectFromHashtable((System.Collections.IDictionary) obj, ctx, environment);
			}
			else if (obj is System.Collections.IList) {
				return GetObjectFromList((System.Collections.IList) obj, ctx, environment);
			}
			else if (obj is GenericCollectionInitializer) {
				return GetObjectFromGenericCollection((GenericCollectionInitializer) obj, ctx, environment);
			}
			else
				return obj;
		}

		///<summary>Converts args to an array list and sets each reference initializer to actual object. </summary>
		/// <param name="args">List of ComponentInitializer objects</param>
		/// <param name="ctx">Context Parameter</param>
		/// <param name="environment">Environment parameters</param>
		/// <returns>ArrayList object representing List</returns>
		///<remarks>
		///Does not have to worry about circular references here since this method is only called from here 
		///and from constructor, ok, everything is already instantiated at that point
		///</remarks>
		protected object GetObjectFromList(System.Collections.IList args, INamingContext ctx, Hashtable environment) {
			// Same rule as for hashtables: entries that hit a circular reference are skipped, so
			// the result can be shorter than the configured list.
			ArrayList resList = new ArrayList();
			foreach (object obj in args) {
				if (obj is ComponentInitializer) {
					try {
						resList.Add(GetObjectFromInitializer((ComponentInitializer) obj, ctx, environment));
					} catch (CircularReferenceException cre) {
						ctx.Log("Circular reference exception caught, cannot resolve circular dependencies on lists. Use a property instead if necessary. Ignoring list entry", cre, LogLevel.Warning);
					}
				}
				else {
					if (obj is string)
						resList.Add(obj);
					else
						resList.Add(ResolveObjectByType(obj, ctx, environment));
				}
			}
			return resList;
		}

		///<summary>Gets an object from a component initializer</summary>
		/// <param name="args">The component initializer object</param>
		/// <param name="ctx">The context two</param>
		/// <param name="environment">Environment settings</param>
		/// <returns>An object, may be string, collection, actual, referenced, etc...</returns>
		///<remarks>Throws an exception when a circular reference cannot be resolved</remarks>
		public object GetObjectFromInitializer(ComponentInitializer args, INamingContext ctx, Hashtable environment) {
			// Reference initializers are looked up in the naming context and may throw
			// CircularReferenceException or ResourceInitializationException to the caller, which
			// decides whether to defer, null or drop the value.
			if (args.Type == ComponentInitializer.TYPE_REF) {
				return ComponentObjectFactory.GetReferencedObjectFromComponentInitializer(args, ctx);
			}
			else {
				if (args.Value is System.Collections.IDictionary) {
					return GetObjectFromHashtable((System.Collections.IDictionary) args.Value, ctx, environment);
				}
				else if (args.Value is System.Collections.IList) {
					return GetObjectFromList((System.Collections.IList) args.Value, ctx, environment);
				}
				else if (args.Value is string) {
					return args.Value;
				}
				else if (args.Value is GenericCollectionInitializer) {
					return GetObjectFromGenericCollection((GenericCollectionInitializer) args.Value, ctx, environment);
				}
			}
			// Reached for value types not handled above, such as null, so callers must accept a
			// null result.
			return null;
		}

		#endregion
        ///<summary>Gets an instance of an object described by the spec, and in the named location</summary>
        ///<returns>An object instance, or null, if it was unavailable</returns>
        ///<param name = "obj">
        ///A reference containing resolution information such as javaFactory or directory path.
        ///</param>
        ///<param name = "name">The object named to retrieve from the directory context</param>
        ///<param name = "nameCtx">The context to which this naming resolution is relative. Can be null.</param>
        ///<param name = "environment">The environmental settings used to create the object instance</param>
        public object GetObjectInstance(object obj, IName name, INamingContext nameCtx, Hashtable environment) {
            // Stays null when LocalContextRoot is not set or the configuration file is missing, so
            // callers get null rather than an exception in those cases.
            object ret = null;
            INamingContext parsingContext = null;
            if (nameCtx != null) {
                parsingContext = nameCtx;
            } else {
                // Without a caller context, references are resolved against a fresh initial
                // context built from the environment.
                parsingContext = NamingManager.GetInitialContext(environment);
            }
            if (environment["LocalContextRoot"] != null) {
                string testRoot = (string) environment["LocalContextRoot"];
                // Guarantees exactly one separator between root and name. For example, root
                // "C:\cfg" and name "/app/db" give "C:\cfg\app\db.config".
                if (!testRoot.EndsWith("\\")) {
                    testRoot += "\\";
                }
                string fileLocation = FileUtil.VerifySeparator(name.ToString());
                if (fileLocation.StartsWith("\\")) {
                    fileLocation = fileLocation.Substring(1);
                }
                fileLocation = testRoot + fileLocation + ".config";
                //Check configuration file for component definition
                if (System.IO.File.Exists(fileLocation))  {
                    try {
                        ComponentConfiguration conf = ComponentConfigurationParser.ParseComponentConfiguration(fileLocation);
                        if (conf != null && conf.ComponentType != null) {
                            //If the assembly is defined by reference, resolve it to a string value
                            if (StringUtils.Contains(conf.ComponentType.AssemblyName, "${")) {
                                // The assembly name must be a literal before Assembly.Load runs in
                                // constructor or factory selection, so a ${...} reference is
                                // resolved first.
                                conf.ComponentType.AssemblyName = (string) GetStringDefinedObject(parsingContext, conf.ComponentType.AssemblyName, Type.GetType("System.String"));
                            }
                            ConstructorInfo aCons = null;
                            MethodInfo factoryInfo = null;
                            // A configured factory takes precedence, and in that case constructors
                            // are never considered.
                            if (conf.Factory != null) {
                                factoryInfo = ComponentObjectFactory.GetProperFactory(conf);
                            }
                            else {
                                aCons = ComponentObjectFactory.GetProperConstructor(conf);
                            }
                            if (aCons != null || factoryInfo != null) {
                                ParameterInfo[] pInfo = null;
                                ComponentInitializerCollection argsCollection = null;
                                object[] paramValues = null;
                                if (aCons != null) {
                                    pInfo = aCons.GetParameters();
                                    argsCollection = conf.ConstructorArguments;
                                }
                                else {
                                    pInfo = factoryInfo.GetParameters();
                                    argsCollection = conf.Factory.FactoryMethodParameters;
                                }
                                // Parameters with no matching initializer keep null in their slot,
                                // so value-type parameters fail at Invoke time.
                                paramValues = new object[pInfo.Length];
                                int i = 0;
                                foreach (ParameterInfo param in pInfo) {
                                    foreach (ComponentInitializer init in argsCollection) {
                                        // Arguments are matched by parameter name, not by
                                        // position. The first initializer with a matching name
                                        // wins.
                                        if (param.Name.Equals(init.Name)) {
                                            object val = null;
                                            try {
                                                val = GetObjectFromInitializer(init, parsingContext, environment);
                                            } catch (ResourceInitializationException ire) {
                                                parsingContext.Log(string.Format("DefaultNamingObjectFactory ; Resource Initialization Exception caught when setting constructor argument named {0} to resource named {1}, setting argument value to null.", init.Name, name.ToString()), ire, LogLevel.Warning);
                                                val = null;
                                            } catch (CircularReferenceException cre) {
                                                // Constructor arguments cannot wait for a later
                                                // resolution pass, so a circular reference leaves
                                                // the argument null.
                                                parsingContext.Log("Circular reference exception caught, cannot resolve circular dependencies on constructors. Use a property instead if necessary. Setting value to null.", cre, LogLevel.Warning);
                                            }
                                            if (val != null) {
                                                //Resolve string constants when applicable
                                                if (val is string) {
                                                    // String values go through ${...} resolution and
                                                    // conversion to the parameter type.
                                                    paramValues[i] = GetStringDefinedObject(parsingContext, (string) val, param.ParameterType);
                                                }
                                                else if (param.ParameterType.IsAssignableFrom(val.GetType())) {
                                                    paramValues[i] = val;
                                                }
                                                else
                                                    paramValues[i] = null;
                                            }
                                            else
                                                paramValues[i] = null;
                                            break;
                                        }
                                    }
                                    i++;
                                }
                                //Instantiate 
                                try {
                                    if (aCons != null) {
                                        ret = aCons.Invoke(paramValues);
                                    }
                                    else if (factoryInfo != null) {
                                        // A null target is correct only because GetProperFactory
                                        // accepts only static methods.
                                        ret = factoryInfo.Invoke(null, paramValues);
                                    }
                                    parsingContext.Log("ObjectFactory: Created instance of object named " + name.ToString() + " in context of type " + parsingContext.GetType().FullName, null, LogLevel.Debug);
                                    //Allow for property initialization
                                    SetObjectProperties(conf, ret, parsingContext, environment, name);
                                    RunObjectMethods(conf, ret, parsingContext, environment);
                                } catch (Exception ex) {
                                    // Logs the inner exception because reflection Invoke wraps the
                                    // real failure in TargetInvocationException.
                                    parsingContext.Log("ObjectFactory: Error creating instance or initializing object named " + name.ToString() + " using class name " + conf.ComponentType.ClassAssemblyName, ex.InnerException, LogLevel.Error);
                                    throw new ResourceInitializationException(ex.Message, ex);
                                }
                            }
                            else {
                                parsingContext.Log("ObjectFactory: Error creating instance of object named " + name.ToString() + " No constructor found for class name " + conf.ComponentType.ClassAssemblyName, null, LogLevel.Error);
                                throw new ResourceInitializationException("No class or constructor found for object named " + name.ToString() + " in the context. The configured class type is " + conf.ComponentType.ClassAssemblyName + ".");
                            }
                        }
                        else {
                            throw new ResourceInitializationException(string.Format("Configuration file for resource named {0} at location {1} could not be parsed or does not have a type definition", name.ToString(), fileLocation));
                        }
                    } catch (Exception ex) {
                        // ResourceInitializationException is already logged where it is thrown, so
                        // only unexpected errors are logged here, to avoid logging twice.
                        if (!(ex is ResourceInitializationException)) {
                            parsingContext.Log("ObjectFactory: Unknown Error creating instance of object named " + name.ToString() + " The exception is ", ex, LogLevel.Error);
                        }
                        throw;
                    }
                } else {
                    parsingContext.Log("ObjectFactory: Configuration file not found for component named " + name.ToString() + ", The location is " + fileLocation, null, LogLevel.Warning);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets the properties of in scope object conf.Name
        /// </summary>
		/// <remarks>Will not process reference loops </remarks>
		protected void SetObjectProperties(ComponentConfiguration conf, object obj, INamingContext ctx, Hashtable environment, IName name) {
            // Properties that are missing, read-only or unresolvable are skipped without error, so
            // a misspelled property name is silently ignored.
            if (conf == null || obj == null || conf.Properties == null) return;
            //build collection of the propertyInfo 
            foreach (ComponentInitializer init in conf.Properties) {
                PropertyInfo pInfo = obj.GetType().GetProperty(init.Name);
                if (pInfo != null && pInfo.CanWrite) {
                    object val = null;
                    try {
                        val = GetObjectFromInitializer(init, ctx, environment);
                    } catch (ResourceInitializationException ire) {
                        ctx.Log(string.Format("DefaultNamingObjectFactory ; Resource Initialization Exception caught when setting property named {0} to resource named {1}, setting property value to null.", init.Name, name.ToString()), ire, LogLevel.Warning);
                        val = null;
						// A failed referenced object will never resolve, so any deferred
						// references it still holds in the initial context are discarded.
						// Only a reference's value is a name; a list or dictionary names no one
						// object.
						if (ctx is InitialContext && init.Value is string) {
							string attributePath = "[" + name.ToString() + "]" + init.Name;
							string referenceName = ComponentObjectFactory.GetComponentNameFromReference((string)init.Value);
							((InitialContext)ctx).RemoveUnresolvedReferencesForNamedObject(referenceName);
							ctx.Log(string.Format("Removing any circular references left to resolve for invalid object {0}, due to ResourceInitializationException while setting property {1}", referenceName, attributePath), null, LogLevel.Debug);
						}
                    } catch (CircularReferenceException cre) {
						// Only an InitialContext can defer a circular reference. The property is
						// recorded as "[objectName]propertyName" so it can be set after the cycle
						// completes.
						if (ctx is InitialContext) {
							string attributePath = "[" + name.ToString() + "]" + init.Name;
							string referenceName = (string)init.Value;
							((InitialContext)ctx).AddUnresolvedReference(attributePath, referenceName);
							ctx.Log(string.Format("Circular reference exception caught, adding to unresolved list {0} = {1}", attributePath, referenceName), null, LogLevel.Debug);
						}
						else {
							ctx.Log("Circular reference exception caught. Cannot resolve circular dependencies in non initial context types.", cre, LogLevel.Warning);
						}
                    }
                    if (val != null) {
                        if (val is string) {
							try {
								// Conversion failures of string values are logged and the property
								// is left unset, so object creation continues.
								pInfo.SetValue(obj, GetStringDefinedObject(ctx, (string) val, pInfo.PropertyType), null);
							} catch (Exception ex) {
								ctx.Log("Could not set value " + val + " to property type " + pInfo.Name + " of object " + obj.GetType().FullName, ex, LogLevel.Error);
							}
                        } else if (pInfo.PropertyType.IsAssignableFrom(val.GetType())) {
                            // Non-string values of an incompatible type are dropped without
                            // logging.
                            pInfo.SetValue(obj, val, null);
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Runs the methods defined for the in scope object conf.Name
		/// </summary>
		/// <remarks>Will not process reference loops </remarks>
		protected void RunObjectMethods(ComponentConfiguration conf, object obj, INamingContext ctx, Hashtable environment) {
			// Methods run in configuration order, and each call is independent of the others.
			if (conf == null || obj == null || conf.Methods == null) return;
			foreach (ComponentInitializer init in conf.Methods) {
				RunObjectMethod(init, obj, ctx, environment);			
			}
		}
		/// <summary>
		/// Runs the given method defined 
		/// </summary>
		/// <remarks>Will not process reference loops </remarks>
		protected object RunObjectMethod(ComponentInitializer methodDef, object obj, INamingContext ctx, Hashtable environment) {
			//get the method
			if (methodDef != null && obj != null) {
				// Only public methods are considered because GetMethods is called without binding
				// flags.
				MethodInfo[] mInfo = obj.GetType().GetMethods();
				if (mInfo != null) {
					Hashtable methodInputs = new Hashtable();
					//create the method inputs
					if (methodDef.Value != null) {
						// Method inputs are keyed by parameter name, so two inputs with the same
						// name make Hashtable.Add throw.
						foreach (ComponentInitializer init in (ComponentInitializerCollection) methodDef.Value) {
							try {
								// Unlike properties, circular references here are never deferred.
								// The input becomes null.
								methodInputs.Add(init.Name, GetObjectFromInitializer(init, ctx, environment));
							} catch (ResourceInitializationException ire) {
								ctx.Log(string.Format("DefaultNamingObjectFactory ; Resource Initialization Exception caught when running method named {0} adn input named {1} to object of type {2}, setting method input value to null.", methodDef.Name, init.Name, obj.GetType().FullName), ire, LogLevel.Warning);
								methodInputs.Add(init.Name, null);
							} catch (CircularReferenceException cre) {
								ctx.Log("Circular reference exception caught, cannot resolve circular dependencies on methods. Use a property instead if necessary. Assigning null value", cre, LogLevel.Warning);
								methodInputs.Add(init.Name, null);
							}
						}
					}
					//get the method and run it
					foreach (MethodInfo method in mInfo) {
						//REMARK: currently method overloads are not supported for this object method, all uses of the fileobject formatter ANYWHERE are the same, so overloads requiring different inputs are not possible
						if (method.Name.Equals(methodDef.Name) && method.GetParameters().Length == methodInputs.Count) {
							//create an array to hold the input arguments
							bool validateArgs = true;
							object[] methodArgs = new object[method.GetParameters().Length];
							int i = 0;
							foreach (ParameterInfo param in method.GetParameters()) {
								// A parameter name missing from the inputs rejects the overload.
								if (!methodInputs.ContainsKey(param.Name)) {
									validateArgs = false;
									break;
								}
								else if (methodInputs[param.Name] == null) {
									methodArgs[i] = null;
								}
								else if (methodInputs[param.Name] is string) {
									try {
										// Strings go through the ${...} resolver used for
										// constructors and properties, then Convert.ChangeType.
										methodArgs[i] = Convert.ChangeType(GetStringDefinedObject(ctx, (string) methodInputs[param.Name], typeof(string)), param.ParameterType);
									} catch {
										validateArgs = false;
										// A failed conversion rejects this overload, and the
										// search moves on to the next one.
										break;
									}
								}
								else if (param.ParameterType.IsAssignableFrom(methodInputs[param.Name].GetType())) {
									methodArgs[i] = methodInputs[param.Name];
								}
								else {
									validateArgs = false;
									break;
								}
								i++;
							}
							if (validateArgs) {
								// Returns after the first successful call, so later overloads with
								// the same name never run.
								return method.Invoke(obj, methodArgs);
							}
						}
					}
				}
			}
			// Also returned when no overload matched, which looks the same as a method returning
			// null.
			return null;
		}

		/// <summary>
		/// Converts any object that can be resolved from an xml reference to a string resolved xml reference
		/// </summary>
		protected object GetStringDefinedObject(INamingContext ctx, string value, Type targetType) {
			// Resolves ${...} references against the context's own environment, not the
			// environment argument passed down through the calling methods.
			return ContextValueParser.GetStringDefinedObject(ctx.Environment, ctx, value, targetType);
		}

    }



    #region exceptions
    public class ResourceNotFoundException: NamingException {
        public ResourceNotFoundException(): base() {
        }
        public ResourceNotFoundException(string message): base(message) {
        }
        public ResourceNotFoundException(string message, Exception exception) : base(message, exception) {
        }
    }
    /// <summary>
    /// Marks a resource that was found but could not be built. Several callers catch it and
    /// continue with a null value.
    /// </summary>
    public class ResourceInitializationException: NamingException {
        public ResourceInitializationException(): base() {
        }
        public ResourceInitializationException(string message): base(message) {
        }
        public ResourceInitializationException(string message, Exception exception) : base(message, exception) {
        }
    }
    #endregion
}
