/*
 * Guards comment rows of an underwriting document. Both insert and update build the document key
 * from the record and pass it to DocHeaderUtilityILAS.CheckForPosted with true. No other check is
 * made, so whether a save goes ahead rests on that call alone.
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
    public class DBServiceChildUnderwritingEntryComments : DBService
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
    }
}
