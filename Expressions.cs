/*
 * Adds a case-insensitive regular-expression match test for strings, used as s.Like(pattern).
 */
using System.Text.RegularExpressions;

namespace METS
{
    public static class Expressions
    {
        public static bool Like(this string s, string pattern, RegexOptions options = RegexOptions.IgnoreCase)
        {
            return Regex.IsMatch(s, pattern, options);
        }
    }
}
