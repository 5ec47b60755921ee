using System;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    /// <summary>
    /// AES-шифрование короткого текста (пароля прибора) постоянным ключом программы; шифр хранится
    /// шестнадцатеричной строкой.
    /// </summary>
    public class AesCipher
    {
        private static readonly byte[] key;
        private static readonly byte[] iv;

        static AesCipher()
        {
            // Key and IV are derived once from fixed values, so every run reads what another wrote.
            using (var password = new Rfc2898DeriveBytes("BDConfigTepl", Encoding.ASCII.GetBytes("DevicePassword"), 1000))
            {
                key = password.GetBytes(32);
                iv = password.GetBytes(16);
            }
        }

        public string EncryptToHex(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
                return BitConverter.ToString(encryptor.TransformFinalBlock(data, 0, data.Length)).Replace("-", string.Empty);
        }

        /// <summary>
        /// Пустая строка (пароль не задан) даёт пустую строку.
        /// </summary>
        public string DecryptFromHex(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return string.Empty;
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
