// Stand-in for BRAMEDEX.Common.Util, the maker's shared library, which is not in this commit and
// is served nowhere: XML loading, path separators, tokenizing and generic collection creation.
using System;
using System.Xml;

namespace BRAMEDEX.Common.Util
{
    public static class XML
    {
        public static XmlDocument Parse(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return document;
        }
    }

    public static class FileUtil
    {
        /// <summary>Writes a path with the backslash separators that the naming context builds its paths with.</summary>
        public static string VerifySeparator(string path)
        {
            return StringUtils.ForwardToBackSlash(path);
        }
    }

    /// <summary>Splits a text into the tokens between any of the delimiter characters.</summary>
    public class StringTokenizer
    {
        private readonly string[] tokens;
        private int position;

        public StringTokenizer(string value, string delimiters)
        {
            tokens = value.Split(delimiters.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }

        public bool HasMoreTokens()
        {
            return position < tokens.Length;
        }

        public string NextToken()
        {
            return tokens[position++];
        }
    }

    public static class ObjectFactory
    {
        /// <summary>Creates genericType`1 closed over valueType, such as System.Collections.Generic.List of System.Int32.</summary>
        public static object CreateGenericList(string genericType, string valueType)
        {
            return Activator.CreateInstance(FindType(genericType + "`1").MakeGenericType(FindType(valueType)));
        }

        public static object CreateGenericDictionary(string genericType, string keyType, string valueType)
        {
            return Activator.CreateInstance(FindType(genericType + "`2").MakeGenericType(FindType(keyType), FindType(valueType)));
        }

        private static Type FindType(string name)
        {
            Type type = Type.GetType(name);
            if (type == null)
            {
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name);
                    if (type != null)
                        break;
                }
            }
            if (type == null)
                throw new TypeLoadException("Type " + name + " not found");
            return type;
        }
    }
}
