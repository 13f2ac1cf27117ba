/*
 * Tests the game world end to end: spawning and levelled creeps, damage, death and respawn, the
 * jumper creep's leap, skill objects, triggers, chests, keys, portals and breakables. Each test
 * calls EnterGame, places the player and objects, advances the game with Step, and then asserts on
 * component fields. Private fields are read with Get and written with SceneBuilder.Set by their
 * names. The helpers build what the game would make itself: WaitForCreep polls for a spawned
 * creep, Strike deals a hit through a real damage collider, Pooled registers a prefab with the
 * pool, and SkillObject builds an inactive skill object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Queries the scene on each call, so the result reflects creeps spawned or removed since the
    /// last Step.
    /// </summary>
    static Creep[] Creeps() => Object.FindObjectsOfType<Creep>();

    /// <summary>
    /// Polls for up to 400 steps for a creep whose _creepLevel is above zero and whose asset
    /// matches type. A null type matches any creep. Returns null if none appears in time.
    /// </summary>
    Creep WaitForCreep(ScriptableCreep type = null)
    {
        for (int i = 0; i < 400; i++)
        {
            Creep c = Creeps().FirstOrDefault(x => x._creepLevel > 0 && (type == null || x._scriptCreep == type));
            // Unity's implicit bool is false both for null and for a destroyed object.
            if (c) return c;
            Step();
        }
        return null;
    }

    /// <summary>A hit as the game deals it: a player-owned damage collider overlapping the target.</summary>
    GameObject Strike(Vector3 at, int damage, DamageWeight weight = DamageWeight.Medium, float force = 0f)
    {
        // The object stays inactive until every field is set, so the components' Awake and
        // OnEnable see the finished setup.
        GameObject hit = new GameObject("_testHitbox");
        hit.SetActive(false);
        BoxCollider box = hit.AddComponent<BoxCollider>();
        // A 2-unit trigger cube centred 1.5 above the target spans heights 0.5 to 2.5 above it,
        // which overlaps a standing body.
        box.isTrigger = true; box.size = Vector3.one * 2f;
        DamageCollider d = hit.AddComponent<DamageCollider>();
        // Ties the damage to the player's object. The creep tests then find that player in
        // _playerTagged and as the drops' tag.
        d._parentObject = P.gameObject;
        d._dmgWeight = weight;
        d._damageForce = force;
        d._scriptableConditions = new ScriptableCondition[0];
        // Pure damage makes the health loss equal the damage exactly, for example 110 − 5 = 105 in
        // J24.
        SceneBuilder.Set(d, "_damage", damage);
        SceneBuilder.Set(d, "_isPureDamage", true);
        hit.transform.position = at + Vector3.up * 1.5f;
        hit.SetActive(true);
        // One Step lets the overlap register before the hitbox is destroyed, so each call lands a
        // single hit.
        Step();
        Object.Destroy(hit);
        return hit;
    }

    [Fact]
    public void J23_SpawnerFillsToCapacityNearPlayer()
    {
        EnterGame();
        Vector3 home = W._spawner.transform.position;
        // Tracks the count from step to step, so a burst of two or more spawns in one step fails
        // the test.
        int seen = Creeps().Length;
        for (int i = 0; i < 600 && Creeps().Length < 3; i++)
        {
            Step();
            int now = Creeps().Length;
            Assert.True(now - seen <= 1, "one creep at a time");
            seen = now;
        }
        Assert.Equal(3, Creeps().Length);
        foreach (Creep c in Creeps())
        {
            // Only the horizontal distance counts. The 0.01 allows for rounding at a radius of 8.
            Vector3 d = c.transform.position - home; d.y = 0f;
            Assert.True(d.magnitude <= 8.01f, "spawned within the radius");
            Assert.Contains(c._scriptCreep, new[] { W._creep, W._jumperCreep });
        }
        // Two hundred more steps with three creeps alive must not add a fourth.
        Step(200);
        Assert.Equal(3, Creeps().Length); // capacity holds

        // Moving the player far from the spawner removes all of its creeps within 10 steps.
        P.transform.position = new Vector3(-150f, 1f, -150f);
        Step(10);
        Assert.Empty(Creeps());
    }

    [Fact]
    public void J24_CreepStatsWanderAndChase()
    {
        EnterGame();
        // Replaces the spawn list before waiting, so WaitForCreep's type filter picks a creep of
        // this kind.
        Set(W._spawner, new[] { W._jumperCreep });
        Creep c = WaitForCreep(W._jumperCreep);
        // level 2, health x1.2: floor(95 * 1.05^2) = 104, +15, * 1.2 / 1.35 = 105, +5
        Assert.Equal(2, c._creepLevel);
        Assert.Equal(110, c._MaxHealth);
        Assert.Equal(110, c.GetComponent<StatusEntity>()._currentHealth);
        Assert.Equal(3, c._attack);   // (int)(1.5 * 2 / 1.35) + 1
        Assert.Equal(2, c._defense);  // (int)(1 * 2 / 1.65) + 1
        Assert.Equal(6, c._MaxMana);  // (int)(1.02 * 2 / 1.35) + 5
        Assert.Equal(0f, c._evasionChance);

        Step(100);
        // The wander target is a plain ground transform with no network identity, so it is not the
        // player's.
        Transform wander = c._pathFindCtrl._target;
        Assert.NotNull(wander);
        Assert.Null(wander.GetComponent<Mirror.NetworkIdentity>());
        Assert.True(Mathf.Abs(wander.position.y) < 0.01f, "a ground point");

        // On raised ground the next point is on that ground.
        GameObject hill = new GameObject("_hill") { layer = LayerMask.NameToLayer("Ground") };
        hill.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
        hill.transform.position = c.transform.position + new Vector3(0f, 4.5f, 0f);
        c.transform.position += new Vector3(0f, 5f, 0f);
        // A high reset timer makes the next Step choose a new wander point. That point must lie on
        // the hill.
        SceneBuilder.Set(c.GetComponent<WanderBehavior>(), "_currentWanderResetTimer", 100f);
        Step();
        // The expected height is the hill's centre plus its half height of 0.5. For a creep at y =
        // 0 this is 4.5 + 0.5 = 5.
        Assert.True(Mathf.Abs(wander.position.y - hill.transform.position.y - 0.5f) < 0.01f, "a point on the raised ground: " + wander.position);
        Object.Destroy(hill);
        c.transform.position -= new Vector3(0f, 5f, 0f);

        // At 12 units the name tag shows. At 30 units, at the end of this test, it hides.
        P.transform.position = c.transform.position + new Vector3(12f, 0f, 0f);
        Step();
        Text tag = Get<Text>(c, "_creepTagText");
        Step(5);
        Assert.True(Get<Transform>(c, "_creepTagPos").gameObject.activeSelf);
        Assert.Equal("Hopper <b><color=yellow>(lv-2)</color></b>", tag.text);
        GameObject bar = Get<GameObject>(c.GetComponent<StatusEntity>(), "_healthBarObject");
        // The health bar stays hidden until the creep takes damage.
        Assert.False(bar.activeSelf);

        Strike(c.transform.position, 5);
        Assert.Equal(105, c.GetComponent<StatusEntity>()._currentHealth);
        Assert.Same(P, c._playerTagged);
        Assert.Same(P.netIdentity, c._targetedNetObj);
        Assert.True(bar.activeSelf);
        // The asset is the same object as W._jumperCreep, so this change applies to every creep of
        // this type for the rest of the test.
        c._scriptCreep._showHealthBar = false;
        Step();
        Assert.False(bar.activeSelf, "the creep's asset hides it");
        Step(200);
        // Measures on the flat plane. Chasing must close within 4 units and face within 20
        // degrees.
        Vector3 gap = P.transform.position - c.transform.position; gap.y = 0f;
        Assert.True(gap.magnitude < 4f, "chased the player: " + gap.magnitude);
        Assert.True(Vector3.Angle(c.transform.forward, gap) < 20f, "faces the player");

        P.transform.position = c.transform.position + new Vector3(30f, 0f, 0f);
        Step(3);
        Assert.False(Get<Transform>(c, "_creepTagPos").gameObject.activeSelf);
    }

    /// <summary>
    /// Writes the spawner's private list of creep types by field name.
    /// </summary>
    static void Set(CreepSpawner s, ScriptableCreep[] types) => SceneBuilder.Set(s, "_scriptCreepsToSpawn", types);

    [Fact]
    public void J25_CreepDeathGrantsExpAndDrops()
    {
        EnterGame();
        Set(W._spawner, new[] { W._creep });
        Creep c = WaitForCreep(W._creep);
        // Puts the player within 10 units before the kill, so the death has a tagging player to
        // reward.
        P.transform.position = c.transform.position + new Vector3(10f, 0f, 0f);
        Step();
        PlayerStats stats = P.GetComponent<PlayerStats>();
        int exp = stats._currentExp;
        // 999 is overkill, so one hit kills.
        Strike(c.transform.position, 999);
        Assert.Equal(CreepCondition.Dead, c._currentCreepCondition);
        // Death plays on animator layer 2.
        Assert.True(c._creepAnim.GetCurrentAnimatorStateInfo(2).IsName("Death"));
        Assert.True(stats._currentExp > exp, "exp granted to the tagging player");
        Assert.Null(c._playerTagged);
        ItemObject[] drops = Object.FindObjectsOfType<ItemObject>();
        // Single demands exactly one coin drop. Its amount must be between 3 and 6 inclusive.
        ItemObject coins = drops.Single(d => d._currencyDropAmount > 0);
        Assert.InRange(coins._currencyDropAmount, 3, 6);
        // Every other drop must be the potion.
        Assert.All(drops, d => Assert.True(d._currencyDropAmount > 0 || d._itemName == W._potion._itemName));
        Assert.All(drops, d => Assert.Same(P.netIdentity, d._taggedID));

        // The spawner respawns it at a new ground point once the 3.5 s buffer clears.
        Assert.True(c._respawnBuffer);
        // After 150 steps the creep is still dead. After 40 more it has respawned, with full
        // health and within the spawner's radius.
        Step(150);
        Assert.Equal(CreepCondition.Dead, c._currentCreepCondition);
        Step(40);
        Assert.Equal(CreepCondition.Idle, c._currentCreepCondition);
        Assert.Equal(c._MaxHealth, c.GetComponent<StatusEntity>()._currentHealth);
        Assert.True(Flat(c.transform.position - W._spawner.transform.position) <= 8.01f);
        // A second hit lands for exactly 5, which proves the respawned creep takes damage again.
        Strike(c.transform.position, 5);
        Assert.Equal(c._MaxHealth - 5, c.GetComponent<StatusEntity>()._currentHealth);
    }

    [Fact]
    public void CreepPainAndKnockbackFollowWeight()
    {
        EnterGame();
        Set(W._spawner, new[] { W._creep });
        Creep c = WaitForCreep(W._creep);
        P.transform.position = c.transform.position + new Vector3(10f, 0f, 0f);
        Step(80); // past the spawn-in pathing hold

        // 10 of 89 health is 11 %: Light force x0.25, Heavy x1.35, both x0.565, lift x0.492.
        c._scriptCreep._basePainStateChance = -50; // no roll can pass
        Strike(c.transform.position, 10, DamageWeight.Light, 50f);
        Assert.False(c._creepAnim.GetCurrentAnimatorStateInfo(2).IsName("Hurt"));
        // Pathing is disabled even without a pain state.
        Assert.True(c._pathFindCtrl._disablePathing);
        // Expected horizontal speed is 50 × 0.25 × 0.565 ≈ 7.06. The values are compared after
        // rounding to one decimal place.
        Assert.Equal(50f * 0.25f * 0.565f, Flat(c._creepRB.velocity), 1);
        // Waits for the knockback to settle before the next hit, so the velocities do not add up.
        Step(100);

        c._scriptCreep._basePainStateChance = 256; // every roll passes
        Strike(c.transform.position, 10, DamageWeight.Heavy, 50f);
        Assert.True(c._creepAnim.GetCurrentAnimatorStateInfo(2).IsName("Hurt"));
        // Heavy: 50 × 1.35 × 0.565 ≈ 38.14.
        Assert.Equal(50f * 1.35f * 0.565f, Flat(c._creepRB.velocity), 1);
        Step(100);

        // 18 of 89 is 20 %, the bound of two bands: only the lower one counts (Light x0.25).
        Strike(c.transform.position, 18, DamageWeight.Light, 50f);
        // Expects the same value as the first Light hit, even though this hit is larger.
        Assert.Equal(50f * 0.25f * 0.565f, Flat(c._creepRB.velocity), 1);
    }

    /// <summary>
    /// Vector3 is a struct, so zeroing y changes only the local copy.
    /// </summary>
    static float Flat(Vector3 v) { v.y = 0f; return v.magnitude; }

    [Fact]
    public void J26_JumperWindsUpAndLeaps()
    {
        EnterGame();
        Set(W._spawner, new[] { W._jumperCreep });
        Creep c = WaitForCreep(W._jumperCreep);
        JumperCreep j = (JumperCreep)c._creepBehavior;
        // Puts the player 6 units away, within leap reach.
        P.transform.position = c.transform.position + new Vector3(6f, 0f, 0f);
        Step(80);
        // A 1-damage hit makes the creep tag the player, as J24 showed, so it starts attacking.
        Strike(c.transform.position, 1);
        bool windUp = false, leap = false;
        // Steps until the leap animation starts. The wind-up checks run once, on the first step
        // that shows _isJumpAttacking.
        for (int i = 0; i < 1000 && !leap; i++)
        {
            Step();
            if (Get<bool>(j, "_isJumpAttacking") && !windUp)
            {
                windUp = true;
                Assert.True(c._pathFindCtrl._disablePathing);
                Assert.False(c._creepSubCollider.enabled);
                Assert.True(c._creepAnim.GetCurrentAnimatorStateInfo(1).IsName("InitJumpAttack"));
            }
            // The jump states play on animator layer 1.
            leap = c._creepAnim.GetCurrentAnimatorStateInfo(1).IsName("JumpAttack");
        }
        Assert.True(windUp && leap);
        Assert.True(c._creepRB.velocity.y > 0f, "leaps up");
        Assert.True(Get<float>(j, "_currentCooldownRate") >= 2f);
        StatusEntity player = P.GetComponent<StatusEntity>();
        int health = player._currentHealth;
        // Records the gap at launch. After 50 steps the leap must have closed it by more than 1
        // unit and hurt the player.
        float gap = Flat(P.transform.position - c.transform.position);
        Step(50);
        Assert.True(Flat(P.transform.position - c.transform.position) < gap - 1f, "leaps at the player");
        Assert.True(player._currentHealth < health, "the leap hits the player");
        Assert.False(Get<bool>(j, "_isJumpAttacking"));
        // After the reset the cooldown must still exceed 1.5, so the reset keeps the cooldown set
        // at launch.
        Assert.True(Get<float>(j, "_currentCooldownRate") > 1.5f, "the reset keeps the launch's cooldown");
        Assert.True(c._creepSubCollider.enabled);
        Assert.True(c._creepAnim.GetCurrentAnimatorStateInfo(1).IsName("Empty"));
    }

    [Fact]
    public void IFramesNegateCreepHitsFromUpToThreeLevelsAbove()
    {
        EnterGame();
        Set(W._spawner, new[] { W._jumperCreep });
        Creep c = WaitForCreep(W._jumperCreep);
        SphereCollider attack = Get<SphereCollider>(c._creepBehavior, "_creepJumpAttackCollider");
        StatusEntity player = P.GetComponent<StatusEntity>();
        int health = player._currentHealth, level = P.GetComponent<PlayerStats>()._currentLevel;
        P.transform.position = c.transform.position + new Vector3(1f, 0f, 0f);
        // Everything below runs inside this one i-frame window.
        P.Set_IFrame(1f);

        // Three levels above the player, the hit is negated. The collider is turned on for one
        // step and off again, so it hits only once.
        c._creepLevel = level + 3;
        attack.enabled = true; Step(); attack.enabled = false; Step();
        Assert.Equal(health, player._currentHealth);

        // Four levels above, the same collider lands despite the i-frames.
        c._creepLevel = level + 4;
        attack.enabled = true; Step();
        Assert.True(player._currentHealth < health, "a source 4 levels above lands");
    }

    GameObject Pooled(string name)
    {
        // Registers the prefab with the pool under its name, so spawns by that name draw from it.
        GameObject prefab = new GameObject(name);
        prefab.transform.SetParent(W._prefabRoot.transform);
        PoolManager._current._pooledPrefabs.Add(new PooledObjectEntry { _objectName = name, _prefab = prefab });
        return prefab;
    }

    /// <summary>
    /// Counts active Transforms whose name matches exactly.
    /// </summary>
    static int Live(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>A skill object as a skill's prefab holds it (no gravity of the rigidbody's own, no lifetime), inactive.</summary>
    static RigidbodySkillObject SkillObject(float radius)
    {
        // Built inactive, so the caller can finish its setup before the component activates.
        GameObject go = new GameObject("_skillObject");
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = radius;
        RigidbodySkillObject so = go.AddComponent<RigidbodySkillObject>();
        SceneBuilder.Set(so, "timeToDissipate", 0f);
        return so;
    }

    [Fact]
    public void J27_SkillObjectFallsCollidesAndSpawns()
    {
        EnterGame();
        RigidbodySkillObject so = SkillObject(0.3f);
        GameObject go = so.gameObject;
        Rigidbody rb = go.GetComponent<Rigidbody>();
        // Radius 0.3 with the centre 0.29 up puts the collider's bottom 0.01 below the pivot.
        // Resting on the ground therefore leaves the pivot at about 0.01, under the 0.05 bound.
        go.GetComponent<SphereCollider>().center = new Vector3(0f, 0.29f, 0f);
        so.objectSpawn_OnCollide = Pooled("_burst");
        // Sets both the interval prefab and the count of interval spawns, 2, by field name.
        SceneBuilder.Set(so, "objectSpawn_interval", Pooled("_spark"));
        SceneBuilder.Set(so, "spawnIntervals", 2);
        go.transform.position = new Vector3(5f, 12f, 5f);
        go.SetActive(true);

        Step(5);
        Assert.True(rb.velocity.y < 0f, "falls");
        float y = go.transform.position.y;
        Step(5);
        Assert.True(go.transform.position.y < y);
        // Steps for up to 200 frames until the object reports a collision.
        for (int i = 0; i < 200 && !so.isCollided; i++) Step();
        Assert.True(so.isCollided, "collided with the ground");
        Assert.True(go.transform.position.y < 0.05f);
        // A collision zeroes the velocity, so the object stays where it landed.
        Assert.Equal(Vector3.zero, rb.velocity);
        Step(50);
        Assert.Equal(1, Live("_burst")); // one collide spawn while it rests on the ground
        Assert.Equal(2, Live("_spark")); // interval spawns at 0.25 and 0.70 s

        so.dissipateOnCollide = true;
        // The object is deactivated before the move and reactivated at height 3, so it falls and
        // collides again, this time with dissipation on.
        go.SetActive(false);
        go.transform.position = new Vector3(5f, 3f, 5f);
        go.SetActive(true);
        for (int i = 0; i < 200 && !so.isCollided; i++) Step();
        // Two extra steps let the dissipation take effect before the check.
        Step(2);
        Assert.False(go.activeSelf, "dissipated on collide");
    }

    [Fact]
    public void SkillObjectLooksAtTargetAndCreepObjectHitsPlayer()
    {
        EnterGame();
        Creep c = WaitForCreep();
        RigidbodySkillObject so = SkillObject(0.5f);
        GameObject go = so.gameObject;
        // As a trigger with no gravity, the object hangs in place and only turns.
        go.GetComponent<SphereCollider>().isTrigger = true;
        SceneBuilder.Set(so, "lookAtSyncTarget", true);
        SceneBuilder.Set(so, "gravityScale", 0f);
        so._isPlayer = P;
        // The player's selected entity is the creep, so the creep is the look-at target.
        P.GetComponent<PlayerTargeting>()._syncSelectedEntity = c.GetComponent<StatusEntity>();
        go.transform.position = P.transform.position + new Vector3(0f, 30f, 0f);
        go.SetActive(true);
        Step(10);
        // The aim point is 3.5 above the creep's pivot. Facing must be within 1 degree of it.
        Vector3 to = c.transform.position + Vector3.up * 3.5f - go.transform.position;
        Assert.True(Vector3.Angle(go.transform.forward, to) < 1f, "turned to the owner's target");

        // Switching the owner from the player to the creep makes the player a valid thing to hit.
        so._isPlayer = null;
        so._isCreep = c;
        so.dissipateOnCollide = true;
        Assert.False(so.isCollided);
        go.transform.position = P.transform.position + Vector3.up;
        Step(3);
        Assert.True(so.isCollided);
        Assert.False(go.activeSelf, "dissipated on hitting the player");
    }

    [Fact]
    public void J28_PlainTriggerOnOffAndResetTimer()
    {
        EnterGame();
        GameObject go = new GameObject("_trigger");
        go.transform.position = new Vector3(30f, 0f, 30f);
        // The trigger object gets a network identity of its own.
        go.AddComponent<Mirror.NetworkIdentity>();
        go.AddComponent<SphereCollider>().radius = 2f;
        InteractTrigger t = go.AddComponent<InteractTrigger>();
        // The event fields are filled in first so that listeners can be added to them.
        SceneBuilder.Set(t, "_OnTriggerEvent", new UnityEvent());
        SceneBuilder.Set(t, "_OffTriggerEvent", new UnityEvent());
        int on = 0, off = 0;
        Get<UnityEvent>(t, "_OnTriggerEvent").AddListener(() => on++);
        Get<UnityEvent>(t, "_OffTriggerEvent").AddListener(() => off++);

        // The player's height of 1 lies inside the 2-unit radius around the trigger. Moving to x =
        // 40, 10 units away, leaves it.
        P.transform.position = new Vector3(30f, 1f, 30f);
        Step(5);
        Assert.Equal(1, on);
        Assert.Same(P.netIdentity, t._lastNetID);
        P.transform.position = new Vector3(40f, 1f, 30f);
        Step(5);
        Assert.Equal(1, off);

        // With a reset timer set, the trigger turns itself off and on again even while the player
        // stays inside.
        SceneBuilder.Set(t, "_resetTimer", 1);
        P.transform.position = new Vector3(30f, 1f, 30f);
        Step(5);
        Assert.Equal(2, on);
        Step(60); // the timer turns it off while the player is still inside
        Assert.Equal(2, off);
        Step(80); // after the 1.25 s rest it fires again for the player inside
        Assert.Equal(3, on);
    }

    [Fact]
    public void J29_ChestOnInteractDropsItemsAndCoinsOnce()
    {
        EnterGame();
        Vector3 chest = W._chest.transform.position;
        // Standing 1.5 from the chest brings up the "INTERACT" prompt.
        P.transform.position = chest + new Vector3(1.5f, 1f, 0f);
        Step(3);
        Text prompt = Get<Text>(W._hud, "_contextPromptText");
        Assert.Equal("INTERACT", prompt.text);
        Assert.True(Get<MenuElement>(W._hud, "_contextPromptElement").isEnabled);

        // Holding E for 2 opens the chest. Sixty steps later the drops are on the ground.
        Hold(2, KeyCode.E);
        Step(60);
        ItemObject[] drops = Object.FindObjectsOfType<ItemObject>();
        // Exactly one drop is an item, either the potion or the shield. Three drops are coins of 7
        // to 12 each.
        Assert.Equal(1, drops.Count(d => d._currencyDropAmount == 0 && (d._itemName == W._potion._itemName || d._itemName == W._shield._itemName)));
        Assert.Equal(3, drops.Count(d => d._currencyDropAmount > 0));
        Assert.All(drops, d => Assert.Same(P.netIdentity, d._taggedID));
        Assert.All(drops.Where(d => d._currencyDropAmount > 0), d => Assert.InRange(d._currencyDropAmount, 7, 12));

        PlayerInventory inv = P.GetComponent<PlayerInventory>();
        int held = inv._syncInventory.Count;
        Hold(2, KeyCode.E); // used up: E now reaches a drop over the chest
        Step(60);
        Assert.True(W._chest.GetComponent<InteractTrigger>()._wasInteractedWith);
        // Exactly one drop was picked up.
        Assert.Equal(drops.Length - 1, Object.FindObjectsOfType<ItemObject>().Length);
        // A destroyed Unity object compares equal to null, which is how the picked-up drop is
        // found.
        ItemObject taken = drops.Single(d => d == null);
        // The picked-up item must be among the entries added after the count taken before the
        // second interaction.
        Assert.Contains(inv._syncInventory.Skip(held), i => i._itemName == taken._itemName);
    }

    [Fact]
    public void J30_DungeonKeyPickedUpOnce()
    {
        EnterGame();
        DungeonKey key = W._dungeonKey;
        Assert.True(key._keyVisuals[0].activeSelf);
        // Standing on the key picks it up within 5 steps.
        P.transform.position = key.transform.position + Vector3.up;
        Step(5);
        PlayerDungeoneering d = P.GetComponent<PlayerDungeoneering>();
        Assert.True(d._hasRubyKey);
        Assert.True(key._isPickedUp);
        // Matches the chat line exactly as the game writes it, and expects it once.
        Assert.Equal(1, Game.Chat(10).Count(l => l == "You recieved a Ruby Key."));
        Step();
        Assert.True(key._keyPickupEffects[0].activeSelf);

        // A second pickup call posts no second message.
        key.Init_PickupKey();
        Step(5);
        Assert.Equal(1, Game.Chat(10).Count(l => l.StartsWith("You recieved")));

        // Changing the key type switches the visuals to the second entry within one Step.
        key._keyType = DungeonKey_Type.Sapphire;
        Step();
        Assert.Equal(new[] { false, true, false }, key._keyVisuals.Select(v => v.activeSelf).ToArray());
    }

    [Fact]
    public void J31_PortalTeleportsOnInteract()
    {
        EnterGame();
        Vector3 portal = W._portal.transform.position;
        P.transform.position = portal + new Vector3(1.5f, 1f, 0f);
        Step(3);
        Assert.Equal("TELEPORT", Get<Text>(W._hud, "_contextPromptText").text);
        PlayerCombat combat = P.GetComponent<PlayerCombat>();
        // The weapon starts unsheathed so that the sheathing on teleport can be seen.
        combat._currentSheathCondition = WeaponSheathCondition.Unsheathed;
        Hold(2, KeyCode.E);
        Step(2);
        Assert.Equal(WeaponSheathCondition.Sheathed, combat._currentSheathCondition);
        // The teleport destination is (0, 1, 30), with a tolerance of 1 unit.
        Assert.True(Vector3.Distance(P.transform.position, new Vector3(0f, 1f, 30f)) < 1f, "at the destination: " + P.transform.position);
    }

    [Fact]
    public void ClosedPortalNeitherPromptsNorMoves()
    {
        EnterGame();
        // A closed portal must show no TELEPORT prompt, and pressing E must leave the player
        // within 1 unit of where they started.
        W._portal._isPortalOpen = false;
        Vector3 start = W._portal.transform.position + new Vector3(1.5f, 1f, 0f);
        P.transform.position = start;
        Step(3);
        Assert.NotEqual("TELEPORT", Get<Text>(W._hud, "_contextPromptText").text);
        Hold(2, KeyCode.E);
        Step(2);
        Assert.True(Flat(P.transform.position - start) < 1f);
    }

    [Fact]
    public void J32_BreakableCountsHitsAndBreaks()
    {
        EnterGame();
        BreakableObject b = W._breakable;
        GameObject[] visuals = Get<GameObject[]>(b, "_objectVisualObjects");
        ParticleSystem fx = Get<ParticleSystem>(b, "_breakEffect");
        Collider col = Get<Collider>(b, "_breakableCollider");
        // The player stands 15 units away, so only the test's hitbox touches the breakable.
        P.transform.position = b.transform.position + new Vector3(15f, 1f, 0f);
        Assert.Equal(new[] { true, false, false, false }, visuals.Select(v => v.activeSelf));
        for (int hit = 1; hit <= 3; hit++)
        {
            // Stopping the effect first means isPlaying afterwards shows that this hit started it
            // again.
            fx.Stop();
            Strike(b.transform.position, 1);
            Assert.Equal(hit, b._currentHit);
            // Each hit moves the single active visual forward by one index: hit 1 shows visual 1,
            // and so on up to 3.
            Assert.Equal(hit, System.Array.FindIndex(visuals, v => v.activeSelf));
            Assert.Equal(1, visuals.Count(v => v.activeSelf));
            Assert.True(fx.isPlaying);
        }
        // After the third hit the collider is off, so a fourth strike leaves the count at 3.
        Assert.False(col.enabled);
        Strike(b.transform.position, 1);
        Assert.Equal(3, b._currentHit);

        // The inspector's defaults, one visual and one hit: the hit keeps the visual.
        SceneBuilder.Set(b, "_objectVisualObjects", new[] { visuals[0] });
        SceneBuilder.Set(b, "_maxHits", 1);
        b._currentHit = 0;
        // The collider is turned back on and a Step passes before the hit, so the one-visual,
        // one-hit setup can take the hit.
        col.enabled = true;
        Step();
        Strike(b.transform.position, 1);
        Assert.Equal(1, b._currentHit);
        Assert.True(visuals[0].activeSelf);
    }
}
