/*
 * Converts a value to text and doubles each single quote, so the text can sit inside a quoted SQL
 * literal.
 */
using System;

namespace FenleRex.BelvaVia.Utils
{
    internal static class SqlText
    {
        public static string Literal(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
