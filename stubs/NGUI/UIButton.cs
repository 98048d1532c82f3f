// Small working replacement for NGUI (not to be had here): a click on an enabled button sets
// UIButton.current and runs its onClick list. Colours and tweening of states do nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick is running, null otherwise.</summary>
	public static UIButton current;

	/// <summary>What a click runs.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// As in NGUI: a button is enabled when the component is and its box collider (if any) is.
	/// Setting it switches the collider, or the component itself when there is no collider.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			BoxCollider col = GetComponent<BoxCollider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value)
				return;
			BoxCollider col = GetComponent<BoxCollider>();
			if (col != null)
				col.enabled = value;
			else
				enabled = value;
		}
	}

	/// <summary>
	/// A touch on this button's object (see UICamera.click): the button runs onClick when it is
	/// enabled, and any other script on the object gets the click too. Returns false when the
	/// touch could not reach it (object inactive or collider off).
	/// </summary>
	public bool click()
	{
		return UICamera.click(gameObject);
	}

	/// <summary>The message a touch sends (as NGUI's UICamera does).</summary>
	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}
