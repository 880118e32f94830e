/*
 * Plain data shapes for an agent-channel API: a response envelope whose data payload is an untyped
 * object, an agent record whose AgentPartners array holds partner entries, and a hierarchy record
 * that nests a validation target record. Nothing here validates or computes; every value is set by
 * whoever builds or deserializes the object.
 */
namespace FenleRex.WelneLix.Models.ILAS;

public class AgentApiOutputDataModel
{
    public string message { get; set; }
    /// <summary>
    /// Declared as object, so any payload fits; a reader must cast or convert it to a concrete type
    /// before using its fields.
    /// </summary>
    public object data { get; set; }
    public string status { get; set; }
    /// <summary>
    /// Kept as a string beside status, so callers compare codes as text rather than numbers.
    /// </summary>
    public string status_code { get; set; }
}

public class CustomerApiAgentChannelModelHierarchyInfoDataModel
{
    public string DesignationName { get; set; }
    public int DesignationId { get; set; }
    public string LevelName { get; set; }
    public int LevelId { get; set; }
    public int SupervisorId { get; set; }
    public string SupervisorName { get; set; }
    public int SupervisorLevel { get; set; }
    /// <summary>
    /// Null unless assigned.
    /// </summary>
    public CustomerApiAgentChannelModelValidationInfoDataModel Validation { get; set; }
}

public class CustomerApiAgentChannelModelValidationInfoDataModel
{
    public double TargetAmount { get; set; }
    public int TargetCount { get; set; }
    public string TargetMode { get; set; }
}

public class CustomerApiAgentInfoDataModel
{
    public string AgentCode { get; set; }
    public string Salutation { get; set; }
    public string FullName { get; set; }
    public string CNIC { get; set; }
    public string Mobile { get; set; }
    public string DateOfJoining { get; set; }
    public string Email { get; set; }
    public string FullAddress { get; set; }
    public CustomerApiAgentPartnerInfoDataModel[] AgentPartners { get; set; }
}
