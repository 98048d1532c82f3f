/*
 * Turns one typed line into a UI action or, failing that, a game command, and returns how long the
 * frame loop in Program waits before taking the next line. UI actions go through UICamera,
 * UIInput, Input or PurchaseManager. Targets are found by scene path through at, falling back to
 * labelled. The same lookups back widgets, which lists every labelled, input, toggle, draggable or
 * button component with its path, sorted.
 */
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
		public const string help = "click PATH | dclick PATH | drag PATH TO | type PATH TEXT | submit PATH | key escape|home|enter | show | alipay SUBJECT BODY PRICE PRODUCTID | wait SECONDS | quit";

		/// <summary>
		/// Runs one line; gives the seconds to wait before the next one.
		/// </summary>
		public static float run(string line)
		{
			if (line.Length == 0)
				return 0;
			// At most three parts, so with "type PATH TEXT" any spaces inside TEXT stay in
			// parts[2]; repeated spaces between words are dropped.
			string[] parts = line.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string arg = parts.Length > 1 ? parts[1] : string.Empty;
			switch (parts[0])
			{
				case "wait":
					// A bare "wait" pauses one second; "wait 2.5" pauses 2.5, always read with a
					// dot as the decimal mark.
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
					// Each UI action returns 0.2 so the next typed line is taken only after that
					// much frame time has passed.
					return 0.2f;
				case "dclick":
					if (!UICamera.doubleClick(at(arg)))
						Console.WriteLine("cannot touch " + arg);
					return 0.2f;
				case "drag":
					// The drag offset is the world-space distance from the source to the target,
					// so the object is dragged onto the target's position.
					GameObject from = at(arg), to = parts.Length > 2 ? at(parts[2]) : null;
					if (from == null || to == null || !UICamera.drag(from, to.transform.position - from.transform.position))
						Console.WriteLine("cannot drag " + line.Substring(5));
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
					// Any argument other than "escape" or "home" presses Return.
					Input.press(arg == "escape" ? KeyCode.Escape : arg == "home" ? KeyCode.Home : KeyCode.Return);
					return 0.2f;
				case "alipay":
					// Split without a limit, so the command must be exactly five words and the
					// subject and body cannot hold spaces.
					string[] pay = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (pay.Length == 5)
						PurchaseManager.PurchaseProductAlipay(pay[1], pay[2], pay[3], pay[4]);
					else
						Console.WriteLine("alipay SUBJECT BODY PRICE PRODUCTID");
					return 0.2f;
			}
			// Any other first word goes to the game's command runner; only a false from it counts
			// as unknown.
			if (!LogManager.runCmd(line))
				Console.WriteLine("unknown: " + line + "\n  " + help + "\n  help lists the game's commands");
			return 0;
		}

		/// <summary>
		/// A touch on the object at the path (its last names, "panel/button"), else on the
		/// active button whose label or icon says it.
		/// </summary>
		public static bool click(string path)
		{
			return UICamera.click(at(path));
		}

		public static GameObject at(string path)
		{
			// An exact scene path wins; only when Find gives nothing is the text matched against
			// button labels and icons.
			return GameObject.Find(path) ?? labelled(path);
		}

		/// <summary>The active button whose label (a label under it) or icon (its sprite) says text.</summary>
		public static GameObject labelled(string text)
		{
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)))
			{
				UIWidget w = (UIWidget)o;
				// A matching label counts only when its direct parent has a UIButton, and the
				// parent is returned. A matching sprite needs the UIButton on its own object. The
				// first hit in search order wins.
				if (w is UILabel && ((UILabel)w).text == text && w.transform.parent != null && w.transform.parent.GetComponent<UIButton>() != null)
					return w.transform.parent.gameObject;
				if (w is UISprite && ((UISprite)w).spriteName == text && w.GetComponent<UIButton>() != null)
					return w.gameObject;
			}
			return null;
		}

		public static T find<T>(string path) where T : Component
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		public static string pathOf(Transform t)
		{
			// Joins the names from the root down, e.g. a button under "Panel" under "UI Root"
			// gives "UI Root/Panel/Button".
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
				else if (c is UIDragObject)
					text = "draggable at " + c.transform.localPosition;
				else if (c is UIButton)
				{
					UISprite icon = c.GetComponent<UISprite>();
					// Gives e.g. "button [icon] (off)": the sprite name appears only when it is
					// non-empty, and "(off)" only when the button is disabled.
					text = "button" + (icon != null && icon.spriteName != string.Empty ? " [" + icon.spriteName + "]" : string.Empty) + (((UIButton)c).isEnabled ? string.Empty : " (off)");
				}
				if (text != null)
					list.Add(pathOf(c.transform) + "  " + text);
			}
			// An ordinal sort gives the same order whatever the machine's culture.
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
