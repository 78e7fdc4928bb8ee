/*
 * Defines the contracts and the AES-backed socket that the tests use. Parallel test runs are
 * switched off for the assembly, because the tests share static dispatcher registrations, the
 * static serializer model and Console.Error.
 */
using System.Security.Cryptography;
using System.Text;
using Dratavo.SocketInterface;
using ProtoBuf;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dratavo.SocketMessages.Tests {
    [ProtoContract]
    [EncryptedContract]
    public class SecretContract : Contract<SecretContract> {
        [ProtoMember(1)]
        public string Secret { get; set; }
    }

    /// <summary>A contract without protobuf: it parses its own body as UTF-8 text.</summary>
    public class TextContract : Contract<TextContract> {
        public string Text { get; set; }

        public override void ParseMessage(Message message) {
            var body = message.GetBody();
            if (body.Length == 0)
                throw new ContractParserException("Empty body");
            Text = Encoding.UTF8.GetString(body);
        }

        public override bool Validate() {
            // A body of one space gives Text " ", which trims to length 0 and fails.
            return Text.Trim().Length > 0;
        }
    }

    public class CallerSocket : ISocketInterface {
        readonly SymmetricAlgorithm _encryptionAlgorithm = Aes.Create();

        public SymmetricAlgorithm EncryptionAlgorithm { get { return _encryptionAlgorithm; } }
    }
}

namespace Dratavo.SocketMessages {
    /// <summary>
    /// The attribute gives this class Handshake's name and hence Handshake's message type.
    /// </summary>
    [ServiceContract("Handshake")]
    public class RenamedHandshake : Contract<RenamedHandshake> {}
}
