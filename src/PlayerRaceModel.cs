/*
 * Drives how one player character's body looks in Unity: skin textures and colour, selectable
 * ears, hair, tails and misc pieces, armor overlays, blend-shape body shaping, and a face whose
 * eye and mouth textures, blinks and idle glances change over time. Update runs the per-frame
 * work: random blinks and alternate idles, and swapping face textures to the current expression
 * while its timer counts down. Appearance changes take two steps: callers set the wrapping index
 * properties and weight fields, then call Apply_CharacterDisplay. That method writes skin colour
 * onto the base body materials first, because the breast, ear, hair and tail handlers copy their
 * colour from that body material. Armor is layered onto separate overlay meshes by
 * Apply_ArmorDisplay and undone by the Remove_ methods; the last leggings are kept so that
 * removing a chestpiece can restore them.
 */
using UnityEngine;

public class PlayerRaceModel : MonoBehaviour
{
    /// <summary>
    /// When true, Handle_BodyWeights and Handle_DynamicBoneWeights return at once, so blend shapes
    /// and dynamic bones keep whatever values they already had.
    /// </summary>
    public bool _isCharacterCreationDisplay = false;

    [Header("Base Display")]
    public Transform _armatureTransform = null;
    public Transform _headBoneTransform = null;
    public ScriptablePlayerRace _scriptablePlayerRace;
    public SkinnedMeshRenderer _baseBodyMesh = null;
    public SkinnedMeshRenderer _baseArmMesh = null;
    public SkinnedMeshRenderer _baseBoobMesh = null;
    public SkinnedMeshRenderer _baseFeetMesh = null;
    /// <summary>
    /// Read every frame by Update to enable or disable both breast meshes, and by
    /// Handle_BreastDisplays to decide whether the base breast mesh gets the skin texture and
    /// colour.
    /// </summary>
    public bool _displayBoobs = false;
    /// <summary>
    /// Set when a blink starts and cleared by ResetRestBlink through Invoke, so no new blink can
    /// start during that random pause.
    /// </summary>
    private bool _restBlink = false;
    /// <summary>
    /// True while a new alternate idle may start; cleared when Idle_02 plays and restored by
    /// ResetIdleAlt after a random delay.
    /// </summary>
    private bool _isIdleAnim = true;

    /// <summary>
    /// Wraps out-of-range values by one step instead of clamping. With four skin texture groups, -1
    /// becomes 3 and 4 becomes 0; any more negative value also lands on the last index, and any
    /// larger one on 0. Setting it only stores the index, and nothing is redrawn until
    /// Apply_CharacterDisplay runs. The eye, mouth, ear, hair, misc and tail index properties
    /// follow the same rule, each against its own array.
    /// </summary>
    public int _SetTextureIndex
    {
        get { return _setTextureIndex; }
        set
        {
            if (value < 0) { value = _scriptablePlayerRace._skinTextureGroups.Length - 1; }
            if (value >= _scriptablePlayerRace._skinTextureGroups.Length) { value = 0; }
            _setTextureIndex = value;
        }
    }
    private int _setTextureIndex;
    /// <summary>
    /// Hue, brightness, contrast and saturation from this profile go onto every base body material
    /// in Apply_CharacterDisplay. From there they spread to arms, feet, breasts, ears, and any hair
    /// or tail set to follow the body colour.
    /// </summary>
    public ColorAdjustShader_Profile _setSkinColorProfile;

    /// <summary>
    /// The last leggings applied, kept so Remove_ChestPieceDisplay can put them back on the legs;
    /// Remove_LeggingsDisplay sets it to null.
    /// </summary>
    private ScriptableArmor _cachedLegs;

    [Header("Animator Params")]
    public float _baseMovementMultiplier = 1.0f;
    /// <summary>
    /// Filled in Awake with the first Animator under this object. Armor plays breast states on its
    /// layer 6, and weapon display uses it when no PlayerCombat is found above.
    /// </summary>
    private Animator _raceAnimator = null;

    [Header("Blendshape Weights")]
    [HideInInspector] public float _headWidth = 1.0f;
    [HideInInspector] public float _muzzleWeight = 0;
    [HideInInspector] public float _heightWeight = 1.0f;
    [HideInInspector] public float _widthWeight = 1.0f;
    [HideInInspector] public float _torsoWeight = 0;
    [HideInInspector] public float _armWeight = 0;
    [HideInInspector] public float _boobWeight = 0;
    [HideInInspector] public float _bellyWeight = 0;
    [HideInInspector] public float _bottomWeight = 0;

    [Header("Dynamic Bones")]
    public DynamicBone[] _boobDynamicBones = new DynamicBone[2];
    public DynamicBone[] _assDynamicBones = new DynamicBone[2];
    public DynamicBone[] _bellyDynamicBone = null;

