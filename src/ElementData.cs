using System;

/// <summary>
/// Start and End stay at the ItemKind default when the parameterless constructor is used.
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
/// Holds references as given; the Material objects are shared, not copied.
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
/// Size and Endpoints are created at declaration, so both constructors can write their fields
/// directly.
/// </summary>
public sealed class ElementSpec
{
    public Point2D Size = new Point2D();
    public EndpointPair Endpoints = new EndpointPair();
    /// <summary>
    /// A single kind is used for both ends, giving a symmetric element.
    /// </summary>
    public ElementSpec(double sizeX, double sizeY, ItemKind kind)
    {
        Size.Initial = sizeX;
        Size.Final = sizeY;
        Endpoints.Start = kind;
        Endpoints.End = kind;
    }
    /// <summary>
    /// One size sets both axes, so the element is square.
    /// </summary>
    public ElementSpec(double size, ItemKind start, ItemKind end)
    {
        Size.Initial = size;
        Size.Final = size;
        Endpoints.Start = start;
        Endpoints.End = end;
    }
}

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
/// The three ranges and the links are always created by the constructor, so none of them is null
/// after construction.
/// </summary>
public sealed class ConnectorSet
{
    public Point2D Origin;
    public NodePair FirstRange;
    public NodePair SecondRange;
    public NodePair ThirdRange;
    public LinkPair Links;
    public ConnectorSet(double x, double y,
                        Material firstFrom, Material firstTo,
                        Material secondFrom, Material secondTo,
                        Material thirdFrom, Material thirdTo,
                        Toggle primary, Toggle secondary)
    {
        Origin = new Point2D(x, y);
        FirstRange = new NodePair(firstFrom, firstTo);
        SecondRange = new NodePair(secondFrom, secondTo);
        ThirdRange = new NodePair(thirdFrom, thirdTo);
        Links = new LinkPair(primary, secondary);
    }
}

public sealed class SampleRecord
{
    public Point2D Position;
    public NodePair Bounds;
    public BoundaryFlags Flags;
    public Point2D Velocity;
    /// <summary>
    /// Internal, so only this assembly can create probe records; the positional argument order x,
    /// y, vx, vy must match callers.
    /// </summary>
    internal SampleRecord(double x, double y, double vx, double vy,
                          bool startFixed, bool endFixed,
                          Material first, Material second)
    {
        Position = new Point2D(x, y);
        Velocity = new Point2D(vx, vy);
        Flags = new BoundaryFlags(startFixed, endFixed);
        Bounds = new NodePair(first, second);
    }
}

public sealed class SimulationParams
{
    public Point2D Origin;
    public Point2D Extent;
    public Point2D Offset;
    public Point2D Scale;
    public Point2D Bias;
    public BoundaryFlags Options;
    public Point2D Tolerance;
    public EndpointPair PrimaryPair;
    public EndpointPair SecondaryPair;
    public NodePair Nodes;
    /// <summary>
    /// The argument order is strictly pairwise by field, X before Y; swapping adjacent doubles
    /// compiles silently.
    /// </summary>
    public SimulationParams(double originX, double originY,
                            double extentX, double extentY,
                            double offsetX, double offsetY,
                            double scaleX, double scaleY,
                            double biasX, double biasY,
                            double toleranceX, double toleranceY,
                            bool startFixed, bool endFixed,
                            ItemKind primaryStart, ItemKind primaryEnd,
                            ItemKind secondaryStart, ItemKind secondaryEnd,
                            Material firstNode, Material secondNode)
    {
        Origin = new Point2D(originX, originY);
        Extent = new Point2D(extentX, extentY);
        Offset = new Point2D(offsetX, offsetY);
        Scale = new Point2D(scaleX, scaleY);
        Bias = new Point2D(biasX, biasY);
        Options = new BoundaryFlags(startFixed, endFixed);
        Tolerance = new Point2D(toleranceX, toleranceY);
        PrimaryPair = new EndpointPair(primaryStart, primaryEnd);
        SecondaryPair = new EndpointPair(secondaryStart, secondaryEnd);
        Nodes = new NodePair(firstNode, secondNode);
    }
}

