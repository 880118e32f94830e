/*
 * Stores per-user menu exceptions for an application in SM_APP_USER_MENU_EXCEPTIONS_T, building
 * each statement as literal SQL. Save clears the user's whole set, then inserts the records one
 * statement at a time. Delete removes chosen menus, and GetData joins each exception to its menu
 * row to add MENU_DESC. Every statement goes through DB.ExecuteDML without a command.
 */
using System;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationUserMenuExceptionService
    {
        

        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public void Save(ApplicationUserMenuException[] records)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            // All rows for the first record's application and user are cleared, so the records
            // replace the whole stored set for that user.
            string query = "delete from SM_APP_USER_MENU_EXCEPTIONS_T where APPLICATION_ID='" + records[0].APPLICATION_ID.ToString() + "' and USERID='" + EscapeSqlLiteral(Convert.ToString(records[0].USERID)) + "'";
            DB.ExecuteDML(query);
            // Each insert is stamped with the login user and the database sysdate expression,
            // which is spliced in unquoted so the database evaluates it.
            foreach (ApplicationUserMenuException record in records)
            {
                query = "insert into SM_APP_USER_MENU_EXCEPTIONS_T (APPLICATION_ID,USERID,MENU_ID,EXCEPTION_TYPE,CREATED_BY,CREATION_DATE) ";
                query += " values ('" + record.APPLICATION_ID.ToString() + "','" + EscapeSqlLiteral(Convert.ToString(record.USERID)) + "','" + record.MENU_ID.ToString() + "','" + EscapeSqlLiteral(Convert.ToString(record.EXCEPTION_TYPE)) + "','" + EscapeSqlLiteral(GetLoginUser()) + "'," + sysdate + ") ";
                DB.ExecuteDML(query);

            }
        }


        public DataTable GetData()
        {
            // The inner join drops exceptions whose application and menu pair has no row in
            // SM_APPLICATION_MENU_T.
            string query = "select a.APPLICATION_ID,a.USERID,a.EXCEPTION_TYPE,a.MENU_ID,MENU_DESC ";
            query += " from SM_APP_USER_MENU_EXCEPTIONS_T a, SM_APPLICATION_MENU_T b ";
            query += " where a.APPLICATION_ID  = b.APPLICATION_ID and a.MENU_ID = b.MENU_ID order by a.APPLICATION_ID,a.USERID,a.MENU_ID ";
                

            return DB.ExecuteQuery(query);
        }


        public void Delete(ApplicationUserMenuException[] records)
        {
            // Application and user are read from records[0] on every pass, and only MENU_ID comes
            // from the current record.
            foreach (ApplicationUserMenuException record in records)
            {
                string query = "delete from SM_APP_USER_MENU_EXCEPTIONS_T where APPLICATION_ID='" + records[0].APPLICATION_ID.ToString() + "' and USERID='" + EscapeSqlLiteral(Convert.ToString(records[0].USERID)) + "' and MENU_ID='" + record.MENU_ID.ToString() + "'  ";
                DB.ExecuteDML(query);
            }
        }
    }
}
