/*
 * Handles receipt numbering and the detail row for a provisional receipt on the IL tables,
 * IL_PR_DETAIL_T and IL_DOC_HEADER_T. BeforeSave derives PR_YEAR and PR_MONTH from KNOCKOFF_DATE,
 * gets a receipt number and reference from VoucherHeaderUtility with APPLICATION_ID included, and
 * writes them into the record for the later hooks. AfterSave and AfterUpdate read two
 * comma-separated strings from the record. custom_field1 supplies the received and adhoc received
 * amounts. custom_field2 is stored whole as GDH_DOC_REF_NO_KEY, and its parts 2 to 11 supply the
 * key columns that select the IL_DOC_HEADER_T row to copy. AfterUpdate rebuilds the detail row
 * when the policy changed and otherwise only rewrites the two amounts.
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
    public class DBServiceChildProvisionalReceiptSingleILHeader : DBService
    {

        /// <summary>
        /// Runs a parameterised SELECT on a new command from the caller's connection and returns
        /// the result as a DataTable. BindByName matches parameters by :name, so array order does
        /// not matter.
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
        /// Runs before the header row is written. ORG_ID, BRANCH_ID and APPLICATION_ID must parse
        /// as integers, or Convert.ToInt32 throws FormatException.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ProvisionalReceiptILHeaderModel prm = new ProvisionalReceiptILHeaderModel()
            {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                APPLICATION_ID = Convert.ToInt32(GetColumnValue(record, "APPLICATION_ID")),
                KNOCKOFF_DATE = GetColumnValue(record, "KNOCKOFF_DATE")
            };

            // KNOCKOFF_DATE is split on '/' as dd/mm/yyyy: part 1 becomes PR_MONTH and part 2
            // becomes PR_YEAR. Fewer than three parts throws IndexOutOfRangeException, and
            // anything after the year stays in PR_YEAR.
            string dt = GetColumnValue(record, "KNOCKOFF_DATE");
            string[] dts = dt.Split('/');
            SetColumnValue(record, "PR_YEAR", dts[2]);
            SetColumnValue(record, "PR_MONTH", dts[1]);
            prm.PR_YEAR = dts[2];
            prm.PR_MONTH = dts[1];
            // Year and month are on the model before this call, and RECEIPT_NO is set before
            // GetPRILRefNo receives the same model, so this order has to be kept. The reference
            // lookup uses the IL_PR_REFERENCE key.
            prm.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRILNo(prm, command));
            record.MaxValue = prm.RECEIPT_NO;
            prm.PR_REF_NO = VoucherHeaderUtility.GetPRILRefNo(prm, "IL_PR_REFERENCE", command);
            // PR_REF_NO and RECEIPT_NO go back into the record, so the saved header carries them
            // and AfterSave can bind RECEIPT_NO.
            SetColumnValue(record, "PR_REF_NO", prm.PR_REF_NO);
            SetColumnValue(record, "RECEIPT_NO", prm.RECEIPT_NO.ToString());

        }

/// <summary>
/// Runs after the header is saved and inserts the detail row by copying from IL_DOC_HEADER_T. Both
/// custom fields must be non-null, since each is split before any check. custom_field2 must have at
/// least twelve comma-separated parts, or building the parameter array throws
/// IndexOutOfRangeException.
/// </summary>
public override void AfterSave(SaveDataModel record, OracleCommand command)
                {
                    // getting value for the PR
                    string advanceAmt = record.custom_field1;
                    string topupamt = record.custom_field2;
                    string[] topupamtSplt = topupamt.Split(',');
                    string[] advanceAmtsplt = advanceAmt.Split(',');
                    string advanceAmtVal = "0";
                    string topVal = "0";

                    // An empty custom_field1 means both amounts are 0. Otherwise it must hold at
                    // least two parts: for a value shaped a,b, a goes to RECEIVED_AMOUNT and b
                    // goes to RECEIVED_AMOUNT_ADHOC. A single value with no comma throws
                    // IndexOutOfRangeException at part 1.
                    if (advanceAmt == "")
                    {
                        advanceAmtVal = "0";
                        topVal = "0";
                    }
                    else
                    {
                        advanceAmtVal = advanceAmtsplt[0];
                        topVal = advanceAmtsplt[1];
                    }
                    // Computes the next serial within the org, branch, application, receipt, month
                    // and year. NVL gives 1 for the first row, and 3 when rows 1 and 2 already
                    // exist.
                    StringBuilder sql = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from IL_PR_DETAIL_T where ORG_ID=:ORG_ID")
                    .Append(" and BRANCH_ID=:BRANCH_ID")
                    .Append(" and APPLICATION_ID=:APPLICATION_ID")
                    .Append(" and RECEIPT_NO=:RECEIPT_NO")
                    .Append(" and PR_MONTH=:PR_MONTH")
                    .Append(" and PR_YEAR=:PR_YEAR")
                    .Append(" ");
                    OracleParameter[] param_max = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                    ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                    ,new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID"))
                    ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                    ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                    ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                    };
                    // The value 1 is only a fallback. The aggregate always returns one row, so the
                    // value read from that row is the one used.
                    int max = 1;
                    DataTable d = QueryTable(sql.ToString(), param_max, command);
                    if (d.Rows.Count > 0)
                    {
                        max = Convert.ToInt32(d.Rows[0][0].ToString());
                    }

                    // Column mapping in the INSERT ... SELECT: the header's DOC_REFERENCE_NO fills
                    // GDH_DOC_REFERENCE_NO, ADVANCE_AMOUNT fills ADVANCE_AMOUNT, and TOPUP_AMOUNT
                    // fills ADVANCE_AMOUNT_ADHOC. The received amounts and the raw custom_field2
                    // string come from parameters. The serial is appended as an integer literal.
                    StringBuilder insert_query = new StringBuilder("insert into IL_PR_DETAIL_T (S_NO,ORG_ID, BRANCH_ID,APPLICATION_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, ADVANCE_AMOUNT, ADVANCE_AMOUNT_ADHOC, ISSUE_COUNT, MASTER_REF_NO,RECEIVED_AMOUNT,RECEIVED_AMOUNT_ADHOC,GDH_DOC_REF_NO_KEY)");
                    insert_query.Append(" SELECT ").Append(max)
                         .Append(",:ORG_ID,:BRANCH_ID,:APPLICATION_ID,:RECEIPT_NO,:PR_YEAR,:PR_MONTH")
                         .Append(",DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,DOC_REFERENCE_NO, ADVANCE_AMOUNT, TOPUP_AMOUNT, ISSUE_COUNT, MASTER_REF_NO")
                         .Append(",:RECEIVED_AMOUNT,:RECEIVED_AMOUNT_ADHOC,:GDH_DOC_REF_NO_KEY");
                    // The source row is matched on POLICY, the record's branch and org, and ten
                    // key columns taken from custom_field2. If nothing matches, no detail row is
                    // inserted; if several match, they all get the same S_NO.
                    insert_query.Append(" FROM IL_DOC_HEADER_T Where MASTER_REF_NO = :POLICY")
                         .Append(" and BRANCH_ID =:W_BRANCH_ID")
                         .Append(" and ORG_ID =:W_ORG_ID")
                         .Append("  AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE")
                         .Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE")
                         .Append(" and TAKAFUL_TYPE =:TAKAFUL_TYPE")
                         .Append(" and DOCUMENT_TYPE =:W_DOCUMENT_TYPE")
                         .Append(" and RECORD_TYPE =:RECORD_TYPE")
                         .Append(" and DOCUMENT_YEAR =:DOCUMENT_YEAR")
                         .Append(" and ISSUE_COUNT =:W_ISSUE_COUNT")
                         .Append(" and ENDORSEMENT_NO=:W_ENDORSEMENT_NO")
                         .Append(" and APPLICATION_ID =:W_APPLICATION_ID")
                         .Append(" and DOCUMENT_NO =:W_DOCUMENT_NO");
                    // APPLICATION_ID in the new row is the record's value, while W_APPLICATION_ID
                    // in the filter is part 10 of custom_field2. Parts 0 and 1 of custom_field2
                    // are not bound on their own and reach the table only inside
                    // GDH_DOC_REF_NO_KEY.
                    OracleParameter[] param = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                    ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                    ,new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID"))
                    ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                    ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                    ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                    ,new OracleParameter("RECEIVED_AMOUNT", advanceAmtVal)
                    ,new OracleParameter("RECEIVED_AMOUNT_ADHOC", topVal)
                    ,new OracleParameter("GDH_DOC_REF_NO_KEY", topupamt)
                    ,new OracleParameter("POLICY", GetColumnValue(record, "POLICY"))
                    ,new OracleParameter("W_BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                    ,new OracleParameter("W_ORG_ID", GetColumnValue(record, "ORG_ID"))
                    ,new OracleParameter("MAIN_PRODUCT_CODE", topupamtSplt[2])
                    ,new OracleParameter("SUB_PRODUCT_CODE", topupamtSplt[3])
                    ,new OracleParameter("TAKAFUL_TYPE", topupamtSplt[4])
                    ,new OracleParameter("W_DOCUMENT_TYPE", topupamtSplt[5])
                    ,new OracleParameter("RECORD_TYPE", topupamtSplt[6])
                    ,new OracleParameter("DOCUMENT_YEAR", topupamtSplt[7])
                    ,new OracleParameter("W_ISSUE_COUNT", topupamtSplt[8])
                    ,new OracleParameter("W_ENDORSEMENT_NO", topupamtSplt[9])
                    ,new OracleParameter("W_APPLICATION_ID", topupamtSplt[10])
                    ,new OracleParameter("W_DOCUMENT_NO", topupamtSplt[11])
                    };
                    DB.ExecuteDML(insert_query.ToString(), param, command);
                }

        /// <summary>
        /// Runs after the header is updated. The custom fields are parsed exactly as in AfterSave,
        /// with the same non-null and part-count requirements.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            string advanceAmt = record.custom_field1;
            string[] advanceAmtsplt = advanceAmt.Split(',');
            string topupamt = record.custom_field2;
            string[] topupamtSplt = topupamt.Split(',');
            string advanceAmtVal = "0";
            string topVal = "0";

            if (advanceAmt == "")
            {
                advanceAmtVal = "0";
                topVal = "0";
            }
            else
            {
                advanceAmtVal = advanceAmtsplt[0];
                topVal = advanceAmtsplt[1];
            }
            // Looks up the policy on the saved detail row. Unlike the delete and update below,
            // this lookup has no APPLICATION_ID filter.
            string query = "SELECT MASTER_REF_NO FROM IL_PR_DETAIL_T WHERE BRANCH_ID = :BRANCH_ID" +
                " and ORG_ID = :ORG_ID" +
                " and  RECEIPT_NO = :RECEIPT_NO AND PR_YEAR = :PR_YEAR" +
                " AND PR_MONTH = :PR_MONTH";
            OracleParameter[] param_sel = { new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
            ,new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
            ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
            ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
            };
            DataTable d = QueryTable(query, param_sel, command);
            // The '-' default stands for "no detail row" and then leads to the rebuild path for
            // any POLICY other than '-'. Only the first row is compared, and a NULL MASTER_REF_NO
            // reads as an empty string.
            string matching = "-";
            if (d.Rows.Count > 0)
            {
                matching = d.Rows[0][0].ToString();
            }
            // When the policy differs, the rows are deleted and recreated so that the
            // header-derived columns follow the new policy.
            if (matching != GetColumnValue(record, "POLICY"))
            {
                // The delete covers exactly the org, branch, application, receipt, year and month
                // that the serial query below counts over.
                StringBuilder query1 = new StringBuilder("DELETE FROM IL_PR_DETAIL_T WHERE BRANCH_ID = :BRANCH_ID")
                    .Append(" and ORG_ID = :ORG_ID")
                    .Append(" AND APPLICATION_ID = :APPLICATION_ID").Append("  AND RECEIPT_NO = :RECEIPT_NO")
                    .Append(" AND PR_YEAR = :PR_YEAR")
                    .Append(" AND PR_MONTH = :PR_MONTH");
                OracleParameter[] param_del = { new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                };
                DB.ExecuteDML(query1.ToString(), param_del, command);

                StringBuilder sql = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from IL_PR_DETAIL_T where ORG_ID=:ORG_ID")
                    .Append(" and BRANCH_ID=:BRANCH_ID")
                    .Append(" and APPLICATION_ID=:APPLICATION_ID")
                    .Append(" and RECEIPT_NO=:RECEIPT_NO")
                    .Append(" and PR_MONTH=:PR_MONTH")
                    .Append(" and PR_YEAR=:PR_YEAR")
                    .Append(" ");
                OracleParameter[] param_max = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                };
                // Because the delete has just emptied that scope, this yields S_NO 1 unless rows
                // were added in between.
                int max = Convert.ToInt32(QueryTable(sql.ToString(), param_max, command).Rows[0][0].ToString());

                // This is the same INSERT ... SELECT as in AfterSave, now for the record's current
                // POLICY and custom_field2 key.
                StringBuilder insert_query = new StringBuilder("insert into IL_PR_DETAIL_T (S_NO,ORG_ID, BRANCH_ID,APPLICATION_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, ADVANCE_AMOUNT, ADVANCE_AMOUNT_ADHOC, ISSUE_COUNT, MASTER_REF_NO,RECEIVED_AMOUNT,RECEIVED_AMOUNT_ADHOC,GDH_DOC_REF_NO_KEY)");
                insert_query.Append(" SELECT ").Append(max)
                    .Append(",:ORG_ID,:BRANCH_ID,:APPLICATION_ID,:RECEIPT_NO,:PR_YEAR,:PR_MONTH")
                    .Append(",DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,DOC_REFERENCE_NO, ADVANCE_AMOUNT, TOPUP_AMOUNT, ISSUE_COUNT, MASTER_REF_NO")
                    .Append(",:RECEIVED_AMOUNT,:RECEIVED_AMOUNT_ADHOC,:GDH_DOC_REF_NO_KEY");

                insert_query.Append(" FROM IL_DOC_HEADER_T Where MASTER_REF_NO =:POLICY")
                    .Append(" and BRANCH_ID =:W_BRANCH_ID")
                    .Append(" and ORG_ID =:W_ORG_ID")
                    .Append("  AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE")
                    .Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE")
                    .Append(" and TAKAFUL_TYPE =:TAKAFUL_TYPE")
                    .Append(" and DOCUMENT_TYPE =:W_DOCUMENT_TYPE")
                    .Append(" and RECORD_TYPE =:RECORD_TYPE")
                    .Append(" and DOCUMENT_YEAR =:DOCUMENT_YEAR")
                    .Append(" and ISSUE_COUNT =:W_ISSUE_COUNT")
                    .Append(" and ENDORSEMENT_NO=:W_ENDORSEMENT_NO")
                    .Append(" and APPLICATION_ID =:W_APPLICATION_ID")
                    .Append(" and DOCUMENT_NO =:W_DOCUMENT_NO");
                OracleParameter[] param_ins = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                ,new OracleParameter("RECEIVED_AMOUNT", advanceAmtVal)
                ,new OracleParameter("RECEIVED_AMOUNT_ADHOC", topVal)
                ,new OracleParameter("GDH_DOC_REF_NO_KEY", topupamt)
                ,new OracleParameter("POLICY", GetColumnValue(record, "POLICY"))
                ,new OracleParameter("W_BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("W_ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("MAIN_PRODUCT_CODE", topupamtSplt[2])
                ,new OracleParameter("SUB_PRODUCT_CODE", topupamtSplt[3])
                ,new OracleParameter("TAKAFUL_TYPE", topupamtSplt[4])
                ,new OracleParameter("W_DOCUMENT_TYPE", topupamtSplt[5])
                ,new OracleParameter("RECORD_TYPE", topupamtSplt[6])
                ,new OracleParameter("DOCUMENT_YEAR", topupamtSplt[7])
                ,new OracleParameter("W_ISSUE_COUNT", topupamtSplt[8])
                ,new OracleParameter("W_ENDORSEMENT_NO", topupamtSplt[9])
                ,new OracleParameter("W_APPLICATION_ID", topupamtSplt[10])
                ,new OracleParameter("W_DOCUMENT_NO", topupamtSplt[11])
                };
                DB.ExecuteDML(insert_query.ToString(), param_ins, command);
            }
            else
            {
                // Policy unchanged: only RECEIVED_AMOUNT and RECEIVED_AMOUNT_ADHOC are rewritten,
                // on every detail row in the receipt scope. GDH_DOC_REF_NO_KEY and the columns
                // copied from IL_DOC_HEADER_T keep their saved values, even if custom_field2 now
                // holds a different key.
                StringBuilder update_query = new StringBuilder("update IL_PR_DETAIL_T set RECEIVED_AMOUNT= :RECEIVED_AMOUNT")
                    .Append(",RECEIVED_AMOUNT_ADHOC=:RECEIVED_AMOUNT_ADHOC")
                    .Append("  where ORG_ID=:ORG_ID")
                    .Append(" and BRANCH_ID=:BRANCH_ID")
                    .Append(" and APPLICATION_ID=:APPLICATION_ID")
                    .Append(" and RECEIPT_NO=:RECEIPT_NO")
                    .Append(" and PR_MONTH=:PR_MONTH")
                    .Append(" and PR_YEAR=:PR_YEAR")
                    .Append(" ");
                OracleParameter[] param_upd = { new OracleParameter("RECEIVED_AMOUNT", advanceAmtVal)
                ,new OracleParameter("RECEIVED_AMOUNT_ADHOC", topVal)
                ,new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
                ,new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID"))
                ,new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID"))
                ,new OracleParameter("RECEIPT_NO", GetColumnValue(record, "RECEIPT_NO"))
                ,new OracleParameter("PR_MONTH", GetColumnValue(record, "PR_MONTH"))
                ,new OracleParameter("PR_YEAR", GetColumnValue(record, "PR_YEAR"))
                };
                DB.ExecuteDML(update_query.ToString(), param_upd, command);
            }
        }

    }
}
