using System;
using System.Security.Cryptography;
using System.Text;

namespace TaldeNor.Utils
{
    /// <summary>
    /// Encrypts text with a key string: AES-GCM under a key drawn from the key string and a fresh
    /// salt by PBKDF2. The result is Base64 of salt, nonce, tag and cipher text. Decrypting with
    /// another key, or a changed text, throws a CryptographicException.
    /// </summary>
    public static class StringEncryption
    {
        private const int SaltSize = 16;
        private const int NonceSize = 12;
        private const int TagSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 10000;

        public static string Encrypt(string text, string key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] data = new byte[SaltSize + NonceSize + TagSize + plain.Length];
            RandomNumberGenerator.Fill(data.AsSpan(0, SaltSize + NonceSize));
            using (AesGcm aes = new AesGcm(DeriveKey(key, data), TagSize))
            {
                aes.Encrypt(data.AsSpan(SaltSize, NonceSize), plain, data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize));
            }
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            if (data.Length < SaltSize + NonceSize + TagSize)
            {
                throw new CryptographicException("Encrypted text too short.");
            }
            byte[] plain = new byte[data.Length - SaltSize - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(DeriveKey(key, data), TagSize))
            {
                aes.Decrypt(data.AsSpan(SaltSize, NonceSize), data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        private static byte[] DeriveKey(string key, byte[] data)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(key), data.AsSpan(0, SaltSize), Iterations, HashAlgorithmName.SHA256, KeySize);
        }
    }
}
