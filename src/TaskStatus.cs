/// <summary>
/// Task progress states numbered from ACCEPTED = 0 to FINISHED = 4, so a default value reads as
/// ACCEPTED.
/// </summary>
public enum TaskStatus
{
    ACCEPTED,
    OPENED,
    ACCOMPLISHED,
    EARNED,
    FINISHED
}
