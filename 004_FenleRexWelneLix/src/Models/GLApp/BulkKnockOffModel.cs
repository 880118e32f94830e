/*
 * Groups the filters and header values of a bulk knock-off request with its advice detail rows and
 * voucher detail rows; it has no behaviour. FromDate/ToDate and DateFrom/DateTo are two separate
 * pairs of properties, so setting one pair leaves the other null.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class BulkKnockOffModel
    {
        public int OrgId { get; set; }
        public int BranchId { get; set; }
        public int AppId { get; set; }
        public int KnockOffId { get; set; }
        public string SubledgerType { set; get; }
        public string SubledgerAccountCode { set; get; }
        public string AdvicePaymentType { get; set; }
        public string VoucherType { set; get; }
        public string FromDate { set; get; }
        public string ToDate { set; get; }
        public string KnockoffDate { set; get; }
        public string RefNo { get; set; }
        public string AdviceGroup { get; set; }
        public string DateFrom { set; get; }
        public string DateTo { set; get; }
        public string BankAccountCode { get; set; }
        public string VoucherRefNo { get; set; }

        public string HeaderDescription { get; set; }
        public string InstrumentDate { get; set; }
        public string CancelFlag { get; set; }
        public string VerifyFlag { get; set; }
        public string VerifiedBy { get; set; }
        public string CreatedBy { get; set; }
        public string LockFlag { get; set; }
        public string AdviceType { get; set; }

        /// <summary>
        /// Both arrays are null on a new instance, and nothing here ties Details to VoucherDetails
        /// in length or order.
        /// </summary>
        public AdviceDetailModel[] Details { get; set; }
        public VoucherDetailModel[] VoucherDetails { get; set; }

        public string AdviceNumber { get; set; }
        public string BatchNumber { get; set; }
        public string FiscalYear { get; set; }



    }
}
