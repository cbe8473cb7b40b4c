/*
 * The spawn position finders of MOBManagement and its cleanup for dropped chunks. Each finder
 * looks through the cells within distance of the spawner for the kind of cell its creatures need
 * (a free cell on solid ground, a liquid cell, or a free cell just above liquid), picks one of
 * them at random and is false when there is none. A dropped chunk takes the creatures of the
 * spawners inside it.
 */
using System.Collections.Generic;
using UnityEngine;

using Blocksters.MathLib;
using Blocksters.Terrain.chunk;

public partial class MOBManagement
{
    delegate bool CellTest(int x, int y, int z);

    bool findTerrestrialPosition(Vector3i spawner, int distance, out Vector3i position)
    {
        var world = terrainLoader.getWorld();
        return findPosition(spawner, distance, out position, (x, y, z) =>
            isFree(world[x, y, z]) && isFree(world[x, y + 1, z]) && world[x, y - 1, z].IsSolid);
    }

    bool findAquaticPosition(Vector3i spawner, int distance, out Vector3i position)
    {
        var world = terrainLoader.getWorld();
        return findPosition(spawner, distance, out position, (x, y, z) => world[x, y, z].IsLiquid);
    }

    bool findWaterSurfacePosition(Vector3i spawner, int distance, out Vector3i position)
    {
        var world = terrainLoader.getWorld();
        return findPosition(spawner, distance, out position, (x, y, z) =>
            isFree(world[x, y, z]) && world[x, y - 1, z].IsLiquid);
    }

    static bool isFree(Block block)
    {
        return !block.IsSolid && !block.IsLiquid;
    }

    static bool findPosition(Vector3i spawner, int distance, out Vector3i position, CellTest test)
    {
        var found = new List<Vector3i>();
        for (int x = spawner.X - distance; x <= spawner.X + distance; x++)
        {
            for (int y = spawner.Y - distance; y <= spawner.Y + distance; y++)
            {
                for (int z = spawner.Z - distance; z <= spawner.Z + distance; z++)
                {
                    if (test(x, y, z))
                    {
                        found.Add(new Vector3i(x, y, z));
                    }
                }
            }
        }
        position = found.Count > 0 ? found[Random.Range(0, found.Count)] : new Vector3i();
        return found.Count > 0;
    }

    // TerrainLoader broadcasts this so that the creatures of an unloaded chunk go with it.
    void OnChunkDropped(Chunk chunk)
    {
        Vector3i origin = chunk.Origin;
        var dropped = new List<Vector3i>();
        foreach (KeyValuePair<Vector3i, List<GameObject>> kvp in instantiated)
        {
            Vector3i p = kvp.Key;
            if (p.X >= origin.X && p.X < origin.X + Chunk.Size && p.Y >= origin.Y && p.Y < origin.Y + Chunk.Size &&
                p.Z >= origin.Z && p.Z < origin.Z + Chunk.Size)
            {
                foreach (GameObject mob in kvp.Value)
                {
                    Destroy(mob);
                }
                dropped.Add(p);
            }
        }
        foreach (Vector3i p in dropped)
        {
            instantiated.Remove(p);
        }
    }
}
