/*
 * Holds one invoice or payment line of a travel policy, with audit fields and agent amounts. Money
 * values are doubles here, while TravelModel keeps its totals as strings.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.Travel
{
   public class TravelInvoiceDetailModel
    {
        public int ORG_ID { get; set; }
        public int PR_NO { get; set; }
        public int INVOICE_NO { get; set; }
        public int SERIAL_NO { get; set; }
        public string POLICY_NUMBER { get; set; }

        /// <summary>
        /// Declared as a field rather than a property, so code that reads only properties passes
        /// over it.
        /// </summary>
        public string INSTRUMENT_AMOUNT;
        //Audit
        public string CREATED_BY { get; set; }
        public string CREATION_DATE { get; set; }
        public string LAST_UPDATED_BY { get; set; }
        public string LAST_UPDATE_DATE { get; set; }

        public string AGENT { get; set; }
        public string AGENT_ID { get; set; }
        public double TOTAL_CONTRIBUTION { get; set; }
        public double TOTAL_PAYABLE { get; set; }
        public double AGENT_COMMISSION { get; set; }
        public double AGENT_AMOUNT { get; set; }


    }
}
