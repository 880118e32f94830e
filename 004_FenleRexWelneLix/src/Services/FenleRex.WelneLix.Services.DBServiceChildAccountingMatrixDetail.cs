/*
 * Enforces that each account matrix detail row carries exactly one chart-of-accounts code, either
 * debit or credit, on both insert and update, throwing a CustomException otherwise. The check
 * reads only the record's own fields and never queries the database.
 */
using Oracle.ManagedDataAccess.Client;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAccountingMatrixDetail : DBService
    {

        /// <summary>
        /// The command parameter is not used; empty strings count as missing, so blank values for
        /// both codes fail the second check and values in both fail the first.
        /// </summary>
        public void CheckForRelatedDetailSetup(SaveDataModel record, OracleCommand command)
        {
            
            string debitCODEcheck = GetColumnValue(record, "COA_CODE_DEBIT");
            string creditCODEcheck = GetColumnValue(record, "COA_CODE_CREDIT");

            // Check if both debit and credit codes are provided
            if (!string.IsNullOrEmpty(debitCODEcheck) && !string.IsNullOrEmpty(creditCODEcheck))
            {
                throw new CustomException("Only one of the COA is allowed. Please select either Debit or Credit Code.");
            }

            // Check if both debit and credit codes are missing
            if (string.IsNullOrEmpty(debitCODEcheck) && string.IsNullOrEmpty(creditCODEcheck))
            {
                throw new CustomException("Please select either Debit or Credit Code.");
            }

        }


        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForRelatedDetailSetup(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForRelatedDetailSetup(record, command);
        }
    }
}
