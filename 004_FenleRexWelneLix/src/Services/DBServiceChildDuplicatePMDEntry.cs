/*
 * Validates duplicate PMD records through the save and update hooks it overrides from DBService.
 * Every hook first runs the shared date check. Updates also enforce the charge rules. After an
 * update, the record's organisation, branch and process ids go to DuplicatePMDILService on the
 * same OracleCommand. Rule failures raised by this class are CustomException.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDuplicatePMDEntry : DBService
    {
        /// <summary>
        /// Both fields are read as dd/MM/yyyy. Equal dates pass, so only a settlement date earlier
        /// than the request date is rejected: request 10/04 with settlement 09/04 throws.
        /// </summary>
        public void CheckDate(SaveDataModel record, OracleCommand command)
        {
            string SettDate = GetColumnValue(record, "SETT_DATE");
            string RequestDate = GetColumnValue(record, "REQUEST_DATE");

            DateTime CheckDateS = SettDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime CheckDateR = RequestDate.ToDateTime("dd/MM/yyyy").Value;
            if (CheckDateS < CheckDateR)
            {
                throw new CustomException("Request Date must be Less than or equal to Process Date");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

            CheckDate(record, command);

        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDate(record, command);
            // Convert.ToInt32 gives 0 for a null string and throws FormatException for non-numeric
            // text, even when charges turn out not to apply.
            int SURRENDER_CHARGES = Convert.ToInt32(GetColumnValue(record, "SURRENDER_CHARGES"));
            string SETT_REMARKS = GetColumnValue(record, "SETT_REMARKS");
            string CHARGES_APPLICABLE_TAG = GetColumnValue(record, "CHARGES_APPLICABLE_TAG");
            string CHARGES_TO = GetColumnValue(record, "CHARGES_TO");
            // An empty tag, or any value other than Y or N, skips all charge checks.
            if (!string.IsNullOrEmpty(CHARGES_APPLICABLE_TAG))
            {
                if (CHARGES_APPLICABLE_TAG == "Y")
                {
                    // Zero and negative charges both fail here.
                    if (!(SURRENDER_CHARGES > 0))
                    {
                        throw new CustomException("Duplicate PMD Charges must be Greater than 0");
                    }
                    if (string.IsNullOrEmpty(CHARGES_TO))
                    {
                        throw new CustomException("Please Select Charge To");
                    }
                }
                if (CHARGES_APPLICABLE_TAG == "N")
                {
                    if (string.IsNullOrEmpty(SETT_REMARKS))
                    {
                        throw new CustomException("Please Enter Waived Reason");
                    }
                }
            }
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDate(record, command);
            // Only ORG_ID, BRANCH_ID and PROCESS_ID are set on the model.
            DuplicatePMDILDataModel dataModel = new DuplicatePMDILDataModel();

            dataModel.ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            dataModel.BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID"));
            dataModel.PROCESS_ID = Convert.ToInt32(GetColumnValue(record, "PROCESS_ID"));


            DuplicatePMDILService serves = new DuplicatePMDILService();
            // The same command is passed on, so the service works through this update's database
            // command.
            serves.ValidateDuplicatePMD(dataModel, command);
        }

    }
}
