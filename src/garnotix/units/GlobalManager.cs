using System;
using System.Collections.Generic;
using UnityEngine;

namespace garnotix.units
{
	/// <summary>
	/// A list of handlers run together, such as the frame update or the quit.
	/// </summary>
	public class EventAction
	{
		private List<Action> list = new List<Action>();

		public void addEvent(Action a)
		{
			if (!list.Contains(a))
				list.Add(a);
		}

		public void removeEvent(Action a)
		{
			list.Remove(a);
		}

		public void invoke()
		{
			foreach (Action a in list.ToArray())
				a();
		}
	}

	/// <summary>
	/// The global object that lives across scenes: it runs update each frame (deltaTime in
	/// milliseconds), the intervals and timeouts, and onQuit when the game quits.
	/// </summary>
	public class GlobalManager : MonoBehaviour
	{
		class Interval
		{
			public Delegate fn;
			public long every;
			public long left;
			public int times;
			public int count;
		}

		public static readonly EventAction update = new EventAction();
		public static readonly EventAction onQuit = new EventAction();
		public static long deltaTime;

		private static GameObject _globalObject;
		private static List<Interval> intervals = new List<Interval>();

		public static GameObject globalObject
		{
			get
			{
				if (_globalObject == null)
				{
					_globalObject = new GameObject("GlobalObject");
					DontDestroyOnLoad(_globalObject);
					_globalObject.AddComponent<GlobalManager>();
				}
				return _globalObject;
			}
		}

		/// <summary>
		/// Calls fn every ms milliseconds with the number of calls so far, times times.
		/// </summary>
		public static void setInterval(Action<int> fn, int ms, int times)
		{
			add(fn, ms, times);
		}

		public static void setTimeout(Action fn, int ms)
		{
			if (fn != null)
				add(fn, ms, 1);
		}

		private static void add(Delegate fn, int ms, int times)
		{
			removeInterval(fn);
			Interval i = new Interval();
			i.fn = fn;
			i.every = ms;
			i.left = ms;
			i.times = times;
			intervals.Add(i);
		}

		public static void removeInterval(Action<int> fn)
		{
			removeInterval((Delegate)fn);
		}

		private static void removeInterval(Delegate fn)
		{
			intervals.RemoveAll(i => Equals(i.fn, fn));
		}

		public static void removeAllInterval()
		{
			intervals.Clear();
		}

		void Update()
		{
			deltaTime = (long)(Time.deltaTime * 1000);
			foreach (Interval i in intervals.ToArray())
			{
				i.left -= deltaTime;
				if (i.left > 0 || !intervals.Contains(i))
					continue;
				i.left += i.every;
				i.count++;
				if (i.count >= i.times)
					intervals.Remove(i);
				if (i.fn is Action)
					((Action)i.fn)();
				else
					((Action<int>)i.fn)(i.count);
			}
			update.invoke();
		}

		void OnApplicationQuit()
		{
			onQuit.invoke();
		}
	}
}
