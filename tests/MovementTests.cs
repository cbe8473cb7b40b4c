// Issue 10: moving and looking in the play level - walking, swimming, flying, the mouse and touch
// looks, the touch controls, the boat and the car, the camera effects and the vehicles' fall
// check - driven by input, touches and the game's messages.
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test first calls Arena, which sets the two fields below, then drives the level through
/// Input, touches and messages. Dispose puts back every input these tests change, so the next test
/// starts from the same defaults.
/// </summary>
public class MovementTests : Play
{
    /// <summary>
    /// Set by Arena; any test that reads these before calling Arena gets null.
    /// </summary>
    GameObject player;
    CharacterMotor motor;

    // Loads the level, closes the tutorial's quest panel as the player would, and builds over the
    // sea at the spawn a rock floor (top at y 21, z 2 to 11) with a wall two blocks high along
    // x 6 and a pool (water y 18 to 20, z 12 to 23); the player stands at (8.5, z 8.5).
    void Arena()
    {
        // The rest of Arena runs against Scenes.Current, which the load replaces.
        Load("PlayingMobile");
        Scenes.Level level = Scenes.Current;
        player = level.player;
        motor = player.GetComponent<CharacterMotor>();
        // The assignment inside the lambda keeps the world for the loop below once
        // level.terrain.world is set and its block at (8, 2, 8) is solid, so the edits land in a
        // world that already holds that block.
        IWorld world = null;
        Until(() => (world = level.terrain.world) != null && world[8, 2, 8].IsSolid);
        // The condition picks each block: rock at y 17, under y 21 where z < 12, and at x 6 up to
        // y 22 where z < 12; otherwise water up to y 20, air above. For example (6, 22, 5) is
        // wall, (8, 19, 15) is pool and (8, 21, 8) is air over the floor.
        for (int x = 2; x < 16; x++)
            for (int z = 2; z < 24; z++)
                for (int y = 17; y < 26; y++)
                    world[x, y, z] = new Block(y == 17 || y <= 20 && z < 12 || x == 6 && y <= 22 && z < 12 ? BlockTypes.Rock
                        : y <= 20 ? BlockTypes.Water : BlockTypes.None);
        level.settings.SendMessage("GameMode");
        // The quests part's button (a wide collider at the camera) would take every press.
        GameObject quest = GameObject.Find("Quest Button");
        if (quest != null)
            quest.collider.enabled = false;
        // The player starts half a block above the floor top at y 21 and is left standing once
        // grounded.
        player.transform.position = new Vector3(8.5f, 22f, 8.5f);
        Until(() => motor.grounded);
    }

    /// <summary>
    /// The axis is set for exactly the given frames and then back to 0, so no movement carries into
    /// the next step.
    /// </summary>
    void Hold(string axis, float value, int frames)
    {
        Input.SetAxis(axis, value);
        Frames(frames);
        Input.SetAxis(axis, 0);
    }

    /// <summary>
    /// Builds a fresh game item from the database entry by name and equips it. The item is returned
    /// so the caller can Unequip that same instance.
    /// </summary>
    InvGameItem Equip(string name)
    {
        InvBaseItem item = InvDatabase.FindByName(name);
        var game = new InvGameItem(InvDatabase.FindItemID(item), item);
        player.GetComponent<InvEquipment>().Equip(game);
        return game;
    }

