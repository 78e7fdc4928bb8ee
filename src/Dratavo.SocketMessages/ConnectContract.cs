/*
 * Protobuf contract carrying a session identifier as field 1.
 */
using ProtoBuf;

namespace Dratavo.SocketMessages {
    [ProtoContract]
    public class ConnectContract : Contract<ConnectContract> {
        [ProtoMember(1)]
        public string SessionID { get; set; }
    }
}
