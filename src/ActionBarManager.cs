/*
 * Drives a six-slot skill bar on the local player's HUD each frame. It reads the main player's
 * casting component, runs the cast bar, fills hotkey labels, mana costs and icons from the skill
 * loadout, and eases the global cooldown overlay. An icon's colour doubles as its usable state: a
 * key press on a slot still at the default colour gets the press sound, and any other slot gets
 * the cancel sound. The tooltip methods are public for UI events and rely on the player that
 * Update caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionBarManager : MonoBehaviour
{
    private Player _player;
    private PlayerCasting _pCast;

    [Header("Actionbar Manager")]
    [SerializeField] private RectTransform[] _actionSlotTransforms = new RectTransform[6];
    [SerializeField] private Image[] _skillIcons = new Image[6];
    [SerializeField] private Text[] _actionSlotHotkeys = new Text[6];
    [SerializeField] private Text[] _actionSlotManaCounters = new Text[6];
    [SerializeField] private Image[] _skillCoolDowns = new Image[6];
    /// <summary>
    /// Seconds elapsed in the current cast; divided by castBarMaxFill it gives the bar's fill.
    /// </summary>
    private float castBarFill;
    private float castBarMaxFill;
    [SerializeField] private GameObject _castBarObject = null;
    [SerializeField] private Image _castBarImage = null;
    [SerializeField] private Text _castBarTag = null;
    /// <summary>
    /// Smoothed cooldown fraction kept between frames, so the overlay eases toward the timer's
    /// ratio instead of jumping to it.
    /// </summary>
    private float _globalCoolDownFillAmount;
    [SerializeField] private Sprite _emptySkillIcon = null;
    [SerializeField] private Color _defaultIconColor = Color.white;

    [Header("Audio")]
    [SerializeField] private AudioSource _aSrc = null;
    [SerializeField] private AudioClip _actionSlotPress;
    [SerializeField] private AudioClip _actionSlotCancel;

    private void Update()
    {
        if (!Player._mainPlayer) return;

        // Player and casting component are looked up again every frame, so a change of main player
        // is picked up at once.
        _player = Player._mainPlayer;
        _pCast = _player.GetComponent<PlayerCasting>();

        Handle_CastBar();
        Handle_Actionkeys();
        Handle_GlobalCoolDownDisplay();
    }

    private void Handle_Actionkeys()
    {
        //We want to only allow the Actionbars to be the actual keys that are designated per the keybindings...
        //When the INPUT_AXIS is GAMEPAD, we don't want the keybindings to display, as that would cause conflict.
        if (InputControlManager.current.axisType != AnalogAxisType.Axis_Mouse
            && !InputControlManager.current.isGamePad_Actionbar) return;

        // Reaching here needs the mouse axis or the gamepad actionbar flag; otherwise the labels,
        // mana counters, icons and key polling below all keep last frame's state.
        _actionSlotHotkeys[0].text = InputControlManager.current.actionBar_0.ToString();
        _actionSlotHotkeys[1].text = InputControlManager.current.actionBar_1.ToString();
        _actionSlotHotkeys[2].text = InputControlManager.current.actionBar_2.ToString();
        _actionSlotHotkeys[3].text = InputControlManager.current.actionBar_3.ToString();
        _actionSlotHotkeys[4].text = InputControlManager.current.actionBar_4.ToString();
        _actionSlotHotkeys[5].text = InputControlManager.current.actionBar_5.ToString();

        //This is just for quick abbreviations for the numbered keys on the top keyboard area...
        for (int i = 0; i < _actionSlotHotkeys.Length; i++)
        {
            // Key codes print as their enum names, so top-row digits read Alpha1 to Alpha0 and are
            // cut to the digit; any other key keeps its full name.
            if (_actionSlotHotkeys[i].text == "Alpha1") _actionSlotHotkeys[i].text = "1";
            if (_actionSlotHotkeys[i].text == "Alpha2") _actionSlotHotkeys[i].text = "2";
            if (_actionSlotHotkeys[i].text == "Alpha3") _actionSlotHotkeys[i].text = "3";
            if (_actionSlotHotkeys[i].text == "Alpha4") _actionSlotHotkeys[i].text = "4";
            if (_actionSlotHotkeys[i].text == "Alpha5") _actionSlotHotkeys[i].text = "5";
            if (_actionSlotHotkeys[i].text == "Alpha6") _actionSlotHotkeys[i].text = "6";
            if (_actionSlotHotkeys[i].text == "Alpha7") _actionSlotHotkeys[i].text = "7";
            if (_actionSlotHotkeys[i].text == "Alpha8") _actionSlotHotkeys[i].text = "8";
            if (_actionSlotHotkeys[i].text == "Alpha9") _actionSlotHotkeys[i].text = "9";
            if (_actionSlotHotkeys[i].text == "Alpha0") _actionSlotHotkeys[i].text = "0";
        }

        //HANDLE Mana Requirements...
        for (int i = 0; i < _actionSlotManaCounters.Length; i++)
        {
            // Both loops index the loadout by slot, so it must hold at least as many entries as
            // there are counters and icons. Red means mana is below the cost, e.g. 8 mana against
            // a cost of 10; equal mana stays cyan.
            if (_pCast._skillLoadout[i] != null)
            {
                _actionSlotManaCounters[i].text = string.Format("{0}", _pCast._skillLoadout[i]._manaCost);

                if (_player.GetComponent<StatusEntity>()._currentMana < _pCast._skillLoadout[i]._manaCost)
                    _actionSlotManaCounters[i].color = Color.red;
                else _actionSlotManaCounters[i].color = Color.cyan;
            }
            else _actionSlotManaCounters[i].text = string.Empty; //Blank!
        }

        //HANDLE Icon Color States here...
        //We're assuming that if something is null, it will display a null icon...
        for (int i = 0; i < _skillIcons.Length; i++)
        {
            if (_pCast._skillLoadout[i] != null)
            {
                _skillIcons[i].sprite = _pCast._skillLoadout[i]._skillIcon;
                _skillIcons[i].color = _defaultIconColor;
            }
            else
            {
                _skillIcons[i].sprite = _emptySkillIcon;
                _skillIcons[i].color = Color.grey;
            }

            // Each check from here on can only grey the icon. It stays at the default colour only
            // if the slot holds a skill and the player is off global cooldown, idle, not charging,
            // not movement-locked, has enough mana and health, and is active.
            if (_pCast._underGlobalCooldown) _skillIcons[i].color = Color.grey;
            if (_player._currentPlayerAction != PlayerAction.Idle) _skillIcons[i].color = Color.grey;
            if (_player.GetComponent<PlayerCombat>()._isChargingWeapon) _skillIcons[i].color = Color.grey;
            if (_player.GetComponent<PlayerMove>()._movementLockType != MovementLockType.None) _skillIcons[i].color = Color.grey;

            if (_pCast._skillLoadout[i] != null)
            {
                if (_player.GetComponent<StatusEntity>()._currentMana < _pCast._skillLoadout[i]._manaCost)
                    _skillIcons[i].color = Color.grey;
                if (_player.GetComponent<StatusEntity>()._currentHealth < _pCast._skillLoadout[i]._healthCost)
                    _skillIcons[i].color = Color.grey;
            }

            if (_player._currentPlayerCondition != PlayerCondition.Active) _skillIcons[i].color = Color.grey;
        }

        // Keys are polled after the icons are recoloured, so a press judges its slot by this
        // frame's state.
        if (Input.GetKeyDown(InputControlManager.current.actionBar_0)) OnActionkeyPress(0);
        if (Input.GetKeyDown(InputControlManager.current.actionBar_1)) OnActionkeyPress(1);
        if (Input.GetKeyDown(InputControlManager.current.actionBar_2)) OnActionkeyPress(2);
        if (Input.GetKeyDown(InputControlManager.current.actionBar_3)) OnActionkeyPress(3);
        if (Input.GetKeyDown(InputControlManager.current.actionBar_4)) OnActionkeyPress(4);
        if (Input.GetKeyDown(InputControlManager.current.actionBar_5)) OnActionkeyPress(5);
    }

    /// <summary>
    /// Gives sound and scale feedback for a slot key; a dead, status-buffering, chatting or
    /// UI-focused player gets neither.
    /// </summary>
    private void OnActionkeyPress(int index)
    {
        //If you're dead, then you can't cast any skills!
        if (_player.GetComponent<StatusEntity>()._currentHealth <= 0) return;

        if (_player._bufferingStatus) return;
        if (_player._inChat) return;
        if (_player._inUI) return;

        // The test is exact colour equality with the default, set by the icon loop this frame. A
        // usable slot scales to 0.75 with the press sound; a greyed one scales only to 0.95 with
        // the cancel sound.
        if (_skillIcons[index].color == _defaultIconColor)
        {
            _aSrc.PlayOneShot(_actionSlotPress, 0.45f);
            _actionSlotTransforms[index].localScale = new Vector2(0.75f, 0.75f);
        }
        else
        {
            _aSrc.PlayOneShot(_actionSlotCancel, 0.45f);
            _actionSlotTransforms[index].localScale = new Vector2(0.95f, 0.95f);
        }
    }

    /// <summary>
    /// Each frame the stored fill moves a fifth of the way toward cooldownTimer / globalCooldown.
    /// Going from 1.0 toward a ratio of 0.5 it reads 0.9, then 0.82, then 0.756. Outside a cooldown
    /// it is reset to 1, so the next cooldown eases down from full.
    /// </summary>
    private void Handle_GlobalCoolDownDisplay()
    {
        //Approximation formula
        _globalCoolDownFillAmount += ((_pCast._cooldownTimer / _pCast._globalCooldown) - _globalCoolDownFillAmount) * 0.2f;

        foreach (Image _skillcooldown in _skillCoolDowns)
            if(_skillcooldown != null)
            {
                if (_pCast._underGlobalCooldown)
                {
                    _skillcooldown.fillAmount = _globalCoolDownFillAmount;
                    _skillcooldown.enabled = true;
                }
                else
                {
                    _globalCoolDownFillAmount = 1f;
                    _skillcooldown.enabled = false;
                }
            }
    }

    private void Handle_CastBar()
    {
        // A hurt player hides the bar without clearing the elapsed time, so if casting is still
        // going when the hurt state ends, the bar resumes where it was.
        if (_player._isHurt) { _castBarObject.SetActive(false); return; }

        if (_pCast._isCasting)
        {
            _castBarObject.SetActive(true);
            _castBarTag.text = _pCast._currentCastSkill._skillName;
            castBarMaxFill = _pCast._currentCastSkill._castTime;
            // Time is counted here rather than read from the casting component, and it resets only
            // when casting stops. For example, 0.5 s into a 2 s cast the bar shows 0.25.
            castBarFill += Time.deltaTime;

            _castBarImage.fillAmount = castBarFill / castBarMaxFill;
        }
        else
        {
            castBarFill = 0;
            _castBarObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing until Update has cached a player. An empty slot hides the tooltip instead of
    /// leaving the last skill's data shown.
    /// </summary>
    public void Init_SkillToolTip(int _index)
    {
        if (!_player) return;
        if (_player._bufferingStatus) return;

        if (_pCast._skillLoadout[_index] == null)
        {
            ToolTipManager._current._skillToolTip.Disable_ToolTip();
            return;
        }

        ToolTipManager._current.Apply_SkillDataToolTip(_pCast._skillLoadout[_index]);
        ToolTipManager._current._skillToolTip.Enable_ToolTip();
    }

    public void Disable_SkillToolTip() => ToolTipManager._current._skillToolTip.Disable_ToolTip();
}
