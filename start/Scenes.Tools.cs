// The tools part of the play level: the item database on Items (an item for every block type, the
// ammunition and one item per tool), the tool prefabs that equipping an item attaches under the
// hand, the loot, drop, projectile and effect prefabs, the tools' HUD widgets and the block
// selectors. Hand models that other objects must reach while the tool is out (the torch for the
// car, the shield for the player's health, the gun whose shooter looks for the camera when it
// wakes) are scene objects under the hand, shown by their tool; the others are inside the prefabs.
using System.Collections.Generic;
using Blocksters.Terrain.chunk;
using UnityEngine;

public static partial class Scenes
{
    public partial class Level
    {
        /// <summary>
        /// Filled by BuildTools on the level's items object; each item added there lands in its
        /// items list in call order.
        /// </summary>
        public InvDatabase database;
        // Every prefab and scene object of the tools part, for the wire phase.
        public List<GameObject> toolParts = new List<GameObject>();
        // The HUD buttons that act on the equipped weapon tool.
        public List<UIButtonMessage> toolButtons = new List<UIButtonMessage>();
    }

    /// <summary>
    /// Needs level.ui, level.hand and level.items already built. Every prefab made here goes
    /// through Prefab, and the hand's scene objects and selectors are added to toolParts by hand,
    /// so WireTools can later fill in scene references. The order matters: the buttons and labels,
    /// the particle and drop prefabs, the bullet, the flash and the arrow must exist before the
    /// tools that take them.
    /// </summary>
    static partial void BuildTools(Level level)
    {
        // Both materials use the same shader. The dig material goes to digging cubes and buckets,
        // the place material to placing cubes.
        Material dig = new Material(Shader.Find("Selector")) { name = "Dig Selector" };
        Material place = new Material(Shader.Find("Selector")) { name = "Place Selector" };
        // Every item's icon comes from this one atlas, with the item's own name as its icon name.
        UIAtlas atlas = Levels.Asset(Make("Items Atlas")).AddComponent<UIAtlas>();

        // The tools' HUD, in front of the GUI camera: use and fire buttons low on the right (off the
        // middle of the screen, where taps go to the world), ammunition and coal counts above them,
        // the spell cast bar low in the middle.
        Transform hud = Make("Tools HUD", level.ui.transform).transform;
        hud.localPosition = new Vector3(0, 0, 10);
        // Button appends each button to level.toolButtons. The bow and gun buttons both send
        // "Shoot"; WireTools later points all of them at the hand's weapon point, so the message
        // reaches whichever tool sits there.
        UIButtonMessage drink = Button(level, "Drink Button", hud, "eat");
        UIButtonMessage teleport = Button(level, "Teleport Button", hud, "Teleport");
        UIButtonMessage bowButton = Button(level, "Bow Button", hud, "Shoot");
        UIButtonMessage shootButton = Button(level, "Shoot Button", hud, "Shoot");
        UILabel arrows = Label("Arrow Count", hud);
        UILabel bullets = Label("Bullet Count", hud);
        UILabel coal = Label("Coal Count", hud);
        UILabel warning = Label("Mana Warning", hud);
        GameObject castBar = Make("Spell Cast Bar", hud);
        castBar.AddComponent<UISlider>();
        Make("Fill", castBar.transform).AddComponent<UISprite>();
        UILabel castTime = Label("Percent", castBar.transform);
        // Walks level.toolButtons rather than the four locals, so every registered button gets the
        // same spot, (6, -4).
        foreach (UIButtonMessage button in level.toolButtons)
            button.transform.localPosition = new Vector3(6, -4, 0);
        // The three counts share one spot, (6, -2), above the buttons.
        foreach (UILabel label in new[] { arrows, bullets, coal })
            label.transform.localPosition = new Vector3(6, -2, 0);
        castBar.transform.localPosition = new Vector3(0, -4, 0);
        // All start hidden; the drink, teleport, bow and shoot buttons, the two ammunition counts,
        // the coal count and the cast bar are each handed to one tool below.
        foreach (GameObject go in new[] { drink.gameObject, teleport.gameObject, bowButton.gameObject,
            shootButton.gameObject, arrows.gameObject, bullets.gameObject, coal.gameObject, castBar })
            go.SetActive(false);

        // Drops, loot, projectiles and effects.
        GameObject particle = Make("Block Particle");
        // No AABBCharacterController is added here; the next line reads the one present once
        // ItemMotor is on the object.
        particle.AddComponent<ItemMotor>();
        // A radius of 0.05 on each axis for a flying chip, against 0.25 for loot in LootBody.
        particle.GetComponent<AABBCharacterController>().eRadius = Vector3.one * 0.05f;
        particle.AddComponent<MeshFilter>();
        particle.AddComponent<MeshRenderer>();
        particle.AddComponent<ParticlesTexture>();
        // The burst spawns 8 chips of the particle prefab, scaled between 0.1 and 0.2. It then
        // becomes the "Effects/Block Particles" prefab that diggers and buckets get as their
        // particle effect.
        var burst = Make("Block Particles").AddComponent<BlockDestroyParticle>();
        burst.effectObject = Prefab(level, particle, "Effects/Block Particle");
        burst.count = 8;
        burst.velocity = new Vector3(3, 4, 3);
        burst.startingRadius = 0.3f;
        burst.minScale = 0.1f;
        burst.maxScale = 0.2f;
        GameObject particles = Prefab(level, burst.gameObject, "Effects/Block Particles");

        GameObject blockItem = Make("Block Item");
        var blockLoot = LootBody(blockItem, "Cube", true).AddComponent<BlockLoot>();
        // LootBody leaves the box disabled, and block loot turns it back on at once. Arrows and
        // tool loot keep it disabled.
        blockItem.GetComponent<BoxCollider>().enabled = true;
        blockLoot.minDistance = 1;
        blockLoot.speed = 8;
        blockLoot.countLable = Label("Count", blockItem.transform);
        // Put on the Cube child so that WireTools gives it the ground material.
        blockItem.transform.Find("Cube").gameObject.AddComponent<ParticlesTexture>();
        var drop = Make("Block Drop").AddComponent<BlockDestroyParticle>();
        drop.effectObject = Prefab(level, blockItem, "Loot/Block Item");
        drop.count = 1;
        drop.velocity = new Vector3(1, 3, 1);
        drop.startingRadius = 0.1f;
        drop.timeBeforeDestroy = 60;
        // The path "Loot/Block" is also the one WireTools loads by Resources.Load for the
        // fall-through, so the two strings must match.
        GameObject drops = Prefab(level, drop.gameObject, "Loot/Block");

        GameObject bullet = Make("Bullet");
        var shot = bullet.AddComponent<Bullet>();
        // AudioSource is not added here; it is read from the object after adding Bullet.
        shot.GetComponent<AudioSource>().clip = new AudioClip { name = "Bullet Impact" };
        shot.damage = 10;
        shot.m_ImpactPrefab = Effect(level, "Bullet Impact");
        // Goes into the impact sounds list that Bullet already holds.
        shot.m_ImpactSounds.Add(new AudioClip { name = "Bullet Impact" });
        Prefab(level, bullet, "Projectiles/Bullet");

        // A null parent makes the flash a root object; with no clips it gets no Animation.
        GameObject flash = Model("Muzzle Flash", null);
        flash.AddComponent<vp_MuzzleFlash>();
        Prefab(level, flash, "Effects/Muzzle Flash");

        // The bow's arrow flies, hurts what it hits and lies as loot for the player to pick up.
        GameObject arrowObject = Make("Arrow");
        // This one object serves as the Arrow projectile prefab, as the bow's arrow and as the
        // loot of the "Arrow" item.
        var arrow = LootBody(arrowObject, "Model", false).AddComponent<Arrow>();
        arrowObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Arrow Hit" };
        arrowObject.AddComponent<LootCollect>().delay = true;
        // Collectable only once it has flown clear of the player.
        arrowObject.GetComponent<LootCollect>().delayTime = 0.3f;
        arrow.collider = arrowObject.GetComponent<BoxCollider>();
        // The LootHowering that LootBody put on the "Model" child; it is the only one, so index 0
        // is it.
        arrow.hower = arrowObject.GetComponentsInChildren<LootHowering>(true)[0];
        arrow.countLable = Label("Count", arrowObject.transform);
        arrow.damage = 5;
        arrow.minDistance = 1;
        arrow.speed = 8;
        arrow.hitEffect = Effect(level, "Arrow Hit");
        Prefab(level, arrowObject, "Projectiles/Arrow");

        // Tools.

        GameObject pickaxe = Make("Pickaxe Tool");
        // The clip names "Dig" and "Idle" must match the names DigAnimation is given below.
        GameObject model = Model("Model", pickaxe.transform, "Dig", "Idle");
        var digAnimation = model.AddComponent<DigAnimation>();
        digAnimation.digAnimationName = new[] { "Dig" };
        digAnimation.idleAnimationName = "Idle";
        // Digging adds a "Dig Selector" child with a Digger on it, using the dig material, the
        // burst and the drops prefabs, and hands it the model.
        digAnimation.digger = Digging(pickaxe, model, dig, particles, drops);
        model.AddComponent<HandToolMovement>();
        // A tap on a bed (placed facing 2 to 5) puts the player to sleep.
        var beds = new List<Use.BlockAction>();
        // Faces 2 to 5 inclusive give four actions, one per facing. Their target is left empty
        // here and set to the player in WireTools.
        for (int face = 2; face <= 5; face++)
            beds.Add(new Use.BlockAction { name = BlockTypes.Bed.name, data = face, message = "Sleep" });
        pickaxe.AddComponent<Use>().blockAction = beds.ToArray();
        Prefab(level, pickaxe, "Tools/Pickaxe");

        GameObject bucketTool = Make("Bucket Tool");
        // The bucket's selector uses the dig material.
        var bucket = Selector("Selector", bucketTool.transform, dig).AddComponent<Bucket>();
        bucket.handTool = Model("Model", bucketTool.transform);
        bucket.selectorMaterial = dig;
        bucket.particleEffect = particles;
        bucket.canConsume = true;
        Prefab(level, bucketTool, "Tools/Bucket");

        GameObject potion = Make("Potion Tool");
        Model("Model", potion.transform);
        // The drink button is handed to this tool as its use button.
        potion.AddComponent<EatTool>().useButton = drink.gameObject;
        Prefab(level, potion, "Tools/Potion");

        GameObject scroll = Make("Teleport Scroll Tool");
        Model("Model", scroll.transform);
        var teleportTool = scroll.AddComponent<TeleportTool>();
        teleportTool.useButton = teleport.gameObject;
        teleportTool.soundSource = Sound("Sound", scroll.transform);
        teleportTool.teleportSounds = new[] { new AudioClip { name = "Teleport" } };
        teleportTool.teleportFadeColor = Color.white;
        Prefab(level, scroll, "Tools/Teleport Scroll");

        // Built as a scene object under the hand, with clips Walk, Idle and Flame, the same names
        // the TorchAnimation is given. The car also holds it, and it joins toolParts by hand
        // because it is not a prefab.
        GameObject torchModel = Model("Torch Model", level.hand.transform, "Walk", "Idle", "Flame");
        var torchAnimation = torchModel.AddComponent<TorchAnimation>();
        torchAnimation.walkAnimationName = "Walk";
        torchAnimation.idleAnimationName = "Idle";
        torchAnimation.flameAnimationName = "Flame";
        GameObject fire = Model("Fire", torchModel.transform);
        // Both the fire and the model start hidden; HandTorch is given both.
        fire.SetActive(false);
        torchModel.SetActive(false);
        level.toolParts.Add(torchModel);
        GameObject torch = Make("Torch Tool");
        var handTorch = torch.AddComponent<HandTorch>();
        handTorch.handTool = torchModel;
        handTorch.fire = fire;
        Prefab(level, torch, "Tools/Torch");

        GameObject sword = Make("Sword Tool");
        var swordAttack = sword.AddComponent<SwordAttack>();
        swordAttack.handTool = Model("Model", sword.transform, "Attack", "Idle");
        swordAttack.handTool.tag = "Sword"; // NPCButton takes no clicks while the sword is out
        swordAttack.handTool.AddComponent<HandToolMovement>();
        swordAttack.soundSource = Sound("Sound", sword.transform);
        swordAttack.attackSounds = new[] { new AudioClip { name = "Sword Hit" } };
        swordAttack.attackEffect = Effect(level, "Sword Hit");
        swordAttack.effectOffset = 1;
        swordAttack.damage = 10;
        swordAttack.attackDistance = 3;
        swordAttack.coolDown = 0.5f;
        Prefab(level, sword, "Tools/Sword");

        GameObject staff = Make("Staff Tool");
        var magic = staff.AddComponent<MagicAttack>();
        magic.staffObj = Model("Model", staff.transform);
        // The movement script is given the MagicAttack, which the other hand-tool movements are
        // not.
        magic.staffObj.AddComponent<HandToolMovement>().magic = magic;
        magic.soundSource = Sound("Sound", staff.transform);
        magic.castSoundSource = Sound("Cast Sound", staff.transform);
        magic.doMagicSound = new AudioClip { name = "Magic" };
        magic.magicEffect = Effect(level, "Magic");
        magic.effectOffset = 1;
        magic.spellCastBarObj = castBar;
        magic.spellCastBar = castBar.GetComponent<UISlider>();
        // The cast bar is inactive by now, so the search must include inactive objects. Fill is
        // the only UISprite under it, since the bar holds a UISlider and the percent text is a
        // UILabel.
        magic.spellbarSprite = castBar.GetComponentsInChildren<UISprite>(true)[0];
        magic.timeLable = castTime;
        magic.warning = warning;
        // Against the sword, the staff hits for 20 at up to 20 units, but it needs 10 mana and a
        // cast time of 1.
        magic.damage = 20;
        magic.needMana = 10;
        magic.attackDistance = 20;
        magic.spellCastTime = 1;
        magic.coolDown = 1;
        Prefab(level, staff, "Tools/Staff");

        GameObject bowTool = Make("Bow Tool");
        var bow = bowTool.AddComponent<Bow>();
        GameObject bowModel = Model("Model", bowTool.transform);
        bowModel.AddComponent<HandToolMovement>();
        bow.arrowBow = Model("Arrow", bowModel.transform);
        bow.soundSource = Sound("Sound", bowTool.transform);
        bow.sound = new[] { new AudioClip { name = "Bow" } };
        bow.arrow = arrowObject;
        bow.bowButton = bowButton.gameObject;
        bow.arrowCountObj = arrows.gameObject;
        bow.lable = arrows;
        bow.force = 20;
        bow.coolDown = 1;
        Prefab(level, bowTool, "Tools/Bow");
        // The arrow and the bow hold each other, so this link can only be made once the bow
        // exists.
        arrow.bow = bow;

        GameObject gunModel = Model("Gun Model", level.hand.transform);
        var gunShoot = gunModel.AddComponent<GunShoot>();
        // The gun model's AudioSource and, below, its Gun are read back from the model; neither is
        // added here.
        gunModel.GetComponent<AudioSource>().playOnAwake = false;
        // The shooter gets the same bullet and flash objects that were handed to Prefab above.
        gunShoot.ProjectilePrefab = bullet;
        gunShoot.MuzzleFlashPrefab = flash;
        gunShoot.SoundFire = new AudioClip { name = "Gun" };
        level.toolParts.Add(gunModel);
        GameObject gunTool = Make("Gun Tool");
        var gunInput = gunTool.AddComponent<GunInput>();
        gunInput.shoot = gunShoot;
        gunInput.gun = gunModel.GetComponent<Gun>();
        gunInput.shootButton = shootButton.gameObject;
        gunInput.bulletsCountObj = bullets.gameObject;
        gunInput.lable = bullets;
        gunInput.coolDown = 3;
        Prefab(level, gunTool, "Tools/Gun");

        // The shield model carries the Shield that the player's health asks to protect; the
        // equipped tool's Shield only shows it.
        GameObject shieldModel = Model("Shield Model", level.hand.transform, "Protect");
        var protector = shieldModel.AddComponent<Shield>();
        protector.animationObj = shieldModel;
        protector.attackedAnimationName = new[] { "Protect" };
        protector.soundSource = Sound("Sound", shieldModel.transform);
        protector.protectSounds = new[] { new AudioClip { name = "Shield" } };
        protector.random = 4;
        shieldModel.SetActive(false);
        level.toolParts.Add(shieldModel);
        GameObject shieldTool = Make("Shield Tool");
        // The tool carries a second Shield that only points at the model. Both are in toolParts,
        // so WireTools gives each the health and settings.
        shieldTool.AddComponent<Shield>().shieldTool = shieldModel;
        Prefab(level, shieldTool, "Tools/Shield");

        GameObject boatTool = Make("Boat Tool");
        var boat = boatTool.AddComponent<Boat>();
        boat.offset = 0.5f;
        boat.cameraoffset = new Vector3(0, 0.5f, 0);
        boat.smoothRotation = true;
        boat.smoothRotationSpeed = 2;
        // The boat tool gets its boat, player, camera effect and controls in WireTools, from
        // level.boat.
        Prefab(level, boatTool, "Tools/Boat");

        // The Car that the player's input asks whether it can drive is a scene object under the
        // hand, shown by the equipped car tool (Enabler).
        GameObject carDriver = Make("Car Driver", level.hand.transform);
        var car = carDriver.AddComponent<Car>();
        car.audioSource = Sound("Engine Sound", carDriver.transform);
        // audioSource holds the engine sound's GameObject, so the AudioSource is reached through
        // it and set to loop.
        car.audioSource.GetComponent<AudioSource>().loop = true;
        car.lable = coal;
        car.coalCountObj = coal.gameObject;
        // Ties the car to the torch's scene model under the hand.
        car.handTorch = torchModel;
        car.yOffset = 0.5f;
        car.cameraoffset = new Vector3(0, 0.5f, 0);
        car.smoothRotation = true;
        car.smoothRotationSpeed = 2;
        carDriver.SetActive(false);
        level.toolParts.Add(carDriver);
        GameObject carTool = Make("Car Tool");
        carTool.AddComponent<Enabler>().enableWith = carDriver;
        Prefab(level, carTool, "Tools/Car");

        // The block selectors, each keeping itself only on its platforms.
        Material selector = new Material(Shader.Find("Selector")) { name = "Block Selector" };
        // One Magic Cast effect is shared by both selectors.
        GameObject magicCast = Effect(level, "Magic Cast");
        // Both selectors are root objects; the mobile one also takes X and Y button textures under
        // the tools HUD.
        var pc = Selector("Block Selector PC", null, selector).AddComponent<BlockSelectorPC>();
        var mobile = Selector("Block Selector Mobile", null, selector).AddComponent<BlockSelectorMobile>();
        mobile.xButton = Make("X Button", hud).AddComponent<GUITexture>();
        mobile.yButton = Make("Y Button", hud).AddComponent<GUITexture>();
        // Both get the same material, the shared effect, and sounds in the order dig then place.
        // Neither is a prefab, so each is added to toolParts here.
        foreach (BlockSelector blockSelector in new BlockSelector[] { pc, mobile })
        {
            blockSelector.selectorMaterial = selector;
            blockSelector.magicEffects = new[] { magicCast };
            blockSelector.sounds = new[] { new AudioClip { name = "Dig" }, new AudioClip { name = "Place" } };
            level.toolParts.Add(blockSelector.gameObject);
        }

        // The item database: blocks by their type names, ammunition, tools.
        InvDatabase db = level.database = level.items.AddComponent<InvDatabase>();
        // A liquid type gets a bucket tool under "Tools/<name> Bucket", made with the place
        // material. Any other type gets a block tool under "Tools/<name>", oriented when its model
        // is not 0. Every block item sits in the Weapon slot with no loot of its own, and only the
        // Spawner type is flagged as a spawner.
        foreach (BlockType type in new[] { BlockTypes.Rock, BlockTypes.Dirt, BlockTypes.Grass,
            BlockTypes.ForgottenGrass, BlockTypes.Sand, BlockTypes.Water, BlockTypes.Lava, BlockTypes.Swamp,
            BlockTypes.Bark, BlockTypes.BirchBark, BlockTypes.PalmBark, BlockTypes.Leaves, BlockTypes.CoalOre,
            BlockTypes.Bed, BlockTypes.Spawner, BlockTypes.Ladder })
        {
            GameObject tool = type.liquid ? LiquidBucket(level, type.name, place)
                : BlockTool(level, type.name, type.model != 0, dig, place, particles, drops);
            Item(db, atlas, type.name, InvBaseItem.Slot.Weapon, tool, null).spawner = type == BlockTypes.Spawner;
        }
        // The arrow item has no attachment, and its loot is the arrow object itself.
        Item(db, atlas, "Arrow", InvBaseItem.Slot.None, null, arrowObject);
        // For "Bullet", LootPrefab makes the object "Bullet Loot" under "Loot/Bullet", whose Loot
        // carries the name "Bullet".
        foreach (string ammo in new[] { "Bullet", "GunPowder" })
            Item(db, atlas, ammo, InvBaseItem.Slot.None, null, LootPrefab(level, ammo));
        Tool(level, db, atlas, "Pickaxe", InvBaseItem.Slot.Weapon, pickaxe);
        Tool(level, db, atlas, "Bucket", InvBaseItem.Slot.Weapon, bucketTool);
        // Torch and Shield go in the LeftHand slot; every other tool goes in Weapon.
        Tool(level, db, atlas, "Torch", InvBaseItem.Slot.LeftHand, torch);
        InvBaseItem potionItem = Tool(level, db, atlas, "Potion", InvBaseItem.Slot.Weapon, potion);
        potionItem.hp = 30;
        potionItem.mp = 30;
        Tool(level, db, atlas, "Teleport Scroll", InvBaseItem.Slot.Weapon, scroll);
        Tool(level, db, atlas, "Sword", InvBaseItem.Slot.Weapon, sword);
        // Each stat goes into the stats list of the item that Tool returns: 20 mana for the staff
        // and 2 armor for the shield.
        Tool(level, db, atlas, "Staff", InvBaseItem.Slot.Weapon, staff).stats.Add(
            new InvStat { id = InvStat.Identifier.Mana, modifier = InvStat.Modifier.Added, amount = 20 });
        Tool(level, db, atlas, "Bow", InvBaseItem.Slot.Weapon, bowTool);
        Tool(level, db, atlas, "Gun", InvBaseItem.Slot.Weapon, gunTool);
        Tool(level, db, atlas, "Shield", InvBaseItem.Slot.LeftHand, shieldTool).stats.Add(
            new InvStat { id = InvStat.Identifier.Armor, modifier = InvStat.Modifier.Added, amount = 2 });
        Tool(level, db, atlas, "Boat", InvBaseItem.Slot.Weapon, boatTool);
        Tool(level, db, atlas, "Car", InvBaseItem.Slot.Weapon, carTool);
    }

