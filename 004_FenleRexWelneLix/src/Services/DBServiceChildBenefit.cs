/*
 * Rejects a benefit row on insert or update when both IS_OPD and IS_MATERNITY are "Y", throwing a
 * CustomException.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBenefit : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateBenefitType(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateBenefitType(record, command);
        }

        public void ValidateBenefitType(SaveDataModel record, OracleCommand command)
        {
            string isOpd = GetColumnValue(record, "IS_OPD");
            string isMaternity = GetColumnValue(record, "IS_MATERNITY");

            // The comparison is exact and case-sensitive, so "y" does not count. Every other
            // combination passes, including both flags set to "N" or both empty.
            if (isOpd == "Y" && isMaternity == "Y")
            {
                throw new CustomException("Either OPD or Maternity may be marked as YES.");
            }

        }
    }
}
