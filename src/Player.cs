using System;
using System.Linq;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Networked player character. The hooks below run on every instance, so per-player visuals react
/// on all clients. Code guarded by isLocalPlayer only drives this machine's own screens and
/// profile.
/// </summary>
public class Player : NetworkBehaviour
{
    // Components
    private PlayerMove _pMove;
    private PlayerStats _pStats;
    private PlayerCombat _pCombat;
    private PlayerVisual _pVisual;
    private StatusEntity _statusEntity;

    // UI
    private string _lvlDisp;

    [Header("Player World UI")]
    [SerializeField] private Text _nicknameText = null;

    // Grouped player SyncVars
    [Header("Player General Params")]
    [SyncVar] public string _nickname = "null";
    /// <summary>
    /// Starts at Loading_Game, so a newly spawned player shows as buffering and has no name tag
    /// until the server moves it to In_Game.
    /// </summary>
    [SyncVar(hook = nameof(OnGameConditionChange))] public GameCondition _currentGameCondition = GameCondition.Loading_Game;
    [SyncVar(hook = nameof(OnPlayerConditionChange))] public PlayerCondition _currentPlayerCondition = PlayerCondition.Connecting;
    [SyncVar(hook = nameof(OnVersusConditionChange))] public VersusCondition _currentVersusCondition = VersusCondition.Pve;
    [SyncVar] public PlayerAction _currentPlayerAction = PlayerAction.Idle;
    [SyncVar] public bool _isHostPlayer = false;
    [SyncVar(hook = nameof(OnPlayerIFrame))] public bool _inIFrame = false;

    [Header("Local Conditions")]

    [Tooltip("This is set to true when the player is loading into a map or connecting to the server.")]
    public bool _bufferingStatus = false;

    [Tooltip("This is set to true when the player is looking in the Tab menu or on the general game menu.")]
    public bool _inUI = false;

    [Tooltip("This is set to true when the player is currently in the chat input field box.")]
    public bool _inChat = false;

    [Header("Player Hurt Buffer")]
    [SyncVar(hook = nameof(OnPlayerHurt))] public bool _isHurt = false;
    public float _currentHurtBuffer = 0.0f;
    private float _currentIFrameBuffer = 0.0f;

    // A public static reference to the local player, so that only a single player can be marked as a main player.
    public static Player _mainPlayer { get; private set; }

    // Subscrbe to player > _isHurt SyncVar changes, allowing for call reaction within all instances of this script.
    void OnPlayerHurt(bool oldBool, bool newBool)
    {
        // Red tint stays on while hurt because _RefreshShader is cleared. The else branch
        // re-enables it, which lets the tint fade out.
        if (newBool) // Client Subscriber - is now HURT!
        {
            // Hurt effects here! Enable during fight
            _pVisual._raceModelRenderMod.GlowTintShader(Color.red);
            _pVisual._raceModelRenderMod._RefreshShader = false;
            _pVisual._hurtCloudEffect.Play();

            // Player expression
            _pVisual._playerRaceModel.Set_EyeCondition(EyeCondition.Hurt, 0);
        }
        else // Client Subscriber - is now INFIGHT!
        {
            // Hurt effects here! Disable during fight
            _pVisual._raceModelRenderMod.Enable_RefreshShader();

            // Player expression
            _pVisual._playerRaceModel.Set_EyeCondition(EyeCondition.Hurt, 2.25f);
        }
    }

    // Subscribe to player > _inIFrame SyncVar changes, allowing for call reaction within all instances of this script.
    void OnPlayerIFrame(bool _oldBool, bool _newBool) { }

    // Subscribe to Player game SyncVar changes, allowing for call reaction within all instances of this script.
    void OnGameConditionChange(GameCondition oldCondition, GameCondition newCondition)
    {
        // Loading screens and profile saving belong only to the owning client. Remote copies of
        // this player skip them.
        if (isLocalPlayer)
        {
            switch (newCondition)
            {
                case GameCondition.Loading_Game:
                    // Present loading screen.
                    LoadSceneManager._current.Init_LoadScreen();
                    break;

                // Save first, then drop the loading screen, then force Idle, so the player cannot
                // move during the first frame after load.
                case GameCondition.In_Game:
                    // Let's save our player profile here. We are ready to play game.
                    ProfileDataManager._current.Save_ProfileData();

                    // Turn off the loading screen.
                    LoadSceneManager._current.Disable_LoadScreen();

                    // Prevent the player from moving shortly after load.
                    _pMove.Set_MovementAction(MovementAction.Idle);
                    break;
            }
        }

        // Hiding the model on Finished_Game applies to every instance, not only the local one.
        switch (newCondition)
        {
            case GameCondition.Finished_Game:
                _pVisual.RenderPlayerModel(false);

                break;
        }
    }

    // We will handle the player condition on subscriber calls!
    void OnPlayerConditionChange(PlayerCondition oldCondition, PlayerCondition newCondition)
    {
        if (newCondition == PlayerCondition.Dead)
        {
            Player_OnDeath();
        }
    }

    void OnVersusConditionChange(VersusCondition oldCondition, VersusCondition newCondition) { }

    void Awake()
    {
        _pMove = GetComponent<PlayerMove>();
        _pStats = GetComponent<PlayerStats>();
        _pCombat = GetComponent<PlayerCombat>();
        _pVisual = GetComponent<PlayerVisual>();
        _statusEntity = GetComponent<StatusEntity>();
    }

