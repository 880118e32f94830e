/*
 * Renders a bulk print of provisional receipts in a ReportViewer from reference numbers posted in
 * the request form. Page_Load splits BulkData into PR_REF_NO values and joins them into a quoted
 * IN list. It builds two queries scoped by the posted OrgId and BranchId, and GetDataSet wraps
 * each result as a named ReportDataSource. The OR field picks the RDLC layout and is passed on as
 * a report parameter, while the first header row's amount supplies AmountNarration. A
 * SubreportProcessing handler answers each subreport through GetRecords, which reads the same form
 * fields again from the current request.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Reports.BulkPrintingGL
{
    public partial class BulkPrintGL : System.Web.UI.Page
    {
        /// <summary>
        /// Returns null for null and otherwise doubles each apostrophe, so the value can sit
        /// between single quotes in the concatenated SQL; for example O'Neil becomes O''Neil, which
        /// the database reads back as O'Neil.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Takes the DataTable that DB.ExecuteQuery returns for the query text, adds derived
        /// columns and wraps it under DataSetName, which must match a data set name declared in the
        /// RDLC layout or the report will not bind it.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {            
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;

            // Only tables that carry INSTRUMENT_AMOUNT get the narration column, so the header and
            // detail queries can share this method.
            if (dt.Columns.Contains("INSTRUMENT_AMOUNT"))
            {
                dt.Columns.Add("AMOUNT_NARRATION");
                foreach (DataRow dr in dt.Rows)
                {
                    // The amount is cut to its whole part before conversion, so 1234.99 becomes
                    // 1234; fractions are dropped rather than rounded. A DBNull amount makes
                    // Convert.ToDecimal throw, and a value above Int32.MaxValue makes
                    // Convert.ToInt32 throw OverflowException, which aborts the whole page.
                    dr["AMOUNT_NARRATION"] = new SalarySlipService().ConvertNumbertoWords(Convert.ToInt32(Math.Truncate(Convert.ToDecimal(dr["INSTRUMENT_AMOUNT"]))));

                }
            }

            // ReportType is filled only on the first row, so every later row keeps a null in this
            // column; an empty result gets the column but no value.
            dt.Columns.Add("ReportType");
            dt.AcceptChanges();
            if (dt.Rows.Count > 0)
            {
                dt.Rows[0]["ReportType"] = "Client Copy";
            }
            ReportDataSource dataSource = new ReportDataSource();

            // Clearing here runs on each GetDataSet call, so both calls must finish before
            // Page_Load adds the data sources; adding the first one between the two calls would
            // let the second call wipe it.
            ReportViewer1.LocalReport.DataSources.Clear();
            dataSource.Name = DataSetName;
            dataSource.Value = dt;
            return dataSource;
        }
        /// <summary>
        /// All work happens only on the first request, so a postback leaves the viewer with
        /// whatever state it already has and does not rebuild the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                try
                {
                    int count = 0;
                    string BulkData = Request.Form["BulkData"];
                    // OrgId and BranchId must be posted; a missing field makes the ToString call
                    // throw NullReferenceException, whereas BulkData and OR are read without that
                    // call.
                    string OrgId = Request.Form["OrgId"].ToString();
                    string BranchId = Request.Form["BranchId"].ToString();
                    string textOR = Request.Form["OR"]; 

                    RdlcReportModel _objModel_RDCL = new RdlcReportModel();
                    StringBuilder builder = new StringBuilder();

                    List<ProvisionalReceiptHeaderModel> provisionalHDRList = new List<ProvisionalReceiptHeaderModel>();
                    // BulkData is a comma-separated list whose entries may carry extra ~-separated
                    // parts, and only the part before the first ~ is kept. For example, A1~x,B2~y
                    // yields A1 and B2. An empty BulkData still yields one empty reference, and a
                    // null BulkData throws here.
                    string[] selVal = BulkData.Split(',');
                    foreach (string selobj in selVal)
                    {
                        string[] obj = selobj.Split('~');
                        ProvisionalReceiptHeaderModel _obj = new ProvisionalReceiptHeaderModel
                        {
                            PR_REF_NO = obj[0]
                        };
                        provisionalHDRList.Add(_obj);
                    }
                    // The count decides whether a comma goes before each value, so A1 and B2
                    // become 'A1','B2'. Duplicate references are kept and simply repeat in the IN
                    // list.
                    foreach (var data in provisionalHDRList)
                    {
                        if (count == 0)
                        {
                            builder.Append("'" + SqlLiteral(data.PR_REF_NO.ToString()) + "'");
                        }
                        else
                        {
                            builder.Append(',');
                            builder.Append("'" + SqlLiteral(data.PR_REF_NO.ToString()) + "'");
                        }
                        count++;
                    }


                    // Header data set: contact names and mobile numbers from matching
                    // contact-person rows are folded by LISTAGG into one comma-separated value per
                    // group. Inner joins drop any receipt without a document header, agent or
                    // client setup row. The gross premium is printed with thousands separators and
                    // trimmed, so 1234567 becomes 1,234,567.
                    string strQuery1 = "SELECT CONTACT_NAME, MOBILE_NO, BRANCH_NAME,BANK_NAME,INSTRUMENT_TYPE,ORIGINAL_TAG,PR_ORIGINAL_TAG,INSTRUMENT_AMOUNT,CLIENT_CODE,ADDRESS,BUS_UNIT_DESC,CREATION_DATE,ISSUEDATE,AGENT_NAME,CLIENT_DESC,CLIENT_CODE,ADDRESS,PHONE,RECEIPT_NO,CREATED_BY,POLICYNO,INSTRUMENT_NUMBER,DOCUMENT_TYPE,ISSUE_COUNT,ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO,GDH_GROSS_PREMIUM,DRAWN_ON,ADVANCE_AMOUNT,RECEIVED_AMOUNT,INSTRUMENT_DATE,MASTER_REF_NO,KNOCKOFF_DATE,MOBILE_PHONE,EMAIL,PR_REF_NO,CITY_NAME,INSTRUMENT_DESCRIPTION " +
                                 "FROM( SELECT DISTINCT LISTAGG(CONTACT_NAME,', ') CONTACT_NAME,LISTAGG(MOBILE_NO,', ') MOBILE_NO, br.BRANCH_NAME,GBS.BANK_NAME,HDR.INSTRUMENT_TYPE,ORIGINAL_TAG,cl.CLIENT_CODE,hdr.INSTRUMENT_AMOUNT,nod5.DESCRIPTION INSTRUMENT_DESCRIPTION,EA.ADDRESS1 || ' ' || EA.ADDRESS2 ADDRESS,BUS_UNIT_DESC,hdr.CREATION_DATE,to_char(a.GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH +
                                 "') ISSUEDATE,agt.AGENT_NAME AGENT_NAME,CL.CLIENT_DESC,cl.PHONE,prd.RECEIPT_NO,HDR.CREATED_BY,prd.DOCUMENT_NO POLICYNO,INSTRUMENT_NUMBER,prd.DOCUMENT_TYPE,prd.ISSUE_COUNT,prd.ENDORSEMENT_NO,prd.GDH_DOC_REFERENCE_NO,TRIM(TO_CHAR(to_number(prd.GDH_GROSS_PREMIUM), '999,999,999,999,999')) GDH_GROSS_PREMIUM,hDR.DRAWN_ON,prd.ADVANCE_AMOUNT,prd.RECEIVED_AMOUNT,INSTRUMENT_DATE,a.MASTER_REF_NO,PR_ORIGINAL_TAG,hdr.KNOCKOFF_DATE,EA.MOBILE_PHONE,EA.EMAIL,hdr.PR_REF_NO,CCT.CITY_NAME" +
                                 "\r\n\t                                    FROM PROVISIONAL_RECEIPT_DETAIL_T prd" +
                                 "\r\n\t                                    INNER JOIN PROVISIONAL_RECEIPT_HEADER_T hdr ON prd.ORG_ID = hdr.Org_id AND prd.BRANCH_ID = hdr.BRANCH_ID AND prd.RECEIPT_NO = hdr.RECEIPT_NO AND prd.PR_YEAR = hdr.PR_YEAR AND prd.PR_MONTH = hdr.PR_MONTH" +
                                 "\r\n\t                                    INNER JOIN TK_DOC_HEADER_T a ON (a.org_id = prd.org_id AND a.BRANCH_ID = prd.branch_id AND a.GDH_DOC_REFERENCE_NO = prd.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = PRd.Document_type AND a.RECORD_TYPE = 'O')" +
                                 "\r\n\t                                    INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.PRODUCER_CODE)" +
                                 "\r\n\t                                    INNER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = HDR.ORG_ID AND CL.CLIENT_CODE = hdr.SL_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = prd.ORG_ID AND br.BANK_CODE = hdr.BANK_CODE AND br.BRANCH_CODE = HDR.BRANCH_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T BU ON BU.ORG_ID = hdr.ORG_ID AND BU.CLIENT_CODE = cl.CLIENT_CODE AND bu.BUS_UNIT_CODE = HDR.CLIENT_BRANCH_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT ON CT.ORG_ID = hdr.ORG_ID AND CT.CLIENT_CODE = cl.CLIENT_CODE AND CT.CONTACT_TYPE = 'P' AND CT.CATEGORY = 'P'" +
                                 "\r\n\t                                    LEFT OUTER JOIN ENTITY_ADDRESS_T EA ON EA.ORG_ID = hdr.ORG_ID AND EA.ENTITY_CODE = BU.BUS_UNIT_CODE AND ENTITY_TYPE = 'CLTBR'" +
                                 "\r\n\t                                    LEFT OUTER JOIN COUNTRY_CITY_T CCT ON EA.COUNTRY_CODE = CCT.COUNTRY_CODE AND EA.STATE_CODE = CCT.STATE_CODE AND CCT.CITY_CODE = EA.CITY_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GL_BANK_SETUP_T GBS ON GBS.ORG_ID = hdr.ORG_ID AND TO_CHAR(GBS.BANK_CODE) = hdr.DRAWN_ON_BANK" +
                                 "\r\n\t                                    LEFT OUTER JOIN ( SELECT K.APPLICATION_ID,K.ORG_ID,g.ABBREVIATION,g.DESCRIPTION FROM GEN_PARAM_SETUPHD_T k,GEN_PARAM_SETUP_DTL_T g" +
                                 "\r\n\t\t                                    WHERE" +
                                 "\r\n\t\t\t                                    k.ORG_ID = g.ORG_ID" +
                                 "\r\n\t\t\t                                    AND k.APPLICATION_ID = g.APPLICATION_ID" +
                                 "\r\n\t\t\t                                    AND k.SETUP_ID = g.SETUP_ID " +
                                 "\r\n                                                AND g.APPLICATION_ID = 11 " +
                                 "\r\n                                                AND K.SETUP_NAME = 'INSTRUMENT TYPE' ) nod5 ON" +
                                 "\r\n\t\t                                        (nod5.ORG_ID = a.org_id" +
                                 "\r\n\t\t\t                                    AND nod5.ABBREVIATION = HDR.INSTRUMENT_TYPE)" +
                                 "\r\n\t                                    WHERE" +
                                 "\r\n\t\t                                     prd.ORG_ID = '" + SqlLiteral(OrgId.ToString()) + "' AND HDR.BRANCH_ID = '" + SqlLiteral(BranchId.ToString()) + "' AND HDR.PR_REF_NO IN (" + builder + ") GROUP BY br.BRANCH_NAME,GBS.BANK_NAME,HDR.INSTRUMENT_TYPE,ORIGINAL_TAG,cl.CLIENT_CODE,hdr.INSTRUMENT_AMOUNT,nod5.DESCRIPTION,EA.ADDRESS1 || ' ' || EA.ADDRESS2,BUS_UNIT_DESC,hdr.CREATION_DATE,GDH_ISSUE_DATE ,agt.AGENT_NAME,CL.CLIENT_DESC,cl.PHONE,prd.RECEIPT_NO,HDR.CREATED_BY,prd.DOCUMENT_NO,INSTRUMENT_NUMBER,prd.DOCUMENT_TYPE,prd.ISSUE_COUNT,prd.ENDORSEMENT_NO,prd.GDH_DOC_REFERENCE_NO,prd.GDH_GROSS_PREMIUM,hDR.DRAWN_ON,prd.ADVANCE_AMOUNT,prd.RECEIVED_AMOUNT,INSTRUMENT_DATE,a.MASTER_REF_NO,PR_ORIGINAL_TAG,hdr.KNOCKOFF_DATE,EA.MOBILE_PHONE,EA.EMAIL,hdr.PR_REF_NO,CCT.CITY_NAME )";

                    // Detail data set: bank, bank branch and bank account are inner joins here, so
                    // receipts lacking any of them are left out. Rows are ordered by knock-off
                    // date, newest first. Within a date, RECEIPT_NO * 1 forces a numeric sort, so
                    // 10 comes before 9 instead of after it as text would. R.STATUS is wrapped
                    // with the DBSyntax.NVL expression and 'Pending' as its second argument.
                    string strQuery2 = "SELECT DISTINCT a.GDH_ISSUE_DATE ISSUEDATE,agt.AGENT_NAME AGENT_NAME,R.LAST_UPDATED_BY,R.RECEIPT_NO,CL.CLIENT_DESC,cl.ADDRESS,cl.PHONE,R.SL_TYPE,R.SL_CODE,bs.BANK_CODE,br.BRANCH_CODE,R.VOUCHER_TYPE,CL.CLIENT_DESC SL_DESC,R.KNOCKOFF_DATE KODATE_AS_DATE,to_char(R.KNOCKOFF_DATE, 'DD-MM-yyyy') KNOCKOFF_DATE,bs.BANK_NAME,br.BRANCH_NAME,ba.ACCOUNT_TITLE,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,to_char(R.INSTRUMENT_DATE, 'DD-MM-yyyy') INSTRUMENT_DATE,R.LOCK_CHECK,R.ORG_ID,R.BRANCH_ID,R.INSTRUMENT_AMOUNT,hdr.RECEIPT_NO," + DBSyntax.NVL +
                                 "(R.STATUS, 'Pending') STATUS,a.MASTER_REF_NO,hdr.RECEIVED_AMOUNT" +
                                 "\r\n\t\t\t\t\t\t\t   FROM PROVISIONAL_RECEIPT_HEADER_T R" +
                                 "\r\n\t\t\t\t\t\t\t\tINNER JOIN PROVISIONAL_RECEIPT_DETAIL_T hdr ON r.ORG_ID = hdr.Org_id AND r.BRANCH_ID = hdr.BRANCH_ID AND r.RECEIPT_NO = hdr.RECEIPT_NO AND r.PR_MONTH = hdr.PR_MONTH AND r.PR_YEAR = hdr.PR_YEAR" +
                                 "\r\n\t\t\t\t\t\t\t\tINNER JOIN GL_BANK_SETUP_T bs ON bs.ORG_ID = R.ORG_ID AND bs.BANK_CODE = R.BANK_CODE" +
                                 "\r\n\t\t\t\t\t\t\t\tINNER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = R.ORG_ID AND br.BANK_CODE = R.BANK_CODE AND br.BRANCH_CODE = R.BRANCH_CODE" +
                                 "\r\n\t\t\t\t\t\t\t\tINNER JOIN Gl_BANK_ACCOUNT_T ba ON ba.ORG_ID = R.ORG_ID AND ba.BANK_CODE = R.BANK_CODE AND ba.BRANCH_CODE = R.BRANCH_CODE AND BA.ACCOUNT_CODE = r.bank_account" +
                                 "\r\n\t\t\t\t\t\t\t\tLEFT OUTER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = R.ORG_ID AND CL.CLIENT_CODE = R.SL_CODE" +
                                 "\r\n\t\t\t\t\t\t\t\tLEFT OUTER JOIN TK_DOC_HEADER_T a ON (a.org_id = hdr.org_id AND a.BRANCH_ID = hdr.branch_id AND a.GDH_DOC_REFERENCE_NO = hdr.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = hdr.Document_type AND a.RECORD_TYPE = 'O')" +
                                 "\r\n\t\t\t\t\t\t\t\tLEFT OUTER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.PRODUCER_CODE)" +
                                 "\r\n\t\t\t\t\t\t\t\tWHERE  R.ORG_ID = '" + SqlLiteral(OrgId) + "' AND R.BRANCH_ID = '" + SqlLiteral(BranchId) + "' AND R.PR_REF_NO IN(" + builder + ") ORDER BY R.KNOCKOFF_DATE DESC,R.RECEIPT_NO * 1 DESC";

                    // The names DataSet1 and DataSet2 are what the chosen RDLC layout binds to;
                    // the table names only label the DataTables.
                    ReportDataSource dataSource1 = GetDataSet(strQuery1, "DataSet1", "ProvisioanHD");
                    ReportDataSource dataSource2 = GetDataSet(strQuery2, "DataSet2", "PROVISIONDT");


                    ReportViewer1.Visible = true;
                    ReportViewer1.LocalReport.Refresh();

                    // OR value Y selects the official layout and GL the provisional one. Any other
                    // value leaves ReportPath as it was before this point, and the same value is
                    // still passed as the OR parameter.
                    if (textOR == "Y")
                    {
                        ReportViewer1.LocalReport.ReportPath = Server.MapPath("OfficialReport.rdlc");
                    }

                    if (textOR == "GL")
                    {
                        ReportViewer1.LocalReport.ReportPath = Server.MapPath("ProvisionalReport.rdlc");
                    }




                    // Both slots are always filled before SetParameters, because the layouts are
                    // given exactly the OR and AmountNarration values.
                    ReportParameter[] parameters = new ReportParameter[2];
                    parameters[0] = new ReportParameter("OR", textOR);
                    DataTable dt = (DataTable)dataSource1.Value;
                    if (dt.Rows.Count > 0)
                    {
                        // The narration comes from the first header row only, so a bulk print of
                        // several receipts shows that one amount in words. Per-row wording is in
                        // the AMOUNT_NARRATION column added by GetDataSet.
                        parameters[1] = new ReportParameter("AmountNarration", new SalarySlipService().ConvertNumbertoWords(Convert.ToInt32(Math.Truncate(Convert.ToDecimal(dt.Rows[0]["INSTRUMENT_AMOUNT"])))));
                    }
                    else
                    {
                        // With no header rows the parameter still gets a value of four spaces, so
                        // the report always receives AmountNarration.
                        parameters[1] = new ReportParameter("AmountNarration", "    ");
                    }

                    ReportViewer1.LocalReport.SetParameters(parameters);

                    ReportViewer1.LocalReport.DataSources.Add(dataSource1);
                    ReportViewer1.LocalReport.DataSources.Add(dataSource2);

                    // The handler is attached after the data sources are added; it runs when a
                    // subreport in the layout asks for data, once per subreport instance.
                    ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetRecords);

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }
        /// <summary>
        /// Supplies each subreport's data: it reads the subreport's PR_REF_NO parameter and answers
        /// with the single-reference rows under the name DataSet1.
        /// </summary>
        private void GetRecords(object sender, SubreportProcessingEventArgs e)
        {
            try
            {
                // Only the first value of the parameter is used, and a subreport without a
                // PR_REF_NO parameter makes this lookup throw.
                string Acc = e.Parameters["PR_REF_NO"].Values[0];
                DataTable dt = GetRecords(Acc);

                // The subreport layout must declare a data set named DataSet1, separate from the
                // main report's DataSet1.
                ReportDataSource ds = new ReportDataSource("DataSet1", dt);
                e.DataSources.Add(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs the header query for one reference instead of the IN list. Org and branch come
        /// again from the posted form, since the page keeps no fields between calls.
        /// </summary>
        private DataTable GetRecords(string PR_REF_NO)
        {
            try
            {
                int count = 0;
                string BulkData = Request.Form["BulkData"];
                // The same requirement as in Page_Load holds here: a missing OrgId or BranchId
                // throws before any query is built.
                string OrgId = Request.Form["OrgId"].ToString();
                string BranchId = Request.Form["BranchId"].ToString();
                string textOR = Request.Form["OR"];


                // Apart from its WHERE clause, this text matches the header query in Page_Load, so
                // a change to the column list or joins there needs the same change here to keep
                // the subreport in step.
                string strQuery1 = "SELECT CONTACT_NAME, MOBILE_NO, BRANCH_NAME,BANK_NAME,INSTRUMENT_TYPE,ORIGINAL_TAG,PR_ORIGINAL_TAG,INSTRUMENT_AMOUNT,CLIENT_CODE,ADDRESS,BUS_UNIT_DESC,CREATION_DATE,ISSUEDATE,AGENT_NAME,CLIENT_DESC,CLIENT_CODE,ADDRESS,PHONE,RECEIPT_NO,CREATED_BY,POLICYNO,INSTRUMENT_NUMBER,DOCUMENT_TYPE,ISSUE_COUNT,ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO,GDH_GROSS_PREMIUM,DRAWN_ON,ADVANCE_AMOUNT,RECEIVED_AMOUNT,INSTRUMENT_DATE,MASTER_REF_NO,KNOCKOFF_DATE,MOBILE_PHONE,EMAIL,PR_REF_NO,CITY_NAME,INSTRUMENT_DESCRIPTION " +
                                 "FROM( SELECT DISTINCT LISTAGG(CONTACT_NAME,', ') CONTACT_NAME,LISTAGG(MOBILE_NO,', ') MOBILE_NO, br.BRANCH_NAME,GBS.BANK_NAME,HDR.INSTRUMENT_TYPE,ORIGINAL_TAG,cl.CLIENT_CODE,hdr.INSTRUMENT_AMOUNT,nod5.DESCRIPTION INSTRUMENT_DESCRIPTION,EA.ADDRESS1 || ' ' || EA.ADDRESS2 ADDRESS,BUS_UNIT_DESC,hdr.CREATION_DATE,to_char(a.GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH +
                                 "') ISSUEDATE,agt.AGENT_NAME AGENT_NAME,CL.CLIENT_DESC,cl.PHONE,prd.RECEIPT_NO,HDR.CREATED_BY,prd.DOCUMENT_NO POLICYNO,INSTRUMENT_NUMBER,prd.DOCUMENT_TYPE,prd.ISSUE_COUNT,prd.ENDORSEMENT_NO,prd.GDH_DOC_REFERENCE_NO,TRIM(TO_CHAR(to_number(prd.GDH_GROSS_PREMIUM), '999,999,999,999,999')) GDH_GROSS_PREMIUM,hDR.DRAWN_ON,prd.ADVANCE_AMOUNT,prd.RECEIVED_AMOUNT,INSTRUMENT_DATE,a.MASTER_REF_NO,PR_ORIGINAL_TAG,hdr.KNOCKOFF_DATE,EA.MOBILE_PHONE,EA.EMAIL,hdr.PR_REF_NO,CCT.CITY_NAME" +
                                 "\r\n\t                                    FROM PROVISIONAL_RECEIPT_DETAIL_T prd" +
                                 "\r\n\t                                    INNER JOIN PROVISIONAL_RECEIPT_HEADER_T hdr ON prd.ORG_ID = hdr.Org_id AND prd.BRANCH_ID = hdr.BRANCH_ID AND prd.RECEIPT_NO = hdr.RECEIPT_NO AND prd.PR_YEAR = hdr.PR_YEAR AND prd.PR_MONTH = hdr.PR_MONTH" +
                                 "\r\n\t                                    INNER JOIN TK_DOC_HEADER_T a ON (a.org_id = prd.org_id AND a.BRANCH_ID = prd.branch_id AND a.GDH_DOC_REFERENCE_NO = prd.GDH_DOC_REFERENCE_NO AND a.DOCUMENT_TYPE = PRd.Document_type AND a.RECORD_TYPE = 'O')" +
                                 "\r\n\t                                    INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.PRODUCER_CODE)" +
                                 "\r\n\t                                    INNER JOIN GLAS_CLIENT_SETUP_T CL ON CL.ORG_ID = HDR.ORG_ID AND CL.CLIENT_CODE = hdr.SL_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br ON br.ORG_ID = prd.ORG_ID AND br.BANK_CODE = hdr.BANK_CODE AND br.BRANCH_CODE = HDR.BRANCH_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T BU ON BU.ORG_ID = hdr.ORG_ID AND BU.CLIENT_CODE = cl.CLIENT_CODE AND bu.BUS_UNIT_CODE = HDR.CLIENT_BRANCH_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT ON CT.ORG_ID = hdr.ORG_ID AND CT.CLIENT_CODE = cl.CLIENT_CODE AND CT.CONTACT_TYPE = 'P' AND CT.CATEGORY = 'P'" +
                                 "\r\n\t                                    LEFT OUTER JOIN ENTITY_ADDRESS_T EA ON EA.ORG_ID = hdr.ORG_ID AND EA.ENTITY_CODE = BU.BUS_UNIT_CODE AND ENTITY_TYPE = 'CLTBR'" +
                                 "\r\n\t                                    LEFT OUTER JOIN COUNTRY_CITY_T CCT ON EA.COUNTRY_CODE = CCT.COUNTRY_CODE AND EA.STATE_CODE = CCT.STATE_CODE AND CCT.CITY_CODE = EA.CITY_CODE" +
                                 "\r\n\t                                    LEFT OUTER JOIN GL_BANK_SETUP_T GBS ON GBS.ORG_ID = hdr.ORG_ID AND TO_CHAR(GBS.BANK_CODE) = hdr.DRAWN_ON_BANK" +
                                 "\r\n\t                                    LEFT OUTER JOIN ( SELECT K.APPLICATION_ID,K.ORG_ID,g.ABBREVIATION,g.DESCRIPTION FROM GEN_PARAM_SETUPHD_T k,GEN_PARAM_SETUP_DTL_T g" +
                                 "\r\n\t\t                                    WHERE" +
                                 "\r\n\t\t\t                                    k.ORG_ID = g.ORG_ID" +
                                 "\r\n\t\t\t                                    AND k.APPLICATION_ID = g.APPLICATION_ID" +
                                 "\r\n\t\t\t                                    AND k.SETUP_ID = g.SETUP_ID " +
                                 "\r\n                                                AND g.APPLICATION_ID = 11 " +
                                 "\r\n                                                AND K.SETUP_NAME = 'INSTRUMENT TYPE' ) nod5 ON" +
                                 "\r\n\t\t                                        (nod5.ORG_ID = a.org_id" +
                                 "\r\n\t\t\t                                    AND nod5.ABBREVIATION = HDR.INSTRUMENT_TYPE)" +
                                 "\r\n\t                                    WHERE" +
                                 "\r\n\t\t                                     prd.ORG_ID = '" + SqlLiteral(OrgId.ToString()) + "' AND HDR.BRANCH_ID = '" + SqlLiteral(BranchId.ToString()) + "' AND HDR.PR_REF_NO = '" + SqlLiteral(PR_REF_NO) + "' GROUP BY br.BRANCH_NAME,GBS.BANK_NAME,HDR.INSTRUMENT_TYPE,ORIGINAL_TAG,cl.CLIENT_CODE,hdr.INSTRUMENT_AMOUNT,nod5.DESCRIPTION,EA.ADDRESS1 || ' ' || EA.ADDRESS2,BUS_UNIT_DESC,hdr.CREATION_DATE,GDH_ISSUE_DATE ,agt.AGENT_NAME,CL.CLIENT_DESC,cl.PHONE,prd.RECEIPT_NO,HDR.CREATED_BY,prd.DOCUMENT_NO,INSTRUMENT_NUMBER,prd.DOCUMENT_TYPE,prd.ISSUE_COUNT,prd.ENDORSEMENT_NO,prd.GDH_DOC_REFERENCE_NO,prd.GDH_GROSS_PREMIUM,hDR.DRAWN_ON,prd.ADVANCE_AMOUNT,prd.RECEIVED_AMOUNT,INSTRUMENT_DATE,a.MASTER_REF_NO,PR_ORIGINAL_TAG,hdr.KNOCKOFF_DATE,EA.MOBILE_PHONE,EA.EMAIL,hdr.PR_REF_NO,CCT.CITY_NAME )";

                // Unlike GetDataSet, no AMOUNT_NARRATION or ReportType column is added, so the
                // subreport sees only the queried columns.
                DataTable dt = DB.ExecuteQuery(strQuery1);
                dt.AcceptChanges();

                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }



        }
    }
}
