using System;
using com.spring;
using com.spring.jsgs.loginScene;
using com.spring.mainScene;
using com.spring.mainScene.Popups.Property;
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

		/// <summary>
		/// A button whose click sends a message to a script (NGUI's UIButtonMessage).
		/// </summary>
		static void message(Transform button, GameObject target, string function)
		{
			button.gameObject.AddComponent<UIButton>();
			UIButtonMessage m = button.gameObject.AddComponent<UIButtonMessage>();
			m.target = target;
			m.functionName = function;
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
			GameObject umeng = new GameObject("Umeng");
			umeng.AddComponent<UmengManager>();
			umeng.AddComponent<Example>();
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
			hidden<LoginPanel>(login.loginPanel).gameObject.AddComponent<UIPanel>();
			login.registPanel.AddComponent<UIPanel>();
			message(login.loginPanel.transform.Find("registBtn"), root, "registBtn");
			message(login.loginPanel.transform.Find("forgetBtn"), root, "openRestPwd");
			login.registPanel.AddComponent<RegistPanel>();
			message(login.registPanel.transform.Find("backBtn"), root, "registBack");
			login.resetObj.AddComponent<ResetPanel>();
			RestPassword mailReset = hidden<RestPassword>(login.loginRegist.transform.Find("restPassword").gameObject);
			message(login.loginPanel.transform.Find("mailResetBtn"), mailReset.gameObject, "open");

			UCLogin uc = login.ucLoginPanel.AddComponent<UCLogin>();
			uc.grid.transform.parent = uc.chooseObject.transform;
			uc.statuObject.AddComponent<StatuShow>();
			prefab(uc.labelItem, typeof(UILabel), typeof(UIButton));

			AccountSafe safe = login.accountSafe.AddComponent<AccountSafe>();
			safe.obj_mail.AddComponent<BindMail>();
			safe.obj_create.AddComponent<CreateNew>();

			ChooseServerPanel servers = login.serverPanel.AddComponent<ChooseServerPanel>();
			servers.grid.transform.parent = servers.chooseObject.transform;
			prefab(servers.labelItem, typeof(UILabel), typeof(UIButton));

			MasterPanel sects = login.masterPanel.AddComponent<MasterPanel>();
			prefab(sects.masterPrefab, typeof(UIButton), typeof(MasterPrefab));
			sects.manTog.gameObject.AddComponent<BoxCollider>();
			sects.womanTog.gameObject.AddComponent<BoxCollider>();
			sects.manTog.group = sects.womanTog.group = 1;

			login.rolePanel.AddComponent<RolePanel>();
			message(login.rolePanel.transform.Find("backBtn"), root, "backMasterPanel");
			NicknamePanel nickname = login.nicknamePanel.AddComponent<NicknamePanel>();
			foreach (Component c in new Component[] { nickname.activeInput, nickname.submitBtn, nickname.resultLabel, nickname.getBtn })
				c.transform.parent = nickname.activeObj.transform;
			nickname.activeObj.SetActive(false);
		}

		/// <summary>
		/// The main scene: its frame (MainSceneControl) and the popups brought in so far.
		/// </summary>
		static void mainScene()
		{
			new GameObject("PanelMessage").AddComponent<MessagePanel>();
			GameObject root = new GameObject("myPanel");
			MainSceneControl main = root.AddComponent<MainSceneControl>();
			foreach (GameObject panel in new GameObject[] { main.packFm, main.propertyFm, main.taskFm, main.shopPanelFm, main.rechargePanel, main.socialFm, main.auctionPanel, main.randomEventsPanel, main.quitLogin, main.popupsBoxObj, main.fightingPanel, main.specialStatusPanel })
				panel.SetActive(false);
			for (int id = 1; id <= 6; id++)
				message(main.bottomBtnsObj.transform.Find("Toggle" + id), root, "onMenuBtnClick");
			message(main.popupsBoxObj.transform.Find("closeBtn"), root, "onCloseCurrentPanel");

			PropertyPanel property = main.propertyFm.AddComponent<PropertyPanel>();
			property.giftBtn.transform.Find("Label").gameObject.AddComponent<UILabel>();
			hidden<BindPanel>(property.bindPanel);
			hidden<com.spring.ActivePanel>(property.giftObj);
			hidden<com.spring.jsgs.loginScene.ActivePanel>(main.roomEntityManager.activePanel);
		}
	}
}
