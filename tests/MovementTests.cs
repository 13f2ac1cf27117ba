/*
 * Drives the player through scripted input in a built scene and checks movement, jumping, dashing,
 * falling resets, ladders, water, moving platforms, weapon sheathing and swapping, the race
 * model's display, texture filtering and the skybox camera. Every test first calls EnterGame, then
 * advances frames with Step, Hold or Press from the shared GameTest base, and reads the
 * components' fields either directly or by name through Get. P is the player and W holds the
 * scene's built objects. Fixed positions such as (-20, 0.1, 0) or (20, 0.1, -20) are where the
 * assertions expect a ladder, water or platform, so the tests depend on that scene layout.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using Xunit;

public class MovementTests : GameTest
{
    /// <summary>
    /// Looked up on every access, so it reads the PlayerMove of whatever P currently is.
    /// </summary>
    PlayerMove Move => P.GetComponent<PlayerMove>();

    /// <summary>
    /// Places the player without any input, then runs two steps so the components can react to the
    /// new position before the test reads them; the ladder, water and platform tests rely on state
    /// set during those steps.
    /// </summary>
    void Teleport(float x, float y, float z)
    {
        P.transform.position = new Vector3(x, y, z);
        Step(2);
    }

    [Fact]
    public void J04_WasdMovesRelativeToCameraAndIdles()
    {
        EnterGame();
        CameraFunction._current._RotY = 90f; // the camera looks along +x
        Step();
        Vector3 start = P.transform.position;

        // With the camera turned to 90 degrees, 30 held steps of W must carry the player more than
        // 15 units along +x with no z drift.
        Hold(30, KeyCode.W);
        Vector3 moved = P.transform.position - start;
        Assert.Equal(MovementAction.Moving, Move._currentMovementAction);
        Assert.True(Move._currentRevUpSpeed > 0.6f, "rev-up grows while moving: " + Move._currentRevUpSpeed);
        Assert.True(moved.x > 15f && Mathf.Abs(moved.z) < 0.01f, "W moves along the camera's forward: " + moved);
        Assert.True(P.transform.forward.x > 0.99f, "the player turns toward the input: " + P.transform.forward);

        // A single step with no key held returns to Idle and sets the rev-up to exactly zero, not
        // gradually.
        Step();
        Assert.Equal(MovementAction.Idle, Move._currentMovementAction);
        Assert.Equal(0f, Move._currentRevUpSpeed);

        Hold(10, KeyCode.A); // camera-left is +z
        Assert.True(P.transform.position.z - start.z > 4f);
    }

    [Fact]
    public void SpaceJumpsAndLandsOnlyFromTheGround()
    {
        EnterGame();
        // The spawn height serves as the ground reference for the landing check below.
        float ground = P.transform.position.y;

        Press(KeyCode.Space);
        Assert.Equal(MovementAction.Jumping, Move._currentMovementAction);
        Step(10);
        float high = P.transform.position.y;
        Assert.True(high > ground + 1f, "the jump lifts the player: " + high);

        float air = Move._airTime;
        Press(KeyCode.Space); // no second jump in the air
        Assert.True(Move._airTime > air, "a jump would restart the air time");

        // Steps until the ground ray hits, capped at 300 so a missed landing fails the asserts
        // instead of looping forever; the extra step lets the landing switch the state to Idle and
        // clear the air time.
        for (int i = 0; i < 300 && !Move.RayGroundCheck(); i++) Step();
        Step();
        Assert.Equal(MovementAction.Idle, Move._currentMovementAction);
        Assert.True(Mathf.Abs(P.transform.position.y - ground) < 0.1f, "lands back on the ground: " + P.transform.position.y);
        Assert.Equal(0f, Move._airTime);
    }

    [Fact]
    public void ShiftDashesWithCooldownAndNeedsInput()
    {
        EnterGame();
        Press(KeyCode.LeftShift); // no direction: no dash
        Assert.Equal(MovementAction.Idle, Move._currentMovementAction);

        Vector3 start = P.transform.position;
        // One held step with W and shift together is enough to start the dash.
        Hold(1, KeyCode.W, KeyCode.LeftShift);
        Assert.Equal(MovementAction.Dashing, Move._currentMovementAction);
        Step(10); // W let go: the dash keeps its direction
        Assert.True(P.transform.position.z - start.z > 7f, "the dash carries the player faster than walking: " + P.transform.position);

        Hold(20, KeyCode.W); // the dash (0.45 s) ends
        Assert.Equal(MovementAction.Moving, Move._currentMovementAction);
        Hold(1, KeyCode.W, KeyCode.LeftShift); // still cooling down
        Assert.Equal(MovementAction.Moving, Move._currentMovementAction);

        // Counting from the first dash, 1 + 10 + 20 + 1 + 35 = 67 steps have run, which must cover
        // both the dash and its cooldown before shift works again.
        Step(35); // 0.45 + 0.65 s after the first dash
        Hold(1, KeyCode.W, KeyCode.LeftShift);
        Assert.Equal(MovementAction.Dashing, Move._currentMovementAction);
    }

    [Fact]
    public void FallingBelowTheResetHeightPutsThePlayerBack()
    {
        EnterGame();
        P.transform.position = new Vector3(300f, -240f, 0f); // off the ground's edge
        Step(20);
        // After 20 steps the player is still below -240, which shows there is no ground under that
        // point.
        Assert.True(P.transform.position.y < -240f);
        // Falls until the reset lifts the player above zero, capped at 300 steps.
        for (int i = 0; i < 300 && P.transform.position.y < 0f; i++) Step();
        // The reset lands above 140 with x at exactly zero, so it sets a fixed position rather
        // than nudging the player upward.
        Assert.True(P.transform.position.y > 140f, "back at the reset point: " + P.transform.position);
        Assert.Equal(0f, P.transform.position.x);
    }

    [Fact]
    public void J05_LadderClimbsUpDownAndJumpsOff()
    {
        EnterGame();
        PlayerClimbing climb = P.GetComponent<PlayerClimbing>();
        // Touching the ladder at this point starts climbing with no key pressed.
        Teleport(-20f, 0.1f, 0f);
        Assert.True(climb._isClimbing);

        float y0 = P.transform.position.y;
        Hold(20, KeyCode.W);
        float up = P.transform.position.y - y0;
        Assert.True(up > 3.5f, "W climbs: " + up);
        float y1 = P.transform.position.y;
        Hold(1, KeyCode.S);
        float down = y1 - P.transform.position.y;
        // A worked case: if 20 held steps of W gave up = 4, one step is 0.2, so a single step of S
        // must drop more than 0.5.
        Assert.True(down > up / 20f * 2.5f, "S climbs down 2.5x faster: " + down);
        Assert.True(climb._isClimbing);

        // One press of Space both leaves the ladder and starts a jump.
        Press(KeyCode.Space);
        Assert.False(climb._isClimbing);
        Assert.Equal(MovementAction.Jumping, Move._currentMovementAction);
    }

    [Fact]
    public void SameLadderIsNotGrabbedAgainWithinTheBuffer()
    {
        EnterGame();
        PlayerClimbing climb = P.GetComponent<PlayerClimbing>();
        Teleport(-20f, 0.1f, 0f);
        Press(KeyCode.Space);
        // Leaving and re-entering takes two teleports, only four steps in all, which stays inside
        // the re-grab buffer.
        Teleport(-20f, 0.1f, -5f);
        Teleport(-20f, 0.1f, 0f); // back in within 0.45 s
        Assert.False(climb._isClimbing);

        // The extra 25 steps let the buffer expire, so the same round trip now grabs the ladder.
        Step(25);
        Teleport(-20f, 0.1f, -5f);
        Teleport(-20f, 0.1f, 0f);
        Assert.True(climb._isClimbing);
    }

    [Fact]
    public void J06_WaterEntersSwimsAndLeaves()
    {
        EnterGame();
        // PlayerWater sits on a child object, so it is found with GetComponentInChildren.
        PlayerWater water = P.GetComponentInChildren<PlayerWater>();
        PlayerVisual visual = P.GetComponent<PlayerVisual>();
        PlayerSound sound = P.GetComponent<PlayerSound>();

        Teleport(20f, 0.1f, -20f);
        Assert.True(water._isInWater);
        Assert.False(water._canSwimUp);
        Assert.True(visual._waterEnterEffect.isPlaying);
        Assert.Same(sound._waterEnter, sound._aSrcGeneral.lastClip);
        Assert.Equal(0.45f, visual._movementAnimSpeedMod, 3);
        Hold(1, KeyCode.W);
        // In water, holding W drives the rev-up negative, below -3, instead of growing it as on
        // land.
        Assert.True(Move._currentRevUpSpeed < -3f, "swimming slows the player: " + Move._currentRevUpSpeed);
        Assert.True(Move._underwaterGravityScaleMod < 0f);

        Step(25); // the swim-up buffer (about 0.42 s)
        // Swimming up becomes possible only once this buffer has run out.
        Assert.True(water._canSwimUp);

        // Starting near the water's edge, 10 held steps of W carry the player out; each water
        // effect must then revert, including the sound and the anim speed back to 1.
        Teleport(20f, 0.1f, -15f);
        Hold(10, KeyCode.W); // swims out over the edge
        Assert.False(water._isInWater);
        Assert.False(water._canSwimUp);
        Assert.True(visual._waterExitEffect.isPlaying);
        Assert.Same(sound._waterExit, sound._aSrcGeneral.lastClip);
        Assert.Equal(1f, visual._movementAnimSpeedMod, 3);
        Assert.InRange(Move._currentRevUpSpeed, 0f, 0.2f); // reset, then revving up on land
        Assert.Equal(0f, Move._underwaterGravityScaleMod);

        // Starting in water, while the load buffer runs: the slowdown comes and goes all the same.
        SceneBuilder.Set(water, "_currentLoadBuffer", 0.65f);
        // With the load buffer set to 0.65 by field name, entering and leaving must still apply
        // and clear the 0.45 anim slowdown.
        Teleport(20f, 0.1f, -20f);
        Step(40);
        Assert.True(water._isInWater);
        Assert.Equal(0.45f, visual._movementAnimSpeedMod, 3);
        Teleport(20f, 0.1f, 0f);
        Assert.False(water._isInWater);
        Assert.Equal(1f, visual._movementAnimSpeedMod, 3);
    }

    [Fact]
    public void J07_StandingStillOnAMovingPlatformTurnsTheConstraintOn()
    {
        EnterGame();
        ParentConstraint constraint = P.GetComponent<ParentConstraint>();
        Step(5);
        // The player's ParentConstraint stays off while standing on plain ground.
        Assert.False(constraint.constraintActive); // plain ground

        // This point is on the moving platform; standing still there turns the constraint on.
        Teleport(-20f, 0.6f, -20f);
        Assert.True(constraint.constraintActive);
        Hold(2, KeyCode.W); // moving turns it off
        Assert.False(constraint.constraintActive);
        // Three idle steps are enough to turn the constraint back on.
        Step(3);
        Assert.True(constraint.constraintActive);

        float x = P.transform.position.x;
        // Moving the platform 2 units on x must carry the player the same 2 units, within 0.05.
        W._platform.transform.position += new Vector3(2f, 0f, 0f);
        Step(2);
        Assert.True(Mathf.Abs(P.transform.position.x - x - 2f) < 0.05f, "rides the platform: " + P.transform.position);

        Press(KeyCode.Space);
        Assert.False(constraint.constraintActive);
    }

    [Fact]
    public void J08_ZSheathesAndQSwapsWeapons()
    {
        EnterGame();
        PlayerCombat combat = P.GetComponent<PlayerCombat>();
        PlayerStats stats = P.GetComponent<PlayerStats>();
        // The sword starts out equipped in the main weapon slot.
        Assert.Same(W._sword, combat._foundWeaponEquip._scriptableEquip);

        Press(KeyCode.Z);
        Step();
        Assert.Equal(WeaponSheathCondition.Unsheathed, combat._currentSheathCondition);
        Step(330); // the command buffer (0.65 at a tenth of real time)
        Press(KeyCode.Z);
        Step();
        Assert.Equal(WeaponSheathCondition.Sheathed, combat._currentSheathCondition);
        Step(330);

        // Into alt mode, equip the bow there, then swap back and forth.
        Press(KeyCode.Q);
        // With alt mode on, the bow is given and then equipped by its index in the held items,
        // found by name, so it lands in the alt slot and becomes the active weapon.
        Step();
        Assert.True(combat._isUsingAltWeapon);
        Give(W._bow);
        P.GetComponent<PlayerEquipment>().Cmd_EquipItem(P.GetComponent<PlayerInventory>()._heldItems.FindIndex(i => i._itemName == W._bow._itemName));
        Step(2);
        Assert.Same(W._bow, combat._foundAltWeaponEquip._scriptableEquip);
        Assert.Same(W._bow, combat._equippedWeapon);
        // Stats recorded with the bow active, to compare after swapping back to the sword.
        int ranged = stats._statStruct._rangedAttack, melee = stats._statStruct._attack;
        Step(330);

        Press(KeyCode.Q);
        Step();
        Assert.False(combat._isUsingAltWeapon);
        Assert.Same(W._sword, combat._equippedWeapon);
        Assert.True(stats._statStruct._attack > melee && stats._statStruct._rangedAttack < ranged, "stats follow the active weapon");
        Animator anim = combat.GetComponent<PlayerVisual>()._playerRaceModel.GetComponent<Animator>();
        // Animator layer 2 plays the melee type's unsheathe clip after the swap.
        Assert.True(anim.GetCurrentAnimatorStateInfo(2).IsName(W._meleeType._weaponTypeUnsheatheClipHandle));
        QuickSwapWeaponGUI gui = Object.FindObjectOfType<QuickSwapWeaponGUI>();
        // The quick-swap GUI enables the main slot element and disables the alt one, following the
        // active weapon.
        Assert.True(Get<MenuElement>(gui, "_weaponQuickSwapSlot").isEnabled);
        Assert.False(Get<MenuElement>(gui, "_altWeaponQuickSwapSlot").isEnabled);
    }

    [Fact]
    public void QuickSwapRefusedWhileBusyStunnedOrDead()
    {
        EnterGame();
        PlayerCombat combat = P.GetComponent<PlayerCombat>();

        Press(KeyCode.Z); // drawing starts the command buffer
        Press(KeyCode.Q);
        Assert.Equal("Busy", Game.ErrorPrompt());
        Assert.False(combat._isUsingAltWeapon);
        Step(330);

        // A 5 s hard lock makes the swap report Stunned; the lock is cleared by hand afterward so
        // the Dead check runs on its own.
        Move.Target_LockMovement(MovementLockType.Hard_lock, 5f);
        Press(KeyCode.Q);
        Assert.Equal("Stunned", Game.ErrorPrompt());
        Move.Apply_MovementLockCondition(MovementLockType.None, 0f);

        // The condition is set to Dead directly, without any damage being taken.
        P._currentPlayerCondition = PlayerCondition.Dead;
        Press(KeyCode.Q);
        Assert.Equal("You're Dead", Game.ErrorPrompt());
        Assert.False(combat._isUsingAltWeapon);
    }

    [Fact]
    public void J36_RaceModelExpressionsTimeOutAndBlink()
    {
        EnterGame();
        PlayerRaceModel model = P.GetComponent<PlayerVisual>()._playerRaceModel;
        SkinnedMeshRenderer face = model._faceMesh;
        // The expected eye and mouth groups are taken from the race data at the model's own set
        // indices, so they match whatever indices the model holds.
        EyeTextureGroup eyes = W._race._eyeTextures[model._SetEyeIndex];
        MouthTextureGroup mouth = W._race._mouthTextures[model._SetMouthIndex];

        model.Set_EyeCondition(EyeCondition.Happy, 0.5f);
        model.Set_MouthCondition(MouthCondition.Open, 0f); // held until reset
        Step();
        Assert.Same(eyes._happy, face.materials[0].mainTexture);
        Assert.Same(mouth._open, face.materials[1].mainTexture);
        // 30 steps pass the 0.5 s eye duration, so the eyes return to center while the mouth, held
        // with duration 0, stays open.
        Step(30);
        Assert.Same(eyes._center, face.materials[0].mainTexture);
        Assert.Same(mouth._open, face.materials[1].mainTexture);
        model.Reset_Expression();
        Step();
        Assert.Same(mouth._closed, face.materials[1].mainTexture);

        // Blinks are read from blend shape 0 of the face; keeping the highest weight over 400
        // steps catches a blink whenever it happens.
        float most = 0f;
        for (int i = 0; i < 400; i++) { Step(); most = Mathf.Max(most, face.GetBlendShapeWeight(0)); }
        Assert.True(most > 50f, "the eyes blink");
    }

    [Fact]
    public void RaceModelBodyPartsArmourAndWeapon()
    {
        EnterGame();
        PlayerRaceModel model = P.GetComponent<PlayerVisual>()._playerRaceModel;

        // A belly weight of 50 goes to blend shape 0 of both the base and the armour body meshes,
        // enables the belly bone, and leaves the bottom bone at 44 off.
        model._bellyWeight = 50f; model._bottomWeight = 44f;
        model._SetEarIndex = 2; // wraps to 0
        model._SetHairIndex = -1; // wraps to the last
        model._SetTailIndex = 1;
        model._SetMiscIndex = 1;
        model.Apply_CharacterDisplay();
        Assert.Equal(50f, model._baseBodyMesh.GetBlendShapeWeight(0));
        Assert.Equal(50f, model._armorBodyMesh.GetBlendShapeWeight(0));
        Assert.True(model._bellyDynamicBone[0].enabled);
        Assert.False(model._assDynamicBones[0].enabled);
        // Ears and tails are toggled through their parent objects, hair and misc on themselves;
        // with two ears, index 2 wraps to 0, and with three hair styles, -1 wraps to 2.
        Assert.Equal(new[] { true, false }, model._earDisplays.Select(e => e.transform.parent.gameObject.activeSelf));
        Assert.Equal(new[] { false, false, true }, model._hairStyles.Select(h => h.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, model._tailDisplays.Select(t => t.transform.parent.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, model._miscDisplays.Select(m => m.gameObject.activeSelf));

        // Chest and leg armour draw onto material slots given by the race, and removing a piece
        // leaves the model's clear texture in that slot.
        int body = W._race._bodyMaterialIndex, lower = W._race._lowerLegMaterialIndex;
        Texture clear = Get<Texture>(model, "_clearTexture");
        Assert.DoesNotContain(model._helms._displayArray, h => h.activeSelf); // no helm worn
        model.Apply_ArmorDisplay(W._helm);
        Assert.True(model._helms._displayArray[W._helm._helmIndex].activeSelf);
        model.Remove_ArmorDisplay(W._helm);
        Assert.False(model._helms._displayArray[W._helm._helmIndex].activeSelf);

        model.Apply_ArmorDisplay(W._leggings);
        model.Apply_ArmorDisplay(W._chestpiece);
        Assert.Same(W._chestpiece._armorTexture, model._armorBodyMesh.materials[body].mainTexture);
        model.Remove_ArmorDisplay(W._chestpiece); // the leggings are put back
        Assert.Same(clear, model._armorBodyMesh.materials[body].mainTexture);
        Assert.Same(W._leggings._armorTexture, model._armorBodyMesh.materials[lower].mainTexture);
        model.Remove_ArmorDisplay(W._leggings);
        Assert.Same(clear, model._armorBodyMesh.materials[lower].mainTexture);

        Animator anim = model.GetComponent<Animator>();
        model.Apply_WeaponDisplay(W._bow); // sheathed: the put-away clip
        Assert.True(anim.GetCurrentAnimatorStateInfo(2).IsName(W._rangedType._weaponTypeUnsheatheClipHandle));
        // Two steps let the sheathed render of the ranged type appear.
        Step(2);
        PlayerModelAnimManager weapons = model.GetComponent<PlayerModelAnimManager>();
        Assert.True(weapons._sheathedWeaponRenders[W._rangedType._weaponDisplaySheathedIndex].gameObject.activeSelf);
        model.Remove_WeaponDisplay();
        Assert.DoesNotContain(weapons._sheathedWeaponRenders, r => r.gameObject.activeSelf);
        Assert.DoesNotContain(weapons._unsheathedWeaponRenders, r => r.gameObject.activeSelf);
    }

    [Fact]
    public void J37_F5AndF6SetTextureFiltering()
    {
        EnterGame();
        Material body = P.GetComponent<PlayerVisual>()._playerRaceModel._baseBodyMesh.materials[W._race._bodyMaterialIndex];
        Assert.NotNull(body.mainTexture);

        // F6 sets point filtering with aniso level 16 on the body texture, and F5 switches it back
        // to bilinear.
        Press(KeyCode.F6);
        Assert.Equal(FilterMode.Point, body.mainTexture.filterMode);
        Assert.Equal(16, body.mainTexture.anisoLevel);
        Press(KeyCode.F5);
        Assert.Equal(FilterMode.Bilinear, body.mainTexture.filterMode);
    }

    [Fact]
    public void J38_SkyboxCameraFollowsTheMainCamera()
    {
        EnterGame();
        CameraFunction._current._RotY = 45f;
        // Walking for 20 steps moves the camera away from the origin, so the position check below
        // compares nonzero values.
        Hold(20, KeyCode.W);
        Transform sky = Object.FindObjectOfType<SkyboxCamera>().transform;
        Transform cam = W._camera.transform;
        Assert.Equal(cam.rotation, sky.rotation);
        // The skybox camera copies the main camera's rotation and sits at one hundredth of its
        // position; for example, a camera at (50, 10, 0) puts the sky camera at (0.5, 0.1, 0).
        Assert.True((sky.localPosition - cam.position / 100f).magnitude < 0.001f, sky.localPosition + " vs " + cam.position);
        Assert.True(cam.position.magnitude > 1f);
    }
}
