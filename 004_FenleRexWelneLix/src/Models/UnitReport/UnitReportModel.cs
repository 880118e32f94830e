/*
 * Defines four row shapes for unit reports: closing units and unit issuance, each in a per-fund
 * and a per-policy form. The policy forms add PolicyNumber and PolicyStatus, and issuance by
 * policy also adds AllocationCategory. Units, NAV price and amount are all strings, so no
 * arithmetic or numeric sorting happens in these types.
 */
using System.Web;


namespace FenleRex.WelneLix.Models.UnitReport
{
    public class ClosingUnitModel
    {
        public string FundName { get; set; }
        public string Units { get; set; }
        public string NAVDate { get; set; }
        public string NavUnitPrice { get; set; }
        public string Amount { get; set; }
    }
    public class ClosingUnitPolicyModel
    {
        public string FundName { get; set; }
        public string PolicyNumber { get; set; }
        public string PolicyStatus { get; set; }
        public string Units { get; set; }
        public string NAVDate { get; set; }
        public string NavUnitPrice { get; set; }
        public string Amount { get; set; }
    }

    /// <summary>
    /// TypeOf is the only column that separates issuance rows from closing rows.
    /// </summary>
    public class UnitIssuanceModel
    {
        public string FundName { get; set; }
        public string TypeOf { get; set; }
        public string Units { get; set; }
        public string NAVDate { get; set; }
        public string NavUnitPrice { get; set; }
        public string Amount { get; set; }
    }

    public class UnitIssuancePolicyModel
    {
        public string FundName { get; set; }
        public string PolicyNumber { get; set; }
        public string AllocationCategory { get; set; }
        public string PolicyStatus { get; set; }
        public string TypeOf { get; set; }
        public string Units { get; set; }
        public string NAVDate { get; set; }
        public string NavUnitPrice { get; set; }
        public string Amount { get; set; }
    }
}
