/// <summary>
/// Five swipe directions; None is the enum's default value.
/// </summary>
public enum SwipeDirection
{
    None,
    Up,
    Down,
    Left,
    Right
}
