/*
 * Joins strings with a separator by handing them to string.Join.
 */
namespace com.torlabex
{
    public static class ArrayUtils
    {
        public static string Join(string[] array, string separator)
        {
            return string.Join(separator, array);
        }
    }
}
