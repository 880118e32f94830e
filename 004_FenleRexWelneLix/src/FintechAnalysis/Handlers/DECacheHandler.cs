using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Web;

namespace FenleRex.WelneLix.FintechAnalysis.Handlers
{
    public class DECacheHandler
    {
        public void AddCacheByKey(string key, DataTable dataTable)
        { //Add Cache to MemoryCache in Current Machine Environment
            MemoryCache Cache = MemoryCache.Default;
            CacheItemPolicy Policy = new CacheItemPolicy()
            {
                AbsoluteExpiration = DateTimeOffset.Now.AddHours(1)
            };
            // Add keeps an entry that already exists under this key, but the key is still logged
            // below.
            Cache.Add(key, dataTable, Policy);
            AddCacheLog(Cache, key, Policy);
        }
        public void RemoveCacheByKey(string key)
        { // Remove MemoryCache with respect to CacheKey
            MemoryCache Cache = MemoryCache.Default;
            Cache.Remove(key);
            RemoveCacheLog(Cache, key);
        }
        public DataTable GetDataTableFromCache(string key)
        {  // Get what is stored in the Cache by the respective CacheKey
            System.Runtime.Caching.MemoryCache Cache = System.Runtime.Caching.MemoryCache.Default;
            return (DataTable)Cache.Get(key);
        }
        public void AddCacheLog(MemoryCache Cache, string key, CacheItemPolicy Policy)
        { //Keep track of the cache keys currently in use
            // "RunningCache" lists the keys added here so DisposeCache can remove them all
            // together.
            if (Cache.Contains("RunningCache"))
            {
                List<string> cacheList = Cache.Get("RunningCache") as List<string>;
                if (!cacheList.Contains(key))
                {
                    cacheList.Add(key);
                    // Set gives the list the policy of the newest entry, so the list's one-hour
                    // expiry restarts with each new key.
                    Cache.Set("RunningCache", cacheList, Policy);
                }
            }
            else
            {
                List<string> cacheList = new List<string> { key };
                Cache.Add("RunningCache", cacheList, Policy);
            }
        }
        public void RemoveCacheLog(MemoryCache Cache, string key)
        { // Remove the cache key from the list of keys currently in use
            if (Cache.Contains("RunningCache"))
            {
                List<string> cacheList = Cache.Get("RunningCache") as List<string>;
                if (cacheList.Contains(key))
                {
                    CacheItemPolicy Policy = new CacheItemPolicy()
                    {
                        AbsoluteExpiration = DateTimeOffset.Now.AddHours(1)
                    };
                    cacheList.Remove(key);
                    Cache.Set("RunningCache", cacheList, Policy);
                }
            }
        }
        public void DisposeCache()
        { // Dispose Memory Cache by time to time to minimize memory space usage
            MemoryCache Cache = MemoryCache.Default;
            if (Cache.Contains("RunningCache"))
            {
                List<string> cacheList = Cache.Get("RunningCache") as List<string>;
                // Removes every logged key, then the list itself. Entries that already expired are
                // skipped without error.
                foreach (var item in cacheList)
                {
                    Cache.Remove(item);
                }
                Cache.Remove("RunningCache");
            }
        }
    }
}
