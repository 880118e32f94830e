/*
 * Reacts to a claim attachment being saved or updated. When the record carries a file path, the
 * matching required-document row gets its RECEIVE_DATE stamped with the database date. The claim's
 * required documents are then counted, excluding those in status 'C' or 'W'. If none remain,
 * CLAIM_STATUS on the claim intimation is set to 'I'. BeforeSave and BeforeUpdate run these two
 * steps in the same order, both through the caller's command.
 */
using System;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildClaimAttachment : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            UpdateReceiveDate(record, command);
            CheckForPendingDocuments(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            UpdateReceiveDate(record, command);
            CheckForPendingDocuments(record, command);
        }

        /// <summary>
        /// The count is keyed by org, branch, sub-product, claim number, application id and claim
        /// year.
        /// </summary>
        public void CheckForPendingDocuments(SaveDataModel record, OracleCommand command)
        {
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchid = GetColumnValue(record, "BRANCH_ID");
            string sub_product_code = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claim_no = GetColumnValue(record, "CLAIM_NO");
            string appid = GetColumnValue(record, "APPLICATION_ID");
            string claimyear = GetColumnValue(record, "CLAIM_YEAR");

            StringBuilder sqlToBeExecuted = new StringBuilder();
            sqlToBeExecuted.Append("select COUNT(*) from TK_CLAIM_REQ_DOCUMENTS_T where ORG_ID=:ORG_ID");
            sqlToBeExecuted.Append(" AND BRANCH_ID=:BRANCH_ID");
            sqlToBeExecuted.Append(" AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            sqlToBeExecuted.Append(" AND CLAIM_NO=:CLAIM_NO");
            sqlToBeExecuted.Append(" AND APPLICATION_ID=:APPLICATION_ID");
            sqlToBeExecuted.Append(" AND CLAIM_YEAR=:CLAIM_YEAR");
            sqlToBeExecuted.Append(" AND status not in('C','W')");


            OracleParameter[] queryParams1 = new OracleParameter[] {
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no),
                        new OracleParameter("APPLICATION_ID", appid),
                        new OracleParameter("CLAIM_YEAR", claimyear)
                    };

            DataTable result = DB.ExecuteQuery(sqlToBeExecuted.ToString(), queryParams1, command);
            // Only a count of exactly zero leads to the status change. A claim with no
            // required-document rows at all also counts as zero, so it is moved to 'I' as well.
            if (result.Rows.Count > 0)
            {
                if (result.Rows[0][0] != DBNull.Value)
                {
                    if (Convert.ToInt32(result.Rows[0][0].ToString()) == 0)
                    {
                        // This update uses five keys and leaves out APPLICATION_ID, so it selects
                        // the intimation row by claim alone.
                        sqlToBeExecuted = new StringBuilder("update TK_CLAIM_INTIMATION_T set CLAIM_STATUS='I' WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND CLAIM_YEAR=:CLAIM_YEAR");
                        OracleParameter[] queryParams2 = new OracleParameter[] {
                            new OracleParameter("ORG_ID", org_id),
                            new OracleParameter("BRANCH_ID", branchid),
                            new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                            new OracleParameter("CLAIM_NO", claim_no),
                            new OracleParameter("CLAIM_YEAR", claimyear)
                        };
                        DB.ExecuteDML(sqlToBeExecuted.ToString(), queryParams2, command);
                    }
                }
            }
        }

        /// <summary>
        /// Stamps RECEIVE_DATE on the one required-document row identified by seven keys, including
        /// ATTACHMENT_CODE. The database date is spliced in as SQL text.
        /// </summary>
        public void UpdateReceiveDate(SaveDataModel record, OracleCommand command)
        {
            string filepath = GetColumnValue(record, "FILE_PATH");
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchid = GetColumnValue(record, "BRANCH_ID");
            string sub_product_code = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claim_no = GetColumnValue(record, "CLAIM_NO");
            string appid = GetColumnValue(record, "APPLICATION_ID");
            string attachid = GetColumnValue(record, "ATTACHMENT_CODE");
            string claimyear = GetColumnValue(record, "CLAIM_YEAR");

            StringBuilder sqlToBeExecuted = new StringBuilder();

            // A null or empty FILE_PATH leaves the date untouched. Any non-empty path resets
            // RECEIVE_DATE to the current database date on every save or update, even when the
            // same file is saved again.
            if (!(string.IsNullOrEmpty(filepath)))
            {
                sqlToBeExecuted.Append("update TK_CLAIM_REQ_DOCUMENTS_T set RECEIVE_DATE=" + DBSyntax.GetSysdateSyntax() + " where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND APPLICATION_ID=:APPLICATION_ID AND ATTACHMENT_CODE=:ATTACHMENT_CODE AND CLAIM_YEAR=:CLAIM_YEAR");
                OracleParameter[] queryParams1 = new OracleParameter[] {
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no),
                        new OracleParameter("APPLICATION_ID", appid),
                        new OracleParameter("ATTACHMENT_CODE", attachid),
                        new OracleParameter("CLAIM_YEAR", claimyear)
                    };
                DB.ExecuteDML(sqlToBeExecuted.ToString(), queryParams1, command);
            }
        }
    }
}
