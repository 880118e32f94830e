/*
 * Validates bank setup records through GLService and format checks. Insert and update both run the
 * duplicate name and abbreviation checks, each only when its value is non-empty. Only update also
 * tests the email, fax and contact number formats, throwing CustomException on the first failure.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using Oracle.ManagedDataAccess.Client;
using System.Text.RegularExpressions;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBankSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Empty values skip the duplicate lookups, so a blank name or abbreviation is not
            // compared against existing banks.
            if (!string.IsNullOrEmpty(GetColumnValue(record, "BANK_NAME")))
                GLService.CheckForDuplicateBankName(GetColumnValue(record, "BANK_NAME"), command);
            if (!string.IsNullOrEmpty(GetColumnValue(record, "ABBREVIATION")))
                GLService.CheckForDuplicateBankAbbreviation(GetColumnValue(record, "ABBREVIATION"), command);
        }


        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (!string.IsNullOrEmpty(GetColumnValue(record, "BANK_NAME")))
                GLService.CheckForDuplicateBankName(GetColumnValue(record, "BANK_NAME"), command, GetColumnValue(record, "BANK_CODE"));
            if (!string.IsNullOrEmpty(GetColumnValue(record, "ABBREVIATION")))
                GLService.CheckForDuplicateBankAbbreviation(GetColumnValue(record, "ABBREVIATION"), command, GetColumnValue(record, "BANK_CODE"));

            // Each format check runs only when its field is non-empty, so blank optional fields
            // pass.
            if (!string.IsNullOrEmpty(GetColumnValue(record, "EMAIL")))
            {
                bool isCorrectEmail = Regex.IsMatch(GetColumnValue(record, "EMAIL"), @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
                if (!isCorrectEmail)
                {
                    throw new CustomException("Invalid Email Address");
                }
            }
            if (!string.IsNullOrEmpty(GetColumnValue(record, "FAX_NUMBER")))
            {
                // Allows an optional leading +, digits, hyphens, dots, spaces and one bracketed
                // group, and must end in a digit. +1 (555) 123-4567 matches, while a single digit
                // fails because the tail needs at least two characters.
                bool isCorrectFaxNumber = Regex.IsMatch(GetColumnValue(record, "FAX_NUMBER"), @"^\+?(\d[\d-. ]+)?(\([\d-. ]+\))?[\d-. ]+\d$");
                if (!isCorrectFaxNumber)
                {
                    throw new CustomException("Invalid Contact Number ");
                }
            }
            if (!string.IsNullOrEmpty(GetColumnValue(record, "CONTACT_NUMBER")))
            {
                bool isCorrectContactNumber = Regex.IsMatch(GetColumnValue(record, "CONTACT_NUMBER"), @"^\+?(\d[\d-. ]+)?(\([\d-. ]+\))?[\d-. ]+\d$");
                if (!isCorrectContactNumber)
                {
                    throw new CustomException("Invalid Contact Number ");
                }
            }

        }

    }
}
