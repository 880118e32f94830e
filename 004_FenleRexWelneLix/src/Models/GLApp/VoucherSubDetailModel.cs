/*
 * Plain subledger line with no behaviour of its own, holding the voucher key columns, DETAIL_SR_NO
 * and SL_SR_NO together with its account, amounts and knock-off fields.
 */
using Microsoft.SqlServer.Server;
using System.Web.UI;
using System.Data.SqlTypes;
using System.Xml.Serialization;

namespace FenleRex.WelneLix.Models.GLApp
{
    /// <summary>
    /// DETAIL_SR_NO ties this line to its parent VoucherDetailModel row, whose SubDetails array
    /// holds these lines. SL_SR_NO numbers the lines within that row.
    /// </summary>
    public class VoucherSubDetailModel
    {
        public string ORG_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string VOUCHER_TYPE { get; set; }
        public string FISCAL_YEAR { get; set; }
        public string VOUCHER_NO { get; set; }
        public int DETAIL_SR_NO { get; set; }
        public int SL_SR_NO { get; set; }
        public string COST_CENTER_CODE { get; set; }
        public string COA_CODE { get; set; }
        public string SL_TYPE { get; set; }
        public string SL_CODE { get; set; }
        public string SL_DESCRIPTION { get; set; }
        public double DEBIT_BASE_CURR { get; set; }
        public double CREDIT_BASE_CURR { get; set; }
        public string CURRENCY_CODE { get; set; }
        public double EXCHANGE_RATE { get; set; }
        public double DEBIT_FOREIGN_CURR { get; set; }
        public double CREDIT_FOREIGN_CURR { get; set; }
        public string DOCUMENT_REFERENCE { get; set; }
        public double KNOCKOFF_AMOUNT { get; set; }
    }
}
