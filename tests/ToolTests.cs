// The block tools in the play level, equipped into the hand and driven by the mouse through
// UICamera and the fall-through camera: digging, placing, the bucket, the older selectors, the
// block in hand, pick-up, use, the potion, the teleport scroll and the torch.
using System.Linq;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

public class ToolTests : Play
{
    Scenes.Level level;
    IWorld world;
    InventoryCollector collector;
    /// <summary>
    /// The cell the camera eye is in, set by Start; the tests place blocks along +z from it.
    /// </summary>
    int x, y, z;

    public override void Dispose()
    {
        // The base is disposed first; then the static persistence and the faked platform, touch
        // and mouse state are reset, so the next test starts on the desktop with no input held.
        base.Dispose();
        TerrainLoader.GlobalPersistence = null;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Input.multiTouchEnabled = false;
        Input.touches = new Touch[0];
        Input.Hold("mouse 0", false);
    }

    // Loads a dry world, closes the first-start quest panel and finds the cell the eye is in.
    void Start(string mode = "Story")
    {
        var persistence = new MemoryWorldPersistence("Tools");
        // The game mode is saved into the world before loading, so the level starts in it.
        persistence.Save("mode", mode);
        TerrainLoader.GlobalPersistence = persistence;
        Load("PlayingMobile");
        level = Scenes.Current;
        // Waits for the world and its first chunk before reading it.
        Until(() => level.terrain.world != null && level.terrain.world.ChunkCount > 0);
        world = level.terrain.world;
        collector = level.inventory.GetComponent<InventoryCollector>();
        Frames(40);
        level.settings.SendMessage("GameMode");
        // Other parts' widgets that sit on the GUI camera itself would take every click.
        foreach (Collider c in level.ui.GetComponentsInChildren<Collider>())
            if (c.bounds.Contains(level.guiCamera.transform.position))
                c.gameObject.SetActive(false);
        Vector3 eye = level.camera.transform.position;
        // Flooring keeps negative coordinates in the cell below: -0.5 gives -1.
        x = Mathf.FloorToInt(eye.x);
        y = Mathf.FloorToInt(eye.y);
        z = Mathf.FloorToInt(eye.z);
        // The cursor sits in the middle of the screen, where the view's ray points.
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
    }

    // Puts the items into the inventory and equips their stack; returns the tool in the hand.
    GameObject Equip(string name, int count = 1, byte data = 0)
    {
        // Adds count items with that data; with 0 it adds none, and the stack already held is
        // equipped.
        collector.Collect(name, data, count);
        // Takes the first matching item across all storages.
        InvGameItem item = collector.storage.SelectMany(s => s.items).First(i => i != null && i.baseItem.name == name && i.data == data);
        level.player.GetComponent<InvEquipment>().Equip(item);
        Frames(1);
        // The tool is the first child of the hand's attachment point for the item's slot, which
        // exists once the frame has passed.
        return level.hand.GetComponentsInChildren<InvAttachmentPoint>().First(p => p.slot == item.baseItem.slot).transform.GetChild(0).gameObject;
    }

    // Turns the view down as far as it goes, onto the front of the cell at the feet.
    void LookDown()
    {
        // Holding -30 for ten frames reaches the lowest pitch; the axis is then zeroed, and one
        // frame lets the view stop.
        Input.SetAxis("Mouse Y", -30);
        Frames(10);
        Input.SetAxis("Mouse Y", 0);
        Frames(1);
    }

    int Exp
    {
        get { return level.player.GetComponent<Experience>().curExp; }
    }

