/*
 * Builds the ScriptableObject assets the game reads and stores each one in the shared World. These
 * are a combat element, a level gain table, three stat attributes, three weapon types, eleven
 * items, three conditions, two skills, the playable race and two creep types. Small factory
 * helpers each create an asset through Asset<T>, set the fields the game reads and return it.
 * Build_Assets runs before Build_Prefabs, so links to models and projectiles are left for that
 * step. At the end every asset goes through Placeholders.Fill, which only has an asset and no host
 * object, so component and GameObject references stay null.
 */
using UnityEngine;

/// <summary>The assets the game reads (what the project's .asset files hold), art left blank.</summary>
public static partial class SceneBuilder
{
    static void Build_Assets(World w)
    {
        // The element's name also names the pooled hit effect in Build_Prefabs
        // ("_hitEffect_Normal").
        w._element = Asset<ScriptableCombatElement>("element_normal");
        w._element._elementName = "Normal";

        // Two back-to-back level ranges: levels 1 to 10 use 25 and levels 11 to 100 use 15, with
        // no gap or overlap between them.
        w._gainTable = Asset<ScriptableLevelGainTable>("levelGainTable");
        w._gainTable._expGains = new[]
        {
            new ExperienceGain { _levelRange_floor = 1, _levelRange_ceiling = 10, _experienceGainPercentage = 25f },
            new ExperienceGain { _levelRange_floor = 11, _levelRange_ceiling = 100, _experienceGainPercentage = 15f },
        };

        w._attributes = new[]
        {
            Attribute("Strength", "Raises attack and max health.", new StatStruct { _attack = 1, _maxHealth = 1 }),
            Attribute("Intellect", "Raises magic attack and max mana.", new StatStruct { _magicAttack = 1, _maxMana = 1 }),
            Attribute("Dexterity", "Raises ranged attack and defense.", new StatStruct { _rangedAttack = 1, _defense = 1 }),
        };

        // Weapon types: clip handles name the states of the race model's controller.
        w._meleeType = WeaponType("Sword", WeaponCombatType.Melee, DamageWeight.Medium, 0);
        // The display index (0, 1, 2) picks the sheathed and unsheathed weapon renderer of the
        // same index that Build_RaceModel creates, so these three indexes must stay within its
        // three renderers.
        w._rangedType = WeaponType("Bow", WeaponCombatType.Ranged, DamageWeight.Light, 1);
        w._magicType = WeaponType("Staff", WeaponCombatType.Magic, DamageWeight.Light, 2);
        // Only the melee type allows a shield.
        w._meleeType._allowShield = true;
        // Swing timing fitted to the model's 0.55 s swing clips (the defaults outlast them): the next
        // swing may start before a clip ends, so a held attack runs the combo.
        w._meleeType._attackActionBuffer = 0.6f;
        w._meleeType._attackSwingCooldown = 0.45f;
        // A leap long enough for the jump hitbox's persistent damage to tick more than once.
        w._meleeType._JumpAttackJumpForce = 10f;
        w._meleeType._JumpAttackFowardForce = 4f;
        w._meleeType._JumpAttackJumpGravityMultiply = 4f;

        // Items of each kind.
        w._sword = Weapon("Wooden Sword", w._meleeType, 1, new StatStruct { _attack = 4 });
        w._bow = Weapon("Crude Bow", w._rangedType, 1, new StatStruct { _rangedAttack = 4 });
        w._staff = Weapon("Oak Staff", w._magicType, 1, new StatStruct { _magicAttack = 4 });
        w._chestpiece = Item(Asset<ScriptableChestpiece>("chest_leatherVest"), "Leather Vest", ItemRarity.Common, 8);
        w._chestpiece._statArray = new StatStruct { _defense = 2 };
        w._chestpiece._shoulderPadDisplayType = ScriptableChestpiece.ShoulderPadDisplayType.Both;
        w._chestpiece._textureArms = true;
        w._leggings = Item(Asset<ScriptableLeggings>("legs_leatherPants"), "Leather Pants", ItemRarity.Common, 6);
        w._leggings._statArray = new StatStruct { _defense = 1 };
        w._leggings._textureFeet = true;
        // The helm is the only item with a level requirement above 1.
        w._helm = Item(Asset<ScriptableHelm>("helm_ironCap"), "Iron Cap", ItemRarity.Rare, 20);
        w._helm._statArray = new StatStruct { _defense = 3 };
        w._helm._levelRequirement = 4;
        w._cape = Item(Asset<ScriptableCape>("cape_travelCloak"), "Travel Cloak", ItemRarity.Common, 10);
        w._ring = Item(Asset<ScriptableRing>("ring_copperBand"), "Copper Band", ItemRarity.Exotic, 50);
        w._ring._statArray = new StatStruct { _magicAttack = 2 };
        w._shield = Item(Asset<ScriptableShield>("shield_buckler"), "Buckler", ItemRarity.Common, 12);
        w._shield._statArray = new StatStruct { _defense = 2 };
        // The consumable stacks up to 10 per slot.
        w._potion = Item(Asset<ScriptableConsumable>("consumable_bread"), "Bread", ItemRarity.Common, 2);
        w._potion._maxStackAmount = 10;
        w._currencyItem = Item(Asset<ScriptableItem>("item_currency"), "Crowns", ItemRarity.Common, 1);
        // Lists all eleven items; the loop at the end fills each one exactly once.
        w._items = new ScriptableItem[] { w._sword, w._bow, w._staff, w._chestpiece, w._leggings, w._helm, w._cape, w._ring, w._shield, w._potion, w._currencyItem };

        // Conditions and skills: one self skill, one that needs a target.
        w._regen = Condition(Asset<ScriptableStatusCondition>("condition_regen"), "Regen", 5f, 1f);
        w._regen._applyHealth = 5;
        w._fortify = Condition(Asset<ScriptableCombatStatCondition>("condition_fortify"), "Fortify", 8f, 0f);
        w._fortify._addDefense = 5;
        w._slow = Condition(Asset<ScriptableMovementCondition>("condition_slow"), "Slow", 4f, 0f);
        // A negative change to lower move speed.
        w._slow._changeMoveSpeed = -8f;
        w._conditions = new ScriptableCondition[] { w._regen, w._fortify, w._slow };

        // Mend is cast on oneself and applies both Regen and Fortify; Hex needs a target, aims at
        // an enemy and applies Slow.
        w._mendSkill = Skill("Mend", SkillType.Support, false, 0.85f, 10, w._regen, w._fortify);
        w._hexSkill = Skill("Hex", SkillType.Offensive, true, 0.5f, 8, w._slow);
        w._hexSkill._skillTargetType = SkillTargetType.TargetEnemy;

        // The playable race (its model prefab is linked once the prefabs exist).
        w._race = Asset<ScriptablePlayerRace>("playerRace_imp");
        w._race._raceName = "Imp";
        w._race._raceDescription = "Small, quick and stubborn.";
        w._race._raceDefaultNames = new[] { "Pip", "Nim", "Tok" };
        w._race._racialFreelancerSkills = new[] { w._hexSkill };
        // Arrays are sized with empty slots, so Placeholders.Fill below can fill each slot where
        // it is able to.
        w._race._skinTextureGroups = new SkinTextureGroup[2];
        w._race._eyeTextures = new EyeTextureGroup[2];
        w._race._mouthTextures = new MouthTextureGroup[2];
        w._race._chatVoiceClips = new AudioClip[1];
        // The character starts with one of each weapon, the vest, the pants and the bread.
        w._race._startingWeapons = new[] { w._sword, w._bow, w._staff };
        w._race._startingChestpieces = new[] { w._chestpiece };
        w._race._startingLeggings = new[] { w._leggings };
        w._race._startingItems = new ScriptableItem[] { w._potion };
        // Indexes into the four materials of the race model's "body" renderer, which
        // Build_RaceModel creates with exactly four.
        w._race._headMaterialIndex = 0; w._race._bodyMaterialIndex = 1; w._race._upperLegMaterialIndex = 2; w._race._lowerLegMaterialIndex = 3;

        // Creep types (their model prefabs are linked once the prefabs exist).
        w._creep = Creep("Slime", 1, 1f, w._potion);
        // The Hopper is level 2 with 1.2 health multiplier; its model is the jumper built in
        // Build_Prefabs.
        w._jumperCreep = Creep("Hopper", 2, 1.2f, w._potion);
        w._jumperCreep._basePainStateChance = 40;

        // Fills every asset not filled in the two loops below; race._raceModel and the creeps'
        // _creepObject are still unset here and are linked later by Build_Prefabs.
        foreach (ScriptableObject a in new ScriptableObject[] { w._element, w._gainTable, w._meleeType, w._rangedType, w._magicType, w._regen, w._fortify, w._slow, w._mendSkill, w._hexSkill, w._race, w._creep, w._jumperCreep })
            Placeholders.Fill(a);
        foreach (ScriptableObject a in w._items) Placeholders.Fill(a);
        foreach (ScriptableObject a in w._attributes) Placeholders.Fill(a);
    }

