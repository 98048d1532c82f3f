// Small working replacement for NGUI (not to be had here): keeps the selected object, and
// delivers a touch, a double touch or a drag to an object the way NGUI's UICamera does (OnPress,
// then OnClick, OnDoubleClick or OnDrag, sent to every script on it), which is how the host and
// the tests click and drag.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static GameObject mSelected;

	/// <summary>The object that has the focus (an input being typed into, for instance).</summary>
	public static GameObject selectedObject
	{
		get { return mSelected != null ? mSelected : null; }
		set { mSelected = value; }
	}

	/// <summary>
	/// A touch (press and release) on the object. As with NGUI, only an active object whose
	/// box collider (if it has one) is enabled can be touched. The object becomes the selected
	/// one and gets OnPress(true), OnPress(false) and OnClick, to all of its scripts: UIButton
	/// runs its onClick, UIToggle flips, UIButtonMessage sends its message, and the game's own
	/// OnClick/OnPress handlers run. Returns false when the touch could not reach it.
	/// </summary>
	public static bool click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		BoxCollider col = go.GetComponent<BoxCollider>();
		if (col != null && !col.enabled)
			return false;
		selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (go == null || !go.activeInHierarchy)
			return true;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go == null || !go.activeInHierarchy)
			return true;
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// Two touches on the object, the second also sending OnDoubleClick, as NGUI does.
	/// </summary>
	public static bool doubleClick(GameObject go)
	{
		if (!click(go) || !click(go))
			return false;
		go.SendMessage("OnDoubleClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// A drag of the object by delta: OnPress(true), OnDrag(delta), then OnPress(false) where it
	/// was let go. False when the touch could not reach it.
	/// </summary>
	public static bool drag(GameObject go, Vector2 delta)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
