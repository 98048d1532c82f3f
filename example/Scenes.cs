/*
 * Builds both scenes' object trees in code. register pairs each scene name with the method that
 * builds it. Each builder creates root objects and adds the game's scripts to them. It then
 * renames and reparents the objects those scripts reference, so later lookups by name succeed, and
 * switches off the panels that begin hidden. Small helpers share the work: place renames and
 * reparents, node finds a child, label and message attach NGUI components, hidden switches an
 * object off before adding a script, and prefab hands an object to Engine.makePrefab. mainScene's
 * Resources.define callbacks fill in prefabs and map bundles asked for by name.
 */
using System;
using com.spring;
using com.spring.jsgs.loginScene;
using com.spring.jsgs.domain;
using com.spring.mainScene;
using com.spring.mainScene.Fight;
using com.spring.mainScene.Popups;
using com.spring.mainScene.Popups.Mission;
using com.spring.mainScene.Popups.Property;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The two scenes as the game's scene files hold them: their root objects, the scripts on
	/// them, which start hidden, and the prefabs' scripts. The stand-in hands each script the
	/// other references it names.
	/// </summary>
	public static partial class Scenes
	{
		public static void register()
		{
			// These names are the ones Application.LoadLevel takes; Program calls register before
			// it loads loginScenes, so the builder is in place when the level is first asked for.
			Engine.registerScene("loginScenes", loginScenes);
			Engine.registerScene("mainScene", mainScene);
		}

		static T hidden<T>(GameObject go) where T : Component
		{
			// The object is switched off before the script is added, so the script lands on an
			// already inactive object; returning the component lets callers chain on it, as the
			// LoginPanel line below does with its UIPanel.
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// A button whose click sends a message to a script (NGUI's UIButtonMessage).
		/// </summary>
		static void message(Transform button, GameObject target, string function)
		{
			// A UIButton is added only when the object has none, so an existing one is kept; the
			// collider and the UIButtonMessage are added on every call, so each call on the same
			// transform adds another pair.
			if (button.GetComponent<UIButton>() == null)
				button.gameObject.AddComponent<UIButton>();
			// The 100 by 50 box with zero depth is the area NGUI hit-tests for clicks; without a
			// collider the button never receives them.
			button.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 50, 0);
			UIButtonMessage m = button.gameObject.AddComponent<UIButtonMessage>();
			// A null target, as the Resources.define callbacks pass, leaves NGUI's UIButtonMessage
			// to send to the button's own object.
			m.target = target;
			m.functionName = function;
		}

		static GameObject prefab(GameObject go, params Type[] scripts)
		{
			// The listed scripts are added after makePrefab has run, and the same object comes
			// back, so uc.labelItem below carries a UILabel and a UIButton.
			Engine.makePrefab(go);
			foreach (Type t in scripts)
				go.AddComponent(t);
			return go;
		}

		static void loginScenes()
		{
			// The objects outside UI Root: start-up, analytics, the SDK manager, the message panel
			// and two popups; Sandglass gets no script and starts off.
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
			// Eight login sub-panels start off; loginPanel is switched off separately by hidden
			// below, so loginRegist is the one visible parent.
			foreach (GameObject panel in new GameObject[] { login.registPanel, login.serverPanel, login.masterPanel, login.rolePanel, login.nicknamePanel, login.accountSafe, login.ucLoginPanel, login.resetObj })
				panel.SetActive(false);
			// Both panels move under loginRegist before their scripts are added, so the Find calls
			// below that start from loginPanel or registPanel search under their new parent.
			login.loginPanel.transform.parent = login.loginRegist.transform;
			login.registPanel.transform.parent = login.loginRegist.transform;
			hidden<LoginPanel>(login.loginPanel).gameObject.AddComponent<UIPanel>();
			login.registPanel.AddComponent<UIPanel>();
			// Transform.Find returns null when no child has the name, and message then throws, so
			// registBtn, forgetBtn and the other buttons looked up here must already exist.
			message(login.loginPanel.transform.Find("registBtn"), root, "registBtn");
			message(login.loginPanel.transform.Find("forgetBtn"), root, "openRestPwd");
			login.registPanel.AddComponent<RegistPanel>();
			message(login.registPanel.transform.Find("backBtn"), root, "registBack");
			login.resetObj.AddComponent<ResetPanel>();
			// The mail reset popup is found under loginRegist and starts hidden; its button sends
			// open to that popup rather than to root.
			RestPassword mailReset = hidden<RestPassword>(login.loginRegist.transform.Find("restPassword").gameObject);
			message(login.loginPanel.transform.Find("mailResetBtn"), mailReset.gameObject, "open");

			UCLogin uc = login.ucLoginPanel.AddComponent<UCLogin>();
			// The server grid sits under chooseObject, the same arrangement ChooseServerPanel gets
			// below.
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
			// Sharing group 1 makes the two sex toggles a radio pair: checking one unchecks the
			// other.
			sects.manTog.group = sects.womanTog.group = 1;

			login.rolePanel.AddComponent<RolePanel>();
			message(login.rolePanel.transform.Find("backBtn"), root, "backMasterPanel");
			NicknamePanel nickname = login.nicknamePanel.AddComponent<NicknamePanel>();
			// The four nickname controls move under activeObj, so switching that object off on the
			// next line hides them together.
			foreach (Component c in new Component[] { nickname.activeInput, nickname.submitBtn, nickname.resultLabel, nickname.getBtn })
				c.transform.parent = nickname.activeObj.transform;
			nickname.activeObj.SetActive(false);
		}

		/// <summary>
		/// Puts an object the stand-in made for a script's field where the scene holds it, under
		/// the name the game's scripts look it up by.
		/// </summary>
		static GameObject place(GameObject go, Transform parent, string name)
		{
			// The name is set before reparenting, and go comes back so calls can chain, e.g.
			// place(...).AddComponent<BoxCollider>().
			go.name = name;
			go.transform.parent = parent;
			return go;
		}

		static GameObject node(Transform parent, string name)
		{
			// Transform.Find returns null for a missing name, and reading gameObject then throws,
			// so every name passed here must exist under parent.
			return parent.Find(name).gameObject;
		}

		static UILabel label(Transform parent, string name)
		{
			return node(parent, name).AddComponent<UILabel>();
		}

		/// <summary>
		/// The main scene: its frame (MainSceneControl) with the map panel, the info and player
		/// panels, the menus and the popups, laid out under the names the scripts find them by;
		/// and the prefabs and app bundles it loads by name.
		/// </summary>
		static void mainScene()
		{
			new GameObject("PanelMessage").AddComponent<MessagePanel>();
			GameObject root = new GameObject("myPanel");
			// All fourteen popups and overlays start off; the map panel, the bottom menu and the
			// player panel stay on.
			MainSceneControl main = root.AddComponent<MainSceneControl>();
			foreach (GameObject panel in new GameObject[] { main.packFm, main.propertyFm, main.taskFm, main.shopPanelFm, main.rechargePanel, main.socialFm, main.auctionPanel, main.randomEventsPanel, main.quitLogin, main.popupsBoxObj, main.fightingPanel, main.specialStatusPanel, main.loadingObj, main.mapComeBackObj })
				panel.SetActive(false);

			// The map panel: the map loaded, the room's entities and the back button.
			Transform maps = place(main.mapPanelObj, root.transform, "PanelMaps").transform;
			RoomEntityManager entities = main.roomEntityManager;
			place(entities.gameObject, maps, "PanelEntity");
			// ComeBack goes under maps' PanelButton child, and its click sends mapComeBack to
			// root.
			message(place(main.mapComeBackObj, maps.Find("PanelButton"), "ComeBack").transform, root, "mapComeBack");
			// The full namespace picks the login scene's ActivePanel; the property popup below
			// uses com.spring.ActivePanel.
			hidden<com.spring.jsgs.loginScene.ActivePanel>(entities.activePanel);

			// The bottom: the info panel and the menu.
			Transform bottom = node(root.transform, "PanelBottom").transform;
			InfoPanelManager info = place(main.infoPanelObj, bottom, "PanelInfo").AddComponent<InfoPanelManager>();
			message(info.switchButton.transform, info.gameObject, "switchPanel");
			info.InfoMsgLabel.transform.parent = info.InfoMsgPanel.transform;
			// The message label moves under its panel, and InfoMsgLabelControl is pointed at that
			// label's object.
			info.InfoMsgPanel.AddComponent<InfoMsgLabelControl>().labelObj = info.InfoMsgLabel.gameObject;
			Transform entityPanel = place(info.entityInfoMsgPanel, info.transform, "PanelEntityInfoMsg").transform;
			info.entityInfoMsgLabel.transform.parent = entityPanel;
			place(info.button1, entityPanel, "Button1");
			place(info.button2, entityPanel, "Button2");
			// Button1 and Button2 are info's own objects placed just above; Button3 and Button4
			// must already be under entityPanel. Labels are appended in button order, so list
			// index 0 is Button1's label.
			for (int i = 1; i <= 4; i++)
			{
				Transform button = entityPanel.Find("Button" + i);
				message(button, info.gameObject, "onInfoMsgBtnClick");
				info.entityInfoMsgBtnLabelList.Add(label(button, "Label"));
			}
			message(entityPanel.Find("closeBtn"), info.gameObject, "closeEntityInfoMsgPanel");
			info.titleLabel.transform.parent = info.titleObject.transform;
			foreach (GameObject panel in new GameObject[] { info.InfoMsgPanel, info.entityInfoMsgPanel, info.titleObject })
				panel.SetActive(false);

			Transform grid = place(main.bottomBtnsObj, bottom, "PanelMainMenu").transform.Find("ToggleGrid");
			// toggleBtn is renamed Toggle1 so the loop below finds it, and it starts checked.
			place(main.toggleBtn.gameObject, grid, "Toggle1");
			main.toggleBtn.startsActive = true;
			for (int id = 1; id <= 6; id++)
			{
				Transform toggle = grid.Find("Toggle" + id);
				// An existing UIToggle is reused and the others get one; all six share group 1, so
				// one menu entry is checked at a time.
				message(toggle, root, "onMenuBtnClick");
				(toggle.GetComponent<UIToggle>() ?? toggle.gameObject.AddComponent<UIToggle>()).group = 1;
			}
			node(root.transform, "PanelPlayer").AddComponent<PlayersPanel>();

			// The popups.
			Transform popups = node(root.transform, "PanelPopups").transform;
			main.popupsBoxObj.transform.parent = popups;
			message(main.popupsBoxObj.transform.Find("closeBtn"), root, "onCloseCurrentPanel");
			PartFm part = place(main.propertyFm, popups, "Panel_Role").AddComponent<PartFm>();
			// PartFm's own myPanel object is destroyed and the field is pointed at root, the
			// object the close buttons also message.
			UnityEngine.Object.Destroy(part.myPanel);
			part.myPanel = root;
			message(part.closeBtn.transform, root, "onCloseCurrentPanel");
			string[] tabs = { "Check_ShuXing", "Check_ZhuangBei", "Check_WuGong", "Check_ZhanJi" };
			UIToggle[] toggles = { part.shuXingBtn, part.zhuangBeiBtn, part.wuGongBtn, part.zhanJiBtn };
			for (int i = 0; i < tabs.Length; i++)
			{
				// The four role tabs share group 2, apart from the menu's group 1, and each gets a
				// collider so it can be clicked.
				place(toggles[i].gameObject, part.transform.Find("PanelBtns"), tabs[i]).AddComponent<BoxCollider>();
				toggles[i].group = 2;
			}
			part.shuXingBtn.startsActive = true;
			foreach (GameObject panel in new GameObject[] { part.equipPanel, part.wugongPanel, part.recordPanel })
				panel.SetActive(false);
			PropertyPanel property = part.propertyPanel.AddComponent<PropertyPanel>();
			property.giftBtn.transform.Find("Label").gameObject.AddComponent<UILabel>();
			hidden<BindPanel>(property.bindPanel);
			hidden<com.spring.ActivePanel>(property.giftObj);
			// The five kill-setting controls move under killPanel, which then starts off with
			// them.
			foreach (Component c in new Component[] { property.killSubBtn, property.killCancelBtn, property.killAlterLabel, property.killInput, property.killSetting })
				c.transform.parent = property.killPanel.transform;
			property.killPanel.SetActive(false);
			property.sc.gameObject.SetActive(false);

			// The skill tab: the sect's skills (two rows of five) and the basic ones, copies of the
			// SkillItem prefab; the give-up panel, the special moves, the fight set (CommonSkill)
			// and its own security code panel. The records tab.
			SkillItem item = skillItem();
			SkillPanel skills = part.wugongPanel.AddComponent<SkillPanel>();
			// Ten sect skill copies fill two rows of five: i / 5 + 1 gives the row, so skill3
			// lands in fightRow1 and skill7 (7 / 5 = 1) in fightRow2.
			for (int i = 0; i < 10; i++)
				skills.fightList.Add(copy(item, node(skills.grid.transform, "fightRow" + (i / 5 + 1)).transform, "skill" + i));
			// Twelve basic skill copies go under basicGrid, named basic0 to basic11.
			for (int i = 0; i < 12; i++)
				skills.basicList.Add(copy(item, node(skills.transform, "basicGrid").transform, "basic" + i));
			label(skills.learnBtn.transform, "Label");
			foreach (Component c in new Component[] { skills.giveupInput, skills.sureBtn, skills.cancelBtn, skills.alterLabel, skills.killSetting })
				c.transform.parent = skills.giveupObject.transform;
			// The chained assignment first puts closeBtn's parent under uniqueDesc, then puts
			// textList under the same transform.
			skills.textList.transform.parent = skills.closeBtn.transform.parent = skills.uniqueDesc.transform;
			label(skills.textList.transform, "Label");
			// The fight set's own item object is destroyed and replaced by the SkillItem prefab
			// the skill rows were copied from.
			UnityEngine.Object.Destroy(skills.cs.item.gameObject);
			skills.cs.item = item;
			skills.sc = hidden<SecurityCode>(node(skills.transform, "sc"));
			foreach (GameObject panel in new GameObject[] { skills.giveupObject, skills.uniqueDesc, skills.cs.gameObject })
				panel.SetActive(false);
			part.recordPanel.AddComponent<com.spring.mainScene.Popups.Record.RecordFm>();
			message(place(main.shopPanelFm, popups, "Panel_Shop").transform.Find("Btn_Close"), root, "onCloseCurrentPanel");
			// packFm is placed under the popups before bag adds PackagePanel to it and builds the
			// equipment tab of part.
			place(main.packFm, popups, "Panel_Package");
			bag(root, main, part);
			trade(root, main);

			// The older menu of check boxes, showing the same panels.
			MainSceneManager menu = node(bottom, "PanelMenu").AddComponent<MainSceneManager>();
			GameObject[] panels = { menu.personPanel, menu.rolePanel, menu.packagePanel, menu.taskPanel, menu.socialPanel, menu.rechargePanel };
			// The menu's own panel objects are destroyed and its fields pointed at the main
			// scene's panels, so both menus show and hide the same objects.
			foreach (GameObject blank in panels)
				UnityEngine.Object.Destroy(blank);
			menu.personPanel = node(root.transform, "PanelPlayer");
			menu.rolePanel = main.propertyFm;
			menu.packagePanel = main.packFm;
			menu.taskPanel = main.taskFm;
			menu.socialPanel = main.socialFm;
			menu.rechargePanel = main.rechargePanel;
			string[] boxes = { "Checkbox_JiangHu", "Checkbox_JueSe", "Checkbox_RenWu", "Checkbox_BaoGuo", "Checkbox_SheJiao", "Checkbox_ChongZhi" };
			UIToggle[] checks = { menu.jhTog, menu.jsTog, menu.rwTog, menu.bbTog, menu.sjTog, menu.czTog };
			// The six check boxes are renamed in the same order as the panels they stand beside.
			for (int i = 0; i < boxes.Length; i++)
				place(checks[i].gameObject, menu.transform, boxes[i]);

			SpecialStateControl state = main.specialStatusPanel.AddComponent<SpecialStateControl>();
			message(state.deathBtn.transform, state.gameObject, "closeThisPanel");
			state.deathObj.SetActive(false);
			state.stunnedObj.SetActive(false);
			main.randomEventsPanel.AddComponent<UIPanel>();
			label(main.randomEventsPanel.transform, "Label");
			node(main.randomEventsPanel.transform, "Texture").AddComponent<UITexture>();

			// The fighting panel: each side's energy panel (name, bars, portrait, buffs), the
			// moves and unique skills, the flee (leave) and dose buttons, and the effects.
			FightingManager fight = main.fightingPanel.AddComponent<FightingManager>();
			// The player side's PanelChangeManager is replaced by one on playerEnergy;
			// enemyPanelManager is assigned from enemyEnergy the same way.
			UnityEngine.Object.Destroy(fight.playerPanelManager.gameObject);
			fight.playerPanelManager = place(fight.playerEnergy.gameObject, fight.transform, "PlayerEnergy").AddComponent<PanelChangeManager>();
			fight.enemyPanelManager = place(fight.enemyEnergy.gameObject, fight.transform, "EnemyEnergy").AddComponent<PanelChangeManager>();
			node(fight.playerEnergy.transform, "Buffs").AddComponent<CombatBuffManager>();
			node(fight.enemyEnergy.transform, "Buffs").AddComponent<CombatBuffManager>();
			fight.skillBtnObj.transform.parent = fight.gestPanel.transform;
			fight.uniqueSkillPanel.transform.parent = fight.skillPanel.transform;
			fight.skillEffectsManager.transform.parent = fight.effectPanel.transform;
			Transform flee = node(fight.transform, "fleeBtn").transform;
			message(flee, fight.gameObject, "requestLeaveFighting");
			place(fight.btnLabel.gameObject, flee, "Label");
			Transform dose = node(fight.transform, "doseBtn").transform;
			message(dose, fight.gameObject, "requestDose");
			label(dose, "Label").text = "服药";
			// The dose button's sprite starts with nothing filled.
			node(dose, "Sprite").AddComponent<UISprite>().fillAmount = 0;
			// The task popup (menu 4): the daily tasks' list and its row prefab.
			TaskPanel tasks = main.taskFm.AddComponent<TaskPanel>();
			tasks.panel.AddComponent<UIScrollView>();
			tasks.grid.transform.parent = tasks.panel.transform;
			tasks.grid.AddComponent<UIGrid>();
			// prefab returns the object, and GetComponent expects a TaskItem already on it; the
			// row's label and sprite then move under its button.
			TaskItem row = prefab(tasks.taskItem.gameObject).GetComponent<TaskItem>();
			row.taskBtnLabel.transform.parent = row.taskBtnSprite.transform.parent = row.taskBtn.transform;

			// The social popup (menu 5): its tabs, the chat (with the player info it opens), the
			// friend and enemy list, the ranks and the help.
			SocialPanel social = main.socialFm.AddComponent<SocialPanel>();
			node(social.transform, "Background").AddComponent<UISprite>();
			UIButton[] socialTabs = { social.btn_chat, social.btn_friend, social.btn_enemy, social.btn_rank, social.btn_help };
			// Check_1 to Check_5 follow the array order: chat, friend, enemy, rank, help, each
			// with a Sprite child given a UISprite.
			for (int i = 0; i < socialTabs.Length; i++)
				node(place(socialTabs[i].gameObject, social.transform, "Check_" + (i + 1)).transform, "Sprite").AddComponent<UISprite>();
			NewChatPanel chat = social.chatPanel.AddComponent<NewChatPanel>();
			string[] chatButtons = { "world_1", "master_2", "whisper_3", "notice_4", "friend_5", "emotion_6", "send_7" };
			UIButton[] chatTabs = { chat.worldBtn, chat.masterBtn, chat.whiperBtn, chat.noticeBtn, chat.friendBtn, chat.emotionBtn, chat.sendBtn };
			for (int i = 0; i < chatTabs.Length; i++)
			{
				// Chat buttons are named after their role with a one-based suffix, world_1 to
				// send_7, and each gets a label and a sprite.
				Transform button = place(chatTabs[i].gameObject, chat.transform, chatButtons[i]).transform;
				label(button, "Label");
				node(button, "Sprite").AddComponent<UISprite>();
			}
			chat.notContentLabel.gameObject.AddComponent<UITextList>();
			chat.msgGrid.transform.parent = chat.msgShowPanel.transform;
			chat.friendGrid.transform.parent = chat.popupFriend.transform;
			chat.emotionGrid.transform.parent = chat.popupEmotion.transform;
			prefab(chat.chatItem.gameObject);
			prefab(chat.chatListItem.gameObject);
			foreach (GameObject panel in new GameObject[] { chat.popupFriend, chat.popupEmotion, chat.collider })
				panel.SetActive(false);
			place(chat.pi.gameObject, chat.transform, "PlayerInfo").SetActive(false);
			RankPanel rank = social.rankPanel.AddComponent<RankPanel>();
			label(rank.tog_menu.transform, "Label");
			node(rank.tog_menu.transform, "Sprite").AddComponent<UISprite>();
			rank.tog_menu.group = 3;
			prefab(rank.tog_menu.gameObject);
			// The rank grid moves under the ScrollView child, which gets the UIScrollView.
			rank.grid.transform.parent = node(rank.transform, "ScrollView").AddComponent<UIScrollView>().transform;
			prefab(rank.rankItem.gameObject);
			FriendPanel friends = social.friendPanel.AddComponent<FriendPanel>();
			// The friend list's own row object is destroyed, and it shares the rank panel's row
			// prefab.
			UnityEngine.Object.Destroy(friends.rankItem.gameObject);
			friends.rankItem = rank.rankItem;

			// Prefabs and the maps' bundles.
			Resources.define("GestMovesBtn", go => {
				// With a null target each created button messages its own object.
				message(go.transform, null, "onGestMovesBtnClick");
				label(go.transform, "Label");
				node(go.transform, "SpriteImg").AddComponent<UISprite>();
			});
			Resources.define("UniqueSkillBtn", go => {
				message(go.transform, null, "onUniqueSkillClick");
				label(go.transform, "Label");
				node(go.transform, "CoolingSprite").AddComponent<UISprite>().fillAmount = 0;
			});
			Resources.define("NormalAttackObj", go => node(go.transform, "Sprite").AddComponent<UISprite>());
			Resources.define("DamageLabelObject", go => label(go.transform, "Label"));
			foreach (string effect in new string[] { "Buff", "Dodge", "Fist" })
				Resources.define("Effects/" + effect + "Controller", go => go.AddComponent<UISpriteAnimation>());
			// Every equipment entry with a non-empty weaponType defines Effects/<type>Controller
			// with an Animator; entries sharing a type define the same name again.
			foreach (EquipmentData weapon in DataCache.equipmentList.equipmentList)
				if (weapon.weaponType != string.Empty)
					Resources.define("Effects/" + weapon.weaponType + "Controller", go => go.AddComponent<Animator>());
			Resources.define("MapButton", go => {
				label(go.transform, "Label");
				message(go.transform, null, "onMapBtnClick");
			});
			Resources.define("MonsterButton", go => {
				RoomEntityItem item = go.AddComponent<RoomEntityItem>();
				place(item.kSp.gameObject, go.transform, "bg");
				place(item.imgSp.gameObject, go.transform, "Img");
				place(item.DzObj, go.transform, "Dizziness");
				place(item.hpSlider.gameObject, go.transform, "SliderHP");
				message(go.transform, null, "onClick");
			});
			Resources.define("PanelMap", go => map(go, false));
			foreach (MapAreaData area in DataCache.sceneData.worldMapDataList)
			{
				// Only the area whose roomId is 5050 gets the novice parts; novice is a new local
				// on each pass, so each callback keeps its own value.
				bool novice = area.roomId == 5050;
				Resources.define(area.roomName, go => map(go, novice));
			}
		}

		/// <summary>
		/// The SkillItem prefab: its icon (Item), the button, holds the name and level labels.
		/// </summary>
		static SkillItem skillItem()
		{
			// The name and level labels move under the Item button before makePrefab, so every
			// copy made later has the same layout.
			SkillItem item = new GameObject("SkillItem").AddComponent<SkillItem>();
			place(item.item.gameObject, item.transform, "Item").AddComponent<UIButton>();
			item.nameLabel.transform.parent = item.levelLabel.transform.parent = item.item.transform;
			Engine.makePrefab(item.gameObject);
			return item;
		}

		static SkillItem copy(SkillItem prefab, Transform parent, string name)
		{
			// Instantiate copies the whole prefab object; the cast gives back the copy's
			// SkillItem, which place then renames and parents.
			SkillItem item = (SkillItem)UnityEngine.Object.Instantiate(prefab);
			place(item.gameObject, parent, name);
			return item;
		}

		/// <summary>
		/// A map bundle: MapManager with its background and, for an area, the room backgrounds
		/// (its name and 0 or 1); the novice village's also holds NoviceMapManager with its task
		/// button and label and the guide's marker (SignControl).
		/// </summary>
		static void map(GameObject go, bool novice)
		{
			MapManager map = go.AddComponent<MapManager>();
			node(map.mapBgObj.transform, "Texture").AddComponent<UITexture>();
			// The plain PanelMap bundle has no room backgrounds; an area bundle named Foo holds
			// Foo0 and Foo1, each with a texture, starting off and listed in bgObjList in that
			// order.
			if (go.name != "PanelMap")
			{
				for (int i = 0; i < 2; i++)
				{
					GameObject bg = node(go.transform, go.name + i);
					node(bg.transform, "Texture").AddComponent<UITexture>();
					bg.SetActive(false);
					map.bgObjList.Add(bg);
				}
			}
			// Every bundle except the novice village's stops here.
			if (!novice)
				return;
			NoviceMapManager guide = go.AddComponent<NoviceMapManager>();
			message(guide.taskBtn.transform, go, "onTeskBtnClick");
			message(node(go.transform, "jumpOverBtn").transform, go, "jumpOverNoviceMap");
			// The task label moves under the bundle's taskPanel child, and the guide's marker is
			// renamed Sign with the bundle as its parent object.
			guide.taskLabel.transform.parent = go.transform.Find("taskPanel");
			place(guide.signControl.gameObject, go.transform, "Sign");
			guide.signControl.parentObj = go;
		}
	}
}
