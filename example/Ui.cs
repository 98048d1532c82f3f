using System;
using System.Collections.Generic;
using System.Globalization;
using garnotix.units;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// A typed line: a UI action as a touch would do it, or one of the game's commands.
	/// </summary>
	public static class Ui
	{
		public const string help = "click PATH | type PATH TEXT | submit PATH | key escape|home|enter | show | wait SECONDS | quit";

		/// <summary>
		/// Runs one line; gives the seconds to wait before the next one.
		/// </summary>
		public static float run(string line)
		{
			if (line.Length == 0)
				return 0;
			string[] parts = line.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string arg = parts.Length > 1 ? parts[1] : string.Empty;
			switch (parts[0])
			{
				case "wait":
					return parts.Length > 1 ? float.Parse(arg, CultureInfo.InvariantCulture) : 1f;
				case "quit":
					Application.Quit();
					return 0;
				case "show":
					show();
					return 0;
				case "click":
					if (!click(arg))
						Console.WriteLine("cannot touch " + arg);
					return 0.2f;
				case "type":
				case "submit":
					UIInput input = find<UIInput>(arg);
					if (input == null)
						Console.WriteLine("no input " + arg);
					else if (parts[0] == "type")
						input.value = parts.Length > 2 ? parts[2] : string.Empty;
					else
						input.submit();
					return 0.2f;
				case "key":
					Input.press(arg == "escape" ? KeyCode.Escape : arg == "home" ? KeyCode.Home : KeyCode.Return);
					return 0.2f;
			}
			if (!LogManager.runCmd(line))
				Console.WriteLine("unknown: " + line + "\n  " + help + "\n  help lists the game's commands");
			return 0;
		}

		/// <summary>
		/// A touch on the object at the path (its last names, "panel/button").
		/// </summary>
		public static bool click(string path)
		{
			return UICamera.click(GameObject.Find(path));
		}

		public static T find<T>(string path) where T : Component
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		public static string pathOf(Transform t)
		{
			return t.parent == null ? t.name : pathOf(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// The active widgets with their text, one a line.
		/// </summary>
		public static List<string> widgets()
		{
			List<string> list = new List<string>();
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
			{
				Component c = (Component)o;
				string text = null;
				if (c is UILabel)
					text = "label \"" + ((UILabel)c).text + "\"";
				else if (c is UIInput)
					text = "input \"" + ((UIInput)c).value + "\"";
				else if (c is UIToggle)
					text = "toggle " + ((UIToggle)c).value;
				else if (c is UIButton)
					text = "button" + (((UIButton)c).isEnabled ? string.Empty : " (off)");
				if (text != null)
					list.Add(pathOf(c.transform) + "  " + text);
			}
			list.Sort(StringComparer.Ordinal);
			return list;
		}

		static void show()
		{
			foreach (string w in widgets())
				Console.WriteLine("  " + w);
		}
	}
}
