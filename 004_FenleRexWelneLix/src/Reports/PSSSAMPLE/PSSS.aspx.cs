/*
 * Builds a report page from one fixed query over the document header, beneficiary, client,
 * sub-product and loading tables. On the first request, Page_Load writes the query. GetDataSet
 * runs it through DB.ExecuteQuery and wraps the table as a named report data source. Page_Load
 * then points the viewer at the report file and attaches that source. GetDataSet clears the
 * viewer's sources as a side effect, so it must run before the Add.
 */
namespace FenleRex.WelneLix.Reports.PSSSAMPLE
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    using FenleRex.DordaTia.Utils;

    using Microsoft.Reporting.WebForms;

    public class PSSS : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Returns a data source whose Name has to match the dataset name used by the report
        /// definition. The source is not attached to the viewer here; the caller adds it.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dataTable = DB.ExecuteQuery(query);
            dataTable.TableName = DataTableName;
            dataTable.AcceptChanges();

            ReportDataSource reportDataSource = new ReportDataSource();
            // Empties the viewer's sources on every call. A caller binding several sources must
            // fetch them all before adding any, or earlier ones are lost.
            ReportViewer1.LocalReport.DataSources.Clear();
            reportDataSource.Name = DataSetName;
            reportDataSource.Value = dataTable;

            return reportDataSource;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built and bound only on the first load, not on postbacks.
            if (!Page.IsPostBack)
            {
                // Contribution_Payable annualises the modal amount by payment mode. For example,
                // mode M with 150 gives round(150*12) = 1800, and any other mode just rounds the
                // modal amount. Maturity_date adds 12*POLICY_TERM months to COMM_DATE, so a
                // 10-year term adds 120 months. DISTINCT drops only exact duplicate rows from the
                // beneficiary and loading joins.
                string queryMasterProposal = @"select DISTINCT 
b.beneficiary_name Beneficiary,
a.BASIC_CONTRIBUTION Basic_Contribution,
a.CURRENCY_CODE Currrency, 
a.MASTER_REF_NO Membership_NUM, 
a.SUM_COVERED Basic_Sum_Covered,
c.CLIENT_DESC Covered_Person,
c.AGE ,
to_char(c.CREATION_DATE,'dd-mm-yyyy') Membership_Date,
case 
when a.PAYMENT_MODE='A' then  round(a.TOTAL_CONTRIBUTION_MODAL *1)
when a.PAYMENT_MODE='M' then  round(a.TOTAL_CONTRIBUTION_MODAL *12)
when a.PAYMENT_MODE='H' then  round(a.TOTAL_CONTRIBUTION_MODAL *2)
when a.PAYMENT_MODE='Q' then  round(a.TOTAL_CONTRIBUTION_MODAL *4)
else round(a.TOTAL_CONTRIBUTION_MODAL)
	end as Contribution_Payable,
TO_CHAR(add_months(COMM_DATE,12*POLICY_TERM),'dd-mm-yyyy')  maturity_date,
CASE 
WHEN loading_type='CTRY' then 'Residential Class'
WHEN loading_type='AL' then 'Additional Loading'
WHEN loading_type='RT' then 'Extra Mortality'
WHEN loading_type='OC' then 'Occupational Class'
END as Occupational_Extra_Premium,
d.DESCRIPTION  Plan,
e.loading_contribution Sum_Covered

from IL_DOC_HEADER_T a

inner join  IL_DOC_BENEFICIARY_T b on b.ORG_ID =a.ORG_ID and b.BRANCH_ID =a.BRANCH_ID and b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
and b.SUB_PRODUCT_CODE =a.SUB_PRODUCT_CODE and b.TAKAFUL_TYPE =a.TAKAFUL_TYPE and b.DOCUMENT_TYPE =a.DOCUMENT_TYPE  
and b.DOCUMENT_NO =a.DOCUMENT_NO and b.RECORD_TYPE  =a.RECORD_TYPE and b.DOCUMENT_YEAR = a.DOCUMENT_YEAR and b.ISSUE_COUNT =a.ISSUE_COUNT 
and b.ENDORSEMENT_NO = a.ENDORSEMENT_NO and b.APPLICATION_ID = a.APPLICATION_ID 

inner join IL_DOC_CLIENT_T c on c.ORG_ID =a.ORG_ID and c.BRANCH_ID =a.BRANCH_ID and c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
and c.SUB_PRODUCT_CODE =a.SUB_PRODUCT_CODE and c.TAKAFUL_TYPE =a.TAKAFUL_TYPE and c.DOCUMENT_TYPE =a.DOCUMENT_TYPE  
and c.DOCUMENT_NO =a.DOCUMENT_NO and c.RECORD_TYPE  =a.RECORD_TYPE and c.DOCUMENT_YEAR = a.DOCUMENT_YEAR and c.ISSUE_COUNT =a.ISSUE_COUNT 
and c.ENDORSEMENT_NO = a.ENDORSEMENT_NO and c.APPLICATION_ID = a.APPLICATION_ID 

inner join glas_sub_product_setup_t d ON  d.ORG_ID =a.ORG_ID and d.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
and d.SUB_PRODUCT_CODE =a.SUB_PRODUCT_CODE
and d.APPLICATION_ID = a.APPLICATION_ID

inner join TK_ILL_DOC_LOADING e on e.ORG_ID =a.ORG_ID and e.BRANCH_ID =a.BRANCH_ID and e.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
and e.SUB_PRODUCT_CODE =a.SUB_PRODUCT_CODE and e.TAKAFUL_TYPE =a.TAKAFUL_TYPE and e.DOCUMENT_TYPE =a.DOCUMENT_TYPE  
and e.DOCUMENT_NO =a.DOCUMENT_NO and e.RECORD_TYPE  =a.RECORD_TYPE and e.DOCUMENT_YEAR = a.DOCUMENT_YEAR and e.ISSUE_COUNT =a.ISSUE_COUNT 
and e.ENDORSEMENT_NO = a.ENDORSEMENT_NO and e.APPLICATION_ID = a.APPLICATION_ID
WHERE a.MASTER_REF_NO='IL/2022/P/00297' ";

                ReportDataSource reportDSMasterProposal = GetDataSet(queryMasterProposal, "PSSS", "PSSS");

                ReportViewer1.Visible = true;
                // The relative path is resolved against this page's own folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../PSSSAMPLE/PSSS.rdlc");
                ReportViewer1.LocalReport.DataSources.Add(reportDSMasterProposal);
            }
        }
    }
}
