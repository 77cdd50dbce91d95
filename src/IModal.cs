/// <summary>
/// Marks a screen that UIManager opens as a modal: the mask layer goes just below it and covers
/// everything underneath.
/// </summary>
public interface IModal
{
}
