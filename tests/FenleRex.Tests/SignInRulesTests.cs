/*
 * Exercises UserService's sign-in checks against a seeded database. Each test makes a user through
 * Db.NewUser and records its name so Dispose can remove it. It then changes that user's row with
 * Db.Set and calls ValidateUser or the login-attempt methods. Finally it reads back row fields or
 * counts login-history rows. The helpers wrap user creation, validation and history counts so each
 * assertion compares a single value, and even names that were never created, as in the
 * unknown-user case, are put on the removal list.
 */
using System;
using System.Collections.Generic;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>The checks UserService makes on sign-in, against the seeded database.</summary>
    public class SignInRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own service and
        /// its own list of users.
        /// </summary>
        readonly UserService service = new UserService();
        /// <summary>
        /// A name goes on this list as soon as it exists, so a later failing assertion still leaves
        /// it to be removed in Dispose.
        /// </summary>
        readonly List<string> users = new List<string>();

        /// <summary>Removes the users the test made, with their rows (Db.RemoveUser).</summary>
        public void Dispose()
        {
            // xUnit calls Dispose after each test, whether its assertions passed or failed.
            foreach (string user in users) Db.RemoveUser(user);
        }

        /// <summary>
        /// Tests never pick user names; Db.NewUser supplies one, and it is registered for removal
        /// before being returned.
        /// </summary>
        string NewUser(string password)
        {
            string user = Db.NewUser(password);
            users.Add(user);
            return user;
        }

        /// <summary>
        /// Only name and password are filled in; a refused sign-in reaches the tests as a
        /// CustomException, a successful one as the returned User.
        /// </summary>
        User Validate(string name, string password) { return service.ValidateUser(new User { USERNAME = name, PASSWORD = password }); }

        /// <summary>
        /// The tests use tag "S" after a successful sign-in and "E" after a refused one; count(*)
        /// always yields one row, so Rows[0][0] exists even when the count is zero.
        /// </summary>
        int History(string name, string tag)
        {
            return System.Convert.ToInt32(Db.Query("select count(*) from SM_USER_LOGIN_HIST_T where USERNAME = :N and STATUS_TAG = :T",
                new OracleParameter("N", name), new OracleParameter("T", tag)).Rows[0][0]);
        }

        /// <summary>History rows of the user that keep the password in any form.</summary>
        int HistoryPasswords(string name)
        {
            return System.Convert.ToInt32(Db.Query("select count(*) from SM_USER_LOGIN_HIST_T where USERNAME = :N and PASSWORD is not null",
                new OracleParameter("N", name)).Rows[0][0]);
        }

        [Fact]
        public void RightPasswordSignsInAndWritesSuccessHistory()
        {
            string name = NewUser("Secret@123");
            User u = Validate(name, "Secret@123");
            Assert.Equal(name, u.USERNAME);
            Assert.Equal("Test User", u.FullName);
            // Exactly one "S" row, so one sign-in writes one history row.
            Assert.Equal(1, History(name, "S"));
            Assert.Equal(0, HistoryPasswords(name));

            // its session kept as sign-in keeps it (UserService: add, then RefreshFileSession), with a read of the sessions between
            string token = Guid.NewGuid().ToString();
            try
            {
                // The token is a fresh Guid, so this entry cannot collide with other sessions in
                // the shared static cache.
                CacheManager.UserSessionValues[token] = new UserSessionDataModel { UserObj = u, SessionValues = new Dictionary<string, object> { { "USERNAME", name } } };
                Assert.True(CacheManager.UserSessionValues.ContainsKey(token));
                // The refresh runs while the entry is present, and the read after it checks that
                // the entry and its values survive the refresh.
                CacheManager.RefreshFileSession();
                Assert.Equal(name, CacheManager.UserSessionValues[token].SessionValues["USERNAME"]);
            }
            finally
            {
                // The entry is removed and the cache refreshed again even when an assertion fails,
                // so the shared cache keeps no test session.
                CacheManager.UserSessionValues.Remove(token);
                CacheManager.RefreshFileSession();
            }
        }

        [Fact]
        public void WrongPasswordOrUnknownUserGivesInvalidCredentialsAndErrorHistory()
        {
            string name = NewUser("Secret@123");
            var ex = Assert.Throws<CustomException>(() => Validate(name, "Wrong@123"));
            Assert.Equal(FenleRex.WelneLix.Labels.NewSecurity.UserSetup.invalid_credentials, ex.Message);
            Assert.Equal(1, History(name, "E"));
            Assert.Equal(0, HistoryPasswords(name));
            // A random six-character suffix makes a name that is never created; listing it lets
            // Dispose remove the history row the refused attempt writes.
            string ghost = "nobody" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            users.Add(ghost);
            ex = Assert.Throws<CustomException>(() => Validate(ghost, "Wrong@123"));
            Assert.Equal(FenleRex.WelneLix.Labels.NewSecurity.UserSetup.invalid_credentials, ex.Message);
            // A refused sign-in for an unknown name still writes one "E" row.
            Assert.Equal(1, History(ghost, "E"));
        }

        [Fact]
        public void InactiveAndLockedProfilesAreRefused()
        {
            string name = NewUser("Secret@123");
            Db.Set(name, "ACTIVE = '0'");
            Assert.Equal("User Profile is Inactive", Assert.Throws<CustomException>(() => Validate(name, "Secret@123")).Message);
            // ACTIVE is still '0' here, yet the expected message is the locked one, so the lock
            // check must win when both hold.
            Db.Set(name, "LOCK_TAG = 'Y'");
            Assert.Equal("User Profile is Locked", Assert.Throws<CustomException>(() => Validate(name, "Secret@123")).Message);
        }

        [Fact]
        public void ExpiredPasswordIsFlaggedForChangeAndNearExpiryWarns()
        {
            string expired = NewUser("Secret@123");
            // 400 days since the last change: sign-in still returns, but the row must then carry
            // FORCE_PASSWORD_CHANGE = 'Y'.
            Db.Set(expired, "PASSWORD_LAST_CHANGE_DATE = sysdate - 400");
            Validate(expired, "Secret@123");
            Assert.Equal("Y", Db.Field(expired, "FORCE_PASSWORD_CHANGE"));

            string nearly = NewUser("Secret@123");
            // Per these assertions, 175 days falls inside the warning window but not past expiry.
            Db.Set(nearly, "PASSWORD_LAST_CHANGE_DATE = sysdate - 175");
            Validate(nearly, "Secret@123");
            Assert.Equal("Y", Db.Field(nearly, "PASS_CHANGE_WARNING"));
            Assert.NotEqual("Y", Db.Field(nearly, "FORCE_PASSWORD_CHANGE"));
        }

        [Fact]
        public void TooManyFailedAttemptsLocksTheProfile()
        {
            string name = NewUser("Secret@123");
            // Starts the counter at 5; the check call must not throw, and only the following
            // UpdateUserLoginAttempt refuses, setting LOCK_TAG 'Y' and ACTIVE '0'.
            Db.Set(name, "LOGIN_ATTEMPTS = 5");
            service.CheckForInvalidLoginMaxAttempts(name);
            var ex = Assert.Throws<CustomException>(() => service.UpdateUserLoginAttempt(name));
            Assert.Contains("Max Login Attempts Exceeded", ex.Message);
            Assert.Equal("Y", Db.Field(name, "LOCK_TAG"));
            Assert.Equal("0", Db.Field(name, "ACTIVE"));
        }
    }
}
