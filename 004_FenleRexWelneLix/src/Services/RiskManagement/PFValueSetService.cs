/*
 * Persists and reads value-set records through one Oracle stored procedure,
 * SP_PF_VALUESETS_T_CRUD, whose action is chosen by a CRUD-type string. Save, GetData and
 * GetActiveData all build the same full parameter array through GetParameters and pass it, with
 * that CRUD type, to DB.ExecuteSP.
 */
using System;
using FenleRex.WelneLix.Models.RiskManagement;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.RiskManagement
{
    public class PFValueSetService
    {

        private string spName = "SP_PF_VALUESETS_T_CRUD";

        public void Save(PFValueSet record)
        {
            string crudType = "";
            // A positive id means the record already exists and is updated; an id of 0 or below,
            // as on a new object, selects insert.
            if (record.VALUESET_ID > 0)
            {
                crudType = "update";
            }
            else
            {
                crudType = "insert";
            }

            OracleParameter[] parameters = GetParameters(record, crudType);
            DB.ExecuteSP(spName, parameters, crudType);
        }

        public DataTable GetData()
        {
            string CRUDType = "select";
            // Reads carry no record data, so a fresh PFValueSet fills the value parameters with
            // its defaults.
            OracleParameter[] parameters = GetParameters(new PFValueSet(), CRUDType);
            return DB.ExecuteSP(spName, parameters, CRUDType);
        }

        public DataTable GetActiveData()
        {
            string CRUDType = "select_active";
            OracleParameter[] parameters = GetParameters(new PFValueSet(), CRUDType);
            return DB.ExecuteSP(spName, parameters, CRUDType);
        }

        public OracleParameter[] GetParameters(PFValueSet record, string CRUDType)
        {
            // One timestamp and one user name fill both the create and the modified parameters, so
            // each pair always matches within a call. The trailing ref-cursor output parameter
            // carries the procedure's result set.
            DateTime dateNow = DateTime.Now;
            OracleParameter[] parameters = new OracleParameter[]
            {
                      new OracleParameter("@P_VALUESET_ID",record.VALUESET_ID),
                      new OracleParameter("@P_VALUESET_DESC",record.VALUESET_DESC),
                      new OracleParameter("@P_ACTIVE",record.ACTIVE),
                      new OracleParameter("@P_CREATE_USER",UserGlobals.GetUserName()),
                      new OracleParameter("@P_CREATE_DATE",dateNow),
                      new OracleParameter("@P_MODIFIED_USER",UserGlobals.GetUserName()),
                      new OracleParameter("@P_MODIFIED_DATE",dateNow), 
                      new OracleParameter("@P_CRUD",CRUDType),
                new OracleParameter("prc", OracleDbType.RefCursor, ParameterDirection.Output)

            };
            return parameters;
        }

    }
}
