/*
 * Enforces CNIC rules on a client's personal info and keeps the client description in step with
 * the name fields. On insert, the CNIC's last digit is checked against GENDER before saving, and a
 * duplicate CNIC check runs afterwards. On update, the stored client is loaded through
 * ClientSetupService and the duplicate and submitted-proposal checks run only when the CNIC
 * changed. The description is then rebuilt from the name parts.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildPersonalInfo : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            ClientSetupService.CheckForDuplicateCNIC(GetColumnValue(record, "CLIENT_CODE"), GetColumnValue(record, "CNIC_NO"), command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Convert.ToInt32 throws on non-numeric ORG_ID or CLIENT_CODE text.
            int Org_Id = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            int Client_Code = Convert.ToInt32(GetColumnValue(record, "CLIENT_CODE"));
            ClientSetupDataModel ClientInfo = ClientSetupService.GetClientInfo(Org_Id, Client_Code, command);
            // An unchanged CNIC skips both checks, so other fields can be edited without
            // revalidating it.
            if (ClientInfo.PersonalInfo.CNICNo != GetColumnValue(record, "CNIC_NO"))
            {
                ClientSetupService.CheckForDuplicateCNIC(GetColumnValue(record, "CLIENT_CODE"), GetColumnValue(record, "CNIC_NO"),command);
                ClientSetupService.CheckForSubmittedProposalsOnClient(Org_Id, Client_Code, GetColumnValue(record, "CNIC_NO"), command);
                
            }

        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckGenderAccordingToCNIC(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            int Org_Id = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            int Client_Code = Convert.ToInt32(GetColumnValue(record, "CLIENT_CODE"));
            string FIRST_NAME =  GetColumnValue(record, "FIRST_NAME");
            if (string.IsNullOrEmpty(FIRST_NAME))
                FIRST_NAME = "";
            string MIDDLE_NAME = GetColumnValue(record, "MIDDLE_NAME");
            if (string.IsNullOrEmpty(MIDDLE_NAME))
                MIDDLE_NAME = "";
            string LAST_NAME = GetColumnValue(record, "LAST_NAME");
            if (string.IsNullOrEmpty(LAST_NAME))
                LAST_NAME = "";
            // Parts are joined with single spaces even when empty. First name A, no middle name
            // and last name B give "A  B", with two spaces.
            string ClientDescription = FIRST_NAME + " " + MIDDLE_NAME + " " + LAST_NAME;
            ClientSetupService.UpdateDescriptionOnly(Org_Id, Client_Code, ClientDescription, command);
        }
        public void CheckGenderAccordingToCNIC(SaveDataModel recordFromScreen, OracleCommand command)
        {
            string Gender = GetColumnValue(recordFromScreen, "GENDER");
            string CNICNo = GetColumnValue(recordFromScreen, "CNIC_NO");
            // Only a 13-character CNIC is checked; empty values and other lengths pass. This check
            // runs on insert only.
            if (!string.IsNullOrEmpty(CNICNo) && CNICNo.Length == 13)
            {

                // Subtracting 48 turns the last character into its digit value; even means F and
                // odd means M. For example, a final '7' gives 7, which is odd, so GENDER must be
                // "M".
                var CNICDigit = (int)CNICNo[CNICNo.Length - 1] - 48;
                string MaleFemale = (CNICDigit % 2 == 0) ? "F" : "M";
                if (MaleFemale != Gender.ToString())
                {
                    throw new CustomException("CNIC definition mismatch with Selected Gender. Please correct Gender and Title according to CNIC\u00A0definition");
                }
            }
        }
    }
}
