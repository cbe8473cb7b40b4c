using System;
using System.Collections.Generic;
using System.Globalization;

namespace Blocksters.MathLib
{
    /// <summary>
    /// An integer point or offset on the block grid. Compares by value, so it can key dictionaries
    /// and hash sets; an unset one is (0, 0, 0).
    /// </summary>
    public struct Vector3i : IEquatable<Vector3i>
    {
        public readonly int X;
        public readonly int Y;
        public readonly int Z;

        public Vector3i(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3i operator +(Vector3i a, Vector3i b)
        {
            return new Vector3i(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3i operator -(Vector3i a, Vector3i b)
        {
            return new Vector3i(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static bool operator ==(Vector3i a, Vector3i b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3i a, Vector3i b)
        {
            return !(a == b);
        }

        public int LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }

        public bool Equals(Vector3i other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3i && this == (Vector3i)obj;
        }

        public override int GetHashCode()
        {
            // Chunk origins are multiples of 32, so mix well rather than just xor.
            unchecked
            {
                int h = X * 73856093;
                h ^= Y * 19349663;
                h ^= Z * 83492791;
                return h;
            }
        }

        /// <summary>"(1, 2, 3)": chunk objects are named "Chunk " plus this.</summary>
        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }

    public class Vector3iEqualityComparer : IEqualityComparer<Vector3i>
    {
        public bool Equals(Vector3i a, Vector3i b)
        {
            return a == b;
        }

        public int GetHashCode(Vector3i v)
        {
            return v.GetHashCode();
        }
    }

    /// <summary>A point in double precision, used by the capsule tests.</summary>
    public struct Vector3d
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z);
        }
    }
}
