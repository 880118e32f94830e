/*
 * One education entry for a candidate, keyed by CANDIDATE_ID; the OTHER_ fields hold a degree or
 * institute typed in separately, and dates are strings.
 */
namespace FenleRex.WelneLix.Models.JobOpening;
public class EmpQualification
{
    public string ORG_ID { get; set; }
    public int CANDIDATE_ID { get; set; }
    public string DEGREE { get; set; }
    public string INSTITUTE { get; set; }
    public string MAJORSUBJECTS { get; set; }
    public string GRADE { get; set; }
    public string STARTDATE { get; set; }
    public string COMPLETIONDATE { get; set; }
    public string OTHER_DEGREE { get; set; }
    public string OTHER_INSTITUTE { get; set; }
}
