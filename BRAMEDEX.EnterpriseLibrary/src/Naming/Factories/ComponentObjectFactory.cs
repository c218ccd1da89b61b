/*
 * Resolves component definitions by reflection. GetProperConstructor and GetProperFactory load the
 * configured type, from the named assembly if one is given and otherwise through Type.GetType.
 * They then pick a constructor or public static method whose parameter names all appear among the
 * configured argument names. GetReferencedObjectFromComponentInitializer turns a reference string
 * into a naming-context lookup and can read one property of the object it finds.
 * GetComponentNameFromReference strips a reference down to its bare component name. All members
 * are static and the class keeps no state.
 */
using System;
using System.Reflection;
using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;
using BRAMEDEX.Common.Util;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Factories {
    public class ComponentObjectFactory  {
        ///<summary>Gets the most appropriate constructor for the given component configuration</summary>
		/// <returns>Null if no constructor parameters are given for a non-parameter constructor</returns>
        public static ConstructorInfo GetProperConstructor(ComponentConfiguration conf) {
			// Returns null both when no class is configured and, further down, when no constructor
			// matches.
			if (conf == null || string.IsNullOrEmpty(conf.ComponentType.ClassName))
				return null;
            try {
                Type t = null;
                //create instance 
                if (StringUtils.NotEmpty(conf.ComponentType.AssemblyName)) {
                    // Assembly.Load takes an assembly name, not a file path; without one,
                    // Type.GetType needs an assembly-qualified name for types outside the calling
                    // assembly and mscorlib.
                    Assembly a = Assembly.Load(conf.ComponentType.AssemblyName);
                    t = a.GetType(conf.ComponentType.ClassName);
                } else
                    t = Type.GetType(conf.ComponentType.ClassName);
                // An unknown class yields null, not an exception.
                if (t == null)
                    return null;
                ConstructorInfo[] cInfo = t.GetConstructors();
                ConstructorInfo aCons = null;
                // Constructors are tried in the order GetConstructors returns them, and the first
                // match wins.
                for (int i = 0; i < cInfo.Length; i++) {
                    ParameterInfo[] pInfo = cInfo[i].GetParameters();
                    // With no configured arguments, only a parameterless constructor qualifies.
                    if (conf.ConstructorArguments == null || conf.ConstructorArguments.Count <= 0) {
                        //empty constructor possible here
                        if (pInfo.Length <= 0) {
                            aCons = cInfo[i];
                            break;
                        }
                    } else if (pInfo.Length == conf.ConstructorArguments.Count) {
                        //iterate for proper constructor args
                        bool[] foundParams = new bool[pInfo.Length];
                        for (int j = 0; j < foundParams.Length; j++) {
                            foundParams[j] = false;
                        }
                        // A constructor qualifies when its parameter count equals the argument
                        // count and every parameter name appears among the argument names,
                        // compared case-sensitively and ignoring types. Example: arguments {host,
                        // port} match Ctor(string port, int host) but not Ctor(string host, int
                        // timeout).
                        for (int j = 0; j < pInfo.Length; j++) {
                            string paramName = pInfo[j].Name;
                            for (int k = 0; k < conf.ConstructorArguments.Count; k++) {
                                if (conf.ConstructorArguments[k].Name.Equals(paramName)) {
                                    foundParams[j] = true;
                                    break;
                                }
                            }
                        }
                        // Here the argument count is positive, so foundParams has at least one
                        // entry; the loop ANDs the remaining flags into the first.
                        bool isValid = foundParams[0];
                        if (foundParams.Length > 1) {
                            for (int j = 1; j < foundParams.Length; j++) {
                                isValid = isValid && foundParams[j];
                            }
                        }
                        if (isValid) {
                            aCons = cInfo[i];
                            break;
                        }
                    }
                }
                return aCons;
            } catch (Exception e) {
                throw e;
            }
        }

		/// <summary>
		/// Finds the public static method named by conf.Factory.FactoryMethod on the configured
		/// factory type. It returns null when there is no factory, the type is not found, or no
		/// overload matches.
		/// </summary>
		public static MethodInfo GetProperFactory(ComponentConfiguration conf) {
			if (conf == null || conf.Factory == null || string.IsNullOrEmpty(conf.Factory.FactoryType.ClassName))
				return null;
			try {
				Type t = null;
				//create instance 
				if (StringUtils.NotEmpty(conf.Factory.FactoryType.AssemblyName)) {
					Assembly a = Assembly.Load(conf.Factory.FactoryType.AssemblyName);
					t = a.GetType(conf.Factory.FactoryType.ClassName);
				} else
					t = Type.GetType(conf.Factory.FactoryType.ClassName);
				if (t == null)
					return null;
				// Overloads are scanned in GetMethods order, and the first one that matches is
				// returned.
				MethodInfo[] cInfo = t.GetMethods();
				MethodInfo aCons = null;
				for (int i = 0; i < cInfo.Length; i++) {
					MethodInfo method = cInfo[i];
					// Only public static methods can be invoked without an instance, which the
					// caller does, and only the configured method is taken.
					if (!method.IsStatic || !method.IsPublic || method.Name != conf.Factory.FactoryMethod)
						continue;
					ParameterInfo[] pInfo = cInfo[i].GetParameters();
					// Among the overloads of that name, the selection rules are the same as for
					// constructors.
					if (conf.Factory.FactoryMethodParameters == null || conf.Factory.FactoryMethodParameters.Count <= 0) {
						//empty constructor possible here
						if (pInfo.Length <= 0) {
							aCons = cInfo[i];
							break;
						}
					} else if (pInfo.Length == conf.Factory.FactoryMethodParameters.Count) {
						//iterate for proper constructor args
						bool[] foundParams = new bool[pInfo.Length];
						for (int j = 0; j < foundParams.Length; j++) {
							foundParams[j] = false;
						}
						for (int j = 0; j < pInfo.Length; j++) {
							string paramName = pInfo[j].Name;
							for (int k = 0; k < conf.Factory.FactoryMethodParameters.Count; k++) {
								if (conf.Factory.FactoryMethodParameters[k].Name.Equals(paramName)) {
									foundParams[j] = true;
									break;
								}
							}
						}
						bool isValid = foundParams[0];
						if (foundParams.Length > 1) {
							for (int j = 1; j < foundParams.Length; j++) {
								isValid = isValid && foundParams[j];
							}
						}
						if (isValid) {
							aCons = cInfo[i];
							break;
						}
					}
				}
				return aCons;
			} catch (Exception e) {
				throw e;
			}
		}

        ///<summary>Gets a component initializer object and if it is a reference initializer, converts this to an object</summary>
		public static object GetReferencedObjectFromComponentInitializer(ComponentInitializer args, INamingContext ctx) {
			CompositeNameParser parser = new CompositeNameParser();
			// args.Value must be a string here, or this cast throws.
			string reference = (string) args.Value;
			//if the value is indexed, get only the component path
			string attributeRef = null;
			// Isolates the text after the component name: from the first slash onward, otherwise
			// after the last colon, otherwise the whole reference.
			if (StringUtils.Contains(reference, "/")) {
				attributeRef = reference.Substring(reference.IndexOf("/"));
			}
			else if(StringUtils.Contains(reference, ":")) {
				attributeRef = reference.Substring(reference.LastIndexOf(":") + 1);
			}
			else {
				attributeRef = reference;
			}
			// Text after the first dot names a property, and that text plus the dot is cut from
			// the end of reference. Example: 'ref:db.Connection' gives attributeRef 'Connection'
			// and reference 'ref:db' (17 - 10 - 1 = 6 characters kept).
			if (StringUtils.Contains(attributeRef, ".")) {
				attributeRef = attributeRef.Substring(attributeRef.IndexOf(".") + 1);
				reference = reference.Substring(0, reference.Length - attributeRef.Length - 1);
			}
			else
				attributeRef = null;
			IName name = parser.Parse(reference);
			//get referenced object and return
			//lookup the referenced component
			object obj = null;
			try {
				// A ResourceInitializationException is logged as a warning and rethrown; other
				// exceptions pass through unlogged.
				obj = ctx.Lookup(name);
			} catch (ResourceInitializationException ire) {
				ctx.Log("ONDI ; ComponentObjectFactory ; Referenced resource named " + name + " could not be initialized, setting value to null", ire, LogLevel.Warning);
				throw ire;
			}
			// A missing or unreadable property returns the looked-up object itself rather than
			// null.
			if (obj != null && attributeRef != null) {
				PropertyInfo pInfo = obj.GetType().GetProperty(attributeRef);
				if (pInfo != null && pInfo.CanRead)
					return pInfo.GetValue(obj, null);
			}
			return obj;
		}

        ///<summary>If the pre-pended type or suffix-ed attribeute chain is included in the reference, removes it.</summary>
		public static string GetComponentNameFromReference(string reference) {
			// Keeps the text after the last colon, then the text before the first dot. Example:
			// 'ref:db.Connection' becomes 'db'. Unlike the lookup method, a slash gets no special
			// handling.
			if (StringUtils.Contains(reference, ":")) {
				reference = reference.Substring(reference.LastIndexOf(":") + 1);
			}
			if(StringUtils.Contains(reference, ".")) {
				reference = reference.Substring(0, reference.IndexOf("."));
			}
			return reference;
		}
    }
}
