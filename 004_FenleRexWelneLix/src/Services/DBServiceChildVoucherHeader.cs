/*
 * Guards voucher header saves and updates. On insert, the voucher date must fall in a period of
 * the same fiscal year, is then adjusted for frozen periods, and must be in an open period; only
 * after that are the voucher number and reference number generated and written back. On update,
 * the amount must not be negative, the fiscal year and open-period checks are repeated, and the
 * voucher's month and year may not change.
 */
using System;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.DordaTia.Utils;
using System.Web;
using System.Data;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.ILAS;
using System.Transactions;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services

{
    public class DBServiceChildVoucherHeader : FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Runs a SELECT on the caller's connection with values bound by name as :p0, :p1 and so
        /// on, sending nulls as DBNull.
        /// </summary>
        private static DataTable QueryWithBinds(OracleCommand command, string sql, params object[] values)
        {
            using (OracleCommand cmd = new OracleCommand(sql, command.Connection))
            using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
            {
                cmd.BindByName = true;
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.Add(new OracleParameter("p" + i, values[i] ?? DBNull.Value));
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Pre-insert hook; the steps run in order, and any failing check throws before a voucher
        /// number is taken.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            VoucherHeaderModel headerModel = new VoucherHeaderModel {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                VOUCHER_TYPE = GetColumnValue(record, "VOUCHER_TYPE"),
                FISCAL_YEAR = GetColumnValue(record, "FISCAL_YEAR")
            };

            string ValidatedFiscalYear = "";
            string VoucherDate = GetColumnValue(record, "VOUCHER_DATE");
            // Finds the fiscal year whose period range contains the voucher date, with both sides
            // truncated to whole days; the date is parsed with the DD_MM_YYYY format.
            string sqlQuery = "SELECT FISCAL_YEAR FROM GL_PERIOD_SETUP_T where trunc(TO_DATE(:p0,'" + DateFormats.DD_MM_YYYY + "')) between trunc(FROM_DATE) and trunc(TO_DATE) and org_id=" + headerModel.ORG_ID.ToString();

            DataTable dt = QueryWithBinds(command, sqlQuery, VoucherDate);
            if (dt.Rows.Count > 0)
            {
                ValidatedFiscalYear = dt.Rows[0]["FISCAL_YEAR"].ToString();
            }
            // If no period contains the date, ValidatedFiscalYear stays empty, so any non-empty
            // FISCAL_YEAR on the record fails this check.
            if (ValidatedFiscalYear != headerModel.FISCAL_YEAR)
            {
                throw new CustomException("Fiscal Year and Voucher date fiscal year are not same");
            }


            // The frozen-period date replaces VOUCHER_DATE on the record, and that adjusted date
            // is what the open-period check and numbering below use.
            string VoucherDateString = AdviceHeaderUtility.GetFreezedPeriodDate(headerModel.ORG_ID, headerModel.BRANCH_ID, GetColumnValue(record, "VOUCHER_DATE"), command);
            SetColumnValue(record, "VOUCHER_DATE", VoucherDateString);
            PeriodSetupService.CheckForPeriodOpenFinancials(headerModel.ORG_ID, headerModel.BRANCH_ID, VoucherDateString, command);
            headerModel.VOUCHER_DATE = VoucherDateString;
            // Numbering reads the header model, so VOUCHER_DATE is set on it first; the new number
            // and reference are then copied back onto the record.
            headerModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(headerModel, command);
            headerModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(headerModel, VoucherHeaderUtility.RefNoKey,command);

            SetColumnValue(record, "VOUCHER_NO", headerModel.VOUCHER_NO);
            SetColumnValue(record, "VOUCHER_REF_NO", headerModel.VOUCHER_REF_NO);

            // The success message shows the generated reference number.
            record.Message = "Voucher " + headerModel.VOUCHER_REF_NO + " created Successfully";
        }

        /// <summary>
        /// Pre-update hook: validates amount, fiscal year and open period, then refuses any change
        /// to the voucher's month or year.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {

            // float.Parse throws if VOUCHER_AMOUNT is empty or non-numeric; zero passes.
            if (float.Parse(GetColumnValue(record, "VOUCHER_AMOUNT")) < 0)
            {
                throw new CustomException("Voucher Amount cannot be negative");
            }

            VoucherHeaderModel headerModel = new VoucherHeaderModel
            {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                VOUCHER_TYPE = GetColumnValue(record, "VOUCHER_TYPE"),
                FISCAL_YEAR = GetColumnValue(record, "FISCAL_YEAR")
            };

            string ValidatedFiscalYear = "";
            string VoucherDate = GetColumnValue(record, "VOUCHER_DATE");
            string sqlQuery = "SELECT FISCAL_YEAR FROM GL_PERIOD_SETUP_T where trunc(TO_DATE(:p0,'" + DateFormats.DD_MM_YYYY + "')) between trunc(FROM_DATE) and trunc(TO_DATE) and org_id=" + headerModel.ORG_ID.ToString() ;

            DataTable dt=QueryWithBinds(command, sqlQuery, VoucherDate);
            if(dt.Rows.Count>0)
            {
                ValidatedFiscalYear = dt.Rows[0]["FISCAL_YEAR"].ToString();
            }
            if(ValidatedFiscalYear!=headerModel.FISCAL_YEAR)
            {
                throw new CustomException("Fiscal Year and Voucher date fiscal year are not same");
            }
            PeriodSetupService.CheckForPeriodOpenFinancials(headerModel.ORG_ID, headerModel.BRANCH_ID, GetColumnValue(record, "VOUCHER_DATE"), command);

            string sql;
            string voucherDate = GetColumnValue(record, "VOUCHER_DATE");
            // The date is expected as day/month/year, e.g. "15/03/2024" gives month "03" and year
            // "2024", which match the two-digit MM and four-digit YYYY from the query below.
            string[] vDate = voucherDate.Split('/');
            string vMonth = vDate[1];
            string vYear = vDate[2];



            // Reads the stored header's date using record.ExtraClause as the query's tail; only
            // the first returned row is compared, and no row means no check.
            sql = "SELECT to_char(VOUCHER_DATE,'YYYY') V_YEAR, TO_CHAR(VOUCHER_DATE,'MM') V_MONTH FROM GL_VOUCHER_HEADER_T  " + record.ExtraClause;
            dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                string mnth = dt.Rows[0]["V_MONTH"].ToString();
                string year = dt.Rows[0]["V_YEAR"].ToString();
                if (year != vYear)
                {
                    throw new CustomException("Voucher Year Must Be Same!");
                }
                if (mnth != vMonth)
                {
                    throw new CustomException("Voucher Month Must Be Same!");
                }
            }

        }

    }
}
