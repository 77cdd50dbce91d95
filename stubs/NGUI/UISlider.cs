// Stand-in for NGUI's UISlider: a progress bar a player can drag (here only its value is set).
public class UISlider : UIProgressBar
{
}
