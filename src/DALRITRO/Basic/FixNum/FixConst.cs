/*
 * Holds a signed 32.32 fixed-point number in one long: the upper 32 bits are the integer part and
 * the lower 32 bits the fraction in units of 2^-32. Values come in from double or int and go out
 * to double, int, a Fix rounded to 16 fractional bits, or a culture-formatted string. Comparisons,
 * equality and hashing all work directly on the raw long.
 */
using System;

namespace DALRITRO.Basic.FixNum
{
    public struct FixConst
    {
        /// <summary>
        /// Value times 2^32; for example 1.5 is stored as 0x180000000 and -1.25 as -5368709120.
        /// </summary>
        private long _raw;

        public FixConst(long raw)
        {
            this._raw = raw;
        }
        #region 定点常量转换

        public static explicit operator double(FixConst f)
        {
            // The arithmetic shift gives the floor, and the low 32 bits read as unsigned add a
            // non-negative fraction, so -1.25 is read as -2 + 0.75.
            return (double) (f._raw >> 32) + (uint)f._raw * 0.000000000232830643653869628906;
        }

        public static implicit operator FixConst(double value)
        {
            // Only doubles whose floor fits in an int can be stored; 2147483648 itself is
            // rejected.
            if (value < -2147483648d || value >= 2147483648d)
            {
                throw new OverflowException();
            }
            var floor = Math.Floor(value);
            // Splitting at the floor keeps the fraction in [0, 1) for negatives too: -1.25 gives
            // floor -2 and fraction 0.75, scaled to 3221225472, so raw = -8589934592 + 3221225472.
            // A fraction that rounds up to 2^32 carries into the integer part through the
            // addition.
            return new FixConst(((long)floor << 32) + (long)((value - floor) * 4294967296.0 + 0.5));
        }

        public static implicit operator Fix(FixConst value)
        {
            // Adding 0x8000 before shifting out 16 of the 32 fractional bits rounds to the nearest
            // 2^-16, ties upward; the shifted value is then truncated to int.
            return new Fix((int)(value.Raw + 0x8000 >> 16));
        }

        public static explicit operator int(FixConst value)
        {
            if (value._raw > 0)
                return (int)(value._raw >> 32);

            // Zero and negative raws get 0xFFFFFFFF added before the shift, turning the floor into
            // a ceiling, so the result truncates toward zero: -1.25 gives -1 and 1.75 gives 1.
            return (int)((value._raw + 0xFFFFFFFF) >> 32);
        }

        public static implicit operator FixConst(int value)
        {
            return new FixConst((long)value << 32);
        }


        public static bool operator ==(FixConst lhs, FixConst rhs)
        {
            return lhs._raw == rhs._raw;
        }

        public static bool operator !=(FixConst lhs, FixConst rhs)
        {
            return lhs._raw != rhs._raw;
        }

        public static bool operator >(FixConst lhs, FixConst rhs)
        {
            return lhs._raw > rhs._raw;
        }

        public static bool operator >=(FixConst lhs, FixConst rhs)
        {
            return lhs._raw >= rhs._raw;
        }

        public static bool operator <(FixConst lhs, FixConst rhs)
        {
            return lhs._raw < rhs._raw;
        }

        public static bool operator <=(FixConst lhs, FixConst rhs)
        {
            return lhs._raw <= rhs._raw;
        }

        public static FixConst operator +(FixConst value)
        {
            return value;
        }

        public static FixConst operator -(FixConst value)
        {
            return new FixConst(-value._raw);
        }

        #endregion

        public long Raw
        {
            get { return this._raw; }
        }

        public override bool Equals(object obj)
        {
            // Equality compares raw bits, so it agrees with == and with the hash of Raw.
            return obj is FixConst && (FixConst)obj == this;
        }

        public override int GetHashCode()
        {
            return this.Raw.GetHashCode();
        }

        public override string ToString()
        {
            var toStringBuilder = new System.Text.StringBuilder();

            // Add a negative sign if needed
            if (this._raw < 0)
                toStringBuilder.Append(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign);

            // Add the integer part
            long intPart = (int)this;

            // The int conversion truncates toward zero, so this is the integer part of the
            // magnitude; holding it in a long lets -2147483648 be negated without overflow.
            intPart = intPart < 0 ? -intPart : intPart;
            toStringBuilder.Append(intPart.ToString());

            // Add the decimal, 2^32 = 4294967296 = 10 digits
            ulong decPart = (ulong)(this._raw & 0xFFFFFFFF);
            if (decPart == 0)
                // No decimal part
                return toStringBuilder.ToString();

            // For a negative value the low bits hold the fraction above the floor, so the
            // magnitude's fraction is 2^32 minus them: -1.25 has low bits 3221225472, which
            // becomes 1073741824, a quarter.
            decPart = this._raw < 0 ? (1ul << 32) - decPart : decPart;

            // Scaling by 10^9, adding half of 2^32 and shifting by 32 rounds the fraction to nine
            // decimal digits; 1073741824 gives 250000000. The product stays below 2^62, so the
            // ulong cannot overflow.
            decPart *= 1000000000ul;
            decPart += 0x80000000;
            decPart >>= 32;
            if (decPart == 1000000000ul)
            {
                // The fraction rounded up to a whole unit, so it carries into the integer part.
                toStringBuilder.Length -= intPart.ToString().Length;
                return toStringBuilder.Append(intPart + 1).ToString();
            }
            toStringBuilder.Append(System.Globalization.CultureInfo.CurrentCulture
                .NumberFormat.NumberDecimalSeparator);
            // D9 keeps the leading zeros of the nine digits and the trailing zeros are trimmed, so
            // 250000000 prints as 25 and 0.05 keeps its 05.
            toStringBuilder.Append(decPart.ToString("D9").TrimEnd(new char[] { '0' }));

            return toStringBuilder.ToString();
        }
    }
}
