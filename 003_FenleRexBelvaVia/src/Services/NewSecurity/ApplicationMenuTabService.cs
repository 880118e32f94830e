/*
 * Creates, updates and reads the tabs of application menus. A tab is identified by its
 * application, menu and tab ids. Save treats TAB_ID 0 as a new tab: it numbers the tab one above
 * the highest TAB_ID within the same application and menu and writes that number back into the
 * record. The read methods return all tabs, or the tabs of one menu, optionally limited to active
 * ones.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;

using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationMenuTabService
    {
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        public void Save(ApplicationMenuTab record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = null;
            // TAB_ID 0 means insert, and any other value updates the matching row.
            if (record.TAB_ID == 0)
            {
                // Numbering restarts per menu. A menu with no tabs gets 1, because IsNull maps the
                // null max to 0, and a menu whose highest tab is 2 gets 3.
                query = "select " + DBSyntax.IsNull("max(TAB_ID)", "0") + "+1 from SM_APPLICATION_MENU_TABS_T where APPLICATION_ID='" + record.APPLICATION_ID.ToString() + "' and MENU_ID='"+record.MENU_ID.ToString()+"' ";
                record.TAB_ID = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                query = "insert into SM_APPLICATION_MENU_TABS_T (APPLICATION_ID";
                query += ",MENU_ID";
                query += ",TAB_ID";
                query += ",TAB_DESC";
                query += ",TAB_HTML_ID";
                query += ",ACTIVE";
                query += ",CREATED_BY";
                query += ",CREATION_DATE) ";
                query += " values ('" + record.APPLICATION_ID.ToString() + "'";
                query += ",'" + record.MENU_ID.ToString() + "'";
                query += ",'" + record.TAB_ID.ToString() + "'";
                query += ",'" + SqlText.Literal(record.TAB_DESC) + "'";
                query += ",'" + SqlText.Literal(record.TAB_HTML_ID) + "'";
                query += ",'" + SqlText.Literal(record.ACTIVE) + "'";
                query += ",'" + SqlText.Literal(GetLoginUser()) + "'";
                query += "," + sysdate + ") ";
            }
            else
            {
                query = "update SM_APPLICATION_MENU_TABS_T set TAB_DESC='" + SqlText.Literal(record.TAB_DESC) + "'";
                query += ",TAB_HTML_ID='" + SqlText.Literal(record.TAB_HTML_ID) + "'";
                query += ",ACTIVE='" + SqlText.Literal(record.ACTIVE) + "'";
                query += ",LAST_UPDATED_BY='" + SqlText.Literal(GetLoginUser()) + "'";
                query += ",LAST_UPDATE_DATE=" + sysdate + " ";
                // All three ids are required to find the row, since tab ids repeat across menus.
                query += " where TAB_ID='" + record.TAB_ID.ToString() + "' and MENU_ID='" + record.MENU_ID.ToString() + "' and APPLICATION_ID='" + record.APPLICATION_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(query);
        }

        public DataTable GetData()
        {
            string query = "select * from SM_APPLICATION_MENU_TABS_T order by TAB_ID ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetData(int AppId, int MenuId)
        {
            string query = "select * from SM_APPLICATION_MENU_TABS_T where APPLICATION_ID='" + AppId.ToString() + "' and MENU_ID='"+MenuId.ToString()+"' order by TAB_ID ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetActiveData(int AppId, int MenuId)
        {
            // Only rows whose ACTIVE is the string '1' are returned, ordered by TAB_ID.
            string query = "select * from SM_APPLICATION_MENU_TABS_T where ACTIVE='1' and APPLICATION_ID='" + AppId.ToString() + "' and MENU_ID='" + MenuId.ToString() + "' order by TAB_ID ";
            return DB.ExecuteQuery(query);
        }
    }
}
