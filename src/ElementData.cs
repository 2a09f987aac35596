/*
 * Defines plain data records for edits. Many of them hold a value before and after a change, as
 * Point2D old/new pairs, NodePair Material pairs or EndpointPair kind pairs. SingleZoneState,
 * StraightState, CurvedState and KeyframeDrag each bundle these pairs for one kind of change.
 * ElementDescriptor wraps any of them with an Id and, for most constructors, a GroupId. Each
 * ElementDescriptor constructor sets Kind, either fixed or from an argument, and fills only the
 * payload field that goes with it, leaving the rest null or zero. A reader should therefore check
 * Kind, and SecondaryKind for keyframe records, before reading a payload; no constructor checks
 * its arguments.
 */
using System;

/// <summary>
/// Holds two item kinds, one per end. The parameterless constructor leaves both at the enum
/// default; ElementSpec creates it that way and then assigns both ends. CurvedState uses it
/// differently, as an old/new pair of one end's kind.
/// </summary>
public sealed class EndpointPair
{
    public ItemKind Start;
    public ItemKind End;
    public EndpointPair()
    {
    }
    public EndpointPair(ItemKind start, ItemKind end)
    {
        Start = start;
        End = end;
    }
}

/// <summary>
/// Holds two Material values. ElementDescriptor builds new ones for every pair it makes, while the
/// state records store whatever the caller passes in.
/// </summary>
public sealed class NodePair
{
    public Material Before;
    public Material After;
    public NodePair(Material first, Material second)
    {
        Before = first;
        After = second;
    }
}

/// <summary>
/// Both fields are internal, so code outside this assembly can build a SpringPair but cannot read
/// it back.
/// </summary>
public sealed class SpringPair
{
    internal Alignment Left;
    internal Alignment Right;
    public SpringPair(Alignment left, Alignment right)
    {
        Left = left;
        Right = right;
    }
}

/// <summary>
/// Holds the two mode toggles of a SingleZoneState; as with SpringPair, its fields are internal.
/// </summary>
public sealed class LinkPair
{
    internal Toggle Primary;
    internal Toggle Secondary;
    public LinkPair(Toggle primary, Toggle secondary)
    {
        Primary = primary;
        Secondary = secondary;
    }
}

/// <summary>
/// Overload choice goes by the second argument's type. ElementSpec(2.0, 3.0, k) sets Size to 2.0
/// and 3.0 with k at both ends, while ElementSpec(2.0, a, b) puts 2.0 in both Size fields and a and
/// b at the two ends.
/// </summary>
public sealed class ElementSpec
{
    /// <summary>
    /// Both members are created here, before any constructor runs, so the constructors fill them in
    /// place and never leave them null.
    /// </summary>
    public Point2D Size = new Point2D();
    public EndpointPair Endpoints = new EndpointPair();
    public ElementSpec(double sizeX, double sizeY, ItemKind kind)
    {
        Size.Initial = sizeX;
        Size.Final = sizeY;
        Endpoints.Start = kind;
        Endpoints.End = kind;
    }
    public ElementSpec(double size, ItemKind start, ItemKind end)
    {
        Size.Initial = size;
        Size.Final = size;
        Endpoints.Start = start;
        Endpoints.End = end;
    }
}

/// <summary>
/// Records whether each end of a section is held fixed; StraightState and CurvedState share this
/// type.
/// </summary>
public sealed class BoundaryFlags
{
    internal bool StartFixed;
    internal bool EndFixed;
    public BoundaryFlags(bool startFixed, bool endFixed)
    {
        StartFixed = startFixed;
        EndFixed = endFixed;
    }
}

