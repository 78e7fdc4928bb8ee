/*
 * Parse failure that ContractDispatcher<T> logs at debug level rather than warning.
 */
using System;

namespace Dratavo.SocketMessages {
    public class ContractParserException : Exception {
        public ContractParserException(string message) : base(message) { }
    }
}