    [Header("Armor Overlay / Meshes")]
    public SkinnedMeshRenderer _armorBodyMesh = null;
    public SkinnedMeshRenderer _armorArmMesh = null;
    public SkinnedMeshRenderer _armorBoobMesh = null;
    public SkinnedMeshRenderer _armorFeetMesh = null;
    /// <summary>
    /// Written into armor overlay slots when a piece is removed, in place of the armor texture.
    /// </summary>
    [SerializeField] private Texture _clearTexture = null;
    /// <summary>
    /// Its _displayArray is indexed by ScriptableHelm._helmIndex. Exactly one entry is active after
    /// a helm is applied, and none after removal.
    /// </summary>
    public EquipDisplayArray _helms = null;
    public SkinnedMeshRenderer _robeSkirtMesh = null;
    public GameObject _robeSkirtObject = null;
    public GameObject _capeContainer = null;
    /// <summary>
    /// Element 0 is shown for the Left shoulder pad type and element 1 for Right, following the
    /// switch in Apply_ArmorDisplay.
    /// </summary>
    public MeshFilter[] _shoulderPadRenders = new MeshFilter[2];

    [Header("Eyes / Mouth")]
    public SkinnedMeshRenderer _faceMesh = null;
    public ColorAdjustShader_Profile _setMiscColorProfile;
    /// <summary>
    /// Expression state read each frame by Handle_CharacterExpressions and changed through
    /// Set_EyeCondition, Set_MouthCondition and Reset_Expression.
    /// </summary>
    private EyeCondition _currentEyeCondition = EyeCondition.Center;
    private MouthCondition _currentMouthCondition = MouthCondition.Closed;
    public int _SetEyeIndex
    {
        get { return _setEyeIndex; }
        set
        {
            if (value < 0) { value = _scriptablePlayerRace._eyeTextures.Length - 1; }
            if (value >= _scriptablePlayerRace._eyeTextures.Length) { value = 0; }
            _setEyeIndex = value;
        }
    }
    private int _setEyeIndex;
    public int _SetMouthIndex
    {
        get { return _setMouthIndex; }
        set
        {
            if (value < 0) { value = _scriptablePlayerRace._mouthTextures.Length - 1; }
            if (value >= _scriptablePlayerRace._mouthTextures.Length) { value = 0; }
            _setMouthIndex = value;
        }
    }
    private int _setMouthIndex;
    /// <summary>
    /// The buffer fields hold the requested duration in seconds, and the current buffers hold the
    /// seconds elapsed since the condition was set. Once elapsed reaches the duration, the
    /// condition falls back to Center or Closed.
    /// </summary>
    private float _eyeConditionBuffer;
    private float _mouthConditionBuffer;
    private float _currentEyeConditionBuffer;
    private float _currentMouthConditionBuffer;
    /// <summary>
    /// True when a condition was set with a time of zero or less. The timers then stop, and the
    /// condition holds until Reset_Expression or another Set call.
    /// </summary>
    [HideInInspector] public bool _eyeConditionIsInfinite;
    [HideInInspector] public bool _mouthConditionIsInfinite;

    [Header("Ears")]
    [SerializeField] private Transform _earDisplayContainer = null;
    /// <summary>
    /// Filled in Awake from the container, inactive children included. Each option is shown or
    /// hidden through its renderer's parent object.
    /// </summary>
    [HideInInspector] public SkinnedMeshRenderer[] _earDisplays = null;
    public int _SetEarIndex
    {
        get { return _setEarIndex; }
        set
        {
            if (value < 0) { value = _earDisplays.Length - 1; }
            if (value >= _earDisplays.Length) { value = 0; }
            _setEarIndex = value;
        }
    }
    private int _setEarIndex;

    [Header("HairStyles")]
    [SerializeField] private Transform _hairStyleDisplayContainer = null;
    /// <summary>
    /// Hair options are toggled through each renderer's own GameObject, unlike ears and tails,
    /// which toggle the parent.
    /// </summary>
    [HideInInspector] public MeshRenderer[] _hairStyles = null;
    public int _SetHairIndex
    {
        get { return _setHairIndex; }
        set
        {
            if (value < 0) { value = _hairStyles.Length - 1; }
            if (value >= _hairStyles.Length) { value = 0; }
            _setHairIndex = value;
        }
    }
    private int _setHairIndex;
    public GameObject _helmHair = null;
    /// <summary>
    /// Used as the hair material's hue only when _hairHueIsBodyHue is false; brightness, contrast
    /// and saturation then stay as they were.
    /// </summary>
    public float _setHairStyleHue = 0;
    public bool _hairHueIsBodyHue = false;

    [Header("Misc Objects")]
    [SerializeField] private Transform _miscDisplayContainer = null;
    /// <summary>
    /// Only hue is set on the chosen misc renderer, taken from _setMiscHue.
    /// </summary>
    [HideInInspector] public MeshRenderer[] _miscDisplays;
    public int _SetMiscIndex
    {
        get { return _setMiscIndex; }
        set
        {
            if (value < 0) { value = _miscDisplays.Length - 1; }
            if (value >= _miscDisplays.Length) { value = 0; }
            _setMiscIndex = value;
        }
    }
    private int _setMiscIndex;
    public float _setMiscHue = 0;

