using System;
using System.Data;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.Tests
{
    /// <summary>
    /// Points the project's settings at the database that start.sh loaded, as Global.asax does,
    /// and makes throw-away users through plain SQL.
    /// </summary>
    public static class Db
    {
        static Db()
        {
            PelnoLor.SetConnectionString("Host=127.0.0.1;Port=5432;Database=welnelix;Username=welnelix;Password=welnelix");
            PelnoLor.SetDBType("ORACLE");
            PelnoLor.SetLogFilePath(System.IO.Path.GetTempPath());
            PelnoLor.SetLogFileName("tests.log");
        }

        public static DataTable Query(string sql, params OracleParameter[] p) { return DB.ExecuteQuery(sql, p); }

        /// <summary>The first column of the first row, or null when there is none.</summary>
        public static string Scalar(string sql, params OracleParameter[] p)
        {
            var t = Query(sql, p);
            return t.Rows.Count == 0 ? null : t.Rows[0][0].ToString();
        }

        public static int Execute(string sql, params OracleParameter[] p) { return DB.ExecuteDML(sql, p); }

        /// <summary>
        /// A free document number of organisation 1's year 2026 in the table: 6 digits, as the code numbers the year's
        /// documents (max + 1, cut to 6 digits), above the highest.
        /// </summary>
        public static string FreeDocNo(string table)
        {
            return (Convert.ToInt32(Scalar("select nvl(max(to_number(document_no)), 0) from " + table + " where org_id = 1 and document_year = '2026' " +
                "and document_no ~ '^[0-9]{1,6}$'")) + new Random().Next(10, 100)).ToString("D6");
        }

        /// <summary>A user who meets every sign-in check; a test then spoils the one it tries.</summary>
        public static string NewUser(string password)
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            int id = Convert.ToInt32(Query("select nvl(max(USERID),0)+1 from SM_USERS_T").Rows[0][0]) + new Random().Next(1000, 9000);
            DB.ExecuteDML("insert into SM_USERS_T (USERID, USERNAME, FIRST_NAME, LAST_NAME, PASSWORD, ACTIVE, LOCK_TAG, USER_ROLE, " +
                "LOGIN_ATTEMPTS, PASSWORD_LAST_CHANGE_DATE, PASS_CHANGE_WARNING) values (:ID, :NAME, 'Test', 'User', :PWD, '1', 'N', 'user', 0, sysdate, 'N')",
                new[] { new OracleParameter("ID", id), new OracleParameter("NAME", name), new OracleParameter("PWD", PasswordUtility.GetHashedPassword(password)) });
            return name;
        }

        /// <summary>
        /// Removes a user that a test made (NewUser, NewMappedUser, or through a screen) by its name: its mappings, tokens,
        /// menu and sign-in histories, password history, the mails sent to its test address name@example.com, and the user.
        /// </summary>
        public static void RemoveUser(string name)
        {
            var n = new OracleParameter("N", name);
            string id = Scalar("select USERID from SM_USERS_T where USERNAME = :N", n);
            if (id != null)
                foreach (string table in new[] { "SM_EMAIL_TOKENS_T", "SM_USER_ROLE_MAPPING_T", "SM_USER_PRIMARY_ROLE_MAPPING_T", "SM_APPLICATION_USER_MAPPING_T",
                    "SM_APP_USER_MENU_EXCEPTIONS_T", "SM_USER_MENU_ACCESS_HIST_T" })
                    Execute("delete from " + table + " where USERID = :I", new OracleParameter("I", Convert.ToInt32(id)));
            foreach (string table in new[] { "SM_USER_ORG_MAPPING_T", "SM_USER_BRANCH_MAPPING_T" })
                Execute("delete from " + table + " where USERID = :N", new OracleParameter("N", name));
            foreach (string table in new[] { "EMAIL_MESSAGES_T", "EMAIL" })
                Execute("delete from " + table + " where TOEMAIL = :E", new OracleParameter("E", name + "@example.com"));
            foreach (string table in new[] { "SM_USER_LOGIN_HIST_T", "SM_USER_PASS_CHANGE_HIST_T", "SM_USERS_T" })
                Execute("delete from " + table + " where USERNAME = :N", new OracleParameter("N", name));
        }

        public static void Set(string user, string assignment)
        {
            DB.ExecuteDML("update SM_USERS_T set " + assignment + " where USERNAME = :NAME", new[] { new OracleParameter("NAME", user) });
        }

        public static string Field(string user, string column)
        {
            return Query("select " + column + " from SM_USERS_T where USERNAME = :NAME", new OracleParameter("NAME", user)).Rows[0][0].ToString();
        }
    

        /// <summary>A user mapped like the seeded admin (application 1, role, organisation, branch 1) to one application.</summary>
        public static string NewMappedUser(string password)
        {
            string name = NewUser(password);
            int id = Convert.ToInt32(Field(name, "USERID"));
            DB.ExecuteDML("insert into SM_APPLICATION_USER_MAPPING_T (APPLICATION_ID, USERID) values (1, :ID)", new[] { new OracleParameter("ID", id) });
            DB.ExecuteDML("insert into SM_USER_ROLE_MAPPING_T (APPLICATION_ID, USERID, ROLE_ID, ROLE_START_DATE) values (1, :ID, 1, sysdate - 1)", new[] { new OracleParameter("ID", id) });
            DB.ExecuteDML("insert into SM_USER_PRIMARY_ROLE_MAPPING_T (USERID, APPLICATION_ID, ROLE_ID) values (:ID, 1, 1)", new[] { new OracleParameter("ID", id) });
            DB.ExecuteDML("insert into SM_USER_ORG_MAPPING_T (ORG_ID, USERID) values (1, :N)", new[] { new OracleParameter("N", name) });
            DB.ExecuteDML("insert into SM_USER_BRANCH_MAPPING_T (ORG_ID, BRANCH_ID, USERID) values (1, 1, :N)", new[] { new OracleParameter("N", name) });
            return name;
        }

        /// <summary>
        /// A mapped user (NewMappedUser) with a branch of its own besides the seeded one, so that AppSelection asks
        /// which branch. Returns the user name and the new branch id.
        /// </summary>
        public static string NewUserWithTwoBranches(string password, out int branchId)
        {
            string name = NewMappedUser(password);
            branchId = Convert.ToInt32(Query("select nvl(max(BRANCH_ID),0)+1 from TK_BRANCH_SETUP_T").Rows[0][0]);
            DB.ExecuteDML("insert into TK_BRANCH_SETUP_T (ORG_ID, BRANCH_ID, BRANCH_DESC) values (1, :B, :D)",
                new[] { new OracleParameter("B", branchId), new OracleParameter("D", "Branch " + name) });
            DB.ExecuteDML("insert into SM_USER_BRANCH_MAPPING_T (ORG_ID, BRANCH_ID, USERID) values (1, :B, :N)",
                new[] { new OracleParameter("B", branchId), new OracleParameter("N", name) });
            return name;
        }
    }
}
