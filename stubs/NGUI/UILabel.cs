// Small working replacement for NGUI (not to be had here): a label keeps its text (NGUI colour
// markup such as "[ff0000]…[-]" stays in it as set). Nothing is drawn.
public class UILabel : UIWidget
{
	private string mText = "";

	/// <summary>The text as set; null is kept as "", as NGUI does.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
