using System;

namespace garnotix.units
{
	/// <summary>
	/// A game event: its type, who sent it and its arguments.
	/// </summary>
	public class Message
	{
		public string type;
		public object source;
		public object[] args;

		public Message()
		{
		}
	}
}
