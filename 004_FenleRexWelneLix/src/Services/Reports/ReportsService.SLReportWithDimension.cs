using System.Collections.Specialized;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// The sub-ledger report with dimensions as posted to the report viewer page: the same o, a, b
        /// and p1..p27 fields the API action receives, read from the form (absent fields stay null).
        /// </summary>
        public static CommonParamsDataModelForPost GetRecordForSLReportWithDimension(NameValueCollection form)
        {
            CommonParamsDataModelForPost record = new CommonParamsDataModelForPost();
            record.o = form["o"];
            record.a = form["a"];
            record.b = form["b"];
            for (int i = 1; i <= 27; i++)
            {
                typeof(CommonParamsDataModelForPost).GetProperty("p" + i).SetValue(record, form["p" + i]);
            }
            return record;
        }

        /// <summary>
        /// Parameters of GetSLReportWithDimensionData from the posted fields, laid out as for the GL
        /// report with dimensions where the two share a field: o org, p1 fiscal year, p2 application,
        /// p3/p4 date from/to, p5 sub-ledger code, p6 voucher status, p17 branch, p18 sub-ledger
        /// break-up; then p7 sub-ledger type ("0" for all), p8/p9 branch from/to and, past p19 (the
        /// viewer's route field), p20/p21 cost centre from/to and p22/p23 COA code from/to.
        /// Numbers left empty count as 0, so a missing fiscal year gets the report's own message.
        /// </summary>
        public static CommonParamsDataModel GetModelForSLReportWithDimension(CommonParamsDataModelForPost record)
        {
            CommonParamsDataModel model = new CommonParamsDataModel();
            model.OrgId = ToInt(record.o);
            model.FiscalYear = ToInt(record.p1);
            model.AppId = ToInt(record.p2);
            model.DateFrom = RestApiHandler.GetDecodedValue(record.p3);
            model.DateTo = RestApiHandler.GetDecodedValue(record.p4);
            model.SubledgerAccountCode = RestApiHandler.GetDecodedValue(record.p5);
            model.VoucherStatus = RestApiHandler.GetDecodedValue(record.p6);
            model.SLFrom = RestApiHandler.GetDecodedValue(record.p7);
            model.BranchFrom = ToInt(record.p8);
            model.BranchTo = ToInt(record.p9);
            model.BranchId = ToInt(record.p17);
            model.SLBreakUp = RestApiHandler.GetDecodedValue(record.p18);
            model.CostCenterFrom = RestApiHandler.GetDecodedValue(record.p20);
            model.CostCenterTo = RestApiHandler.GetDecodedValue(record.p21);
            model.COACodeFrom = RestApiHandler.GetDecodedValue(record.p22);
            model.COACodeTo = RestApiHandler.GetDecodedValue(record.p23);
            return model;
        }

        private static int ToInt(string value)
        {
            int number;
            return int.TryParse(RestApiHandler.GetDecodedValue(value), out number) ? number : 0;
        }
    }
}
