/*
 * Hooks that run around saving a client row of a child proposal. For payer rows (ENTRY_TYPE "PY"),
 * an insert creates a client in GLAS_CLIENT_SETUP_T under the next free code for the org. It then
 * writes that code back onto the record and onto the proposal document as its payer code. For
 * payer rows, an update changes only the client description. After inserts and updates a "CL"
 * subledger is checked and inserted for the client key. Before an update, a risky-borders flag of
 * "Y" requires an address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalClientSetup : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            int orgId = ConversionExtensions.ToInt32(GetColumnValue(record,"ORG_ID"));
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            
            // This must run before the subledger call below, because that call reads the
            // CLIENT_CODE this method writes onto the record.
            if (entryType == "PY")
                InsertClientForOwner(record, command);
           
            // On insert the subledger key is CLIENT_CODE for payer rows and record.MaxValue otherwise.
            // InsertClientForOwner sets CLIENT_CODE only for payer rows.
            AdviceHeaderUtility.CheckAndInsertSubledger(orgId, "CL", entryType == "PY" ? GetColumnValue(record, "CLIENT_CODE") : record.MaxValue.ToString(), command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            int orgId = ConversionExtensions.ToInt32(GetColumnValue(record, "ORG_ID"));
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            if (entryType == "PY")
            {
                UpdateClientForOwner(record, command);
            }
            // Unlike AfterSave, the subledger key here is always CLIENT_CODE, whatever the entry
            // type.
            AdviceHeaderUtility.CheckAndInsertSubledger(orgId, "CL", GetColumnValue(record, "CLIENT_CODE"), command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string riskyBorders = GetColumnValue(record, "RISKY_BORDERS");
            string RiskyBordersAddress = GetColumnValue(record, "RISKY_BORDERS_ADDRESS");
            // Only a flag of exactly "Y" together with an address equal to the empty string stops
            // the update; any other flag value skips the check.
            if(riskyBorders == "Y")
            {
                if (RiskyBordersAddress == "")
                {
                    throw new CustomException("Please Enter Address");
                }
            }
        }

        

        public void InsertClientForOwner(SaveDataModel record, OracleCommand command)
        {
            StringBuilder sqlNew = new StringBuilder();
           
            // The header object is built from the record before the insert, so the new payer code
            // can be stamped on that document afterwards.
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForDBService(record);
           
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            string orgId = GetColumnValue(record, "ORG_ID");
            // The next code is computed through the same command just before the insert, and the
            // row inserted below takes it.
            string maxId = GetMaximumClientCode(orgId, command);
            string cDesc = GetColumnValue(record, "CLIENT_DESC");
            // This repeats the caller's entry-type check, so a call for a non-payer row inserts
            // nothing and leaves CLIENT_CODE unchanged.
            if (entryType == "PY")
            {
                // New payer clients are always created with type "ID", active "Y" and nature "PY",
                // and are stamped with the current user and local time.
                List<OracleParameter> param = new List<OracleParameter>() {
                    new OracleParameter("ORG_ID", orgId),
                    new OracleParameter("CLIENT_CODE", maxId),
                    new OracleParameter("CLIENT_DESC", cDesc),
                     new OracleParameter("CLIENT_TYPE", "ID"),
                    new OracleParameter("ACTIVE", "Y"),
                    new OracleParameter("CLIENT_NATURE", "PY"),
                    new OracleParameter("CREATED_BY",GetUserName()),
                    new OracleParameter("CREATION_DATE", DateTime.Now)
                    };
                DB.InsertRecord("GLAS_CLIENT_SETUP_T", param.ToArray(), command);
                // Writing the code back lets AfterSave use it as the subledger key.
                SetColumnValue(record, "CLIENT_CODE", maxId);
                ///Update Payer Code On Document
                DocHeaderUtilityILAS.UpdatePayerCodeOnCurrentDoc(maxId,doc, command);
            }
        }

        public void UpdateClientForOwner(SaveDataModel record, OracleCommand command)
        {
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            string payerId = GetColumnValue(record, "CLIENT_CODE");
            string orgId = GetColumnValue(record, "ORG_ID");
            string cDesc = GetColumnValue(record, "CLIENT_DESC");
            // Only the description changes; org and client code are converted to integers for the
            // call, and the client's other columns stay as they are.
            if (entryType == "PY")
                ClientSetupService.UpdateDescriptionOnly(ConversionExtensions.ToInt32(orgId), ConversionExtensions.ToInt32(payerId), cDesc, command);
        }

        /// <summary>
        /// Returns max(CLIENT_CODE)+1 for the org, with NVL so nulls count as 0. For codes 5 and 9
        /// the result is "10". When the org has no rows the result is "1".
        /// </summary>
        public string GetMaximumClientCode(string orgId, OracleCommand command)
        {
            // The org id is converted to an integer before it is placed in the SQL text.
            string sql = "select " + DBSyntax.NVL + "(max("+ DBSyntax.NVL + "(CLIENT_CODE,0)),0)+1 FROM GLAS_CLIENT_SETUP_T WHERE ORG_ID=" + ConversionExtensions.ToInt32(orgId);
            return DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
        }
    }
}
