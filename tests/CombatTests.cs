/*
 * Drives combat end to end: each fact enters the game, spawns creeps through SpawnCreep, feeds
 * mouse and key input, steps frames and then checks creep health, animator states, projectiles,
 * pooled effects and floating numbers. Damage is checked against the range in AssertFormula, since
 * every hit carries a random roll. Other weapons come in through Equip. Frame counts are derived
 * from seconds divided by Time.deltaTime.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>A creep of the example's type, spawned on the server as the spawner does.</summary>
    Creep SpawnCreep(Vector3 at)
    {
        GameObject go = Object.Instantiate(W._creepPrefab);
        go.transform.position = at;
        Creep c = go.GetComponent<Creep>();
        // The prefab carries no creep data, so the creep asset and its name are set here, before
        // NetworkServer.Spawn.
        c._scriptCreep = W._creep;
        c._creepName = W._creep._creepName;
        SceneManager.MoveGameObjectToScene(go, W._fieldScene);
        NetworkServer.Spawn(go);
        Step();
        return c;
    }

    Vector3 Ahead(float distance) => P.transform.position + P.transform.forward * distance;
    static int Health(Component c) => c.GetComponent<StatusEntity>()._currentHealth;
    Animator RaceAnimator => Get<Animator>(P.GetComponent<PlayerVisual>(), "_raceAnimator");
    /// <summary>
    /// Reads the race animator's Visual layer; attack clips are named by the weapon type's handle
    /// with 1, 2 or 3 appended, so handle + 1 is the first swing.
    /// </summary>
    bool Playing(string clip) => RaceAnimator.GetCurrentAnimatorStateInfo((int)VisualLayerIndex.Visual).IsName(clip);

    /// <summary>The damage formula: its base, a -3..+3 roll, a floor of 1.</summary>
    static void AssertFormula(int atk, Creep c, int lost)
    {
        // The float product is truncated to int before the integer division: attack 40 against
        // defense 10 gives 50 * 1.32 = 66, then 1600 / 66 = 24, so a loss of 21..27 passes.
        int b = atk * atk / (int)((atk + c._defense) * 1.32f);
        // The lower bound never drops under 1: attack 5 against defense 100 gives 25 / 138 = 0, so
        // only 1..3 passes.
        Assert.InRange(lost, System.Math.Max(1, b - 3), b + 3);
    }

    void Equip(ScriptableWeapon weapon)
    {
        // Giving the item and stepping once lets it reach the inventory list before its index is
        // read.
        Give(weapon);
        Step();
        // LastIndexOf picks the newest copy when the player already holds the same weapon.
        P.GetComponent<PlayerEquipment>().Cmd_EquipItem(P.GetComponent<PlayerInventory>()._scriptableItems.LastIndexOf(weapon));
        Step(2);
        Assert.Same(weapon, P.GetComponent<PlayerCombat>()._equippedWeapon);
    }

    /// <summary>
    /// Includes inactive children, so text under an object not yet shown is still found; there is
    /// one entry per FloatingValue in the scene.
    /// </summary>
    static List<TMP_Text> FloatingTexts() =>
        Object.FindObjectsOfType<FloatingValue>().Select(f => f.GetComponentInChildren<TMP_Text>(true)).ToList();

    [Fact]
    public void J09_MeleeHitDamagesCreep()
    {
        EnterGame();
        P.GetComponent<PlayerStats>()._statStruct._attack = 40; // a hit well above the roll
        PlayerCombat combat = P.GetComponent<PlayerCombat>();
        Creep creep = SpawnCreep(Ahead(2f));
        int full = Health(creep);

        // Attack draws the sword and swings: clip 1 plays, its event opens the hitbox.
        int frame = 0;
        while (!combat._meleeHitBox.enabled && frame++ < 30) Hold(1, KeyCode.Mouse0);
        // The loop above holds the button one frame at a time, at most 30 times, until the hitbox
        // opens; if it never opens, this assert fails.
        Assert.True(combat._meleeHitBox.enabled);
        Assert.Equal(WeaponSheathCondition.Unsheathed, combat._currentSheathCondition);
        Assert.True(Playing(W._meleeType._weaponTypeAttackClipHandle + 1));
        Step();
        Assert.True(creep._creepRB.velocity.y > 0f, "knocked back");
        Step(2);

        // The creep takes one hit of the formula.
        int lost = full - Health(creep);
        AssertFormula(P.GetComponent<PlayerStats>()._statStruct._attack, creep, lost);
        Assert.Same(P, creep._playerTagged);
        Assert.Equal(P.netIdentity, creep._targetedNetObj);

        // Assert.Single also fails if a second number appeared, so the swing landed exactly once.
        TMP_Text number = Assert.Single(FloatingTexts());
        FloatingValue value = number.GetComponentInParent<FloatingValue>();
        Assert.Equal(lost.ToString(), number.text);
        Assert.Same(value._floatGradients[0], number.colorGradientPreset); // the damage colour
        Assert.Same(creep.transform, value._setFollowObject);

        GameObject effect = Assert.Single(Object.FindObjectsOfType<AudioSource>().Select(a => a.gameObject),
            g => g.name == "_hitEffect_" + W._element._elementName); // one pooled effect a hit
        Assert.Equal(creep.transform.position.y + 2.5f, effect.transform.position.y, 0.5f);
        Assert.Same(W._element._mediumHitSfx, effect.GetComponent<AudioSource>().clip);

        // The hitbox closes after the weapon type's hitbox time.
        Step((int)System.Math.Ceiling(W._meleeType._hitboxTime / Time.deltaTime) + 1);
        Assert.False(combat._meleeHitBox.enabled);
    }

    [Fact]
    public void MeleeCombo_PlaysClipsOneTwoThree_AndRestartsAfterAPause()
    {
        EnterGame();
        string atk = W._meleeType._weaponTypeAttackClipHandle;
        List<string> played = new List<string>();
        // Over 110 held frames, each clip is added when it becomes current and differs from the
        // last entry, so the list records the order of swings.
        for (int i = 0; i < 110; i++)
        {
            Hold(1, KeyCode.Mouse0);
            foreach (string c in new[] { atk + 1, atk + 2, atk + 3 })
                if (Playing(c) && (played.Count == 0 || played[played.Count - 1] != c)) played.Add(c);
        }
        Assert.Equal(new[] { atk + 1, atk + 2, atk + 3, atk + 1 }, played.Take(4));

        // One swing, then a pause longer than the combo window: the next swing is clip 1 again.
        Step(80);
        Hold(1, KeyCode.Mouse0);
        // 40 steps after a swing is inside the combo window and 70 is past it; the test needs the
        // window's end to fall between them.
        Step(40);
        Hold(1, KeyCode.Mouse0);
        Assert.True(Playing(atk + 2), "the second swing within the window continues the combo");
        Step(70);
        Hold(1, KeyCode.Mouse0);
        Assert.True(Playing(atk + 1), "after the window the combo restarts");
    }

    [Fact]
    public void MeleeHitbox_HitsWhenItOpensNotWhileTheCreepStays_AndSparesDeadCreeps()
    {
        EnterGame();
        // Two creeps 1.2 apart across the player's facing, placed as mirror images so only their
        // condition differs.
        Creep live = SpawnCreep(Ahead(2f) + P.transform.right * 0.6f);
        Creep dead = SpawnCreep(Ahead(2f) - P.transform.right * 0.6f);
        dead._currentCreepCondition = CreepCondition.Dead;
        int liveFull = Health(live), deadFull = Health(dead);

        // The list starts with full health and gains an entry only when health changes, so a count
        // of 2 means exactly one drop in 20 frames.
        List<int> seen = new List<int> { liveFull };
        Hold(1, KeyCode.Mouse0);
        for (int i = 0; i < 20; i++)
        {
            Step();
            if (Health(live) != seen[seen.Count - 1]) seen.Add(Health(live));
        }
        Assert.Equal(2, seen.Count); // one drop for the swing, none while the creep stays inside
        Assert.Equal(deadFull, Health(dead));
        Assert.Null(dead._playerTagged);
    }

    [Fact]
    public void J10_JumpAttackDealsPersistentDamageAndSoftLocksOnLanding()
    {
        EnterGame();
        PlayerCombat combat = P.GetComponent<PlayerCombat>();
        PlayerMove move = P.GetComponent<PlayerMove>();
        Hold(1, KeyCode.Z);
        Step(20);
        Creep creep = SpawnCreep(Ahead(1.5f));
        int full = Health(creep);

        Press(KeyCode.Space);
        Assert.Equal(MovementAction.Jumping, move._currentMovementAction);
        Hold(1, KeyCode.Mouse0);
        Assert.True(Playing(W._meleeType._weaponTypeJumpAttackClipHandle));
        Assert.Equal(MovementLockType.Soft_lock, move._movementLockType);

        List<int> hits = new List<int>();
        int last = full, landedAt = -1;
        // Runs up to 250 frames, stopping on the first frame after the start that shows the
        // landing clip; hits keeps the frame index of each health change.
        for (int f = 0; f < 250 && landedAt < 0; f++)
        {
            Step();
            if (Health(creep) != last) { hits.Add(f); last = Health(creep); }
            if (f > 0 && Playing(W._meleeType._weaponTypeJumpLandClipHandle)) landedAt = f;
        }
        Assert.True(landedAt > 0, "landed");
        Assert.True(hits.Count >= 2, "persistent damage hits: " + string.Join(",", hits));
        // Smallest allowed spacing in frames: a rate of 0.5 s at a 0.02 s step gives 0.5 / 0.85 /
        // 0.02 = 29.4, floored to 29.
        int gap = (int)System.Math.Floor(W._meleeType._persistantDamageRate / 0.85f / Time.deltaTime);
        for (int i = 1; i < hits.Count; i++) Assert.True(hits[i] - hits[i - 1] >= gap, "hits at " + string.Join(",", hits));

        // Landing closes the hitbox and soft-locks movement for 0.4 s.
        Assert.False(combat._meleeJumpHitBox.enabled);
        Assert.False(combat._isAirAttacked);
        Assert.Equal(MovementLockType.Soft_lock, move._movementLockType);
        Step(25);
        Assert.Equal(MovementLockType.None, move._movementLockType);
    }

    [Fact]
    public void J11_RangedAttackFiresPooledProjectileAtTheFirstCreep()
    {
        EnterGame();
        Equip(W._bow);
        P.GetComponent<PlayerStats>()._statStruct._rangedAttack = 40;
        Creep first = SpawnCreep(Ahead(8f));
        Creep second = SpawnCreep(Ahead(13f));
        int firstFull = Health(first), secondFull = Health(second);

        Hold(12, KeyCode.Mouse0);
        Assert.True(Playing(W._rangedType._weaponTypeAttackClipHandle + 1));
        GameObject arrow = null;
        // Polls up to 20 frames for the first ProjectileObject; !arrow uses Unity's Object-to-bool
        // test.
        for (int f = 0; f < 20 && !arrow; f++)
        {
            Step();
            arrow = Object.FindObjectsOfType<ProjectileObject>().Select(p => p.gameObject).FirstOrDefault();
        }
        Assert.NotNull(arrow);
        Assert.Equal(W._arrow.name, arrow.name);
        Step(30);

        AssertFormula(P.GetComponent<PlayerStats>()._statStruct._rangedAttack, first, firstFull - Health(first));
        Assert.Same(P, first._playerTagged);
        // The creep further along the same line is untouched, so the arrow stopped at the first.
        Assert.Equal(secondFull, Health(second));
        Assert.False(arrow.activeSelf, "the arrow went back to the pool");

        // The next shot reuses the pooled arrow.
        Step(30);
        bool reused = false;
        // SetKey keeps the button down across steps until the pooled arrow comes back active.
        EngineHost.SetKey(KeyCode.Mouse0, true);
        for (int f = 0; f < 20 && !reused; f++) { Step(); reused = arrow.activeSelf; }
        EngineHost.SetKey(KeyCode.Mouse0, false);
        Assert.True(reused);
        // A single ProjectileObject means the shot reused the arrow instead of making another.
        Assert.Single(Object.FindObjectsOfType<ProjectileObject>());
    }

    [Fact]
    public void MagicWeaponChargesWhileHeldAndFiresOnRelease()
    {
        EnterGame();
        Equip(W._staff);
        P.GetComponent<PlayerStats>()._statStruct._magicAttack = 40;
        PlayerCombat combat = P.GetComponent<PlayerCombat>();
        ParticleSystem[] charge = P.GetComponentInChildren<PlayerModelAnimManager>()._scepterChargeEffects;
        Creep creep = SpawnCreep(Ahead(8f));
        int full = Health(creep);
        // Charge steps in frames: a 0.5 s interval at a 0.02 s step is 25.
        int interval = (int)System.Math.Ceiling(W._staff._chargeInterval / Time.deltaTime);

        EngineHost.SetKey(KeyCode.Mouse0, true);
        Step(2);
        Assert.True(combat._isChargingWeapon);
        Assert.True(Playing(W._magicType._weaponTypeChargeHandle));
        Assert.Equal(SwingState.Swing_One, combat._currentSwingState);
        Step(interval);
        // One interval moves the charge to the second swing state and starts only the first charge
        // effect.
        Assert.Equal(SwingState.Swing_Two, combat._currentSwingState);
        Assert.True(charge[0].isPlaying);
        Assert.False(charge[1].isPlaying);
        Step(interval * 2);
        Assert.Equal(SwingState.Swing_Three, combat._currentSwingState);
        Assert.True(charge[1].isPlaying);
        Assert.Equal(full, Health(creep));

        EngineHost.SetKey(KeyCode.Mouse0, false);
        // Releasing fires at once with the third attack clip and stops both charge effects.
        Step();
        Assert.False(combat._isChargingWeapon);
        Assert.True(Playing(W._magicType._weaponTypeAttackClipHandle + 3));
        Assert.False(charge[0].isPlaying || charge[1].isPlaying);
        Step(30);
        AssertFormula(P.GetComponent<PlayerStats>()._statStruct._magicAttack, creep, full - Health(creep));
    }

    [Fact]
    public void J35_FloatingNumbersAppearAtTheEntityFollowItAndDriftUp()
    {
        EnterGame();
        Creep creep = SpawnCreep(Ahead(6f));
        NetworkIdentity id = creep.netIdentity;

        GameManager._current.Spawn_FloatingText("12", id, FloatTextColor.Heal, 9f);
        FloatingValue value = Object.FindObjectsOfType<FloatingValue>().Single();
        TMP_Text text = value.GetComponentInChildren<TMP_Text>(true);
        Assert.Equal("12", text.text);
        // Index 2 of the gradients is used for Heal, against index 0 for damage.
        Assert.Same(value._floatGradients[2], text.colorGradientPreset);
        Assert.Equal(creep.transform.position + Vector3.up * 0.85f, value.transform.position);
        Assert.Equal(creep.gameObject.scene, value.gameObject.scene);

        // After its swirl the number drifts up; the text follows the moving entity, then goes.
        Transform container = text.transform;
        Step(50);
        float y = container.localPosition.y;
        creep.transform.position += new Vector3(5f, 0f, 0f);
        Step(25);
        Assert.True(container.localPosition.y > y, "drifts up");
        Assert.Equal(creep.transform.position.x, value.transform.position.x, 0.5f);
        Step(10);
        // value == null uses Unity's equality, which is true for a destroyed object; Assert.Null
        // would test the raw reference.
        Assert.True(value == null, "gone after its lifetime");
    }

    [Fact]
    public void EvadedHit_ShowsMissAndLeavesHealth()
    {
        EnterGame();
        Creep creep = SpawnCreep(Ahead(2f));
        creep._evasionChance = 0.95f;
        int full = Health(creep);

        Hold(1, KeyCode.Mouse0);
        Step(10);
        Assert.Equal(full, Health(creep));
        List<TMP_Text> texts = FloatingTexts();
        Assert.NotEmpty(texts);
        Assert.All(texts, t => Assert.Equal("miss", t.text));
        // A miss carries no gradient preset, unlike damage and heal numbers.
        Assert.All(texts, t => Assert.Null(t.colorGradientPreset));
    }
}
