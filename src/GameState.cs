/// <summary>
/// The phases of a run; Host prints the current one as state.
/// </summary>
public enum GameState
{
    BeforeStart,
    inProgress,
    Shop,
    Pause,
    Continue,
    GameOver
}
