/*
 * Builds the prefab templates under the inactive prefab root and links them into World and into
 * the assets made by Build_Assets. These are the race model and its animator controller, the
 * pooled hit effect and projectiles, the player, two creep models and the creep body, the world
 * item, the floating number and the UI list rows. Each builder adds components, sets private
 * serialized fields through Set and then calls Placeholders.FillAll. FillAll only fills nulls, so
 * fields wired before it are kept and the remaining art references get blank children. Controllers
 * are lists of clips whose names match the weapon types' clip handles; their events call the
 * game's animation-event methods by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;
using Mirror;
using TMPro;

/// <summary>
/// The prefabs (what the project's .prefab files hold) and the animator controllers with the clip
/// events the game's animation-event methods expect. Templates sit under the inactive prefab root.
/// </summary>
public static partial class SceneBuilder
{
    static void Build_Prefabs(World w)
    {
        Transform root = w._prefabRoot.transform;
        // Built first because the race asset must point at the model, and the player controller
        // reads the weapon types' handles.
        w._raceModel = Build_RaceModel(w, root);
        w._race._raceModel = w._raceModel;

        // Pooled objects: one hit effect per combat element, one projectile per ranged weapon kind.
        w._hitEffect = Go("_hitEffect_" + w._element._elementName, root, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(AudioSource));
        w._arrow = Build_Projectile("_arrowProjectile", root, DamageType.Ranged);
        w._bolt = Build_Projectile("_magicBoltProjectile", root, DamageType.Magic);
        // Three slots each, one for each attack step: the ranged clips pass 0, 1 or 2 to
        // Init_RangedWeaponAttack. The same projectile fills all three slots.
        w._bow._weaponProjectiles = new[] { w._arrow, w._arrow, w._arrow };
        w._staff._weaponProjectiles = new[] { w._bolt, w._bolt, w._bolt };

        w._playerPrefab = Build_Player(w, root);
        // One controller is shared by both creep models. _creepObject is skipped by Placeholders
        // as a runtime link, so it is set only here.
        RuntimeAnimatorController creepController = Build_CreepController();
        w._creep._creepObject = Build_CreepModel(creepController, "_creepModel_slime", root, false);
        w._jumperCreep._creepObject = Build_CreepModel(creepController, "_creepModel_hopper", root, true);
        w._creepPrefab = Build_Creep(w, root);

        // Item object lying in the world (Interactable layer, found by the player's overlap check).
        w._itemObject = Layer(Go("_itemObject", root, typeof(NetworkIdentity), typeof(ItemObject)), L_Interactable);
        // A solid sphere of radius 0.5 lifted by 0.5, so its bottom sits at the object's pivot.
        Sphere(w._itemObject, 0.5f, Vector3.up * 0.5f);
        Mesh("_itemMesh", w._itemObject.transform);
        Placeholders.FillAll(w._itemObject);

        // Floating damage / heal number.
        w._floatingText = Go("_floatingText", root);
        // The TextMeshPro number sits on a child; FloatingValue on the parent is pointed at it
        // through its private field.
        GameObject number = Go("_numberContainer", w._floatingText.transform, typeof(LerpScale), typeof(TextMeshProUGUI));
        FloatingValue floating = w._floatingText.AddComponent<FloatingValue>();
        Set(floating, "_setNumberContainer", number.transform);
        // Three blank gradient assets.
        floating._floatGradients = Array(3, i => Asset<TMP_ColorGradient>("floatGradient_" + i));

        // HUD condition icon and the list rows of the menus.
        w._conditionIcon = Row<ConditionListDataEntry>("_conditionIcon", root);
        w._characterRow = Row<CharacterSelectListDataEntry>("_characterSelectEntry", root,
            e => e._characterFileSelectButton = Btn("_selectButton", e.transform));
        w._skillRow = Row<SkillListDataEntry>("_skillListEntry", root, e =>
        {
            Button up = Btn("_skillRankUpButton", e.transform);
            // Registered as a persistent listener that names the entry and the method, not as a
            // runtime delegate like the optional one Btn adds.
            up.onClick.AddPersistentListener(e, nameof(SkillListDataEntry.Init_UpgradeSkillRank));
            Set(e, "_skillRankUpButton", up);
        });
        w._itemRow = Row<ItemListDataEntry>("_itemListEntry", root);
        w._attributeRow = Row<AttributeListDataEntry>("_attributeListEntry", root, e =>
        {
            e._attributeButton_singlePoint = Btn("_addPointButton", e.transform);
            // The add and remove buttons each call their own method on the same entry.
            e._attributeButton_singlePoint.onClick.AddPersistentListener(e, nameof(AttributeListDataEntry.Init_ApplyAttributePoint));
            e._attributeButton_removePoint = Btn("_removePointButton", e.transform);
            e._attributeButton_removePoint.onClick.AddPersistentListener(e, nameof(AttributeListDataEntry.Init_RemoveAttributePoint));
        });
    }

    /// <summary>
    /// A UI row with an Image and the entry component T. The wiring callback runs before FillAll,
    /// so the buttons it creates are kept and only the still-null fields get placeholders.
    /// </summary>
    static GameObject Row<T>(string name, Transform root, Action<T> wire = null) where T : Component
    {
        GameObject row = Ui(name, root, typeof(Image));
        T entry = row.AddComponent<T>();
        wire?.Invoke(entry);
        Placeholders.FillAll(row);
        return row;
    }

    static GameObject Build_Projectile(string name, Transform root, DamageType type)
    {
        GameObject p = Go(name, root, typeof(ProjectileObject));
        // A trigger sphere on a kinematic body (Body turns gravity off when kinematic), so the
        // projectile detects hits without being pushed by physics.
        Sphere(p, 0.35f, Vector3.zero, true);
        Body(p, true);
        DamageCollider d = p.AddComponent<DamageCollider>();
        d._dmgType = type;
        d._dmgWeight = DamageWeight.Light;
        Placeholders.FillAll(p);
        return p;
    }

    #region Player
    static GameObject Build_Player(World w, Transform root)
    {
        GameObject p = Layer(Go("_player", root), L_PlayerObject);
        // Starts 0.1 above the origin.
        p.transform.position = new Vector3(0f, 0.1f, 0f);
        CharacterController cc = p.AddComponent<CharacterController>();
        // Centre 1 and height 2 make the capsule run from the pivot at the feet up to 2.
        cc.center = new Vector3(0f, 1f, 0f); cc.height = 2f; cc.radius = 0.5f;
        p.AddComponent<NetworkIdentity>();
        // This constraint is handed to PlayerGroundConstraint below.
        ParentConstraint constraint = p.AddComponent<ParentConstraint>();
        Player player = p.AddComponent<Player>();
        PlayerMove move = p.AddComponent<PlayerMove>();
        p.AddComponent<PlayerStats>();
        PlayerCombat combat = p.AddComponent<PlayerCombat>();
        PlayerVisual visual = p.AddComponent<PlayerVisual>();
        p.AddComponent<StatusEntity>();
        p.AddComponent<PlayerInventory>();
        PlayerEquipment equipment = p.AddComponent<PlayerEquipment>();
        PlayerCasting casting = p.AddComponent<PlayerCasting>();
        p.AddComponent<PlayerInteract>();
        Set(p.AddComponent<PlayerClimbing>(), "_climbSpeed", 22f); // outclimbs PlayerMove's push to the ground
        PlayerGroundConstraint ground = p.AddComponent<PlayerGroundConstraint>();
        p.AddComponent<PlayerDungeoneering>();
        p.AddComponent<PlayerTargeting>();
        p.AddComponent<ChatBehaviour>();
        PlayerSound sound = p.AddComponent<PlayerSound>();

        // Name tag (its parent is switched on and off) and the world health bar.
        GameObject tag = Ui("_nameTag", p.transform, typeof(Canvas));
        // The nickname text sits on the name tag's canvas and is linked through Player's private
        // field.
        Set(player, "_nicknameText", Ui("_nicknameText", tag.transform).AddComponent<Text>());

        // Hitboxes: melee in front, jump attack around; both damage colliders belong to the player.
        GameObject hit = At(Go("_meleeHitBox", p.transform), 0f, 1.25f, 1.6f);
        // The box is centred 1.6 ahead with depth 2.5, so it reaches from 0.35 to 2.85 in front of
        // the player, between 0.5 and 2 up.
        combat._meleeHitBox = Box(hit, new Vector3(2.5f, 1.5f, 2.5f), Vector3.zero, true);
        GameObject jumpHit = At(Go("_meleeJumpHitBox", p.transform), 0f, 1f, 0f);
        // A trigger sphere of radius 2.5 around the body's middle.
        combat._meleeJumpHitBox = Sphere(jumpHit, 2.5f, Vector3.zero, true);
        DamageCollider melee = hit.AddComponent<DamageCollider>();
        DamageCollider jump = jumpHit.AddComponent<DamageCollider>();
        foreach (DamageCollider d in new[] { melee, jump })
        {
            // Setting the player as parent makes both colliders' damage count as the player's.
            d._parentObject = p;
            d._dmgType = DamageType.Melee;
        }
        Set(combat, "_meleeDamageCollider", melee);
        Set(combat, "_meleeJumpDamageCollider", jump);
        // Ranged shots start 1.5 up and 1 ahead.
        combat._rangeWeaponBulletPos = At(Go("_rangeWeaponBulletPos", p.transform), 0f, 1.5f, 1f).transform;
        combat._scriptableWeaponType = w._meleeType; // unarmed falls back to the last weapon type

        // The trigger body that water, interact triggers and ladders meet.
        GameObject trigger = Layer(Go("_playerTriggerCollider", p.transform), L_PlayerTrigger);
        Sphere(trigger, 0.6f, new Vector3(0f, 1f, 0f), true);
        Body(trigger, true);
        trigger.AddComponent<PlayerWater>();

        // PlayerMove moves the player through this CharacterController.
        Set(move, "_playerController", cc);
        Set(move, "_baseGravityMultiplier", 10f); // no default: at 0 air time never builds and the player never falls
        Set(move, "dashSpeed", 1.5f); // times the frame's input step
        Set(ground, "_parentConstraint", constraint);
        Set(ground, "_constraintOffset", 0f); // the marker sits at the player's pivot, which is at the feet here
        Set(ground, "_constraintVirtualPosition", Go("_virtualPositioner", p.transform).transform);

        // One EquipData per slot tag, in EquipTags order (eight slots).
        equipment._equips = Array(EquipTags.Length, i => new EquipData { _equipTag = EquipTags[i] });
        casting._playerCastEffect = Go("_castEffect", p.transform).AddComponent<PlayerCastEffect>();
        // The glyph mesh is linked through the cast effect's private field.
        Set(casting._playerCastEffect, "_groundGlyphObject", Mesh("_groundGlyph", casting._playerCastEffect.transform).gameObject);
        // One footstep slot per GroundMaterial value. FillAll then fills each null slot with a
        // child that has a particle system, renderer and audio source, such as
        // "_footstepEffects0". The sound array is sized to match.
        visual._footstepEffects = new ParticleSystem[Enum.GetValues(typeof(GroundMaterial)).Length];
        sound._footstepSounds = new AudioClip[visual._footstepEffects.Length];
        sound._generalSounds = new AudioClip[3];

        Placeholders.FillAll(p);
        // Particle projectiles are made per equip; the slots start empty (one per swing state).
        Set(combat, "_rangeProjectileParticles", new ParticleSystem[3]);
        return p;
    }

    static GameObject Build_RaceModel(World w, Transform root)
    {
        GameObject m = Go("_raceModel_" + w._race._raceName, root);
        Animator animator = m.AddComponent<Animator>();
        // The animator plays the clips of Build_PlayerController.
        animator.runtimeAnimatorController = Build_PlayerController(w);
        PlayerRaceModel race = m.AddComponent<PlayerRaceModel>();
        PlayerModelAnimManager anim = m.AddComponent<PlayerModelAnimManager>();
        RenderModify render = m.AddComponent<RenderModify>();
        m.AddComponent<ModelRotater>();
        // RenderModify works on the model's own root.
        render._objModel = m;
        race._scriptablePlayerRace = w._race;

        Transform armature = Go("Armature", m.transform).transform;
        // The head bone sits 1.6 up under the armature; the face, helm displays, ears, hair and
        // misc hang from it.
        Transform head = At(Go("head", armature), 0f, 1.6f, 0f).transform;
        race._armatureTransform = armature;
        race._headBoneTransform = head;
        // Four materials, matching the race's head, body, upper and lower leg material indexes (0
        // to 3).
        race._baseBodyMesh = Skinned("body", m.transform, 4);
        race._baseArmMesh = Skinned("arms", m.transform, 1);
        race._baseBoobMesh = Skinned("chest", m.transform, 1);
        race._baseFeetMesh = Skinned("feet", m.transform, 1);
        race._armorBodyMesh = Skinned("armor_body", m.transform, 4);
        race._armorArmMesh = Skinned("armor_arms", m.transform, 1);
        race._armorBoobMesh = Skinned("armor_chest", m.transform, 1);
        race._armorFeetMesh = Skinned("armor_feet", m.transform, 1);
        race._faceMesh = Skinned("face", head, 2); // eyes, mouth
        race._robeSkirtMesh = Skinned("robeSkirt", m.transform, 1);
        race._robeSkirtObject = race._robeSkirtMesh.gameObject;
        // The robe skirt starts hidden.
        race._robeSkirtObject.SetActive(false);
        race._helms = new EquipDisplayArray { _displayArray = Array(2, i => Mesh("helm_" + i, head).gameObject) };
        foreach (GameObject helm in race._helms._displayArray) helm.SetActive(false); // shown when a helm is worn
        // Two shoulder pad meshes, two chest bones, two rear bones and one belly bone.
        race._shoulderPadRenders = Array(2, i => Mesh("shoulderPad_" + i, armature).GetComponent<MeshFilter>());
        race._boobDynamicBones = Array(2, i => Go("boobBone_" + i, armature).AddComponent<DynamicBone>());
        race._assDynamicBones = Array(2, i => Go("assBone_" + i, armature).AddComponent<DynamicBone>());
        race._bellyDynamicBone = Array(1, i => Go("bellyBone_" + i, armature).AddComponent<DynamicBone>());
        race._capeContainer = Go("capeContainer", armature);
        race._helmHair = Go("helmHair", head);

        // Selectable parts: ears and tails toggle their container, hair and misc their renderer.
        Transform ears = Go("ears", head).transform, tails = Go("tails", armature).transform;
        Transform hair = Go("hairStyles", head).transform, misc = Go("misc", head).transform;
        // Each ear and tail option gets its own child container with a skinned mesh inside; misc
        // options are direct mesh children. Two of each are made here, and three hair styles
        // below.
        for (int i = 0; i < 2; i++)
        {
            Skinned("earMesh", Go("ear_" + i, ears).transform, 1);
            Skinned("tailMesh", Go("tail_" + i, tails).transform, 1);
            Mesh("misc_" + i, misc);
        }
        for (int i = 0; i < 3; i++) Mesh("hair_" + i, hair);
        Set(race, "_earDisplayContainer", ears);
        Set(race, "_tailDisplayContainer", tails);
        Set(race, "_hairStyleDisplayContainer", hair);
        Set(race, "_miscDisplayContainer", misc);

        // Weapon display: one sheathed and one unsheathed renderer per weapon type (display index).
        anim._sheathedWeaponRenders = Array(3, i => Mesh("sheathedWeapon_" + i, armature));
        anim._unsheathedWeaponRenders = Array(3, i => Mesh("unsheathedWeapon_" + i, armature));
        anim._sheathedDagger_skinny = Mesh("dagger_skinny", armature).gameObject;
        anim._sheathedDagger_med = Mesh("dagger_med", armature).gameObject;
        anim._sheathedDagger_fat = Mesh("dagger_fat", armature).gameObject;
        anim._sheathedShieldRender = Mesh("sheathedShield", armature);
        anim._unsheathedShieldRender = Mesh("unsheathedShield", armature);

        Placeholders.FillAll(m);
        return m;
    }

    /// <summary>
    /// Clips are matched to states by name. Base clips carry the footstep, dash, hurt and hold
    /// events. For each weapon type the loop adds sheathe, unsheathe, three attack, jump-attack,
    /// landing and charge clips named from its handles.
    /// </summary>
    static RuntimeAnimatorController Build_PlayerController(World w)
    {
        var clips = new List<AnimationClip>
        {
            Clip("Idle", 1f, true), Clip("Idle_02", 2f, false), Clip("Empty", 1f, false), Clip("Fall", 1f, true),
            Clip("Climb", 0.8f, true), Clip("SwimJump", 0.5f, false),
            Clip("Move", 0.6f, true, Ev(0.15f, "PlayFootstep"), Ev(0.45f, "PlayFootstep")),
            Clip("Jump", 0.5f, false, Ev(0f, "PlaySound", 0)),
            Clip("Dash", 0.45f, false, Ev(0f, "PlayDashEffect"), Ev(0f, "Init_IFrameTime", 0.3f)),
            Clip("hurt_small", 0.4f, false, Ev(0f, "Init_EyeCondition", (int)EyeCondition.Hurt)),
            Clip("hurt_big", 0.8f, false, Ev(0f, "Init_EyeCondition", (int)EyeCondition.Hurt), Ev(0f, "PlayKnockbackCloudEffect")),
            Clip("Hold_None", 0.2f, false, Ev(0f, "Hide_SheathedWeaponRenders"), Ev(0f, "Hide_UnsheathedWeaponRenders")),
        };
        foreach (ScriptableWeaponType t in new[] { w._meleeType, w._rangedType, w._magicType })
        {
            // For the Bow (index 1), "Hold_Bow" hides the sheathed renders and shows unsheathed
            // render 1; "PutAway_Bow" does the reverse with sheathed render 1.
            clips.Add(Clip(t._weaponTypeSheatheClipHandle, 0.3f, false, Ev(0f, "PlayWeaponTakeOutSound"),
                Ev(0f, "Hide_SheathedWeaponRenders"), Ev(0f, "Show_UnsheathedWeaponRender", t._weaponDisplayUnsheathedIndex)));
            clips.Add(Clip(t._weaponTypeUnsheatheClipHandle, 0.3f, false,
                Ev(0f, "Hide_UnsheathedWeaponRenders"), Ev(0f, "Show_SheathedWeaponRender", t._weaponDisplaySheathedIndex)));
            for (int i = 0; i < 3; i++)
            {
                // Melee clips are "Sword_atk1" to "Sword_atk3". They set force index 0 to 2, tilt
                // by 12, 24 or 36 and open the hitbox at 0.12 s. Ranged clips fire projectile step
                // 0 to 2 at 0.15 s. Ev passes each number both as a float and truncated to an int.
                clips.Add(t._combatType == WeaponCombatType.Melee
                    ? Clip(t._weaponTypeAttackClipHandle + (i + 1), 0.55f, false, Ev(0f, "Set_WeaponForce", i),
                        Ev(0.05f, "PlayWeaponSwingSound"), Ev(0.1f, "Set_ZRotation", 12f * (i + 1)), Ev(0.12f, "Init_HitboxCollider"), Ev(0.5f, "Reset_Spin"))
                    : Clip(t._weaponTypeAttackClipHandle + (i + 1), 0.5f, false, Ev(0.05f, "PlayWeaponSwingSound"), Ev(0.15f, "Init_RangedWeaponAttack", i)));
            }
            // The jump attack clip lasts as long as the weapon type's jump hitbox time.
            clips.Add(Clip(t._weaponTypeJumpAttackClipHandle, t._jumpAtkHitboxTime, false, Ev(0.05f, "Init_JumpHitboxCollider"), Ev(0.1f, "Init_VerticalSpin", 360f)));
            clips.Add(Clip(t._weaponTypeJumpLandClipHandle, 0.4f, false, Ev(0f, "Init_ResetAllHitboxes"), Ev(0f, "Reset_Spin")));
            clips.Add(Clip(t._weaponTypeChargeHandle, 1f, true));
        }
        return new RuntimeAnimatorController
        {
            name = "playerRace",
            animationClips = clips.ToArray(),
            layerDefaultStates = new[] { "Idle", "Empty", "Hold_None", "Empty", "Empty", "Empty", "Empty" }
        };
    }
    #endregion

    #region Creeps
    /// <summary>
    /// Three layers. The InitJumpAttack clip calls Behavior_OnAttack at 0.4 s of its 0.45 s.
    /// </summary>
    static RuntimeAnimatorController Build_CreepController() => new RuntimeAnimatorController
    {
        name = "creep",
        animationClips = new[]
        {
            Clip("Idle", 1f, true), Clip("Move", 0.8f, true), Clip("Empty", 1f, false), Clip("Hurt", 0.4f, false),
            Clip("Hurt_Heavy", 0.6f, false), Clip("hurt_small", 0.4f, false), Clip("hurt_big", 0.6f, false), Clip("Death", 1f, false),
            Clip("InitJumpAttack", 0.45f, false, Ev(0.4f, "Behavior_OnAttack")), Build_JumpAttackClip(),
        },
        layerDefaultStates = new[] { "Idle", "Empty", "Empty" }
    };

    /// <summary>The leap keys the jumper's attack collider on, and off again before the clip ends.</summary>
    static AnimationClip Build_JumpAttackClip()
    {
        AnimationClip c = Clip("JumpAttack", 0.85f, false);
        // The empty path targets the model root, where Build_CreepModel adds the jumper's single
        // trigger sphere. Keys turn it on at 0.05 s and off at 0.7 s, before the 0.85 s clip ends.
        c.SetCurve("", typeof(SphereCollider), "m_Enabled", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.05f, 1f), new Keyframe(0.7f, 0f)));
        return c;
    }

    static GameObject Build_Creep(World w, Transform root)
    {
        GameObject c = Layer(Go("_creep", root), L_CreepObject);
        c.AddComponent<NetworkIdentity>();
        // A dynamic body with gravity; frozen rotation keeps the creep upright.
        Rigidbody rb = Body(c, false);
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        Sphere(c, 0.2f, new Vector3(0f, 0.2f, 0f)); // feet, rests on the ground below the hitboxes' reach
        CapsuleCollider sub = c.AddComponent<CapsuleCollider>();
        // The sub collider runs from 0 to 1.8 up and is handed to Creep.
        sub.center = new Vector3(0f, 0.9f, 0f); sub.radius = 0.6f; sub.height = 1.8f;
        c.AddComponent<StatusEntity>();
        c.AddComponent<ItemDropEntity>();
        c.AddComponent<RaycastPathFinder>();
        c.AddComponent<WanderBehavior>();
        RenderModify render = c.AddComponent<RenderModify>();
        render._objModel = c;
        Creep creep = c.AddComponent<Creep>();
        creep._creepSubCollider = sub;
        // Name tag 2.5 up, linked through Creep's private tag fields.
        GameObject tag = At(Ui("_creepTag", c.transform, typeof(Canvas)), 0f, 2.5f, 0f);
        Set(creep, "_creepTagPos", tag.transform);
        Set(creep, "_creepTagText", Ui("_creepTagText", tag.transform).AddComponent<Text>());
        Placeholders.FillAll(c);
        return c;
    }

    static GameObject Build_CreepModel(RuntimeAnimatorController controller, string name, Transform root, bool jumper)
    {
        GameObject m = Go(name, root);
        m.AddComponent<Animator>().runtimeAnimatorController = controller;
        Skinned("body", m.transform, 1);
        // The plain model gets CombatCreep and returns here, before any FillAll.
        if (!jumper) { m.AddComponent<CombatCreep>(); return m; }

        JumperCreep behavior = m.AddComponent<JumperCreep>();
        // The attack sphere (radius 1.2) is the one the JumpAttack clip's curve switches. Its
        // damage collider belongs to the model itself and deals 6.
        SphereCollider attack = Sphere(m, 1.2f, new Vector3(0f, 0.6f, 0f), true);
        DamageCollider damage = m.AddComponent<DamageCollider>();
        damage._parentObject = m;
        damage._dmgType = DamageType.Melee;
        Set(damage, "_damage", 6);
        Set(behavior, "_creepJumpAttackCollider", attack);
        // The leap has a 35 chance and a 2 s cooldown; the cooldown range is 1.5.
        Set(behavior, "_chanceToJumpAtTarget", 35);
        Set(behavior, "_jumpAtTargetForce", 5f); // a low leap that meets a player at its stopping distance
        Set(behavior, "_jumpAtTargetForwardForce", 8f);
        Set(behavior, "_jumpAtTargetCooldown_time", 2f);
        Set(behavior, "_jumpAtTargetCooldown_range", 1.5f);
        Placeholders.FillAll(m);
        return m;
    }
    #endregion
}
