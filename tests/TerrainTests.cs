// The terrain through the levels: chunks stream around the player and are pooled, writes are
// redrawn and kept, bodies collide with the voxels, the atlas and texture scripts, the HUD, the
// log and the main-thread jobs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Blocksters.Logger;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.collider;
using Blocksters.Terrain.renderer;
using UnityEngine;
using Xunit;

public class TerrainTests : Play
{
    /// <summary>
    /// Keeps the last TerrainColliderHit message sent to its object, so a test can read which cell
    /// a body touched.
    /// </summary>
    class Hits : MonoBehaviour
    {
        public TerrainColliderHit last;

        void OnTerrainColliderHit(TerrainColliderHit hit)
        {
            last = hit;
        }
    }

    /// <summary>
    /// Set by Level; World asks it for the world on each use, so after a reload it gives the new
    /// level's world.
    /// </summary>
    TerrainLoader terrain;

    IWorld World
    {
        get { return terrain.getWorld(); }
    }

    public override void Dispose()
    {
        // GlobalPersistence is static and outlives the test, so it is cleared for the next test to
        // choose its own.
        TerrainLoader.GlobalPersistence = null;
        base.Dispose();
    }

    // Loads the level with radii of 8 and waits for the chunks around the player. The play level
    // uses the world "World", whose ground is at 26 around the origin, where the player starts.
    void Level(string name, int chunks = 8, Action before = null)
    {
        // A persistence set beforehand is kept, which is how a test loads a saved folder instead
        // of the in-memory world.
        if (name == "PlayingMobile" && TerrainLoader.GlobalPersistence == null)
            TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("World");
        Load(name);
        terrain = Scenes.Current.terrain;
        terrain.horDistance = terrain.verDistance = 8;
        // Pins the menu camera's start positions to its current position, so the chunks stream
        // around a fixed point.
        if (name == "Menu")
            Camera.main.GetComponent<MenuStartPosition>().startPosition = new[] { Camera.main.transform.position };
        // Runs after loading but before the first frame, so it can switch off components before
        // they move the player.
        before?.Invoke();
        // The chunk distance preferences set the radii at Start.
        Frames(1);
        terrain.ApplyHorDistance(8);
        terrain.ApplyVerDistance(8);
        // Waits for exactly that many active chunk objects, so the count a test passes must match
        // the level.
        Until(() => Chunks().Count(c => c.activeSelf) == chunks);
    }