public sealed class GridSpec
{
    public int Rows;
    public int Columns;
    public Point2D MinCorner;
    public Point2D MaxCorner;
    /// <summary>
    /// Rows and Columns are not checked; zero or negative values pass through unchanged.
    /// </summary>
    public GridSpec(int rows, int columns, double minX, double minY, double maxX, double maxY)
    {
        Rows = rows;
        Columns = columns;
        MinCorner = new Point2D(minX, minY);
        MaxCorner = new Point2D(maxX, maxY);
    }
}

/// <summary>
/// Which fields are filled depends on the constructor used, and Kind tells readers which ones to
/// expect. Unused pairs and payloads stay null, and SizeX and SizeY stay 0.
/// </summary>
public sealed class ElementDescriptor
{
    public int Id;
    public int GroupId;
    public int SizeX;
    public int SizeY;
    public NodePair PrimaryPair;
    public NodePair SecondaryPair;
    public NodePair TertiaryPair;
    public EditKind Kind;
    public EditKind SecondaryKind;
    public Component Material;
    public TimeSlice Section;
    public ConnectorSet SetData;
    public SampleRecord ProbeData;
    public SimulationParams ParamData;
    public GridSpec GridData;

    /// <summary>
    /// Two Material objects are always created, one per end and both of the same itemKind, so
    /// editing one never affects the other.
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
    /// Six separate Materials with their own rotations fill all three pairs, so readers of this
    /// descriptor may use SecondaryPair and TertiaryPair.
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
    /// Same as the first constructor, but the caller chooses Kind.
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
    /// Each end gets its own kind, shift, skew and style, but only PrimaryPair is set.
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
    /// Both ends share one rotation but may differ in kind.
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
    /// The kind argument is ignored; Kind is always Element. Each pair alternates firstKind and
    /// secondKind, and both members of a pair share one rotation.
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
    /// The Material field holds a Component here, not a Material pair.
    /// </summary>
    public ElementDescriptor(int id, int groupId, Component component)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.Component;
        Material = component;
    }

    /// <summary>
    /// The first argument goes to SecondaryKind; Kind is fixed to Section.
    /// </summary>
    public ElementDescriptor(EditKind secondaryKind, int id, int groupId, TimeSlice section)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.Section;
        SecondaryKind = secondaryKind;
        Section = section;
    }

    /// <summary>
    /// The kind argument is ignored; Kind is always ComponentChange.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId, Component component)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.ComponentChange;
        Material = component;
    }

    /// <summary>
    /// Only secondaryKind is kept; Kind is fixed to SectionChange.
    /// </summary>
    public ElementDescriptor(EditKind kind, EditKind secondaryKind, int id, int groupId, TimeSlice section)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.SectionChange;
        SecondaryKind = secondaryKind;
        Section = section;
    }

    /// <summary>
    /// The kind argument is ignored; this produces only a Refresh marker with no payload.
    /// </summary>
    public ElementDescriptor(EditKind kind, int id, int groupId)
    {
        Id = id;
        GroupId = groupId;
        Kind = EditKind.Refresh;
    }

    /// <summary>
    /// GroupId is left at 0 for probes, and also for connector sets, parameters and grids.
    /// </summary>
    public ElementDescriptor(int id, SampleRecord probe)
    {
        Kind = EditKind.Probe;
        Id = id;
        ProbeData = probe;
    }

    public ElementDescriptor(int id, ConnectorSet set)
    {
        Kind = EditKind.ConnectorSet;
        Id = id;
        SetData = set;
    }

    public ElementDescriptor(int id, SimulationParams parameters)
    {
        Kind = EditKind.Parameters;
        Id = id;
        ParamData = parameters;
    }

    /// <summary>
    /// The argument order differs from the Section constructors: here secondaryKind comes last.
    /// </summary>
    public ElementDescriptor(int id, GridSpec grid, EditKind secondaryKind)
    {
        Id = id;
        Kind = EditKind.Grid;
        GridData = grid;
        SecondaryKind = secondaryKind;
    }
}
