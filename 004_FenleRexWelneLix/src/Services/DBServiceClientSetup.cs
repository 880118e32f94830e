/*
 * After a client record is inserted or updated, passes the record's ORG_ID, the type "CL" and the
 * client code to AdviceHeaderUtility.CheckAndInsertSubledger on the caller's command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceClientSetup : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {

            int ORG_ID = GetColumnValue(record, "ORG_ID").ToInt32();
            // On insert the code passed is record.MaxValue; on update it is the stored CLIENT_CODE
            // column.
            AdviceHeaderUtility.CheckAndInsertSubledger(ORG_ID, "CL", record.MaxValue.ToString(), command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {

            int ORG_ID = GetColumnValue(record, "ORG_ID").ToInt32();
            AdviceHeaderUtility.CheckAndInsertSubledger(ORG_ID, "CL", GetColumnValue(record, "CLIENT_CODE"), command);

        }


    }
}
