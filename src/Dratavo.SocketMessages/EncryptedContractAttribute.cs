/*
 * Marker that makes Contract<T> encrypt and decrypt marked types' bodies when given an algorithm.
 */
using System;

namespace Dratavo.SocketMessages {
    public class EncryptedContractAttribute : Attribute {}
}
