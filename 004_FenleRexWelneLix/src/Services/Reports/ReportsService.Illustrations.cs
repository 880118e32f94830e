/*
 * Builds the report data for illustration headers and the organization header block.
 * GetAllIllustrationQuery first works out a creation-date window, either from the organization's
 * default fiscal year row or from a span of calendar years counted back from the requested fiscal
 * year. It then assembles one Oracle SELECT over the illustration header table with its product,
 * agent and partner-branch lookups, and returns the table from ExecuteQuery. query_logo only
 * builds SQL text for the organization's logo and contact fields and leaves running it to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns one row per illustration header for the model's OrgId and AppId, newest document
        /// first, with each date given in both a display form and a slash form.
        /// </summary>
        public DataTable GetAllIllustrationQuery(ReportParamDataModel model)
        {
            string PfromDate = string.Empty;
            string PtoDate = string.Empty;

            // With no fiscal year, or a NoOfYears that renders as empty, the window falls back to
            // the default fiscal year.
            if (string.IsNullOrEmpty(model.FiscalYear) || string.IsNullOrEmpty(model.NoOfYears.ToString()))
            {
                // TO_CHAR gives the same dd-mm-yyyy shape that the other branch builds, so the
                // filter later parses both the same way.
                var query = new StringBuilder("SELECT TO_CHAR(DATE_FROM,'DD-MM-YYYY') DATE_FROM,TO_CHAR(DATE_TO,'DD-MM-YYYY') DATE_TO FROM GL_FISCAL_YEAR_SETUP_T WHERE DEFAULT_TAG='Y'")
                .Append(" AND ORG_ID=").Append(model.OrgId);
                var dt = DB.ExecuteQuery(query.ToString());
                // Only the first row is read, so at least one default fiscal year row must exist
                // for the organization.
                PfromDate = dt.Rows[0][0].ToString();
                PtoDate = dt.Rows[0][1].ToString();
            }
            else
            {
                var years = new List<int>();
                // Counts back from FiscalYear: FiscalYear "2024" with NoOfYears 3 gives 2024, 2023
                // and 2022. A NoOfYears of zero or less leaves the list empty, and Min then throws
                // InvalidOperationException. A non-numeric FiscalYear makes Convert.ToInt32 throw
                // FormatException.
                for (int i = 0; i < model.NoOfYears; i++)
                {
                    years.Add(Convert.ToInt32(model.FiscalYear) - i);
                }

                // Calculate minimum and maximum years
                int minYear = years.Min();
                // In the example, minYear is 2022 and maxYear is 2024, so the window spans whole
                // calendar years.
                int maxYear = years.Max();

                // Create DateTime objects for the first and last dates of the range
                DateTime fromDate = new DateTime(minYear, 1, 1);
                DateTime toDate = new DateTime(maxYear, 12, 31);
                // This gives "01-01-2022" and "31-12-2024" for the example.
                PfromDate = fromDate.ToString("dd-MM-yyyy");
                PtoDate = toDate.ToString("dd-MM-yyyy");
            }

            var queryBuilder = new StringBuilder();

            queryBuilder.Append("SELECT a.ORG_ID, ");
            queryBuilder.Append("NVL(a.CANCEL_TAG, 'N') CANCEL_TAG, ");
            queryBuilder.Append("a.MAIN_PRODUCT_CODE, ");
            queryBuilder.Append("a.SUB_PRODUCT_CODE, ");
            queryBuilder.Append("a.ISSUE_COUNT, ");
            queryBuilder.Append("a.BRANCH_ID, ");
            queryBuilder.Append("a.APPLICATION_ID, ");
            queryBuilder.Append("a.DOCUMENT_YEAR, ");
            queryBuilder.Append("a.DOCUMENT_NO, ");
            queryBuilder.Append("a.DOC_REFERENCE_NO, ");
            queryBuilder.Append("a.CREATED_BY, ");
            queryBuilder.Append("a.OCCUPATIONAL_INDUSTRY, ");
            queryBuilder.Append("a.OCCUPATION, ");
            queryBuilder.Append("a.POSTING_TAG, ");
            queryBuilder.Append("a.SEND_TO_QUOTATION, ");
            // Oracle treats a NULL operand of || as empty, so a missing main-product description
            // still yields " - " followed by the sub-product description.
            queryBuilder.Append("gen_paramdtl.DESCRIPTION || ' - ' || b.DESCRIPTION AS DESCRIPTION, ");
            queryBuilder.Append("a.MIDDLE_NAME1, ");
            queryBuilder.Append("a.LAST_NAME1, ");
            queryBuilder.Append("a.CONVERTED_DOC_NO, ");
            // NVL turns unset flags into 'N', so callers can test for 'Y' without checking for
            // null.
            queryBuilder.Append("NVL(a.REVISED_TAG, 'N') REVISED_TAG, ");
            queryBuilder.Append("NVL(a.CONVERT_TAG, 'N') CONVERT_TAG, ");
            queryBuilder.Append("a.PAYMENT_TERM, ");
            queryBuilder.Append("a.PAYMENT_MODE, ");
            queryBuilder.Append("a.CNIC_NO, ");
            queryBuilder.Append("b.VALIDITY_DAYS, ");
            queryBuilder.Append("a.TAXSTATUS, ");
            queryBuilder.Append("a.TITLE, ");
            // Each date is selected twice: the _DISPLAY column uses a month-name form, and the
            // plain column uses day/month/year with slashes.
            queryBuilder.Append("TO_CHAR(ISSUE_DATE, 'dd-Mon-yyyy') ISSUE_DATE_DISPLAY, ");
            queryBuilder.Append("TO_CHAR(ISSUE_DATE, 'dd/MM/yyyy') ISSUE_DATE, ");
            queryBuilder.Append("TO_CHAR(COMM_DATE, 'dd-Mon-yyyy') COMM_DATE_DISPLAY, ");
            queryBuilder.Append("TO_CHAR(COMM_DATE, 'dd/MM/yyyy') COMM_DATE, ");
            queryBuilder.Append("TO_CHAR(EXPIRY_DATE, 'dd-Mon-yyyy') EXPIRY_DATE_DISPLAY, ");
            queryBuilder.Append("TO_CHAR(EXPIRY_DATE, 'dd/MM/yyyy') EXPIRY_DATE, ");
            queryBuilder.Append("TO_CHAR(DOB1, 'dd-Mon-yyyy') DOB1_DISPLAY, ");
            queryBuilder.Append("TO_CHAR(DOB1, 'dd/MM/yyyy') DOB1, ");
            queryBuilder.Append("TO_CHAR(DOB2, 'dd-Mon-yyyy') DOB2_DISPLAY, ");
            queryBuilder.Append("TO_CHAR(DOB2, 'dd/MM/yyyy') DOB2, ");
            queryBuilder.Append("TO_CHAR(a.CREATION_DATE, 'dd-Mon-yyyy') CREATION_DATE_DISPLAY, ");
            queryBuilder.Append("TO_CHAR(a.CREATION_DATE, 'dd/MM/yyyy') CREATION_DATE, ");
            queryBuilder.Append("TO_CHAR(a.CNIC_ISSUE_DATE, 'dd/MM/yyyy') CNIC_ISSUE_DATE, ");
            queryBuilder.Append("TO_CHAR(a.CNIC_EXPIRY_DATE, 'dd/MM/yyyy') CNIC_EXPIRY_DATE, ");
            queryBuilder.Append("TO_CHAR(a.CNIC_ISSUE_DATE2, 'dd/MM/yyyy') CNIC_ISSUE_DATE2, ");
            queryBuilder.Append("TO_CHAR(a.CNIC_EXPIRY_DATE2, 'dd/MM/yyyy') CNIC_EXPIRY_DATE2, ");
            queryBuilder.Append("TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'dd/MM/yyyy') PROPOSAL_ENTRY_DATE, ");
            queryBuilder.Append("a.SECOND_LIFE, ");
            queryBuilder.Append("a.SMOKER_TAG, ");
            queryBuilder.Append("a.NAME1, ");
            queryBuilder.Append("a.NAME2, ");
            queryBuilder.Append("a.AGE1, ");
            queryBuilder.Append("a.AGE2, ");
            queryBuilder.Append("a.GENDER1, ");
            queryBuilder.Append("a.GENDER2, ");
            queryBuilder.Append("a.CNIC_NO2, ");
            queryBuilder.Append("a.RELATION_CODE, ");
            queryBuilder.Append("a.POLICY_TERM, ");
            queryBuilder.Append("a.REVISED_FROM_PROPOSAL, ");
            queryBuilder.Append("a.SUM_COVERED, ");
            queryBuilder.Append("PB.PARTNER_BRANCH_NAME, ");
            queryBuilder.Append("a.SUM_COVERED_INDEX, ");
            queryBuilder.Append("a.CONTRIBUTION_INDEX, ");
            queryBuilder.Append("a.BASIC_CONTRIBUTION, ");
            queryBuilder.Append("a.GROSS_CONTRIBUTION, ");
            queryBuilder.Append("a.NET_CONTRIBUTION, ");
            queryBuilder.Append("a.COVER_MULTIPLE, ");
            queryBuilder.Append("a.CONT_MARGIN, ");
            queryBuilder.Append("a.LAST_AGE_INDEX, ");
            queryBuilder.Append("a.WAQALA_FEE, ");
            queryBuilder.Append("a.EXPECTED_CLAIM, ");
            queryBuilder.Append("a.INVESTMENT_INCOME, ");
            queryBuilder.Append("A.BID_OFFER, ");
            queryBuilder.Append("a.BASIC_CONTRIBUTION_MODAL, ");
            queryBuilder.Append("a.SUM_COVERED_MODAL, ");
            queryBuilder.Append("a.TOTAL_CONTRIBUTION_MODAL, ");
            queryBuilder.Append("a.MOBILE_NO, ");
            queryBuilder.Append("a.NO_OF_PERSONS, ");
            queryBuilder.Append("a.CHANNEL_ID, ");
            queryBuilder.Append("a.MODEL_ID, ");
            queryBuilder.Append("a.AGENT_ID, ");
            queryBuilder.Append("a.PARTNER_ID, ");
            queryBuilder.Append("a.TARGET_VALUE, ");
            queryBuilder.Append("a.CALCULATION_TYPE, ");
            // Missing name parts become empty, which leaves extra spaces in fullName.
            queryBuilder.Append("a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 fullName, ");
            queryBuilder.Append("agt.AGENT_NAME, ");
            queryBuilder.Append("a.CURRENCY_CODE, ");
            queryBuilder.Append("a.PARTNER_BRANCH_ID, ");
            queryBuilder.Append("a.AGENT_BRANCH_ID, ");
            queryBuilder.Append("NVL(a.PROJECTION_TAG, 'N') PROJECTION_TAG, ");
            queryBuilder.Append("POLICY_FEE, ");
            queryBuilder.Append("BASIC_CONT_MOD_BEFORE_FEE, ");
            queryBuilder.Append("BASIC_CONT_ANN_BEFORE_FEE, ");
            queryBuilder.Append("DAILY_AMOUNT ");


            // Only the partner branch join is an outer join.
            queryBuilder.Append("FROM TK_ILLUSTRATIONHD_POS a ");

            queryBuilder.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ");
            // The trailing comma starts a comma-separated FROM list, so b and agt are inner-joined
            // through the WHERE clause below.
            queryBuilder.Append("ON a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID, ");

            // b carries its own outer joins to the parameter header and detail tables, which
            // supply the main-product description.
            queryBuilder.Append("GLAS_SUB_PRODUCT_SETUP_T b ");

            queryBuilder.Append("LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ");
            queryBuilder.Append("ON gen_paramhd.ORG_ID = b.ORG_ID AND gen_paramhd.APPLICATION_ID = b.APPLICATION_ID AND gen_paramhd.SETUP_NAME = 'MAIN PRODUCT' ");

            queryBuilder.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ");
            // The detail row is matched by comparing its abbreviation with the main product code
            // converted to text.
            queryBuilder.Append("ON gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID = gen_paramdtl.APPLICATION_ID AND gen_paramdtl.ABBREVIATION = TO_CHAR(b.MAIN_PRODUCT_CODE), ");
            queryBuilder.Append("AM_AGENT_T agt ");

            // Illustrations without a matching sub-product row or agent row are dropped from the
            // result. A missing partner branch or parameter description only leaves those columns
            // null.
            queryBuilder.Append("WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            queryBuilder.Append("AND a.ORG_ID = agt.ORG_ID AND a.AGENT_ID = agt.AGENT_ID ");
            // OrgId and AppId are concatenated straight into the SQL text.
            queryBuilder.Append("AND a.ORG_ID = " + model.OrgId + " AND a.APPLICATION_ID = " + model.AppId + "");

            // The filter is skipped when either bound is empty, for example when the fiscal year
            // row holds null dates.
            if (!string.IsNullOrEmpty(PfromDate) && !string.IsNullOrEmpty(PtoDate))
            {
                // TRUNC drops the time part, so records created at any time on the last day are
                // still included. The date strings are parsed with the lower-cased mask from
                // GetGlobalInputDateFormat, so that mask has to agree with the dd-mm-yyyy shape
                // that both branches produce.
                queryBuilder.Append(" AND TRUNC(a.CREATION_DATE) BETWEEN TO_DATE('" + PfromDate + "','" + FenleRex.DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower() + "')  AND TO_DATE('" + PtoDate + "', '" + FenleRex.DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower() + "')");
            }

            queryBuilder.Append("ORDER BY DOCUMENT_NO DESC, ISSUE_COUNT DESC");

            // The finished SQL string is passed to ExecuteQuery, and the resulting table is
            // returned without further shaping.
            var dataTable = DB.ExecuteQuery(queryBuilder.ToString());

            return dataTable;
        }

        /// <summary>
        /// Returns SQL text rather than data. It selects the logo image, name, second address line,
        /// email, website, UAN and phone number for the model's OrgId.
        /// </summary>
        public string query_logo(ReportParamDataModel model)
        {
            var query_logo = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // org_id is matched against the model's OrgId concatenated into the text, so the
            // caller gets the single organization row for that id.
            query_logo.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id =" + model.OrgId);
            return query_logo.ToString();
        }

    }

}
