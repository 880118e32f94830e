/*
 * Lists benefit installment rows for documents whose issue date and installment post date both
 * fall in a posted date range. On the first request, Page_Load reads DateFrom and DateTo and runs
 * one query that joins document headers through insured items, installments, insured and document
 * benefits, benefit setup and client setup. It binds the rows as GLDataExtract and passes both
 * dates as report parameters to ReportHelper.PrepareReport, using the Reportmodel and DataSources
 * fields. Exceptions on this path are not caught in this method.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Reports.GLDataExtractwithReTakaful
{
    public partial class GLDataExtractwithReTakaful : System.Web.UI.Page
    {
        /// <summary>
        /// ASP.NET builds a new page instance for each request, so these fields start empty every
        /// time and only gather state for one Page_Load run.
        /// </summary>
        List<ReportDataSource> DataSources = new List<ReportDataSource>();

        RdlcReportModel Reportmodel = new RdlcReportModel();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                string DateFrom = Request.Form["DateFrom"].ToString();
                // DateFromTo holds the DateTo form value, and a missing field makes ToString
                // throw.
                string DateFromTo = Request.Form["DateTo"].ToString();

                // All joins are inner, so a row appears only when every table matches on the full
                // document key, giving one row per installment of each benefit of each item. The
                // WHERE keeps original issues (endorsement 0) and endorsements that have an
                // alteration type. Both dates must lie in the range, inclusive, so a policy issued
                // inside it but posted after DateTo is left out. The dates are quoted text with
                // quotes doubled, so the database must convert the posted strings, and the --
                // lines are SQL comments it ignores.
                string SQLQuery = $@" SELECT CL.CLIENT_DESC,
                dh.master_ref_no POLICYNO,
                dh.alteration_type,
                dh.record_type,
                i.item_No,
                i.first_name,
                i.cnic_no,
                TO_CHAR(i.date_of_birth,'{DateFormats.DD_MON_YYYY_DASH}') date_of_birth,
                i.age,
                TO_CHAR(dh.gdh_comm_date,'{DateFormats.DD_MON_YYYY_DASH}') POLICYSTARTDATE,
                TO_CHAR(dh.gdh_expiry_date,'{DateFormats.DD_MON_YYYY_DASH}') POLICYENDDATE,
                TO_CHAR(i.effective_date,'{DateFormats.DD_MON_YYYY_DASH}') CONTRACTSTARTDATE,
                TO_CHAR(dh.gdh_expiry_date,'{DateFormats.DD_MON_YYYY_DASH}') CONTRACTENDDATE,
                dh.payment_mode,
                dh.endorsement_no,
                b.LOADING_PERCENT,
                ib.BENEFIT_CODE,
                bs.BENEFIT_DESC,
                b.BENEFIT_TYPE,
                ibs.SUM_ASSURED,
                ibs.NET_RATE,
                ibs.GROSS_RATE,
                ibs.RETENTION_SA,
                ibs.QUOTA_SHARE_SA,
                ib.SERIAL_NO installment_no,
                TO_CHAR(ib.DUE_DATE,'{DateFormats.DD_MON_YYYY_DASH}') inst_date_from,
                TO_CHAR(ib.PERIOD_END_DATE,'{DateFormats.DD_MON_YYYY_DASH}') inst_date_to,
                ib.INSTALLMENT_DAYS,
                ib.GROSS_CONTRIBUTION,
                ib.WAKALA_AMOUNT,
                ib.SPECIAL_DISCOUNT,
                ib.GROSS_CONT_AFTER_DISC,
                ib.QUOTA_SHARE_CONTRIBUTION,
                ib.OSF,
                ib.PTF,
                ib.POSTING_TAG,
                ib.POST_USER,
                TO_CHAR(ib.POST_DATE,'{DateFormats.DD_MON_YYYY_DASH}') post_date
                FROM tk_doc_header_t dh
                INNER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (dh.org_id = i.org_id AND dh.branch_id = i.branch_id AND dh.product_code = i.product_code AND dh.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE AND dh.TAKAFUL_TYPE = i.TAKAFUL_TYPE AND dh.DOCUMENT_TYPE = i.DOCUMENT_TYPE AND dh.DOCUMENT_NO = i.DOCUMENT_NO AND dh.record_type = i.record_type AND dh.DOCUMENT_YEAR = i.DOCUMENT_YEAR AND dh.ISSUE_COUNT = i.ISSUE_COUNT AND dh.ENDORSEMENT_NO = i.ENDORSEMENT_NO AND dh.APPLICATION_ID = i.APPLICATION_ID)
                INNER JOIN GLAS_DOC_ITEM_BENEFIT_INSTMT_T ib ON (i.org_id = ib.org_id AND i.branch_id = ib.branch_id AND i.product_code = ib.product_code AND i.SUB_PRODUCT_CODE = ib.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = ib.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = ib.DOCUMENT_TYPE AND i.DOCUMENT_NO = ib.DOCUMENT_NO AND i.record_type = ib.record_type AND i.DOCUMENT_YEAR = ib.DOCUMENT_YEAR AND i.ISSUE_COUNT = ib.ISSUE_COUNT AND i.ENDORSEMENT_NO = ib.ENDORSEMENT_NO AND i.APPLICATION_ID = ib.APPLICATION_ID AND i.item_no = ib.item_no)
                INNER JOIN GLAS_DOC_INSURED_BENEFIT_T ibs ON (ib.org_id = ibs.org_id AND ib.branch_id = ibs.branch_id AND ib.product_code = ibs.product_code AND ib.SUB_PRODUCT_CODE = ibs.SUB_PRODUCT_CODE AND ib.TAKAFUL_TYPE = ibs.TAKAFUL_TYPE AND ib.DOCUMENT_TYPE = ibs.DOCUMENT_TYPE AND ib.DOCUMENT_NO = ibs.DOCUMENT_NO AND ib.record_type = ibs.record_type AND ib.DOCUMENT_YEAR = ibs.DOCUMENT_YEAR AND ib.ISSUE_COUNT = ibs.ISSUE_COUNT AND ib.ENDORSEMENT_NO = ibs.ENDORSEMENT_NO AND ib.APPLICATION_ID = ibs.APPLICATION_ID AND ib.item_no = ibs.item_no AND ib.benefit_code = ibs.benefit_code)
         INNER JOIN GLAS_DOC_BENEFIT_T b
            ON (    ibs.org_id = b.org_id
                AND ibs.branch_id = b.branch_id
                AND ibs.product_code = b.product_code
                AND ibs.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                AND ibs.TAKAFUL_TYPE = b.TAKAFUL_TYPE
                AND ibs.DOCUMENT_TYPE = b.DOCUMENT_TYPE
                AND ibs.DOCUMENT_NO = b.DOCUMENT_NO
                AND ibs.record_type = b.record_type
                AND ibs.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                AND ibs.ISSUE_COUNT = b.ISSUE_COUNT
                AND ibs.ENDORSEMENT_NO = b.ENDORSEMENT_NO
                AND ibs.APPLICATION_ID = b.APPLICATION_ID
                AND ibs.benefit_code = b.benefit_code)
         INNER JOIN GLAS_BENEFIT_SETUP_T bs
            ON (bs.org_id = b.org_id and bs.application_id=b.application_id AND bs.benefit_code = b.benefit_code )
         INNER JOIN GLAS_CLIENT_SETUP_T cl
            ON (dh.org_id=cl.org_id and dh.pps_party_code = cl.client_code)
   WHERE     (dh.endorsement_no = 0 OR dh.alteration_type IS NOT NULL)  
--         AND dh.document_no = 1
--         AND DH.document_type = 'P'
--         and dh.DOCUMENT_YEAR=2022 
--         and dh.endorsement_no=0
--         AND i.item_no = 1281
            and trunc(dh.gdh_issue_date) between '{DateFrom.Replace("'", "''")}' and '{DateFromTo.Replace("'", "''")}'
            and trunc(ib.post_date) between '{DateFrom.Replace("'", "''")}' and '{DateFromTo.Replace("'", "''")}'
ORDER BY dh.master_ref_no,dh.endorsement_no , i.item_no, ib.benefit_code
 ";

                // Rows arrive ordered by policy reference, endorsement, item and benefit.
                DataTable dt = DB.ExecuteQuery(SQLQuery);

                // GLDataExtract must match the dataset name in the RDLC.
                DataSources.Add(ReportHelper.GetDataSet(dt, "GLDataExtract"));

                // Set on the viewer itself and resolved relative to this page's folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../GLDataExtractwithReTakaful/GLDataExtractwithReTakaful.rdlc");
                List<ReportParameter> param = new List<ReportParameter>();

                // The raw form strings are passed, so the report shows the range as entered, and
                // the names must match the RDLC parameters.
                param.Add(new ReportParameter("DateFrom", DateFrom));
                param.Add(new ReportParameter("DateTo", DateFromTo));

                Reportmodel.DataSources = DataSources;
                Reportmodel.ReportParameters = param.ToArray();
                // ReportHelper receives the collected data sources and parameters.
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1);



            }
        }
    }
}
