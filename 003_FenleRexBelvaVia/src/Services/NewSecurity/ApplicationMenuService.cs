/*
 * Maintains application menu definitions and their tabs, and records menu access history. Save
 * inserts a menu when MENU_ID is 0, giving it the next free id within its application and writing
 * that id back into the record. Otherwise Save updates the menu in place. CopyMenu relies on that
 * write-back: after each Save, SaveTabs copies the tabs of the menu named by
 * PREVIOUS_APPLICATION_ID and PREVIOUS_MENU_ID onto the record's current ids. Access history rows
 * get sequence numbers from a max+1 query that runs under a static lock.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;

using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationMenuService
    {
        /// <summary>
        /// Shared by all instances, so within one process only one InsertAccessHistory call at a
        /// time can read the max sequence and insert.
        /// </summary>
        private static readonly object balanceLock = new object();
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        public void Save(ApplicationMenu record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            // An unquoted SQL null is written when the menu has no parent, and a quoted id is
            // written otherwise.
            string parentMenuId = "null";
            if (record.PARENT_MENU_ID != null)
                parentMenuId = "'" + record.PARENT_MENU_ID.ToString() + "'";
            string query = null;
            // MENU_ID 0 marks a new menu, and any other value updates the existing row with that
            // id.
            if (record.MENU_ID == 0)
            {
                // The next id is one above the highest in this application only. IsNull turns an
                // empty application's null max into 0, giving 1. Example: highest MENU_ID 4 gives
                // 5.
                query = "select " + DBSyntax.IsNull("max(MENU_ID)", "0") + "+1 from SM_APPLICATION_MENU_T where APPLICATION_ID='" + record.APPLICATION_ID.ToString() + "'";
                // Writing the new id back lets the caller, including CopyMenu's SaveTabs call, use
                // the id that was just assigned.
                record.MENU_ID = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                query = "insert into SM_APPLICATION_MENU_T (APPLICATION_ID";
                query += ",MENU_ID";
                query += ",MENU_DESC";
                query += ",MENU_DESC_DETAIL";
                query += ",MENU_URL";
                query += ",MENU_CONTROLLER_NAME";
                query += ",MENU_ACTION_NAME";
                query += ",MENU_ICON";
                query += ",MENU_TYPE";
                query += ",PARENT_MENU_ID";
                query += ",DISPLAY_ORDER";
                query += ",ACTIVE";
                query += ",CREATED_BY";
                query += ",CREATION_DATE ";
                query += ",DEFAULT_MENU) ";
                query += " values ('" + record.APPLICATION_ID.ToString() + "'";
                query += ",'" + record.MENU_ID.ToString() + "'";
                query += ",'" + SqlText.Literal(record.MENU_DESC) + "'";
                query += ",'" + SqlText.Literal(record.MENU_DESC_DETAIL) + "'";
                query += ",'" + SqlText.Literal(record.MENU_URL) + "'";
                query += ",'" + SqlText.Literal(record.MENU_CONTROLLER_NAME) + "'";
                query += ",'" + SqlText.Literal(record.MENU_ACTION_NAME) + "'";
                query += ",'" + SqlText.Literal(record.MENU_ICON) + "'";
                query += ",'" + SqlText.Literal(record.MENU_TYPE) + "'";
                query += "," + parentMenuId;
                query += ",'" + SqlText.Literal(record.DISPLAY_ORDER.ToString()) + "'";
                query += ",'" + SqlText.Literal(record.ACTIVE.ToString()) + "'";
                query += ",'" + SqlText.Literal(GetLoginUser()) + "'";
                query += "," + sysdate;
                query += ",'" + SqlText.Literal(record.DEFAULT_MENU) + "' )";
            }
            else
            {
                query = "update SM_APPLICATION_MENU_T set MENU_DESC='" + SqlText.Literal(record.MENU_DESC) + "'";
                query += ",MENU_DESC_DETAIL='" + SqlText.Literal(record.MENU_DESC_DETAIL) + "'";
                query += ",MENU_URL='" + SqlText.Literal(record.MENU_URL) + "'";
                query += ",MENU_CONTROLLER_NAME='" + SqlText.Literal(record.MENU_CONTROLLER_NAME) + "'";
                query += ",MENU_ACTION_NAME='" + SqlText.Literal(record.MENU_ACTION_NAME) + "'";
                query += ",MENU_ICON='" + SqlText.Literal(record.MENU_ICON) + "'";
                query += ",MENU_TYPE='" + SqlText.Literal(record.MENU_TYPE) + "'";
                query += ",PARENT_MENU_ID=" + parentMenuId;
                query += ",DISPLAY_ORDER='" + SqlText.Literal(record.DISPLAY_ORDER.ToString()) + "'";
                query += ",ACTIVE='" + SqlText.Literal(record.ACTIVE.ToString()) + "'";
                query += ",DEFAULT_MENU='" + SqlText.Literal(record.DEFAULT_MENU) + "'";
                query += ",LAST_UPDATED_BY='" + SqlText.Literal(GetLoginUser()) + "'";
                query += ",LAST_UPDATE_DATE=" + sysdate + " ";
                // The update matches on both MENU_ID and APPLICATION_ID, since menu ids are only
                // numbered within an application.
                query += " where MENU_ID='" + record.MENU_ID.ToString() + "' and APPLICATION_ID='" + record.APPLICATION_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Each menu is saved first, so its MENU_ID is final before its tabs are copied. A menu
        /// with a nonzero MENU_ID is updated, and tabs are still copied onto that id.
        /// </summary>
        public void CopyMenu(ApplicationMenu[] records)
        {
            foreach(ApplicationMenu record in records)
            {
                Save(record);
                SaveTabs(record);
            }
        }

        public void SaveTabs(ApplicationMenu record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();

            // Tabs are read from the source menu named by the PREVIOUS_ ids, not from the menu
            // being saved.
            string query = "select TAB_ID, TAB_DESC, TAB_HTML_ID,ACTIVE from SM_APPLICATION_MENU_TABS_T where APPLICATION_ID='" + record.PREVIOUS_APPLICATION_ID.ToString() + "' and MENU_ID='"+record.PREVIOUS_MENU_ID.ToString()+"' ";
            var dt = DB.ExecuteQuery(query).Rows;

            foreach (DataRow dr in dt)
            {
                // ItemArray positions follow the select column order: TAB_ID, TAB_DESC,
                // TAB_HTML_ID, ACTIVE. Changing that order would shift these fields.
                ApplicationMenuTab tab = new ApplicationMenuTab()
                {
                    APPLICATION_ID=record.APPLICATION_ID,
                    MENU_ID = record.MENU_ID,
                    TAB_ID = Convert.ToInt32(dr.ItemArray[0].ToString()),
                    TAB_DESC=dr.ItemArray[1].ToString(),
                    TAB_HTML_ID = dr.ItemArray[2].ToString(),
                    ACTIVE = dr.ItemArray[3].ToString()
                };

                // Copied tabs keep their source TAB_ID values but take the target application and
                // menu ids.
                query = "insert into SM_APPLICATION_MENU_TABS_T (APPLICATION_ID";
                query += ",MENU_ID";
                query += ",TAB_ID";
                query += ",TAB_DESC";
                query += ",TAB_HTML_ID";
                query += ",ACTIVE";
                query += ",CREATED_BY";
                query += ",CREATION_DATE) ";
                query += " values ('" + tab.APPLICATION_ID.ToString() + "'";
                query += ",'" + tab.MENU_ID.ToString() + "'";
                query += ",'" + tab.TAB_ID.ToString() + "'";
                query += ",'" + SqlText.Literal(tab.TAB_DESC) + "'";
                query += ",'" + SqlText.Literal(tab.TAB_HTML_ID) + "'";
                query += ",'" + SqlText.Literal(tab.ACTIVE) + "'";
                query += ",'" + SqlText.Literal(GetLoginUser()) + "'";
                query += "," + sysdate + ") ";

                DB.ExecuteDML(query);
            }

        }

        public DataTable GetData()
        {
            string query = "select * from SM_APPLICATION_MENU_T order by MENU_ID ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetActiveData()
        {
            // ACTIVE is compared with the string '1', matching how Save writes ACTIVE.ToString().
            string query = "select * from SM_APPLICATION_MENU_T where ACTIVE='1' order by MENU_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Appends one history row per call. Its sequence number is one above the highest in the
        /// whole table, not per user or application, so the first row gets 1.
        /// </summary>
        public void InsertAccessHistory(int AppId, int UserId, int MenuId)
        {

            // Holding the lock across both the max read and the insert stops two calls in this
            // process from taking the same sequence number.
            lock (balanceLock)
            {
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "select " + DBSyntax.IsNull("max(SEQUENCE_NO)", "0") + "+1 from SM_USER_MENU_ACCESS_HIST_T ";
            int SequenceNo = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

            query = "insert into SM_USER_MENU_ACCESS_HIST_T (";
            query += "SEQUENCE_NO";
            query += ",APPLICATION_ID";
            query += ",MENU_ID";
            query += ",USERID";
            query += ",ACCESS_DATE";
            query += ") values (";
            query += " '" + SequenceNo.ToString() + "'";
            query += " ,'" + AppId.ToString() + "'";
            query += " ,'" + MenuId.ToString() + "'";
            query += " ,'" + UserId.ToString() + "'";
            query += " ," + sysdate;
            query += ") ";

            DB.ExecuteDML(query);
            }
        }
    }
}
