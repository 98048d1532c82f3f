using System;
using garnotix.units;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// A typed line: a UI action as a touch would do it, or one of the game's commands.
	/// </summary>
	public static class Ui
	{
		/// <summary>
		/// Runs one line; gives the seconds to wait before the next one.
		/// </summary>
		public static float run(string line)
		{
			if (line.Length == 0)
				return 0;
			string[] parts = line.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			switch (parts[0])
			{
				case "wait":
					return parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
				case "quit":
					Application.Quit();
					return 0;
			}
			if (!LogManager.runCmd(line))
				Console.WriteLine("unknown: " + line + " (help lists the game's commands)");
			return 0;
		}
	}
}
