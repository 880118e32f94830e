/*
 * Builds a referral letter report on the first load of the page. The document is resolved from the
 * request through DocHeaderUtilityILAS, and the header is filled from the first matching row. Then
 * one SQL query joins that header with address, client, medical detail, service provider and
 * tariff tables. The result becomes the ReferralLetterDS data source of ReferralLetter.rdlc, which
 * ReportHelper.PrepareReport binds to ReportViewer1. Any failure, including a missing document, is
 * logged and written to the response instead of the report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.RefLetter

{
    public partial class Referral : System.Web.UI.Page
    {
        Dictionary<string, DataTable> RowCount = new Dictionary<string, DataTable>();
        DataTable dtPart2;
        DataTable subreportdt;
        /// <summary>
        /// Runs the query, names the table DataTableName and wraps it as a ReportDataSource named
        /// DataSetName. It also empties ReportViewer1's local data sources, so any sources added to
        /// the viewer before a call are gone afterwards.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable ds = DB.ExecuteQuery(query);
            ds.TableName = DataTableName;
            // AcceptChanges marks every loaded row as unchanged, so the table carries no pending
            // edits into the report.
            ds.AcceptChanges();

            ReportDataSource rptDataSet = new ReportDataSource();
            this.ReportViewer1.LocalReport.DataSources.Clear();
            rptDataSet.Name = DataSetName;
            rptDataSet.Value = ds;
            return rptDataSet;
        }

        /// <summary>
        /// Works like GetDataSet but does not name the table and leaves the viewer's data sources
        /// alone.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable ds = DB.ExecuteQuery(query);
            ds.AcceptChanges();

            return ds;

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request; postbacks do not rebuild it.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                RdlcReportModel rptmodel = new RdlcReportModel();
                DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObjForReport(this.Request);
                StringBuilder headerQuery = DocHeaderUtilityILAS.GetDocQuery(docHeader);
                // The filter values come from GetWhereParams and are passed as query parameters,
                // not written into the SQL text.
                DataTable dt = DB.ExecuteQuery(headerQuery.ToString(), docHeader.GetWhereParams);
                // Only the first row fills the header. Zero rows throws, and the catch below turns
                // that into an error response.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    docHeader = DocHeaderUtilityILAS.FillHeader(dr, docHeader);
                }
                else
                {
                    throw new Exception("Document Not Found");
                }

                // CL limits the correspondence address join to client entries.
                string EntType = "CL";
                // A null client code becomes an empty string. Single quotes are doubled because
                // the code is concatenated into SQL string literals below; for example O'B becomes
                // O''B.
                string ClientCode = (docHeader.ClientCode ?? string.Empty).Replace("'", "''");
                List<ReportDataSource> list_dataset = new List<ReportDataSource>();

                // The joins are left joins, so a header row is kept even when its address or
                // contact rows are missing. The trailing u.REQ_TYPE_CODE IN (1) still drops any
                // row that has no matching requirement setup. Medical rows whose UW_STATUS is Y or
                // N are excluded, and a null status counts as P, so it is kept. DISTINCT collapses
                // the duplicates produced by the one-to-many joins. The filter text from
                // GetWhereFromParamWithAlias on alias a must line up with the same GetWhereParams
                // passed to ExecuteQuery.
                string SQL = @"SELECT
	                            DISTINCT
                    " + DBSyntax.NVL + @"(a.CNIC_NO, '-') CNIC_NO,
	                " + DBSyntax.NVL + @"(medc.description, '-') MedDescription,
	                " + DBSyntax.NVL + @"(u.description , '-') Descriptions,
	                a.DOC_REFERENCE_NO ProposalNo,
	                a.EXPIRY_DATE Expdate,
	                initcap(ab.address_description) AS CompanyAddress,
	                initcap(" + DBSyntax.NVL + @"(nob3.description, '-')) ContactPerTitle,
	                initcap(" + DBSyntax.NVL + @"(s.state_name, '-')) State,
	                initcap(t.city_name) City,
	                b.CLIENT_DESC ParticipantName,
	                            a.GENDER1,
	                            				c.SP_DESC,
						TST.CONTACT_PERSON CONTACT_PERSON,
						" + DBSyntax.NVL + @"(TST.DESIGNATION, '-') DESIGNATION,
						" + DBSyntax.NVL + @"(con.MOBILE_PHONE, '-') mobile,
						EAS.ADDRESS1 || ' ' || EAS.ADDRESS2 || ' ' || initcap(t2.city_name) ADDRESS,
						EAS.PHONE1 || ' ' || EAS.MOBILE_PHONE MOBILE_PHONE
				FROM
										IL_DOC_HEADER_T a
				LEFT JOIN il_doc_address_t ab ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ab") + @" 
						AND ab.CORRESPONDENCE_TAG = 'Y'
						AND ab.ENTRY_TYPE = '" + EntType + @"'
						AND ab.CLIENT_CODE = '" + ClientCode + @"')
				LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + @" 
						AND pers_info.CLIENT_CODE = '" + ClientCode + @"')
				LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
						(a.ORG_ID = b.ORG_ID
						AND b.CLIENT_CODE = '" + ClientCode + @"' )
				LEFT OUTER JOIN IL_DOC_MED_DTL_T med ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "med") + @" )
				LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON 	(" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + @" )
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
						AND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON
											(nob3.ORG_ID = a.org_id
						AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"'
						AND nob3.ABBREVIATION = pers_info.title)
				LEFT OUTER JOIN COUNTRY_CITY_T t ON
										(t.STATE_CODE = ad.STATE_CODE
						AND t.CITY_CODE = ad.CITY_CODE
						AND T.COUNTRY_CODE = ad.COUNTRY_CODE
						)
				LEFT OUTER JOIN ENTITY_ADDRESS_T eas ON
									(eas.org_id = med.org_id
						AND eas.ENTITY_TYPE = 'SRVPRV'
						AND eas.ENTITY_CODE = med.SERVICE_PROVIDER)
				LEFT OUTER JOIN COUNTRY_STATE_T s ON
										(s.STATE_CODE = eas.STATE_CODE)
				LEFT OUTER JOIN COUNTRY_CITY_T t2 ON
											(t2.STATE_CODE = eas.STATE_CODE
						AND t2.CITY_CODE = eas.CITY_CODE
						AND T2.COUNTRY_CODE = eas.COUNTRY_CODE
						)
				LEFT OUTER JOIN IL_DOC_CONTACT_T con ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "con") + @" )
				LEFT OUTER JOIN glas_undwt_req_setup_t u ON
										(u.org_id = med.org_id
						AND u.REQ_CODE = MED.UW_CODE
						AND u.REQ_TYPE_CODE = med.REQ_TYPE_CODE)
				LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T medc ON
										(u.ORG_ID = medc.ORG_ID
						AND u.REQ_CODE = medc.REQ_CODE )
				LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T c ON
										(a.ORG_ID = c.ORG_ID
						AND med.SERVICE_PROVIDER = c.SP_CODE )
				LEFT OUTER JOIN TARIFF_SETUP_T TST ON
										( TST.ORG_ID = C.ORG_ID
						AND TST.SP_CODE = C.SP_CODE
						AND tst.ACTIVE = 'Y' )
				LEFT OUTER JOIN TARIFF_EFFECTIVE_DATE_T TED ON
										( TED.ORG_ID = TST.ORG_ID
						AND TED.TARIFF_CODE = TST.TARIFF_CODE
						AND TED.SP_CODE = C.SP_CODE
						AND TED.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + @") )" + DB.GetWhereFromParamWithAlias(docHeader.GetWhereParams, "a") + @" AND " + DBSyntax.NVL + @"(med.UW_STATUS, 'P') NOT IN ('Y', 'N') AND u.REQ_TYPE_CODE IN (1)";
                // This query uses the same parameters as the header query, so both resolve the
                // same document.
                DataTable dsTable = DB.ExecuteQuery(SQL, docHeader.GetWhereParams);
                // ReferralLetterDS must match the dataset name declared in ReferralLetter.rdlc, or
                // the report cannot bind its data.
                list_dataset.Add(ReportHelper.GetDataSet(dsTable, "ReferralLetterDS"));

                // Prepare model with Paths and DataSets
                rptmodel.ReportPath = Server.MapPath("../RefLetter/ReferralLetter.rdlc");
                List<ReportParameter> param = new List<ReportParameter>();
                rptmodel.DataSources = list_dataset;


                // Prepare RDLC Report
                ReportHelper.PrepareReport(rptmodel, this.ReportViewer1);

            }
            catch (Exception ex1)
            {
                // The error is logged first, then written to the browser through the response in
                // place of the report.
                FenleRex.DordaTia.Utils.LogHelper.WriteError(ex1);
                ReportHelper.WriteError(this.Response, ex1);
            }


        }

    }
}
