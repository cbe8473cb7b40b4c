/*
 * Builds terrain as a pure function of the seed and the cell: Height sums four octaves of seeded
 * value noise into a column height, and get places layers, water, spawners and trees by comparing
 * y with that height. Every random choice comes from Hash with its own salt, so the seed is the
 * only stored state. GetColumn caches one column per thread, with the trees within two cells of
 * it, so the calls for one column's cells, y innermost, reuse its height and tree list and also
 * find leaves reaching over from neighbouring trees.
 */
using System;
using Blocksters.Terrain.chunk;

namespace Blocksters.Terrain.generator
{
    /// <summary>Gives the block of any cell of a world that nobody changed yet.</summary>
    public interface IChunkGenerator
    {
        /// <summary>The height of the ground in a column: cells below it are ground.</summary>
        int GetTerrainHeight(int x, int z);

        Block get(int x, int y, int z);
    }

    /// <summary>
    /// Rolling land from layered value noise: grass (sand near the shore) over dirt over rock with
    /// coal, water up to SeaLevel, a few trees, and now and then a spawner hidden three blocks down
    /// (mob 0 or 1 on land, 2 under water). The same seed always gives the same land. Safe to call
    /// from several threads.
    /// </summary>
    public class ChunkGenerator : IChunkGenerator
    {
        public const int SeaLevel = 16;
        private const int BaseHeight = 20;
        private const int TreeOdds = 128;
        private const int SpawnerOdds = 1024;

        private readonly uint seed;

        // The last column asked for on each thread: cells come in columns, y innermost.
        [ThreadStatic]
        private static Column lastColumn;

        private class Column
        {
            public ChunkGenerator owner;
            public int x, z, height;
            public int trees;
            public readonly int[] treeX = new int[25], treeZ = new int[25], treeHeight = new int[25];
        }

        public ChunkGenerator(string seed)
        {
            // FNV-1a: string.GetHashCode differs between runs.
            uint h = 2166136261;
            foreach (char c in seed ?? "")
            {
                h ^= c;
                h *= 16777619;
            }
            this.seed = h;
        }

        public int GetTerrainHeight(int x, int z)
        {
            return GetColumn(x, z).height;
        }

        public Block get(int x, int y, int z)
        {
            Column column = GetColumn(x, z);
            int h = column.height;
            // Columns no higher than SeaLevel + 1 get sand in place of grass and dirt, and
            // GetColumn plants no trees on them.
            bool shore = h <= SeaLevel + 1;
            if (y < h)
            {
                // About one column in SpawnerOdds holds a spawner, three cells below its top, in
                // place of the sand or dirt there.
                if (y == h - 3 && Hash(x, z, 7) % SpawnerOdds == 0)
                {
                    byte mob = (byte)(h <= SeaLevel ? 2 : (Hash(x, z, 8) & 1));
                    return new Block(BlockTypes.Spawner, mob);
                }
                if (y == h - 1)
                    return new Block(shore ? BlockTypes.Sand : BlockTypes.Grass);
                // With h = 25: y 24 is grass, y 21 to 23 is dirt (22 may be a spawner), and y 20
                // and below is rock or coal.
                if (y >= h - 4)
                    return new Block(shore ? BlockTypes.Sand : BlockTypes.Dirt);
                // y is folded into the x input so that each cell of a column rolls on its own,
                // about one in 64 coming out as coal.
                if (Hash(x + y * 7919, z, 9) % 64 == 0)
                    return new Block(BlockTypes.CoalOre);
                return new Block(BlockTypes.Rock);
            }
            if (y < SeaLevel)
                return new Block(BlockTypes.Water);
            return new Block(TreeAt(column, x, y, z));
        }

        /// <summary>Bark or leaves of a tree near the column, or None.</summary>
        private static BlockType TreeAt(Column column, int x, int y, int z)
        {
            BlockType found = BlockTypes.None;
            for (int i = 0; i < column.trees; i++)
            {
                int dx = Math.Abs(x - column.treeX[i]);
                int dz = Math.Abs(z - column.treeZ[i]);
                int dy = y - column.treeHeight[i];
                // Relative to a tree's base, dy 0 to 4 is bark in the trunk column. Leaves reach 2
                // at dy 3 and 4 with the corners cut, reach 1 at dy 5 as a full square, and reach
                // 1 at dy 6 without corners. Bark returns at once, while leaves from any tree
                // stand.
                if (dx == 0 && dz == 0 && dy >= 0 && dy <= 4)
                    return BlockTypes.Bark;
                int reach = (dy == 3 || dy == 4) ? 2 : ((dy == 5 || dy == 6) ? 1 : 0);
                bool corner = dx == reach && dz == reach && (reach == 2 || dy == 6);
                if (reach > 0 && dx <= reach && dz <= reach && !corner)
                    found = BlockTypes.Leaves;
            }
            return found;
        }