    static ScriptableStatAttribute Attribute(string name, string text, StatStruct weights)
    {
        // Asset named after the attribute, e.g. "attribute_Strength"; a single modifier struct
        // carries the given stat weights.
        ScriptableStatAttribute a = Asset<ScriptableStatAttribute>("attribute_" + name);
        a._attributeName = name;
        a._attributeDescriptor = text;
        a._statStructs = new[] { new AttributeModifierStruct { _statStruct = weights, _statIncreasePercentage = 1f, _statDampen = 2f, _statBaseMultiplier = 0.05f } };
        return a;
    }

    /// <summary>
    /// Builds the clip handle names that Build_PlayerController gives its clips. For "Sword" they
    /// are "Hold_Sword", "PutAway_Sword", "Sword_atk" (numbered 1 to 3 there), "Sword_jumpAtk",
    /// "Sword_jumpLand" and "Sword_charge".
    /// </summary>
    static ScriptableWeaponType WeaponType(string name, WeaponCombatType type, DamageWeight weight, int displayIndex)
    {
        ScriptableWeaponType t = Asset<ScriptableWeaponType>("weaponType_" + name);
        t._weaponTypeName = name;
        t._combatType = type;
        t._damageWeight = weight;
        // One index serves both the sheathed and the unsheathed display.
        t._weaponDisplaySheathedIndex = displayIndex;
        t._weaponDisplayUnsheathedIndex = displayIndex;
        t._weaponTypeSheatheClipHandle = "Hold_" + name;
        t._weaponTypeUnsheatheClipHandle = "PutAway_" + name;
        t._weaponTypeAttackClipHandle = name + "_atk";
        t._weaponTypeJumpAttackClipHandle = name + "_jumpAtk";
        t._weaponTypeJumpLandClipHandle = name + "_jumpLand";
        t._weaponTypeChargeHandle = name + "_charge";
        return t;
    }