    // Player gains authority over instance start. This will handle our initial UI for local player.
    public override void OnStartAuthority()
    {
        // Mirror sets isServer and isClient before authority starts. On a host both are true, so
        // _isHostPlayer is only true there.
        base.OnStartAuthority();

        // Are we host player?
        _isHostPlayer = isServer && isClient;

        // Activate Loading screen if not already and allow official access to player class instance.
        LoadSceneManager._current.Init_LoadScreen();
        // Handle_NameTag measures every other player against this reference. Until it is set, no
        // name tag updates.
        _mainPlayer = this; // Subscribe self as authorized to use server authorized commands.
    }

    void Update()
    {
        // Always update server and client conditions to keep synced with instance SyncVars.
        Handle_ClientConditions();
        // Both run each frame. Each returns early when its side of the network is not active, so a
        // host runs both.
        Handle_ServerConditions();
    }

    // Client authority only aspects. Allows us to handle our condition without having to make 
    // network calls that aren't based on user input.
    [ClientCallback]
    void Handle_ClientConditions()
    {
        if (!NetworkClient.active)
            return;

        // Keep player character instance names in-sync with server instance ids.
        if (isClientOnly)
        { gameObject.name = "_player(" + _nickname + ")"; }

        // Handle our local condition for buffering UI.
        if (_currentPlayerCondition == PlayerCondition.Connecting || _currentGameCondition == GameCondition.Loading_Game)
        { _bufferingStatus = true; }
        else
        { _bufferingStatus = false; }

        Handle_NameTag();

        if (isLocalPlayer)
        {
            // Are our input fields and game menus active?
            if (TabMenu._current._isOpen || HostConsole._current._isOpen)
            { _inUI = true; }
            else _inUI = false;
            // Assumes a ChatBehaviour on the same object. GetComponent runs every frame here.
            if (GetComponent<ChatBehaviour>().focusedInChat || HostConsole._current._focusedInInput)
            { _inChat = true; }
            else _inChat = false;
        }
    }

    [ClientCallback]
    void Handle_NameTag()
    {
        if (!NetworkClient.active)
            return;

        // Remote players joining before the local player gets authority would otherwise
        // dereference a null _mainPlayer.
        if (!_mainPlayer)
            return;

        // Tags hide whenever this player is in another scene than the local player, or is not
        // In_Game.
        if (gameObject.scene != _mainPlayer.gameObject.scene || _currentGameCondition != GameCondition.In_Game)
        { _nicknameText.transform.parent.gameObject.SetActive(false); }
        else
        {
            float _distance = Vector3.Distance(transform.position, _mainPlayer.transform.position);
            // Tags show only within 25.95 units of the local player. The text below is still
            // rebuilt when the tag is hidden.
            if (_distance <= 25.95f)
            {
                _nicknameText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _nicknameText.transform.parent.gameObject.SetActive(false);
            }

            // Level conditions.
            int _lvlDif = _pStats._currentLevel - _mainPlayer._pStats._currentLevel;
            // Colour bands by level difference (this minus local): below -2 is lime, -2..4 yellow,
            // 5..6 orange, 7 and up red. For example, level 12 seen by level 6 gives a difference
            // of 6, which is orange. The ranges do not overlap, so exactly one branch sets
            // _lvlDisp.
            if (_lvlDif < -2)
            { _lvlDisp = "<color=lime>(lv-" + _pStats._currentLevel + ")</color>"; }
            if (_lvlDif >= -2 && _lvlDif < 5)
            { _lvlDisp = "<color=yellow>(lv-" + _pStats._currentLevel + ")</color>"; }
            if (_lvlDif >= 5 && _lvlDif < 7)
            { _lvlDisp = "<color=orange>(lv-" + _pStats._currentLevel + ")</color>"; }
            if (_lvlDif >= 7)
            { _lvlDisp = "<color=red>(lv-" + _pStats._currentLevel + ")</color>"; }

            _nicknameText.text = _nickname + " <b>" + _lvlDisp + "</b>";
        }
    }

    // Server authority only aspects, allows us to handle player conditions and variables without having to sync them locally.
    [ServerCallback]
    void Handle_ServerConditions()
    {
        if (!NetworkServer.active)
            return;

        // Server-side name includes the connection id, e.g. "[connID: 3] _player(Bob)". On a host
        // this runs after the client rename, so the server-style name wins.
        gameObject.name = string.Format("[connID: {0}] _player({1})", connectionToClient.connectionId, _nickname);

        // Timers only count down on the server. When one reaches zero or below, the flag clears,
        // and the SyncVar hooks then carry the change to clients.
        if (_currentIFrameBuffer > 0.0f)
        {
            _currentIFrameBuffer -= Time.deltaTime;
        }
        else { _inIFrame = false; }

        // _currentHurtBuffer is public and never set here. Something else must give it a positive
        // value alongside _isHurt, or the flag clears on the next frame.
        if (_currentHurtBuffer > 0.0f)
        {
            _currentHurtBuffer -= Time.deltaTime;
        }
        else { _isHurt = false; }
    }

    [ServerCallback]
    public void Set_IFrame(float _time)
    {
        if (!NetworkServer.active)
            return;

        // Overwrites any remaining time rather than adding to it, so a shorter call can shorten an
        // active invulnerability.
        _currentIFrameBuffer = _time;
        _inIFrame = true;
    }

    public void Player_OnDeath()
    {
        if (isServer)
        {
        }
    }


    // Handle local caller client file save command.
    [TargetRpc]
    public void Target_SaveProfile() { ProfileDataManager._current.Save_ProfileData(); }
}
