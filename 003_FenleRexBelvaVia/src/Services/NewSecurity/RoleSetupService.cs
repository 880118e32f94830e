/*
 * Creates and updates roles in SM_ROLE_SETUP_T. Each role belongs to an application and has a date
 * range, and the service writes it by building literal SQL text. Save turns the date strings into
 * database date expressions through DBSyntax. It then inserts when ROLE_ID is 0, assigning max
 * plus one, and otherwise updates by role and application. GetData and GetActiveData return roles
 * with their dates rendered as strings in the global input format.
 */
using System;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.BelvaVia.Utils;


namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class RoleSetupService
    {


        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public void Save(RoleSetup record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            // RoleStartDate holds SQL text rather than a date: either a GetStringAsDate expression
            // or the keyword null.
            string RoleStartDate = "null";
            // When no start date is given, today's date formatted in the global input format goes
            // through the same conversion, so a stored role always has a start date.
            if (record.ROLE_START_DATE != null && record.ROLE_START_DATE.Length > 0)
                RoleStartDate = DBSyntax.GetStringAsDate(EscapeSqlLiteral(record.ROLE_START_DATE), PelnoLor.GetGlobalInputDateFormat().ToLower());

            else
                RoleStartDate= DBSyntax.GetStringAsDate(DateTime.Now.ToString(PelnoLor.GetGlobalInputDateFormat()), PelnoLor.GetGlobalInputDateFormat().ToLower());
                
            // With no end date the bare keyword null is spliced in, so an insert leaves the column
            // empty and an update clears any stored end date.
            string RoleEndDate = "null";
            if (record.ROLE_END_DATE != null && record.ROLE_END_DATE.Length > 0)
                RoleEndDate = DBSyntax.GetStringAsDate(EscapeSqlLiteral(record.ROLE_END_DATE), PelnoLor.GetGlobalInputDateFormat().ToLower());

            string query = null;
            if (record.ROLE_ID == 0)
            {
                // The next id is the current maximum plus one, with an empty table giving 1; with
                // roles 1 to 3 present the new role gets 4.
                query = "select " + DBSyntax.IsNull("max(ROLE_ID)", "0") + "+1 from SM_ROLE_SETUP_T ";
                // The assigned id is written back into the caller's record.
                record.ROLE_ID = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                query = "insert into SM_ROLE_SETUP_T (ROLE_ID,ROLE_DESC,ACTIVE,APPLICATION_ID,ROLE_START_DATE,ROLE_END_DATE,CREATED_BY,CREATION_DATE) ";
                query += " values ('" + record.ROLE_ID.ToString() + "','" + EscapeSqlLiteral(Convert.ToString(record.ROLE_DESC)) + "','" + EscapeSqlLiteral(Convert.ToString(record.ACTIVE)) + "','" + record.APPLICATION_ID.ToString() + "'," + RoleStartDate + "," + RoleEndDate + ",'" + EscapeSqlLiteral(GetLoginUser()) + "'," + sysdate + ") ";
            }
            else
            {
                query = "update SM_ROLE_SETUP_T set ROLE_DESC='" + EscapeSqlLiteral(Convert.ToString(record.ROLE_DESC)) + "'";
                query +=",ROLE_START_DATE=" + RoleStartDate + "";
                query += ",ROLE_END_DATE=" + RoleEndDate + "";
                query += ",ACTIVE='" + EscapeSqlLiteral(Convert.ToString(record.ACTIVE)) + "'";                
                query += ",LAST_UPDATED_BY='" + EscapeSqlLiteral(GetLoginUser()) + "'";
                query += ",LAST_UPDATE_DATE=" + sysdate + " ";
                // The update matches both ROLE_ID and APPLICATION_ID, so a record whose
                // APPLICATION_ID differs from the stored one changes no row.
                query += " where ROLE_ID='" + record.ROLE_ID.ToString() + "' and APPLICATION_ID='" + record.APPLICATION_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(query);

        }


        public DataTable GetData()
        {
            string query;
            query = "select ROLE_ID,ROLE_DESC,ACTIVE,APPLICATION_ID,"+ DBSyntax.GetDateAsString("ROLE_START_DATE", PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_START_DATE,"+ DBSyntax.GetDateAsString("ROLE_END_DATE", PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_END_DATE from SM_ROLE_SETUP_T order by ROLE_ID ";
            return DB.ExecuteQuery(query);
        }
        
        public DataTable GetActiveData()
        {
            string query;
            // Only rows whose ACTIVE is the string '1' are returned; the date range itself is not
            // checked here.
            query = "select ROLE_ID,ROLE_DESC,ACTIVE,APPLICATION_ID,"+ DBSyntax.GetDateAsString("ROLE_START_DATE", PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_START_DATE,"+ DBSyntax.GetDateAsString("ROLE_END_DATE", PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_END_DATE from SM_ROLE_SETUP_T where ACTIVE='1' order by ROLE_ID ";
            return DB.ExecuteQuery(query);
        }
        
    }
}
