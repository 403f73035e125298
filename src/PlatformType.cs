/// <summary>
/// Four platform kinds numbered 0 to 3; an unset PlatformType is normal.
/// </summary>
public enum PlatformType
{
    normal = 0,
    falling = 1,
    UpDown = 2,
    leftRight = 3,
}