    /// <summary>
    /// Runs after every part is built. It gathers components from the player, the settings and the
    /// inventory. Then, for each tool part, it searches the part and its children, inactive ones
    /// included, and fills each found component with the scene references its type needs.
    /// </summary>
    static partial void WireTools(Level level)
    {
        GameObject player = level.player;
        Camera camera = level.camera;
        TerrainLoader terrain = level.terrain;
        var motor = player.GetComponent<CharacterMotor>();
        var mouse = player.GetComponent<MouseLook>();
        var look = player.GetComponent<TouchLook>();
        var control = player.GetComponent<TouchControl>();
        var health = player.GetComponent<PlayerHealth>();
        var mana = player.GetComponent<PlayerMana>();
        var equipment = player.GetComponent<InvEquipment>();
        var cameraEffect = player.GetComponentInChildren<CameraEffect>();
        var settings = level.settings.GetComponent<GameSettings>();
        var stats = level.settings.GetComponent<StatsCollector>();
        var inventory = level.settings.GetComponent<Inventory>();
        var collector = level.inventory.GetComponent<InventoryCollector>();
        // Null when no GUIShaking exists.
        var shaking = Object.FindObjectOfType(typeof(GUIShaking)) as GUIShaking;
        GameObject lootSounds = GameObject.FindWithTag("LootSounds");
        // A one-element array holding the atlas loader's material, which is the terrain material
        // from Terrain. It goes to hand blocks, particles, the torch and the car.
        Material[] ground = { terrain.GetComponent<AtlasLoader>().material };
        var blur = Add<MotionBlur>(camera.gameObject);
        // Uses the slider held by the settings if there is one; otherwise a slider is added to the
        // settings object.
        XPlaySliderBool slider = settings != null && settings.slider != null ? settings.slider : Add<XPlaySliderBool>(level.settings);
        // The settings' crosshair comes first, then the inventory's, and a new sprite under the UI
        // is made when neither exists.
        GameObject crosshair = settings != null && settings.crosshair != null ? settings.crosshair
            : inventory != null && inventory.crosshair != null ? inventory.crosshair : null;
        if (crosshair == null)
        {
            crosshair = Make("Crosshair", level.ui.transform);
            crosshair.AddComponent<UISprite>();
        }
        // The vehicles are the player part's.
        GameObject boat = level.boat;
        GameObject car = level.car;

        foreach (GameObject part in level.toolParts)
        {
            foreach (Digger d in part.GetComponentsInChildren<Digger>(true))
            {
                d.terrain = terrain;
                d.playerCamera = camera.transform;
                d.camera = camera;
                d.inventoryCollector = collector;
            }
            foreach (Placer p in part.GetComponentsInChildren<Placer>(true))
            {
                p.collector = collector;
                p.equipment = equipment;
                p.terrain = terrain;
                p.playerCamera = camera.transform;
                p.camera = camera;
                p.questEventsController = level.quests;
                p.mouse = mouse;
            }
            foreach (Bucket b in part.GetComponentsInChildren<Bucket>(true))
            {
                b.terrain = terrain;
                b.playerCamera = camera.transform;
                b.camera = camera;
                b.inventoryCollector = collector;
            }
            foreach (BucketPlacer b in part.GetComponentsInChildren<BucketPlacer>(true))
            {
                b.collector = collector;
                b.equipment = equipment;
                b.terrain = terrain;
                b.playerCamera = camera.transform;
                b.camera = camera;
                b.questEventsController = level.quests;
            }
            foreach (Use u in part.GetComponentsInChildren<Use>(true))
            {
                u.terrain = terrain;
                u.camera = camera;
                // Points every bed action made in BuildTools at the player.
                foreach (Use.BlockAction action in u.blockAction)
                    action.target = player;
            }
            foreach (HandBlock h in part.GetComponentsInChildren<HandBlock>(true))
            {
                h.materials = ground;
                h.blur = blur;
                // The renderer shows ground[0], the first and only material.
                h.renderer.material = ground[0];
            }
            foreach (ParticlesTexture t in part.GetComponentsInChildren<ParticlesTexture>(true))
            {
                t.materials = ground;
                t.renderer.material = ground[0];
            }
            foreach (HandToolMovement m in part.GetComponentsInChildren<HandToolMovement>(true))
                m.motor = motor;
            foreach (TorchAnimation t in part.GetComponentsInChildren<TorchAnimation>(true))
                t.motor = motor;
            foreach (EatTool e in part.GetComponentsInChildren<EatTool>(true))
            {
                e.inventoryCollector = collector;
                e.equipment = equipment;
            }
            foreach (TeleportTool t in part.GetComponentsInChildren<TeleportTool>(true))
            {
                t.inventoryCollector = collector;
                t.equipment = equipment;
                t.settings = settings;
                t.guiShaking = shaking;
                t.player = player;
            }
            foreach (HandTorch t in part.GetComponentsInChildren<HandTorch>(true))
            {
                t.inventoryCollector = collector;
                t.motor = motor;
                t.groundMaterials = ground;
                t.car = car;
            }
            foreach (SwordAttack s in part.GetComponentsInChildren<SwordAttack>(true))
            {
                s.InventoryCollector = collector;
                s.mouse = mouse;
                s.settings = settings;
                s.slider = slider;
                s.terrainLoader = terrain;
            }
            foreach (MagicAttack m in part.GetComponentsInChildren<MagicAttack>(true))
            {
                m.inventoryCollector = collector;
                m.playerMana = mana;
                m.mouse = mouse;
                m.settings = settings;
                m.slider = slider;
            }
            foreach (Bow b in part.GetComponentsInChildren<Bow>(true))
            {
                b.inventory = collector;
                b.crosshair = crosshair;
                b.mouse = mouse;
                b.settings = settings;
                b.slider = slider;
            }
            foreach (GunInput g in part.GetComponentsInChildren<GunInput>(true))
            {
                g.inventory = collector;
                g.crosshair = crosshair;
                g.mouse = mouse;
                g.slider = slider;
            }
            foreach (Shield s in part.GetComponentsInChildren<Shield>(true))
            {
                s.inventoryCollector = collector;
                s.health = health;
                s.settings = settings;
            }
            foreach (Boat b in part.GetComponentsInChildren<Boat>(true))
            {
                b.boatObj = boat;
                b.player = player.transform;
                b.camera = cameraEffect;
                b.look = look;
                b.control = control;
                // With no boat, the motor is null as well.
                b.boatMotor = boat != null ? boat.GetComponent<CharacterMotor>() : null;
            }
            foreach (Car c in part.GetComponentsInChildren<Car>(true))
            {
                c.carObj = car;
                c.player = player.transform;
                c.camera = cameraEffect;
                c.carMotor = car != null ? car.GetComponent<CharacterMotor>() : null;
                // Without a car, an empty array is given rather than null.
                c.animations = car != null ? car.GetComponentsInChildren<Animation>(true) : new Animation[0];
                var wheels = new List<GameObject>();
                // Every transform under the car, inactive ones and the root included, whose name
                // starts with "Wheel" counts as a wheel: "Wheel L" and "WheelBack" both count,
                // "Front Wheel" does not.
                if (car != null)
                    foreach (Transform t in car.GetComponentsInChildren<Transform>(true))
                        if (t.name.StartsWith("Wheel"))
                            wheels.Add(t.gameObject);
                c.wheels = wheels.ToArray();
                c.settings = settings;
                c.look = look;
                c.control = control;
                c.inventory = collector;
                c.groundMaterials = ground;
            }
            foreach (BlockLoot l in part.GetComponentsInChildren<BlockLoot>(true))
            {
                l.lootSoundSource = lootSounds;
                l.player = player.transform;
                l.questEventsController = level.quests;
                l.stats = stats;
            }
            foreach (Arrow a in part.GetComponentsInChildren<Arrow>(true))
            {
                a.player = player.transform;
                a.lootSoundSource = lootSounds;
                a.stats = stats;
            }
            foreach (BlockSelector s in part.GetComponentsInChildren<BlockSelector>(true))
            {
                s.equipment = equipment;
                s.terrain = terrain;
                s.playerCamera = camera.transform;
            }
            foreach (BlockSelectorMobile s in part.GetComponentsInChildren<BlockSelectorMobile>(true))
            {
                s.camera = camera;
                // Each texture comes from the first object found of that HUD type, or is null when
                // none exists.
                s.invFilter = Texture<InvFilter>(f => f.invFilter);
                s.jumpButton = Texture<JumpButton>(f => f.jumpButton);
                s.rightJoystick = Texture<MouseBack>(f => f.mouseBack);
                s.rayFilter = Texture<RayFilter>(f => f.rayFilter);
            }
        }

        // An item without loot of its own that is dragged out of the inventory drops as a block.
        level.fallThrough.GetComponent<EventFallthrough>().lootObj = (GameObject)Resources.Load("Loot/Block");

        // The use and fire buttons reach the weapon tool that equipping attaches at the hand's
        // weapon point.
        Transform weaponPoint = level.hand.transform.Find("Weapon Point");
        foreach (UIButtonMessage button in level.toolButtons)
        {
            button.target = weaponPoint.gameObject;
            // includeChildren lets the message reach the tool attached beneath the point.
            button.includeChildren = true;
        }
    }

