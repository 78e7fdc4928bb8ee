/*
 * Converts a parsed JSON object into contract T via JObject.ToObject and passes it to a handler
 * that takes only the contract, with no socket argument.
 */
using System;
using Dratavo.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratavo.SocketMessages {
    public interface IWebSocketContractDispatcher {
        void Dispatch(JObject message);
        string TypeName { get; }
    }

    public class WebSocketContractDispatcher<T> : IWebSocketContractDispatcher where T : Contract<T>, new() {
        readonly Action<T> _handler;
        readonly string _typeName;

        public WebSocketContractDispatcher(Action<T> callback) {
            _handler = callback;
            _typeName = typeof(T).Name;
        }

        public string TypeName { get { return _typeName; } }

        /// <summary>
        /// Conversion failures are logged and the message dropped, a null result also skips the
        /// handler, and handler exceptions propagate.
        /// </summary>
        public void Dispatch(JObject obj) {
            T body = null;
            try {
                body = obj.ToObject<T>();
            } catch (Exception ex) {
                Logger.Warn(ex, "Failed to create contract from message of type '" + _typeName + "'");
            }

            if (body != null)
                _handler(body);
        }
    }
}
