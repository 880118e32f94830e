/*
 * Reads and writes the application header rows in SM_APPLICATION_SETUPHD_T. Save inserts or
 * updates depending on APPLICATION_ID. In both cases the write runs inside a TransactionHandler
 * delegate, which receives the OracleCommand to use. Audit columns take the login user name and
 * the local clock. GetData returns every row and GetActiveData only rows whose ACTIVE is '1', both
 * ordered by APPLICATION_ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationSetupHDService
    {

        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        public void Save(ApplicationSetupHD record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query;

            // An APPLICATION_ID of zero marks a new record, and any other value is taken as the id
            // of an existing row to update.
            if (record.APPLICATION_ID == 0)
            {
               
                TransactionHandler transactionHandler_class = new TransactionHandler();
                TransactionHandler.TransactionBody T1 = delegate (OracleCommand command)
                {
                    // The next id is one more than the current maximum, and IsNull turns an empty
                    // table's null maximum into 0, so the first id is 1; with ids 1 to 4 present
                    // the result is 5.
                    query = "select " + DBSyntax.IsNull("max(APPLICATION_ID)", "0") + "+1 from SM_APPLICATION_SETUPHD_T ";
                    // The assigned id is written back into the caller's record, so the caller can
                    // read it once Save returns.
                    record.APPLICATION_ID = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                    List<OracleParameter> OracleParameterList = new List<OracleParameter>();
                    OracleParameterList.Add(new OracleParameter("APPLICATION_ID", record.APPLICATION_ID));
                    OracleParameterList.Add(new OracleParameter("APPLICATION_DESC",record.APPLICATION_DESC));
                    OracleParameterList.Add(new OracleParameter("APP_SHORT_CODE",record.APP_SHORT_CODE));
                    OracleParameterList.Add(new OracleParameter("ACTIVE",record.ACTIVE));
                    OracleParameterList.Add(new OracleParameter("BRANCH_REQUIRED",record.BRANCH_REQUIRED));
                    OracleParameterList.Add(new OracleParameter("OTP_REQUIRED",record.OTP_REQUIRED));
                    // Only the insert path sets CREATED_BY and CREATION_DATE; the update path sets
                    // the LAST_UPDATED columns instead.
                    OracleParameterList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    OracleParameterList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    DB.InsertRecord("SM_APPLICATION_SETUPHD_T", OracleParameterList.ToArray(), command);
                };

                // The delegate body does nothing until ExecuteTransaction invokes it with the
                // command.
                transactionHandler_class.ExecuteTransaction(T1);
            }
            else
            {
               
                TransactionHandler transactionHandler_class = new TransactionHandler();
                TransactionHandler.TransactionBody T1 = delegate (OracleCommand command)
                {
                    List<OracleParameter> OracleParameterList = new List<OracleParameter>();
                    OracleParameterList.Add(new OracleParameter("APPLICATION_DESC",record.APPLICATION_DESC));
                    OracleParameterList.Add(new OracleParameter("APP_SHORT_CODE",record.APP_SHORT_CODE));
                    OracleParameterList.Add(new OracleParameter("ACTIVE",record.ACTIVE));
                    OracleParameterList.Add(new OracleParameter("BRANCH_REQUIRED",record.BRANCH_REQUIRED));
                    OracleParameterList.Add(new OracleParameter("OTP_REQUIRED",record.OTP_REQUIRED));
                    OracleParameterList.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                    OracleParameterList.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                    // The where list holds only APPLICATION_ID, so the update targets that id, and
                    // the creation columns keep their stored values because they are not in the
                    // set list.
                    List<OracleParameter> WhereOracleParameterList = new List<OracleParameter>();
                    WhereOracleParameterList.Add(new OracleParameter("APPLICATION_ID", record.APPLICATION_ID));
                    DB.UpdateRecord("SM_APPLICATION_SETUPHD_T", OracleParameterList.ToArray(), WhereOracleParameterList.ToArray(), command);
                };

                transactionHandler_class.ExecuteTransaction(T1);
            }
        }

        public DataTable GetData()
        {

            string query;
            query = "select * from SM_APPLICATION_SETUPHD_T order by APPLICATION_ID ";

            return DB.ExecuteQuery(query);
        }
        
        public DataTable GetActiveData()
        {

            string query;
            // ACTIVE is compared as the string '1', so any other stored value counts as inactive
            // here.
            query = "select * from SM_APPLICATION_SETUPHD_T where ACTIVE='1' order by APPLICATION_ID ";

            return DB.ExecuteQuery(query);
        }
        
    }
}