    [Fact]
    public void HoldingDigsTheBlockIntoADropWithParticles()
    {
        Start();
        GameObject tool = Equip("Pickaxe");
        var chunk = GameObject.Find("Chunk (0, 0, 0)").GetComponent<MeshFilter>();
        Mesh before = chunk.sharedMesh;
        // Two cells along +z from the eye is where the middle of the screen points, so the digger
        // is centered on (x + 0.5, y + 0.5, z + 2.5).
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        // Waits for the chunk mesh to include the rock before digging.
        Until(() => chunk.sharedMesh.vertexCount > before.vertexCount);
        var digger = tool.GetComponentInChildren<Digger>();
        var animation = tool.GetComponentInChildren<DigAnimation>().animation;
        Transform model = animation.transform;
        // The model's rest position, which the dig animation moves away from.
        Vector3 held = model.localPosition;
        Input.Hold("mouse 0", true);
        Frames(30);
        Assert.NotEqual(held, model.localPosition);
        Assert.True(digger.renderer.enabled);
        Assert.True(Vector3.Distance(new Vector3(x + 0.5f, y + 0.5f, z + 2.5f), digger.transform.position) < 0.01f);
        // Partway through the dig, the crack level's alpha is between 0.1 and 0.9.
        Assert.InRange(digger.selectorMaterial.GetColor("_BreakLevel").a, 0.1f, 0.9f);
        Assert.Equal("Dig", animation.playingName);
        // Forty-five frames held in all break the rock.
        Frames(15);
        Input.Hold("mouse 0", false);
        Assert.Equal(BlockTypes.None, world[x, y, z + 2].type);
        Assert.Equal(1, Exp);
        Assert.NotNull(GameObject.Find("Block Particles(Clone)"));
        Assert.NotNull(GameObject.Find("Block Drop(Clone)").GetComponentInChildren<BlockLoot>());
        // The chunk mesh returns to its vertex count from before the rock.
        Until(() => chunk.sharedMesh.vertexCount == before.vertexCount);
        Frames(50);
        Assert.Equal("Idle", animation.playingName);
    }

    class Climber : MonoBehaviour
    {
        /// <summary>
        /// Counts the StopClimbing messages sent to the player.
        /// </summary>
        public int stops;

        void StopClimbing()
        {
            stops++;
        }
    }

    [Fact]
    public void DiggingAClimbableBlockStopsClimbing()
    {
        Start();
        Equip("Pickaxe");
        var climber = level.player.AddComponent<Climber>();
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Press(50);
        // Breaking the rock sends no stop; breaking the ladder sends one.
        Assert.Equal(0, climber.stops);
        world[x, y, z + 2] = new Block(BlockTypes.Ladder);
        Press(50);
        Assert.Equal(BlockTypes.None, world[x, y, z + 2].type);
        Assert.Equal(1, climber.stops);
    }

    [Theory]
    [InlineData("Story", false)]
    [InlineData("Exploring", true)]
    public void BreakTimeIsTheToolsButFixedWhenExploringAndAnEarlyReleaseBreaksNothing(string mode, bool broken)
    {
        Start(mode);
        GameObject tool = Equip("Pickaxe");
        // The pickaxe's break rate is 2. In Story a press of 45 is too short to break the rock,
        // while when Exploring the break time is fixed and 45 is enough.
        tool.GetComponentInChildren<Digger>().breakrate = 2f;
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Press(15 + 30);
        Assert.Equal(broken, world[x, y, z + 2].type == BlockTypes.None);
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        // A shorter press released early; forty more frames show the progress is not kept.
        Press(15 + 20);
        Frames(40);
        Assert.Equal(BlockTypes.Rock, world[x, y, z + 2].type);
    }

    [Fact]
    public void TapPlacesTheHeldBlockAgainstTheTappedFace()
    {
        Start();
        GameObject tool = Equip("Rock", 3);
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Press(2);
        // The rock lands in the empty cell z+1, on the tapped face of the rock at z+2.
        Assert.Equal(BlockTypes.Rock, world[x, y, z + 1].type);
        // One of the three is taken from the stack.
        Assert.Equal(2, collector.Count("Rock", 0));
        Assert.Equal(1, Exp);
        Assert.Equal("Place", tool.GetComponentInChildren<PlaceAnimation>().animation.playingName);
        // The quest controller records the tag of the placed block.
        Assert.Equal("Rock", level.quests.GetComponent<QuestEventsController>().tagPlaced);
        // A longer press does not place.
        Press(20);
        Assert.Equal(2, collector.Count("Rock", 0));
    }

