// The creatures of the play level: spawner blocks and MOBManagement's spawn rules, the behaviour
// trees of the hostile, passive and flying creatures, the older chase and bite scripts, and the
// creature sounds. They play on a floor of rock laid over the sea around the player.
using System.Linq;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

public class CreatureTests : Play
{
    /// <summary>
    /// Set by each Arena call; the helpers and the assertions read world and health from here.
    /// </summary>
    Scenes.Level level;
    IWorld world;
    PlayerHealth health;

    /// <summary>
    /// Arena may install a static persistence for the Exploring mode, so it is cleared here to keep
    /// it out of the next test.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        TerrainLoader.GlobalPersistence = null;
    }

    // The level with its clock held at the hour and the player on a floor (cells -12..12 at y 20)
    // over the sea, hittable as it is ten seconds in.
    void Arena(float hour, bool exploring = false)
    {
        // The persistence is installed before Load, which comes next, so it is already in place
        // when the scene starts.
        if (exploring)
        {
            var persistence = new MemoryWorldPersistence("Menu");
            persistence.Save("mode", "Exploring");
            TerrainLoader.GlobalPersistence = persistence;
        }
        Load("PlayingMobile");
        level = Scenes.Current;
        // Waits for the world and for the terrain at height 0 under all four corners of the floor.
        // With x = -12 the checks are (-12,0,-12) and (-12,0,12); with x = 12 they are (12,0,12)
        // and (12,0,-12). The floor is only written after that terrain is there.
        Until(() => (world = level.terrain.getWorld()) != null && new[] { -12, 12 }.All(x => world[x, 0, x].IsSolid && world[x, 0, -x].IsSolid));
        for (int x = -12; x <= 12; x++)
            for (int z = -12; z <= 12; z++)
                world[x, 20, z] = new Block(BlockTypes.Rock);
        DayTimeManager day = level.mobManagement.timeManager;
        // A cycle of a million minutes keeps the hour almost still for a whole test. dayStart is a
        // fraction of the day, so hour 22 gives 22/24, about 0.917.
        day.dayCycleInMinutes = 1e6f;
        day.dayStart = hour / 24f;
        // The centre of cell (0,21,0), which stands on the floor cell (0,20,0).
        level.player.transform.position = new Vector3(0.5f, 21.5f, 0.5f);
        health = level.player.GetComponent<PlayerHealth>();
        Frames(2);
        // In exploring mode the player is not hittable.
        health.hittable = !exploring;
    }

    // A creature made from the level's prefab (0 zombie, 1 sheep, 2 fish), facing +z.
    GameObject Creature(int mob, float x, float y, float z)
    {
        return (GameObject)UnityEngine.Object.Instantiate(level.creatures[mob], new Vector3(x, y, z), Quaternion.identity);
    }

    // Asks for a spawn the way a chunk's spawner does; gives the creatures made.
    GameObject[] TrySpawn(int mob, int x, int y, int z)
    {
        Transform mobs = level.mobs.transform;
        int before = mobs.childCount;
        level.mobs.SendMessage("TrySpawn", new MOBManagement.SpawnParams { spawnerPos = new Vector3i(x, y, z), mobId = mob });
        // Assumes new creatures are added after the existing children of mobs. If there were 3
        // children before and 4 after, Range(3, 1) picks only child 3.
        return Enumerable.Range(before, mobs.childCount - before).Select(i => mobs.GetChild(i).gameObject).ToArray();
    }

    /// <summary>
    /// The block cell that holds the creature's position. FloorToInt rounds down, so y 21.5 gives
    /// 21 and x -0.3 gives -1.
    /// </summary>
    static Vector3i Cell(GameObject go)
    {
        Vector3 p = go.transform.position;
        return new Vector3i(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), Mathf.FloorToInt(p.z));
    }

    /// <summary>
    /// Vector3 is a struct, so zeroing y here leaves the caller's vectors unchanged. For example,
    /// (3,5,4) and (0,0,0) give 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b)
    {
        a.y = b.y = 0;
        return Vector3.Distance(a, b);
    }

    [Fact]
    public void SpawnerBlockGetsItsCreatureOnTheGroundAndADroppedChunkTakesIt()
    {
        Arena(22);
        // The spawner sits on the floor and carries 0; the creature that appears is a zombie.
        world[3, 20, 3] = new Block(BlockTypes.Spawner, 0);
        GameObject zombie = null;
        Until(() => (zombie = GameObject.Find("Zombie(Clone)")) != null);
        Assert.Same(level.mobs.transform, zombie.transform.parent);
        Vector3i cell = Cell(zombie);
        // Cell y 21 is the cell just above the floor. The x and z ranges are within 5 of the
        // spawner's 3.
        Assert.Equal(21, cell.Y);
        Assert.InRange(cell.X, -2, 8);
        Assert.InRange(cell.Z, -2, 8);
        // After the player moves 400 units along x, the test waits until the zombie has been
        // destroyed. Unity's == reports null once that happens.
        level.player.transform.position = new Vector3(400.5f, 21.5f, 0.5f);
        Until(() => zombie == null);
    }

    [Fact]
    public void TrySpawnKeepsTheHoursTheCountAndTheDistanceLogsUnknownIdsAndPrunesTheDead()
    {
        Arena(22);
        // Each row is (mob id, hour, creatures expected). In these rows the zombie comes at 22 and
        // 3 but not at noon, and the sheep comes at noon but not at 22.
        var hours = new[] { (0, 22f, 1), (0, 3f, 1), (0, 12f, 0), (1, 12f, 1), (1, 22f, 0) };
        for (int i = 0; i < hours.Length; i++)
        {
            level.mobManagement.timeManager.dayStart = hours[i].Item2 / 24f;
            Frames(1);
            // Each row uses its own spawner x, which is -6, -4, -2, 0 and then 2.
            Assert.Equal(hours[i].Item3, TrySpawn(hours[i].Item1, -6 + 2 * i, 20, -6).Length);
        }
        Assert.Empty(TrySpawn(1, 3, 20, 40));
        Assert.Empty(TrySpawn(7, 3, 20, 3));
        Assert.Contains("Warning: Trying to spawn non existant mob id 7", Log);
        // Two more zombies come near (3,20,3). The third request after them gives none.
        GameObject[] zombies = TrySpawn(0, 3, 20, 3).Concat(TrySpawn(0, 3, 20, 3)).ToArray();
        Assert.Equal(2, zombies.Length);
        Assert.Empty(TrySpawn(0, 3, 20, 3));
        UnityEngine.Object.Destroy(zombies[0]);
        Frames(1);
        // A destroyed zombie does not free a place at once. A request made after a further 201
        // frames does get one.
        Assert.Empty(TrySpawn(0, 3, 20, 3));
        Frames(201);
        Assert.Single(TrySpawn(0, 3, 20, 3));
    }

    [Fact]
    public void EachKindSpawnsInItsCellOrNotAtAll()
    {
        Arena(12);
        MOBManagement.MobSpec fish = level.mobManagement.mobs[2];
        // A spawner under the sea: no ground within reach, water and its surface.
        fish.spawnStrategy = MOBManagement.SpawnStrategy.Terrestrial;
        Assert.Empty(TrySpawn(2, 3, 14, 3));
        fish.spawnStrategy = MOBManagement.SpawnStrategy.Aquatic;
        Vector3i cell = Cell(TrySpawn(2, 3, 14, 3).Single());
        Assert.True(world[cell.X, cell.Y, cell.Z].IsLiquid);
        fish.spawnStrategy = MOBManagement.SpawnStrategy.WaterSurface;
        cell = Cell(TrySpawn(2, 3, 14, 3).Single());
        // WaterSurface puts the fish in a cell that is neither liquid nor solid, with liquid
        // directly below it.
        Assert.False(world[cell.X, cell.Y, cell.Z].IsLiquid || world[cell.X, cell.Y, cell.Z].IsSolid);
        Assert.True(world[cell.X, cell.Y - 1, cell.Z].IsLiquid);
        Assert.InRange(cell.X, -2, 8);
    }

    [Fact]
    public void HostileCreatureWandersThenSeeksThePlayerAndAttacksItOnlyInTheOpen()
    {
        Arena(12);
        level.player.transform.position = new Vector3(10.5f, 21.5f, 0.5f);
        GameObject zombie = Creature(0, -8.5f, 21.5f, 0.5f);
        Frames(25);
        Vector3 at = zombie.transform.position;
        // The player is 19 units away, and the zombie still moves more than 0.2 horizontally in 25
        // frames.
        Assert.True(Flat(at, new Vector3(-8.5f, 0, 0.5f)) > 0.2f);
        // The player comes near, behind a wall three blocks high.
        int wx = Mathf.FloorToInt(at.x) + 3, wz = Mathf.FloorToInt(at.z);
        for (int y = 21; y <= 23; y++)
            for (int z = wz - 3; z <= wz + 3; z++)
                world[wx, y, z] = new Block(BlockTypes.Rock);
        level.player.transform.position = new Vector3(wx + 1.5f, 21.5f, wz + 0.5f);
        Frames(150);
        Vector3 toPlayer = level.player.transform.position - zombie.transform.position;
        toPlayer.y = 0;
        // A dot product above 0.9 means the zombie faces the player to within about 26 degrees. It
        // is close but has not struck through the wall.
        Assert.True(Vector3.Dot(zombie.transform.forward, toPlayer.normalized) > 0.9f);
        Assert.True(toPlayer.magnitude < 3f);
        Assert.Equal(100f, health.curHealth);
        for (int y = 21; y <= 23; y++)
            for (int z = wz - 3; z <= wz + 3; z++)
                world[wx, y, z] = new Block(BlockTypes.None);
        Frames(40);
        // Allows for one blow of about ten once the wall is gone, plus a small amount of health
        // regained.
        Assert.InRange(health.curHealth, 89.9f, 90.3f);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DeadCreatureGoesWithItsEffectAndGivesExperienceOutsideExploringWhereNoneSpawn(bool exploring)
    {
        Arena(22, exploring);
        // In exploring mode the request at the spawner gives nothing.
        Assert.Equal(exploring ? 0 : 1, TrySpawn(0, 3, 20, 3).Length);
        Experience experience = level.player.GetComponent<Experience>();
        int before = experience.curExp;
        GameObject zombie = Creature(0, 4.5f, 21.5f, 4.5f);
        Frames(5);
        Vector3 at = zombie.transform.position;
        // A blow as the weapons give; the tree sees it at its next tick, ten a second.
        zombie.GetComponent<Health>().AddjustCurrentHealth(-200);
        Frames(6);
        Assert.True(zombie == null);
        // Only outside exploring does the kill add 20 experience.
        Assert.Equal(before + (exploring ? 0 : 20), experience.curExp);
        GameObject effect = GameObject.Find("Creature Die Effect(Clone)");
        // The effect appears at about half a unit above the place where the zombie stood before
        // the blow.
        Assert.True(Vector3.Distance(at + new Vector3(0, 0.5f, 0), effect.transform.position) < 0.5f);
        Frames(10);
        // The ten extra frames check that nothing after the zombie's removal throws.
        Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void PassiveCreatureWandersAndRunsFromThePlayerWhenHit()
    {
        Arena(12);
        GameObject sheep = Creature(1, 3.5f, 21.5f, 0.5f);
        Frames(25);
        Assert.True(Flat(sheep.transform.position, new Vector3(3.5f, 0, 0.5f)) > 0.2f);
        float near = Flat(sheep.transform.position, level.player.transform.position);
        sheep.GetComponent<Health>().AddjustCurrentHealth(-10);
        Frames(75);
        Vector3 away = sheep.transform.position - level.player.transform.position;
        away.y = 0;
        // The sheep must end up more than 1.5 units farther from the player than when it was hit,
        // and it must face away from the player.
        Assert.True(away.magnitude > near + 1.5f);
        Assert.True(Vector3.Dot(sheep.transform.forward, away.normalized) > 0.9f);
    }

    [Fact]
    public void FlyingCreatureFliesDownToThePlayerAndAttacksIt()
    {
        Arena(12);
        GameObject bird = Creature(0, 0.5f, 27.5f, 4.5f);
        var brain = bird.GetComponent<BehaviourController>();
        // The zombie prefab is switched to the HostileFlying tree of the Byrds library. It starts
        // six units above the floor.
        brain.libraryType = BehaviourController.LibraryType.Byrds;
        brain.tree = "HostileFlying";
        Frames(100);
        Assert.True(bird.GetComponent<AICharacterMotor>().flying.flying);
        // The bird comes down to 21–25 while still flying and has hurt the player.
        Assert.InRange(bird.transform.position.y, 21f, 25f);
        Assert.True(health.curHealth < 100f);
    }

    [Fact]
    public void FollowControllerPatrolsChasesFleesWhileLowAndChasesAgainWhenHealed()
    {
        Arena(12);
        GameObject zombie = Creature(0, 0.5f, 21.5f, 11.5f);
        // With the behaviour tree disabled, only FollowController moves the zombie.
        zombie.GetComponent<BehaviourController>().enabled = false;
        var follow = zombie.GetComponent<FollowController>();
        follow.enabled = true;
        Frames(25);
        Assert.Equal(FollowController.EnemyState.Patrolling, follow.state);
        Assert.NotEqual(Vector3.zero, zombie.GetComponent<AICharacterMotor>().inputMoveDirection);
        // Within 10 units, facing the player: it comes at it.
        zombie.transform.position = new Vector3(0.5f, 21.5f, 6.5f);
        zombie.transform.rotation = Quaternion.LookRotation(Vector3.back);
        Frames(25);
        Assert.Equal(FollowController.EnemyState.Chasing, follow.state);
        float near = Flat(zombie.transform.position, level.player.transform.position);
        Assert.True(near < 5.5f);
        Health hp = zombie.GetComponent<Health>();
        hp.AddjustCurrentHealth(-80);
        Frames(50);
        Assert.Equal(FollowController.EnemyState.Scared, follow.state);
        Assert.True(Flat(zombie.transform.position, level.player.transform.position) > near + 1f);
        // The range sits just above what the blow of 80 leaves, allowing for health regained over
        // the 50 frames.
        Assert.InRange(hp.curHealth, 20.45f, 20.6f);
        // Healing by 20 turns the state back to Chasing within two frames.
        hp.AddjustCurrentHealth(20);
        Frames(2);
        Assert.Equal(FollowController.EnemyState.Chasing, follow.state);
    }

    [Fact]
    public void EnemyAttackHitsItsTargetInFrontOncePerCooldownUntilItDies()
    {
        Arena(12);
        GameObject zombie = Creature(0, 0.5f, 21.5f, 3.5f);
        // With the tree disabled, only EnemyAttack acts, and the zombie keeps facing +z, toward
        // the player.
        zombie.GetComponent<BehaviourController>().enabled = false;
        zombie.GetComponent<EnemyAttack>().enabled = true;
        Frames(5);
        // At five units along z the player is out of reach. At three units it is hit within one
        // frame.
        zombie.transform.position = new Vector3(0.5f, 21.5f, -4.5f);
        Frames(5);
        Assert.Equal(100f, health.curHealth);
        zombie.transform.position = new Vector3(0.5f, 21.5f, -2.5f);
        Frames(1);
        Assert.Equal(90f, health.curHealth);
        Frames(45);
        // No second hit comes within 45 frames. One does come within the next 10, so the cooldown
        // ends between those points.
        Assert.InRange(health.curHealth, 90f, 90.3f);
        Frames(10);
        Assert.InRange(health.curHealth, 80f, 80.3f);
        zombie.SendMessage("Die");
        Frames(100);
        // After Die no further hits arrive, and no log line mentions AttackAnim.
        Assert.InRange(health.curHealth, 80f, 81f);
        Assert.DoesNotContain(Log, l => l.Contains("AttackAnim"));
    }

    [Fact]
    public void CreatureSoundsPlayWhileSoundIsOnAndLibraryAssetsKeepTheirData()
    {
        Arena(12);
        BehaveAsset library = level.behaveLibraries[0];
        library.Data = new byte[] { 1, 2, 3 };
        // The copy made by Instantiate keeps the bytes set through Data.
        Assert.Equal(new byte[] { 1, 2, 3 }, ((BehaveAsset)UnityEngine.Object.Instantiate(library)).data);
        GameObject sheep = Creature(1, 3.5f, 21.5f, 0.5f);
        var sounds = sheep.GetComponent<MobsSoundController>();
        // Both bounds of the sound length are set to zero.
        sounds.soundsLengthFrom = sounds.soundsLengthTo = 0;
        Frames(255);
        // Over 255 frames the sheep plays exactly once, with a clip from its own list, and that
        // clip is still playing.
        Assert.Equal(1, sheep.audio.plays);
        Assert.Contains(sheep.audio.clip, sounds.sounds);
        Assert.True(sheep.audio.isPlaying);
        level.settings.SendMessage("Mute", false);
        Frames(255);
        // After Mute is sent with false, the count stays at one over another 255 frames.
        Assert.Equal(1, sheep.audio.plays);
    }
}
