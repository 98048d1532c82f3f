/*
 * Prepares the app at startup: it sets up logging and keeps the screen awake, disconnects the
 * socket on quit, and adds HTTP components. It then picks the "simple" quality level, loads error
 * data and restores saved sound settings before the login music starts.
 */
using UnityEngine;
using com.spring.jsgs;
using com.spring.jsgs.loginScene;
using garnotix.units;
using com.spring.jsgs.units;
using com.spring.jsgs.socket;
using com.spring.jsgs.domain;

namespace com.spring
{
	public class StartUp : MonoBehaviour
	{
		public static bool isBindMail = false;
		public static string bindMail = string.Empty;

		// Use this for initialization
		void Start ()
		{
	
			// JsonObject values are logged as their ToString text.
			LogManager.addSpecial (typeof(SimpleJson.JsonObject), delegate(object obj) {
				SimpleJson.JsonObject tempO = obj as SimpleJson.JsonObject;
				return tempO.ToString ();
			});
			if (UCSdkManager.logOpen)
				LogManager.openDebug ();

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			GlobalManager.onQuit.addEvent (SocketClient.disconnect);

			// The null checks keep one instance of each component on the global object.
			if (GlobalManager.globalObject.GetComponent<HttpClass>() == null) GlobalManager.globalObject.AddComponent<HttpClass>();	// 请求
			if (GlobalManager.globalObject.GetComponent<AccountHttp>() == null) 
				GlobalManager.globalObject.AddComponent<AccountHttp>();		// 持久账户登录时使用

			string[] levels = QualitySettings.names;
			for (int i = 0; i < levels.Length; i++)
			{
				// The name match ignores case; if no level is named "simple", the quality level
				// stays unchanged.
				if (levels[i].ToLower() == "simple")
				{
					QualitySettings.SetQualityLevel(i, true);
					break;
				}
			}

			ErrorData.init ();

			SoundCall.init ();
			// The switches are stored as strings that default to "true"; Convert.ToBoolean throws
			// a FormatException on any other text.
			SoundManager.openSound = System.Convert.ToBoolean (PlayerPrefs.GetString ("soundSwitch", "true"));
			SoundManager.openMusic = System.Convert.ToBoolean (PlayerPrefs.GetString ("musicSwitch", "true"));
			SoundManager.soundVolume = PlayerPrefs.GetFloat ("soundVolume", 1f);
			SoundManager.musicVolume = PlayerPrefs.GetFloat ("musicVolume", 0.5f);
			SoundCall.playMusic ("login");
		}
	}
}
