/*
 * Drives a hosted game through player progression and items: experience and level-ups, spending
 * attribute points in the stats cell, picking up drops and currency, dropping items, equipping and
 * filtering in the inventory and equip cells, and the item, equipment and skill tooltips. Each
 * test enters the game through the base class. It then acts either with simulated key presses and
 * clicks or by calling menu and component methods directly, stepping frames so the game's updates
 * run. Drop, Row and Held spawn items, find list rows and count held quantities for the
 * assertions.
 */
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Experience, attribute points, item pickup, the inventory and equip lists, tooltips (J17-J22).</summary>
public class ItemStatTests : GameTest
{
    /// <summary>
    /// These shortcuts look up the current main player and the HUD on every read, so they follow
    /// whichever player EnterGame produced.
    /// </summary>
    PlayerStats Stats => P.GetComponent<PlayerStats>();
    PlayerInventory Inv => P.GetComponent<PlayerInventory>();
    /// <summary>
    /// This is the HUD's experience text, such as "35 (24.48%)" or "MAX" at the level cap.
    /// </summary>
    string HudExp => Get<Text>(W._hud, "_text_experienceCounter").text;

    /// <summary>An item object lying beside the player, spawned as a drop is (past its pick-up delay).</summary>
    ItemObject Drop(ScriptableItem item, int currency = 0, NetworkIdentity tag = null, float x = 1f)
    {
        // Any item objects already in the scene are snapshotted first, so the new one can be
        // singled out afterwards even when earlier drops are still lying around.
        ItemObject[] before = Object.FindObjectsOfType<ItemObject>();
        ItemStruct s = new ItemStruct { _itemName = item._itemName, _quantity = 1 };
        // The item is placed x units along the world X axis from the player, in the player's
        // scene, so two drops at x = 1 and x = -1 lie on opposite sides of the player.
        GameManager._current.SpawnItemObject(s, tag, P.transform.position + new Vector3(x, 0f, 0f), currency, P.gameObject.scene);
        // Single throws unless exactly one new item object appeared, so a spawn that makes
        // nothing, or makes several, fails the test here.
        ItemObject o = Object.FindObjectsOfType<ItemObject>().Except(before).Single();
        // The 40 frames let the drop's pick-up delay run out, so the object can be interacted with
        // as soon as this returns.
        Step(40);
        return o;
    }

    /// <summary>
    /// First throws when the cell has no row for the item, which also makes Row a check that the
    /// item is listed.
    /// </summary>
    static ItemListDataEntry Row(TabMenuCell cell, ScriptableItem item)
        => cell._listDataEntries.Cast<ItemListDataEntry>().First(e => e._scriptableItem == item);

    /// <summary>
    /// This sums the quantities of every synced inventory stack with the item's name, so the count
    /// stays correct whether the item is held in one stack or several.
    /// </summary>
    int Held(ScriptableItem item) => Inv._syncInventory.Where(i => i._itemName == item._itemName).Sum(i => i._quantity);

    [Fact]
    public void J17_KillingCreepGrantsExpAndLevelsUp()
    {
        EnterGame();
        Creep creep = Object.FindObjectOfType<Creep>(); // the spawner near the start made it
        // The creep's level is read rather than fixed. Level 1 is expected to give 35 exp and any
        // other level 52, and the assertions below accept either case.
        int gain = creep._creepLevel == 1 ? 35 : 52;
        // The player is tagged on the creep so the kill's experience is credited to this player.
        creep._playerTagged = P;
        // 9999 damage is far above the creep's health, so this single hit kills it.
        creep.GetComponent<StatusEntity>().TakeDamage(new DamageStruct { _damageValue = 9999, _damageElement = W._element });
        Step(2);

        // 25 % of the creep level's requirement: floor(99 * 1.45) = 143 -> 35, floor(99 * 1.45^2) = 208 -> 52.
        Assert.Equal(CreepCondition.Dead, creep._currentCreepCondition);
        Assert.Equal(gain, Stats._currentExp);
        // The percentage is measured against the player's level-1 requirement of 143: 35 / 143 =
        // 24.48% and 52 / 143 = 36.36%.
        Assert.Equal(gain == 35 ? "35 (24.48%)" : "52 (36.36%)", HudExp);

        // Passing max exp (143 at level 1): level 2, 7 left over, 5 attribute and 3 skill points, stats for level 2.
        Stats.GainExp(150 - gain, 1);
        Step();
        Assert.Equal(2, Stats._currentLevel);
        Assert.Equal(7, Stats._currentExp);
        Assert.Equal(5, Stats._currentAttributePoints);
        Assert.Equal(3, Stats._currentSkillPoints);
        Assert.Equal(104, Stats._statStruct._maxHealth); // floor(95 * 1.05^2)
        Assert.Equal(208, Stats._statStruct._maxExp);    // floor(99 * 1.45^2)
    }

