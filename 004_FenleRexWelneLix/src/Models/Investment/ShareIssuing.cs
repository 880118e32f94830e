/*
 * Holds organisation, application and company codes, all as strings.
 */
namespace FenleRex.WelneLix.Models.Investment;

public class ShareIssuing
{
    public string ORG_ID { get; set; }
    public string APPLICATION_ID { get; set; }
    public string CompanyCode { get; set; }
}
