/*
 * Holds process-wide static caches, several of them keyed by user name, along with a map of
 * configuration values read from SM_APPLICATION_CONFIG_T and user session data mirrored to a JSON
 * file for each day under the log folder. Session reads and writes share one lock and the
 * _SessionFileTime stamp, and that stamp decides whether the getter reloads the file.
 * Configuration values load all at once through SetReserveWords, or one at a time when
 * GetReserveWord misses. ClearCache, RefreshReserveWords and ResetUserCache each rebuild a
 * different share of these caches.
 */
using FenleRex.DordaTia.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace FenleRex.DordaTia.Utils
{
    public class CacheManager
    {
        /// <summary>
        /// Taken by the session getter, RefreshFileSession and ClearFileSession, so checking,
        /// reloading and writing the file don't interleave; none of the other dictionaries here use
        /// it.
        /// </summary>
        private static readonly object balanceLock = new object();
        public static Dictionary<string, string> CompliantStatusCache = new Dictionary<string, string>();
        public static Dictionary<string, int> WeightsUpdateOnLoad = new Dictionary<string, int>();
        public static Dictionary<string, string> PriceHistoryCache = new Dictionary<string, string>();
        public static Dictionary<string, DataTable> PriceCache = new Dictionary<string, DataTable>();
        public static Dictionary<string, DataTable> UserTickerMappingCache = new Dictionary<string, DataTable>();//key is username
        public static Dictionary<string, DataTable> UserTickerMappingSearchCache = new Dictionary<string, DataTable>();
        public static Dictionary<string, DataSet> UserMenu = new Dictionary<string, DataSet>();//key is username
        public static Dictionary<string, DataTable> UserInfo = new Dictionary<string, DataTable>();//key is username
        public static Dictionary<string, DataTable> UserShariahDashboardAllRecords = new Dictionary<string, DataTable>();//key is username
        private static Dictionary<string, string> ReserveWords = new Dictionary<string, string>();
        /// <summary>
        /// The in-memory session map. The getter may replace this instance with one read from the
        /// file, so a reference kept across a reload points at the old map.
        /// </summary>
        private static Dictionary<string, UserSessionDataModel> _UserSessionValues { get; set; } = new Dictionary<string, UserSessionDataModel>();
        // Last write time of the session file this process last read or wrote.
        private static DateTime _SessionFileTime;
        /// <summary>
        /// A read reloads sessions from today's file only when the file changed since this process
        /// last read or wrote it, so a change made in memory stays until RefreshFileSession writes
        /// it. A new day starts with a new file seeded from the current dictionary.
        /// </summary>
        public static Dictionary<string, UserSessionDataModel> UserSessionValues
        {
            get
            {
                lock (balanceLock)
                {
                    string tempPath = System.IO.Path.Combine(PelnoLor.GetLogFileLocation(),"TempSessions");
                   
                    if (!Directory.Exists(tempPath))
                        Directory.CreateDirectory(tempPath);

                    // Gives "<log location>\TempSessions\Session_dd-MM-yyyy.txt" in local time, so
                    // the first read after midnight finds no file and starts the next day's file.
                    tempPath=System.IO.Path.Combine(tempPath,new StringBuilder("Session").Append("_").Append(System.DateTime.Now.ToString("dd-MM-yyyy")).Append(".txt").ToString());

                    if (!File.Exists(tempPath))
                    {
                        // File.Create returns an open stream; closing it frees the handle before
                        // WriteAllText opens the file again.
                        File.Create(tempPath).Close();
                        File.WriteAllText(tempPath, JsonConvert.SerializeObject(_UserSessionValues));
                    }
                    else if (File.GetLastWriteTimeUtc(tempPath) != _SessionFileTime)
                        _UserSessionValues = JsonConvert.DeserializeObject<Dictionary<string, UserSessionDataModel>>(File.ReadAllText(tempPath));
                    // The stamp is recorded on every branch, so the next read reloads only if
                    // something else wrote the file in between.
                    _SessionFileTime = File.GetLastWriteTimeUtc(tempPath);
                    // A file holding the JSON literal null deserializes to null. The map is then
                    // reset and the file emptied, and because ClearFileSession sets the stamp to
                    // MinValue, the next read reloads that empty file.
                    if (_UserSessionValues == null)
                    {
                        _UserSessionValues = new Dictionary<string, UserSessionDataModel>();
                        ClearFileSession();
                    }


                }
                // The map is returned after the lock is released, so changes made to it are not
                // locked, and they reach the file only through RefreshFileSession.
                return _UserSessionValues;
            }
        }

        /// <summary>
        /// Writes the current map to today's file and records its stamp, so the getter doesn't
        /// reload what this process just wrote.
        /// </summary>
        public static void RefreshFileSession()
        {
            lock (balanceLock)
            {
                string tempPath = System.IO.Path.Combine(PelnoLor.GetLogFileLocation(), "TempSessions");

                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);

                tempPath = System.IO.Path.Combine(tempPath, new StringBuilder("Session").Append("_").Append(System.DateTime.Now.ToString("dd-MM-yyyy")).Append(".txt").ToString());
                File.WriteAllText(tempPath, JsonConvert.SerializeObject(_UserSessionValues));
                _SessionFileTime = File.GetLastWriteTimeUtc(tempPath);
            }
        }

        /// <summary>
        /// Overwrites today's file with an empty JSON object but leaves _UserSessionValues as it
        /// is. With the stamp at MinValue, the next getter call reloads the empty file and so
        /// replaces the in-memory map.
        /// </summary>
        public static void ClearFileSession()
        {
            lock (balanceLock)
            {
                string tempPath = System.IO.Path.Combine(PelnoLor.GetLogFileLocation(), "TempSessions");

                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);

                tempPath = System.IO.Path.Combine(tempPath, new StringBuilder("Session").Append("_").Append(System.DateTime.Now.ToString("dd-MM-yyyy")).Append(".txt").ToString());
                File.WriteAllText(tempPath, JsonConvert.SerializeObject(new Dictionary<string, UserSessionDataModel>()));
                _SessionFileTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Each cache gets a new instance instead of Clear(), so references taken earlier keep the
        /// old contents. It runs without the lock, then empties the session file and reloads every
        /// configuration value.
        /// </summary>
        public static void ClearCache()
        {           
            CompliantStatusCache = new Dictionary<string, string>();
            WeightsUpdateOnLoad = new Dictionary<string, int>();
            PriceHistoryCache = new Dictionary<string, string>();
            PriceCache = new Dictionary<string, DataTable>();
            UserTickerMappingCache = new Dictionary<string, DataTable>();
            UserTickerMappingSearchCache = new Dictionary<string, DataTable>();
            UserShariahDashboardAllRecords = new Dictionary<string, DataTable>();
            ReserveWords = new Dictionary<string, string>();
            UserMenu = new Dictionary<string, DataSet>();
            UserInfo = new Dictionary<string, DataTable>();
            ClearFileSession();
            SetReserveWords();
            ZealVersionUtility.SetVersion();
            
        }
        /// <summary>
        /// The map must be replaced first because SetReserveWords only adds missing keys; otherwise
        /// values changed in the table would not replace the cached ones.
        /// </summary>
        public static void RefreshReserveWords()
        {
            ReserveWords = new Dictionary<string, string>();
            SetReserveWords();
            ZealVersionUtility.SetVersion();
        }

        /// <summary>
        /// Checks the cache, then queries for this one name, and throws if it is still absent. The
        /// row is stored under the CONFIG_NAME the query returns, so the second check passes only
        /// when that matches name exactly under the default case-sensitive comparer.
        /// </summary>
        public static string GetReserveWord(string name)
        {

            if (!ReserveWords.ContainsKey(name))
                GetAndSetReserveWord(name);

            if (!ReserveWords.ContainsKey(name))
                throw new Exception(name + " not found in Reserve Words");
            return ReserveWords[name].ToString();
        }
        /// <summary>
        /// Entries are removed by UserName.ToUpper(), so only those added under upper-case names
        /// are dropped. UserMenu is cleared for every user, and UserTickerMappingSearchCache is
        /// left untouched.
        /// </summary>
        public static void ResetUserCache(string UserName)
        {
            UserTickerMappingCache.Remove(UserName.ToUpper());
            UserShariahDashboardAllRecords.Remove(UserName.ToUpper());
            UserMenu.Clear();
            UserInfo.Remove(UserName.ToUpper());
            if (ReserveWords.Count == 0)
                SetReserveWords();
            ZealVersionUtility.SetVersion();
        }

        /// <summary>
        /// Unlike GetReserveWord, it has no database fallback: a name not yet loaded raises
        /// KeyNotFoundException.
        /// </summary>
        public static string GetConfigValue(string name)
        {
            return ReserveWords[name].ToString();
        }

        /// <summary>
        /// Loads every row of the config table. When CONFIG_NAME repeats, the first row wins, and
        /// keys already present keep their current values.
        /// </summary>
        private static void SetReserveWords()
        {
            string sql = @" select CONFIG_NAME,CONFIG_VALUE" +
                            " from SM_APPLICATION_CONFIG_T ";

            DataTable dt = DB.ExecuteQuery(sql);
            foreach (DataRow row in dt.Rows)
            {
                string key = row["CONFIG_NAME"].ToString();
                if (!ReserveWords.ContainsKey(key))
                    ReserveWords.Add(key, row["CONFIG_VALUE"].ToString());

            }
        }
        private static void GetAndSetReserveWord(string name)
        {

            // Single quotes in name are doubled, so the value stays inside the SQL string literal.
            string sql = @" select CONFIG_NAME,CONFIG_VALUE" +
                            " from SM_APPLICATION_CONFIG_T " +
                            " where CONFIG_NAME='" + name.Replace("'", "''") + "' ";

            DataTable dt = DB.ExecuteQuery(sql);
            foreach (DataRow row in dt.Rows)
            {
                string key = row["CONFIG_NAME"].ToString();
                if (!ReserveWords.ContainsKey(key))
                    ReserveWords.Add(key, row["CONFIG_VALUE"].ToString());

            }
        }
    }
}
