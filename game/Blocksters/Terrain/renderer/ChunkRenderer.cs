using System;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using UnityEngine;

namespace Blocksters.Terrain.renderer
{
    public static class MeshBuilder
    {
        /// <summary>The atlas rectangle of each texture index, set by AtlasLoader.</summary>
        public static Rect[] textureUv;
    }

    public interface IChunkRenderer
    {
        /// <summary>The chunk's mesh, or null if it shows nothing. Runs on the load thread, so it
        /// makes no engine object.</summary>
        MeshParams Render(Chunk chunk);
    }

    /// <summary>A chunk's mesh in chunk-local coordinates, made off the main thread.</summary>
    public class MeshParams
    {
        internal readonly List<Vector3> vertices = new List<Vector3>();
        internal readonly List<int> triangles = new List<int>();
        internal readonly List<Vector2> uv = new List<Vector2>();
        internal readonly Dictionary<Vector3i, int> models = new Dictionary<Vector3i, int>(new Vector3iEqualityComparer());

        /// <summary>Puts the mesh into mesh; main thread only.</summary>
        public void ToMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.uv = uv.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }

        /// <summary>The chunk-local cells of blocks drawn by a model, with the model's index.</summary>
        public Dictionary<Vector3i, int> getModels()
        {
            return models;
        }
    }

    /// <summary>
    /// Draws one quad for every face between a cube block and a neighbour that does not hide it
    /// (not opaque, and not the same liquid). Cells past the chunk's sides are read from the
    /// loaded neighbour chunks, else from the generator. Blocks with a model are listed instead.
    /// </summary>
    public class ChunkRendererRLE3 : IChunkRenderer
    {
        private const int S = Chunk.Size;
        private const int P = Chunk.Size + 2;

        // Per face (BlockFace order): a corner, then the "up" and "right" edges seen from outside,
        // wound clockwise as the engine wants front faces.
        private static readonly int[,] Corners = {
            { 0, 1, 0, 0, 0, 1, 1, 0, 0 },
            { 0, 0, 0, 1, 0, 0, 0, 0, 1 },
            { 0, 0, 0, 0, 1, 0, 1, 0, 0 },
            { 1, 0, 1, 0, 1, 0, -1, 0, 0 },
            { 0, 0, 1, 0, 1, 0, 0, 0, -1 },
            { 1, 0, 0, 0, 1, 0, 0, 0, 1 }
        };

        public MeshParams Render(Chunk chunk)
        {
            if (chunk.IsEmpty)
                return null;
            byte[] ids = Padded(chunk);
            MeshParams mesh = new MeshParams();
            int[] neighbourStep = { 1, -1, -P, P, -P * P, P * P };
            for (int x = 0; x < S; x++)
            {
                for (int z = 0; z < S; z++)
                {
                    for (int y = 0; y < S; y++)
                    {
                        int i = Index(x, y, z);
                        BlockType type = BlockTypes.GetById(ids[i]);
                        if (type.model != 0)
                        {
                            mesh.models[new Vector3i(x, y, z)] = type.model;
                            continue;
                        }
                        if (!type.IsCube)
                            continue;
                        for (int face = 0; face < 6; face++)
                        {
                            BlockType next = BlockTypes.GetById(ids[i + neighbourStep[face]]);
                            if (next.IsOpaque || (type.liquid && next == type))
                                continue;
                            AddFace(mesh, x, y, z, face, type.GetSurface(next, face));
                        }
                    }
                }
            }
            if (mesh.vertices.Count == 0 && mesh.models.Count == 0)
                return null;
            return mesh;
        }

        private static int Index(int x, int y, int z)
        {
            return ((x + 1) * P + (z + 1)) * P + (y + 1);
        }

        /// <summary>The chunk's type ids with a border of one cell from around it.</summary>
        private static byte[] Padded(Chunk chunk)
        {
            byte[] ids = new byte[P * P * P];
            for (int x = 0; x < S; x++)
            {
                for (int z = 0; z < S; z++)
                {
                    for (int y = 0; y < S; y++)
                        ids[Index(x, y, z)] = chunk.TypeId(x, y, z);
                }
            }
            PriorityWorld world = chunk.world;
            if (world == null)
                return ids;
            Vector3i o = chunk.Origin;
            for (int face = 0; face < 6; face++)
            {
                Vector3i n = BlockFace.normal[face];
                Chunk beyond = world.GetChunk(new Vector3i(o.X + n.X * S, o.Y + n.Y * S, o.Z + n.Z * S));
                for (int a = 0; a < S; a++)
                {
                    for (int b = 0; b < S; b++)
                    {
                        // Local cell just past this side, and the same cell in the chunk beyond.
                        int x = n.X != 0 ? (n.X > 0 ? S : -1) : a;
                        int z = n.Z != 0 ? (n.Z > 0 ? S : -1) : (n.X != 0 ? a : b);
                        int y = n.Y != 0 ? (n.Y > 0 ? S : -1) : b;
                        byte id;
                        if (beyond != null)
                            id = beyond.TypeId(x - n.X * S, y - n.Y * S, z - n.Z * S);
                        else
                            id = world.GeneratedType(o.X + x, o.Y + y, o.Z + z).id;
                        ids[Index(x, y, z)] = id;
                    }
                }
            }
            return ids;
        }

        private static void AddFace(MeshParams mesh, int x, int y, int z, int face, Surface surface)
        {
            float u0 = 0, v0 = 0, u1 = 1, v1 = 1;
            Rect[] atlas = MeshBuilder.textureUv;
            if (atlas != null && surface.Texture < atlas.Length)
            {
                Rect r = atlas[surface.Texture];
                u0 = r.xMin;
                v0 = r.yMin;
                u1 = r.xMax;
                v1 = r.yMax;
            }
            int first = mesh.vertices.Count;
            float cx = x + Corners[face, 0], cy = y + Corners[face, 1], cz = z + Corners[face, 2];
            int ux = Corners[face, 3], uy = Corners[face, 4], uz = Corners[face, 5];
            int rx = Corners[face, 6], ry = Corners[face, 7], rz = Corners[face, 8];
            mesh.vertices.Add(new Vector3(cx, cy, cz));
            mesh.vertices.Add(new Vector3(cx + ux, cy + uy, cz + uz));
            mesh.vertices.Add(new Vector3(cx + ux + rx, cy + uy + ry, cz + uz + rz));
            mesh.vertices.Add(new Vector3(cx + rx, cy + ry, cz + rz));
            mesh.uv.Add(new Vector2(u0, v0));
            mesh.uv.Add(new Vector2(u0, v1));
            mesh.uv.Add(new Vector2(u1, v1));
            mesh.uv.Add(new Vector2(u1, v0));
            mesh.triangles.Add(first);
            mesh.triangles.Add(first + 1);
            mesh.triangles.Add(first + 2);
            mesh.triangles.Add(first);
            mesh.triangles.Add(first + 2);
            mesh.triangles.Add(first + 3);
        }
    }
}