/// <summary>
/// The from/to arguments come in three pairs, mapped in order to Roll, Normal and Lateral. Time
/// keeps the old and new time, and Modes keeps the two toggles.
/// </summary>
public sealed class SingleZoneState
{
    public Point2D Time;
    public NodePair Roll;
    public NodePair Normal;
    public NodePair Lateral;
    public LinkPair Modes;
    public SingleZoneState(double oldTime, double newTime,
                           Material firstFrom, Material firstTo,
                           Material secondFrom, Material secondTo,
                           Material thirdFrom, Material thirdTo,
                           Toggle primary, Toggle secondary)
    {
        Time = new Point2D(oldTime, newTime);
        Roll = new NodePair(firstFrom, firstTo);
        Normal = new NodePair(secondFrom, secondTo);
        Lateral = new NodePair(thirdFrom, thirdTo);
        Modes = new LinkPair(primary, secondary);
    }
}

public sealed class StraightState
{
    /// <summary>
    /// Length and Speed each keep an old and a new value, and Roll keeps the two Materials as
    /// given.
    /// </summary>
    public Point2D Length;
    public NodePair Roll;
    public BoundaryFlags Fixed;
    public Point2D Speed;
    /// <summary>
    /// Internal, so only this assembly can create straight-section records; the positional
    /// argument order oldLength, newLength, oldSpeed, newSpeed must match callers.
    /// </summary>
    internal StraightState(double oldLength, double newLength, double oldSpeed, double newSpeed,
                           bool startFixed, bool endFixed,
                           Material first, Material second)
    {
        Length = new Point2D(oldLength, newLength);
        Speed = new Point2D(oldSpeed, newSpeed);
        Fixed = new BoundaryFlags(startFixed, endFixed);
        Roll = new NodePair(first, second);
    }
}

/// <summary>
/// Every numeric argument comes as old then new and lands in its own Point2D, so the order of the
/// many double arguments matters: swapping two of them still compiles.
/// </summary>
public sealed class CurvedState
{
    public Point2D Angle;
    public Point2D LeadIn;
    public Point2D LeadOut;
    public Point2D Radius;
    public Point2D Direction;
    public BoundaryFlags Fixed;
    public Point2D Speed;
    public EndpointPair LeadInTypes;
    public EndpointPair LeadOutTypes;
    public NodePair Roll;
    public CurvedState(double oldAngle, double newAngle,
                       double oldLeadIn, double newLeadIn,
                       double oldLeadOut, double newLeadOut,
                       double oldRadius, double newRadius,
                       double oldDirection, double newDirection,
                       double oldSpeed, double newSpeed,
                       bool startFixed, bool endFixed,
                       ItemKind oldLeadInType, ItemKind newLeadInType,
                       ItemKind oldLeadOutType, ItemKind newLeadOutType,
                       Material oldRoll, Material newRoll)
    {
        Angle = new Point2D(oldAngle, newAngle);
        LeadIn = new Point2D(oldLeadIn, newLeadIn);
        LeadOut = new Point2D(oldLeadOut, newLeadOut);
        Radius = new Point2D(oldRadius, newRadius);
        Direction = new Point2D(oldDirection, newDirection);
        Fixed = new BoundaryFlags(startFixed, endFixed);
        Speed = new Point2D(oldSpeed, newSpeed);
        // Here an EndpointPair means old and new, not two ends: Start takes the old lead-in type
        // and End the new one, and LeadOutTypes follows the same pattern.
        LeadInTypes = new EndpointPair(oldLeadInType, newLeadInType);
        LeadOutTypes = new EndpointPair(oldLeadOutType, newLeadOutType);
        Roll = new NodePair(oldRoll, newRoll);
    }
}

/// <summary>
/// Describes two keyframes moved in one drag, each with its index and its time before and after.
/// </summary>
public sealed class KeyframeDrag
{
    public int FirstIndex;
    public int SecondIndex;
    public Point2D FirstTime;
    public Point2D SecondTime;
    /// <summary>
    /// FirstIndex and SecondIndex are not checked; zero or negative values pass through unchanged.
    /// </summary>
    public KeyframeDrag(int firstIndex, int secondIndex, double oldFirstTime, double newFirstTime, double oldSecondTime, double newSecondTime)
    {
        FirstIndex = firstIndex;
        SecondIndex = secondIndex;
        FirstTime = new Point2D(oldFirstTime, newFirstTime);
        SecondTime = new Point2D(oldSecondTime, newSecondTime);
    }
}

