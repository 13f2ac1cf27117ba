/*
 * Shows which of the player's two weapons is active and whether a swap is possible right now, by
 * polling the main player's combat state every frame. The active slot's MenuElement is enabled and
 * the other is disabled, so each slot animates to match. Both icons turn gray while the player is
 * busy, and an icon is hidden when its weapon slot holds no equipment.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickSwapWeaponGUI : MonoBehaviour
{
    [Header("Weapon Quick Swapper")]
    [SerializeField] private MenuElement _weaponQuickSwapSlot;
    [SerializeField] private MenuElement _altWeaponQuickSwapSlot;
    [SerializeField] private Image _weaponQuickSwapIcon;
    [SerializeField] private Image _altWeaponQuickSwapIcon;

    void Update() => Handle_WeaponQuickSwapDisplay();

    void Handle_WeaponQuickSwapDisplay()
    {
        // calls main player singleton
        if (!Player._mainPlayer) return;
        // Polling in Update means no event wiring is needed, but it does mean a GetComponent
        // lookup on every frame.
        Player _mainPlayer = Player._mainPlayer;
        PlayerCombat _pCombat = _mainPlayer.GetComponent<PlayerCombat>();

        _altWeaponQuickSwapSlot.isEnabled = _pCombat._isUsingAltWeapon;
        _weaponQuickSwapSlot.isEnabled = !_pCombat._isUsingAltWeapon;

        // A swap is shown as unavailable in three cases: any action other than Idle, any condition
        // other than Active, or charging a weapon.
        if (_mainPlayer._currentPlayerAction != PlayerAction.Idle || _mainPlayer._currentPlayerCondition != PlayerCondition.Active ||
            _pCombat._isChargingWeapon)
        {
            _weaponQuickSwapIcon.color = Color.gray;
            _altWeaponQuickSwapIcon.color = Color.gray;
        }
        else
        {
            _weaponQuickSwapIcon.color = Color.white;
            _altWeaponQuickSwapIcon.color = Color.white;
        }

        // Moving the active slot to sibling index 1 changes its draw order within the parent.
        // Later siblings are drawn on top, so this raises the active slot above the slots before
        // it. Only one of the two flags is true at a time.
        if (_weaponQuickSwapSlot.isEnabled) _weaponQuickSwapSlot.transform.SetSiblingIndex(1);
        if (_altWeaponQuickSwapSlot.isEnabled) _altWeaponQuickSwapSlot.transform.SetSiblingIndex(1);

        if (_pCombat._foundWeaponEquip._scriptableEquip)
        {
            _weaponQuickSwapIcon.enabled = true;
            _weaponQuickSwapIcon.sprite = _pCombat._foundWeaponEquip._scriptableEquip._itemIcon;
        }
        else
        {
            _weaponQuickSwapIcon.enabled = false;
        }

        if (_pCombat._foundAltWeaponEquip._scriptableEquip)
        {
            _altWeaponQuickSwapIcon.enabled = true;
            _altWeaponQuickSwapIcon.sprite = _pCombat._foundAltWeaponEquip._scriptableEquip._itemIcon;
        }
        else
        {
            _altWeaponQuickSwapIcon.enabled = false;
        }
    }
}
