/*
 * Validates beneficiary rows of IL_DOC_BENEFICIARY_T and logs changes to them. Before a save or
 * update it checks, in this order: a beneficiary under 18 has a guardian; any guardian given is at
 * least 18; adults carry a CNIC number when the CNIC_MAND_ON_BENEFICIARY reserve word is Y; and
 * the percentages across beneficiaries stay within 100. After a save or update it writes a
 * non-financial change log, but only for records with a positive endorsement number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBeneficiaryChild : FenleRex.DordaTia.Services.DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForMinorBeneficiary(record, command);
            CheckForMinorGuardian(record, command);         
            string isCNICMandatoryOnBeneficiary = CacheManager.GetReserveWord("CNIC_MAND_ON_BENEFICIARY");
            if (isCNICMandatoryOnBeneficiary == "Y")
            {
                CheckForCNIC(record, command);
            }
            
            ValidatePercentage(record, command);
        }
        /// <summary>
        /// Only beneficiaries aged 18 or more need a CNIC; a minor with an empty CNIC passes.
        /// </summary>
        public void CheckForCNIC(SaveDataModel record, OracleCommand command)
        {
            CommonLabelsDataModel commonLabels = new CommonLabelsDataModel();
            var CNICNo = GetColumnValue(record, "CNIC_NO");
            var DOBStr = GetColumnValue(record, "DOB");
            var userAge = new InsuredCalculationService().GetItemAge(DOBStr.ToDateTime("dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString().ToInt32();
            if (string.IsNullOrEmpty(CNICNo) && userAge >= 18)
            {
                throw new CustomException("Please Enter "+ commonLabels.CNICNo);
            }
        }
        public void CheckForMinorBeneficiary(SaveDataModel record, OracleCommand command)
        {
            var DOBStr = GetColumnValue(record, "DOB");
            var userAge = new InsuredCalculationService().GetItemAge(DOBStr.ToDateTime("dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString().ToInt32();
            // Only the literal N counts as having no guardian, so any other IS_GUARDIAN value lets
            // a minor through.
            if (userAge < 18 && GetColumnValue(record, "IS_GUARDIAN") == "N")
            {
                throw new CustomException("Age is less than 18, Guardian is required ");
            }
        }
        public void CheckForMinorGuardian(SaveDataModel record, OracleCommand command)
        {
            var DOBStr = GetColumnValue(record, "GUARDIAN_DOB");
            // The guardian's DOB is optional, and the age rule applies only when a date is
            // present.
            if (!string.IsNullOrEmpty(DOBStr))
            {
                var userAge = new InsuredCalculationService().GetItemAge(DOBStr.ToDateTime("dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString().ToInt32();
                if (userAge < 18)
                {
                    throw new CustomException("Unable to Save/Update, Guardian Age is less than 18");
                }
            }
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForMinorBeneficiary(record, command);
            CheckForMinorGuardian(record, command);
            string isCNICMandatoryOnBeneficiary = CacheManager.GetReserveWord("CNIC_MAND_ON_BENEFICIARY");
            if (isCNICMandatoryOnBeneficiary == "Y")
            {
                CheckForCNIC(record, command);
            }
            ValidatePercentage(record, command);
        }

        /// <summary>
        /// Adds the stored percentages of the other beneficiaries to this row's PERCENTAGE.
        /// Example: others at 60 and this row at 40 give 100, which passes; 50 gives 110, which
        /// throws. Totals below 100 are accepted.
        /// </summary>
        public void ValidatePercentage(SaveDataModel record, OracleCommand command) 
        {
            double totalPercentageExistingBeneficiaries = GetTotalPercentage(record, command);
            double currentPolicyHolderPercentage = Convert.ToDouble(GetColumnValue(record, "PERCENTAGE"));

            double currentSumPercentage = 0.0;
            currentSumPercentage = totalPercentageExistingBeneficiaries + currentPolicyHolderPercentage;
            if (currentSumPercentage > 100)
            {
                throw new CustomException("The total percentage must be equal to 100.");
            }
        }
        /// <summary>
        /// Leaves this BENEFICIARY_CODE out of the SUM so an update does not count the row's old
        /// percentage. With no other rows the SUM is null, its string is empty, and 0 is returned.
        /// </summary>
        public double GetTotalPercentage(SaveDataModel record, OracleCommand command)
        {
            var document = DocHeaderUtilityILAS.GetDocObjForDBService(record);

            string beneficiaryCode = GetColumnValue(record, "BENEFICIARY_CODE");
            StringBuilder percentage = new StringBuilder("select SUM(PERCENTAGE) from IL_DOC_BENEFICIARY_T ");
            // document.GetWhereCond supplies the document's WHERE clause, and the beneficiary
            // exclusion is joined to it with AND.
            percentage.Append(document.GetWhereCond).Append("and BENEFICIARY_CODE <> '").Append(beneficiaryCode?.Replace("'", "''")).Append("'");

            var dt = DB.ExecuteQuery(percentage.ToString(), command);
            var perc = dt.Rows[0][0].ToString();
            if (!string.IsNullOrEmpty(perc))
                return Convert.ToDouble(perc);

            return 0;
        }
        /// <summary>
        /// Convert.ToInt32 turns a null ENDORSEMENT_NO into 0, so records without an endorsement
        /// are not logged. The logger receives the table name, an empty second table name and the
        /// BENEFICIARY_CODE key to compare on.
        /// </summary>
        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            var endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");
            if (Convert.ToInt32(endorsementNo) > 0)
            {
                var nonFinancialLogger = new ILNonFinancialLoggerService();
                Dictionary<string, string> pkDictionary = new Dictionary<string, string>();
                pkDictionary.Add("PkField", "BENEFICIARY_CODE");
                pkDictionary.Add("PkValue", GetColumnValue(record, "BENEFICIARY_CODE"));
                string dataTableName = "IL_DOC_BENEFICIARY_T";
                string dataTableName2 = string.Empty;

                nonFinancialLogger.CompareDocumentsAndLogNonFinancialChangeIntoDb(dataTableName, dataTableName2, pkDictionary, record, command);
            }
        }
    }
}
