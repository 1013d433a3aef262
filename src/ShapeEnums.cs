using System;

/// <summary>
/// Colours that a shape can have
/// </summary>
[Serializable]
public enum ShapeColor
{
    /// <summary>
    /// Values start at 1, so a default of 0 is not a valid colour.
    /// </summary>
    Red = 1,
    Pink = 2,
    Orange = 3,
    Yellow = 4,
    Purple = 5,
    Green = 6,
    Blue = 7,
    Black = 8,
    White = 9,
    Brown = 10,
}

/// <summary>
/// Kinds of shapes
/// </summary>
[Serializable]
public enum Shapes
{
    /// <summary>
    /// Values start at 1, so a default of 0 is not a valid shape.
    /// </summary>
    Circle = 1,
    Rectangle = 2,
    Square = 3,
    Hexagon = 4,
    Triangle = 5,
    Pentagon = 6,
    Cube = 7,
    Rhombus = 8,
    Parallelogram = 9,
}
