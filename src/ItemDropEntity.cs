/*
 * Server-side loot spawner for interactables. Interactable_DropItems rolls the item table once,
 * tagged with the last interacting player's identity. When a currency median is set, it also
 * starts a coroutine that spawns coin piles in timed bursts. DropItem does both jobs: it spawns at
 * most one item from the table and then a currency pile if the rolled amount is positive. The
 * coroutine therefore passes an empty table to get currency only, and the first call passes a
 * median of 0 to get items only. Nothing spawns while GameManager._current is missing.
 */
using Mirror;
using UnityEngine;
using System.Collections;

public class ItemDropEntity : NetworkBehaviour
{
    [Header("Interactable Parameters")]
    [SerializeField] private ItemDrop[] _itemDrops = new ItemDrop[0]; //list of items a droppable interactable has
    [SerializeField] private int _currencyMedian = 0; //the median drop amount of currency, this function exists for interactables like chests or store boxes only
    [SerializeField] private int _currencyRange = 3; //the range of the median drop amount
    [SerializeField] [Range(1, 10)] private int _currencyRate = 1; //how rapid the currency burst drops are, 1 is a slow singular drop and 10 is the max

    /// <summary>
    /// Bursts left for the running coroutine; it is counted down once per spawned pile.
    /// </summary>
    int _currentCoinRate = 0;

    [ServerCallback]
    public void Interactable_DropItems()
    {
        DropItem(_itemDrops, 0, 0, GetComponent<InteractTrigger>()._lastNetID);

        if (_currencyRate > 0 && _currencyMedian > 0)
        {
            StartCoroutine(Init_CoinRate(_currencyRate));
        }
    }
    
    [ServerCallback]
    IEnumerator Init_CoinRate(int _rate)
    {
        ItemDrop[] dummyDrops = new ItemDrop[0];

        _currentCoinRate = _rate;

        yield return new WaitForSeconds(0.4f);
        // The do-while spawns at least one pile after a 0.4 second wait; a rate of 3 gives three
        // piles 0.2 seconds apart.
        do
        {
            _currentCoinRate--;
            DropItem(dummyDrops, _currencyMedian, _currencyRange, GetComponent<InteractTrigger>()._lastNetID);
            yield return new WaitForSeconds(0.2f);
        }
        while (_currentCoinRate > 0);
    }

    [ServerCallback]
    public void DropItem(ItemDrop[] _itemDropTable, int _medianCurrencyDrop, int _currencyDropRange, NetworkIdentity _netIDTag)
    {
        if (!GameManager._current)
            return;

        var manager = GameManager._current;
        var spawnPos = new Vector3(this.transform.position.x, this.transform.position.y + 1.85f, this.transform.position.z);

        //by item drop rarity
        for (int i = 0; i < _itemDropTable.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so the roll is 0 to 100. A weight of
            // 100 always passes, and a weight of 0 passes only on a roll of 0.
            var dropChance = Random.Range(0, 101);

            if (dropChance <= _itemDropTable[i]._dropWeight)
            {
                ItemStruct item = new ItemStruct();
                //set basic information
                item._itemName = _itemDropTable[i]._item._itemName;

                //check if its equipment
                if (_itemDropTable[i]._item.GetType() == typeof(ScriptableWeapon) || _itemDropTable[i]._item.GetType() == typeof(ScriptableArmor) || _itemDropTable[i]._item.GetType() == typeof(ScriptableShield))
                {
                    // Only exact weapon, armor and shield types reach this branch. Each stat is
                    // its base plus 0 up to one below its range, so attack 10 with range 5 gives
                    // 10 to 14, and a range of 0 adds nothing.
                    var _equipment = (ScriptableEquipment)_itemDropTable[i]._item;
                    item._attack = _equipment._statArray._attack + Random.Range(0, _equipment._statArrayRange._attack);
                    item._defense = _equipment._statArray._defense + Random.Range(0, _equipment._statArrayRange._defense);
                    item._magicAttack = _equipment._statArray._magicAttack + Random.Range(0, _equipment._statArrayRange._magicAttack);
                    item._rangedAttack = _equipment._statArray._rangedAttack + Random.Range(0, _equipment._statArrayRange._rangedAttack);
                }

                else
                {
                    item._maxQuantity = _itemDropTable[i]._item._maxStackAmount;
                    // The upper bound is exclusive, hence the + 1: a quantity of 4 yields 1 to 4 and
                    // a quantity of 1 always yields 1.
                    item._quantity = Random.Range(1, _itemDropTable[i]._dropQuantity + 1);
                }

                // Tagged with the interacting player's identity when there is one, otherwise
                // spawned untagged.
                if (_netIDTag)
                    manager.SpawnItemObject(item, _netIDTag, spawnPos, 0, gameObject.scene);
                else
                    manager.SpawnItemObject(item, null, spawnPos, 0, gameObject.scene);

                // Stops at the first entry that passes its roll, so table order sets priority and
                // at most one item drops per call.
                break;
            }
        }

        // The currency struct stays empty; the amount travels as a separate argument.
        ItemStruct currency = new ItemStruct();

        // The top is excluded here too, so a median of 10 with range 3 gives 7 to 12. A median of
        // 0 with range 0 gives 0 and returns before spawning.
        _medianCurrencyDrop = _medianCurrencyDrop + Random.Range(-_currencyDropRange, _currencyDropRange);
        if (_medianCurrencyDrop <= 0)
            return;

        if (_netIDTag)
            manager.SpawnItemObject(currency, _netIDTag, spawnPos, _medianCurrencyDrop, gameObject.scene);
        else
            manager.SpawnItemObject(currency, null, spawnPos, _medianCurrencyDrop, gameObject.scene);
    }
}
