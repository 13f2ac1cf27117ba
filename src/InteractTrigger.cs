/*
 * A networked switch that runs one UnityEvent when turned on and another when turned off. The
 * server turns it on when a player, or optionally a creep, stands in its sphere trigger, and off
 * when they leave or when a reset timer runs out. Interaction-key mode ignores proximity and
 * toggles instead through OnInteract. Clients repeat the events through the _triggerEnabled
 * SyncVar hook, and one-time mode disables the collider after the first activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.Events;

[RequireComponent(typeof(SphereCollider))]
public class InteractTrigger : NetworkBehaviour, IInteractable
{
    /// <summary>
    /// The server invokes the events directly when it changes this value, and the hook repeats them
    /// on clients.
    /// </summary>
    [SyncVar(hook = nameof(OnTriggerEnable)), SerializeField]
    bool _triggerEnabled = false;
    [SyncVar]
    public bool _requireInteractionKey = false;
    [SerializeField]
    bool _oneTimeOnly = false;
    [SerializeField]
    bool _playerOnlyTrigger = true;
    public bool _wasInteractedWith = false;

    /// <summary>
    /// This is set only on proximity activation, to the NetworkIdentity above the entering
    /// collider.
    /// </summary>
    public NetworkIdentity _lastNetID = null;

    [Header("Network Interact Trigger")]
    [SerializeField]
    UnityEvent _OnTriggerEvent;
    [SerializeField]
    UnityEvent _OffTriggerEvent;

    [Header("Trigger Timer")]
    [SerializeField]
    int _resetTimer = 0;
    /// <summary>
    /// While this is set, stay and exit events are ignored and no new timer starts, from the start
    /// of the countdown until 1.25 seconds after the off event.
    /// </summary>
    bool _timerBuffer = false;

    void Awake()
    {
        //Sets the object layer to interactable, otherwise if the interactable props are not required, ignores raycast.
        if (_requireInteractionKey)
        {
            gameObject.layer = LayerMask.NameToLayer("Interactable");
        }
        else {
            gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }

        _triggerEnabled = false;
        if (transform.parent != null)
        {
            // The trigger is detached so it stays in place in the world instead of following its
            // parent.
            transform.SetParent(null);
        }

        GetComponent<SphereCollider>().isTrigger = true;
    }

    void OnTriggerEnable(bool _oldBool, bool _newBool)
    {
        // The server skips this hook because it already invoked the events when it changed the
        // value.
        if (isServer) { return; }

        if (_newBool)
        {
            _OnTriggerEvent.Invoke();
            if (_oneTimeOnly) { 
                _wasInteractedWith = true;
                GetComponent<Collider>().enabled = false;
            }
        }

        if (!_newBool)
        {
            if (_oneTimeOnly) { return; }
            _OffTriggerEvent.Invoke();
        }
    }

    public void Init_InvokeTrigger()
    {
        // Each call flips the state, but a one-time trigger can only turn on.
        if (!_triggerEnabled)
        {
            _OnTriggerEvent.Invoke();
            _triggerEnabled = true;
            if (_oneTimeOnly) { 
                _wasInteractedWith = true;
                GetComponent<Collider>().enabled = false;
            }
        }
        else if (_triggerEnabled)
        {
            if (_oneTimeOnly) { return; }
            _OffTriggerEvent.Invoke();
            _triggerEnabled = false;
        }
    }

    [ServerCallback]
    void OnTriggerStay(Collider other)
    {
        if (!NetworkServer.active) { return; }
        // Key-operated triggers never react to proximity.
        if (_requireInteractionKey) { return; }

        if (_timerBuffer) { return; }
        bool _appropriateLayer = false;
        if (_playerOnlyTrigger)
        {
            _appropriateLayer = other.gameObject.layer == LayerMask.NameToLayer("Player_TriggerCollider");
        }
        else {
            _appropriateLayer = other.gameObject.layer == LayerMask.NameToLayer("Player_TriggerCollider") || other.gameObject.layer == LayerMask.NameToLayer("CreepObject");
        }
        if (!_appropriateLayer) { return; }

        if (_oneTimeOnly && _wasInteractedWith) { return; }
        // This fires only on the off-to-on change, so an occupant staying inside doesn't repeat
        // the event.
        if (!_triggerEnabled)
        {
            _lastNetID = other.gameObject.GetComponentInParent<NetworkIdentity>();
            _OnTriggerEvent.Invoke();
            _triggerEnabled = true;
            _wasInteractedWith = true;
        }
        // A new timer is requested on each stay frame, but TriggerTimer exits at once while
        // _timerBuffer is set.
        if (_resetTimer > 0 && !_oneTimeOnly)
        {
            StartCoroutine(TriggerTimer(_resetTimer));
        }
    }

    [ServerCallback]
    void OnTriggerExit(Collider other)
    {
        if (!NetworkServer.active) { return; }
        if (_requireInteractionKey) { return; }

        if (_timerBuffer) { return; }
        bool _appropriateLayer = false;
        if (_playerOnlyTrigger)
        {
            _appropriateLayer = other.gameObject.layer == LayerMask.NameToLayer("Player_TriggerCollider");
        }
        else
        {
            _appropriateLayer = other.gameObject.layer == LayerMask.NameToLayer("Player_TriggerCollider") || other.gameObject.layer == LayerMask.NameToLayer("CreepObject");
        }
        if (!_appropriateLayer) { return; }

        if (_triggerEnabled)
        {
            // One-time triggers stay on after the occupant leaves.
            if (_oneTimeOnly) { return; }
            _OffTriggerEvent.Invoke();
            _triggerEnabled = false;
        }
    }
    [ServerCallback]
    IEnumerator TriggerTimer(int _timer)
    {
        if (!NetworkServer.active) yield break;

        if (_timerBuffer) { yield break; }

        // This counts down in one-second steps. With _resetTimer 3, the off event fires about 3
        // seconds after activation, and proximity is ignored for another 1.25 seconds.
        int _timeHolder = _timer;
        _timerBuffer = true;
        while (_timeHolder > 0)
        {
            _timeHolder--;
            yield return new WaitForSeconds(1f);
        }

        _OffTriggerEvent.Invoke();
        _triggerEnabled = false;

        // This extra delay keeps an occupant still inside from turning the trigger on again the
        // moment it goes off.
        yield return new WaitForSeconds(1.25f);
        _timerBuffer = false;
        yield break;
    }

    public void OnInteract(NetworkIdentity _netID)
    {
        Init_InvokeTrigger();
    }
}
