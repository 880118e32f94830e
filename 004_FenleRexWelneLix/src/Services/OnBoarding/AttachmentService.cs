/*
 * Reads and writes rows of HCM.ATTACHMENTS_T by building SQL text and passing it to the DB helper.
 * Save inserts when ATTACHMENT_ID is 0 and updates otherwise, stamping audit columns with the
 * current user name and the database's current-date expression. The three getters return the whole
 * table ordered by ID, the whole table ordered by description, or only rows whose ACTIVE is '1'.
 * No state is kept between calls.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{

    public class AttachmentService
    {
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Wraps a value in single quotes after doubling each embedded quote, with null treated as
        /// empty; for example O'Neil becomes 'O''Neil' and null becomes ''.
        /// </summary>
        private static string Quote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        public void Save(Attachment record)
        {
            string SysDate = DBSyntax.GetSysdateSyntax();
            string SysDateTime = DBSyntax.GetSysdate();
            string sql = null;
            // An ID of 0 marks a new record. The next ID is the highest existing one plus one; NVL
            // turns the null max of an empty table into 0, so the first row gets 1. The ID is
            // written back onto the record, so the caller sees it after the save.
            if (record.ATTACHMENT_ID == 0)
            {
                sql = "select NVL(max(ATTACHMENT_ID),0)+1 from HCM.ATTACHMENTS_T ";
                record.ATTACHMENT_ID = System.Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                sql = "insert into HCM.ATTACHMENTS_T (ATTACHMENT_ID,ATTACHMENT_DESC,ACTIVE,ATTACHMENT_LOCATION,ATTACHMENT_TEXT,ATTACHMENT_VIDEO_URL,CREATED_BY,CREATION_DATE) ";
                // Text columns escape quotes inline the same way Quote does. SysDate is added
                // without quotes because it is an SQL expression, not a literal.
                sql += " values ('" + record.ATTACHMENT_ID.ToString() + "','" + (record.ATTACHMENT_DESC ?? "").Replace("'", "''") + "'," + Quote(System.Convert.ToString(record.ACTIVE)) + ",'" + (record.ATTACHMENT_LOCATION ?? "").Replace("'", "''") + "','" + (record.ATTACHMENT_TEXT ?? "").Replace("'", "''") + "','" + (record.ATTACHMENT_VIDEO_URL ?? "").Replace("'", "''") + "','" + GetLoginUser() + "'," + SysDate + ") ";
            }
            else
            {
                // The update leaves CREATED_BY and CREATION_DATE alone and fills LAST_UPDATED_BY
                // and LAST_UPDATE_DATE instead.
                sql = "update HCM.ATTACHMENTS_T set ATTACHMENT_DESC='" + (record.ATTACHMENT_DESC ?? "").Replace("'", "''") + "',ACTIVE=" + Quote(System.Convert.ToString(record.ACTIVE)) + ",ATTACHMENT_LOCATION='" + (record.ATTACHMENT_LOCATION ?? "").Replace("'", "''") + "',ATTACHMENT_TEXT='" + (record.ATTACHMENT_TEXT ?? "").Replace("'", "''") + "',ATTACHMENT_VIDEO_URL='" + (record.ATTACHMENT_VIDEO_URL ?? "").Replace("'", "''") + "',LAST_UPDATED_BY='" + GetLoginUser() + "',LAST_UPDATE_DATE=" + SysDate + " ";
                sql += " where ATTACHMENT_ID='" + record.ATTACHMENT_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(sql);


        }

        public System.Data.DataTable GetData()
        {

            string sql = "select * from HCM.ATTACHMENTS_T order by ATTACHMENT_ID ";

            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetDataByDescription()
        {

            string sql = "select * from HCM.ATTACHMENTS_T order by ATTACHMENT_DESC ";

            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetActiveData()
        {
            string sql = "select * from HCM.ATTACHMENTS_T where ACTIVE='1' order by ATTACHMENT_ID ";

            return DB.ExecuteQuery(sql);
        }
    }
}
