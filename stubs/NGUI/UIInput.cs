// Small working replacement for NGUI (not to be had here): an input keeps its text; a change of
// value runs onChange, and submit() (the Enter key; the host calls it after typing) runs
// onSubmit. There is no keyboard and nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	private string mValue = "";
	private GameObject mSelectOnTab;

	/// <summary>What a change of value runs.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>What submit() runs.</summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	/// <summary>
	/// The text. Setting a different text (by the game or by the host typing) runs onChange.
	/// null is kept as "".
	/// </summary>
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null)
				value = "";
			if (mValue == value)
				return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>
	/// The object that Tab moves the focus to. A property, so the engine stand-in's filling of
	/// public fields leaves it as the game sets it.
	/// </summary>
	public GameObject selectOnTab
	{
		get { return mSelectOnTab; }
		set { mSelectOnTab = value; }
	}

	/// <summary>Enter pressed in the input: runs onSubmit when the input is active.</summary>
	public void submit()
	{
		if (gameObject == null || !gameObject.activeInHierarchy || !enabled)
			return;
		EventDelegate.Execute(onSubmit);
	}
}