    [Fact]
    public void BedIsPlacedFacingTheTapAndBecomesTheRespawnPoint()
    {
        Start();
        Equip("Bed");
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Press(2);
        Block bed = world[x, y, z + 1];
        Assert.Equal(BlockTypes.Bed, bed.type);
        // Data holds the facing, East for a bed placed against this face.
        Assert.Equal(Blocksters.MathLib.BlockFace.East, bed.data);
        // The bed's cell is saved as the spawn position.
        Assert.Equal(new Vector3(x, y, z + 1), world.persistence.Load("spawn.pos"));
    }

    [Fact]
    public void PlacingAtThePlayersFeetIsRefusedUnderASolidBlock()
    {
        Start();
        Equip("Rock", 3);
        LookDown();
        // The rock at (x, y-1, z+1) gives the face that the downward view hits, so placing targets
        // (x, y-1, z); the rock at (x, y+1, z) sits above the eye's cell.
        world[x, y - 1, z + 1] = new Block(BlockTypes.Rock);
        world[x, y + 1, z] = new Block(BlockTypes.Rock);
        Press(2);
        Assert.Equal(BlockTypes.None, world[x, y - 1, z].type);
        // Refused: nothing is placed, and all three are still held.
        Assert.Equal(3, collector.Count("Rock", 0));
        world[x, y + 1, z] = new Block(BlockTypes.None);
        Press(2);
        Assert.Equal(BlockTypes.Rock, world[x, y - 1, z].type);
    }

    [Fact]
    public void BucketScoopsWaterAndPoursItBack()
    {
        Start();
        Equip("Bucket");
        world[x, y, z + 2] = new Block(BlockTypes.Water);
        // Holding on the water scoops it up, and the bucket becomes one Water item.
        Press(45);
        Assert.Equal(BlockTypes.None, world[x, y, z + 2].type);
        Assert.Equal(1, collector.Count("Water", 0));
        Assert.Equal(0, collector.Count("Bucket", 0));
        // The Water item is already held, so 0 adds nothing and only equips it.
        Equip("Water", 0);
        // A rock behind gives a face to pour against, so the water fills z+2.
        world[x, y, z + 3] = new Block(BlockTypes.Rock);
        Press(2);
        Assert.Equal(BlockTypes.Water, world[x, y, z + 2].type);
        Assert.Equal(0, collector.Count("Water", 0));
        // Pouring turns the Water item back into a bucket.
        Assert.Equal(1, collector.Count("Bucket", 0));
    }

    [Fact]
    public void OlderSelectorBreaksOnFire1AndPlacesOnEitherWithABlockInHand()
    {
        Start();
        // With no tool equipped, the older selector handles Fire1.
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Input.Hold("Fire1", true);
        Frames(30);
        Input.Hold("Fire1", false);
        Frames(1);
        Assert.Equal(BlockTypes.None, world[x, y, z + 2].type);
        // This break gives 20 experience, unlike the single point from the pickaxe.
        Assert.Equal(20, Exp);
        Equip("Dirt", 3);
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        foreach (string button in new[] { "Fire1", "Fire2" })
        {
            // The target cell is emptied and 30 frames pass before each button, so both buttons
            // are tried on the same setup.
            world[x, y, z + 1] = new Block(BlockTypes.None);
            Frames(30);
            Input.Hold(button, true);
            Frames(2);
            Input.Hold(button, false);
            Frames(1);
            Assert.Equal(BlockTypes.Dirt, world[x, y, z + 1].type);
        }
    }

    // Placing at the player's feet jumps it up when the cell above them, found by flooring (also
    // below zero), is free; a solid one there refuses.
    [Fact]
    public void OlderSelectorPlacingAtThePlayersFeetJumpsItUp()
    {
        Start();
        Vector3 at = level.player.transform.position;
        // At -0.5 on x and z, flooring gives cell -1, while truncating would give 0.
        level.player.transform.position = new Vector3(-0.5f, at.y, -0.5f);
        // Solid where truncation would look for the cell above the feet, so the jump happens only
        // because (-1, y, -1) is checked.
        world[0, y, 0] = new Block(BlockTypes.Rock);
        Frames(5);
        Equip("Dirt", 3);
        LookDown();
        // Gives the face that the downward view hits; the dirt goes into the player's own cell at
        // (-1, y-1, -1).
        world[-1, y - 1, 0] = new Block(BlockTypes.Rock);
        var motor = level.player.GetComponent<CharacterMotor>();
        Input.Hold("Fire2", true);
        Frames(2);
        Input.Hold("Fire2", false);
        Assert.Equal(BlockTypes.Dirt, world[-1, y - 1, -1].type);
        Assert.True(motor.jumping.jumping);
    }

