using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class AgentApiDetailsInputDataModel
    {
        public string AgentCode { get; set; }
        public string AgentCNIC { get; set; }
        public string AgentMobile { get; set; }
    }

    public class CustomerApiAgentEducationDetailDataModel
    {
        public int TypeId { get; set; }
        public string DegreeName { get; set; }
        public string Institute { get; set; }
        public int PassingYear { get; set; }
        public double GPA { get; set; }
        public string Grade { get; set; }
    }

    public class CustomerApiAgentEmploymentDetailDataModel
    {
        public string EmployerName { get; set; }
        public string Designation { get; set; }
        public string ReasonOfLeaving { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
    }

    /// <summary>
    /// Status-only envelope with no data member, so callers get just the message, status and
    /// status_code strings.
    /// </summary>
    public class CustomerApiAgentOutputDataModel
    {
        public string message { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
    }

    public class CustomerApiAgentPartnerBranchInfoDataModel
    {
        public int BranchId { get; set; }
        public string BranchName { get; set; }
        public string BranchCode { get; set; }
    }

    public class CustomerApiAgentPartnerChannelInfoDataModel
    {
        public string ChannelName { get; set; }
        public int ChannelId { get; set; }
        public CustomerApiAgentChannelModelInfoDataModel[] ChannelModel { get; set; }
    }

    /// <summary>
    /// Nests the partner's branches and its channels; each channel in turn holds an array of
    /// channel models.
    /// </summary>
    public class CustomerApiAgentPartnerInfoDataModel
    {
        public string PartnerName { get; set; }
        public CustomerApiAgentPartnerBranchInfoDataModel[] PartnerBranches { get; set; }
        public CustomerApiAgentPartnerChannelInfoDataModel[] PartnerChannel { get; set; }
    }

}
