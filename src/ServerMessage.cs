/*
 * Mirror network message carrying one string in its servMsg field.
 */
using Mirror;

public struct ServerMessage : NetworkMessage
{
    public string servMsg;
}
