/*
 * Wrapper serialized as TypeID then Body; Order = 1 keeps Body last.
 */
using Newtonsoft.Json;

namespace Dratavo.SocketInterface {
    public class JsonMessage {
        public int TypeID { get; set; }
    }

    public class JsonMessage<T> : JsonMessage {
        [JsonProperty(Order = 1)]
        public T Body { get; set; }
    }
}
