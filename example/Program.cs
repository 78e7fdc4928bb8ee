/*
 * Registers a console-printing handler for three contract types with the static
 * ContractDispatcher, then dispatches one binary Handshake. For each command-line argument it
 * sends a TestContract as a binary message, and a ConnectContract both as JSON text and, through a
 * WebSocketContractDispatcher, as its bare body.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Dratavo.SocketMessages.Example {
    public static class Program {
        public static void Main(string[] args) {
            var socket = new ExampleSocket();
            ContractDispatcher.AddContractDispatcher<Handshake>((s, contract) =>
                Console.WriteLine("Handshake " + Contract<Handshake>.MessageType + ": Signal " + contract.Signal));
            ContractDispatcher.AddContractDispatcher<TestContract>((s, contract) =>
                Console.WriteLine("TestContract " + Contract<TestContract>.MessageType + ": " + Encoding.UTF8.GetString(contract.Message)));
            ContractDispatcher.AddContractDispatcher<ConnectContract>((s, contract) =>
                Console.WriteLine("ConnectContract " + Contract<ConnectContract>.MessageType + ": " + contract.SessionID));
            var webSocketDispatcher = new WebSocketContractDispatcher<ConnectContract>(contract =>
                Console.WriteLine("WebSocket ConnectContract " + Contract<ConnectContract>.MessageType + ": " + contract.SessionID));

            ContractDispatcher.TryDispatch(socket, new Handshake().ToMessage());
            foreach (var arg in args) {
                var test = new TestContract { Message = Encoding.UTF8.GetBytes(arg) };
                // The algorithm comes from the same socket handed to TryDispatch, so building and
                // reading the message use one key.
                ContractDispatcher.TryDispatch(socket, test.ToMessage(0, socket.EncryptionAlgorithm));

                var json = new ConnectContract { SessionID = arg }.ToJsonMessage();
                ContractDispatcher.TryDispatch(socket, json);
                // The WebSocket dispatcher takes only the Body object, not the wrapper that also
                // holds TypeID.
                webSocketDispatcher.Dispatch((JObject)JObject.Parse(json)["Body"]);
            }
        }
    }
}
