/// <summary>
/// Marks a screen that UIManager moves under the Forward anchor and its UIForward layer, so it is
/// drawn above the normal screens.
/// </summary>
public interface IForward
{
}