    List<GameObject> Chunks()
    {
        // Every child with a ChunkLoader is counted, inactive pooled objects included.
        return terrain.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.GetComponent<ChunkLoader>() != null).ToList();
    }

    static GameObject Chunk(int x, int y, int z)
    {
        // Live chunk objects are named after their origin; GameObject.Find skips inactive objects,
        // so a pooled chunk is not found.
        return GameObject.Find("Terrain/Chunk (" + x + ", " + y + ", " + z + ")");
    }

    static GameObject Bed(GameObject chunk)
    {
        // The bed model is spawned as a child of its chunk; a missing chunk gives null rather than
        // throwing.
        Transform bed = chunk == null ? null : chunk.transform.Find("Bed(Clone)");
        return bed == null ? null : bed.gameObject;
    }

    static int Vertices(GameObject chunk)
    {
        return chunk.GetComponent<MeshFilter>().sharedMesh.vertexCount;
    }

    [Theory]
    [InlineData("Menu", 4, 32)]
    [InlineData("PlayingMobile", 8, 0)]
    public void LevelStreamsChunksAroundThePlayerAndPoolsThoseBeyondTheMaxRadius(string level, int near, int y0)
    {
        // In the Menu four chunks are near and the tested chunks sit at y 32; in the play level
        // eight are near and they sit at y 0.
        Level(level, near);
        Assert.Contains("Log: Seed is " + (level == "Menu" ? "Menu" : "World"), Log);
        Assert.NotNull(Chunk(-32, y0, -32));

        terrain.ApplyHorDistance(12);
        terrain.ApplyVerDistance(60);
        // The max radius is the min plus 16 on each axis: 12 becomes 28 and 60 becomes 76.
        Assert.Equal(new Vector3i(12, 60, 12), World.MinVisibleRadius);
        Assert.Equal(new Vector3i(28, 76, 28), World.MaxVisibleRadius);
        Until(() => Chunk(0, y0 + 64, 0) != null && Chunk(0, 0, 0) != null);
        Assert.True(Vertices(Chunk(0, 0, 0)) > 0);
        // The cell (5, y0+70, 5) lies in the chunk at y0+64 at offset (5, 6, 5), and its bed sits
        // at that offset plus half a cell, (5.5, 6.5, 5.5).
        World[5, y0 + 70, 5] = new Block(BlockTypes.Bed);
        Until(() => Bed(Chunk(0, y0 + 64, 0)) != null);
        Assert.Equal(new Vector3(5.5f, 6.5f, 5.5f), Bed(Chunk(0, y0 + 64, 0)).transform.localPosition);
        // Waits until no chunk work is pending and each world chunk has an active object, so made
        // counts the objects after the radii grew.
        Until(() => World.Pending() == 0 && Chunks().Count(c => c.activeSelf) == World.ChunkCount);
        int made = Chunks().Count;

        // Past the max radius of 24 the chunk is dropped, saved and its object pooled; it comes
        // back on a pooled object, with its bed.
        terrain.ApplyVerDistance(8);
        Until(() => Chunk(0, y0 + 64, 0) == null && World.Pending() == 0 && Chunks().Count(c => c.activeSelf) == World.ChunkCount);
        // A pooled object is inactive and named plain Chunk.
        Assert.Contains(Chunks(), c => !c.activeSelf && c.name == "Chunk");
        terrain.ApplyVerDistance(60);
        Until(() => Bed(Chunk(0, y0 + 64, 0)) != null);
        // An unchanged object count shows that the returning chunk took a pooled object instead of
        // a new one.
        Assert.Equal(made, Chunks().Count);
        NoErrors();
    }

    [Fact]
    public void TurnedModelIsRebuiltOnceAndKeptOnLaterRedraws()
    {
        Level("PlayingMobile");
        GameObject chunk = Chunk(0, 32, 0);
        // Data 2 turns the bed to 90 degrees and data 3 to 270.
        World[5, 50, 5] = new Block(BlockTypes.Bed, 2);
        Until(() => Bed(chunk) != null);
        Assert.Equal(90f, Bed(chunk).transform.eulerAngles.y, 3);
        World[5, 50, 5] = new Block(BlockTypes.Bed, 3);
        Until(() => Bed(chunk) != null && Mathf.Abs(Bed(chunk).transform.eulerAngles.y - 270f) < 0.01f);
        GameObject turned = Bed(chunk);
        int drawn = Vertices(chunk);
        // A lone rock elsewhere in the same chunk forces a redraw that adds 24 vertices, the
        // vertex count of one cube.
        World[9, 50, 9] = new Block(BlockTypes.Rock);
        Until(() => Vertices(chunk) == drawn + 24);
        Frames(3);
        // The same bed object survives that redraw instead of being destroyed and spawned again.
        Assert.True(turned != null && Bed(chunk) == turned);
    }

    [Fact]
    public void BlockWrittenThroughTheWorldIsRedrawnAndReadBackAfterSave()
    {
        var folder = new DirectoryInfo(Path.Combine(Data, "world"));
        // Create starts a new world in the folder; the constructor used at the reload opens the
        // saved one.
        TerrainLoader.GlobalPersistence = FSWorldPersistence.Create(folder, "World");
        Level("PlayingMobile");
        int drawn = Vertices(Chunk(0, 32, 0));
        World[5, 50, 5] = new Block(BlockTypes.Rock);
        Until(() => Vertices(Chunk(0, 32, 0)) == drawn + 24);
        // Save writes the changed chunk, so the reloaded level reads the rock back and draws the
        // same vertex count.
        terrain.Save();

        TerrainLoader.GlobalPersistence = new FSWorldPersistence(folder);
        Level("PlayingMobile");
        Assert.Equal(BlockTypes.Rock, World[5, 50, 5].type);
        Assert.Equal(drawn + 24, Vertices(Chunk(0, 32, 0)));
    }

    [Fact]
    public void PlayerLandsOnTheVoxelsAndIsStoppedByAWall()
    {
        // It falls once the ground is there.
        GameObject player = null;
        // The motor stays off until the before step ends, and Hits is added to the player while it
        // is off.
        Level("PlayingMobile", 8, () => (player = Scenes.Current.player).GetComponent<CharacterMotor>().enabled = false);
        var hits = player.AddComponent<Hits>();
        player.GetComponent<CharacterMotor>().enabled = true;
        Until(() => player.GetComponent<CharacterMotor>().grounded);
        // Standing on the ground, the player's position is 0.9 above 26, and the hit reports the
        // cell below, at y 25.
        Assert.Equal(26.9f, player.transform.position.y, 2);
        Assert.Equal(25, hits.last.y);

        // A wall of three rock cells at x 2, from y 26 to 28, in the player's path.
        for (int y = 26; y < 29; y++)
            World[2, y, 0] = new Block(BlockTypes.Rock);
        CollisionFlags flags = player.GetComponent<EllipseCharacterController>().Move(new Vector3(3, 0, 0));
        Assert.Equal(CollisionFlags.Sides, flags & CollisionFlags.Sides);
        // The move of 3 along x stops 0.4 before the wall's face at x 2, and the hit reports the
        // wall's cell.
        Assert.Equal(1.6f, player.transform.position.x, 2);
        Assert.Equal(2, hits.last.x);
    }

    [Fact]
    public void DroppedItemFallsToRestOnTheGroundAndFloatsInWater()
    {
        Level("PlayingMobile");
        // A water column at x 4 from y 26 to 31; the wet item starts inside it and the dry one
        // above bare ground.
        for (int y = 26; y < 32; y++)
            World[4, y, 0] = new Block(BlockTypes.Water);
        ItemMotor dry = Item(new Vector3(-3.5f, 30f, 0.5f)), wet = Item(new Vector3(4.5f, 28.5f, 0.5f));
        Frames(100);
        Assert.True(dry.grounded);
        Assert.Equal(Vector3.zero, dry.velocity);
        // The dry item rests at 26.25, which is the ground at 26 plus its 0.25 radius.
        Assert.Equal(26.25f, dry.transform.position.y, 2);
        Assert.False(wet.grounded);
        Assert.True(wet.transform.position.y > 28.6f);
    }

    static ItemMotor Item(Vector3 at)
    {
        var item = new GameObject("Item").AddComponent<ItemMotor>();
        item.GetComponent<AABBCharacterController>().eRadius = Vector3.one * 0.25f;
        item.transform.position = at;
        return item;
    }

    [Fact]
    public void ColliderWindowStaysOnTheSolidCellsAroundThePlayer()
    {
        // At (2, 3, 2) the window's corner is the origin.
        Level("PlayingMobile", 8, () => {
            Still();
            Scenes.Current.player.transform.position = new Vector3(2, 3, 2);
        });
        // The cleared cell lies inside the window, so its collider must be switched off for the
        // count to reach 96.
        World[1, 2, 1] = new Block(BlockTypes.None);
        // 96 is 4 x 6 x 4, every cell of the window, so each holds a collider that matches the
        // terrain.
        Until(() => Fitting(new Vector3i(0, 0, 0)) == 96 && !World[1, 2, 1].IsSolid);
        // The corner is the player's cell less 2, 3 and 2: (12.5, 28, 2.5) gives (10, 25, 0).
        Scenes.Current.player.transform.position = new Vector3(12.5f, 28f, 2.5f);
        Frames(2);
        Assert.Equal(96, Fitting(new Vector3i(10, 25, 0)));
    }

    [Fact]
    public void HudAndSettingsTakeClicksAtTheBottomOfAShaftDugAtTheSpawn()
    {
        Level("PlayingMobile", 8, Still);
        // Clears the origin column from y 25 down to -1, and the player is put at its bottom.
        for (int y = -1; y < 26; y++)
            World[0, y, 0] = new Block(BlockTypes.None);
        Scenes.Current.player.transform.position = new Vector3(0.5f, -1.1f, 0.5f);
        // The collider window must have settled around the new place before the clicks.
        Until(() => Fitting(new Vector3i(-2, -4, -2)) == 96);
        var inventory = Scenes.Current.settings.GetComponent<Inventory>();
        // The NPC's quest offer that opens a new game is closed first.
        Scenes.Current.settings.SendMessage("GameMode");
        // A press on the first function button through the GUI camera opens the inventory.
        PressAt(Scenes.Current.guiCamera, inventory.functionButtons[0].transform);
        Assert.True(inventory.inventoryGameObject.activeSelf);
        Scenes.Current.settings.SendMessage("MainSettings");
        PressAt(Scenes.Current.settingsCamera, UI("Settings Tabs/Misc").transform);
        Assert.True(UI("Misc Page").activeSelf);
    }

    // Keeps the player where the test puts it: no motor, spawn or saved place moves it.
    static void Still()
    {
        Scenes.Current.player.GetComponent<CharacterMotor>().enabled = false;
        Scenes.Current.player.GetComponent<TerrainAwareSpawner>().enabled = false;
        Scenes.Current.player.GetComponent<PlayerStateSave>().enabled = false;
    }

    // How many cells of the 4x6x4 window from corner hold a collider, enabled just if it is solid.
    int Fitting(Vector3i corner)
    {
        // Inactive colliders are included so that a switched-off box still counts when its cell is
        // air; triggers are left out.
        var boxes = GameObject.Find("TerrainColliderLoader").GetComponentsInChildren<BoxCollider>(true).Where(b => !b.isTrigger);
        return boxes.Where(b => {
            Vector3 p = b.transform.position - new Vector3(corner.X, corner.Y, corner.Z);
            // A box counts when it is inside the window and enabled exactly when its cell is
            // solid; Distinct counts each position once, so the total is at most 96.
            return p.x >= 0 && p.x < 4 && p.y >= 0 && p.y < 6 && p.z >= 0 && p.z < 4 &&
                b.enabled == World[(int)b.transform.position.x, (int)b.transform.position.y, (int)b.transform.position.z].IsSolid;
        }).Select(b => b.transform.position).Distinct().Count();
    }

    [Fact]
    public void RayCastForSolidIsTrueExactlyWhenASolidCellLiesOnTheSegment()
    {
        Level("PlayingMobile");
        World[5, 40, 5] = new Block(BlockTypes.Rock);
        // The segments run through cell centers; this one crosses the rock at (5, 40, 5) along x.
        Assert.True(terrain.RayCastForSolid(new Vector3(0.5f, 40.5f, 5.5f), new Vector3(9.5f, 40.5f, 5.5f)));
        // A diagonal whose midpoint is (5.5, 40.5, 5.5), the rock's center.
        Assert.True(terrain.RayCastForSolid(new Vector3(9.5f, 44.5f, 1.5f), new Vector3(1.5f, 36.5f, 9.5f)));
        // Ends at x 4.5, a cell short of the rock.
        Assert.False(terrain.RayCastForSolid(new Vector3(0.5f, 40.5f, 5.5f), new Vector3(4.5f, 40.5f, 5.5f)));
        // One cell above the rock, through air only.
        Assert.False(terrain.RayCastForSolid(new Vector3(0.5f, 41.5f, 5.5f), new Vector3(9.5f, 41.5f, 5.5f)));
        // Straight down at the origin from 40.5 to 20.5, through the ground.
        Assert.True(terrain.RayCastForSolid(new Vector3(0.5f, 40.5f, 0.5f), new Vector3(0.5f, 20.5f, 0.5f)));
    }

    [Fact]
    public void AtlasTableDrawsBlockCubesAndTheTextureScriptsSetTheirProperties()
    {
        // A 2x4 texture written into the data folder before loading; the theme's texture height of
        // 4 later shows it was read.
        File.WriteAllBytes(Path.Combine(Data, "textures.png"), new Texture2D(2, 4).EncodeToPNG());
        Level("PlayingMobile");
        Rect[] uv = MeshBuilder.textureUv;
        // 256 tiles of 1/16 a side, each inset by 0.003125 on every edge: tile 17, at column 1 and
        // row 1, starts at 0.0625 + 0.003125 and is 0.0625 - 2 x 0.003125 = 0.05625 wide.
        Assert.Equal(256, uv.Length);
        Assert.Equal(0.05625f, uv[17].width, 6);
        Assert.Equal(0.0625f + 0.003125f, uv[17].x, 6);
        Assert.Equal(0.0625f + 0.003125f, uv[17].y, 6);
        Assert.Equal(new Vector4(0.05625f, 0.05625f, 0, 0), Scenes.terrainMaterial.GetVector("_TextureSize"));

        var particle = Cube("Particle").AddComponent<ParticlesTexture>();
        particle.materials = new[] { Scenes.terrainMaterial };
        // The particle takes a Block and the hand takes a BlockTypes under the same message name.
        particle.SendMessage("SelectBlock", new Block(BlockTypes.Grass));
        var hand = Cube("Hand").AddComponent<HandBlock>();
        hand.cubeMesh = new Mesh();
        hand.blur = hand.gameObject.AddComponent<MotionBlur>();
        hand.materials = new[] { Scenes.terrainMaterial };
        hand.SendMessage("SelectBlock", BlockTypes.Grass);
        foreach (Component cube in new Component[] { particle, hand })
        {
            Mesh mesh = cube.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(24, mesh.vertexCount);
            // The grass cube's faces take their corners from atlas tiles 0, 1 and 2.
            Assert.Equal(new Vector2(uv[0].xMin, uv[0].yMax), mesh.uv[1]);
            Assert.Equal(new Vector2(uv[2].xMax, uv[2].yMax), mesh.uv[6]);
            Assert.Equal(new Vector2(uv[1].xMin, uv[1].yMin), mesh.uv[13]);
            Assert.Same(Scenes.terrainMaterial, cube.GetComponent<MeshRenderer>().material);
        }

        var mip = (Texture2D)Scenes.terrainMaterial.GetTexture("_MipMap");
        Assert.Equal(256, mip.width);
        Assert.Equal(TextureWrapMode.Repeat, mip.wrapMode);
        var water = Find<WaterBrain>("Terrain/Water");
        // The caustic frame index is the time times ten, modulo 2, so two textures alternate every
        // tenth of a second; at 0.35 s the index is 3 % 2 = 1.
        Assert.Same(water.caustics[(int)(Time.time * 10) % 2], Scenes.waterMaterial.GetTexture("_Caustics"));
        // _WaveScale4 is _WaveScale multiplied by (1, 1, 0.4, 0.45).
        Assert.Equal(new Vector4(1, 1, 0.4f, 0.45f) * Scenes.waterMaterial.GetFloat("_WaveScale"), Scenes.waterMaterial.GetVector("_WaveScale4"));
        Assert.Equal(4, Find<ThemeManager>("Terrain").texture.height);
    }

    static GameObject Cube(string name)
    {
        var cube = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        cube.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        return cube;
    }

    [Fact]
    public void HudShowsTheRateChunksHeapAndPositionAndTerrainLogLinesReachTheConsole()
    {
        LogManager.Configure(null);
        Level("PlayingMobile");
        Frames(10);
        var label = Find<UILabel>("UI Root/FPS");
        // Four lines: frame rate, active chunk count, heap size in MB or KB, and the integer
        // position.
        string[] lines = label.text.Split('\n');
        Assert.Equal("50.00 FPS", lines[0]);
        Assert.Equal("8 Chunks", lines[1]);
        Assert.Matches(@"^[\d.]+ (MB|KB)$", lines[2]);
        Assert.Matches(@"^\(-?\d+, -?\d+, -?\d+\)$", lines[3]);
        Assert.Equal(Color.green, label.color);

        // A handler that throws on each chunk load, so that its failure is logged.
        World.ChunkLoadedEvent += chunk => throw new InvalidOperationException("no redraw");
        World[5, 50, 5] = new Block(BlockTypes.Rock);
        // The error names the chunk origin (0, 32, 0), which holds the written cell (5, 50, 5),
        // followed by the exception's type and message.
        Until(() => Log.Any(l => l.StartsWith("Error: ChunkLoadedEvent handler for (0, 32, 0): System.InvalidOperationException: no redraw")));
    }

    [Fact]
    public void JobsFromAnotherThreadRunOnTheMainThreadOnePerFrame()
    {
        Load("Exit");
        // A worker on an otherwise empty level, given one frame to start before any jobs are sent.
        var worker = new GameObject("Worker").AddComponent<FGWorker>();
        Frames(1);
        Thread main = Thread.CurrentThread;
        var ran = new List<int>();
        var other = new Thread(() => {
            // Each job records the frame it ran in, or -1 if it ran off the main thread.
            for (int i = 0; i < 3; i++)
                worker.submit(() => ran.Add(Thread.CurrentThread == main ? Time.frameCount : -1));
        });
        other.Start();
        // All three jobs are queued before any frame runs.
        other.Join();
        int frame = Time.frameCount;
        Frames(3);
        // Submitted on the main thread, this job runs at once, so it is already in the list
        // without another frame.
        worker.submit(() => ran.Add(0));
        // One queued job runs per frame, so the three land in the three frames after frame.
        Assert.Equal(new[] { frame + 1, frame + 2, frame + 3, 0 }, ran);
    }

    class Slow : MonoBehaviour
    {
        public int calls;

        void Work(int n)
        {
            // 5 ms per call, so only a few calls fit into one frame of the dispatcher.
            Thread.Sleep(5);
            calls++;
        }
    }

    [Fact]
    public void DispatcherStopsEachFrameAfterItsLatency()
    {
        var slow = new GameObject("Slow").AddComponent<Slow>();
        var dispatcher = new GameObject("Dispatcher").AddComponent<MessageDispatcher>();
        for (int i = 0; i < 10; i++)
            dispatcher.Send("Slow", "Work", null, i);
        Frames(1);
        // The first frame runs some of the ten calls but not all; five more frames finish the
        // rest.
        Assert.InRange(slow.calls, 1, 5);
        Frames(5);
        Assert.Equal(10, slow.calls);
    }

    /// <summary>
    /// 512 longs make 4096 bytes, so a copy into the queue is slow enough to be seen half written.
    /// </summary>
    [InlineArray(512)]
    struct Page
    {
        /// <summary>
        /// The single element that the attribute repeats 512 times.
        /// </summary>
        long first;
    }

    [Fact]
    public void QueueHandsOverWholeValuesBetweenThreads()
    {
        // Built with 2, it still takes five values and counts four after one dequeue.
        var counted = new LocklessQueue<int>(2);
        for (int i = 0; i < 5; i++)
            counted.Enqueue(i);
        counted.Dequeue();
        Assert.Equal(4, counted.count());
        // For up to half a second, each value is put only once the reader waits for it, so the
        // reader takes it as soon as it is counted; a large value is slow to store, so a reader
        // that sees the count first finds it unwritten.
        var queue = new LocklessQueue<Page>(10);
        int taken = 0;
        long end = Environment.TickCount64 + 500;
        var writer = new Thread(() => {
            for (int i = 1; i <= 1000 && Environment.TickCount64 < end; i++)
            {
                // Every element holds i, so the first and last show whether the copy was torn.
                Page page = default;
                ((Span<long>)page).Fill(i);
                queue.Enqueue(page);
                // Spins until the reader has taken value i, so the queue holds one value at a
                // time.
                while (Volatile.Read(ref taken) < i && Environment.TickCount64 < end)
                {
                }
            }
        });
        writer.Start();
        for (int got = 1; got <= 1000 && Environment.TickCount64 < end; )
        {
            // Busy-waits for the count, then dequeues straight away.
            if (queue.count() == 0)
                continue;
            Page page = queue.Dequeue();
            Assert.Equal(got, page[0]);
            Assert.Equal(got, page[511]);
            // Publishes the taken count to the writer's spin.
            Volatile.Write(ref taken, got++);
        }
        writer.Join();
    }
}
