/*
 * Protobuf contract whose Signal defaults to true; the unnamed ServiceContract leaves MessageType
 * hashed from the full type name.
 */
using Dratavo.Logging;
using ProtoBuf;

namespace Dratavo.SocketMessages {
    [ProtoContract]
    [ServiceContract(ServiceContractDirection.Request | ServiceContractDirection.Notification)]
    public class Handshake : Contract<Handshake> {
        public Handshake() {
            Signal = true;
        }

        [ProtoMember(1)]
        public bool Signal { get; set; }
    }
}
