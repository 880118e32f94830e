/*
 * Rejects saving or updating a nominee who is under 18 when IS_GUARDIAN is "N". Both hooks run the
 * same check without touching the database.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildNominee : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            DateTime DOB_DATE = DateTime.Parse(GetColumnValue(record, "DOB"));
            TimeSpan dif = DateTime.Now - DOB_DATE;
            // Age is the number of days since DOB divided by 365, so it reaches 18.0 at 6570 days,
            // a few days before the 18th birthday, because leap days are ignored. DateTime.Parse
            // throws on a missing or unreadable DOB.
            double age = dif.TotalDays / 365;
            // Only an exact "N" triggers the error; any other guardian value lets a minor through.
            if (age < 18 && (GetColumnValue(record, "IS_GUARDIAN") == "N"))
            {
                throw new CustomException("Age is less than 18, Guardian is required ");
            }
            
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            DateTime DOB_DATE = DateTime.Parse(GetColumnValue(record, "DOB"));
            TimeSpan dif = DateTime.Now - DOB_DATE;
            double age = dif.TotalDays / 365;
            if (age < 18 && (GetColumnValue(record, "IS_GUARDIAN") == "N"))
            {
                throw new CustomException("Age is less than 18, Guardian is required ");
            }
        }
    }
}
