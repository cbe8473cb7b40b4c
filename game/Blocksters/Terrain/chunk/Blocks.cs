using System;
using System.Collections.Generic;

namespace Blocksters.Terrain.chunk
{
    /// <summary>How one face of a block is drawn.</summary>
    public struct Surface
    {
        /// <summary>Index into MeshBuilder.textureUv.</summary>
        public int Texture;
        /// <summary>Index into the renderer's materials.</summary>
        public int Material;

        public Surface(int texture, int material)
        {
            Texture = texture;
            Material = material;
        }
    }

    /// <summary>
    /// What a kind of block is. Its name is the name of its inventory item. Types are shared and
    /// compared by reference (block.type == BlockTypes.Water).
    /// </summary>
    public class BlockType
    {
        /// <summary>Position in BlockTypes' table, which is also what chunks store and save.</summary>
        public readonly byte id;
        public readonly string name;
        public readonly bool solid;
        public readonly bool liquid;
        public readonly bool diggable;
        public readonly bool scoopable;
        /// <summary>0 for a plain cube; otherwise the block is drawn by the chunk's model of that
        /// index (6 is a climbable one).</summary>
        public readonly int model;
        /// <summary>Index into the collider loader's physic materials.</summary>
        public readonly int physicalMaterial;
        // Atlas tiles of the top, bottom and side faces; -1 for a block that is never drawn.
        private readonly int top;
        private readonly int bottom;
        private readonly int side;

        internal BlockType(byte id, string name, bool solid, bool liquid, int model, int top, int bottom, int side)
        {
            this.id = id;
            this.name = name;
            this.solid = solid;
            this.liquid = liquid;
            this.diggable = solid;
            this.scoopable = liquid;
            this.model = model;
            this.physicalMaterial = 0;
            this.top = top;
            this.bottom = bottom;
            this.side = side;
        }

        /// <summary>Solid cubes break into particles of their own texture.</summary>
        public bool HasParticles
        {
            get { return solid && model == 0; }
        }

        /// <summary>Drawn by the chunk mesh, as opposed to empty or drawn by a model.</summary>
        internal bool IsCube
        {
            get { return top >= 0 && model == 0; }
        }

        /// <summary>Hides the faces of the blocks behind it.</summary>
        internal bool IsOpaque
        {
            get { return solid && IsCube; }
        }

        /// <summary>The surface of the given face (see BlockFace) next to the neighbour block.</summary>
        public Surface GetSurface(BlockType neighbour, int face)
        {
            int tile = face == 0 ? top : (face == 1 ? bottom : side);
            return new Surface(Math.Max(tile, 0), 0);
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// The table of block types. Ids are positions in the table and are saved with the chunks, so
    /// new types go at its end. Atlas tiles used: 0 grass top, 1 grass side, 2 dirt, 3 rock,
    /// 4 sand, 5 water, 6 bark, 7 wood rings, 8 birch bark, 9 palm bark, 10 coal ore, 11 lava,
    /// 12 swamp, 13 leaves, 14 bed, 15 forgotten grass top, 16 forgotten grass side.
    /// </summary>
    public static class BlockTypes
    {
        private static readonly List<BlockType> all = new List<BlockType>();
        private static readonly Dictionary<string, BlockType> byName = new Dictionary<string, BlockType>();

        public static readonly BlockType None = Add("None", false, false, 0, -1, -1, -1);
        public static readonly BlockType Rock = Add("Rock", true, false, 0, 3, 3, 3);
        public static readonly BlockType Dirt = Add("Dirt", true, false, 0, 2, 2, 2);
        public static readonly BlockType Grass = Add("Grass", true, false, 0, 0, 2, 1);
        public static readonly BlockType ForgottenGrass = Add("Forgotten Grass", true, false, 0, 15, 2, 16);
        public static readonly BlockType Sand = Add("Sand", true, false, 0, 4, 4, 4);
        public static readonly BlockType Water = Add("Water", false, true, 0, 5, 5, 5);
        public static readonly BlockType Lava = Add("Lava", false, true, 0, 11, 11, 11);
        public static readonly BlockType Swamp = Add("Swamp", false, true, 0, 12, 12, 12);
        public static readonly BlockType Bark = Add("Bark", true, false, 0, 7, 7, 6);
        public static readonly BlockType BirchBark = Add("Birch Bark", true, false, 0, 7, 7, 8);
        public static readonly BlockType PalmBark = Add("Palm Bark", true, false, 0, 7, 7, 9);
        public static readonly BlockType Leaves = Add("Leaves", true, false, 0, 13, 13, 13);
        public static readonly BlockType CoalOre = Add("Coal Ore", true, false, 0, 10, 10, 10);
        public static readonly BlockType Bed = Add("Bed", true, false, 1, 14, 14, 14);
        /// <summary>Hidden under the ground and looking like dirt; its data is the id of the mob it
        /// spawns.</summary>
        public static readonly BlockType Spawner = Add("Spawner", true, false, 0, 2, 2, 2);
        /// <summary>Climbable: drawn by model 6.</summary>
        public static readonly BlockType Ladder = Add("Ladder", true, false, 6, 6, 6, 6);

        private static BlockType Add(string name, bool solid, bool liquid, int model, int top, int bottom, int side)
        {
            BlockType type = new BlockType((byte)all.Count, name, solid, liquid, model, top, bottom, side);
            all.Add(type);
            byName.Add(name, type);
            return type;
        }

        /// <summary>The type named so; throws KeyNotFoundException for an unknown name.</summary>
        public static BlockType GetByName(string name)
        {
            BlockType type;
            if (name == null || !byName.TryGetValue(name, out type))
                throw new KeyNotFoundException("No block type named " + name);
            return type;
        }

        /// <summary>The type of the given id; an unknown id (from a newer save) reads as None.</summary>
        internal static BlockType GetById(int id)
        {
            return id < all.Count ? all[id] : None;
        }
    }

    /// <summary>One cell of the world: its type, a data byte (a mob id for spawners, an
    /// orientation for placed models) and a light level.</summary>
    public struct Block
    {
        public BlockType type;
        public byte data;
        public byte light;

        public Block(BlockType type) : this(type, 0, 0)
        {
        }

        public Block(BlockType type, byte data) : this(type, data, 0)
        {
        }

        public Block(BlockType type, byte data, byte light)
        {
            this.type = type ?? BlockTypes.None;
            this.data = data;
            this.light = light;
        }

        public bool IsSolid
        {
            get { return type != null && type.solid; }
        }

        public bool IsLiquid
        {
            get { return type != null && type.liquid; }
        }

        public override string ToString()
        {
            return (type != null ? type.name : "None") + ":" + data;
        }
    }
}
