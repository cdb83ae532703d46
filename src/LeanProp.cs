/// <summary>
/// Names the targetable properties: world and local position, each world or local axis, scale and
/// color.
/// </summary>
public enum LeanProp
{
    position,
    localPosition,
    x,
    y,
    z,
    localX,
    localY,
    localZ,
    scale,
    color
}
