/*
 * Builds a bulk provisional-receipt report for the receipt references posted to the page.
 * PrepareReport reads a JSON list of receipt headers plus an organisation and branch id from the
 * form, and joins every PR_REF_NO into one quoted SQL IN list. That list filters two queries: one
 * for receipt detail with agent, client, address and contact data, and one for header, bank and
 * policy data. Each result table becomes a named data source for the page's ReportViewer. The
 * index field is shared: PrepareReport advances it once per reference, and AddData1 uses it to
 * decide whether Finaldt1 still needs its columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using Microsoft.Reporting.WebForms;
using System.Data.SqlClient;
using FenleRex.WelneLix.CalvoVio;
namespace FenleRex.WelneLix.Reports.ILBulkReport
{
    public partial class BulkORReport : System.Web.UI.Page
    {
        /// <summary>
        /// Accumulator table that AddData1 fills; it starts with no columns, and AddData1 defines
        /// them only while index is 0.
        /// </summary>
        DataTable Finaldt1 = new DataTable();
        DataTable Finaldt2 = new DataTable();
        /// <summary>
        /// Counts the receipt references written into the IN list. It is a field rather than a
        /// local, so AddData1 also sees it. ASP.NET builds a new page object per request, so it
        /// starts at 0 on each request.
        /// </summary>
        int index = 0;
        /// <summary>
        /// The report is built only on the first request, which carries the posted BulkData, OrgId
        /// and BranchId fields.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks raised by controls on this page skip the rebuild, so the queries are not
            // run again for them.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        /// <summary>
        /// Runs the two queries and binds both results to ReportViewer1. Any exception, from a
        /// missing form field, bad JSON or a failing query, is logged and written to the response,
        /// and no report is bound.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // Expected to be a JSON array of ProvisionalReceiptHeaderModel objects; only each
                // element's PR_REF_NO is used below.
                string bulkdata = Request.Form["BulkData"];
                // The form collection returns null for an absent field, so ToString throws here if
                // OrgId or BranchId is missing, and the catch block reports it.
                string Org_Id = Request.Form["OrgId"].ToString();
                string BranchId = Request.Form["BranchId"].ToString();
                DataTable dt1 = new DataTable();
                DataTable dt2 = new DataTable();
                List<ReportDataSource> reportdatasources = new List<ReportDataSource>();
                RdlcReportModel model = new RdlcReportModel();

                StringBuilder sb = new StringBuilder();

                // The deserialized list decides which receipts appear; its order has no effect,
                // because both queries return rows in their own order.
                List<ProvisionalReceiptHeaderModel> row1 = JsonConvert.DeserializeObject<List<ProvisionalReceiptHeaderModel>>(bulkdata);


                // Builds a comma-separated list of quoted references. Given references A1 and O'B,
                // sb becomes 'A1','O''B', with the comma added before every item except the first.
                foreach (ProvisionalReceiptHeaderModel excelData in row1)
                {
                    // Relies on index being 0 when the loop starts, which holds because
                    // PrepareReport runs once per page object.
                    if (index == 0)
                    {
                        // Doubling each single quote keeps a reference such as O'B inside its SQL
                        // string literal as O''B.
                        sb.Append("'" + excelData.PR_REF_NO.ToString().Replace("'", "''") + "'");
                    }
                    else
                    {
                        sb.Append(',');
                        sb.Append("'" + excelData.PR_REF_NO.ToString().Replace("'", "''") + "'");
                    }
                    // After the loop, index equals the number of references, so AddData1 called
                    // later with a non-empty list would not add columns again.
                    index++;
                }

                // The inner SELECT DISTINCT pulls extra columns such as POLICYNO, DOCUMENT_TYPE
                // and GDH_GROSS_PREMIUM, and the outer SELECT DISTINCT drops them. Rows that
                // differ only in those columns therefore collapse into one. The outer ISSUEDATE is
                // the formatted hdr.CREATION_DATE, not the inner COMM_DATE value. In the address,
                // contact and client joins, a null PAYER_SAME_TAG counts as 'Y' and selects the
                // 'CL' entry type; any other value selects 'PY'. The outer WHERE test on
                // DC.ENTRY_TYPE drops rows where no IL_DOC_CLIENT_T row matched, because a NULL
                // fails that comparison.
                string strQuery1 = @"SELECT
										DISTINCT CLIENT_OWNER,
										DUEDATES,
										INSTRUMENT_DESCRIPTION,
										PAYMENT_MODE,
										BRANCH_NAME,
										BANK_NAME,
										INSTRUMENT_TYPE,
										ORIGINAL_TAG,
										PR_ORIGINAL_TAG,
										INSTRUMENT_AMOUNT,
										BUS_UNIT_DESC,
										CONTACT_NAME,
										MOBILE_NO,
										CREATION_DATE,
										to_char(CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUEDATE,
										AGENT_NAME,
										AGENT_TYPE,
										AGENT_ID,
										CLIENT_DESC,
										CLIENT_CODE,
										ADDRESS,
										PHONE,
										RECEIPT_NO,
										CREATED_BY,
										DRAWN_ON,
										ADVANCE_AMOUNT,
										RECEIVED_AMOUNT,
										INSTRUMENT_DATE,
										MASTER_REF_NO,
										INSTRUMENT_NUMBER,
										KNOCKOFF_DATE,
										REMARKS,
										MOBILE_PHONE,
										CITY_NAME,
										EMAIL,
										PR_REF_NO
									FROM
										(
										SELECT
											DISTINCT dc.CLIENT_DESC CLIENT_OWNER,
											to_char(prd.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') DUEDATES,
											nod5.DESCRIPTION INSTRUMENT_DESCRIPTION,
											INITCAP(nod4.DEscription) PAYMENT_MODE,
											br.BRANCH_NAME,
											GBS.BANK_NAME,
											HDR.INSTRUMENT_TYPE,
											ORIGINAL_TAG ,
											cl.CLIENT_CODE,
											hdr.INSTRUMENT_AMOUNT,
											AD.ADDRESS_DESCRIPTION ADDRESS,
											BUS_UNIT_DESC,
											CONTACT_NAME,
											MOBILE_NO,
											hdr.CREATION_DATE,
											to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUEDATE,
											agt.AGENT_NAME AGENT_NAME,
											agt.AGENT_TYPE AGENT_TYPE,
											agt.AGENT_ID AGENT_ID,
											CL.CLIENT_DESC,
											cl.PHONE,
											prd.RECEIPT_NO,
											HDR.CREATED_BY,
											prd.DOCUMENT_NO POLICYNO,
											INSTRUMENT_NUMBER,
											prd.DOCUMENT_TYPE,
											prd.ISSUE_COUNT,
											prd.ENDORSEMENT_NO,
											prd.GDH_DOC_REFERENCE_NO,
											TRIM(TO_CHAR(to_number(prd.GDH_GROSS_PREMIUM), '999,999,999,999,999')) GDH_GROSS_PREMIUM,
											hDR.DRAWN_ON,
											prd.ADVANCE_AMOUNT,
											prd.RECEIVED_AMOUNT,
											INSTRUMENT_DATE,
											a.MASTER_REF_NO,
											CL.CLIENT_TYPE,
											hdr.PR_ORIGINAL_TAG,
											hdr.KNOCKOFF_DATE,
											hdr.REMARKS,
											cn.MOBILE_PHONE,
											ccode.CITY_NAME,
											cn.EMAIL,
											hdr.PR_REF_NO
										FROM
											IL_PR_DETAIL_T prd
										INNER JOIN IL_PR_HEADER_T hdr ON
											prd.ORG_ID = hdr.Org_id
											AND prd.BRANCH_ID = hdr.BRANCH_ID
											AND prd.RECEIPT_NO = hdr.RECEIPT_NO
											AND prd.PR_YEAR = hdr.PR_YEAR
											AND prd.PR_MONTH = hdr.PR_MONTH
										INNER JOIN IL_DOC_HEADER_T a ON
											(a.org_id = prd.org_id
												AND a.BRANCH_ID = prd.branch_id
												AND a.DOC_REFERENCE_NO = prd.GDH_DOC_REFERENCE_NO
												AND a.DOCUMENT_TYPE = PRd.Document_type
												AND a.RECORD_TYPE = 'O')
										INNER JOIN AM_AGENT_T agt ON
											(agt.ORG_ID = a.ORG_ID
												AND agt.AGENT_ID = a.Agent_Id)
										INNER JOIN GLAS_CLIENT_SETUP_T CL ON
											CL.ORG_ID = HDR.ORG_ID
											AND CL.CLIENT_CODE = hdr.SL_CODE
										LEFT OUTER JOIN (
											SELECT
												e.APPLICATION_ID,
												e.ORG_ID,
												ABBREVIATION,
												DESCRIPTION
											FROM
												GEN_PARAM_SETUPHD_T e,
												GEN_PARAM_SETUP_DTL_T f
											WHERE
												e.ORG_ID = f.ORG_ID
												AND e.APPLICATION_ID = f.APPLICATION_ID
												AND e.SETUP_ID = f.SETUP_ID
												AND f.APPLICATION_ID = 13
												AND e.SETUP_NAME = 'PAYMENT MODE' ) nod4 ON
											(nod4.ORG_ID = a.org_id
												AND nod4.ABBREVIATION = a.PAYMENT_MODE)
										LEFT OUTER JOIN IL_DOC_CLIENT_T DC ON
											(a.org_id = DC.org_id
												AND a.BRANCH_ID = DC.branch_id
												AND a.MAIN_PRODUCT_CODE = dc.MAIN_PRODUCT_CODE
												AND a.SUB_PRODUCT_CODE = dc.SUB_PRODUCT_CODE
												AND a.TAKAFUL_TYPE = dc.TAKAFUL_TYPE
												AND a.DOCUMENT_NO = dc.DOCUMENT_NO
												AND a.DOCUMENT_TYPE = dc.DOCUMENT_TYPE
												AND a.RECORD_TYPE = dc.RECORD_TYPE
												AND a.DOCUMENT_YEAR = dc.DOCUMENT_YEAR
												AND a.ISSUE_COUNT = dc.ISSUE_COUNT
												AND a.ENDORSEMENT_NO = dc.ENDORSEMENT_NO
												AND a.APPLICATION_ID = dc.APPLICATION_ID
												AND a.RECORD_TYPE = 'O')
										LEFT OUTER JOIN IL_DOC_ADDRESS_T AD ON
											(a.org_id = AD.org_id
												AND a.BRANCH_ID = AD.branch_id
												AND a.MAIN_PRODUCT_CODE = AD.MAIN_PRODUCT_CODE
												AND a.SUB_PRODUCT_CODE = AD.SUB_PRODUCT_CODE
												AND a.TAKAFUL_TYPE = AD.TAKAFUL_TYPE
												AND a.DOCUMENT_NO = AD.DOCUMENT_NO
												AND a.DOCUMENT_TYPE = AD.DOCUMENT_TYPE
												AND a.RECORD_TYPE = AD.RECORD_TYPE
												AND a.DOCUMENT_YEAR = AD.DOCUMENT_YEAR
												AND a.ISSUE_COUNT = AD.ISSUE_COUNT
												AND a.ENDORSEMENT_NO = AD.ENDORSEMENT_NO
												AND a.APPLICATION_ID = AD.APPLICATION_ID
												AND a.RECORD_TYPE = 'O'
												AND AD.ENTRY_TYPE = CASE
													WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL'
													ELSE 'PY'
												END
													AND AD.CORRESPONDENCE_TAG = 'Y')
										LEFT OUTER JOIN IL_DOC_CONTACT_T cn ON
											(a.org_id = cn.org_id
												AND a.BRANCH_ID = cn.branch_id
												AND a.MAIN_PRODUCT_CODE = cn.MAIN_PRODUCT_CODE
												AND a.SUB_PRODUCT_CODE = cn.SUB_PRODUCT_CODE
												AND a.TAKAFUL_TYPE = cn.TAKAFUL_TYPE
												AND a.DOCUMENT_NO = cn.DOCUMENT_NO
												AND a.DOCUMENT_TYPE = cn.DOCUMENT_TYPE
												AND a.RECORD_TYPE = cn.RECORD_TYPE
												AND a.DOCUMENT_YEAR = cn.DOCUMENT_YEAR
												AND a.ISSUE_COUNT = cn.ISSUE_COUNT
												AND a.ENDORSEMENT_NO = cn.ENDORSEMENT_NO
												AND a.APPLICATION_ID = cn.APPLICATION_ID
												AND a.RECORD_TYPE = 'O'
												AND cn.ENTRY_TYPE = CASE
													WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL'
													ELSE 'PY'
												END)
										LEFT OUTER JOIN COUNTRY_CITY_T ccode ON
											(ccode.COUNTRY_CODE = ad.COUNTRY_CODE
												AND ccode.STATE_CODE = ad.STATE_CODE
												AND ccode.CITY_CODE = ad.CITY_CODE )
										LEFT OUTER JOIN (
											SELECT
												K.APPLICATION_ID,
												K.ORG_ID,
												g.ABBREVIATION,
												g.DESCRIPTION
											FROM
												GEN_PARAM_SETUPHD_T k,
												GEN_PARAM_SETUP_DTL_T g
											WHERE
												k.ORG_ID = g.ORG_ID
												AND k.APPLICATION_ID = g.APPLICATION_ID
												AND k.SETUP_ID = g.SETUP_ID
												AND g.APPLICATION_ID = 13
												AND K.SETUP_NAME = 'INSTRUMENT TYPE' ) nod5 ON
											(nod5.ORG_ID = a.org_id
												AND nod5.ABBREVIATION = HDR.INSTRUMENT_TYPE)
										LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br ON
											br.ORG_ID = prd.ORG_ID
											AND br.BANK_CODE = hdr.BANK_CODE
											AND br.BRANCH_CODE = HDR.BRANCH_CODE
										LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T BU ON
											BU.ORG_ID = hdr.ORG_ID
											AND BU.CLIENT_CODE = cl.CLIENT_CODE
											AND bu.BUS_UNIT_CODE = HDR.BRANCH_CODE
										LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT ON
											CT.ORG_ID = hdr.ORG_ID
											AND CT.CLIENT_CODE = cl.CLIENT_CODE
											AND CT.CONTACT_TYPE = 'P'
											AND CT.CATEGORY = 'P'
										LEFT OUTER JOIN ENTITY_ADDRESS_T EA ON
											EA.ORG_ID = hdr.ORG_ID
											AND EA.ENTITY_CODE = CL.CLIENT_CODE
											AND ENTITY_TYPE = 'CLT'
										LEFT OUTER JOIN GL_BANK_SETUP_T GBS ON
											GBS.ORG_ID = hdr.ORG_ID
											AND GBS.BANK_CODE = hdr.DRAWN_ON_BANK
										WHERE
											CL.CLIENT_TYPE = 'ID'
											AND prd.ORG_ID = '" + Org_Id.ToString().Replace("'", "''") + @"' AND HDR.BRANCH_ID = '" + BranchId.ToString().Replace("'", "''") + @"' AND HDR.PR_REF_NO IN (" + sb + @")  AND DC.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)";

                // dt1 holds one row per distinct receipt, client, address and contact combination.
                // Its column names must match the fields the report's AgentTransferLetters dataset
                // reads.
                dt1 = DB.ExecuteQuery(strQuery1);

                // In this query R aliases IL_PR_HEADER_T and hdr aliases IL_PR_DETAIL_T, the
                // reverse of the first query. The document header is joined only for
                // ENDORSEMENT_NO '0'. Bank, bank branch and bank account are inner joins, so a
                // receipt with no matching bank account setup produces no rows. STATUS falls back
                // to 'Pending' when null. KNOCKOFF_DATE is returned both as a date
                // (KODATE_AS_DATE) and as DD-MM-yyyy text. RECEIPT_NO * 1 sorts numerically, so
                // receipt 10 comes before 9 in descending order, after the newest knock-off date.
                // CL.CLIENT_TYPE = 'ID' in the WHERE clause also removes rows where the left join
                // to the client setup found nothing.
                string strQuery = @"SELECT

									DISTINCT sbs.DESCRIPTION SUB_PRODUCT,
									dss.STATUS_DESC,
									dc.CLIENT_DESC,
									a.COMM_DATE ISSUEDATE,
									a.DOC_REFERENCE_NO POLICYNO,
									hdr.RECEIVED_AMOUNT_ADHOC,
									agt.AGENT_NAME AGENT_NAME,
									agt.AGENT_TYPE AGENT_TYPE,
									agt.AGENT_ID AGENT_ID,
									R.LAST_UPDATED_BY,
									R.RECEIPT_NO,
									CL.CLIENT_DESC,
									cl.ADDRESS,
									cl.PHONE,
									R.SL_TYPE,
									R.SL_CODE,
									bs.BANK_CODE,
									br.BRANCH_CODE,
									R.VOUCHER_TYPE,
									CL.CLIENT_DESC SL_DESC,
									R.KNOCKOFF_DATE KODATE_AS_DATE,
									to_char(R.KNOCKOFF_DATE, 'DD-MM-yyyy') KNOCKOFF_DATE,
									bs.BANK_NAME,
									br.BRANCH_NAME,
									ba.ACCOUNT_TITLE,
									R.INSTRUMENT_TYPE,
									R.INSTRUMENT_NUMBER,
									to_char(R.INSTRUMENT_DATE, 'DD-MM-yyyy') INSTRUMENT_DATE,
									R.LOCK_CHECK,
									R.ORG_ID,
									R.BRANCH_ID,
									R.INSTRUMENT_AMOUNT,
									hdr.RECEIPT_NO,
									" + DBSyntax.NVL + @"(R.STATUS, 'Pending') STATUS,
									a.MASTER_REF_NO,
									hdr.RECEIVED_AMOUNT
								FROM

									IL_PR_HEADER_T R
								INNER JOIN IL_PR_DETAIL_T hdr ON
									r.ORG_ID = hdr.Org_id
									AND r.BRANCH_ID = hdr.BRANCH_ID
									AND r.RECEIPT_NO = hdr.RECEIPT_NO
									AND r.PR_MONTH = hdr.PR_MONTH
									AND r.PR_YEAR = hdr.PR_YEAR
								INNER JOIN GL_BANK_SETUP_T bs ON
									bs.ORG_ID = R.ORG_ID
									AND bs.BANK_CODE = R.BANK_CODE
								INNER JOIN GL_BANK_BRANCH_SETUP_T br ON
									br.ORG_ID = R.ORG_ID
									AND br.BANK_CODE = R.BANK_CODE
									AND br.BRANCH_CODE = R.BRANCH_CODE
								INNER JOIN Gl_BANK_ACCOUNT_T ba ON
									ba.ORG_ID = R.ORG_ID
									AND ba.BANK_CODE = R.BANK_CODE
									AND ba.BRANCH_CODE = R.BRANCH_CODE
									AND BA.ACCOUNT_CODE = r.bank_account
								LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CL ON
									CL.ORG_ID = R.ORG_ID
									AND CL.CLIENT_CODE = R.SL_CODE
								LEFT OUTER JOIN IL_DOC_HEADER_T a ON
									(a.org_id = hdr.org_id
										AND a.BRANCH_ID = hdr.branch_id
										AND a.DOC_REFERENCE_NO = hdr.GDH_DOC_REFERENCE_NO
										AND a.DOCUMENT_TYPE = hdr.Document_type
										AND a.RECORD_TYPE = 'O'
										AND a.ENDORSEMENT_NO = '0')
								LEFT OUTER JOIN AM_AGENT_T agt ON
									(agt.ORG_ID = a.ORG_ID
										AND agt.AGENT_ID = a.Agent_Id)
								LEFT OUTER JOIN IL_DOC_CLIENT_T DC ON
									(a.org_id = DC.org_id
										AND a.BRANCH_ID = DC.branch_id
										AND a.MAIN_PRODUCT_CODE = dc.MAIN_PRODUCT_CODE
										AND a.SUB_PRODUCT_CODE = dc.SUB_PRODUCT_CODE
										AND a.TAKAFUL_TYPE = dc.TAKAFUL_TYPE
										AND a.DOCUMENT_NO = dc.DOCUMENT_NO
										AND a.DOCUMENT_TYPE = dc.DOCUMENT_TYPE
										AND a.RECORD_TYPE = dc.RECORD_TYPE
										AND a.DOCUMENT_YEAR = dc.DOCUMENT_YEAR
										AND a.ISSUE_COUNT = dc.ISSUE_COUNT
										AND a.ENDORSEMENT_NO = dc.ENDORSEMENT_NO
										AND a.APPLICATION_ID = dc.APPLICATION_ID
										AND a.RECORD_TYPE = 'O'
										AND dc.ENTRY_TYPE = 'CL')
								LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON
									(a.ORG_ID = dss.ORG_ID
										AND a.UNDWT_STATUS = dss.STATUS_CODE)
								LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbs ON
									(a.ORG_ID = sbs.ORG_ID
										AND a.SUB_PRODUCT_CODE = sbs.SUB_PRODUCT_CODE)
								WHERE
									CL.CLIENT_TYPE = 'ID'
									AND R.ORG_ID = '" + Org_Id.ToString().Replace("'", "''") + @"'
									AND R.BRANCH_ID = '" + BranchId.ToString().Replace("'", "''") + @"'
									AND R.PR_REF_NO IN (" + sb + ") ORDER BY R.KNOCKOFF_DATE DESC, R.RECEIPT_NO * 1 DESC";
                // Both queries use the same escaped org id, branch id and reference list, so the
                // two datasets describe the same set of receipts.
                dt2 = DB.ExecuteQuery(strQuery);
                

                // The names passed here, AgentTransferLetters and DataSet2, must match the dataset
                // names declared in the report definition, or the viewer cannot bind them.
                reportdatasources.Add(ReportHelper.GetDataSet(dt1, "AgentTransferLetters"));
                reportdatasources.Add(ReportHelper.GetDataSet(dt2, "DataSet2"));
                // The data sources are attached to the model before ReportHelper.PrepareReport
                // hands them to ReportViewer1, so they must be complete at this point.
                model.DataSources = reportdatasources;
                ReportHelper.PrepareReport(model, ReportViewer1);
            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the response, so the user sees the
                // details in place of the report.
                LogHelper.WriteError(ex);

                //Write Errors In Details
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Copies each row of data into Finaldt1 column by column and returns the same Finaldt1
        /// object. Repeated calls keep appending to it, so the returned table grows across calls
        /// within one page instance. Every column is typed as string, and each copied value is
        /// stored in that string column.
        /// </summary>
        public DataTable AddData1(DataTable data)
        {

            // Columns are created only while index is 0. Calling this after PrepareReport has
            // counted any references would add rows to a table with no columns, and the indexer
            // assignments below would throw.
            if (index == 0)
            {
                Finaldt1.Columns.Add(new DataColumn("CLIENT_OWNER", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("DUEDATES", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("INSTRUMENT_DESCRIPTION", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("PAYMENT_MODE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("BRANCH_NAME", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("BANK_NAME", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("INSTRUMENT_TYPE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("ORIGINAL_TAG", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("PR_ORIGINAL_TAG", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("INSTRUMENT_AMOUNT", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("BUS_UNIT_DESC", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("CONTACT_NAME", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("MOBILE_NO", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("CREATION_DATE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("ISSUEDATE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("AGENT_NAME", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("AGENT_TYPE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("AGENT_ID", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("CLIENT_DESC", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("CLIENT_CODE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("ADDRESS", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("PHONE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("RECEIPT_NO", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("CREATED_BY", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("DRAWN_ON", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("ADVANCE_AMOUNT", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("RECEIVED_AMOUNT", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("INSTRUMENT_DATE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("MASTER_REF_NO", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("INSTRUMENT_NUMBER", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("KNOCKOFF_DATE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("REMARKS", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("MOBILE_PHONE", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("CITY_NAME", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("EMAIL", System.Type.GetType("System.String")));
                Finaldt1.Columns.Add(new DataColumn("PR_REF_NO", System.Type.GetType("System.String")));
            }
            // Each source row must contain every column read below, or the DataRow indexer throws
            // for the missing name.
            foreach (DataRow row1 in data.Rows)
            {
                // NewRow takes its schema from Finaldt1, so the row is detached until the Rows.Add
                // call below.
                DataRow newRow1 = this.Finaldt1.NewRow();

                newRow1["CLIENT_OWNER"] = row1["CLIENT_OWNER"];
                newRow1["DUEDATES"] = row1["DUEDATES"];
                newRow1["INSTRUMENT_DESCRIPTION"] = row1["INSTRUMENT_DESCRIPTION"];
                newRow1["PAYMENT_MODE"] = row1["PAYMENT_MODE"];
                newRow1["BRANCH_NAME"] = row1["BRANCH_NAME"];
                newRow1["ORIGINAL_TAG"] = row1["ORIGINAL_TAG"];
                newRow1["PR_ORIGINAL_TAG"] = row1["PR_ORIGINAL_TAG"];
                newRow1["INSTRUMENT_AMOUNT"] = row1["INSTRUMENT_AMOUNT"];
                newRow1["BUS_UNIT_DESC"] = row1["BUS_UNIT_DESC"];
                newRow1["CONTACT_NAME"] = row1["CONTACT_NAME"];
                newRow1["MOBILE_NO"] = row1["MOBILE_NO"];
                newRow1["CREATION_DATE"] = row1["CREATION_DATE"];
                newRow1["ISSUEDATE"] = row1["ISSUEDATE"];
                newRow1["AGENT_NAME"] = row1["AGENT_NAME"];
                newRow1["AGENT_TYPE"] = row1["AGENT_TYPE"];
                newRow1["AGENT_ID"] = row1["AGENT_ID"];
                newRow1["CLIENT_DESC"] = row1["CLIENT_DESC"];
                newRow1["CLIENT_CODE"] = row1["CLIENT_CODE"];
                newRow1["ADDRESS"] = row1["ADDRESS"];
                newRow1["PHONE"] = row1["PHONE"];
                newRow1["RECEIPT_NO"] = row1["RECEIPT_NO"];
                newRow1["CREATED_BY"] = row1["CREATED_BY"];
                newRow1["DRAWN_ON"] = row1["DRAWN_ON"];
                newRow1["ADVANCE_AMOUNT"] = row1["ADVANCE_AMOUNT"];
                newRow1["RECEIVED_AMOUNT"] = row1["RECEIVED_AMOUNT"];
                newRow1["INSTRUMENT_DATE"] = row1["INSTRUMENT_DATE"];
                newRow1["MASTER_REF_NO"] = row1["MASTER_REF_NO"];
                newRow1["INSTRUMENT_NUMBER"] = row1["INSTRUMENT_NUMBER"];
                newRow1["KNOCKOFF_DATE"] = row1["KNOCKOFF_DATE"];
                newRow1["REMARKS"] = row1["REMARKS"];
                newRow1["MOBILE_PHONE"] = row1["MOBILE_PHONE"];
                newRow1["CITY_NAME"] = row1["CITY_NAME"];
                newRow1["EMAIL"] = row1["EMAIL"];
                newRow1["PR_REF_NO"] = row1["PR_REF_NO"];

                this.Finaldt1.Rows.Add(newRow1);
            }

            // Callers receive the field itself, not a copy, so changes they make to the table are
            // seen by later calls.
            return Finaldt1;
        }
    }

}
