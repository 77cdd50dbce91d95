/// <summary>
/// Marks a screen that opens without a transition effect. Only a marker: nothing reads it.
/// </summary>
public interface ITransitionNone
{
}
