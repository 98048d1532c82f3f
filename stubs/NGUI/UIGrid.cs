// Small working replacement for NGUI (not to be had here): a grid lays out nothing;
// repositionNow is cleared on the next Update, when NGUI would lay the children out.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>Asks for a Reposition on the next Update.</summary>
	public bool repositionNow;

	/// <summary>NGUI places the children in rows and columns; nothing is drawn here.</summary>
	public void Reposition()
	{
		repositionNow = false;
	}

	void Update()
	{
		if (repositionNow)
			Reposition();
	}
}