    [Header("Tails")]
    [SerializeField] private Transform _tailDisplayContainer = null;
    [HideInInspector] public SkinnedMeshRenderer[] _tailDisplays = null;
    /// <summary>
    /// When false, the tail keeps its own material colour values, and only its texture follows the
    /// skin group.
    /// </summary>
    [SerializeField] private bool _tailIsBodyColor = false;
    public int _SetTailIndex
    {
        get { return _setTailIndex; }
        set
        {
            if (value < 0) { value = _tailDisplays.Length - 1; }
            if (value >= _tailDisplays.Length) { value = 0; }
            _setTailIndex = value;
        }
    }
    private int _setTailIndex;

    #region UNITY_METHODS
    /// <summary>
    /// Collects the option renderers with includeInactive set, so hidden options are still listed
    /// and their order in the hierarchy fixes what each index means. This must run before any Apply
    /// call reads these arrays.
    /// </summary>
    private void Awake()
    {
        _earDisplays = _earDisplayContainer.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        _hairStyles = _hairStyleDisplayContainer.GetComponentsInChildren<MeshRenderer>(true);
        _tailDisplays = _tailDisplayContainer.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        _miscDisplays = _miscDisplayContainer.GetComponentsInChildren<MeshRenderer>(true);
        _raceAnimator = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Blink and alternate idle run before the expression textures are written. Both breast meshes
    /// are enabled or disabled every frame to follow _displayBoobs.
    /// </summary>
    private void Update()
    {
        Handle_CharacterBlinkEffect();
        Handle_CharacterAltIdle();
        Handle_CharacterExpressions();
        _baseBoobMesh.enabled = _displayBoobs;
        _armorBoobMesh.enabled = _displayBoobs;
    }

    /// <summary>
    /// Each frame writes the textures for the current eye and mouth conditions from the selected
    /// eye and mouth sets, then advances the timers. Example: Set_EyeCondition(Happy, 1.5) shows
    /// the happy eye texture. The elapsed buffer then climbs by Time.deltaTime until it reaches
    /// 1.5, after which the condition becomes Center and the next frame shows the center texture.
    /// </summary>
    private void Handle_CharacterExpressions()
    {
        Material[] _mats = _faceMesh.materials;

        #region EYE_TEXTURES
        // A condition without a case here keeps whatever texture is already on the material.
        switch (_currentEyeCondition)
        {
            case EyeCondition.Center:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._center;
                break;
            case EyeCondition.Up:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._up;
                break;
            case EyeCondition.Down:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._down;
                break;
            case EyeCondition.Left:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._left;
                break;
            case EyeCondition.Right:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._right;
                break;
            case EyeCondition.Hurt:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._hurt;
                break;
            case EyeCondition.Happy:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._happy;
                break;
            case EyeCondition.Pissed:
                _mats[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._pissed;
                break;
        };
        #endregion

        #region MOUTH_TEXTURES
        switch (_currentMouthCondition)
        {
            case MouthCondition.Closed:
                _mats[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._closed;
                break;
            case MouthCondition.Open:
                _mats[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._open;
                break;
            case MouthCondition.Hurt:
                _mats[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._hurt;
                break;
            case MouthCondition.Happy:
                _mats[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._happy;
                break;
            case MouthCondition.Pissed:
                _mats[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._pissed;
                break;
        };
        #endregion

        // A timer stops once it reaches its duration and never runs while its condition is
        // infinite.
        if (_currentEyeConditionBuffer < _eyeConditionBuffer && !_eyeConditionIsInfinite)
        {
            _currentEyeConditionBuffer += Time.deltaTime;
        }
        if (_currentMouthConditionBuffer < _mouthConditionBuffer && !_mouthConditionIsInfinite)
        {
            _currentMouthConditionBuffer += Time.deltaTime;
        }
        // Falling back to Center needs the timer to have reached its duration; an infinite
        // condition skips this step entirely.
        if (!_eyeConditionIsInfinite)
        {
            if (_currentEyeConditionBuffer >= _eyeConditionBuffer && _currentEyeCondition != EyeCondition.Center)
            {
                _currentEyeCondition = EyeCondition.Center;
            }
        }
        if (!_mouthConditionIsInfinite)
        {
            if (_currentMouthConditionBuffer >= _mouthConditionBuffer && _currentMouthCondition != MouthCondition.Closed)
            {
                _currentMouthCondition = MouthCondition.Closed;
            }
        }
    }

    private void ResetRestBlink() => _restBlink = false;
    /// <summary>
    /// Random.Range(0, 1200) gives 0 to 1199, so 50 of the 1200 values start a blink, about a 4%
    /// chance per frame while not resting. A blink jumps blend shape 0 to 100. After that, each
    /// frame closes 9.5 × deltaTime of the remaining gap toward 0; at 60 frames a second, the first
    /// frame drops it to about 84.
    /// </summary>
    private void Handle_CharacterBlinkEffect()
    {
        if (!_restBlink)
        {
            int blinkRand = Random.Range(0, 1200);
            if (blinkRand >= 1150)
            {
                _faceMesh.SetBlendShapeWeight(0, 100);
                // Invoke finds ResetRestBlink by name, so renaming that method stops every blink
                // after the first. The rest lasts 0.1 to 4.85 seconds.
                Invoke("ResetRestBlink", Random.Range(.1f, 4.85f));
                _restBlink = true;
            }
        }
        _faceMesh.SetBlendShapeWeight(0, Mathf.Lerp(_faceMesh.GetBlendShapeWeight(0), 0, 9.5f * Time.deltaTime));
    }

    private void ResetIdleAlt() => _isIdleAnim = true;
    /// <summary>
    /// For a model under a PlayerVisual, alternate idles are skipped when it is the local player
    /// and the main player is doing anything but Idle, or when its PlayerCombat is air attacked.
    /// Otherwise it uses the same 50-in-1200 roll as blinking.
    /// </summary>
    private void Handle_CharacterAltIdle()
    {
        #region ACTION_CONDITIONS
        if (GetComponentInParent<PlayerVisual>())
        {
            PlayerVisual _visual = GetComponentInParent<PlayerVisual>();
            if (_visual.isLocalPlayer && Player._mainPlayer._currentPlayerAction != PlayerAction.Idle)
            {
                return;
            }

            PlayerCombat _combat = GetComponentInParent<PlayerCombat>();
            if (_combat._isAirAttacked)
            {
                return;
            }
        };
        #endregion

        if (_isIdleAnim)
        {
            int _lookAroundRand = Random.Range(0, 1200);
            if (_lookAroundRand >= 1150)
            {
                // When the model is moving, this returns without clearing _isIdleAnim, so the roll
                // is tried again on later frames.
                bool _isMoving = GetComponentInChildren<Animator>().GetBool("_inMovement");
                if (_isMoving)
                {
                    return;
                }
                // Cross-fades to Idle_02 on layer 0 over 0.12 of normalized time. It then blocks
                // further alternate idles for 6.85 to 20.25 seconds until ResetIdleAlt, which is
                // also invoked by name.
                GetComponentInChildren<Animator>().CrossFade("Idle_02", .12f, 0);
                _isIdleAnim = false;
                Invoke("ResetIdleAlt", Random.Range(6.85f, 20.25f));
            };
        }
    }
    #endregion

    #region SHADER_HASH
    /// <summary>
    /// Property IDs are looked up once for the class, and every colour write below uses them.
    /// </summary>
    private static readonly int _HUE = Shader.PropertyToID("_Hue");
    private static readonly int _SATURATION = Shader.PropertyToID("_Saturation");
    private static readonly int _BRIGHTNESS = Shader.PropertyToID("_Brightness");
    private static readonly int _CONTRAST = Shader.PropertyToID("_Contrast");
    private static readonly int _TINT = Shader.PropertyToID("_ColorTint");
    #endregion

    #region APPLY_DISPLAYS

    /// <summary>
    /// Writes the selected skin group's textures into the body material slots given by the race's
    /// indices; both leg slots take the leg texture, and the arm and feet meshes take the body and
    /// leg textures. The skin profile's colour goes onto every body material, then the arm and feet
    /// copy the body material's values. The handlers run last because breasts, ears, body-coloured
    /// hair and tails read their colour from _baseBodyMesh.material, which must already hold the
    /// profile values.
    /// </summary>
    public void Apply_CharacterDisplay()
    {
        Material[] _baseMats = _baseBodyMesh.materials;
        _baseMats[_scriptablePlayerRace._headMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._headTexture;
        _baseMats[_scriptablePlayerRace._bodyMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._bodyTexture;
        _baseMats[_scriptablePlayerRace._upperLegMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._legTexture;
        _baseMats[_scriptablePlayerRace._lowerLegMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._legTexture;
        _baseArmMesh.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._bodyTexture;
        _baseFeetMesh.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._legTexture;
        foreach (Material mat in _baseMats)
        {
            mat.SetFloat(_HUE, _setSkinColorProfile._hue);
            mat.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
            mat.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
            mat.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
        }

        // The edited materials are assigned back before the arm and feet meshes read colour from
        // _baseBodyMesh.material below.
        _baseBodyMesh.materials = _baseMats;
        // _baseBodyMesh.material is the first body material. The loop above gave every body
        // material the same profile values, so the arm and feet end up matching the profile.
        _baseArmMesh.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
        _baseArmMesh.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
        _baseArmMesh.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
        _baseArmMesh.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));
        _baseFeetMesh.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
        _baseFeetMesh.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
        _baseFeetMesh.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
        _baseFeetMesh.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));

        Handle_BodyWeights();
        Handle_BreastDisplays();
        Handle_EarDisplays();
        Handle_HairDisplays();
        Handle_MiscDisplays();
        Handle_TailDisplays();
        Handle_DynamicBoneWeights();
    }

    /// <summary>
    /// Clears both infinite flags and shows Center eyes and a Closed mouth; the timers are left as
    /// they were.
    /// </summary>
    public void Reset_Expression()
    {
        _eyeConditionIsInfinite = false;
        _mouthConditionIsInfinite = false;
        _currentEyeCondition = EyeCondition.Center;
        _currentMouthCondition = MouthCondition.Closed;
    }

    /// <summary>
    /// A time of zero or less is stored as 0 and marks the condition infinite. A positive time
    /// starts a fresh countdown from 0, which Handle_CharacterExpressions advances. Example: (Hurt,
    /// -2) holds Hurt until Reset_Expression or another call.
    /// </summary>
    public void Set_EyeCondition(EyeCondition _eyeCondition, float _time)
    {
        if (_time <= 0)
        {
            _time = 0;
        }

        _eyeConditionIsInfinite = _time <= 0;
        _currentEyeCondition = _eyeCondition;
        _eyeConditionBuffer = _time;
        _currentEyeConditionBuffer = 0;
    }

    /// <summary>
    /// Follows the same rules as Set_EyeCondition, for the mouth; when its time runs out, the mouth
    /// returns to Closed.
    /// </summary>
    public void Set_MouthCondition(MouthCondition _mouthCondition, float _time)
    {
        if (_time <= 0)
        {
            _time = 0;
        }

        _mouthConditionIsInfinite = _time <= 0;
        _currentMouthCondition = _mouthCondition;
        _mouthConditionBuffer = _time;
        _currentMouthConditionBuffer = 0;
    }
    /// <summary>
    /// Colours and textures the overlay meshes for one armor piece, picking the branch by the
    /// piece's exact runtime type. An instance of a class derived from ScriptableHelm,
    /// ScriptableChestpiece or ScriptableLeggings therefore matches none of them. All branches
    /// share the piece's colour adjust values. Order matters between chestpiece and leggings: a
    /// robe skirt chestpiece owns the upper leg slot, and leggings applied while the skirt is
    /// active leave that slot alone.
    /// </summary>
    public void Apply_ArmorDisplay(ScriptableArmor _scriptArmor)
    {
        ScriptablePlayerRace _race = _scriptablePlayerRace;
        Material[] _armorBodies = _armorBodyMesh.materials;
        Material[] _armorFeets = _armorFeetMesh.materials;
        Material[] _armorBoobs = _armorBoobMesh.materials;
        float _hue = _scriptArmor._colorAdjustParams._hue;
        float _saturation = _scriptArmor._colorAdjustParams._saturation;
        float _brightness = _scriptArmor._colorAdjustParams._brightness;
        float _contrast = _scriptArmor._colorAdjustParams._contrast;
        if (_scriptArmor.GetType() == typeof(ScriptableHelm))
        {
            ScriptableHelm _setHelm = (ScriptableHelm)_scriptArmor;
            // Every helm is hidden first so only the chosen one shows; _helmIndex must fall inside
            // _displayArray.
            foreach (GameObject helm in _helms._displayArray)
            {
                helm.SetActive(false);
            };
            _helms._displayArray[_setHelm._helmIndex].SetActive(true);
            MeshRenderer _helmRenderer = _helms._displayArray[_setHelm._helmIndex].GetComponent<MeshRenderer>();
            _helmRenderer.material.SetFloat(_HUE, _hue);
            _helmRenderer.material.SetFloat(_BRIGHTNESS, _brightness);
            _helmRenderer.material.SetFloat(_CONTRAST, _contrast);
            _helmRenderer.material.SetFloat(_SATURATION, _saturation);
        }
        if (_scriptArmor.GetType() == typeof(ScriptableChestpiece))
        {
            ScriptableChestpiece _setChestpiece = (ScriptableChestpiece)_scriptArmor;
            _armorBodies[_race._bodyMaterialIndex].mainTexture = _scriptArmor._armorTexture;
            _armorBodies[_race._bodyMaterialIndex].SetFloat(_HUE, _hue);
            _armorBodies[_race._bodyMaterialIndex].SetFloat(_SATURATION, _saturation);
            _armorBodies[_race._bodyMaterialIndex].SetFloat(_BRIGHTNESS, _brightness);
            _armorBodies[_race._bodyMaterialIndex].SetFloat(_CONTRAST, _contrast);

            // Only the first breast overlay material takes the armor texture and colour.
            _armorBoobs[0].mainTexture = _scriptArmor._armorTexture;
            _armorBoobs[0].SetFloat(_HUE, _hue);
            _armorBoobs[0].SetFloat(_SATURATION, _saturation);
            _armorBoobs[0].SetFloat(_BRIGHTNESS, _brightness);
            _armorBoobs[0].SetFloat(_CONTRAST, _contrast);

            if (_setChestpiece._textureArms)
            {
                _armorArmMesh.material.mainTexture = _scriptArmor._armorTexture;
                _armorArmMesh.material.SetFloat(_HUE, _hue);
                _armorArmMesh.material.SetFloat(_SATURATION, _saturation);
                _armorArmMesh.material.SetFloat(_BRIGHTNESS, _brightness);
                _armorArmMesh.material.SetFloat(_CONTRAST, _contrast);
            };

            // A robe skirt also textures the upper leg slot with the chestpiece, covering any
            // leggings there. Without a skirt, the skirt object is hidden, but the upper leg slot
            // is not restored here.
            if (_setChestpiece._useRobeSkirt)
            {
                _robeSkirtObject.SetActive(true);
                _robeSkirtMesh.material.mainTexture = _scriptArmor._armorTexture;
                _robeSkirtMesh.material.SetFloat(_HUE, _hue);
                _robeSkirtMesh.material.SetFloat(_SATURATION, _saturation);
                _robeSkirtMesh.material.SetFloat(_BRIGHTNESS, _brightness);
                _robeSkirtMesh.material.SetFloat(_CONTRAST, _contrast);

                _armorBodies[_race._upperLegMaterialIndex].mainTexture = _scriptArmor._armorTexture;
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_HUE, _hue);
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_SATURATION, _saturation);
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_BRIGHTNESS, _brightness);
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_CONTRAST, _contrast);
            }
            else
            {
                _robeSkirtObject.SetActive(false);
            };

            // A shoulder pad type without a case leaves both pads as they were.
            switch (_setChestpiece._shoulderPadDisplayType)
            {
                case ScriptableChestpiece.ShoulderPadDisplayType.None:
                    _shoulderPadRenders[0].gameObject.SetActive(false);
                    _shoulderPadRenders[1].gameObject.SetActive(false);
                    break;
                case ScriptableChestpiece.ShoulderPadDisplayType.Both:
                    _shoulderPadRenders[0].gameObject.SetActive(true);
                    _shoulderPadRenders[1].gameObject.SetActive(true);
                    break;
                case ScriptableChestpiece.ShoulderPadDisplayType.Left:
                    _shoulderPadRenders[0].gameObject.SetActive(true);
                    _shoulderPadRenders[1].gameObject.SetActive(false);
                    break;
                case ScriptableChestpiece.ShoulderPadDisplayType.Right:
                    _shoulderPadRenders[0].gameObject.SetActive(false);
                    _shoulderPadRenders[1].gameObject.SetActive(true);
                    break;
            };

            // Without a shoulder pad mesh, the pads keep the mesh and texture from the last
            // chestpiece that had one.
            if (_setChestpiece._shoulderpadMesh)
            {
                _shoulderPadRenders[0].mesh = _setChestpiece._shoulderpadMesh;
                _shoulderPadRenders[1].mesh = _setChestpiece._shoulderpadMesh;
                _shoulderPadRenders[0].GetComponent<MeshRenderer>().material.mainTexture = _setChestpiece._shoulderpadTexture;
                _shoulderPadRenders[1].GetComponent<MeshRenderer>().material.mainTexture = _setChestpiece._shoulderpadTexture;
            }

            // Layer 6 switches at once, with zero fade, between Boob_Armor and Empty;
            // Remove_ChestPieceDisplay returns it to Empty.
            if (_setChestpiece._lockBoobs)
            {
                _raceAnimator.CrossFade("Boob_Armor", 0, 6);
            }
            else
            {
                _raceAnimator.CrossFade("Empty", 0, 6);
            };
        }
        if (_scriptArmor.GetType() == typeof(ScriptableLeggings))
        {
            ScriptableLeggings _setLeggings = (ScriptableLeggings)_scriptArmor;
            // Cached before texturing so that a later chestpiece removal can reapply these
            // leggings.
            _cachedLegs = _scriptArmor;
            if (!_setLeggings._textureUpperLegOnly)
            {
                _armorBodies[_race._lowerLegMaterialIndex].mainTexture = _scriptArmor._armorTexture;
                _armorBodies[_race._lowerLegMaterialIndex].SetFloat(_HUE, _hue);
                _armorBodies[_race._lowerLegMaterialIndex].SetFloat(_SATURATION, _saturation);
                _armorBodies[_race._lowerLegMaterialIndex].SetFloat(_BRIGHTNESS, _brightness);
                _armorBodies[_race._lowerLegMaterialIndex].SetFloat(_CONTRAST, _contrast);
            };
            // activeInHierarchy also depends on the parents; the upper leg is skipped while a robe
            // skirt shows.
            if (!_robeSkirtObject.activeInHierarchy)
            {
                _armorBodies[_race._upperLegMaterialIndex].mainTexture = _scriptArmor._armorTexture;
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_HUE, _hue);
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_SATURATION, _saturation);
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_BRIGHTNESS, _brightness);
                _armorBodies[_race._upperLegMaterialIndex].SetFloat(_CONTRAST, _contrast);
            };
            // When _textureFeet is false, the feet overlay keeps whatever texture it had before.
            if (_setLeggings._textureFeet)
            {
                _armorFeets[0].mainTexture = _scriptArmor._armorTexture;
                _armorFeets[0].SetFloat(_HUE, _hue);
                _armorFeets[0].SetFloat(_SATURATION, _saturation);
                _armorFeets[0].SetFloat(_BRIGHTNESS, _brightness);
                _armorFeets[0].SetFloat(_CONTRAST, _contrast);
            }
        };

        // This runs after every call, including one whose piece matched no branch.
        GetComponent<RenderModify>().FindRenders();
    }

