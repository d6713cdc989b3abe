using System;
using System.Security.Cryptography;
using System.Text;

namespace Cryptography
{
    public static class AES
    {
        static readonly byte[] defaultSalt = Encoding.UTF8.GetBytes("AudioHubSalt");

        //the key (and the vector when none is given) is derived from the password
        public static string Encrypt(string text, string password, string salt, string vector)
        {
            byte[] saltBytes = salt == null ? defaultSalt : Encoding.UTF8.GetBytes(salt);
            byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, saltBytes, 1000, HashAlgorithmName.SHA256, 48);
            using (Aes aes = Aes.Create())
            {
                aes.Key = derived.AsSpan(0, 32).ToArray();
                byte[] iv = vector == null ? derived.AsSpan(32, 16).ToArray() : MD5.HashData(Encoding.UTF8.GetBytes(vector));
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
                return Convert.ToBase64String(cipher);
            }
        }
    }
}
