/*
 * Holds one message: a header of session ID, message type and serialized flag, plus the body
 * bytes. The header's setters are private. The Message constructor is private, so FromOutgoing is
 * the shown way to build one.
 */
namespace Dratavo.SocketInterface {
    public class MessageHeader {
        public MessageHeader(int sessionID, int messageType, bool isSerialized) {
            SessionID = sessionID;
            MessageType = messageType;
            IsSerialized = isSerialized;
        }

        public int SessionID { get; private set; }
        public int MessageType { get; private set; }
        public bool IsSerialized { get; private set; }
    }

    public class Message {
        readonly byte[] _body;

        Message(MessageHeader header, byte[] body) {
            Header = header;
            _body = body;
        }

        public MessageHeader Header { get; private set; }

        /// <summary>
        /// Returns the stored array itself, so changes to it show through the message.
        /// </summary>
        public byte[] GetBody() {
            return _body;
        }

        public static Message FromOutgoing(int sessionID, byte[] data, int messageType, bool isSerialized) {
            return new Message(new MessageHeader(sessionID, messageType, isSerialized), data);
        }
    }
}
