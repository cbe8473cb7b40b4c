using System;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using UnityEngine;

namespace Blocksters.Terrain.collider
{
    public delegate void TerrainCollideEventHandler(TerrainColliderHit hit);

    /// <summary>One contact of a moving shape with a solid cell.</summary>
    public class TerrainColliderHit
    {
        /// <summary>True when the shape was already inside the cell before moving.</summary>
        public bool overlap;
        /// <summary>Unit direction that leads the shape away from the cell.</summary>
        public Vector3 normal;
        /// <summary>The whole move asked for.</summary>
        public Vector3 velocity;
        /// <summary>Where the shape's center was at the contact.</summary>
        public Vector3 sphereCenter;
        /// <summary>The cell touched.</summary>
        public int x, y, z;
    }

    /// <summary>Moves a shape through the world's solid cells.</summary>
    public abstract class TerrainCollider
    {
        /// <summary>Raised during ClipMove for each contact.</summary>
        public event TerrainCollideEventHandler OnCollide;
        /// <summary>Logs every contact.</summary>
        public bool debug;

        protected readonly IWorld world;

        protected TerrainCollider(IWorld world)
        {
            this.world = world;
        }

        /// <summary>
        /// Moves the shape's center from from toward to and returns where it stops. flags tell which
        /// sides met the terrain: Below when it landed on something.
        /// </summary>
        public abstract Vector3 ClipMove(Vector3 from, Vector3 to, out CollisionFlags flags);

        protected bool Solid(int x, int y, int z)
        {
            return world[x, y, z].IsSolid;
        }

        protected void Contact(bool overlap, double[] normal, Vector3 velocity, double[] center, int x, int y, int z)
        {
            TerrainColliderHit hit = new TerrainColliderHit();
            hit.overlap = overlap;
            hit.normal = new Vector3((float)normal[0], (float)normal[1], (float)normal[2]);
            hit.velocity = velocity;
            hit.sphereCenter = new Vector3((float)center[0], (float)center[1], (float)center[2]);
            hit.x = x;
            hit.y = y;
            hit.z = z;
            if (debug)
                Debug.Log("Terrain contact at (" + x + ", " + y + ", " + z + "), overlap " + overlap);
            TerrainCollideEventHandler handler = OnCollide;
            if (handler != null)
                handler(hit);
        }

        protected static int Floor(double v)
        {
            return (int)Math.Floor(v);
        }
    }

    /// <summary>
    /// A box, given relative to the center, swept one axis at a time (y, then x, then z): each
    /// axis moves until the box's leading side meets a solid cell.
    /// </summary>
    public class AABBTerrainCollider : TerrainCollider
    {
        // Touching a cell is not overlapping it; this much slack absorbs rounding to float.
        private const double Eps = 1e-3;
        private readonly double[] min;
        private readonly double[] max;

        public AABBTerrainCollider(AABB box, IWorld world) : base(world)
        {
            min = new double[] { box.Min.x, box.Min.y, box.Min.z };
            max = new double[] { box.Max.x, box.Max.y, box.Max.z };
        }

        public override Vector3 ClipMove(Vector3 from, Vector3 to, out CollisionFlags flags)
        {
            flags = CollisionFlags.None;
            Vector3 velocity = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
            double[] pos = { from.x, from.y, from.z };
            double[] delta = { (double)to.x - from.x, (double)to.y - from.y, (double)to.z - from.z };
            ReportOverlaps(pos, velocity);
            int[] order = { 1, 0, 2 };
            foreach (int a in order)
            {
                double d = delta[a];
                if (d == 0)
                    continue;
                int b = (a + 1) % 3, c = (a + 2) % 3;
                int bLow = Floor(pos[b] + min[b] + Eps), bHigh = Floor(pos[b] + max[b] - Eps);
                int cLow = Floor(pos[c] + min[c] + Eps), cHigh = Floor(pos[c] + max[c] - Eps);
                int[] cell = new int[3];
                bool blocked = false;
                if (d > 0)
                {
                    double lead = pos[a] + max[a];
                    for (int layer = Floor(lead - Eps) + 1; layer <= Floor(lead + d - Eps) && !blocked; layer++)
                    {
                        blocked = SolidInLayer(a, layer, b, bLow, bHigh, c, cLow, cHigh, cell);
                        if (blocked)
                            d = layer - lead;
                    }
                }
                else
                {
                    double lead = pos[a] + min[a];
                    for (int layer = Floor(lead + Eps) - 1; layer >= Floor(lead + d + Eps) && !blocked; layer--)
                    {
                        blocked = SolidInLayer(a, layer, b, bLow, bHigh, c, cLow, cHigh, cell);
                        if (blocked)
                            d = layer + 1 - lead;
                    }
                }
                pos[a] += d;
                if (blocked)
                {
                    double[] normal = new double[3];
                    normal[a] = delta[a] > 0 ? -1 : 1;
                    if (a != 1)
                        flags |= CollisionFlags.Sides;
                    else
                        flags |= delta[a] > 0 ? CollisionFlags.Above : CollisionFlags.Below;
                    Contact(false, normal, velocity, pos, cell[0], cell[1], cell[2]);
                }
            }
            return new Vector3((float)pos[0], (float)pos[1], (float)pos[2]);
        }

