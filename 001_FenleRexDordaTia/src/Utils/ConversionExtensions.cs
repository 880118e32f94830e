/*
 * Extension methods that turn strings into numbers and dates, mapping empty or "null" input to a
 * default. Others join a comma-separated list as single-quoted items, test whether values are
 * usable numbers, and read an enum member's Description attribute.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace FenleRex.DordaTia.Utils
{
   public static class ConversionExtensions
    {
        /// <summary>
        /// Null or empty gives 0. Any other text, "null" included, is parsed under the current
        /// culture and throws FormatException if it isn't a number.
        /// </summary>
        public static double ToDouble(this string input)
        {
            if (string.IsNullOrEmpty(input))
                input = "0";
            return Convert.ToDouble(input);
        }
        public static int ToInt32(this string input)
        {
            // Empty and "null" become 0; "12.5" or a value outside Int32 range throws.
            if (string.IsNullOrEmpty(input) || input=="null")
                input = "0";
            return Convert.ToInt32(input);
        }
        /// <summary>
        /// Returns the value unchanged, so ToInt32 can be called on either an int or a string.
        /// </summary>
        public static int ToInt32(this int input)
        {
            return input;
        }
        public static DateTime? ToDateTime(this string input, string format = "dd/MM/yyyy")
        {
            // The format must match exactly, invariant culture, e.g. "05/03/2020" under
            // dd/MM/yyyy; any mismatch throws FormatException.
            if (string.IsNullOrEmpty(input) || input == "null")
                return null;
            else
            return DateTime.ParseExact(input, format, System.Globalization.CultureInfo.InvariantCulture);

        }

        /// <summary>
        /// "a,b'c" gives "'a','b''c'"; spaces around commas stay inside the quotes, and null input
        /// throws.
        /// </summary>
        public static string GetQuotedCommaSeparatedString(this string input)
        {
            string[] Items = input.Split(',');
            Items = Array.ConvertAll(Items, Agents => "'" + Agents.Replace("'", "''") + "'");
            return string.Join(",", Items);
        }
        public static bool IsValidStringNumber(this string number)
        {
            Int32 n;
            // "12.5" and numbers beyond Int32 range return false.
            bool isNumeric = int.TryParse(number, out n);
            return isNumeric;
        }
        public static bool IsValidNumber(this Int32? input)
        {
            // Negative values count as valid.
            if (input == null || input == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Gets enum description
        /// </summary>
        /// <param name="value">Enum</param>
        public static string GetEnumDescription(this Enum value)
        {
            // Get the Description attribute value for the enum value
            FieldInfo fi = value.GetType().GetField(value.ToString());
            // fi is null when value isn't exactly one named member, such as an undefined number,
            // and this line then throws NullReferenceException.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}
