/*
 * Validates bank and adjustment records through AdviceHeaderUtility. Insert and update both check
 * mandatory dimensions first. Update then also calls CheckKnockOffLockFlag with the record's org,
 * branch and knock-off id.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.GLApp;
using Oracle.ManagedDataAccess.Client;
using System.Dynamic;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBankandAdjustment : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
            AdviceHeaderUtility.CheckKnockOffLockFlag(GetColumnValue(record, "ORG_ID"),
            GetColumnValue(record, "BRANCH_ID"), GetColumnValue(record, "KNOCKOFF_ID"), command);
        }

    }
}
