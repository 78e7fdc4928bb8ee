/*
 * Wraps protobuf-net serialization behind a replaceable TypeModel: Model returns the assigned
 * model or, while none is set, RuntimeTypeModel.Default.
 */
using System.IO;
using ProtoBuf.Meta;

namespace Dratavo.SocketMessages {
    public sealed class ContractSerializer {
        static TypeModel ContractModel;

        /// <summary>
        /// Preparation goes through the static protobuf-net Serializer, not through Model.
        /// </summary>
        public static void PrepareSerializer<T>() {
            ProtoBuf.Serializer.PrepareSerializer<T>();
        }

        /// <summary>
        /// A null instance writes nothing to the stream.
        /// </summary>
        public static void Serialize<T>(Stream destination, T instance) {
            if (instance != null)
                Model.Serialize(destination, instance);
        }

        public static T Deserialize<T>(Stream source) {
            return (T)Model.Deserialize(source, null, typeof(T));
        }

        public static TypeModel Model {
            get { return ContractModel ?? RuntimeTypeModel.Default; }
            set { ContractModel = value; }
        }
    }
}
