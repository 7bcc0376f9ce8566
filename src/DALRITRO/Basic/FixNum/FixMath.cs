using System;

namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// Math functions on Fix using integer arithmetic only, so results are the same on every
    /// platform. Sin, Cos and Atan2 use CORDIC in Q30 (30 fraction bits in a long).
    /// </summary>
    public static class FixMath
    {
        private const int CordicIterations = 30;

        /// <summary>
        /// atan(2^-i) in Q30 for i = 0..29.
        /// </summary>
        private static readonly long[] AtanTable =
        {
            843314857, 497837829, 263043837, 133525159, 67021687, 33543516, 16775851, 8388437,
            4194283, 2097149, 1048576, 524288, 262144, 131072, 65536, 32768, 16384, 8192, 4096,
            2048, 1024, 512, 256, 128, 64, 32, 16, 8, 4, 2
        };

        /// <summary>
        /// 1 / (CORDIC gain over 30 iterations) in Q30, about 0.607253.
        /// </summary>
        private const long CordicInverseGain = 652032874;

        private const long PiQ30 = 3373259426;
        private const long TwoPiQ30 = 6746518852;
        private const long HalfPiQ30 = 1686629713;

        /// <summary>
        /// Rounded square root; a negative value throws ArgumentOutOfRangeException.
        /// </summary>
        public static Fix Sqrt(Fix value)
        {
            if (value.Raw < 0)
            {
                throw new ArgumentOutOfRangeException("value", "Sqrt of a negative number.");
            }
            // sqrt(raw / 2^16) * 2^16 = sqrt(raw * 2^16).
            return new Fix((int)ISqrt((ulong)value.Raw << 16));
        }

        /// <summary>
        /// Sine of an angle in radians.
        /// </summary>
        public static Fix Sin(Fix angle)
        {
            long sin;
            long cos;
            SinCos(angle, out sin, out cos);
            return new Fix(Q30ToQ16(sin));
        }

        /// <summary>
        /// Cosine of an angle in radians.
        /// </summary>
        public static Fix Cos(Fix angle)
        {
            long sin;
            long cos;
            SinCos(angle, out sin, out cos);
            return new Fix(Q30ToQ16(cos));
        }

        /// <summary>
        /// Angle of (x, y) in radians, in [-π, π]; Atan2(0, 0) is 0.
        /// </summary>
        public static Fix Atan2(Fix y, Fix x)
        {
            long ly = y.Raw;
            long lx = x.Raw;
            if (ly == 0 && lx == 0)
            {
                return Fix.Zero;
            }

            // Scale the larger magnitude up to at least 2^40 so the shifted terms keep enough
            // bits through all iterations.
            long max = Math.Max(Math.Abs(lx), Math.Abs(ly));
            while (max < (1L << 40))
            {
                max <<= 1;
                lx <<= 1;
                ly <<= 1;
            }

            // Vectoring mode only converges for x >= 0, so a left-half vector is first turned by
            // π, toward the side that keeps the result in [-π, π].
            long z = 0;
            if (lx < 0)
            {
                z = ly >= 0 ? PiQ30 : -PiQ30;
                lx = -lx;
                ly = -ly;
            }

            for (int i = 0; i < CordicIterations; i++)
            {
                long dx = ly >> i;
                long dy = lx >> i;
                if (ly > 0)
                {
                    lx += dx;
                    ly -= dy;
                    z += AtanTable[i];
                }
                else
                {
                    lx -= dx;
                    ly += dy;
                    z -= AtanTable[i];
                }
            }
            return new Fix(Q30ToQ16(z));
        }

        /// <summary>
        /// Arc cosine in radians, in [0, π]; |value| &gt; 1 throws ArgumentOutOfRangeException.
        /// </summary>
        public static Fix Acos(Fix value)
        {
            int raw = value.Raw;
            if (raw > 65536 || raw < -65536)
            {
                throw new ArgumentOutOfRangeException("value", "Acos needs a value in [-1, 1].");
            }
            // sqrt(1 - x²) from (1 - x)(1 + x), exact in Q32 before the root, so values near ±1
            // keep their precision.
            long oneMinusSq = (65536L - raw) * (65536L + raw);
            var sin = new Fix((int)ISqrt((ulong)oneMinusSq));
            return Atan2(sin, value);
        }

        /// <summary>
        /// Absolute value; MinValue wraps to itself.
        /// </summary>
        public static Fix Abs(Fix value)
        {
            return value.Raw < 0 ? -value : value;
        }

        public static Fix Max(Fix a, Fix b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// Drops the fraction toward zero: -1.5 becomes -1.
        /// </summary>
        public static Fix Truncate(Fix value)
        {
            return new Fix(value.Raw / 65536 * 65536);
        }

        /// <summary>
        /// Sine and cosine in Q30 by rotation-mode CORDIC.
        /// </summary>
        private static void SinCos(Fix angle, out long sin, out long cos)
        {
            // Q16 to Q30, then reduce into [-π, π].
            long z = (long)angle.Raw << 14;
            z %= TwoPiQ30;
            if (z > PiQ30)
            {
                z -= TwoPiQ30;
            }
            else if (z < -PiQ30)
            {
                z += TwoPiQ30;
            }

            // Fold into [-π/2, π/2]: sin(π - a) = sin(a) and cos(π - a) = -cos(a), likewise for
            // -π - a.
            bool negateCos = false;
            if (z > HalfPiQ30)
            {
                z = PiQ30 - z;
                negateCos = true;
            }
            else if (z < -HalfPiQ30)
            {
                z = -PiQ30 - z;
                negateCos = true;
            }

            // Starting at x = 1/gain cancels the growth of the rotations.
            long x = CordicInverseGain;
            long y = 0;
            for (int i = 0; i < CordicIterations; i++)
            {
                long dx = y >> i;
                long dy = x >> i;
                if (z >= 0)
                {
                    x -= dx;
                    y += dy;
                    z -= AtanTable[i];
                }
                else
                {
                    x += dx;
                    y -= dy;
                    z += AtanTable[i];
                }
            }

            sin = y;
            cos = negateCos ? -x : x;
        }

        /// <summary>
        /// Q30 to Q16, rounding to nearest.
        /// </summary>
        private static int Q30ToQ16(long value)
        {
            return (int)((value + (1L << 13)) >> 14);
        }

        /// <summary>
        /// numerator / denominator rounded to nearest, for a positive denominator.
        /// </summary>
        internal static int DivideRounded(long numerator, long denominator)
        {
            long half = denominator >> 1;
            return (int)(numerator >= 0 ? (numerator + half) / denominator : (numerator - half) / denominator);
        }

        /// <summary>
        /// Integer square root rounded to nearest.
        /// </summary>
        internal static ulong ISqrt(ulong value)
        {
            ulong rest = value;
            ulong root = 0;
            ulong bit = 1UL << 62;
            while (bit > rest)
            {
                bit >>= 2;
            }
            while (bit != 0)
            {
                if (rest >= root + bit)
                {
                    rest -= root + bit;
                    root = (root >> 1) + bit;
                }
                else
                {
                    root >>= 1;
                }
                bit >>= 2;
            }
            // rest is now value - root²; round up when value > root² + root, i.e. past (root + ½)².
            if (rest > root)
            {
                root++;
            }
            return root;
        }
    }
}
