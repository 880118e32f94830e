/*
 * Before a reinsurer record is saved, generates a new reinsurer code and then a reference number
 * through DocHeaderUtilityILAS. Only the reference is written back, into the record's
 * REINSURER_NUMBER column.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildReinsurerSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string reinsurerCode = GetColumnValue(record, "REINSURER_CODE");

            ReinsurerDataModel model= new ReinsurerDataModel();

            // Convert.ToInt32 returns 0 for a null ORG_ID and throws FormatException for
            // non-numeric text.
            model.OrgId= Convert.ToInt32(orgId);
            model.REINSURER_CODE= reinsurerCode;


            //autogenerate REINSURER_CODE using a function
            model.REINSURER_CODE = DocHeaderUtilityILAS.GetNewReinsurerNo(model, command);

            //autogenerate REINSURER_NUMBER on screen using a function
            string newReinsNumber = DocHeaderUtilityILAS.GetNewReinsurerRef(model, "REINSURER_REFERENCE");

            // The generated REINSURER_CODE stays on the model and is only used to build the
            // reference. It is not written into the record here.
            base.SetColumnValue(record, "REINSURER_NUMBER", newReinsNumber);
        }
    }
}
