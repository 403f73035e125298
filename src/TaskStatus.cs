/// <summary>
/// Three task states; Pending is the enum's default value.
/// </summary>
public enum TaskStatus
{
    Pending,
    InProgress,
    Done
}
