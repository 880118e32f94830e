/*
 * Renders an RDLC report in ReportViewer1 from posted form fields, only on the first request and
 * never on a postback. Page_Load picks one of two paths by the "Name" field. When "Name" is blank,
 * it gets SQL text from a service chosen by p7 or p19, or else from the URL-escaped "ResulSet"
 * field, then runs it, binds the rows under the posted table name and loads a report from
 * ~/Reports/SubLedgerReport. When "Name" is "Voucher", it builds a voucher inquiry query from
 * quote-doubled form values and binds it through GetDataSet. Both paths read report parameters as
 * "name=value" pairs joined by "|", set them, and add the data source last. JsonStringToDataTable
 * builds a string-typed DataTable by splitting JSON-shaped text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.ReportsWeb;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Reports
{
    public partial class GLReportViewer : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the query through DB.ExecuteQuery, renames the resulting table, and wraps it in a
        /// ReportDataSource whose Name is DataSetName. That name must match the dataset name in the
        /// RDLC. It also clears every data source already on ReportViewer1, so it must run before
        /// the caller adds anything. The returned source is not added to the viewer; the caller
        /// does that.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dtJson = DB.ExecuteQuery(query);
            dtJson.TableName = DataTableName;
            ReportDataSource datasource = new ReportDataSource();

            // Clearing here removes any source added earlier, which is why Page_Load adds the
            // returned source only after this call.
            ReportViewer1.LocalReport.DataSources.Clear();

            datasource.Name = DataSetName;
            datasource.Value = dtJson;

            return datasource;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On a postback nothing is rebuilt; the viewer keeps the report and data it was given
            // on the first load.
            if (!this.Page.IsPostBack)
            {

                // A missing or blank "Name" selects the generic query path. "Voucher" selects the
                // voucher inquiry. Any other value skips both branches, so no report is
                // configured.
                string jsondatacolumn = Request.Form["Name"]?.ToString();

                if (string.IsNullOrWhiteSpace(jsondatacolumn))
                {
                    string query_response = "";
                    // This one-element array is only a placeholder. It is replaced at the
                    // parameter step whenever a parameter string is found.
                    ReportParameter[] RPTlist = new ReportParameter[1];

                    string rparam = string.Empty;

                    // When p1 is posted, p7 must be posted too, because it is read with ToString
                    // and no null check. When p7 matches neither GetPDFData route, p19 must be
                    // present as well.
                    if (Request.Form["p1"] != null)
                    {
                        // The positional fields map as follows: p1 org id, p2 branch id, p3
                        // voucher type, p4 fiscal year, p5 voucher number, p6 application id.
                        // Convert.ToInt32 throws on a non-numeric p1, p2 or p6.
                        if (Request.Form["p7"].ToString() == "api/VoucherEntry/GetPDFData")
                        {
                            VoucherHeaderModel model = new VoucherHeaderModel();
                            model.ORG_ID = Convert.ToInt32(Request.Form["p1"].ToString());
                            model.BRANCH_ID = Convert.ToInt32(Request.Form["p2"].ToString());
                            model.VOUCHER_TYPE = Request.Form["p3"].ToString();
                            model.FISCAL_YEAR = Request.Form["p4"].ToString();
                            model.VOUCHER_NO = Request.Form["p5"].ToString();
                            
                            int APPLICATION_ID = Convert.ToInt32(Request.Form["p6"].ToString());

                            // The service only returns SQL text in dataModel.query. The query is
                            // executed later, together with the other paths.
                            GLReportDataModel dataModel = new VoucherEntryService().GetPDFData(model, APPLICATION_ID);
                            query_response = dataModel.query;
                        }
                        else if (Request.Form["p7"].ToString() == "api/GLAdvice/GetPDFData")
                        {
                            // Same positional layout as the voucher route, with p3 and p5 holding
                            // the advice type and advice number.
                            AdviceHeaderModel model = new AdviceHeaderModel();
                            model.ORG_ID = Convert.ToInt32(Request.Form["p1"].ToString());
                            model.BRANCH_ID = Convert.ToInt32(Request.Form["p2"].ToString());
                            model.ADVICE_TYPE = Request.Form["p3"].ToString();
                            model.FISCAL_YEAR = Request.Form["p4"].ToString();
                            model.ADVICE_NO = Request.Form["p5"].ToString();

                            int APPLICATION_ID = Convert.ToInt32(Request.Form["p6"].ToString());

                            GLReportDataModel dataModel = new GLAdviceService().GetPDFData(model, APPLICATION_ID);
                            query_response = dataModel.query;
                        }
                        else if (Request.Form["p19"].ToString() == "api/CommonParamsGL/GetSLReportWithDimension")
                        {
                            // p18 supplies this route's report parameter string. A posted "Params"
                            // field still replaces it further down.
                            rparam = Request.Form["p18"].ToString();

                            // The whole form collection is passed in. It is converted first into a
                            // post model and then into the parameter model that produces the SQL
                            // text.
                            CommonParamsDataModelForPost RequestModel = ReportsService.GetRecordForSLReportWithDimension(Request.Form);
                            CommonParamsDataModel RequestParams = ReportsService.GetModelForSLReportWithDimension(RequestModel);
                            ReportQueryModel dataModel = new ReportsService().GetSLReportWithDimensionData(RequestParams);
                            query_response = dataModel.query;
                        }
                        else
                        {
                            // Fallback for an unrecognised p7/p19 route. The SQL arrives
                            // percent-encoded, so for example "%20" is decoded back to a space
                            // before execution.
                            query_response = Uri.UnescapeDataString(Request.Form["ResulSet"].ToString());
                        }
                    }
                    else
                    {
                        // Without p1 the SQL text must come from "ResulSet"; a missing field
                        // throws at ToString.
                        query_response = Uri.UnescapeDataString(Request.Form["ResulSet"].ToString());
                    }

                    DataSet1 ds = new DataSet1();

                    // Writes every posted key and value to the log before the report is built, so
                    // the SQL text and parameters of each request are recorded.
                    foreach (string key in Request.Form.AllKeys)
                    {
                        LogHelper.WriteToLog(JsonConvert.SerializeObject("key: " + key + ", value: " + Request.Form[key].ToString()), false);
                    }

                    string TableName = "";

                    // "tn" takes precedence over "TableName"; at least one of them must be posted.
                    // The chosen name is used both as the DataTable name and as the
                    // ReportDataSource name.
                    if (Request.Form["tn"] != null) TableName = Request.Form["tn"].ToString();
                    else TableName = Request.Form["TableName"].ToString();

                    string OrgName = Request.Form["OrgName"].ToString();
                    var dt = ds.Tables[TableName];
                    // Whatever query_response selected becomes the report's rows, whichever of the
                    // four routes produced it.
                    dt = DB.ExecuteQuery(query_response);
                    dt.TableName = TableName;

                    // Marks the freshly loaded rows as unchanged, so the table carries no pending
                    // row states into the report.
                    dt.AcceptChanges();

                    ReportDataSource datasource = new ReportDataSource();

                    // Ensures this request's table is the only source bound to the report.
                    ReportViewer1.LocalReport.DataSources.Clear();

                    datasource.Name = TableName;
                    datasource.Value = dt;

                    ReportViewer1.Visible = true;
                    // Path.GetFileName keeps only the file-name part of ReportName, so
                    // "../x/Ledger.rdlc" becomes "Ledger.rdlc". The report is therefore always
                    // looked up in the SubLedgerReport folder.
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/Reports/SubLedgerReport/" + System.IO.Path.GetFileName(Request.Form["ReportName"].ToString()));

                    // A posted "Params" value wins over the p18 value taken on the dimension
                    // route.
                    if(Request.Form["Params"] != null) rparam = Request.Form["Params"].ToString();

                    if (!string.IsNullOrEmpty(rparam))
                    {
                        // For "A=1|B=x" this yields two parameters, A="1" and B="x". Only the text
                        // before a second "=" is kept as the value. A pair with no "=" makes
                        // para[1] throw.
                        string[] Parameters = rparam.Split(new string[] { "|" }, StringSplitOptions.None);
                        RPTlist = new ReportParameter[Parameters.Length];
                        for (int i = 0; i < Parameters.Length; i++)
                        {
                            string[] para = Parameters[i].Split(new string[] { "=" }, StringSplitOptions.None);
                            RPTlist[i] = new ReportParameter(para[0], para[1]);
                        }

                        // Each name must be a parameter declared in the loaded RDLC, so ReportPath
                        // has to be set before this call.
                        ReportViewer1.LocalReport.SetParameters(RPTlist);
                    }

                    // Added after clearing and after parameter setup, so the report renders with
                    // exactly this one source.
                    ReportViewer1.LocalReport.DataSources.Add(datasource);
                }
                else
                {
                    if (jsondatacolumn == "Voucher")
                    {
                        // Each value has its single quotes doubled before being placed inside
                        // quoted SQL literals, so O'x becomes O''x in the text.
                        string OrgId = Request.Form["OrgId"].ToString().Replace("'", "''");
                        string BranchId = Request.Form["BranchId"].ToString().Replace("'", "''");
                        string FISCAL_YEAR = Request.Form["FISCAL_YEAR"].ToString().Replace("'", "''");
                        string VOUCHER_NO = Request.Form["VOUCHER_NO"].ToString().Replace("'", "''");
                        string VOUCHER_TYPE = Request.Form["VOUCHER_TYPE"].ToString().Replace("'", "''");
                        string AppId = Request.Form["AppId"].ToString().Replace("'", "''");

                        // Starts from the voucher detail lines and inner-joins header, voucher
                        // type and organization, so detail lines without those rows are dropped.
                        // The other lookups are left joins that leave columns empty when
                        // unmatched. Status and subledger-type descriptions use setups under the
                        // posted AppId. The branch table is cross-joined and filtered by BranchId
                        // in WHERE. Rows come back ordered by DETAIL_SR_NO.
                        string query = "SELECT " +
                                        "GPD.DESCRIPTION INSTRUMENT_TYPE, " +
                                        "WHT.INSTRUMENT_TYPE abc, " +
                                        "nvl(TO_CHAR(wht.INSTRUMENT_DATE, '" + DateFormats.DD_MM_YYYY + "'), ' ') INSTRUMENT_DATE , " +
                                        "nvl(INSTRUMENT_NUMBER, ' ') INSTRUMENT_NUMBER, " +
                                        "br.branch_desc, " +
                                        "org.ORG_DESC, " +
                                        "WHT.ORG_ID, " +
                                        "VH.VOUCHER_REF_NO, " +
                                        "VH.VOUCHER_DESCRIPTION, " +
                                        "COA_DESC, " +
                                        "to_char(VH.VOUCHER_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') VOUCHER_DATE, " +
                                        "WHT.BRANCH_ID, " +
                                        "WHT.VOUCHER_TYPE, " +
                                        "WHT.FISCAL_YEAR, " +
                                        "WHT.DETAIL_SR_NO, " +
                                        "" + DBSyntax.NVL + "(WHT.MANUAL_TAG, 'Y') MANUAL_TAG,  " +
                                        "VH.CREATED_BY, " +
                                        "VH.VERIFIED_BY, " +
                                        "VH.APPROVED_BY, " +
                                        "VH.VERIFIED_BY, " +
                                        "det2.DESCRIPTION VOUCHER_STATUS_DESC, " +
                                        "CASE " +
                                        "WHEN sd.sl_type = 'AGT' " +
                                        "AND sd.SL_CODE IS NOT NULL THEN AAT.AGENT_CODE " +
                                        "ELSE sd.SL_CODE " +
                                        "END SL_CODE, " +
                                        "det4.SL_DESC, " +
                                        "det1.DESCRIPTION SUBLEDGER_TYPE_DESC, " +
                                        "det3.SL_DESC SL_DESCRIPTION , " +
                                        "WHT.ROW_DESCRIPTION, " +
                                        "STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION , " +
                                        "STH1.VOUCHER_DESCRIPTION VOUCHER_TYPE_DESCRIPTION, " +
                                        "" + DBSyntax.NVL + "(STH1.PRINT_AUDIT_TRAIL , 'Y') PRINT_AUDIT_TRAIL, " +
                                        "wht.COST_CENTER_CODe, " +
                                        "wht.COA_CODE, " +
                                        "" + DBSyntax.NVL + "(sd.DEBIT_BASE_CURR, wht.DEBIT_BASE_CURR) DEBIT_BASE_CURR, " +
                                        "" + DBSyntax.NVL + "(sd.CREDIT_BASE_CURR, wht.CREDIT_BASE_CURR) CREDIT_BASE_CURR, " +
                                        "" + DBSyntax.NVL + "(sd.DEBIT_FOREIGN_CURR, wht.DEBIT_FOREIGN_CURR) DEBIT_FOREIGN_CURR, " +
                                        "" + DBSyntax.NVL + "(sd.CREDIT_FOREIGN_CURR, wht.CREDIT_FOREIGN_CURR) CREDIT_FOREIGN_CURR , " +
                                        "wht.CURRENCY_CODE, " +
                                        "wht.EXCHANGE_RATE, " +
                                        "WHT.INSTRUMENT_TYPE, " +
                                        "WHT.DETAIL_SR_NO , " +
                                        "WHT.BU, " +
                                        "WHT.LOB, " +
                                        "WHT.LOCATION, " +
                                        "WHT.EMPLOYEE, " +
                                        "WHT.POLICY_NO, " +
                                        "WHT.POLICY_YEAR, " +
                                        "WHT.ENDORSEMENT_NO, " +
                                        "DC.CHANNEL_SHORT_CODE CHANNEL, " +
                                        "CASE " +
                                        "WHEN WHT.AGENT IS NOT NULL THEN AAT1.AGENT_CODE " +
                                        "ELSE NULL " +
                                        "END AGENT, " +
                                        "WHT.CLAIM_NO , " +
                                        "BU.BU_NAME, " +
                                        "LOB.LOB_NAME, " +
                                        "BS.SL_DESC LOCATION_NAME, " +
                                        "DC.CHANNEL_NAME, " +
                                        "A.AGENT_NAME, " +
                                        "VH.DOC_REF_NO " +
                                        "FROM " +
                                        "GL_VOUCHER_DETAIL_T WHT " +

                                        "LEFT OUTER JOIN AM_AGENT_T AAT ON " +
                                        "WHT.ORG_ID = AAT.ORG_ID " +
                                        "AND WHT.SL_CODE=TO_CHAR(AAT.AGENT_ID) " +

                                        "LEFT OUTER JOIN AM_AGENT_T AAT1 ON " +
                                        "WHT.ORG_ID = AAT1.ORG_ID " +
                                        "AND WHT.AGENT =  AAT1.AGENT_ID " +
                                        "" +
                                        "INNER JOIN GL_VOUCHER_HEADER_T VH ON " +
                                        "vh.ORG_ID = wht.ORG_ID " +
                                        "AND VH.BRANCH_ID = WHT.BRANCH_ID " +
                                        "AND VH.VOUCHER_TYPE = WHT.VOUCHER_TYPE " +
                                        "AND VH.FISCAL_YEAR = WHT.FISCAL_YEAR " +
                                        "AND vh.VOUCHER_NO = wht.VOUCHER_NO " +
                                        "LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T sd ON " +
                                        "sd.ORG_ID = wht.ORG_ID " +
                                        "AND sd.BRANCH_ID = WHT.BRANCH_ID " +
                                        "AND sd.VOUCHER_TYPE = WHT.VOUCHER_TYPE " +
                                        "AND sd.FISCAL_YEAR = WHT.FISCAL_YEAR " +
                                        "AND sd.VOUCHER_NO = wht.VOUCHER_NO " +
                                        "AND sd.DETAIL_SR_NO = wht.DETAIL_SR_NO " +
                                        "LEFT OUTER JOIN TK_COST_CENTER_SETUP_T STH ON " +
                                        "STH.ORG_ID = WHT.ORG_ID " +
                                        "AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE " +
                                        "INNER JOIN GL_VOUCHER_TYPE_T STH1 ON " +
                                        "STH1.ORG_ID = WHT.ORG_ID " +
                                        "AND STH1.VOUCHER_TYPE = WHT.VOUCHER_TYPE " +
                                        "LEFT OUTER JOIN CHART_OF_ACCOUNT_GL_T coa ON " +
                                        "coa.ORG_ID = VH.ORG_ID " +
                                        "AND coa.coa_code = wht.COa_COde " +

                                        "LEFT JOIN GEN_PARAM_SETUPHD_T GPH ON " +
                                        "WHT.ORG_ID =GPH.ORG_ID " +
                                        "AND GPH.APPLICATION_ID  = 8 " +
                                        "AND GPH.SETUP_NAME  = 'INSTRUMENT TYPE' " +
                                        "LEFT JOIN GEN_PARAM_SETUP_DTL_T GPD ON " +
                                        "GPH.ORG_ID =GPD .ORG_ID " +
                                        "AND GPH.APPLICATION_ID=GPD.APPLICATION_ID " +
                                        "AND GPH.SETUP_ID=GPD.SETUP_ID " +
                                        "AND WHT.INSTRUMENT_TYPE = GPD.ABBREVIATION " +
                                        "" +
                                        "" +
                                        "LEFT OUTER JOIN GEN_PARAM_SETUPHD_T STH2 ON " +
                                        "STH2.ORG_ID = WHT.ORG_ID " +
                                        "AND STH2.Application_id = '" + AppId + "' " +
                                        "AND STH2.SETUP_NAME = 'VOUCHER STATUS' " +
                                        "LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T det2 ON " +
                                        "DET2.ORG_ID = STH2.ORG_ID " +
                                        "AND det2.Application_id = STH2.Application_id " +
                                        "AND det2.SETUP_ID = sth2.SETUP_ID " +
                                        "AND det2.ABBREVIATION = vh.VOUCHER_STATUS " +
                                        "INNER JOIN TK_ORGANIZATION_SETUP_T org ON " +
                                        "(org.ORG_ID = wht.org_id) " +
                                        "LEFT OUTER JOIN GEN_PARAM_SETUPHD_T STH3 ON " +
                                        "STH3.ORG_ID = WHT.ORG_ID " +
                                        "AND STH3.Application_id = '" + AppId + "' " +
                                        "AND STH3.SETUP_NAME = 'SUBLEDGER TYPE' " +
                                        "LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T det1 ON " +
                                        "det1.ORG_ID = sth3.ORG_ID " +
                                        "AND det1.Application_id = sth3.Application_id " +
                                        "AND det1.SETUP_ID = sth3.SETUP_ID " +
                                        "AND det1.ABBREVIATION = sd.SL_TYPE " +
                                        "LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS det3 ON " +
                                        "det3.ORG_ID = wht.ORG_ID " +
                                        "AND det3.SL_TYPE = 'EMP' " +
                                        "AND det3.SL_CODE = WHT.EMPLOYEE " +
                                        "LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS det4 ON " +
                                        "det4.ORG_ID = sd.ORG_ID " +
                                        "AND det4.SL_TYPE = sd.SL_TYPE " +
                                        "AND det4.SL_CODE = sd.SL_CODE " +

                                        "LEFT JOIN BUSINESS_UNIT_T BU ON " +
                                        "BU.ORG_ID = WHT.ORG_ID " +
                                        "AND BU.BU_REF = WHT.BU " +
                                        "LEFT JOIN LINE_OF_BUSINESS_T LOB ON " +
                                        "LOB.ORG_ID = WHT.ORG_ID " +
                                        "AND LOB.LOB_REF = WHT.LOB " +
                                        "LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON " +
                                        "BS.ORG_ID = WHT.ORG_ID " +
                                        "AND BS.SL_CODE = WHT.LOCATION " +
                                        "AND BS.SL_TYPE = 'LOC' " +
                                        "LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON " +
                                        "DC.ORG_ID = WHT.ORG_ID " +
                                        "AND DC.CHANNEL_ID = WHT.CHANNEL " +
                                        "LEFT JOIN AM_AGENT_T A ON " +
                                        "A.ORG_ID = WHT.ORG_ID " +
                                        "AND A.AGENT_ID = WHT.AGENT " +

                                        ", tk_branch_setup_t br " +
                                        "" +
                                        "" +
                                        "WHERE VH.ORG_ID = '" + OrgId + "' " +
                                        "AND VH.BRANCH_ID = '" + BranchId + "' " +
                                        "AND VH.VOUCHER_TYPE ='" + VOUCHER_TYPE + "' " +
                                        "AND VH.FISCAL_YEAR ='" + FISCAL_YEAR + "' " +
                                        "AND VH.VOUCHER_NO ='" + VOUCHER_NO + "' " +
                                        "AND br.branch_id='" + BranchId + "' " +
                                        "" +
                                        "ORDER BY WHT.DETAIL_SR_NO ";

                        // The dataset is named VInquiryDS and the table ReportsDS. GetDataSet
                        // clears the viewer's sources as part of building it.
                        ReportDataSource datasource = GetDataSet(query, "VInquiryDS", "ReportsDS");

                        // The source is held in a local variable, so clearing again here does not
                        // lose it; it is added at the end of this branch.
                        ReportViewer1.LocalReport.DataSources.Clear();

                        ReportViewer1.Visible = true;
                        // The relative "../Reports" path is resolved by MapPath against the
                        // current request path, unlike the "~/" path on the generic route.
                        ReportViewer1.LocalReport.ReportPath = Server.MapPath("../Reports/VoucherInquiry/VoucherInquiry.rdlc");
                        // Same "name=value|name=value" format as the generic route, but with no
                        // p18 fallback. Without "Params", no parameters are set.
                        if (Request.Form["Params"] != null)
                        {
                            string[] Parameters = Request.Form["Params"].ToString().Split(new string[] { "|" }, StringSplitOptions.None);
                            ReportParameter[] RPTlist = new ReportParameter[Parameters.Length];
                            for (int i = 0; i < Parameters.Length; i++)
                            {
                                string[] para = Parameters[i].Split(new string[] { "=" }, StringSplitOptions.None);
                                RPTlist[i] = new ReportParameter(para[0], para[1]);
                            }

                            ReportViewer1.LocalReport.SetParameters(RPTlist);
                        }
                        
                        ReportViewer1.LocalReport.DataSources.Add(datasource);
                    }
                }
            }
        }

        /// <summary>
        /// Parses by plain string splitting rather than a JSON parser, and every column is typed
        /// string. All "[", "]", "{" and "}" characters are stripped, objects are split only at the
        /// exact text "},{", and fields are split at every comma. A null input throws at Replace.
        /// An empty string throws the wrapped column-name error, because "" has no colon.
        /// </summary>
        public DataTable JsonStringToDataTable(string jsonString)
        {
            DataTable dt = new DataTable();
            // For [{"a":"1","b":"2"},{"a":"3"}] this splits into two pieces, which become two
            // rows: (a=1, b=2) and (a=3, b empty). A separator with spaces such as "}, {" is not
            // split.
            string[] jsonStringArray = Regex.Split(jsonString.Replace("[", "").Replace("]", ""), "},{");
            List<string> ColumnsName = new List<string>();
            foreach (string jSA in jsonStringArray)
            {
                string[] jsonStringData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",");
                foreach (string ColumnsNameData in jsonStringData)
                {
                    try
                    {
                        // The key is taken as everything before the first colon, minus the one
                        // character before it. This assumes the key is quoted right up to the
                        // colon: "\"a\":\"1\"" gives idx 3 and key "a".
                        int idx = ColumnsNameData.IndexOf(":");
                        string ColumnsNameString = ColumnsNameData.Substring(0, idx - 1).Replace("\"", "");
                        if (!ColumnsName.Contains(ColumnsNameString))
                        {
                            ColumnsName.Add(ColumnsNameString);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                        // A fragment with no colon gives idx -1, so Substring throws. In the
                        // column pass this becomes an error naming the fragment, which happens,
                        // for example, when a value contains a comma.
                        throw new Exception(String.Format("Error Parsing Column Name : {0}", ColumnsNameData));
                    }

                }
                // Columns come only from the first object. Keys that appear only in later objects
                // never become columns.
                break;
            }
            foreach (string AddColumnName in ColumnsName)
            {
                dt.Columns.Add(AddColumnName);
            }
            foreach (string jSA in jsonStringArray)
            {
                string[] RowData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",");
                DataRow nr = dt.NewRow();
                foreach (string rowData in RowData)
                {
                    try
                    {
                        int idx = rowData.IndexOf(":");
                        string RowColumns = rowData.Substring(0, idx - 1).Replace("\"", "");
                        // The value is everything after the first colon with all double quotes
                        // removed, so a value that contains a colon is kept whole.
                        string RowDataString = rowData.Substring(idx + 1).Replace("\"", "");
                        nr[RowColumns] = RowDataString;
                    }
                    catch (Exception)
                    {
                        // Unlike the column pass, bad fragments are skipped here. That covers keys
                        // missing from the first object (the indexer throws) and comma-split
                        // pieces without a colon, so those cells stay empty.
                        continue;
                    }
                }
                // Each object yields one row, even when every one of its fields was skipped.
                dt.Rows.Add(nr);
            }
            return dt;
        }
    }
}
