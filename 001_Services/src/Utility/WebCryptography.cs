using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Services.Utility
{
    /// <summary>
    /// Reversible hash of a short text under a caller-given key: AES (CBC) with a key taken from
    /// the SHA-256 of the given key and a random IV written before the cipher text, all as
    /// hexadecimal so the hash can travel in a link. The same text gives a different hash each
    /// time; DecHash with the same key gives the text back.
    /// </summary>
    public static class WebCryptography
    {
        public static string EncHash(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = ChaveAes(key);
                aes.GenerateIV();

                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] dados = Encoding.UTF8.GetBytes(text);
                        cs.Write(dados, 0, dados.Length);
                    }

                    return BitConverter.ToString(ms.ToArray()).Replace("-", "");
                }
            }
        }

        /// <summary>
        /// Throws when the hash is not hexadecimal or was not made with this key.
        /// </summary>
        public static string DecHash(string hash, string key)
        {
            byte[] dados = new byte[hash.Length / 2];
            for (int i = 0; i < dados.Length; i++)
            {
                dados[i] = Convert.ToByte(hash.Substring(i * 2, 2), 16);
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = ChaveAes(key);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(dados, iv, iv.Length);
                aes.IV = iv;

                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] texto = decryptor.TransformFinalBlock(dados, iv.Length, dados.Length - iv.Length);
                    return Encoding.UTF8.GetString(texto);
                }
            }
        }

        private static byte[] ChaveAes(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }
    }
}
