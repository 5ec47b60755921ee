/*
 * Encrypts a string with a passphrase and decrypts it again. Encrypt takes a fresh random 32-byte
 * salt and a 32-byte IV from GenerateSalt. It derives a 32-byte key from the passphrase with
 * Rfc2898DeriveBytes at 1000 iterations, then encrypts the UTF-8 bytes with Rijndael using 256-bit
 * blocks, CBC mode and PKCS7 padding. The result is the Base64 of salt, IV and ciphertext joined
 * in that order. Decrypt splits that layout at offsets 32 and 64 and derives the key the same way,
 * so the sizes and settings in the two methods must stay in step.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BDConfigTepl
{

    /*Класс для шифровки и дешифровки*/
    public static class EncryptString
    {

        //шифровка
        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = GenerateSalt();
            // The IV is 32 bytes because CBC needs an IV the size of one block, and the block size
            // here is 256 bits.
            byte[] initVectorBytes = GenerateSalt();
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] keyBytes;
            using (var password = new Rfc2898DeriveBytes(passPhrase, salt, 1000))
            {
                keyBytes = password.GetBytes(32);
            }
            byte[] cipherTextBytes;
            using (var symmetricKey =  new RijndaelManaged())
            {
                // A 256-bit block is a Rijndael setting that AES does not have, so the output can
                // only be read by Rijndael with this block size.
                symmetricKey.BlockSize = 256;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;

                using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // FlushFinalBlock writes the last padded block into memoryStream; the
                            // ToArray call below needs it there to get the whole ciphertext.
                            cryptoStream.FlushFinalBlock();

                            // For a 5-byte plaintext, padding gives one 32-byte block, so the
                            // result is 32 + 32 + 32 = 96 bytes, or 128 Base64 characters.
                            byte[] result = salt;
                            result = result.Concat(initVectorBytes).ToArray();
                            result = result.Concat(memoryStream.ToArray()).ToArray();


                            memoryStream.Close();
                            cryptoStream.Close();

                            return Convert.ToBase64String(result);
                        }
                    }
                }
            }
        }


        //дешифровка
        public static string Decrypt(string cipherText, string passPhrase)
        {
           
            var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
            // The first 32 bytes are the salt, the next 32 are the IV and the rest is ciphertext,
            // matching the order Encrypt writes.
            byte[] saltStringBytes = cipherTextBytesWithSaltAndIv.Take(32).ToArray();
            byte[] ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(32).Take(32).ToArray();
            byte[] cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip(64).Take(cipherTextBytesWithSaltAndIv.Length - 64).ToArray();
            byte[] keyBytes;

            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, 1000))
            {
                keyBytes = password.GetBytes(32);
            }
            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.BlockSize = 256;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;
                using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                {
                    using (var memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            // Padding makes the plaintext shorter than the ciphertext, so a buffer
                            // of the ciphertext's length is large enough. decryptedByteCount, not
                            // the buffer length, marks how many bytes are text.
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


        /* Случайный salt*/
        private static byte[] GenerateSalt()
        {
            // These 32 bytes serve both as the PBKDF2 salt and as the IV.
            byte[] rndArray = new byte[32];
            using (RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider())
            {
                rngCsp.GetBytes(rndArray);
            }
            return rndArray;
        }

    }



}
