/*
 * Checks skills, skill rank-up, status conditions, damage to the player, and health and mana
 * regeneration and limits. Input is driven through the GameTest base, and the action bar, HUD and
 * tab-menu fields are read by name with Get. The tests rely on the scene's loadout: Mend on key 1,
 * Hex on key 2, and empty slots after that. Conditions are applied straight to the player's
 * StatusEntity, and Hit feeds damage to it without a creep attacking. By the tests' own comments,
 * 150 steps make 3 s, so one step is about 0.02 s.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillConditionTests : GameTest
{
    StatusEntity S => P.GetComponent<StatusEntity>();
    PlayerCasting Cast => P.GetComponent<PlayerCasting>();
    PlayerStats Stats => P.GetComponent<PlayerStats>();
    /// <summary>
    /// Bar takes the first ActionBarManager found in the scene on every access.
    /// </summary>
    static ActionBarManager Bar => Object.FindObjectOfType<ActionBarManager>();

    /// <summary>A creep's hit as its DamageCollider sends it to the player's root.</summary>
    void Hit(int damage, int level = 1, DamageWeight weight = DamageWeight.Light, float force = 0f)
        => S.TakeDamage(new DamageStruct { _damageValue = damage, _damageElement = W._element, _damageWeight = weight, _appliedForce = force, _passedLevel = level });

    /// <summary>
    /// Collects the text of every floating value, including inactive text children, so a damage
    /// number can be found by its string.
    /// </summary>
    static string[] FloatingTexts()
        => Object.FindObjectsOfType<FloatingValue>().Select(f => f.GetComponentInChildren<TMP_Text>(true).text).ToArray();

    #region J12 skills
    [Fact]
    public void J12_SkillChannelsThenCasts()
    {
        EnterGame();
        int mana = S._currentMana;
        Assert.Same(W._mendSkill, Cast._skillLoadout[0]);

        Press(KeyCode.Alpha1);
        Assert.True(Cast._isCasting);
        Assert.Equal(PlayerAction.Casting, P._currentPlayerAction);
        Step();
        // The first step after the press shows the global cooldown overlay and greys the first
        // icon.
        Assert.True(Get<Image[]>(Bar, "_skillCoolDowns")[0].enabled); // global cooldown
        Assert.Equal(Color.grey, Get<Image[]>(Bar, "_skillIcons")[0].color);

        Step(19); // about half of the 0.85 s cast time
        Assert.True(Get<GameObject>(Bar, "_castBarObject").activeSelf);
        Assert.Equal("Mend", Get<Text>(Bar, "_castBarTag").text);
        Assert.InRange(Get<Image>(Bar, "_castBarImage").fillAmount, 0.4f, 0.6f);
        // Mana is still full mid-channel, so Mend's cost of 10 is spent only when the cast
        // completes.
        Assert.Equal(mana, S._currentMana);

        Step(30);
        Assert.False(Cast._isCasting);
        Assert.Equal(PlayerAction.Idle, P._currentPlayerAction);
        Assert.False(Get<GameObject>(Bar, "_castBarObject").activeSelf);
        Assert.Equal(mana - 10, S._currentMana);
        Assert.Contains("Casted Mend.", Game.Chat());
        // Mend applies Regen and then Fortify, in that order.
        Assert.Equal(new[] { "Regen", "Fortify" }, S._syncConditions.ToArray());
    }

    [Fact]
    public void AttackDashOrInteractDuringChannelInterrupts()
    {
        EnterGame();
        int mana = S._currentMana;
        // Each key in turn interrupts a fresh channel; none may spend mana or apply a condition,
        // and the 60 steps clear the way for the next loop.
        foreach (KeyCode key in new[] { KeyCode.Mouse0, KeyCode.LeftShift, KeyCode.E })
        {
            Press(KeyCode.Alpha1);
            Step(5);
            Assert.True(Cast._isCasting);
            Press(key);
            Assert.False(Cast._isCasting, key.ToString());
            Step(60); // past the cast time and the global cooldown
            Assert.Equal(PlayerAction.Idle, P._currentPlayerAction);
            Assert.Equal(mana, S._currentMana);
            Assert.Empty(S._syncConditions);
        }
        Assert.DoesNotContain("Casted Mend.", Game.Chat());
    }

    [Fact]
    public void RefusedCastsSayWhy()
    {
        EnterGame();
        // Presses the key, then checks the prompt text and that no channel started, using the
        // prompt as the assert message.
        void Refused(KeyCode key, string prompt)
        {
            Press(key);
            Assert.Equal(prompt, Game.ErrorPrompt());
            Assert.False(Cast._isCasting, prompt);
        }

        Refused(KeyCode.Alpha3, "No Skill");
        Refused(KeyCode.Alpha6, "No Skill"); // the action bar's last slot
        Refused(KeyCode.Alpha2, "No Target"); // Hex needs a selected target

        // Change_Mana sets the value outright, as the later 40 - 10 check shows: 5 is below Mend's
        // cost of 10, and 40 is enough.
        S.Change_Mana(5);
        Refused(KeyCode.Alpha1, "Not Enough Mana");
        S.Change_Mana(40);

        // Weapon charging is flagged directly, without any attack input.
        P.GetComponent<PlayerCombat>()._isChargingWeapon = true;
        Refused(KeyCode.Alpha1, "Busy");
        P.GetComponent<PlayerCombat>()._isChargingWeapon = false;

        // A 0.5 s soft lock; the 30 steps after it let the lock run out before the next check.
        P.GetComponent<PlayerMove>().Apply_MovementLockCondition(MovementLockType.Soft_lock, 0.5f);
        Refused(KeyCode.Alpha1, "Stunned");
        Step(30);

        // An attack made with the sword drawn blocks the cast as Not Ready; the 60 steps after it
        // finish the attack.
        Press(KeyCode.Z); // draw the sword
        Step(5);
        Press(KeyCode.Mouse0);
        Assert.Equal(PlayerAction.Attacking, P._currentPlayerAction);
        Refused(KeyCode.Alpha1, "Not Ready");
        Step(60);

        // A second press during the channel reports On Cooldown and starts nothing, so mana drops
        // by 10 only once.
        Press(KeyCode.Alpha1);
        Assert.True(Cast._isCasting);
        Press(KeyCode.Alpha1);
        Assert.Equal("On Cooldown", Game.ErrorPrompt());
        Step(60);
        Assert.Equal(40 - 10, S._currentMana); // cast once

        // Health is set to zero, and one step lets the death register before the last refusal.
        S.Change_Health(0);
        Step();
        Refused(KeyCode.Alpha1, "You're Dead");
    }

    [Fact]
    public void TargetKeyLocksTheNearestCreepInFrontForATargetedSkill()
    {
        EnterGame();
        PlayerTargeting targeting = P.GetComponent<PlayerTargeting>();
        // The first creep found is placed 1.5 units behind the player; T locks only a creep in
        // front.
        Creep creep = Object.FindObjectsOfType<Creep>()[0];
        creep.transform.position = P.transform.position - P.transform.forward * 1.5f;
        Press(KeyCode.T);
        Assert.Null(targeting._syncSelectedEntity); // behind the player

        creep.transform.position = P.transform.position + P.transform.forward * 1.5f;
        Press(KeyCode.T);
        Assert.Same(creep.GetComponent<StatusEntity>(), targeting._syncSelectedEntity);
        // Now that it has a target, Hex completes within 60 steps.
        Press(KeyCode.Alpha2);
        Step(60);
        Assert.Contains("Casted Hex.", Game.Chat());

        Press(KeyCode.T);
        Assert.Null(targeting._syncSelectedEntity);
    }

    [Fact]
    public void ActionBarShowsHotkeysCostsAndIcons()
    {
        EnterGame();
        // Six slots are labelled 1 to 6; slot 0 shows Mend's cost of 10 in cyan, and empty slot 2
        // has no cost and a grey empty icon.
        Text[] keys = Get<Text[]>(Bar, "_actionSlotHotkeys");
        Text[] costs = Get<Text[]>(Bar, "_actionSlotManaCounters");
        Image[] icons = Get<Image[]>(Bar, "_skillIcons");
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, keys.Select(t => t.text).ToArray());
        Assert.Equal("10", costs[0].text);
        Assert.Equal(Color.cyan, costs[0].color);
        Assert.Equal(string.Empty, costs[2].text);
        Assert.Same(W._mendSkill._skillIcon, icons[0].sprite);
        Assert.Equal(Color.white, icons[0].color);
        Assert.Same(Get<Sprite>(Bar, "_emptySkillIcon"), icons[2].sprite);
        Assert.Equal(Color.grey, icons[2].color);

        // Once mana is below the cost, one step turns the counter red and greys the icon.
        S.Change_Mana(5);
        Step();
        Assert.Equal(Color.red, costs[0].color);
        Assert.Equal(Color.grey, icons[0].color);
    }
    #endregion

    #region J13 skill rank up
    [Fact]
    public void J13_SkillRankUpSpendsPoint()
    {
        EnterGame();
        // One skill point makes the rank-up button usable; spending it raises Mend to rank 2 and
        // disables the button.
        Stats._currentSkillPoints = 1;
        Step();
        SkillListDataEntry row = W._tabMenu._skillListContent.GetComponentsInChildren<SkillListDataEntry>(true).Single(r => r._scriptSkill == W._mendSkill);
        Button up = Get<Button>(row, "_skillRankUpButton");
        Assert.True(up.interactable);

        SceneBuilder.Click(up);
        Step();
        Assert.Equal(2, Cast._syncSkills[0]._rank);
        Assert.Equal(0, Stats._currentSkillPoints);
        Assert.Equal("Rank 2", Get<Text>(row, "_skillRankText").text);
        Assert.False(up.interactable);

        // A click on the disabled button changes nothing.
        SceneBuilder.Click(up);
        Step();
        Assert.Equal(2, Cast._syncSkills[0]._rank);
    }
    #endregion

    #region J14 status conditions
    [Fact]
    public void J14_ConditionAppliesShowsIconThenEnds()
    {
        EnterGame();
        int defense = Stats._statStruct._defense;
        // Fortify adds 5 defense for 8 s, and the HUD counter shows whole seconds left: 8 at
        // first, 5 after 150 steps.
        W._fortify.Apply_ConditionToEntity(S);
        Step();
        Assert.Equal(new[] { "Fortify" }, S._syncConditions.ToArray());
        Assert.Equal(defense + 5, Stats._statStruct._defense);
        ConditionListDataEntry icon = Assert.Single(W._hud._conditionDataEntries);
        Assert.Equal("8", Get<Text>(icon, "_conditionDurationCounter").text);

        Step(150); // 3 s
        Assert.Equal("5", Get<Text>(icon, "_conditionDurationCounter").text);

        Step(260); // past the 8 s
        Assert.Empty(S._syncConditions);
        Assert.Empty(S._appliedConditions);
        Assert.Equal(defense, Stats._statStruct._defense);
        Assert.Empty(W._hud._conditionDataEntries);
        // Unity's == treats a destroyed object as null, which shows the icon was destroyed and not
        // only removed from the list.
        Assert.True(icon == null);
    }

    [Fact]
    public void StatusConditionRestoresFlatOrPercentAndRepeats()
    {
        EnterGame();
        // With the percentage option on, 10 percent of 99 is 9.9, yet health goes from 50 to 59;
        // mana goes from 10 to 14.
        W._regen._usePercentageOfMaxHealth = true;
        W._regen._applyHealth = 10; // 10 % of 99
        W._regen._applyMana = 4;
        S.Change_Health(50);
        S.Change_Mana(10);

        W._regen.Apply_ConditionToEntity(S);
        Assert.Equal(59, S._currentHealth);
        Assert.Equal(14, S._currentMana);

        // The effect applies once at once and does not repeat within 20 steps; it repeats only
        // after the 1 s rate.
        Step(20);
        Assert.Equal(59, S._currentHealth);
        Step(40); // past the 1 s repeat rate
        Assert.True(S._currentHealth >= 68, "the effect repeats");
        Assert.True(S._currentMana >= 18);
    }

    [Fact]
    public void MovementConditionChangesSpeedUntilEnd()
    {
        EnterGame();
        PlayerMove move = P.GetComponent<PlayerMove>();
        PlayerVisual visual = P.GetComponent<PlayerVisual>();
        float speed = move._movSpeed, anim = visual._movementAnimSpeedMod;

        // Slow lowers move speed by 8 and raises the anim speed modifier by 0.45; both return once
        // its 4 s end.
        W._slow.Apply_ConditionToEntity(S);
        Assert.Equal(speed - 8f, move._movSpeed);
        Assert.Equal(anim + 0.45f, visual._movementAnimSpeedMod, 3);

        Step(210); // past the 4 s
        Assert.Empty(S._syncConditions);
        Assert.Equal(speed, move._movSpeed);
        Assert.Equal(anim, visual._movementAnimSpeedMod, 3);
    }

    [Fact]
    public void ReapplyRefreshesOrStacks()
    {
        EnterGame();
        // Reapplying the unstackable Slow halfway through resets it to the full 4 s and keeps a
        // single entry.
        W._slow.Apply_ConditionToEntity(S);
        Step(100); // 2 of 4 s
        W._slow.Apply_ConditionToEntity(S);
        Assert.Equal(new[] { "Slow" }, S._syncConditions.ToArray());
        Assert.Equal(4f, S._appliedConditions[0]._currentDuration, 2);

        int defense = Stats._statStruct._defense;
        // Stackable Fortify applied twice gives two entries and +10 defense; together with Slow
        // that makes three HUD entries.
        W._fortify._isStackable = true;
        W._fortify.Apply_ConditionToEntity(S);
        W._fortify.Apply_ConditionToEntity(S);
        Assert.Equal(2, S._syncConditions.Count(c => c == "Fortify"));
        Assert.Equal(defense + 10, Stats._statStruct._defense);
        Step();
        Assert.Equal(3, W._hud._conditionDataEntries.Count);
    }
    #endregion

    #region J15 player takes damage
    [Fact]
    public void J15_CreepHitHurtsPlayer()
    {
        EnterGame();
        int health = S._currentHealth;
        // A hit of 12 sets the hurt state; further hits are ignored until it ends, which the 20
        // steps pass.
        Hit(12);
        Assert.Equal(health - 12, S._currentHealth);
        Assert.True(P._isHurt);
        Step();
        // The damage number appears as floating text after one step.
        Assert.Contains("12", FloatingTexts());

        Hit(12); // still hurt: ignored
        Assert.Equal(health - 12, S._currentHealth);
        Step(20); // past 0.35 s
        Assert.False(P._isHurt);
        Hit(12);
        Assert.Equal(health - 24, S._currentHealth);
    }

    [Fact]
    public void BigHitBouncesAndInterruptsCasting()
    {
        EnterGame();
        Press(KeyCode.Alpha1);
        Step(5);
        Assert.True(Cast._isCasting);

        // A heavy hit with force 40 cancels the channel, returns the player to Idle and applies a
        // bouncing soft lock.
        Hit(60, weight: DamageWeight.Heavy, force: 40f);
        Assert.False(Cast._isCasting);
        Assert.Equal(PlayerAction.Idle, P._currentPlayerAction);
        Assert.Equal(MovementLockType.Soft_lock_bounce, P.GetComponent<PlayerMove>()._movementLockType);
        Step(60);
        Assert.Empty(S._syncConditions);

        // A tenth of max health, the bound of two bands: only the lower one counts (Light x0.085).
        int tenth = Mathf.RoundToInt(Stats._statStruct._maxHealth / 10f);
        // For example, with a max health of 99, 9.9 rounds to 10, and 10 * 100 / 99 rounds to 10
        // percent.
        Assert.Equal(10, Mathf.RoundToInt(tenth * 100f / Stats._statStruct._maxHealth));
        Assert.Equal(MovementLockType.None, P.GetComponent<PlayerMove>()._movementLockType);
        Hit(tenth, force: 600f);
        Assert.Equal(MovementLockType.Soft_lock_bounce, P.GetComponent<PlayerMove>()._movementLockType);
    }

    [Fact]
    public void LethalHitKillsAndClearsConditions()
    {
        EnterGame();
        // All three of the scene's conditions are applied before the lethal hit.
        foreach (ScriptableCondition c in W._conditions) c.Apply_ConditionToEntity(S);
        Assert.Equal(3, S._appliedConditions.Count);

        // 500 is more than max health, and health stops at 0 rather than going below.
        Hit(500);
        Assert.Equal(0, S._currentHealth);
        Step(); // all in one frame
        Assert.Empty(S._syncConditions);
        Assert.Empty(S._appliedConditions);
        Step(4);
        Assert.Equal(PlayerCondition.Dead, P._currentPlayerCondition);
        Assert.Empty(W._hud._conditionDataEntries);
    }
    #endregion

    #region J16 regen and limits
    [Fact]
    public void J16_ManaRegeneratesAfterDelay()
    {
        EnterGame();
        // Setting mana to 20 restarts the regen delay, and 370 steps bring nothing back.
        S.Change_Mana(20);
        Step(370); // 7.4 s without a change
        Assert.Equal(20, S._currentMana);
        Step(80); // the 7.5 s delay, then one 1.25 s period
        Assert.Equal(21, S._currentMana);
        // 63 more steps, about one 1.25 s period, give the next point.
        Step(63);
        Assert.Equal(22, S._currentMana);
    }

    [Fact]
    public void HealthAndManaClampedAndNRefills()
    {
        EnterGame();
        int maxHealth = Stats._statStruct._maxHealth, maxMana = Stats._statStruct._maxMana;
        // Values written above the maximum are clamped on the next step.
        S._currentHealth = maxHealth + 50;
        S._currentMana = maxMana + 50;
        Step();
        Assert.Equal(maxHealth, S._currentHealth);
        Assert.Equal(maxMana, S._currentMana);

        S.Change_Health(30);
        // N refills health to the maximum after Change_Health lowered it to 30.
        Press(KeyCode.N);
        Assert.Equal(maxHealth, S._currentHealth);
    }
    #endregion
}
