// Small working replacement for NGUI (not to be had here): a dragged object moves by the drag's
// delta, as NGUI's UIDragObject moves its target. Nothing is drawn.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	void OnDrag(Vector2 delta)
	{
		transform.localPosition += new Vector3(delta.x, delta.y, 0);
	}
}
