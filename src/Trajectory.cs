/*
 * Advances a list of components in order, integrating each one's path in fixed steps and handing
 * its final state to the next component as that one's initial state. Advance picks an integrator
 * from the component's Kind and Mode. Every integrator follows the same order: a Prepare overload
 * copies the previous component's Final values and builds per-step input arrays, the integrator
 * fills the component's StepResult list, and the matching Finish overload writes Final values from
 * the last sample. The multi-zone quaternion path also writes per-keyframe angles through
 * UpdateZoneAngles. When a component's NinthPoint final value is NaN, every component after it is
 * blanked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

internal sealed class Trajectory
{
	/// <summary>
	/// Product of the constructor's mass and Gravity. It is added to the tangential acceleration
	/// and used in the energy balances. It is computed once, so assigning Gravity later leaves it
	/// unchanged.
	/// </summary>
	public double Weight;
	/// <summary>
	/// Used as a length: each sample's Stress, Moment and Displacement are its position plus an
	/// offset of -Damping rotated into the current frame. It also enters the step factor and the
	/// IsActive test.
	/// </summary>
	public double Damping;
	/// <summary>
	/// Standard gravity with a negative sign; the quaternion integrators place it on the Y axis as
	/// (0, Gravity, 0).
	/// </summary>
	public double Gravity = -9.80665;

	/// <summary>
	/// One sampler instance serves every Prepare call, building the per-step roll and load arrays.
	/// </summary>
	private CurveSampler sampler = new CurveSampler();

	/// <summary>
	/// For example, mass 2 gives Weight = 2 × -9.80665 = -19.6133.
	/// </summary>
	public Trajectory(double mass)
	{
		Weight = mass * Gravity;
	}

	/// <summary>
	/// Recomputes components from startIndex to the end of the list; earlier components are not
	/// touched, and their Final values seed the first recomputed one. Inside the loop, i holds the
	/// list count and startIndex is the cursor.
	/// </summary>
	public void Advance(ref List<Component> components, int startIndex, double resolution)
	{
		for (int i = components.Count; startIndex < i; startIndex++)
		{
			// The NinthPoint final value of the component just computed is checked before this one
			// runs. Once it is NaN, this component and every later one get NaN initial and final
			// NinthPoint values and empty sample lists, and the loop ends. A NaN from the last
			// component in the list is not acted on here.
			if (startIndex > 0 && double.IsNaN(components[startIndex - 1].NinthPoint().Final))
			{
				for (int j = startIndex; j < i; j++)
				{
					components[j].NinthPoint().Initial = double.NaN;
					components[j].NinthPoint().Final = double.NaN;
					components[j].Samples().Clear();
				}
				break;
			}
			// Kinds other than these four are skipped and keep their previous results.
			switch (components[startIndex].Kind)
			{
			case Priority.nodePressure:
				// Mode Off selects the Euler-angle integrator; any other Mode selects the
				// quaternion one.
				if (components[startIndex].Mode() == Toggle.Off)
				{
					AdvanceSingleZoneEuler(ref components, startIndex, resolution);
				}
				else
				{
					AdvanceSingleZoneQuaternion(ref components, startIndex, resolution);
				}
				break;
			case Priority.nodeForce:
				if (components[startIndex].Mode() == Toggle.Off)
				{
					// Multi-zone integrators get their step count from MinStepCount rather than
					// from resolution.
					AdvanceMultiZoneEuler(ref components, startIndex, resolution, components[startIndex].MultiZone.MinStepCount());
				}
				else
				{
					AdvanceMultiZoneQuaternion(ref components, startIndex, resolution, components[startIndex].MultiZone.MinStepCount());
				}
				break;
			case Priority.bar:
				AdvanceStraight(ref components, startIndex, resolution);
				break;
			case Priority.curveBar:
				AdvanceCurved(ref components, startIndex, resolution);
				break;
			}
		}
	}

	/// <summary>
	/// Fills the list with count fresh StepResult objects; a count of zero or less leaves it empty.
	/// </summary>
	private void ResetSamples(int count, ref List<StepResult> samples)
	{
		samples.Clear();
		for (int i = 0; i < count; i++)
		{
			samples.Add(new StepResult());
		}
	}

	/// <summary>
	/// Links a single-zone force to its predecessor and sizes its arrays. It must run before the
	/// integrator reads any Initial value or any of the three arrays.
	/// </summary>
	private void Prepare(ref List<Component> components, ref SingleZoneForce force, int index, double resolution)
	{
		if (index > 0)
		{
			// Each Initial value takes the predecessor's matching Final value, so position,
			// heading, speed and loads carry on without a jump.
			force.Start.Initial = components[index - 1].FirstPoint().Final;
			force.FrameOrientation.InitialRotation = components[index - 1].Orientation().FinalRotation;
			force.End.Initial = components[index - 1].SecondPoint().Final;
			// ThirdPoint is read with its sign flipped. This matches Finish, which writes
			// Control.Final with the opposite sign: the Compression value, or -Control.Initial for
			// a piece with no steps.
			force.Control.Initial = 0.0 - components[index - 1].ThirdPoint().Final;
			force.Centre.Initial = components[index - 1].FourthPoint().Final;
			force.Top.Initial = components[index - 1].FifthPoint().Final;
			force.Scale.Initial = components[index - 1].NinthPoint().Final;
			force.Bottom.Initial = components[index - 1].SixthPoint().Final;
			force.Left.Initial = components[index - 1].SeventhPoint().Final;
			force.Right.Initial = components[index - 1].EighthPoint().Final;
		}
		else
		{
			// The first component has no predecessor, so its frame is built from its own Start,
			// End and Control initial values, taken as yaw, pitch and roll.
			force.FrameOrientation.InitialRotation = ToQuaternion(force.Start.Initial, force.End.Initial, force.Control.Initial);
		}
		// Math.Round rounds halves to even by default. Time 2.5 at resolution 10 gives 25 steps,
		// while Time 0.25 gives 2.5, which rounds to 2.
		force.StepCount = (int)Math.Round(force.Time * resolution);
		// Existing StepResult objects are kept and overwritten when the count matches; they are
		// replaced only when the count changes.
		if (force.Samples.Count != force.StepCount)
		{
			ResetSamples(force.StepCount, ref force.Samples);
		}
		// Forces, Displacements and Stresses each hold one value per step. The integrators read
		// them as roll angle, normal load and lateral load. Each curve is given the matching
		// Initial value and the step count.
		force.Forces = sampler.ComputeCurve(ref force.Roll, force.Mode, force.Control.Initial, force.Roll.Value, force.StepCount);
		force.Displacements = sampler.ComputeCurve(ref force.Normal, force.Mode, force.Centre.Initial, force.Normal.Value, force.StepCount);
		force.Stresses = sampler.ComputeCurve(ref force.Lateral, force.Mode, force.Top.Initial, force.Lateral.Value, force.StepCount);
	}

	/// <summary>
	/// Same linking as the single-zone overload. Here the step count comes from the caller, and the
	/// arrays come from ComputeChain over three tracks.
	/// </summary>
	private void Prepare(ref List<Component> components, ref MultiZoneForce force, int index, int stepCount)
	{
		if (index > 0)
		{
			force.Start.Initial = components[index - 1].FirstPoint().Final;
			force.FrameOrientation.InitialRotation = components[index - 1].Orientation().FinalRotation;
			force.End.Initial = components[index - 1].SecondPoint().Final;
			force.Control.Initial = 0.0 - components[index - 1].ThirdPoint().Final;
			force.Centre.Initial = components[index - 1].FourthPoint().Final;
			force.Top.Initial = components[index - 1].FifthPoint().Final;
			force.Scale.Initial = components[index - 1].NinthPoint().Final;
			force.Bottom.Initial = components[index - 1].SixthPoint().Final;
			force.Left.Initial = components[index - 1].SeventhPoint().Final;
			force.Right.Initial = components[index - 1].EighthPoint().Final;
		}
		else
		{
			force.FrameOrientation.InitialRotation = ToQuaternion(force.Start.Initial, force.End.Initial, force.Control.Initial);
		}
		if (force.Samples.Count != stepCount)
		{
			ResetSamples(stepCount, ref force.Samples);
		}
		// These arrays are read in the same roles as in the single-zone case and are indexed up to
		// MinStepCount.
		force.Forces = sampler.ComputeChain(ref force.FirstTrack, force.Control.Initial, force.Mode);
		force.Displacements = sampler.ComputeChain(ref force.SecondTrack, force.Centre.Initial, force.Mode);
		force.Stresses = sampler.ComputeChain(ref force.ThirdTrack, force.Top.Initial, force.Mode);
	}

	/// <summary>
	/// Straight pieces size their steps from Ratio instead of Time. They need only one array, the
	/// roll angles, which AdvanceStraight reads from Stresses.
	/// </summary>
	private void Prepare(ref List<Component> components, ref StraightGeometry geometry, int index, double resolution)
	{
		if (index > 0)
		{
			geometry.Start.Initial = components[index - 1].FirstPoint().Final;
			geometry.FrameOrientation.InitialRotation = components[index - 1].Orientation().FinalRotation;
			geometry.End.Initial = components[index - 1].SecondPoint().Final;
			geometry.Control.Initial = 0.0 - components[index - 1].ThirdPoint().Final;
			geometry.Centre.Initial = components[index - 1].FourthPoint().Final;
			geometry.Top.Initial = components[index - 1].FifthPoint().Final;
			geometry.Scale.Initial = components[index - 1].NinthPoint().Final;
			geometry.Bottom.Initial = components[index - 1].SixthPoint().Final;
			geometry.Left.Initial = components[index - 1].SeventhPoint().Final;
			geometry.Right.Initial = components[index - 1].EighthPoint().Final;
		}
		else
		{
			geometry.FrameOrientation.InitialRotation = ToQuaternion(geometry.Start.Initial, geometry.End.Initial, geometry.Control.Initial);
		}
		// Same rounding as the single-zone case: Ratio 1.2 at resolution 50 gives 60 steps.
		geometry.StepCount = (int)Math.Round(geometry.Ratio * resolution);
		if (geometry.Samples.Count != geometry.StepCount)
		{
			ResetSamples(geometry.StepCount, ref geometry.Samples);
		}
		geometry.Stresses = sampler.ComputeCurve(ref geometry.Roll, geometry.Mode, geometry.Control.Initial, geometry.Roll.Value, geometry.StepCount);
	}

	/// <summary>
	/// Curved pieces use TotalSteps, which the geometry fixes, so resolution does not change their
	/// step count.
	/// </summary>
	private void Prepare(ref List<Component> components, ref CurvedGeometry geometry, int index, double resolution)
	{
		if (index > 0)
		{
			geometry.StartPoint.Initial = components[index - 1].FirstPoint().Final;
			geometry.FrameOrientation.InitialRotation = components[index - 1].Orientation().FinalRotation;
			geometry.EndPoint.Initial = components[index - 1].SecondPoint().Final;
			geometry.ControlPoint.Initial = 0.0 - components[index - 1].ThirdPoint().Final;
			geometry.CentrePoint.Initial = components[index - 1].FourthPoint().Final;
			geometry.TopPoint.Initial = components[index - 1].FifthPoint().Final;
			geometry.ScalePoint.Initial = components[index - 1].NinthPoint().Final;
			geometry.BottomPoint.Initial = components[index - 1].SixthPoint().Final;
			geometry.LeftPoint.Initial = components[index - 1].SeventhPoint().Final;
			geometry.RightPoint.Initial = components[index - 1].EighthPoint().Final;
		}
		else
		{
			geometry.FrameOrientation.InitialRotation = ToQuaternion(geometry.StartPoint.Initial, geometry.EndPoint.Initial, geometry.ControlPoint.Initial);
		}
		if (geometry.Samples.Count != geometry.TotalSteps)
		{
			ResetSamples(geometry.TotalSteps, ref geometry.Samples);
		}
		// Forces holds a roll for every step of the piece. Displacements and Stresses cover only
		// the start and end sections, with StartSteps and EndSteps entries. They are given 0.0 and
		// Scale respectively as start arguments; Scale is the constant bend AdvanceCurved applies
		// in the centre section.
		geometry.Forces = sampler.ComputeCurve(ref geometry.Roll, geometry.Mode, geometry.ControlPoint.Initial, geometry.Roll.Value, geometry.TotalSteps);
		geometry.Displacements = sampler.ComputeCurve(ref geometry.SecondaryMaterial, geometry.Mode, 0.0, geometry.Scale, geometry.StartSteps);
		geometry.Stresses = sampler.ComputeCurve(ref geometry.TertiaryMaterial, geometry.Mode, geometry.Scale, 0.0 - geometry.Scale, geometry.EndSteps);
	}

	/// <summary>
	/// Writes the Final values that the next component's Prepare reads. With at least one step,
	/// Start, End and Control take the last sample's Torque, Tension and Compression, and Scale
	/// takes Time. Bottom, Left and Right take the position values Strain, Curvature and Rotation,
	/// and Centre and Top take the loads.
	/// </summary>
	private void Finish(ref SingleZoneForce force, ref StepResult last, double normalLoad, double lateralLoad)
	{
		if (force.StepCount > 0)
		{
			force.Start.Final = last.Torque;
			force.End.Final = last.Tension;
			force.Control.Final = last.Compression;
			force.FrameOrientation.FinalRotation = last.TargetOrientation;
			force.Scale.Final = last.Time;
			force.Bottom.Final = last.Strain;
			force.Left.Final = last.Curvature;
			force.Right.Final = last.Rotation;
			force.Centre.Final = last.Acceleration;
			force.Top.Final = last.Force;
		}
		else
		{
			// With no steps, last is not read and every Initial value passes through unchanged.
			// Control has its sign flipped so that the flip in Prepare restores it.
			force.Start.Final = force.Start.Initial;
			force.End.Final = force.End.Initial;
			force.Control.Final = 0.0 - force.Control.Initial;
			force.FrameOrientation.FinalRotation = force.FrameOrientation.InitialRotation;
			force.Scale.Final = force.Scale.Initial;
			force.Bottom.Final = force.Bottom.Initial;
			force.Left.Final = force.Left.Initial;
			force.Right.Final = force.Right.Initial;
			force.Centre.Final = force.Centre.Initial;
			force.Top.Final = force.Top.Initial;
		}
	}

	private void Finish(ref MultiZoneForce force, ref StepResult last)
	{
		// Same mapping as the single-zone overload, gated by MinStepCount.
		if (force.MinStepCount() > 0)
		{
			force.Start.Final = last.Torque;
			force.End.Final = last.Tension;
			force.Control.Final = last.Compression;
			force.FrameOrientation.FinalRotation = last.TargetOrientation;
			force.Scale.Final = last.Time;
			force.Bottom.Final = last.Strain;
			force.Left.Final = last.Curvature;
			force.Right.Final = last.Rotation;
			force.Centre.Final = last.Acceleration;
			force.Top.Final = last.Force;
		}
		else
		{
			force.Start.Final = force.Start.Initial;
			force.End.Final = force.End.Initial;
			force.Control.Final = 0.0 - force.Control.Initial;
			force.FrameOrientation.FinalRotation = force.FrameOrientation.InitialRotation;
			force.Scale.Final = force.Scale.Initial;
			force.Bottom.Final = force.Bottom.Initial;
			force.Left.Final = force.Left.Initial;
			force.Right.Final = force.Right.Initial;
			force.Centre.Final = force.Centre.Initial;
			force.Top.Final = force.Top.Initial;
		}
	}

	private void Finish(ref StraightGeometry geometry, ref StepResult last)
	{
		if (geometry.StepCount > 0)
		{
			// Straight pieces recompute the end speed and loads rather than copying them from the
			// last sample.
			double cosTension = Math.Cos(last.Tension);
			double cosCompression = Math.Cos(last.Compression);
			double sinCompression = Math.Sin(last.Compression);
			geometry.Start.Final = last.Torque;
			geometry.End.Final = last.Tension;
			geometry.Control.Final = last.Compression;
			geometry.FrameOrientation.FinalRotation = last.TargetOrientation;
			// Energy balance over the piece: Scale.Final² = Scale.Initial² + 2(Weight·Span −
			// Gravity·drop). With Weight 0, Scale.Initial 10 and drop 5, that is 100 + 2·9.80665·5
			// = 198.07, so Scale.Final ≈ 14.07. A negative sum gives NaN from Math.Sqrt. When
			// IsReady is false, Scale.Final keeps its previous value.
			if (geometry.IsReady)
			{
				double drop = geometry.Samples[0].Moment - geometry.Samples[geometry.StepCount - 1].Moment;
				geometry.Scale.Final = Math.Sqrt(geometry.Scale.Initial * geometry.Scale.Initial + 2.0 * (Weight * geometry.Span - Gravity * drop));
			}
			geometry.Bottom.Final = last.Strain;
			geometry.Left.Final = last.Curvature;
			geometry.Right.Final = last.Rotation;
			// Centre and Top get the static gravity loads at the end heading: −Gravity·cos(pitch)
			// times the cosine and the sine of Compression. The straight integrator stores the
			// negated roll in Compression.
			geometry.Centre.Final = (0.0 - Gravity) * cosTension * cosCompression;
			geometry.Top.Final = (0.0 - Gravity) * cosTension * sinCompression;
		}
		else
		{
			geometry.Start.Final = geometry.Start.Initial;
			geometry.End.Final = geometry.End.Initial;
			geometry.Control.Final = 0.0 - geometry.Control.Initial;
			geometry.FrameOrientation.FinalRotation = geometry.FrameOrientation.InitialRotation;
			geometry.Scale.Final = geometry.Scale.Initial;
			geometry.Bottom.Final = geometry.Bottom.Initial;
			geometry.Left.Final = geometry.Left.Initial;
			geometry.Right.Final = geometry.Right.Initial;
			geometry.Centre.Final = geometry.Centre.Initial;
			geometry.Top.Final = geometry.Top.Initial;
		}
	}

	private void Finish(ref CurvedGeometry geometry, ref StepResult last)
	{
		// The threshold TotalSteps > 1 matches AdvanceCurved, which integrates only with at least
		// two steps. ScalePoint.Final is not written in this branch; AdvanceCurved sets it
		// beforehand when IsReady.
		if (geometry.TotalSteps > 1)
		{
			Math.Cos(last.Tension);
			Math.Cos(last.Compression);
			Math.Sin(last.Compression);
			geometry.StartPoint.Final = last.Torque;
			geometry.EndPoint.Final = last.Tension;
			geometry.ControlPoint.Final = last.Compression;
			geometry.FrameOrientation.FinalRotation = last.TargetOrientation;
			geometry.BottomPoint.Final = last.Strain;
			geometry.LeftPoint.Final = last.Curvature;
			geometry.RightPoint.Final = last.Rotation;
			geometry.CentrePoint.Final = last.Acceleration;
			geometry.TopPoint.Final = last.Force;
		}
		else
		{
			geometry.StartPoint.Final = geometry.StartPoint.Initial;
			geometry.EndPoint.Final = geometry.EndPoint.Initial;
			geometry.ControlPoint.Final = 0.0 - geometry.ControlPoint.Initial;
			geometry.FrameOrientation.FinalRotation = geometry.FrameOrientation.InitialRotation;
			geometry.ScalePoint.Final = geometry.ScalePoint.Initial;
			geometry.BottomPoint.Final = geometry.BottomPoint.Initial;
			geometry.LeftPoint.Final = geometry.LeftPoint.Initial;
			geometry.RightPoint.Final = geometry.RightPoint.Initial;
			geometry.CentrePoint.Final = geometry.CentrePoint.Initial;
			geometry.TopPoint.Final = geometry.TopPoint.Initial;
		}
	}

	/// <summary>
	/// For each keyframe of FirstTrack, stores the angle of the sample frame where the keyframe
	/// starts into Extent and the angle where it ends into Margin. It walks the keyframes'
	/// StepCounts along the samples. The angle is the negated roll that ToEulerAngles would give
	/// for that frame.
	/// </summary>
	private void UpdateZoneAngles(ref MultiZoneForce force, int stepCount)
	{
		int position = 0;
		int count = force.FirstTrack.Keyframes.Count;
		// stepCount becomes the last valid sample index.
		stepCount--;
		bool pending = true;
		for (int i = 0; i < count; i++)
		{
			Quaternion orientation;
			double startAngle;
			// A keyframe that starts past the last sample gets NaN.
			if (position <= stepCount)
			{
				orientation = force.Samples[position].TargetOrientation;
				startAngle = 0.0 - Math.Atan2(-2.0 * orientation.Y * orientation.Z - 2.0 * orientation.W * orientation.X, 1.0 - 2.0 * orientation.Z * orientation.Z - 2.0 * orientation.X * orientation.X);
			}
			else
			{
				startAngle = double.NaN;
			}
			force.FirstTrack.Keyframes[i].Extent = startAngle;
			position += force.FirstTrack.Keyframes[i].StepCount;
			double endAngle;
			// A keyframe ends at the start sample of the next one. Only the first keyframe to
			// reach or pass the last index is clamped to the last sample; later ones get NaN.
			// Example: StepCounts 3, 4 and 2 over 7 samples (last index 6). The first keyframe
			// spans samples 0 to 3, the second spans 3 to 6 (7 is clamped), and the third gets NaN
			// at both ends.
			if (position < stepCount)
			{
				orientation = force.Samples[position].TargetOrientation;
				endAngle = 0.0 - Math.Atan2(-2.0 * orientation.Y * orientation.Z - 2.0 * orientation.W * orientation.X, 1.0 - 2.0 * orientation.Z * orientation.Z - 2.0 * orientation.X * orientation.X);
			}
			else if (pending)
			{
				orientation = force.Samples[stepCount].TargetOrientation;
				endAngle = 0.0 - Math.Atan2(-2.0 * orientation.Y * orientation.Z - 2.0 * orientation.W * orientation.X, 1.0 - 2.0 * orientation.Z * orientation.Z - 2.0 * orientation.X * orientation.X);
				pending = false;
			}
			else
			{
				endAngle = double.NaN;
			}
			force.FirstTrack.Keyframes[i].Margin = endAngle;
		}
	}

	/// <summary>
	/// Builds a quaternion from half-angle sines and cosines, with the roll sine negated and w
	/// negated on return. Zero angles give (0, 0, 0, −1), which represents no rotation. The
	/// argument order matches the yaw, pitch, roll array that ToEulerAngles returns.
	/// </summary>
	private Quaternion ToQuaternion(double yaw, double pitch, double roll)
	{
		double cosYaw = Math.Cos(0.5 * yaw);
		double cosPitch = Math.Cos(0.5 * pitch);
		double cosRoll = Math.Cos(0.5 * roll);
		double sinYaw = Math.Sin(0.5 * yaw);
		double sinPitch = Math.Sin(0.5 * pitch);
		double sinRoll = 0.0 - Math.Sin(0.5 * roll);
		double w = cosRoll * cosPitch * cosYaw - sinRoll * sinPitch * sinYaw;
		double first = cosRoll * sinPitch * sinYaw + cosPitch * cosYaw * sinRoll;
		double second = cosRoll * cosPitch * sinYaw + sinRoll * cosYaw * sinPitch;
		double third = cosRoll * cosYaw * sinPitch - sinRoll * cosPitch * sinYaw;
		return new Quaternion(first, second, third, 0.0 - w);
	}

	/// <summary>
	/// Returns {yaw, pitch, roll}. The quaternion integrators use it to turn their final frame into
	/// Torque, Tension and Compression. Pitch comes from Math.Asin and lies in [−π/2, π/2]; yaw and
	/// roll come from Math.Atan2 and lie in [−π, π].
	/// </summary>
	private double[] ToEulerAngles(Quaternion orientation)
	{
		double pitch = Math.Asin(2.0 * (orientation.X * orientation.Y - orientation.W * orientation.Z));
		double yaw = Math.Atan2(2.0 * (0.0 - orientation.X * orientation.Z - orientation.W * orientation.Y), orientation.X * orientation.X + orientation.W * orientation.W - orientation.Z * orientation.Z - orientation.Y * orientation.Y);
		double roll = Math.Atan2(-2.0 * orientation.Y * orientation.Z - 2.0 * orientation.W * orientation.X, 1.0 - 2.0 * orientation.Z * orientation.Z - 2.0 * orientation.X * orientation.X);
		return new double[3] { yaw, pitch, roll };
	}

	/// <summary>
	/// Integrates position x, y, z and heading yaw, pitch with a prescribed roll per step, using
	/// explicit steps of dt = Time / StepCount. With zero steps the loop never runs and Finish
	/// passes the initial state through.
	/// </summary>
	private void AdvanceSingleZoneEuler(ref List<Component> components, int index, double resolution)
	{
		SingleZoneForce force = null;
		StepResult sample = null;
		force = components[index].SingleZone;
		force.Length = 0.0;
		Prepare(ref components, ref force, index, resolution);
		// x, y and z follow the order in which Prepare maps Sixth, Seventh and Eighth onto Bottom,
		// Left and Right, and in which Finish writes them back.
		double x = components[index].SixthPoint().Initial;
		double z = components[index].EighthPoint().Initial;
		double y = components[index].SeventhPoint().Initial;
		double pitch = force.End.Initial;
		double yaw = force.Start.Initial;
		double speed = force.Scale.Initial;
		double lateral = 0.0;
		double normal = 0.0;
		int stepCount = force.StepCount;
		double dt = force.Time / (double)stepCount;
		double[] rolls = force.Forces;
		double[] normalLoads = force.Displacements;
		double[] lateralLoads = force.Stresses;
		double previousCurvature = 0.0;
		double previousMoment = 0.0;
		// factor carries over between steps: IsActive tests the previous step's value before the
		// new one is computed.
		double factor = 1.0;
		for (int i = 0; i < stepCount; i++)
		{
			sample = force.Samples[i];
			double cosYaw = Math.Cos(yaw);
			double cosPitch = Math.Cos(pitch);
			double cosRoll = Math.Cos(rolls[i]);
			double sinYaw = Math.Sin(yaw);
			double sinPitch = Math.Sin(pitch);
			double sinRoll = Math.Sin(rolls[i]);
			if (i == 0)
			{
				// The first step seeds the previous reference and offset heights from the start
				// point. It uses the same offset term as dy further down, so the first deviation
				// compares like with like.
				previousCurvature = y;
				previousMoment = (0.0 - Damping) * cosRoll * cosPitch + y;
			}
			// Accelerations along the heading, the up axis and the side axis. Gravity is resolved
			// through pitch and roll, Weight acts along the heading, and the prescribed loads act
			// across it.
			double tangentialAccel = Gravity * sinPitch + Weight;
			double normalAccel = Gravity * cosPitch * cosRoll + normalLoads[i];
			double lateralAccel = 0.0 - Gravity * cosPitch * sinRoll + lateralLoads[i];
			// speed is updated before it is used, so each step moves at the end-of-step speed.
			// normal and lateral are velocity increments for one step, so up and side below scale
			// with acceleration·dt².
			speed += tangentialAccel * dt;
			normal = normalAccel * dt;
			lateral = lateralAccel * dt;
			// Mass is speed²/normalAccel; with normalAccel 0 it becomes ±infinity or NaN.
			sample.Mass = speed * speed / normalAccel;
			sample.IsActive = !(speed * speed * factor * factor < 4.0 * Damping * normalAccel);
			// factor = (R − 2·Damping)/(R − Damping) with R = speed²/normalAccel, clamped to
			// [0.667, 2]. Example: speed 10, normalAccel 10 and Damping 1 give R = 10 and factor
			// 8/9 ≈ 0.889. The guard also covers normalAccel near zero, where R is unbounded.
			if (Math.Abs(normalAccel * Damping) > 0.001)
			{
				factor = (speed * speed / normalAccel - 2.0 * Damping) / (speed * speed / normalAccel - Damping);
				if (factor < 0.667)
				{
					factor = 0.667;
				}
				else if (factor > 2.0)
				{
					factor = 2.0;
				}
			}
			else
			{
				factor = 1.0;
			}
			// Only the forward distance is scaled by factor; Velocity below divides it back out.
			double forward = speed * dt * factor;
			double up = normal * dt;
			double side = lateral * dt;
			double dx = forward * cosPitch * cosYaw + up * (0.0 - cosYaw * sinPitch * cosRoll + sinYaw * sinRoll) + side * (sinRoll * sinPitch * cosYaw + cosRoll * sinYaw);
			x += dx;
			double dy = forward * sinPitch + up * cosRoll * cosPitch - side * sinRoll * cosPitch;
			y += dy;
			double dz = forward * (0.0 - cosPitch * sinYaw) + up * (cosRoll * sinPitch * sinYaw + sinRoll * cosYaw) + side * (0.0 - sinRoll * sinPitch * sinYaw + cosRoll * cosYaw);
			z += dz;
			// Heading changes are the up and side steps divided by the forward step. The yaw
			// change also divides by cos(pitch), so it grows without bound as pitch nears ±π/2.
			double sideRatio = side / forward;
			double upRatio = up / forward;
			pitch += upRatio * cosRoll - sideRatio * sinRoll;
			yaw += upRatio * (sinRoll / cosPitch) + sideRatio * (cosRoll / cosPitch);
			sample.Strain = x;
			sample.Curvature = y;
			sample.Rotation = z;
			sample.Torque = yaw;
			sample.Tension = pitch;
			// Compression stores the negated roll, which Finish copies into Control.Final.
			sample.Compression = 0.0 - rolls[i];
			sample.Acceleration = normalLoads[i];
			sample.Force = lateralLoads[i];
			sample.Time = speed;
			// Velocity is the step's length with factor divided out. Summed into Length it gives
			// the distance travelled, which Position records per sample.
			sample.Velocity = Math.Sqrt(dx * dx + dz * dz + dy * dy) / factor;
			force.Length += sample.Velocity;
			sample.Position = force.Length;
			// The offset point sits at −Damping along an axis built from the same yaw, pitch and
			// roll; it feeds Stress, Moment and Displacement.
			up = 0.0 - Damping;
			dx = up * (0.0 - cosYaw * sinPitch * cosRoll - sinYaw * sinRoll);
			dy = up * cosRoll * cosPitch;
			dz = up * (cosRoll * sinPitch * sinYaw - sinRoll * cosYaw);
			// A NaN speed ends the loop before the offset fields are written. The NaN is kept in
			// Time and, after the loop, reaches Scale.Final through Finish.
			if (double.IsNaN(speed))
			{
				sample.Time = speed;
				break;
			}
			sample.Stress = x + dx;
			sample.Moment = y + dy;
			sample.Displacement = z + dz;
			// deviation is the offset point's rise scaled by factor, minus the reference line's
			// rise. speed is then scaled by 1 + Gravity·deviation/speed², a first-order form of v²
			// + 2·Gravity·Δh. With speed 10 and deviation 0.01, the scale is 1 − 0.00098, giving
			// about 9.990.
			double deviation = (sample.Moment - previousMoment) * factor - (sample.Curvature - previousCurvature);
			speed *= 1.0 + Gravity * deviation / (speed * speed);
			previousCurvature = sample.Curvature;
			previousMoment = sample.Moment;
			force.Samples[i] = sample;
		}
		if (sample == null)
		{
			Finish(ref force, ref sample, 0.0, 0.0);
			return;
		}
		sample.Time = speed;
		// The end orientation is rebuilt from the integrated yaw and pitch and the last prescribed
		// roll; the next component uses it as its starting frame.
		sample.TargetOrientation = ToQuaternion(yaw, pitch, rolls[stepCount - 1]);
		Finish(ref force, ref sample, normalLoads[stepCount - 1], lateralLoads[stepCount - 1]);
		components[index].SingleZone = force;
	}

	/// <summary>
	/// Quaternion version of the single-zone integration. Rates and steps are built in the local
	/// frame and rotated into world space. A single step has no roll difference, so its roll rate
	/// is zero.
	/// </summary>
	private void AdvanceSingleZoneQuaternion(ref List<Component> components, int index, double resolution)
	{
		SingleZoneForce force = null;
		StepResult sample = null;
		force = components[index].SingleZone;
		force.Length = 0.0;
		Prepare(ref components, ref force, index, resolution);
		// Gravity and the offset are pure quaternions (w = 0), so they can be rotated by
		// conjugation with the frame.
		Quaternion gravity = new Quaternion(0.0, Gravity, 0.0, 0.0);
		Quaternion offset = new Quaternion(0.0, 0.0 - Damping, 0.0, 0.0);
		Quaternion position = new Quaternion(components[index].SixthPoint().Initial, components[index].SeventhPoint().Initial, components[index].EighthPoint().Initial, 0.0);
		Quaternion step = new Quaternion(0.0, 0.0, 0.0, 0.0);
		Vector3D acceleration = default(Vector3D);
		int stepCount = force.StepCount;
		double dt = force.Time / (double)stepCount;
		// velocity.X is the speed along the forward axis. Y and Z are recomputed each step as one
		// step's worth of normal and lateral acceleration.
		Vector3D velocity = new Vector3D(force.Scale.Initial, 0.0, 0.0);
		double[] rolls = force.Forces;
		double[] normalLoads = force.Displacements;
		double[] lateralLoads = force.Stresses;
		Quaternion frame = force.FrameOrientation.InitialRotation;
		Quaternion frameInverse = frame;
		frameInverse.Conjugate();
		double previousCurvature = 0.0;
		double previousMoment = 0.0;
		for (int i = 0; i < stepCount; i++)
		{
			sample = force.Samples[i];
			if (i == 0)
			{
				// Seeds the previous heights from the start point, with the offset rotated by the
				// starting frame.
				previousCurvature = components[index].SeventhPoint().Initial;
				Quaternion initialOffset = frame * offset * frameInverse;
				previousMoment = previousCurvature + initialOffset.Y;
			}
			// Gravity is taken into the local frame. The Y and Z accelerations carry the opposite
			// sign to the Euler version, so IsActive and factor below use −acceleration.Y where
			// the Euler version uses normalAccel.
			Quaternion localGravity = frame * gravity * frameInverse;
			acceleration.X = localGravity.X + Weight;
			acceleration.Y = 0.0 - localGravity.Y - normalLoads[i];
			acceleration.Z = localGravity.Z - lateralLoads[i];
			sample.IsActive = !(velocity.X * velocity.X < -4.0 * Damping * acceleration.Y);
			velocity.X += acceleration.X * dt;
			velocity.Y = acceleration.Y * dt;
			velocity.Z = acceleration.Z * dt;
			sample.Mass = velocity.X * velocity.X / acceleration.Y;
			double factor;
			if (Math.Abs(acceleration.Y * Damping) > 0.001)
			{
				factor = (0.0 - velocity.X * velocity.X / acceleration.Y - 2.0 * Damping) / (0.0 - velocity.X * velocity.X / acceleration.Y - Damping);
				if (factor < 0.667)
				{
					factor = 0.667;
				}
				else if (factor > 2.0)
				{
					factor = 2.0;
				}
			}
			else
			{
				factor = 1.0;
			}
			// The rate's X is the roll rate, from a central difference of the roll array
			// (one-sided at the ends). Y and Z are turn rates: lateral and normal acceleration
			// divided by the scaled forward speed.
			Quaternion rate;
			if (i == 0)
			{
				rate = new Quaternion((stepCount > 1 ? rolls[1] - rolls[0] : 0.0) / dt, acceleration.Z / (velocity.X * factor), acceleration.Y / (velocity.X * factor), 0.0);
			}
			else if (i < stepCount - 1)
			{
				rate = new Quaternion(0.5 * (rolls[i + 1] - rolls[i - 1]) / dt, acceleration.Z / (velocity.X * factor), acceleration.Y / (velocity.X * factor), 0.0);
			}
			else
			{
				rate = new Quaternion((rolls[i] - rolls[i - 1]) / dt, acceleration.Z / (velocity.X * factor), acceleration.Y / (velocity.X * factor), 0.0);
			}
			rate = frameInverse * rate * frame;
			step.X = velocity.X * dt * factor;
			step.Y = velocity.Y * dt;
			step.Z = velocity.Z * dt;
			step = frameInverse * step * frame;
			position += step;
			Quaternion localOffset = frameInverse * offset * frame;
			sample.Strain = position.X;
			sample.Curvature = position.Y;
			sample.Rotation = position.Z;
			sample.Stress = position.X + localOffset.X;
			sample.Moment = position.Y + localOffset.Y;
			sample.Displacement = position.Z + localOffset.Z;
			sample.Acceleration = normalLoads[i];
			sample.Force = lateralLoads[i];
			sample.Time = velocity.X;
			// Each sample keeps the frame its own step was taken in, before the update below.
			sample.TargetOrientation = frame;
			sample.Velocity = Math.Sqrt(step.X * step.X + step.Y * step.Y + step.Z * step.Z) / factor;
			force.Length += sample.Velocity;
			sample.Position = force.Length;
			force.Samples[i] = sample;
			// Same offset-height speed correction as the Euler version. It is applied after the
			// sample is stored, so it affects the next step.
			double deviation = (sample.Moment - previousMoment) * factor - (sample.Curvature - previousCurvature);
			velocity.X = velocity.X * (1.0 + Gravity * deviation / (velocity.X * velocity.X));
			previousCurvature = sample.Curvature;
			previousMoment = sample.Moment;
			Quaternion current = frame;
			// First-order update: the frame moves by ½·dt times the product of frame and rate. It
			// is then renormalised, so that the conjugate taken below stays its inverse.
			frame.W += -0.5 * (rate.X * current.X + rate.Y * current.Y + rate.Z * current.Z) * dt;
			frame.X += 0.5 * (rate.X * current.W + rate.Z * current.Y - rate.Y * current.Z) * dt;
			frame.Y += 0.5 * (rate.Y * current.W - rate.Z * current.X + rate.X * current.Z) * dt;
			frame.Z += 0.5 * (rate.Z * current.W + rate.Y * current.X - rate.X * current.Y) * dt;
			if (!frame.IsNormalized)
			{
				frame.Normalize();
			}
			frameInverse = frame;
			frameInverse.Conjugate();
		}
		if (sample == null)
		{
			Finish(ref force, ref sample, 0.0, 0.0);
			return;
		}
		// The last sample hands on the frame after its step, the one the angles below come from.
		sample.TargetOrientation = frame;
		// The final Euler angles replace Torque, Tension and Compression so that Finish hands them
		// on. Here Compression is the roll returned by ToEulerAngles, not a negated input roll.
		double[] angles = ToEulerAngles(frame);
		sample.Torque = angles[0];
		sample.Tension = angles[1];
		sample.Compression = angles[2];
		sample.Time = velocity.X;
		Finish(ref force, ref sample, normalLoads[stepCount - 1], lateralLoads[stepCount - 1]);
		components[index].SingleZone = force;
	}

	/// <summary>
	/// Same integration as AdvanceSingleZoneEuler, but over MinStepCount steps of
	/// MinTime/MinStepCount, with the arrays from ComputeChain. It has no first-step seeding, no
	/// offset-height speed correction and no NaN exit, so speed changes only through
	/// tangentialAccel.
	/// </summary>
	private void AdvanceMultiZoneEuler(ref List<Component> components, int index, double resolution, int stepCount)
	{
		MultiZoneForce force = null;
		StepResult sample = null;
		force = components[index].MultiZone;
		force.Length = 0.0;
		Prepare(ref components, ref force, index, stepCount);
		double x = components[index].SixthPoint().Initial;
		double z = components[index].EighthPoint().Initial;
		double y = components[index].SeventhPoint().Initial;
		double pitch = force.End.Initial;
		double yaw = force.Start.Initial;
		double speed = force.Scale.Initial;
		double lateral = 0.0;
		double normal = 0.0;
		// stepCount is reassigned from MinStepCount after Prepare; this value bounds the loop.
		int count = (stepCount = force.MinStepCount());
		double dt = force.MinTime() / (double)count;
		double[] rolls = force.Forces;
		double[] normalLoads = force.Displacements;
		double[] lateralLoads = force.Stresses;
		double factor = 1.0;
		for (int i = 0; i < stepCount; i++)
		{
			sample = force.Samples[i];
			double cosYaw = Math.Cos(yaw);
			double cosPitch = Math.Cos(pitch);
			double cosRoll = Math.Cos(rolls[i]);
			double sinYaw = Math.Sin(yaw);
			double sinPitch = Math.Sin(pitch);
			double sinRoll = Math.Sin(rolls[i]);
			double tangentialAccel = Gravity * sinPitch + Weight;
			double normalAccel = Gravity * cosPitch * cosRoll + normalLoads[i];
			double lateralAccel = 0.0 - Gravity * cosPitch * sinRoll + lateralLoads[i];
			speed += tangentialAccel * dt;
			normal = normalAccel * dt;
			lateral = lateralAccel * dt;
			sample.Mass = speed * speed / normalAccel;
			sample.IsActive = !(speed * speed * factor * factor < 4.0 * Damping * normalAccel);
			if (Math.Abs(normalAccel * Damping) > 0.001)
			{
				factor = (speed * speed / normalAccel - 2.0 * Damping) / (speed * speed / normalAccel - Damping);
				if (factor < 0.667)
				{
					factor = 0.667;
				}
				else if (factor > 2.0)
				{
					factor = 2.0;
				}
			}
			else
			{
				factor = 1.0;
			}
			double forward = speed * dt * factor;
			double up = normal * dt;
			double side = lateral * dt;
			double dx = forward * cosPitch * cosYaw + up * (0.0 - cosYaw * sinPitch * cosRoll + sinYaw * sinRoll) + side * (sinRoll * sinPitch * cosYaw + cosRoll * sinYaw);
			x += dx;
			double dy = forward * sinPitch + up * cosRoll * cosPitch - side * sinRoll * cosPitch;
			y += dy;
			double dz = forward * (0.0 - cosPitch * sinYaw) + up * (cosRoll * sinPitch * sinYaw + sinRoll * cosYaw) + side * (0.0 - sinRoll * sinPitch * sinYaw + cosRoll * cosYaw);
			z += dz;
			double sideRatio = side / forward;
			double upRatio = up / forward;
			pitch += upRatio * cosRoll - sideRatio * sinRoll;
			yaw += upRatio * (sinRoll / cosPitch) + sideRatio * (cosRoll / cosPitch);
			sample.Strain = x;
			sample.Curvature = y;
			sample.Rotation = z;
			sample.Torque = yaw;
			sample.Tension = pitch;
			sample.Compression = 0.0 - rolls[i];
			sample.Acceleration = normalLoads[i];
			sample.Force = lateralLoads[i];
			sample.Time = speed;
			sample.Velocity = Math.Sqrt(dx * dx + dz * dz + dy * dy) / factor;
			force.Length += sample.Velocity;
			sample.Position = force.Length;
			up = 0.0 - Damping;
			dx = up * (0.0 - cosYaw * sinPitch * cosRoll - sinYaw * sinRoll);
			dy = up * cosRoll * cosPitch;
			dz = up * (cosRoll * sinPitch * sinYaw - sinRoll * cosYaw);
			sample.Stress = x + dx;
			sample.Moment = y + dy;
			sample.Displacement = z + dz;
			force.Samples[i] = sample;
		}
		if (sample == null)
		{
			Finish(ref force, ref sample);
			return;
		}
		sample.Time = speed;
		// As in the single-zone case, the end frame is rebuilt from yaw, pitch and the last roll.
		sample.TargetOrientation = ToQuaternion(yaw, pitch, rolls[count - 1]);
		Finish(ref force, ref sample);
		components[index].MultiZone = force;
	}

	/// <summary>
	/// Quaternion counterpart of AdvanceMultiZoneEuler. It follows the local-frame stepping of
	/// AdvanceSingleZoneQuaternion without the offset-height speed correction, then records the
	/// keyframe angles.
	/// </summary>
	private void AdvanceMultiZoneQuaternion(ref List<Component> components, int index, double resolution, int stepCount)
	{
		MultiZoneForce force = null;
		StepResult sample = null;
		force = components[index].MultiZone;
		force.Length = 0.0;
		Prepare(ref components, ref force, index, stepCount);
		Quaternion gravity = new Quaternion(0.0, Gravity, 0.0, 0.0);
		Quaternion offset = new Quaternion(0.0, 0.0 - Damping, 0.0, 0.0);
		Quaternion position = new Quaternion(components[index].SixthPoint().Initial, components[index].SeventhPoint().Initial, components[index].EighthPoint().Initial, 0.0);
		Quaternion step = new Quaternion(0.0, 0.0, 0.0, 0.0);
		Vector3D acceleration = default(Vector3D);
		int count = force.MinStepCount();
		double dt = force.MinTime() / (double)count;
		Vector3D velocity = new Vector3D(force.Scale.Initial, 0.0, 0.0);
		double[] rolls = force.Forces;
		double[] normalLoads = force.Displacements;
		double[] lateralLoads = force.Stresses;
		Quaternion frame = force.FrameOrientation.InitialRotation;
		Quaternion frameInverse = frame;
		frameInverse.Conjugate();
		for (int i = 0; i < count; i++)
		{
			sample = force.Samples[i];
			Quaternion localGravity = frame * gravity * frameInverse;
			acceleration.X = localGravity.X + Weight;
			acceleration.Y = 0.0 - localGravity.Y - normalLoads[i];
			acceleration.Z = localGravity.Z - lateralLoads[i];
			sample.IsActive = !(velocity.X * velocity.X < -4.0 * Damping * acceleration.Y);
			velocity.X += acceleration.X * dt;
			velocity.Y = acceleration.Y * dt;
			velocity.Z = acceleration.Z * dt;
			sample.Mass = velocity.X * velocity.X / acceleration.Y;
			double factor;
			if (Math.Abs(acceleration.Y * Damping) > 0.001)
			{
				factor = (0.0 - velocity.X * velocity.X / acceleration.Y - 2.0 * Damping) / (0.0 - velocity.X * velocity.X / acceleration.Y - Damping);
				if (factor < 0.667)
				{
					factor = 0.667;
				}
				else if (factor > 2.0)
				{
					factor = 2.0;
				}
			}
			else
			{
				factor = 1.0;
			}
			Quaternion rate;
			if (i == 0)
			{
				rate = new Quaternion((count > 1 ? rolls[1] - rolls[0] : 0.0) / dt, acceleration.Z / (velocity.X * factor), acceleration.Y / (velocity.X * factor), 0.0);
			}
			else if (i < count - 1)
			{
				rate = new Quaternion(0.5 * (rolls[i + 1] - rolls[i - 1]) / dt, acceleration.Z / (velocity.X * factor), acceleration.Y / (velocity.X * factor), 0.0);
			}
			else
			{
				rate = new Quaternion((rolls[i] - rolls[i - 1]) / dt, acceleration.Z / (velocity.X * factor), acceleration.Y / (velocity.X * factor), 0.0);
			}
			rate = frameInverse * rate * frame;
			step.X = velocity.X * dt * factor;
			step.Y = velocity.Y * dt;
			step.Z = velocity.Z * dt;
			step = frameInverse * step * frame;
			position += step;
			Quaternion localOffset = frameInverse * offset * frame;
			sample.Strain = position.X;
			sample.Curvature = position.Y;
			sample.Rotation = position.Z;
			sample.Stress = position.X + localOffset.X;
			sample.Moment = position.Y + localOffset.Y;
			sample.Displacement = position.Z + localOffset.Z;
			sample.Acceleration = normalLoads[i];
			sample.Force = lateralLoads[i];
			sample.Time = velocity.X;
			sample.TargetOrientation = frame;
			sample.Velocity = Math.Sqrt(step.X * step.X + step.Y * step.Y + step.Z * step.Z) / factor;
			force.Length += sample.Velocity;
			sample.Position = force.Length;
			force.Samples[i] = sample;
			Quaternion current = frame;
			frame.W += -0.5 * (rate.X * current.X + rate.Y * current.Y + rate.Z * current.Z) * dt;
			frame.X += 0.5 * (rate.X * current.W + rate.Z * current.Y - rate.Y * current.Z) * dt;
			frame.Y += 0.5 * (rate.Y * current.W - rate.Z * current.X + rate.X * current.Z) * dt;
			frame.Z += 0.5 * (rate.Z * current.W + rate.Y * current.X - rate.X * current.Y) * dt;
			if (!frame.IsNormalized)
			{
				frame.Normalize();
			}
			frameInverse = frame;
			frameInverse.Conjugate();
		}
		if (sample == null)
		{
			Finish(ref force, ref sample);
			return;
		}
		// The last sample hands on the frame after its step, the one the angles below come from.
		sample.TargetOrientation = frame;
		double[] angles = ToEulerAngles(frame);
		sample.Torque = angles[0];
		sample.Tension = angles[1];
		sample.Compression = angles[2];
		sample.Time = velocity.X;
		Finish(ref force, ref sample);
		// Runs after the last sample's frame has been replaced, so the final keyframe's Margin
		// reads the frame after the last step.
		UpdateZoneAngles(ref force, count);
		components[index].MultiZone = force;
	}

	/// <summary>
	/// Moves along a fixed heading. Yaw and pitch never change, so their sines and cosines are
	/// taken once, and the roll array only turns the loads and the offset point. Each step covers
	/// Length·Ratio/StepCount, so the reference length of the piece is Length·Ratio.
	/// </summary>
	private void AdvanceStraight(ref List<Component> components, int index, double resolution)
	{
		StraightGeometry geometry = null;
		StepResult sample = null;
		geometry = components[index].Straight;
		geometry.Span = 0.0;
		Prepare(ref components, ref geometry, index, resolution);
		double x = components[index].SixthPoint().Initial;
		double z = components[index].EighthPoint().Initial;
		double y = components[index].SeventhPoint().Initial;
		double pitch = geometry.End.Initial;
		double yaw = geometry.Start.Initial;
		double speed = geometry.Length;
		int stepCount = geometry.StepCount;
		double dt = geometry.Ratio / (double)stepCount;
		double[] rolls = geometry.Stresses;
		double cosYaw = Math.Cos(yaw);
		double cosPitch = Math.Cos(pitch);
		double sinYaw = Math.Sin(yaw);
		double sinPitch = Math.Sin(pitch);
		double rollChange = 0.0;
		for (int i = 0; i < stepCount; i++)
		{
			sample = geometry.Samples[i];
			double cosRoll = Math.Cos(rolls[i]);
			double sinRoll = Math.Sin(rolls[i]);
			// rollChange stays 0 on the first step, so that step gets no twist correction.
			if (i > 0)
			{
				rollChange = rolls[i] - rolls[i - 1];
			}
			double distance = speed * dt;
			double dx = distance * cosPitch * cosYaw;
			x += dx;
			double dy = distance * sinPitch;
			y += dy;
			double dz = distance * (0.0 - cosPitch * sinYaw);
			z += dz;
			sample.Strain = x;
			sample.Curvature = y;
			sample.Rotation = z;
			// Loads are gravity alone, resolved through the pitch and the current roll.
			sample.Acceleration = 0.0 - Gravity * cosRoll * cosPitch;
			sample.Force = Gravity * sinRoll * cosPitch;
			sample.Torque = yaw;
			sample.Tension = pitch;
			sample.Compression = 0.0 - rolls[i];
			sample.Time = speed;
			sample.Velocity = Math.Sqrt(dx * dx + dz * dz + dy * dy);
			// Adds the twist of the offset point: Velocity·(1 + ½(Damping·Δroll/Velocity)²), a
			// first-order form of √(Velocity² + (Damping·Δroll)²). With Velocity 0.1, Damping 1
			// and Δroll 0.01 it becomes 0.1005.
			sample.Velocity *= 1.0 + 0.5 * (Damping * rollChange * Damping * rollChange) / (sample.Velocity * sample.Velocity);
			// Span sums these lengths and is the distance Finish uses in its energy balance.
			geometry.Span += sample.Velocity;
			sample.Position = geometry.Span;
			// On a straight piece Mass is infinite and IsActive is always true.
			sample.Mass = double.PositiveInfinity;
			sample.IsActive = true;
			distance = 0.0 - Damping;
			dx = distance * (0.0 - cosYaw * sinPitch * cosRoll - sinYaw * sinRoll);
			dy = distance * cosRoll * cosPitch;
			dz = distance * (cosRoll * sinPitch * sinYaw - sinRoll * cosYaw);
			sample.Stress = x + dx;
			sample.Moment = y + dy;
			sample.Displacement = z + dz;
			geometry.Samples[i] = sample;
		}
		if (sample == null)
		{
			Finish(ref geometry, ref sample);
			return;
		}
		// Finish does not copy Time for straight pieces; the end speed comes from its energy
		// balance instead.
		sample.Time = geometry.Length;
		sample.TargetOrientation = ToQuaternion(yaw, pitch, rolls[stepCount - 1]);
		Finish(ref geometry, ref sample);
		components[index].Straight = geometry;
	}

	/// <summary>
	/// Bends a frame through a start section, a constant-bend centre section and an end section,
	/// stepping a fixed spacing along the forward axis. Each section's step length is chosen so
	/// that it sweeps its angle. Speed and loads are recomputed from an energy balance only when
	/// IsReady.
	/// </summary>
	private void AdvanceCurved(ref List<Component> components, int index, double resolution)
	{
		CurvedGeometry geometry = null;
		StepResult sample = null;
		geometry = components[index].Curved;
		geometry.Length = 0.0;
		Prepare(ref components, ref geometry, index, resolution);
		// Stiffness splits each bend between the frame's Y and Z axes by its cosine and sine.
		double cosStiffness = Math.Cos(geometry.Stiffness);
		double sinStiffness = Math.Sin(geometry.Stiffness);
		Quaternion bend = new Quaternion(0.0, 0.0, 0.0, 0.0);
		Quaternion offset = new Quaternion(0.0, 0.0 - Damping, 0.0, 0.0);
		Quaternion position = new Quaternion(components[index].SixthPoint().Initial, components[index].SeventhPoint().Initial, components[index].EighthPoint().Initial, 0.0);
		Quaternion step = new Quaternion(0.0, 0.0, 0.0, 0.0);
		Quaternion gravity = new Quaternion(0.0, Gravity, 0.0, 0.0);
		Vector3D spacing = default(Vector3D);
		int centreEnd = geometry.StartSteps + geometry.CentreSteps;
		int totalSteps = geometry.TotalSteps;
		spacing = new Vector3D(geometry.BaseSpacing, 0.0, 0.0);
		double scale = geometry.Scale;
		double radius = geometry.Radius();
		double inverseRadius = 1.0 / radius;
		geometry.Time = inverseRadius * (double)geometry.TotalSteps;
		// The start and end step lengths divide by half of steps·scale. With StartAngle 0.5,
		// StartSteps 50 and scale 0.02, the step length is 0.5 / (0.5·50·0.02) = 1.0. The centre
		// divides by the full CentreSteps·scale, because its bend is Scale throughout.
		double startStep = geometry.StartAngle() / (0.5 * (double)geometry.StartSteps * scale);
		double endStep = geometry.EndAngle() / (0.5 * (double)geometry.EndSteps * scale);
		double centreStep = geometry.MiddleAngle / ((double)geometry.CentreSteps * scale);
		double[] rolls = geometry.Forces;
		double[] startBends = geometry.Displacements;
		double[] endBends = geometry.Stresses;
		Quaternion frame = geometry.FrameOrientation.InitialRotation;
		Quaternion frameInverse = frame;
		frameInverse.Conjugate();
		// twist starts as the identity (zero angle about X) and carries the roll separately from
		// the bending frame. Steps are taken in twist·frame.
		Quaternion twist = new Quaternion(new Vector3D(1.0, 0.0, 0.0), 0.0);
		double speed = geometry.ScalePoint.Initial;
		double normal;
		double lateral;
		double cosRoll;
		double sinRoll;
		double drop;
		// At least two steps are needed, because the first and last twist rates read rolls[1] and
		// rolls[i − 1].
		if (totalSteps > 1)
		{
			for (int i = 0; i < totalSteps; i++)
			{
				sample = geometry.Samples[i];
				// bend is rebuilt in local axes each step, so the world rotation applied for the
				// frame update below does not carry into the next step.
				bend.X = 0.0;
				double stepLength;
				if (i < geometry.StartSteps)
				{
					bend.Y = cosStiffness * startBends[i];
					bend.Z = sinStiffness * startBends[i];
					stepLength = startStep;
				}
				else if (i < centreEnd)
				{
					bend.Y = cosStiffness * scale;
					bend.Z = sinStiffness * scale;
					stepLength = centreStep;
				}
				else
				{
					bend.Y = cosStiffness * endBends[i - centreEnd];
					bend.Z = sinStiffness * endBends[i - centreEnd];
					stepLength = endStep;
				}
				// Mass is spacing.X / bend.Z, which is infinite or NaN when bend.Z is 0.
				sample.Mass = spacing.X / bend.Z;
				double twistRate;
				if (i == 0)
				{
					// twistRate is the roll difference scaled by radius: a forward difference on
					// the first step, a central one in the middle and a backward one on the last.
					twistRate = (rolls[1] - rolls[0]) * radius;
				}
				else if (i < totalSteps - 1)
				{
					twistRate = 0.5 * (rolls[i + 1] - rolls[i - 1]) * radius;
				}
				else
				{
					twistRate = (rolls[i] - rolls[i - 1]) * radius;
				}
				// spacing has only an X component, so the step lies along the forward axis before
				// rotation.
				step.X = spacing.X * stepLength;
				step.Y = spacing.Y * stepLength;
				step.Z = spacing.Z * stepLength;
				Quaternion rotation = twist * frame;
				Quaternion rotationInverse = rotation;
				rotationInverse.Conjugate();
				sample.TargetOrientation = rotation;
				step = rotationInverse * step * rotation;
				position += step;
				Quaternion localOffset = rotationInverse * offset * rotation;
				sample.Strain = position.X;
				sample.Curvature = position.Y;
				sample.Rotation = position.Z;
				sample.Stress = position.X + localOffset.X;
				sample.Moment = position.Y + localOffset.Y;
				sample.Displacement = position.Z + localOffset.Z;
				sample.Time = spacing.X;
				sample.TargetOrientation = rotation;
				// correction scales the step to the offset point's path: (R + Damping)/R with R =
				// −spacing.X/bend.Z. BaseSpacing 1, bend.Z −0.1 and Damping 1 give R = 10 and
				// correction 1.1. With bend.Z 0, R is infinite, the ratio is NaN, and correction
				// falls back to 1.
				double bendRadius = (0.0 - spacing.X) / bend.Z;
				double correction = (bendRadius - offset.Y) / bendRadius;
				if (double.IsNaN(correction))
				{
					correction = 1.0;
				}
				sample.Velocity = Math.Sqrt(step.X * step.X + step.Y * step.Y + step.Z * step.Z) * correction;
				geometry.Length += sample.Velocity;
				sample.Position = geometry.Length;
				sample.IsActive = true;
				// With IsReady, speed follows a per-step energy balance from the drop in Moment
				// and the step's length. The loads are −bend/BaseSpacing·speed², turned by the
				// roll, with gravity taken from the current rotation. The first step keeps the
				// start speed and leaves its load fields as they were.
				if (geometry.IsReady && i > 0)
				{
					drop = geometry.Samples[i - 1].Moment - sample.Moment;
					speed = Math.Sqrt(speed * speed + 2.0 * (Weight * sample.Velocity - Gravity * drop));
					cosRoll = Math.Cos(rolls[i]);
					sinRoll = Math.Sin(rolls[i]);
					Quaternion localGravity = rotation * gravity * rotationInverse;
					normal = (0.0 - bend.Z) / geometry.BaseSpacing * speed * speed;
					lateral = (0.0 - bend.Y) / geometry.BaseSpacing * speed * speed;
					sample.Acceleration = cosRoll * normal + sinRoll * lateral - localGravity.Y;
					sample.Force = (0.0 - sinRoll) * normal + cosRoll * lateral + localGravity.Z;
				}
				geometry.Samples[i] = sample;
				Quaternion previousTwist = twist;
				// twist advances with twistRate over this step's length. It is renormalised only
				// every 100 steps, starting at step 0.
				twist.W += -0.5 * (twistRate * previousTwist.X) * stepLength;
				twist.X += 0.5 * (twistRate * previousTwist.W) * stepLength;
				twist.Y += 0.5 * (twistRate * previousTwist.Z) * stepLength;
				twist.Z += 0.5 * (twistRate * previousTwist.Y) * stepLength;
				Quaternion previousFrame = frame;
				// bend is taken into world axes with the frame from before the update. It is then
				// integrated into frame in the same way the force integrators integrate their
				// rate.
				bend = frameInverse * bend * frame;
				frame.W += -0.5 * (bend.X * previousFrame.X + bend.Y * previousFrame.Y + bend.Z * previousFrame.Z) * stepLength;
				frame.X += 0.5 * (bend.X * previousFrame.W + bend.Z * previousFrame.Y - bend.Y * previousFrame.Z) * stepLength;
				frame.Y += 0.5 * (bend.Y * previousFrame.W - bend.Z * previousFrame.X + bend.X * previousFrame.Z) * stepLength;
				frame.Z += 0.5 * (bend.Z * previousFrame.W + bend.Y * previousFrame.X - bend.X * previousFrame.Y) * stepLength;
				if (!frame.IsNormalized)
				{
					frame.Normalize();
				}
				if (i % 100 == 0)
				{
					twist.Normalize();
				}
				frameInverse = frame;
				frameInverse.Conjugate();
			}
		}
		if (sample == null)
		{
			Finish(ref geometry, ref sample);
			return;
		}
		// bend, still in world axes from the last step, is rotated back with the updated frame for
		// the non-ready load calculation below.
		bend = frame * bend * frameInverse;
		// Angles come from the last sample's twist·frame rotation, taken before the final frame
		// update. The force integrators, by contrast, use the post-step frame.
		double[] angles = ToEulerAngles(sample.TargetOrientation);
		sample.Torque = angles[0];
		sample.Tension = angles[1];
		sample.Compression = angles[2];
		if (geometry.IsReady)
		{
			// Same energy balance as the straight Finish, over the whole Length: ScalePoint.Final²
			// = ScalePoint.Initial² + 2(Weight·Length − Gravity·drop).
			drop = geometry.Samples[0].Moment - geometry.Samples[geometry.TotalSteps - 1].Moment;
			geometry.ScalePoint.Final = Math.Sqrt(geometry.ScalePoint.Initial * geometry.ScalePoint.Initial + 2.0 * (Weight * geometry.Length - Gravity * drop));
			sample.Time = geometry.ScalePoint.Final;
		}
		else
		{
			// Without IsReady, the end speed is whatever ScalePoint.Final already holds. The end
			// loads are the terms built from that speed and the last bend, turned by the final
			// roll angle, plus static gravity through the final pitch.
			sample.Time = geometry.ScalePoint.Final;
			double cosTension = Math.Cos(sample.Tension);
			normal = (0.0 - bend.Z) / geometry.BaseSpacing * geometry.ScalePoint.Final * geometry.ScalePoint.Final;
			lateral = bend.Y / geometry.BaseSpacing * geometry.ScalePoint.Final * geometry.ScalePoint.Final;
			cosRoll = Math.Cos(sample.Compression);
			sinRoll = Math.Sin(sample.Compression);
			sample.Acceleration = cosRoll * normal + sinRoll * lateral;
			sample.Force = sinRoll * normal + cosRoll * lateral;
			sample.Acceleration = sample.Acceleration - Gravity * cosTension * cosRoll;
			sample.Force = (0.0 - Gravity) * cosTension * sinRoll - sample.Force;
		}
		Finish(ref geometry, ref sample);
		components[index].Curved = geometry;
	}
}
