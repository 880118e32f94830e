/*
 * Hashes passwords with PBKDF2 (Rfc2898DeriveBytes, 10,000 iterations) over a random 16-byte salt,
 * checks passwords against such hashes, and makes tokens and four-digit one-time codes.
 * GetHashedPassword and ValidatePassword share one stored layout, Base64 of the salt in bytes 0–15
 * followed by the derived key in bytes 16–35, so a change to the salt size, key size or iteration
 * count in one needs the same change in the other.
 */
using System;
using System.Security.Cryptography;

namespace FenleRex.DordaTia.Utils
{
    public class PasswordUtility
    {
        public static string GetHashedPassword(string PlainPassword)
        {
            string finalHash = null;
            byte[] salt;
            new RNGCryptoServiceProvider().GetBytes(salt = new byte[16]);
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(PlainPassword, salt, 10000);
            byte[] hash = rfc2898DeriveBytes.GetBytes(20);
            // 16 salt bytes plus 20 key bytes make 36, which Base64 encodes as 48 characters.
            byte[] hashBytes = new byte[36];
            Array.Copy(salt, 0, hashBytes, 0, 16);
            Array.Copy(hash, 0, hashBytes, 16, 20);
            finalHash = Convert.ToBase64String(hashBytes);
            return finalHash;
        }

        public static string GetNewToken(string UserName)
        {
            // Whole seconds since the Unix epoch; each hash draws a fresh salt, so two tokens for
            // the same user in the same second still differ.
            string Seconds = ((int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            return GetHashedPassword(UserName + Seconds);
        }

        public static string GetNewOTP()
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[4];
                rng.GetBytes(randomBytes);
                // The remainder is 0 to 8998, so adding 1000 gives codes from 1000 to 9998.
                int offset = (int)(BitConverter.ToUInt32(randomBytes, 0) % 8999);
                return (1000 + offset).ToString();
            }
        }

        public static bool ValidatePassword(string PlainPassword, string HashedPassword)
        {
            
            if (HashedPassword == null || HashedPassword.Length == 0)
            {
                throw new CustomException("User Profile is Inactive, Password not found. Please Activate via Email link / Forgot My Password Option.");
            }
            bool IsMatching = true;
            // Text that isn't valid Base64 throws FormatException here, outside the try, so it
            // reaches the caller.
            byte[] hashBytes = Convert.FromBase64String(HashedPassword);
            byte[] salt = new byte[16];
            Array.Copy(hashBytes, 0, salt, 0, 16);
            var pbkdf2 = new Rfc2898DeriveBytes(PlainPassword, salt, 10000);
            byte[] hash = pbkdf2.GetBytes(20);
            try
            {
                // A stored value of 16 to 35 bytes makes this loop throw IndexOutOfRangeException;
                // like a mismatched byte, it is caught and the method returns false.
                for (int i = 0; i < 20; i++)
                    if (hashBytes[i + 16] != hash[i])
                        throw new UnauthorizedAccessException();
            }
            catch (Exception ex)
            {
                IsMatching = false;
            }
            return IsMatching;

        }


    }
}
