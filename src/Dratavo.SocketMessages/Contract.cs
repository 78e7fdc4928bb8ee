using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Dratavo.Logging;
using Dratavo.MurmurHash;
using Dratavo.SocketInterface;
using ProtoBuf;

namespace Dratavo.SocketMessages {
    /// <summary>
    /// Static fields are per closed type, so each contract T gets its own MessageType and flags,
    /// computed once in the static constructor.
    /// </summary>
    public abstract class Contract<T> : IContract {
        public static int MessageType;
        public static bool IsSerialized;
        public static bool IsEncrypted;

        static Contract() {
            // By default the full type name is hashed, so renaming or moving the class changes its
            // message type.
            var hashSource = Encoding.ASCII.GetBytes(typeof(T).FullName);
            var serviceContract = Attribute.GetCustomAttributes(typeof(T), typeof(ServiceContractAttribute)).FirstOrDefault() as ServiceContractAttribute;
            // A named ServiceContract hashes Namespace + "." + Name instead, e.g.
            // "Dratavo.SocketMessages.Ping", so the ID survives a class rename within that
            // namespace.
            if (serviceContract != null && serviceContract.Name != null)
                hashSource = Encoding.ASCII.GetBytes(typeof(T).Namespace + "." + serviceContract.Name);
            // Both ends must hash the same bytes with the same seed (1) to agree on the type ID.
            var hashed = MurmurHash2.GetHashCode(ref hashSource, hashSource.Length, 1);

            MessageType = (int)hashed;
            IsSerialized = Attribute.GetCustomAttributes(typeof(T), typeof(ProtoContractAttribute)).Any();
            IsEncrypted = Attribute.GetCustomAttributes(typeof(T), typeof(EncryptedContractAttribute)).Any();
            // A failure here is only logged so the type still loads; serializer errors then
            // surface on first use.
            try {
                if (IsSerialized) ContractSerializer.PrepareSerializer<T>();
            } catch (Exception ex) {
                Logger.Error(ex, "Failed to prepare serializers.");
            }
        }

        protected Contract() {}

        public virtual string ToJsonMessage(int sessionID = 0, SymmetricAlgorithm encryptionAlgorithm = null) {
            var envelope = new JsonMessage<Contract<T>> {
                TypeID = MessageType,
                Body = this
            };

            // Use the message structure to encapsulate the final message.
            return Newtonsoft.Json.JsonConvert.SerializeObject(envelope);
        }

        public virtual Message ToMessage(int sessionID = 0, SymmetricAlgorithm encryptionAlgorithm = null) {
            byte[] data;
            using (var ms = new MemoryStream()) {
                // Encode the contract as a stream and store the resulting byte array.
                ms.Position = 0;
                // Protobuf omits unset fields, so a ConnectContract with a null SessionID writes
                // zero bytes and is rejected below.
                ContractSerializer.Serialize(ms, this);
                data = ms.ToArray();
            }

            // Encrypts the message if the flag is set (and a key was passed)
            if (IsEncrypted && encryptionAlgorithm != null)
                data = CryptoHelper.Encrypt(encryptionAlgorithm, data);

            // Catch predictable errors.
            if (data.Length == 0) {
                throw new InvalidOperationException("Serialized data for type '" + typeof(T).Name + "' is empty!");
            }

            // Oversized payloads only warn; the message is still built and returned.
            if (data.Length > 1024000) {
                Logger.Warn("Message created that larger than the maximum configured message size. Size: " + data.Length + " bytes. Type: " + typeof(T).Name);
            }

            // IsSerialized travels in the header, and the receiver drops the message unless it
            // matches its own flag.
            return Message.FromOutgoing(sessionID, data, MessageType, IsSerialized);
        }

        public virtual void ParseMessage(Message message) {
            throw new NotImplementedException();
        }

        public virtual bool Validate() {
            return true;
        }

        /// <summary>Parses a Dratavo Broadcast Protocol Contract Message containing a serialized contract and returns it as the correct type.</summary>
        /// <param name="message">Message with the body representing the serialized contract.</param>
        /// <param name="encryptionAlgorithm">Decryption key, if the message is encrypted.</param>
        public static T FromMessage(Message message, SymmetricAlgorithm encryptionAlgorithm = null) {
            T contract;
            // This must mirror ToMessage: decryption runs only if the type is marked and an
            // algorithm is given; otherwise the bytes are parsed as they are.
            var bytes = message.GetBody();

            // Decrypt the message if the flag is set (and a key was given).
            if (IsEncrypted && encryptionAlgorithm != null)
                bytes = CryptoHelper.Decrypt(encryptionAlgorithm, bytes);

            // Rehydrate the T using the byte[].
            using (var ms = new MemoryStream(bytes)) {
                ms.Position = 0;
                contract = ContractSerializer.Deserialize<T>(ms);
            }

            return contract;
        }
    }
}
