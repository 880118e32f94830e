/*
 * Renders a doctor-support RDLC report. It lists the pending medical tests on the document chosen
 * by the request, limited to one service provider. On the first request, Page_Load calls
 * PrepareReport, which builds one SQL query from the document header and the posted SPCode, runs
 * it through GetDataSet and binds the rows to ReportViewer1 as DoctorSupport. GetDataSet also
 * clears the viewer's data sources, so it must run before any Add. SetSubDataSource has the shape
 * of a subreport-processing handler and answers each subreport request with rows filtered from
 * dtPart2.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using System.Data;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.DocSupport
{
    public partial class DocSupport : System.Web.UI.Page
    {
        /// <summary>
        /// Rows that SetSubDataSource filters for each subreport. It needs Item_Branch_Id and
        /// Item_No columns before that handler runs.
        /// </summary>
        DataTable dtPart2;
        /// <summary>
        /// Replaced by SetSubDataSource with the rows that matched its latest request.
        /// </summary>
        DataTable subreportdt;
        /// <summary>
        /// Runs the query, names the table DataTableName and wraps it as a report source named
        /// DataSetName, which must match a dataset in the RDLC. It also empties ReportViewer1's
        /// data sources, so calling it after an Add drops that earlier source.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {            
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource view1 = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();
            view1.Name = DataSetName;
            view1.Value = dt;

            return view1;
        }
        /// <summary>
        /// Runs the query like GetDataSet, but does not name the table or touch the viewer.
        /// </summary>
        public DataTable GetDataTable(string query)
        {

            DataTable dt = DB.ExecuteQuery(query);
            dt.AcceptChanges();

            return dt;


        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds the report only on the first request, not on postbacks.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        public void PrepareReport()
        {
            try
            {
                // The document key comes from the request, and its where fragment restricts dh in
                // the query below.
                var docHeader = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // Null when the form has no SPCode field.
                var SPCode = Request.Form["SPCode"]?.ToString();

                // Returns distinct rows, one per medical test of the document's underwriting
                // requirement. TITLE 1 maps to Mr, 2 to Mrs and anything else to '-'. The tariff
                // subquery keeps only the latest effective date on or before today for each org,
                // tariff and provider, so a rate dated after today is ignored, and a test with no
                // tariff row shows 0. A null UW_STATUS counts as P, so rows already marked Y or N
                // drop out. The docHeader fragment is followed directly by AND, and each quote in
                // SPCode is doubled to stay inside its literal.
                var SQLQuery = $@"SELECT DISTINCT
	                uwdtl.MEDICAL_TEST_CODE ,
					                {DBSyntax.NVL}(dh.MASTER_REF_NO , '-') DocRef,
						                CASE
						                WHEN b.TITLE = '1' THEN 'Mr'
		                WHEN b.TITLE = '2' THEN 'Mrs'
		                ELSE '-'
	                END AS ContactTitle,
					                b.FIRST_NAME || ' ' || b.MIDDLE_NAME || ' ' || b.LAST_NAME AS ParticipantName,
					                b.CNIC_NO Cnic,
					                b.age,
					                EAS.ADDRESS1 || ' ' || EAS.ADDRESS2 CorrespondenceAddress,
					                EAS.PHONE1 || ' ' || EAS.MOBILE_PHONE MobileNo,
					                initcap({DBSyntax.NVL}(t.city_name, '-')) City,
					                th.CONTACT_PERSON ContactPerName,
					                srv.SP_DESC NameofMedicalfacility,
									uwdtl.DESCRIPTION d1,
	                				nob3.description d2,
                                    {DBSyntax.NVL}(tmeddtl.TEST_RATE, 0) d3
                FROM
					                IL_DOC_HEADER_T dh
                LEFT OUTER JOIN IL_DOC_CLIENT_T b ON ({DocHeaderUtilityILAS.GetRelationWhere("b", "dh")} AND b.ENTRY_TYPE = 'CL' )
                LEFT OUTER JOIN IL_DOC_MED_DTL_T dmed ON ({DocHeaderUtilityILAS.GetRelationWhere("dmed", "dh")})
                LEFT OUTER JOIN ENTITY_ADDRESS_T eas ON (
					                eas.org_id = dmed.org_id
		                AND eas.ENTITY_TYPE = 'SRVPRV'
		                AND eas.ENTITY_CODE = dmed.SERVICE_PROVIDER 
                )
                LEFT OUTER JOIN COUNTRY_CITY_T t ON (
					                t.STATE_CODE = eas.STATE_CODE
		                AND t.CITY_CODE = eas.CITY_CODE
		                AND T.COUNTRY_CODE = EAS.COUNTRY_CODE
				                )
                LEFT OUTER JOIN GLAS_UNDWT_REQ_SETUP_T uwhd ON (
		                uwhd.ORG_ID = dmed.ORG_ID
		                AND uwhd.REQ_TYPE_CODE = dmed.REQ_TYPE_CODE
		                AND uwhd.REQ_CODE = dmed.UW_CODE
                )
                LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (
		                uwdtl.ORG_ID = uwhd.ORG_ID
		                AND uwdtl.REQ_CODE = uwhd.REQ_CODE 
                )
                LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T srv ON (
		                srv.ORG_ID = dmed.ORG_ID
		                AND srv.SP_CODE = dmed.SERVICE_PROVIDER 
                )
                LEFT OUTER JOIN TARIFF_SETUP_T th ON (
		                th.ORG_ID = srv.ORG_ID
		                AND th.SP_CODE = srv.SP_CODE 
                )
                LEFT OUTER JOIN (SELECT e.* FROM TARIFF_EFFECTIVE_DATE_T e WHERE e.EFFECTIVE_DATE = (SELECT MAX(x.EFFECTIVE_DATE) FROM TARIFF_EFFECTIVE_DATE_T x WHERE x.ORG_ID = e.ORG_ID AND x.TARIFF_CODE = e.TARIFF_CODE AND x.SP_CODE = e.SP_CODE AND x.EFFECTIVE_DATE <= TRUNC({DBSyntax.GetSysdateSyntax()}))) the ON (
		                the.ORG_ID = th.ORG_ID
		                AND the.TARIFF_CODE = th.TARIFF_CODE
		                AND the.SP_CODE = srv.SP_CODE
		                AND the.EFFECTIVE_DATE <= TRUNC({DBSyntax.GetSysdateSyntax()})
                )
                LEFT OUTER JOIN MEDICAL_TEST_TARIFF_T tmeddtl ON (
		                tmeddtl.ORG_ID = the.ORG_ID
		                AND tmeddtl.EFFECTIVE_DATE_CODE = the.EFFECTIVE_DATE_CODE
		                AND tmeddtl.MEDICAL_TEST_NAME = to_char(uwdtl.MEDICAL_TEST_CODE)  
                )
                LEFT OUTER JOIN IL_MEDICAL_TEST_SETUP_T medhd ON (
		                medhd.ORG_ID = dh.ORG_ID
		                AND to_char(medhd.MEDICAL_TEST_CODE) = uwdtl.MEDICAL_TEST_CODE
                ) 
                LEFT OUTER JOIN (
	            SELECT
								            p.APPLICATION_ID,
								            p.ORG_ID,
								            ABBREVIATION,
								            DESCRIPTION
	            FROM
								            GEN_PARAM_SETUPHD_T p,
								            GEN_PARAM_SETUP_DTL_T f
	            WHERE
								            p.ORG_ID = f.ORG_ID
		            AND p.APPLICATION_ID = f.APPLICATION_ID
		            AND p.SETUP_ID = f.SETUP_ID
		            AND p.SETUP_NAME = 'MEDICAL TYPE' ) nob3 ON
							            (nob3.ORG_ID = dh.org_id
		            AND nob3.APPLICATION_ID = '{ProjectGlobalValues.GlobalParameterAppId.ToString()}'
		            AND nob3.ABBREVIATION = medhd.MEDICAL_TYPE)
                    
            {docHeader.GetWhereCondWithAlias("dh")}AND {DBSyntax.NVL}(DMED.UW_STATUS, 'P') NOT IN ('Y', 'N') and srv.SP_CODE='{SPCode?.Replace("'", "''")}' ";


                // GetDataSet clears the viewer's sources, so the Add below leaves exactly this
                // one.
                ReportDataSource data1 = GetDataSet(SQLQuery, "DoctorSupport", "DoctorSupportDT");


                ReportViewer1.Visible = true;
                this.ReportViewer1.LocalReport.DataSources.Add(data1);

                // Resolved relative to this page's folder.
                this.ReportViewer1.LocalReport.ReportPath = Server.MapPath("../DocSupport/DocSupport.rdlc");

            }
            catch (Exception ex)
            {
                // Any failure, including a query error, is logged and then written to the response
                // in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }




        }

        /// <summary>
        /// Keeps rows of dtPart2 whose Item_Branch_Id and Item_No equal the first value of the
        /// subreport's Item_Branch_Id and Item_no parameters. decimal.Parse throws on a missing or
        /// non-numeric value. Item_No is read as a non-nullable decimal, so a null in that column
        /// also throws.
        /// </summary>
        public void SetSubDataSource(object sender, SubreportProcessingEventArgs e)
        {
            var query = dtPart2.AsEnumerable().Where(row =>

            row.Field<decimal?>("Item_Branch_Id") == decimal.Parse(e.Parameters["Item_Branch_Id"].Values[0].ToString())
            && row.Field<decimal>("Item_No") == decimal.Parse(e.Parameters["Item_no"].Values[0].ToString()));

            var subquery = subreportdt.AsEnumerable().Where(row =>

             row.Field<decimal?>("Item_Branch_Id") == decimal.Parse(e.Parameters[0].Values[0].ToString())
            && row.Field<decimal>("Item_No") == decimal.Parse(e.Parameters[1].Values[0].ToString())
            && row.Field<string>("Descriptions") == e.Parameters[2].Values[0]);

            // Any runs the filter, and the matching rows are then copied into new tables.
            if (query.Any())
            {

                subreportdt = query.CopyToDataTable();
                ReportDataSource datasource = new ReportDataSource();
                DataTable dtsub = query.CopyToDataTable();
                datasource.Name = "DoctorSupport";
                datasource.Value = dtsub;
                e.DataSources.Add(datasource);

            }
            else
            {
                // With no match, Clone gives dtPart2's columns with no rows, so the subreport
                // still gets a DoctorSupport source and renders empty.
                DataTable dtsub = dtPart2.Clone();
                ReportDataSource datasource = new ReportDataSource();
                datasource.Name = "DoctorSupport";
                datasource.Value = dtsub;
                e.DataSources.Add(datasource);
            }

        }
    }
}
