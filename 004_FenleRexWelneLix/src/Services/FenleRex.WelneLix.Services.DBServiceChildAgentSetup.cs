/*
 * Prepares agent records before they are written: the CNIC is stripped of dashes, checked for
 * length and for uniqueness in AM_AGENT_T, and on insert a new AGENT_ID and AGENT_CODE are
 * generated through VoucherHeaderUtility and written back into the record. Updates only re-run the
 * CNIC check, excluding the agent's own AGENT_ID so the row does not clash with itself. The new
 * AGENT_ID is also stored in record.MaxValue.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgentSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)

        {
            ValidateAndSetCNIC(record, command);
            // CNIC validation runs first, so an invalid or duplicate CNIC throws before any new
            // agent number is taken.
            GenerateAgentRefNo(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateAndSetCNIC(record, command, true);
        }
        public void ValidateAndSetCNIC(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            string cnic = GetColumnValue(record, "CNIC");
            if (!string.IsNullOrEmpty(cnic))
            {
                cnic = cnic.Replace("-", "");
                // Only a length under 13 is rejected; "12345-1234567-1" becomes "1234512345671"
                // with 13 characters and passes, and longer values also pass this check.
                if (cnic.Count() < 13)
                {
                    throw new CustomException("CNIC must be 13 digit");
                }
                SetColumnValue(record, "CNIC", cnic);
                StringBuilder qCNIcCheck = new StringBuilder(" select CNIC from AM_AGENT_T where CNIC='" + cnic.Replace("'", "''") + "' ");
                if (UpdateMode) qCNIcCheck.Append(" and AGENT_ID <> '").Append(GetColumnValue(record, "AGENT_ID")?.Replace("'", "''")).Append("'");
                // The cleaned CNIC was already written back to the record above, so the stored
                // value is the dash-free form the query compares against.
                if (DB.ExecuteQuery(qCNIcCheck.ToString(), command).Rows.Count > 0) throw new CustomException("Agent found on CNIC No. " + cnic);

            }

        }

        public void GenerateAgentRefNo(SaveDataModel record, OracleCommand command)
        {
            AgentSetupModel dataModel = new AgentSetupModel() { ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")) };
            dataModel.AGENT_ID = Convert.ToInt32(VoucherHeaderUtility.GetNewAgentNo(dataModel, command));
            record.MaxValue = Convert.ToInt32(dataModel.AGENT_ID);

            dataModel.AGENT_CODE = VoucherHeaderUtility.GetAgentRefNo(dataModel,"AGENT_REFERENCE", command);

            SetColumnValue(record, "AGENT_CODE", dataModel.AGENT_CODE);
            SetColumnValue(record, "AGENT_ID", dataModel.AGENT_ID.ToString());
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
        }
    }
}
