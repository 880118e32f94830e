/*
 * Flat record carrying an agent compensation setup: key ids, policy dates, persistency and
 * contribution bounds, KPI values, twelve-slot case, contribution and target series, and audit
 * columns. It also builds two SQL text fragments from its own state and static helpers.
 * GetWhereAgentL1TargetsModel turns the four key ids into a WHERE clause, and GetInsertWHOColValue
 * produces the created-by user and database current-time tail of an INSERT value list. Neither
 * method runs a query; callers concatenate the returned text into their own statements, so the key
 * ids must be set before the WHERE builder is called.
 */
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Models.AgencyManagement
{
  public class AgentCompensationModel
  {
    /// <summary>
    /// ORG_ID, CHANNEL_ID, MODEL_ID and POLICY_ID are the columns read by the WHERE builder below;
    /// the other ids here are plain data.
    /// </summary>
    public int ORG_ID { get; set; }

    public int CHANNEL_ID { get; set; }

    public int MODEL_ID { get; set; }

    public int POLICY_ID { get; set; }

    public int APP_ID { get; set; }

    public int HD_RECORD_ID { get; set; }

    public int ApplicationId { get; set; }

    public string POLICY_DESCRIPTION { get; set; }

    public string POLICY_START_DATE { get; set; }

    public string POLICY_END_DATE { get; set; }

    /// <summary>
    /// In this nullable block unset values stay null, unlike the plain int and decimal members
    /// further down, which read as 0 when never set.
    /// </summary>
    public int? YEAR_NUMBER { get; set; }

    public decimal? PERSISTANCY_PERCENTAGE { get; set; }

    public int? NO_OF_CASES { get; set; }

    public int? CONTRIBUTION { get; set; }

    public string FREQEUNCY_MODE { get; set; }

    public string CONTRIBUTION_TARGET_TYPE { get; set; }

    public int RECORD_ID { get; set; }

    public string DESIGNATION_LEVEL { get; set; }

    public string ACTIVE_TAG { get; set; }

    public string CREATED_BY { get; set; }

    public string CREATION_DATE { get; set; }

    public string LAST_UPDATED_BY { get; set; }

    public string LAST_UPDATED_DATE { get; set; }

    public string DESIGNATION_FROM { get; set; }

    public int DESIGNATION_TO { get; set; }

    public int DURATIONS { get; set; }

    public int DESIGNATION_PREVIOUS { get; set; }

    public int CONTRIBUTION_TO { get; set; }

    public int CONTRIBUTION_FROM { get; set; }

    /// <summary>
    /// Persistency bounds are decimal, while MIN_PERSISTENCY_2 and MIN_PERSISTENCY_3 below are ints
    /// and cannot hold fractions.
    /// </summary>
    public decimal PERSISTENCY_TO { get; set; }

    public decimal PERSISTENCY_FROM { get; set; }

    public int COMPENSATION_TYPE_ID { get; set; }

    public int AMOUNT { get; set; }

    public int MASTER_RECORD_ID { get; set; }

    public int COMPENSATION_TYPE { get; set; }

    public string TARGET_TYPE { get; set; }

    public string TARGET_FREQUENCY { get; set; }

    public string MODE { get; set; }

    public string RECORD_TYPE { get; set; }

    public string FREQUENCY { get; set; }

    public int BONUS_PERCENTAGE { get; set; }

    public int DESIGNATION_ID { get; set; }

    public int MIN_PERSISTENCY_2 { get; set; }

    public int MIN_PERSISTENCY_3 { get; set; }

    public int MIN_MONTH_ASST { get; set; }

    public int AVG_MONTH_BUSINESS { get; set; }

    public int MIN_ADDITIONAL_CONTR { get; set; }

    public int FIRST_QTR_TARGET_PCT { get; set; }

    public int SECOND_QTR_TARGET_PCT { get; set; }

    public int NO_OF_CONSULTANTS { get; set; }

    public int NO_OF_MANAGERS { get; set; }

    public int TARGET_AMOUNT { get; set; }

    /// <summary>
    /// Twelve numbered slots of case counts and contributions, one property each; code that walks
    /// the slots must name each property, as there is no array behind them.
    /// </summary>
    public int NO_OF_CASES_1 { get; set; }

    public int CONTRIBUTION_1 { get; set; }

    public int NO_OF_CASES_2 { get; set; }

    public int CONTRIBUTION_2 { get; set; }

    public int NO_OF_CASES_3 { get; set; }

    public int CONTRIBUTION_3 { get; set; }

    public int NO_OF_CASES_4 { get; set; }

    public int CONTRIBUTION_4 { get; set; }

    public int NO_OF_CASES_5 { get; set; }

    public int CONTRIBUTION_5 { get; set; }

    public int NO_OF_CASES_6 { get; set; }

    public int CONTRIBUTION_6 { get; set; }

    public int NO_OF_CASES_7 { get; set; }

    public int CONTRIBUTION_7 { get; set; }

    public int NO_OF_CASES_8 { get; set; }

    public int CONTRIBUTION_8 { get; set; }

    public int NO_OF_CASES_9 { get; set; }

    public int CONTRIBUTION_9 { get; set; }

    public int NO_OF_CASES_10 { get; set; }

    public int CONTRIBUTION_10 { get; set; }

    public int NO_OF_CASES_11 { get; set; }

    public int CONTRIBUTION_11 { get; set; }

    public int NO_OF_CASES_12 { get; set; }

    public int CONTRIBUTION_12 { get; set; }

    public int KPI_TYPE { get; set; }

    public int KPI_WEIGHT { get; set; }

    /// <summary>
    /// VALUE_1 to VALUE_12 repeat the same twelve-slot pattern, paired with the single KPI_TYPE and
    /// KPI_WEIGHT above.
    /// </summary>
    public int VALUE_1 { get; set; }

    public int VALUE_2 { get; set; }

    public int VALUE_3 { get; set; }

    public int VALUE_4 { get; set; }

    public int VALUE_5 { get; set; }

    public int VALUE_6 { get; set; }

    public int VALUE_7 { get; set; }

    public int VALUE_8 { get; set; }

    public int VALUE_9 { get; set; }

    public int VALUE_10 { get; set; }

    public int VALUE_11 { get; set; }

    public int VALUE_12 { get; set; }

    /// <summary>
    /// A third twelve-slot series, separate from the single TARGET_AMOUNT property above.
    /// </summary>
    public int TARGET_AMOUNT_1 { get; set; }

    public int TARGET_AMOUNT_2 { get; set; }

    public int TARGET_AMOUNT_3 { get; set; }

    public int TARGET_AMOUNT_4 { get; set; }

    public int TARGET_AMOUNT_5 { get; set; }

    public int TARGET_AMOUNT_6 { get; set; }

    public int TARGET_AMOUNT_7 { get; set; }

    public int TARGET_AMOUNT_8 { get; set; }

    public int TARGET_AMOUNT_9 { get; set; }

    public int TARGET_AMOUNT_10 { get; set; }

    public int TARGET_AMOUNT_11 { get; set; }

    public int TARGET_AMOUNT_12 { get; set; }

    /// <summary>
    /// Builds a WHERE clause from the current ORG_ID, CHANNEL_ID, MODEL_ID and POLICY_ID, appended
    /// in that order as integers, so no quoting is needed. The leading space lets the result be
    /// appended straight after a table name. Because it reads the properties at call time, all four
    /// ids must be set first; unset ones are emitted as 0.
    /// </summary>
    public string GetWhereAgentL1TargetsModel()
    {
      StringBuilder stringBuilder = new StringBuilder(" WHERE ORG_ID=").Append(this.ORG_ID);
      stringBuilder.Append("AND CHANNEL_ID=").Append(this.CHANNEL_ID);
      stringBuilder.Append("AND MODEL_ID=").Append(this.MODEL_ID);
      stringBuilder.Append("AND POLICY_ID=").Append(this.POLICY_ID);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns the last two values of an INSERT row, the current user name as a quoted literal and
    /// the database's current-time expression from DBSyntax, followed by the closing parenthesis.
    /// The caller must already have opened the value list and written the earlier values ending in
    /// a comma.
    /// </summary>
    public string GetInsertWHOColValue()
    {
      StringBuilder stringBuilder = new StringBuilder();
      // Single quotes in the user name are doubled so the name stays inside one SQL literal, e.g.
      // ab'c becomes 'ab''c',. If GetUserName returns null, ?. yields null, which StringBuilder
      // appends as nothing, giving ''.
      stringBuilder.Append("'").Append(UserGlobals.GetUserName()?.Replace("'", "''")).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
      return stringBuilder.ToString();
    }
  }
}
