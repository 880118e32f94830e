/*
 * Renders a provisional receipt report in a ReportViewer from fields posted to the page on its
 * first load. Page_Load builds three Oracle SQL strings by concatenation: receipt detail lines,
 * the receipt header with bank and policy data, and organisation branding. It runs them through
 * DB.ExecuteQuery and hands the tables, plus a distribution channel table from
 * CommonParamsILASService, to ReportHelper under fixed dataset names. Receipts are picked either
 * by one receipt number within a given month and year, or by a comma-separated list of reference
 * numbers when no month is posted. After the report is prepared, the OR field decides whether
 * UpdateOriginal or UpdateOriginalGL flags the header rows, each in its own transaction.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using static FenleRex.DordaTia.Utils.TransactionHandler;

namespace FenleRex.WelneLix.Reports.ProvisionalReportILAS
{
    /// <summary>
    /// Code-behind for the report page; it keeps no state of its own beyond the two designer-bound
    /// controls below.
    /// </summary>
    public class ProvisionalReport : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Viewer that renders the local RDLC file named by the posted ReportName; its datasets and
        /// parameters are all set in Page_Load.
        /// </summary>
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the whole block, so the queries and the tag updates below run only on
            // the first request.
            if (!Page.IsPostBack)
            {

                #region Code for report

                // Any exception here, including a missing form field, a failed query or an empty
                // organisation table, is logged and shown in place of the report.
                try
                {
                    List<ReportDataSource> ReportDataSources = new List<ReportDataSource>();
                    RdlcReportModel dataModel = new RdlcReportModel();

                    // Each posted value is read with ToString, so a missing field throws into the
                    // catch. Single quotes are doubled so the value can sit inside a quoted SQL
                    // literal, e.g. O'Neil becomes O''Neil.
                    string OrgId = Request.Form["OrgId"].ToString().Replace("'", "''");
                    string BranchId = Request.Form["BranchId"].ToString().Replace("'", "''");
                    string AppId = Request.Form["AppId"].ToString().Replace("'", "''");
                    // No comes from the RecieptNo field and is used two ways below: as one
                    // RECEIPT_NO on the month/year path, or split on commas into a PR_REF_NO list
                    // otherwise.
                    string No = Request.Form["RecieptNo"].ToString().Replace("'", "''");
                    string Year = "";
                    string Month = "";
                    // Month and year are read only when PrMonth is non-empty; every later branch
                    // needs both to be non-empty, else the reference-list path is taken.
                    if (!string.IsNullOrEmpty(Request.Form["PrMonth"].ToString()))
                    {
                        Year = Request.Form["PrYear"].ToString().Replace("'", "''");
                        Month = Request.Form["PrMonth"].ToString().Replace("'", "''");
                    }
                    // OR is used only as a comparison value and a report parameter, never inside
                    // the SQL.
                    string Or = Request.Form["OR"].ToString();
                    // ReportName is a virtual path that Server.MapPath turns into the RDLC file
                    // location below.
                    string reportPath = Request.Form["ReportName"].ToString();




                    StringBuilder stringBuilder = new StringBuilder();
                    // Turns the list into quoted SQL items: "PR1,PR2" becomes 'PR1','PR2', and a
                    // single value gives 'PR1'.
                    string[] items = No.Split(',');
                    stringBuilder = new StringBuilder("'").Append(string.Join("','", items)).Append("'");
                    CommonParamsILASService CommonList = new CommonParamsILASService();
                    BaseDTO objBaseDTO = new BaseDTO()
                    {
                        OrgId = ConversionExtensions.ToInt32(OrgId)
                    };

                    // Distribution channel rows for the organisation, fetched before any report
                    // SQL and bound later as the "channel" dataset; ConversionExtensions.ToInt32
                    // turns the posted OrgId text into the DTO's integer id.
                    DataTable channel = (CommonList).GetDistributionChannel(objBaseDTO);

                    // Detail query: the inner SELECT joins each receipt detail line to its header,
                    // policy document, agent and client, and the outer SELECT DISTINCT projects
                    // the report columns, collapsing rows repeated by the one-to-many outer joins.
                    StringBuilder SQLQary1 = new StringBuilder("SELECT DISTINCT CLIENT_OWNER, DUEDATES, INSTRUMENT_TYPE, INSTRUMENT_DESCRIPTION, PAYMENT_MODE, DRAWN_ON, BRANCH_NAME, BANK_NAME, INSTRUMENT_TYPE, ORIGINAL_TAG, PR_ORIGINAL_TAG,");
                    SQLQary1.Append(" INSTRUMENT_AMOUNT, CLIENT_CODE, BUS_UNIT_DESC, CONTACT_NAME, MOBILE_NO, CREATION_DATE, to_char(CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ISSUEDATE, AGENT_NAME, AGENT_TYPE, AGENT_ID, CLIENT_DESC, CLIENT_CODE, ADDRESS, PHONE,");
                    // RECEIVED_AMOUNT becomes text here, e.g. 12345.5 gives 12,345.50; FM drops
                    // the leading padding.
                    SQLQary1.Append(" RECEIPT_NO, CREATED_BY, DRAWN_ON, ADVANCE_AMOUNT, TO_CHAR(RECEIVED_AMOUNT,'FM999,999,999.00') as RECEIVED_AMOUNT , INSTRUMENT_DATE, MASTER_REF_NO, INSTRUMENT_NUMBER, KNOCKOFF_DATE, REMARKS, MOBILE_PHONE, CITY_NAME, EMAIL, PR_REF_NO");
                    SQLQary1.Append(" FROM (SELECT DISTINCT dc.CLIENT_DESC CLIENT_OWNER, to_char(prd.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') DUEDATES, nod5.DESCRIPTION INSTRUMENT_DESCRIPTION, INITCAP(nod4.DEscription) PAYMENT_MODE, br.BRANCH_NAME, GBS.BANK_NAME, HDR.INSTRUMENT_TYPE,");
                    SQLQary1.Append(" ORIGINAL_TAG , cl.CLIENT_CODE, hdr.INSTRUMENT_AMOUNT, AD.ADDRESS_DESCRIPTION ADDRESS, BUS_UNIT_DESC, CONTACT_NAME, MOBILE_NO, hdr.CREATION_DATE, to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ISSUEDATE, agt.AGENT_NAME AGENT_NAME, agt.AGENT_TYPE");
                    SQLQary1.Append(" AGENT_TYPE, agt.AGENT_ID AGENT_ID, CL.CLIENT_DESC, cl.PHONE, prd.RECEIPT_NO, HDR.CREATED_BY, prd.DOCUMENT_NO POLICYNO, INSTRUMENT_NUMBER, prd.DOCUMENT_TYPE, prd.ISSUE_COUNT, prd.ENDORSEMENT_NO, prd.GDH_DOC_REFERENCE_NO,");
                    SQLQary1.Append(" TRIM(TO_CHAR(to_number(prd.GDH_GROSS_PREMIUM), '999,999,999,999,999')) GDH_GROSS_PREMIUM, hDR.DRAWN_ON, prd.ADVANCE_AMOUNT, prd.RECEIVED_AMOUNT, INSTRUMENT_DATE, a.MASTER_REF_NO, CL.CLIENT_TYPE, hdr.PR_ORIGINAL_TAG, hdr.KNOCKOFF_DATE, hdr.REMARKS, cn.MOBILE_PHONE, ccode.CITY_NAME, cn.EMAIL, hdr.PR_REF_NO");
                    SQLQary1.Append(" FROM IL_PR_DETAIL_T prd");
                    // Header and detail match on the full key including PR_YEAR and PR_MONTH, so
                    // the same receipt number in another month is a different receipt.
                    SQLQary1.Append(" INNER JOIN IL_PR_HEADER_T hdr ON prd.ORG_ID = hdr.Org_id AND prd.BRANCH_ID = hdr.BRANCH_ID AND prd.APPLICATION_ID = hdr.APPLICATION_ID AND prd.RECEIPT_NO = hdr.RECEIPT_NO AND prd.PR_YEAR = hdr.PR_YEAR AND prd.PR_MONTH = hdr.PR_MONTH");
                    // Only original document records (RECORD_TYPE 'O') join, and as an inner join
                    // a detail line without one drops out.
                    SQLQary1.Append(" INNER JOIN IL_DOC_HEADER_T a ON (a.org_id = prd.org_id AND a.BRANCH_ID = prd.branch_id AND a.DOC_REFERENCE_NO = prd.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = PRd.Document_type AND a.RECORD_TYPE = 'O')");
                    SQLQary1.Append(" INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.Agent_Id)");
                    SQLQary1.Append(" INNER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = HDR.ORG_ID AND CL.CLIENT_CODE = hdr.SL_CODE");
                    // nod4 and nod5 look up display text for payment mode and instrument type in
                    // the generic parameter setup, keyed by setup name and the posted application
                    // id.
                    SQLQary1.Append(" LEFT OUTER JOIN ( SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND f.APPLICATION_ID = '" + AppId + "' AND e.SETUP_NAME = 'PAYMENT MODE' ) nod4 ON (nod4.ORG_ID = a.org_id AND nod4.ABBREVIATION = a.PAYMENT_MODE)");
                    SQLQary1.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T DC ON (a.org_id = DC.org_id AND a.BRANCH_ID = DC.branch_id AND a.MAIN_PRODUCT_CODE = dc.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = dc.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = dc.TAKAFUL_TYPE AND a.DOCUMENT_NO = dc.DOCUMENT_NO AND a.DOCUMENT_TYPE = dc.DOCUMENT_TYPE AND a.RECORD_TYPE = dc.RECORD_TYPE AND a.DOCUMENT_YEAR = dc.DOCUMENT_YEAR AND a.ISSUE_COUNT = dc.ISSUE_COUNT AND a.ENDORSEMENT_NO = dc.ENDORSEMENT_NO AND a.APPLICATION_ID = dc.APPLICATION_ID AND a.RECORD_TYPE = 'O')");
                    // Address and contact rows follow the payer flag: when PAYER_SAME_TAG is null
                    // or 'Y' the client entries (CL) are used, otherwise the payer entries (PY);
                    // addresses must also be the correspondence address.
                    SQLQary1.Append(" LEFT OUTER JOIN IL_DOC_ADDRESS_T AD ON (a.org_id = AD.org_id AND a.BRANCH_ID = AD.branch_id AND a.MAIN_PRODUCT_CODE = AD.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = AD.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = AD.TAKAFUL_TYPE AND a.DOCUMENT_NO = AD.DOCUMENT_NO AND a.DOCUMENT_TYPE = AD.DOCUMENT_TYPE AND a.RECORD_TYPE = AD.RECORD_TYPE AND a.DOCUMENT_YEAR = AD.DOCUMENT_YEAR AND a.ISSUE_COUNT = AD.ISSUE_COUNT AND a.ENDORSEMENT_NO = AD.ENDORSEMENT_NO AND a.APPLICATION_ID = AD.APPLICATION_ID AND a.RECORD_TYPE = 'O' AND AD.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END AND AD.CORRESPONDENCE_TAG = 'Y')");
                    SQLQary1.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cn ON (a.org_id = cn.org_id AND a.BRANCH_ID = cn.branch_id AND a.MAIN_PRODUCT_CODE = cn.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = cn.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = cn.TAKAFUL_TYPE AND a.DOCUMENT_NO = cn.DOCUMENT_NO AND a.DOCUMENT_TYPE = cn.DOCUMENT_TYPE AND a.RECORD_TYPE = cn.RECORD_TYPE AND a.DOCUMENT_YEAR = cn.DOCUMENT_YEAR AND a.ISSUE_COUNT = cn.ISSUE_COUNT AND a.ENDORSEMENT_NO = cn.ENDORSEMENT_NO AND a.APPLICATION_ID = cn.APPLICATION_ID AND a.RECORD_TYPE = 'O' AND cn.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)");
                    // The city name comes through the address row, so it is null whenever no
                    // correspondence address matched.
                    SQLQary1.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ccode ON (ccode.COUNTRY_CODE = ad.COUNTRY_CODE AND ccode.STATE_CODE = ad.STATE_CODE AND ccode.CITY_CODE = ad.CITY_CODE )");
                    SQLQary1.Append(" LEFT OUTER JOIN ( SELECT K.APPLICATION_ID, K.ORG_ID, g.ABBREVIATION, g.DESCRIPTION FROM GEN_PARAM_SETUPHD_T k, GEN_PARAM_SETUP_DTL_T g WHERE k.ORG_ID = g.ORG_ID AND k.APPLICATION_ID = g.APPLICATION_ID AND k.SETUP_ID = g.SETUP_ID AND g.APPLICATION_ID = '" + AppId + "' AND K.SETUP_NAME = 'INSTRUMENT TYPE' ) nod5 ON (nod5.ORG_ID = a.org_id AND nod5.ABBREVIATION = HDR.INSTRUMENT_TYPE)");
                    SQLQary1.Append(" LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = prd.ORG_ID AND br.BANK_CODE = hdr.BANK_CODE AND br.BRANCH_CODE = HDR.BRANCH_CODE");
                    SQLQary1.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T BU ON BU.ORG_ID = hdr.ORG_ID AND BU.CLIENT_CODE = cl.CLIENT_CODE AND bu.BUS_UNIT_CODE = HDR.BRANCH_CODE");
                    SQLQary1.Append(" LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT ON CT.ORG_ID = hdr.ORG_ID AND CT.CLIENT_CODE = cl.CLIENT_CODE AND CT.CONTACT_TYPE = 'P' AND CT.CATEGORY = 'P'");
                    SQLQary1.Append(" LEFT OUTER JOIN ENTITY_ADDRESS_T EA ON EA.ORG_ID = hdr.ORG_ID AND EA.ENTITY_CODE = CL.CLIENT_CODE AND ENTITY_TYPE = 'CLT'");
                    // The bank code goes through to_char so it compares as text with the header's
                    // DRAWN_ON_BANK.
                    SQLQary1.Append(" LEFT OUTER JOIN GL_BANK_SETUP_T GBS ON GBS.ORG_ID = hdr.ORG_ID AND to_char(GBS.BANK_CODE) = hdr.DRAWN_ON_BANK");
                    // Both WHERE variants end with a parenthesis that closes the inner SELECT
                    // opened in the FROM clause; keep it if either filter changes.
                    if (!string.IsNullOrEmpty(Month) && !string.IsNullOrEmpty(Year))
                    {
                        // Month/year path: No is matched whole against RECEIPT_NO. Testing
                        // DC.ENTRY_TYPE in WHERE keeps only lines whose client row exists for the
                        // chosen CL/PY entry type.
                        SQLQary1.Append(" WHERE CL.CLIENT_TYPE = 'ID' AND prd.ORG_ID = '" + OrgId + "' AND HDr.BRANCH_ID = '" + BranchId + "' AND HDr.APPLICATION_ID = '" + AppId + "' AND prd.PR_MONTH = '" + Month + "' AND prd.PR_YEAR = '" + Year + "'  AND prd.RECEIPT_NO = '" + No + "'  AND DC.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END) ");
                    }
                    else
                    {
                        // Reference path: the quoted list built above feeds the IN clause, so
                        // several receipts can print at once.
                        SQLQary1.Append(" WHERE CL.CLIENT_TYPE = 'ID' AND prd.ORG_ID = '" + OrgId + "' AND HDr.BRANCH_ID = '" + BranchId + "' AND HDr.APPLICATION_ID = '" + AppId + "' AND HDR.PR_REF_NO IN(" + stringBuilder + ")" + " " + " AND DC.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END) ");
                    }

                    // Header query: here R is the header and hdr the detail table, the reverse of
                    // the aliases in the detail query. ACCOUNT_TITLE_CODE joins title and code,
                    // e.g. Main Account (1001).
                    StringBuilder SQLQary2 = new StringBuilder("SELECT R.PR_REF_NO, R.CREATED_BY, TO_CHAR(R.CREATION_DATE, 'DD-Mon-YYYY') AS CreationDate, r.bank_account,ba.ACCOUNT_TITLE ||' (' ||ba.ACCOUNT_CODE ||')' as ACCOUNT_TITLE_CODE, sbs.DESCRIPTION SUB_PRODUCT, dss.STATUS_DESC, dc.CLIENT_DESC, a.COMM_DATE ISSUEDATE, a.DOC_REFERENCE_NO POLICYNO, hdr.RECEIVED_AMOUNT_ADHOC, agt.AGENT_NAME AGENT_NAME,");
                    SQLQary2.Append(" agt.AGENT_TYPE AGENT_TYPE, agt.AGENT_ID AGENT_ID, R.LAST_UPDATED_BY, R.RECEIPT_NO, CL.CLIENT_DESC, cl.ADDRESS, cl.PHONE, R.SL_TYPE, R.SL_CODE, bs.BANK_CODE, br.BRANCH_CODE, R.VOUCHER_TYPE,");
                    SQLQary2.Append(" CL.CLIENT_DESC SL_DESC, R.KNOCKOFF_DATE KODATE_AS_DATE, to_char(R.KNOCKOFF_DATE, 'DD-MM-yyyy') KNOCKOFF_DATE, bs.BANK_NAME,");
                    SQLQary2.Append(" br.BRANCH_NAME, ba.ACCOUNT_TITLE, R.INSTRUMENT_TYPE, R.INSTRUMENT_NUMBER, to_char(R.INSTRUMENT_DATE, 'DD-MM-yyyy') INSTRUMENT_DATE, R.LOCK_CHECK, R.ORG_ID, R.BRANCH_ID, R.INSTRUMENT_AMOUNT, hdr.RECEIPT_NO, NVL(R.STATUS, 'Pending') STATUS, a.MASTER_REF_NO,TO_CHAR(hdr.RECEIVED_AMOUNT,'FM999,999,999.00') as RECEIVED_AMOUNT");
                    SQLQary2.Append(" FROM IL_PR_HEADER_T R");
                    SQLQary2.Append(" INNER JOIN IL_PR_DETAIL_T hdr ON r.ORG_ID = hdr.Org_id AND r.BRANCH_ID = hdr.BRANCH_ID AND r.APPLICATION_ID = hdr.APPLICATION_ID  AND r.RECEIPT_NO = hdr.RECEIPT_NO AND r.PR_MONTH = hdr.PR_MONTH AND r.PR_YEAR = hdr.PR_YEAR");
                    // Bank, branch and account are inner joins, so a header lacking any of them is
                    // left out of DataSet2.
                    SQLQary2.Append(" INNER JOIN GL_BANK_SETUP_T bs ON bs.ORG_ID = R.ORG_ID AND bs.BANK_CODE = R.BANK_CODE");
                    SQLQary2.Append(" INNER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = R.ORG_ID AND br.BANK_CODE = R.BANK_CODE AND br.BRANCH_CODE = R.BRANCH_CODE");
                    SQLQary2.Append(" INNER JOIN Gl_BANK_ACCOUNT_T ba ON ba.ORG_ID = R.ORG_ID AND ba.BANK_CODE = R.BANK_CODE AND ba.BRANCH_CODE = R.BRANCH_CODE AND BA.ACCOUNT_CODE = r.bank_account");
                    SQLQary2.Append(" LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = R.ORG_ID AND CL.CLIENT_CODE = R.SL_CODE");
                    // Only the base document (ENDORSEMENT_NO '0') supplies the policy, agent,
                    // status and sub-product columns, and the client row is fixed to entry type CL
                    // instead of following the payer flag.
                    SQLQary2.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (a.org_id = hdr.org_id AND a.BRANCH_ID = hdr.branch_id AND a.DOC_REFERENCE_NO = hdr.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = hdr.Document_type AND a.RECORD_TYPE = 'O' AND a.ENDORSEMENT_NO = '0')");
                    SQLQary2.Append(" LEFT OUTER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.Agent_Id)");
                    SQLQary2.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T DC ON (a.org_id = DC.org_id AND a.BRANCH_ID = DC.branch_id AND a.MAIN_PRODUCT_CODE = dc.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = dc.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = dc.TAKAFUL_TYPE AND a.DOCUMENT_NO = dc.DOCUMENT_NO AND a.DOCUMENT_TYPE = dc.DOCUMENT_TYPE AND a.RECORD_TYPE = dc.RECORD_TYPE AND a.DOCUMENT_YEAR = dc.DOCUMENT_YEAR AND a.ISSUE_COUNT = dc.ISSUE_COUNT AND a.ENDORSEMENT_NO = dc.ENDORSEMENT_NO AND a.APPLICATION_ID = dc.APPLICATION_ID AND a.RECORD_TYPE = 'O' AND dc.ENTRY_TYPE = 'CL')");
                    SQLQary2.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (a.ORG_ID = dss.ORG_ID AND a.UNDWT_STATUS = dss.STATUS_CODE)");
                    SQLQary2.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbs ON (a.ORG_ID = sbs.ORG_ID AND a.SUB_PRODUCT_CODE = sbs.SUB_PRODUCT_CODE)");
                    // Same two filters as the detail query; they must stay in step so both
                    // datasets cover the same receipts.
                    if (!string.IsNullOrEmpty(Month) && !string.IsNullOrEmpty(Year))
                    {
                        SQLQary2.Append(" WHERE CL.CLIENT_TYPE = 'ID' AND R.ORG_ID ='" + OrgId + "' AND R.BRANCH_ID = '" + BranchId + "' AND R.APPLICATION_ID = '" + AppId + "' AND R.PR_MONTH = '" + Month + "' AND R.PR_YEAR = '" + Year + "'  AND R.RECEIPT_NO = '" + No + "'");
                    }
                    else
                    {
                        SQLQary2.Append(" WHERE CL.CLIENT_TYPE = 'ID' AND R.ORG_ID ='" + OrgId + "' AND R.BRANCH_ID = '" + BranchId + "' AND R.APPLICATION_ID = '" + AppId + "' AND R.PR_REF_NO IN(" + stringBuilder + ")");

                    }

                    // Newest knock-off date first; multiplying RECEIPT_NO by 1 makes Oracle order
                    // it as a number, so 10 comes before 9 rather than after.
                    SQLQary2.Append(" ORDER BY R.KNOCKOFF_DATE DESC, R.RECEIPT_NO * 1 DESC");

                    // Organisation branding for the report header; one row is expected for the org
                    // id.
                    StringBuilder SQLQary3 = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                    SQLQary3.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId + "'");

                    ReportViewer1.Visible = true;
                    ReportViewer1.LocalReport.Refresh();
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(reportPath);

                    // The names OrgDataSet, DataSet1, DataSet2 and channel must match the dataset
                    // names declared in the RDLC file.
                    DataTable dataSet = DB.ExecuteQuery(SQLQary3.ToString());
                    ReportDataSources.Add(ReportHelper.GetDataSet(dataSet, "OrgDataSet"));

                    DataTable dataSet1 = DB.ExecuteQuery(SQLQary1.ToString());
                    ReportDataSources.Add(ReportHelper.GetDataSet(dataSet1, "DataSet1"));

                    DataTable dataSet2 = DB.ExecuteQuery(SQLQary2.ToString());
                    // Adds a per-row AMOUNT_NARRATION column to the header table; rows with a null
                    // amount get an empty string.
                    if (dataSet2.Columns.Contains("INSTRUMENT_AMOUNT"))
                    {
                        dataSet2.Columns.Add("AMOUNT_NARRATION");
                        foreach (DataRow drw in dataSet2.Rows)
                        {
                            // The amount is parsed via ToDecimal and rounded by Convert.ToInt32 to
                            // the nearest integer, ties to even, so 1500.5 gives 1500 and 1501.5
                            // gives 1502 before ConvertNumbertoWords; a value above Int32.MaxValue
                            // throws into the catch.
                            drw["AMOUNT_NARRATION"] = drw["INSTRUMENT_AMOUNT"] == DBNull.Value ? "" : new SalarySlipService().ConvertNumbertoWords(Convert.ToInt32(Convert.ToDecimal(drw["INSTRUMENT_AMOUNT"].ToString())));
                        }


                    }



                    ReportDataSources.Add(ReportHelper.GetDataSet(dataSet2, "DataSet2"));
                    ReportDataSources.Add(ReportHelper.GetDataSet(channel, "channel"));

                    // Three parameters: OR, AmountNarration and ImagePath; every slot is filled
                    // below before SetParameters.
                    ReportParameter[] param = new ReportParameter[3];
                    param[0] = new ReportParameter("OR", Or);

                    // The narration parameter uses only the first detail row's INSTRUMENT_AMOUNT,
                    // rounded the same way; with no rows or a null amount it is 0.
                    int amount = dataSet1.Rows.Count > 0 && dataSet1.Rows[0]["INSTRUMENT_AMOUNT"] != DBNull.Value ? Convert.ToInt32(dataSet1.Rows[0]["INSTRUMENT_AMOUNT"]) : 0;
                    // The org table goes to ReportsService.SetImagePath before its ImageData
                    // column is read below; SQLQary3 itself selects LOGO_IMAGE, not ImageData.
                    ReportsService.SetImagePath(dataSet);
                    if (dataSet1.Rows.Count > 0)
                    {
                        param[1] = new ReportParameter("AmountNarration", new SalarySlipService().ConvertNumbertoWords(amount));
                    }
                    else
                    {
                        // With no detail rows the parameter is four spaces rather than a converted
                        // zero.
                        param[1] = new ReportParameter("AmountNarration", "    ");
                    }

                    // Rows[0] needs the organisation query to have returned a row; with none this
                    // throws and the catch reports the error.
                    param[2] = new ReportParameter("ImagePath", dataSet.Rows[0]["ImageData"].ToString());
                    ReportViewer1.LocalReport.SetParameters(param);

                    dataModel.DataSources = ReportDataSources;

                    // PrepareReport runs before the updates, so the printed ORIGINAL_TAG and
                    // PR_ORIGINAL_TAG values are the ones read before this request flags them.
                    ReportHelper.PrepareReport(dataModel, ReportViewer1);
                    if (Or == "Y") { UpdateOriginal(OrgId, BranchId, AppId, No, Month, Year); }

                    // PR_ORIGINAL_TAG is set for OR = "GL" only on the month/year path, where
                    // receipt number, month and year identify the header.
                    if (!string.IsNullOrEmpty(Month) && !string.IsNullOrEmpty(Year))
                    {

                        if (Or == "GL") { UpdateOriginalGL(OrgId, BranchId, AppId, No, Month, Year); }
                    }

                }
                catch (Exception ex)
                {
                    // The error is logged and then written into the response in place of the
                    // report.
                    LogHelper.WriteError(ex);
                    ReportHelper.WriteError(Response, ex);
                }

                #endregion Code for report
            }

        }

        /// <summary>
        /// Sets ORIGINAL_TAG = 'Y' on the header rows matching org, branch, application, receipt
        /// number, month and year, with the values concatenated as escaped in Page_Load.
        /// </summary>
        private void UpdateOriginal(string OrgId, string BranchId, string AppId, string No,string Month, string Year)
        {
            TransactionHandler handler = new TransactionHandler();
            // The lambda is the transaction body; it builds and runs the UPDATE only when
            // handler.ExecuteTransaction invokes it with its OracleCommand.
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((OracleCommand command) =>
            {
                string TranDtailSql = "Update IL_PR_HEADER_T ";

                    TranDtailSql += "set ORIGINAL_TAG = 'Y'";

                TranDtailSql += "   where  ORG_ID ='" + OrgId + "' and  BRANCH_ID='" + BranchId + "' and  APPLICATION_ID='" + AppId + "' and RECEIPT_NO ='" + No + "' and PR_MONTH = '" + Month + "' and PR_YEAR = '" + Year + "'";
               
                DB.ExecuteDML(TranDtailSql, command);
            });

            handler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Same as UpdateOriginal but sets PR_ORIGINAL_TAG; Page_Load calls it only when month and
        /// year are present.
        /// </summary>
        private void UpdateOriginalGL(string OrgId, string BranchId, string AppId, string No, string Month, string Year)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((OracleCommand command) =>
            {
                string TranDtailSql = "Update IL_PR_HEADER_T ";

                TranDtailSql += "set PR_ORIGINAL_TAG = 'Y'";

                TranDtailSql += "   where  ORG_ID ='" + OrgId + "' and  BRANCH_ID='" + BranchId + "' and  APPLICATION_ID='" + AppId + "' and RECEIPT_NO ='" + No + "' and PR_MONTH = '" + Month + "' and PR_YEAR = '" + Year + "'";

                DB.ExecuteDML(TranDtailSql, command);
            });

            handler.ExecuteTransaction(body);
        }
    }
}
