using System;
using System.Collections.Generic;
using Dratavo.Logging;
using Dratavo.SocketInterface;
using Newtonsoft.Json;

namespace Dratavo.SocketMessages {
    /// <summary>
    /// Holds one dispatcher per message type hash.
    /// </summary>
    public static class ContractDispatcher {
        private static readonly Dictionary<int, IContractDispatcher> Dispatchers = new Dictionary<int, IContractDispatcher>();

        /// <summary>Registers a contract model for dispatch processing.</summary>
        /// <param name="handler">Delegate which accepts the ISocketInterface and decoded contract as a parameter.</param>
        public static void AddContractDispatcher<T>(Action<ISocketInterface, T> handler) where T : Contract<T>, new() {
            // Reading MessageType runs Contract<T>'s static constructor, so the hash exists before
            // it is used as the key.
            var key = Contract<T>.MessageType;
            var dispatcher = new ContractDispatcher<T>(handler);
            // Registering the same type again, or another type with a colliding hash, replaces the
            // earlier handler.
            if (Dispatchers.ContainsKey(key))
                Logger.Info("Replacing previously registered contract dispatcher for " + typeof(T).Name);
            Dispatchers[key] = dispatcher;
        }

        /// <summary>Attempts to dispatch the alleged Dratavo Broadcast Protocol message to registered handlers.</summary>
        /// <param name="socketInterface">Socket Interface instance for routing responses.</param>
        /// <param name="message">Message to dispatch.</param>
        public static void TryDispatch(ISocketInterface socketInterface, Message message) {
            IContractDispatcher dispatcher = null;
            // Unregistered types are dropped silently, and handler exceptions propagate to the
            // caller, unlike the JSON overload.
            if (Dispatchers.TryGetValue(message.Header.MessageType, out dispatcher))
                dispatcher.Dispatch(socketInterface, message);
        }

        /// <summary>Attempts to dispatch the provided Dratavo Broadcast Protocol message to registered handlers.</summary>
        /// <param name="socketInterface">Socket Interface instance for routing responses.</param>
        /// <param name="json">Message to dispatch.</param>
        public static void TryDispatch(ISocketInterface socketInterface, string json) {
            JsonMessage message;
            try {
                // This untyped pass only reads TypeID; the dispatcher parses the same JSON again
                // as JsonMessage<T>.
                message = JsonConvert.DeserializeObject<JsonMessage>(json);
            } catch (Exception ex) {
                Logger.Warn(ex, "Failed to deserialize message!", new { json });
                return;
            }

            // Typed deserialization and handler errors are logged and swallowed.
            try {
                IContractDispatcher dispatcher = null;
                if (Dispatchers.TryGetValue(message.TypeID, out dispatcher))
                    dispatcher.Dispatch(socketInterface, json);
            } catch (Exception ex) {
                Logger.Warn(ex, "Failed to dispatch message!", new { json });
            }
        }
    }
}
