/*
 * Settable string properties that carry one fiscal period row: organisation, application, branch,
 * fiscal year, PETIOD_NUMBER, from and to dates, and status.
 */
using FenleRex.DordaTia.Models;
namespace FenleRex.WelneLix.Models.GLApp
{
    public  class PeriodModel
    {
        public string ORG_ID { get; set; }
        public string APP_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string FISCAL_YEAR { get; set; }
        public string PETIOD_NUMBER { get; set; }
        public string FROM_DATE { get; set; }
        public string TO_DATE { get; set; }
        public string STATUS { get; set; }
    }
}
