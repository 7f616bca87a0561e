// Stands in for the Connect Pro SDK's tools: the password cipher and the converter base class.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ConnectPro.Tools
{
    /// <summary>AES with a fresh IV per value; the IV is stored in front of the cipher text.</summary>
    public static class Cryptography
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("ConnectPro.Tools.Cryptography");

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes(nameof(Cryptography), Salt, 10000))
                aes.Key = derive.GetBytes(32);
            return aes;
        }

        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return plainText;
            using (var aes = CreateAes())
            using (var output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;
            var data = Convert.FromBase64String(cipherText);
            using (var aes = CreateAes())
            {
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }

    /// <summary>The base of the converters that turn SDK objects into JSON and back.</summary>
    public class ObjectConverter { }
}
