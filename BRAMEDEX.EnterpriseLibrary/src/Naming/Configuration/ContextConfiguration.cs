using System;
using BRAMEDEX.Common.Util;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Encapsulates the configuration pertaining to a single context. The classes in this package
	/// are intended for the easy persistence of configured contexts by using the Microsoft Patterns and Practices 
	/// Enterprise Library Configuration framework.
	/// </summary>
	public class ContextConfiguration : GenericConfiguration
	{
		#region Initializer Tag Constants

		public const string TAGNAME_ENVIRONMENT = "environment";
		public const string TAGNAME_SUBCONTEXT = "subContext";
		public const string TAGNAME_INITIAL = "initial";
		public const string TAGNAME_CONFIGFILE = "configFile";
		public const string TAGNAME_ROOT = "root";
		public const string TAGNAME_LOGCONFIG = "logConfig";
		public const string TAGNAME_GLOBALENTRIES = "globalEntries";

		#endregion

		#region Private Fields

		private string mRootDirectory;
		private string mLoggerConfiguration;
		private Hashtable mEnvironment;
		private Hashtable mGlobalEntries;
		private Hashtable mSubContexts;
		#endregion

		#region Public Constructor

		public ContextConfiguration()
		{ }

		#endregion

		#region Public Persistent State

		/// <summary>
		/// Holds the values for the environment variables configured for this context.
		/// </summary>
		/// <value></value>
		public Hashtable Environment
		{
			get{ return mEnvironment;}
			set{ mEnvironment = value;}
		}
		
		/// <summary>
		/// The global entries are entries that can be seen by all sub contexts.
		/// </summary>
		/// <value></value>
		public Hashtable GlobalEntries
		{
			get{ return mGlobalEntries;}
			set{mGlobalEntries = value;}
		}
		
		/// <summary>
		/// Maps a sub context name to its <see cref="ContextConfiguration"/>.
		/// </summary>
		/// <value></value>
		public Hashtable SubContexts
		{
			get{ return mSubContexts;}
			set{mSubContexts = value;}
		}

		/// <summary>
		/// Holds the processed root directory for loading configuration files.
		/// </summary>
		/// <value></value>
		[XmlElement("root")]
		public string RootDirectory
		{
			get{ return mRootDirectory;}
			set{ mRootDirectory = value;}
		}
		/// <summary>
		/// Holds the logger configuration file for this context.
		/// </summary>
		/// <value></value>
		[XmlElement("logConfig")]
		public string LoggerConfigurationFile
		{
			get{ return mLoggerConfiguration;}
			set{ mLoggerConfiguration = value;}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// GlobalEntries is resolved first, so references inside Environment and the logger file
		/// are looked up in the already resolved global entries. Each call replaces the tables with
		/// new Hashtables, and a null table stays null.
		/// </summary>
		public void ResolveReferences()
		{
			GlobalEntries = (Hashtable) ResolveKeysInHashtable(GlobalEntries);
			Environment = (Hashtable) ResolveKeysInHashtable(Environment);
			// A null key means no self-reference check, so every ${name} in the logger path is
			// looked up in GlobalEntries.
			LoggerConfigurationFile = ResolveKey(null, LoggerConfigurationFile); 
		}

		/// <summary>
		/// Only plain strings are converted, to the type named by stringValueType; Type.GetType
		/// returns null for a name it cannot find, and Convert.ChangeType then fails.
		/// </summary>
		private  object TranslateConfiguredObject(object obj, string stringValueType)
		{
			if(obj is IDictionary)	{ return ResolveKeysInHashtable((IDictionary) obj); }
			else if(obj is IList)	{ return ResolveKeysInList((IList) obj, null); }
			else if(obj is GenericCollectionInitializer) { return ResolveKeysInGenericCollection((GenericCollectionInitializer) obj); }
			else if(obj is string)	{ return Convert.ChangeType(obj, Type.GetType(stringValueType));}
			else return obj;
		}

		private object ResolveKeysInGenericCollection(GenericCollectionInitializer initializer)
		{
			// Type 0 builds a generic list, type 1 a generic dictionary; any other value returns
			// the initializer unchanged.
			if(initializer.Type == GenericCollectionInitializer.TYPE_LIST)
			{
				object collection = ObjectFactory.CreateGenericList(initializer.GenericType, initializer.GenericValueType);
				// have to use reflection to add each because we don't know the type ahead of time
				foreach(var oentry in initializer.Entries)
				{
					object transValue = TranslateConfiguredObject(oentry, initializer.GenericValueType);
					// The element type is only known at run time, so Add is found by reflection on
					// the built collection.
					System.Reflection.MethodInfo generatedMeth = collection.GetType().GetMethod("Add");
					object[] parameters = new object[] { transValue };
					generatedMeth.Invoke(collection, parameters);
				}
				return collection;
			}
			else if(initializer.Type == GenericCollectionInitializer.TYPE_DICTIONARY)
			{
				object dict = ObjectFactory.CreateGenericDictionary(initializer.GenericType, initializer.GenericKeyType, initializer.GenericValueType);
				// have to use reflection to add each because we don't know the type ahead of time
				foreach(KeyValuePair entry in initializer.Entries)
				{
					object transKey = TranslateConfiguredObject(entry.Key, initializer.GenericKeyType);
					object transValue = TranslateConfiguredObject(entry.Value, initializer.GenericValueType);
					System.Reflection.MethodInfo generatedMeth = dict.GetType().GetMethod("Add");
					object[] parameters = new object[] { transKey, transValue };
					// A duplicate translated key makes the reflected Add throw, wrapped in a
					// TargetInvocationException.
					generatedMeth.Invoke(dict, parameters);
				}
				return dict;
			}
			else return initializer;
		}

		private Hashtable ResolveKeysInHashtable(IDictionary source)
		{
			if(source != null)
			{
				Hashtable returnHash = new Hashtable();
				// Every key must be a string, or the foreach cast throws.
				foreach(string key in source.Keys)
				{
					if(source[key] is IDictionary)	{ returnHash.Add(key, ResolveKeysInHashtable((IDictionary) source[key]));}
					else if(source[key] is IList) { returnHash.Add(key, ResolveKeysInList((IList) source[key], key)); }
					else if(source[key] is GenericCollectionInitializer) { returnHash.Add(key, ResolveKeysInGenericCollection((GenericCollectionInitializer) source[key])); }
					else if(source[key] is string)	{ returnHash.Add(key, ResolveKey(key, source[key].ToString()));}
					else { returnHash.Add(key, source[key]); /* we'll hope for the best */}
				}
				return returnHash;
			}
			return null;
		}

		/// <summary>
		/// The key is handed down to nested lists so their strings keep the same self-reference
		/// check.
		/// </summary>
		private IList ResolveKeysInList(IList source, string key)
		{
			if(source != null)
			{
				ArrayList listValue = new ArrayList();
				foreach(object entry in source)
				{
					if(entry is IDictionary) { listValue.Add(ResolveKeysInHashtable((IDictionary) entry));}
					else if(entry is IList) { listValue.Add(ResolveKeysInList((IList) entry, key)); }
					else if(entry is GenericCollectionInitializer) { listValue.Add(ResolveKeysInGenericCollection((GenericCollectionInitializer) entry)); }
					else if(entry is string) { listValue.Add(ResolveKey(key, entry.ToString()));}
					else { listValue.Add(entry); /* we'll hope it is what they want */ }
				}
				return listValue;
			}
			return null;
		}

		/// <summary>
		/// outerKeys are the keys whose values are being resolved around this one, in lower case.
		/// </summary>
		private string ResolveKey(string key, string value, ArrayList outerKeys = null)
		{
			string rootDirKey = "${root}";
			ArrayList keys = outerKeys == null ? new ArrayList() : new ArrayList(outerKeys);
			if(key != null) keys.Add(key.ToLower());
			// The loop runs until no ESCAPE_LINK_START is left, because each step handles only one
			// reference; a looked up value has its own references resolved before it goes in.
			while(StringUtils.Contains(value, ESCAPE_LINK_START))
			{
				// first check for the root directory here
				if(value.ContainsIgnoreCase(rootDirKey))
				{
					// ${root} is replaced wherever it appears before any other key; if
					// RootDirectory is null, the replacement text is null.
					value = value.ReplaceIgnoreCase(rootDirKey, RootDirectory);
				}
				else if(value.IndexOf("}", value.IndexOf(ESCAPE_LINK_START)) < 0)
				{
					// A reference with no closing brace is left as it stands.
					break;
				}
				else
				{
					string keyname = StringUtils.ExtractFromDelimiters(value, ESCAPE_LINK_START, "}");
					if(keys.Contains(keyname.ToLower()))
					{
						// A self-reference, or one back to a key being resolved around it, is
						// removed instead of looked up, since the lookup would return the same
						// unresolved text.
						value = value.ReplaceIgnoreCase(ESCAPE_LINK_START+keyname+"}", "");
						// this is the same key, so there is nowhere to look this up.
						continue;
					}
					string tempValue = FindValueForKeyInObject(GlobalEntries, keyname);
					if(tempValue != null)
					{
						value = value.ReplaceIgnoreCase(ESCAPE_LINK_START+keyname+"}", ResolveKey(keyname, tempValue, keys));
					}
					else
					{
						// try to set as empty right now
						value = value.ReplaceIgnoreCase(ESCAPE_LINK_START+keyname+"}", "");
					}
				}
			}
			return value;
		}

		private string FindValueForKeyInObject(object source, string keyName)
		{
			// Keys descend through nested tables and lists; for example "servers[0][host]" takes
			// the "servers" entry, then index 0, then "host".
			if(source is IDictionary) return FindValueForKeyInHastable((IDictionary) source, keyName);
			if(source is IList) return FindValueForKeyInList((IList) source, keyName);
			// A string reached while a sub key remains is returned whole, with the rest of the
			// path ignored.
			if(source is string) return (string) source;
			return null;
		}

		private string FindValueForKeyInHastable(IDictionary source, string keyName)
		{
			string key = GetCurrentKey(keyName);
			string subKey = GetSubKey(keyName);
			foreach(object entryKey in source.Keys)
			{
				if(entryKey.ToString().ToLower().Equals(key.ToLower()))
				{
					if(subKey != null && subKey.Length > 0)
					{
						// A string entry ignores any remaining sub key and is returned as it
						// stands.
						if(!(source[entryKey] is string)) return FindValueForKeyInObject(source[entryKey], subKey);
					}
					return source[entryKey].ToString();
				}
			}
			return null;
		}

		private string FindValueForKeyInList(IList source, string keyName)
		{
			string key = GetCurrentKey(keyName);
			string subKey = GetSubKey(keyName);
			if(key != null)
			{
				try
				{
					// A key that is not a number, or an index out of range, is caught and gives
					// null.
					int listIndex = Convert.ToInt32(key);
					object entry = source[listIndex];
					if(entry != null)
					{
						if(!(entry is string) && subKey.Length > 0) { return FindValueForKeyInObject(entry, subKey);}
						return entry.ToString();
					}
					else return null;
				}
				catch { return null;}
			}
			else
			{
				return source.ToString();
			}
		}

		private string GetSubKey(string keyName)
		{
			string subKey = "";
			if(StringUtils.Contains(keyName, "[") && StringUtils.Contains(keyName, "]"))
			{
				// For "a[1][b]" the sub key is "1"; the check below adds "[b]", making "1[b]" for
				// the next level.
				subKey = StringUtils.ExtractFromDelimiters(keyName, "[", "]");
				// OK, we have the key in the first list, now limit the rest of this to keep parsing recursively.
				string tempKey = keyName.Substring(keyName.IndexOf("[")+1);
				if(StringUtils.Contains(tempKey, "["))
				{
					// this is more a more list and hashtable names
					subKey += tempKey.Substring(tempKey.IndexOf("["));
				}
			}
			return subKey;
		}

		private string GetCurrentKey(string keyName)
		{
			string key = keyName;
			if(StringUtils.Contains(keyName, "[") && StringUtils.Contains(keyName, "]"))
			{
				// The current key is the text before the first "[", for example "a" from
				// "a[1][b]".
				key = keyName.Substring(0, keyName.IndexOf("["));
			}
			return key;
		}
		#endregion
	}
}
