/*
 * Blocks a duplicate ISM reassign mapping. Before insert or update, ValidateMappingExist counts
 * the rows in TICKET_REASSIGN_ISM_MAPP_T that share org, ticket type, ticket sub-type, ISM and ISM
 * code but have a different REASSIGN_MAP_ID, and throws CustomException if any exist.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildISMMappingReassign : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateMappingExist(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateMappingExist(record, command);
        }
        public void ValidateMappingExist(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string ticketTypeId = GetColumnValue(record, "TICKET_TYPE_ID");
            string ticketSubTypeId = GetColumnValue(record, "TICKET_SUB_TYPE_ID");
            string ism = GetColumnValue(record, "ISM");
            string ismCode = GetColumnValue(record, "ISM_CODE");
            string reassignMapId = GetColumnValue(record, "REASSIGN_MAP_ID");

            System.Text.StringBuilder sql = new System.Text.StringBuilder("select count(*) from TICKET_REASSIGN_ISM_MAPP_T where ORG_ID=:ORG_ID");
            sql.Append(" AND TICKET_TYPE_ID=:TICKET_TYPE_ID");
            sql.Append(" AND TICKET_SUB_TYPE_ID=:TICKET_SUB_TYPE_ID");
            sql.Append(" AND ISM=:ISM");
            sql.Append(" AND ISM_CODE=:ISM_CODE");
            // Leaving out the record's own REASSIGN_MAP_ID lets an unchanged mapping be updated
            // without matching itself.
            sql.Append(" AND REASSIGN_MAP_ID!=:REASSIGN_MAP_ID");

            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("TICKET_TYPE_ID",ticketTypeId),
                new OracleParameter("TICKET_SUB_TYPE_ID",ticketSubTypeId),
                new OracleParameter("ISM",ism),
                new OracleParameter("ISM_CODE",ismCode),
                new OracleParameter("REASSIGN_MAP_ID",reassignMapId),
            };

            DataTable dt = DB.ExecuteQuery(sql.ToString(), param);
            // COUNT(*) always yields one row, so the Rows.Count test only guards against an empty
            // table.
            if (dt.Rows.Count > 0)
            {
                // Example: a second mapping with the same five values gives a count of 1, and the
                // save throws.
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0) throw new CustomException("This mapping already exist");
            }
        }
    }
}
