// Stand-in for NGUI's UIScrollBar: the bar beside a scrolled list; the list fades it through alpha.
public class UIScrollBar : UISlider
{
}
