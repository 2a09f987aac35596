/*
 * Serializable data model for scene components and their timing and geometry. A Component holds
 * one of each geometry or force object and routes its point, mode, orientation, sample, time and
 * length accessors to the one picked by its Kind. Step counts come from a time or angle multiplied
 * by a rate or radius, then truncated or rounded to int. CurvedGeometry keeps its step counts in
 * line by recomputing them in each angle, radius and resolution setter. Samples and Visual are
 * NonSerialized, so they are null on an object produced by binary deserialization.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

/// <summary>
/// One timed segment of a track, holding its duration and the step count derived from it, plus a
/// key material and a position.
/// </summary>
[Serializable]
public sealed class TimeSlice
{
    public Material Key;
    public int StepCount;
    public double Time;
    public Point2D Position;
    public double Extent;
    public double Margin;

    /// <summary>
    /// Key starts as a fresh Linear material and Position at (0, 0); the rate is used only to
    /// derive StepCount.
    /// </summary>
    public TimeSlice(double time, double rate)
    {
        this.Time = time;
        // Truncates toward zero: time 1.5 at rate 100 gives 150 steps, and time 0.333 at rate 10
        // gives 3.
        this.StepCount = (int)(rate * time);
        this.Key = new Material(ItemKind.Linear);
        this.Position = new Point2D();
    }

    public string TimeText
    {
        get
        {
            // Rounded to two places for display, so 1.23456 shows as 1.23; ToString uses the
            // current culture's decimal separator.
            return Math.Round(this.Time, 2).ToString();
        }
    }

    public double Width
    {
        get
        {
            // Display width is 200 units per unit of time, so a 1.5 slice is 300 wide.
            return Math.Round(200 * this.Time, 2);
        }
    }

    internal TimeSlice Clone()
    {
        // Shallow copy: the clone shares the same Key material and Position objects, so editing
        // them through the clone changes the original.
        return this.MemberwiseClone() as TimeSlice;
    }
}

/// <summary>
/// Curved piece whose length in steps is split into start, centre and end parts derived from three
/// angles, the radius and the scale.
/// </summary>
[Serializable]
public sealed class CurvedGeometry
{
    [NonSerialized]
    public List<StepResult> Samples;
    /// <summary>
    /// After any setter call TotalSteps is CentreSteps + StartSteps + EndSteps; each part is
    /// rounded separately, so the total can differ from rounding the whole angle at once.
    /// </summary>
    public int TotalSteps;
    public int StartSteps;
    public int EndSteps;
    public int CentreSteps;
    public Point2D StartPoint;
    public Point2D EndPoint;
    public Point2D ControlPoint;
    public Point2D CentrePoint;
    public Point2D TopPoint;
    public Point2D BottomPoint;
    public Point2D LeftPoint;
    public Point2D RightPoint;
    public Point2D ScalePoint;
    public Orientation FrameOrientation;
    public double Length;
    public double Time;
    public double[] Forces;
    public double[] Displacements;
    public double[] Stresses;
    public Material Roll;
    public Material SecondaryMaterial;
    public Material TertiaryMaterial;
    public double Stiffness;
    public double Damping;
    [NonSerialized]
    public ModelVisual3D Visual;
    public bool IsReady;
    public bool IsDirty;
    /// <summary>
    /// totalAngle, startAngle and endAngle change only through their setter methods, which keep
    /// MiddleAngle and the step counts consistent.
    /// </summary>
    private double totalAngle;
    private double startAngle;
    private double endAngle;
    public double MiddleAngle;
    public double Scale;

    /// <summary>
    /// Scale is BaseSpacing divided by the resolution, so with both at 20 Scale is 1.
    /// </summary>
    public double BaseSpacing = 20.0;
    public Toggle Mode = Toggle.On;
    private double radius = 1000.0;
    private double resolution = 20.0;

    /// <summary>
    /// The argument is stored as radius, which every step formula multiplies by; the order of the
    /// setter calls matters because each angle setter reads Scale and the other angles. With
    /// argument 100 and Scale 1, StartAngle(0.2618) gives StartSteps 52, then EndAngle(0.2618)
    /// gives EndSteps 52 and a middle angle of 0.5236, so CentreSteps is 52, TotalSteps 156 and
    /// Time 1.56.
    /// </summary>
    public CurvedGeometry(double dt)
    {
        this.Samples = new List<StepResult>();
        this.StartPoint = new Point2D();
        this.EndPoint = new Point2D();
        this.ControlPoint = new Point2D();
        this.CentrePoint = new Point2D();
        this.TopPoint = new Point2D();
        this.BottomPoint = new Point2D();
        this.LeftPoint = new Point2D();
        this.RightPoint = new Point2D();
        this.ScalePoint = new Point2D();
        this.FrameOrientation = new Orientation();
        this.radius = dt;
        // Runs before Scale is set; the CentreSteps and TotalSteps it leaves are replaced when
        // StartAngle and EndAngle below recompute them.
        this.TotalAngle(1.0471975511965976);
        this.Scale = this.BaseSpacing / 20.0;

        this.Roll = new Material(ItemKind.Linear);
        this.Roll.Value = 0.0;
        this.SecondaryMaterial = new Material(ItemKind.Linear);
        this.StartAngle(0.26179938779914941);
        this.TertiaryMaterial = new Material(ItemKind.Linear);
        this.EndAngle(0.26179938779914941);
        // Time is the step total divided by radius: 156 steps at radius 100 give 1.56.
        this.Time = ((double)this.TotalSteps) / (this.radius);
        this.ScalePoint.Final = 10.0;

    }

    public double Radius()
    {
        return this.radius;
    }

    public void Radius(Double value)
    {
        this.radius = value;
        // Reapplying the current resolution recomputes Scale and all four step counts with the new
        // radius; MiddleAngle stays as it is because it does not depend on the radius.
        this.Resolution(this.resolution);
    }

    public double Resolution()
    {
        return this.resolution;
    }

    public void Resolution(double value)
    {
        this.resolution = value;
        // A larger resolution means a smaller Scale and more steps: resolution 40 with BaseSpacing
        // 20 gives Scale 0.5, which doubles each step count.
        this.Scale = this.BaseSpacing / value;

        // The start and end parts count twice their angle and the centre part once: startAngle
        // 0.2618 with Scale 1 and radius 100 gives round(52.36) = 52 steps.
        this.StartSteps = (int)Math.Round(2.0 * this.startAngle / this.Scale * this.radius);
        this.CentreSteps = (int)Math.Round(this.MiddleAngle / this.Scale * this.radius);
        this.EndSteps = (int)Math.Round(2.0 * this.endAngle / this.Scale * this.radius);
        this.TotalSteps = this.CentreSteps + this.StartSteps + this.EndSteps;
    }

    public double TotalAngle()
    {
        return this.totalAngle;
    }

    public void TotalAngle(double value)
    {
        this.totalAngle = value;

        this.MiddleAngle = this.totalAngle - this.startAngle - this.endAngle;
        // Clamped at zero, so start and end angles that add up to more than the total give no
        // centre steps rather than a negative count.
        this.MiddleAngle = this.MiddleAngle < 0.0 ? 0.0 : this.MiddleAngle;

        this.CentreSteps = (int)Math.Round(this.MiddleAngle / this.Scale * this.radius);

        this.TotalSteps = this.CentreSteps + this.StartSteps + this.EndSteps;
    }

    public double StartAngle()
    {
        return this.startAngle;
    }

    public void StartAngle(double value)
    {
        this.startAngle = value;
        // Only StartSteps and the centre part are recomputed here; EndSteps keeps its last value.
        this.StartSteps = (int)Math.Round(2.0 * this.startAngle / this.Scale * this.radius);

        this.MiddleAngle = this.totalAngle - this.startAngle - this.endAngle;
        this.MiddleAngle = this.MiddleAngle < 0.0 ? 0.0 : this.MiddleAngle;

        this.CentreSteps = (int)Math.Round(this.MiddleAngle / this.Scale * this.radius);
        this.TotalSteps = this.CentreSteps + this.StartSteps + this.EndSteps;

    }

    public double EndAngle()
    {
        return this.endAngle;
    }

    public void EndAngle(double value)
    {
        this.endAngle = value;
        this.EndSteps = (int)Math.Round(2.0 * this.endAngle / this.Scale * this.radius);

        this.MiddleAngle = this.totalAngle - this.startAngle - this.endAngle;
        this.MiddleAngle = this.MiddleAngle < 0.0 ? 0.0 : this.MiddleAngle;

        this.CentreSteps = (int)Math.Round(this.MiddleAngle / this.Scale * this.radius);
        this.TotalSteps = this.CentreSteps + this.StartSteps + this.EndSteps;

    }
}

[Serializable]
public sealed class ValuePair
{
    public double X;
    public double Y;

    public ValuePair()
    {
    }
}

/// <summary>
/// Per-item simulation state; the parameterless constructor leaves every field at its default
/// except IsActive, which starts true.
/// </summary>
[Serializable]
sealed class SimulationState
{
    public int Index;
    public Vector3D Direction;
    public Vector3D Position;
    public Vector3D Velocity;
    public double Mass;
    public double Stiffness;
    public double Damping;
    public bool IsActive = true;
    public double Time;
    public double Energy;
    public double Pressure;
    public Quaternion Orientation;
    public Priority Kind;
    public bool IsFixed;
    public bool IsLocked;

    public SimulationState(int index, Vector3D center, Vector3D direction, double mass, double stiffness, double damping, double distance)
    {
        this.Position = center;
        this.Index = index;
        // Normalize works on the copy passed in, so Direction is stored as a unit vector without
        // changing the caller's vector.
        direction.Normalize();
        this.Direction = direction;
        this.Mass = mass;
        this.Stiffness = stiffness;
        this.Damping = damping;
    }

    public SimulationState()
    {
    }
}

/// <summary>
/// Pair of values named Initial and Final; the parameterless constructor leaves both at 0.
/// </summary>
[Serializable]
public sealed class Point2D
{
    public double Initial;
    public double Final;

    public Point2D()
    {
    }
    public Point2D(double x, double y)
    {
        this.Initial = x;
        this.Final = y;
    }
}

[Serializable]
public sealed class Orientation
{
    public Quaternion InitialRotation;
    public Quaternion FinalRotation;

    public Orientation()
    {
    }
}

/// <summary>
/// Container whose Kind selects which of its four member objects is active; all four are built up
/// front, so changing Kind later finds an object already in place.
/// </summary>
[Serializable]
public sealed class Component
{
    internal string Description = "";
    public Priority Kind;
    public string Label;
    public SingleZoneForce SingleZone;
    public MultiZoneForce MultiZone;
    public StraightGeometry Straight;
    public CurvedGeometry Curved;
    [NonSerialized]
    public ModelVisual3D Visual;
    public double Scale;

    public Component(Priority kind, double time, double rate)
    {
        this.Kind = kind;
        this.SingleZone = new SingleZoneForce(time, rate);
        this.MultiZone = new MultiZoneForce(time, rate);
        this.Straight = new StraightGeometry(time, rate);
        // CurvedGeometry receives only the rate, which it stores as its radius; the time is not
        // passed to it.
        this.Curved = new CurvedGeometry(rate);
    }

    /// <summary>
    /// Each point getter returns the matching point of the active object, and any Kind outside the
    /// four listed falls back to SingleZone.
    /// </summary>
    public Point2D FirstPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Start;
            case Priority.nodeForce: return this.MultiZone.Start;
            case Priority.bar: return this.Straight.Start;
            case Priority.curveBar: return this.Curved.StartPoint;
            default: return this.SingleZone.Start;
        }
    }

    /// <summary>
    /// The setters replace the point reference on the active object only; for a Kind outside the
    /// four cases nothing is stored.
    /// </summary>
    public void FirstPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Start = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Start = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Start = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.StartPoint = value;
                    break;
                }
        }
    }

    public Point2D SecondPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.End;
            case Priority.nodeForce: return this.MultiZone.End;
            case Priority.bar: return this.Straight.End;
            case Priority.curveBar: return this.Curved.EndPoint;
            default: return this.SingleZone.End;
        }
    }

    public void SecondPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.End = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.End = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.End = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.EndPoint = value;
                    break;
                }
        }
    }

    public Point2D ThirdPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Control;
            case Priority.nodeForce: return this.MultiZone.Control;
            case Priority.bar: return this.Straight.Control;
            case Priority.curveBar: return this.Curved.ControlPoint;
            default: return this.SingleZone.Control;
        }
    }

    public void ThirdPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Control = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Control = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Control = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.ControlPoint = value;
                    break;
                }
        }
    }

    public Point2D FourthPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Centre;
            case Priority.nodeForce: return this.MultiZone.Centre;
            case Priority.bar: return this.Straight.Centre;
            case Priority.curveBar: return this.Curved.CentrePoint;
            default: return this.SingleZone.Centre;
        }
    }

    public void FourthPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Centre = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Centre = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Centre = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.CentrePoint = value;
                    break;
                }
        }
    }

    public Point2D FifthPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Top;
            case Priority.nodeForce: return this.MultiZone.Top;
            case Priority.bar: return this.Straight.Top;
            case Priority.curveBar: return this.Curved.TopPoint;
            default: return this.SingleZone.Top;
        }
    }

    public void FifthPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Top = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Top = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Top = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.TopPoint = value;
                    break;
                }
        }
    }

    public Point2D SixthPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Bottom;
            case Priority.nodeForce: return this.MultiZone.Bottom;
            case Priority.bar: return this.Straight.Bottom;
            case Priority.curveBar: return this.Curved.BottomPoint;
            default: return this.SingleZone.Bottom;
        }
    }

    public void SixthPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Bottom = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Bottom = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Bottom = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.BottomPoint = value;
                    break;
                }
        }
    }

    public Point2D SeventhPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Left;
            case Priority.nodeForce: return this.MultiZone.Left;
            case Priority.bar: return this.Straight.Left;
            case Priority.curveBar: return this.Curved.LeftPoint;
            default: return this.SingleZone.Left;
        }
    }

    public void SeventhPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Left = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Left = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Left = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.LeftPoint = value;
                    break;
                }
        }
    }

    public Point2D EighthPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Right;
            case Priority.nodeForce: return this.MultiZone.Right;
            case Priority.bar: return this.Straight.Right;
            case Priority.curveBar: return this.Curved.RightPoint;
            default: return this.SingleZone.Right;
        }
    }

    public void EighthPoint(Point2D value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Right = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Right = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Right = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.RightPoint = value;
                    break;
                }
        }
    }

    public Point2D NinthPoint()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Scale;
            case Priority.nodeForce: return this.MultiZone.Scale;
            case Priority.bar: return this.Straight.Scale;
            case Priority.curveBar: return this.Curved.ScalePoint;
            default: return this.SingleZone.Scale;
        }
    }

    /// <summary>
    /// Mode reads and writes follow the same Kind routing; new multi-zone, straight and single-zone
    /// objects start Off, while the curved one starts On.
    /// </summary>
    public Toggle Mode()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Mode;
            case Priority.nodeForce: return this.MultiZone.Mode;
            case Priority.bar: return this.Straight.Mode;
            case Priority.curveBar: return this.Curved.Mode;
            default: return this.SingleZone.Mode;
        }
    }

    public void Mode(Toggle value)
    {
        switch (this.Kind)
        {
            case Priority.nodePressure:
                {
                    this.SingleZone.Mode = value;
                    break;
                }
            case Priority.nodeForce:
                {
                    this.MultiZone.Mode = value;
                    break;
                }
            case Priority.bar:
                {
                    this.Straight.Mode = value;
                    break;
                }
            case Priority.curveBar:
                {
                    this.Curved.Mode = value;
                    break;
                }
        }
    }


    /// <summary>
    /// Returns the active object's Orientation instance, so rotations set on it apply to the
    /// component directly; there is no matching setter.
    /// </summary>
    public Orientation Orientation()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.FrameOrientation;
            case Priority.nodeForce: return this.MultiZone.FrameOrientation;
            case Priority.bar: return this.Straight.FrameOrientation;
            case Priority.curveBar: return this.Curved.FrameOrientation;
            default: return this.SingleZone.FrameOrientation;
        }
    }

    /// <summary>
    /// Shows the description when it is not the empty string and the label otherwise; a Description
    /// set to null is returned as null rather than falling back to Label.
    /// </summary>
    public string NameProp
    {
        get
        {
            if (this.Description != "")
                return this.Description;
            else
                return this.Label;
        }
    }

    public string TypeProp
    {
        get
        {
            // Builds a two-line summary for the active Kind; the multi-zone time shown is the
            // shortest of its three tracks.
            switch (this.Kind)
            {
                case Priority.nodePressure:
                    {
                        return
                            $"Type: Single-Zone Force\r\nTime: {Math.Round(this.SingleZone.Time, 2)} s · Length: {Math.Round(this.SingleZone.Length, 2)} m";
                    }
                case Priority.nodeForce:
                    {
                        return
                            $"Type: Multi-Zone Force\r\nTime: {Math.Round(this.MultiZone.MinTime(), 2)} s · Length: {Math.Round(this.MultiZone.Length, 2)} m";
                    }
                case Priority.bar:
                    {
                        return
                            $"Type: Straight Geometry\r\nHL: {Math.Round(this.Straight.Reach, 2)} m · Length: {Math.Round(this.Straight.Span, 2)} m";
                    }
                case Priority.curveBar:
                    {
                        // TotalAngle is in radians and is multiplied by degrees per radian, so
                        // 1.0472 shows as 60°.
                        return $"Type: Curved Geometry\r\nLength: {Math.Round(this.Curved.Length, 2)} m · Angle: {Math.Round(this.Curved.TotalAngle() * 57.29577951, 2)}°";
                    }
                default:
                    {
                        return "Type: Single-Zone Force";

                    }
            }
        }
    }

    public string DescribeProp
    {
        get
        {
            return this.Description;
        }
        set
        {
            this.Description = value;
        }
    }

    /// <summary>
    /// Returns the active object's sample list itself, not a copy, so changes made through it reach
    /// the component; it is null for an unknown Kind or after deserialization.
    /// </summary>
    public List<StepResult> Samples()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Samples;
            case Priority.nodeForce: return this.MultiZone.Samples;
            case Priority.bar: return this.Straight.Samples;
            case Priority.curveBar: return this.Curved.Samples;
        }
        return null;
    }

    public double Time()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Time;
            case Priority.nodeForce: return this.MultiZone.MinTime();
            // For a bar the Ratio value is returned as the time; for an unknown Kind the result is
            // NaN.
            case Priority.bar: return this.Straight.Ratio;
            case Priority.curveBar: return this.Curved.Time;
        }
        return double.NaN;
    }

    public double Length()
    {
        switch (this.Kind)
        {
            case Priority.nodePressure: return this.SingleZone.Length;
            case Priority.nodeForce: return this.MultiZone.Length;
            case Priority.bar: return this.Straight.Span;
            case Priority.curveBar: return this.Curved.Length;
        }
        return double.NaN;
    }

    /// <summary>
    /// Shallow copy: the clone shares all four member objects and Visual with the original, so
    /// geometry edits through one appear in the other; only Kind, Label, Description and Scale are
    /// independent.
    /// </summary>
    public Component Clone()
    {
        return this.MemberwiseClone() as Component;
    }
}

/// <summary>
/// Ordered keyframes whose times and step counts are summed; an empty list gives 0 for both.
/// </summary>
[Serializable]
public sealed class SegmentCollection
{
    /// <summary>
    /// Keyframes are summed in list order, and no ordering or duplicate checks are made.
    /// </summary>
    public List<TimeSlice> Keyframes = new List<TimeSlice>();
    public SegmentCollection()
    {
    }

    public double TotalTime()
    {
        int count = this.Keyframes.Count;
        double total = 0;
        for (int i = 0; (i < count); i++)
        {
            total = (total + this.Keyframes[i].Time);
        }
        return total;
    }

    public int TotalSteps()
    {
        int count = this.Keyframes.Count;
        int total = 0;
        for (int i = 0; (i < count); i++)
        {
            // Summing stored StepCount values can differ from truncating the summed time: two 0.15
            // slices at rate 10 give 1 + 1 = 2 steps, while one 0.3 slice at rate 10 gives 3.
            total = (total + this.Keyframes[i].StepCount);
        }
        return total;
    }
}

/// <summary>
/// Force made of three parallel tracks of time slices, each seeded with one slice, with per-step
/// arrays sized from the initial time and rate.
/// </summary>
[Serializable]
public sealed class MultiZoneForce
{
    [NonSerialized]
    public List<StepResult> Samples;
    public SegmentCollection FirstTrack = new SegmentCollection();
    public SegmentCollection SecondTrack = new SegmentCollection();
    public SegmentCollection ThirdTrack = new SegmentCollection();
    public Point2D Start;
    public Point2D End;
    public Point2D Control;
    public Point2D Centre;
    public Point2D Top;
    public Point2D Bottom;
    public Point2D Left;
    public Point2D Right;
    public Point2D Scale;
    public Orientation FrameOrientation;
    public bool IsReady;
    public bool IsDirty;
    public bool IsLoaded;
    public Toggle Mode;
    public double Length;
    public double[] Forces;
    public double[] Displacements;
    public double[] Stresses;
    [NonSerialized]
    public ModelVisual3D Visual;

    /// <summary>
    /// Every point starts as a fresh Point2D at (0, 0), and the ready, dirty and loaded flags all
    /// start false.
    /// </summary>
    public MultiZoneForce(double time, double rate)
    {
        this.Samples = new List<StepResult>();
        this.Start = new Point2D();
        this.End = new Point2D();
        this.Control = new Point2D();
        this.Centre = new Point2D();
        this.Top = new Point2D();
        this.Bottom = new Point2D();
        this.Left = new Point2D();
        this.Right = new Point2D();
        this.Scale = new Point2D();
        this.FrameOrientation = new Orientation();
        this.Mode = Toggle.Off;

        this.FirstTrack.Keyframes.Add(new TimeSlice(time, rate));
        this.SecondTrack.Keyframes.Add(new TimeSlice(time, rate));
        this.ThirdTrack.Keyframes.Add(new TimeSlice(time, rate));

        // The array length is time times rate, truncated, so 2.0 at rate 50 gives 100 entries; a
        // negative product makes the allocation throw OverflowException.
        Forces = new double[(int)(time * rate)];
        // Displacements and Stresses take the Forces length, so one index walks all three arrays.
        Displacements = new double[Forces.Length];
        Stresses = new double[Displacements.Length];
        this.IsReady = false;
        this.IsDirty = false;
        this.IsLoaded = false;
    }

    public int MinStepCount()
    {
        // Returns the smallest of the three track step totals; with 150, 120 and 120 the result is
        // 120.
        int first = this.FirstTrack.TotalSteps();
        int second = this.SecondTrack.TotalSteps();
        int third = this.ThirdTrack.TotalSteps();

        if (second < first)
            first = second;

        if (third < first)
            first = third;

        return first;
    }

    /// <summary>
    /// Applies the same minimum to the track times; Component uses this value as the time for a
    /// multi-zone Kind.
    /// </summary>
    public double MinTime()
    {
        double first = this.FirstTrack.TotalTime();
        double second = this.SecondTrack.TotalTime();
        double third = this.ThirdTrack.TotalTime();

        if (second < first)
            first = second;

        if (third < first)
            first = third;

        return first;
    }
}

/// <summary>
/// Straight piece whose Span and Reach are both derived once, in the constructor, from Ratio and
/// Length.
/// </summary>
[Serializable]
public sealed class StraightGeometry
{
    [NonSerialized]
    public List<StepResult> Samples;
    public int StepCount;
    public Point2D Start;
    public Point2D End;
    public Point2D Control;
    public Point2D Centre;

    public Point2D Top;

    public Point2D Bottom;

    public Point2D Left;

    public Point2D Right;

    public Point2D Scale;

    public double[] Stresses;

    public Orientation FrameOrientation;

    public Toggle Mode;

    /// <summary>
    /// The Ratio and Length defaults feed the constructor's Span, Reach and StepCount.
    /// </summary>
    public double Ratio = 0.5;
    public double Span;
    public double Reach;
    public Material Roll;
    public double Depth;
    [NonSerialized]
    public ModelVisual3D Visual;
    public bool IsReady;
    public double Length = 50.0;

    public StraightGeometry(double time, double rate)
    {
        this.Samples = new List<StepResult>();
        this.Start = new Point2D();
        this.End = new Point2D();
        this.Control = new Point2D();
        this.Centre = new Point2D();
        this.Top = new Point2D();
        this.Bottom = new Point2D();
        this.Left = new Point2D();
        this.Right = new Point2D();
        this.Scale = new Point2D();
        this.FrameOrientation = new Orientation();
        // 0.5 × 50 gives a Span and Reach of 25; changing Ratio or Length later does not update
        // them.
        this.Span = this.Ratio * this.Length;
        this.Reach = this.Span;
        // The step count is the rate times Ratio, truncated, so rate 30 gives 15.
        this.StepCount = (int)(rate * this.Ratio);
        this.Mode = Toggle.Off;
        this.Roll = new Material(ItemKind.Linear);
        this.Scale.Final = 10.0;
    }
}

[Serializable]
public sealed class RotationPair
{
    public Quaternion StartRotation;
    public Quaternion EndRotation;

    public RotationPair()
    {
    }
}

/// <summary>
/// Plain record of one step's values; every field starts at its default.
/// </summary>
[Serializable]
public sealed class StepResult
{
    public double Time;
    public double Position;
    public double Velocity;
    public double Acceleration;
    public double Force;
    public bool IsActive;
    public double Stress;
    public double Strain;
    public double Moment, Curvature;
    public double Displacement;
    public double Shear, Torque, Mass;
    public double Rotation, Tension, Compression;
    public Quaternion Orientation, TargetOrientation;

    public StepResult()
    {
    }
}

/// <summary>
/// Single-zone force with one time and a step count derived from it; Length stays at 0 until it is
/// set.
/// </summary>
[Serializable]
public sealed class SingleZoneForce
{
    [NonSerialized]
    public List<StepResult> Samples;
    public int StepCount;
    public Point2D Start;
    public Point2D End;
    public Point2D Control;
    public Point2D Centre;
    public Point2D Top;
    public Point2D Bottom;
    public Point2D Left;
    public Point2D Right;
    public Point2D Scale;
    public Orientation FrameOrientation;
    public Toggle Mode;
    public double Time;
    public double Length;
    public double[] Forces;
    public double[] Displacements;
    public double[] Stresses;
    public Material Roll;
    public Material Normal;
    public Material Lateral;
    public double Depth;
    [NonSerialized]
    public ModelVisual3D Visual;

    public SingleZoneForce(double time, double rate)
    {
        this.Samples = new List<StepResult>();
        this.Start = new Point2D();
        this.End = new Point2D();
        this.Control = new Point2D();
        this.Centre = new Point2D();
        this.Top = new Point2D();
        this.Bottom = new Point2D();
        this.Left = new Point2D();
        this.Right = new Point2D();
        this.Scale = new Point2D();
        this.FrameOrientation = new Orientation();

        this.Time = time;
        // Truncated as in TimeSlice: time 0.75 at rate 10 gives 7 steps.
        this.StepCount = (int)(rate * time);
        this.Mode = Toggle.Off;
        this.Roll = new Material(ItemKind.Linear);
        this.Normal = new Material(ItemKind.Linear);
        this.Lateral = new Material(ItemKind.Linear);
    }

    public double RoundedLength()
    {
        // The getter rounds, but the setter stores the value as given, so after setting 3.14159
        // this returns 3.14 while Length keeps 3.14159.
        return Math.Round(this.Length, 2);
    }

    public void RoundedLength(double value)
    {
        this.Length = value;
    }
}

/// <summary>
/// Holds a component list together with spacing values and X positions taken from its first
/// component.
/// </summary>
[Serializable]
sealed class ElementGroup
{
    public double AnchorX;
    public double Spacing;
    public double Height;
    public double Width;
    public double Thickness;
    public double Tilt;
    public double SixthPointX;
    public double SeventhPointX;
    public double EighthPointX;
    public double Gap;
    public double Pitch;
    public int Count;
    public List<Component> Components;
    /// <summary>
    /// Keeps the caller's list object itself, not a copy, and reads the Initial values of the first
    /// component's ninth, sixth, seventh and eighth points once. An empty list throws
    /// ArgumentOutOfRangeException, and later point changes are not reflected in the stored X
    /// values.
    /// </summary>
    public ElementGroup(ref List<Component> value, double spacing, double height, double thickness, double tilt, double gap, double pitch, int count)
    {
        this.Components = value;
        this.AnchorX = value[0].NinthPoint().Initial;
        this.Spacing = spacing;
        this.Height = height;
        this.Thickness = thickness;
        this.Tilt = tilt;
        this.SixthPointX = value[0].SixthPoint().Initial;
        this.SeventhPointX = value[0].SeventhPoint().Initial;
        this.EighthPointX = value[0].EighthPoint().Initial;
        this.Gap = gap;
        this.Pitch = pitch;
        this.Count = count;
    }
}

/// <summary>
/// Set of numeric parameters with a kind and a style; Scale starts at 1, Shift and Value at 0, and
/// Style at Quintic.
/// </summary>
[Serializable]
public sealed class Material
{
    public ItemKind Kind;
    public Alignment Style;
    public double Scale = 1.0;
    public double Shift = 0.0;
    public double Skew;
    public double Value = 0.0;
    public double Bias;
    public double Gain;
    public double Threshold;
    public double Tension;
    public double Pressure;
    public double Elasticity;
    public int Layers;

    public Material(ItemKind kind)
    {
        this.Kind = kind;
        this.Style = Alignment.Quintic;
    }

    public Material Clone()
    {
        // Memberwise copy, so changes to the clone's numeric fields leave the original untouched.
        return this.MemberwiseClone() as Material;
    }

}
