// Stand-in for BRAMEDEX.Common.Naming.Util of the maker's shared library, which is not in this
// commit and is served nowhere: the name, class and assembly of a bound object.
using System;

namespace BRAMEDEX.Common.Naming.Util
{
    [Serializable]
    public class NameClassPair
    {
        protected string mName;
        protected string mClassName;
        protected string mAssemblyName;
        protected bool mIsRelative;

        public NameClassPair(string name, string className, string assemblyName, bool isRelative)
        {
            mName = name;
            mClassName = className;
            mAssemblyName = assemblyName;
            mIsRelative = isRelative;
        }

        public virtual string ClassName
        {
            get { return mClassName; }
        }

        public virtual string AssemblyName
        {
            get { return mAssemblyName; }
        }

        public virtual string ClassAssemblyName
        {
            get { return mClassName + "," + mAssemblyName; }
        }

    }
}
