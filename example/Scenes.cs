using System;
using com.spring;
using com.spring.jsgs.loginScene;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The two scenes as the game's scene files hold them: their root objects, the scripts on
	/// them, which start hidden, and the prefabs' scripts. The stand-in hands each script the
	/// other references it names.
	/// </summary>
	public static class Scenes
	{
		public static void register()
		{
			Engine.registerScene("loginScenes", loginScenes);
			Engine.registerScene("mainScene", mainScene);
		}

		static T hidden<T>(GameObject go) where T : Component
		{
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		static GameObject prefab(GameObject go, params Type[] scripts)
		{
			Engine.makePrefab(go);
			foreach (Type t in scripts)
				go.AddComponent(t);
			return go;
		}

		static void loginScenes()
		{
			new GameObject("Global").AddComponent<StartUp>();
			new GameObject("UCSdkManager").AddComponent<UCSdkManager>();
			new GameObject("Sandglass").SetActive(false);
			new GameObject("PanelMessage").AddComponent<MessagePanel>();
			hidden<Popup>(new GameObject("Popup"));
			hidden<PublicPopup>(new GameObject("PublicPopup"));

			GameObject root = new GameObject("UI Root");
			root.AddComponent<LoginScale>();
			root.AddComponent<SZUIRenderQueue>();
			LoginManager login = root.AddComponent<LoginManager>();
			login.alert.gameObject.SetActive(false);
			foreach (GameObject panel in new GameObject[] { login.registPanel, login.serverPanel, login.masterPanel, login.rolePanel, login.nicknamePanel, login.accountSafe, login.ucLoginPanel, login.resetObj })
				panel.SetActive(false);
			login.loginPanel.transform.parent = login.loginRegist.transform;
			login.registPanel.transform.parent = login.loginRegist.transform;
			hidden<LoginPanel>(login.loginPanel);
			login.ucLoginPanel.transform.Find("status").gameObject.AddComponent<StatuShow>();

			ChooseServerPanel servers = login.serverPanel.AddComponent<ChooseServerPanel>();
			prefab(servers.labelItem, typeof(UILabel), typeof(UIButton));

			MasterPanel sects = login.masterPanel.AddComponent<MasterPanel>();
			prefab(sects.masterPrefab, typeof(UIButton), typeof(MasterPrefab));
			sects.manTog.gameObject.AddComponent<BoxCollider>();
			sects.womanTog.gameObject.AddComponent<BoxCollider>();
			sects.manTog.group = sects.womanTog.group = 1;

			login.rolePanel.AddComponent<RolePanel>();
			NicknamePanel nickname = login.nicknamePanel.AddComponent<NicknamePanel>();
			nickname.activeObj.SetActive(false);
		}

		/// <summary>
		/// The main scene's scripts come with the issues that bring its files in.
		/// </summary>
		static void mainScene()
		{
		}
	}
}