/// <summary>
/// Which payload field is filled depends on the constructor: PrimaryPair for element edits,
/// Material for added or removed sections, Section for keyframe records, and one of the four state
/// fields for the rest.
/// </summary>
public sealed class ElementDescriptor
{
    public int Id;
    public int GroupId;
    /// <summary>
    /// SizeX and SizeY are set only by the two six-Material constructors and stay 0 otherwise.
    /// </summary>
    public int SizeX;
    public int SizeY;
    public NodePair PrimaryPair;
    public NodePair SecondaryPair;
    public NodePair TertiaryPair;
    public EditKind Kind;
    public EditKind SecondaryKind;
    public Component Material;
    public TimeSlice Section;
    public SingleZoneState SingleZoneData;
    public StraightState StraightData;
    public CurvedState CurvedData;
    public KeyframeDrag DragData;

    /// <summary>
    /// Kind is Element and both Materials get the same itemKind, so only Value differs. For
    /// example, rotations 0.0 and 1.5 give a PrimaryPair with values 0.0 then 1.5.
    /// </summary>
    public ElementDescriptor(int id, int groupId, double firstRotation, double secondRotation, ItemKind itemKind)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.Element;
        Material first = new Material(itemKind);
        first.Value = firstRotation;
        Material second = new Material(itemKind);
        second.Value = secondRotation;
        PrimaryPair = new NodePair(first, second);
    }

    /// <summary>
    /// Arguments are read in a fixed, interleaved order. Rotations one and two fill PrimaryPair,
    /// then comes sizeX; rotations three and four fill SecondaryPair, then comes sizeY; rotations
    /// five and six fill TertiaryPair. All six Materials share itemKind.
    /// </summary>
    public ElementDescriptor(int id, int groupId,
                             double firstRotation, double secondRotation, int sizeX,
                             double thirdRotation, double fourthRotation, int sizeY,
                             double fifthRotation, double sixthRotation,
                             ItemKind itemKind)
    {
        Id = id;
        GroupId = groupId;
        SizeX = sizeX;
        SizeY = sizeY;
        Kind = EditKind.Element;
        Material first = new Material(itemKind);
        first.Value = firstRotation;
        Material second = new Material(itemKind);
        second.Value = secondRotation;
        Material third = new Material(itemKind);
        third.Value = thirdRotation;
        Material fourth = new Material(itemKind);
        fourth.Value = fourthRotation;
        Material fifth = new Material(itemKind);
        fifth.Value = fifthRotation;
        Material sixth = new Material(itemKind);
        sixth.Value = sixthRotation;
        PrimaryPair = new NodePair(first, second);
        SecondaryPair = new NodePair(third, fourth);
        TertiaryPair = new NodePair(fifth, sixth);
    }

    /// <summary>
    /// Works like the two-rotation element constructor, except that Kind comes from the caller.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId, double firstRotation, double secondRotation, ItemKind itemKind)
    {
        Id = id;
        GroupId = groupId;
        Kind = kind;
        Material first = new Material(itemKind);
        first.Value = firstRotation;
        Material second = new Material(itemKind);
        second.Value = secondRotation;
        PrimaryPair = new NodePair(first, second);
    }

    /// <summary>
    /// Each side of the pair is set from its own kind, rotation, shift, skew and style, so the two
    /// Materials can differ in all five; only PrimaryPair is filled.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId,
                             double firstRotation, double secondRotation,
                             double firstShift, double secondShift,
                             double firstSkew, double secondSkew,
                             ItemKind firstKind, ItemKind secondKind,
                             Alignment firstStyle, Alignment secondStyle)
    {
        Id = id;
        GroupId = groupId;
        Kind = kind;
        Material first = new Material(firstKind);
        first.Value = firstRotation;
        first.Shift = firstShift;
        first.Skew = firstSkew;
        first.Style = firstStyle;
        Material second = new Material(secondKind);
        second.Value = secondRotation;
        second.Shift = secondShift;
        second.Skew = secondSkew;
        second.Style = secondStyle;
        PrimaryPair = new NodePair(first, second);
    }

    /// <summary>
    /// One rotation is copied into both Materials, which differ only in kind.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId, double rotation, ItemKind firstKind, ItemKind secondKind)
    {
        Id = id;
        GroupId = groupId;
        Kind = kind;
        Material first = new Material(firstKind);
        first.Value = rotation;
        Material second = new Material(secondKind);
        second.Value = rotation;
        PrimaryPair = new NodePair(first, second);
    }

    /// <summary>
    /// Kind is set to Element whatever kind is passed. Each rotation goes into both Materials of
    /// its pair, the first with firstKind and the second with secondKind, so rotations 10, 20 and
    /// 30 give pairs (10, 10), (20, 20) and (30, 30).
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId,
                             double firstRotation, int sizeX,
                             double secondRotation, int sizeY,
                             double thirdRotation,
                             ItemKind firstKind, ItemKind secondKind)
    {
        Id = id;
        GroupId = groupId;
        SizeX = sizeX;
        SizeY = sizeY;
        Kind = EditKind.Element;
        Material first = new Material(firstKind);
        first.Value = firstRotation;
        Material second = new Material(secondKind);
        second.Value = firstRotation;
        Material third = new Material(firstKind);
        third.Value = secondRotation;
        Material fourth = new Material(secondKind);
        fourth.Value = secondRotation;
        Material fifth = new Material(firstKind);
        fifth.Value = thirdRotation;
        Material sixth = new Material(secondKind);
        sixth.Value = thirdRotation;
        PrimaryPair = new NodePair(first, second);
        SecondaryPair = new NodePair(third, fourth);
        TertiaryPair = new NodePair(fifth, sixth);
    }

    /// <summary>
    /// The component goes into the Material field rather than a Material pair, so every pair stays
    /// null.
    /// </summary>
    public ElementDescriptor(int id, int groupId, Component component)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.SectionAdded;
        Material = component;
    }

    /// <summary>
    /// The first argument goes to SecondaryKind; Kind is fixed to KeyframeAdded.
    /// </summary>
    public ElementDescriptor(EditKind secondaryKind, int id, int groupId, TimeSlice section)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.KeyframeAdded;
        SecondaryKind = secondaryKind;
        Section = section;
    }

    /// <summary>
    /// The kind argument is ignored; Kind is always SectionRemoved.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId, Component component)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.SectionRemoved;
        Material = component;
    }

    /// <summary>
    /// Only secondaryKind is kept; Kind is fixed to KeyframeRemoved.
    /// </summary>
    public ElementDescriptor(EditKind kind, EditKind secondaryKind, int id, int groupId, TimeSlice section)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.KeyframeRemoved;
        SecondaryKind = secondaryKind;
        Section = section;
    }

    /// <summary>
    /// The kind argument is ignored; this produces only a SectionKind marker with no payload.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.SectionKind;
    }

    /// <summary>
    /// GroupId is left at 0 here, as for single-zone, curved and drag records.
    /// </summary>
    public ElementDescriptor(int id, StraightState straight)
    {
        Kind = EditKind.Straight;
        Id = id;
        StraightData = straight;
    }

    public ElementDescriptor(int id, SingleZoneState singleZone)
    {
        Kind = EditKind.SingleZone;
        Id = id;
        SingleZoneData = singleZone;
    }

    public ElementDescriptor(int id, CurvedState curved)
    {
        Kind = EditKind.Curved;
        Id = id;
        CurvedData = curved;
    }

    /// <summary>
    /// The argument order differs from the keyframe constructors: here secondaryKind comes last.
    /// </summary>
    public ElementDescriptor(int id, KeyframeDrag drag, EditKind secondaryKind)
    {
        Id = id;
        Kind = EditKind.KeyframeDrag;
        DragData = drag;
        SecondaryKind = secondaryKind;
    }
}
