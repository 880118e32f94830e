/*
 * Ties one stored file path and its attachment type to a candidate.
 */
namespace FenleRex.WelneLix.Models.JobOpening;
public class EmpAttachment
{
    public string ORG_ID { get; set; }
    public int CANDIDATE_ID { get; set; }
    public string ATTACHMENT_TYPE { get; set; }
    public string FILE_PATH { get; set; }
}
