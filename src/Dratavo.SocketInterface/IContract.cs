/*
 * Empty marker interface; it declares no members to implement.
 */
namespace Dratavo.SocketInterface {
    public interface IContract {}
}
