/*
 * Blocks deleting a sub-ledger while dependent rows remain. BeforeDelete checks
 * GL_SUBLEDGER_ACC_DETAIL_T and then ENTITY_ADDRESS_T for rows that share the record's ORG_ID,
 * SL_TYPE and SL_CODE, and throws a CustomException naming which kind to remove first. Because the
 * detail check runs first, only the detail message appears when both kinds are present.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceSubLedgerChild : DBService
    {


        public void CheckChildDetailRecord(SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("SL_TYPE", GetColumnValue(record, "SL_TYPE")), new OracleParameter("SL_CODE", GetColumnValue(record, "SL_CODE")) };
            StringBuilder sql = new StringBuilder(" select count(*) from GL_SUBLEDGER_ACC_DETAIL_T ");

            sql.Append(" where ORG_ID=:ORG_ID");
            sql.Append(" and SL_TYPE=:SL_TYPE");
            sql.Append(" and SL_CODE=:SL_CODE");



            DataTable dt = DB.ExecuteQuery(sql.ToString(), parameters, command);

            // count(*) without GROUP BY always returns exactly one row, so reading Rows[0] needs
            // no row-count test.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The selected record has child records. Please delete the related Detail records first.");
            }
        }
        public void CheckChildAddressRecord(SaveDataModel record, OracleCommand command)
        {
            // The same SL_TYPE and SL_CODE values are bound here, but they are matched against
            // ENTITY_TYPE and ENTITY_CODE in the address table.
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("SL_TYPE", GetColumnValue(record, "SL_TYPE")), new OracleParameter("SL_CODE", GetColumnValue(record, "SL_CODE")) };
            StringBuilder sql = new StringBuilder(" select count(*) from ENTITY_ADDRESS_T ");

            sql.Append(" where ORG_ID=:ORG_ID");
            sql.Append(" and ENTITY_TYPE=:SL_TYPE ");
            sql.Append(" and ENTITY_CODE=:SL_CODE ");



            DataTable dt = DB.ExecuteQuery(sql.ToString(), parameters, command);

            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The selected record has child records. Please delete the related Address records first.");
            }
        }


        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckChildDetailRecord(record, command);
            CheckChildAddressRecord(record, command);
        }
    }
}
