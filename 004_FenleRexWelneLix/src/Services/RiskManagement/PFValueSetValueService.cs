/*
 * Reads and writes the values of a value set. Save sends one record to the stored procedure named
 * in spName, using the argument list built by GetParameters, and picks insert or update from
 * VALUE_ID. GetData and GetActiveData read one value set's rows from PF_VALUESET_VALUES_T, ordered
 * by VALUE_ID. QuestionnaireService uses GetActiveData to fill its answer table.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using System.Web.UI;
using FenleRex.WelneLix.Models.RiskManagement;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;


namespace FenleRex.WelneLix.Services.RiskManagement {
    #region CLASS CODE

    public class PFValueSetValueService
    {

        #region spDefinition
        /// <summary>
        /// One procedure handles both insert and update; the mode reaches it as the P_CRUD
        /// argument.
        /// </summary>
        private string spName = "SP_PF_VALUESET_VALUE_T_CRUD";
        #endregion

         #region Save Method 
        public void Save(PFValueSetValue record)
        {
            // A VALUE_ID of 0 or below means a new record, so it is inserted. Any positive ID,
            // such as 12, is updated.
            string CRUDType = "";

            //Determine CRUDType
            if (record.VALUE_ID > 0)
            {
                CRUDType = "update";
            }
            else
            {
                CRUDType = "insert";
            }

            OracleParameter[] parameters = GetParameters(record, CRUDType);

            //ExecuteSP
            DB.ExecuteSP(spName, parameters, CRUDType);

        }
        #endregion

        #region Datatable Methods 
        public DataTable GetData(int ValueSetID)
        {
            // Returns every row, active or not. The int ID is written as a quoted literal, so 5
            // becomes VALUESET_ID='5'.
            string strQry = "select * from PF_VALUESET_VALUES_T WHERE VALUESET_ID='" + ValueSetID.ToString() + "' order by VALUE_ID ";

            return DB.ExecuteQuery(strQry);
        }

        public DataTable GetActiveData(int ValueSetID)
        {
            // Same query as GetData with ACTIVE='Y' added, so inactive values never reach the
            // checklist answer table.
            string strQry = "select * from PF_VALUESET_VALUES_T WHERE VALUESET_ID='" + ValueSetID.ToString() + "' and ACTIVE='Y' order by VALUE_ID ";

            return DB.ExecuteQuery(strQry);
        }
        #endregion

        public OracleParameter[] GetParameters(PFValueSetValue record, string CRUDType)
        {
            // One timestamp and the current user fill both the create and the modified pair, so
            // the procedure gets matching values whichever CRUD mode it runs.
            DateTime sysdate = DateTime.Now;

            // The last entry is an output ref cursor named prc, which the procedure opens as its
            // output.
            List<OracleParameter> sqlParams = new List<OracleParameter>
            {
                    new OracleParameter("@P_VALUE_ID", record.VALUE_ID),
                    new OracleParameter("@P_VALUE_DESC", record.VALUE_DESC),
                    new OracleParameter("@P_VALUE_SCORE", record.VALUE_SCORE),
                    new OracleParameter("@P_VALUESET_ID", record.VALUESET_ID),
                    new OracleParameter("@P_ACTIVE", record.ACTIVE),
                    new OracleParameter("@P_CREATE_USER", UserGlobals.GetUserName()),
                    new OracleParameter("@P_CREATE_DATE", sysdate),
                    new OracleParameter("@P_MODIFIED_USER", UserGlobals.GetUserName()),
                    new OracleParameter("@P_MODIFIED_DATE", sysdate),
                    new OracleParameter("@P_CRUD", CRUDType),
                    new OracleParameter("prc", OracleDbType.RefCursor, ParameterDirection.Output)
                };

            OracleParameter[] parameters = sqlParams.ToArray();

            return parameters;
        }


	}
    #endregion
}
