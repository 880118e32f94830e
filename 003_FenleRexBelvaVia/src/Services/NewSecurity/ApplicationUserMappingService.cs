/*
 * Links users to applications, and to roles within those applications, through
 * SM_APPLICATION_USER_MAPPING_T and SM_USER_ROLE_MAPPING_T. Save clears the existing rows for the
 * first record's application and user. It then calls SaveMapping with the same command, so the
 * clearing and the new inserts share one transaction. SaveMapping writes one application link per
 * distinct APPLICATION_ID and, unless FromUser is true, one role row per record. GetData returns
 * role mappings with dates rendered as strings; GetDataForAppCombo returns the application links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationUserMappingService
    {

        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null becomes
        /// an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// records must hold at least one element, since records[0] alone decides which application
        /// and user are cleared; records for any other user or application are inserted without
        /// their old rows being removed.
        /// </summary>
        public void Save(ApplicationUserMapping[] records)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = delegate (OracleCommand command)
            {
                // The user's existing application link and role rows for that application are removed
                // first, so the records replace them rather than add to them; in one transaction with
                // the inserts, so a failing record leaves them as they were.
                string query = "delete from SM_APPLICATION_USER_MAPPING_T where APPLICATION_ID='" + EscapeSqlLiteral(records[0].APPLICATION_ID.ToString()) + "' and USERID='" + EscapeSqlLiteral(records[0].USERID.ToString()) + "'";
                DB.ExecuteDML(query, command);

                query = "delete from SM_USER_ROLE_MAPPING_T where USERID='" + EscapeSqlLiteral(records[0].USERID.ToString()) + "' and APPLICATION_ID='" + EscapeSqlLiteral(records[0].APPLICATION_ID.ToString()) + "'";
                DB.ExecuteDML(query, command);

                SaveMapping(records,false,command);
            };
            transactionHandler.ExecuteTransaction(Body);
        }

        public void SaveMapping(ApplicationUserMapping[] records,bool FromUser)
        {
            // This overload passes a null command, so its inserts are not given a transaction
            // command by this class.
            SaveMapping(records, FromUser, null);
        }
        public void SaveMapping(ApplicationUserMapping[] records,bool FromUser,OracleCommand command)
        {
            //Save Application
            List<string> ApplicationIDList = new List<string>();
            foreach (ApplicationUserMapping record in records)
            {

                if (!ApplicationIDList.Contains(record.APPLICATION_ID.ToString() ?? ""))
                {

                    OracleParameter[] WhereOracleParameterList = new OracleParameter[]
                     {
                         new OracleParameter("APPLICATION_ID",record.APPLICATION_ID),
                         new OracleParameter("USERID",record.USERID),
                         new OracleParameter("CREATED_BY", GetLoginUser()),
                         new OracleParameter("CREATION_DATE", DateTime.Now)
                     };
                    DB.InsertRecord("SM_APPLICATION_USER_MAPPING_T", WhereOracleParameterList,command);
                    ApplicationIDList.Add(record.APPLICATION_ID.ToString() ?? "");
                }
                    
            }

            
           



        //Role Save
        if(!FromUser) { 
            foreach (ApplicationUserMapping record in records)
            {


                    // A missing or empty start date defaults to today, formatted with the global
                    // input date format.
                    string RoleStartDate = "null";
                    if (record.ROLE_START_DATE != null && record.ROLE_START_DATE.Length > 0)

                            RoleStartDate = record.ROLE_START_DATE;

                        else
                            RoleStartDate = DateTime.Now.ToString(PelnoLor.GetGlobalInputDateFormat());

                    // An empty end date is left as the text "null" before conversion.
                    string RoleEndDate = "null";
                        if (record.ROLE_END_DATE != null && record.ROLE_END_DATE.Length > 0)
                            RoleEndDate = record.ROLE_END_DATE;

                        // ToDateTime is given the fixed pattern dd/MM/yyyy for both dates, while
                        // the default start date above is produced with the global input format.
                        OracleParameter[] WhereOracleParameterList = new OracleParameter[]
                     {
                         new OracleParameter("APPLICATION_ID",record.APPLICATION_ID),
                         new OracleParameter("USERID",record.USERID),
                         new OracleParameter("ROLE_ID",record.ROLE_ID),
                         new OracleParameter("ROLE_START_DATE",RoleStartDate.ToDateTime("dd/MM/yyyy")),
                         new OracleParameter("ROLE_END_DATE",RoleEndDate.ToDateTime("dd/MM/yyyy")),
                         new OracleParameter("CREATED_BY", GetLoginUser()),
                         new OracleParameter("CREATION_DATE", DateTime.Now)
                     };
                    DB.InsertRecord("SM_USER_ROLE_MAPPING_T", WhereOracleParameterList, command);
                
            }
            }
        }


        public DataTable GetData()
        {
            string query = "select ";
            // Dates are returned as strings in the lowercased global input format, matching the
            // format the save path reads them in.
            query += " APPLICATION_ID,USERID,ROLE_ID,"+ DBSyntax.GetDateAsString("ROLE_START_DATE", PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_START_DATE";
            query += " ,"+ DBSyntax.GetDateAsString("ROLE_END_DATE", PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_END_DATE ";
            query += " from SM_USER_ROLE_MAPPING_T ";
            query += " order by APPLICATION_ID,USERID ";

            return DB.ExecuteQuery(query);
        }

        public DataTable GetDataForAppCombo()
        {
            string query;
            query = "select * from SM_APPLICATION_USER_MAPPING_T order by APPLICATION_ID,USERID ";
        

            return DB.ExecuteQuery(query);
        }
    
    }
}
