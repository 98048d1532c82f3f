using System;
using System.Globalization;
using garnotix.units;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// --touch: the phone keyboard and the shake through TouchManager, printed as they arrive.
	/// </summary>
	public static class Touch
	{
		public static void start()
		{
			TouchManager.startInput(s => Console.WriteLine("[touch] change: " + s), s => Console.WriteLine("[touch] submit: " + s));
			TouchManager.listenShake = true;
			TouchManager.addEventListener(EventMessageType.onShake, () => Console.WriteLine("[touch] shake"));
		}

		/// <summary>
		/// "touch TEXT" types into the open keyboard, "touch-enter" presses its Done, "shake X Y Z"
		/// gives a new acceleration for one frame; false for any other line.
		/// </summary>
		public static bool run(string line)
		{
			string[] parts = line.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = parts.Length > 1 ? parts[1] : string.Empty;
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
			switch (parts.Length > 0 ? parts[0] : string.Empty)
			{
				case "touch":
				case "touch-enter":
					if (keyboard == null || !keyboard.active)
						Console.WriteLine("no keyboard");
					else if (parts[0] == "touch")
						keyboard.text = arg;
					else
						keyboard.done = true;
					return true;
				case "shake":
					float[] v = Array.ConvertAll(arg.Split(' '), s => float.Parse(s, CultureInfo.InvariantCulture));
					Input.acceleration = new Vector3(v[0], v[1], v[2]);
					Input.accelerationEventCount = 1;
					return true;
			}
			return false;
		}
	}
}
