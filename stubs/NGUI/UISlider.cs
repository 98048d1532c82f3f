// Small working replacement for NGUI (not to be had here): a slider (and a progress bar) keeps
// its value between 0 and 1. Nothing is drawn.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	private float mValue = 1f;

	/// <summary>0 to 1, clamped as NGUI clamps it.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
