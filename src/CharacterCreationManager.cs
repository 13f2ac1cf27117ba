/*
 * Drives the character creation screen, where the player picks a race, adjusts sliders and arrow
 * buttons, and the result is written into the current profile's character file and saved. The UI
 * sliders are the only store for color, body and head values. While the main menu is in the
 * CharacterCreation state, Update pushes them onto the active race display model every frame, so a
 * slider change shows on the next frame. Choosing a race activates one of the parallel display
 * models, randomizes the look and resets gear choices. CreateCharacter reads everything back,
 * saves the profile and returns to character select.
 */
using System;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CharacterCreationManager : MonoBehaviour
{
    #region Shader ID's

    private static readonly int _HUE = Shader.PropertyToID("_Hue");
    private static readonly int _SATURATION = Shader.PropertyToID("_Saturation");
    private static readonly int _BRIGHTNESS = Shader.PropertyToID("_Brightness");
    private static readonly int _CONTRAST = Shader.PropertyToID("_Contrast");
    private static readonly int _TINT = Shader.PropertyToID("_ColorTint");

    #endregion

    #region Variables

    public CharacterSelectManager _charSelectManager;

    [Header("Character Creation Manager")]
    public ScriptablePlayerRace[] _scriptablePlayerRaces = new ScriptablePlayerRace[5];
    public PlayerRaceModel[] _raceDisplayModels = new PlayerRaceModel[5];
    /// <summary>
    /// Set by SelectRace and reassigned each frame by Handle_CharacterCreationDisplay and by
    /// CreateCharacter. Until one of these runs it is null, and most methods below dereference it
    /// without a check.
    /// </summary>
    private PlayerRaceModel _currentRaceModel = null;

    [SerializeField]
    private UnityEngine.UI.Button _createCharacterButton = null;
    [SerializeField]
    private UnityEngine.UI.Text _raceDescriptionHeader = null;
    [SerializeField]
    private UnityEngine.UI.Text _raceDescriptorField = null;
    [SerializeField]
    private int _currentRaceSelected = 0;
    public ParticleSystem _characterRefreshEffect = null;
    public AudioSource _characterRefreshSound = null;

    [SerializeField]
    private UnityEngine.UI.InputField _characterNameInputField = null;
    [SerializeField]
    private UnityEngine.UI.Image[] _raceIcons = new UnityEngine.UI.Image[5];
    [Header("Customization Tabs")]
    [SerializeField]
    private MenuElement[] _customizationTabs = new MenuElement[4];
    [SerializeField]
    private int _currentCustomizationTab = 0;

    [Header("Color Customization Sliders")]
    [SerializeField]
    private UnityEngine.UI.Slider _hueSlider = null;
    [SerializeField]
    private UnityEngine.UI.Slider _brightnessSlider = null;
    [SerializeField]
    private UnityEngine.UI.Slider _contrastSlider = null;
    [SerializeField]
    private UnityEngine.UI.Slider _saturationSlider = null;
    [SerializeField]
    private UnityEngine.UI.Slider _hairHueSlider = null;
    [SerializeField]
    private UnityEngine.UI.Slider _miscHueSlider = null;

    [Header("Body Customization Sliders")]
    [SerializeField]
    private UnityEngine.UI.Slider _headSlider_headWidth = null;
    [SerializeField]
    private UnityEngine.UI.Slider _headSlider_muzzle = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_height = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_width = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_torsoWidth = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_armWidth = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_boobSize = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_bellySize = null;
    [SerializeField]
    private UnityEngine.UI.Slider _bodySlider_bottomWidth = null;
    [SerializeField]
    private UnityEngine.UI.Image _boobIcon = null;

    [Header("Trait Customization")]
    private int _setWeaponIndex = 0;
    private int _setChestpieceIndex = 0;
    private int _setLeggingsIndex = 0;

    /// <summary>
    /// Wraps by one step in either direction. With 3 starting weapons, 2 + 1 gives 3, which becomes
    /// 0, and 0 - 1 gives -1, which becomes 2. A value further out goes to the nearest end rather
    /// than taking a modulo: 5 becomes 0 and -4 becomes 2. The bounds come from the current race
    /// model, so a race must be selected first and its array must have at least one entry.
    /// </summary>
    public int _SetWeaponIndex
    {
        get => _setWeaponIndex;
        set
        {
            if (value < 0)
            {
                value = _currentRaceModel._scriptablePlayerRace._startingWeapons.Length - 1;
            }
            if (value >= _currentRaceModel._scriptablePlayerRace._startingWeapons.Length)
            {
                value = 0;
            }
            _setWeaponIndex = value;
        }
    }
    /// <summary>
    /// Same one-step wrap as _SetWeaponIndex, bounded by the current race's starting chestpieces.
    /// </summary>
    public int _SetChestpieceIndex
    {
        get => _setChestpieceIndex;
        set
        {
            if (value < 0)
            {
                value = _currentRaceModel._scriptablePlayerRace._startingChestpieces.Length - 1;
            }
            if (value >= _currentRaceModel._scriptablePlayerRace._startingChestpieces.Length)
            {
                value = 0;
            }
            _setChestpieceIndex = value;
        }
    } 
    /// <summary>
    /// Same one-step wrap as _SetWeaponIndex, bounded by the current race's starting leggings.
    /// </summary>
    public int _SetLeggingsIndex
    {
        get => _setLeggingsIndex;
        set
        {
            if (value < 0)
            {
                value = _currentRaceModel._scriptablePlayerRace._startingLeggings.Length - 1;
            }
            if (value >= _currentRaceModel._scriptablePlayerRace._startingLeggings.Length)
            {
                value = 0;
            }
            _setLeggingsIndex = value;
        }
    }

    [Header("Audio")]
    [SerializeField]
    private UnityEngine.UI.Slider _voicePitchSlider = null;
    [SerializeField]
    private AudioSource _aSrcCharacterVoice = null;
    #endregion


    #region Methods
    /// <summary>
    /// The race text, icon highlight and tab states refresh every frame in any menu state. The name
    /// check and the model update run only on the creation screen.
    /// </summary>
    private void Update()
    {
        _raceDescriptionHeader.text = _scriptablePlayerRaces[_currentRaceSelected]._raceName;
        _raceDescriptorField.text = _scriptablePlayerRaces[_currentRaceSelected]._raceDescription;

        // Grey out every icon first, then light up the selected one, so exactly one icon is white.
        foreach (Image raceIcon in _raceIcons)
        {
            raceIcon.color = Color.grey;
        }
        _raceIcons[_currentRaceSelected].color = Color.white;

        foreach (MenuElement menuElement in _customizationTabs)
        {
            menuElement.isEnabled = false;
        }
        _customizationTabs[_currentCustomizationTab].isEnabled = true;

        if (MainMenuManager._current._mainMenuCondition != MainMenuCondition.CharacterCreation)
        {
            return;
        }

        // A name made only of whitespace, such as "   ", keeps the create button disabled.
        _createCharacterButton.interactable = !String.IsNullOrWhiteSpace(_characterNameInputField.text);

        // Handle visuals here
        Handle_CharacterCreationDisplay();
    }

    
    #region Name Input Fields
    public void ClearCharacterNameInputField()
    {
        _characterNameInputField.text = String.Empty;
    }
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so this picks any index of the
    /// race's default names. The array needs at least one name.
    /// </summary>
    public void RandomizeCharacterName()
    {
        var currentRace = _scriptablePlayerRaces[_currentRaceSelected];

        _characterNameInputField.text = currentRace._raceDefaultNames[Random.Range(0,
            currentRace._raceDefaultNames.Length)];
    }
    #endregion


    /// <summary>
    /// The order matters: _currentRaceModel must point at the newly activated model before
    /// RandomizeAll, because every randomize step writes into that model.
    /// </summary>
    public void SelectRace(int _i)
    {
        _currentRaceSelected = _i;
        foreach (PlayerRaceModel raceModel in _raceDisplayModels)
        {
            raceModel.gameObject.SetActive(false);
        }
        _raceDisplayModels[_currentRaceSelected].gameObject.SetActive(true);
        _currentRaceModel = _raceDisplayModels[_currentRaceSelected];

        // Strip any displayed gear and expression left over from earlier use of this model before
        // re-randomizing it.
        _raceDisplayModels[_currentRaceSelected].Remove_HelmDisplay();
        _raceDisplayModels[_currentRaceSelected].Remove_ChestPieceDisplay();
        _raceDisplayModels[_currentRaceSelected].Remove_LeggingsDisplay();
        _raceDisplayModels[_currentRaceSelected].Remove_WeaponDisplay();
        _raceDisplayModels[_currentRaceSelected].Reset_Expression();

        RandomizeAll();

        // Gear choices restart at the first entry for the new race. Assigning the backing fields
        // avoids the property setters, which would read the new race's arrays.
        _setChestpieceIndex = 0;
        _setLeggingsIndex = 0;
        _setWeaponIndex = 0;

        // Going to tab 0 also removes gear from the display and resets the hold animation layer.
        SelectCustomizationTab(0);

        // FX
        _characterRefreshEffect.Play();
        // Stopping first makes the sound restart from the beginning on repeated clicks.
        _characterRefreshSound.Stop();
        _characterRefreshSound.Play();
    }

    /// <summary>
    /// Colors, head and body are rolled in that order. The hair hue and misc hue sliders are not
    /// touched by any of the three.
    /// </summary>
    public void RandomizeAll()
    {
        Randomize_ColorSliders();
        Randomize_HeadSettings();
        RandomizeBodySliders();
    }

    /// <summary>
    /// The tab index is stored even when no model exists yet, so Update can still highlight the
    /// tab.
    /// </summary>
    public void SelectCustomizationTab(int _i)
    {
        _currentCustomizationTab = _i;

        if (_currentRaceModel == null)
        {
            return;
        }

        // On the gear tab, applying a step of 0 keeps the stored gear indices and just redisplays
        // that gear.
        if (_i == 3)
        {
            Apply_ChestpieceValue(0);
            Apply_LeggingsValue(0);
            Apply_WeaponValue(0);
        }
        else
        {
            // Leaving the gear tab clears the hold pose on animator layer 2 and removes
            // chestpiece, leggings and weapon from the display.
            _currentRaceModel.GetComponentInChildren<Animator>().CrossFade("Hold_None", 0.1f, 2);
            _raceDisplayModels[_currentRaceSelected].Remove_ChestPieceDisplay();
            _raceDisplayModels[_currentRaceSelected].Remove_LeggingsDisplay();
            _currentRaceModel.Remove_WeaponDisplay();
        }
    }

    #region RandomizeFunctions
    public void Randomize_ColorSliders()
    {
        _hueSlider.value = Random.Range(_hueSlider.minValue, _hueSlider.maxValue);
        _brightnessSlider.value = Random.Range(_brightnessSlider.minValue, _brightnessSlider.maxValue);
        _contrastSlider.value = Random.Range(_contrastSlider.minValue, _contrastSlider.maxValue);
        _saturationSlider.value = Random.Range(_saturationSlider.minValue, _saturationSlider.maxValue);

        // The int overload excludes the upper bound, so any skin texture group of the current race
        // can be chosen.
        _currentRaceModel._SetTextureIndex = Random.Range(0, _currentRaceModel._scriptablePlayerRace._skinTextureGroups.Length);
    }
    /// <summary>
    /// Resets only the four skin color sliders and the texture index; hair and misc hue keep their
    /// values.
    /// </summary>
    public void DefaultColorSliders()
    {
        _hueSlider.value = 1;
        _brightnessSlider.value = 0;
        _contrastSlider.value = 1;
        _saturationSlider.value = 1;

        _currentRaceModel._SetTextureIndex = 0;
    }

    public void RandomizeBodySliders()
    {
        _bodySlider_height.value = Random.Range(_bodySlider_height.minValue, _bodySlider_height.maxValue);
        _bodySlider_width.value = Random.Range(_bodySlider_width.minValue, _bodySlider_width.maxValue);
        _bodySlider_torsoWidth.value = Random.Range(_bodySlider_torsoWidth.minValue, _bodySlider_torsoWidth.maxValue);
        _bodySlider_armWidth.value = Random.Range(_bodySlider_armWidth.minValue, _bodySlider_armWidth.maxValue);
        _bodySlider_boobSize.value = Random.Range(_bodySlider_boobSize.minValue, _bodySlider_boobSize.maxValue);
        _bodySlider_bellySize.value = Random.Range(_bodySlider_bellySize.minValue, _bodySlider_bellySize.maxValue);
        _bodySlider_bottomWidth.value = Random.Range(_bodySlider_bottomWidth.minValue, _bodySlider_bottomWidth.maxValue);

        // A coin flip: 0 or 1 with equal odds. On 0 the current display state is inverted, so the
        // result depends on what was shown before.
        if(Random.Range(0, 2) == 0)
        {
            ToggleBoobs();
        }
    }
    public void DefaultBodySliders()
    {
        _bodySlider_height.value = 1f;
        _bodySlider_width.value = 1f;
        _bodySlider_torsoWidth.value = 0f;
        _bodySlider_armWidth.value = 0;
        _bodySlider_boobSize.value = 0f;
        _bodySlider_bellySize.value = 0f;
        _bodySlider_bottomWidth.value = 0f;
    }

    /// <summary>
    /// Writes the opposite of the base mesh's current enabled state into the profile's appearance
    /// data. The model does not change here; Handle_CharacterCreationDisplay copies the flag onto
    /// the model on the next frame.
    /// </summary>
    public void ToggleBoobs()
    {
        var profile = ProfileDataManager._current;
        var appearanceData = profile._characterFile._appearanceProfile;
        
        if (_currentRaceModel._baseBoobMesh.enabled)
        {
            appearanceData._displayBoobs = false;
        }
        else
        {
            appearanceData._displayBoobs = true;
        }
    }
    public void BoobSurpriseEffect()
    {
        // A crossfade duration of 0 jumps straight to the state on animator layer 5.
        _currentRaceModel.GetComponentInChildren<Animator>().CrossFade("cc_boobSurprise", 0f, 5);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Open, 1.25f);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Down, 1.25f);
    }
    /// <summary>
    /// Hold and release handlers must come in pairs: the animator bool set here stays true until
    /// OnBoobSliderRelease clears it.
    /// </summary>
    public void OnBoobSliderHold()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().SetBool("_cc_isModifyingBoob", true);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Open, 0);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Down, 0);
    }
    public void OnBoobSliderRelease()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().SetBool("_cc_isModifyingBoob", false);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Closed, 0);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Down, 1);
    }
    public void BottomSurpriseEffect()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().CrossFade("cc_bottomSurprise", 0.1f, 5);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Open, 1.25f);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Left, 1.25f);
    }
    /// <summary>
    /// The bool set here stays true until OnBottomSliderRelease clears it.
    /// </summary>
    public void OnBottomSliderHold()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().SetBool("_cc_isModifyingBottom", true);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Open, 0);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Left, 0);
    }
    public void OnBottomSliderRelease()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().SetBool("_cc_isModifyingBottom", false);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Closed, 0);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Left, 1);
    }
    /// <summary>
    /// Starts the arm check state and also sets the bool, which stays true until OnArmSliderRelease
    /// clears it.
    /// </summary>
    public void OnArmSliderHold()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().CrossFade("cc_armCheck", 0.2f, 5);
        _currentRaceModel.GetComponentInChildren<Animator>().SetBool("_cc_isModifyingArm", true);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Open, 0);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Down, 0);
    }
    public void OnArmSliderRelease()
    {
        _currentRaceModel.GetComponentInChildren<Animator>().SetBool("_cc_isModifyingArm", false);
        _currentRaceModel.Set_MouthCondition(MouthCondition.Closed, 0);
        _currentRaceModel.Set_EyeCondition(EyeCondition.Center, 1);
    }

    /// <summary>
    /// Plays a sample voice line at the pitch just chosen. Races with no chat clips return before
    /// anything is stopped or played.
    /// </summary>
    public void OnVoiceSliderRelease()
    {
        if (_currentRaceModel._scriptablePlayerRace._chatVoiceClips.Length == 0)
        {
            return;
        }

        // Stopping first cuts off any previous sample before the new pitch is applied.
        _aSrcCharacterVoice.Stop();
        _aSrcCharacterVoice.pitch = _voicePitchSlider.value;
        // The pitch set above also applies to this one-shot; the clip is picked at random from all
        // chat clips and played at volume 0.65.
        _aSrcCharacterVoice.PlayOneShot(_currentRaceModel._scriptablePlayerRace._chatVoiceClips[Random.Range(0, _currentRaceModel._scriptablePlayerRace._chatVoiceClips.Length)], 0.65f);

        _currentRaceModel.Set_MouthCondition(MouthCondition.Open, 0.45f);
    }

    /// <summary>
    /// Voice pitch is randomized here along with the head, even though it belongs to the audio
    /// group.
    /// </summary>
    public void Randomize_HeadSettings()
    {
        Randomize_Face();
        Randomize_HairStyle();

        _headSlider_headWidth.value = Random.Range(_headSlider_headWidth.minValue, _headSlider_headWidth.maxValue);
        _headSlider_muzzle.value = Random.Range(_headSlider_muzzle.minValue, _headSlider_muzzle.maxValue);
        _voicePitchSlider.value = Random.Range(_voicePitchSlider.minValue, _voicePitchSlider.maxValue);

        // Ear and misc choices are bounded by the model's own display arrays, while eye and mouth
        // in Randomize_Face use the race's texture arrays.
        _currentRaceModel._SetEarIndex = Random.Range(0, _currentRaceModel._earDisplays.Length);
        _currentRaceModel._SetMiscIndex = Random.Range(0, _currentRaceModel._miscDisplays.Length);
    }
    #endregion


    #region ChangeValueFunctions
    /// <summary>
    /// Each Apply method in this group adds a relative step to an index held on the current model.
    /// Any range handling is left to that model's property.
    /// </summary>
    public void Apply_TextureValue(int _value)
    {
        _currentRaceModel._SetTextureIndex += _value;
    }
    public void Apply_EarValue(int _value)
    {
        _currentRaceModel._SetEarIndex += _value;
    }
    public void Apply_EyeValue(int _value)
    {
        _currentRaceModel._SetEyeIndex += _value;
    }
    public void Apply_MouthValue(int _value)
    {
        _currentRaceModel._SetMouthIndex += _value;
    }
    public void Apply_HairValue(int _value)
    {
        _currentRaceModel._SetHairIndex += _value;
    }
    public void Apply_MiscValue(int _value)
    {
        _currentRaceModel._SetMiscIndex += _value;
    }
    public void Apply_TailValue(int _value)
    {
        _currentRaceModel._SetTailIndex += _value;
    }

    public void Randomize_HairStyle()
    {
        _currentRaceModel._SetHairIndex = Random.Range(0, _currentRaceModel._hairStyles.Length);
    }
    public void Randomize_Face()
    {
        _currentRaceModel._SetEyeIndex = Random.Range(0, _scriptablePlayerRaces[_currentRaceSelected]._eyeTextures.Length);
        _currentRaceModel._SetMouthIndex = Random.Range(0, _scriptablePlayerRaces[_currentRaceSelected]._mouthTextures.Length);
        _currentRaceModel.Reset_Expression();
    }

    #region Apply
    /// <summary>
    /// The += goes through _SetWeaponIndex, so the index wraps before it is used to read the array.
    /// Called with 0, it just redisplays the current choice.
    /// </summary>
    public void Apply_WeaponValue(int _value)
    {
        _SetWeaponIndex += _value;
        // A null entry in the starting weapons stands for no weapon: the hold pose on layer 2 is
        // cleared and the displayed weapon removed.
        if (_currentRaceModel._scriptablePlayerRace._startingWeapons[_SetWeaponIndex] != null)
        {
            _currentRaceModel.Apply_WeaponDisplay(_currentRaceModel._scriptablePlayerRace._startingWeapons[_SetWeaponIndex]);
        }
        else
        {
            _currentRaceModel.GetComponentInChildren<Animator>().CrossFade("Hold_None", 0.1f, 2);
            _currentRaceModel.Remove_WeaponDisplay();
        }
    }
    public void Apply_ChestpieceValue(int _value)
    {
        _SetChestpieceIndex += _value;
        // A null entry means no chestpiece, so only the chestpiece display is removed.
        if (_currentRaceModel._scriptablePlayerRace._startingChestpieces[_SetChestpieceIndex] != null)
        {
            // Chestpieces and leggings share Apply_ArmorDisplay; each item decides which slot it
            // fills.
            _currentRaceModel.Apply_ArmorDisplay(_currentRaceModel._scriptablePlayerRace._startingChestpieces[_SetChestpieceIndex]);
        }
        else
        {
            _currentRaceModel.Remove_ChestPieceDisplay();
        }
    }
    public void Apply_LeggingsValue(int _value)
    {
        _SetLeggingsIndex += _value;
        if (_currentRaceModel._scriptablePlayerRace._startingLeggings[_SetLeggingsIndex] != null)
        {
            _currentRaceModel.Apply_ArmorDisplay(_currentRaceModel._scriptablePlayerRace._startingLeggings[_SetLeggingsIndex]);
        }
        else
        {
            _currentRaceModel.Remove_LeggingsDisplay();
        }
    }
    #endregion
    #endregion


    #region Logic
    /// <summary>
    /// Runs every frame on the creation screen and copies the whole UI state onto the active model,
    /// so the model always mirrors the sliders.
    /// </summary>
    private void Handle_CharacterCreationDisplay()
    {
        var profile = ProfileDataManager._current;
        var appearanceData = profile._characterFile._appearanceProfile;

        // Reassigned each frame so that _currentRaceModel always follows _currentRaceSelected.
        _currentRaceModel = _raceDisplayModels[_currentRaceSelected];

        // Set Values
        _currentRaceModel._isCharacterCreationDisplay = true;
        _currentRaceModel.Apply_CharacterDisplay();

        // Width scales x and height scales y of the armature; z stays at 1. For example, width 1.2
        // and height 0.9 give a scale of (1.2, 0.9, 1).
        _currentRaceModel._armatureTransform.localScale = new Vector3(
            _bodySlider_width.value,
            _bodySlider_height.value,
            1);

        // The model's flag follows the profile, which is where ToggleBoobs writes it.
        _currentRaceModel._displayBoobs = appearanceData._displayBoobs;

        // Head width scales only the head bone's x axis.
        _currentRaceModel._headBoneTransform.localScale = new Vector3(_headSlider_headWidth.value, 1, 1);

        // These flags read the blend shape weights the mesh still holds from the previous frame.
        // They are assigned again below from the slider values, and that later assignment is the
        // one in effect when this method returns.
        _currentRaceModel._assDynamicBones[0].enabled = _currentRaceModel._baseBodyMesh.GetBlendShapeWeight(1) >= 45;
        _currentRaceModel._assDynamicBones[1].enabled = _currentRaceModel._baseBodyMesh.GetBlendShapeWeight(1) >= 45;
        _currentRaceModel._bellyDynamicBone[0].enabled = _currentRaceModel._baseBodyMesh.GetBlendShapeWeight(0) >= 45;

        // Bottom width drives the robe skirt's shape as well as body shape 1, and muzzle drives
        // face shape 1 as well as body shape 3, so one slider moves several meshes.
        _currentRaceModel._robeSkirtMesh.SetBlendShapeWeight(0, _bodySlider_bottomWidth.value);
        _currentRaceModel._faceMesh.SetBlendShapeWeight(1, _headSlider_muzzle.value);

        _currentRaceModel._baseBodyMesh.SetBlendShapeWeight(0, _bodySlider_bellySize.value);
        _currentRaceModel._baseBodyMesh.SetBlendShapeWeight(1, _bodySlider_bottomWidth.value);
        _currentRaceModel._baseBodyMesh.SetBlendShapeWeight(2, _bodySlider_torsoWidth.value);
        _currentRaceModel._baseBodyMesh.SetBlendShapeWeight(3, _headSlider_muzzle.value);

        // The armor meshes get the same weights as the base meshes, so worn armor keeps the chosen
        // body shape.
        _currentRaceModel._armorBodyMesh.SetBlendShapeWeight(0, _bodySlider_bellySize.value);
        _currentRaceModel._armorBodyMesh.SetBlendShapeWeight(1, _bodySlider_bottomWidth.value);
        _currentRaceModel._armorBodyMesh.SetBlendShapeWeight(2, _bodySlider_torsoWidth.value);
        _currentRaceModel._armorBodyMesh.SetBlendShapeWeight(3, _headSlider_muzzle.value);

        _currentRaceModel._baseBoobMesh.SetBlendShapeWeight(0, _bodySlider_boobSize.value);
        _currentRaceModel._armorBoobMesh.SetBlendShapeWeight(0, _bodySlider_boobSize.value);

        _currentRaceModel._baseArmMesh.SetBlendShapeWeight(0, _bodySlider_armWidth.value);
        _currentRaceModel._armorArmMesh.SetBlendShapeWeight(0, _bodySlider_armWidth.value);


        // Dynamic bones are switched on only above a weight of 45. For example, a bottom width of
        // 60 enables both bottom bones, while 30 disables them.
        _currentRaceModel._assDynamicBones[0].enabled = _bodySlider_bottomWidth.value > 45;
        _currentRaceModel._assDynamicBones[1].enabled = _bodySlider_bottomWidth.value > 45;
        _currentRaceModel._bellyDynamicBone[0].enabled = _bodySlider_bellySize.value > 45;

        // Color Sliders
        _currentRaceModel._setSkinColorProfile._hue = _hueSlider.value;
        _currentRaceModel._setSkinColorProfile._brightness = _brightnessSlider.value;
        _currentRaceModel._setSkinColorProfile._contrast = _contrastSlider.value;
        _currentRaceModel._setSkinColorProfile._saturation = _saturationSlider.value;

        _currentRaceModel._setHairStyleHue = _hairHueSlider.value;
        _currentRaceModel._setMiscHue = _miscHueSlider.value;

        // Boob Toggle
        _boobIcon.enabled = appearanceData._displayBoobs;
        _bodySlider_boobSize.interactable = (appearanceData._displayBoobs);
        if (appearanceData._displayBoobs)
        {
            _bodySlider_boobSize.handleRect.GetComponent<Image>().color = Color.white;
        }
        else
        {
            _bodySlider_boobSize.handleRect.GetComponent<Image>().color = Color.grey;
        }

        // The hair hue slider is locked and greyed when the model marks hair hue as following body
        // hue.
        _hairHueSlider.interactable = (_currentRaceModel._hairHueIsBodyHue == false);
        if (_currentRaceModel._hairHueIsBodyHue == false)
        {
            _hairHueSlider.handleRect.GetComponent<Image>().color = Color.white;
        }
        else
        {
            _hairHueSlider.handleRect.GetComponent<Image>().color = Color.grey;
        }
    }

    /// <summary>
    /// The order matters: every field is copied into the profile before Save_ProfileData, and the
    /// menu switches only after saving.
    /// </summary>
    public void CreateCharacter()
    {
        var profile = ProfileDataManager._current;
        var appearanceData = profile._characterFile._appearanceProfile;

        // Reassigned so the values come from the model of the selected race even if no frame has
        // run since the selection.
        _currentRaceModel = _raceDisplayModels[_currentRaceSelected];

        // Create New Character
        appearanceData._setRaceTag = _scriptablePlayerRaces[_currentRaceSelected]._raceName;

        profile._characterFile._nickName = _characterNameInputField.text;
        // A new character always starts with currency 0 and level 1.
        profile._characterFile._currency = 0;
        profile._characterFile._statsProfile._currentLevel = 1;

        // Visual Settings
        appearanceData._setEar = _currentRaceModel._SetEarIndex;
        appearanceData._setHairStyle = _currentRaceModel._SetHairIndex;
        appearanceData._setMisc = _currentRaceModel._SetMiscIndex;
        appearanceData._setEye = _currentRaceModel._SetEyeIndex;
        appearanceData._setMouth = _currentRaceModel._SetMouthIndex;
        appearanceData._setTail = _currentRaceModel._SetTailIndex;

        appearanceData._headWidth = _headSlider_headWidth.value;
        appearanceData._muzzleWeight = _headSlider_muzzle.value;

        appearanceData._heightWeight = _bodySlider_height.value;
        appearanceData._widthWeight = _bodySlider_width.value;
        appearanceData._torsoWeight = _bodySlider_torsoWidth.value;
        appearanceData._armWeight = _bodySlider_armWidth.value;
        appearanceData._bellyWeight = _bodySlider_bellySize.value;
        appearanceData._boobWeight = _bodySlider_boobSize.value;
        appearanceData._bottomWeight = _bodySlider_bottomWidth.value;
        appearanceData._voicePitch = _voicePitchSlider.value;

        appearanceData._setTexture = _currentRaceModel._SetTextureIndex;
        appearanceData._setSkinColorProfile._hue = _hueSlider.value;
        appearanceData._setSkinColorProfile._brightness = _brightnessSlider.value;
        appearanceData._setSkinColorProfile._contrast = _contrastSlider.value;
        appearanceData._setSkinColorProfile._saturation = _saturationSlider.value;

        appearanceData._hairStyleHue = _hairHueSlider.value;
        appearanceData._miscHue = _miscHueSlider.value;

        // Gear
        var chestpieceData = new ItemData();
        var leggingsData = new ItemData();
        var weaponData = new ItemData();

        // The gear indices here are the wrapped values kept by the properties, so they are within
        // bounds for the current race's arrays.
        if (_currentRaceModel._scriptablePlayerRace._startingChestpieces[_setChestpieceIndex] != null)
        {
            chestpieceData._itemName = _currentRaceModel._scriptablePlayerRace._startingChestpieces[_setChestpieceIndex]._itemName;
            chestpieceData._defense = _currentRaceModel._scriptablePlayerRace._startingChestpieces[_setChestpieceIndex]._statArray._defense;
            chestpieceData._attack = _currentRaceModel._scriptablePlayerRace._startingChestpieces[_setChestpieceIndex]._statArray._attack;
            chestpieceData._magicAttack = _currentRaceModel._scriptablePlayerRace._startingChestpieces[_setChestpieceIndex]._statArray._magicAttack;
            chestpieceData._rangedAttack = _currentRaceModel._scriptablePlayerRace._startingChestpieces[_setChestpieceIndex]._statArray._rangedAttack;
            chestpieceData._isEquipped = true;
        }
        if (_currentRaceModel._scriptablePlayerRace._startingLeggings[_setLeggingsIndex] != null)
        {
            leggingsData._itemName = _currentRaceModel._scriptablePlayerRace._startingLeggings[_setLeggingsIndex]._itemName;
            leggingsData._defense = _currentRaceModel._scriptablePlayerRace._startingLeggings[_setLeggingsIndex]._statArray._defense;
            leggingsData._attack = _currentRaceModel._scriptablePlayerRace._startingLeggings[_setLeggingsIndex]._statArray._attack;
            leggingsData._magicAttack = _currentRaceModel._scriptablePlayerRace._startingLeggings[_setLeggingsIndex]._statArray._magicAttack;
            leggingsData._rangedAttack = _currentRaceModel._scriptablePlayerRace._startingLeggings[_setLeggingsIndex]._statArray._rangedAttack;
            leggingsData._isEquipped = true;
        }
        if (_currentRaceModel._scriptablePlayerRace._startingWeapons[_setWeaponIndex] != null)
        {
            weaponData._itemName = _currentRaceModel._scriptablePlayerRace._startingWeapons[_setWeaponIndex]._itemName;
            weaponData._defense = _currentRaceModel._scriptablePlayerRace._startingWeapons[_setWeaponIndex]._statArray._defense;
            weaponData._attack = _currentRaceModel._scriptablePlayerRace._startingWeapons[_setWeaponIndex]._statArray._attack;
            weaponData._magicAttack = _currentRaceModel._scriptablePlayerRace._startingWeapons[_setWeaponIndex]._statArray._magicAttack;
            weaponData._rangedAttack = _currentRaceModel._scriptablePlayerRace._startingWeapons[_setWeaponIndex]._statArray._rangedAttack;
            weaponData._isEquipped = true;
        }

        // The saved inventory is replaced by exactly three entries in a fixed order: chestpiece,
        // leggings, weapon. Anything the profile held before is dropped.
        ItemData[] newEquipment = new ItemData[]
        {
            chestpieceData,
            leggingsData,
            weaponData
        };
        profile._characterFile._inventoryProfile = newEquipment;

        profile.Save_ProfileData();
        // Clearing the name also disables the create button on the next frame through the check in
        // Update.
        ClearCharacterNameInputField();
        MainMenuManager._current.Set_MenuCondition(MainMenuCondition.CharacterSelect);
    }
    #endregion
    #endregion
}
