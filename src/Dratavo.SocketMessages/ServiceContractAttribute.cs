/*
 * When Name is set, Contract<T> hashes the namespace plus Name instead of the full type name to
 * get MessageType. Direction is a flags set, e.g. Request | Notification = 5.
 */
using System;

namespace Dratavo.SocketMessages {
    [Flags]
    public enum ServiceContractDirection {
        Unknown = 0x0,
        Request = 1 << 0,
        Response = 1 << 1,
        Notification = 1 << 2,
        /// <summary>
        /// Embedded sits at bit 16, apart from the low direction bits.
        /// </summary>
        Embedded = 1 << 16
    }

    public class ServiceContractAttribute : Attribute {
        public ServiceContractAttribute() {}
        public ServiceContractAttribute(string name) {
            Name = name;
        }
        public ServiceContractAttribute(ServiceContractDirection direction, string name = null) {
            Name = name;
            Direction = direction;
        }

        public ServiceContractDirection Direction { get; private set; }
        public string Name { get; private set; }
    }
}
