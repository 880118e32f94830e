/*
 * Stores one role's access rights for one application: its menu rights, its extra restriction
 * values and the tab rights for a single menu. Save runs three steps in a fixed order: menu
 * rights, then restrictions, then tab rights for the record's MENU_ID. Each step removes existing
 * rows and then inserts or updates rows built from the submitted arrays. Menu and tab rows are
 * linked by application, role and menu ids. Whether a menu row is updated in place or inserted
 * again depends on whether tab rows exist for that menu. GetData reads all three tables back into
 * a single DataSet.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;


using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Services;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationMenuRoleMappingService
    {
        /// <summary>
        /// Audit columns (CREATED_BY, LAST_UPDATED_BY) take this name from UserGlobals.GetUserName.
        /// </summary>
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        public void Save(ApplicationMenuRoleMapping record)
        {
            // SaveMenuRoles runs before SaveMenuTabRoles, so its TabMappingFound checks see the
            // tab rows from before this save, not the tabs in record.MenuTabRoles.
            SaveMenuRoles(record.MenuRoles);
            SaveOtherRestrictions(record.APPLICATION_ID, record.ROLE_ID, record.OtherRestrictions);
            SaveMenuTabRoles(record);
        }

        /// <summary>
        /// Replaces every restriction row for the application and role given as parameters. The
        /// delete runs before the null check, so a null or empty array leaves the role with no
        /// restrictions at all.
        /// </summary>
        public void SaveOtherRestrictions(int ApplicationId, int RoleId, RestrictionRoleMapping[] records)
        {
            string query = "delete from SM_RESTRICTIONS_ROLE_MAPPING_T where APPLICATION_ID='" + ApplicationId.ToString() + "' and ROLE_ID='" + RoleId.ToString() + "'";

            DB.ExecuteDML(query);

            if (records != null)
            {
                if (records.Length > 0)
                {

                    // The database's current-time expression is fetched once and inlined unquoted
                    // into each insert.
                    string sysdate = DBSyntax.GetSysdateSyntax();

                    foreach (RestrictionRoleMapping record in records)
                    {
                        query = "insert into SM_RESTRICTIONS_ROLE_MAPPING_T (";
                        query += "APPLICATION_ID";
                        query += ",ROLE_ID";
                        query += ",RESTRICTION_ID";
                        query += ",RESTRICTION_VALUE";
                        query += ",CREATED_BY";
                        query += ",CREATION_DATE";

                        query += ") ";
                        query += " values (";

                        // Inserted ids come from each record, while the delete above used the
                        // method parameters.
                        query += "'" + record.APPLICATION_ID.ToString() + "'";
                        query += ",'" + record.ROLE_ID.ToString() + "'";
                        query += ",'" + record.RESTRICTION_ID.ToString() + "'";
                        // SqlText.Literal doubles single quotes so the value fits inside the
                        // quoted literal.
                        query += ",'" + SqlText.Literal(record.RESTRICTION_VALUE.ToString()) + "'";						
                        query += ",'" + SqlText.Literal(GetLoginUser()) + "'";
                        query += "," + sysdate;

                        query += ") ";

                        DB.ExecuteDML(query);

                    }
                }
            }

        }

        /// <summary>
        /// Syncs menu rights for one application and role, which are taken from records[0]. The
        /// whole batch is expected to share those ids. A null or empty array deletes nothing and
        /// changes nothing. Example: app 1, role 2, submitted menus 3 and 5. Tab rows for menu 7
        /// are removed. Menu rows for app 1 and role 2 with no tab rows are deleted. Menu 3, which
        /// still has tabs, is then updated, and menu 5, which has none, is inserted again.
        /// </summary>
        public void SaveMenuRoles(AppMenuRoleMapping[] records)
        {

            if (records != null)
            {
                if (records.Length > 0)
                {

                    string sysdate = DBSyntax.GetSysdateSyntax();

                // Menus no longer submitted lose their tab rows, so their menu rows are deleted below.
                string menuIds = string.Join(",", records.Select(r => "'" + r.MENU_ID.ToString() + "'"));
                // menuIds is a quoted list such as '3','5', and it is never empty because the
                // array has at least one element here.
                DB.ExecuteDML("delete from SM_APP_MENU_ROLE_TABS_T where APPLICATION_ID='" + records[0].APPLICATION_ID.ToString() + "' and ROLE_ID='" + records[0].ROLE_ID.ToString() + "' and MENU_ID not in (" + menuIds + ")");

                string query = "delete from SM_APP_MENU_ROLE_MAPPING_T where APPLICATION_ID='" + records[0].APPLICATION_ID.ToString() + "' and ROLE_ID='" + records[0].ROLE_ID.ToString() + "'";
                // The composite key built by DBSyntax.Concat spares menu rows that still have tab
                // rows. Those rows survive the delete, which is why the loop below must update
                // them rather than insert them.
                query += " and " + DBSyntax.Concat("MENU_ID", "APPLICATION_ID", "ROLE_ID") + " not in (select " + DBSyntax.Concat("MENU_ID", "APPLICATION_ID", "ROLE_ID") + " from SM_APP_MENU_ROLE_TABS_T where APPLICATION_ID='" + records[0].APPLICATION_ID.ToString() + "' and ROLE_ID='" + records[0].ROLE_ID.ToString() + "')";

                DB.ExecuteDML(query);

                    foreach (AppMenuRoleMapping record in records)
                    {
                        // A menu that still has tab rows kept its menu row through the delete
                        // above, so an insert would duplicate it. Every other menu's row was
                        // removed and is inserted fresh.
                        if (TabMappingFound(record.APPLICATION_ID, record.ROLE_ID, record.MENU_ID))
                        {
                            query = " update SM_APP_MENU_ROLE_MAPPING_T set ";
                            query += " CONTROL_VIEW='" + SqlText.Literal(record.CONTROL_VIEW) + "'";
                            query += ", CONTROL_ADD='" + SqlText.Literal(record.CONTROL_ADD) + "'";
                            query += ", CONTROL_UPDATE='" + SqlText.Literal(record.CONTROL_UPDATE) + "'";
                            query += ", CONTROL_DELETE='" + SqlText.Literal(record.CONTROL_DELETE) + "'";
                            query += ", CONTROL_VERIFY='" + SqlText.Literal(record.CONTROL_VERIFY) + "'";
                            query += ", CONTROL_APPROVE='" + SqlText.Literal(record.CONTROL_APPROVE) + "'";

                            query += ", LAST_UPDATED_BY='" + SqlText.Literal(GetLoginUser()) + "'";
                            query += ", LAST_UPDATE_DATE=" + sysdate;
                            query += " where APPLICATION_ID='" + record.APPLICATION_ID.ToString() + "' and ROLE_ID='" + record.ROLE_ID.ToString() + "' and MENU_ID='" + record.MENU_ID.ToString() + "'";

                        }
                        else
                        {

                            query = "insert into SM_APP_MENU_ROLE_MAPPING_T (";
                            query += "APPLICATION_ID";
                            query += ",ROLE_ID";
                            query += ",MENU_ID";
                            query += ",CONTROL_VIEW";
                            query += ",CONTROL_ADD";
                            query += ",CONTROL_UPDATE";
                            query += ",CONTROL_DELETE";
                            query += ",CONTROL_VERIFY";
                            query += ",CONTROL_APPROVE";
                            query += ",CREATED_BY";
                            query += ",CREATION_DATE";

                            query += ") ";
                            query += " values (";

                            query += "'" + record.APPLICATION_ID.ToString() + "'";
                            query += ",'" + record.ROLE_ID.ToString() + "'";
                            query += ",'" + record.MENU_ID.ToString() + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_VIEW) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_ADD) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_UPDATE) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_DELETE) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_VERIFY) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_APPROVE) + "'";

                            query += ",'" + SqlText.Literal(GetLoginUser()) + "'";
                            query += "," + sysdate;

                            query += ") ";

                        }
                        // One statement is run per record, either the update or the insert built
                        // above.
                        DB.ExecuteDML(query);
                    }

                }
            }


         }

        /// <summary>
        /// Replaces the tab rights for the single menu identified by record1's application, role
        /// and menu ids. Tab rows for other menus are left alone. A null or empty MenuTabRoles
        /// still runs the delete, which clears that menu's tabs.
        /// </summary>
        public void SaveMenuTabRoles(ApplicationMenuRoleMapping record1)
        {
            AppMenuRoleTabMapping[] records = record1.MenuTabRoles;
            string query = "delete from SM_APP_MENU_ROLE_TABS_T where APPLICATION_ID='" + record1.APPLICATION_ID.ToString() + "' and ROLE_ID='" + record1.ROLE_ID.ToString() + "' and MENU_ID='"+record1.MENU_ID.ToString()+"' ";

            DB.ExecuteDML(query);

            if (records != null)
            {
                if (records.Length > 0)
                {

                    string sysdate = DBSyntax.GetSysdateSyntax();

                    foreach (AppMenuRoleTabMapping record in records)
                    {
                            // Each tab row's ids are taken from the tab record itself, not from
                            // record1.
                            query = "insert into SM_APP_MENU_ROLE_TABS_T (";
                            query += "APPLICATION_ID";
                            query += ",ROLE_ID";
                            query += ",MENU_ID";
                            query += ",TAB_ID";
                            query += ",CONTROL_VIEW";
                            query += ",CONTROL_ADD";
                            query += ",CONTROL_UPDATE";
                            query += ",CONTROL_DELETE";
                            query += ",CONTROL_VERIFY";
                            query += ",CONTROL_APPROVE";
                            query += ",CREATED_BY";
                            query += ",CREATION_DATE";

                            query += ") ";
                            query += " values (";

                            query += "'" + record.APPLICATION_ID.ToString() + "'";
                            query += ",'" + record.ROLE_ID.ToString() + "'";
                            query += ",'" + record.MENU_ID.ToString() + "'";
                            query += ",'" + record.TAB_ID.ToString() + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_VIEW) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_ADD) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_UPDATE) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_DELETE) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_VERIFY) + "'";
                            query += ",'" + SqlText.Literal(record.CONTROL_APPROVE) + "'";

                            query += ",'" + SqlText.Literal(GetLoginUser()) + "'";
                            query += "," + sysdate;

                            query += ") ";

                            DB.ExecuteDML(query);
                    }
                }
            }
        }

        /// <summary>
        /// Loads every menu, restriction and tab mapping across all applications and roles. The
        /// tables are named MenuRoles, OtherRestrictions and MenuTabRoles, in that order, so
        /// callers can look them up by name.
        /// </summary>
        public DataSet GetData()
        {
            string query = "select * from SM_APP_MENU_ROLE_MAPPING_T order by APPLICATION_ID,ROLE_ID,MENU_ID ";
            DataTable dt1 = DB.ExecuteQuery(query);
            dt1.TableName = "MenuRoles";
            query = "select * from SM_RESTRICTIONS_ROLE_MAPPING_T order by APPLICATION_ID,ROLE_ID,RESTRICTION_ID ";
            DataTable dt2 = DB.ExecuteQuery(query);
            dt2.TableName = "OtherRestrictions";
            query = "select * from SM_APP_MENU_ROLE_TABS_T order by APPLICATION_ID,ROLE_ID,MENU_ID ";
            DataTable dt4 = DB.ExecuteQuery(query);
            dt4.TableName = "MenuTabRoles";

            DataSet dsMain = new DataSet(); 
            dsMain.Tables.Add(dt1);
            dsMain.Tables.Add(dt2);
            dsMain.Tables.Add(dt4);

            return dsMain;

        }

        /// <summary>
        /// True when at least one tab row exists for the application, role and menu. SaveMenuRoles
        /// uses this to choose between update and insert.
        /// </summary>
        public bool TabMappingFound(int AppId, int RoleId, int MenuId)
        {
            string query = "select * from SM_APP_MENU_ROLE_TABS_T where APPLICATION_ID='" + AppId.ToString() + "' and ROLE_ID='" + RoleId.ToString() + "' and MENU_ID='"+MenuId.ToString()+"' ";
            DataTable dt1 = DB.ExecuteQuery(query);

            return (dt1.Rows.Count > 0);
        }
    }
}
