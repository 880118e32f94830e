/*
 * Holds one tax line of a knock-off payment: organisation, branch and knock-off ids, a tax serial
 * number, COA code, instrument and bank details, policy and claim references, analysis codes, and
 * debit and credit amounts in base and foreign currency. It is plain data, so nothing here derives
 * the foreign amounts from EXCHANGE_RATE or balances debits against credits.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class KnockOffPaymentTaxDataModel
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int KNOCKOFF_ID { get; set; }
        public int TAX_SERIAL_NO { get; set; }
        public string COA_CODE { get; set; }
        /// <summary>
        /// INSTRUMENT_NUMBER is an int here, unlike the string in ProvisionalReceiptHeaderModel, so
        /// an instrument number with leading zeros or letters cannot be stored.
        /// </summary>
        public int INSTRUMENT_NUMBER { get; set; }
        public string INSTRUMENT_DATE { get; set; }
        public double INSTRUMENT_AMOUNT { set; get; }
        public string DRAWN_ON { set; get; }
        public string DRAWN_ON_BANK { set; get; }
        public double EXCHANGE_RATE { set; get; }
        public int REF_SR_NO { set; get; }
        public double DEBIT_BASE_CURR { set; get; }
        public double DEBIT_FOREIGN_CURR { set; get; }
        public double CREDIT_BASE_CURR { set; get; }
        public double CREDIT_FOREIGN_CURR { set; get; }
        public string POLICY_YEAR { set; get; }
        public string POLICY_NO { set; get; }
        public string ENDORSEMENT_NO { set; get; }
        public string CLAIM_NO { set; get; }

        public string BANK_CODE { get; set; }
        public string BRANCH_CODE { get; set; }
        public string BANK_ACCOUNT { get; set; }
        public string INSTRUMENT_TYPE { set; get; }
        public string COST_CENTER_CODE { set; get; }
        public string CURRENCY_CODE { set; get; }
        public string BU { set; get; }
        public string LOB { set; get; }
        public string LOCATION { set; get; }
        public string EMPLOYEE { set; get; }
        public string AGENT { set; get; }
        public string CHANNEL { set; get; }
        public string INSTRUMENT_NARRATION { set; get; }
        public string TAX_SAVE_TYPE { set; get; }

    }
}
