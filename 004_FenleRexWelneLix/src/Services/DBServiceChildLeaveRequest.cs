/*
 * Checks a leave request against its leave type's rules before it is inserted or updated, and
 * rejects it with a CustomException when a rule fails. Both hooks read the type's row from
 * LM_LEAVETYPE_T for the record's org and ABS_TYPE. In that row nvl turns a missing CONSECUTIVE,
 * MIN_LEAVES or MAX_LEAVES into 0, which turns that rule off. Only the insert hook also checks the
 * CONSECUTIVE list against the employee's requests with status 'APRV' or 'PA' that end on the day
 * before the new start. Both hooks check DURATION against the minimum and maximum.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildLeaveRequest : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            String LEAVE_TYPE = GetColumnValue(record, "ABS_TYPE");
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String EMPLOYEE_ID = GetColumnValue(record, "EMPLOYEE_ID");
            String STARTDATE = GetColumnValue(record, "START_DATE");
            String DURATION = GetColumnValue(record, "DURATION");




            CultureInfo provider = new CultureInfo("en-US");
            // The parse result's Value is taken directly, so START_DATE is expected as dd/MM/yyyy
            // text.
            DateTime STRTDATE = (STARTDATE).ToDateTime("dd/MM/yyyy").Value;





            // This is the day before the start, written as text so it can be compared with
            // TO_CHAR(END_DATE). The comparison only matches when DateFormats.DD_MM_YYYY gives the
            // same day/month/year layout. A start on the 1st of a month gives the last day of the
            // previous month.
            string datetime1 = STRTDATE.AddDays(-1).ToString("dd/MM/yyyy");




            String LQuery5 = " select  nvl(CONSECUTIVE,0) CONSECUTIVE, nvl(MIN_LEAVES,0) MIN_LEAVES, nvl(MAX_LEAVES,0) MAX_LEAVES,NAME ";
            LQuery5 += " from LM_LEAVETYPE_T ";
            LQuery5 += "where ORG_ID='" + SqlText.Literal(ORG_ID) + "'and LEAVETYPE_ID='" + SqlText.Literal(LEAVE_TYPE) + "'";

            DataTable dt5 = DB.ExecuteQuery(LQuery5, command);
            DataRow row = dt5.Rows[0];


            if (dt5.Rows.Count > 0)
            {

                // "0" is what nvl returns when no list is set. Otherwise the value is the
                // comma-separated list of type ids that DBServiceChildLeaveType writes into
                // CONSECUTIVE.
                if (row["CONSECUTIVE"].ToString() != "0")
                {

                    string merged5 = row["CONSECUTIVE"].ToString();
                    string[] merged_array5 = merged5.Split(',');
                    for (int i = 0; i < merged_array5.Length; i++)
                    {
                        String LoanInstallement = " select * ";
                        LoanInstallement += " from LEAVE_REQUEST_T ";
                        // There is one query per listed type. For CONSECUTIVE "3,5" the loop runs
                        // twice, with ABS_TYPE '3' and then '5'. Any row found means the new leave
                        // would start right after a leave of a listed type.
                        LoanInstallement += "where ORG_ID='" + SqlText.Literal(ORG_ID) + "'and EMPLOYEE_ID='" + SqlText.Literal(EMPLOYEE_ID) + "'and ABS_TYPE='" + SqlText.Literal(merged_array5[i]) + "' and  TO_CHAR(END_DATE,'"+ DateFormats.DD_MM_YYYY+"')='" + datetime1 + "'and (APROVAL_STATUS='APRV' OR APROVAL_STATUS='PA')";

                        DataTable dtLoanInstallement = DB.ExecuteQuery(LoanInstallement, command);

                        if (dtLoanInstallement.Rows.Count > 0)
                        {
                            throw new CustomException("You Cannot Apply These Types Of Leave Together,Please Contact Admin.");
                        }
                    }

                }






            }



            if (dt5.Rows.Count > 0)
            {


                // The limits come back as text and are converted with Convert.ToInt32, as DURATION
                // is. A DURATION that is not a whole number throws FormatException here.
                string MIN_LEAVES = row["MIN_LEAVES"].ToString();
                string MAX_LEAVES = row["MAX_LEAVES"].ToString();
                string NAME = row["NAME"].ToString();


                // A minimum of 0 turns the check off. With a minimum of 2, a DURATION of 1 is
                // rejected and a DURATION of 2 passes, because the test is a strict less-than.
                if (Convert.ToInt32(MIN_LEAVES) != 0)
                {
                    if (Convert.ToInt32(DURATION) < Convert.ToInt32(MIN_LEAVES))
                    {
                        throw new CustomException("You are not allowed to apply less than " + MIN_LEAVES + " " + NAME + " leaves.");

                    }
                }
                // With a maximum of 10, a DURATION of 11 is rejected and a DURATION of 10 passes.
                if (Convert.ToInt32(MAX_LEAVES) != 0)
                {
                    if (Convert.ToInt32(DURATION) > Convert.ToInt32(MAX_LEAVES))
                    {
                        throw new CustomException("You are not allowed to apply more than " + MAX_LEAVES + " " + NAME + " leaves.");

                    }
                }



            }
        }
        /// <summary>
        /// On update only the duration bounds are checked; START_DATE and EMPLOYEE_ID are not read.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            String LEAVE_TYPE = GetColumnValue(record, "ABS_TYPE");
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String DURATION = GetColumnValue(record, "DURATION");

            // This is the same leave type lookup as in BeforeSave, keyed by org and ABS_TYPE.
            String LQuery5 = " select  nvl(CONSECUTIVE,0) CONSECUTIVE, nvl(MIN_LEAVES,0) MIN_LEAVES, nvl(MAX_LEAVES,0) MAX_LEAVES,NAME ";
            LQuery5 += " from LM_LEAVETYPE_T ";
            LQuery5 += "where ORG_ID='" + SqlText.Literal(ORG_ID) + "'and LEAVETYPE_ID='" + SqlText.Literal(LEAVE_TYPE) + "'";

            DataTable dt5 = DB.ExecuteQuery(LQuery5, command);
            DataRow row = dt5.Rows[0];


            if (dt5.Rows.Count > 0)
            {


                string MIN_LEAVES = row["MIN_LEAVES"].ToString();
                string MAX_LEAVES = row["MAX_LEAVES"].ToString();
                string NAME = row["NAME"].ToString();


                if (Convert.ToInt32(MIN_LEAVES) != 0)
                {
                    if (Convert.ToInt32(DURATION) < Convert.ToInt32(MIN_LEAVES))
                    {
                        throw new CustomException("You are not allowed to apply less than " + MIN_LEAVES + " " + NAME + " leaves.");

                    }
                }
                if (Convert.ToInt32(MAX_LEAVES) != 0)
                {
                    if (Convert.ToInt32(DURATION) > Convert.ToInt32(MAX_LEAVES))
                    {
                        throw new CustomException("You are not allowed to apply more than " + MAX_LEAVES + " " + NAME + " leaves.");

                    }
                }



            }
        }


    }
}
