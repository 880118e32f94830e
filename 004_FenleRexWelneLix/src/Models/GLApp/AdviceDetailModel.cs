
/*
 * Holds one advice detail row, with ledger, subledger, currency, tax and offset fields, and builds
 * a SQL where clause for the advice it belongs to. The clause uses only ORG_ID, BRANCH_ID,
 * ADVICE_TYPE, FISCAL_YEAR and ADVICE_NO, not DETAIL_SR_NO or SL_SR_NO, so it matches every row
 * that shares those five values.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class AdviceDetailModel
    {
        public string ADVICE_TYPE { set; get; }
        public string ADVICE_DATE { set; get; }
        public string BRANCH_ID { set; get; }
        public string ORG_ID { set; get; }
        public string CLAIM_NO { set; get; }
        public string FISCAL_YEAR { set; get; }
        public string ADVICE_NO { set; get; }
        public string DETAIL_SR_NO { set; get; }
        public string POLICY_YEAR { set; get; }
        public string POLICY_NO { set; get; }
        public string ENDORSEMENT_NO { set; get; }
        public int SL_SR_NO { set; get; }
        public string BU { set; get; }
        public string LOB { set; get; }
        public string LOCATION { set; get; }
        public string EMPLOYEE { set; get; }
        public string CHANNEL { set; get; }
        public string AGENT { set; get; }
        public string SL_TYPE { set; get; }
        public string SL_CODE { set; get; }
        public string LEDGER_DESCRIPTION { set; get; }
        public string EXCHANGE_RATE { set; get; }
        public string ROW_DESCRIPTION { set; get; }
        public string CURRENCY_CODE { set; get; }
        public string COA_CODE { set; get; }
        public string COST_CENTER_CODE { set; get; }
        /// <summary>
        /// Base and foreign amounts are separate doubles; nothing here converts one into the other
        /// using EXCHANGE_RATE, which is itself a string.
        /// </summary>
        public double DEBIT_BASE_CURR { set; get; }
        public double CREDIT_BASE_CURR { set; get; }
        public double DEBIT_FOREIGN_CURR { set; get; }
        public double CREDIT_FOREIGN_CURR { set; get; }
        public double ADVICE_AMOUNT { set; get; }
        public double ADJUSTED_AMOUNT { set; get; }
        public string DOCUMENT_REFERENCE { set; get; }
        public double KNOCK_OFF_AMOUNT { set; get; }
        public string TAX_PAYER_STATUS { set; get; }
        public string TAX_PAYER_TYPE { set; get; }
        public string COA_DESC { set; get; }
        public double PARTIAL_AMOUNT { get; set; }
        //Tax Mapping
        public string TAX_CODE1 { set; get; }
        /// <summary>
        /// Four fixed code and value slots; a fifth tax has nowhere to go, and unused slots stay
        /// null and zero.
        /// </summary>
        public double TAX_VALUE1 { set; get; }
        public string TAX_CODE2 { set; get; }
        public double TAX_VALUE2 { set; get; }
        public string TAX_CODE3 { set; get; }
        public double TAX_VALUE3 { set; get; }
        public string TAX_CODE4 { set; get; }
        public double TAX_VALUE4 { set; get; }

        public string ERROR_MSG { set; get; }
        public string PAYMENT_MODE { set; get; }
        public string ADVICE_PAYMENT_TYPE { set; get; }


        /// <summary>
        /// Built fresh on each read. Each piece starts and ends with a space, so the result can
        /// follow a table name directly. With ORG_ID 1, BRANCH_ID 2 and ADVICE_NO A'5, the text
        /// holds ORG_ID='1', BRANCH_ID='2' and ADVICE_NO='A''5'.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                string Cond = " where ORG_ID='" + EscapeLiteral(this.ORG_ID) + "' ";
                Cond += " and BRANCH_ID='" + EscapeLiteral(this.BRANCH_ID) + "' ";
                Cond += " and ADVICE_TYPE='" + EscapeLiteral(this.ADVICE_TYPE) + "' ";
                Cond += " and FISCAL_YEAR='" + EscapeLiteral(this.FISCAL_YEAR) + "' ";
                Cond += " and ADVICE_NO='" + EscapeLiteral(this.ADVICE_NO) + "' ";
                return Cond;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal. Null stays null,
        /// and C# concatenation turns that into an empty literal ''.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public string OFFSET_COA_CODE { set; get; }
        public string OFFSET_SL_TYPE { set; get; }
        public string OFFSET_SL_CODE { set; get; }
        public int REFRENCE_SR_NO { get; set; }

    }
}
