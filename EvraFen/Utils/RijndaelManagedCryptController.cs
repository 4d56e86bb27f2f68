/*
 * Encrypts strings under a passphrase with Rijndael at a 128-bit block and key, that is AES-128,
 * in CBC mode with PKCS7 padding. For each call, encrypt draws a fresh random salt and IV, derives
 * the key from passphrase and salt with Rfc2898DeriveBytes, and returns Base64 of salt, IV and
 * ciphertext joined in that order. decrypt splits the decoded bytes back into those three parts,
 * derives the same key and reverses the cipher. The two methods share only the constants, so any
 * change to them must be made on both sides.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EvraFen.Utils
{
    public class RijndaelManagedCryptController:CryptControllerInterface
    {
        /// <summary>
        /// Size in bits; Keysize/8 gives the 16 bytes used for key, salt and IV alike.
        /// </summary>
        private const int Keysize = 128;
        /// <summary>
        /// Must be equal in encrypt and decrypt, or the derived keys differ.
        /// </summary>
        private const int DerivationIterations = 1000;

        /// <summary>
        /// Example: a 20-byte UTF-8 plaintext pads to 32 ciphertext bytes, so the input decodes to
        /// 16 + 16 + 32 = 64 bytes, which is 88 Base64 characters.
        /// </summary>
        public string decrypt(string cipherText, string passPhrase)
        {
            // Input that is not valid Base64 throws FormatException here, before any decryption.
            var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
            var saltStringBytes = cipherTextBytesWithSaltAndIv.Take(Keysize/8).ToArray();
            var ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(Keysize/8).Take(Keysize/8).ToArray();
            // Everything after the first 32 bytes is ciphertext; the Take count is exactly the
            // remaining length.
            var cipherTextBytes =
                cipherTextBytesWithSaltAndIv.Skip((Keysize/8)*2)
                    .Take(cipherTextBytesWithSaltAndIv.Length -
                          ((Keysize/8)*2))
                    .ToArray();
            // The salt read from the input reproduces the key that encrypt derived, given the same
            // passphrase.
            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    // A 128-bit block makes Rijndael match AES and sets the 16-byte IV length;
                    // mode and padding must match encrypt.
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Plaintext is never longer than the padded ciphertext, so this
                                // buffer is large enough. Read may return less than asked, so it
                                // is called until it gives 0; only decryptedByteCount bytes are
                                // decoded.
                                var plainTextBytes = new byte[cipherTextBytes.Length];
                                int decryptedByteCount = 0, read;
                                while ((read = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                                    decryptedByteCount += read;
                                memoryStream.Close();
                                cryptoStream.Close();
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Because salt and IV are new on each call, the same plaintext and passphrase give a
        /// different result each time. An empty string still yields one 16-byte padding block, so
        /// 48 bytes or 64 Base64 characters.
        /// </summary>
        public string encrypt(string plainText, string passPhrase)
        {
            var saltStringBytes = Generate128BitsOfRandomEntropy();
            var ivStringBytes = Generate128BitsOfRandomEntropy();
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // Writes the final padded block; without it the stream would lack
                                // the last block when it is read on the next line.
                                cryptoStream.FlushFinalBlock();
                                // Salt first, then IV, then ciphertext: the exact layout decrypt
                                // takes apart with Take and Skip.
                                var cipherTextBytes = saltStringBytes.Concat(ivStringBytes).ToArray().Concat(memoryStream.ToArray()).ToArray();
                                memoryStream.Close();
                                cryptoStream.Close();
                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        private static byte[] Generate128BitsOfRandomEntropy()
        {
            // Fills Keysize/8 bytes, for both salt and IV.
            var randomBytes = new byte[Keysize / 8];
            // Draws cryptographically random bytes and disposes the provider right away.
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                rngCsp.GetBytes(randomBytes);
            }
            return randomBytes;
        }
    }
}
