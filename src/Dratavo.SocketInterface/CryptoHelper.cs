using System.Security.Cryptography;

namespace Dratavo.SocketInterface {
    public static class CryptoHelper {
        public static byte[] Encrypt(SymmetricAlgorithm algorithm, byte[] data) {
            using (var encryptor = algorithm.CreateEncryptor()) {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] Decrypt(SymmetricAlgorithm algorithm, byte[] data) {
            using (var decryptor = algorithm.CreateDecryptor()) {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
