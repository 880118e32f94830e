/*
 * One employment entry for a candidate, keyed by CANDIDATE_ID. Dates, experience and the
 * currently-working answer are plain strings, so nothing checks that the end date follows the
 * start date.
 */
namespace FenleRex.WelneLix.Models.JobOpening;

public class EmpExperience
{
    public string ORG_ID { get; set; }
    public int CANDIDATE_ID { get; set; }
    public string EMPLOYER { get; set; }
    public string EMPLOYERCONTACT { get; set; }
    public string EMPJOBTITLE { get; set; }
    public string EXP_START_DATE { get; set; }
    public string EXP_END_DATE { get; set; }
    public string EXPERIENCE { get; set; }
    public string EMP_COUNTRY { get; set; }
    public string REASON_OF_LEAVING { get; set; }
    public string JOB_DESCRIPTION { get; set; }
    public string CURRENTLY_WORKING { get; set; }
}
