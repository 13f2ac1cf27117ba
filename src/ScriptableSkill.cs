/*
 * Defines a skill as a data asset holding costs, timing, targeting, effects and outputs, plus the
 * two entry points that use them. Init_SkillInput is the server-side gate that passes a player's
 * request to PlayerCasting.Cast_Skill. Init_SkillBehavior re-checks the costs and the target,
 * deducts mana and health on the server, and applies each condition output to the caster.
 */
using UnityEngine;
using Mirror;
using TMPro;

public class ScriptableSkill : ScriptableObject
{
    [Header("Skill Info")]
    public string _skillName = "New Skill";
    [TextArea(4, 10)] public string _skillDescription = "New Skill Description";
    public Sprite _skillIcon = null;
    public SkillControlType _skillControlType = SkillControlType.Standard;
    public SkillType _skillType = SkillType.Offensive;
    [Space] public ScriptablePlayerBaseClass _baseClassRequirement = null;
    public ScriptablePlayerSubClass _subClassRequirement = null;

    [Header("Skill Targeting")]
    public SkillTargetType _skillTargetType = SkillTargetType.TargetAll;
    public bool _requireTarget = false;

    [Header("Skill Params")]
    public float _castTime = 0.85f;
    public float _coolDown = 1.25f;
    public int _manaCost = 15;
    public int _healthCost = 0;

    public bool _lockMovementWhileCasting = false;
    public float _castLockMovementTime = 0f;

    public bool _strafeDirection = false;

    [Header("Skill Effects")]
    public Texture _channelEffectTexture = null;
    public Texture _channelGroundGlyphTexture = null;

    public Color _channelEffectColor = Color.white;
    public Color _castEffectColor = Color.white;

    public bool _channelEffectIsWorldSpace = false;

    [Header("Skill Audio")]
    public AudioClip _channelSound = null;
    public AudioClip _castSound = null;

    public float _channelSoundPitch = 1f;
    public float _castSoundPitch = 1f;

    [Header("Skill Output")]
    public SkillObject[] _skillObjectOutputs = null;
    public ScriptableCondition[] _conditionOutputs = null;

    public void Init_SkillInput(StatusEntity obj)
    {
        if (!obj.isServer) { return; }
        if (obj._currentMana < _manaCost) { return; }
        // Health must stay strictly above the cost, so a caster with 10 health cannot pay a cost
        // of 10, while mana only needs to equal its cost.
        if (obj._currentHealth <= _healthCost) { return; }

        // Only players are routed to casting here; for other StatusEntity callers that pass the
        // checks, nothing happens.
        if (obj._isPlayer)
        {
            PlayerCasting pCast = obj.GetComponent<PlayerCasting>();
            PlayerTargeting pTarget = obj.GetComponent<PlayerTargeting>();

            if (!pTarget._syncSelectedEntity && _requireTarget)
                return;

            pCast.Cast_Skill(this);
        }
    }
    public void Init_SkillBehavior(StatusEntity _obj)
    {
        if (_obj._currentMana < _manaCost)
            return;
        if (_obj._currentHealth <= _healthCost)
            return;

        if (_obj._isPlayer)
        {
            PlayerTargeting pTarget = _obj.GetComponent<PlayerTargeting>();

            if (!pTarget._syncSelectedEntity && _requireTarget)
                return;
        }

        // An empty outputs array ends the cast with a warning before any cost is taken.
        if (_conditionOutputs.Length == 0)
        {
            Debug.LogWarning("There are no condition outputs on this skill you're trying to cast.");
            return;
        }

        // Costs and the chat message are applied only on the server, while the condition loop
        // below runs on whichever side calls this.
        if (_obj.isServer)
        {
            _obj.Change_Mana(_obj._currentMana - _manaCost);
            _obj.Change_Health(_obj._currentHealth - _healthCost);
            _obj.GetComponent<ChatBehaviour>().Target_GameLogicMessage("Casted " + _skillName + ".");
        }

        for (int i = 0; i < _conditionOutputs.Length; i++)
        {
            _conditionOutputs[i].Apply_ConditionToEntity(_obj);
        }
    }
}
