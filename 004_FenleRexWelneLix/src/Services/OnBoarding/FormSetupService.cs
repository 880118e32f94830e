/*
 * Keeps form definitions in HCM.FORM_SETUP_T and their group links in HCM.FORM_GROUP_MAPPING_T,
 * and builds a user's form menu. Save inserts or updates the form row and then always calls
 * SaveFormGroupMapping, which replaces the form's links when groups are given. GetDataForMenu uses
 * the application setup, the user's role and the user's form groups to select active forms of the
 * configured employee form type. The other readers return all forms, active forms, one form or a
 * display list, mostly ordered by DISPLAY_ORDER.
 */
using System;
using System.Linq;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.BelvaVia.Services.NewSecurity;


namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class FormSetupService
    {
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        public void Save(FormSetup record)
        {
            string Sysdate = DBSyntax.GetSysdateSyntax();
            string sysdate = DBSyntax.GetSysdate();
            string sql = null;
            // FORM_ID 0 marks a new form. Its ID is max+1, or 1 for an empty table, and is stored
            // back into record so SaveFormGroupMapping gets the assigned ID.
            if (record.FORM_ID == 0)
            {
                sql = "select nvl(max(FORM_ID),0)+1 from HCM.FORM_SETUP_T ";
                record.FORM_ID = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                sql = "insert into HCM.FORM_SETUP_T (";
                sql += "FORM_ID";
                sql += ",FORM_DESC";
                sql += ",ACTIVE";
                sql += ",DURATION_DAYS";
                sql += ",FORM_TYPE_ID";
                sql += ",FORM_PROMPT";
                sql += ",DISPLAY_ORDER";
                sql += ",PARENT_FORM_ID";
                sql += ",FORM_ENTRY_TYPE_ID";
                sql += ",CREATED_BY";
                sql += ",CREATION_DATE";

                sql += ") values (";
                sql += "'" + record.FORM_ID.ToString() + "'";
                sql += ",'" + EscapeSql(record.FORM_DESC) + "'";
                sql += ",'" + EscapeSql(Convert.ToString(record.ACTIVE)) + "'";
                sql += ",'" + record.DURATION_DAYS.ToString() + "'";
                // FORM_TYPE_ID is written without quotes and PARENT_FORM_ID with quotes; each
                // becomes SQL null when it has no value.
                sql += "," + (record.FORM_TYPE_ID.HasValue ? record.FORM_TYPE_ID.ToString() : "null");
                sql += ",'" + EscapeSql(record.FORM_PROMPT) + "'";
                sql += ",'" + record.DISPLAY_ORDER.ToString() + "'";
                sql += "," + (record.PARENT_FORM_ID.HasValue ? "'"+record.PARENT_FORM_ID.ToString()+"'" : "null");
                sql += ",'" + EscapeSql(Convert.ToString(record.FORM_ENTRY_TYPE_ID)) + "'";
                sql += ",'" + GetLoginUser() + "'";
                sql += "," + Sysdate + "";
                sql += ") ";
            }
            else
            {
                sql = "update HCM.FORM_SETUP_T set FORM_DESC='" + EscapeSql(record.FORM_DESC) + "'";
                sql += ",ACTIVE='" + EscapeSql(Convert.ToString(record.ACTIVE)) + "'";
                sql += ",DURATION_DAYS='" + record.DURATION_DAYS.ToString() + "'";
                sql += ",FORM_PROMPT='" + EscapeSql(record.FORM_PROMPT) + "'";
                sql += ",DISPLAY_ORDER='" + record.DISPLAY_ORDER.ToString() + "'";
                sql += ",FORM_TYPE_ID=" + (record.FORM_TYPE_ID.HasValue ? record.FORM_TYPE_ID.ToString() : "null");
                sql += ",PARENT_FORM_ID=" + (record.PARENT_FORM_ID.HasValue ? "'" + record.PARENT_FORM_ID.ToString() + "'" : "null");
                sql += ",FORM_ENTRY_TYPE_ID='" + EscapeSql(Convert.ToString(record.FORM_ENTRY_TYPE_ID)) + "'";
                sql += ",LAST_UPDATED_BY='" + GetLoginUser() + "'";
                sql += ",LAST_UPDATE_DATE=" + Sysdate + "";
                sql += " where FORM_ID='" + record.FORM_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(sql);
            // This runs after the form row is written, so the mapping rows can use its FORM_ID.
            SaveFormGroupMapping(record);
        }
        public void SaveFormGroupMapping(FormSetup record)
        {

            // When called directly with a new record, this takes the highest FORM_ID with the same
            // description.
            if (record.FORM_ID == 0)
            {
                string sql = "select max(FORM_ID) from HCM.FORM_SETUP_T where FORM_DESC='" + EscapeSql(record.FORM_DESC) + "' ";
                record.FORM_ID = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
            }
            // A null or empty FormGroups leaves the existing links untouched, so this method
            // cannot remove every group from a form. A non-empty array deletes all the form's
            // links and inserts one per group.
            if (record.FormGroups != null)
            {
                if (record.FormGroups.Length > 0)
                {
                    string sql = "delete from HCM.FORM_GROUP_MAPPING_T where FORM_ID='" + record.FORM_ID.ToString() + "'";
                    DB.ExecuteDML(sql);
                    foreach (FormGroupMapping grp in record.FormGroups)
                    {
                        sql = "insert into HCM.FORM_GROUP_MAPPING_T (FORM_ID,GROUP_ID) values ('" + record.FORM_ID.ToString() + "','" + grp.GROUP_ID.ToString() + "')";
                        DB.ExecuteDML(sql);
                    }
                }
            }

        }
        public DataTable GetData()
        {
            string sql = " select * from HCM.FORM_SETUP_T order by DISPLAY_ORDER ";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetFormInfo(int FormId)
        {
            string sql = " select * from HCM.FORM_SETUP_T where FORM_ID='" + FormId.ToString() + "'";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetDataForList()
        {
            string sql = " select a.FORM_ID";
            // Shows FORM_PROMPT when it is set and FORM_DESC otherwise. A prompt that is exactly
            // 'N' also falls back to the description; a null prompt with description Leave gives
            // Leave.
            sql += ", case when nvl(a.FORM_PROMPT,'N')='N' then a.FORM_DESC else nvl(a.FORM_PROMPT,'N') end as FORM_DESC";
            sql += ",a.FORM_TYPE_ID from HCM.FORM_SETUP_T a ";
            sql += " where a.ACTIVE='1' order by DISPLAY_ORDER ";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetDataForMenu(string LoggedUser)
        {
            var AppSetupService = new ApplicationSetupService();
            DataTable dtAppSetup = AppSetupService.GetData();
            var UserService = new UserService();
            DataTable dtUser = UserService.GetData(LoggedUser);
            // The USER_ROLE of the first user row becomes the required FORM_ENTRY_TYPE_ID; Rows[0]
            // throws when no user row is found.
            int FormEntryType = Convert.ToInt32(dtUser.Rows[0]["USER_ROLE"].ToString());
            int FormTypeForEmployee = 0;
            // A missing setup row or value is logged and raised again as a CustomException with a
            // configuration message.
            try
            {
                FormTypeForEmployee = Convert.ToInt32(dtAppSetup.Rows[0]["EMPLOYEE_FORM_TYPE_ID"].ToString());
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                throw new CustomException("Employee Form Type Not Configured in Application Setup (Global)");
            }
            // A non-empty LoggedUser takes priority over the session user for group lookup, while
            // the role above always comes from LoggedUser.
            string User = GetLoginUser();
            if (LoggedUser != null)
                if (LoggedUser.Length > 0)
                    User = LoggedUser;
            UserService userService = new UserService();
            DataTable dtFrmGrp = userService.GetUserFormGroups(User);
            string GroupIDs = "";

            // Joins the group IDs with commas, for example groups 3 and 7 give 3,7, for the IN
            // list below.
            if (dtFrmGrp.Rows.Count > 0)
            {
                for (int I = 0; I < dtFrmGrp.Rows.Count; I++)
                {
                    if (I > 0)
                    {
                        GroupIDs += ",";
                    }
                    GroupIDs += dtFrmGrp.Rows[I]["GROUP_ID"].ToString();
                }
            }

            string sql = " select a.FORM_ID";
            sql += ", case when nvl(a.FORM_PROMPT,'N')='N' then a.FORM_DESC else nvl(a.FORM_PROMPT,'N') end as FORM_DESC";
            sql += ",a.FORM_TYPE_ID,a.PARENT_FORM_ID ";
            sql += " from HCM.FORM_SETUP_T a ";

            sql += " where a.FORM_TYPE_ID='" + FormTypeForEmployee.ToString() + "'";
            // When the user has no groups, no group filter is added and every form of the right
            // type and entry type is returned.
            if (dtFrmGrp.Rows.Count > 0)
            {
                sql += " and exists(select 'y' from HCM.FORM_GROUP_MAPPING_T b where a.FORM_ID = b.FORM_ID ";
                sql += " and b.GROUP_ID in (" + GroupIDs + "))";
            }
            // Only active forms whose entry type equals the user's role are kept, in menu order.
            sql += " and a.ACTIVE='1' and a.FORM_ENTRY_TYPE_ID='" + FormEntryType.ToString() + "' order by DISPLAY_ORDER ";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetActiveData()
        {
            string sql = " select * from HCM.FORM_SETUP_T where ACTIVE='1' order by DISPLAY_ORDER ";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetFormGroups(int FormId)
        {
            // Returns the group links of one form, one row per GROUP_ID.
            string sql = " select * from HCM.FORM_GROUP_MAPPING_T where FORM_ID='" + FormId.ToString() + "' ";
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetFormEntryTypes()
        {
            string sql = " select * from HCM.FORM_ENTRY_TYPE_T where ACTIVE='1' order by FORM_ENTRY_TYPE_ID ";
            return DB.ExecuteQuery(sql);
        }
    }
}
