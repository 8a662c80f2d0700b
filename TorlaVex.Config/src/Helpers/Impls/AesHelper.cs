/*
 * Encrypts and decrypts bytes or strings with AES, deriving a 32-byte key and a 16-byte IV from
 * strings, or generating random ones when a string is blank. Encrypt appends a generated key and
 * IV after the ciphertext, and Decrypt takes them back off the end. Both calls therefore need the
 * same blank or non-blank key and IV arguments. The string overloads wrap the byte overloads in
 * Encoding and Base64, so Encoding, Padding and Mode must also match on both sides.
 */
using TorlaVex.Config.ConfigRelated;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TorlaVex.Config.Helpers.Impls
{
    public class AesHelper : IAesHelper
    {
        /// <summary>
        /// Used both to turn key and IV strings into bytes and for the string overloads, so
        /// changing it changes the derived key as well as the text.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public PaddingMode Padding { get; set; } = PaddingMode.PKCS7;
        public CipherMode Mode { get; set; } = CipherMode.CBC;

        /// <summary>
        /// 16 bytes is the AES block size and 32 bytes selects AES-256; these are also the trailer
        /// lengths Decrypt strips from the end of a buffer.
        /// </summary>
        private readonly int r_ivLen = 16;
        private readonly int r_keyLen = 32;

        private byte[] GetRandomKey(string value, int len)
        {
            var ret = new byte[len];
            using (RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider())
            {
                rnd.GetBytes(ret);
            }
            return ret;
        }

        /// <summary>
        /// A non-blank string is encoded and then cut or zero-padded to 16 bytes: "abc" in UTF-8
        /// gives its 3 bytes followed by 13 zeros, and anything past 16 encoded bytes is ignored.
        /// </summary>
        private byte[] GetIV(string iv)
        {
            if (string.IsNullOrWhiteSpace(iv))
            {
                return GetRandomKey(iv, r_ivLen);
            }
            else
            {
                var tmp = Encoding.GetBytes(iv);
                var ret = new byte[r_ivLen];
                Array.Copy(tmp, ret, Math.Min(tmp.Length, ret.Length));
                return ret;
            }
        }

        /// <summary>
        /// Same rule as GetIV but at 32 bytes, so two key strings whose first 32 encoded bytes
        /// agree give the same AES key.
        /// </summary>
        private byte[] GetKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return GetRandomKey(key, r_keyLen);
            }
            else
            {
                var tmp = Encoding.GetBytes(key);
                var ret = new byte[r_keyLen];
                Array.Copy(tmp, ret, Math.Min(tmp.Length, ret.Length));
                return ret;
            }
        }

        public byte[] Encrypt(byte[] buffer, string key, string iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = GetKey(key);
                aes.IV = GetIV(iv);

                aes.Padding = Padding;
                aes.Mode = Mode;

                using (var transform = aes.CreateEncryptor())
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                        {
                            cs.Write(buffer, 0, buffer.Length);
                            // FlushFinalBlock writes the padded last block into ms before ToArray
                            // reads it; without it the output would lack its final block. With
                            // PKCS7, 20 input bytes become 32 here.
                            cs.FlushFinalBlock();
                            var ret = ms.ToArray();
                            // The key is appended before the IV: with both blank, 20 input bytes
                            // give 32 + 32 + 16 = 80 bytes, and Decrypt strips them in the reverse
                            // order.
                            if (string.IsNullOrWhiteSpace(key))
                            {
                                ret = ret.Concat(aes.Key).ToArray();
                            }
                            if (string.IsNullOrWhiteSpace(iv))
                            {
                                ret = ret.Concat(aes.IV).ToArray();
                            }
                            return ret;
                        }
                    }
                }
            }
        }
        public byte[] Encrypt(byte[] buffer, string key)
        {
            return Encrypt(buffer, key, null);
        }
        public byte[] Encrypt(byte[] buffer)
        {
            return Encrypt(buffer, null, null);
        }

        public byte[] Decrypt(byte[] buffer, string key, string iv)
        {
            using (var aes = Aes.Create())
            {
                // The IV comes from the last 16 bytes first, then the key from the 32 before them,
                // undoing Encrypt's append order. A buffer too short for these trailers yields a
                // wrongly sized IV or key, and setting it throws.
                if (string.IsNullOrWhiteSpace(iv))
                {
                    aes.IV = buffer.Skip(buffer.Length - r_ivLen).Take(r_ivLen).ToArray();
                    buffer = buffer.Take(buffer.Length - r_ivLen).ToArray();
                }
                else
                {
                    aes.IV = GetIV(iv);
                }
                if (string.IsNullOrWhiteSpace(key))
                {
                    aes.Key = buffer.Skip(buffer.Length - r_keyLen).Take(r_keyLen).ToArray();
                    buffer = buffer.Take(buffer.Length - r_keyLen).ToArray();
                }
                else
                {
                    aes.Key = GetKey(key);
                }
                aes.Padding = Padding;
                aes.Mode = Mode;

                using (var transform = aes.CreateDecryptor())
                {
                    using (var cipher = new System.IO.MemoryStream(buffer))
                    {
                        using (var cs = new CryptoStream(cipher, transform, CryptoStreamMode.Read))
                        {
                            using (System.IO.MemoryStream result = new System.IO.MemoryStream())
                            {
                                byte[] buf = new byte[1024];
                                int size = 0;
                                // Reads the plaintext in 1024-byte chunks until the stream reports
                                // no more; padding is checked and removed as the last block is
                                // read.
                                while ((size = cs.Read(buf, 0, buf.Length)) > 0)
                                {
                                    result.Write(buf, 0, size);
                                }
                                return result.ToArray();
                            }
                        }
                    }
                }
            }
        }
        public byte[] Decrypt(byte[] buffer, string key)
        {
            return Decrypt(buffer, key, null);
        }
        public byte[] Decrypt(byte[] buffer)
        {
            return Decrypt(buffer, null, null);
        }

        public string Encrypt(string value, string key, string iv)
        {
            // Base64 carries the binary output, including any appended key and IV, as text; the
            // matching Decrypt reverses Base64 first and Encoding last.
            var bytes = Encoding.GetBytes(value);
            var encBytes = Encrypt(bytes, key, iv);
            return System.Convert.ToBase64String(encBytes);
        }
        public string Encrypt(string value, string key)
        {
            return Encrypt(value, key, null);
        }
        public string Encrypt(string value)
        {
            return Encrypt(value, null, null);
        }

        public string Decrypt(string value, string key, string iv)
        {
            // FromBase64String throws FormatException on text that is not valid Base64.
            var encBytes = System.Convert.FromBase64String(value);
            var bytes = Decrypt(encBytes, key, iv);
            return Encoding.GetString(bytes);
        }
        public string Decrypt(string value, string key)
        {
            return Decrypt(value, key, null);
        }
        public string Decrypt(string value)
        {
            return Decrypt(value, null, null);
        }
    }
}
