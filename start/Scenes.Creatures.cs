// The creatures part of the play level: MOBManagement on MOBManager with its mob list, one entry
// for each mob id the generator writes into spawner blocks (0 a hostile land creature at night,
// 1 a passive one by day, 2 a fish in the water), and their prefabs: the behaviour tree's agent
// on its motor and terrain controller, a collider for the weapons, health with the name plate
// over the head, the loot, the sounds and the death effect.
using UnityEngine;

public static partial class Scenes
{
    public partial class Level
    {
        public MOBManagement mobManagement;
        public GameObject[] creatures;
        public BehaveAsset[] behaveLibraries;
    }

    static partial void BuildCreatures(Level level)
    {
        var manager = level.mobManagement = level.mobs.AddComponent<MOBManagement>();
        manager.terrainLoader = level.terrain;
        manager.player = level.player.transform;
        GameObject dieEffect = Levels.Asset(Make("Creature Die Effect"));

        GameObject zombie = Creature("Zombie", BehaviourController.LibraryType.Terrestrial, "Hostile", 100, dieEffect);
        var brain = zombie.GetComponent<BehaviourController>();
        brain.attackDamage = 10;
        brain.experienceGain = 20;
        zombie.GetComponent<Health>().loot = new[] { new Health.LootDrop { count = 3 } };
        // The older chase-and-bite scripts, kept on the prefab but off: the tree moves and attacks.
        zombie.AddComponent<FollowController>().enabled = false;
        var bite = zombie.AddComponent<EnemyAttack>();
        bite.attackDamage = 10;
        bite.coolDown = 1;
        bite.enabled = false;

        GameObject sheep = Creature("Sheep", BehaviourController.LibraryType.Countryside, "Passive", 50, dieEffect);
        sheep.GetComponent<BehaviourController>().experienceGain = 5;
        sheep.GetComponent<Health>().loot = new[] { new Health.LootDrop { count = 2, probability = 0.5f } };

        GameObject fish = Creature("Fish", BehaviourController.LibraryType.Aquatic, "Swimming", 20, dieEffect, true);
        fish.GetComponent<BehaviourController>().experienceGain = 5;
        fish.GetComponent<BehaviourController>().seekUpDown = true;

        level.creatures = new[] { zombie, sheep, fish };
        manager.mobs = new[]
        {
            new MOBManagement.MobSpec { mob = zombie, startTime = 18, endTime = 6, perSpawner = 2 },
            new MOBManagement.MobSpec { mob = sheep, startTime = 6, endTime = 18, perSpawner = 3 },
            new MOBManagement.MobSpec { mob = fish, spawnStrategy = MOBManagement.SpawnStrategy.Aquatic, perSpawner = 3 },
        };
        // The behaviour libraries' assets, whose tree data the generated libraries hold.
        level.behaveLibraries = new[] { BehaveLibrary("BLBehaviourLibrary"), BehaveLibrary("BLBehaviourLibraryCountryside"), BehaveLibrary("BLBehaviourLibraryWater") };
    }

    static partial void WireCreatures(Level level)
    {
        level.mobManagement.timeManager = (DayTimeManager)Object.FindObjectOfType(typeof(DayTimeManager));
        GameObject zombie = level.creatures[0];
        zombie.GetComponent<FollowController>().player = level.player.transform;
        zombie.GetComponent<EnemyAttack>().target = level.player;
        // The loot is the tools part's: gunpowder from the zombie, a potion from the sheep.
        InvDatabase items = level.items.GetComponent<InvDatabase>();
        string[] drops = { "GunPowder", "Potion" };
        for (int i = 0; i < drops.Length; i++)
        {
            InvBaseItem item = items != null ? items.items.Find(x => x.name == drops[i]) : null;
            Health health = level.creatures[i].GetComponent<Health>();
            if (item != null && item.loot != null)
                health.loot[0].prefab = item.loot;
            else
                health.loot = new Health.LootDrop[0];
        }
    }

    // A creature prefab: the tree named from the library, an ellipse body one block high (a
    // smaller box for a swimmer), its box for the weapons, and its name, health bar and points
    // over its head.
    static GameObject Creature(string name, BehaviourController.LibraryType library, string tree, float health, GameObject dieEffect, bool swims = false)
    {
        GameObject go = Levels.Asset(Make(name, null, "Enemy"));
        var motor = go.AddComponent<AICharacterMotor>();
        motor.movement.maxForwardSpeed = 3;
        Vector3 radius = swims ? new Vector3(0.3f, 0.3f, 0.3f) : new Vector3(0.4f, 0.5f, 0.4f);
        if (swims)
            go.AddComponent<AABBCharacterController>().eRadius = radius;
        else
            go.AddComponent<EllipseCharacterController>().eRadius = radius;
        go.AddComponent<BoxCollider>().size = radius * 2f;
        var hp = go.AddComponent<Health>();
        hp.maxHealth = health;
        hp.healthRecoverySpeed = 1;
        hp.scaredHealthRecoverySpeed = 0.5f;
        hp.goodHealthLvl = Color.green;
        hp.normalHealthLvl = Color.yellow;
        hp.lowHealthLvl = Color.red;
        var brain = go.AddComponent<BehaviourController>();
        brain.libraryType = library;
        brain.tree = tree;
        brain.dieEffect = dieEffect;
        brain.effectOffset = 0.5f;
        brain.animation = go.AddComponent<Animation>();
        var bar = go.AddComponent<HealthBar>();
        bar.health = bar.healthMax = (int)health;
        go.AddComponent<AudioSource>();
        go.AddComponent<MobsSoundController>().sounds = new[] { new AudioClip { name = name + " 1" }, new AudioClip { name = name + " 2" } };

        GameObject plate = Make("Name Plate", go.transform);
        plate.transform.localPosition = new Vector3(0, 1f, 0);
        plate.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        plate.AddComponent<FacePlayer>();
        hp.NameLabel = Make("Name", plate.transform).AddComponent<UILabel>();
        hp.NameLabel.text = name;
        hp.NameLabel.gameObject.AddComponent<NameColor>().angryNameColor = Color.red;
        GameObject barObject = hp.barObject = Make("Health Bar", plate.transform);
        barObject.AddComponent<UISprite>().spriteName = "bar";
        hp.HPLabel = Make("Points", plate.transform).AddComponent<UILabel>();
        return go;
    }

    static BehaveAsset BehaveLibrary(string name)
    {
        var asset = ScriptableObject.CreateInstance<BehaveAsset>();
        asset.name = name;
        asset.data = new byte[0];
        return asset;
    }
}
