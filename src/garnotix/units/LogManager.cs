/*
 * Writes log lines and runs typed commands, all through static state. Each level method passes its
 * arguments to write, which joins them after a "[level]" tag and sends the line to Unity's
 * Debug.Log; debug lines are dropped until openDebug is called. The static constructor registers
 * "help" before any other command can be added.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace garnotix.units
{
	/// <summary>
	/// The game's log: debug lines show only once openDebug is called. Commands registered with
	/// registCmd run from a typed line (runCmd); "help" lists them.
	/// </summary>
	public class LogManager
	{
		private static bool debugOpen = false;
		/// <summary>
		/// Looked up by the argument's exact runtime type, so a formatter added for a base type is
		/// not used for its subclasses.
		/// </summary>
		private static Dictionary<Type, Func<object, string>> specials = new Dictionary<Type, Func<object, string>>();
		private static Dictionary<string, Cmd> cmds = new Dictionary<string, Cmd>();

		static LogManager()
		{
			registCmd("help", delegate {
				foreach (Cmd c in cmds.Values)
					info(c.helpCmd + c.desc);
			}, "命令列表");
		}

		public static void openDebug()
		{
			debugOpen = true;
		}

		public static void addSpecial(Type type, Func<object, string> format)
		{
			specials[type] = format;
		}

		public static void registCmd(string name, Action<object[]> action, string desc)
		{
			Cmd c = new Cmd();
			c.cmd = name;
			c.action = action;
			c.desc = desc;
			// Registering a name again replaces the earlier command.
			cmds[name] = c;
		}

		/// <summary>
		/// Runs a typed line: its first word names the command, the rest are its arguments.
		/// </summary>
		public static bool runCmd(string line)
		{
			// For example, "  give  gold 5 " becomes ["give", "gold", "5"], and the command gets
			// the string arguments "gold" and "5"; a blank line gives no parts and returns false.
			string[] parts = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || !cmds.ContainsKey(parts[0]))
				return false;
			object[] args = new object[parts.Length - 1];
			Array.Copy(parts, 1, args, 0, args.Length);
			cmds[parts[0]].action(args);
			return true;
		}

		private static void write(string level, object[] args)
		{
			StringBuilder sb = new StringBuilder("[").Append(level).Append("]");
			// A call such as info(null) passes a null array, which is printed as one "null"
			// argument: "[info] null".
			foreach (object o in args ?? new object[] { null })
			{
				sb.Append(' ');
				Func<object, string> f;
				if (o == null)
					sb.Append("null");
				else if (specials.TryGetValue(o.GetType(), out f))
					sb.Append(f(o));
				else
					sb.Append(o);
			}
			UnityEngine.Debug.Log(sb.ToString());
		}

		public static void debug(params object[] args)
		{
			if (debugOpen)
				write("debug", args);
		}

		public static void info(params object[] args)
		{
			write("info", args);
		}

		public static void warn(params object[] args)
		{
			write("warn", args);
		}

		public static void error(params object[] args)
		{
			write("error", args);
		}

		public static void fail(params object[] args)
		{
			write("fail", args);
		}
	}
}
