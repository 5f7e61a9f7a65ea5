using System;

namespace welralia
{
    public static class gcString
    {
        /// <summary>
        /// defaultValue when s is not a whole number.
        /// </summary>
        public static int ToInt(string s, int defaultValue)
        {
            int result;
            return int.TryParse(s, out result) ? result : defaultValue;
        }
    }

    public static class gcDictionary
    {
        /// <summary>
        /// defaultValue when value is null or not a number.
        /// </summary>
        public static float ToFloat(object value, float defaultValue)
        {
            try
            {
                return value == null ? defaultValue : Convert.ToSingle(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }

    public static class gcArray
    {
        public static string Join<T>(this T[] array, string separator)
        {
            return string.Join(separator, array);
        }
    }
}
