using System;
using UnityEngine;

namespace Blocksters.MathLib
{
    /// <summary>An axis aligned box, given relative to the position of whatever it bounds.</summary>
    public class AABB
    {
        public Vector3 Min;
        public Vector3 Max;

        public AABB(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// An upright capsule like a character controller's: Position is its center, Height its full
    /// height (caps included) and Radius the radius of its caps.
    /// </summary>
    public class Capsule
    {
        public Vector3d Position;
        public float Height;
        public float Radius;

        public Capsule(Vector3d pos, float height, float radius)
        {
            Position = pos;
            Height = height;
            Radius = radius;
        }

        // Half the length of the axis segment between the centers of the two caps.
        private double HalfAxis
        {
            get { return Math.Max(0.0, Height * 0.5 - Radius); }
        }

        /// <summary>The point of the unit cell at v nearest to the capsule's axis.</summary>
        public Vector3d ClosestPointInVoxel(Vector3i v)
        {
            double bottom = Position.Y - HalfAxis;
            double top = Position.Y + HalfAxis;
            double py;
            if (top < v.Y)
                py = v.Y;
            else if (bottom > v.Y + 1)
                py = v.Y + 1;
            else
                py = Clamp(Position.Y, Math.Max(bottom, v.Y), Math.Min(top, v.Y + 1));
            return new Vector3d(Clamp(Position.X, v.X, v.X + 1), py, Clamp(Position.Z, v.Z, v.Z + 1));
        }

        /// <summary>
        /// True when the capsule overlaps the unit cell at v. push is then the unit direction that
        /// moves the capsule out of the cell (up for a cell under it) and depth how far it must go.
        /// </summary>
        public bool CollidesVoxel(Vector3i v, out Vector3d push, out float depth)
        {
            double half = HalfAxis;
            Vector3d p = ClosestPointInVoxel(v);
            double sy = Clamp(p.Y, Position.Y - half, Position.Y + half);
            double dx = Position.X - p.X;
            double dy = sy - p.Y;
            double dz = Position.Z - p.Z;
            double dist = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            push = new Vector3d(0, 0, 0);
            depth = 0;
            if (dist >= Radius)
                return false;
            if (dist > 1e-9)
            {
                push = new Vector3d(dx / dist, dy / dist, dz / dist);
                depth = (float)(Radius - dist);
                return true;
            }
            // The axis runs through the cell, so the capsule stands over it or under it: it leaves
            // upward when its center is above the cell's center (a cell at its feet), else downward.
            if (Position.Y >= v.Y + 0.5)
            {
                push = new Vector3d(0, 1, 0);
                depth = (float)(v.Y + 1 - (Position.Y - half - Radius));
            }
            else
            {
                push = new Vector3d(0, -1, 0);
                depth = (float)(Position.Y + half + Radius - v.Y);
            }
            return true;
        }

        private static double Clamp(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }
}
