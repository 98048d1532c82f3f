using System;
using com.spring;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The two scenes as the game's scene files hold them: their root objects and the scripts on
	/// them. The stand-in hands each script the references it names.
	/// </summary>
	public static class Scenes
	{
		public static void register()
		{
			Engine.registerScene("loginScenes", loginScenes);
		}

		static void loginScenes()
		{
			GameObject global = new GameObject("Global");
			global.AddComponent<StartUp>();
		}
	}
}
