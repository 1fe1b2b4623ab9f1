/*
 * Encrypts a string under a pass phrase into salt, IV, cipher text and MAC, in that order, and
 * ForkDecrypt reads the same offsets back. Both directions get their keys from the pass phrase and
 * the stored salt through deriveKeys. ForkDecrypt checks the MAC first and throws on a mismatch
 * before any AES decryption is done.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace USharpShared.SharedUtils
{
    /// <summary>
    /// Pass-phrase encryption of text to a Base64 string: AES-256-CBC with a key derived from the
    /// pass phrase (PBKDF2-SHA256) and a random salt and IV stored in front of the cipher text,
    /// followed by an HMAC-SHA256 of it all, so a wrong pass phrase or altered text makes
    /// ForkDecrypt throw a CryptographicException instead of returning garbage.
    /// </summary>
    public static class StringCipher
    {
        private const int SALT_SIZE = 16;
        private const int IV_SIZE = 16;
        private const int MAC_SIZE = 32;
        /// <summary>
        /// ForkDecrypt reads the layout and re-derives the keys with these constants, so changing
        /// any of them leaves strings encrypted earlier unreadable.
        /// </summary>
        private const int ITERATIONS = 10000;

        public static string ForkEncrypt(string plainText, string passPhrase)
        {
            // A fresh salt and IV are drawn on every call, so encrypting the same text twice gives
            // different strings.
            byte[] salt = random(SALT_SIZE);
            byte[] iv = random(IV_SIZE);
            byte[] encKey, macKey;
            deriveKeys(passPhrase, salt, out encKey, out macKey);
            using (var stream = new MemoryStream())
            {
                stream.Write(salt, 0, salt.Length);
                stream.Write(iv, 0, iv.Length);
                using (Aes aes = Aes.Create())
                using (ICryptoTransform encryptor = aes.CreateEncryptor(encKey, iv))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    // Aes.Create defaults to CBC with PKCS7 padding, so the cipher text is the
                    // UTF-8 length rounded up to the next multiple of 16. For example, 5 bytes
                    // give 16, and 16 bytes give 32.
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    stream.Write(cipher, 0, cipher.Length);
                }
                using (var hmac = new HMACSHA256(macKey))
                {
                    // At this point the stream holds the salt, IV and cipher text, so the MAC
                    // covers all three. It has to be computed before the MAC itself is appended.
                    byte[] mac = hmac.ComputeHash(stream.ToArray());
                    stream.Write(mac, 0, mac.Length);
                }
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string ForkDecrypt(string cipherText, string passPhrase)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            // For example, 80 decoded bytes leave 80 - 16 - 16 - 32 = 16 cipher bytes, while 64 or
            // fewer leave no cipher text at all.
            int cipherLength = data.Length - SALT_SIZE - IV_SIZE - MAC_SIZE;
            if (cipherLength <= 0)
            {
                throw new CryptographicException("The text is too short to be encrypted data.");
            }
            byte[] salt = data.Take(SALT_SIZE).ToArray();
            byte[] iv = data.Skip(SALT_SIZE).Take(IV_SIZE).ToArray();
            byte[] encKey, macKey;
            deriveKeys(passPhrase, salt, out encKey, out macKey);
            using (var hmac = new HMACSHA256(macKey))
            {
                byte[] mac = hmac.ComputeHash(data, 0, data.Length - MAC_SIZE);
                int diff = 0;
                // Every byte difference is ORed into diff rather than returning at the first
                // mismatch, so all 32 bytes are always compared.
                for (int i = 0; i < MAC_SIZE; i++)
                {
                    diff |= mac[i] ^ data[data.Length - MAC_SIZE + i];
                }
                if (diff != 0)
                {
                    throw new CryptographicException("Wrong pass phrase or damaged text.");
                }
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(encKey, iv))
            {
                byte[] plain = decryptor.TransformFinalBlock(data, SALT_SIZE + IV_SIZE, cipherLength);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static byte[] random(int size)
        {
            byte[] bytes = new byte[size];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return bytes;
        }

        private static void deriveKeys(string passPhrase, byte[] salt, out byte[] encKey, out byte[] macKey)
        {
            using (var kdf = new Rfc2898DeriveBytes(passPhrase, salt, ITERATIONS, HashAlgorithmName.SHA256))
            {
                // The second GetBytes call continues the same derived stream, so the two keys are
                // different bytes. Swapping the two calls would swap the keys.
                encKey = kdf.GetBytes(32);
                macKey = kdf.GetBytes(32);
            }
        }
    }
}
