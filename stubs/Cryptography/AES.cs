// Stands in for Common.Cryptography.AES: AES text encryption, Base64 out/in, with the stand-in's own key and IV.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Cryptography
{
    public static class AES
    {
        static readonly byte[] Key = Encoding.ASCII.GetBytes("stand-in-key-for-the-local-log!!");
        static readonly byte[] IV = Encoding.ASCII.GetBytes("stand-in-iv-0001");

        public static string Encrypt(string plainText)
        {
            using (var aes = new AesManaged { Key = Key, IV = IV })
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (var aes = new AesManaged { Key = Key, IV = IV })
            {
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
