using System.Linq;
using System.Security.Cryptography;

namespace Dratavo.SocketInterface {
    public static class CryptoHelper {
        /// <summary>Encrypts with the algorithm's key and a fresh random IV, which leads the result.</summary>
        public static byte[] Encrypt(SymmetricAlgorithm algorithm, byte[] data) {
            // The IV is one block long: AES's 128-bit block gives a 16-byte IV.
            var iv = new byte[algorithm.BlockSize / 8];
            using (var random = RandomNumberGenerator.Create()) {
                random.GetBytes(iv);
            }
            using (var encryptor = algorithm.CreateEncryptor(algorithm.Key, iv)) {
                // The random IV makes two encryptions of the same data differ. With the default
                // PKCS7 padding, 5 bytes of data come out as 16 + 16 = 32 bytes.
                return iv.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
            }
        }

        /// <summary>Decrypts data that Encrypt made: the IV first, then the ciphertext.</summary>
        public static byte[] Decrypt(SymmetricAlgorithm algorithm, byte[] data) {
            // The algorithm must have the same key and block size as the one that encrypted.
            var ivLength = algorithm.BlockSize / 8;
            using (var decryptor = algorithm.CreateDecryptor(algorithm.Key, data.Take(ivLength).ToArray())) {
                return decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
            }
        }
    }
}