    [Fact]
    public void ExpCrossesSeveralLevelsAndStopsAtTheCap()
    {
        EnterGame();
        // 143 + 208 + 10 covers the requirements of levels 1 and 2 with 10 to spare, so a single
        // call has to carry over twice, reaching level 3 with 10 exp and 5 points for each level
        // gained.
        Stats.GainExp(143 + 208 + 10, 1);
        Assert.Equal(3, Stats._currentLevel);
        Assert.Equal(10, Stats._currentExp);
        Assert.Equal(10, Stats._currentAttributePoints);

        // Before the gain, max exp is recalculated for level 31, so the gain below is exactly one
        // level's requirement.
        Stats._currentLevel = 31;
        Stats.Apply_StatCalculations();
        Stats.GainExp(Stats._statStruct._maxExp, 1);
        Step();
        // Level 32 is the cap. Reaching it leaves 0 exp, the HUD shows "MAX", and the further 500
        // exp below is discarded.
        Assert.Equal(32, Stats._currentLevel);
        Assert.Equal(0, Stats._currentExp);
        Assert.Equal("MAX", HudExp);
        Stats.GainExp(500, 1);
        Assert.Equal(32, Stats._currentLevel);
        Assert.Equal(0, Stats._currentExp);
    }

    [Fact]
    public void J18_AttributePointsPreviewAndApply()
    {
        EnterGame();
        // 143 is exactly the level-1 requirement, which gives level 2 with 5 attribute points to
        // spend.
        Stats.GainExp(143, 1); // level 2, 5 points
        Press(KeyCode.Tab);
        // Cell 1 of the tab menu is the stats cell, whose first list entry is Strength.
        W._tabMenu.Select_TabMenuCell(1);
        Step();
        StatsMenuCell cell = W._tabMenu._statsCell;
        AttributeListDataEntry strength = (AttributeListDataEntry)cell._listDataEntries[0];
        Text value = Get<Text>(strength, "_attributeValueText");
        // The live stats are captured before any preview, so the expected counter texts can be
        // written as offsets from them.
        StatStruct live = Stats._statStruct;
        Assert.Equal("Strength", strength._dataNameText.text);
        Assert.True(strength._attributeButton_singlePoint.interactable);

        // One point at level 2: (int)(1 * 1 * 2.5 / 2) = 1 attack and 1 max health, shown green.
        strength.Init_ApplyAttributePoint();
        Step();
        Assert.Equal("1", value.text);
        Assert.Equal(Color.green, value.color);
        // The preview spends phantom points only: 5 - 1 = 4 are shown, while the player's real
        // attribute points stay at 5 until Apply is clicked.
        Assert.Equal(4, cell._phantomAtbPoints);
        Assert.Equal("4", Get<Text>(cell, "_statsCell_attributePointsCounter").text);
        Assert.Equal($"{live._attack + 1}", Get<Text>(cell, "_statsCell_attackCounter").text);
        Assert.Equal($"{live._maxHealth + 1}", Get<Text>(cell, "_statsCell_maxHealthCounter").text);
        Assert.True(strength._attributeButton_removePoint.interactable);
        Assert.True(Get<Button>(cell, "_applyAttributePointsButton").interactable);

        // Taking it back returns the point and the live values.
        strength.Init_RemoveAttributePoint();
        Step();
        Assert.Equal("0", value.text);
        Assert.Equal(Color.white, value.color);
        Assert.Equal(5, cell._phantomAtbPoints);
        Assert.Equal($"{live._attack}", Get<Text>(cell, "_statsCell_attackCounter").text);
        Assert.False(Get<Button>(cell, "_applyAttributePointsButton").interactable);

        // Applying spends the points and recalculates the stats.
        strength.Init_ApplyAttributePoint();
        strength.Init_ApplyAttributePoint();
        Step();
        SceneBuilder.Click(Get<Button>(cell, "_applyAttributePointsButton"));
        Step();
        // The two previewed points on Strength become the real attribute value, and 5 - 2 = 3
        // points remain.
        Assert.Equal(2, Stats._playerAttributes[0]._attributeValue);
        Assert.Equal(3, Stats._currentAttributePoints);
        Assert.Equal(live._attack + 2, Stats._statStruct._attack); // (int)(2 * 2.5 / 2) = 2
        Assert.Equal(live._maxHealth + 2, Stats._statStruct._maxHealth);
        Assert.Equal("2", value.text);
        Assert.Equal("3", Get<Text>(cell, "_statsCell_attributePointsCounter").text);
    }

