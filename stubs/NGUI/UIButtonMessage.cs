// Small working replacement for NGUI (not to be had here): on a click (or a double click, as its
// trigger says), sends functionName to the target object (its own object when no target is set),
// with the clicked object as argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnDoubleClick
	}

	private GameObject mTarget;

	/// <summary>The touch that sends the message.</summary>
	public Trigger trigger = Trigger.OnClick;

	/// <summary>Name of the method called on the target's scripts.</summary>
	public string functionName;

	/// <summary>A property, so the engine stand-in's filling of public fields leaves it null (null means its own object).</summary>
	public GameObject target
	{
		get { return mTarget; }
		set { mTarget = value; }
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
			send();
	}

	private void send()
	{
		if (string.IsNullOrEmpty(functionName))
			return;
		GameObject go = mTarget != null ? mTarget : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
