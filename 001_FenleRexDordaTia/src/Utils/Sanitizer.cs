/*
 * Screens text and objects before they are used in queries by rejecting values that match a small
 * keyword pattern or contain database-specific terms. A rejection is logged and raised as an
 * exception whose message contains "Invalid Request". SanitizeFieldName also HTML-encodes the
 * value unless told not to.
 */
using FenleRex.DordaTia.Models;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Web;

namespace FenleRex.DordaTia.Utils
{
    public static class Sanitizer
    {
        /// <summary>
        /// Matched against the lowercased value, and \b restricts matches to whole words, so
        /// "&lt;script&gt;" and "Delete From t" match while "javascript" and "scripture" do not.
        /// </summary>
        static string InvalidCharacters = @"\b(insert into|delete from|script|alert)\b";
        /// <summary>
        /// Uses plain substring tests on the lowercased value, so a term is caught anywhere, even
        /// inside a longer word. The thrown message contains "Invalid Request", which the callers'
        /// catch blocks rethrow.
        /// </summary>
        private static void CheckForDBSpecificKeyword(string FieldVal)
        {
            if (FieldVal.ToLower().Contains("sys_context") || FieldVal.ToLower().Contains("from sys.") || FieldVal.ToLower().Contains("sysdba") || FieldVal.ToLower().Contains("host_name") || FieldVal.ToLower().Contains("v$instance") || FieldVal.ToLower().Contains("dba_role_privs") || FieldVal.ToLower().Contains("user from dual"))
            {
                LogHelper.WriteError("Value blocked for Security Reasons: " + FieldVal.ToLower());
                throw new Exception("Invalid Request, Please Check Error Logs");
            };
        }

        // Can be used for text fields, which can be called before running queries
        public static string SanitizeFieldName(string FieldVal, bool IgnoreEncoding = false)
        {
            try
            {
                // Null and empty values are returned as they are, without encoding.
                if (FieldVal == null || FieldVal == "") { return FieldVal; }

                if (Regex.Match(FieldVal.ToLower(), InvalidCharacters) != Match.Empty)
                {
                    LogHelper.WriteToLog("Value blocked for Security Reasons: " + FieldVal.ToLower(), false);
                    throw new Exception("Invalid Request, Please Check Logs");
                }
                else
                {
                    CheckForDBSpecificKeyword(FieldVal);
                }
            }
            catch (Exception Ex)
            {
                // Only errors whose message contains "Invalid Request" escape; any other exception
                // is dropped, and the value is still encoded and returned.
                if (Ex.Message.Contains("Invalid Request")) { throw Ex; } // Rethrow this exception for critical errors
            }

            // For example, "a<b" becomes "a&lt;b".
            if (!IgnoreEncoding) FieldVal = HttpUtility.HtmlEncode(FieldVal);
            return FieldVal;
        }

        // Can be used for the input parameters before running queries
        public static object SanitizeObject(this object obj)
        {
            try
            {
                // Checks the ToString text of every public property. A null obj throws inside the
                // try, and because that message lacks "Invalid Request", the null is returned.
                Type type = obj.GetType();
                PropertyInfo[] properties = type.GetProperties();
                foreach (PropertyInfo pro in properties)
                {
                    if (pro.GetValue(obj) != null && Regex.Match(pro.GetValue(obj).ToString().ToLower(), InvalidCharacters) != Match.Empty)
                    {
                        LogHelper.WriteError("Value blocked for Security Reasons: " + pro.GetValue(obj).ToString().ToLower());
                        throw new Exception("Invalid Request, Please Check Logs");
                    }
                    else
                    {
                        if (pro.GetValue(obj) != null)
                        {
                            string val = pro.GetValue(obj).ToString();
                            CheckForDBSpecificKeyword(val);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                if (Ex.Message.Contains("Invalid Request")) { throw Ex; } // Rethrow this exception for critical errors
            }
            // The object is returned unchanged; nothing in it is encoded.
            return obj;
        }
    }
}
