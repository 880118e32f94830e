/*
 * Carries learning-module data (organisation, course, module, quiz, person, marks, submit flag,
 * comments) and builds Oracle bind parameters from it. Each parameter property creates new
 * OracleParameter objects on every read. Each parameter is named after its matching property, so
 * it holds that field's value at the moment of the read.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.LMS
{
    public class LMSDataModel
    {
        public int ORG_ID { get; set; }
        public int COURSE_ID { get; set; }
        public int MODULE_MAIN_ID { get; set; }
        public int MODULE_ID { get; set; }
        public int QUIZZ_ID { get; set; }
        public int PERSON_ID { get; set; }
        public int FEEDBACK_ID { get; set; }
        public float TOTAL_MARKS { get; set; }
        public float OBTAINED_MARKS { get; set; }
        public string SUBMIT { get; set; }
        public string EXTRA_COMMENTS { get; set; }
        public string ANNOUCEMENT_DESCRIPTION { get; set; }

        /// <summary>
        /// Builds five parameters in a fixed order in which MODULE_ID comes before MODULE_MAIN_ID,
        /// unlike the property order above. Under ODP.NET's default positional binding, the
        /// statement's placeholders must follow this order.
        /// </summary>
        public OracleParameter[] GetParamList
        {
            get
            {
                var p = new[]{
                                new OracleParameter("ORG_ID", ORG_ID),
                                new OracleParameter("COURSE_ID", COURSE_ID),
                                new OracleParameter("MODULE_ID", MODULE_ID),
                                new OracleParameter("MODULE_MAIN_ID", MODULE_MAIN_ID),
                                new OracleParameter("PERSON_ID", PERSON_ID)
                    };
                return p;
            }
        }
        /// <summary>
        /// Builds the same five parameters in the same order, with QUIZZ_ID added last. It returns
        /// a List so a caller can append more parameters before binding.
        /// </summary>
        public List<OracleParameter> GetParamListWithQuizz
        {
            get
            {
            
                var p = new List<OracleParameter>{
                                new OracleParameter("ORG_ID", ORG_ID),
                                new OracleParameter("COURSE_ID", COURSE_ID),
                                new OracleParameter("MODULE_ID", MODULE_ID),
                                new OracleParameter("MODULE_MAIN_ID", MODULE_MAIN_ID),
                                new OracleParameter("PERSON_ID", PERSON_ID),
                                new OracleParameter("QUIZZ_ID", QUIZZ_ID)
                    };
                return p;
            }
        }

        /// <summary>
        /// Not initialised, so it is null until a caller assigns it.
        /// </summary>
        public List<LMSQuestionModel> QuestionList { get; set; }

    }
    public class LMSQuestionModel
    {
        public int QUESTION_ID { get; set; }
        public string ANSWER { get; set; }
        public char CORRECT { get; set; }
    }
}