    /// <summary>
    /// Uses the same exact-type matching as Apply_ArmorDisplay; any other type does nothing.
    /// </summary>
    public void Remove_ArmorDisplay(ScriptableArmor _scriptArmor)
    {
        if (_scriptArmor.GetType() == typeof(ScriptableHelm))
        {
            Remove_HelmDisplay();
        }
        if (_scriptArmor.GetType() == typeof(ScriptableChestpiece))
        {
            Remove_ChestPieceDisplay();
        }
        if (_scriptArmor.GetType() == typeof(ScriptableLeggings))
        {
            Remove_LeggingsDisplay();
        }
    }

    public void Remove_HelmDisplay()
    {
        foreach (GameObject helm in _helms._displayArray)
        {
            helm.SetActive(false);
        };
    }

    /// <summary>
    /// Clears the chestpiece overlays, hides the skirt and both pads, then either reapplies the
    /// cached leggings or clears both leg slots. Reapplying works because the skirt is hidden
    /// first: the leggings branch then sees it inactive and also textures the upper leg the robe
    /// had covered. Colour values set by the chestpiece stay on the cleared materials.
    /// </summary>
    public void Remove_ChestPieceDisplay()
    {
        Material[] _armorBodies = _armorBodyMesh.materials;
        Material[] _armorBoobs = _armorBoobMesh.materials;
        ScriptablePlayerRace _race = _scriptablePlayerRace;

        _armorBodies[_race._bodyMaterialIndex].mainTexture = _clearTexture;
        _armorArmMesh.material.mainTexture = _clearTexture;
        _armorBoobs[0].mainTexture = _clearTexture;
        _robeSkirtObject.SetActive(false);
        _shoulderPadRenders[0].gameObject.SetActive(false);
        _shoulderPadRenders[1].gameObject.SetActive(false);
        if (_cachedLegs)
        {
            Apply_ArmorDisplay(_cachedLegs);
        }
        else
        {
            _armorBodies[_race._lowerLegMaterialIndex].mainTexture = _clearTexture;
            _armorBodies[_race._upperLegMaterialIndex].mainTexture = _clearTexture;
        }
        _raceAnimator.CrossFade("Empty", 0, 6);
    }

