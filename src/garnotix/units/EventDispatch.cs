/*
 * Each listener is wrapped in a MessageListener whose call turns both the no-argument form and the
 * message-taking form into one Action<Message>. applyCommand is the one path to the listeners: it
 * records the type as called, prunes listeners tied to destroyed Unity objects, then runs a copy
 * of the list, so a listener may add or remove listeners while it runs. dispatchAsyn only queues
 * after openAsyn has hooked runQueue into GlobalManager.update; before that it dispatches at once.
 */
using System;
using System.Collections.Generic;

namespace garnotix.units
{
	/// <summary>
	/// Listeners by message type, each with its object and group. dispatch runs them at once,
	/// dispatchAsyn queues the message until the next frame (GlobalManager.update).
	/// </summary>
	public class EventDispatch<T> where T : Message, new()
	{
		public class MessageListenerList
		{
			private List<MessageListener> list = new List<MessageListener>();

			/// <summary>
			/// Drops listeners whose object, or the script they belong to, has been destroyed.
			/// </summary>
			public void check()
			{
				// A listener counts as gone when the object it was given now compares equal to
				// null (Unity's rule for destroyed objects), or when its delegate's target is a
				// Unity object in that state. Listeners on static methods or plain C# targets are
				// kept.
				list.RemoveAll(l => (l.checkObject && l.obj == null) || (l.listener.Target is UnityEngine.Object && (UnityEngine.Object)l.listener.Target == null));
			}

			public List<MessageListener> getList()
			{
				return new List<MessageListener>(list);
			}

			internal List<MessageListener> items
			{
				get { return list; }
			}
		}

		public bool isDebug = false;
		private Dictionary<string, MessageListenerList> listeners = new Dictionary<string, MessageListenerList>();
		private Queue<T> queue = new Queue<T>();
		/// <summary>
		/// This holds every type ever dispatched, whether or not anyone listened, for checkAction
		/// to compare against.
		/// </summary>
		private HashSet<string> called = new HashSet<string>();
		private bool asyn = false;

		public void openAsyn()
		{
			if (asyn)
				return;
			asyn = true;
			GlobalManager.update.addEvent(runQueue);
		}

		public MessageListenerList getListener(string type)
		{
			MessageListenerList list;
			listeners.TryGetValue(type, out list);
			return list;
		}

		private void add(string type, Delegate listener, UnityEngine.Object obj, string groupName)
		{
			MessageListenerList list = getListener(type);
			if (list == null)
			{
				list = new MessageListenerList();
				listeners[type] = list;
			}
			MessageListener ml = new MessageListener();
			ml.listener = listener;
			// A plain Action is called without the message; any other delegate here is an
			// Action<T> and gets the message cast to T.
			Action a = listener as Action;
			if (a != null)
				ml.call = m => a();
			else
				ml.call = m => ((Action<T>)listener)((T)m);
			ml.obj = obj;
			// ReferenceEquals is used rather than ==, so an object already destroyed when it is
			// added still counts as given, and its listener is dropped at the next check.
			ml.checkObject = !ReferenceEquals(obj, null);
			ml.groupName = groupName;
			list.items.Add(ml);
		}

		public void addListener(string type, Action listener, UnityEngine.Object obj = null, string groupName = null)
		{
			add(type, listener, obj, groupName);
		}

		public void addListener(string type, Action<T> listener, UnityEngine.Object obj = null, string groupName = null)
		{
			add(type, listener, obj, groupName);
		}

		private bool has(string type, Delegate listener)
		{
			MessageListenerList list = getListener(type);
			// Delegate equality needs the same method on the same target, so a newly created
			// lambda never matches one added earlier.
			return list != null && list.items.Exists(l => Equals(l.listener, listener));
		}

		public bool hasListener(string type, Action listener)
		{
			return has(type, listener);
		}

		public bool hasListener(string type, Action<T> listener)
		{
			return has(type, listener);
		}

		/// <summary>
		/// A null listener removes every listener of the type.
		/// </summary>
		private void remove(string type, Delegate listener)
		{
			if (listener == null)
			{
				removeAllListener(type);
				return;
			}
			MessageListenerList list = getListener(type);
			if (list != null)
				list.items.RemoveAll(l => Equals(l.listener, listener));
		}

		public void removeListener(string type, Action listener)
		{
			remove(type, listener);
		}

		public void removeListener(string type, Action<T> listener)
		{
			remove(type, listener);
		}

		public void removeAllListener(string type)
		{
			listeners.Remove(type);
		}

		public T getMessage(string type, object source, params object[] args)
		{
			T msg = new T();
			msg.type = type;
			msg.source = source;
			// A null args array becomes an empty one, so listeners can read args.Length without a
			// null check.
			msg.args = args ?? new object[0];
			return msg;
		}

		public void dispatch(string type, params object[] args)
		{
			applyCommand(getMessage(type, null, args));
		}

		public void dispatchAsyn(T msg)
		{
			if (asyn)
				queue.Enqueue(msg);
			else
				applyCommand(msg);
		}

		private void runQueue()
		{
			// The count is read first, so messages that listeners queue while this runs wait for
			// the next frame instead of being handled in this one.
			int n = queue.Count;
			for (int i = 0; i < n; i++)
				applyCommand(queue.Dequeue());
		}

		internal virtual void applyCommand(T msg)
		{
			called.Add(msg.type);
			if (isDebug)
				LogManager.debug("dispatch", msg.type);
			MessageListenerList list = getListener(msg.type);
			if (list == null)
				return;
			// Pruning happens only when a message of this type arrives; a type that is never
			// dispatched keeps its dead listeners.
			list.check();
			foreach (MessageListener l in list.getList())
				l.invoke(msg);
		}

		/// <summary>
		/// Logs the listened types that no message has reached yet.
		/// </summary>
		public void checkAction()
		{
			foreach (string type in listeners.Keys)
			{
				if (!called.Contains(type))
					LogManager.warn("no message yet for", type);
			}
		}

		public void print(string type = null)
		{
			foreach (KeyValuePair<string, MessageListenerList> kv in listeners)
			{
				if (type != null && kv.Key != type)
					continue;
				foreach (MessageListener l in kv.Value.items)
					LogManager.info(kv.Key, l.listener.Method.Name, l.groupName);
			}
		}
	}

	public class MessageListener
	{
		public Delegate listener;
		public UnityEngine.Object obj;
		public bool checkObject;
		public string groupName;
		internal Action<Message> call;

		public void invoke(Message msg)
		{
			call(msg);
		}
	}
}
