/*
 * Guards edits to period rows that carry separate underwriting and claim statuses, plus optional
 * freeze tags and dates. Both hooks require a tagged freeze date, check that it lies between
 * FROM_DATE and TO_DATE inclusive, then hand the record to PeriodSetupService checks. BeforeUpdate
 * also reads the stored statuses from TK_PERIOD_SETUP_T to stop a closed period from changing.
 * When the GLAS_UNPOST_CHECK reserve word is "Y", it refuses to close a period that still has
 * unposted items and leaves their list in record.CustomResponse. AfterUpdate runs one more service
 * check after the write.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models;
using System.Collections.Generic;
using FenleRex.WelneLix.Services.GLAS;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPeriodGLAS : DBService
    {
        /// <summary>
        /// Shared by all three hooks, which pass it the record and the caller's command on every
        /// call.
        /// </summary>
        PeriodSetupService Service = new PeriodSetupService();
        public override
        void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Codes are matched exactly: only "O" counts as open and only "Y" sets a freeze tag,
            // so empty or lower-case values read as false.
            bool UNDWT_STATUS = GetColumnValue(record, "UNDWT_STATUS") == "O";
            bool UNDWT_FREEZE_TAG = GetColumnValue(record, "UNDWT_FREEZE_TAG") == "Y";
            bool CLAIM_FREEZE_TAG = GetColumnValue(record, "CLAIM_FREEZE_TAG") == "Y";
            bool CLAIM_STATUS = GetColumnValue(record, "CLAIM_STATUS") == "O";

            string UNDWT_FREEZE_DATE = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToString();
            string CLAIM_FREEZE_DATE = GetColumnValue(record, "CLAIM_FREEZE_DATE").ToString();
            if (UNDWT_STATUS)
            {
                // An open underwriting status triggers the service's open-period check before any
                // freeze validation.
                Service.CheckOpenPeriods(record, command);
               
            }
            if (UNDWT_FREEZE_TAG)
            {
                if (String.IsNullOrEmpty(UNDWT_FREEZE_DATE))
                {
                    throw new CustomException("Underwriting Freeze Date Cannot Be Empty");
                }
               
                if (!string.IsNullOrEmpty(UNDWT_FREEZE_DATE))
                {
                    // Dates are read in dd/MM/yyyy form and the range test is inclusive. A freeze
                    // date equal to FROM_DATE or TO_DATE passes; one a day past TO_DATE throws.
                    DateTime Undwt_Freeze_Date = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime To_Date = GetColumnValue(record, "TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime From_Date = GetColumnValue(record, "FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                    if (Undwt_Freeze_Date < From_Date || Undwt_Freeze_Date > To_Date)
                    {
                        throw new CustomException("Underwriting Freeze Date must in Between From and To Date");
                    }
                }
                // The service's freeze check runs before the status test below, so its errors
                // surface first. A freeze tag on a period whose underwriting status is not "O" is
                // then rejected.
                Service.CheckFreezePeriodsUnderwriting(record, command);
                if (UNDWT_STATUS == false)
                {
                    throw new CustomException("CLOSE OR NOT STARTED PERIOD  CAN NOT BE FREEZED");
                }

            }
            // Claim freezing follows the same order: required date, range check, service check,
            // then an open claim status.
            if (CLAIM_FREEZE_TAG)
            {
               if (String.IsNullOrEmpty(CLAIM_FREEZE_DATE))
                    throw new CustomException("Claim Freeze Date Cannot Be Empty");
                if (!string.IsNullOrEmpty(CLAIM_FREEZE_DATE))
                {
                    DateTime Claim_Freeze_Date = GetColumnValue(record, "CLAIM_FREEZE_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime To_Date = GetColumnValue(record, "TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime From_Date = GetColumnValue(record, "FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                    if (Claim_Freeze_Date < From_Date || Claim_Freeze_Date > To_Date)
                    {
                        throw new CustomException("Claim Freeze Date must in Between From and To Date");
                    }
                }

                Service.CheckFreezePeriodsClaim(record, command);
                if (CLAIM_STATUS == false)
                {
                    throw new CustomException("CLOSE OR NOT STARTED PERIOD  CAN NOT BE FREEZED");
                }
            }
           
        }


        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            // Runs only after the update has been applied, whereas the save path calls
            // CheckOpenPeriods before writing.
            Service.CheckOpenPeriodsUnderwriting(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Unlike BeforeSave, freeze tags here don't require an open status, and the service
            // freeze checks receive true as their third argument.
            bool UNDWT_FREEZE_TAG = GetColumnValue(record, "UNDWT_FREEZE_TAG") == "Y";
            bool CLAIM_FREEZE_TAG = GetColumnValue(record, "CLAIM_FREEZE_TAG") == "Y";

            string UNDWT_FREEZE_DATE = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToString();
            string CLAIM_FREEZE_DATE = GetColumnValue(record, "CLAIM_FREEZE_DATE").ToString();

            string GLAS_U_Status = GetColumnValue(record, "UNDWT_STATUS");
            string GLAS_C_Status = GetColumnValue(record, "CLAIM_STATUS");

            // These hold the stored statuses. They stay empty when no stored row is found, which
            // lets both closed-period tests below pass.
            string CLAIM_STATUS = "";
            string UNDWT_STATUS_STATUS = "";
            if (UNDWT_FREEZE_TAG)
            {
                if (String.IsNullOrEmpty(UNDWT_FREEZE_DATE))
                {
                    throw new CustomException("Underwriting Freeze Date Cannot Be Empty");
                }
                if (!string.IsNullOrEmpty(UNDWT_FREEZE_DATE))
                {
                    DateTime Undwt_Freeze_Date = GetColumnValue(record, "UNDWT_FREEZE_DATE").ToDateTime("dd/MM/yyyy").Value;                    
                    DateTime To_Date = GetColumnValue(record, "TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime From_Date = GetColumnValue(record, "FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                    if (Undwt_Freeze_Date < From_Date || Undwt_Freeze_Date > To_Date)
                    {
                        throw new CustomException("Underwriting Freeze Date must in Between From and To Date");
                    }
                }
                Service.CheckFreezePeriodsUnderwriting(record, command, true);

            }

            if (CLAIM_FREEZE_TAG)
            {
                if (String.IsNullOrEmpty(CLAIM_FREEZE_DATE))
                    throw new CustomException("Claim Freeze Date Cannot Be Empty");
                if (!string.IsNullOrEmpty(CLAIM_FREEZE_DATE))
                {
                    DateTime Claim_Freeze_Date = GetColumnValue(record, "CLAIM_FREEZE_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime To_Date = GetColumnValue(record, "TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                    DateTime From_Date = GetColumnValue(record, "FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                    if (Claim_Freeze_Date < From_Date || Claim_Freeze_Date > To_Date)
                    {
                        throw new CustomException("Claim Freeze Date must in Between From and To Date");
                    }
                }
                Service.CheckFreezePeriodsClaim(record, command, true);
            }
            // ExtraClause is appended as is to select the stored row, and the query runs through
            // DB.ExecuteQuery rather than the passed command. Only the first returned row is read.
            string Query = "SELECT CLAIM_STATUS ,UNDWT_STATUS  FROM TK_PERIOD_SETUP_T" + record.ExtraClause;

            DataTable dtable = DB.ExecuteQuery(Query);
            if (dtable.Rows.Count > 0)
            {
                DataRow drow = dtable.Rows[0];

                CLAIM_STATUS = drow["CLAIM_STATUS"].ToString();

                UNDWT_STATUS_STATUS = drow["UNDWT_STATUS"].ToString();
            }
            // A stored "C" can only be resubmitted as "C". Stored "C" with incoming "O" throws;
            // stored "O" with incoming "C" passes here and goes on to the closing checks.
            if (UNDWT_STATUS_STATUS == "C" && GLAS_U_Status != "C")
            {
                throw new CustomException("THIS UNDERWRITING PERIOD IS ALREADY CLOSE CAN'T CHANGE THIS PERIOD");
            }
            if (CLAIM_STATUS == "C" && GLAS_C_Status != "C")
            {
                throw new CustomException("THIS CLAIM PERIOD IS ALREADY CLOSE CAN'T CHANGE THIS PERIOD");
            }

            // Only an incoming "O" claim status runs the open claim period check; the underwriting
            // counterpart runs in AfterUpdate.
            bool CLAIM_STATUS_CHECK = GetColumnValue(record, "CLAIM_STATUS") == "O";
            if (CLAIM_STATUS_CHECK)
            {
                Service.CheckOpenPeriodsClaim(record, command);
            }
            bool UNDWT_STATUS_AFTER_EDIT = GetColumnValue(record, "UNDWT_STATUS") == "C";
            bool CLAIM_STATUS_AFTER_EDIT = GetColumnValue(record, "CLAIM_STATUS") == "C";
            bool CLAIM_STATUS_AFTER_EDIT_ = GetColumnValue(record, "CLAIM_STATUS") == "N";
            // The closing checks below run only when the GLAS_UNPOST_CHECK reserve word from
            // CacheManager is exactly "Y".
            string UNPOSTEDCHECK = CacheManager.GetReserveWord("GLAS_UNPOST_CHECK");
            if (UNPOSTEDCHECK == "Y")
            {
                // Closing either status to "C" validates both the current and the previous period
                // through the service. The non-short-circuit | still yields true when either flag
                // is set.
                if (UNDWT_STATUS_AFTER_EDIT | CLAIM_STATUS_AFTER_EDIT)
                {
                    Service.ValidatePeriodClosingForCurrentPeriod(record, command);
                    Service.ValidatePeriodClosingForPreviousPeriod(record, command);
                    if (UNDWT_STATUS_AFTER_EDIT)
                    {
                        // Unposted documents block only an underwriting close.
                        List<string> unpostedDocs = Service.CheckForUnPostedDocuments(record, command);
                        if (unpostedDocs.Count > 0)
                        {
                            string Msg = "Period Cannot be closed because unposted Documents exists";
                            // The pending list is stored as JSON with status 400 before the throw,
                            // so the record carries it even though the update aborts.
                            var custRes = new DBServiceResponseDataModel();
                            custRes.status = 400;
                            custRes.message = Msg;
                            custRes.data = JsonConvert.SerializeObject(unpostedDocs);
                            record.CustomResponse = custRes;
                            throw new CustomException(Msg);
                        }
                    }
                }
                // Unposted claim settlements block a claim status of "C" or "N", even when the
                // underwriting status is unchanged.
                if (CLAIM_STATUS_AFTER_EDIT || CLAIM_STATUS_AFTER_EDIT_)
                {
                    List<string> unpostedDocs = Service.CheckForUnPostedClaims(record, command);
                    if (unpostedDocs.Count > 0)
                    {
                        string Msg = "Period Cannot be closed because  unposted Claim Settlement exists";
                        var custRes = new DBServiceResponseDataModel();
                        custRes.status = 400;
                        custRes.message = Msg;
                        custRes.data = JsonConvert.SerializeObject(unpostedDocs);
                        record.CustomResponse = custRes;
                        throw new CustomException(Msg);
                    }
                }
            }


        }

    }
}
