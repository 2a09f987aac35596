// Контрольные функции
sealed class CurveSampler
{
    /// <summary>
    /// Samples one curve of `count` points into a new array, choosing the formula from
    /// `material.Kind` and, for `Transcendental`, from `material.Style`. Every fill helper computes
    /// start + amplitude * f(x) with x = step / divisor. If neither switch matches, the array is
    /// returned with all elements 0.
    /// </summary>
    public double[] ComputeCurve(
        ref Material material,
        Toggle toggle, double start, double amplitude, int count)
    {
        double[] values = new double[count];
        // The divisor decides where the last sample falls. With toggle 0 it is count - 1, so x
        // ends exactly at 1: count 5 gives x = 0, 0.25, 0.5, 0.75, 1. Otherwise it is count, so x
        // stops one step short of 1: count 5 gives x = 0, 0.2, 0.4, 0.6, 0.8.
        double divisor = count;
        // With count 1 and toggle 0 the divisor becomes 0, so x is 0/0, which is NaN in double
        // arithmetic, and the single sample is NaN for every kind except `Constant`.
        if (toggle == 0)
        {
            divisor--;
        }

        switch (material.Kind)
        {
            case ItemKind.Constant:
                this.FillConstant(start, ref values, count, 0); break;
            case ItemKind.Linear:
                this.FillLinear(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Cubic:
                this.FillCubic(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Quintic:
                this.FillQuintic(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Arctangent:
                this.FillArctangent(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.QuadraticBump:
                this.FillQuadraticBump(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.CubicBump:
                this.FillCubicBump(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Sinusoidal:
                this.FillSinusoidal(start, amplitude, divisor, ref values, count, 0); break;

            // `Transcendental` is a second-level dispatch. Its warped variants also read `Shift`
            // and `Skew` from the material, and the `Mixed` style also reads `Scale`.
            case ItemKind.Transcendental:
                switch (material.Style)
                {
                    case Alignment.Quintic:
                        this.FillWarpedQuintic(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Bump:
                        this.FillWarpedCubicBump(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Sinusoidal:
                        this.FillWarpedSinusoidal(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Mixed:
                        this.FillWarpedMixed(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, material.Scale, 0); break;
                }
                break;
        }
        return values;
    }

    /// <summary>
    /// Joins the keyframe segments end to end in one array of `chain.TotalSteps()` points. Each
    /// segment starts from the last sample of the segment before it. The method also records each
    /// segment's start and end value back into its keyframe.
    /// </summary>
    public double[] ComputeChain(
        ref SegmentCollection chain,
        double start, Toggle toggle)
    {
        // `offset` is the array index where the next segment begins. It grows by each segment's
        // `StepCount`, so `TotalSteps()` must be at least the sum of all step counts, or a fill
        // helper writes past the end and throws `IndexOutOfRangeException`.
        int offset = 0;
        int segmentCount = chain.Keyframes.Count, total = chain.TotalSteps();
        double[] values = new double[total];
        for (int index = 0; index < segmentCount; index++)
        {
            // `Initial` is set even for segments with zero steps. Such segments are then skipped,
            // so their `Final` is not updated, and the next segment inherits the same start.
            chain.Keyframes[index].Position.Initial = start;
            int stepCount = chain.Keyframes[index].StepCount;
            double divisor = stepCount;

            // A segment with `StepCount` 0 writes nothing and leaves both `offset` and `start`
            // unchanged.
            if (divisor != 0)
            {
                chain.Keyframes[index].StepCount = (int)divisor;

                // The toggle rule is the same as in `ComputeCurve`, but it is applied per segment.
                // With toggle 0 each segment's last sample is taken at x = 1. With any other
                // toggle it is taken at x = (n-1)/n.
                if (toggle == 0)
                {
                    divisor--;
                }

                double segmentStart = chain.Keyframes[index].Position.Initial;
                // The segment amplitude comes from the keyframe's own `Key.Value`, not from a
                // caller argument. The `Transcendental` branch reads the warp parameters from the
                // same `Key`.
                double amplitude = chain.Keyframes[index].Key.Value;

                switch (chain.Keyframes[index].Key.Kind)
                {
                    case ItemKind.Constant:
                        this.FillConstant(segmentStart, ref values, stepCount, offset); break;
                    case ItemKind.Linear:
                        this.FillLinear(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;
                    case ItemKind.Cubic:
                        this.FillCubic(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;

                    case ItemKind.Quintic:
                        this.FillQuintic(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;
                    case ItemKind.Arctangent:
                        this.FillArctangent(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;
                    case ItemKind.QuadraticBump:
                        this.FillQuadraticBump(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;
                    case ItemKind.CubicBump:
                        this.FillCubicBump(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;
                    case ItemKind.Sinusoidal:
                        this.FillSinusoidal(segmentStart, amplitude, divisor, ref values, stepCount, offset); break;

                    case ItemKind.Transcendental:
                        var material = chain.Keyframes[index].Key;
                        switch (material.Style)
                        {
                            case Alignment.Quintic:
                                this.FillWarpedQuintic(segmentStart, amplitude, divisor, ref values, stepCount,
                                    material.Shift, material.Skew, offset); break;
                            case Alignment.Bump:
                                this.FillWarpedCubicBump(segmentStart, amplitude, divisor, ref values, stepCount,
                                    material.Shift, material.Skew, offset); break;
                            case Alignment.Sinusoidal:
                                this.FillWarpedSinusoidal(segmentStart, amplitude, divisor, ref values, stepCount,
                                    material.Shift, material.Skew, offset); break;
                            case Alignment.Mixed:
                                this.FillWarpedMixed(segmentStart, amplitude, divisor, ref values, stepCount,
                                    material.Shift, material.Skew, material.Scale, offset); break;
                        }
                        break;
                }

                offset += chain.Keyframes[index].StepCount;
                // The segment's last written sample becomes the next segment's start. With toggle
                // 0, a `Linear` segment from 2 with amplitude 3 ends at 5. The bump and sinusoidal
                // kinds return to their start at x = 1. With a nonzero toggle the end value stops
                // short of start + amplitude.
                start = values[offset - 1];
                // After the loop, each non-empty keyframe holds the value its segment ended on.
                // This is the same value the following segment used as its `Initial`.
                chain.Keyframes[index].Position.Final = start;
            }
        }
        return values;
    }

    /// <summary>
    /// Evaluates the curve for one material into a freshly allocated array that replaces the
    /// caller's `values` reference. The divisor is fixed at count - 1, so the last sample always
    /// lands at x = 1. Writing starts at index 0.
    /// </summary>
    public void FillCurve(
        ref Material material, double start,
        double amplitude, int count, ref double[] values, int offset)
    {
        // Reallocating here means any array the caller passed in is not written to. Afterwards the
        // caller's variable refers to this new array of exactly `count` elements.
        values = new double[count];
        // With count 1 the divisor is 0, and the samples of every non-constant kind become NaN or
        // infinite.
        double divisor = count - 1;

        switch (material.Kind)
        {
            case ItemKind.Constant:
                this.FillConstant(start, ref values, count, 0); break;
            case ItemKind.Linear:
                this.FillLinear(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Cubic:
                this.FillCubic(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Quintic:
                this.FillQuintic(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Arctangent:
                this.FillArctangent(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.QuadraticBump:
                this.FillQuadraticBump(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.CubicBump:
                this.FillCubicBump(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Sinusoidal:
                this.FillSinusoidal(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Transcendental:
                switch (material.Style)
                {
                    case Alignment.Quintic:
                        this.FillWarpedQuintic(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Bump:
                        this.FillWarpedCubicBump(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Sinusoidal:
                        this.FillWarpedSinusoidal(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Mixed:
                        this.FillWarpedMixed(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, material.Scale, 0); break;
                }

                break;
        }
    }

    /// <summary>
    /// Fills a fresh array with the first derivative of the curve that `FillCurve` would produce
    /// for the same arguments. Each value is df/dx divided by the divisor, which makes it the
    /// change per sample step rather than per unit of x. `Constant` gives all zeros, and `Linear`
    /// gives amplitude / (count - 1) at every point.
    /// </summary>
    public void FillFirstDerivative(
        ref Material material, double start,
        double amplitude, int count, ref double[] values, int offset)
    {
        values = new double[count];
        double divisor = count - 1;

        switch (material.Kind)
        {
            case ItemKind.Constant:
                this.FillConstantSlope(start, ref values, count, 0); break;
            case ItemKind.Linear:
                this.FillLinearSlope(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Cubic:
                this.FillCubicSlope(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Quintic:
                this.FillQuinticSlope(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Arctangent:
                this.FillArctangentSlope(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.QuadraticBump:
                this.FillQuadraticBumpSlope(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.CubicBump:
                this.FillCubicBumpSlope(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Sinusoidal:
                this.FillSinusoidalSlope(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Transcendental:
                switch (material.Style)
                {
                    case Alignment.Quintic:
                        this.FillWarpedQuinticSlope(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Bump:
                        this.FillWarpedCubicBumpSlope(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Sinusoidal:
                        this.FillWarpedSinusoidalSlope(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Mixed:
                        this.FillWarpedMixedSlope(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, material.Scale, 0); break;
                }

                break;
        }
    }

    /// <summary>
    /// Fills a fresh array with the second derivative of the `FillCurve` curve, divided by
    /// divisor², so each value is per step squared. `Constant` and `Linear` give all zeros.
    /// </summary>
    public void FillSecondDerivative(
        ref Material material, double start,
        double amplitude, int count, ref double[] values, int offset)
    {
        values = new double[count];
        double divisor = count - 1;

        switch (material.Kind)
        {
            case ItemKind.Constant:
                this.FillConstantCurvature(start, ref values, count, 0); break;
            case ItemKind.Linear:
                this.FillLinearCurvature(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Cubic:
                this.FillCubicCurvature(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Quintic:
                this.FillQuinticCurvature(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Arctangent:
                this.FillArctangentCurvature(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.QuadraticBump:
                this.FillQuadraticBumpCurvature(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.CubicBump:
                this.FillCubicBumpCurvature(start, amplitude, divisor, ref values, count, 0); break;
            case ItemKind.Sinusoidal:
                this.FillSinusoidalCurvature(start, amplitude, divisor, ref values, count, 0); break;

            case ItemKind.Transcendental:
                switch (material.Style)
                {
                    case Alignment.Quintic:
                        this.FillWarpedQuinticCurvature(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Bump:
                        this.FillWarpedCubicBumpCurvature(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Sinusoidal:
                        this.FillWarpedSinusoidalCurvature(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, 0); break;
                    case Alignment.Mixed:
                        this.FillWarpedMixedCurvature(start, amplitude, divisor, ref values, count,
                            material.Shift, material.Skew, material.Scale, 0); break;
                }

                break;
        }
    }

    #region Формирование сеток
    /// <summary>
    /// Inverts the map g -&gt; g + (factor/π)·sin(πg) using three Newton steps that start from the
    /// target. Since sin(πg) is 0 at g = 0 and g = 1, both endpoints map to themselves. For factor
    /// 0.5 and target 0.5 the guesses go 0.5, 0.341, 0.3566, 0.3567, because 0.3567 +
    /// 0.159·sin(0.3567π) ≈ 0.5.
    /// </summary>
    private double SolveHalfWave(double target, double factor)
    {
        // A zero factor makes the map the identity, so the Newton loop and its trigonometric calls
        // are skipped.
        if (factor == 0)
        {
            return target;
        }
        double guess = target;
        // The iteration count is fixed, with no convergence test. The result is whatever three
        // steps reach, and larger factors leave more residual error.
        for (int iteration = 0; iteration < 3; iteration++)
        {
            double residual = guess + factor / System.Math.PI
                * System.Math.Sin(System.Math.PI * guess) - target;
            // The slope 1 + factor·cos(πg) stays above zero only while |factor| < 1. With |factor|
            // ≥ 1 it can reach 0, and the division on the next line then gives an infinite or NaN
            // guess.
            double slope = 1 + factor * System.Math.Cos(System.Math.PI * guess);
            guess -= residual / slope;
        }
        return guess;
    }
    /// <summary>
    /// Works like `SolveHalfWave`, but uses a full period, g + (factor/2π)·sin(2πg). The points 0,
    /// 0.5 and 1 are all fixed, so only the two halves of the range are bent. The slope 1 +
    /// factor·cos(2πg) stays positive only while |factor| &lt; 1.
    /// </summary>
    private double SolveFullWave(double target, double factor)
    {
        if (factor == 0)
        {
            return target;
        }
        double guess = target;
        for (int iteration = 0; iteration < 3; iteration++)
        {
            double residual = guess + factor / (2 * System.Math.PI)
                * System.Math.Sin(2 * System.Math.PI * guess) - target;
            double slope = 1 + factor * System.Math.Cos(2 * System.Math.PI * guess);
            guess -= residual / slope;
        }
        return guess;
    }

    #region Формирование сетки ошибки
    /// <summary>
    /// Writes `start` into `count` consecutive slots beginning at `offset`. The helper advances its
    /// own copy of `offset`, so the caller's value is not changed.
    /// </summary>
    private void FillConstant(
        double start,
        ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            values[offset] = start;
            offset++;
        }
    }
    /// <summary>
    /// Gives f(x) = x. With toggle 0 the samples run from `start` to start + amplitude in equal
    /// steps, for example 0, 2.5, 5, 7.5, 10 for start 0, amplitude 10 and count 5.
    /// </summary>
    private void FillLinear(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = start + amplitude * x;
            offset++;
        }
    }
    /// <summary>
    /// Uses the smoothstep polynomial 3x² − 2x³. It has value 0 and 1 at the ends, zero slope at
    /// both ends, and is 0.5 at x = 0.5.
    /// </summary>
    private void FillCubic(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = start + amplitude * x * x * (3 - 2 * x);
            offset++;
        }
    }
    /// <summary>
    /// Uses the quintic 6x⁵ − 15x⁴ + 10x³, written here in Horner form. Like the cubic it goes from
    /// 0 to 1, but its second derivative is also zero at both ends.
    /// </summary>
    private void FillQuintic(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = start + amplitude * x * x * x * (x * (6 * x - 15) + 10);
            offset++;
        }
    }
    /// <summary>
    /// Uses a shifted arctangent minus a small linear term. Evaluating it gives about 0 at x = 0
    /// (0.447915·atan(−4.2469) + 0.6 ≈ 0), about 1 at x = 1, and 0.5 at x = 0.5.
    /// </summary>
    private void FillArctangent(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = start + amplitude * (0.447915
                * System.Math.Atan(4.2469 * (2 * x - 1)) - 0.2 * x + 0.6);
            offset++;
        }
    }
    /// <summary>
    /// Gives 16x²(1 − x)². It is 0 at both ends and reaches its maximum of 1 at x = 0.5, so the
    /// samples rise to start + amplitude and come back to `start`.
    /// </summary>
    private void FillQuadraticBump(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = start + amplitude * 16 * x * x * (1 - 2 * x + x * x);
            offset++;
        }
    }
    /// <summary>
    /// Gives 64x³(1 − x)³, written as x²·(1 − x)²·x(1 − x). It also peaks at exactly 1 when x =
    /// 0.5, but it is flatter near the ends than the quadratic bump.
    /// </summary>
    private void FillCubicBump(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = start + amplitude * 64 * x * x
                * (1 - 2 * x + x * x) * (x - x * x);
            offset++;
        }
    }
    /// <summary>
    /// This curve is a bump that returns to `start` at x = 1.
    /// </summary>
    private void FillSinusoidal(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            // `wave` equals 0.5 − 0.5·cos(2πx), which is sin²(πx). It is 0 at x = 0 and x = 1 and
            // reaches 1 at x = 0.5.
            var wave = 0.5 + 0.5 * System.Math.Sin(x * (2 * System.Math.PI)
                - 0.5 * System.Math.PI);
            // Applying w(1.5 − 0.5w²) maps 0 to 0 and 1 to 1, with zero slope at w = 1. The peak
            // value is therefore exactly start + amplitude, reached at x = 0.5.
            values[offset] = start + amplitude * wave * (1.5 - 0.5 * wave * wave);
            offset++;
        }
    }

    /// <summary>
    /// Warps x in two stages, `SolveHalfWave` with `shift` and then `SolveFullWave` with `skew`,
    /// and then applies the quintic polynomial. Because both solvers keep 0 and 1 fixed, the end
    /// values match `FillQuintic`, while points in between move along x.
    /// </summary>
    private void FillWarpedQuintic(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            warped = warped * warped * warped * (warped * (6 * warped - 15) + 10);
            values[offset] = start + amplitude * warped;
            offset++;
        }
    }
    /// <summary>
    /// Uses the same two-stage warp as `FillWarpedQuintic`, followed by the 64x³(1 − x)³ bump. The
    /// peak height stays 1, but when `shift` is nonzero it is reached at a sample other than x =
    /// 0.5.
    /// </summary>
    private void FillWarpedCubicBump(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            values[offset] = start + amplitude * 64 * warped * warped
                * (1 - 2 * warped + warped * warped) * (warped - warped * warped);
            offset++;
        }
    }
    /// <summary>
    /// `inner` is reused here. After the warp it holds the sin² wave of the warped coordinate,
    /// which then goes through the same w(1.5 − 0.5w²) shaping as `FillSinusoidal`.
    /// </summary>
    private void FillWarpedSinusoidal(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            inner = 0.5 + 0.5 * System.Math.Sin(warped * (2 * System.Math.PI)
                - 0.5 * System.Math.PI);
            values[offset] = start + amplitude * inner * (1.5 - 0.5 * inner * inner);
            offset++;
        }
    }

    /// <summary>
    /// Blends the quintic rise (weight 1 − scale) with the cubic bump (weight scale) at each warped
    /// coordinate. It then rescales all samples so the largest one equals start + amplitude.
    /// </summary>
    private void FillWarpedMixed(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, double scale, int offset)
    {
        // `peak` starts at 0 and only ever increases. If every blended value is 0 or less, it
        // stays 0, and the later division gives infinite or NaN samples.
        double warped, value, x, peak = 0;
        for (int step = 0; step < count; step++)
        {
            x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            warped = SolveFullWave(inner, skew);
            value = warped * warped * warped * (warped * (6 * warped - 15) + 10) * (1 - scale)
                + scale * 64 * warped * warped * (1 - 2 * warped + warped * warped)
                * (warped - warped * warped);
            // This helper indexes by offset + step instead of advancing `offset`. The second loop
            // can therefore revisit the same slots.
            values[offset + step] = value;

            // The peak is taken over the sampled points only. With scale 1, count 4 and divisor 3,
            // no sample lands at x = 0.5, so the peak is 64·(1/27)·(8/27) ≈ 0.702, and each value
            // is multiplied by amplitude/0.702.
            peak = System.Math.Max(peak, value);
        }
        // Normalization can only happen after the whole first pass, because the peak is not known
        // until every sample has been computed. With scale 0 and toggle 0, the peak is the
        // quintic's value 1 at x = 1, so the result equals `FillWarpedQuintic`.
        for (int index = 0; index < count; index++)
        {
            values[offset + index] *= amplitude / peak;
            values[offset + index] += start;
        }
    }
    /// <summary>
    /// The derivative of a constant is zero everywhere, so `start` is not read.
    /// </summary>
    private void FillConstantSlope(
        double start,
        ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            values[offset] = 0;
            offset++;
        }
    }

    #region Первая производная
    private void FillLinearSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            // The Linear slope is a single constant value repeated at every point. For amplitude
            // 10 and count 5 with divisor 4, each entry is 2.5, the step between successive
            // `FillLinear` samples.
            values[offset] = amplitude * 1 / divisor;
            offset++;
        }
    }
    /// <summary>
    /// 6x(1 − x) is the derivative of 3x² − 2x³. It is 0 at both ends and reaches its maximum of
    /// 1.5 at x = 0.5, before the division by the divisor.
    /// </summary>
    private void FillCubicSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 6 * x * (1 - x) / divisor;
            offset++;
        }
    }
    /// <summary>
    /// 30x²(x − 1)² is the derivative of the quintic, expanded as 30x²(x² − 2x + 1). It peaks at
    /// 1.875 at x = 0.5.
    /// </summary>
    private void FillQuinticSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 30 * x * x * (x * (x - 2) + 1) / divisor;
            offset++;
        }
    }
    private void FillArctangentSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            // This is the derivative of the arctangent curve. The numerator 3.8045 ≈
            // 0.447915·2·4.2469. The denominator is 1 + 4.2469²(2x − 1)², expanded to 72.1446x² −
            // 72.1446x + 19.0362. The −0.2 comes from the linear term.
            values[offset] = amplitude * (3.8045
                / (x * (72.1446 * x - 72.1446) + 19.0362) - 0.2) / divisor;
            offset++;
        }
    }
    /// <summary>
    /// 32x(1 − x)(1 − 2x) is the derivative of 16x²(1 − x)². It changes sign at x = 0.5, where the
    /// bump peaks.
    /// </summary>
    private void FillQuadraticBumpSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 32 * x * (1 - 3 * x + 2 * x * x) / divisor;
            offset++;
        }
    }
    /// <summary>
    /// 192x²(1 − x)²(1 − 2x) is the derivative of 64x³(1 − x)³. The factor (1 − x)²(1 − 2x) is
    /// expanded in the code as 1 − 4x + 5x² − 2x³.
    /// </summary>
    private void FillCubicBumpSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 192 * x * x
                * (1 + x * (x * (5 - 2 * x) - 4)) / divisor;
            offset++;
        }
    }
    private void FillSinusoidalSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            var wave = 0.5 + 0.5 * System.Math.Sin(x * (2 * System.Math.PI)
                - 0.5 * System.Math.PI);
            // Chain rule: d/dw of w(1.5 − 0.5w²) is 1.5 − 1.5w², and dw/dx is π·cos(2πx − π/2).
            // The result is 0 at x = 0, 0.5 and 1.
            values[offset] = amplitude * (1.5 - 1.5 * wave * wave) * System.Math.PI
                * System.Math.Cos(2 * System.Math.PI * x - 0.5 * System.Math.PI) / divisor;
            offset++;
        }
    }
    /// <summary>
    /// Evaluates the quintic derivative formula at the warped coordinate and divides it by the
    /// divisor. `FillWarpedCubicBumpSlope` and `FillWarpedSinusoidalSlope` below follow the same
    /// pattern with their own formulas.
    /// </summary>
    private void FillWarpedQuinticSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            values[offset] = amplitude * (30 * warped * warped * (warped * (warped - 2) + 1) / divisor);
            offset++;
        }
    }
    private void FillWarpedCubicBumpSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            values[offset] = amplitude * (192 * warped * warped
                * (1 + warped * (warped * (5 - 2 * warped) - 4)) / divisor);
            offset++;
        }
    }
    private void FillWarpedSinusoidalSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            inner = 0.5 + 0.5 * System.Math.Sin(warped * (2 * System.Math.PI)
                - 0.5 * System.Math.PI);
            values[offset] = amplitude * (1.5 - 1.5 * inner * inner) * System.Math.PI
                * System.Math.Cos(2 * System.Math.PI * warped - 0.5
                * System.Math.PI) / divisor;
            offset++;
        }
    }
    /// <summary>
    /// The derivative of the blend is scaled by the same amplitude/peak factor that
    /// `FillWarpedMixed` uses, so it matches that curve sample for sample. To get this factor, the
    /// loop recomputes the blended curve at each point.
    /// </summary>
    private void FillWarpedMixedSlope(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, double scale, int offset)
    {
        double warped, value, x, peak = 0;
        // The loop runs from `offset` to `count`, and `step` is used both as the numerator of x
        // and as the array index. The callers here pass 0, so x covers the full grid.
        for (int step = offset; step < count; step++)
        {
            x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            warped = SolveFullWave(inner, skew);
            value = warped * warped * warped * (warped * (6 * warped - 15) + 10) * (1 - scale)
                + scale * 64 * warped * warped * (1 - 2 * warped + warped * warped)
                * (warped - warped * warped);
            // The peak must come from the curve values, not the derivative values. So it is taken
            // before `value` is overwritten with the blended derivative.
            peak = System.Math.Max(peak, value);
            value = 30 * warped * warped * (warped * (warped - 2) + 1) * (1 - scale)
                + scale * 192 * warped * warped * (1 + warped *
                (warped * (5 - 2 * warped) - 4));
            values[step] = value;
        }
        for (int index = offset; index < count; index++)
        {
            // Dividing by peak·divisor applies the curve's normalization and the per-step
            // conversion at once. A peak of 0 produces infinite or NaN entries.
            values[index] *= amplitude / (peak * divisor);
        }
    }
    #endregion
    #endregion

    #region Формирование сетки приращения
    /// <summary>
    /// The curvature of a constant is zero everywhere, so no parameter other than the range is
    /// read.
    /// </summary>
    private void FillConstantCurvature(
        double start,
        ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            values[offset] = 0;
            offset++;
        }
    }

    #region Вторая производная
    /// <summary>
    /// A straight line has no curvature, so every entry is 0 regardless of `amplitude` and
    /// `divisor`.
    /// </summary>
    private void FillLinearCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            values[offset] = 0;
            offset++;
        }
    }
    /// <summary>
    /// 6 − 12x is the second derivative of 3x² − 2x³. It falls linearly from 6 at x = 0 to −6 at x
    /// = 1 and crosses 0 at x = 0.5.
    /// </summary>
    private void FillCubicCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * (6 - 12 * x) / (divisor * divisor);
            offset++;
        }
    }
    /// <summary>
    /// 60x(1 − x)(1 − 2x) is the second derivative of the quintic. It is 0 at x = 0, 0.5 and 1.
    /// </summary>
    private void FillQuinticCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 60 * x * (1 - 3 * x + 2 * x * x) / (divisor * divisor);
            offset++;
        }
    }
    private void FillArctangentCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            var denominator = 72.1446 * x * x - 72.1446 * x + 19.0362; // знаменатель
            // This is the derivative of the slope's 3.8045/denominator term: −3.8045·(144.2892x −
            // 72.1446) ≈ 274.474 − 548.949x, divided by the squared denominator. The constant −0.2
            // term drops out.
            values[offset] = amplitude * (274.474 - 548.949 * x) / (denominator * denominator) / (divisor * divisor);
            offset++;
        }
    }
    /// <summary>
    /// 32(1 − 6x + 6x²) is the second derivative of 16x²(1 − x)². It is 32 at both ends and −16 at
    /// the peak, x = 0.5.
    /// </summary>
    private void FillQuadraticBumpCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 32 * (1 + 6 * x * (x - 1)) / (divisor * divisor);
            offset++;
        }
    }
    /// <summary>
    /// 384x(1 − 6x + 10x² − 5x³) is the second derivative of 64x³(1 − x)³. It is 0 at both ends and
    /// −48 at x = 0.5.
    /// </summary>
    private void FillCubicBumpCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            values[offset] = amplitude * 384 * x * (1 + x * (x * (10 - 5 * x) - 6))
                / (divisor * divisor);
            offset++;
        }
    }
    private void FillSinusoidalCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            var x = step / divisor;
            var cosine = System.Math.Cos(2 * System.Math.PI * x);
            // This closed form is the second derivative of the sinusoidal law written in terms of
            // c = cos 2πx: -(3/8)π²(1 + c)(6c² - 14c + 4), the derivative of FillSinusoidalSlope.
            values[offset] = -amplitude * 3 / 8 * System.Math.PI * System.Math.PI
                * (1 + cosine) * (-14 * cosine + 6 * cosine * cosine + 4) / (divisor * divisor);
            offset++;
        }
    }
    /// <summary>
    /// Evaluates the quintic's second-derivative formula at the warped coordinate and divides by
    /// divisor². The bump and sinusoidal warped variants below follow the same pattern.
    /// </summary>
    private void FillWarpedQuinticCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            values[offset] = amplitude * (60 * warped * (1 - 3 * warped + 2 * warped * warped)
                / (divisor * divisor));
            offset++;
        }
    }
    private void FillWarpedCubicBumpCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            values[offset] = amplitude * (384 * warped * (1 + warped * (warped * (10 - 5 * warped) - 6))
                / (divisor * divisor));
            offset++;
        }
    }
    /// <summary>
    /// Uses the same closed form in c = cos 2πw as `FillSinusoidalCurvature`, with the warped
    /// coordinate w in place of x.
    /// </summary>
    private void FillWarpedSinusoidalCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, int offset)
    {
        for (int step = 0; step < count; step++)
        {
            double x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            double warped = SolveFullWave(inner, skew);
            double cosine = System.Math.Cos(2 * System.Math.PI * warped);
            values[offset] = -amplitude * 3 / 8 * System.Math.PI * System.Math.PI *
                (1 + cosine) * (-14 * cosine + 6 * cosine * cosine + 4) / (divisor * divisor);
            offset++;
        }
    }
    /// <summary>
    /// Gives the second derivative of the `FillWarpedMixed` blend, normalized by the curve's own
    /// peak. As in `FillWarpedMixedSlope`, the curve value is recomputed at each point only to find
    /// that peak.
    /// </summary>
    private void FillWarpedMixedCurvature(
        double start,
        double amplitude, double divisor, ref double[] values, int count,
        double shift, double skew, double scale, int offset)
    {
        double warped, value, x, peak = 0;
        for (int step = offset; step < count; step++)
        {
            x = step / divisor;
            double inner = SolveHalfWave(x, shift);
            warped = SolveFullWave(inner, skew);
            value = warped * warped * warped * (warped * (6 * warped - 15) + 10)
                * (1 - scale) + scale * 64 * warped * warped * (1 - 2 * warped + warped * warped)
                * (warped - warped * warped);
            peak = System.Math.Max(peak, value);
            // The weights 1 − scale and scale apply to the second derivatives of the quintic and
            // the cubic bump, which are the same formulas as in `FillQuinticCurvature` and
            // `FillCubicBumpCurvature`.
            value = 60 * warped * (1 - 3 * warped + 2 * warped * warped)
                * (1 - scale) + scale * 384 * warped *
                (1 + warped * (warped * (10 - 5 * warped) - 6));
            values[step] = value;
        }
        for (int index = offset; index < count; index++)
        {
            // Dividing by peak·divisor² converts to per-step-squared units and matches the curve's
            // amplitude/peak scaling. A zero peak makes every entry infinite or NaN.
            values[index] *= amplitude / (peak * divisor * divisor);
        }
    }
    #endregion
    #endregion
    #endregion
}
