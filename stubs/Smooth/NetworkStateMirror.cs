// Stand-in for Smooth Sync's NetworkStateMirror: the message that carries an object's synced state (empty here: nothing in the game sends one).
using Mirror;

namespace Smooth
{
    public struct NetworkStateMirror : NetworkMessage { }
}
