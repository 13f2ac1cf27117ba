/*
 * Contract for interactable objects; OnInteract receives a Mirror NetworkIdentity as its argument.
 */
using Mirror;

public interface IInteractable
{
    void OnInteract(NetworkIdentity _netID);
}
