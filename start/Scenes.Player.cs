// The player part of the play level: the movement and look scripts on the player and its camera
// with the touch controls of the HUD, the boat and the car (each with its own motor, inactive
// until used), health, mana, experience with their HUD bars, the upgrade panel's labels and
// buttons, saving, the spawner, the player's sound sources and the old touch textures.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    public partial class Level
    {
        public PlayerHealth playerHealth;
        public PlayerStateSave playerState;
        public StatsCollector statsCollector;
        public GameObject statsLabels;
        public GameObject playerHud;
        public GameObject boat;
        public GameObject car;
    }

    static partial void BuildPlayer(Level level)
    {
        GameObject player = level.player;
        GameObject cam = level.camera.gameObject;
        Transform ui = level.ui.transform;
        var motor = player.GetComponent<CharacterMotor>();
        Transform sounds = Make("Sounds", player.transform).transform;

        // The vehicles: the tools put the player in them; each moves by its own motor.
        level.boat = PlayerVehicle("Boat");
        level.car = PlayerVehicle("Car");
        for (int i = 0; i < 4; i++)
            Make("Wheel " + i, level.car.transform);
        Make("Body", level.car.transform).AddComponent<Animation>();

        // The touch controls, in front of the GUI camera and off the middle of the screen (where
        // taps go to the world): low on the left a move joystick the player can re-centre in its
        // area (just behind it) and the move cross it swaps with; on the right a rotation
        // joystick, jump and fly.
        Transform controls = Make("Controls", ui).transform;
        controls.localPosition = new Vector3(0, 0, 10);
        UIJoystick moveJoystick = PlayerJoystick("Move", controls, -5, -2.5f);
        GameObject area = Make("Move Joystick Area", controls);
        area.transform.localPosition = new Vector3(-5, -2.5f, 0.5f);
        area.AddComponent<BoxCollider>().size = new Vector3(3, 2.5f, 1);
        var center = area.AddComponent<JoyCenter>();
        center.target = moveJoystick.transform;
        center.joy = moveJoystick;
        center.collider = moveJoystick.gameObject;
        GameObject cross = Make("Move Cross", controls);
        cross.transform.localPosition = new Vector3(-5, -2.5f, 0);
        string[] arrows = { "Up", "Down", "Left", "Right" };
        Vector3[] ways = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };
        var crossButtons = new CrossController[arrows.Length];
        for (int i = 0; i < arrows.Length; i++)
        {
            UISprite button = PlayerButton(arrows[i], cross.transform, null, null);
            button.transform.localPosition = ways[i];
            crossButtons[i] = button.gameObject.AddComponent<CrossController>();
        }
        cross.SetActive(false);
        UIJoystick rotationJoystick = PlayerJoystick("Rotation", controls, 3, -2.5f);
        var jump = PlayerButton("Jump", controls, null, null).gameObject.AddComponent<JumpController>();
        jump.transform.localPosition = new Vector3(5, -2.5f, 0);
        jump.motor = motor;
        UISprite flyButton = PlayerButton("Fly", controls, null, null);
        flyButton.transform.localPosition = new Vector3(5, -1, 0);
        var flyCheckbox = flyButton.gameObject.AddComponent<UICheckbox>();
        flyCheckbox.eventReceiver = player;
        flyCheckbox.functionName = "OnFly";

        // Movement and look. TouchControl comes before FPSInputController, which sets the motor's
        // input after it in the same frame.
        var touch = player.AddComponent<TouchControl>();
        touch.moveJoystick = moveJoystick;
        touch.rotationJoystick = rotationJoystick;
        touch.crossUp = crossButtons[0];
        touch.crossDown = crossButtons[1];
        touch.crossLeft = crossButtons[2];
        touch.crossRight = crossButtons[3];
        touch.motor = motor;
        var input = player.AddComponent<FPSInputController>();
        input.boatObj = level.boat;
        input.carObj = level.car;
        input.playerCamera = level.camera;
        input.jumpButton = jump;
        var mana = player.AddComponent<PlayerMana>();
        var fly = player.AddComponent<FlyController>();
        fly.manaConsumingSpeed = 5;
        fly.flyingIndicator = flyCheckbox;
        fly.flyingColor = flyButton;
        PlayerLook<MouseLook>(player, InputLook.RotationAxes.MouseX, level);
        TouchLook touchYaw = PlayerLook<TouchLook>(player, InputLook.RotationAxes.MouseX, level);
        PlayerLook<XPlayLook>(player, InputLook.RotationAxes.MouseX, level);
        PlayerLook<MouseLook>(cam, InputLook.RotationAxes.MouseY, level);
        TouchLook touchPitch = PlayerLook<TouchLook>(cam, InputLook.RotationAxes.MouseY, level);
        player.AddComponent<Pause>();
        // The head bob sets the camera's height each frame; the effects' springs step after its
        // own, so their depth and roll show.
        var bobbling = cam.AddComponent<CameraBobbling>();
        bobbling.motor = motor;
        bobbling.initialLocalPos = cam.transform.localPosition;
        var effect = cam.AddComponent<CameraEffect>();
        effect.motor = motor;
        // A bob that times the footsteps, about one and a half steps a second while walking.
        effect.BobRate = new Vector4(0.5f, 1, 0, 0);
        effect.BobAmplitude = new Vector4(0.5f, 1, 0, 0);

        // The HUD bars, which shake when the player is hurt.
        GameObject hud = level.playerHud = Make("HUD", ui);
        var shaking = hud.AddComponent<GUIShaking>();
        shaking.enabled = false;
        GameObject bubbles = Make("Bubbles", hud.transform);
        UIWidget[] bubbleIcons = PlayerIcons("Bubble", bubbles.transform);
        bubbles.SetActive(false);
        GameObject bubblesEffect = Make("Bubbles Effect", cam.transform);
        bubblesEffect.SetActive(false);
        GameObject lavaEffect = Make("Lava Effect", cam.transform);
        lavaEffect.SetActive(false);
        GameObject saving = Make("Saving", hud.transform);
        UILabel savingLabel = PlayerLabel("Saving Label", saving.transform);
        saving.SetActive(false);

        var health = level.playerHealth = player.AddComponent<PlayerHealth>();
        health.warning = PlayerLabel("Warning", hud.transform);
        health.worldLoader = level.terrain;
        health.cameraEffect = effect;
        health.Player = player.transform;
        health.hearts = PlayerIcons("Heart", Make("Hearts", hud.transform).transform).Select(h => h.gameObject).ToArray();
        health.breathBarObj = bubbles;
        health.breathBubblesBar = bubbleIcons;
        health.bubblesEffect = bubblesEffect;
        health.underLavaEffect = lavaEffect;
        health.earthQuakeMinFreaquency = 300;
        health.earthQuakeMaxFreaquency = 900;
        health.motor = motor;
        health.guiShaking = shaking;
        health.mana = mana;
        health.damageSounds = PlayerClips("Damage", 3);
        health.dieSounds = PlayerClips("Die", 1);
        health.soundSource = PlayerSound("Damage Sound", sounds);
        health.earthQuakeSoundSource = PlayerSound("Earthquake Sound", sounds);
        mana.manaIcons = PlayerIcons("Mana", Make("Mana", hud.transform).transform).Select(m => m.gameObject).ToArray();

        var experience = player.AddComponent<Experience>();
        Transform expBar = Make("Experience", hud.transform).transform;
        experience.expBar = PlayerSprite("Experience Bar", expBar).gameObject;
        experience.label = PlayerLabel("Level", expBar);
        experience.levelUpSoundSource = PlayerSound("Level Up Sound", sounds);
        experience.levelUpSound = new AudioClip { name = "Level Up" };
        experience.levelUpEffects = new[] { Levels.Asset(Make("Level Up Effect")) };
        experience.effectOffset = 1;

        // A vehicle's hard landing hurts the player; PlayerHealth itself checks the player's falls.
        foreach (GameObject vehicle in new[] { level.boat, level.car })
        {
            var fall = vehicle.AddComponent<FallCheck>();
            fall.motor = vehicle.GetComponent<CharacterMotor>();
            fall.health = health;
        }

        // The upgrade panel: a label per stat and a button per level-up, for the Stats Panel.
        var stats = level.statsCollector = level.settings.AddComponent<StatsCollector>();
        Transform rows = (level.statsLabels = Make("Stats", ui)).transform;
        stats.health = health;
        stats.experience = experience;
        stats.mana = mana;
        stats.motor = motor;
        stats.currentLevel = PlayerLabel("Current Level", rows);
        stats.healthStats = PlayerLabel("Health", rows);
        stats.experienceStats = PlayerLabel("Experience", rows);
        stats.manaStats = PlayerLabel("Mana", rows);
        stats.flySpeedStats = PlayerLabel("Fly Speed", rows);
        stats.swordAttackStats = PlayerLabel("Sword Damage", rows);
        stats.magicAttackStats = PlayerLabel("Magic Damage", rows);
        stats.bowAttackStats = PlayerLabel("Arrow Damage", rows);
        stats.skillPointsStats = PlayerLabel("Skill Points", rows);
        stats.lootStats = PlayerLabel("Loot Distance", rows);
        stats.controlStats = PlayerLabel("Walk Speed", rows);
        stats.bowStats = PlayerLabel("Bow Shoot Force", rows);
        stats.breathStats = PlayerLabel("Breath", rows);
        stats.daysPassed = PlayerLabel("Days Passed", rows);
        // The labels run down from the top in rows 0.75 apart; each button stands beside the label
        // of the stat it raises, its collider within its row.
        for (int i = 0; i < rows.childCount; i++)
            rows.GetChild(i).localPosition = new Vector3(-3f, 5f - 0.75f * i, 0f);
        UILabel[] raised = { stats.healthStats, stats.breathStats, stats.manaStats, stats.flySpeedStats, stats.swordAttackStats,
            stats.magicAttackStats, stats.bowAttackStats, stats.bowStats, stats.lootStats, stats.controlStats };
        stats.buttons = new[] { "HealthLevelUp", "BreathSkillLevelUp", "ManaLevelUp", "FlySkillLevelUp",
            "SwordAttackLevelUp", "MagicAttackLevelUp", "BowAttackLevelUp", "BowShootPowerLevelUp",
            "LootSkillLevelUp", "MoveSpeedLevelUp" }.Select(f => (UIWidget)PlayerButton(f, rows, level.settings, f)).ToArray();
        for (int i = 0; i < raised.Length; i++)
        {
            stats.buttons[i].transform.localPosition = raised[i].transform.localPosition + new Vector3(6f, 0f, 0f);
            stats.buttons[i].GetComponent<BoxCollider>().size = new Vector3(0.7f, 0.7f, 1f);
        }
        stats.activeColor = Color.green;
        stats.notActiveColor = Color.gray;

        var state = level.playerState = player.AddComponent<PlayerStateSave>();
        state.saving = saving;
        state.label = savingLabel;
        state.inventories = new[] { level.ui, level.quests };
        state.player = player.transform;
        state.touchLook = new[] { touchYaw, touchPitch };
        state.terrain = level.terrain;
        state.stats = stats;
        state.defPosition = player.transform.position;

        var spawner = level.player.AddComponent<TerrainAwareSpawner>();
        spawner.terrain = level.terrain;
        spawner.spawnOffset = 2;
        spawner.state = state;

        var sound = player.AddComponent<PlayerSoundController>();
        sound.motor = motor;
        sound.cameraEffect = effect;
        sound.player = player.transform;
        sound.walkSounds = PlayerClips("Step", 4);
        sound.jumpSound = new AudioClip { name = "Jump" };
        sound.walkSoundsSource = PlayerSound("Walk Sound", sounds).GetComponent<AudioSource>();
        sound.backgroundSounds = PlayerClips("Background", 3);
        sound.backgroundSoundsSource = PlayerSound("Background Sound", sounds);
        sound.morningSounds = PlayerClips("Morning", 2);
        sound.morningSoundsSource = PlayerSound("Morning Sound", sounds);
        sound.waterSoundsSource = PlayerSound("Water Sound", sounds);
        sound.waterSplashSoundSource = PlayerSound("Water Splash Sound", sounds);
        sound.waterBreathSoundSource = PlayerSound("Water Breath Sound", sounds);
        sound.torch = level.hand; // the torch tool hangs below the hand while it is held

        // The old touch textures: the joystick backs, the mouse back, the jump button and the ray
        // filter.
        Transform textures = Make("Touch Textures").transform;
        textures.gameObject.AddComponent<JoyBack>().joybackButton = PlayerTexture("Joy Back", textures);
        GUITexture thumb = PlayerTexture("Joystick", textures);
        thumb.pixelInset = new Rect(0, 0, 128, 128);
        textures.gameObject.AddComponent<JoystickEffect>().gui = thumb;
        textures.gameObject.AddComponent<MouseBack>().mouseBack = PlayerTexture("Mouse Back", textures);
        textures.gameObject.AddComponent<JumpButton>().jumpButton = PlayerTexture("Jump Button", textures);
        textures.gameObject.AddComponent<RayFilter>().rayFilter = PlayerTexture("Ray Filter", textures);
    }

    static partial void WirePlayer(Level level)
    {
        // The player's input asks the car tool's Car (under the hand) whether the car can drive.
        level.player.GetComponent<FPSInputController>().carTool = level.hand.GetComponentsInChildren<Car>(true)[0];

        var settings = level.settings.GetComponent<GameSettings>();
        var equipment = level.player.GetComponent<InvEquipment>();
        level.playerHealth.settings = settings;
        level.playerState.settings = settings;
        level.playerHealth.equipment = equipment;
        level.player.GetComponent<PlayerMana>().equipment = equipment;
        level.statsCollector.equipment = equipment;

        // The weapons the upgrade panel raises and the save keeps: the tool prefabs of the items.
        var tools = new List<GameObject>();
        InvDatabase database = level.items.GetComponent<InvDatabase>();
        if (database != null)
            foreach (InvBaseItem item in database.items)
                if (item != null && item.attachment != null)
                    tools.Add(item.attachment);
        SwordAttack[] swords = tools.SelectMany(t => t.GetComponentsInChildren<SwordAttack>(true)).Distinct().ToArray();
        MagicAttack[] magic = tools.SelectMany(t => t.GetComponentsInChildren<MagicAttack>(true)).Distinct().ToArray();
        Bow bow = tools.SelectMany(t => t.GetComponentsInChildren<Bow>(true)).FirstOrDefault();
        Arrow arrow = bow != null && bow.arrow != null ? bow.arrow.GetComponent<Arrow>() : null;
        level.statsCollector.swordAttacks = level.playerState.swordAttacks = swords;
        level.statsCollector.magicAttacks = level.playerState.magicAttacks = magic;
        level.statsCollector.bow = level.playerState.bow = bow;
        level.statsCollector.arrow = level.playerState.arrow = arrow;

        // The shield model under the hand blocks while its tool shows it.
        level.playerHealth.shieldsTools = level.hand.GetComponentsInChildren<Shield>(true)
            .Where(s => s.shieldTool == null).Select(s => s.gameObject).ToArray();

        foreach (Transform t in level.ui.GetComponentsInChildren<Transform>(true))
            if (t.name == "Stats Panel")
            {
                level.statsLabels.transform.parent = t;
                break;
            }
        // The button that opens the upgrade panel also fills it.
        foreach (UIButtonMessage button in level.ui.GetComponentsInChildren<UIButtonMessage>(true))
            if (button.functionName == "ShowStatsPanel")
            {
                var collect = button.gameObject.AddComponent<UIButtonMessage>();
                collect.target = level.settings;
                collect.functionName = "CollectStats";
            }
    }

    static GameObject PlayerVehicle(string name)
    {
        GameObject go = Make(name);
        go.AddComponent<EllipseCharacterController>();
        go.AddComponent<CharacterMotor>();
        go.SetActive(false);
        return go;
    }

    // A joystick (with its thumb) under a base that the move area re-centres.
    static UIJoystick PlayerJoystick(string name, Transform parent, float x, float y)
    {
        GameObject joy = Make(name + " Joy", parent);
        joy.transform.localPosition = new Vector3(x, y, 0);
        GameObject go = Make(name + " Joystick", joy.transform);
        go.AddComponent<BoxCollider>();
        var joystick = go.AddComponent<UIJoystick>();
        joystick.target = PlayerSprite("Thumb", go.transform).transform;
        return joystick;
    }

    static T PlayerLook<T>(GameObject go, InputLook.RotationAxes axes, Level level) where T : InputLook
    {
        T look = go.AddComponent<T>();
        look.axes = axes;
        look.handTools = level.hand.transform;
        return look;
    }

    static UILabel PlayerLabel(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<UILabel>();
    }

    static UISprite PlayerSprite(string name, Transform parent)
    {
        var sprite = Make(name, parent).AddComponent<UISprite>();
        sprite.spriteName = name;
        return sprite;
    }

    static UISprite[] PlayerIcons(string name, Transform parent)
    {
        var icons = new UISprite[10];
        for (int i = 0; i < icons.Length; i++)
            icons[i] = PlayerSprite(name + " " + i, parent);
        return icons;
    }

    // A button: its sprite, a collider and, when given, the message it sends.
    static UISprite PlayerButton(string name, Transform parent, GameObject target, string function)
    {
        UISprite sprite = PlayerSprite(name, parent);
        sprite.gameObject.AddComponent<BoxCollider>();
        if (function != null)
        {
            var message = sprite.gameObject.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = function;
        }
        return sprite;
    }

    static GameObject PlayerSound(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        var source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = new AudioClip { name = name };
        return go;
    }

    static AudioClip[] PlayerClips(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new AudioClip { name = name + " " + i }).ToArray();
    }

    static GUITexture PlayerTexture(string name, Transform parent)
    {
        var texture = Make(name, parent).AddComponent<GUITexture>();
        texture.texture = Blank(name);
        return texture;
    }
}