    [Fact]
    public void AttributeRowsWithoutPointsCannotAdd()
    {
        EnterGame();
        Press(KeyCode.Tab);
        W._tabMenu.Select_TabMenuCell(1);
        Step();
        AttributeListDataEntry strength = (AttributeListDataEntry)W._tabMenu._statsCell._listDataEntries[0];
        // At level 1 there are no points, so the add button is disabled. The direct call that
        // follows checks that the method itself also refuses.
        Assert.False(strength._attributeButton_singlePoint.interactable);
        strength.Init_ApplyAttributePoint();
        Step();
        Assert.False(strength._isApplyingAttributePoints);
        Assert.Equal(0, W._tabMenu._statsCell._phantomAtbPoints);
    }

    [Fact]
    public void J19_PickUpItemWithInteractKey()
    {
        EnterGame();
        // The count is taken before the drop because the player may already hold some of this
        // item.
        int bread = Held(W._potion);
        ItemObject item = Drop(W._potion);
        Transform reticle = Get<Transform>(P.GetComponent<PlayerInteract>(), "_interactReticleObject");
        Assert.True(reticle.gameObject.activeSelf);
        // The interact reticle sits 0.45 units above the nearest interactable item.
        Assert.Equal(item.transform.position + new Vector3(0f, 0.45f, 0f), reticle.position);

        AudioSource pickup = P.GetComponent<PlayerSound>()._aSrcItemPickup;
        // The pickup sound's play count is captured so the assertion can check that exactly one
        // more sound played.
        int sounds = pickup.playCount;
        Press(KeyCode.E);
        Step();
        // Unity's overloaded == compares true against null once the object has been destroyed, so
        // this checks that the item object was removed.
        Assert.True(item == null);
        Assert.Equal(bread + 1, Held(W._potion));
        Assert.Equal(sounds + 1, pickup.playCount);
        Assert.False(reticle.gameObject.activeSelf);
    }

    [Fact]
    public void HoldingInteractSendsOneCommandPerBuffer()
    {
        EnterGame();
        int bread = Held(W._potion);
        ItemObject first = Drop(W._potion, x: 1f);
        ItemObject second = Drop(W._potion, x: -1f);
        // Two items are in reach, but holding E for 5 frames picks up only one of them. The XOR
        // checks that exactly one of the two objects is gone.
        Hold(5, KeyCode.E);
        Assert.Equal(bread + 1, Held(W._potion));
        Assert.True(first == null ^ second == null);
        // After another 30 frames the interact buffer has allowed a second command, which picks up
        // the remaining item.
        Hold(30, KeyCode.E);
        Assert.Equal(bread + 2, Held(W._potion));
    }

