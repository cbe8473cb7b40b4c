using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blocksters.MathLib
{
    /// <summary>
    /// The six faces of a block: 0 top (+y), 1 bottom (-y), 2 west (-z), 3 east (+z), 4 south (-x)
    /// and 5 north (+x), the order the block textures use.
    /// </summary>
    public static class BlockFace
    {
        public const int Top = 0;
        public const int Bottom = 1;
        public const int West = 2;
        public const int East = 3;
        public const int South = 4;
        public const int North = 5;

        /// <summary>The outward normal of each face, which leads to the neighbour across it.</summary>
        public static readonly Vector3i[] normal = {
            new Vector3i(0, 1, 0), new Vector3i(0, -1, 0),
            new Vector3i(0, 0, -1), new Vector3i(0, 0, 1),
            new Vector3i(-1, 0, 0), new Vector3i(1, 0, 0)
        };

        /// <summary>The face on the other side of the block: 0 and 1, 2 and 3, 4 and 5.</summary>
        public static int Opposite(int face)
        {
            return face ^ 1;
        }
    }

    /// <summary>Walks the cells a ray passes through, in order from the cell of its origin.</summary>
    public static class RayTracer
    {
        // A guard against endless walks; callers stop long before by distance.
        private const int MaxSteps = 100000;

        public struct Hit
        {
            public int x;
            public int y;
            public int z;
            /// <summary>The face of this cell the ray came in through.</summary>
            public int face;
            /// <summary>The face of the previous cell the ray left through, facing this cell.</summary>
            public int prevFace;

            public Hit(int x, int y, int z, int face)
            {
                this.x = x;
                this.y = y;
                this.z = z;
                this.face = face;
                this.prevFace = BlockFace.Opposite(face);
            }
        }

        /// <summary>
        /// Yields lazily, without end, every cell the ray from origin along dir crosses. dir need not
        /// be normalised. The first cell's face is the one the ray would have entered by along its
        /// main axis.
        /// </summary>
        public static IEnumerable<Hit> trace(Vector3 origin, Vector3 dir)
        {
            double[] o = { origin.x, origin.y, origin.z };
            double[] d = { dir.x, dir.y, dir.z };
            int[] cell = new int[3];
            int[] step = new int[3];
            double[] tMax = new double[3];
            double[] tDelta = new double[3];
            // Entering through a face means moving along the opposite of its normal.
            int[] enterPos = { BlockFace.South, BlockFace.Bottom, BlockFace.West };
            int[] enterNeg = { BlockFace.North, BlockFace.Top, BlockFace.East };
            int main = 0;
            for (int i = 0; i < 3; i++)
            {
                cell[i] = (int)Math.Floor(o[i]);
                if (Math.Abs(d[i]) > Math.Abs(d[main]))
                    main = i;
                if (d[i] > 0)
                {
                    step[i] = 1;
                    tMax[i] = (cell[i] + 1 - o[i]) / d[i];
                    tDelta[i] = 1 / d[i];
                }
                else if (d[i] < 0)
                {
                    step[i] = -1;
                    tMax[i] = (cell[i] - o[i]) / d[i];
                    tDelta[i] = -1 / d[i];
                }
                else
                {
                    step[i] = 0;
                    tMax[i] = double.PositiveInfinity;
                    tDelta[i] = double.PositiveInfinity;
                }
            }
            int face = d[main] < 0 ? enterNeg[main] : enterPos[main];
            yield return new Hit(cell[0], cell[1], cell[2], face);
            if (step[0] == 0 && step[1] == 0 && step[2] == 0)
                yield break;
            for (int n = 0; n < MaxSteps; n++)
            {
                int axis = 0;
                if (tMax[1] < tMax[axis])
                    axis = 1;
                if (tMax[2] < tMax[axis])
                    axis = 2;
                if (double.IsInfinity(tMax[axis]) || double.IsNaN(tMax[axis]))
                    yield break;
                cell[axis] += step[axis];
                tMax[axis] += tDelta[axis];
                face = step[axis] > 0 ? enterPos[axis] : enterNeg[axis];
                yield return new Hit(cell[0], cell[1], cell[2], face);
            }
        }
    }
}
