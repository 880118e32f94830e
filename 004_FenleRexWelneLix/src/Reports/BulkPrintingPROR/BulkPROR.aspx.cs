/*
 * Builds one local RDLC report that prints receipts in bulk for a posted list of reference
 * numbers. On the first load, PrepareReport reads the posted form fields and runs three queries:
 * detail rows, header rows and the organization row. GetDataSet wraps each result as a named
 * report dataset, and the value of OR picks the report file and fills three report parameters.
 * Each subreport instance calls back through SubreportProcessing into GetRecords, which queries
 * one reference number again together with the organization row. Every method reads Request.Form
 * itself, so the posted fields must be present whenever any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using BelvaVia;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.HCM;


namespace FenleRex.WelneLix.Reports.BulkPrintingPROR
{
    public partial class BulkPROR : System.Web.UI.Page
    {
        private List<ReportDataSource> DataSources = new List<ReportDataSource>();

        /// <summary>
        /// Runs the query and returns its table under the report dataset name the RDLC expects. For
        /// example, DataSet1 is given the table ProvisioanHD. If the table has INSTRUMENT_AMOUNT,
        /// the method also adds AMOUNT_NARRATION with that amount in words. It always adds a
        /// ReportType column. As a side effect it clears the viewer's data sources, so callers must
        /// add data sources only after their last call to this method.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            ReportDataSource RDS = null;


            // Only tables with an INSTRUMENT_AMOUNT column get the narration column. The
            // organization table from query2 does not have one, so it is left without it.
            if (dt.Columns.Contains("INSTRUMENT_AMOUNT"))
            {
                dt.Columns.Add("AMOUNT_NARRATION");
                foreach (DataRow row in dt.Rows)
                {
                    // A null amount gives an empty narration. Otherwise the decimal is rounded to
                    // an int before conversion, and Convert.ToInt32 rounds halves to even: 1500.5
                    // becomes 1500 and 1501.5 becomes 1502.
                    row["AMOUNT_NARRATION"] = row["INSTRUMENT_AMOUNT"] == DBNull.Value ? "" : new SalarySlipService().ConvertNumbertoWords(Convert.ToInt32(Convert.ToDecimal(row["INSTRUMENT_AMOUNT"])));
                }
            }

            // ReportType is added to every table, but only the first row gets a value. The other
            // rows stay DBNull, and an empty table keeps the column with no values.
            dt.Columns.Add("ReportType");
            dt.AcceptChanges();
            if (dt.Rows.Count > 0)
            {
                dt.Rows[0]["ReportType"] = "Client Copy";
            }


            RDS = new ReportDataSource();
            // Every call to this method empties the viewer's data source list. PrepareReport
            // therefore adds all three sources at its end, after the three calls to this method
            // have finished.
            ReportViewer1.LocalReport.DataSources.Clear();
            RDS.Name = DataSetName;
            RDS.Value = dt;
            return RDS;
        }


        /// <summary>
        /// ASP.NET creates a new page object for each request. The subreport handler is therefore
        /// attached on every load, postbacks included. The data queries and parameters are prepared
        /// only on the first, non-postback request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetRecords);
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }


        /// <summary>
        /// Reads the posted selection, loads the three datasets, chooses the report file and sets
        /// the OR, AmountNarration and ImagePath parameters. It then attaches the datasets to the
        /// viewer. Any exception is thrown on to the caller.
        /// </summary>
        public void PrepareReport()
        {
            try
            {

                // BulkData is a comma-separated list of PR_REF_NO values. If it is missing, the
                // Split below throws.
                string BulkData = Request.Form["BulkData"];
                // Calling ToString on a missing form field throws before SqlEscape runs, so OrgId,
                // BranchId and ApplicationId must all be posted.
                string OrgId = SqlEscape(Request.Form["OrgId"].ToString());
                string BranchId = SqlEscape(Request.Form["BranchId"].ToString());
                string ApplicationId = SqlEscape(Request.Form["ApplicationId"].ToString());
                string OR = Request.Form["OR"];
                var encArray = new StringBuilder();

                // Each value is escaped and quoted for the IN list. For example, "A1,B'2" becomes
                // 'A1','B''2'. Spaces are not trimmed, so "A1, B2" matches ' B2' with its leading
                // space. An empty BulkData gives a single '' entry.
                string[] encArr = BulkData.Split(',');
                encArray = new StringBuilder("'").Append(string.Join("','", encArr.Select(x => SqlEscape(x)))).Append("'");
                
                // Detail query for the selected receipts, limited to clients whose CLIENT_TYPE is
                // 'ID'. A null PAYER_SAME_TAG counts as 'Y', which picks the 'CL' client, address
                // and contact entries; any other value picks 'PY'. The final DC.ENTRY_TYPE test in
                // WHERE keeps only rows that found a matching IL_DOC_CLIENT_T row.
                // TRIM(TO_CHAR(...)) formats the gross premium with group separators, so 1234567
                // becomes "1,234,567".
                string query = @"SELECT
										DISTINCT RECEIPT_NO,
										ACCOUNT_TITLE,
										DRAWN_ON BRANCH_NAME,
										STATUS_DESC,
										POLICY_NO,
										POLICYNO,
										SUB_PRODUCT,
										ISSUE_DATE,
										to_char(CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUEDATE,
										ORG_ID,
										BRANCH_ID,
										LAST_UPDATED_BY,
										SL_TYPE,
										SL_CODE,
										VOUCHER_TYPE,
										KNOCKOFF_DATE,
										INSTRUMENT_TYPE,
										INSTRUMENT_NUMBER,
										INSTRUMENT_AMOUNT,
										LOCK_CHECK,

										RECEIVED_AMOUNT_ADHOC,
										CLIENT_OWNER,
										DUEDATES,
										INSTRUMENT_DESCRIPTION,
										PAYMENT_MODE,
										BANK_NAME,
										BANK_CODE,
										ORIGINAL_TAG,
										PR_ORIGINAL_TAG,
										BUS_UNIT_DESC,
										CONTACT_NAME,
										MOBILE_NO,
										CREATION_DATE,
										AGENT_NAME,
										AGENT_TYPE,
										AGENT_ID,
										CLIENT_DESC,
										CLIENT_CODE,
										ADDRESS,
										PHONE,
										CREATED_BY,
										DRAWN_ON,
										ADVANCE_AMOUNT,
										RECEIVED_AMOUNT,
										INSTRUMENT_DATE,
										MASTER_REF_NO,
										REMARKS,
										MOBILE_PHONE,
										CITY_NAME,
										EMAIL,
										PR_REF_NO
FROM
										(
	SELECT
											DISTINCT
											prd.RECEIVED_AMOUNT_ADHOC,
											dc.CLIENT_DESC CLIENT_OWNER,
											to_char(prd.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') DUEDATES,
											nod5.DESCRIPTION INSTRUMENT_DESCRIPTION,
											INITCAP(nod4.DEscription) PAYMENT_MODE,
											br.BRANCH_NAME,
											GBS.BANK_CODE,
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
											a.DOC_REFERENCE_NO POLICY_NO,
											to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUE_DATE,
											CL.CLIENT_TYPE,
											hdr.PR_ORIGINAL_TAG,
											hdr.KNOCKOFF_DATE,
											hdr.REMARKS,
											cn.MOBILE_PHONE,
											ccode.CITY_NAME,
											cn.EMAIL,
											hdr.PR_REF_NO,
											hdr.LOCK_CHECK,
											hdr.VOUCHER_TYPE,
											hdr.SL_CODE,
											hdr.SL_TYPE,
											hdr.LAST_UPDATED_BY,
											hdr.ORG_ID,
											hdr.BRANCH_ID,
											sbs.DESCRIPTION SUB_PRODUCT,
											dss.STATUS_DESC,
											ba.ACCOUNT_TITLE

	FROM
											IL_PR_DETAIL_T prd
	INNER JOIN IL_PR_HEADER_T hdr ON prd.ORG_ID = hdr.Org_id AND prd.BRANCH_ID = hdr.BRANCH_ID AND prd.APPLICATION_ID = hdr.APPLICATION_ID AND prd.RECEIPT_NO = hdr.RECEIPT_NO AND prd.PR_YEAR = hdr.PR_YEAR AND prd.PR_MONTH = hdr.PR_MONTH
	INNER JOIN Gl_BANK_ACCOUNT_T ba ON ba.ORG_ID = hdr.ORG_ID AND ba.BANK_CODE = hdr.BANK_CODE AND ba.BRANCH_CODE = hdr.BRANCH_CODE AND ba.ACCOUNT_CODE = hdr.bank_account
	INNER JOIN IL_DOC_HEADER_T a ON (a.org_id = prd.org_id AND a.BRANCH_ID = prd.branch_id AND a.DOC_REFERENCE_NO = prd.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = PRd.Document_type AND a.RECORD_TYPE = 'O')
	LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbs ON (a.ORG_ID = sbs.ORG_ID AND a.SUB_PRODUCT_CODE = sbs.SUB_PRODUCT_CODE)
	LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (a.ORG_ID = dss.ORG_ID AND a.UNDWT_STATUS = dss.STATUS_CODE)
	INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.Agent_Id)
	INNER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = HDR.ORG_ID AND CL.CLIENT_CODE = hdr.SL_CODE
	LEFT OUTER JOIN (
		SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION
		FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE
		e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID
			AND f.APPLICATION_ID = 13 AND e.SETUP_NAME = 'PAYMENT MODE' ) nod4 ON
											(nod4.ORG_ID = a.org_id
			AND nod4.ABBREVIATION = a.PAYMENT_MODE)
	LEFT OUTER JOIN IL_DOC_CLIENT_T DC ON (" + DocHeaderUtilityILAS.GetRelationWhere("DC", "a") + @" AND a.RECORD_TYPE = 'O')
	LEFT OUTER JOIN IL_DOC_ADDRESS_T AD ON (" + DocHeaderUtilityILAS.GetRelationWhere("AD", "a") + @"
			AND a.RECORD_TYPE = 'O'
			AND AD.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END AND AD.CORRESPONDENCE_TAG = 'Y')
	LEFT OUTER JOIN IL_DOC_CONTACT_T cn ON (" + DocHeaderUtilityILAS.GetRelationWhere("cn", "a") + @"
			AND a.RECORD_TYPE = 'O'
			AND cn.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)
	LEFT OUTER JOIN COUNTRY_CITY_T ccode ON (ccode.COUNTRY_CODE = ad.COUNTRY_CODE
			AND ccode.STATE_CODE = ad.STATE_CODE AND ccode.CITY_CODE = ad.CITY_CODE )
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
	LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = prd.ORG_ID AND br.BANK_CODE = hdr.BANK_CODE AND br.BRANCH_CODE = HDR.BRANCH_CODE
	LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T BU ON BU.ORG_ID = hdr.ORG_ID AND BU.CLIENT_CODE = cl.CLIENT_CODE AND bu.BUS_UNIT_CODE = HDR.BRANCH_CODE
	LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT ON CT.ORG_ID = hdr.ORG_ID AND CT.CLIENT_CODE = cl.CLIENT_CODE AND CT.CONTACT_TYPE = 'P' AND CT.CATEGORY = 'P'
	LEFT OUTER JOIN ENTITY_ADDRESS_T EA ON EA.ORG_ID = hdr.ORG_ID AND EA.ENTITY_CODE = CL.CLIENT_CODE AND ENTITY_TYPE = 'CLT'
	LEFT OUTER JOIN GL_BANK_SETUP_T GBS ON GBS.ORG_ID = hdr.ORG_ID AND TO_CHAR(GBS.BANK_CODE) = hdr.DRAWN_ON_BANK
	WHERE
	CL.CLIENT_TYPE = 'ID'
	 AND prd.ORG_ID = '" + OrgId.ToString() + "' AND HDR.BRANCH_ID = '" + BranchId.ToString() + "' AND HDR.APPLICATION_ID = '" + ApplicationId.ToString() + "' AND HDR.PR_REF_NO IN (" + encArray + @")  AND DC.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)";

								// Header query for the same receipts. A null STATUS is shown as
								// 'Pending'. KNOCKOFF_DATE is returned twice: once formatted as
								// DD-MM-yyyy text and once raw as KODATE_AS_DATE. The document
								// header join takes only endorsement '0'. Multiplying RECEIPT_NO
								// by 1 makes the sort numeric, so receipt 10 comes before 9 in
								// descending order, not after it as with text.
								string query1 = @"SELECT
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
										to_char(R.KNOCKOFF_DATE,
										'DD-MM-yyyy') KNOCKOFF_DATE,
										bs.BANK_NAME,
										br.BRANCH_NAME,
										ba.ACCOUNT_TITLE,
										R.INSTRUMENT_TYPE,
										R.INSTRUMENT_NUMBER,
										to_char(R.INSTRUMENT_DATE,
										'DD-MM-yyyy') INSTRUMENT_DATE,
										R.LOCK_CHECK,
										R.ORG_ID,
										R.BRANCH_ID,
										R.INSTRUMENT_AMOUNT,
										hdr.RECEIPT_NO,
										" + DBSyntax.NVL + @"(R.STATUS,
										'Pending') STATUS,
										a.MASTER_REF_NO,
										hdr.RECEIVED_AMOUNT
									FROM
										IL_PR_HEADER_T R
									INNER JOIN IL_PR_DETAIL_T hdr ON
										r.ORG_ID = hdr.Org_id
										AND r.BRANCH_ID = hdr.BRANCH_ID
										AND r.APPLICATION_ID = hdr.APPLICATION_ID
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
										CL.CLIENT_TYPE = 'ID' AND R.ORG_ID = '" + OrgId + "' AND R.BRANCH_ID = '" + BranchId + "' AND R.APPLICATION_ID = '" + ApplicationId + @"' AND R.PR_REF_NO IN(" + encArray + @")  ORDER BY R.KNOCKOFF_DATE DESC,R.RECEIPT_NO * 1 DESC";

                #region org details query
                StringBuilder query2 = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                query2.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId + "'");
                #endregion
                // The dataset names DataSet1, DataSet2 and OrgDataSet must match the names the
                // RDLC files use. Both receipt tables get a narration column because both select
                // INSTRUMENT_AMOUNT.
                ReportDataSource datasource = GetDataSet(query, "DataSet1", "ProvisioanHD");
                ReportDataSource datasource1 = GetDataSet(query1, "DataSet2", "PROVISIONDT");
                ReportDataSource datasource2 = GetDataSet(query2.ToString(), "OrgDataSet", "OrgDataSet");
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.Refresh();
                // "Y" selects the official report and "GL" selects the provisional one. For any
                // other value, ReportPath is left as it was.
                if (OR == "Y")
                {
                    ReportViewer1.LocalReport.ReportPath = "~/../Reports/BulkPrintingPROR/OfficialReport.rdlc";
                }
                if (OR == "GL")
                {
                    ReportViewer1.LocalReport.ReportPath = "~/../Reports/BulkPrintingPROR/ProvisionalReport.rdlc";
                }
                // All three slots are filled before SetParameters is called, and their names must
                // match the report's parameters.
                ReportParameter[] RptParameters = new ReportParameter[3];
                RptParameters[0] = new ReportParameter
                {
                    Name = "OR",
                    Values = { OR }
                };


                DataTable dt = (DataTable)datasource.Value;
                // Only the first detail row's amount feeds the report-wide narration. A missing
                // row or a null amount gives 0.
                int Amount = dt.Rows.Count > 0 && dt.Rows[0]["INSTRUMENT_AMOUNT"] != DBNull.Value ? Convert.ToInt32(dt.Rows[0]["INSTRUMENT_AMOUNT"]) : 0;
                #region Image for WebServer
                // ReportsService.SetImagePath works on this second copy of the organization row.
                // ImagePath is later read from the ImageData column of this table.
                DataTable dataTable = new DataTable();
                dataTable = DB.ExecuteQuery(query2.ToString());
                ReportsService.SetImagePath(dataTable);
                
                #endregion
                // With no detail rows, the narration parameter is given a blank string of spaces
                // instead of the words for 0.
                if (dt.Rows.Count > 0)
                {
                    RptParameters[1] = new ReportParameter
                    {
                        Name = "AmountNarration",
                        Values = { new SalarySlipService().ConvertNumbertoWords(Amount) }
                    };
                }
                else
                {
                    RptParameters[1] = new ReportParameter
                    {
                        Name = "AmountNarration",
                        Values = { "    " }
                    };

                }

                #region Image for WebServer
                // This line needs at least one organization row, because Rows[0] throws when OrgId
                // matches none.
                RptParameters[2] = new ReportParameter
                {
                    Name = "ImagePath",
                    Values = { dataTable.Rows[0]["ImageData"].ToString() }
                };
                #endregion

                // Parameters are set first. The three data sources are added after every call to
                // GetDataSet has finished, so the clearing inside GetDataSet cannot remove them.
                ReportViewer1.LocalReport.SetParameters(RptParameters);
                ReportViewer1.LocalReport.DataSources.Add(datasource);
                ReportViewer1.LocalReport.DataSources.Add(datasource1);
                ReportViewer1.LocalReport.DataSources.Add(datasource2);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Supplies data to each subreport instance as it renders. It passes the rows for the
        /// instance's PR_REF_NO as DataSet1 and the organization row as OrgDataSet. These tables do
        /// not pass through GetDataSet, so they have no AMOUNT_NARRATION or ReportType columns.
        /// </summary>
        private void GetRecords(object sender, SubreportProcessingEventArgs e)
        {
            try
            {
                #region Image for WebServer
                // The organization row is loaded again for each subreport instance, so N
                // subreports run N extra queries for it.
                string OrgId = SqlEscape(Request.Form["OrgId"].ToString());
                StringBuilder query2 = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                query2.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId + "'");

                DataTable dataTable = new DataTable();
                dataTable = DB.ExecuteQuery(query2.ToString());
                ReportsService.SetImagePath(dataTable);


                #endregion
                // The subreport must declare a PR_REF_NO parameter, and only its first value is
                // used.
                string PR_REF_NO = e.Parameters["PR_REF_NO"].Values[0];
                DataTable dtRecords = GetRecords(PR_REF_NO);
                ReportDataSource datasource = new ReportDataSource("DataSet1", dtRecords);
                ReportDataSource datasource2 = new ReportDataSource("OrgDataSet", dataTable);
                e.DataSources.Add(datasource);
                e.DataSources.Add(datasource2);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs the same detail query as in PrepareReport for a single reference number. It matches
        /// with equality instead of an IN list and reads the org, branch and application ids from
        /// the posted form again.
        /// </summary>
        private DataTable GetRecords(string PR_REF_NO)
        {
            try
            {
                string OrgId = SqlEscape(Request.Form["OrgId"].ToString());
                string BranchId = SqlEscape(Request.Form["BranchId"].ToString());
                string ApplicationId = SqlEscape(Request.Form["ApplicationId"].ToString());
                // The single reference number is escaped the same way as the bulk list. The
                // PAYER_SAME_TAG rule and the DC.ENTRY_TYPE filter work as in the bulk detail
                // query.
                string query = @"SELECT
										DISTINCT RECEIPT_NO,
										ACCOUNT_TITLE,
										DRAWN_ON BRANCH_NAME,
										STATUS_DESC,
										POLICY_NO,
										POLICYNO,
										SUB_PRODUCT,
										ISSUE_DATE,
										to_char(CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUEDATE,
										ORG_ID,
										BRANCH_ID,
										LAST_UPDATED_BY,
										SL_TYPE,
										SL_CODE,
										VOUCHER_TYPE,
										KNOCKOFF_DATE,
										INSTRUMENT_TYPE,
										INSTRUMENT_NUMBER,
										INSTRUMENT_AMOUNT,
										LOCK_CHECK,

										RECEIVED_AMOUNT_ADHOC,
										CLIENT_OWNER,
										DUEDATES,
										INSTRUMENT_DESCRIPTION,
										PAYMENT_MODE,
										BANK_NAME,
										BANK_CODE,
										ORIGINAL_TAG,
										PR_ORIGINAL_TAG,
										BUS_UNIT_DESC,
										CONTACT_NAME,
										MOBILE_NO,
										CREATION_DATE,
										AGENT_NAME,
										AGENT_TYPE,
										AGENT_ID,
										CLIENT_DESC,
										CLIENT_CODE,
										ADDRESS,
										PHONE,
										CREATED_BY,
										DRAWN_ON,
										ADVANCE_AMOUNT,
										RECEIVED_AMOUNT,
										INSTRUMENT_DATE,
										MASTER_REF_NO,
										REMARKS,
										MOBILE_PHONE,
										CITY_NAME,
										EMAIL,
										PR_REF_NO
FROM
										(
	SELECT
										DISTINCT
										prd.RECEIVED_AMOUNT_ADHOC,
										dc.CLIENT_DESC CLIENT_OWNER,
										to_char(prd.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') DUEDATES,
										nod5.DESCRIPTION INSTRUMENT_DESCRIPTION,
										INITCAP(nod4.DEscription) PAYMENT_MODE,
										br.BRANCH_NAME,
										GBS.BANK_CODE,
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
										CL.CLIENT_DESC,cl.PHONE,prd.RECEIPT_NO,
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
										a.DOC_REFERENCE_NO POLICY_NO,
										to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUE_DATE,
										CL.CLIENT_TYPE,
										hdr.PR_ORIGINAL_TAG,
										hdr.KNOCKOFF_DATE,
										hdr.REMARKS,
										cn.MOBILE_PHONE,
										ccode.CITY_NAME,
										cn.EMAIL,
										hdr.PR_REF_NO,
										hdr.LOCK_CHECK,
										hdr.VOUCHER_TYPE,
										hdr.SL_CODE,
										hdr.SL_TYPE,
										hdr.LAST_UPDATED_BY,
										hdr.ORG_ID,
										hdr.BRANCH_ID,
										sbs.DESCRIPTION SUB_PRODUCT,
										dss.STATUS_DESC,
										ba.ACCOUNT_TITLE

	FROM
										IL_PR_DETAIL_T prd
	INNER JOIN IL_PR_HEADER_T hdr ON prd.ORG_ID = hdr.Org_id AND prd.BRANCH_ID = hdr.BRANCH_ID AND prd.APPLICATION_ID = hdr.APPLICATION_ID AND prd.RECEIPT_NO = hdr.RECEIPT_NO AND prd.PR_YEAR = hdr.PR_YEAR AND prd.PR_MONTH = hdr.PR_MONTH
	INNER JOIN Gl_BANK_ACCOUNT_T ba ON ba.ORG_ID = hdr.ORG_ID AND ba.BANK_CODE = hdr.BANK_CODE AND ba.BRANCH_CODE = hdr.BRANCH_CODE AND ba.ACCOUNT_CODE = hdr.bank_account
	INNER JOIN IL_DOC_HEADER_T a ON (a.org_id = prd.org_id AND a.BRANCH_ID = prd.branch_id AND a.DOC_REFERENCE_NO = prd.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = PRd.Document_type AND a.RECORD_TYPE = 'O')
	LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbs ON (a.ORG_ID = sbs.ORG_ID AND a.SUB_PRODUCT_CODE = sbs.SUB_PRODUCT_CODE)
	LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (a.ORG_ID = dss.ORG_ID AND a.UNDWT_STATUS = dss.STATUS_CODE)
	INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.Agent_Id)
	INNER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = HDR.ORG_ID AND CL.CLIENT_CODE = hdr.SL_CODE
	LEFT OUTER JOIN (
		SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION
		FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE
		e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID
			AND f.APPLICATION_ID = 13 AND e.SETUP_NAME = 'PAYMENT MODE' ) nod4 ON
										(nod4.ORG_ID = a.org_id
			AND nod4.ABBREVIATION = a.PAYMENT_MODE)
	LEFT OUTER JOIN IL_DOC_CLIENT_T DC ON (" + DocHeaderUtilityILAS.GetRelationWhere("DC", "a") + @" AND a.RECORD_TYPE = 'O')
	LEFT OUTER JOIN IL_DOC_ADDRESS_T AD ON (" + DocHeaderUtilityILAS.GetRelationWhere("AD", "a") + @"
			AND a.RECORD_TYPE = 'O'
			AND AD.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END AND AD.CORRESPONDENCE_TAG = 'Y')
	LEFT OUTER JOIN IL_DOC_CONTACT_T cn ON (" + DocHeaderUtilityILAS.GetRelationWhere("cn", "a") + @"
			AND a.RECORD_TYPE = 'O'
			AND cn.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)
	LEFT OUTER JOIN COUNTRY_CITY_T ccode ON (ccode.COUNTRY_CODE = ad.COUNTRY_CODE
			AND ccode.STATE_CODE = ad.STATE_CODE AND ccode.CITY_CODE = ad.CITY_CODE )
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
	LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = prd.ORG_ID AND br.BANK_CODE = hdr.BANK_CODE AND br.BRANCH_CODE = HDR.BRANCH_CODE
	LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T BU ON BU.ORG_ID = hdr.ORG_ID AND BU.CLIENT_CODE = cl.CLIENT_CODE AND bu.BUS_UNIT_CODE = HDR.BRANCH_CODE
	LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT ON CT.ORG_ID = hdr.ORG_ID AND CT.CLIENT_CODE = cl.CLIENT_CODE AND CT.CONTACT_TYPE = 'P' AND CT.CATEGORY = 'P'
	LEFT OUTER JOIN ENTITY_ADDRESS_T EA ON EA.ORG_ID = hdr.ORG_ID AND EA.ENTITY_CODE = CL.CLIENT_CODE AND ENTITY_TYPE = 'CLT'
	LEFT OUTER JOIN GL_BANK_SETUP_T GBS ON GBS.ORG_ID = hdr.ORG_ID AND TO_CHAR(GBS.BANK_CODE) = hdr.DRAWN_ON_BANK
	WHERE
	CL.CLIENT_TYPE = 'ID'
	 AND prd.ORG_ID = '" + OrgId.ToString() + "' AND HDR.BRANCH_ID = '" + BranchId.ToString() + "' AND HDR.APPLICATION_ID = '" + ApplicationId.ToString() + "' AND HDR.PR_REF_NO = '" + SqlEscape(PR_REF_NO) + "'AND DC.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END)";

                DataTable dt = DB.ExecuteQuery(query);
                dt.AcceptChanges();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. A null value returns null, and when that is concatenated into the query it adds
        /// nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
