// The terrain part of the levels: the terrain loader with its chunk prefab and textures, the
// player that walks on it with its camera, the pool of box colliders around the player and the
// frame-rate display.
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Set by Terrain and read later by BuildSky as the clock's ground materials; each call to
    /// Terrain replaces both.
    /// </summary>
    public static Material terrainMaterial;
    public static Material waterMaterial;

    // A blank texture for art that is not here.
    public static Texture2D Blank(string name, int size = 64)
    {
        // Always square: Blank("x") is 64 by 64 and Blank("x", 256) is 256 by 256.
        return new Texture2D(size, size) { name = name };
    }

    /// <summary>
    /// The terrain and water materials share one atlas texture, which the atlas loader, the theme
    /// manager and the mip selector also get. The returned loader holds the chunk prefab built at
    /// the end.
    /// </summary>
    static TerrainLoader Terrain(Level level, string seed, Transform player)
    {
        GameObject go = Make("Terrain", null, "Terrain");
        var loader = go.AddComponent<TerrainLoader>();
        loader.Seed = seed;
        loader.player = player;

        var atlas = Blank("textures", 256);
        terrainMaterial = new Material(Shader.Find("Terrain")) { name = "Terrain", mainTexture = atlas };
        waterMaterial = new Material(Shader.Find("Water")) { name = "Water", mainTexture = atlas };
        var atlasLoader = go.AddComponent<AtlasLoader>();
        // The atlas is treated as a 16 by 16 grid of tiles with 0.1 padding.
        atlasLoader.HorizontalTextures = 16;
        atlasLoader.VerticalTextures = 16;
        atlasLoader.Padding = 0.1f;
        atlasLoader.material = terrainMaterial;
        go.AddComponent<ThemeManager>().texture = atlas;
        var mip = go.AddComponent<MipMapTextureSelector>();
        // Only the terrain material is listed here; the water material shares the atlas but is not
        // in the selector's list.
        mip.materials = new[] { terrainMaterial };
        mip.sampleTexture = atlas;
        GameObject waterPlane = Make("Water", go.transform);
        waterPlane.AddComponent<MeshFilter>();
        waterPlane.AddComponent<MeshRenderer>().material = waterMaterial;
        var water = waterPlane.AddComponent<WaterBrain>();
        water.material = waterMaterial;
        water.caustics = new Texture[] { Blank("caustics 0"), Blank("caustics 1") };

        GameObject chunk = Levels.Asset(Make("Chunk"));
        chunk.AddComponent<MeshFilter>();
        // Each chunk mesh gets two materials, terrain first and water second.
        chunk.AddComponent<MeshRenderer>().materials = new[] { terrainMaterial, waterMaterial };
        var chunkLoader = chunk.AddComponent<ChunkLoader>();
        // Model 0 is a plain model; model 1 is the bed and model 6 the ladder.
        chunkLoader.modelTemplate = new[] { Levels.Asset(Make("Model")), Levels.Asset(Make("Bed")), null, null, null, null, Levels.Asset(Make("Ladder")) };
        loader.chunkPrefab = chunkLoader;
        return loader;
    }

    /// <summary>
    /// Must run before anything that reads level.player or level.camera. The start height comes
    /// from a fresh ChunkGenerator on the saved seed, or on "Menu" when no persistence exists. If
    /// the terrain height at (0, 0) is 30, the player starts at (0.5, 32, 0.5).
    /// </summary>
    static void Player(Level level)
    {
        GameObject player = level.player = Make("Player", null, "Player");
        string seed = TerrainLoader.GlobalPersistence != null ? TerrainLoader.GlobalPersistence.seed : "Menu";
        player.transform.position = new Vector3(0.5f, new ChunkGenerator(seed).GetTerrainHeight(0, 0) + 2f, 0.5f);
        var controller = player.AddComponent<CharacterController>();
        controller.radius = 0.4f;
        controller.height = 1.8f;
        player.AddComponent<EllipseCharacterController>();
        player.AddComponent<CharacterMotor>();
        // Half of the 1.8 controller height puts its top 0.9 above the player's origin, so the
        // camera at 0.75 sits 0.15 below the top.
        level.camera = Make("Main Camera", player.transform, "MainCamera").AddComponent<Camera>();
        level.camera.transform.localPosition = new Vector3(0, 0.75f, 0);
    }

    /// <summary>
    /// Needs level.player and level.terrain, so it runs after Player and Terrain.
    /// </summary>
    static void ColliderLoader(Level level)
    {
        GameObject go = Make("TerrainColliderLoader");
        go.AddComponent<BoxCollider>().isTrigger = true;
        var loader = go.AddComponent<TerrainColliderLoader>();
        loader.player = level.player.transform;
        loader.terrain = level.terrain;
        loader.materials = new[] { new PhysicMaterial { name = "Ground" } };
    }

    static void Hud(Level level)
    {
        GameObject fps = Make("FPS", level.ui.transform);
        fps.AddComponent<UILabel>();
        // The frame-rate label sits under the UI and is handed the terrain loader.
        fps.AddComponent<HUDFPS>().terrain = level.terrain;
    }
}
