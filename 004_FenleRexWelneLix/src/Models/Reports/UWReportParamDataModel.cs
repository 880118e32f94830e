/*
 * Carries underwriting report filters as text. Several codes come paired with a display text:
 * Status and StatusDesc, Agent and AgentDesc, Region and RegionDesc, PartnerBranch and
 * Partner_branchDesc, and Branch and BranchName. Every member is a string, including OrgId, AppId,
 * the dates and EndorsementNo.
 */
namespace FenleRex.WelneLix.Models.Reports
{
    public class UWReportParamDataModel
    {
        public string ReportParam { get; set; }
        public string Policies { get; set; }
        public string Status { get; set; }
        public string StatusDesc { get; set; }
        public string Channal { get; set; }
        public string Model { get; set; }
        public string Agent { get; set; }
        public string AgentDesc { get; set; }
        public string Partner { get; set; }
        public string Region { get; set; }
        public string RegionDesc { get; set; }
        public string PartnerBranch { get; set; }
        public string Partner_branchDesc { get; set; }
        public string Departmentname { get; set; }
        public string CountryCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string WCommission { get; set; }
        public string WFund { get; set; }
        public string IC { get; set; }
        public string OrgId { get; set; }
        public string CRSF { get; set; }
        public string MasterRefNo { get; set; }
        public string AppId { get; set; }
        public string Branch { get; set; }
        public string BranchName { get; set; }
        public string EndorsementNo { get; set; }
        public string CID { get; set; }
        public string CV { get; set; }
    }
}
