/*
 * Creates and reads bulk PR upload headers in BULK_PR_HD_T. SaveHeader assigns the next BULK_PR_ID
 * and inserts the row inside one transaction run by TransactionHandler. GetHeaderRecord fetches
 * that row back by org and id. BulkPRHeaderModel carries the input for both.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class BulkPRUploadService
    {
        private static string EscapeSql(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns the id given to the new header. The variable is set inside the transaction body,
        /// so it holds the id only after ExecuteTransaction has run that body.
        /// </summary>
        public int SaveHeader(BulkPRHeaderModel ReqModel)
        {
            int MaxRecordNumber = 0;
            TransactionHandler TransHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = (OracleCommand command) =>
            {
                string SysDateSyntax = DBSyntax.GetSysdateSyntax();

                // The exclusive lock lasts until the transaction ends. Because of it, two
                // concurrent saves cannot both read the same maximum and insert the same id.
                DB.ExecuteDML("LOCK TABLE BULK_PR_HD_T IN EXCLUSIVE MODE", command);
                // NVL gives the first header the id 1 on an empty table; with a current maximum of
                // 41, the next id is 42.
                DataTable dt = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(BULK_PR_ID),0)+1 FROM BULK_PR_HD_T", command);
                MaxRecordNumber = Convert.ToInt32(dt.Rows[0][0].ToString());

                StringBuilder sql = new StringBuilder("INSERT INTO BULK_PR_HD_T (ORG_ID,BULK_PR_ID,PROCESS_DATE,REMARKS,CREATED_BY,CREATED_AT) VALUES");
                // PROCESS_DATE and CREATED_AT both take the database's current date. The remarks
                // and the user name are escaped before being quoted.
                sql.Append(" (" + ReqModel.OrgId.ToString() + "," + MaxRecordNumber.ToString() + "," + SysDateSyntax + ",'" + EscapeSql(ReqModel.ProcessRemarks) + "','" + EscapeSql(UserGlobals.GetUserName()) + "'," + SysDateSyntax + ")");
                DB.ExecuteDML(sql.ToString(), command);
            };
            TransHandler.ExecuteTransaction(TransBody);
            return MaxRecordNumber;
        }

        public DataTable GetHeaderRecord(BulkPRHeaderModel ReqModel)
        {
            StringBuilder SQuery = new StringBuilder();
            SQuery.Append("SELECT");
            SQuery.Append(" BPHT.ORG_ID,");
            SQuery.Append(" BPHT.BULK_PR_ID,");
            SQuery.Append(" BPHT.PROCESS_DATE,");
            // Adds a text copy of the date, formatted with DateFormats.DD_MON_YYYY_DASH, beside
            // the raw PROCESS_DATE value.
            SQuery.Append(" to_char(BPHT.PROCESS_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS PROCESS_DATE_DISP,");
            SQuery.Append(" BPHT.REMARKS");
            SQuery.Append(" FROM");
            SQuery.Append(" BULK_PR_HD_T BPHT");
            // Both filters are numeric and are appended unquoted, so the query returns at most the
            // one header for that org and id.
            SQuery.Append(" WHERE BPHT.ORG_ID="+ReqModel.OrgId);
            SQuery.Append(" AND BULK_PR_ID=" + ReqModel.BulkPRId);
            DataTable dt= DB.ExecuteQuery(SQuery.ToString());
            return dt;
        }

        public class BulkPRHeaderModel
        {
            public int OrgId { get; set; }
            public int BulkPRId { get; set; }
            public string ProcessDate { get; set; }
            public string ProcessRemarks { get; set; }

            public string ApplicationId { get; set; }
        }

    }
    }
