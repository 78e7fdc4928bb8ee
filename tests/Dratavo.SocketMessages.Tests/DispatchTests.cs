/*
 * Exercises ContractDispatcher and WebSocketContractDispatcher end to end. It covers binary and
 * JSON dispatch, handler replacement, and bad input being logged and dropped rather than thrown.
 * Registrations are static and outlive each test, so every test registers its own handler right
 * before dispatching. That replaces whatever an earlier test left.
 */
using System;
using System.IO;
using System.Text;
using Dratavo.SocketInterface;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dratavo.SocketMessages.Tests {
    public class DispatchTests {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own socket and key.
        /// </summary>
        readonly CallerSocket _socket = new CallerSocket();

        /// <summary>
        /// Swaps Console.Error for a StringWriter, runs the action, restores the original writer in
        /// finally, and returns the captured text so a test can check the level prefix.
        /// </summary>
        static string CaptureLog(Action action) {
            var original = Console.Error;
            var writer = new StringWriter();
            Console.SetError(writer);
            try {
                action();
            } finally {
                Console.SetError(original);
            }
            return writer.ToString();
        }

        [Fact]
        public void BinaryDispatchHandsTheSocketAndTheDecryptedContract() {
            ISocketInterface receivedSocket = null;
            SecretContract received = null;
            ContractDispatcher.AddContractDispatcher<SecretContract>((socket, contract) => {
                receivedSocket = socket;
                received = contract;
            });

            // Encrypted with this socket's key; the dispatcher reads it using the same socket it
            // then hands to the handler.
            ContractDispatcher.TryDispatch(_socket, new SecretContract { Secret = "hidden" }.ToMessage(0, _socket.EncryptionAlgorithm));

            Assert.Same(_socket, receivedSocket);
            Assert.Equal("hidden", received.Secret);
        }

        [Fact]
        public void UnregisteredTypeIsIgnoredAndRegisteringAgainReplaces() {
            // A message type with no registered handler is dropped without throwing.
            ContractDispatcher.TryDispatch(_socket, Message.FromOutgoing(0, new byte[] { 1 }, 12345, true));

            var calls = "";
            ContractDispatcher.AddContractDispatcher<Handshake>((socket, contract) => calls += "first");
            // Registering again replaces the first handler rather than adding a second one.
            ContractDispatcher.AddContractDispatcher<Handshake>((socket, contract) => calls += "second");
            ContractDispatcher.TryDispatch(_socket, new Handshake().ToMessage());

            Assert.Equal("second", calls);
        }

        [Fact]
        public void NonProtobufContractGoesThroughParseMessage() {
            TextContract received = null;
            ContractDispatcher.AddContractDispatcher<TextContract>((socket, contract) => received = contract);

            // The serialized flag is false, so the body goes through TextContract.ParseMessage
            // instead of protobuf.
            ContractDispatcher.TryDispatch(_socket, Message.FromOutgoing(0, Encoding.UTF8.GetBytes("hello"), Contract<TextContract>.MessageType, false));

            Assert.Equal("hello", received.Text);
        }

        [Fact]
        public void BinaryDispatchDropsBadMessagesWithoutThrowing() {
            var calls = 0;
            ContractDispatcher.AddContractDispatcher<TextContract>((socket, contract) => calls++);
            ContractDispatcher.AddContractDispatcher<Handshake>((socket, contract) => calls++);
            var type = Contract<TextContract>.MessageType;

            // The flag says serialized but TextContract isn't serialized; this mismatch is dropped
            // and logged at DEBUG.
            var mismatch = CaptureLog(() => ContractDispatcher.TryDispatch(_socket, Message.FromOutgoing(0, new byte[] { 65 }, type, true)));
            // A single space parses but fails Validate.
            var invalid = CaptureLog(() => ContractDispatcher.TryDispatch(_socket, Message.FromOutgoing(0, new byte[] { 32 }, type, false)));
            // An empty body makes ParseMessage throw ContractParserException.
            var parserFailure = CaptureLog(() => ContractDispatcher.TryDispatch(_socket, Message.FromOutgoing(0, new byte[0], type, false)));
            // A body that fails to deserialize as a Handshake is the one case here logged at WARN.
            var corrupt = CaptureLog(() => ContractDispatcher.TryDispatch(_socket, Message.FromOutgoing(0, new byte[] { 0x0F }, Contract<Handshake>.MessageType, true)));

            Assert.Equal(0, calls);
            Assert.StartsWith("DEBUG", mismatch);
            Assert.StartsWith("DEBUG", invalid);
            Assert.StartsWith("DEBUG", parserFailure);
            Assert.StartsWith("WARN", corrupt);
        }

        [Fact]
        public void JsonDispatchHandsTheBody() {
            ConnectContract received = null;
            ContractDispatcher.AddContractDispatcher<ConnectContract>((socket, contract) => received = contract);

            ContractDispatcher.TryDispatch(_socket, new ConnectContract { SessionID = "abc" }.ToJsonMessage());

            Assert.Equal("abc", received.SessionID);
        }

        [Fact]
        public void JsonDispatchLogsMalformedAndIgnoresUnknownTypes() {
            var calls = 0;
            ContractDispatcher.AddContractDispatcher<ConnectContract>((socket, contract) => calls++);

            // Malformed JSON is logged at WARN, with the raw text included.
            var malformed = CaptureLog(() => ContractDispatcher.TryDispatch(_socket, "{\"TypeID\": oops"));
            // An unknown TypeID is ignored, so the counter stays at zero.
            ContractDispatcher.TryDispatch(_socket, "{\"TypeID\":12345,\"Body\":{\"SessionID\":\"abc\"}}");

            Assert.Equal(0, calls);
            Assert.StartsWith("WARN", malformed);
            Assert.Contains("{\"TypeID\": oops", malformed);
        }

        [Fact]
        public void WebSocketDispatchCallsBackOrLogsAndDrops() {
            ConnectContract received = null;
            var dispatcher = new WebSocketContractDispatcher<ConnectContract>(contract => received = contract);

            dispatcher.Dispatch(JObject.Parse("{\"SessionID\":\"abc\"}"));
            // TypeName is the contract's class name.
            Assert.Equal("ConnectContract", dispatcher.TypeName);
            Assert.Equal("abc", received.SessionID);

            received = null;
            // A nested object where a string is expected fails conversion; the callback is skipped
            // and a WARN line is written.
            var log = CaptureLog(() => dispatcher.Dispatch(JObject.Parse("{\"SessionID\":{\"nested\":1}}")));
            Assert.Null(received);
            Assert.StartsWith("WARN", log);
        }
    }
}
