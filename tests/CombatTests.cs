// Combat and the player's state in the play level: the weapons, the player's health, breath,
// mana, experience and upgrade panel, a creature's health, saving and the night's eyes.
using System;
using System.IO;
using System.Linq;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

public class CombatTests : Play
{
    /// <summary>
    /// GlobalPersistence is static and outlives a test, so each test starts with none until Enter
    /// points it at the World folder.
    /// </summary>
    public CombatTests()
    {
        TerrainLoader.GlobalPersistence = null;
    }

    /// <summary>
    /// Input is driven through static members, so a held button, a touch or a pointer position set
    /// by one test would carry into the next unless they are reset here.
    /// </summary>
    public override void Dispose()
    {
        Input.Hold("mouse 0", false);
        Input.touches = new Touch[0];
        Input.mousePosition = Vector3.zero;
        base.Dispose();
        TerrainLoader.GlobalPersistence = null;
    }

    /// <summary>
    /// Enter creates the world in this folder and loads it from here. Reloading with create false,
    /// as the saving test does, finds what the last session wrote.
    /// </summary>
    DirectoryInfo World => new DirectoryInfo(Path.Combine(Data, "World"));

    // Plays the world (made new in story mode, land at the origin) until the player stands on it;
    // `before` runs after the level is built, before its first frame.
    Scenes.Level Enter(bool create = true, string mode = null, Action<Scenes.Level> before = null)
    {
        // With create false the world already on disk is kept. A mode is written only when one is
        // given, so null leaves story mode, which the Theory tests compare against Exploring.
        if (create)
        {
            var world = FSWorldPersistence.Create(World, "");
            if (mode != null)
                world.Save("mode", mode);
        }
        TerrainLoader.GlobalPersistence = new FSWorldPersistence(World);
        // The pointer starts at the middle of the screen. The deadly-fall test later moves it down
        // to a quarter of the height to press the die panel's button.
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Load("PlayingMobile");
        Scenes.Level level = Scenes.Current;
        // Tests use this hook to shorten the earthquake and eye spawn intervals and to hold the
        // clock at night before those systems run.
        before?.Invoke(level);
        Until(() => level.terrain.world != null && level.terrain.world.ChunkCount > 0);
        Frames(30);
        // A new story world opens the training quest: back to the game.
        level.settings.SendMessage("GameMode");
        return level;
    }

    /// <summary>
    /// Both properties read Scenes.Current on every use, so they follow the new level after the
    /// saving test reloads the scene.
    /// </summary>
    static InventoryCollector Collector => Scenes.Current.inventory.GetComponent<InventoryCollector>();
    static PlayerHealth Health => Scenes.Current.playerHealth;

    static InvGameItem Give(string name, int count)
    {
        // The test fails if the inventory refuses the items. The item returned is the first one of
        // that name across all storages, so with several stacks the earliest one found is given
        // back.
        Assert.True(Collector.Collect(name, 0, count));
        return Collector.storage.SelectMany(s => s.items).First(i => i != null && i.baseItem.name == name);
    }

    // Equips the item as its slot would and returns the tool that the hand now holds.
    T Equip<T>(string name, int count = 10) where T : Component
    {
        // Two frames let the equipment reach the hand. First throws if the hand holds no component
        // of type T.
        Scenes.Current.player.GetComponent<InvEquipment>().Equip(Give(name, count));
        Frames(2);
        return Scenes.Current.hand.GetComponentsInChildren<T>().First();
    }

    // A creature of the level's prefab (0 zombie, 1 sheep), standing still ahead of the camera.
    static Health Creature(float distance, int kind = 0, string tag = "Enemy")
    {
        Transform cam = Scenes.Current.camera.transform;
        var go = (GameObject)UnityEngine.Object.Instantiate(Scenes.Current.creatures[kind], cam.position + cam.forward * distance, Quaternion.identity);
        go.tag = tag;
        // The behaviour controller and motor are turned off so the creature stays where it is put.
        // The tag is what SwordSparesWhatItMayNotHit changes to decide whether the sword may hit
        // it.
        go.GetComponent<BehaviourController>().enabled = false;
        go.GetComponent<AICharacterMotor>().enabled = false;
        return go.GetComponent<Health>();
    }

