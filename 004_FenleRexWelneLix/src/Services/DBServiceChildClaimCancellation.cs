/*
 * Rejects a claim cancellation reason whose title is already used by another reason in the same
 * organization. The check runs on both insert and update.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildClaimCancellation : DBService
    {
        public void CheckForDuplicateTitle(SaveDataModel record, OracleCommand command)
        {
            string strQuery = " select count(*) from CLAIM_CANCE_REASONS_SETUP_T ";
            strQuery = strQuery + " where ORG_ID=:ORG_ID ";
            strQuery = strQuery + " and TITLE=:TITLE ";
            // Excluding the record's own code lets an update keep its current title. On insert,
            // any existing row with the same title and a different code counts as a clash.
            strQuery = strQuery + " and CLAIM_CANCELLATION_CODE<>:CLAIM_CANCELLATION_CODE ";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                        new OracleParameter("TITLE", GetColumnValue(record, "TITLE")),
                        new OracleParameter("CLAIM_CANCELLATION_CODE", GetColumnValue(record, "CLAIM_CANCELLATION_CODE"))
                    };

            DataTable dt = DB.ExecuteQuery(strQuery, queryParams, command);
            // count(*) yields one row. Any value above zero aborts the save with a
            // CustomException.
            int count = Convert.ToInt32(dt.Rows[0][0].ToString());
            if (count > 0)
            {
                throw new CustomException("Title already exists. Please enter some other title.");
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateTitle(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateTitle(record, command);
        }
    }
}
