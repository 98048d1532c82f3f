// Small working replacement for NGUI (not to be had here): a scroll bar is a slider (as in NGUI)
// whose value, 0 to 1, is the scrolled position. Nothing is drawn.
public class UIScrollBar : UISlider
{
}
