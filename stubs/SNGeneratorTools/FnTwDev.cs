// Stand-in for SNGeneratorTools.FnTwDev (the licence asset's query-code and key functions), written from StartDialog's two calls.
using System;
using System.Security.Cryptography;
using System.Text;

namespace SNGeneratorTools
{
    /// <summary>
    /// AES (CBC) under a key derived by PBKDF2 from (passPhrase, use + salt, hash, iterations, keySize) and an IV from the init vector
    /// text. A query code and a licence key use different derivations, so nothing here makes a licence key.
    /// </summary>
    public static class FnTwDev
    {
        /// <summary>The query code for a hardware id (base64), "" when it can't be made.</summary>
        public static string GenerateLicense(string hdId, string passPhrase, string salt, string hashName, int iterations, string initVector, int keySize)
        {
            if (string.IsNullOrEmpty(hdId)) return "";
            try
            {
                using Aes aes = Create(passPhrase, "query:" + salt, hashName, iterations, initVector, keySize);
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(hdId), aes.IV));
            }
            catch (Exception) { return ""; }
        }

        /// <summary>The hardware id that a licence key was issued for; "" when the text is not a key for these values (never null).</summary>
        public static string EncryptUserHDDId(string licence, string passPhrase, string salt, string hashName, int iterations, string initVector, int keySize)
        {
            if (string.IsNullOrEmpty(licence)) return "";
            try
            {
                using Aes aes = Create(passPhrase, "key:" + salt, hashName, iterations, initVector, keySize);
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(licence.Trim()), aes.IV));
            }
            catch (Exception) { return ""; }
        }

        static Aes Create(string passPhrase, string salt, string hashName, int iterations, string initVector, int keySize)
        {
            Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passPhrase ?? ""), Encoding.UTF8.GetBytes(salt ?? ""),
                Math.Max(1, iterations), new HashAlgorithmName(hashName.ToUpperInvariant()), keySize / 8);
            aes.IV = SHA256.HashData(Encoding.UTF8.GetBytes(initVector ?? "")).AsSpan(0, 16).ToArray();
            return aes;
        }
    }
}
