// Small working replacement for NGUI (not to be had here): the one helper the game asks for.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Whether files can be read and written: everywhere but the web player.</summary>
	public static bool fileAccess
	{
		get { return Application.platform != RuntimePlatform.WindowsWebPlayer; }
	}
}
