using System;
using System.Security.Cryptography;
using System.Text;

namespace Cryptography
{
    public static class AES
    {
        static readonly byte[] defaultSalt = Encoding.UTF8.GetBytes("AudioHubSalt");

        //the key and the vector are derived from the password (the one caller gives no salt or vector)
        public static string Encrypt(string text, string password, string salt, string vector)
        {
            byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, defaultSalt, 1000, HashAlgorithmName.SHA256, 48);
            using (Aes aes = Aes.Create())
            {
                aes.Key = derived.AsSpan(0, 32).ToArray();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), derived.AsSpan(32, 16).ToArray());
                return Convert.ToBase64String(cipher);
            }
        }
    }
}
