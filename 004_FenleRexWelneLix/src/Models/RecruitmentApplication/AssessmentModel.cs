/*
 * Interview assessment for a candidate's application, with ids, comments, admin decision, submit
 * flag, posting title and status all held as strings. QuestionList reuses LMSQuestionModel from
 * the LMS models, hence that import, and is null until assigned.
 */
using System.Collections.Generic;
using FenleRex.WelneLix.Models.LMS;

namespace FenleRex.WelneLix.Models.RecruitmentApplication
{
    public class AssessmentModel
    {
        public string ORG_ID { get; set; }
        public string APPLICATION_ID { get; set; }
        public string INTERVIEW_ID { get; set; }
        public string INTERVIEWR_ID { get; set; }
        public string CANDIDATE_ID { get; set; }
        public string EXTRA_COMMENTS { get; set; }
        public string ADMIN_DECISION { get; set; }
        public string SUBMIT { get; set; }
        public string POSTING_TITLE { get; set; }


        public string ApplicationStatus { get; set; }
        public string ASSESSMENT_ID { get; set; }

        public List<LMSQuestionModel>  QuestionList { get; set; }

    }
}
