/// <summary>
/// A task's state (ConfigTask.taskStauts).
/// </summary>
public enum TaskState
{
    Accepted = 1,
    Completed = 2,
    Finished = 3,
}
