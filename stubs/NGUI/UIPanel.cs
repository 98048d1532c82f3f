// Small working replacement for NGUI (not to be had here): a panel keeps its alpha and its clip
// region. Clipping and drawing do nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	private float mAlpha = 1f;
	private Vector4 mClipRegion;

	/// <summary>0 to 1, clamped as NGUI clamps it.</summary>
	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	/// <summary>Centre x, y and size x, y of the clipped area.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRegion; }
		set { mClipRegion = value; }
	}

	/// <summary>NGUI's older name for baseClipRegion: the same value.</summary>
	public Vector4 clipRange
	{
		get { return baseClipRegion; }
		set { baseClipRegion = value; }
	}
}
