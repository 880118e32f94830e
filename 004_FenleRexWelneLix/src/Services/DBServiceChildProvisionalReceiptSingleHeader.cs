/*
 * Fills in receipt numbering for a provisional receipt header and keeps its detail rows in
 * PROVISIONAL_RECEIPT_DETAIL_T in step with the record's POLICY. BeforeSave derives PR_YEAR and
 * PR_MONTH from KNOCKOFF_DATE, gets a new receipt number and reference from VoucherHeaderUtility,
 * and writes them back into the record. AfterSave and AfterUpdate later read RECEIPT_NO, PR_YEAR
 * and PR_MONTH from that same record. AfterSave copies the policy's document row from
 * TK_DOC_HEADER_T into a new detail row. AfterUpdate rebuilds that detail row when the policy
 * changed, and otherwise only refreshes its received amount. Every statement runs on the
 * connection of the command passed to each hook.
 */
using System;
using System.Web;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Microsoft.AspNet.Identity;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using System.Linq;
using System.Text;



using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProvisionalReceiptSingleHeader : DBService
    {

        /// <summary>
        /// Runs a parameterised SELECT on a fresh command created from the caller's connection and
        /// returns the whole result as a DataTable. BindByName makes Oracle match parameters by
        /// their :name in the SQL rather than by array position, so the arrays below may list names
        /// in any order.
        /// </summary>
        private DataTable QueryTable(string sql, OracleParameter[] param, OracleCommand command)
        {
            using (OracleCommand cmd = command.Connection.CreateCommand())
            {
                cmd.BindByName = true;
                cmd.CommandText = sql;
                cmd.Parameters.AddRange(param);
                using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                {
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Runs before the header row is written. ORG_ID and BRANCH_ID go through Convert.ToInt32,
        /// so a non-numeric value throws FormatException here and no receipt number is drawn.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ProvisionalReceiptHeaderModel prm = new ProvisionalReceiptHeaderModel()
            { 
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                KNOCKOFF_DATE = GetColumnValue(record, "KNOCKOFF_DATE")
            };

            // KNOCKOFF_DATE is read as slash-separated text shaped like dd/mm/yyyy. The second
            // part becomes PR_MONTH and the third becomes PR_YEAR, both kept as strings with any
            // leading zero. A value with fewer than three parts throws IndexOutOfRangeException,
            // and any text after the year, such as a time, stays in PR_YEAR.
            string dt = GetColumnValue(record, "KNOCKOFF_DATE");
            string[] dts = dt.Split('/');
            SetColumnValue(record, "PR_YEAR", dts[2]);
            SetColumnValue(record, "PR_MONTH", dts[1]);
            // Year and month are set on the model before the two VoucherHeaderUtility calls, so
            // the model those calls receive already carries them along with ORG_ID and BRANCH_ID.
            prm.PR_YEAR = dts[2];
            prm.PR_MONTH = dts[1];
            // The receipt number is fetched first because the reference lookup below is passed the
            // same model with RECEIPT_NO already filled in. record.MaxValue also receives the
            // number.
            prm.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRNo(prm, command));
            record.MaxValue = prm.RECEIPT_NO;
            prm.PR_REF_NO = VoucherHeaderUtility.GetPRRefNo(prm, "PR_REFERENCE", command);
            // Writing PR_REF_NO and RECEIPT_NO back into the record puts them on the saved header
            // and gives AfterSave and AfterUpdate the values they bind.
            SetColumnValue(record, "PR_REF_NO", prm.PR_REF_NO);
            SetColumnValue(record, "RECEIPT_NO", prm.RECEIPT_NO.ToString());
        }
          

        /// <summary>
        /// Runs after the header is written and adds detail rows for the receipt by copying them
        /// from TK_DOC_HEADER_T.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // Computes the next serial within the org, branch and receipt. NVL turns an empty
            // maximum into 0, so the first detail row gets S_NO 1; with rows numbered 1 and 2
            // already present, the next is 3. The aggregate always yields exactly one row, so
            // Rows[0][0] is read without a check.
            StringBuilder sql = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from PROVISIONAL_RECEIPT_DETAIL_T where ORG_ID=:ORG_ID")
            .Append(" and BRANCH_ID=:BRANCH_ID")
            .Append(" and RECEIPT_NO=:RECEIPT_NO")
            .Append(" ");
            OracleParameter[] param_max = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
            ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
            };
            int max = Convert.ToInt32(QueryTable(sql.ToString(), param_max, command).Rows[0][0].ToString());

            // INSERT ... SELECT: the receipt columns come from bound parameters, and the document
            // columns are copied from the TK_DOC_HEADER_T row for POLICY with ENDORSEMENT_NO 0 and
            // ISSUE_COUNT 1. If no header row matches, nothing is inserted; if several match, each
            // one is inserted with the same S_NO. The serial is spliced into the SQL as an integer
            // literal.
            string insert_query = "insert into PROVISIONAL_RECEIPT_DETAIL_T (S_NO,ORG_ID, BRANCH_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, GDH_GROSS_PREMIUM, ADVANCE_AMOUNT, RECEIVED_AMOUNT, ISSUE_COUNT, MASTER_REF_NO)";
            insert_query+= "SELECT " + (max.ToString()) + ",:ORG_ID, :BRANCH_ID, :RECEIPT_NO, :PR_YEAR, :PR_MONTH,DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,";
            insert_query += "GDH_DOC_REFERENCE_NO, GDH_GROSS_PREMIUM, ADVANCE_AMOUNT, :RECEIVED_AMOUNT, ISSUE_COUNT, MASTER_REF_NO ";
            insert_query += " FROM TK_DOC_HEADER_T Where MASTER_REF_NO  = :POLICY and BRANCH_ID = :W_BRANCH_ID and ORG_ID = :W_ORG_ID and ENDORSEMENT_NO=0 AND ISSUE_COUNT=1 ";
            // RECEIVED_AMOUNT takes the header's INSTRUMENT_AMOUNT. W_BRANCH_ID and W_ORG_ID carry
            // the same values as BRANCH_ID and ORG_ID and are used in the filter on the source
            // table.
            OracleParameter[] param = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
            ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
            ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
            ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
            ,new OracleParameter("RECEIVED_AMOUNT", GetColumnValue(record, "INSTRUMENT_AMOUNT"))
            ,new OracleParameter("POLICY", GetColumnValue(record, "POLICY"))
            ,new OracleParameter("W_BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
            ,new OracleParameter("W_ORG_ID", GetColumnValue(record, "ORG_ID"))
            };
            DB.ExecuteDML(insert_query, param, command);
        }

        /// <summary>
        /// Runs after the header is updated. It compares the policy stored on the existing detail
        /// row with the record's POLICY and then either rebuilds the row or does a narrow update.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            string query = "Select MASTER_REF_NO FROM PROVISIONAL_RECEIPT_DETAIL_T WHERE BRANCH_ID = :BRANCH_ID and ORG_ID = :ORG_ID and ENDORSEMENT_NO=0 AND ISSUE_COUNT=1 AND RECEIPT_NO = :RECEIPT_NO AND PR_YEAR = :PR_YEAR AND PR_MONTH = :PR_MONTH";
            OracleParameter[] param_sel = { new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
            ,new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
            ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
            ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
            };
            // If no detail row exists for this receipt, matching is null and the row is built as
            // for a changed policy.
            DataTable d = QueryTable(query, param_sel, command);
            // Only the first returned row is compared. A NULL MASTER_REF_NO becomes an empty
            // string through DBNull's ToString.
            string matching = d.Rows.Count > 0 ? d.Rows[0][0].ToString() : null;

            // String != compares values, so an equal policy number takes the update branch below.
            if (matching != GetColumnValue(record, "POLICY"))
            {
                // The policy changed, so the old detail rows for this receipt, year and month with
                // ENDORSEMENT_NO 0 and ISSUE_COUNT 1 are removed before the new policy's row is
                // copied in.
                query = "DELETE FROM PROVISIONAL_RECEIPT_DETAIL_T WHERE BRANCH_ID = :BRANCH_ID and ORG_ID = :ORG_ID and ENDORSEMENT_NO=0 AND ISSUE_COUNT=1 AND RECEIPT_NO = :RECEIPT_NO AND PR_YEAR = :PR_YEAR AND PR_MONTH = :PR_MONTH";
                OracleParameter[] param_del = { new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                };
                DB.ExecuteDML(query, param_del, command);

                // The serial is computed after the delete and over the whole org, branch and
                // receipt. It does not use the year, month, endorsement or issue filters of the
                // delete, so any other detail rows of the receipt still raise it; if no rows
                // remain it is 1.
                StringBuilder sql_Sno = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from PROVISIONAL_RECEIPT_DETAIL_T where ORG_ID=:ORG_ID")
                .Append(" and BRANCH_ID=:BRANCH_ID")
                .Append(" and RECEIPT_NO=:RECEIPT_NO")
                .Append(" ");
                OracleParameter[] param_sno = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                };
                int max_Sno = Convert.ToInt32(QueryTable(sql_Sno.ToString(), param_sno, command).Rows[0][0].ToString());
                // This is the same INSERT ... SELECT as in AfterSave, now driven by the record's
                // new POLICY.
                string insert_query = "insert into PROVISIONAL_RECEIPT_DETAIL_T (S_NO,ORG_ID, BRANCH_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, GDH_GROSS_PREMIUM, ADVANCE_AMOUNT, RECEIVED_AMOUNT, ISSUE_COUNT, MASTER_REF_NO)";
                insert_query += "SELECT " + (max_Sno.ToString()) + ",:ORG_ID, :BRANCH_ID, :RECEIPT_NO, :PR_YEAR, :PR_MONTH,DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,";
                insert_query += "GDH_DOC_REFERENCE_NO, GDH_GROSS_PREMIUM, ADVANCE_AMOUNT, :RECEIVED_AMOUNT, ISSUE_COUNT, MASTER_REF_NO ";
                insert_query += " FROM TK_DOC_HEADER_T Where MASTER_REF_NO  = :POLICY and BRANCH_ID = :W_BRANCH_ID and ORG_ID = :W_ORG_ID and ENDORSEMENT_NO=0 AND ISSUE_COUNT=1 ";
                OracleParameter[] param_ins = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                ,new OracleParameter("RECEIVED_AMOUNT", GetColumnValue(record, "INSTRUMENT_AMOUNT"))
                ,new OracleParameter("POLICY", GetColumnValue(record, "POLICY"))
                ,new OracleParameter("W_BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("W_ORG_ID", GetColumnValue(record, "ORG_ID"))
                };
                DB.ExecuteDML(insert_query, param_ins, command);
            }
            else
            {
                // Policy unchanged: every column other than RECEIVED_AMOUNT is set either to
                // itself or to a value already matched in the WHERE clause. In effect, only
                // RECEIVED_AMOUNT is refreshed, from INSTRUMENT_AMOUNT. The W_ parameters repeat
                // the record's values for the filter.
                string update_query = "Update PROVISIONAL_RECEIPT_DETAIL_T SET ORG_ID= :ORG_ID,BRANCH_ID =:BRANCH_ID,RECEIPT_NO = :RECEIPT_NO, PR_YEAR = :PR_YEAR ,PR_MONTH = :PR_MONTH , DOCUMENT_NO = DOCUMENT_NO, DOCUMENT_TYPE = DOCUMENT_TYPE, ENDORSEMENT_NO = ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO = GDH_DOC_REFERENCE_NO , GDH_GROSS_PREMIUM = GDH_GROSS_PREMIUM, ADVANCE_AMOUNT = ADVANCE_AMOUNT, RECEIVED_AMOUNT = :RECEIVED_AMOUNT, ISSUE_COUNT = ISSUE_COUNT, MASTER_REF_NO = MASTER_REF_NO";
                update_query += " Where MASTER_REF_NO  = :POLICY and BRANCH_ID = :W_BRANCH_ID and ORG_ID = :W_ORG_ID and ENDORSEMENT_NO=0 AND ISSUE_COUNT=1 AND RECEIPT_NO = :W_RECEIPT_NO AND PR_YEAR = :W_PR_YEAR AND PR_MONTH = :W_PR_MONTH";
                OracleParameter[] param_upd = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                ,new OracleParameter("RECEIVED_AMOUNT", GetColumnValue(record, "INSTRUMENT_AMOUNT"))
                ,new OracleParameter("POLICY", GetColumnValue(record, "POLICY"))
                ,new OracleParameter("W_BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("W_ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("W_RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("W_PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                ,new OracleParameter("W_PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                };
                DB.ExecuteDML(update_query, param_upd, command);
            }

        }

    }
}
