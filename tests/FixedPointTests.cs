/*
 * Pins down the arithmetic of the fixed-point types: FixConst with 32 fractional bits, Fix with
 * 16, and the 2D and 3D vectors built on Fix. The tests cover conversion, rounding and overflow
 * between these types and ints, doubles and engine vectors. They also cover the trigonometry and
 * geometry helpers, the compact encodings of unit vectors and small numbers, and a component that
 * stores a position as raw ints. Exact raw values are asserted where the rounding direction
 * matters, and Near allows 0.001 where only the approximate value does.
 */
using System;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using Xunit;

public class FixedPointTests
{
    private static void Near(double expected, Fix actual)
    {
        Assert.InRange((double)actual, expected - 0.001, expected + 0.001);
    }

    [Fact]
    public void ConstantsConvertCompareAndPrint()
    {
        FixConst c = 2.75;
        FixConst i = -3;
        Assert.Equal(2.75, (double)c);
        // Casting to int truncates, so 2.75 gives 2.
        Assert.Equal(2, (int)c);
        // Converting to Fix keeps 16 fractional bits, 2.75 * 65536 = 180224, while FixConst stores
        // -3 as -3 shifted left by 32.
        Assert.Equal(180224, ((Fix)c).Raw);
        Assert.Equal(-3L << 32, i.Raw);
        Assert.True(i < c && c > i && c >= 2.75 && i <= -3 && c != i && -c == -2.75 && +c == c);
        Assert.False(c < i || c <= i || i > c || i >= c || c == i);
        Assert.Equal("2.75", c.ToString());
    }

    [Fact]
    public void ConstantsRoundToFixTruncateToIntAndRejectOutOfRange()
    {
        // 1.5 * 65536 = 98304.
        Assert.Equal(98304, ((Fix)(FixConst)1.5).Raw);
        // 0x8000 is exactly half of one Fix step.
        Assert.Equal(1, ((Fix)new FixConst(0x8000)).Raw);
        Assert.Equal(0, ((Fix)new FixConst(0x7FFF)).Raw);
        // Exactly minus half a step becomes 0, so halves round toward positive infinity.
        Assert.Equal(0, ((Fix)new FixConst(-0x8000)).Raw);
        // Int casts truncate toward zero: -1.5 gives -1, while -2.0 stays -2.
        Assert.Equal(-1, (int)(FixConst)(-1.5));
        Assert.Equal(-2, (int)(FixConst)(-2.0));
        Assert.Equal(-1.5, (double)(FixConst)(-1.5));
        Assert.Equal("-0.25", ((FixConst)(-0.25)).ToString());
        Assert.Equal("-2.25", ((FixConst)(-2.25)).ToString());
        // The int range bounds FixConst: -2147483648 fits, while 2147483648 and -2147483648.5
        // throw OverflowException.
        Assert.Equal(int.MinValue, (int)(FixConst)(-2147483648d));
        Assert.Throws<OverflowException>(() => { FixConst f = 2147483648d; });
        Assert.Throws<OverflowException>(() => { FixConst f = -2147483648.5; });
    }

