/*
 * Builds SQL text fragments that differ between SQL Server and Oracle, and picks the dialect on
 * every call from PelnoLor.IsDBSQL and PelnoLor.IsDBOracle. Most helpers return a string to splice
 * into a larger query, and they return null when neither database type is set. GetSysdate and
 * GetSysdateObject instead run a query through DB.ExecuteQuery. They can take a caller's command
 * so that the read shares the caller's transaction.
 */
using System;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.DordaTia.Utils
{
    public class DBSyntax
    {

        /// <summary>
        /// Pairs cols[i] with vals[i], so vals must hold at least cols.Length entries. A null value
        /// becomes an unquoted null, "sysdate" or "getdate()" in any letter case is kept as
        /// written, and any other value is quoted with its single quotes doubled. Example: table T,
        /// cols {"A","B"} and vals {"O'Neil", null} give insert into T( A,B) values
        /// ('O''Neil',null).
        /// </summary>
        public static string GetInsertQuery(string TableName, string[] cols, string[] vals)
        {
            var insertStr = new System.Text.StringBuilder("insert into ").Append(TableName).Append("( ");
            for (int i = 0; i < cols.Length; i++)
            {
                if (i > 0) insertStr.Append(",");
                insertStr.Append(cols[i]);
            }
            insertStr.Append(") values (");
            for (int i = 0; i < cols.Length; i++)
            {
                if (i > 0) insertStr.Append(",");
                if(vals[i] == null) insertStr.Append("null");
                else if (vals[i].ToLower() == "sysdate" || vals[i].ToLower() == "getdate()")
                    insertStr.Append(vals[i]);
                else
                    insertStr.Append("'").Append(vals[i].Replace("'", "''")).Append("'");
            }
            insertStr.Append(")");
            return insertStr.ToString();
        }


        /// <summary>
        /// Returns the dialect's null-replacing call, with both arguments spliced in unquoted. For
        /// example, ColumnName "x.AMT" and ReplacingValue "0" give isnull(x.AMT,0) on SQL Server
        /// and nvl(x.AMT,0) on Oracle.
        /// </summary>
        public static string IsNull(string ColumnName, string ReplacingValue)
        {
            // isNull(Value_1, Value_2))
            //  First Value if null then retuns Second Value Else return first value
            if (PelnoLor.IsDBSQL())
            {
                return "isnull(" + ColumnName + "," + ReplacingValue + ")";
            }
            else if (PelnoLor.IsDBOracle())
            {
                return NVL + "(" + ColumnName + "," + ReplacingValue + ")";
            }
            return null;
        }

        // if no argument passed - it returns the method name
        public static string IsNull()
        {
            // Makes the same dialect choice as the NVL property but gives only the function name,
            // for callers that write the argument list themselves.
            if (PelnoLor.IsDBSQL())
            {
                return "isnull";
            }
            else if (PelnoLor.IsDBOracle())
            {
                return "nvl";
            }
            return null;
        }


        /// <summary>
        /// Evaluated on every access, so it follows the current database type; the Oracle branch of
        /// IsNull(ColumnName, ReplacingValue) takes its function name from here.
        /// </summary>
        public static string NVL
        {
            get {
                if (PelnoLor.IsDBSQL())
                {
                    return "isnull";
                }
                else if (PelnoLor.IsDBOracle())
                {
                    return "nvl";
                }
                return null;

            }
        }


        public static string GetDateAsString(string ColumnName, string DateFormat)
        {
            if (PelnoLor.IsDBSQL())
            {
                // The SQL Server branch compares the format exactly as passed, so only a lowercase
                // format matches. Style 103 yields dd/mm/yyyy text and style 101 yields
                // mm/dd/yyyy.
                if (DateFormat == DateFormats.DD_MM_YYYY.ToLower())
                {
                    return "convert(varchar," + ColumnName + ",103)";
                }
                else if (DateFormat == "mm/dd/yyyy")
                {
                    return "convert(varchar," + ColumnName + ",101)";
                }
                throw new Exception("Not a valid Date Format Given in GetDateAsString ");
            }
            else if (PelnoLor.IsDBOracle())
            {
                // Lowercasing first lets the Oracle branch accept the format in any letter case;
                // an accepted format is then passed straight to to_char as its mask.
                DateFormat = DateFormat.ToLower();
                if (DateFormat == DateFormats.YYYY
                    || DateFormat == DateFormats.DD_MM_YYYY.ToLower()
                    || DateFormat == "mm/dd/yyyy"
                    || DateFormat == "dd-mon-yyyy"
                    || DateFormat == "dd"
                    || DateFormat == "mm")
                {
                    return "to_char(" + ColumnName + ",'" + DateFormat + "')";
                }
                throw new Exception("Not a valid Date Format Given in GetDateAsString ");
            }
            return null;
        }


        public static string Length(string ColumnName)
        {
            if (PelnoLor.IsDBSQL())
            {
                return "len(" + ColumnName + ")";
            }
            else if (PelnoLor.IsDBOracle())
            {
                return "length(" + ColumnName + ")";
            }
            return null;
        }


        /// <summary>
        /// ColumnName is quoted here as a literal string value, with its single quotes doubled, and
        /// is not referenced as a column. An unsupported format throws instead of returning SQL.
        /// </summary>
        public static string GetStringAsDate(string ColumnName, string DateFormat)
        {
            if (PelnoLor.IsDBSQL())
            {
                if (DateFormat == DateFormats.DD_MM_YYYY.ToLower())
                {
                    return "convert(datetime,'" + ColumnName?.Replace("'", "''") + "',103)";
                }
                throw new Exception("Not a valid Date Format Given in GetStringAsDate ");
            }
            else if (PelnoLor.IsDBOracle())
            {
                DateFormat = DateFormat.ToLower();
                if (DateFormat == DateFormats.DD_MM_YYYY.ToLower()
                    || DateFormat == "dd-mon-yyyy"
                    || DateFormat == DateFormats.DD_MM_YYYY_HH24_MI_SS)
                {
                    return "to_date('" + ColumnName?.Replace("'", "''") + "','" + DateFormat + "')";
                }
                throw new Exception("Not a valid Date Format Given in GetStringAsDate ");
            }
            return null;
        }


        /// <summary>
        /// Joins the fragments with + on SQL Server and with || on Oracle. For example,
        /// ("a","b","c") gives a||b||c on Oracle, and no columns give an empty string.
        /// </summary>
        public static string Concat(params string[] Columns)
        {
            //Concat( column1, column2,column3,....columnN)
            if (PelnoLor.IsDBSQL())
            {
                string retStr = "";
                for (int i = 0; i < Columns.Length; i++)
                {
                    if (i > 0) retStr += "+";
                    retStr += Columns[i];
                }
                return retStr;
            }
            else if (PelnoLor.IsDBOracle())
            {
                string retStr = "";
                for (int i = 0; i < Columns.Length; i++)
                {
                    if (i > 0) retStr += "||";
                    retStr += Columns[i];
                }
                return retStr;
            }
            return null;
        }


        public static string GetSysdateSyntax()
        {
            if (PelnoLor.IsDBSQL())
            {
                return "getDate()";
            }
            else if (PelnoLor.IsDBOracle())
            {
                return "sysdate";
            }
            return null;
        }


        public static string GetSysdate()
        {
            return GetSysdate(null);
        }


        public static DateTime GetSysdateObject()
        {
            return GetSysdateObject(null);
        }

        /// <summary>
        /// On SQL Server the date (style 103) and the time (style 108) are read in one query and
        /// joined by a space. On Oracle the text comes from GetSysdate, so its mask must also
        /// produce the dd/MM/yyyy HH:mm:ss pattern parsed below, or ParseExact throws.
        /// </summary>
        public static DateTime GetSysdateObject(OracleCommand command)
        {
            var  date = PelnoLor.IsDBSQL()
                ? DB.ExecuteQuery("select convert(varchar,d,103) + ' ' + convert(varchar,d,108) from (select getDate() as d) t", command).Rows[0][0].ToString()
                : GetSysdate(command);
            return DateTime.ParseExact(date, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Returns the first cell of the result as text. On SQL Server that is the date only, in
        /// style 103; on Oracle it is sysdate read from dual and formatted with the lowercased
        /// DateFormats.DD_MM_YYYY_HH24_MI_SS mask.
        /// </summary>
        public static string GetSysdate(OracleCommand command)
        {
            string sql = "";
            if (PelnoLor.IsDBSQL())
            {
                sql = "select convert(varchar,getDate(),103)";
            }
            else if (PelnoLor.IsDBOracle())
            {
                sql = "select to_char(sysdate,'" + DateFormats.DD_MM_YYYY_HH24_MI_SS.ToLower() + "') from dual";
            }
            return DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
        }//end of getDate


        /// <summary>
        /// SQL Server gets the column unchanged, while Oracle wraps it in to_number.
        /// </summary>
        public static string GetStringAsNumber(string ColumnName)
        {
            if (PelnoLor.IsDBSQL())
            {
                return ColumnName;
            }
            else if (PelnoLor.IsDBOracle())
            {
                return "to_number(" + ColumnName + ")";
            }
            return null;
        }

        /// <summary>
        /// Null and empty input both become an unquoted null, whereas GetInsertQuery quotes an
        /// empty string. For example, "it's" becomes 'it''s'.
        /// </summary>
        public static string GetFormattedValue(string val)
        {
            return string.IsNullOrEmpty(val) ? "null" : "'" + val.Replace("'", "''") + "'";
        }
    }//end of class
}
