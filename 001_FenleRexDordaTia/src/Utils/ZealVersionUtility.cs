/*
 * Reads the newest release version and date from SM_RELEASE_INFO_T through DB.ExecuteQuery and
 * keeps them in static fields shared by every caller, so the getters run the query only while
 * their field is still empty.
 */
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.DordaTia.Utils
{
    public class ZealVersionUtility
    {
        /// <summary>
        /// Stays null until SetVersion runs, and is then reused on later calls.
        /// </summary>
        static string ReleaseVersion;
        static string ReleaseDate;

        public static string GetAppVersionDate()
        {
            if (string.IsNullOrEmpty(ReleaseDate))
                SetVersion();
            return ReleaseDate;
        }

        public static string GetAppVersion()
        {
            LogHelper.WriteDebug("ReleaseVersion before " + ReleaseVersion);
            if (string.IsNullOrEmpty(ReleaseVersion))
                SetVersion();
            LogHelper.WriteDebug("ReleaseVersion after " + ReleaseVersion);
            return ReleaseVersion;
        }


        public static void SetVersion()
        {
            // used for version control - so as not to use CACHING

            var sql = "select RELEASE_VERSION, to_char(RELEASE_DATE,'dd-mon-yyyy') RELEASE_DATE from SM_RELEASE_INFO_T order by SERIAL_NO desc";

            // Sorting by SERIAL_NO descending puts the highest serial in row 0; an empty result
            // makes Rows[0] throw.
            System.Data.DataTable dt = DB.ExecuteQuery(sql);
            var ver = dt.Rows[0][0].ToString();
            // The date is overwritten on every call as text in the dd-mon-yyyy format set by
            // to_char.
            ReleaseDate = dt.Rows[0][1].ToString();

            LogHelper.WriteDebug("in query ReleaseVersion before " + ReleaseVersion);
            // Either branch leaves ReleaseVersion equal to ver.
            if (string.IsNullOrEmpty(ReleaseVersion) || ver != ReleaseVersion)
                ReleaseVersion = ver;
            LogHelper.WriteDebug("in query ReleaseVersion after " + ReleaseVersion);
        }
    }

}
