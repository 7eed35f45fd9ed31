/*
 * Encrypts and decrypts strings with RijndaelManaged, using a key derived by Rfc2898DeriveBytes
 * from the caller's salt value and the fixed SaltBytes. EncryptText writes a four-byte IV length,
 * then the IV, then the ciphertext, and Base64-encodes the whole; DecryptText reverses this, using
 * ReadByteArray to read the IV back before decrypting the rest. Null or empty input is returned
 * unchanged by both. Both sides must pass the same salt value, and SaltBytes must not change, or
 * decryption of existing data fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LantaZa.Business.Utilities
{
    public static class DataEncryptor
    {
        // Salt bytes used for key derivation
        // Note: Changing Salt can break the application encryption
        private static readonly byte[] SaltBytes = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        /// <summary>
        /// Encrypt the string data
        /// </summary>
        /// <param name="plainText"> Data to encrypt </param>
        /// <returns> the encrypted value of the provided data </returns>
        public static string EncryptText(string plainText, string encryptionSaltValue)
        {
            string result = plainText;

            if (!string.IsNullOrEmpty(plainText))
            {
                RijndaelManaged algorithm = null;

                try
                {
                    // With only a password and a salt, Rfc2898DeriveBytes uses its default
                    // iteration count and hash, so both methods derive the same key.
                    var key = new Rfc2898DeriveBytes(encryptionSaltValue, SaltBytes);

                    algorithm = new RijndaelManaged();

                    // KeySize defaults to 256 bits, so 32 bytes are taken; the IV is the random
                    // one RijndaelManaged generates, so the same text encrypts differently on each
                    // call.
                    algorithm.Key = key.GetBytes(algorithm.KeySize / 8);

                    ICryptoTransform encryptor = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV);

                    using (var streamCipher = new MemoryStream())
                    {
                        // BitConverter writes the length in the machine's byte order, and
                        // ReadByteArray reads it back the same way; a 16-byte IV gives the prefix
                        // 16.
                        streamCipher.Write(BitConverter.GetBytes(algorithm.IV.Length), 0, 4);
                        streamCipher.Write(algorithm.IV, 0, algorithm.IV.Length);

                        using (var encystream = new CryptoStream(streamCipher, encryptor, CryptoStreamMode.Write))
                        {
                            using (var sw = new StreamWriter(encystream))
                            {
                                sw.Write(plainText);
                            }

                            // This runs after the StreamWriter is disposed, which also disposes
                            // the CryptoStream and writes the final padded block;
                            // MemoryStream.ToArray still works after the stream is closed.
                            result = Convert.ToBase64String(streamCipher.ToArray());
                        }
                    }
                }
                finally
                {
                    // Runs whether or not encryption threw.
                    algorithm?.Clear();
                }
            }

            return result;
        }
    
        /// <summary>
        /// Decrypt an Encrypted data string
        /// </summary>
        /// <param name="encryptedText">Encrypted Data String</param>
        /// <returns> Returns the decrypted data value </returns>
        public static string DecryptText(string encryptedText, string encryptionSaltValue)
        {
            string result = encryptedText;

            if (!string.IsNullOrEmpty(encryptedText))
            {
                RijndaelManaged algorithm = null;

                try
                {
                    var key = new Rfc2898DeriveBytes(encryptionSaltValue, SaltBytes);

                    // Text that is not Base64 throws FormatException here instead of being
                    // returned as is.
                    using (var streamReader = new MemoryStream(Convert.FromBase64String(encryptedText)))
                    {
                        algorithm = new RijndaelManaged();

                        algorithm.Key = key.GetBytes(algorithm.KeySize / 8);

                        // Leaves the stream at the first ciphertext byte, where the CryptoStream
                        // starts reading.
                        algorithm.IV = ReadByteArray(streamReader);

                        ICryptoTransform decryptor = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV);

                        using (var decyptStream = new CryptoStream(streamReader, decryptor, CryptoStreamMode.Read))
                        {
                            using (var sr = new StreamReader(decyptStream))
                            {
                                result = sr.ReadToEnd();
                            }
                        }
                    }
                }
                finally
                {
                    algorithm?.Clear();
                }
            }

            return result;
        }

        /// <summary>
        /// Read a byte array
        /// </summary>
        /// <param name="stream"> Incoming Stream </param>
        /// <returns> the data filled in the Streamed array </returns>
        private static byte[] ReadByteArray(Stream stream)
        {
            byte[] rawLength = new byte[sizeof(int)];

            // Input shorter than four bytes throws.
            if (stream.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            // The buffer size comes from the data itself; a prefix of 16 gives a 16-byte buffer.
            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];

            // Data that ends before the stated length throws.
            if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }
    }
}
