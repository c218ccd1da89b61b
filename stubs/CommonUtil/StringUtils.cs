// Stand-in for BRAMEDEX.Common.Util, the maker's shared library, which is not in this commit and
// is served nowhere: the string helpers that this project calls, written from those calls.
using System;
using System.Text;

namespace BRAMEDEX.Common.Util
{
    public static class StringUtils
    {
        /// <summary>False when either text is null.</summary>
        public static bool Contains(string value, string part)
        {
            return value != null && part != null && value.IndexOf(part, StringComparison.Ordinal) >= 0;
        }

        public static bool NotEmpty(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoreCase(this string value, string part)
        {
            return value != null && part != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static int CompareToIgnoreCase(string value, string other)
        {
            return string.Compare(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Replaces every occurrence of oldValue, in any letter case; a null newValue removes it.</summary>
        public static string ReplaceIgnoreCase(this string value, string oldValue, string newValue)
        {
            if (value == null || string.IsNullOrEmpty(oldValue))
                return value;
            StringBuilder result = new StringBuilder();
            int start = 0;
            int found;
            while ((found = value.IndexOf(oldValue, start, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                result.Append(value, start, found - start).Append(newValue);
                start = found + oldValue.Length;
            }
            return result.Append(value, start, value.Length - start).ToString();
        }

        /// <summary>
        /// The text between the first start delimiter and the next end delimiter after it; the rest
        /// of the text when no end delimiter follows, and null when there is no start delimiter.
        /// </summary>
        public static string ExtractFromDelimiters(string value, string startDelimiter, string endDelimiter)
        {
            if (value == null)
                return null;
            int start = value.IndexOf(startDelimiter, StringComparison.Ordinal);
            if (start < 0)
                return null;
            start += startDelimiter.Length;
            int end = value.IndexOf(endDelimiter, start, StringComparison.Ordinal);
            return end < 0 ? value.Substring(start) : value.Substring(start, end - start);
        }

        public static string ForwardToBackSlash(string value)
        {
            return value == null ? null : value.Replace('/', '\\');
        }

        public static string BackToForwardSlash(string value)
        {
            return value == null ? null : value.Replace('\\', '/');
        }

        /// <summary>Removes every occurrence of part.</summary>
        public static string Delete(string value, string part)
        {
            return value == null || string.IsNullOrEmpty(part) ? value : value.Replace(part, string.Empty);
        }
    }
}
