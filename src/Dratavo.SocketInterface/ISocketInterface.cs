/*
 * Exposes the symmetric algorithm a socket's messages are encrypted with.
 */
using System.Security.Cryptography;

namespace Dratavo.SocketInterface {
    public interface ISocketInterface {
        SymmetricAlgorithm EncryptionAlgorithm { get; }
    }
}
