/*
 * Extension and static helpers for the fixed-point types. They convert Unity float vectors to
 * FixVec2 and FixVec3 component by component through Float2Fix, and back by float casts. The 2D
 * types are mapped onto the 3D XZ plane and back. The file also supplies 2D direction math:
 * angles, distances, rotations and a circle-segment overlap test. Directions and small numbers are
 * packed into compact integers through matching encode and decode pairs, and the private check
 * helpers round-trip a float through Float2Fix to measure its error against Fix.Epsilon.
 */
using System;

namespace DALRITRO.Basic.FixNum
{
    public static class FixHelper
    {
        /// <summary>
        /// Masks for the upper and lower 16-bit halves of a 32-bit word.
        /// </summary>
        public const uint HEADER_WORD_MASK = 0xFFFF0000;
        public const uint TAIL_WORD_MASK = 0x0000FFFF;
        public const int cAngleFactor2 = 2;

        #region 与Unity交互
        public static FixVec3 ToFix(this UnityEngine.Vector3 vector)
        {
            // Each component is truncated to 16 fractional bits by Float2Fix.
            return new FixVec3(Float2Fix(vector.x),
                Float2Fix(vector.y),
                Float2Fix(vector.z));
        }

        public static UnityEngine.Vector3 ToNoneFix(this FixVec3 vector)
        {
            return new UnityEngine.Vector3((float) vector.X, (float) vector.Y, (float) vector.Z);
        }

        public static FixVec2 StripY(this FixVec3 vector)
        {
            // The 2D plane is the 3D XZ plane: X stays X and Z becomes the 2D Y; ExtendY and
            // ToNoneFixFrom2 put that Y back into Z.
            return new FixVec2(vector.X, vector.Z);
        }

        public static FixVec3 ExtendY(this FixVec2 vector, Fix y)
        {
            return new FixVec3(vector.X, y, vector.Y);
        }

        public static UnityEngine.Vector3 ToNoneFixFrom2(this FixVec2 vector, float y = 0)
        {
            return new UnityEngine.Vector3((float) vector.X, y, (float) vector.Y);
        }

        public static FixVec2 ToFix(this UnityEngine.Vector2 vector)
        {
            return new FixVec2(Float2Fix(vector.x),
                Float2Fix(vector.y));
        }
        public static float Cross(this UnityEngine.Vector2 vector, UnityEngine.Vector2 vector2)
        {
            // This is the z component of the 3D cross product; in standard axes it is positive
            // when vector2 lies counterclockwise of vector.
            return vector.x * vector2.y - vector.y * vector2.x;
        }

        public static float Dot(this UnityEngine.Vector2 v, UnityEngine.Vector2 w)
        {
            return v.x * w.x + v.y * w.y;
        }

        public static bool IsZero(this float d)
        {
            // float.Epsilon is the smallest positive float, so only 0 and -0 count as zero here.
            return UnityEngine.Mathf.Abs(d) < float.Epsilon;
        }

        public static UnityEngine.Vector2 ToNoneFix(this FixVec2 vector)
        {
            return new UnityEngine.Vector2((float)vector.X, (float)vector.Y);
        }

        /// <summary>
        /// 方向之间的夹角 都是单位方向
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static Fix Angle(this FixVec2 from, FixVec2 to)
        {
            from = from.Normalize();
            to = to.Normalize();
            // Rounding in the fixed-point dot product can land just outside [-1, 1]; clamping
            // keeps the Acos argument in its domain.
            return FixMath.Acos(Clamp(from.Dot(to), -Fix.One, Fix.One));
        }

        public static Fix Clamp(Fix value, Fix min, Fix max)
        {
            // Equal bounds are allowed and return that bound; reversed bounds throw.
            if (min > max)
            {
                throw new Exception("min>max");
            }

            if (value > max)
            {
                return max;
            }
            else if (value < min)
            {
                return min;
            }

            return value;
        }

        public static Fix Distance(FixVec2 from, FixVec2 to)
        {
            var r = from - to;
            return FixMath.Sqrt((r.X * r.X) + (r.Y * r.Y));
        }

        public static Fix Distance3D(FixVec3 from, FixVec3 to)
        {
            var r = from - to;
            return FixMath.Sqrt((r.X * r.X) + (r.Y * r.Y) + (r.Z * r.Z));
        }

        public static int EncodeNormalizedFixVec2(FixVec2 forward)
        {
            // Each component maps -1 to 0, 0 to 126 and 1 to 252, so it fits in a byte; x takes
            // the high byte and y the low byte of the 16-bit result.
            int valuex = (int)((forward.x - (-1)) * 126); // [-1, 1] --> [0, 126]
            valuex <<= 8;
            int valuey = (int)((forward.y - (-1)) * 126);
            return (valuex | valuey) & 0xFFFF;
        }

        public static FixVec2 DecodeNormalizedFixVec2(int val)
        {
            var intx = (val & 0xFF00) >> 8;
            var inty = (val & 0x00FF);
            // This inverts the encoding: 126 decodes to 126/126 - 1 = 0 and 252 to 1, so each
            // component comes back in steps of 1/126.
            return new FixVec2{ x = Fix.Ratio(intx, 126) + (-1), y = Fix.Ratio(inty, 126) + (-1) };
        }

        public static sbyte EncodeTinyNum(Fix tinyNum)
        {
            // One decimal digit is kept: 1.26 becomes 12.6, rounds to 13 and decodes as 1.3. The
            // sbyte holds -128 to 127, which is -12.8 to 12.7 after decoding.
            return (sbyte)UnityEngine.Mathf.RoundToInt((float)(tinyNum * 10));
        }

        public static Fix DecideTinyNum(sbyte val)
        {
            return Fix.Ratio(val, 10);
        }
        #endregion

