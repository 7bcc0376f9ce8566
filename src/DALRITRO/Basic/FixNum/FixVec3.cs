/*
 * Three-component Fix vector, Y up, with sums, differences, scaling, dot product and normalising.
 * The operators go through Fix arithmetic, while Dot and Normalize work on raw values in long for
 * precision. Y has no setter, so only X and Z can change in place.
 */
using System;

namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// 3D vector of Fix, Y up.
    /// </summary>
    [Serializable]
    public struct FixVec3
    {
        private Fix _x;
        private Fix _y;
        private Fix _z;

        public static readonly FixVec3 Zero = new FixVec3(Fix.Zero, Fix.Zero, Fix.Zero);
        public static readonly FixVec3 UnitY = new FixVec3(Fix.Zero, Fix.One, Fix.Zero);

        public FixVec3(Fix x, Fix y, Fix z)
        {
            this._x = x;
            this._y = y;
            this._z = z;
        }

        public Fix X
        {
            get { return this._x; }
            set { this._x = value; }
        }

        public Fix Y
        {
            get { return this._y; }
        }

        public Fix Z
        {
            get { return this._z; }
            set { this._z = value; }
        }

        /// <summary>
        /// Unit vector in the same direction; a zero vector stays zero.
        /// </summary>
        public FixVec3 Normalize()
        {
            long vx = this._x.Raw;
            long vy = this._y.Raw;
            long vz = this._z.Raw;
            // Without this the scaling loop below would never end, since a zero max never reaches
            // 2^30.
            if (vx == 0 && vy == 0 && vz == 0)
            {
                return Zero;
            }

            // Scaling all components up by the same power of two leaves the direction unchanged
            // and keeps full precision for tiny vectors; |v| ≤ 2^31 keeps three squares in ulong.
            long max = Math.Max(Math.Max(Math.Abs(vx), Math.Abs(vy)), Math.Abs(vz));
            // A largest raw component of 65536 (1.0) is doubled 14 times, to 2^30.
            while (max < (1L << 30))
            {
                max <<= 1;
                vx <<= 1;
                vy <<= 1;
                vz <<= 1;
            }

            long length = (long)FixMath.ISqrt((ulong)(vx * vx) + (ulong)(vy * vy) + (ulong)(vz * vz));
            // Shifting each component up 16 bits before dividing by the length gives a Q16 result;
            // for (3, 0, 4) the length is 5 and the result is about (0.6, 0, 0.8), raw 39322 and
            // 52429.
            return new FixVec3(new Fix(FixMath.DivideRounded(vx << 16, length)),
                new Fix(FixMath.DivideRounded(vy << 16, length)),
                new Fix(FixMath.DivideRounded(vz << 16, length)));
        }

        public Fix Dot(FixVec3 other)
        {
            // The three raw products are summed in long before one shift back to Q16, so rounding
            // happens once; (1, 2, 3)·(4, 5, 6) gives 32.
            return new Fix((int)(((long)this._x.Raw * other._x.Raw + (long)this._y.Raw * other._y.Raw
                + (long)this._z.Raw * other._z.Raw) >> 16));
        }

        public static FixVec3 operator +(FixVec3 lhs, FixVec3 rhs)
        {
            return new FixVec3(lhs._x + rhs._x, lhs._y + rhs._y, lhs._z + rhs._z);
        }

        public static FixVec3 operator -(FixVec3 lhs, FixVec3 rhs)
        {
            return new FixVec3(lhs._x - rhs._x, lhs._y - rhs._y, lhs._z - rhs._z);
        }

        public static FixVec3 operator *(Fix lhs, FixVec3 rhs)
        {
            // Each component goes through Fix multiplication, so each product is rounded toward
            // negative infinity on its own.
            return new FixVec3(lhs * rhs._x, lhs * rhs._y, lhs * rhs._z);
        }

        public static bool operator ==(FixVec3 lhs, FixVec3 rhs)
        {
            return lhs._x == rhs._x && lhs._y == rhs._y && lhs._z == rhs._z;
        }

        public static bool operator !=(FixVec3 lhs, FixVec3 rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            return obj is FixVec3 && (FixVec3)obj == this;
        }

        public override int GetHashCode()
        {
            return unchecked((this._x.Raw * 397 ^ this._y.Raw) * 397 ^ this._z.Raw);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", this._x, this._y, this._z);
        }
    }
}