    [Fact]
    public void CurrencyPickupAddsToPurseWithChatAndTally()
    {
        EnterGame();
        int items = Inv._syncInventory.Count;
        Drop(W._currencyItem, currency: 15);
        Press(KeyCode.E);
        Assert.Equal(15, Inv._currentCurrency);
        Assert.Equal("Picked up Crowns. (+15)", Game.Chat(1)[0]);
        // Currency goes to the purse and adds no inventory stack, so the stack count is unchanged.
        Assert.Equal(items, Inv._syncInventory.Count);
        Text tally = Get<Text>(W._hud, "_text_currencyCounter");
        Step(3);
        // The HUD tally counts up over frames rather than jumping to the new value. It still
        // differs from 15 after 3 frames and reaches 15 within the following 70.
        Assert.NotEqual("15", tally.text);
        Step(70);
        Assert.Equal("15", tally.text);
    }

    [Fact]
    public void PickupRefusedWhenFullOrTaggedForAnother()
    {
        EnterGame();
        int count = Inv._syncInventory.Count;
        // Both caps are set to the slots already used, so the next plain item and the next
        // equipment item each find their inventory full.
        Inv._maxInventoryStruct._maxInventorySlots = Inv._usedInventorySlots;
        Inv._maxInventoryStruct._maxEquipmentSlots = Inv._usedEquipmentSlots;

        ItemObject bread = Drop(W._potion);
        Press(KeyCode.E);
        Assert.Equal("Full Inventory", Game.ErrorPrompt());
        Assert.True(bread != null);
        // The refused bread is cleared away so it is not the nearest interactable when the cap is
        // dropped next to the player.
        bread.OnInteract(null); // cleared away, as a pickup does

        ItemObject cap = Drop(W._helm);
        Press(KeyCode.E);
        Assert.Equal("Full Equipment Inventory", Game.ErrorPrompt());
        Assert.True(cap != null);
        cap.OnInteract(null);

        // The item cap is raised again, so the tagged drop below is refused only because it
        // carries another object's identity tag.
        Inv._maxInventoryStruct._maxInventorySlots = 24;
        ItemObject others = Drop(W._potion, tag: W._chest.GetComponent<NetworkIdentity>());
        // An item tagged for another object shows no reticle, and holding E over it picks nothing
        // up.
        Assert.False(Get<Transform>(P.GetComponent<PlayerInteract>(), "_interactReticleObject").gameObject.activeSelf);
        Hold(10, KeyCode.E);
        Assert.True(others != null);
        Assert.Equal(count, Inv._syncInventory.Count);
    }

    [Fact]
    public void J20_InventoryListAndDrop()
    {
        EnterGame();
        Give(W._potion, 3);
        Give(W._ring);
        Step(2);
        ItemMenuCell cell = W._tabMenu._itemCell;
        // The item cell lists one row for each held item, counting Bread, the ring and the
        // starting gear.
        Assert.Equal(Inv._heldItems.Count, cell._listDataEntries.Count);

        ItemListDataEntry bread = Row(cell, W._potion), ring = Row(cell, W._ring), vest = Row(cell, W._chestpiece);
        int breads = Held(W._potion);
        Assert.Equal("Bread", bread._dataNameText.text);
        Assert.Equal(Color.white, bread._dataNameText.color);
        Assert.Equal(Color.magenta, ring._dataNameText.color);
        Assert.Equal($"{breads}", Get<Text>(bread, "_quantityCounter").text);
        // The vest comes from the starting gear and is already worn, so its row shows the equip
        // icon while the ring's row does not.
        Assert.True(Get<Image>(vest, "_equipIcon").enabled);
        Assert.False(Get<Image>(ring, "_equipIcon").enabled);

        // One press of R over the row drops one, however long it is held; it lies in the world as an item object.
        bread.ListEntry_isHighlighted(true);
        // R is held for 15 frames, yet only one Bread leaves the inventory.
        Hold(15, KeyCode.R);
        Assert.Equal(breads - 1, Held(W._potion));
        // Single also proves that the drop made exactly one item object, holding a quantity of 1.
        ItemObject dropped = Object.FindObjectsOfType<ItemObject>().Single();
        Assert.Equal("Bread", dropped._itemName);
        Assert.Equal(1, dropped._itemQuantity);
        Assert.True(Vector3.Distance(P.transform.position, dropped.transform.position) < 3f);
        Assert.Equal(LayerMask.NameToLayer("Interactable"), dropped.gameObject.layer);
    }

