/*
 * Drives the single in-game HUD. Each frame it shows or hides the canvas, searches for the main
 * player until one is found, then fills in the nickname, level and class, the health, mana and
 * experience bars, the currency counter, the zone name card and an FPS/RTT readout. After the
 * player is found, a 1.45 s buffer holds updates back. Currency counts toward the inventory total
 * one unit per `_currencyTallySpeed` seconds. Other code adds condition icons through
 * `Add_ConditionListEntry` and shows the interact hint through `ContextPrompt`.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Mirror;

public class InGameUI : MonoBehaviour{
    
    [SerializeField] private Text fpsCounter = null;

	// Object Singleton
	public static InGameUI _current { get; private set; }
	
	[Header("In-Game UI Parameters")]
	[SerializeField] private CanvasGroup _baseCanvasGroup = null;
	/// <summary>
	/// Set by `Handle_InGameUI` and applied to the canvas alpha at the start of the next `Update`,
	/// so showing and hiding lag by one frame.
	/// </summary>
	private bool _displayUI = false;
	private Player _mainPlayer = null;
	private PlayerInventory _pInventory;
	private PlayerStats _pStats;
	private StatusEntity _playerStatus;
	private bool _bufferPlayerInfo = true;

	[Header("Subscene Name Card")]
	[SerializeField] private TextMeshProUGUI _text_sceneCardName = null;
	[SerializeField] private TMP_ColorGradient[] _zoneTypeGradients;
	[HideInInspector] public MapInstance _setInstance = null;

	[Header("Context Prompt")]
	[SerializeField] private MenuElement _contextPromptElement = null;
	[SerializeField] private Text _contextPromptText = null;
	[SerializeField] private Text _interactKeyText = null;

	[Header("Player Info Cell")]
	[SerializeField] private Text _text_mainPlayerNickname = null;
	[SerializeField] private Text _text_mainPayerClassInfo = null;

	[Header("Player Stats Cell")]
	[SerializeField] private Text _text_currentHealthCounter = null;
	[SerializeField] private Text _text_maxHealthCounter = null;
	[SerializeField] private Text _text_currentManaCounter = null;
	[SerializeField] private Text _text_maxManaCounter = null;
	[SerializeField] private Text _text_experienceCounter = null;
	[SerializeField] private Image _barFill_health = null;
	[SerializeField] private Image _barFill_mana = null;
	[SerializeField] private Image _barFill_experience = null;
	private float _healthFillAmount;
	private float _manaFillAmount;
	private float _expFillAmount;

	[Header("Buffs / Conditions Cell")]
	[SerializeField] private GameObject _conditionIconPrefab = null;
	[SerializeField] private Transform _conditionIconContent = null;
	public List<ConditionListDataEntry> _conditionDataEntries = new List<ConditionListDataEntry>();

	[Header("Bag Stats Cell")]
	[SerializeField] private Text _text_CurrencyNameTag = null;
	[SerializeField] private Text _text_currencyCounter = null;
	[SerializeField] private float _currencyTallySpeed = 0.085f;
	[HideInInspector] public int _currencyTally;

    private void OnDisable()
    {
        _displayUI = false;
        _baseCanvasGroup.alpha = 0;
    }

    private void Awake()
    {
        // The first instance keeps `_current`; any later one destroys its whole GameObject.
        if (_current == null)
            _current = this;
        else
            Destroy(this.gameObject);
    }

    private void Update()
    {
        // Display UI
        if (_displayUI)
            _baseCanvasGroup.alpha = 1;
        else
            _baseCanvasGroup.alpha = 0;

        // Locate Main Player If Null
        if (!_mainPlayer)
        {
            // Runs on every frame until `Player._mainPlayer` exists, resetting the HUD to
            // placeholders each time.
            RefreshParams_LocatePlayer();

            return;
        }

        Handle_InGameUI();
        Update_FpsCounter();
    }

    private void Update_FpsCounter()
    {
        // For example, a 0.02 s unscaled frame gives 50 FPS; unscaled time keeps the readout
        // correct when the time scale changes.
        float _fps = 1.0f / Time.unscaledDeltaTime;
        _fps = Mathf.RoundToInt(_fps);

        if (!NetworkClient.active)
        {
            fpsCounter.text = string.Format("FPS: {0}", _fps);
        }
        else
        {
            // RTT is in seconds and is converted to whole milliseconds; for example, 0.045 shows
            // as 45ms.
            fpsCounter.text = string.Format("FPS: {0} | RTT: {1}ms", _fps, Math.Round(NetworkTime.rtt * 1000));
        }
    }

    private void RefreshParams_LocatePlayer()
    {
        // Reset UI Boundaries
        _text_mainPlayerNickname.text = "-";
        _text_mainPayerClassInfo.text = "-";
        _text_currentHealthCounter.text = "- / -";
        _text_currentManaCounter.text = "- / -";
        _text_experienceCounter.text = "- / -";
        _barFill_health.fillAmount = 0;
        _barFill_mana.fillAmount = 0;
        _barFill_experience.fillAmount = 0;
        _text_CurrencyNameTag.text = string.Empty;
        _text_currencyCounter.text = "0";
        _currencyTally = 0;
        _displayUI = false;
        _bufferPlayerInfo = true;

        // Stops the tally so that, after the reset to 0, it starts again from there once a player
        // is found.
        if (IsInvoking("CurrencyTally")) CancelInvoke("CurrencyTally");

        // Check Main Player Presence
        if (Player._mainPlayer)
        {
            // Cache Main Player
            _mainPlayer = Player._mainPlayer;
            _pInventory = _mainPlayer.GetComponent<PlayerInventory>();
            _pStats = _mainPlayer.GetComponent<PlayerStats>();
            _playerStatus = _mainPlayer.GetComponent<StatusEntity>();

            // Buffer For Player Login Update
            Invoke("Init_DisableInfoBuffer", 1.45f);
        }
    }

    private void Init_DisableInfoBuffer() => _bufferPlayerInfo = false;

    // Handling Text For In-Game UI
    private void Handle_InGameUI()
    {
        // No GameManager.cs Singleton Detected -- Terminate Method Procedure (Main Menu Scene Detected)
        if (!GameManager._current)
            return;

        // Do Not Update Player Info If Buffer Is On
        if (_bufferPlayerInfo)
            return;

        // Check Loading Screen
        if (LoadSceneManager._current._isLoadingScreen)
            _displayUI = false;
        else
            _displayUI = true;

        GameManager _gm = GameManager._current;
        StatStruct _pStatStruct = _pStats._statStruct;

        // Apply Player Nickname
        _text_mainPlayerNickname.text = _mainPlayer._nickname;

        // Display Base Class & Level
        string _PLAYER_CLASS_TEXT;

        // With no base class, the placeholder name from the stat logic is used; for example, "Lv.
        // 5 " followed by that name.
        if (!_pStats._baseClass)
            _PLAYER_CLASS_TEXT = string.Format("Lv. {0} {1}", _pStats._currentLevel, _gm._statLogics._emptyClassName);
        else
            _PLAYER_CLASS_TEXT = string.Format("Lv. {0} {1}", _pStats._currentLevel, _pStats._baseClass._baseClassName);

        _text_mainPayerClassInfo.text = _PLAYER_CLASS_TEXT;

        // Health, Mana & Experience Bars
        Handle_StatFillers();

        // Currency Stats
        _text_CurrencyNameTag.text = _gm._statLogics._currencyName;

        // Start Currency Tab
        if (!IsInvoking("CurrencyTally"))
            InvokeRepeating("CurrencyTally", 0, _currencyTallySpeed);

        // * Apply Subscene Text If Not Null
        if (_setInstance != null)
        {
            // Apply Scene Name
            _text_sceneCardName.text = _setInstance._mapName ?? "";
            // Apply Unique Colors To Zone Sizes
            _text_sceneCardName.colorGradientPreset = _zoneTypeGradients[(int)_setInstance._zoneType];
        }

        void Handle_StatFillers()
        {
            Handle_FillerHealth();
            Handle_FillerMana();
            Handle_FillerExperience();
        }

        // Overhealing -- No Upper Limit
        void Handle_FillerHealth()
        {
            // Negative Health Detection
            int _DISPLAY_CURRENT_HEALTH = _playerStatus._currentHealth;
            // Negative health shows as 0 in the text, but the bar below still uses the raw value.
            if (_playerStatus._currentHealth > 0)
                _DISPLAY_CURRENT_HEALTH = _playerStatus._currentHealth;
            else
                _DISPLAY_CURRENT_HEALTH = 0;

            _text_currentHealthCounter.text = string.Format("{0}", _DISPLAY_CURRENT_HEALTH);
            _text_maxHealthCounter.text = string.Format("{0}", _pStatStruct._maxHealth);

            // Dampen Lerp
            _healthFillAmount += (((float)_playerStatus._currentHealth / (float)_pStatStruct._maxHealth) - _healthFillAmount) * 0.2f;

            // Reset Fill Amount If Invalid
            if (float.IsNaN(_healthFillAmount))
                _healthFillAmount = 0;

            _barFill_health.fillAmount = _healthFillAmount;
        }

        // Overfill -- No Upper Limit
        void Handle_FillerMana()
        {
            // Negative Mana Detection
            int _DISPLAY_CURRENT_MANA = _playerStatus._currentMana;
            if (_playerStatus._currentMana > 0)
                _DISPLAY_CURRENT_MANA = _playerStatus._currentMana;
            else
                _DISPLAY_CURRENT_MANA = 0;

            _text_currentManaCounter.text = string.Format("{0}", _DISPLAY_CURRENT_MANA);
            _text_maxManaCounter.text = string.Format("{0}", _pStatStruct._maxMana);

            // Dampen Lerp
            _manaFillAmount += (((float)_playerStatus._currentMana / (float)_pStatStruct._maxMana) - _manaFillAmount) * 0.2f;

            // Reset Fill Amount If Invalid
            if (float.IsNaN(_manaFillAmount))
                _manaFillAmount = 0;

            _barFill_mana.fillAmount = _manaFillAmount;
        }

        void Handle_FillerExperience()
        {
            if (_pStats._currentLevel < _gm._statLogics._maxMainLevel)
            {
                // For example, 150 of 600 experience shows "150 (25.00%)".
                float _experiencePercent = ((float)_pStats._currentExp / (float)_pStatStruct._maxExp) * 100;
                _text_experienceCounter.text = string.Format("{0} ({1}%)", _pStats._currentExp, _experiencePercent.ToString("F2"));

                // Dampen Lerp
                _expFillAmount += (((float)_pStats._currentExp / (float)_pStatStruct._maxExp) - _expFillAmount) * 0.2f;

                // Reset Fill Amount If Invalid
                if (float.IsNaN(_expFillAmount))
                    _expFillAmount = 0;

                _barFill_experience.fillAmount = _expFillAmount;
            }
            else
            {
                // At or above the maximum level, the bar is full and the counter reads MAX.
                _text_experienceCounter.text = "MAX";
                _barFill_experience.fillAmount = 1;
            }
        }
    }

    public void Add_ConditionListEntry(ConditionData _conditionData)
    {
        // Instantiate Icon
        GameObject _NEW_CONDITION_ICON = Instantiate(_conditionIconPrefab);
        _NEW_CONDITION_ICON.transform.SetParent(_conditionIconContent);
        // Sets the icon's world position after parenting it under the condition content transform.
        _NEW_CONDITION_ICON.transform.position = Vector3.zero;

        // Grab Script References, Create Entry
        ConditionListDataEntry _LIST_ENTRY = _NEW_CONDITION_ICON.GetComponent<ConditionListDataEntry>();
        _LIST_ENTRY._conditionData = _conditionData;
        // Only adds an entry; this class never removes entries from `_conditionDataEntries`.
        _conditionDataEntries.Add(_LIST_ENTRY);
    }

    private void CurrencyTally()
    {
        if (!Player._mainPlayer)
            return;

        PlayerInventory _inventory = _mainPlayer.GetComponent<PlayerInventory>();

        // Moves one unit per tick toward the real total. Going from 0 to 250 at 0.085 s per tick
        // takes about 21 seconds.
        if (_currencyTally < _inventory._currentCurrency) _currencyTally += 1;
        if (_currencyTally > _inventory._currentCurrency) _currencyTally -= 1;

        _text_currencyCounter.text = string.Format("{0}", _currencyTally);
    }

    public void ContextPrompt(bool _isOpen, string _promptString)
    {
        _contextPromptText.text = _promptString;
        _contextPromptElement.isEnabled = _isOpen;
        // The key label is read from the current input profile on each call, so rebinding shows up
        // the next time a prompt opens.
        _interactKeyText.text = InputControlManager.current.inputProfile.interactInput;
    }
}
