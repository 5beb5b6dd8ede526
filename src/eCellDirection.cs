/// <summary>
/// Heading of a cell, cast from the heading angle in degrees.
/// </summary>
public enum eCellDirection
{
    eNorth = 0
};
