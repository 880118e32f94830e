/*
 * Guards changes to underwriting period rows. Freeze settings are validated on both save and
 * update, and a closed period cannot be reopened. When the GLAS_UNPOST_CHECK reserve word is Y,
 * closing a period also requires the closing validations to pass and no unposted documents to
 * remain. The period-level rules live in PeriodSetupService; this class decides which of them run,
 * and in what order, for each save path.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPeriodSetupUND : DBService
    {
        /// <summary>
        /// A single PeriodSetupService instance is shared by every hook of this service object.
        /// </summary>
        private GLAS.PeriodSetupService Service = new GLAS.PeriodSetupService();

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            bool OPEN = GetColumnValue(record, "UNDWT_STATUS") == "O";
            bool FREEZE = GetColumnValue(record, "UNDWT_FREEZE_TAG") == "Y";
            string FREZZEDATE = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToString();
            // Open periods go through CheckOpenPeriods before any freeze rule runs.
            if (OPEN)
                Service.CheckOpenPeriods(record, command);

            if (FREEZE == true)
            {
                // A freeze tag of Y needs a freeze date, so once this check passes, the non-empty
                // test below always holds.
                if (string.IsNullOrEmpty(FREZZEDATE))
                {
                    throw new CustomException("Underwriting Freeze Date Cannot Be Empty");
                }

                if (!string.IsNullOrEmpty(FREZZEDATE))
                {
                    DateTime FREEZEDATE = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime ToDate = GetColumnValue(record, "TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime FromDate = GetColumnValue(record, "FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                    // The range is inclusive: a freeze date equal to FROM_DATE or TO_DATE passes.
                    if (FREEZEDATE < FromDate || FREEZEDATE > ToDate)
                    {
                        throw new CustomException("Underwriting Freeze Date must in Between From and To Date");
                    }
                }
                // BeforeSave passes false here, while BeforeUpdate passes true for the same check.
                Service.CheckFreezePeriodsUnderwriting(record, command, false);

                // The status test comes after the date and freeze checks, so those errors are
                // reported first for a period that is not open.
                if (OPEN == false)
                {
                    throw new CustomException("CLOSE OR NOT STARTED PERIOD  CAN NOT BE FREEZED");
                }
            }
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            // Runs after the row is updated, so the check sees the new values.
            Service.CheckOpenPeriodsUnderwriting(record, command);
        }

        /// <summary>
        /// Unlike BeforeSave, this path neither calls CheckOpenPeriods nor rejects freezing a
        /// period that is not open; instead it adds the closed-status and unposted-document rules.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            bool FREEZE = GetColumnValue(record, "UNDWT_FREEZE_TAG") == "Y";
            string FREZZEDATE = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToString();
            string UPDATEPERIODSTATUS = GetColumnValue(record, "UNDWT_STATUS");

            string SQL;
            string CURRENTSTATUS = "";

            // CHeck whether freeze tag set to true or not
            if (FREEZE == true)
            {
                if (string.IsNullOrEmpty(FREZZEDATE))
                {
                    throw new CustomException("Underwriting Freeze Date Cannot Be Empty");
                }

                if (!string.IsNullOrEmpty(FREZZEDATE))
                {
                    DateTime FREEZEDATE = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime ToDate = GetColumnValue(record, "TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime FromDate = GetColumnValue(record, "FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                    if (FREEZEDATE < FromDate || FREEZEDATE > ToDate)
                    {
                        throw new CustomException("Underwriting Freeze Date must in Between From and To Date");
                    }
                }
                Service.CheckFreezePeriodsUnderwriting(record, command, true);
            }

            // ExtraClause supplies the where clause for the row being updated, and because this
            // runs before the update, the UNDWT_STATUS read here is the stored value.
            SQL = "SELECT CLAIM_STATUS ,UNDWT_STATUS " + " FROM TK_PERIOD_SETUP_T" + record.ExtraClause;
            DataTable dt1 = DB.ExecuteQuery(SQL);
            if (dt1.Rows.Count > 0)
            {
                DataRow dr = dt1.Rows[0];
                CURRENTSTATUS = dr["UNDWT_STATUS"].ToString();
            }

            // A stored status of C may only be saved as C again; for example, changing C to O
            // throws. If no row is found, CURRENTSTATUS stays empty and nothing is blocked.
            if (CURRENTSTATUS == "C" && UPDATEPERIODSTATUS != "C")
            {
                throw new CustomException("THIS UNDERWRITING PERIOD IS ALREADY CLOSE CAN'T CHANGE THIS PERIOD");
            }

            bool CLOSED = GetColumnValue(record, "UNDWT_STATUS") == "C";
            string POSTED_CHECK = CacheManager.GetReserveWord("GLAS_UNPOST_CHECK");
            if (POSTED_CHECK == "Y")
            {
                if (CLOSED == true)
                {
                    // Both closing validations run before the unposted-document scan, so their
                    // exceptions take precedence.
                    Service.ValidatePeriodClosingForCurrentPeriod(record, command);
                    Service.ValidatePeriodClosingForPreviousPeriod(record, command);
                    if (CLOSED == true)
                    {
                        List<string> LIST = Service.CheckForUnPostedDocuments(record, command);
                        if (LIST.Count > 0)
                        {
                            string MESSAGE = "Period Cannot be closed because unposted Documents exists";
                            // Before throwing, the list of unposted documents is serialized as
                            // JSON into CustomResponse with status 400, so the response carries
                            // both the message and the list.
                            record.CustomResponse = new DBServiceResponseDataModel { status = 400, message = MESSAGE, data = Newtonsoft.Json.JsonConvert.SerializeObject(LIST) };
                            throw new CustomException(MESSAGE);
                        }
                    }
                }
            }
        }
    }
}
