
/*
 * Identifies one subledger line of an advice along with its advice and adjusted amounts. Builds a
 * where clause from the advice keys plus SL_SR_NO, escaping string values the same way
 * AdviceDetailModel does.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class AdviceSubledgerDataModel
    {
        public string ADVICE_TYPE { set; get; }
        public string BRANCH_ID { set; get; }
        public string ORG_ID { set; get; }
        public string FISCAL_YEAR { set; get; }
        public string ADVICE_NO { set; get; }
        public int SL_SR_NO { set; get; }
        public double ADVICE_AMOUNT { set; get; }
        public double ADJUSTED_AMOUNT { set; get; }
        public string GetWhereCond
        {
            get
            {
                string Cond = " where ORG_ID='" + EscapeLiteral(this.ORG_ID) + "' ";
                Cond += " and BRANCH_ID='" + EscapeLiteral(this.BRANCH_ID) + "' ";
                Cond += " and ADVICE_TYPE='" + EscapeLiteral(this.ADVICE_TYPE) + "' ";
                Cond += " and FISCAL_YEAR='" + EscapeLiteral(this.FISCAL_YEAR) + "' ";
                Cond += " and ADVICE_NO='" + EscapeLiteral(this.ADVICE_NO) + "' ";
                // SL_SR_NO is an int, so it needs no escaping but is still quoted; a value of 3
                // gives SL_SR_NO='3'.
                Cond += " and SL_SR_NO='" + this.SL_SR_NO.ToString() + "' ";
                return Cond;
            }
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