        // Whether a solid cell lies in the given layer across axis a, within the box's span.
        private bool SolidInLayer(int a, int layer, int b, int bLow, int bHigh, int c, int cLow, int cHigh, int[] cell)
        {
            cell[a] = layer;
            for (int i = bLow; i <= bHigh; i++)
            {
                for (int j = cLow; j <= cHigh; j++)
                {
                    cell[b] = i;
                    cell[c] = j;
                    if (Solid(cell[0], cell[1], cell[2]))
                        return true;
                }
            }
            return false;
        }

        // Reports the solid cells the box is inside of before it moves.
        private void ReportOverlaps(double[] pos, Vector3 velocity)
        {
            for (int x = Floor(pos[0] + min[0] + Eps); x <= Floor(pos[0] + max[0] - Eps); x++)
            {
                for (int y = Floor(pos[1] + min[1] + Eps); y <= Floor(pos[1] + max[1] - Eps); y++)
                {
                    for (int z = Floor(pos[2] + min[2] + Eps); z <= Floor(pos[2] + max[2] - Eps); z++)
                    {
                        if (!Solid(x, y, z))
                            continue;
                        // Away from the cell's center along the axis where the box is farthest out.
                        double[] away = {
                            pos[0] + (min[0] + max[0]) / 2 - (x + 0.5),
                            pos[1] + (min[1] + max[1]) / 2 - (y + 0.5),
                            pos[2] + (min[2] + max[2]) / 2 - (z + 0.5)
                        };
                        int axis = 1;
                        for (int i = 0; i < 3; i++)
                        {
                            if (Math.Abs(away[i]) > Math.Abs(away[axis]))
                                axis = i;
                        }
                        double[] normal = new double[3];
                        normal[axis] = away[axis] < 0 ? -1 : 1;
                        Contact(true, normal, velocity, pos, x, y, z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// An upright ellipsoid of the given radii around the center. The move is cut into steps of
    /// at most half the smallest radius; after each, the ellipsoid is pushed out of the cells it
    /// went into and the rest of the move slides along them.
    /// </summary>
    public class EllipseTerrainCollider : TerrainCollider
    {
        // A start overlap deeper than this (in radii) is reported as such.
        private const double StuckDepth = 0.05;
        private const int Iterations = 4;
        private readonly double[] radii;

        public EllipseTerrainCollider(Vector3 radii, IWorld world) : base(world)
        {
            this.radii = new double[] { radii.x, radii.y, radii.z };
        }

        public override Vector3 ClipMove(Vector3 from, Vector3 to, out CollisionFlags flags)
        {
            flags = CollisionFlags.None;
            Vector3 velocity = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
            double[] pos = { from.x, from.y, from.z };
            double[] move = { (double)to.x - from.x, (double)to.y - from.y, (double)to.z - from.z };

            int[] cell = new int[3];
            double[] normal = new double[3];
            if (Deepest(pos, cell, normal) > StuckDepth)
                Contact(true, normal, velocity, pos, cell[0], cell[1], cell[2]);

            double length = Math.Sqrt(move[0] * move[0] + move[1] * move[1] + move[2] * move[2]);
            double smallest = Math.Min(radii[0], Math.Min(radii[1], radii[2]));
            int steps = Math.Max(1, (int)Math.Ceiling(length / Math.Max(smallest * 0.5, 1e-3)));
            double[] step = { move[0] / steps, move[1] / steps, move[2] / steps };
            for (int s = 0; s < steps; s++)
            {
                for (int i = 0; i < 3; i++)
                    pos[i] += step[i];
                for (int n = 0; n < Iterations; n++)
                {
                    double depth = Deepest(pos, cell, normal);
                    if (depth <= 0)
                        break;
                    PushOut(pos, cell);
                    if (normal[1] > 0.5)
                        flags |= CollisionFlags.Below;
                    else if (normal[1] < -0.5)
                        flags |= CollisionFlags.Above;
                    else
                        flags |= CollisionFlags.Sides;
                    Contact(false, normal, velocity, pos, cell[0], cell[1], cell[2]);
                    // Slide: keep only the part of the move that does not go into the cell.
                    double into = step[0] * normal[0] + step[1] * normal[1] + step[2] * normal[2];
                    if (into < 0)
                    {
                        for (int i = 0; i < 3; i++)
                            step[i] -= normal[i] * into;
                    }
                }
            }
            return new Vector3((float)pos[0], (float)pos[1], (float)pos[2]);
        }

        /// <summary>
        /// The solid cell the ellipsoid goes deepest into, its depth in radii (0 or less when
        /// free), and the unit normal of the ellipsoid's surface that leads away from it.
        /// </summary>
        private double Deepest(double[] pos, int[] cell, double[] normal)
        {
            double best = 0;
            double[] scaled = new double[3];
            for (int x = Floor(pos[0] - radii[0]); x <= Floor(pos[0] + radii[0]); x++)
            {
                for (int y = Floor(pos[1] - radii[1]); y <= Floor(pos[1] + radii[1]); y++)
                {
                    for (int z = Floor(pos[2] - radii[2]); z <= Floor(pos[2] + radii[2]); z++)
                    {
                        if (!Solid(x, y, z))
                            continue;
                        double depth = 1 - ScaledAway(pos, x, y, z, scaled);
                        if (depth <= best)
                            continue;
                        best = depth;
                        cell[0] = x;
                        cell[1] = y;
                        cell[2] = z;
                        // The surface normal is the scaled direction divided by the radii again.
                        double len = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            normal[i] = scaled[i] / radii[i];
                            len += normal[i] * normal[i];
                        }
                        len = Math.Sqrt(len);
                        for (int i = 0; i < 3; i++)
                            normal[i] = len > 0 ? normal[i] / len : (i == 1 ? 1 : 0);
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// The distance, in radii, from the center to the nearest point of the cell, with the
        /// unit direction (in radii) from that point to the center in away. When the center is
        /// inside the cell the distance is 0 and away leads out by the shortest way.
        /// </summary>
        private double ScaledAway(double[] pos, int x, int y, int z, double[] away)
        {
            int[] c = { x, y, z };
            double len = 0;
            for (int i = 0; i < 3; i++)
            {
                double nearest = Math.Max(c[i], Math.Min(c[i] + 1, pos[i]));
                away[i] = (pos[i] - nearest) / radii[i];
                len += away[i] * away[i];
            }
            len = Math.Sqrt(len);
            if (len > 1e-9)
            {
                for (int i = 0; i < 3; i++)
                    away[i] /= len;
                return len;
            }
            int axis = 0;
            double shortest = double.MaxValue;
            double sign = 1;
            for (int i = 0; i < 3; i++)
            {
                away[i] = 0;
                double up = (c[i] + 1 - pos[i]) / radii[i], down = (pos[i] - c[i]) / radii[i];
                if (up < shortest) { shortest = up; axis = i; sign = 1; }
                if (down < shortest) { shortest = down; axis = i; sign = -1; }
            }
            away[axis] = sign;
            // Going out through that side takes the distance to it plus a whole radius.
            return -shortest;
        }

        // Moves the center until the ellipsoid just touches the cell.
        private void PushOut(double[] pos, int[] cell)
        {
            double[] away = new double[3];
            double distance = ScaledAway(pos, cell[0], cell[1], cell[2], away);
            double push = 1 - distance + 1e-6;
            for (int i = 0; i < 3; i++)
                pos[i] += away[i] * push * radii[i];
        }
    }
}
