/// <summary>
/// Two panel states; Open is zero, so an unset PanelState reads as Open.
/// </summary>
public enum PanelState
{
    Open = 0,
    Closed = 1
}
