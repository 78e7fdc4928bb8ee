using System.Security.Cryptography;
using Dratavo.SocketInterface;

namespace Dratavo.SocketMessages.Example {
    /// <summary>The caller's own socket interface; here it only holds the encryption algorithm.</summary>
    public class ExampleSocket : ISocketInterface {
        /// <summary>
        /// Aes.Create makes a random key for each instance, so an encrypted message decrypts only
        /// through this socket's algorithm.
        /// </summary>
        readonly SymmetricAlgorithm _encryptionAlgorithm = Aes.Create();

        public SymmetricAlgorithm EncryptionAlgorithm { get { return _encryptionAlgorithm; } }
    }
}
