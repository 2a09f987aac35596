/*
 * Checks CurveSampler against properties that can be read off its own output. Single curves are
 * tested for length, start, end, peak and minimum, and for never falling where end equals peak. A
 * chain is compared segment by segment with single-curve sampling, including the Position values
 * the sampler writes back. Derivative arrays are compared with central differences of the sampled
 * values. Materials and chains go into the sampler by ref.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// The rules the force sections rest on, through CurveSampler's public calls as Trajectory and
/// DerivativePanel use them.
/// </summary>
public class CurveSamplerTests
{
    /// <summary>
    /// A nonzero start makes a curve that ignores its start fail the first-sample check. With these
    /// values a monotonic kind ends at 5, and a bump peaks at 5 and returns to 2.
    /// </summary>
    private const double Start = 2.0, Amplitude = 3.0;
    private readonly CurveSampler sampler = new CurveSampler();

    /// <summary>
    /// Shift and Skew get the same warp, so one parameter exercises both.
    /// </summary>
    private static Material MakeMaterial(ItemKind kind, Alignment style, double warp)
    {
        var material = new Material(kind);
        material.Style = style;
        material.Shift = warp;
        material.Skew = warp;
        return material;
    }

    // end and peak are fractions of the amplitude: monotonic kinds end at the top, bumps end at
    // the start after peaking at start + amplitude; the warp moves the inner points only.
    [Theory]
    [InlineData(ItemKind.Constant, Alignment.Quintic, 0.0, 0.0)]
    [InlineData(ItemKind.Linear, Alignment.Quintic, 1.0, 1.0)]
    [InlineData(ItemKind.Cubic, Alignment.Quintic, 1.0, 1.0)]
    [InlineData(ItemKind.Quintic, Alignment.Quintic, 1.0, 1.0)]
    [InlineData(ItemKind.Arctangent, Alignment.Quintic, 1.0, 1.0)]
    [InlineData(ItemKind.QuadraticBump, Alignment.Quintic, 0.0, 1.0)]
    [InlineData(ItemKind.CubicBump, Alignment.Quintic, 0.0, 1.0)]
    [InlineData(ItemKind.Sinusoidal, Alignment.Quintic, 0.0, 1.0)]
    [InlineData(ItemKind.Transcendental, Alignment.Quintic, 1.0, 1.0)]
    [InlineData(ItemKind.Transcendental, Alignment.Bump, 0.0, 1.0)]
    [InlineData(ItemKind.Transcendental, Alignment.Sinusoidal, 0.0, 1.0)]
    [InlineData(ItemKind.Transcendental, Alignment.Mixed, 0.0, 1.0)]
    public void EachKindRunsFromStartToItsEndThroughItsPeak(ItemKind kind, Alignment style, double end, double peak)
    {
        // A warp of 0.3 moves the inner points, yet the end and peak checks below must still hold.
        var material = MakeMaterial(kind, style, 0.3);
        double[] values = sampler.ComputeCurve(ref material, Toggle.Off, Start, Amplitude, 101);

        Assert.Equal(101, values.Length);
        Assert.Equal(Start, values[0], 5);
        Assert.Equal(Start + end * Amplitude, values[100], 5);
        // The peak is checked to two decimals because the sample grid may step over the exact
        // maximum.
        Assert.Equal(Start + peak * Amplitude, values.Max(), 2);
        // The minimum must equal Start for every kind, so no curve may dip below its starting
        // value.
        Assert.Equal(Start, values.Min(), 5);
        // The loop runs only when end equals peak, so it checks the monotonic kinds and Constant
        // and skips the bumps. The 1e-5 slack absorbs rounding.
        for (int step = 1; step < values.Length && end == peak; step++)
        {
            Assert.True(values[step] >= values[step - 1] - 1e-5, "falls at step " + step);
        }
    }

    // Toggle.On divides by count instead of count - 1, so with n samples it gives the first n
    // samples of the Toggle.Off curve with n + 1 and stops one step short of the end value.
    [Fact]
    public void ToggleOnStopsOneStepShortOfTheEnd()
    {
        var material = new Material(ItemKind.Quintic);
        double[] on = sampler.ComputeCurve(ref material, Toggle.On, Start, Amplitude, 10);
        // Eleven Toggle.Off samples divide by 10, as ten Toggle.On samples do, so both use the
        // same grid.
        double[] off = sampler.ComputeCurve(ref material, Toggle.Off, Start, Amplitude, 11);

        Assert.Equal(off.Take(10).ToArray(), on);
        // The last Toggle.On sample sits at fraction 0.9, below the top value of 5.
        Assert.True(on[9] < Start + Amplitude - 1e-3);
    }

    [Theory]
    [InlineData(Toggle.Off)]
    [InlineData(Toggle.On)]
    public void ChainHandsEachSegmentOverAndWritesItsEnds(Toggle toggle)
    {
        var chain = new SegmentCollection();
        var kinds = new[] { ItemKind.Cubic, ItemKind.Linear, ItemKind.QuadraticBump, ItemKind.Sinusoidal };
        // The step counts add up to 15 and include a zero-length first segment, which must add no
        // samples.
        var steps = new[] { 0, 5, 4, 6 };
        for (int index = 0; index < kinds.Length; index++)
        {
            var slice = new TimeSlice(steps[index], 1.0);
            slice.Key = MakeMaterial(kinds[index], Alignment.Quintic, 0.0);
            // Each Value serves as that segment's amplitude: 1.5, 2.5, 3.5 and 4.5.
            slice.Key.Value = index + 1.5;
            chain.Keyframes.Add(slice);
        }

        double[] values = sampler.ComputeChain(ref chain, Start, toggle);

        Assert.Equal(15, values.Length);
        double start = Start;
        int offset = 0;
        foreach (TimeSlice slice in chain.Keyframes)
        {
            // Even the zero-step segment must get Initial set. After it, start passes on unchanged
            // because the continue skips the update.
            Assert.Equal(start, slice.Position.Initial);
            if (slice.StepCount == 0)
            {
                continue;
            }
            Material material = slice.Key;
            // The key is copied into a local because ComputeCurve takes it by ref.
            double[] alone = sampler.ComputeCurve(ref material, toggle, start, slice.Key.Value, slice.StepCount);
            Assert.Equal(alone, values.Skip(offset).Take(slice.StepCount).ToArray());
            offset += slice.StepCount;
            // Final must equal the segment's last written sample, which then becomes the next
            // segment's start.
            Assert.Equal(values[offset - 1], slice.Position.Final);
            start = slice.Position.Final;
        }
    }

    // Slopes are per grid step and curvatures per grid step squared, so central differences of
    // the values give the slopes and central differences of the slopes give the curvatures.
    [Theory]
    [InlineData(ItemKind.Constant, Alignment.Quintic)]
    [InlineData(ItemKind.Linear, Alignment.Quintic)]
    [InlineData(ItemKind.Cubic, Alignment.Quintic)]
    [InlineData(ItemKind.Quintic, Alignment.Quintic)]
    [InlineData(ItemKind.Arctangent, Alignment.Quintic)]
    [InlineData(ItemKind.QuadraticBump, Alignment.Quintic)]
    [InlineData(ItemKind.CubicBump, Alignment.Quintic)]
    [InlineData(ItemKind.Sinusoidal, Alignment.Quintic)]
    [InlineData(ItemKind.Transcendental, Alignment.Quintic)]
    [InlineData(ItemKind.Transcendental, Alignment.Bump)]
    [InlineData(ItemKind.Transcendental, Alignment.Sinusoidal)]
    [InlineData(ItemKind.Transcendental, Alignment.Mixed)]
    public void SlopeAndCurvatureMatchFiniteDifferences(ItemKind kind, Alignment style)
    {
        var material = MakeMaterial(kind, style, 0.0);
        double[] values = null, slopes = null, curvatures = null;
        // The arrays start as null, so the checks below rely on the sampler assigning them.
        sampler.FillCurve(ref material, Start, Amplitude, 401, ref values, 0);
        sampler.FillFirstDerivative(ref material, Start, Amplitude, 401, ref slopes, 0);
        sampler.FillSecondDerivative(ref material, Start, Amplitude, 401, ref curvatures, 0);

        AssertCentralDifferences(values, slopes);
        AssertCentralDifferences(slopes, curvatures);
    }

    private static void AssertCentralDifferences(double[] values, double[] derivatives)
    {
        // The tolerance scales with the largest derivative. The 1e-12 floor absorbs rounding when
        // every derivative is zero, as for Constant.
        double tolerance = 1e-3 * derivatives.Max(d => Math.Abs(d)) + 1e-12;
        // The endpoints are skipped because a central difference needs a neighbour on each side.
        for (int step = 1; step < values.Length - 1; step++)
        {
            // Halving the change across two steps gives a per-step rate, the unit the sampler
            // uses.
            double difference = (values[step + 1] - values[step - 1]) / 2;
            Assert.True(Math.Abs(difference - derivatives[step]) <= tolerance,
                "step " + step + ": difference " + difference + ", derivative " + derivatives[step]);
        }
    }
}