    [Fact]
    public void NumbersAndVectorsComputeAndConvertFromEngineVectors()
    {
        Fix a = 3;
        Fix b = Fix.Ratio(1, 2);
        Assert.Equal(3.5, (double)(a + b));
        Assert.Equal(2.5, (double)(a - b));
        Assert.Equal(1.5, (double)(a * b));
        // 3 / 0.5 = 6, and negating 1.5 then casting to int truncates to -1.
        Assert.Equal(6, (int)(a / b));
        Assert.Equal(-1, (int)-Fix.Ratio(3, 2));
        // sqrt(2) * 65536 is about 92681.9, so the raw result is 92682.
        Assert.Equal(92682, FixMath.Sqrt(2).Raw);
        Near(0.70711, FixMath.Sin(FixMath.Atan2(1, 1)));
        Near(-1, FixMath.Cos(FixMath.Atan2(0, -1)));
        // Atan2 takes y first: (-1, 0) points straight down at -pi/2, and (-1, -1) is at -3pi/4.
        Near(-Math.PI / 2, FixMath.Atan2(-1, 0));
        Near(-3 * Math.PI / 4, FixMath.Atan2(-1, -1));
        Near(Math.PI / 3, FixMath.Acos(b));
        var v = new FixVec2(3, 4);
        Assert.Equal((Fix)5, v.GetMagnitude());
        // Normalizing (3, 4) gives 0.6 and 0.8, that is 39321.6 and 52428.8 raw, which are rounded
        // to 39322 and 52429.
        Assert.Equal(new FixVec2(new Fix(39322), new Fix(52429)), v.Normalize());
        Assert.Equal((Fix)11, v.Dot(new FixVec2(1, 2)));
        // Cross is the 2D scalar 3 * 2 - 4 * 1 = 2.
        Assert.Equal((Fix)2, v.Cross(new FixVec2(1, 2)));
        Assert.Equal(new FixVec2(8, 10), (v + new FixVec2(1, 1)) * 2);
        var w = new FixVec3(0, 3, 4);
        Assert.Equal(new FixVec3(0, new Fix(39322), new Fix(52429)), w.Normalize());
        Assert.Equal((Fix)25, w.Dot(w));
        Assert.Equal(new FixVec3(0, 4, 6), (Fix)2 * (w - new FixVec3(0, 1, 1)));
        var p = new Vector3(1.5f, -1.25f, 2f).ToFix();
        Assert.Equal(new FixVec3(Fix.Ratio(3, 2), Fix.Ratio(-5, 4), 2), p);
        Assert.Equal(new Vector3(1.5f, -1.25f, 2f), p.ToNoneFix());
        // StripY keeps x and z as a 2D vector, and ExtendY and ToNoneFixFrom2 put a y back between
        // them.
        Assert.Equal(new FixVec2(Fix.Ratio(3, 2), 2), p.StripY());
        Assert.Equal(new FixVec3(Fix.Ratio(3, 2), 7, 2), p.StripY().ExtendY(7));
        Assert.Equal(new Vector3(1.5f, 9f, 2f), p.StripY().ToNoneFixFrom2(9f));
        Assert.Equal(new FixVec2(-1, Fix.Ratio(1, 4)), new Vector2(-1f, 0.25f).ToFix());
        Assert.Equal(new Vector2(-1f, 0.25f), new FixVec2(-1, Fix.Ratio(1, 4)).ToNoneFix());
        // 0.3 * 65536 = 19660.8 is truncated, and the negative case truncates toward zero as well.
        Assert.Equal(19660, FixHelper.Float2Fix(0.3f).Raw);
        Assert.Equal(-19660, FixHelper.Float2Fix(-0.3f).Raw);
    }

    [Fact]
    public void DirectionGeometryRotatesMeasuresClampsAndHitsSegments()
    {
        var x = new FixVec2(1, 0);
        var y = new FixVec2(0, 1);
        Near(Math.PI / 2, FixHelper.Angle(x, y));
        Near(Math.PI, FixHelper.Angle(x, new FixVec2(-2, 0)));
        // The normalized dot product of these rounds to just over 1.
        Assert.Equal(Fix.Zero, FixHelper.Angle(new FixVec2(4, 9), new FixVec2(8, 18)));
        // CalcForward is the unit direction from the first point to the second, (3, 4) / 5.
        var f = FixHelper.CalcForward(new FixVec2(1, 1), new FixVec2(4, 5));
        Near(0.6, f.x);
        Near(0.8, f.y);
        Assert.Equal(y, FixHelper.RotateForwardCW90(x));
        Assert.Equal(x, FixHelper.RotateForwardCCW90(y));
        var r = FixHelper.RotateForwardWithAngle(x, FixMath.Atan2(1, 1));
        Near(0.70711, r.x);
        Near(0.70711, r.y);
        Near(5, FixHelper.Distance(new FixVec2(1, 1), new FixVec2(4, 5)));
        Near(13, FixHelper.Distance3D(new FixVec3(1, 1, 1), new FixVec3(4, 5, 13)));
        Assert.Equal((Fix)2, FixHelper.Clamp(5, 0, 2));
        Assert.Equal((Fix)0, FixHelper.Clamp(-5, 0, 2));
        Assert.Equal((Fix)1, FixHelper.Clamp(1, 0, 2));
        // Clamp throws when min is above max.
        Assert.Throws<Exception>(() => FixHelper.Clamp(1, 2, 0));
        // 2 + (6 - 2) * 0.75 = 5.
        Assert.Equal((Fix)5, FixHelper.Lerp(2, 6, Fix.Ratio(3, 4)));
        var start = new FixVec2(0, 0);
        var end = new FixVec2(10, 0);
        // Against the segment (0,0)-(10,0) with radius 2, distance 1 hits and distance 3 misses;
        // before the start, (-1, 1) is about 1.41 from it and hits, while (-2, 1) is about 2.24
        // away and misses.
        Assert.True(FixHelper.CircleAndLine(new FixVec2(5, 1), 2, start, end));
        Assert.False(FixHelper.CircleAndLine(new FixVec2(5, 3), 2, start, end));
        Assert.True(FixHelper.CircleAndLine(new FixVec2(-1, 1), 2, start, end));
        Assert.False(FixHelper.CircleAndLine(new FixVec2(-2, 1), 2, start, end));
        // (13, 0) lies 3 past the end; next, (12, 2) is only 2 from the segment's line but about
        // 2.83 from the end, beyond radius 2.5.
        Assert.False(FixHelper.CircleAndLine(new FixVec2(13, 0), 2, start, end));
        // Past the end, only the distance to the end point counts.
        Assert.False(FixHelper.CircleAndLine(new FixVec2(12, 2), Fix.Ratio(5, 2), start, end));
    }