    [Fact]
    public void DroppingEquippedItemUnequipsIt()
    {
        EnterGame();
        int defense = Stats._statStruct._defense;
        ItemListDataEntry vest = Row(W._tabMenu._itemCell, W._chestpiece);
        vest.ListEntry_isHighlighted(true);
        Press(KeyCode.R);
        Step();
        Assert.Equal(0, Held(W._chestpiece));
        // Slot 1 of the equipment is the chest slot. Dropping the worn vest empties it and takes
        // back the vest's 2 defense.
        Assert.Null(P.GetComponent<PlayerEquipment>()._equips[1]._heldItem);
        Assert.Equal(defense - 2, Stats._statStruct._defense);
        Assert.Equal("Removed Leather Vest.", Game.Chat(1)[0]);
        Assert.DoesNotContain(W._tabMenu._itemCell._listDataEntries, e => ((ItemListDataEntry)e)._scriptableItem == W._chestpiece);
        Assert.Equal("Leather Vest", Object.FindObjectOfType<ItemObject>()._itemName);
    }

    [Fact]
    public void J21_EquipAndUnequipByClickingRow()
    {
        EnterGame();
        // Level 4 meets the Iron Cap's level requirement, which the test below shows being refused
        // at level 1.
        Stats._currentLevel = 4;
        Give(W._helm);
        Press(KeyCode.Tab);
        Step();
        EquipMenuCell cell = W._tabMenu._equipCell;
        int defense = Stats._statStruct._defense;
        // Equip slot 0 and the race model's first helm display both belong to the helm slot.
        EquipMenuCell_EquipSlot slot = Get<EquipMenuCell_EquipSlot[]>(cell, "_equipSlots")[0];
        GameObject helmModel = P.GetComponentInChildren<PlayerRaceModel>()._helms._displayArray[0];
        ItemListDataEntry cap = Row(cell, W._helm);

        cap.ListEntry_isHighlighted(true);
        Press(KeyCode.Mouse0);
        Step();
        // The equipped entry is the same held item object as the clicked row's entry, not a copy
        // of it.
        Assert.Same(Inv._heldItems[cap._dataID], P.GetComponent<PlayerEquipment>()._equips[0]._heldItem);
        Assert.Equal(defense + 3, Stats._statStruct._defense);
        Assert.Equal($"{defense + 3}", Get<Text>(cell, "_equipCell_defenseCounter").text);
        Assert.True(helmModel.activeSelf);
        Assert.True(slot._equipSlot_Icon.enabled);
        Assert.True(slot._equipSlot_Button.interactable);
        Assert.Equal("Equipped Iron Cap.", Game.Chat(1)[0]);
        Assert.True(Get<Image>(cap, "_equipIcon").enabled);

        // Clicking again before these 20 frames pass would fall inside the cell's command buffer.
        // The second click on the same row then unequips the cap.
        Step(20); // the cell's command buffer
        Press(KeyCode.Mouse0);
        Step();
        Assert.Null(P.GetComponent<PlayerEquipment>()._equips[0]._scriptableEquip);
        Assert.Equal(defense, Stats._statStruct._defense);
        Assert.False(helmModel.activeSelf);
        Assert.False(slot._equipSlot_Icon.enabled);
        Assert.Equal("Removed Iron Cap.", Game.Chat(1)[0]);
    }

    [Fact]
    public void EquipBelowLevelRequirementIsRefused()
    {
        EnterGame();
        Give(W._helm);
        Press(KeyCode.Tab);
        Step();
        int defense = Stats._statStruct._defense;
        ItemListDataEntry cap = Row(W._tabMenu._equipCell, W._helm);
        cap.ListEntry_isHighlighted(true);
        Press(KeyCode.Mouse0);
        Step();
        // A new character is level 1, below the cap's requirement of 4, so the equip is refused
        // with a chat line and nothing changes.
        Assert.Equal("Cannot equip, not high enough level. (REQ LVL: 4)", Game.Chat(1)[0]);
        Assert.False(Inv._heldItems[cap._dataID]._isEquipped);
        Assert.Null(P.GetComponent<PlayerEquipment>()._equips[0]._scriptableEquip);
        Assert.Equal(defense, Stats._statStruct._defense);
    }