    [Fact]
    public void SwordPressHitsTheEnemyAheadThenCoolsDown()
    {
        Scenes.Level level = Enter();
        SwordAttack sword = Equip<SwordAttack>("Sword");
        Health enemy = Creature(2);
        Frames(1);
        Input.Hold("mouse 0", true);
        Frames(1);
        // A zombie starts at 100, and one frame of pressing takes 10. The equipped stack of ten
        // swords drops to nine.
        Assert.Equal(90f, enemy.curHealth, 0);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>(), g => g.name == "Sword Hit(Clone)");
        Assert.Equal(9, Collector.equiped().count);
        Assert.True(sword.soundSource.audio.isPlaying);
        // Holding for 20 more frames does no more harm. By 30 frames after the first hit the
        // second one has landed, leaving 80 plus a little regeneration, hence the range up to 81.
        Frames(20);
        Assert.Equal(90f, enemy.curHealth, 0);
        Frames(10);
        Assert.InRange(enemy.curHealth, 80f, 81f);
        NoErrors();
    }

    [Fact]
    public void SwordSparesWhatItMayNotHit()
    {
        Scenes.Level level = Enter();
        SwordAttack sword = Equip<SwordAttack>("Sword");
        // With attackNPC off, the sheep (50 health, tagged NPC) is spared. Retagged as an enemy
        // but moved out to four units it is still untouched, so that distance is beyond the
        // sword's reach.
        sword.attackNPC = false;
        Health npc = Creature(2, 1, "NPC");
        Press();
        Assert.Equal(50f, npc.curHealth);
        npc.gameObject.tag = "Enemy";
        npc.transform.position += level.camera.transform.forward * 2;
        Press();
        Assert.Equal(50f, npc.curHealth);
        npc.transform.position -= level.camera.transform.forward * 2;
        // A touch that starts on a widget (the quest panel button) does not swing.
        GameObject widget = level.ui.GetComponentsInChildren<UIButtonMessage>().First(b => b.functionName == "ShowQuestPanel").gameObject;
        Vector3 screen = level.guiCamera.WorldToScreenPoint(widget.transform.position);
        // This touch begins on the quest panel button. UICamera reports that widget as pressed by
        // finger 1, and the sheep keeps its 50.
        Input.touches = new[] { new Touch { fingerId = 1, position = screen, phase = TouchPhase.Began } };
        Input.Hold("mouse 0", true);
        Frames(1);
        Assert.Same(widget, UICamera.TryGetTouch(1).pressed);
        Input.Hold("mouse 0", false);
        Frames(1);
        Assert.Equal(50f, npc.curHealth);
        // A new touch at another place does swing, and the sheep, now an enemy two units away,
        // loses 10.
        Input.touches = new[] { new Touch { fingerId = 2, position = new Vector2(500, 400), phase = TouchPhase.Began } };
        Press();
        Assert.Equal(40f, npc.curHealth, 0);
    }

    [Fact]
    public void StaffCastsWhileHeldWithEnoughMana()
    {
        Scenes.Level level = Enter();
        MagicAttack staff = Equip<MagicAttack>("Staff");
        PlayerMana mana = level.player.GetComponent<PlayerMana>();
        Health enemy = Creature(5);
        Input.Hold("mouse 0", true);
        // After 25 frames of holding, the cast bar is about half full and nothing is hit yet. By
        // 52 frames the spell has landed for 20, mana is near 90 and the bar is hidden.
        Frames(25);
        Assert.True(staff.spellCastBarObj.activeSelf);
        Assert.InRange(staff.spellCastBar.sliderValue, 0.4f, 0.6f);
        Assert.Equal(100f, enemy.curHealth);
        Frames(27);
        Assert.Equal(80f, enemy.curHealth, 0);
        Assert.InRange(mana.curMana, 89f, 92f);
        Assert.False(staff.spellCastBarObj.activeSelf);
        // Letting go cancels the spell.
        Input.Hold("mouse 0", false);
        Frames(50);
        // This is health after 50 idle frames. A cast released at about half the bar must empty
        // the bar, and only regeneration may change health, so health ends above this value.
        float hurt = enemy.curHealth;
        Input.Hold("mouse 0", true);
        Frames(25);
        Input.Hold("mouse 0", false);
        Frames(30);
        Assert.Equal(0f, staff.spellCastBar.sliderValue);
        Assert.True(enemy.curHealth > hurt);
        // Too little mana: the warning, for two seconds.
        mana.curMana = 5;
        Press();
        Assert.Equal(i18n.T.Mana_Warning_Lable, staff.warning.text);
        Frames(100);
        Assert.Equal("", staff.warning.text);
        Assert.True(enemy.curHealth > hurt);
    }

    [Fact]
    public void BowShootsAnArrowThatHurtsAndIsPickedUpOnce()
    {
        Scenes.Level level = Enter();
        Give("Arrow", 5);
        Bow bow = Equip<Bow>("Bow");
        Health enemy = Creature(4);
        Press();
        // The first press spends one of the five arrows and the label shows four in green. The
        // second press spends none.
        Assert.Equal(4, Collector.Count("Arrow", 0));
        Assert.Equal(i18n.T.Arrows + " [00FF00]4", bow.lable.text);
        Press();
        Assert.Equal(4, Collector.Count("Arrow", 0));
        Arrow arrow = UnityEngine.Object.FindObjectOfType(typeof(Arrow)) as Arrow;
        Vector3 start = arrow.transform.position;
        // Waits for the arrow to strike. Health drops from 100 to between 95 and 96, and the arrow
        // has moved more than 2 units along z from where it was found.
        Until(() => enemy.curHealth < 99);
        Assert.InRange(enemy.curHealth, 95f, 96f);
        Assert.True(arrow.transform.position.z > start.z + 2);
        // Flown clear of the player it stays until the player comes to it.
        Frames(10);
        Assert.Equal(4, Collector.Count("Arrow", 0));
        // With the player on the arrow, GetCollected brings the count back to five. After the
        // arrow is destroyed the count stays at five, so it is counted only once.
        level.player.transform.position = arrow.transform.position;
        Frames(1);
        arrow.SendMessage("GetCollected");
        Assert.Equal(5, Collector.Count("Arrow", 0));
        Until(() => arrow == null);
        Assert.Equal(5, Collector.Count("Arrow", 0));
        NoErrors();
    }

    [Fact]
    public void GunFiresOnlyWithBulletAndPowderAndHitsUnlessWalledOff()
    {
        Scenes.Level level = Enter();
        GunInput gun = Equip<GunInput>("Gun");
        Frames(60);
        Health enemy = Creature(6);
        Press();
        // With no ammunition, a press makes no Bullet.
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Bullet)));
        Give("Bullet", 3);
        Give("GunPowder", 1);
        Vector3 rest = gun.shoot.transform.localPosition;
        // One shot uses one bullet and the only powder, so 3 becomes 2 and 1 becomes 0. The label
        // shows both counts, the gun moves off its rest position, the muzzle flash shows and the
        // zombie drops from 100 to 90.
        Press();
        Assert.Equal(2, Collector.Count("Bullet", 0));
        Assert.Equal(0, Collector.Count("GunPowder", 0));
        Assert.Equal(string.Format(i18n.T.Bullets_Counts, 2, 0), gun.lable.text);
        Assert.NotEqual(rest, gun.shoot.transform.localPosition);
        Assert.True(gun.shoot.MuzzleFlash.renderer.enabled);
        Assert.Equal(90f, enemy.curHealth, 0);
        // No powder left: no shot. Then rock between the gun and the enemy stops the bullet.
        Frames(200);
        Press();
        Assert.Equal(2, Collector.Count("Bullet", 0));
        Give("GunPowder", 1);
        // The block at the floored midpoint between the camera and the zombie becomes rock. The
        // shot still spends a bullet (2 to 1), but health stays between 90 and 96, which allows
        // regeneration since the first hit but no second hit.
        Vector3 mid = (level.camera.transform.position + enemy.transform.position) / 2;
        level.terrain.world[Mathf.FloorToInt(mid.x), Mathf.FloorToInt(mid.y), Mathf.FloorToInt(mid.z)] = new Block(BlockTypes.Rock);
        Press();
        Assert.Equal(1, Collector.Count("Bullet", 0));
        Assert.InRange(enemy.curHealth, 90f, 96f);
        NoErrors();
    }

    [Fact]
    public void ShieldSometimesBlocksAnAttack()
    {
        Scenes.Level level = Enter();
        Equip<Shield>("Shield", 50);
        Health.hittable = true;
        InvGameItem shield = level.player.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.LeftHand);
        int blocked = 0, hurt = 0;
        // Thirty attacks of 10, each on full health. A block spends one shield and leaves health
        // at 100; an unblocked hit leaves the shield alone and takes 8. Both outcomes must occur
        // and nothing else may.
        for (int i = 0; i < 30; i++)
        {
            Health.curHealth = 100;
            int count = shield.count;
            level.player.SendMessage("Attacked", -10f);
            if (shield.count == count - 1 && Health.curHealth == 100)
                blocked++;
            else if (shield.count == count && Health.curHealth == 92)
                hurt++;
        }
        Assert.True(blocked > 0 && hurt > 0 && blocked + hurt == 30, blocked + " " + hurt);
    }

    [Fact]
    public void PlayerHurtShakesDiesAndRespawnsAtItsBed()
    {
        Scenes.Level level = Enter();
        Experience exp = level.player.GetComponent<Experience>();
        Transform hud = level.playerHud.transform;
        Health.hittable = true;
        // An attack of 2 takes 5 health. One of 30 then leaves seven of the ten hearts lit.
        level.player.SendMessage("Attacked", -2f);
        Assert.Equal(95f, Health.curHealth);
        level.player.SendMessage("Attacked", -30f);
        Assert.Equal(new[] { true, true, true, true, true, true, true, false, false, false }, Health.hearts.Select(h => h.activeSelf));
        Frames(10);
        // The hurt shakes the HUD off its rest position. After 60 frames GUIShaking is off and the
        // HUD is back at zero.
        Assert.NotEqual(Vector3.zero, hud.localPosition);
        Frames(50);
        Assert.False(hud.GetComponent<GUIShaking>().enabled);
        Assert.Equal(Vector3.zero, hud.localPosition);
        NoErrors();

        level.player.SendMessage("Attacked", -100f);
        Assert.True(level.settings.GetComponent<Inventory>().dieGameObject.activeSelf);
        exp.curExp = 40;
        Health.curBreath = 3;
        // A bed at block (4, 40, 5) makes the respawn point that block's centre, (4.5, 40.5, 5.5).
        // Respawning refills health to 100 and breath to 30, and takes experience from 40 to 38.
        level.player.SendMessage("OnBedPlaced", new Vector3(4, 40, 5));
        level.player.SendMessage("RespawnPlayer");
        Assert.Equal(new Vector3(4.5f, 40.5f, 5.5f), level.player.transform.position);
        Assert.Equal(100f, Health.curHealth);
        Assert.Equal(30f, Health.curBreath);
        Assert.Equal(38, exp.curExp);
        // Not to be hit for ten seconds after spawning.
        level.player.SendMessage("Attacked", -20f);
        Assert.Equal(100f, Health.curHealth);
        Frames(501);
        level.player.SendMessage("Attacked", -20f);
        Assert.Equal(80f, Health.curHealth);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Exploring")]
    public void HealthRegeneratesOutsideExploringAndSleepRefills(string mode)
    {
        Scenes.Level level = Enter(mode: mode);
        PlayerMana mana = level.player.GetComponent<PlayerMana>();
        Health.hittable = true;
        Health.curHealth = 50;
        mana.curMana = 20;
        Frames(50);
        // Over 50 frames, story mode regains 0.2 health and Exploring none. Sleeping moves
        // dayStart on by 0.33 within 101 frames and fills health and mana.
        Assert.Equal(mode == null ? 50.2f : 50f, Health.curHealth, 3);
        float day = level.dayTimeManager.dayStart;
        level.player.SendMessage("Sleep");
        Frames(101);
        Assert.Equal(day + 0.33f, level.dayTimeManager.dayStart, 3);
        Assert.Equal(100f, Health.curHealth);
        Assert.Equal(100f, mana.curMana);
    }

    void Fill(Vector3 at, BlockType type)
    {
        // The box is three blocks wide, four tall and three deep around the floored position,
        // running from one block below it to two above, so it surrounds the player.
        for (int x = -1; x <= 1; x++)
            for (int y = -1; y <= 2; y++)
                for (int z = -1; z <= 1; z++)
                    Scenes.Current.terrain.world[Mathf.FloorToInt(at.x) + x, Mathf.FloorToInt(at.y) + y, Mathf.FloorToInt(at.z) + z] = new Block(type);
    }

    // Health lost over the next two seconds.
    float Loss()
    {
        float before = Health.curHealth;
        Frames(100);
        // Negative when health was regained.
        return before - Health.curHealth;
    }

    [Fact]
    public void BreathRunsOutUnderWaterAndLavaBurns()
    {
        Scenes.Level level = Enter();
        Health.hittable = true;
        // Health is raised far above the losses measured here so the player never dies during
        // them.
        Health._maxHealth = Health.curHealth = 100000;
        Vector3 at = level.player.transform.position;
        Fill(at, BlockTypes.Water);
        // 152 frames in water bring breath down to 27 and show the breath bar. Breath of 15 shows
        // five bubbles.
        Frames(152);
        Assert.Equal(27f, Health.curBreath);
        Assert.True(Health.breathBarObj.activeSelf);
        Health.curBreath = 15;
        Frames(50);
        Assert.Equal(5, Health.breathBubblesBar.Count(b => b.enabled));
        Health.curBreath = 1;
        // After 100 frames at breath 1, drowning costs 80 health per 100 frames. Lava filled into
        // the same box costs 60.
        Frames(100);
        Assert.Equal(80f, Loss(), 0);
        Assert.Equal(80f, Loss(), 0);
        Fill(at, BlockTypes.Lava);
        Frames(100);
        Assert.Equal(60f, Loss(), 0);
        Assert.Equal(60f, Loss(), 0);
        // Out of liquid, the change over two seconds is between no loss and a gain of 1, and
        // breath comes back by 6 in those 100 frames.
        Fill(at, BlockTypes.None);
        Frames(100);
        float breath = Health.curBreath;
        Assert.InRange(Loss(), -1f, 0f);
        Assert.Equal(breath + 6, Health.curBreath);
    }

    [Fact]
    public void AfterADeadlyFallTheDiePanelsButtonRespawnsThePlayer()
    {
        Scenes.Level level = Enter();
        Health.hittable = true;
        // Lifting the player 60 units makes the fall deadly.
        level.player.transform.position += new Vector3(0, 60, 0);
        GameObject die = level.settings.GetComponent<Inventory>().dieGameObject;
        Until(() => die.activeSelf);
        Assert.False(level.guiCamera.enabled);
        // The press at half the width and a quarter of the height respawns the player on block
        // column (0, 0), at centre (0.5, 0.5), with full health. The die panel hides, the GUI
        // camera returns and the cursor is locked.
        Input.mousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.25f, 0);
        Press();
        Vector3 spawn = level.player.transform.position;
        Assert.Equal(new Vector2(0.5f, 0.5f), new Vector2(spawn.x, spawn.z));
        Assert.Equal(Health.maxHealth, Health.curHealth);
        Assert.False(die.activeSelf);
        Assert.True(level.guiCamera.enabled);
        Assert.True(Screen.lockCursor);
        NoErrors();
    }

    [Fact]
    public void AHardFallAndAnEarthquakeHurt()
    {
        // The earthquake intervals are shortened before the level runs so a quake comes soon.
        Scenes.Level level = Enter(before: l => { l.playerHealth.earthQuakeMinFreaquency = 1; l.playerHealth.earthQuakeMaxFreaquency = 2; });
        Health.hittable = true;
        // Striking the terrain at 30 units per second downward costs at least 30 of 100 health.
        level.player.GetComponent<CharacterMotor>().movement.velocity = new Vector3(0, -30, 0);
        level.player.SendMessage("OnTerrainColliderHit", new Blocksters.Terrain.collider.TerrainColliderHit());
        Assert.True(Health.curHealth <= 70, Health.curHealth.ToString());
        // A fall past the highest threshold hurts by that tier alone: 37 times 20.
        Health._maxHealth = Health.curHealth = 100000;
        level.player.GetComponent<CharacterMotor>().movement.velocity = new Vector3(0, -37, 0);
        level.player.SendMessage("OnTerrainColliderHit", new Blocksters.Terrain.collider.TerrainColliderHit());
        Assert.Equal(100000 - 740, Health.curHealth, 0);
        Health.curHealth = 100;
        // With health back at 100, the quake first shows its warning and then takes more than 4.
        Until(() => Health.warning.text == i18n.T.EarthQuake_Warning_Lable);
        Until(() => Health.curHealth < 96);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Exploring")]
    public void ManaRegeneratesAndExperienceLevelsUpOutsideExploring(string mode)
    {
        Scenes.Level level = Enter(mode: mode);
        PlayerMana mana = level.player.GetComponent<PlayerMana>();
        Experience exp = level.player.GetComponent<Experience>();
        mana.curMana = 50;
        // In story mode, 50 frames regain one mana, to 51, which lights six of the ten icons.
        // Exploring regains none.
        Frames(50);
        bool story = mode == null;
        Assert.Equal(story ? 51f : 50f, mana.curMana);
        if (story)
            Assert.Equal(new[] { true, true, true, true, true, true, false, false, false, false }, mana.manaIcons.Select(m => m.activeSelf));
        // Story mode: 100 fills level 0's maximum of 100, and the 55 that follows stays, giving
        // level 1 with 55 of 110 and six skill points. Exploring gains nothing, so it stays at
        // level 0 with 0 of 100 and five points.
        level.player.SendMessage("AddjustCurrentExperience", 100);
        level.player.SendMessage("AddjustCurrentExperience", 55);
        Assert.Equal(story ? new[] { 1, 55, 110, 6 } : new[] { 0, 0, 100, 5 }, new[] { exp.curLvl, exp.curExp, exp.maxExp, exp.skillPoints });
        Assert.Equal(story ? "Lvl 1" : "", exp.label.text);
        if (!story)
            return;
        Assert.Equal(0.55f, exp.expBar.transform.localScale.x, 3);
        // With 55 already held, 55 more reaches 110: level 11, experience back to 0, maximum 132
        // and two more points, 8. From level 29, 132 reaches that maximum: level 30, maximum 171
        // and three more points, 11.
        exp.curLvl = 10;
        level.player.SendMessage("AddjustCurrentExperience", 55);
        Assert.Equal(new[] { 11, 0, 132, 8 }, new[] { exp.curLvl, exp.curExp, exp.maxExp, exp.skillPoints });
        exp.curLvl = 29;
        level.player.SendMessage("AddjustCurrentExperience", 132);
        Assert.Equal(new[] { 30, 0, 171, 11 }, new[] { exp.curLvl, exp.curExp, exp.maxExp, exp.skillPoints });
        NoErrors();
    }

    static GameObject Button(string function)
    {
        return Scenes.Current.ui.GetComponentsInChildren<UIButtonMessage>(true).First(b => b.functionName == function).gameObject;
    }

    [Fact]
    public void UpgradePanelShowsTheValuesAndSpendsSkillPoints()
    {
        Scenes.Level level = Enter();
        StatsCollector stats = level.statsCollector;
        Experience exp = level.player.GetComponent<Experience>();
        PlayerMana mana = level.player.GetComponent<PlayerMana>();
        exp.skillPoints = 2;
        Button("ShowStatsPanel").SendMessage("OnClick");
        Assert.True(level.settings.GetComponent<Inventory>().statsGameObject.activeSelf);
        string hint = " [FF0000] " + i18n.T.Click_For_Hint;
        // Each stats line is the stat's name, its value in green and the red hint.
        Assert.Equal(i18n.T.Health + " [00FF00]100.0 / 100.0" + hint, stats.healthStats.text);
        Assert.Equal(i18n.T.Sword_Damage + " [00FF00]10.0" + hint, stats.swordAttackStats.text);
        Assert.All(new[] { stats.breathStats, stats.manaStats, stats.flySpeedStats, stats.magicAttackStats, stats.bowAttackStats,
            stats.lootStats, stats.controlStats, stats.bowStats }, l => Assert.EndsWith(hint, l.text));
        Assert.Equal(i18n.T.Skill_Points + " [00FF00]2", stats.skillPointsStats.text);
        // Each upgrade spends one point and raises its stat's maximum from 100 to 110; the mana
        // line shows the current value at 110 too.
        Button("HealthLevelUp").SendMessage("OnClick");
        Button("ManaLevelUp").SendMessage("OnClick");
        Assert.Equal(new[] { 110f, 110f }, new[] { Health.maxHealth, mana.maxMana });
        Assert.Equal(i18n.T.Mana + " [00FF00]110.0 / 110.0" + hint, stats.manaStats.text);
        Assert.Equal(i18n.T.Skill_Points + " [00FF00]0", stats.skillPointsStats.text);
        // With both points spent, this upgrade finds none and leaves sword damage at 10.
        Button("SwordAttackLevelUp").SendMessage("OnClick");
        Assert.Equal(10f, stats.swordAttacks[0].damage);
        Assert.Equal(0, exp.skillPoints);
        NoErrors();
    }

    [Fact]
    public void UpgradeButtonsTakeMouseClicksBesideTheirStats()
    {
        Scenes.Level level = Enter();
        StatsCollector stats = level.statsCollector;
        level.player.GetComponent<Experience>().skillPoints = 2;
        // Clicks land through the panel camera at the buttons' positions. Breath goes to 31 and
        // loot distance to 5.0, while the health line must stay as it was, so neither click
        // reaches the health upgrade.
        Click(Button("ShowStatsPanel"));
        string health = stats.healthStats.text;
        Camera panels = level.ui.transform.Find("Panel Camera").GetComponent<Camera>();
        foreach (string function in new[] { "BreathSkillLevelUp", "LootSkillLevelUp" })
            PressAt(panels, Button(function).transform);
        Assert.StartsWith(i18n.T.Breath + " [00FF00]31.0 ", stats.breathStats.text);
        Assert.StartsWith(i18n.T.Loot_Distance + " [00FF00]5.0 ", stats.lootStats.text);
        Assert.Equal(health, stats.healthStats.text);
    }

    public class KillProbe : MonoBehaviour
    {
        /// <summary>
        /// Set from the GetKilled message; the test places the probe under the level's quest object
        /// and expects the name Zombie there.
        /// </summary>
        public string killed;
        void GetKilled(string name) { killed = name; }
    }

    [Fact]
    public void CreatureRegeneratesAndDropsItsLootWhenKilled()
    {
        Scenes.Level level = Enter();
        Health zombie = Creature(5);
        Frames(1);
        // 80 damage leaves 20, and 50 frames regain 1, to 21. The label shows 21/100 in the
        // low-health colour. Once scared, the zombie regains only 0.5 in the next 50 frames.
        zombie.AddjustCurrentHealth(-80);
        Frames(50);
        Assert.Equal(21f, zombie.curHealth, 3);
        Assert.Equal(84f, zombie.barObject.transform.localScale.x, 1);
        Assert.Equal("21/100", zombie.HPLabel.text);
        Assert.Equal(zombie.lowHealthLvl, zombie.HPLabel.color);
        zombie.SendMessage("Scared", true);
        Frames(50);
        Assert.Equal(21.5f, zombie.curHealth, 3);
        KillProbe probe = Scenes.Make("Probe", level.quests.transform).AddComponent<KillProbe>();
        // Health is driven below zero and the zombie destroyed. Within a frame the probe has the
        // name Zombie, and exactly one GunPowder loot of 1 to 3 lies in the level.
        zombie.AddjustCurrentHealth(-100);
        UnityEngine.Object.Destroy(zombie.gameObject);
        Frames(1);
        Assert.Equal("Zombie", probe.killed);
        Loot[] loot = UnityEngine.Object.FindObjectsOfType(typeof(Loot)).Cast<Loot>().ToArray();
        Assert.Single(loot);
        Assert.Equal("GunPowder", loot[0].lootName);
        Assert.InRange(loot[0].count, 1, 3);
        // Of forty drops of up to three, one at least is the full three.
        Health other = Creature(5);
        for (int i = 0; i < 40; i++)
            other.SendMessage("DropLoot");
        int[] counts = UnityEngine.Object.FindObjectsOfType(typeof(Loot)).Cast<Loot>().Select(l => l.count).ToArray();
        Assert.Contains(3, counts);
        Assert.All(counts, c => Assert.InRange(c, 1, 3));
    }

    [Fact]
    public void SavedPlayerComesBackWhereItLeftAndBedsSetTheSpawn()
    {
        // A save interval of 1 makes the periodic save come soon, and the test waits for its log
        // line before changing anything.
        PlayerPrefs.SetFloat("Save Every", 1);
        Scenes.Level level = Enter();
        Until(() => Log.Contains("Log: Saving character data"));
        Give("Sword", 3);
        level.player.GetComponent<Experience>().curExp = 42;
        Health.curHealth = 77;
        // The manual save holds 42 experience, 77 health and three swords. The position and bed
        // set after it are still found after the reload.
        level.player.SendMessage("SaveCharacterData");
        float time = level.dayTimeManager.time;
        level.player.transform.position = new Vector3(3.5f, 36, 2.5f);
        level.player.SendMessage("OnBedPlaced", new Vector3(1, 34, 1));
        Load("Menu");
        Frames(1);
        // Going through the menu and entering without creating reloads the same world. The values
        // come back, the clock is within five of where it was, and x and z are 3.5 and 2.5, where
        // the player was moved after the manual save.
        level = Enter(false);
        Assert.Equal(42, level.player.GetComponent<Experience>().curExp);
        Assert.Equal(77f, Health.curHealth, 0);
        Assert.Equal(3, Collector.Count("Sword", 0));
        Assert.InRange(level.dayTimeManager.time, time, time + 5);
        Assert.Equal(3.5f, level.player.transform.position.x);
        Assert.Equal(2.5f, level.player.transform.position.z);
        level.player.SendMessage("Respawn");
        Assert.Equal(new Vector3(1.5f, 34.5f, 1.5f), level.player.transform.position);
        // Breaking the bed clears the spawn: respawning goes back to the ground at the default place.
        level.terrain.world[2, 35, 4] = new Block(BlockTypes.Bed, 2);
        level.player.transform.position = new Vector3(2.5f, 35.1f, 2.5f);
        level.camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1));
        Equip<Digger>("Pickaxe");
        Input.Hold("mouse 0", true);
        Until(() => level.terrain.world[2, 35, 4].type != BlockTypes.Bed);
        Input.Hold("mouse 0", false);
        level.player.SendMessage("Respawn");
        Vector3 spawn = level.player.transform.position;
        Assert.Equal(new Vector2(0.5f, 0.5f), new Vector2(spawn.x, spawn.z));
        Assert.True(spawn.y > 34);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EyesWatchAtNightUnlessForbidden(bool forbidden)
    {
        // The no_herobrine file in the data folder turns the eyes off.
        if (forbidden)
            File.WriteAllText(Path.Combine(Data, "no_herobrine"), "");
        Scenes.Level level = Enter(before: l =>
        {
            EyeManager eyes = UnityEngine.Object.FindObjectOfType(typeof(EyeManager)) as EyeManager;
            // Eyes spawn at an interval of 1. A day lasting a million minutes keeps the clock at
            // 0.9 of the day, which the test uses as night.
            eyes.minSpawnFrequency = eyes.maxSpawnFrequency = 1;
            l.dayTimeManager.dayCycleInMinutes = 1e6f;
            l.dayTimeManager.dayStart = 0.9f;
        });
        EyeManager manager = UnityEngine.Object.FindObjectOfType(typeof(EyeManager)) as EyeManager;
        if (forbidden)
        {
            Frames(200);
            Assert.Equal(0, manager.transform.childCount);
            return;
        }
        Until(() => manager.transform.childCount > 0);
        // An eye appears between 59 and 101 units from the player and later goes away.
        float distance = (manager.transform.GetChild(0).position - level.player.transform.position).magnitude;
        Assert.InRange(distance, 59f, 101f);
        Until(() => manager.transform.childCount == 0);

        // The name plate of a creature: angry colour, turned to the camera, its bar length kept.
        Health zombie = Creature(5);
        Frames(1);
        zombie.NameLabel.SendMessage("ChangeNameColor");
        Assert.Equal(Color.red, zombie.NameLabel.color);
        Transform plate = zombie.NameLabel.transform.parent;
        // The plate must face the camera to within a cosine of 0.99.
        Assert.True(Vector3.Dot(plate.forward, (level.camera.transform.position - plate.position).normalized) > 0.99f);
        HealthBar bar = zombie.GetComponent<HealthBar>();
        bar.AddjustCurrentHealth(-50);
        // After losing 50, the bar is half of a third of the screen width long.
        Assert.Equal(Screen.width / 3 / 2f, bar.healthBarLength, 0);
    }
}
