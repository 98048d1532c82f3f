// Small working replacement for NGUI (not to be had here): a widget keeps its colour, alpha,
// size, depth and pivot as they are set. Layout and drawing do nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	private Color mColor = Color.white;
	private Pivot mPivot = Pivot.Center;
	private int mWidth = 100;
	private int mHeight = 100;
	private int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>The colour's alpha, as NGUI keeps it.</summary>
	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Width and height, as NGUI gives them.</summary>
	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>NGUI fits the box collider to the widget; here there is nothing to fit.</summary>
	public void ResizeCollider()
	{
	}
}
