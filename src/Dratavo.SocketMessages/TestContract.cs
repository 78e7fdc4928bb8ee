/*
 * Protobuf contract carrying raw bytes; its unnamed ServiceContract keeps the full-type-name
 * MessageType hash.
 */
using Dratavo.SocketInterface;
using ProtoBuf;

namespace Dratavo.SocketMessages {
    [ServiceContract]
    [ProtoContract]
    public class TestContract : Contract<TestContract> {
        [ProtoMember(1)]
        public byte[] Message { get; set; }
    }
}
