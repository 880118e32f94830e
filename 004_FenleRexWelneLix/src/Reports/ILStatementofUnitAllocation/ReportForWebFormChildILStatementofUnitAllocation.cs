/*
 * Builds the data sources and parameters for an RDLC unit allocation statement from the posted
 * form values. PrepareModel resolves a document header from the form, or from a reference key when
 * one is given, and uses it as the filter for every query. The deposit query runs first because
 * its transaction date selects the fund prices used in the fund-wise query. Each result table is
 * added to the data source list in turn, and the organisation row supplies the image path
 * parameter before everything is stored on ReportModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web.UI;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using System.Data.Common;

namespace FenleRex.WelneLix.Reports.ILStatementofUnitAllocation
{
    /// <summary>
    /// Report model for the child unit allocation statement, filled entirely by PrepareModel.
    /// </summary>
    public class ReportForWebFormChildILStatementofUnitAllocation : FenleRex.WelneLix.Models.Reports.ReportDataModelForWebForm
    {
        /// <summary>
        /// Form must carry AllocationId and RefKey, and RDLCPath becomes the report path of the
        /// model built here.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            List<ReportDataSource> dataSourceList = new List<ReportDataSource>();


            // Doubles single quotes so the id can sit inside the quoted SQL literals below.
            string allocationId = Form["AllocationId"].ToString().Replace("'", "''");
            DocumentHeaderModelILAS objDocHeader = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            string refKey = Form["RefKey"].ToString();

            // A non-empty reference key replaces the header built from the form.
            if (!string.IsNullOrEmpty(refKey))
                objDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(refKey);

            // Set before any query takes its filter from the header's where parameters, so every
            // query sees endorsement 0 and record type O.
            objDocHeader.EndorsementNo = "0";
            objDocHeader.RecordType = "O";

            string transactionDate = "";

            DataTable dtName = ReportsService.GetAddressAndName(objDocHeader);
            dataSourceList.Add(ReportHelper.GetDataSet(dtName, "WL"));


            string qry = @"SELECT 
                    a.ALLOCATION_ID,a.CONTRIBUTION_PAID_AMT as amount,to_char(a.TRANSACTION_DATE,'"+DateFormats.DD_MON_YYYY_DASH+ @"') TransactionDate 
                    FROM IL_DOC_ALLOCATIONDTL_T a" + FenleRex.DordaTia.Utils.DB.GetWhereFromParamWithAlias(objDocHeader.GetWhereParams, "a") +
                    " and a.transaction_type = '1' and a.allocation_id = '"+ allocationId + "' ";
            // Writes the deposit query text to the log before it runs.
            LogHelper.WriteToLog(qry, true);
            DataTable depositAllocatedChargeDT = FenleRex.DordaTia.Utils.DB.ExecuteQuery(qry, objDocHeader.GetWhereParams);

            // Keeps the first row's formatted date for the fund price filter further down; with no
            // rows it stays empty.
            if (depositAllocatedChargeDT.Rows.Count > 0)
                transactionDate = depositAllocatedChargeDT.Rows[0]["TransactionDate"].ToString();

            dataSourceList.Add(ReportHelper.GetDataSet(depositAllocatedChargeDT, "AllocationAmount"));


            // Allocation charge is a percentage, so a PIA_RATE of 0.95 gives 100 - 95 = 5, and
            // paying 1000 with 950 allocated gives a deducted charge of 50. The "where" keyword is
            // removed from the relation condition so that it can serve as the join's ON clause.
            string chargeQry = @"SELECT 
	                                (100 - (a.PIA_RATE * 100)) Allocation_charge,
	                                b.policy_year,
	                                a.CONTRIBUTION_PAID_AMT AS Contribution_Paid,
	                                a.PIA_AMOUNT AS Contribution_Allocated,
	                                (a.CONTRIBUTION_PAID_AMT - a.PIA_AMOUNT) charge_Deducted
                                FROM IL_DOC_ALLOCATIONDTL_T a
                                LEFT OUTER JOIN IL_DOC_ALLOCATIONHD_T b ON
	                                (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b").Replace("where", "") + " )" +
                               DB.GetWhereFromParamWithAlias(objDocHeader.GetWhereParams, "a") + " and a.TRANSACTION_TYPE = '1' AND a.Allocation_type = 1 AND a.ALLOCATION_ID = '"+ allocationId +"' ";
            DataTable depositAllocatedCharges = FenleRex.DordaTia.Utils.DB.ExecuteQuery(chargeQry, objDocHeader.GetWhereParams);
            dataSourceList.Add(ReportHelper.GetDataSet(depositAllocatedCharges, "Charges"));


            // A fund priced with type 'O' shows its raw bid price; any other type is grossed up by
            // the offer spread, so a bid of 9.5 with a spread rate of 0.05 shows 9.5 / 0.95 = 10.
            // Units are summed and rounded to 6 places and net amounts to 4, per fund share, for
            // 'A' deductions priced on the deposit's transaction date.
            string sqlQuery = @" SELECT 
                    to_char(TRUNC(bd.TRANSACTION_DATE),'"+DateFormats.DD_MON_YYYY_DASH+ @"') BidPriceDate,
                    CASE
                    WHEN ff.price_type = 'O'
                    THEN
                    NVL(bd.bid_price, 0)
                    ELSE
                    NVL(bd.bid_price, 0) / (1 - p.OFFER_SPREAD_RATE)
                    END Current_BID_PRICE,
                    FF.FUND_DESC,
                    al.FUND_SHARE,
                    round(sum(nvl(al.NO_OF_UNITS, 0)), 6) NO_OF_UNITS,
                    round(sum(nvl(al.TOTAL_NET_AMOUNT, 0)), 4) TOTAL_NET_AMOUNT
                    
                    FROM IL_DOC_ALLOC_DTL_BREAKUP_T al 
                    
                    LEFT OUTER JOIN fund_setup_t FF ON (al.ORG_ID = FF.ORG_ID AND al.fund_code = ff.fund_code)
                    
                    LEFT outer JOIN IL_FUND_PRICE_HISTORY_T bd ON (bd.org_id = al.org_id AND bd.fund_code =al.fund_code )
                    INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON(al.ORG_ID = p.ORG_ID
                     AND al.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE AND al.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)
                     --and bd.transaction_date=al.transaction_date 
                    " + DB.GetWhereFromParamWithAlias(objDocHeader.GetWhereParams, "al") + @" AND al.DEDUCTION_TYPE = 'A' AND al.allocation_id = '" + allocationId +@"' AND trunc(bd.TRANSACTION_DATE) = '"+ transactionDate+"'    GROUP BY al.FUND_SHARE,FF.FUND_DESC,BD.BID_PRICE,ff.price_type, p.OFFER_SPREAD_RATE,bd.TRANSACTION_DATE";

            DataTable fundWiseTable1 = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sqlQuery, objDocHeader.GetWhereParams);
            dataSourceList.Add(ReportHelper.GetDataSet(fundWiseTable1, "FundWiseSummaryOne"));

            ReportsService reportsService = new ReportsService();
            // The second fund summary comes from the service, which is passed 0 and three nulls.
            DataTable fundWiseTable = reportsService.GetReportFundWiseSummary(objDocHeader, 0,null, null, null);
            dataSourceList.Add(ReportHelper.GetDataSet(fundWiseTable, "FundWiseSummary"));

            // The organisation row for the header's OrgId supplies the logo and contact details.
            StringBuilder sb = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            sb.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + objDocHeader.OrgId.ToString());
            DataTable imageTable = DB.ExecuteQuery(sb.ToString());
            dataSourceList.Add(ReportHelper.GetDataSet(imageTable, "OrgDataSet"));
            ReportsService.SetImagePath(imageTable);
            List<ReportParameter> parameters = new List<ReportParameter>();
            string pdfOnly = Form["TYPE"] ?? string.Empty;

            ReportModel = new RdlcReportModel();
            ReportModel.ReportPath = RDLCPath;
            parameters.Add(new ReportParameter("ImagePath", imageTable.Rows[0]["ImageData"].ToString()));
            ReportModel.ReportParameters = parameters.ToArray();
            ReportModel.DataSources = dataSourceList;
            // Any non-empty TYPE value restricts rendering to PDF.
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(pdfOnly);
        }
    }
}
