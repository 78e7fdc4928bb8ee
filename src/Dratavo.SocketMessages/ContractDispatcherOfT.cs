/*
 * Routes an incoming message, either JSON text or a binary Message, to a typed handler for one
 * contract type T. The JSON path deserializes an envelope and hands its Body to the handler. The
 * binary path first checks the header's serialization flag against T. It then builds the contract
 * by protobuf deserialization, decrypting with the socket's algorithm, or else by ParseMessage. It
 * validates the result before calling the handler.
 */
using System;
using Dratavo.Logging;
using Dratavo.SocketInterface;
using Newtonsoft.Json;

namespace Dratavo.SocketMessages {
    public interface IContractDispatcher {
        void Dispatch(ISocketInterface socketInterface, string message);
        void Dispatch(ISocketInterface socketInterface, Message message);
        string TypeName { get; }
    }

    public class ContractDispatcher<T> : IContractDispatcher where T : Contract<T>, new() {
        readonly Action<ISocketInterface, T> _handler;
        readonly string _typeName;

        public ContractDispatcher(Action<ISocketInterface, T> callback) {
            _handler = callback;
            _typeName = typeof(T).Name;
        }

        public string TypeName { get { return _typeName; } }

        /// <summary>
        /// Nothing is caught here, so deserialization or handler exceptions propagate; the string
        /// overload of ContractDispatcher.TryDispatch logs them.
        /// </summary>
        public void Dispatch(ISocketInterface socketInterface, string jsonMessage) {
            // Using deserialize directly to prevent repeating work if we can't deserialize correctly.
            var wrapper = JsonConvert.DeserializeObject<JsonMessage<T>>(jsonMessage);

            _handler(socketInterface, wrapper.Body);
        }

        public void Dispatch(ISocketInterface socketInterface, Message message) {
            T body = null;
            try {
                // A mismatch drops the message, e.g. a protobuf-marked T receiving a header not
                // marked serialized.
                if (Contract<T>.IsSerialized != message.Header.IsSerialized) {
                    Logger.Debug("Contract message header serialization value does not match the contract definition.");
                    return;
                }

                if (message.Header.IsSerialized) {
                    body = Contract<T>.FromMessage(message, socketInterface.EncryptionAlgorithm);
                } else {
                    body = new T();
                    body.ParseMessage(message);
                }

                if (!body.Validate()) {
                    Logger.Debug("Failed to validate contract of type '" + _typeName + "'");
                    return;
                }
            } catch (ContractParserException ex) {
                Logger.Debug(ex, "Contract failed to parse from message of type '" + _typeName + "'");
                return;
            } catch (Exception ex) {
                Logger.Warn(ex, "Failed to create contract from message of type '" + _typeName + "'");
                return;
            }

            // The handler runs outside the try, so its exceptions are not caught here.
            if (body != null)
                _handler(socketInterface, body);
        }
    }
}