        public static Fix Float2Fix(float pValue)
        {
            // Working on the absolute value and reapplying the sign makes the fraction truncate
            // toward zero for negatives as well.
            var sign = pValue < 0 ? -1 : 1;
            var fAbs = UnityEngine.Mathf.Abs(pValue);
            // Subtracting the integer part and scaling by 65536 are exact in float, so no float
            // rounding enters the result. |pValue| must fit in int for FloorToInt.
            var fraction = fAbs - UnityEngine.Mathf.FloorToInt(fAbs);
            var iIntPart = (int)(fAbs - fraction);
            double fractionBitShift = 65536f * fraction;
            // The fraction keeps 16 bits, truncated rather than rounded: 2.75 gives fraction 0.75
            // as 49152/65536, plus 2, times 1.
            var res = Fix.Ratio((int)fractionBitShift, 65536);
            res += iIntPart;
            res *= sign;
            return res;
        }

        public static FixVec2 CalcForward(FixVec2 from, FixVec2 to)
        {
            var diff = to - from;
            var a = FixMath.Atan2(diff.Y, diff.X);
            // The direction is rebuilt from its angle, so the result has unit length whatever the
            // distance between the points.
            return new FixVec2(FixMath.Cos(a), FixMath.Sin(a));
        }

        /// <summary>
        /// 顺时针转90度
        /// </summary>
        /// <param name="forward"></param>
        /// <returns></returns>
        public static FixVec2 RotateForwardCW90(FixVec2 forward)
        {
            // Maps (1, 0) to (0, 1) and (0, 1) to (-1, 0).
            return new FixVec2(-forward.y, forward.x);
        }

        public static FixVec2 RotateForwardCCW90(FixVec2 forward)
        {
            // Maps (1, 0) to (0, -1), the opposite turn to RotateForwardCW90.
            return new FixVec2(forward.y, -forward.x);
        }

        public static FixVec2 RotateForwardWithAngle(FixVec2 baseForward, Fix angle)
        {
            var sinA = FixMath.Sin(angle);
            var cosA = FixMath.Cos(angle);
            // This is the standard 2D rotation matrix; a positive angle turns (1, 0) toward (0,
            // 1).
            var x = baseForward.x * cosA - baseForward.y * sinA;
            var y = baseForward.x * sinA + baseForward.y * cosA;
            return new FixVec2(x, y);
        }

        /// <summary>
        /// Check circle and line intersect
        /// </summary>
        /// <param name="circleCenter"></param>
        /// <param name="radius"></param>
        /// <param name="lineStart"></param>
        /// <param name="lineEnd"></param>
        /// <returns></returns>
        public static bool CircleAndLine(FixVec2 circleCenter, Fix radius, FixVec2 lineStart,
            FixVec2 lineEnd)
        {
            // A center on an endpoint counts as a hit; returning here also ensures centerSeg is
            // non-zero before it is normalized below.
            if (circleCenter == lineStart || circleCenter == lineEnd)
            {
                return true;
            }

            // A zero-length segment is never reported as a hit, even inside the circle; returning
            // here keeps lineSeg non-zero for Normalize.
            if (lineStart == lineEnd)
            {
                return false;
            }

            var lineSeg = lineEnd - lineStart;
            var centerSeg = circleCenter - lineStart;

            var cosA = lineSeg.Normalize().Dot(centerSeg.Normalize());
            var centerDistance = centerSeg.GetMagnitude();

            // This is the signed length of the center's projection onto the segment's line,
            // measured from lineStart; it is negative when the center lies behind lineStart.
            var segPointDis = centerDistance * cosA;

            // The squared perpendicular distance to the infinite line comes from Pythagoras; Max
            // with zero stops rounding from producing a negative square.
            var altitudeSquared = FixMath.Max(Fix.Zero, centerDistance * centerDistance - segPointDis * segPointDis);
            var altitude = FixMath.Sqrt(altitudeSquared);

            //if altitude is bigger than radius, no collision
            if (altitude > radius) return false;

            //Two parts of different circumstances
            if (cosA <= Fix.Zero)
            {
                // A projection at or behind lineStart makes lineStart the nearest segment point,
                // so its distance decides.
                if (centerDistance > radius) return false; //Collision doesn't happen
            }
            else
            {
                // A center projected past lineEnd has lineEnd as the nearest segment point.
                if (segPointDis > lineSeg.GetMagnitude() && (circleCenter - lineEnd).GetMagnitude() > radius) return false; //Collision doesn't happen 
            }

            // The foot of the perpendicular lies within the segment, or the nearest endpoint is
            // within the radius.
            return true;
        }

        public static Fix Lerp(Fix from, Fix to, Fix ratio)
        {
            Fix di = to - from;
            // Equal endpoints return from without multiplying. Ratio is not clamped, so 2 to 6
            // with 0.25 gives 3 and with 1.5 gives 8.
            if (Fix.Zero == di)
            {
                return from;
            }

            return from + ratio * di;
        }

        private static string float2String(float value)
        {
            // This custom format always shows eight decimals and no digit before the point when
            // the integer part is zero; 0.5 gives .50000000.
            return value.ToString("#.00000000");
        }

        private static bool checkFloatConvert(float value)
        {
            var valueFix = Float2Fix(value);
            // The float makes a round trip through Float2Fix and back; checkFloat then accepts an
            // error of at most Fix.Epsilon.
            var valueExpectRaw = (float) valueFix;
            return checkFloat(value, valueExpectRaw);
        }

        private static bool checkFloat(float value, float expect)
        {
            var diff = value - expect;

            if (UnityEngine.Mathf.Abs(diff) > (float) Fix.Epsilon)
            {
                return false;
            }

            return true;
        }
    }
}