    [Fact]
    public void CircleAndLineReturnsEarlyForEndpointCentreAndZeroLengthSegment()
    {
        var p = new FixVec2(2, 3);
        // A centre on the start point hits even with radius 0, and a zero-length segment gives no
        // hit though (2, 4) is within 5 of it.
        Assert.True(FixHelper.CircleAndLine(p, 0, p, new FixVec2(9, 9)));
        Assert.False(FixHelper.CircleAndLine(new FixVec2(2, 4), 5, p, p));
    }

    [Fact]
    public void UnitDirectionAndTinyNumberEncodeCompactly()
    {
        var half = new FixVec2(Fix.Half, -1);
        Assert.Equal(189 << 8, FixHelper.EncodeNormalizedFixVec2(half));
        Assert.Equal(half, FixHelper.DecodeNormalizedFixVec2(189 << 8));
        Assert.Equal(0xFCFC, FixHelper.EncodeNormalizedFixVec2(new FixVec2(1, 1)));
        // A unit vector packs into one int and decodes back, and (1, 0) round-trips exactly.
        Assert.Equal(new FixVec2(1, 0), FixHelper.DecodeNormalizedFixVec2(FixHelper.EncodeNormalizedFixVec2(new FixVec2(1, 0))));
        // Other directions lose precision and decode up to 1/126 below the true value.
        var d = FixHelper.DecodeNormalizedFixVec2(FixHelper.EncodeNormalizedFixVec2(new FixVec2(Fix.Ratio(3, 5), Fix.Ratio(-4, 5))));
        Assert.InRange((double)d.x, 0.6 - 1 / 126.0, 0.6);
        Assert.InRange((double)d.y, -0.8 - 1 / 126.0, -0.8);
        // Small numbers are kept in tenths, rounded: 0.36 gives 4 and -1.24 gives -12, which
        // decode to about 0.4 and -1.2.
        Assert.Equal(4, FixHelper.EncodeTinyNum(Fix.Ratio(36, 100)));
        Assert.Equal(-12, FixHelper.EncodeTinyNum(Fix.Ratio(-124, 100)));
        Near(0.4, FixHelper.DecideTinyNum(4));
        Near(-1.2, FixHelper.DecideTinyNum(-12));
    }

    [Fact]
    public void RecorderKeepsFixPositionAsRawInts()
    {
        using (var scene = new Scene())
        {
            var rec = scene.Add("recorder", null, typeof(FixPositionRecorder)).GetComponent<FixPositionRecorder>();
            var p = new FixVec3(new Fix(1), Fix.Ratio(-7, 3), 30000);
            rec.FixPosition = p;
            // The ints are Fix raw values: Fix(1) is raw 1, -7/3 * 65536 = -152917.33 becomes
            // -152917, and 30000 is 30000 << 16; setting and reading FixPosition round-trips.
            Assert.Equal(new[] { 1, -152917, 30000 << 16 }, new[] { rec.xRaw, rec.yRaw, rec.zRaw });
            Assert.Equal(p, rec.FixPosition);
        }
    }
}
