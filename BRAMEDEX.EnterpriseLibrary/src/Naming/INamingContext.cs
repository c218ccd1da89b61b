/*
 * Declares the operations of a naming context, most of them in pairs that take either a parsed
 * IName or a plain string, so an implementation must give both forms the same meaning.
 */
using System;
using System.Collections;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// A naming context: looks up, binds and composes names, holds an environment and
	/// subcontexts, and logs.
	/// </summary>
	public interface INamingContext
	{
		/// <summary>
		/// The result is typed object, so callers cast it, as the example does with the Greeter it
		/// looks up.
		/// </summary>
		object Lookup(IName name);
		object Lookup(string name);
		object LookupLink(IName name);
		object LookupLink(string name);
		void Bind(IName name, object obj);
		void Bind(string name, object obj);
		void ReBind(IName name, object obj);
		void ReBind(string name, object obj);
		void UnBind(IName name);
		void UnBind(string name);
		void Rename(IName oldName, IName newName);
		void Rename(string oldName, string newName);
		IEnumerator List(IName name);
		IEnumerator List(string name);
		IEnumerator ListBindings(IName name);
		IEnumerator ListBindings(string name);
		void DestroySubcontext(IName name);
		void DestroySubcontext(string name);
		INamingContext CreateSubcontext(IName name);
		INamingContext CreateSubcontext(string name);
		INamingContext GetSubcontext(IName name);
		INamingContext GetSubcontext(string name);
		INameParser GetNameParser(IName name);
		INameParser GetNameParser(string name);
		IName ComposeName(IName name, IName prefix);
		string ComposeName(string name, string prefix);
		object AddToEnvironment(string propName, object propVal);
		object RemoveFromEnvironment(string propName);
		/// <summary>
		/// A Hashtable of settings; NamingManager reads INITIAL_CONTEXT_FACTORY and
		/// OBJECT_FACTORIES from an environment of this kind.
		/// </summary>
		Hashtable Environment { get; }
		string NameInNamespace { get; }
		void Close();
		void Log(string message, Exception exception, LogLevel logLevel);
	}
}