    [Fact]
    public void EquippingIntoAFullSlotReplacesTheWornItem()
    {
        EnterGame();
        Give(W._ring);
        // The second ring is given with 5 magic attack and no other stats, so the two rings can be
        // told apart by stats.
        Inv.Cmd_GetItem(new ItemStruct { _itemName = W._ring._itemName, _quantity = 1, _magicAttack = 5 }, 0, false);
        Press(KeyCode.Tab);
        Step();
        PlayerEquipment eq = P.GetComponent<PlayerEquipment>();
        // FindIndex and FindLastIndex pick the two separate Copper Band entries.
        int first = Inv._heldItems.FindIndex(i => i._itemName == "Copper Band");
        int second = Inv._heldItems.FindLastIndex(i => i._itemName == "Copper Band");
        int magic = Stats._statStruct._magicAttack;
        W._tabMenu._equipCell.PromptCmd_EquipItem(first);
        Step(20);
        W._tabMenu._equipCell.PromptCmd_EquipItem(second);
        Step();
        Assert.Same(Inv._heldItems[second], eq._equips[4]._heldItem);
        Assert.False(Inv._heldItems[first]._isEquipped);
        // Slot 4 holds the ring. The total ends at the starting value plus the second ring's 5, so
        // the first ring's stats are no longer counted.
        Assert.Equal(magic + 5, Stats._statStruct._magicAttack);
        // The last three chat lines are searched because the replacement writes more than one
        // message.
        Assert.Contains("Removed Copper Band.", Game.Chat(3));
    }

    [Fact]
    public void EquipFilterShowsOnlyTheChosenType()
    {
        EnterGame();
        Give(W._ring);
        Give(W._cape);
        Press(KeyCode.Tab);
        Step();
        EquipMenuCell cell = W._tabMenu._equipCell;
        // Even with no filter chosen, the equip cell lists equipment only, so the consumable Bread
        // has no row.
        Assert.DoesNotContain(cell._listDataEntries, e => ((ItemListDataEntry)e)._scriptableItem == W._potion);
        Button[] filters = Get<Button[]>(cell, "_equipFilterButtons");
        SceneBuilder.Click(filters[7]); // Ring
        Step();
        Assert.All(cell._listDataEntries, e => Assert.Equal(((ItemListDataEntry)e)._scriptableItem == W._ring, e.gameObject.activeSelf));
        // The active filter's button is made non-interactable. Filter 0 shows every row again.
        Assert.False(filters[7].interactable);
        SceneBuilder.Click(filters[6]); // Cape
        Step();
        Assert.All(cell._listDataEntries, e => Assert.Equal(((ItemListDataEntry)e)._scriptableItem == W._cape, e.gameObject.activeSelf));
        SceneBuilder.Click(filters[0]);
        Step();
        Assert.All(cell._listDataEntries, e => Assert.True(e.gameObject.activeSelf));
    }

    [Fact]
    public void J22_HoverShowsItemTooltipFollowingMouse()
    {
        EnterGame();
        Give(W._potion, 3);
        Step();
        ItemToolTip tip = ToolTipManager._current._itemToolTip;
        MenuElement shown = Get<MenuElement>(tip, "_toolTipMenuElement");
        ItemListDataEntry bread = Row(W._tabMenu._itemCell, W._potion);

        // Entering the row with a null event is enough to open the tooltip. After that, the
        // tooltip tracks the mouse position on every frame.
        bread.OnPointerEnter(null);
        EngineHost.SetMousePosition(new Vector3(320f, 180f, 0f));
        Step();
        Assert.True(shown.isEnabled);
        Assert.Equal("Bread", tip._toolTipName.text);
        Assert.Equal("Common", tip._toolTipSubName.text);
        Assert.Equal(Color.white, tip._toolTipName.color);
        Assert.Equal("Consumable", Get<Text>(tip, "_itemToolTipType").text);
        Assert.Equal("Sell Value: 2 Crowns", Get<Text>(tip, "_itemToolTipValue").text);
        Assert.Equal(new Vector3(320f, 180f, 0f), tip.transform.position);
        EngineHost.SetMousePosition(new Vector3(100f, 50f, 0f));
        Step();
        Assert.Equal(new Vector3(100f, 50f, 0f), tip.transform.position);

        bread.OnPointerExit(null);
        Step();
        Assert.False(shown.isEnabled);
        // Leaving the row hides the tooltip and clears its item, so no stale item remains.
        Assert.Null(tip._scriptItem);
    }