    /// <summary>
    /// The upper leg is left alone while a robe skirt is active, since the chestpiece textured it.
    /// The feet are cleared whether or not the leggings textured them. Dropping _cachedLegs means a
    /// later chestpiece removal clears the legs instead of restoring them.
    /// </summary>
    public void Remove_LeggingsDisplay()
    {
        Material[] _armorBodies = _armorBodyMesh.materials;
        Material[] _armorFeets = _armorFeetMesh.materials;
        ScriptablePlayerRace _race = _scriptablePlayerRace;
        _armorBodies[_race._lowerLegMaterialIndex].mainTexture = _clearTexture;
        if (!_robeSkirtObject.activeInHierarchy)
        {
            _armorBodies[_race._upperLegMaterialIndex].mainTexture = _clearTexture;
        }
        _armorFeets[0].mainTexture = _clearTexture;
        _cachedLegs = null;
    }

    /// <summary>
    /// Plays the clip for a change of sheath state on the Action layer through PlayerVisual: a
    /// sheathed weapon gets its unsheathe clip, and an unsheathed one its sheathe clip. Without a
    /// PlayerCombat above, it plays the sheathe clip straight on this model's animator. A null clip
    /// handle becomes an empty state name, and any other sheath condition plays nothing.
    /// </summary>
    public void Apply_WeaponDisplay(ScriptableWeapon _scriptWeapon)
    {
        if (!_scriptWeapon) { return; }
        if (GetComponentInParent<PlayerCombat>())
        {
            PlayerCombat _combat = GetComponentInParent<PlayerCombat>();
            PlayerVisual _visual = GetComponentInParent<PlayerVisual>();
            if (_combat._currentSheathCondition == WeaponSheathCondition.Sheathed)
            {
                _visual.Local_CrossFadeAnim(_scriptWeapon.weaponType._weaponTypeUnsheatheClipHandle ?? "", 0, (int)VisualLayerIndex.Action);
            }
            if (_combat._currentSheathCondition == WeaponSheathCondition.Unsheathed)
            {
                _visual.Local_CrossFadeAnim(_scriptWeapon.weaponType._weaponTypeSheatheClipHandle ?? "", 0, (int)VisualLayerIndex.Action);
            }
        }
        else
        {
            _raceAnimator.CrossFade(_scriptWeapon.weaponType._weaponTypeSheatheClipHandle ?? "", 0, (int)VisualLayerIndex.Action);
        }
    }

