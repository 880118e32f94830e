/*
 * Candidate id, org and attachment type, all held as strings.
 */
namespace FenleRex.WelneLix.Models.Candidate
{
  public class CandidateModel
  {
    public string ORG_ID { get; set; }

    public string CandidateAttachmentType { get; set; }

    public string CANDIDATE_ID { get; set; }
  }
}
