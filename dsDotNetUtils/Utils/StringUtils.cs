using System.Linq;

namespace dsDotNetUtils.Utils.General
{
    public static class StringUtils
    {
        /// <summary>
        /// Cuts a version string to its first parts, e.g. "1.2.3.4" to "1.2.3" with 3 parts.
        /// </summary>
        public static string ToVersionStringUnified(this string version, int parts)
        {
            return string.Join(".", version.Split('.').Take(parts));
        }
    }
}
