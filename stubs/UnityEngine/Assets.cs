// Plain stand-in for the Unity engine's assets and media (not to be had here): Resources.Load
// gives a blank placeholder, or a prefab holding what the host says it holds; audio and animators keep their values and play nothing; WWW does a real request (HttpClient, file:// reads the file) with the GAME_HOSTS
// setting pointing the game's server names at this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 60f;
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public int renderQueue = 3000;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial = new Material();
		public bool enabled = true;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size;
	}

	public class AudioListener : Behaviour
	{
	}

	/// <summary>
	/// Plays nothing: it keeps its clip, volume and position and says which clip starts; it is
	/// playing from Play until Pause or Stop or the clip's length has passed.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		private bool playing;
		private float startedAt;
		private float startTime;

		public float time
		{
			get { return playing ? startTime + Time.time - startedAt : startTime; }
			set { startTime = value; startedAt = Time.time; }
		}

		public bool isPlaying
		{
			get { return playing && clip != null && time < clip.length; }
		}

		public void Play()
		{
			startedAt = Time.time;
			playing = true;
			if (clip != null)
				Debug.Log("[sound] " + clip.name);
		}

		public void Pause()
		{
			startTime = time;
			playing = false;
		}
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public static class Resources
	{
		private static Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();

		/// <summary>
		/// The host says what a prefab (or an app bundle of that name) holds: build puts its
		/// scripts and children on the blank prefab.
		/// </summary>
		public static void define(string path, Action<GameObject> build)
		{
			prefabs[path] = build;
		}

		/// <summary>
		/// A blank placeholder: a clip under the Sounds folder, else a prefab, blank unless the
		/// host said what it holds.
		/// </summary>
		public static Object Load(string path)
		{
			Object o = path.StartsWith("Sounds/") ? (Object)new AudioClip() : Engine.makePrefab(new GameObject());
			o.name = path;
			Action<GameObject> build;
			if (o is GameObject && prefabs.TryGetValue(path, out build))
				build((GameObject)o);
			return o;
		}

		public static void UnloadAsset(Object asset)
		{
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;

		public bool Contains(string name) { return false; }
		public Object Load(string name) { return null; }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string name, string value)
		{
			fields.Add(new KeyValuePair<string, string>(name, value));
		}

		public void AddField(string name, int value)
		{
			AddField(name, value.ToString());
		}
	}

	/// <summary>
	/// A real request; a coroutine that yields it waits until it is done.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient http = new HttpClient();
		private volatile bool done;
		private string _text = string.Empty;
		private string _error;
		private byte[] _bytes = new byte[0];
		private AssetBundle bundle;
		public readonly string url;

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			// A file is read at once; a request is answered when the server answers. The app's
			// own bundles are there at once.
			if (url.EndsWith(".unity3d") && (url.StartsWith("jar:") || url.StartsWith("file://")))
				done = true;
			else if (url.StartsWith("file://"))
				fetch(form).Wait();
			else
				Task.Run(() => fetch(form));
		}

		public bool isDone { get { return done; } }
		public string text { get { return _text; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		/// <summary>
		/// The game's own bundles (name.unity3d inside the app) hold what Resources holds under
		/// their name: a blank placeholder.
		/// </summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!url.EndsWith(".unity3d"))
					return null;
				if (bundle == null)
				{
					bundle = new AssetBundle();
					bundle.mainAsset = Resources.Load(System.IO.Path.GetFileNameWithoutExtension(url));
				}
				return bundle;
			}
		}
		public float progress { get { return done ? 1f : 0f; } }

		/// <summary>
		/// GAME_HOSTS ("name=127.0.0.1:8090;…") points a server name at this machine, which is
		/// then asked over plain http.
		/// </summary>
		internal static string local(string url)
		{
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? string.Empty;
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || u.IsFile)
				return url;
			foreach (string entry in hosts.Split(';'))
			{
				string[] kv = entry.Split('=');
				if (kv.Length == 2 && kv[0].Trim() == u.Host)
					return "http://" + kv[1].Trim() + u.PathAndQuery;
			}
			return url;
		}

		private async Task fetch(WWWForm form)
		{
			try
			{
				string target = local(url);
				if (target.StartsWith("file://"))
					_bytes = File.ReadAllBytes(new Uri(target).LocalPath);
				else
				{
					HttpResponseMessage r = form == null ? await http.GetAsync(target) : await http.PostAsync(target, new FormUrlEncodedContent(form.fields));
					_bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode)
						_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				_text = System.Text.Encoding.UTF8.GetString(_bytes);
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
			done = true;
		}
	}
}