    static T Item<T>(T item, string name, ItemRarity rarity, int value) where T : ScriptableItem
    {
        item._itemName = name;
        // Lowercases the whole name: "Wooden Sword" gives "A wooden sword.".
        item._itemDescription = "A " + name.ToLower() + ".";
        item._itemRarity = rarity;
        item._itemValue_sell = value;
        return item;
    }

    static ScriptableWeapon Weapon(string name, ScriptableWeaponType type, int level, StatStruct stats)
    {
        // Spaces are removed from the asset name: "Crude Bow" becomes "weapon_CrudeBow".
        ScriptableWeapon w = Item(Asset<ScriptableWeapon>("weapon_" + name.Replace(" ", "")), name, ItemRarity.Common, 10);
        w.weaponType = type;
        w._levelRequirement = level;
        w._statArray = stats;
        // Three forces, one for each of the three attack clips, whose events pass index 0, 1 or 2
        // to Set_WeaponForce.
        w._weaponForces = new[] { 4f, 6f, 12f };
        return w;
    }

    static T Condition<T>(T c, string name, float duration, float repeatRate) where T : ScriptableCondition
    {
        c._conditionName = name;
        // A float of 5 concatenates as "5", so Regen reads "Regen for 5 seconds.".
        c._conditionDescription = name + " for " + duration + " seconds.";
        c._duration = duration;
        c._repeatRate = repeatRate;
        return c;
    }

    static ScriptableSkill Skill(string name, SkillType type, bool requireTarget, float castTime, int manaCost, params ScriptableCondition[] conditions)
    {
        ScriptableSkill s = Asset<ScriptableSkill>("skill_" + name);
        s._skillName = name;
        s._skillDescription = name + ".";
        s._skillType = type;
        s._requireTarget = requireTarget;
        s._castTime = castTime;
        // Every skill gets the same 2 s cooldown.
        s._coolDown = 2f;
        s._manaCost = manaCost;
        s._conditionOutputs = conditions;
        return s;
    }

    static ScriptableCreep Creep(string name, int level, float health, ScriptableItem drop)
    {
        ScriptableCreep c = Asset<ScriptableCreep>("creep_" + name);
        c._creepName = name;
        c._creepLevel = level;
        c._healthMultiplier = health;
        c._attackMultiplier = 1.5f;
        c._defenseMultiplier = 1f;
        c._evasionChanceMultiplier = 0f;
        c._experienceMultiplier = 1f;
        c._wanderingRadius = 8f;
        c._medianCurrencyDrop = 5;
        c._currencyDropRange = 2;
        // A single drop entry: the given item, weight 50, quantity 1.
        c._itemDrops = new[] { new ItemDrop { _item = drop, _dropWeight = 50, _dropQuantity = 1 } };
        return c;
    }
}
