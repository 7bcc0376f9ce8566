using System;

namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// Signed 16.16 fixed-point value in one int: a raw value of 65536 is 1.0. Sums wrap on
    /// overflow; products and quotients go through a long.
    /// </summary>
    [Serializable]
    public struct Fix
    {
        private int _raw;

        public static readonly Fix Zero = new Fix(0);
        public static readonly Fix One = new Fix(1 << 16);
        public static readonly Fix Half = new Fix(1 << 15);

        /// <summary>
        /// The smallest positive value, 1/65536.
        /// </summary>
        public static readonly Fix Epsilon = new Fix(1);
        public static readonly Fix MaxValue = new Fix(int.MaxValue);
        public static readonly Fix MinValue = new Fix(int.MinValue);

        /// <summary>
        /// Takes the raw 16.16 value, not an integer: new Fix(1) is 1/65536.
        /// </summary>
        public Fix(int raw)
        {
            this._raw = raw;
        }

        public int Raw
        {
            get { return this._raw; }
        }

        /// <summary>
        /// a / b, truncated toward zero to a multiple of 1/65536.
        /// </summary>
        public static Fix Ratio(int a, int b)
        {
            return new Fix((int)(((long)a << 16) / b));
        }

        public static implicit operator Fix(int value)
        {
            return new Fix(value << 16);
        }

        /// <summary>
        /// Truncates toward zero, so -1.5 becomes -1.
        /// </summary>
        public static explicit operator int(Fix value)
        {
            return value._raw / 65536;
        }

        public static explicit operator float(Fix value)
        {
            return value._raw / 65536f;
        }

        public static explicit operator double(Fix value)
        {
            return value._raw / 65536.0;
        }

        public static Fix operator +(Fix lhs, Fix rhs)
        {
            return new Fix(lhs._raw + rhs._raw);
        }

        public static Fix operator -(Fix lhs, Fix rhs)
        {
            return new Fix(lhs._raw - rhs._raw);
        }

        public static Fix operator -(Fix value)
        {
            return new Fix(-value._raw);
        }

        /// <summary>
        /// The low 16 bits of the 64-bit product are dropped, rounding toward negative infinity.
        /// </summary>
        public static Fix operator *(Fix lhs, Fix rhs)
        {
            return new Fix((int)(((long)lhs._raw * rhs._raw) >> 16));
        }

        /// <summary>
        /// Truncates toward zero; dividing by zero throws DivideByZeroException.
        /// </summary>
        public static Fix operator /(Fix lhs, Fix rhs)
        {
            return new Fix((int)(((long)lhs._raw << 16) / rhs._raw));
        }

        public static bool operator ==(Fix lhs, Fix rhs)
        {
            return lhs._raw == rhs._raw;
        }

        public static bool operator !=(Fix lhs, Fix rhs)
        {
            return lhs._raw != rhs._raw;
        }

        public static bool operator <(Fix lhs, Fix rhs)
        {
            return lhs._raw < rhs._raw;
        }

        public static bool operator >(Fix lhs, Fix rhs)
        {
            return lhs._raw > rhs._raw;
        }

        public static bool operator <=(Fix lhs, Fix rhs)
        {
            return lhs._raw <= rhs._raw;
        }

        public static bool operator >=(Fix lhs, Fix rhs)
        {
            return lhs._raw >= rhs._raw;
        }

        public override bool Equals(object obj)
        {
            return obj is Fix && (Fix)obj == this;
        }

        public override int GetHashCode()
        {
            return this._raw.GetHashCode();
        }

        public override string ToString()
        {
            return ((double)this).ToString();
        }
    }
}