        private Column GetColumn(int x, int z)
        {
            // lastColumn is static per thread, so owner stops a column cached for another
            // generator from being reused.
            Column column = lastColumn;
            if (column == null)
            {
                column = new Column();
                lastColumn = column;
            }
            else if (column.owner == this && column.x == x && column.z == z)
            {
                return column;
            }
            column.owner = this;
            column.x = x;
            column.z = z;
            column.height = Height(x, z);
            column.trees = 0;
            // Scans the 5 by 5 columns around, which fill at most the 25 slots of Column, since
            // leaves reach two cells from a trunk.
            for (int tx = x - 2; tx <= x + 2; tx++)
            {
                for (int tz = z - 2; tz <= z + 2; tz++)
                {
                    if (Hash(tx, tz, 5) % TreeOdds != 0)
                        continue;
                    int th = (tx == x && tz == z) ? column.height : Height(tx, tz);
                    if (th <= SeaLevel + 1)
                        continue;
                    column.treeX[column.trees] = tx;
                    column.treeZ[column.trees] = tz;
                    column.treeHeight[column.trees] = th;
                    column.trees++;
                }
            }
            return column;
        }

        private int Height(int x, int z)
        {
            // The amplitudes sum to 35.5, so heights run from BaseHeight - 36 to BaseHeight + 35.
            double n = Noise(x, z, 128, 1) * 20
                + Noise(x, z, 48, 2) * 10
                + Noise(x, z, 16, 3) * 4
                + Noise(x, z, 6, 4) * 1.5;
            return BaseHeight + (int)Math.Floor(n);
        }

        /// <summary>Value noise in -1..1 with lattice cells of the given size.</summary>
        private double Noise(int x, int z, int size, uint salt)
        {
            int gx = FloorDiv(x, size), gz = FloorDiv(z, size);
            // Position of x inside its lattice cell as a fraction of size: with size 16, x = -1
            // gives gx = -1 and fx = Smooth(15 / 16).
            double fx = Smooth((x - gx * size) / (double)size);
            double fz = Smooth((z - gz * size) / (double)size);
            double a = Lattice(gx, gz, salt), b = Lattice(gx + 1, gz, salt);
            double c = Lattice(gx, gz + 1, salt), d = Lattice(gx + 1, gz + 1, salt);
            double top = a + (b - a) * fx;
            double bottom = c + (d - c) * fx;
            return top + (bottom - top) * fz;
        }

        private double Lattice(int x, int z, uint salt)
        {
            // Maps the hash range 0 to uint.MaxValue onto -1 to 1.
            return Hash(x, z, salt) / (double)uint.MaxValue * 2 - 1;
        }

        private static double Smooth(double t)
        {
            // 3t² - 2t³ has zero slope at 0 and 1, so neighbouring lattice cells meet without
            // creases; Smooth(0.5) is 0.5.
            return t * t * (3 - 2 * t);
        }

        private static int FloorDiv(int a, int b)
        {
            // Floors where / truncates: FloorDiv(-1, 16) is -1, and FloorDiv(-17, 16) is -2.
            return a >= 0 ? a / b : (a + 1) / b - 1;
        }

        private uint Hash(int x, int z, uint salt)
        {
            // Multiplications here wrap modulo 2^32.
            unchecked
            {
                uint h = seed ^ (salt * 0x9E3779B9u);
                h ^= (uint)x * 0x85EBCA6Bu;
                h = ((h << 13) | (h >> 19)) * 5 + 0xE6546B64u;
                h ^= (uint)z * 0xC2B2AE35u;
                h ^= h >> 16;
                h *= 0x7FEB352Du;
                h ^= h >> 15;
                h *= 0x846CA68Bu;
                h ^= h >> 16;
                return h;
            }
        }
    }
}
