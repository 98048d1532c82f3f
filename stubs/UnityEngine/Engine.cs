// Plain stand-in for the Unity engine's player loop (not to be had here): it calls the
// lifecycle the way Unity does (Awake on AddComponent, OnEnable/OnDisable with SetActive,
// Start before the first Update, Update each frame, coroutines and Invoke stepped each frame),
// loads the scenes the host registered, and hands a loaded script its scene references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public string method;
			public float at;
			public float repeat;
		}

		private static List<GameObject> objects = new List<GameObject>();
		private static List<Action> posted = new List<Action>();
		private static List<Object> toDestroy = new List<Object>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static List<string> sceneOrder = new List<string>();
		private static string pendingScene;
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static readonly Assembly stubs = typeof(Engine).Assembly;

		/// <summary>
		/// The scene loaded last, and whether Application.Quit was called.
		/// </summary>
		public static string loadedScene { get; private set; }
		public static bool quit { get; internal set; }

		public static void registerScene(string name, Action build)
		{
			scenes[name] = build;
			if (!sceneOrder.Contains(name))
				sceneOrder.Add(name);
		}

		/// <summary>
		/// Unloads the scene as a scene change does (what DontDestroyOnLoad kept stays) and
		/// forgets the pending load and input, for a fresh start.
		/// </summary>
		public static void reset()
		{
			foreach (GameObject go in allObjects())
				if (go.transform.parent == null && !go.keepOnLoad)
					destroyNow(go);
			toDestroy.Clear();
			pendingScene = null;
			loadedScene = null;
			quit = false;
			Input.reset();
			Holoville.HOTween.HOTween.reset();
		}

		internal static void register(GameObject go)
		{
			objects.Add(go);
		}

		/// <summary>
		/// Makes an object a prefab: an asset outside the scene, which Instantiate copies. What is
		/// put under a prefab later is part of it.
		/// </summary>
		public static GameObject makePrefab(GameObject go, bool root = true)
		{
			if (root)
				go.transform.SetParent(null);
			if (go.activeInHierarchy)
				activeChanged(go, false);
			foreach (GameObject o in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
			{
				o.asset = true;
				objects.Remove(o);
			}
			return go;
		}

		/// <summary>
		/// What an outside part (a device, an SDK) answers: run at the start of the next frame.
		/// </summary>
		public static void post(Action a)
		{
			lock (posted)
				posted.Add(a);
		}

		internal static List<GameObject> allObjects()
		{
			return objects.FindAll(o => !o.destroyed);
		}

		internal static MethodInfo method(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (mi.Name == name && mi.GetParameters().Length == args)
						{
							m = mi;
							break;
						}
					}
				}
				methods[key] = m;
			}
			return m;
		}

		/// <summary>
		/// Calls a message method by name, with its argument when it takes one.
		/// </summary>
		internal static object call(Component c, string name, object arg = null)
		{
			MethodInfo m = method(c.GetType(), name, 0);
			object[] args = null;
			if (m == null)
			{
				m = method(c.GetType(), name, 1);
				args = new object[] { arg };
			}
			if (m == null)
				return null;
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator && c is MonoBehaviour)
					((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e)
			{
				// As Unity does: the script's exception is logged and the frame goes on.
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static void componentAdded(Component c)
		{
			inject(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c.gameObject.activeInHierarchy)
				wake(mb);
		}

		private static void wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				call(mb, "Awake");
			}
			if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enabledCalled = true;
				call(mb, "OnEnable");
			}
		}

		private static void sleep(MonoBehaviour mb)
		{
			if (mb.enabledCalled)
			{
				mb.enabledCalled = false;
				call(mb, "OnDisable");
			}
		}

		internal static void enabledChanged(Behaviour b, bool value)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null)
				return;
			if (value)
				wake(mb);
			else
				sleep(mb);
		}

		internal static void activeChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (active)
					wake(mb);
				else
				{
					sleep(mb);
					foreach (Coroutine co in mb.coroutines)
						co.done = true;
					mb.coroutines.Clear();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					activeChanged(child.gameObject, active);
		}

		/// <summary>
		/// A loaded scene hands each script its references: a null public field typed as a Unity
		/// object gets a blank child named after the field; a field typed as one of the game's
		/// own scripts gets the one already in the scene, or a new one on a blank child.
		/// </summary>
		private static void inject(Component c)
		{
			if (c.GetType().Assembly == stubs)
				return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (f.GetValue(c) != null)
					continue;
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
				{
					// A list of scene objects comes as the scene holds it: empty here.
					f.SetValue(c, Activator.CreateInstance(t));
					continue;
				}
				if (!typeof(Object).IsAssignableFrom(t))
					continue;
				object value = null;
				if (t == typeof(GameObject))
					value = child(c, f.Name);
				else if (t == typeof(Transform))
					value = child(c, f.Name).transform;
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				{
					if (t.Assembly != stubs)
						value = Object.FindObjectOfType(t) ?? findInactive(t);
					if (value == null)
						value = child(c, f.Name).AddComponent(t);
				}
				if (value != null)
					f.SetValue(c, value);
			}
		}

		private static Object findInactive(Type t)
		{
			foreach (GameObject go in allObjects())
			{
				Component found = go.GetComponent(t);
				if (found != null)
					return found;
			}
			return null;
		}

		private static GameObject child(Component c, string name)
		{
			foreach (Transform t in c.transform.children)
				if (t.name == name)
					return t.gameObject;
			GameObject go = new GameObject(name);
			go.transform.SetParent(c.transform);
			return go;
		}

		internal static void destroyLater(Object o)
		{
			if (!toDestroy.Contains(o))
				toDestroy.Add(o);
		}

		internal static void destroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					destroyNow(child.gameObject);
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour)
							sleep((MonoBehaviour)c);
				foreach (Component c in go.components.ToArray())
					destroyComponent(c);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null && !(comp is Transform))
			{
				if (comp is MonoBehaviour)
					sleep((MonoBehaviour)comp);
				destroyComponent(comp);
				comp.gameObject.components.Remove(comp);
			}
			else
				o.destroyed = true;
		}

		private static void destroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				mb.invokes.Clear();
				if (mb.awoken)
					call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>
		/// Instantiate: copies the object with its children and components; references inside
		/// the copied hierarchy point at the copies.
		/// </summary>
		internal static Object clone(Object original)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = copyTree(src, null, map);
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (!(kv.Value is Component) || kv.Value is Transform)
					continue;
				for (Type t = kv.Value.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(kv.Value);
						if (v is Object)
							f.SetValue(kv.Value, mapped(map, (Object)v));
						else if (v is IList && v.GetType().IsGenericType)
						{
							// A copy has lists of its own, holding the copies of what it holds.
							IList list = (IList)Activator.CreateInstance(v.GetType());
							foreach (object item in (IList)v)
								list.Add(item is Object ? mapped(map, (Object)item) : item);
							f.SetValue(kv.Value, list);
						}
					}
				}
			}
			copy.name = src.name + "(Clone)";
			if (copy.activeInHierarchy)
				activeChanged(copy, true);
			if (original is Component)
				return map[original];
			return copy;
		}

		private static Object mapped(Dictionary<Object, Object> map, Object o)
		{
			Object copy;
			return !ReferenceEquals(o, null) && map.TryGetValue(o, out copy) ? copy : o;
		}

		private static GameObject copyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.SetActiveQuiet(src.activeSelf);
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			if (parent != null)
				go.transform.SetParent(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)memberwiseClone.Invoke(c, null);
				cc.attach(go);
				cc.destroyed = false;
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null)
				{
					mb.coroutines = new List<Coroutine>();
					mb.invokes = new List<Invocation>();
					mb.awoken = mb.started = mb.enabledCalled = false;
				}
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children)
				copyTree(child.gameObject, go.transform, map);
			return go;
		}

		private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		private static void SetActiveQuiet(this GameObject go, bool value)
		{
			if (!value)
				go.SetActive(false);
		}

		/// <summary>
		/// Application.LoadLevel: the scene is loaded at the end of the frame.
		/// </summary>
		internal static void loadLevel(string name)
		{
			if (!scenes.ContainsKey(name))
				throw new ArgumentException("Scene '" + name + "' is not registered");
			pendingScene = name;
		}

		internal static int levelIndex(string name)
		{
			return sceneOrder.IndexOf(name);
		}

		private static void doLoad()
		{
			string name = pendingScene;
			pendingScene = null;
			Debug.Log("[scene] loading " + name);
			foreach (GameObject go in allObjects())
				if (go.transform.parent == null && !go.keepOnLoad)
					destroyNow(go);
			List<GameObject> kept = allObjects();
			loadedScene = name;
			scenes[name]();
			int index = levelIndex(name);
			foreach (GameObject go in kept)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled)
							call(c, "OnLevelWasLoaded", index);
		}

		/// <summary>
		/// One frame: Start for the scripts not started yet, Update, tweens, Invoke timers, coroutines,
		/// then the objects destroyed during the frame and a pending scene load.
		/// </summary>
		public static void frame(float deltaTime)
		{
			if (pendingScene != null)
				doLoad();
			Time.advance(deltaTime);
			Action[] answers;
			lock (posted)
			{
				answers = posted.ToArray();
				posted.Clear();
			}
			foreach (Action a in answers)
				a();
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in allObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled)
							live.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
				{
					mb.started = true;
					call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in live)
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					call(mb, "Update");
			Holoville.HOTween.HOTween.update();
			foreach (GameObject go in allObjects())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed)
						continue;
					foreach (Invocation i in mb.invokes.ToArray())
					{
						if (i.at > Time.time || !mb.invokes.Contains(i))
							continue;
						if (i.repeat > 0)
							i.at += i.repeat;
						else
							mb.invokes.Remove(i);
						call(mb, i.method);
					}
					foreach (Coroutine co in mb.coroutines.ToArray())
						stepCoroutine(co);
				}
			foreach (MonoBehaviour mb in live)
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					call(mb, "LateUpdate");
			foreach (Object o in toDestroy.ToArray())
				destroyNow(o);
			toDestroy.Clear();
			Input.endFrame();
		}

		/// <summary>
		/// Runs frames of the given length, waiting that long for real, until done() or the
		/// time is up; true when done() was reached.
		/// </summary>
		public static bool runUntil(Func<bool> done, float seconds = 10f, float frameTime = 1f / 30f)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.UtcNow > end || quit)
					return false;
				frame(frameTime);
				Thread.Sleep((int)(frameTime * 1000));
			}
			return true;
		}

		internal static void stepCoroutine(Coroutine co)
		{
			if (co.done)
			{
				co.owner.coroutines.Remove(co);
				return;
			}
			if (co.waiting != null)
			{
				if (co.waiting is WaitForSeconds && Time.time < co.waitUntil)
					return;
				if (co.waiting is WWW && !((WWW)co.waiting).isDone)
					return;
				if (co.waiting is Coroutine && !((Coroutine)co.waiting).done)
					return;
				co.waiting = null;
			}
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					co.stack.Clear();
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
					co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				if (y is WaitForSeconds || y is WWW || y is Coroutine)
					co.waiting = y;
				return;
			}
			co.done = true;
			co.owner.coroutines.Remove(co);
		}
	}
}
