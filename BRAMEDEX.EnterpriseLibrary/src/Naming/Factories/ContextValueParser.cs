using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

using BRAMEDEX.Common.Util;

using BRAMEDEX.EnterpriseLibrary.Common.Logging;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Factories {
	/// <summary>
	/// Parser for context values to parse out escaped links
	/// 
	/// Escape value "root" finds it's value in the name, the environment
	/// parameter defines for "LocalContextRoot" or replaced by an empty string
	/// if the value not exists
	/// 
	/// </summary>
	public class ContextValueParser {


		public const string ESCAPE_LINK_START = "${";

		public const string ESCAPE_LINK_END = "}";


		public const string ESCAPE_VALUE_ROOT = "root";

		public const string ESCAPE_VALUE_LOGGER = "logger";
		
		public const string ESCAPE_VALUE_CONTEXT = "context";



		/// <summary>
		/// Checks for null reference in the value
		/// </summary>
		/// <param name="value">value to check</param>
		/// <returns>true if value has a null reference, false otherwise</returns>
		public static bool HasNullReference(string value) {
			// Substring match, ignoring case. Any value containing "${null}" anywhere, such as
			// "a${NULL}b", yields null.
			string refNull = ESCAPE_LINK_START + "null" + ESCAPE_LINK_END;
			return StringUtils.ContainsIgnoreCase(value, refNull);
		}



		/// <summary>
		/// Resolves value defined in the parameter value to an object
		/// </summary>
		/// <param name="value">value to try to resolve ( escaped object)</param>
		/// <returns>resolved object</returns>
		public static object GetStringDefinedObject(Hashtable environment, INamingContext ctx, string value, Type targetType) {

			// process null reference
			if (HasNullReference(value)) {
				return null;
			}



			// process logger
			if (StringUtils.EqualsIgnoreCase(value, ESCAPE_LINK_START + ESCAPE_VALUE_LOGGER + ESCAPE_LINK_END) && ctx is InitialContext) {
				return ((InitialContext)ctx).Logger;
			}



			// process context
			if (StringUtils.EqualsIgnoreCase(value, ESCAPE_LINK_START + ESCAPE_VALUE_CONTEXT + ESCAPE_LINK_END) && (ctx is InitialContext)) {
				return ctx;
			}




			// Each pass resolves one placeholder kind. The loop ends when no "${" remains, or at one
			// with no closing brace.
			while(StringUtils.Contains(value, ESCAPE_LINK_START)) {
				string root = ESCAPE_LINK_START + ESCAPE_VALUE_ROOT + ESCAPE_LINK_END;


				// replace root object defined in environment if found or with ""
				if (StringUtils.ContainsIgnoreCase(value, root)) {
					
					string s;
					// Every root token is replaced at once, ignoring case. Without
					// LocalContextRoot it becomes "".
					if (environment["LocalContextRoot"] != null) {
						s = (string)environment["LocalContextRoot"];
					} else {
						s = "";
					}
					value = StringUtils.ReplaceIgnoreCase(value, root, s);

				} else if (value.IndexOf(ESCAPE_LINK_END, value.IndexOf(ESCAPE_LINK_START)) < 0) {
					// A placeholder with no closing brace is left as it stands.
					break;

				} else if (environment["LocalGlobalEntries"] != null) {

					int x, y;
					int start = value.IndexOf(ESCAPE_LINK_START) + ESCAPE_LINK_START.Length;
					// y reduces to IndexOf("}", start) - start. For "x${a.b}y", start is 3, "}" is
					// at 6, y is 3 and key is "a.b".
					y = (value.Length - start) - (value.Length - value.IndexOf(ESCAPE_LINK_END, start));
					string key = value.Substring( start, y );


					string retValue = "";


					x = key.IndexOf(".");
					y = key.IndexOf("[");
					
					// A dotted path is walked only when "." comes before any "[". "a.b[2]" walks
					// properties, while "a[x.y]" is a plain lookup with index "x.y".
					if (StringUtils.Contains(key, ".") && (y < 0 || x < y)) {

						// process multiple path entres
						StringTokenizer stok = new StringTokenizer(key, ".");
						// The first token is a key in LocalGlobalEntries. Later tokens are public
						// properties read by reflection.
						string firstElem = stok.NextToken();
						object targetObj = null;

						if (StringUtils.NotEmpty(firstElem)) {
							if (((IDictionary)environment["LocalGlobalEntries"])[firstElem] != null) {
								targetObj = ((IDictionary)environment["LocalGlobalEntries"])[firstElem];

								if (targetObj != null) {
									while (stok.HasMoreTokens()) {
										if (targetObj == null) {
											break;
										}

										string currElem = stok.NextToken();
										string candidate = currElem;
										if (StringUtils.NotEmpty(currElem)) {
											bool containsArrayMark = false;
											if (StringUtils.Contains(currElem, "[")) {
												containsArrayMark = true;
												candidate = currElem.Substring(0, currElem.IndexOf("["));
											}


											PropertyInfo objProp = targetObj.GetType().GetProperty(candidate);
											if (objProp != null && objProp.CanRead) {



												// On a dictionary property, "[k]" looks up the
												// string key k.
												if (typeof(IDictionary).IsAssignableFrom(objProp.PropertyType)) {

													IDictionary coll = (IDictionary)objProp.GetValue(targetObj, null);

													if (containsArrayMark) {
														targetObj = coll[StringUtils.ExtractFromDelimiters(currElem, "[", "]")];
													} else {
														targetObj = coll;
													}

												} else if (typeof(IList).IsAssignableFrom(objProp.PropertyType)) {

													IList coll = (IList)objProp.GetValue(targetObj, null);

													if (containsArrayMark) {
														try {
															// A bad or out-of-range list index falls back to the
															// whole list. The non-dotted branch throws instead.
															int val = Convert.ToInt32(StringUtils.ExtractFromDelimiters(currElem, "[", "]"));
															targetObj = coll[val];

														} catch(Exception) {
															targetObj = coll;
														}

													} else {
														targetObj = coll;
													}

												} else {
													targetObj = objProp.GetValue(targetObj, null);
												}

											

											} else {
												
												if (ctx != null) {
													ctx.Log("ContextValueParser:GetStringDefinedObject: Property " + candidate + " not found or has no read access in object of type " + targetObj.GetType().FullName, null, LogLevel.Error);
												}

												// A missing or unreadable property ends the walk,
												// and the placeholder becomes "".
												targetObj = null;
												break;
											}
										}
									}
								}
							}												
						}

						retValue = targetObj != null ? targetObj.ToString() : "";						

					} else {

						// global replacement
						bool containsArrayMark = false;
						string candidate = key;
						if (StringUtils.Contains(key, "[")) {
							containsArrayMark = true;
							candidate = key.Substring(0, key.IndexOf("["));
						}

						// Looks up the name before any "[" directly in LocalGlobalEntries.
						object targetObj = ((IDictionary)environment["LocalGlobalEntries"])[candidate];


						if (targetObj == null) {
							retValue = "";


						} else {

							if (targetObj is IDictionary) {
								if (containsArrayMark) {
									IDictionary coll = (IDictionary)targetObj;
									targetObj = coll[StringUtils.ExtractFromDelimiters(key, "[", "]")];
								}

							} else if (targetObj is IList) {
								if (containsArrayMark) {
									try {
										IList coll = (IList)targetObj;
										int val = Convert.ToInt32(StringUtils.ExtractFromDelimiters(key, "[", "]"));
										targetObj = coll[val];

									} catch (Exception ex) {
										// A list index that fails to parse or lies outside the
										// list aborts resolution.
										throw new ResourceInitializationException("Could not get object from list", ex);
									}
								}
							}


							// A key that the dictionary lacks gives "", as a missing entry does.
							retValue = targetObj != null ? targetObj.ToString() : "";
						}
					}


					// Replaces every occurrence of this placeholder, ignoring case, so repeated
					// keys are resolved once.
					value = StringUtils.ReplaceIgnoreCase( value, ESCAPE_LINK_START + key + ESCAPE_LINK_END, retValue );
				} else {
					// Without global entries every name is unknown, and its placeholder becomes "".
					int start = value.IndexOf(ESCAPE_LINK_START);
					value = value.Remove(start, value.IndexOf(ESCAPE_LINK_END, start) - start + ESCAPE_LINK_END.Length);
				}
			}


			
			try {
				// The resolved text is converted to targetType. On failure this logs and returns
				// null.
				return Convert.ChangeType(value, targetType);
			} catch(Exception ex) {
				if (ctx != null) {
					ctx.Log("Could not cast from environment the value " + value + " to argument type " + targetType.ToString(), ex, LogLevel.Error);
				}
				return null;
			}
		}


	}
}
