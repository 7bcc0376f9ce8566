using System;

namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// 2D vector of Fix. In map space x is world X and y is world Z.
    /// </summary>
    [Serializable]
    public struct FixVec2
    {
        public Fix x;
        public Fix y;

        public static readonly FixVec2 Zero = new FixVec2(Fix.Zero, Fix.Zero);

        public FixVec2(Fix x, Fix y)
        {
            this.x = x;
            this.y = y;
        }

        public Fix X
        {
            get { return this.x; }
        }

        public Fix Y
        {
            get { return this.y; }
        }

        /// <summary>
        /// Unit vector in the same direction; a zero vector stays zero.
        /// </summary>
        public FixVec2 Normalize()
        {
            long vx = this.x.Raw;
            long vy = this.y.Raw;
            if (vx == 0 && vy == 0)
            {
                return Zero;
            }

            // Scaling both components up by the same power of two leaves the direction unchanged
            // and keeps full precision for tiny vectors; |v| ≤ 2^31 keeps the squares in ulong.
            long max = Math.Max(Math.Abs(vx), Math.Abs(vy));
            while (max < (1L << 30))
            {
                max <<= 1;
                vx <<= 1;
                vy <<= 1;
            }

            long length = (long)FixMath.ISqrt((ulong)(vx * vx) + (ulong)(vy * vy));
            return new FixVec2(new Fix(FixMath.DivideRounded(vx << 16, length)),
                new Fix(FixMath.DivideRounded(vy << 16, length)));
        }

        public Fix Dot(FixVec2 other)
        {
            return new Fix((int)(((long)this.x.Raw * other.x.Raw + (long)this.y.Raw * other.y.Raw) >> 16));
        }

        /// <summary>
        /// The z of the 3D cross product, x·other.y − y·other.x; zero for parallel vectors.
        /// </summary>
        public Fix Cross(FixVec2 other)
        {
            return new Fix((int)(((long)this.x.Raw * other.y.Raw - (long)this.y.Raw * other.x.Raw) >> 16));
        }

        public Fix GetMagnitude()
        {
            long vx = this.x.Raw;
            long vy = this.y.Raw;
            // The sum of squares is Q32, so its root is the Q16 raw length.
            return new Fix((int)FixMath.ISqrt((ulong)(vx * vx) + (ulong)(vy * vy)));
        }

        public static FixVec2 operator +(FixVec2 lhs, FixVec2 rhs)
        {
            return new FixVec2(lhs.x + rhs.x, lhs.y + rhs.y);
        }

        public static FixVec2 operator -(FixVec2 lhs, FixVec2 rhs)
        {
            return new FixVec2(lhs.x - rhs.x, lhs.y - rhs.y);
        }

        public static FixVec2 operator *(Fix lhs, FixVec2 rhs)
        {
            return new FixVec2(lhs * rhs.x, lhs * rhs.y);
        }

        public static FixVec2 operator *(FixVec2 lhs, Fix rhs)
        {
            return new FixVec2(lhs.x * rhs, lhs.y * rhs);
        }

        public static FixVec2 operator /(FixVec2 lhs, Fix rhs)
        {
            return new FixVec2(lhs.x / rhs, lhs.y / rhs);
        }

        public static bool operator ==(FixVec2 lhs, FixVec2 rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y;
        }

        public static bool operator !=(FixVec2 lhs, FixVec2 rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            return obj is FixVec2 && (FixVec2)obj == this;
        }

        public override int GetHashCode()
        {
            return unchecked(this.x.Raw * 397 ^ this.y.Raw);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", this.x, this.y);
        }
    }
}
