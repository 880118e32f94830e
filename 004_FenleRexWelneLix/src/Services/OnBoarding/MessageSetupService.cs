/*
 * Maintains message definitions in HCM.MESSAGE_SETUP_T. Each message has a type, title, text,
 * designation, a main URL plus URL2 to URL10, and a start and end date. Save inserts when
 * MESSAGE_ID is zero, taking max+1 as the new id, and otherwise updates the row. Dates come in and
 * go out as DD_MM_YYYY text. The read methods join the message type table to add its description,
 * either for every message or only for those whose date window covers the current database date.
 * Delete removes a message's image rows before the message itself.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class MessageSetupService
    {


        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        private static String SqlText(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Save(FenleRex.WelneLix.Models.OnBoarding.Message record)
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            String effstartdate = null;
            // A blank date becomes SQL null, so on update it clears the stored date. Any other
            // text must match DD_MM_YYYY for to_date to accept it.
            if (record.MESSAGE_START_DATE != null && record.MESSAGE_START_DATE.Trim().Length > 0)
                effstartdate = "to_date('" + SqlText(record.MESSAGE_START_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";

            String effenddate = null;
            if (record.MESSAGE_END_DATE != null && record.MESSAGE_END_DATE.Trim().Length > 0)
                effenddate = "to_date('" + SqlText(record.MESSAGE_END_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";


            query = null;
            // Title and text are escaped on the record itself, so they must not be null. After the
            // call, the caller's object holds the doubled quotes. The other string fields go
            // through SqlText and are left unchanged on the record.
            record.MESSAGE_TITLE = record.MESSAGE_TITLE.Replace("'", "''");
            record.MESSAGE_TEXT = record.MESSAGE_TEXT.Replace("'", "''");
            // Id 0 means new. The id defaults to 1 and then becomes max(MESSAGE_ID)+1, which is
            // also 1 on an empty table. It is written back to the record.
            if (record.MESSAGE_ID == 0)
            {
                record.MESSAGE_ID = 1;
                query = "select nvl(max(MESSAGE_ID),0)+1 from HCM.MESSAGE_SETUP_T";

                DataTable dt = DB.ExecuteQuery(query);
                if (dt.Rows.Count > 0)
                {
                    record.MESSAGE_ID = Convert.ToInt32(dt.Rows[0][0].ToString());
                }


                query = "insert into HCM.MESSAGE_SETUP_T (";
                query += "MESSAGE_ID";
                query += ",MESSAGE_TYPE_ID";
                query += ",MESSAGE_TITLE";
                query += ",MESSAGE_TEXT";
                query += ",MESSAGE_DESIGNATION";
                query += ",MESSAGE_URL";
                query += ",URL2";
                query += ",URL3";
                query += ",URL4";
                query += ",URL5";
                query += ",URL6";
                query += ",URL7";
                query += ",URL8";
                query += ",URL9";
                query += ",URL10";


                query += ",MESSAGE_START_DATE";
                query += ",MESSAGE_END_DATE";
                query += ",CREATED_BY";
                query += ",CREATION_DATE";
                query += ") ";


                query += " values ('" + record.MESSAGE_ID.ToString() + "'";
                query += ",'" + record.MESSAGE_TYPE_ID.ToString() + "'";
                // Title and text are already escaped above, so they are added as they are, without
                // SqlText.
                query += ",'" + record.MESSAGE_TITLE + "'";
                query += ",'" + record.MESSAGE_TEXT + "'";
                query += ",'" + SqlText(record.MESSAGE_DESIGNATION) + "'";
                query += ",'" + SqlText(record.MESSAGE_URL) + "'";
                query += ",'" + SqlText(record.URL2) + "'";
                query += ",'" + SqlText(record.URL3) + "'";
                query += ",'" + SqlText(record.URL4) + "'";
                query += ",'" + SqlText(record.URL5) + "'";
                query += ",'" + SqlText(record.URL6) + "'";
                query += ",'" + SqlText(record.URL7) + "'";
                query += ",'" + SqlText(record.URL8) + "'";
                query += ",'" + SqlText(record.URL9) + "'";
                query += ",'" + SqlText(record.URL10) + "'";

                query += "," + (effstartdate != null ? effstartdate : "null") +
                        "," + (effenddate != null ? effenddate : "null")
                + ",'" + GetLoginUser() + "'" +
                "," + sysdate + ") ";




            }
            else
            {

                // Rewrites every column except MESSAGE_ID, CREATED_BY and CREATION_DATE, and
                // stamps LAST_UPDATED_BY and LAST_UPDATE_DATE. All ten URL columns are
                // overwritten, so a null URL on the record clears the stored one to ''.
                query = "update HCM.MESSAGE_SETUP_T set MESSAGE_TYPE_ID='" + record.MESSAGE_TYPE_ID.ToString() + "',MESSAGE_TITLE='" + record.MESSAGE_TITLE + "',MESSAGE_TEXT='" + record.MESSAGE_TEXT + "',MESSAGE_DESIGNATION='" + SqlText(record.MESSAGE_DESIGNATION) + "',MESSAGE_URL='" + SqlText(record.MESSAGE_URL) + "'";
                query += ",URL2='" + SqlText(record.URL2) + "',URL3='" + SqlText(record.URL3) + "',URL4='" + SqlText(record.URL4) + "'";
                query += ",URL5='" + SqlText(record.URL5) + "',URL6='" + SqlText(record.URL6) + "',URL7='" + SqlText(record.URL7) + "'";
                query += ",URL8='" + SqlText(record.URL8) + "',URL9='" + SqlText(record.URL9) + "',URL10='" + SqlText(record.URL10) + "'";
                query += ",MESSAGE_START_DATE=" + (effstartdate != null ? effstartdate : "null");
                query += ",MESSAGE_END_DATE=" + (effenddate != null ? effenddate : "null");
                query += ",LAST_UPDATED_BY='" + GetLoginUser() + "'";
                query += ",LAST_UPDATE_DATE=" + sysdate + " ";
                query += " where MESSAGE_ID='" + record.MESSAGE_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(query);

        }

        /// <summary>
        /// Every message regardless of dates, sorted by id. The inner join leaves out any message
        /// whose MESSAGE_TYPE_ID has no row in HCM.MESSAGE_TYPE_SETUP_T.
        /// </summary>
        public DataTable GetData()
        {
            String query = "select  ";
            query += " MESSAGE_ID,a.MESSAGE_TYPE_ID, MESSAGE_TYPE_DESC,MESSAGE_TITLE,MESSAGE_TEXT,MESSAGE_DESIGNATION ";
            query += " ,URL2,URL3,URL4,URL5,URL6,URL7,URL8,URL9,URL10";
            query += " ,to_char(MESSAGE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') as MESSAGE_START_DATE,to_char(MESSAGE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') as MESSAGE_END_DATE,MESSAGE_URL ";
            query += " from HCM.MESSAGE_SETUP_T a,HCM.MESSAGE_TYPE_SETUP_T b where a.MESSAGE_TYPE_ID=b.MESSAGE_TYPE_ID  order by MESSAGE_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Keeps a message only if its start date is on or before the database's current date and
        /// its end date is null or later. A null start date fails the first comparison, so such a
        /// message is never returned.
        /// </summary>
        public DataTable GetActiveData()
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            query = "select ";
            query += " MESSAGE_ID,a.MESSAGE_TYPE_ID, MESSAGE_TYPE_DESC,MESSAGE_TITLE,MESSAGE_TEXT,MESSAGE_DESIGNATION ";
            query += " ,URL2,URL3,URL4,URL5,URL6,URL7,URL8,URL9,URL10";
            query += " ,to_char(MESSAGE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') as MESSAGE_START_DATE,to_char(MESSAGE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') as MESSAGE_END_DATE,MESSAGE_URL ";
            query += " from HCM.MESSAGE_SETUP_T a,HCM.MESSAGE_TYPE_SETUP_T b where a.MESSAGE_TYPE_ID=b.MESSAGE_TYPE_ID  ";
            query += " and MESSAGE_START_DATE <= " + sysdate + " and ((MESSAGE_END_DATE > " + sysdate + ") or (MESSAGE_END_DATE is null)) order by MESSAGE_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Builds exactly the same query as GetActiveData, so rows and order (by MESSAGE_ID) are
        /// the same. Nothing here filters or sorts by description.
        /// </summary>
        public DataTable GetDataByDescription()
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            query = "select ";
            query += " MESSAGE_ID,a.MESSAGE_TYPE_ID, MESSAGE_TYPE_DESC,MESSAGE_TITLE,MESSAGE_TEXT,MESSAGE_DESIGNATION ";
            query += " ,URL2,URL3,URL4,URL5,URL6,URL7,URL8,URL9,URL10";
            query += " ,to_char(MESSAGE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') as MESSAGE_START_DATE,to_char(MESSAGE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') as MESSAGE_END_DATE,MESSAGE_URL ";
            query += " from HCM.MESSAGE_SETUP_T a,HCM.MESSAGE_TYPE_SETUP_T b where a.MESSAGE_TYPE_ID=b.MESSAGE_TYPE_ID  ";
            query += " and MESSAGE_START_DATE <= " + sysdate + " and ((MESSAGE_END_DATE > " + sysdate + ") or (MESSAGE_END_DATE is null)) order by MESSAGE_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Image rows are deleted before the message row. Image files on disk are not removed here,
        /// unlike in MessageImageService.Delete.
        /// </summary>
        public void Delete(FenleRex.WelneLix.Models.OnBoarding.Message record)
        {

            String query = "delete from MESSAGE_IMAGES_T where MESSAGE_ID='" + record.MESSAGE_ID.ToString() + "'";
            DB.ExecuteDML(query);


            query = "delete from HCM.MESSAGE_SETUP_T where MESSAGE_ID='" + record.MESSAGE_ID.ToString() + "'";
            DB.ExecuteDML(query);

        }

    }

}