    static GameObject Prefab(Level level, GameObject go, string path)
    {
        // Recorded in toolParts before Levels.Asset registers it, which is how WireTools reaches
        // every prefab. The caller gets back what Levels.Asset returns.
        level.toolParts.Add(go);
        return Levels.Asset(go, path);
    }

    static GameObject Effect(Level level, string name)
    {
        // Each call makes a new empty object; "Arrow Hit" becomes the prefab "Effects/Arrow Hit".
        return Prefab(level, Make(name), "Effects/" + name);
    }

    static InvBaseItem Item(InvDatabase db, UIAtlas atlas, string name, InvBaseItem.Slot slot, GameObject attachment, GameObject loot)
    {
        // Every item is collectable and takes its icon from the atlas under its own name.
        var item = new InvBaseItem { name = name, slot = slot, attachment = attachment, loot = loot,
            collectable = true, iconAtlas = atlas, iconName = name };
        db.items.Add(item);
        return item;
    }

    // A tool item, dropped into the world as its own loot.
    static InvBaseItem Tool(Level level, InvDatabase db, UIAtlas atlas, string name, InvBaseItem.Slot slot, GameObject tool)
    {
        // The loot takes the item's name, so "Sword" drops as the prefab "Loot/Sword".
        return Item(db, atlas, name, slot, tool, LootPrefab(level, name));
    }

