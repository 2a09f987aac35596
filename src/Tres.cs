using System;

public enum ItemKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7,
    Kind8,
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
    Low,
    Normal,
    High,
    Critical
}

public enum Alignment
{
    Start,
    Center,
    End,
    Stretch
}

/// <summary>
/// Edges are stored as four coordinates, so width is Right minus Left; nothing here enforces Right
/// &gt;= Left.
/// </summary>
public struct Bounds
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}
