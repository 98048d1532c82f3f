// Small working replacement for NGUI (not to be had here): a scroll view keeps the reset
// position it is given; scrolling does nothing.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Where ResetPosition puts the content (0,0 is the top left).</summary>
	public Vector2 relativePositionOnReset = Vector2.zero;

	/// <summary>NGUI scrolls the content back to its start; nothing is drawn here.</summary>
	public void ResetPosition()
	{
	}
}
