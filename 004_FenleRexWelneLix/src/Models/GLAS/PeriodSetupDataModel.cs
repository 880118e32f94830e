/*
 * One accounting period's setup, holding fiscal year, period number, date range, and the status
 * and freeze tags for underwriting, claims and GL. Read-only flags map the single-letter codes to
 * booleans. Three properties build WHERE clauses at different scopes, from one period down to a
 * whole fiscal year. Each value goes through SqlText.Literal and is placed inside single quotes,
 * rather than being bound as a parameter.
 */
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class PeriodSetupDataModel
    {

        /// <summary>
        /// PETIOD_NUMBER and PERIOND_NUMBER are separate properties. Only PERIOND_NUMBER is used by
        /// GetWhereCond.
        /// </summary>
        public string PETIOD_NUMBER { get; set; }

        public string ORG_ID { get; set; }

        public string FISCAL_YEAR { get; set; }

        public string PERIOND_NUMBER { get; set; }

        public string FROM_DATE { get; set; }

        public string TO_DATE { get; set; }

        public string START_PERIOD { get; set; }

        public string CLAIM_STATUS { get; set; }

        public string UNDWT_STATUS { get; set; }

        public string GL_STATUS { get; set; }

        public string APPLICATION_ID { get; set; }

        public string BRANCH_ID { get; set; }

        public string UNDWT_FREEZE_TAG { get; set; }

        public string CLAIM_FREEZE_TAG { get; set; }

        public string GL_FREEZE_TAG { get; set; }

        public string UNDWT_FREEZE_DATE { get; set; }

        public string CLAIM_FREEZE_DATE { get; set; }

        public string GL_FREEZE_DATE { get; set; }

        public string EntryDateGiven { get; set; }

        /// <summary>
        /// Status flags use exact uppercase codes: "C" closed, "N" not started, "O" open. Any other
        /// value, including null, makes every flag for that area false.
        /// </summary>
        public bool IsUnderwritingClosed { get { return (UNDWT_STATUS == "C"); } }

        public bool IsGLClosed { get { return (GL_STATUS == "C"); } }

        public bool IsGLNotStarted { get { return (GL_STATUS == "N"); } }
        
        public bool IsGLOpen { get { return (GL_STATUS == "O"); } }

        public bool IsClaimClosed { get { return (CLAIM_STATUS == "C"); } }

        public bool IsUnderwritingNotStarted { get { return (UNDWT_STATUS == "N"); } }

        public bool IsClaimNotStarted { get { return (CLAIM_STATUS == "N"); } }

        /// <summary>
        /// Freeze flags need the exact tag "Y". GL_FREEZE_TAG has no derived flag here and must be
        /// read directly.
        /// </summary>
        public bool IsUnderwritingFreezed { get { return (UNDWT_FREEZE_TAG == "Y"); } }

        public bool IsClaimFreezed { get { return (CLAIM_FREEZE_TAG == "Y"); } }

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool IsFromClaim { get; set; } = false;

        /// <summary>
        /// Narrowest filter, covering organisation, branch, period number, fiscal year and
        /// application. Every value is embedded as a quoted literal, so each property used must be
        /// set, or the clause compares against whatever SqlText.Literal returns for null.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                string sqlWhereForPeriodNo = " where ORG_ID='" + SqlText.Literal(ORG_ID) + "' ";
                sqlWhereForPeriodNo += " and BRANCH_ID='" + SqlText.Literal(BRANCH_ID) + "' ";
                sqlWhereForPeriodNo += " and PERIOND_NUMBER='" + SqlText.Literal(PERIOND_NUMBER) + "' ";
                sqlWhereForPeriodNo += " and FISCAL_YEAR='" + SqlText.Literal(FISCAL_YEAR) + "' ";
                sqlWhereForPeriodNo += " and APPLICATION_ID='" + SqlText.Literal(APPLICATION_ID) + "' ";
                return sqlWhereForPeriodNo;
            }
        }

        /// <summary>
        /// Same as GetWhereCond but without the period number, so it matches every period of the
        /// fiscal year for that application.
        /// </summary>
        public string GetWhereCondWithoutPeriodNo
        {

            get
            {
                string sqlWhereForPeriodNo = " where ORG_ID='" + SqlText.Literal(ORG_ID) + "' ";
                sqlWhereForPeriodNo += " and BRANCH_ID='" + SqlText.Literal(BRANCH_ID) + "' ";
                sqlWhereForPeriodNo += " and FISCAL_YEAR='" + SqlText.Literal(FISCAL_YEAR) + "' ";
                sqlWhereForPeriodNo += " and APPLICATION_ID='" + SqlText.Literal(APPLICATION_ID) + "' ";
                return sqlWhereForPeriodNo;
            }
        }

        /// <summary>
        /// Also drops APPLICATION_ID, so it matches the year's periods across all applications for
        /// the organisation and branch.
        /// </summary>
        public string GetWhereCondforGLWithoutPeriodNo
        {

            get
            {
                string sqlWhereForPeriodNo = " where ORG_ID='" + SqlText.Literal(ORG_ID) + "' ";
                sqlWhereForPeriodNo += " and BRANCH_ID='" + SqlText.Literal(BRANCH_ID) + "' ";
                sqlWhereForPeriodNo += " and FISCAL_YEAR='" + SqlText.Literal(FISCAL_YEAR) + "' ";
                return sqlWhereForPeriodNo;
            }
        }
    }
}
