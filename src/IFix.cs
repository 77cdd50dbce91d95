/// <summary>
/// Marks a screen whose position UIManager leaves as it is, instead of shifting it down for a root
/// taller than 640.
/// </summary>
public interface IFix
{
}
