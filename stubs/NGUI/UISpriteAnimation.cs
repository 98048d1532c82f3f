// Small working replacement for NGUI (not to be had here): a sprite animation only knows
// whether it is playing; frames are not stepped.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	private bool mActive = true;

	public bool isPlaying
	{
		get { return mActive; }
	}

	/// <summary>Starts the animation again from its first frame.</summary>
	public void Reset()
	{
		mActive = true;
	}
}
