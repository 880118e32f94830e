/*
 * Holds process-wide configuration in static fields that the host sets through the Set methods and
 * that DB, logging and request code read back through the matching Get methods, with no validation
 * between them. Because every member is static, one setting applies to every thread and request,
 * and a getter returns the field's default until its setter runs. It also gathers request details
 * from the current ASP.NET context and chooses the error text users see from a cached per-user
 * debug flag. It sets the process TLS protocols from a reserve word and declares a rate-limit
 * exception whose message is the given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Web;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Net;
using System.Web.Security;
using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;

namespace FenleRex.DordaTia
{
    public class PelnoLor
    {

        
        /// <summary>
        /// Null until SetDBType runs, and while null both IsDBSQL and IsDBOracle return false.
        /// </summary>
        private static string _dbType = null;
        /// <summary>
        /// Setters store values as given with no checks; SetReservedRecords keeps the caller's
        /// dictionary itself, so later changes to it are visible through GetReservedRecords.
        /// </summary>
        public static void SetLiveIp(String LiveIp) { _LiveIp = LiveIp; }
        public static void SetTestingMode(Boolean TestingMode) { _TestingMode = TestingMode; }
        public static void SetDebugMode(Boolean DebugMode) { _DebugMode = DebugMode; }
        public static void SetFileSession(Boolean FileSessions) { _FileSessions = FileSessions; }
        public static void SetReservedRecords(Dictionary<string, ZealReservedTableRecord> ReservedRecords) { _ReservedRecords = ReservedRecords; }

        public static void SetEnvironment(String Environment) { _Environment = Environment; }
        public static void SetDBType(String dbType) { _dbType = dbType; }
        public static void SetPublicApiKey(String publicApiKey) { _publicApiKey = publicApiKey; }
        public static void SetLogFilePath(String LogFilePath) { _LogFilePath = LogFilePath; }
        public static void SetLogFileName(String LogFileName) { _LogFileName = LogFileName; }
        public static void SetConnectionString(String ConnectionString) { _ConnectionString = ConnectionString; }
        public static void SetEmailTag(String EmailTag) { _EmailTag = EmailTag; }
        public static void SetSMSTag(String SMSTag) { _SMSTag = SMSTag; }
        public static void SetFromWeb(bool FromWeb) { _FromWeb = FromWeb; }
        public static void SetFromAsyc(bool FromAsync) { _FromAsync = FromAsync; }
        public static void SetUserNameExternal(String LoggedUserExternal) { _LoggedUserExternal = LoggedUserExternal; }
        public static void SetEnableLogs(bool EnableLogs) { _EnableLogs = EnableLogs; }
        public static void SetBaseURLForPDF(String BaseUrlForPDF) { _BaseUrlForPDF = BaseUrlForPDF; }

        public static String GetDBType()
        {
            
            return _dbType;
        }

        public static bool GetTestingMode()
        {
            return _TestingMode;
        }
        public static bool GetDebugMode()
        {
            return _DebugMode;
        }
        public static bool GetFileSession()
        {
            return _FileSessions;
        }      
        public static String GetPublicApiKey()
        {
            return _publicApiKey;
        }

        /// <summary>
        /// Compares case-insensitively, so sql, Sql and SQL all match; the Oracle check below works
        /// the same way.
        /// </summary>
        public static bool IsDBSQL()
        {
            return GetDBType()?.ToUpper() == "SQL";
        }
        public static bool IsDBOracle()
        {
            return GetDBType()?.ToUpper() == "ORACLE";
        }
        /// <summary>
        /// Defaults: the log file name is logs, FromWeb, FromAsync and EnableLogs start true, the
        /// other flags start false, and the remaining strings and the dictionary stay null until
        /// set.
        /// </summary>
        private static String _publicApiKey = null;
        private static String _LogFilePath = null;
        private static String _LogFileName = "logs";
        private static String _ConnectionString = null;
        private static String _EmailTag = null;
        private static String _SMSTag = null;
        private static string _LiveIp = null;
        private static string _Environment = null;
        private static bool _TestingMode = false;
        private static bool _FileSessions = false;
        private static bool _DebugMode = false;
        private static bool _FromWeb = true;
        private static bool _FromAsync = true;
        private static String _LoggedUserExternal = null;
        private static bool _EnableLogs = true;
        private static String _BaseUrlForPDF = null;
        private static Dictionary<string, ZealReservedTableRecord> _ReservedRecords = null;
        public static String GetLogFileLocation()
        {
            return _LogFilePath;
        }
        public static String GetLogFileName()
        {
            return _LogFileName;
        }
        /// <summary>
        /// Prefers the first entry of the X-Forwarded-For header and falls back to REMOTE_ADDR; for
        /// example, a header of "a, b" gives "a". Outside a request HttpContext.Current is null, so
        /// the dereference throws, and the catch logs the error and returns null.
        /// </summary>
        public static String GetIPAddress()
        {
            try
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;
                string ipAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

                if (!string.IsNullOrEmpty(ipAddress))
                {
                    string[] addresses = ipAddress.Split(',');
                    if (addresses.Length != 0)
                    {
                        return (addresses[0].ToString());
                    }
                }

                return context.Request.ServerVariables["REMOTE_ADDR"].ToString();
            }
            catch (Exception e)
            {
                LogHelper.WriteError("Error in Getting IP");
                LogHelper.WriteError(e);
            }
            return null;
        }

        /// <summary>
        /// Collects non-empty request headers, then server variables whose key is not already
        /// present. Keys containing cookie and the ALL_HTTP and ALL_RAW aggregates are skipped. It
        /// then adds browser type, version and platform and serializes the dictionary to JSON.
        /// </summary>
        public static String GetBrowserDetails()
        {
            try
            {
                HttpContext context = System.Web.HttpContext.Current;
                HttpBrowserCapabilities browser = context.Request.Browser;
                var information = new Dictionary<string, string>();
                foreach (string childKey in context.Request.Headers.AllKeys)
                {
                    // Exclude cookies that could contain user sensitive information from returned key/values of information properties.
                    if (childKey.ToLower().Contains("cookie") || childKey.ToLower() == "all_http" || childKey.ToLower() == "all_raw")
                        continue;

                    if (!information.ContainsKey(childKey) && context.Request.Headers[childKey] != null &&
                        !string.IsNullOrEmpty(context.Request.Headers[childKey].Trim()))
                        information.Add(childKey, context.Request.Headers[childKey]);
                }
                foreach (string serverKey in context.Request.ServerVariables.AllKeys)
                {
                    // Exclude cookies that could contain user sensitive information from returned key/values of information properties.
                    if (serverKey.ToLower().Contains("cookie") || serverKey.ToLower() == "all_http" || serverKey.ToLower() == "all_raw")
                        continue;

                    if (!information.ContainsKey(serverKey) && context.Request.ServerVariables[serverKey] != null &&
                        !string.IsNullOrEmpty(context.Request.ServerVariables[serverKey].Trim()))
                        information.Add(serverKey, context.Request.ServerVariables[serverKey]);
                }
                // Add throws if a header or server variable already used one of these keys, and
                // the catch then returns null.
                information.Add("browser-type", browser.Type);
                information.Add("browser-version", browser.Version);
                information.Add("browser-platform", browser.Platform);

                var json_info = JsonConvert.SerializeObject(information);
                // Output longer than 4000 characters is cut to its first 3999.
                if (json_info.Length > 4000)
                    json_info = json_info.Substring(0, 3999);

                return json_info;
            }
            catch (Exception e)
            {
                LogHelper.WriteError("Error in Getting Browser Info");
                LogHelper.WriteError(e);
            }

            return null;
        }

        /// <summary>
        /// Shows the raw exception message only when the current user's cached row has DEBUG_MODE
        /// set to Y; any failure in that lookup, such as no cached row for the user, falls through
        /// to the generic text.
        /// </summary>
        public static String GetGeneralErrorMessage(Exception ex)
        {
            try
            {
                if (CacheManager.UserInfo[UserGlobals.GetUserName()].Rows[0]["DEBUG_MODE"].ToString() == "Y")
                    return ex.Message;
            }
            catch (Exception) { }
            return "Application Error. Please Contact Vendor or Refer Logs.";
        }

        /// <summary>
        /// Display uses DD_MON_YYYY_DASH while input uses DD_MM_YYYY, so printed and parsed dates
        /// take different forms.
        /// </summary>
        public static string GetGlobalDisplayDateFormat()
        {
            return DateFormats.DD_MON_YYYY_DASH;
        }

        public static string GetGlobalInputDateFormat()
        {
            return DateFormats.DD_MM_YYYY;
        }
        /// <summary>
        /// A plain substring test of the connection string against the live IP; both must be set
        /// first, since a null connection string or a null live IP makes the call throw.
        /// </summary>
        public static bool IsConnectedFromLive()
        {
            return _ConnectionString.Contains(GetLiveIp());
        }

        public static String GetEmailTag()
        {
            return _EmailTag;
        }

        public static String GetSMSTag()
        {
            return _SMSTag;
        }

        public static String GetConnectionString()
        {
            return _ConnectionString;
        }

        public static String GetLiveIp()
        {
            return _LiveIp;
        }

        public static String GetEnvironment()
        {
            return _Environment;
        }
        public static bool GetFromWeb()
        {
            return _FromWeb;
        }

        public static bool GetFromAsync()
        {
            return _FromAsync;
        }

        public static String GetUserNameExternal()
        {
            return _LoggedUserExternal;
        }
        public static bool GetEnableLogs()
        {
            return _EnableLogs;
        }

        public static String GetBaseURLForPDF()
        {
            return _BaseUrlForPDF;
        }

        public static Dictionary<string, ZealReservedTableRecord> GetReservedRecords()
        {
            return _ReservedRecords;
        }

        /// <summary>
        /// Reads TLS_VERSION from CacheManager's reserve words; only the exact string 1.2 limits
        /// ServicePointManager to TLS 1.2. Any other value, or a failed lookup that leaves the
        /// default all, selects the wider protocol set. The setting is process-wide and affects
        /// connections opened afterwards.
        /// </summary>
        public static void SetTLSVersion()
        {
            string tls_version = "all";
            try
            {
                tls_version = CacheManager.GetReserveWord("TLS_VERSION");
            }
            catch (Exception) { }
            if(tls_version == "1.2")
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            else
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
    }

    /// <summary>
    /// Carries only a message: the one-argument form uses the name as the whole message, and a null
    /// name becomes an empty message.
    /// </summary>
    public class ZealRateLimitException : Exception
    {
        public ZealRateLimitException()
        {

        }

        public ZealRateLimitException(String name)
            : base(String.Format("{0}", name))
        {

        }
    }
}
