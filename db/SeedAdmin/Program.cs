using System;
using FenleRex.DordaTia.Utils;
using Npgsql;

namespace FenleRex.WelneLix.SeedAdmin
{
    /// <summary>
    /// Sets a seeded user's password the way UserService.ChangePassword does: the project's
    /// PasswordUtility hashes it, the user row gets the hash and a fresh PASSWORD_LAST_CHANGE_DATE
    /// (with the force-change/warning flags cleared), and a SM_USER_PASS_CHANGE_HIST_T row is added.
    /// It then reads the row back and checks it with PasswordUtility.ValidatePassword, as sign-in does.
    /// Usage: mono SeedAdmin.exe [username] [password]   (default admin / Admin@12345)
    /// The connection string comes from WELNELIX_DB, else the local welnelix database.
    /// </summary>
    public static class Program
    {
        const string DefaultConnection = "Host=127.0.0.1;Port=5432;Database=welnelix;Username=welnelix;Password=welnelix";

        public static int Main(string[] args)
        {
            string userName = args.Length > 0 ? args[0] : "admin";
            string password = args.Length > 1 ? args[1] : "Admin@12345";
            string connection = Environment.GetEnvironmentVariable("WELNELIX_DB");
            if (string.IsNullOrEmpty(connection)) connection = DefaultConnection;

            try
            {
                string hash = PasswordUtility.GetHashedPassword(password);
                using (var conn = new NpgsqlConnection(connection))
                {
                    conn.Open();
                    using (var tx = conn.BeginTransaction())
                    {
                        var update = new NpgsqlCommand(
                            "update sm_users_t set password = @password, force_password_change = null, " +
                            "force_password_change_reason = null, pass_change_warning = null, pass_change_days_left = 0, " +
                            "last_updated_by = 'SeedAdmin', last_update_date = localtimestamp(0), " +
                            "password_last_change_date = localtimestamp(0) where upper(username) = upper(@username)", conn, tx);
                        update.Parameters.AddWithValue("password", hash);
                        update.Parameters.AddWithValue("username", userName);
                        if (update.ExecuteNonQuery() != 1)
                        {
                            Console.Error.WriteLine("SeedAdmin: no single user row named '" + userName + "' (load db/seed.sql first)");
                            return 1;
                        }

                        var history = new NpgsqlCommand(
                            "insert into sm_user_pass_change_hist_t (serial_no, username, password, created_by, creation_date) " +
                            "select coalesce(max(serial_no), 0) + 1, @username, @password, 'SeedAdmin', localtimestamp(0) " +
                            "from sm_user_pass_change_hist_t", conn, tx);
                        history.Parameters.AddWithValue("username", userName);
                        history.Parameters.AddWithValue("password", hash);
                        history.ExecuteNonQuery();

                        var check = new NpgsqlCommand("select password from sm_users_t where upper(username) = upper(@username)", conn, tx);
                        check.Parameters.AddWithValue("username", userName);
                        string stored = (string)check.ExecuteScalar();
                        if (!PasswordUtility.ValidatePassword(password, stored))
                        {
                            Console.Error.WriteLine("SeedAdmin: the stored password does not validate");
                            return 1;
                        }
                        tx.Commit();
                    }
                }
                Console.WriteLine("SeedAdmin: password set for " + userName);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("SeedAdmin: " + ex.Message);
                return 1;
            }
        }
    }
}
