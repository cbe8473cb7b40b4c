/*
 * Keeps a world's blocks as chunks keyed by their origin, which is world coordinates rounded down
 * to a multiple of Chunk.Size, and loads and drops them around a moving point. Callers read and
 * write cells, set the point and radii, and save. Writing a cell or setting the point or radii
 * changes state under sync and then sets wake. One background thread loops through Step, which
 * flushes redraws of dirty chunks, else rebuilds the nearest-first load list when a plan is asked
 * for, else loads one chunk from that list. Persistence calls, generation and event handlers all
 * run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Blocksters.Logger;
using Blocksters.MathLib;
using Blocksters.Terrain.generator;

namespace Blocksters.Terrain.chunk
{
    /// <summary>The blocks of a world, loaded in chunks around a followed point.</summary>
    public interface IWorld
    {
        event ChunkDroppedEventHandler ChunkDroppedEvent;
        event ChunkLoadedEventHandler ChunkLoadedEvent;

        /// <summary>The block at a world cell; an empty block where nothing is loaded.</summary>
        Block this[int wx, int wy, int wz] { get; set; }

        Vector3i MinVisibleRadius { get; }
        Vector3i MaxVisibleRadius { get; }
        void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius);

        void InitPlayer(Vector3i point);
        void FollowPlayer(Vector3i point);

        void Save();
        void Stop();
        int Pending();
        int ChunkCount { get; }
        IWorldPersistence persistence { get; set; }
    }

    /// <summary>
    /// Loads chunks on a thread of its own, nearest first, out to the min radius around the point
    /// given to FollowPlayer, and drops those gone past the max radius (radii in blocks per axis,
    /// an ellipsoid). A chunk comes from the persistence if it was saved, else from the generator.
    /// All events are raised on that thread. A write marks its chunk (and the neighbours whose
    /// faces it touches) to be raised as loaded again, so they are redrawn.
    /// </summary>
    public class PriorityWorld : IWorld
    {
        public event ChunkDroppedEventHandler ChunkDroppedEvent;
        public event ChunkLoadedEventHandler ChunkLoadedEvent;

        private readonly IChunkGenerator generator;
        private IWorldPersistence worldPersistence;

        // sync guards every field below it, and the cells of loaded chunks while written.
        private readonly object sync = new object();
        private readonly Dictionary<Vector3i, Chunk> chunks = new Dictionary<Vector3i, Chunk>();
        /// <summary>
        /// Origins of loaded chunks to raise as loaded again on the next Step; being a set, several
        /// writes to one chunk between steps give one redraw.
        /// </summary>
        private readonly HashSet<Vector3i> dirty = new HashSet<Vector3i>();
        private Vector3i minRadius;
        private Vector3i maxRadius;
        private Vector3i center;
        private bool hasCenter;
        /// <summary>
        /// Set when the point or radii change; Step then runs Plan once, with copies of the point
        /// and radii taken under the lock.
        /// </summary>
        private bool replan;
        /// <summary>
        /// Sorted nearest first; next is the index of the next entry to take, so Plan swaps in a
        /// new list and resets next instead of removing entries, and Pending is toLoad.Count minus
        /// next.
        /// </summary>
        private List<Vector3i> toLoad = new List<Vector3i>();
        private int next;

        /// <summary>
        /// Signalled after each change that gives the loader work, so it does not wait out its 250
        /// ms idle timeout; being auto-reset, several signals before one wait wake it once.
        /// </summary>
        private readonly AutoResetEvent wake = new AutoResetEvent(false);
        /// <summary>
        /// Volatile so the loader loop sees the write from Stop without taking the lock.
        /// </summary>
        private volatile bool stopping;
        private readonly Thread thread;

        public PriorityWorld(IChunkGenerator generator, Vector3i minRadius, Vector3i maxRadius, IWorldPersistence persistence)
        {
            this.generator = generator;
            this.minRadius = minRadius;
            this.maxRadius = maxRadius;
            this.worldPersistence = persistence;
            thread = new Thread(Run);
            // A background thread does not keep the process alive once the foreground threads end.
            thread.IsBackground = true;
            thread.Name = "Chunk loader";
            thread.Start();
        }

        public Block this[int wx, int wy, int wz]
        {
            get
            {
                Vector3i origin = OriginOf(wx, wy, wz);
                Chunk chunk;
                lock (sync)
                {
                    chunks.TryGetValue(origin, out chunk);
                }
                // A cell of an unloaded chunk reads as a None block; only the chunk lookup is
                // locked, and the cell read after it is not.
                if (chunk == null)
                    return new Block(BlockTypes.None);
                return chunk[wx - origin.X, wy - origin.Y, wz - origin.Z];
            }
            set
            {
                Vector3i origin = OriginOf(wx, wy, wz);
                // Offsets within the chunk run from 0 to Chunk.Size - 1 because the origin is
                // floored: with a size of 32, wx = -1 gives origin -32 and x = 31.
                int x = wx - origin.X, y = wy - origin.Y, z = wz - origin.Z;
                lock (sync)
                {
                    Chunk chunk;
                    // A write into a chunk that is not loaded is dropped.
                    if (!chunks.TryGetValue(origin, out chunk))
                        return;
                    chunk[x, y, z] = value;
                    // Modified makes Save, or Plan when it drops the chunk, write the chunk to the
                    // persistence.
                    chunk.Modified = true;
                    dirty.Add(origin);
                    // A cell on a side also shows or hides a face of the chunk beyond it.
                    for (int face = 0; face < 6; face++)
                    {
                        Vector3i n = BlockFace.normal[face];
                        // along is the cell's offset on the face normal's axis and edge is that
                        // side's offset: for a normal of +X, a cell with x = Size - 1 touches the
                        // chunk at origin.X + Size, which is marked only if it is loaded.
                        int along = n.X != 0 ? x : (n.Y != 0 ? y : z);
                        int edge = (n.X + n.Y + n.Z) > 0 ? Chunk.Size - 1 : 0;
                        Vector3i beyond = new Vector3i(origin.X + n.X * Chunk.Size, origin.Y + n.Y * Chunk.Size, origin.Z + n.Z * Chunk.Size);
                        if (along == edge && chunks.ContainsKey(beyond))
                            dirty.Add(beyond);
                    }
                }
                // Set outside the lock so the loader wakes and raises the redraw.
                wake.Set();
            }
        }

        public Vector3i MinVisibleRadius
        {
            get { return minRadius; }
        }

        public Vector3i MaxVisibleRadius
        {
            get { return maxRadius; }
        }

        public void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius)
        {
            lock (sync)
            {
                minRadius = MinVisibleRadius;
                maxRadius = MaxVisibleRadius;
                // Without a point from FollowPlayer there is nothing to plan around, and the first
                // FollowPlayer sets replan itself.
                replan = hasCenter;
            }
            wake.Set();
        }

        public void InitPlayer(Vector3i point)
        {
            // The first point is handled like any later one: it only sets the point and asks for a
            // plan.
            FollowPlayer(point);
        }

        public void FollowPlayer(Vector3i point)
        {
            lock (sync)
            {
                center = point;
                hasCenter = true;
                replan = true;
            }
            wake.Set();
        }

        /// <summary>Writes the chunks changed since they were last saved to the persistence.</summary>
        public void Save()
        {
            // Serializing and clearing Modified happen in one locked pass, so a later write marks
            // the chunk again; the persistence is called after the lock is released, so readers,
            // writers and the loader do not wait on it.
            List<Chunk> changed = new List<Chunk>();
            List<byte[]> cells = new List<byte[]>();
            lock (sync)
            {
                foreach (Chunk chunk in chunks.Values)
                {
                    if (chunk.Modified)
                    {
                        changed.Add(chunk);
                        cells.Add(chunk.Serialize());
                        chunk.Modified = false;
                    }
                }
            }
            for (int i = 0; i < changed.Count; i++)
                worldPersistence.SaveChunk(changed[i].Origin, cells[i]);
        }

        /// <summary>Ends the load thread; calling it again does nothing.</summary>
        public void Stop()
        {
            stopping = true;
            wake.Set();
            // From any other thread this waits at most 10 seconds for the loader; on the loader
            // itself, as from an event handler, the join would wait on its own thread, so it is
            // skipped.
            if (Thread.CurrentThread != thread)
                thread.Join(10000);
        }

        /// <summary>How many chunks wait to be loaded.</summary>
        public int Pending()
        {
            lock (sync)
            {
                return toLoad.Count - next;
            }
        }

        public int ChunkCount
        {
            get
            {
                lock (sync)
                {
                    return chunks.Count;
                }
            }
        }

        public IWorldPersistence persistence
        {
            get { return worldPersistence; }
            set { worldPersistence = value; }
        }

        /// <summary>The loaded chunk whose origin this is, or null.</summary>
        internal Chunk GetChunk(Vector3i origin)
        {
            lock (sync)
            {
                Chunk chunk;
                chunks.TryGetValue(origin, out chunk);
                return chunk;
            }
        }

        /// <summary>The type the generator gives a cell, for cells of chunks not loaded.</summary>
        internal BlockType GeneratedType(int wx, int wy, int wz)
        {
            // Asks the generator directly and outside the lock, so the result ignores writes and
            // saved chunks.
            return generator.get(wx, wy, wz).type;
        }

        private static Vector3i OriginOf(int wx, int wy, int wz)
        {
            // Floor, not truncation, so that -1 falls in the chunk at -32.
            return new Vector3i(FloorToChunk(wx), FloorToChunk(wy), FloorToChunk(wz));
        }

        private static int FloorToChunk(int v)
        {
            // Floors v to a multiple of Chunk.Size. Taking Chunk.Size as 32: v = 40 gives 32; v =
            // -32 gives (-31 / 32 - 1) * 32 = -32; v = -33 gives (-32 / 32 - 1) * 32 = -64.
            return (v >= 0 ? v / Chunk.Size : (v + 1) / Chunk.Size - 1) * Chunk.Size;
        }

        private void Run()
        {
            while (!stopping)
            {
                try
                {
                    // Step returns false only when nothing is left to do; the thread then sleeps
                    // until wake is set or 250 ms pass.
                    if (!Step())
                        wake.WaitOne(250);
                }
                catch (Exception e)
                {
                    // An exception from one step is logged and the loop goes on, so the loader
                    // thread keeps running.
                    LogManager.Log(typeof(PriorityWorld), Level.Error, "Chunk load thread: " + e, e);
                }
            }
        }

        /// <summary>Does one piece of work, redraws first; false when there was none.</summary>
        private bool Step()
        {
            List<Chunk> redraw = new List<Chunk>();
            bool plan;
            Vector3i point, min, max;
            lock (sync)
            {
                // Origins whose chunks were dropped after being marked are skipped.
                foreach (Vector3i origin in dirty)
                {
                    Chunk chunk;
                    if (chunks.TryGetValue(origin, out chunk))
                        redraw.Add(chunk);
                }
                dirty.Clear();
                plan = replan;
                replan = false;
                point = center;
                min = minRadius;
                max = maxRadius;
            }
            if (redraw.Count > 0)
            {
                foreach (Chunk chunk in redraw)
                    RaiseLoaded(chunk);
                // Redraws go before a plan; a plan taken from replan here is put back so the next
                // Step runs it.
                if (plan)
                {
                    lock (sync)
                    {
                        replan = true;
                    }
                }
                return true;
            }
            if (plan)
            {
                Plan(point, min, max);
                return true;
            }

            Vector3i wanted;
            lock (sync)
            {
                // One entry is taken per call, so new redraws or a new plan are seen between
                // loads; an entry already loaded is skipped but still counts as work.
                if (next >= toLoad.Count)
                    return false;
                wanted = toLoad[next++];
                if (chunks.ContainsKey(wanted))
                    return true;
            }
            // Produce runs without the lock, so other threads keep reading and writing cells while
            // a chunk is made.
            Chunk loaded = Produce(wanted);
            lock (sync)
            {
                chunks[wanted] = loaded;
            }
            RaiseLoaded(loaded);
            return true;
        }

        /// <summary>Drops the chunks past max, saving the changed ones, and lists those to load.</summary>
        private void Plan(Vector3i point, Vector3i min, Vector3i max)
        {
            List<Chunk> dropped = new List<Chunk>();
            List<byte[]> cells = new List<byte[]>();
            lock (sync)
            {
                foreach (Chunk chunk in chunks.Values)
                {
                    // A chunk is dropped only past max, while only chunks within min are queued
                    // below; with max wider than min, chunks between the two stay loaded but are
                    // not loaded anew.
                    if (!Within(chunk.Origin, point, max))
                        dropped.Add(chunk);
                }
                foreach (Chunk chunk in dropped)
                {
                    chunks.Remove(chunk.Origin);
                    // Only modified chunks are serialized, under the lock; the others get null and
                    // are simply dropped.
                    cells.Add(chunk.Modified ? chunk.Serialize() : null);
                }
            }
            for (int i = 0; i < dropped.Count; i++)
            {
                if (cells[i] != null)
                    worldPersistence.SaveChunk(dropped[i].Origin, cells[i]);
                // Each dropped chunk is saved before its drop is raised.
                RaiseDropped(dropped[i]);
            }

            List<Vector3i> wanted = new List<Vector3i>();
            List<long> distances = new List<long>();
            // Box of chunk origins covering point ± min on each axis; Within then trims its
            // corners to the ellipsoid.
            Vector3i low = OriginOf(point.X - min.X, point.Y - min.Y, point.Z - min.Z);
            Vector3i high = OriginOf(point.X + min.X, point.Y + min.Y, point.Z + min.Z);
            for (int x = low.X; x <= high.X; x += Chunk.Size)
            {
                for (int y = low.Y; y <= high.Y; y += Chunk.Size)
                {
                    for (int z = low.Z; z <= high.Z; z += Chunk.Size)
                    {
                        Vector3i origin = new Vector3i(x, y, z);
                        if (!Within(origin, point, min))
                            continue;
                        // Squared distance from the chunk's center to the point, held in long so
                        // that squaring large coordinates cannot overflow int.
                        long dx = x + Chunk.Size / 2 - point.X;
                        long dy = y + Chunk.Size / 2 - point.Y;
                        long dz = z + Chunk.Size / 2 - point.Z;
                        wanted.Add(origin);
                        distances.Add(dx * dx + dy * dy + dz * dz);
                    }
                }
            }
            Vector3i[] order = wanted.ToArray();
            // Sorts the origins by the parallel distances array, nearest first.
            Array.Sort(distances.ToArray(), order);
            lock (sync)
            {
                // Entries not yet taken from an earlier plan are abandoned with the old list.
                toLoad = new List<Vector3i>(order);
                next = 0;
            }
        }

        /// <summary>Whether the chunk at origin comes within the ellipsoid of radii r around point.</summary>
        private static bool Within(Vector3i origin, Vector3i point, Vector3i r)
        {
            // The nearest point of the chunk's box lies in or on the ellipsoid when the per-axis
            // gaps, each scaled by its radius and squared, sum to at most 1.
            double sum = Gap(origin.X, point.X, r.X) + Gap(origin.Y, point.Y, r.Y) + Gap(origin.Z, point.Z, r.Z);
            return sum <= 1.0;
        }

        // The squared distance from p to the chunk's span on one axis, in radii.
        private static double Gap(int start, int p, int radius)
        {
            // d is 0 when p lies within start to start + Size, else the distance to the nearer
            // end. Taking Size as 32: start 0, p 40, radius 16 gives d 8, q 0.5, result 0.25; a
            // radius of 0 is divided as 1.
            double d = Math.Max(0, Math.Max(start - p, p - (start + Chunk.Size)));
            double q = d / Math.Max(radius, 1);
            return q * q;
        }

        private Chunk Produce(Vector3i origin)
        {
            Chunk chunk;
            // A saved copy is used before the generator is asked.
            byte[] saved = worldPersistence.LoadChunk(origin);
            if (saved != null)
            {
                chunk = Chunk.Deserialize(origin, saved);
            }
            else
            {
                chunk = new Chunk(origin);
                for (int x = 0; x < Chunk.Size; x++)
                {
                    for (int z = 0; z < Chunk.Size; z++)
                    {
                        // y is innermost, which matches the generator's per-thread cache of the
                        // last column, so each column's height and trees are worked out once.
                        for (int y = 0; y < Chunk.Size; y++)
                        {
                            Block block = generator.get(origin.X + x, origin.Y + y, origin.Z + z);
                            // Only non-None blocks are stored; the other cells stay as the new
                            // chunk starts.
                            if (block.type != BlockTypes.None)
                                chunk[x, y, z] = block;
                        }
                    }
                }
            }
            // Links the chunk back to this world.
            chunk.world = this;
            return chunk;
        }

        private void RaiseLoaded(Chunk chunk)
        {
            // Copied into a local so that a handler removed between the check and the call cannot
            // turn it null; handlers run on the loader thread, and their exceptions are logged so
            // loading goes on.
            ChunkLoadedEventHandler handler = ChunkLoadedEvent;
            if (handler == null)
                return;
            try
            {
                handler(chunk);
            }
            catch (Exception e)
            {
                LogManager.Log(typeof(PriorityWorld), Level.Error, "ChunkLoadedEvent handler for " + chunk.Origin + ": " + e, e);
            }
        }

        private void RaiseDropped(Chunk chunk)
        {
            // Same as RaiseLoaded, for dropped chunks.
            ChunkDroppedEventHandler handler = ChunkDroppedEvent;
            if (handler == null)
                return;
            try
            {
                handler(chunk);
            }
            catch (Exception e)
            {
                LogManager.Log(typeof(PriorityWorld), Level.Error, "ChunkDroppedEvent handler for " + chunk.Origin + ": " + e, e);
            }
        }
    }
}
