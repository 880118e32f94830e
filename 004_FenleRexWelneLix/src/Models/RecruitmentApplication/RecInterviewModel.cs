/*
 * Interview record with job and candidate ids as text, built on the TakafulDocDataModel base
 * class. It overrides that base's table name, document number field and key, returning the fixed
 * strings REC_INTERVIEW_T, INTERVIEW_ID and INTERVIEW_CODE.
 */
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.RecruitmentApplication
{
    public class RecInterviewModel : TakafulDocDataModel
    {
        public string ORG_ID { get; set; }
        public string INTERVIEW_ID { get; set; }
        public string JobID { get; set; }
        public string CandidateID { get; set; }
       
        public override string DocNoKey { get { return "INTERVIEW_CODE"; } }
        public override string DocNoFieldName { get { return "INTERVIEW_ID"; } }
        public override string DocTypeFieldName { get { return ""; } }
        public override string TableName { get { return "REC_INTERVIEW_T"; } }
    }
}
