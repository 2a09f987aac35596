using System;

public enum ItemKind
{
    Constant,
    Linear,
    Cubic,
    Quintic,
    Arctangent,
    QuadraticBump,
    CubicBump,
    Sinusoidal,
    Transcendental,
    Kind9
}

[Serializable]
public enum Toggle
{
    Off,
    On
}

[Serializable]
public enum Priority
{
    nodePressure,
    nodeForce,
    bar,
    curveBar
}

public enum Alignment
{
    Quintic,
    Bump,
    Sinusoidal,
    Mixed
}

/// <summary>
/// The frame widths, in pixels, that DwmExtendFrameIntoClientArea takes; a negative width extends
/// the frame over the whole window.
/// </summary>
public struct Margins
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}

public enum EditKind
{
    Element,
    First,
    Second,
    Third,
    SectionAdded,
    SectionRemoved,
    KeyframeAdded,
    KeyframeRemoved,
    SectionKind,
    SingleZone,
    Straight,
    Curved,
    KeyframeDrag
}

public enum CurveKind
{
    First,
    Second,
    Third
}

public enum CameraView
{
    Perspective,
    Side,
    Front,
    Top
}
