/*
 * Enforces the rules for opening, closing and freezing accounting periods, and looks up the period
 * that covers a given date. The instance checks take the SaveDataModel being saved and the
 * caller's OracleCommand. They bind the record's column values through GetColumnParameters, query
 * TK_PERIOD_SETUP_T, and throw CustomException when a rule would be broken; two of them instead
 * return lists of unposted document or claim numbers. The static helpers find the period row whose
 * date range contains an issue date, copy it into a PeriodSetupDataModel and test its open flags.
 * GetAdviceDate chains these steps: it swaps the entry date for a frozen period's date when one
 * exists, then checks that the period covering the resulting date is open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Holds one DBService per instance. Only the instance methods use it, so the static lookups
    /// can be called without creating this class.
    /// </summary>
    public class PeriodSetupService
    {

        /// <summary>
        /// Used here only to read column values out of a SaveDataModel as strings, which are then
        /// bound as parameters or compared with status codes.
        /// </summary>
        private DBService Service = new DBService();
        /// <summary>
        /// Builds bind parameters from the given columns of the record
        /// </summary>
        /// <param name="record"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        private OracleParameter[] GetColumnParameters(SaveDataModel record, params string[] columns)
        {
            // Each column name becomes a parameter with a P_ prefix, so FISCAL_YEAR is bound to
            // :P_FISCAL_YEAR in the SQL. Every caller passes its columns in the same order their
            // placeholders appear in its query. That keeps the values right even if the command
            // binds by position, which is the ODP.NET default, so keep that order when editing a
            // query.
            return columns.Select(column => new OracleParameter("P_" + column, Service.GetColumnValue(record, column))).ToArray();
        }
        /// <summary>
        /// Only two period can be opened in same year
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        public void CheckOpenPeriods(SaveDataModel record, OracleCommand command)
        {
            // Counts the other open periods of the same fiscal year, org, application and branch.
            // The record's own period number is left out, so re-saving a period that is already
            // open does not count against itself.
            StringBuilder builder = new StringBuilder("select ");
            builder.Append(" count(*) COUNTER  ");
            builder.Append(" from  ");
            builder.Append(" TK_PERIOD_SETUP_T  ");
            builder.Append(" where Status = 'O'  ");
            builder.Append(" and FISCAL_YEAR= :P_FISCAL_YEAR   ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID  ");
            builder.Append(" AND PERIOND_NUMBER <> :P_PERIOND_NUMBER");
            OracleParameter[] parameter = GetColumnParameters(record, "FISCAL_YEAR", "ORG_ID", "APPLICATION_ID", "BRANCH_ID", "PERIOND_NUMBER");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            // count(*) without GROUP BY yields one row, so Rows[0] exists. With periods 1 and 2
            // open, saving period 3 finds 2 and throws, while saving period 2 finds only period 1
            // and passes. The record's own status is not read here, so the limit applies whenever
            // this method is called.
            if (int.Parse(data.Rows[0]["COUNTER"].ToString()) >= 2)
            {
                throw new CustomException("Only two periods can be opened in same fiscal year");
            }
        }
        /// <summary>
        /// Only 1 Underwriting period should be freezed in same branch
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        public void CheckFreezePeriodsUnderwriting(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            // Selects every frozen underwriting row for the org, application and branch. Whole
            // rows are fetched so the error can name the conflicting period and year.
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" * ");
            builder.Append(" from  ");
            builder.Append(" TK_PERIOD_SETUP_T  ");
            builder.Append(" where UNDWT_FREEZE_TAG = 'Y'  ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID");
            // Fiscal year is not part of the base filter, so the one-freeze limit spans every year
            // of the branch. The list only grows in update mode, keeping the parameters in step
            // with the extra placeholders in order.
            List<string> columns = new List<string> { "ORG_ID", "APPLICATION_ID", "BRANCH_ID" };
            // On update, the row with the record's period number and fiscal year is excluded so the
            // period being edited does not block itself. On insert every frozen row counts, so any
            // existing freeze refuses a second one.
            if (UpdateMode)
            {
                builder.Append(" and NOT (PERIOND_NUMBER = :P_PERIOND_NUMBER AND FISCAL_YEAR = :P_FISCAL_YEAR)");
                columns.Add("PERIOND_NUMBER");
                columns.Add("FISCAL_YEAR");
            }

            DataTable data = DB.ExecuteQuery(builder.ToString(), GetColumnParameters(record, columns.ToArray()), command);
            if (data.Rows.Count > 0)
            {
                // Only the first returned row is named in the message, even when several frozen
                // rows exist.
                throw new CustomException("Only 1 Underwriting period can be freezed in same branch, check Period No. " + data.Rows[0]["PERIOND_NUMBER"].ToString() + " and year " + data.Rows[0]["FISCAL_YEAR"].ToString());
            }

        }
        /// <summary>
        /// Only 1 Claim period should be freezed in same branch
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        public void CheckFreezePeriodsClaim(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            // Applies the same rule as the underwriting freeze check, but to CLAIM_FREEZE_TAG. On
            // update the edited period and year are excluded; on insert any frozen claim row in
            // the branch blocks the save.
            StringBuilder builder = new StringBuilder("select ");
            builder.Append(" *  ");
            builder.Append(" from TK_PERIOD_SETUP_T  ");
            builder.Append(" where CLAIM_FREEZE_TAG = 'Y'  ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID");
            List<string> columns = new List<string> { "ORG_ID", "APPLICATION_ID", "BRANCH_ID" };
            if (UpdateMode)
            {
                builder.Append(" and NOT (PERIOND_NUMBER = :P_PERIOND_NUMBER AND FISCAL_YEAR = :P_FISCAL_YEAR)");
                columns.Add("PERIOND_NUMBER");
                columns.Add("FISCAL_YEAR");
            }

            DataTable data = DB.ExecuteQuery(builder.ToString(), GetColumnParameters(record, columns.ToArray()), command);
            if (data.Rows.Count > 0)
            {
                throw new CustomException("Only 1 Claim period can be freezed in same branch, check Period No. " + data.Rows[0]["PERIOND_NUMBER"].ToString() + " and year " + data.Rows[0]["FISCAL_YEAR"].ToString());
            }
        }
        /// <summary>
        /// Only two periods of underwriting can be opened in same year
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        public void CheckOpenPeriodsUnderwriting(SaveDataModel record, OracleCommand command)
        {
            // Uses the same counting rule as CheckOpenPeriods, but on UNDWT_STATUS, so open
            // underwriting periods are limited apart from the general STATUS column.
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" count(*) COUNTER   ");
            builder.Append(" from TK_PERIOD_SETUP_T  ");
            builder.Append(" where UNDWT_STATUS = 'O'  ");
            builder.Append(" and FISCAL_YEAR= :P_FISCAL_YEAR  ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" and PERIOND_NUMBER <> :P_PERIOND_NUMBER  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID");
            // Parameter order follows the placeholders above, where PERIOND_NUMBER comes before
            // APPLICATION_ID.
            OracleParameter[] parameter = GetColumnParameters(record, "FISCAL_YEAR", "ORG_ID", "PERIOND_NUMBER", "APPLICATION_ID", "BRANCH_ID");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            // Two other open underwriting periods in the same year are enough to refuse this one.
            if (int.Parse(data.Rows[0]["COUNTER"].ToString()) >= 2)
            {
                throw new CustomException("Only two periods of Underwriting can be opened in same fiscal year");
            }
        }
        /// <summary>
        /// Only two Claim period can open in a year
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        public void CheckOpenPeriodsClaim(SaveDataModel record, OracleCommand command)
        {
            // Claim counterpart of the underwriting count, tested on CLAIM_STATUS.
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" count(*) COUNTER ");
            builder.Append(" from TK_PERIOD_SETUP_T  ");
            builder.Append(" where CLAIM_STATUS = 'O'  ");
            builder.Append(" and FISCAL_YEAR= :P_FISCAL_YEAR  ");
            builder.Append(" and PERIOND_NUMBER <> :P_PERIOND_NUMBER  ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID");
            // PERIOND_NUMBER is second here, matching its placeholder position in this query.
            OracleParameter[] parameter = GetColumnParameters(record, "FISCAL_YEAR", "PERIOND_NUMBER", "ORG_ID", "APPLICATION_ID", "BRANCH_ID");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            if (int.Parse(data.Rows[0]["COUNTER"].ToString()) >= 2)
            {
                throw new CustomException("Only two periods of Claim can be opened in same fiscal year");
            }
        }
        /// <summary>
        /// Transact Check for Current Period
        /// </summary>
        public void ValidatePeriodClosingForCurrentPeriod(SaveDataModel record, OracleCommand command)
        {
            // Reads the stored statuses of the very period being saved, so the requested change
            // can be compared with its current state.
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" UNDWT_STATUS , CLAIM_STATUS  ");
            builder.Append(" from TK_PERIOD_SETUP_T  ");
            builder.Append(" where  FISCAL_YEAR= :P_FISCAL_YEAR  ");
            builder.Append(" and PERIOND_NUMBER = :P_PERIOND_NUMBER  ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID");
            OracleParameter[] parameter = GetColumnParameters(record, "FISCAL_YEAR", "PERIOND_NUMBER", "ORG_ID", "APPLICATION_ID", "BRANCH_ID");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            // No stored row means the period has no prior state, so nothing is checked.
            if (data.Rows.Count > 0)
            {
                // The codes compared in this class are N for the state the messages call not
                // started, O for open and C for closed. Stored values come from the table row;
                // requested values come from the record.
                bool notStartedUnderwritingEixstStatus = data.Rows[0]["UNDWT_STATUS"].ToString() == "N";
                bool requestClosedUW = Service.GetColumnValue(record, "UNDWT_STATUS") == "C";
                bool notStartedClaimEixstStatus = data.Rows[0]["CLAIM_STATUS"].ToString() == "N";
                bool requestClosedClaim = Service.GetColumnValue(record, "CLAIM_STATUS") == "C";
                // Underwriting is tested first, so if both sides break the rule only the
                // underwriting message is raised. Moving a stored N straight to a requested C is
                // refused here, while N to O and O to C pass.
                if (notStartedUnderwritingEixstStatus && requestClosedUW)
                {
                    throw new CustomException("Underwriting Period having Not started status  cannot be closed");
                }
                else if (notStartedClaimEixstStatus && requestClosedClaim)
                {
                    throw new CustomException("Claim Period having Not started status  cannot be closed");
                }
            }
        }
        /// <summary>
        /// Transact Check for Previous Period
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        public void ValidatePeriodClosingForPreviousPeriod(SaveDataModel record, OracleCommand command)
        {
            // The previous period is this period number minus one within the same fiscal year, so
            // period 5 checks period 4. Period 1 looks for period 0, and if no such row exists
            // nothing is checked. int.Parse throws a FormatException if PERIOND_NUMBER is empty or
            // not numeric.
            int prevPeriodNo = int.Parse(Service.GetColumnValue(record, "PERIOND_NUMBER")) - 1;
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" CLAIM_STATUS ,UNDWT_STATUS ");
            builder.Append(" from TK_PERIOD_SETUP_T  ");
            builder.Append(" where FISCAL_YEAR= :P_FISCAL_YEAR  ");
            // The computed number is written into the SQL as an integer literal rather than bound.
            // That is why PERIOND_NUMBER is absent from the parameter list below.
            builder.Append(" and PERIOND_NUMBER =").Append(@prevPeriodNo).Append("  ");
            builder.Append(" and ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID");
            OracleParameter[] parameter = GetColumnParameters(record, "FISCAL_YEAR", "ORG_ID", "APPLICATION_ID", "BRANCH_ID");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            // With no previous-period row in the year, this period can move to any status without
            // these checks.
            if (data.Rows.Count > 0)
            {
                // The stored row describes the previous period, while the requested values come
                // from the record being saved. Each flag therefore pairs a previous-period state
                // with the requested state of this one.
                bool notStartedUnderwritingEixstStatus = data.Rows[0]["UNDWT_STATUS"].ToString() == "N";
                bool requestClosedUW = Service.GetColumnValue(record, "UNDWT_STATUS") == "C";
                bool openedUWEixstStatus = data.Rows[0]["UNDWT_STATUS"].ToString() == "O";
                bool requestOpenedUW = Service.GetColumnValue(record, "UNDWT_STATUS") == "O";
                bool notStartedClaimEixstStatus = data.Rows[0]["CLAIM_STATUS"].ToString() == "N";
                bool requestClosedClaim = Service.GetColumnValue(record, "CLAIM_STATUS") == "C";
                bool openedClaimEixstStatus = data.Rows[0]["CLAIM_STATUS"].ToString() == "O";
                bool requestOpenedClaim = Service.GetColumnValue(record, "CLAIM_STATUS") == "O";

                // The branches are tried in order and the first match throws, with underwriting
                // before claim. A not-started previous period blocks both opening and closing this
                // one. & and | on bool evaluate both sides but give the same result as && and ||;
                // & binds tighter than ||, so each else-if reads as (a & b) || (c & d). Example: a
                // previous underwriting status of O with a requested C raises the second message,
                // while previous O with requested O passes, so two consecutive periods can be open
                // together.
                if (notStartedUnderwritingEixstStatus && (requestOpenedUW | requestClosedUW))
                {
                    throw new CustomException("Previous Underwriting period should be either closed or opened in order to open this period ");
                }
                else if (openedUWEixstStatus & requestClosedUW || notStartedUnderwritingEixstStatus & requestClosedUW)
                {
                    throw new CustomException("Previous Underwriting period should be  closed  in order to close this period ");
                }
                else if (notStartedClaimEixstStatus && (requestOpenedClaim | requestClosedClaim))
                {
                    throw new CustomException("Previous Claim period should be either closed or opened in order to open this period ");
                }
                else if (openedClaimEixstStatus & requestClosedClaim || notStartedClaimEixstStatus & requestClosedClaim)
                {
                    throw new CustomException("Previous Claim period should be  closed  in order to close this period ");
                }
            }
        }
        /// <summary>
        /// Check for Docs Status
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public List<string> CheckForUnPostedDocuments(SaveDataModel record, OracleCommand command)
        {
            // Returns the references instead of throwing. An empty list, never null, means no
            // unposted document matched.
            List<string> unPostedList = new List<string>();
            StringBuilder builder = new StringBuilder("SELECT  ");
            // The single selected column is aliased ROWCOUNT but holds the document reference
            // number. The loop below reads it by index 0, so the alias does not affect the result.
            builder.Append(" GDH_DOC_REFERENCE_NO ROWCOUNT  ");
            builder.Append(" FROM TK_DOC_HEADER_T  ");
            builder.Append(" where GDH_ISSUE_DATE  ");
            // FROM_DATE and TO_DATE are read from the record as strings and converted with the
            // DateFormats.DD_MM_YYYY mask, so the record's values must use that format or Oracle
            // raises a conversion error. BETWEEN includes both end dates.
            builder.Append(" between to_date(:P_FROM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')  ");
            builder.Append(" and to_date(:P_TO_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')  ");
            builder.Append(" And ORG_ID = :P_ORG_ID  ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID  ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID  ");
            // Only rows with record_type O are considered, and a POSTING_TAG of Y marks a document
            // as posted. The tag passes through DBSyntax.NVL with N as the fallback value.
            builder.Append(" and record_type='O'  ");
            builder.Append(" and  ").Append(DBSyntax.NVL).Append("(POSTING_TAG,'N') <> 'Y'");
            // Parameters follow the placeholder order FROM_DATE, TO_DATE, ORG_ID, APPLICATION_ID,
            // BRANCH_ID.
            OracleParameter[] parameter = GetColumnParameters(record, "FROM_DATE", "TO_DATE", "ORG_ID", "APPLICATION_ID", "BRANCH_ID");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            if (data.Rows.Count > 0)
            {
                foreach (DataRow dr in data.Rows)
                {
                    // A reference can appear on several rows. The Contains check keeps each one
                    // once, in first-seen order.
                    if (!unPostedList.Contains(dr[0].ToString()))
                        unPostedList.Add(dr[0].ToString());
                }
            }
            return unPostedList;
        }
        /// <summary>
        /// Check for Claims Status
        /// </summary>
        /// <param name="record"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public List<string> CheckForUnPostedClaims(SaveDataModel record, OracleCommand command)
        {
            // Same shape as CheckForUnPostedDocuments, but over claim settlements whose
            // SETTLEMENT_DATE falls in the range.
            List<string> unPostedList = new List<string>();
            StringBuilder builder = new StringBuilder("SELECT ");
            builder.Append(" CLAIM_NO  ");
            builder.Append(" FROM TK_CLAIM_SETTLEMENT_T ");
            builder.Append(" where SETTLEMENT_DATE ");
            builder.Append(" between to_date(:P_FROM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            builder.Append(" and to_date(:P_TO_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            builder.Append(" And ORG_ID = :P_ORG_ID ");
            builder.Append(" AND APPLICATION_ID = :P_APPLICATION_ID ");
            builder.Append(" AND BRANCH_ID = :P_BRANCH_ID ");
            // Here a posted claim is marked by a POST_TAG of P rather than Y, and there is no
            // record_type filter.
            builder.Append(" and ").Append(DBSyntax.NVL).Append("(POST_TAG,'N') <> 'P'");
            OracleParameter[] parameter = GetColumnParameters(record, "FROM_DATE", "TO_DATE", "ORG_ID", "APPLICATION_ID", "BRANCH_ID");
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            if (data.Rows.Count > 0)
            {
                foreach (DataRow dr in data.Rows)
                {
                    // Claim numbers repeated across settlements are listed once.
                    if (!unPostedList.Contains(dr[0].ToString()))
                        unPostedList.Add(dr[0].ToString());
                }
            }
            return unPostedList;
        }
        /// <summary>
        /// Check for Underwriting Open Period, if not found throws error
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="BranchId"></param>
        /// <param name="ApplicationId"></param>
        /// <param name="FiscalYear"></param>
        /// <param name="command"></param>
        public virtual void CheckForPeriodOpenForYearTakaful(int OrgId, int BranchId, int ApplicationId, int FiscalYear, OracleCommand command)
        {
            // Returns nothing about the period found. It only throws when no row with UNDWT_STATUS
            // O exists for the year, and only the row count is used.
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" ORG_ID,APPLICATION_ID,BRANCH_ID,FISCAL_YEAR,PERIOND_NUMBER,START_PERIOD,UNDWT_STATUS,CLAIM_STATUS,UNDWT_FREEZE_TAG,CLAIM_FREEZE_TAG ");
            builder.Append(" ,to_char(CLAIM_FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CLAIM_FREEZE_DATE ");
            builder.Append(" ,to_char(UNDWT_FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') UNDWT_FREEZE_DATE ");
            builder.Append("  From TK_PERIOD_SETUP_T ");
            // The int arguments are written straight into the SQL text, so no parameters are
            // passed. APPLICATION_ID and FISCAL_YEAR are quoted, so Oracle compares them after
            // implicit conversion.
            builder.Append(" where Org_id=").Append(OrgId).Append("  ");
            builder.Append(" and Branch_id =").Append(BranchId).Append("  ");
            builder.Append(" and APPLICATION_ID='").Append(ApplicationId).Append("'  ");
            builder.Append(" And UNDWT_STATUS='O' AND FISCAL_YEAR='").Append(FiscalYear).Append("' ");
            DataTable data = DB.ExecuteQuery(builder.ToString(), command);
            if (data.Rows.Count == 0)
                throw new CustomException(string.Format("No Underwriting Period found Open for Year {0}", FiscalYear));
        }
        /// <summary>
        /// Get Current Open Period Info for given Org and Branch and Date
        /// </summary>
        /// <param name="OrgId"> Organisation Id</param>
        /// <param name="BranchId">Branch Id</param>
        /// <param name="ApplicationId">Application Id</param>
        /// <param name="IssueDate"> Issue Date.. we calculate OPEN/CLOSE Status based on this date </param>
        /// <param name="command"></param>
        /// <returns>PeriodSetupDataModel</returns>
        public static PeriodSetupDataModel GetPeriodInfoTakaful(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            // An empty date is refused up front with its own message, before to_date is ever
            // reached.
            if (string.IsNullOrEmpty(IssueDate))
            {
                throw new CustomException("Unable to Fetch Open Period, Issue date not found");
            }
            PeriodSetupDataModel model = new PeriodSetupDataModel();
            StringBuilder builder = new StringBuilder("select  ");
            builder.Append(" ORG_ID,APPLICATION_ID,BRANCH_ID,FISCAL_YEAR,PERIOND_NUMBER,START_PERIOD,UNDWT_STATUS,CLAIM_STATUS,UNDWT_FREEZE_TAG,CLAIM_FREEZE_TAG ");
            builder.Append(" ,to_char(CLAIM_FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CLAIM_FREEZE_DATE ");
            builder.Append(" ,to_char(UNDWT_FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') UNDWT_FREEZE_DATE ");
            builder.Append("  From TK_PERIOD_SETUP_T ");
            builder.Append(" where Org_id=").Append(OrgId).Append("  ");
            builder.Append(" and Branch_id =").Append(BranchId).Append("  ");
            builder.Append(" and APPLICATION_ID='").Append(ApplicationId).Append("'  ");
            // Finds the period whose range contains the issue date. trunc drops any time part of
            // FROM_DATE and TO_DATE, so both boundary days match as whole days. Org, branch and
            // application are inlined, while the date is bound as :ISSUE_DATE.
            builder.Append(" And to_date(:ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') between  trunc(FROM_DATE) and trunc(TO_DATE) ");
            OracleParameter[] parameter = new OracleParameter[] {
                new OracleParameter("ISSUE_DATE", IssueDate)
            };
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            // A date outside every configured period throws. If ranges overlap, the first returned
            // row is used, and without ORDER BY which row that is is not fixed.
            if (data.Rows.Count == 0)
                throw new CustomException("No Underwriting Period found for date " + IssueDate);
            DataRow row = data.Rows[0];
            model.ORG_ID = row["ORG_ID"].ToString();
            model.APPLICATION_ID = row["APPLICATION_ID"].ToString();
            model.BRANCH_ID = row["BRANCH_ID"].ToString();
            model.FISCAL_YEAR = row["FISCAL_YEAR"].ToString();
            model.PERIOND_NUMBER = row["PERIOND_NUMBER"].ToString();
            model.START_PERIOD = row["START_PERIOD"].ToString();
            model.UNDWT_STATUS = row["UNDWT_STATUS"].ToString();
            model.CLAIM_STATUS = row["CLAIM_STATUS"].ToString();
            model.UNDWT_FREEZE_TAG = row["UNDWT_FREEZE_TAG"].ToString();
            model.CLAIM_FREEZE_TAG = row["CLAIM_FREEZE_TAG"].ToString();
            model.CLAIM_FREEZE_DATE = row["CLAIM_FREEZE_DATE"].ToString();
            model.UNDWT_FREEZE_DATE = row["UNDWT_FREEZE_DATE"].ToString();
            // EntryDateGiven keeps the caller's date string so later error messages can quote it.
            model.EntryDateGiven = IssueDate;
            return model;
        }
        /// <summary>
        /// Get Current Open Period Info for given Org and Branch and Date
        /// </summary>
        /// <param name="OrgId"> Organisation Id</param>
        /// <param name="BranchId">Branch Id</param>
        /// <param name="IssueDate"> Issue Date.. we calculate OPEN/CLOSE Status based on this date </param>
        /// <param name="command"></param>
        /// <returns>PeriodSetupDataModel</returns>
        public static PeriodSetupDataModel GetPeriodInfoFinancials(int OrgId, int BranchId, string IssueDate, OracleCommand command)
        {
            if (string.IsNullOrEmpty(IssueDate))
            {
                throw new CustomException("Unable to Fetch Open Period, Issue date not found");
            }
            PeriodSetupDataModel model = new PeriodSetupDataModel();
            StringBuilder builder = new StringBuilder("select ");
            // Reads GL_PERIOD_SETUP_T, which has a single STATUS and FREEZE_TAG rather than
            // separate underwriting and claim columns. These go into the model's GL_ fields, and
            // its underwriting and claim fields are not assigned here.
            builder.Append(" ORG_ID,BRANCH_ID,FISCAL_YEAR,PERIOND_NUMBER,START_PERIOD,STATUS,FREEZE_TAG,to_char(FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') FREEZE_DATE ");
            
            builder.Append(" From GL_PERIOD_SETUP_T  ");
            builder.Append(" where ORG_ID= :ORG_ID and BRANCH_ID = :BRANCH_ID ");
            builder.Append(" And to_date(:ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') between  trunc(FROM_DATE) and trunc(TO_DATE) ");
            // The three values are bound in the same order as the :ORG_ID, :BRANCH_ID and
            // :ISSUE_DATE placeholders.
            OracleParameter[] parameter = new OracleParameter[] { 
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("ISSUE_DATE", IssueDate)
            };
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            if (data.Rows.Count == 0)
                throw new CustomException("No Zeal Financials period found for date " + IssueDate);
            // Takes the first matching row, as GetPeriodInfoTakaful does.
            DataRow row = data.Rows[0];
            model.ORG_ID = row["ORG_ID"].ToString();
            model.BRANCH_ID = row["BRANCH_ID"].ToString();
            model.FISCAL_YEAR = row["FISCAL_YEAR"].ToString();
            model.PERIOND_NUMBER = row["PERIOND_NUMBER"].ToString();
            model.START_PERIOD = row["START_PERIOD"].ToString();
            model.GL_STATUS = row["STATUS"].ToString();
            model.GL_FREEZE_TAG = row["FREEZE_TAG"].ToString();
            model.GL_FREEZE_DATE = row["FREEZE_DATE"].ToString();
            model.EntryDateGiven = IssueDate;
            return model;
        }
        /// <summary>
        /// Get Advice date for Freezed period for Underwriting period
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="BranchId"></param>
        /// <param name="ApplicationId"></param>
        /// <param name="EntryDate"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static string GetFreezedPeriodDateUnderwriting(int OrgId, int BranchId, int ApplicationId, string EntryDate, OracleCommand command)
        {
            // The query built here is run by GetAdviceDate, which binds :ORG_ID, :BRANCH_ID and
            // :APPLICATION_ID in that order and reads only the first column.
            if (string.IsNullOrEmpty(EntryDate))
                throw new CustomException("Date for Period Checking not found");
            StringBuilder builder = new StringBuilder("select to_char(UNDWT_FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') FROM TK_PERIOD_SETUP_T where UNDWT_FREEZE_TAG='Y'  And ORG_ID = :ORG_ID ANd BRANCH_ID = :BRANCH_ID and APPLICATION_ID= :APPLICATION_ID ");
            return GetAdviceDate(OrgId, BranchId, ApplicationId, EntryDate, builder.ToString(), command);
        }
        /// <summary>
        /// Get Advice date for Freezed period for Claim period
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="BranchId"></param>
        /// <param name="ApplicationId"></param>
        /// <param name="EntryDate"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static string GetFreezedPeriodDateClaim(int OrgId, int BranchId, int ApplicationId, string EntryDate, OracleCommand command)
        {
            if (string.IsNullOrEmpty(EntryDate))
                throw new CustomException("Date for Period Checking not found");
            StringBuilder builder = new StringBuilder("select to_char(CLAIM_FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') FROM TK_PERIOD_SETUP_T where CLAIM_FREEZE_TAG='Y'  And ORG_ID = :ORG_ID ANd BRANCH_ID = :BRANCH_ID and APPLICATION_ID= :APPLICATION_ID ");
            // Passes isFromClaim as true, so the later open check tests the claim flags of the
            // covering period instead of the underwriting flags.
            return GetAdviceDate(OrgId, BranchId, ApplicationId, EntryDate, builder.ToString(), command, true);
        }
        /// <summary>
        /// Get Advice date for Freezed period for GL period
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="BranchId"></param>
        /// <param name="EntryDate"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static string GetFreezedPeriodDateFinancials(int OrgId, int BranchId, string EntryDate, OracleCommand command)
        {
            if (string.IsNullOrEmpty(EntryDate))
                throw new CustomException("Date for Period Checking not found");
            // Unlike the Takaful variants, this does not go through GetAdviceDate, so the returned
            // date is not checked against an open period here.
            StringBuilder builder = new StringBuilder("select to_char(FREEZE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') FROM GL_PERIOD_SETUP_T where FREEZE_TAG='Y' And ORG_ID = :ORG_ID ANd BRANCH_ID = :BRANCH_ID ");
            OracleParameter[] parameter = new OracleParameter[] { 
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("BRANCH_ID", BranchId)
            };
            DataTable data = DB.ExecuteQuery(builder.ToString(), parameter, command);
            // Defaults to the entry date. When a frozen GL row exists, its freeze date, formatted
            // with DateFormats.DD_MM_YYYY, replaces it; only the first frozen row is read.
            string ADVICE_DATE = EntryDate;
            if (data.Rows.Count > 0)
            {
                ADVICE_DATE = data.Rows[0][0].ToString();
            }
            return ADVICE_DATE;
        }
        /// <summary>
        /// Check for whether the financials period is opened with givne end date to start date in model
        /// </summary>
        /// <param name="model"></param>
        public static void CheckForPeriodOpenFinancials(PeriodSetupDataModel model)
        {
            // The message quotes EntryDateGiven, so the model should come from
            // GetPeriodInfoFinancials, which sets that field.
            if (!model.IsGLOpen)
                throw new CustomException("Zeal Financials Period for date " + model.EntryDateGiven + " is either closed or not started. Please check Zeal Financials Period Setup.");
        }
        /// <summary>
        /// Check for whether the financials period is opened with givne end date to start date
        /// </summary>
        /// <param name="OrgId">Org Id</param>
        /// <param name="BranchId">Branch Id</param>
        /// <param name="IssueDate">issue date</param>
        /// <param name="command">OracleCommand</param>       
        public static void CheckForPeriodOpenFinancials(int OrgId, int BranchId, string IssueDate, OracleCommand command)
        {
            // A missing period throws inside GetPeriodInfoFinancials before the open check runs.
            // Both cases end in a CustomException, each with its own message.
            PeriodSetupDataModel model = GetPeriodInfoFinancials(OrgId, BranchId, IssueDate, command);
            CheckForPeriodOpenFinancials(model);
        }
        /// <summary>
        /// Get Advice date for the freezed period if found
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="BranchId"></param>
        /// <param name="ApplicationId"></param>
        /// <param name="EntryDate"></param>
        /// <param name="query"></param>
        /// <param name="command"></param>
        /// <param name="isFromClaim"></param>
        /// <returns></returns>
        public static string GetAdviceDate(int OrgId, int BranchId, int ApplicationId, string EntryDate, string query, OracleCommand command,bool isFromClaim = false)
        {
            // The query passed in must declare :ORG_ID, :BRANCH_ID and :APPLICATION_ID in this
            // order and return the date as its first column, as both freeze-date callers do.
            OracleParameter[] parameter = new OracleParameter[] { 
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("BRANCH_ID", BranchId),
                        new OracleParameter("APPLICATION_ID", ApplicationId)
            };
            DataTable data = DB.ExecuteQuery(query, parameter, command);
            // Without a frozen row, the entry date is used unchanged. With one, the freeze date
            // replaces it, so the period checked below is the one covering the freeze date rather
            // than the entry date. A frozen row with a null freeze date yields an empty string,
            // which GetPeriodInfoTakaful rejects as a missing date.
            string ADVICE_DATE = EntryDate;
            if (data.Rows.Count > 0)
            {
                ADVICE_DATE = data.Rows[0][0].ToString();
            }
            // Order matters here. The period must be fetched for the final advice date, and
            // IsFromClaim must be set before the check, because CheckForPeriodOpenTakaful picks
            // the underwriting or claim flags from it.
            PeriodSetupDataModel model = GetPeriodInfoTakaful(OrgId, BranchId, ApplicationId, ADVICE_DATE, command);
            model.IsFromClaim = isFromClaim;
            CheckForPeriodOpenTakaful(model);
            return ADVICE_DATE;
        }
        /// <summary>
        /// Check for Takaful period open with given info
        /// </summary>
        /// <param name="model">PeriodSetupDataModel</param>        
        public static void CheckForPeriodOpenTakaful(PeriodSetupDataModel model)
        {
            // The underwriting flags decide unless the model is marked as coming from a claim.
            // Either a closed or a not-started flag on the chosen side throws.
            if (!model.IsFromClaim)
            {
                if (model.IsUnderwritingClosed || model.IsUnderwritingNotStarted)
                    throw new CustomException("Underwriting Period is either closed or not started. Please Check Period Setup.");
            }
            else if (model.IsFromClaim)
            {
                if (model.IsClaimClosed || model.IsClaimNotStarted)
                    throw new CustomException("Claim Period is either closed or not started. Please Check Period Setup.");
            }
        }
        /// <summary>
        /// Check for Takaful period open with given info
        /// </summary>
        /// <param name="OrgId">Org Id</param>
        /// <param name="BranchId">Branch Id</param>
        /// <param name="ApplicationId">Application Id</param>
        /// <param name="IssueDate">issue date</param>
        /// <param name="command">OracleCommand</param>
        public static void CheckForPeriodOpenTakaful(int OrgId, int BranchId, int ApplicationId, string IssueDate, OracleCommand command)
        {
            // This overload does not set IsFromClaim before the check, unlike GetAdviceDate, so
            // the model's own value picks the side.
            PeriodSetupDataModel model = GetPeriodInfoTakaful(OrgId, BranchId, ApplicationId, IssueDate, command);
            CheckForPeriodOpenTakaful(model);
        }
        /// <summary>
        /// Get Date With Time appended
        /// </summary>
        /// <param name="DateVal">Date Value</param>
        /// <returns>Date With Given Time</returns>
        public static string GetDateWithTime(string DateVal)
        {//HH:mm:ss
            // Uses the server's local clock in 24-hour form. DateVal is neither parsed nor
            // validated, so 'X' becomes 'X 14:05:09' at that moment.
            string time = DateTime.Now.ToString("HH:mm:ss");
            return DateVal + " " + time;
        }
    }
}
