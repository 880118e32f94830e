/*
 * Builds a periodic screening list and renders it in ReportViewer1 on the first, non-postback
 * load. One SQL text unions two sets of people: clients on policy documents issued within the
 * posted date range, and directors from the director setup table. A second query loads the
 * organization row for the posted OrgId. Both tables become named RDLC data sources, and the dates
 * and the organization's image path become report parameters. Any failure is logged and written to
 * the response instead of the report.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.IL_PeriodicScreening
{
    public partial class IL_PeriodicScreeningReport : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                var reportDS = new List<ReportDataSource>();

                var header = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // Both dates are posted as text and must be in DD-MM-YYYY form, because the WHERE
                // clause parses them with that mask.
                string DateFrom = Request.Form["ddlDateFrom"].ToString();
                string DateTo = Request.Form["ddlDateTo"].ToString();
                string OrgId = Request.Form["OrgId"].ToString();
                // Grouping by all person, address and commencement-date columns makes MAX give one
                // row per such combination. That row carries the highest endorsement number among
                // the matching headers.
                var strQuery = new StringBuilder(@"  SELECT DISTINCT max(IDH.ENDORSEMENT_NO) AS Max_Endorsement,");


                strQuery.Append(@" NVL(a.first_name, '') || ' ' || NVL(a.middle_name, '') || ' ' || NVL(a.last_name,'') AS Name,
                                NVL(b.FATHER_NAME, '') AS FatherName,
                                TO_CHAR(b.DOB, 'DD-MM-YYYY' ) AS DOB,
                                b.CNIC_NO AS CNIC,");

                //Address is picked from Address Tab.
                strQuery.Append(@" CASE WHEN c.CURRENT_ADDRESS = 'Y' THEN c.address_description ELSE c.CURRENT_ADDRESS_DESC END Address,");

                // These constant columns repeat in the director half of the UNION, which needs the
                // same column count and order in both SELECTs.
                strQuery.Append(@"'1' AS Candidate_Match_Type, 
                                'UNSC, NACTA4, NACTA1,PEP, PEPPAK, SROs' AS Search_Sources, 
                                '1' AS Identification_Number_Type,");
                strQuery.Append(@" NVL(ci.city_name,'') AS City,NVL(con.country_desc,'') AS Country,
                                to_char(IDH.COMM_DATE,'DD-MM-YYYY') AS ISSUE_DATE
                                FROM IL_DOC_HEADER_T IDH");

                //Issue Date == Commencement Date
                strQuery.Append(@" LEFT JOIN IL_DOC_CLIENT_T a ON (IDH.ORG_ID = a.ORG_ID
                                AND IDH.BRANCH_ID = a.BRANCH_ID AND IDH.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
                                AND IDH.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND IDH.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                AND IDH.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND IDH.DOCUMENT_NO = a.DOCUMENT_NO 
                                AND IDH.RECORD_TYPE = a.RECORD_TYPE AND IDH.DOCUMENT_YEAR = a.DOCUMENT_YEAR 
                                AND IDH.ISSUE_COUNT = a.ISSUE_COUNT AND IDH.ENDORSEMENT_NO = a.ENDORSEMENT_NO 
                                AND IDH.APPLICATION_ID = a.APPLICATION_ID AND IDH.CLIENT_CODE = a.CLIENT_CODE)");

                // Personal details join on every key column of the client row, so they follow that
                // row's endorsement and client code.
                strQuery.Append(@" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T b ON (b.ORG_ID = a.ORG_ID
                                AND b.BRANCH_ID = a.BRANCH_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
                                AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND b.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                AND b.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND b.DOCUMENT_NO = a.DOCUMENT_NO 
                                AND b.RECORD_TYPE = a.RECORD_TYPE AND b.DOCUMENT_YEAR = a.DOCUMENT_YEAR 
                                AND b.ISSUE_COUNT = a.ISSUE_COUNT AND b.ENDORSEMENT_NO = a.ENDORSEMENT_NO 
                                AND b.APPLICATION_ID = a.APPLICATION_ID AND b.CLIENT_CODE = a.CLIENT_CODE)");

                //Address type 2 means correspondence address.
                strQuery.Append(@" LEFT JOIN IL_DOC_ADDRESS_T c ON (c.ORG_ID = a.ORG_ID
                                AND c.BRANCH_ID = a.BRANCH_ID AND c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
                                AND c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND c.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                AND c.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND c.DOCUMENT_NO = a.DOCUMENT_NO 
                                AND c.RECORD_TYPE = a.RECORD_TYPE AND c.DOCUMENT_YEAR = a.DOCUMENT_YEAR 
                                AND c.ISSUE_COUNT = a.ISSUE_COUNT AND c.ENDORSEMENT_NO = a.ENDORSEMENT_NO 
                                AND c.APPLICATION_ID = a.APPLICATION_ID AND c.CLIENT_CODE = a.CLIENT_CODE AND c.ADDRESS_TYPE = 2)");

                // The city match needs the country, state and city codes to agree; without a
                // correspondence address row, both the city and country lookups find nothing.
                strQuery.Append(@" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = c.country_code AND ci.STATE_CODE = c.state_code
                                        AND ci.CITY_CODE = c.city_code)");
                strQuery.Append(@" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = c.country_code)");

                // Only policy documents ('P') count, and the issue date is compared by day,
                // inclusive of both ends. Quotes in the inputs are doubled so they stay inside the
                // SQL literals. A value that does not fit the mask makes to_date fail, and the
                // catch block reports it.
                strQuery.Append(@" WHERE IDH.DOCUMENT_TYPE = 'P' AND trunc(IDH.ISSUE_DATE) BETWEEN to_date('" + DateFrom.Replace("'", "''") + @"' ,'DD-MM-YYYY') 
                                    AND to_date('" + DateTo.Replace("'", "''") + @"' , 'DD-MM-YYYY')");

                strQuery.Append(@" GROUP BY a.first_name,a.middle_name,a.last_name,b.FATHER_NAME,b.DOB,b.CNIC_NO,
                                c.CURRENT_ADDRESS,c.address_description, c.CURRENT_ADDRESS_DESC,ci.city_name,con.country_desc,IDH.COMM_DATE");

                //Directors will always be from 05-HQ.
                strQuery.Append(@" UNION ");
                // Director rows have no endorsement or issue date, so those columns are NULL. The
                // numeric CNIC is formatted with a thirteen-zero mask, which left-pads it with
                // zeros. UNION drops rows that are identical across both halves.
                strQuery.Append(@" SELECT NULL AS Max_Endorsement, a.DIRECTOR_NAME Name, a.FATHER_HUSBAND_NAME AS FatherName, TO_CHAR(TRUNC(a.DIRECTOR_DOB),'DD-MM-YYYY') AS DOB, 
                                TO_CHAR(a.DIRECTOR_CNIC,'0000000000000') AS CNIC, a.ADDRESS AS Address, '1' AS Candidate_Match_Type, 'UNSC, NACTA4, NACTA1,PEP, PEPPAK, SROs' AS Search_Sources, 
                                '1' AS Identification_Number_Type, NVL(ci.city_name, '') AS City, NVL(con.country_desc, '') AS Country, NULL AS ISSUE_DATE ");

                // Directors are not filtered by the date range, so they appear in every run.
                strQuery.Append(@" from CLIENT_DIRECTOR_SETUP_T a");

                strQuery.Append(@" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = a.country_code AND ci.STATE_CODE = a.state_code
                                        AND ci.CITY_CODE = a.city_code) ");
                strQuery.Append(@" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = a.country_code) ");

                strQuery.Append(@" WHERE a.ORG_ID= 5");

                var strQuery2 = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");

                // A non-numeric OrgId produces "org_id = NULL", which matches no row. The empty
                // table then makes Rows[0] below throw into the catch block.
                strQuery2.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + (long.TryParse(OrgId, out long orgIdValue) ? orgIdValue.ToString() : "NULL"));

                var UnitTable = DB.ExecuteQuery(strQuery.ToString());
                // The dataset names passed here must match those defined in the RDLC file.
                reportDS.Add(ReportHelper.GetDataSet(UnitTable, "IL_PSR"));

                var OrgDataSet = DB.ExecuteQuery(strQuery2.ToString());

                reportDS.Add(ReportHelper.GetDataSet(OrgDataSet, "ORG_DATASET"));
                // The ImagePath parameter below reads the ImageData column from the first row of
                // this table after this call.
                ReportsService.SetImagePath(OrgDataSet);

                RdlcReportModel hModal = new RdlcReportModel();

                List<ReportParameter> listParam = new List<ReportParameter>();

                listParam.Add(new ReportParameter("From_Date", DateFrom));
                listParam.Add(new ReportParameter("To_Date", DateTo));
                listParam.Add(new ReportParameter("ImagePath", OrgDataSet.Rows[0]["ImageData"].ToString()));

                // The RDLC path is resolved relative to this page's folder.
                hModal.ReportPath = Server.MapPath("../IL_PeriodicScreening/IL_PeriodicScreeningReport.rdlc");
                hModal.DataSources = reportDS;
                hModal.ReportParameters = listParam.ToArray();

                ReportHelper.PrepareReport(hModal, ReportViewer1, null);
            }

            catch (System.Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
