// Small working replacement for NGUI (not to be had here): a text list keeps the lines added to
// it (the last paragraphHistory of them) and shows them, one per line, in its label.
using System.Collections.Generic;

public class UITextList : UnityEngine.MonoBehaviour
{
	private List<string> mLines = new List<string>();
	private UILabel mLabel;

	/// <summary>How many lines are kept.</summary>
	public int paragraphHistory = 100;

	/// <summary>The label the lines are shown in: the one on this object (or below it) unless set.</summary>
	public UILabel textLabel
	{
		get
		{
			if (mLabel == null)
				mLabel = GetComponentInChildren<UILabel>();
			return mLabel;
		}
		set { mLabel = value; }
	}

	/// <summary>The lines kept, oldest first.</summary>
	public IList<string> lines
	{
		get { return mLines.AsReadOnly(); }
	}

	public void Add(string text)
	{
		mLines.Add(text ?? "");
		while (mLines.Count > paragraphHistory && mLines.Count > 0)
			mLines.RemoveAt(0);
		show();
	}

	public void Clear()
	{
		mLines.Clear();
		show();
	}

	private void show()
	{
		UILabel label = textLabel;
		if (label != null)
			label.text = string.Join("\n", mLines);
	}
}
