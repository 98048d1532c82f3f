// Small working replacement for NGUI (not to be had here): a texture widget keeps the texture
// it is given. Nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	private Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