    // A hand model: a mesh, with an animation of the given clips if any.
    static GameObject Model(string name, Transform parent, params string[] clips)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        // With no clip names, no Animation is added. Each clip is a new, empty clip carrying only
        // its name.
        if (clips.Length > 0)
        {
            var animation = go.AddComponent<Animation>();
            foreach (string clip in clips)
                animation.clips.Add(new AnimationClip { name = clip });
        }
        return go;
    }

    // The cube a digging or placing tool moves onto the block it aims at, with the tool's sound.
    static GameObject Selector(string name, Transform parent, Material material)
    {
        GameObject go = Model(name, parent);
        go.renderer.material = material;
        // The cube starts hidden.
        go.renderer.enabled = false;
        Sound(go);
        return go;
    }

    static GameObject Sound(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        Sound(go);
        return go;
    }

    static void Sound(GameObject go)
    {
        var source = go.AddComponent<AudioSource>();
        // The clip takes the object's name, and playOnAwake is off, so nothing sounds until
        // played.
        source.clip = new AudioClip { name = go.name };
        source.playOnAwake = false;
    }

    static UILabel Label(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<UILabel>();
    }

    static UIButtonMessage Button(Level level, string name, Transform parent, string function)
    {
        GameObject go = Make(name, parent);
        // The box collider gives the button something to be clicked on; functionName is the
        // message it sends.
        go.AddComponent<BoxCollider>();
        var button = go.AddComponent<UIButtonMessage>();
        button.functionName = function;
        level.toolButtons.Add(button);
        return button;
    }

    // A moving pickup: a trigger box and a motor on the object, a bobbing model under it.
    static GameObject LootBody(GameObject go, string model, bool rotating)
    {
        // The box is a trigger and starts disabled. The caller enables it, or leaves that to the
        // loot script.
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.enabled = false;
        var motor = go.AddComponent<ItemMotor>();
        go.GetComponent<AABBCharacterController>().eRadius = Vector3.one * 0.25f;
        GameObject body = Model(model, go.transform);
        body.transform.localScale = Vector3.one * 0.3f;
        // The bobbing model is driven by the object's motor. It does not hover from the start and
        // bobs 0.1 on y. The caller gets back the object it passed in, for chaining.
        var hower = body.AddComponent<LootHowering>();
        hower.motor = motor;
        hower.enableRotating = rotating;
        hower.howerFromStart = false;
        hower.bobDistance = new Vector2(0, 0.1f);
        return go;
    }

    // The loot an item of this name drops as.
    static GameObject LootPrefab(Level level, string name)
    {
        GameObject go = LootBody(Make(name + " Loot"), "Model", true);
        // Unlike the arrow, no delay time is set here. The box stays disabled as LootBody left it.
        go.AddComponent<LootCollect>().delay = true;
        var loot = go.AddComponent<Loot>();
        loot.lootName = name;
        loot.collider = go.GetComponent<BoxCollider>();
        loot.countLabel = Label("Count", go.transform);
        loot.minDistance = 1;
        loot.speed = 8;
        return Prefab(level, go, "Loot/" + name);
    }

    static Digger Digging(GameObject tool, GameObject hand, Material material, GameObject particles, GameObject drops)
    {
        // The selector is a child of the tool and uses the given material.
        var digger = Selector("Dig Selector", tool.transform, material).AddComponent<Digger>();
        digger.handTool = hand;
        digger.selectorMaterial = material;
        digger.particleEffect = particles;
        digger.drops = drops;
        return digger;
    }

    // A held block: a tap places it, holding digs as the pickaxe does.
    static GameObject BlockTool(Level level, string name, bool oriented, Material dig, Material place, GameObject particles, GameObject drops)
    {
        GameObject go = Make(name + " Tool");
        GameObject hand = Model("Hand", go.transform, "Place", "Dig", "Idle");
        // The hand is tagged "Placer" and holds both the place and the dig clips. OrientedPlacer
        // is stored as a Placer, so it must derive from Placer.
        hand.tag = "Placer";
        hand.AddComponent<HandBlock>().cubeMesh = new Mesh { name = "Hand Block" };
        var animation = hand.AddComponent<PlaceAnimation>();
        animation.placeAnimationName = new[] { "Place" };
        animation.digAnimationName = new[] { "Dig" };
        animation.idleAnimationName = "Idle";
        GameObject selector = Selector("Place Selector", go.transform, place);
        Placer placer = oriented ? selector.AddComponent<OrientedPlacer>() : selector.AddComponent<Placer>();
        placer.handTool = hand;
        placer.selectorMaterial = place;
        // The place animation holds the digger, which makes holding a block also dig.
        animation.digger = Digging(go, hand, dig, particles, drops);
        return Prefab(level, go, "Tools/" + name);
    }

    // A bucket full of the liquid: placing pours it out and gives the empty bucket back.
    static GameObject LiquidBucket(Level level, string liquid, Material place)
    {
        GameObject go = Make(liquid + " Bucket Tool");
        var placer = Selector("Selector", go.transform, place).AddComponent<BucketPlacer>();
        placer.handTool = Model("Model", go.transform);
        placer.selectorMaterial = place;
        placer.blocktype = liquid;
        // "Bucket" is the same name as the Bucket tool item, whose loot carries that name.
        placer.lootname = "Bucket";
        return Prefab(level, go, "Tools/" + liquid + " Bucket");
    }

    // The GUI texture another part's HUD script holds, or null.
    static GUITexture Texture<T>(System.Func<T, GUITexture> field) where T : Object
    {
        // Takes the first object of type T that is found and reads one texture from it through the
        // given selector.
        var holder = Object.FindObjectOfType(typeof(T)) as T;
        return holder != null ? field(holder) : null;
    }
}