    [Fact]
    public void TouchSelectorBreaksUnderAHeldTouch()
    {
        // Android with multi-touch is set before loading, so the level starts with touch input.
        Application.platform = RuntimePlatform.Android;
        Input.multiTouchEnabled = true;
        Start();
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        // A stationary touch in the middle, held with the mouse button for 45 frames, breaks the
        // rock.
        Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Stationary } };
        Input.Hold("mouse 0", true);
        Frames(45);
        Assert.Equal(BlockTypes.None, world[x, y, z + 2].type);
        Input.Hold("mouse 0", false);
        Input.touches = new Touch[0];
        Frames(2);
        Equip("Dirt", 3);
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        // A touch that ends in the middle places the block in hand on the next frame.
        Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Ended } };
        Frames(1);
        Assert.Equal(BlockTypes.Dirt, world[x, y, z + 1].type);
    }

    [Fact]
    public void HandShowsTheHeldBlocksCube()
    {
        Start();
        GameObject tool = Equip("Rock");
        Mesh mesh = tool.GetComponentInChildren<HandBlock>().GetComponent<MeshFilter>().sharedMesh;
        // The rock cube's first corner takes atlas tile 3.
        Rect rock = Blocksters.Terrain.renderer.MeshBuilder.textureUv[3];
        Assert.Equal(24, mesh.vertexCount);
        Assert.Equal(new Vector2(rock.xMin, rock.yMin), mesh.uv[0]);
        // Emptying the weapon slot puts the block away before the next one is equipped.
        level.player.GetComponent<InvEquipment>().Replace(InvBaseItem.Slot.Weapon, null);
        tool = Equip("Grass");
        mesh = tool.GetComponentInChildren<HandBlock>().GetComponent<MeshFilter>().sharedMesh;
        // Corner 8 of the grass cube takes tile 1.
        Rect side = Blocksters.Terrain.renderer.MeshBuilder.textureUv[1];
        Assert.Equal(new Vector2(side.xMin, side.yMin), mesh.uv[8]);
        // With motion blur on, putting the block away keeps the cube that the next block is drawn on.
        level.settings.SendMessage("MotionBlur", true);
        level.player.GetComponent<InvEquipment>().Replace(InvBaseItem.Slot.Weapon, null);
        Frames(2);
        tool = Equip("Grass");
        Assert.False(tool.GetComponentInChildren<HandBlock>().GetComponent<MeshFilter>().sharedMesh == null);
    }

    [Fact]
    public void DropsBobAndSpinAndGoIntoTheInventoryOnlyWhenTheyFit()
    {
        Start();
        Equip("Pickaxe");
        // Collects Dirt with rising data until Collect refuses one, so no room is left.
        for (byte data = 1; collector.Collect("Dirt", data, 1); data++)
        {
        }
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Press(45);
        BlockLoot loot = Object.FindObjectOfType(typeof(BlockLoot)) as BlockLoot;
        Transform body = loot.GetComponentInChildren<LootHowering>().transform;
        // Once grounded, the drop's body bobs and spins.
        Until(() => loot.GetComponent<ItemMotor>().grounded);
        Vector3 at = body.localPosition;
        Quaternion turn = body.rotation;
        Frames(10);
        Assert.NotEqual(at, body.localPosition);
        Assert.NotEqual(turn, body.rotation);
        // The rock is not collected while the inventory is full.
        Assert.Equal(0, collector.Count("Rock", 0));
        // Frees one slot of the first storage.
        collector.storage[0].Replace(1, null);
        Vector3 stand = level.player.transform.position;
        // Eight cells away, out of reach, while the sound count is read.
        level.player.transform.position = stand + new Vector3(0, 0, -8);
        Frames(5);
        int plays = GameObject.FindWithTag("LootSounds").audio.plays;
        // Onto the drop's place at standing height: the rock is collected, the drop is destroyed
        // and one loot sound plays.
        level.player.transform.position = new Vector3(loot.transform.position.x, stand.y, loot.transform.position.z);
        Frames(3);
        Assert.Equal(1, collector.Count("Rock", 0));
        Until(() => loot == null);
        Assert.Equal(plays + 1, GameObject.FindWithTag("LootSounds").audio.plays);
    }

    // Dragged out of the inventory onto the game area, an item drops in front of the player: as
    // its loot, which comes back once it may be collected, or as a block, which stays out of reach
    // and is gone after its time, as are the particles, even with none to show.
    [Fact]
    public void ItemsDraggedOutComeBackOrDisappearAfterTheirTime()
    {
        Start();
        ((GameObject)Resources.Load("Loot/Block")).GetComponent<BlockDestroyParticle>().timeBeforeDestroy = 1;
        // These edits change the loaded prefabs, so drops and particles spawned later last 1 s;
        // detail 0 leaves no particles to show.
        var particles = ((GameObject)Resources.Load("Effects/Block Particles")).GetComponent<BlockDestroyParticle>();
        particles.detail = 0;
        particles.timeBeforeDestroy = 1;
        collector.Collect("Bullet", 0, 5);
        Drag("Bullet");
        Loot loot = Object.FindObjectOfType(typeof(Loot)) as Loot;
        // The drop's label shows the stack's count of five.
        Assert.Equal("5", loot.countLabel.text);
        Assert.Equal(0, collector.Count("Bullet", 0));
        // After 150 frames the drop is gone and all five bullets are back.
        Frames(150);
        Assert.True(loot == null);
        Assert.Equal(5, collector.Count("Bullet", 0));
        Equip("Pickaxe");
        world[x, y, z + 2] = new Block(BlockTypes.Rock);
        Press(45);
        Assert.NotNull(GameObject.Find("Block Particles(Clone)"));
        // Standing by it, the player collects the dug block's drop.
        Until(() => GameObject.Find("Block Drop(Clone)") == null);
        Assert.Equal(1, collector.Count("Rock", 0));
        // Eight cells back, so the dropped rock stays out of reach.
        level.player.transform.position += new Vector3(0, 0, -8);
        Drag("Rock");
        GameObject drop = GameObject.Find("Block Drop(Clone)");
        Assert.Equal("Rock", drop.GetComponentInChildren<ParticlesTexture>().selected);
        Assert.Equal(0, collector.Count("Rock", 0));
        Frames(55);
        // After 55 frames the rock drop is gone, and so are the particles.
        Assert.True(drop == null);
        Assert.Null(GameObject.Find("Block Particles(Clone)"));
    }

    // Drags the item's stack from its quick slot onto the middle of the game area.
    void Drag(string name)
    {
        // The index in the first storage is also the quick slot's child index.
        int index = collector.storage[0].items.FindIndex(i => i != null && i.baseItem.name == name);
        Transform slot = level.ui.transform.Find("Quick Slots").GetChild(index);
        Vector3 from = level.guiCamera.WorldToScreenPoint(slot.position);
        Input.mousePosition = from;
        Input.Hold("mouse 0", true);
        Frames(1);
        // Five steps from the slot to the middle of the screen, one frame each, then the release.
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, new Vector3(Screen.width / 2, Screen.height / 2), i / 5f);
            Frames(1);
        }
        Input.Hold("mouse 0", false);
        Frames(1);
    }

    [Fact]
    public void TappingABedSleeps()
    {
        Start();
        Equip("Pickaxe");
        // Tapping a bed with a pickaxe sleeps instead of digging.
        world[x, y, z + 2] = new Block(BlockTypes.Bed, 3);
        var health = level.player.GetComponent<PlayerHealth>();
        health.curHealth = 40;
        Press(2);
        Frames(110);
        // 110 frames after the tap, health is back to full from 40.
        Assert.Equal(health.maxHealth, health.curHealth);
    }

    [Fact]
    public void PotionRestoresWhatIsBelowItsMaximum()
    {
        Start();
        Equip("Potion", 2);
        // With a torch in hand after the potions, the drink button is still shown.
        Equip("Torch");
        var health = level.player.GetComponent<PlayerHealth>();
        var mana = level.player.GetComponent<PlayerMana>();
        GameObject drink = level.ui.transform.Find("Tools HUD/Drink Button").gameObject;
        Assert.True(drink.activeInHierarchy);
        // At full health and mana the drink is refused, and no potion is used.
        drink.SendMessage("OnClick");
        Assert.Equal(2, collector.Count("Potion", 0));
        // Past the spawn's grace time, when health may change.
        health.hittable = true;
        health.curHealth = 50;
        mana.curMana = 60;
        drink.SendMessage("OnClick");
        // Each rises by 30 here, 50 to 80 and 60 to 90, and one potion is used.
        Assert.Equal(80, health.curHealth);
        Assert.Equal(90, mana.curMana);
        Assert.Equal(1, collector.Count("Potion", 0));
    }

    [Fact]
    public void TeleportScrollFadesShakesAndRespawnsThePlayerAfterTwoSeconds()
    {
        Start();
        Equip("Teleport Scroll");
        Vector3 spawn = level.player.transform.position;
        // Twenty cells from the spawn on x and z.
        level.player.transform.position = spawn + new Vector3(20, 0, 20);
        Frames(5);
        level.ui.transform.Find("Tools HUD/Teleport Button").gameObject.SendMessage("OnClick");
        Frames(90);
        GUITexture fade = GameObject.FindWithTag("Fade").guiTexture;
        Assert.True(fade.color.a > 0.8f);
        Assert.True(level.playerHud.GetComponent<GUIShaking>().shake);
        // After 90 frames, faded and shaking, the player is still at 0.5 + 20 = 20.5.
        Assert.Equal(20.5f, level.player.transform.position.x);
        Frames(20);
        // Twenty frames later the player is back at the spawn on x and z.
        Assert.Equal(spawn.x, level.player.transform.position.x);
        Assert.Equal(spawn.z, level.player.transform.position.z);
        Frames(110);
        // After another 110 frames the fade lifts, the shaking stops and the scroll is used up.
        Assert.True(fade.color.a < 0.9f);
        Assert.False(level.playerHud.GetComponent<GUIShaking>().shake);
        Assert.Equal(0, collector.Count("Teleport Scroll", 0));
    }

    [Fact]
    public void TorchLightsWhileHeldBurnsItemsAndGoesOutInWater()
    {
        Start();
        ((GameObject)Resources.Load("Tools/Torch")).GetComponent<HandTorch>().torchEvery = 1;
        // The prefab's torchEvery is set to 1, so one of the three torches burns within the test.
        GameObject tool = Equip("Torch", 3);
        Material ground = level.terrain.GetComponent<AtlasLoader>().material;
        GameObject fire = tool.GetComponent<HandTorch>().fire;
        // Holding the torch sets the terrain material's torch intensity to 12.
        Assert.Equal(12f, ground.GetFloat("_TorchIntensity"));
        Assert.True(fire.activeInHierarchy);
        Animation animation = tool.GetComponent<HandTorch>().handTool.animation;
        // Flame plays alongside Idle, and walking swaps Idle for Walk.
        Assert.True(animation.IsPlaying("Flame") && animation.IsPlaying("Idle"));
        Input.SetAxis("Vertical", 1);
        Frames(5);
        Input.SetAxis("Vertical", 0);
        Assert.True(animation.IsPlaying("Flame") && animation.IsPlaying("Walk"));
        Frames(50);
        Assert.Equal(2, collector.Count("Torch", 0));
        // Water in the eye's cell and the cells above and below puts the fire out; clearing them
        // lights it again.
        for (int dy = -1; dy <= 1; dy++)
            world[x, y + dy, z] = new Block(BlockTypes.Water);
        Until(() => !fire.activeInHierarchy);
        for (int dy = -1; dy <= 1; dy++)
            world[x, y + dy, z] = new Block(BlockTypes.None);
        Until(() => fire.activeInHierarchy);
    }
}
