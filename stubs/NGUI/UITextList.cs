// Small working replacement for NGUI (not to be had here): a text list keeps the lines added to
// it (the last paragraphHistory of them) and shows them, one per line, in its label.
using System.Collections.Generic;

public class UITextList : UnityEngine.MonoBehaviour
{
	private List<string> mLines = new List<string>();
	private UILabel mLabel;
	private OwnLists mOwn;

	public UITextList()
	{
		mOwn = new OwnLists(this);
	}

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
		get { return own().AsReadOnly(); }
	}

	public void Add(string text)
	{
		own().Add(text ?? "");
		while (mLines.Count > paragraphHistory && mLines.Count > 0)
			mLines.RemoveAt(0);
		show();
	}

	public void Clear()
	{
		own().Clear();
		show();
	}

	private List<string> own()
	{
		if (OwnLists.isCopy(ref mOwn, this))
			mLines = new List<string>(mLines);
		return mLines;
	}

	private void show()
	{
		UILabel label = textLabel;
		if (label != null)
			label.text = string.Join("\n", mLines);
	}
}