    // A touch of finger 1 through the UI camera: down, moved by the steps, up.
    void Drag(Vector2 at, Vector2 step, int steps)
    {
        // A Began touch and one frame let the controls claim finger 1 before it moves.
        Input.touches = new[] { new Touch { fingerId = 1, position = at, phase = TouchPhase.Began } };
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            // Each Moved step is absolute from the start, so the last one sits at at + step *
            // steps. With steps 0 the drag is a tap: Began then Ended at the same place.
            Input.touches = new[] { new Touch { fingerId = 1, position = at + step * i, phase = TouchPhase.Moved } };
            Frames(1);
        }
        Input.touches = new[] { new Touch { fingerId = 1, position = at + step * steps, phase = TouchPhase.Ended } };
        Frames(1);
        // Clearing the touches and running a frame keeps the ended touch from being seen again in
        // the next step.
        Input.touches = new Touch[0];
        Frames(1);
    }

    Vector2 OnScreen(string widget)
    {
        // The widget's world position goes through the GUI camera. The depth is dropped, leaving
        // the pixel point that touches use.
        Vector3 p = Scenes.Current.guiCamera.WorldToScreenPoint(GameObject.Find(widget).transform.position);
        return new Vector2(p.x, p.y);
    }

    public override void Dispose()
    {
        // Resets the axes, the jump button, touches, multi-touch, the tilt, the screen density and
        // the cursor lock to the values the tests treat as neutral. An acceleration of (0, 0, -1)
        // is the untilted device.
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y" })
            Input.SetAxis(axis, 0);
        Input.Hold("Jump", false);
        Input.touches = new Touch[0];
        Input.multiTouchEnabled = false;
        Input.acceleration = new Vector3(0, 0, -1);
        Screen.dpi = 160;
        Screen.lockCursor = false;
        // The base class then quits the level and removes the data folder.
        base.Dispose();
    }

    [Fact]
    public void WalkingFollowsTheCameraStopsAtWallsJumpsFallsAndSwims()
    {
        Arena();
        // Forward is +z at the start, so 15 frames carry the player from z 8.5 to between 9.5 and
        // 11.
        Hold("Vertical", 1, 15);
        Assert.InRange(player.transform.position.z, 9.5f, 11f);
        Frames(15);
        // Fifteen frames after the axis is released the walk must have come to rest.
        Assert.True(motor.movement.velocity.magnitude < 0.01f);
        // Turning the player to face -x makes forward walk toward the wall block at x 6. The
        // player's width stops it at x 7.3 to 7.6, short of the wall face at x 7.
        player.transform.Rotate(0, -90, 0);
        Hold("Vertical", 1, 30);
        Assert.InRange(player.transform.position.x, 7.3f, 7.6f);
        Assert.True(motor.grounded);

        Input.Hold("Jump", true);
        Frames(5);
        Input.Hold("Jump", false);
        // Five frames of held jump lift the player more than 0.2 above its standing height of
        // 21.9.
        Assert.True(motor.jumping.jumping && player.transform.position.y > 22.2f);
        Until(() => motor.grounded);
        // A tap on the on-screen Jump widget must jump as the button does.
        Drag(OnScreen("Jump"), Vector2.zero, 3);
        Assert.True(player.transform.position.y > 22.2f);
        // A drop of 12 blocks must still land on the floor top; the player's y rounds to 21.9 at
        // one decimal.
        player.transform.position += Vector3.up * 12;
        Frames(5);
        Until(() => motor.grounded);
        Assert.Equal(21.9f, player.transform.position.y, 1);

        // Looking down, the player walks into the pool and dives; looking up, it swims back out.
        player.transform.Rotate(0, 90, 0);
        Hold("Mouse Y", -1, 15);
        // Vertical stays held through the dive; the next SetAxis keeps it held for the way out.
        Input.SetAxis("Vertical", 1);
        Until(() => motor.swimming.headUnderwater);
        Hold("Mouse Y", 1, 15);
        // Facing -z again leads out of the pool onto the floor, which ends below z 12.
        player.transform.Rotate(0, 180, 0);
        Input.SetAxis("Vertical", 1);
        Until(() => !motor.swimming.swimming && motor.grounded);
        Assert.True(player.transform.position.z < 11.6f);
        NoErrors();
    }

    [Fact]
    public void FlyingFollowsTheCameraDrainsManaAndLandsWhenItRunsOut()
    {
        Arena();
        var mana = player.GetComponent<PlayerMana>();
        GameObject fly = GameObject.Find("Fly");
        var checkbox = fly.GetComponent<UICheckbox>();
        // A zero-step drag is a tap on Fly. It must start flying, tick the checkbox and turn the
        // sprite red.
        Drag(OnScreen("Fly"), Vector2.zero, 0);
        Assert.True(motor.flying.flying && checkbox.isChecked);
        Assert.Equal(Color.red, fly.GetComponent<UISprite>().color);
        // Looking up first makes the forward walk climb, so both y and z grow.
        Hold("Mouse Y", 1, 10);
        Hold("Vertical", 1, 30);
        Assert.True(player.transform.position.y > 23f && player.transform.position.z > 9.5f);
        // Thirty frames of flight must spend some mana, ending between 95 and 99.9.
        Assert.InRange(mana.curMana, 95f, 99.9f);

        // With mana just above zero, flight must end on its own and clear both the checkbox and
        // the red.
        mana.curMana = 0.3f;
        Until(() => !motor.flying.flying);
        Assert.False(checkbox.isChecked);
        Assert.Equal(Color.white, fly.GetComponent<UISprite>().color);
        Until(() => motor.grounded);

        // With no mana a click is refused and the checkbox stays clear.
        mana.curMana = 0;
        // The click is sent straight to the widget, without a touch.
        fly.SendMessage("OnClick");
        Assert.False(motor.flying.flying || checkbox.isChecked);
        Assert.Equal(Color.white, fly.GetComponent<UISprite>().color);
    }

    [Fact]
    public void MouseAndTouchDragsTurnTheViewSmoothedAndScaledWithTiltAndToolSway()
    {
        // Set before Arena, so the level loads with multi-touch on.
        Input.multiTouchEnabled = true;
        Arena();
        GameObject settings = Scenes.Current.settings;
        Transform cam = Scenes.Current.camera.transform;
        settings.SendMessage("Mouse", true);
        settings.SendMessage("JoyControl");
        // Mouse X is held at 1 from here until the Hold on the next axis replaces it. The first
        // frame turns only 1 to 2 degrees, the nine after more than 40, so the turn ramps up.
        Input.SetAxis("Mouse X", 1);
        Frames(1);
        float first = player.transform.eulerAngles.y;
        Frames(9);
        float turn = player.transform.eulerAngles.y - first;
        Assert.True(first > 1 && first < 2 && turn > 40);
        Hold("Mouse Y", 1, 30);
        // After 30 frames of Mouse Y the camera pitch must stand at 300, which in Unity's angles
        // is 60 degrees upward.
        Assert.Equal(300, cam.localEulerAngles.x, 1);
        // With the cursor unlocked the mouse axis must not turn the player at all.
        Screen.lockCursor = false;
        float yaw = player.transform.eulerAngles.y;
        Hold("Mouse X", 1, 5);
        Assert.Equal(yaw, player.transform.eulerAngles.y);

        // Drags on the game area turn by the touch look, scaled down on a denser screen; one
        // that starts on a widget does not.
        settings.SendMessage("DragControl");
        // A drag from the middle of a 1024 x 768 screen, 10 pixels to the left, must turn the yaw
        // down by more than 10 degrees.
        Drag(new Vector2(512, 384), new Vector2(-1, 0), 10);
        float drag = yaw - player.transform.eulerAngles.y;
        Assert.True(drag > 10);
        yaw = player.transform.eulerAngles.y;
        // The same drag starting on the Jump widget must leave the yaw alone.
        Drag(OnScreen("Jump"), new Vector2(-1, 0), 10);
        Assert.Equal(yaw, player.transform.eulerAngles.y);
        // At double the 160 density reset in Dispose, the same drag must turn at least 1 degree
        // but at most 60 percent of the first.
        Screen.dpi = 320;
        Drag(new Vector2(512, 384), new Vector2(-1, 0), 10);
        Assert.InRange(yaw - player.transform.eulerAngles.y, 1, drag * 0.6f);

        // The tilt effect rolls the camera against the turn, the hand sways against it.
        settings.SendMessage("JoyControl");
        settings.SendMessage("CameraTilt", true);
        settings.SendMessage("HandToolsTilt", true);
        Screen.lockCursor = true;
        Hold("Mouse X", 1, 10);
        // A right turn must roll the camera into 300 to 359 degrees, a roll to the negative side,
        // and move the hand left.
        Assert.InRange(cam.localEulerAngles.z, 300, 359);
        Assert.True(Scenes.Current.hand.transform.localPosition.x < -0.01f);

        // The buffered smoother averages its steps by its weight (per frame at 60 fps).
        var smoother = new MouseSmoother { MouseSmoothSteps = 2, MouseSmoothWeight = 0.6f, MouseAcceleration = false };
        smoother.Reset();
        // Right after Reset, one input to the right yields 5 / 1.5, about 3.333. A second equal
        // input yields the full 5.
        Assert.Equal(5 / 1.5f, smoother.UpdateMouseLook(Vector2.right).x, 3);
        Assert.Equal(5, smoother.UpdateMouseLook(Vector2.right).x, 3);
    }

    [Fact]
    public void TouchControlsWalkByJoystickTurnByTiltAndTheOldButtonsBrighten()
    {
        Input.multiTouchEnabled = true;
        Arena();
        var control = player.GetComponent<TouchControl>();
        // The player now faces +x, so pushing the stick up must walk along x while z stays at 8.5.
        player.transform.Rotate(0, 90, 0);
        Drag(OnScreen("Move Joystick"), new Vector2(0, 10), 20);
        Frames(15);
        float x = player.transform.position.x;
        Assert.InRange(x, 9.5f, 11f);
        Assert.Equal(8.5f, player.transform.position.z, 1);
        // With canWalk off the same stick push must leave x where it was, to two decimals.
        control.canWalk = false;
        Drag(OnScreen("Move Joystick"), new Vector2(0, 10), 20);
        Assert.Equal(x, player.transform.position.x, 2);
        control.canWalk = true;

        Scenes.Current.settings.SendMessage("TiltControl");
        // A device tilted left for 50 frames must turn the player from the 90 set above to 45. The
        // tilt is then put back, so later frames do not keep turning.
        Input.acceleration = new Vector3(-0.5f, 0, -1);
        Frames(50);
        Assert.Equal(45, player.transform.eulerAngles.y, 0);
        Input.acceleration = new Vector3(0, 0, -1);

        // The old textures: sized from the 1024 x 768 screen, brighter while a touch that began
        // on them lasts.
        var back = Object.FindObjectOfType(typeof(JoyBack)) as JoyBack;
        var jump = Object.FindObjectOfType(typeof(JumpButton)) as JumpButton;
        // The expected insets are those the old textures get from the 1024 x 768 screen.
        Assert.Equal(new Rect(-128, -96, 192, 192), back.joybackButton.pixelInset);
        Assert.Equal(new Rect(922, 0, 128, 128), jump.jumpButton.pixelInset);
        Assert.Equal(307, (Object.FindObjectOfType(typeof(MouseBack)) as MouseBack).mouseBack.pixelInset.width, 0);
        Assert.Equal(0, (Object.FindObjectOfType(typeof(RayFilter)) as RayFilter).rayFilter.color.a);
        // A touch beginning at (10, 10) falls on the joystick back. While it lasts the back and
        // the joystick effect go to alpha 0.5 and the jump button stays at 0.3.
        Input.touches = new[] { new Touch { fingerId = 1, position = new Vector2(10, 10), phase = TouchPhase.Began } };
        Frames(1);
        Assert.Equal(0.5f, back.joybackButton.color.a);
        Assert.Equal(0.5f, (Object.FindObjectOfType(typeof(JoystickEffect)) as JoystickEffect).gui.color.a);
        Assert.Equal(0.3f, jump.jumpButton.color.a);
        Input.touches = new[] { new Touch { fingerId = 1, position = new Vector2(10, 10), phase = TouchPhase.Ended } };
        Frames(1);
        // When the touch ends the back fades back to 0.3.
        Assert.Equal(0.3f, back.joybackButton.color.a);

        // A press anywhere in the move area re-centres the joystick under it and hands it the touch.
        Vector2 area = OnScreen("Move Joystick Area") + new Vector2(60, 40);
        // Pressing 60 and 40 pixels into the area and dragging down walks backward along -x by 0.5
        // to 1.5. The joystick must end within a pixel of the press point.
        Drag(area, new Vector2(0, -10), 20);
        Assert.InRange(player.transform.position.x, x - 1.5f, x - 0.5f);
        Assert.InRange((OnScreen("Move Joystick") - area).magnitude, 0, 1);
    }

    [Fact]
    public void MoveCrossWalksWhileItsButtonsAreHeldAndTheJoystickWalksAgainWhenChosen()
    {
        Input.multiTouchEnabled = true;
        Arena();
        GameObject settings = Scenes.Current.settings;
        // The choice is made on the control page; GameMode returns to play before the cross is
        // used.
        settings.SendMessage("ControlPage");
        Click(UI("Control Page/Cross Move"));
        settings.SendMessage("GameMode");
        // A zero-step drag of 15 frames holds the Up button for about 17 frames, moving the player
        // to z 9 to 11 with x unchanged.
        Drag(OnScreen("UI Root/Controls/Move Cross/Up"), Vector2.zero, 15);
        Frames(15);
        Vector3 at = player.transform.position;
        Assert.InRange(at.z, 9f, 11f);
        Assert.Equal(8.5f, at.x, 1);
        Frames(10);
        // Ten more frames must leave the position exactly the same, because the cross stops once
        // its button is released.
        Assert.Equal(at, player.transform.position);
        Drag(OnScreen("UI Root/Controls/Move Cross/Left"), Vector2.zero, 15);
        Assert.InRange(player.transform.position.x, 7f, 8f);
        Assert.Equal(at.z, player.transform.position.z, 1);

        settings.SendMessage("ControlPage");
        Click(UI("Control Page/Joystick Move"));
        settings.SendMessage("GameMode");
        // After the joystick is chosen, GameObject.Find must no longer find the cross.
        Assert.Null(GameObject.Find("UI Root/Controls/Move Cross"));
        at = player.transform.position;
        Drag(OnScreen("Move Joystick"), new Vector2(0, 10), 20);
        Frames(15);
        Assert.InRange(player.transform.position.z, at.z + 0.5f, at.z + 2.5f);
    }

    [Fact]
    public void CameraBobsStepsRollsAndShakes()
    {
        Arena();
        Transform cam = Scenes.Current.camera.transform;
        var effect = cam.GetComponent<CameraEffect>();
        AudioSource steps = player.GetComponent<PlayerSoundController>().walkSoundsSource;
        // DeltaAngle maps the camera's z angle to a signed roll. For example 350 becomes -10, so
        // small rolls either way compare directly.
        System.Func<float> roll = () => Mathf.DeltaAngle(0, cam.localEulerAngles.z);
        // The starting low and high are crossed, so the first frame sets both.
        float low = 1, high = 0;
        Input.SetAxis("Vertical", 1);
        for (int i = 0; i < 25; i++)
        {
            Frames(1);
            low = Mathf.Min(low, cam.localPosition.y);
            high = Mathf.Max(high, cam.localPosition.y);
        }
        Input.SetAxis("Vertical", 0);
        // Twenty-five frames of walking must move the camera height by more than 0.1 and play at
        // least one step sound.
        Assert.True(high - low > 0.1f && steps.plays > 0);
        Frames(15);
        // Fifteen frames after stopping, the camera must be back at its rest height of 0.75.
        Assert.Equal(0.75f, cam.localPosition.y, 3);

        float before = roll();
        // Strafing left must roll the camera by between -0.01 and -1 degrees.
        Hold("Horizontal", -1, 15);
        Assert.InRange(roll() - before, -1, -0.01f);
        before = roll();
        // A fall of 6 blocks must shift the roll by more than 0.1 about 10 frames after landing.
        player.transform.position += Vector3.up * 6;
        Until(() => motor.grounded);
        Frames(10);
        Assert.True(Mathf.Abs(roll() - before) > 0.1f);

        before = roll();
        // Damage of -10 must start the earthquake and roll the camera by more than a degree. Fifty
        // frames later the earthquake must have ended.
        player.SendMessage("Attacked", -10f);
        Frames(10);
        Assert.True(Mathf.Abs(roll() - before) > 1 && effect.isEarthQuakeActive);
        Frames(50);
        Assert.False(effect.isEarthQuakeActive);
        // A direct call must shake the camera along its local z by more than 0.005 within 30
        // frames, still active at the end.
        effect.DoEarthQuake(0.05f, 0.05f, 1);
        float shake = 0;
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            shake = Mathf.Max(shake, Mathf.Abs(cam.localPosition.z));
        }
        Assert.True(shake > 0.005f && effect.isEarthQuakeActive);

        // Afloat the head bobs without input.
        player.transform.position = new Vector3(8.5f, 20.3f, 18.5f);
        Frames(25);
        Assert.True(motor.swimming.swimming);
        low = 1;
        high = 0;
        for (int i = 0; i < 80; i++)
        {
            Frames(1);
            low = Mathf.Min(low, cam.localPosition.y);
            high = Mathf.Max(high, cam.localPosition.y);
        }
        // Afloat with no input, the camera height must vary by more than 0.2 over 80 frames.
        Assert.True(high - low > 0.2f);
        NoErrors();
    }

    [Fact]
    public void BoatSteersOnWaterTurnsOnlyAfloatAndStopsWithTheInput()
    {
        Arena();
        GameObject boat = Scenes.Current.boat;
        InvGameItem item = Equip("Boat");
        Frames(2);
        // Equipping the boat must show it and take control from the player's motor.
        Assert.True(boat.activeSelf && !motor.enabled);
        Hold("Horizontal", 1, 20);
        Hold("Vertical", 1, 20);
        // On the rock floor neither steering nor throttle may move the boat: yaw stays 0 and z
        // stays 8.5.
        Assert.Equal(0, boat.transform.eulerAngles.y);
        Assert.Equal(8.5f, boat.transform.position.z, 1);
        player.GetComponent<InvEquipment>().Unequip(item);
        Frames(2);
        // Unequipping must hide the boat and give control back to the motor.
        Assert.True(!boat.activeSelf && motor.enabled);

        player.transform.position = new Vector3(8.5f, 20.3f, 18.5f);
        Frames(10);
        Equip("Boat");
        Frames(10);
        // Steering is held through 50 frames of throttle on water. The boat must end at a yaw of
        // 50 and past x 9 and z 19.
        Input.SetAxis("Horizontal", 1);
        Hold("Vertical", 1, 50);
        Input.SetAxis("Horizontal", 0);
        Assert.Equal(50, boat.transform.eulerAngles.y, 0);
        Vector3 at = boat.transform.position;
        Assert.True(at.x > 9 && at.z > 19);
        // The player rides exactly half a block above the boat.
        Assert.Equal(at + Vector3.up * 0.5f, player.transform.position);
        Frames(20);
        // Twenty frames after the input ends, the boat's own motor must be at rest.
        Assert.Equal(0, boat.GetComponent<CharacterMotor>().movement.velocity.magnitude, 2);
    }

    [Fact]
    public void CarDrivesOnCoalOutOfWaterBurnsItAndRestoresThePlayerAndLights()
    {
        Arena();
        GameObject carObj = Scenes.Current.car;
        // The true flag includes inactive children, so the Car under the hand is found before it
        // is shown.
        Car car = Scenes.Current.hand.GetComponentsInChildren<Car>(true)[0];
        var collector = Scenes.Current.inventory.GetComponent<InventoryCollector>();
        // With coalEvery at 0.5, the two coal below are used up within the 50 frames that follow.
        car.coalEvery = 0.5f;
        InvGameItem item = Equip("Car");
        Frames(2);
        Hold("Vertical", 1, 20);
        // With no coal the car is shown and the motor is off, but the car cannot drive and stays
        // at z 8.5.
        Assert.True(carObj.activeSelf && !car.canDrive && !motor.enabled);
        Assert.Equal(8.5f, carObj.transform.position.z, 1);
        player.GetComponent<InvEquipment>().Unequip(item);
        Frames(2);

        collector.Collect("Coal Ore", 0, 2);
        Equip("Car");
        Frames(2);
        Assert.True(car.canDrive && car.audioSource.audio.isPlaying && car.animations[0].isPlaying);
        // The label shows the coal name and then the count, coloured with an NGUI colour tag.
        Assert.Equal(i18n.T.Coal + " [00FF00]2", car.lable.text);
        Hold("Vertical", 1, 20);
        // Driving must move the car past z 9.5 and spin the first wheel past 10 degrees.
        Assert.True(carObj.transform.position.z > 9.5f && car.wheels[0].transform.localEulerAngles.z > 10);
        Assert.Equal(carObj.transform.position + Vector3.up * 0.5f, player.transform.position);
        Frames(5);
        Assert.Equal(i18n.T.Coal + " [00FF00]1", car.lable.text);
        Frames(25);
        // By now both coal are burnt. The car must then lose its drive and stop its sound and
        // animation.
        Assert.Equal(0, collector.Count("Coal Ore", 0));
        Until(() => !car.canDrive);
        Assert.False(car.audioSource.audio.isPlaying || car.animations[0].isPlaying);

        // Clearing the weapon slot must also put the car away.
        player.GetComponent<InvEquipment>().Replace(InvBaseItem.Slot.Weapon, null);
        Frames(2);
        Assert.True(!carObj.activeSelf && motor.enabled && !car.coalCountObj.activeSelf);
        // Putting the car away must hide the coal counter and restore the ground material's torch
        // intensity to the player's light.
        Assert.Equal(car.playerLight, car.groundMaterials[0].GetFloat("_TorchIntensity"));

        // In water the car does not drive, coal or not.
        collector.Collect("Coal Ore", 0, 2);
        // In the pool, even with coal, the car must not move from z 18.5.
        player.transform.position = new Vector3(8.5f, 20.3f, 18.5f);
        Frames(10);
        Equip("Car");
        Frames(10);
        Hold("Vertical", 1, 20);
        Assert.Equal(18.5f, carObj.transform.position.z, 1);
        NoErrors();
    }

    [Fact]
    public void AVehiclesHardLandingHurtsThePlayerAndASoftOneDoesNot()
    {
        Arena();
        var health = player.GetComponent<PlayerHealth>();
        // The player is made hittable so that damage from landing applies.
        health.hittable = true;
        Transform boat = Scenes.Current.boat.transform;
        // Ten blocks up, the boat lands below y 22.5 without costing health.
        player.transform.position += Vector3.up * 10;
        InvGameItem item = Equip("Boat");
        Until(() => boat.position.y < 22.5f);
        Frames(5);
        Assert.Equal(100, health.curHealth);
        player.GetComponent<InvEquipment>().Unequip(item);
        Frames(2);
        // Twenty blocks up, the landing must cost some health but not all of it.
        player.transform.position += Vector3.up * 20;
        Equip("Boat");
        Until(() => boat.position.y < 22.5f);
        Frames(5);
        Assert.InRange(health.curHealth, 1, 99);
    }
}
