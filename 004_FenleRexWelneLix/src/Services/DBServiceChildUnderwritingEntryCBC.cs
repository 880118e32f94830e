/*
 * Guards CBC rows of an underwriting document. Each insert and update first builds the document
 * key from the record and passes it to DocHeaderUtilityILAS.CheckForPosted with true. After an
 * update, the check runs again. If CBC_STATUS_CODE is then "7", a supervisor approval history
 * entry is added through PostingServiceILAS on the same command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUnderwritingEntryCBC : DBService
    {

        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            DocHeaderUtilityILAS.CheckForPosted(docObj, command, true);
        }
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            DocHeaderUtilityILAS.CheckForPosted(docObj, command, true);
        }

        public override void AfterUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            DocHeaderUtilityILAS.CheckForPosted(docObj, command, true);

            var CBCStatuscode = GetColumnValue(record, "CBC_STATUS_CODE");

            // This is a string comparison, so only the exact value "7" adds the history entry with
            // the text "CBC Verification Okay" and the flag "A".
            if (CBCStatuscode == "7") new PostingServiceILAS().InsertSupervisorApprovalHistory(docObj, "CBC Verification Okay","A", command);
        }
    }
}
