// Small working replacement for NGUI (not to be had here): an EventDelegate list holds callbacks
// that Execute runs in order, as NGUI's buttons, toggles and inputs do when they fire.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;

	/// <summary>A delegate added with oneShot is removed after it has run once.</summary>
	public bool oneShot;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	/// <summary>Runs the callback. Returns false when there is none.</summary>
	public bool Execute()
	{
		if (mCallback == null)
			return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return mCallback == null;
		if (obj is Callback)
			return mCallback != null && mCallback.Equals(obj);
		EventDelegate del = obj as EventDelegate;
		if (del != null)
			return ReferenceEquals(this, del) || (mCallback != null && mCallback.Equals(del.mCallback));
		return false;
	}

	public override int GetHashCode()
	{
		return mCallback == null ? 0 : mCallback.GetHashCode();
	}

	public override string ToString()
	{
		if (mCallback == null)
			return "[delegate]";
		return (mCallback.Target == null ? "" : mCallback.Target.GetType().Name + "/") + mCallback.Method.Name;
	}

	/// <summary>
	/// Runs every delegate in the list in order. A callback may change the list while it runs
	/// (Set, Add, Remove on the same list); as in NGUI, a delegate that takes the place of the
	/// one that ran is run in the same pass.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				// As NGUI: a failing callback is logged and the others still run.
				try
				{
					del.Execute();
				}
				catch (System.Exception ex)
				{
					UnityEngine.Debug.LogError(ex.ToString());
				}
				if (i >= list.Count)
					break;
				if (list[i] != del)
					continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	/// <summary>Replaces what the list holds with this one callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback))
				return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	/// <summary>Removes the callback (compared by target and method). Returns whether it was there.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
