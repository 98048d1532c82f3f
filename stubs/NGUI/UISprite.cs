// Small working replacement for NGUI (not to be had here): a sprite keeps its atlas, sprite
// name and fill amount. Nothing is drawn.
public class UISprite : UIWidget
{
	private UIAtlas mAtlas;
	private string mSpriteName = "";
	private float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	/// <summary>0 to 1, clamped as NGUI clamps it.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
