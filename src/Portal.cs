using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;

/// <summary>
/// While open, moves an interacting player to its destination, into another scene when the
/// destination names one.
/// </summary>
public class Portal : NetworkBehaviour, IInteractable
{
    [Header("Portal")]
    [SyncVar] public bool _isPortalOpen = true;
    public ScenePortalData _scenePortal = new ScenePortalData();

    [Server]
    public void OnInteract(NetworkIdentity _netID)
    {
        if (!NetworkServer.active || !_isPortalOpen) { return; }

        GameObject _player = _netID.gameObject;

        if (!string.IsNullOrEmpty(_scenePortal._subScene))
        {
            SceneManager.MoveGameObjectToScene(_player, SceneManager.GetSceneByName(_scenePortal._subScene));
        }

        // An enabled CharacterController would overwrite the direct position change.
        CharacterController _controller = _player.GetComponent<CharacterController>();
        if (_controller) { _controller.enabled = false; }
        _player.transform.position = _scenePortal._spawnPosition;
        if (_controller) { _controller.enabled = true; }
    }
}
