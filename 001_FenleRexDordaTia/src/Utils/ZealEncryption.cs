/*
 * Performs password-based encryption of strings with a pass phrase read from the app settings.
 * Each Encrypt call draws a fresh 32-byte salt and a 32-byte IV, derives a 32-byte key with
 * Rfc2898DeriveBytes over 1000 iterations, and encrypts with Rijndael in CBC mode using PKCS7
 * padding. The result is Base64 of salt, then IV, then ciphertext. Decrypt reads the salt and IV
 * back from those fixed positions, so only output from Encrypt under the same pass phrase can be
 * read.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace FenleRex.DordaTia.Utils
{
    public class ZealEncryption
    {
        /// <summary>
        /// Read once when the class is first used; every later Encrypt and Decrypt call uses this
        /// value.
        /// </summary>
        static string passPhrase = System.Configuration.ConfigurationManager.AppSettings["encryption_pass_phrase"];
        /// <summary>
        /// Sets both the key length and the Rijndael block size, so salt, IV and key are each 32
        /// bytes.
        /// </summary>
        private const int Keysize = 256;
        private const int DerivationIterations = 1000;  

        /// <summary>
        /// For example, 5 UTF-8 bytes pad to one 32-byte block, giving 32 salt + 32 IV + 32
        /// ciphertext = 96 bytes, or 128 Base64 characters. Empty text still produces one full
        /// padding block.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            var saltStringBytes = Generate256BitsOfRandomEntropy();
            var ivStringBytes = Generate256BitsOfRandomEntropy();
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                cryptoStream.FlushFinalBlock();

                                var cipherTextBytes = saltStringBytes;
                                cipherTextBytes = cipherTextBytes.Concat(ivStringBytes).ToArray();
                                cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
                                memoryStream.Close();
                                cryptoStream.Close();

                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the decoded bytes at offsets 32 and 64 into salt, IV and ciphertext, rederives
        /// the key from the salt, and decrypts. Input that is not valid Base64 throws a
        /// FormatException.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);

            var saltStringBytes = cipherTextBytesWithSaltAndIv.Take(Keysize / 8).ToArray();
            var ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(Keysize / 8).Take(Keysize / 8).ToArray();

            var cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip((Keysize / 8) * 2).Take(cipherTextBytesWithSaltAndIv.Length - ((Keysize / 8) * 2)).ToArray();

            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Ciphertext is never shorter than the plaintext it came from, so
                                // a buffer of this size is large enough.
                                var plainTextBytes = new byte[cipherTextBytes.Length];
                                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                memoryStream.Close();
                                cryptoStream.Close();
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        private static byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[32];
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                rngCsp.GetBytes(randomBytes);
            }
            return randomBytes;
        }
    }
}
