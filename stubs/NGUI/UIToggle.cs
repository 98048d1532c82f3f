// Small working replacement for NGUI (not to be had here): a toggle keeps its state; a change
// sets UIToggle.current and runs onChange, and turning one of a group on turns the others of the
// group off, as NGUI toggles do. Before its Start the value only sets startsActive, which Start
// then applies (running onChange), also as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange is running, null otherwise.</summary>
	public static UIToggle current;

	/// <summary>Enabled toggles on active objects, which the groups are made of.</summary>
	private static readonly List<UIToggle> list = new List<UIToggle>();

	/// <summary>Toggles with the same non-zero group are exclusive: one of them is on.</summary>
	public int group;

	/// <summary>The state the toggle takes at its Start.</summary>
	public bool startsActive;

	/// <summary>What a change of value runs.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private bool mIsActive = true;
	private bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
				startsActive = value;
			else if (group == 0 || value)
				set(value);
		}
	}

	/// <summary>
	/// A touch on this toggle's object (see UICamera.click): an enabled toggle flips (a toggle
	/// of a group that is on stays on). Returns false when the touch could not reach it.
	/// </summary>
	public bool click()
	{
		return UICamera.click(gameObject);
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		set(startsActive);
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}

	private void set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state)
			return;
		if (group != 0 && state)
		{
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group && other != null)
					other.set(false);
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}
}
