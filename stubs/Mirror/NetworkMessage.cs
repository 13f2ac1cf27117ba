// Stand-in for Mirror's NetworkMessage marker and the built-in Ready/AddPlayer messages.
namespace Mirror
{
    public interface NetworkMessage { }

    public struct ReadyMessage : NetworkMessage { }

    public struct AddPlayerMessage : NetworkMessage { }
}
