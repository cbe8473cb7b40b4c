/*
 * Implements IWorld as a fixed world in which every block below y = 0 is rock and every other
 * block is empty. Writes are ignored and no chunks are held or pending. The visible radii are 100
 * on each axis, and the player, save and stop calls do nothing.
 */
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;

public class FakeWorld : IWorld
{
    public event ChunkDroppedEventHandler ChunkDroppedEvent;
    public event ChunkLoadedEventHandler ChunkLoadedEvent;

    public Block this[int wx, int wy, int wz]
    {
        get
        {
            if (wy < 0)
                return new Block(BlockTypes.Rock);
            return new Block(BlockTypes.None);
        }
        set
        {
        }
    }

    public Blocksters.MathLib.Vector3i MinVisibleRadius
    {
        get { return new Vector3i(100, 100, 100); }        
    }

    public Blocksters.MathLib.Vector3i MaxVisibleRadius
    {
        get { return new Vector3i(100, 100, 100); }        
    }


    public void SetVisibleRadii(Blocksters.MathLib.Vector3i MinVisibleRadius, Blocksters.MathLib.Vector3i MaxVisibleRadius)
    {
    }

    public void InitPlayer(Blocksters.MathLib.Vector3i point)
    {
    }

    public void FollowPlayer(Blocksters.MathLib.Vector3i point)
    {
    }

    public void Save()
    {
    }

    public void Stop()
    {
    }

    public int Pending()
    {
        return 0;
    }

    public int ChunkCount
    {
        get { return 0;}        
    }

    public Blocksters.Terrain.chunk.IWorldPersistence persistence
    {
        get
        {
            // Each read builds a new in-memory persistence with the seed string "seed"; setting
            // the property has no effect.
            return new Blocksters.Terrain.chunk.MemoryWorldPersistence("seed");
        }
        set
        {
        }
    }
}