    /// <summary>
    /// Hides both the sheathed and the unsheathed weapon renders through the first
    /// PlayerModelAnimManager under this object.
    /// </summary>
    public void Remove_WeaponDisplay()
    {
        PlayerModelAnimManager _animManager = GetComponentInChildren<PlayerModelAnimManager>();
        _animManager.Hide_SheathedWeaponRenders();
        _animManager.Hide_UnsheathedWeaponRenders();
    }
    #endregion

    #region HANDLE_DISPLAYS
    /// <summary>
    /// The body and armor body share blend shape indices 0 belly, 1 bottom, 2 torso and 3 muzzle,
    /// so armor overlays follow the body's shape. Face blend shape 1 takes the muzzle weight
    /// because shape 0 is the blink. The arm, breast and robe skirt meshes each use shape 0.
    /// </summary>
    private void Handle_BodyWeights()
    {
        if (_isCharacterCreationDisplay) { return; }
        _baseBodyMesh.SetBlendShapeWeight(0, _bellyWeight);
        _baseBodyMesh.SetBlendShapeWeight(1, _bottomWeight);
        _baseBodyMesh.SetBlendShapeWeight(2, _torsoWeight);
        _baseBodyMesh.SetBlendShapeWeight(3, _muzzleWeight);

        _faceMesh.SetBlendShapeWeight(1, _muzzleWeight);

        _armorBodyMesh.SetBlendShapeWeight(0, _bellyWeight);
        _armorBodyMesh.SetBlendShapeWeight(1, _bottomWeight);
        _armorBodyMesh.SetBlendShapeWeight(2, _torsoWeight);
        _armorBodyMesh.SetBlendShapeWeight(3, _muzzleWeight);

        _baseArmMesh.SetBlendShapeWeight(0, _armWeight);
        _armorArmMesh.SetBlendShapeWeight(0, _armWeight);

        _robeSkirtMesh.SetBlendShapeWeight(0, _bottomWeight);

        _baseBoobMesh.SetBlendShapeWeight(0, _boobWeight);
        _armorBoobMesh.SetBlendShapeWeight(0, _boobWeight);
        _robeSkirtMesh.SetBlendShapeWeight(0, _bottomWeight);
    }

