// Stand-in for Mirror's NetworkMessage marker and the built-in Ready message.
namespace Mirror
{
    public interface NetworkMessage { }

    public struct ReadyMessage : NetworkMessage { }
}
