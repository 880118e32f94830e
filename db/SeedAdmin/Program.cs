using System;
using System.Data;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.SeedAdmin
{
    /// <summary>
    /// Sets a seeded user's password through the project's own UserService.ChangePassword (as account
    /// activation does): the password policy applies, PasswordUtility hashes it, the force-change and warning
    /// flags are cleared and a SM_USER_PASS_CHANGE_HIST_T row is added. It then reads the row back and checks it
    /// with PasswordUtility.ValidatePassword, as sign-in does.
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
            PelnoLor.SetConnectionString(string.IsNullOrEmpty(connection) ? DefaultConnection : connection);
            PelnoLor.SetDBType("ORACLE");
            PelnoLor.SetLogFilePath(System.IO.Path.GetTempPath());
            PelnoLor.SetLogFileName("seedadmin.log");

            try
            {
                var service = new UserService();
                DataTable user = service.GetUserInfo(userName);
                if (user.Rows.Count != 1)
                {
                    Console.Error.WriteLine("SeedAdmin: no single user row named '" + userName + "' (load db/seed.sql first)");
                    return 1;
                }
                service.ChangePassword(new User { USERID = Convert.ToInt32(user.Rows[0]["USERID"]), USERNAME = userName, PASSWORD = password }, true);

                string stored = service.GetUserInfo(userName).Rows[0]["PASSWORD"].ToString();
                if (!PasswordUtility.ValidatePassword(password, stored))
                {
                    Console.Error.WriteLine("SeedAdmin: the stored password does not validate");
                    return 1;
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
