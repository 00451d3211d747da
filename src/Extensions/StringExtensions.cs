/*
 * Duplicates a string: null stays null, and anything else becomes a new string instance with equal
 * characters.
 */
namespace RaldaDor.bsDDEditorApplication.Extensions
{
    public static class StringExtensions
    {
        public static string SafeClone(this string source)
        {
            if (source == null) return null;

            return string.Copy(source);
        }
    }
}
