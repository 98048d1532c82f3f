/*
 * An event message carries a chain of listener targets, newest first. find walks the prev links
 * looking for an object, and stop halts further dispatch.
 */
using System;

namespace garnotix.units
{
	public class EventMessage : Message
	{

		public bool stop = false;
		public TouchTarget target;

		public EventMessage()
			: base()
		{

		}

		public bool find(object obj)
		{
			TouchTarget temp = target;
			while (temp != null)
			{
				if (obj.Equals(temp.taget))
				{
					return true;
				}
				temp = temp.prev;
			}
			return false;
		}
	}

	public class TouchTarget
	{
		public TouchTarget prev;
		public object taget;

		public TouchTarget()
		{
		}
	}
}
