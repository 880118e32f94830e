/*
 * Plain row models with no behaviour: a mortality rate for one year and age, and one company's
 * answer to one question for a financial year and quarter.
 */
namespace FenleRex.WelneLix.Services.Setups
{
    /// <summary>A row of MORTALITY_RATE.</summary>
    public class MortalityRateModel
    {
        public int MortalityId { get; set; }
        public int Year { get; set; }
        public int Age { get; set; }
        public double Rate { get; set; }
    }

    /// <summary>One answered question of a company's quarterly question form.</summary>
    public class QuestionFormModel
    {
        public string COMPANY_SYMBOL { get; set; }
        public string COMPANY_CIK { get; set; }
        public int FIN_YEAR { get; set; }
        /// <summary>
        /// The quarter is held as text, while the year is an integer.
        /// </summary>
        public string FIN_QUARTER { get; set; }
        public int QUESTION_ID { get; set; }
        public string ANSWER { get; set; }
    }
}
