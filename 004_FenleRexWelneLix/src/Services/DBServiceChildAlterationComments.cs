/*
 * Checks, on both insert and update of an alteration comment, whether its ILAS document is already
 * posted. It builds the document header from the record and hands it to
 * DocHeaderUtilityILAS.CheckForPosted.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;
using System.Dynamic;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAlterationComments : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS DocHeaderObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);


            DocHeaderUtilityILAS.CheckForPosted(DocHeaderObj, command, true);
        }

        /// <summary>
        /// The same posted check as BeforeSave, so editing existing comments is tested the same way
        /// as adding new ones.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS DocHeaderObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            DocHeaderUtilityILAS.CheckForPosted(DocHeaderObj, command, true);
        }
    }
}