    [Fact]
    public void EquipTooltipShowsRequirementAndStatGain()
    {
        EnterGame();
        Give(W._helm);
        Step();
        EquipToolTip tip = ToolTipManager._current._equipToolTip;
        Row(W._tabMenu._itemCell, W._helm).OnPointerEnter(null);
        Step();
        Assert.True(Get<MenuElement>(tip, "_toolTipMenuElement").isEnabled);
        Assert.Equal("Iron Cap", tip._toolTipName.text);
        Assert.Equal(Color.green, tip._toolTipName.color);
        Assert.Equal("Helm", Get<Text>(tip, "_equipToolTipType").text);
        // The requirement is red while the player is below level 4 and plain once the level is
        // met.
        Assert.Equal("<color=red>Requires Level 4</color>", Get<Text>(tip, "_equipLevelRequirement").text);
        // Against an empty helm slot, the +3 DEF is coloured lime as a gain.
        Assert.Equal("<color=lime>+3 DEF</color> \n", Get<Text>(tip, "_equipStatsDisplay").text);
        Stats._currentLevel = 4;
        Step();
        Assert.Equal("Requires Level 4", Get<Text>(tip, "_equipLevelRequirement").text);

        // Against the worn chestpiece (2 DEF): the same value is plain.
        Row(W._tabMenu._itemCell, W._chestpiece).OnPointerEnter(null);
        Step();
        Assert.Equal("+2 DEF \n", Get<Text>(tip, "_equipStatsDisplay").text);
        // The requirement line is hidden for the chestpiece.
        Assert.False(Get<Text>(tip, "_equipLevelRequirement").gameObject.activeSelf);
    }

    [Fact]
    public void SkillTooltipOnActionSlotAndEmptySlotCloses()
    {
        EnterGame();
        ScriptableSkill[] loadout = P.GetComponent<PlayerCasting>()._skillLoadout;
        // The loadout is edited directly so that slot 0 holds Mend and slot 1 is empty.
        loadout[0] = W._mendSkill;
        loadout[1] = null;
        ActionBarManager bar = Object.FindObjectOfType<ActionBarManager>();
        SkillToolTip tip = ToolTipManager._current._skillToolTip;
        MenuElement shown = Get<MenuElement>(tip, "_toolTipMenuElement");

        bar.Init_SkillToolTip(0);
        Step();
        Assert.True(shown.isEnabled);
        Assert.Equal("Mend", tip._toolTipName.text);
        Assert.Equal("10 Mana", Get<Text>(tip, "_manaCost").text);
        Assert.Equal("0.85 sec cast", Get<Text>(tip, "_castTime").text);
        Assert.Equal("Support skill. Mend.", tip._toolTipDescription.text);
        // A line between conditions, none after the last.
        Assert.Equal("Applied Skill Conditions: \n(Regen) Regen for 5 seconds. Lasts for 5 sec. Repeats effect every 1 sec. Refreshes when re-applied.\n"
            + "(Fortify) Fortify for 8 seconds. Lasts for 8 sec. Refreshes when re-applied.", Get<Text>(tip, "_skillConditionsListing").text);

        bar.Init_SkillToolTip(1);
        Step();
        // Asking for the tooltip of an empty slot closes the open one and clears its skill.
        Assert.False(shown.isEnabled);
        Assert.Null(tip._scriptSkill);
    }
}