    /// <summary>
    /// Copies the body texture and the body material's colour onto the base breast mesh, so it must
    /// run after the body materials get their colour.
    /// </summary>
    private void Handle_BreastDisplays()
    {
        if (!_displayBoobs) { return; }
        _baseBoobMesh.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._bodyTexture;
        _baseBoobMesh.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
        _baseBoobMesh.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
        _baseBoobMesh.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
        _baseBoobMesh.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));
    }

    /// <summary>
    /// Shows only the parent object of the selected ear renderer and hides the others; with no ear
    /// options, it does nothing.
    /// </summary>
    private void Handle_EarDisplays()
    {
        if (_earDisplays.Length <= 0) { return; }

        for (int i = 0; i < _earDisplays.Length; i++)
        {
            if (i != _SetEarIndex)
            {
                _earDisplays[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _earDisplays[i].transform.parent.gameObject.SetActive(true);
            }
        };

        SkinnedMeshRenderer _renderer = _earDisplays[_setEarIndex];
        if (!_renderer) { return; }

        // The Unity object converts to false when the skin group has no ear texture; the ear then
        // keeps its current texture but still takes the body colour.
        bool _hasEarTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._earTexture;
        if (_hasEarTexture)
        {
            _renderer.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._earTexture;
        }
        _renderer.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
        _renderer.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
        _renderer.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
        _renderer.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));

    }

    /// <summary>
    /// Colours the selected hair renderer from the body or from _setHairStyleHue, then shows only
    /// that style.
    /// </summary>
    private void Handle_HairDisplays()
    {
        if (_hairStyles.Length <= 0) { return; }
        MeshRenderer _renderer = _hairStyles[_setHairIndex];

        if (_hairHueIsBodyHue)
        {
            _renderer.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
            _renderer.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
            _renderer.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
            _renderer.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));
        }
        else
        {
            _renderer.material.SetFloat(_HUE, _setHairStyleHue);
        }

        for (int i = 0; i < _hairStyles.Length; i++)
        {
            if (i != _setHairIndex)
            {
                _hairStyles[i].gameObject.SetActive(false);
            }
            else
            {
                _hairStyles[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the hue on the selected misc renderer and shows only that one; with no misc options, it
    /// does nothing.
    /// </summary>
    private void Handle_MiscDisplays()
    {
        if (_miscDisplays.Length <= 0) { return; }
        MeshRenderer _renderer = _miscDisplays[_setMiscIndex];
        _renderer.material.SetFloat(_HUE, _setMiscHue);
        for (int i = 0; i < _miscDisplays.Length; i++)
        {
            if (i != _setMiscIndex)
            {
                _miscDisplays[i].gameObject.SetActive(false);
            }
            else
            {
                _miscDisplays[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Uses the same show-one pattern as the ears. The texture is replaced only when the skin group
    /// has a tail texture, and the colour is copied only when _tailIsBodyColor is set.
    /// </summary>
    private void Handle_TailDisplays()
    {
        if (_tailDisplays.Length <= 0) { return; }

        for (int i = 0; i < _tailDisplays.Length; i++)
        {
            if (i != _setTailIndex)
            {
                _tailDisplays[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _tailDisplays[i].transform.parent.gameObject.SetActive(true);
            }
        };

        SkinnedMeshRenderer _renderer = _tailDisplays[_setTailIndex];
        bool _hasTailTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._tailTexture;

        if (_hasTailTexture)
        {
            _renderer.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._tailTexture;
        }

        if (_tailIsBodyColor)
        {
            _renderer.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
            _renderer.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
            _renderer.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
            _renderer.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));
        }
    }
    #endregion

    #region DYNAMANIC_BONE_VALUES
    /// <summary>
    /// Dynamic bones turn on at a weight of 45 or more: a _bottomWeight of 60 enables both ass
    /// bones, and 30 disables them. _bellyWeight does the same for the first belly bone.
    /// </summary>
    private void Handle_DynamicBoneWeights()
    {
        if (_isCharacterCreationDisplay) { return; }
        _assDynamicBones[0].enabled = _bottomWeight >= 45 ? true : false;
        _assDynamicBones[1].enabled = _bottomWeight >= 45 ? true : false;
        _bellyDynamicBone[0].enabled = _bellyWeight >= 45 ? true : false;
    }
    #endregion
}
