using System;

namespace Repository._Shared
{
    /// <summary>
    /// Helpers that turn values into SQL literal text.
    /// </summary>
    public static class Shared
    {

        /// <summary>
        /// null and false become NULL, true becomes 1, and anything else is quoted with single
        /// quotes and backslashes replaced by spaces. Example: O'Neil gives 'O Neil'.
        /// </summary>
        public static string PropIsNull<T>(T prop)
        {
            if (prop == null || prop.ToString() == "False")
            {
                return "NULL";
            }
            else if (prop.ToString() == "True")
            {
                return "1";
            }
            else
            {
                return "'" + prop.ToString().Replace("'", " ").Replace("\\", " ") + "'";
            }
        }
    }
}
