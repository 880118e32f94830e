/*
 * Holds one row of the retakaful Excel report. Every column is a string, including dates, day
 * counts, rates, sums covered and amounts, so no arithmetic or date handling happens in this type.
 * Whatever fills a row sets its final text form. Retained and ceded amounts appear as pairs for
 * both sum covered and contribution.
 */
using System;
using System.Web;

namespace FenleRex.WelneLix.Models.RetekafulReportExcel
{
    public class RetakafulReportExcelModel
    {
        public string TransactionDate { get; set; }
        public string PolicyNo { get; set; }
        public string PolicyStart { get; set; }
        public string PolicyEnd { get; set; }
        public string Benefit { get; set; }
        public string Plan { get; set; }
        public string DistributionChannel { get; set; }
        public string Type { get; set; }
        public string CoverStart { get; set; }
        public string CoverEnd { get; set; }
        public string CoverDays { get; set; }
        public string TotalSumCovered { get; set; }
        public string RetainedSC { get; set; }
        public string CeededSC { get; set; }
        public string BaseRate { get; set; }
        public string Loading { get; set; }
        public string LoadedRate { get; set; }
        public string TabarruChange { get; set; }
        public string Wakala { get; set; }
        public string TotalPTFAmount { get; set; }
        public string Retained { get; set; }
        public string CeededAmount { get; set; }
    }
}
