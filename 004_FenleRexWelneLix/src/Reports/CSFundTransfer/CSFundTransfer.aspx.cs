/*
 * Builds the fund transfer report for one document. It first loads the document header with the
 * request's WHERE parameters, fills the header model from the first row, sets the payer code and
 * derives an illustration header. The filled model then drives the address and new fund share
 * queries, and the illustration header drives the old fund distribution query. The three tables go
 * with the RDLC path to ReportHelper. A missing document or any other exception is logged and
 * written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Text;

using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.CSFundTransfer
{
    public partial class CSFundTransfer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Preparation runs only on the first request, not on postbacks.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }


        public void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> lReportDataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                DocumentHeaderModelILAS lDocHeaderModel = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // Stays null unless the header query finds a row; the old fund query below reads
                // its parameters.
                IllustrationHeaderDataModel lIllHeader = null;


                StringBuilder lDocQuery = DocHeaderUtilityILAS.GetDocQuery(lDocHeaderModel);

                // Runs the header query with the request's parameters; only the first row is used.
                DataTable dt = DB.ExecuteQuery(lDocQuery.ToString(), lDocHeaderModel.GetWhereParams);


                 if (dt.Rows.Count > 0)
                {

                    DataRow dr = dt.Rows[0];
                    // Replaces the model with the one filled from the row, so later steps work
                    // from loaded header values, not only the request key.
                    lDocHeaderModel = DocHeaderUtilityILAS.FillHeader(dr, lDocHeaderModel, null);

                    // Computed from the filled header, so it has to come after FillHeader.
                    lDocHeaderModel.PayerCode = DocHeaderUtilityILAS.GetPayerCode(lDocHeaderModel, null);
                    // Taken last, once the header is filled and PayerCode set; its WHERE
                    // parameters filter the old fund query.
                    lIllHeader = lDocHeaderModel.GetIllustration();
    


                }
                else
                {
                    // Throwing here keeps lIllHeader from being used while null; the catch block
                    // reports the message.
                    throw new Exception("Document Not Found");
                }




                //Address

                DataTable table1 = ReportsService.GetAddressAndName(lDocHeaderModel);
                // The address query receives the model as filled from the header row.
                lReportDataSources.Add(ReportHelper.GetDataSet(table1, "WL"));

                // Gives one row per fund row of the document; with none, the left joins still give
                // one row with null fund columns. Risk_Profile maps 'H' to High and 'M' to Medium.
                // Anything else, including the null from an absent or unmatched fund, becomes Low.
                string q = @"  SELECT
                        to_char(trunc(a.ALTERATION_DATE),'" + DateFormats.DD_MON_YYYY_DASH + @"')  AS Datee,
					    a.document_no,
						fst.fund_desc,
						tidf.fund_share_new,
                        tidf.FUND_SHARE_OLD,
                        case 
                            when fst.RISK_PROFILE = 'H' then 'High'
                            when fst.RISK_PROFILE = 'M' then 'Medium'
                            else 'Low' end as Risk_Profile
       FROM
						il_doc_header_t a
						
      
		LEFT OUTER JOIN TK_ILL_DOC_FUNDS tidf ON (
       		tidf.ORG_ID = a.ORG_ID
	       AND tidf.BRANCH_ID = a.BRANCH_ID
	       AND tidf.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
	       AND tidf.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
	       AND tidf.TAKAFUL_TYPE = a.TAKAFUL_TYPE
	       AND tidf.DOCUMENT_TYPE = a.DOCUMENT_TYPE
	       AND tidf.RECORD_TYPE = a.RECORD_TYPE
	       AND tidf.DOCUMENT_NO = a.DOCUMENT_NO
	       AND tidf.DOCUMENT_YEAR = a.DOCUMENT_YEAR
	       AND tidf.ISSUE_COUNT = a.ISSUE_COUNT
	       AND tidf.ENDORSEMENT_NO = a.ENDORSEMENT_NO
	       AND tidf.APPLICATION_ID = a.APPLICATION_ID)
        
	    LEFT OUTER JOIN FUND_SETUP_T fst ON 
	       (fst.ORG_ID = tidf.ORG_ID 
	       AND fst.FUND_CODE = tidf.FUND_CODE)  " + DB.GetWhereFromParamWithAlias(lDocHeaderModel.GetWhereParams, "a");

                DataTable dt1 = DB.ExecuteQuery(q, lDocHeaderModel.GetWhereParams);

                // "FT" carries both new and old shares per fund from the document's fund rows.
                lReportDataSources.Add(ReportHelper.GetDataSet(dt1, "FT"));

                // Old distribution comes from TK_ILL_POS_FUNDS, filtered by the illustration
                // header's parameters under alias b. A fund code missing from FUND_SETUP_T keeps
                // the row, with null descriptions.
                string bank = @" 
                                        SELECT b.FUND_SHARE AS FundDistributionOld, f.FUND_DESC  AS  FundDescOld,f.OTHER_LANG_DESC  AS Other_language   FROM TK_ILL_POS_FUNDS b
            LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE)  " + DB.GetWhereFromParamWithAlias(lIllHeader.GetWhereParams, "b");


                // Binds the illustration header's parameters, not the document's, matching the
                // clause built above.
                DataTable dt2 = DB.ExecuteQuery(bank, lIllHeader.GetWhereParams);

                lReportDataSources.Add(ReportHelper.GetDataSet(dt2, "Fund"));

                RdlcReportModel lReportRDCLDataModel = new RdlcReportModel();
                lReportRDCLDataModel.ReportPath = Server.MapPath("../CSFundTransfer/FundTransfer.rdlc");
                lReportRDCLDataModel.DataSources = lReportDataSources;

                // The viewer gets three sources, in order: "WL", "FT", "Fund".
                ReportHelper.PrepareReport(lReportRDCLDataModel, ReportViewer1);


            }
            catch (Exception lException)
            {
                LogHelper.WriteError(lException);
                // Reached on "Document Not Found" as well as on query failures; the message is
                // written to the response.
                ReportHelper.WriteError(Response, lException);

            }

        }
    }
}
