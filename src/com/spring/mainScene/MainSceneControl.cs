/*
 * Runs the main game scene. It scales the root object to the screen, chooses and loads the
 * starting map, and switches which popup panel is visible in response to menu toggles and
 * messages. It works with the rest of the game mainly through MessageManager events, which are
 * registered in Awake and Start and removed in OnDestroy, and it reads shared state from
 * DataCache. A map load goes from addMaps through an asset bundle coroutine to addImgMaps, which
 * also shows any pending random event. Entering a room subscribes to room and attack data, and
 * each attack update runs fightingEvent, which drives the fight panel, the player's death or faint
 * state and the combat text.
 */
using System;
using garnotix.units;
using UnityEngine;
using SimpleJson;
using com.spring.jsgs.domain;
using com.spring.jsgs.units;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using com.spring.jsgs.socket;
using com.spring.jsgs.loginScene;

namespace com.spring.mainScene
{
		public class MainSceneControl : MonoBehaviour
		{
				//背包主界面
				public GameObject packFm;
				//资料设置
				public GameObject propertyFm;	
				//任务界面
				public GameObject taskFm;
				//商城面板
				public GameObject shopPanelFm;
				//充值面板
				public GameObject rechargePanel;
				//聊天界面
				public GameObject socialFm;
				//加载物体
				public GameObject loadingObj;
				//地图区域
				public GameObject mapPanelObj;
				//地图返回按钮
				public GameObject mapComeBackObj;
				//战斗面板物体
				public GameObject fightingPanel;
				//特殊状态面板
				public GameObject specialStatusPanel;
				//拍卖面板
				public GameObject auctionPanel;
				//随机事件面板
				public GameObject randomEventsPanel;
				//退出面板物体
				public GameObject quitLogin;
				public MessagePanel popupsMsg;
				public GameObject infoPanelObj;
				public GameObject bottomBtnsObj;
				public GameObject popupsBoxObj;
				public RoomEntityManager roomEntityManager;
				public UIToggle toggleBtn;
				public UISprite mapSprite;
				//当前窗口ID
				private int currentBtnId = 1;
				//当前弹出窗体
				private GameObject currentPopupsFm;
				//当前信息面板
				private GameObject currentInfoFm;
				//当前地图物体
				private GameObject currentMapsObj;
		
				private int imgInt;
				private bool isFighting = false;
				private AttackResults aResults;
		
				/// <summary>
				/// Counts Android back-key presses inside the two-second window that levelCLick
				/// resets.
				/// </summary>
				private int clickLevel = 0;//用户点击返回键的次数
				private int reConnectCount = 0;
				
				public void onMenuBtnClick (GameObject Btn)
				{
						// Toggle objects are expected to be named "Toggle" plus a number, so
						// "Toggle3" yields 3, the pack panel. A name whose remainder is not
						// numeric makes Convert.ToInt32 throw a FormatException.
						int Id = Convert.ToInt32 (Btn.name.Replace ("Toggle", string.Empty));
						SoundCall.playSound ("PushButton");
						// Players below level 10 are still in the novice guide, so any menu click
						// closes the instruction that is currently shown.
						if (DataCache.playerData.mySelfData.level < 10) {
								MessageManager.dispatch ("Novice.closeInstruction");
						}
						if (currentBtnId != Id || Id == 1) {
								currentBtnId = Id;
								changePanel (Id);
						} 
				}
		
				public void openPopupsPanel (int id)
				{
						// Applies the same rule as onMenuBtnClick to callers that pass an id
						// directly, without the click sound or the novice step.
						if (currentBtnId != id || id == 1) {
								currentBtnId = id;
								changePanel (id);
						}
				}
		
				//该方法仅针对场景中的提示信息以及tile物品显示等状态数据
				public void openInfoPanel (int type)
				{
						// Uses the same swap pattern as changePanel: remember the old panel, pick
						// the new one, show the new one, and hide the old one only if the two
						// differ. Type 0 clears the panel, so the previous one is hidden.
						GameObject fObj = currentInfoFm;
						switch (type) {
						case 0:
								currentInfoFm = null;
								break;
						case 1:
				
								break;
						case 2:
				
								break;
				
						default:
								break;
						}
						if (currentInfoFm != null && fObj != currentInfoFm) {
								currentInfoFm.SetActive (true); 
						}
						if (fObj != null && fObj != currentInfoFm) {
								fObj.SetActive (false);        	
						}
				}
		
				public void onCloseCurrentPanel (GameObject Btn)
				{
						// Turns toggleBtn on and resets currentBtnId to 1. The Btn argument is not
						// read, which is why fightingDispatch can pass null.
						toggleBtn.value = true;
						currentBtnId = 1;
						if (currentPopupsFm != null) {
								currentPopupsFm.SetActive (false);
								popupsBoxObj.SetActive (false);
								if (DataCache.sceneData.mapGrade < 3 && DataCache.playerData.mySelfData.level < 10) {
										MessageManager.dispatch ("Novice.closeInstruction");	
								}
								// The novice panel is reopened only at exactly level 7 or level 9,
								// and only when a popup was actually open.
								if (DataCache.playerData.mySelfData.level == 7 || DataCache.playerData.mySelfData.level == 9) {
										MessageManager.dispatch ("Novice.openPanel", null, "MainSceneControl");	
								}
						}
						currentPopupsFm = null;
				}
				
				public void mapComeBack (GameObject btn)
				{
						if (DataCache.playerData.mySelfData.level < 10) {
								MessageManager.dispatch ("Novice.closeInstruction");
						}
						// Grade 3 leaves the room through the server and then calls leaveRoomEnd.
						// Grade 4 dispatches room event 2, which sets the grade to 3 and removes
						// the room entities. Any other grade does nothing.
						if (DataCache.sceneData.mapGrade == 3) {
								SceneClient.leaveRoom (leaveRoomEnd);
						} else if (DataCache.sceneData.mapGrade == 4) {
								MessageManager.dispatch ("MapManager.roomEvent", 2);
						}
				}
				//打开聊天界面
				public void openChat ()
				{
			
				}

				#region Unity Event
				void Awake ()
				{
						Application.targetFrameRate = 30;
						// The listeners are registered in Awake so that addMaps is already
						// listening when Start dispatches "MapManager.addMapObj".
						BindEventListener.init ();	
						DataCache.actionStringList.init ();
						MessageManager.addListener ("MapManager.addMapObj", addMaps); //添加地图物体资源
						MessageManager.addListener ("MainScene.FightEnd", fightingEnd);
						MessageManager.addListener ("MapManager.roomEvent", mapRoomEvent); //地图房间事件
						MessageManager.addListener ("MainScene.OpenLoading", loadingObjControl);//打开加载界面
						MessageManager.addListener ("MainScene.PopupsMsg", popupsMsgPanel); //打开提示面板
						MessageManager.addListener ("MainScene.PopupsShop", popupsShopPanel); //打开商店面板
				}
		
				void Start ()
				{
						//物体大小自适应，以全屏宽度为基准
						float sH = Screen.width / 682f;
						// The scale is the smaller of width/682 and height/1024, applied equally
						// to all three axes. For a 1364x1024 screen, sH is 2 and sV is 1, so the
						// scale is 1 and the height decides.
						float sV = Screen.height / 1024f;
				
						Vector3 sc = gameObject.transform.localScale;
						if (sH < sV) {
								sc.x = sH;
								sc.y = sH;
								sc.z = sH;	
						} else {
								sc.x = sV;
								sc.y = sV;
								sc.z = sV;
						}
						gameObject.transform.localScale = sc;
			
						string mapName = string.Empty;
						// When areaId is 0 or the area is not found, mapName stays empty and
						// currentMapId is not updated.
						if (DataCache.playerData.mySelfData.areaId != 0) {
								MapAreaData mad = DataCache.sceneData.getAreaMap (DataCache.playerData.mySelfData.areaId);
								if (mad != null) {
										mapName = mad.roomName;
										DataCache.sceneData.currentMapId = System.Convert.ToInt32 (DataCache.playerData.mySelfData.areaId);
										MessageManager.dispatch ("MainScene.OpenInfoMsgPanel", string.Empty, true, true, mad.roomAreaName);
								}
						}
						LogManager.debug ("--------------mapKey:" + mapName + "-----------mapId:" + DataCache.playerData.mySelfData.areaId);
						// At level 10 or above, the saved map is used, or "PanelMap" if there is
						// none. A level-10 player whose area is "xinshoucun" is sent back to the
						// login scene with repeatRegist set, and the method returns before any map
						// loads or the disconnect listener is added. Players below level 10 always
						// get "PanelMap" and are flagged as being on the novice map.
						if (DataCache.playerData.mySelfData.level >= 10) {
								mapName = mapName != string.Empty ? mapName : "PanelMap";
								if (DataCache.playerData.mySelfData.level == 10 && mapName == "xinshoucun") {
										DataCache.repeatRegist = true;
										Application.LoadLevel ("loginScenes");	
										return;
								}
						} else {
								DataCache.sceneData.isNoviceMap = true;
								mapName = "PanelMap";
						}
				
						MessageManager.dispatch ("MapManager.addMapObj", mapName);
						// This listener is added only after the map request. OnDestroy removes it
						// together with the Awake listeners.
						MessageManager.addListener ("disconnect", disEvent);
						showMessage ();
				}
		
				void OnDestroy ()
				{
						MessageManager.removeListener ("MapManager.addMapObj", addMaps);
						MessageManager.removeListener ("MainScene.OpenLoading", loadingObjControl);
						MessageManager.removeListener ("MapManager.roomEvent", mapRoomEvent);
						MessageManager.removeListener ("MainScene.FightEnd", fightingEnd);         
						MessageManager.removeListener ("MainScene.PopupsMsg", popupsMsgPanel);
						MessageManager.removeListener ("MainScene.PopupsShop", popupsShopPanel);
						MessageManager.removeListener ("disconnect", disEvent);
						// These detach the room and attack data listeners that mapRoomEvent adds,
						// for the case where the scene is destroyed while still inside a room.
						DataCache.attackData.removeListener (fightingEvent);
						DataCache.roomData.removeListener (changeRoomData);
				}
		
				void Update ()
				{
						if (DataCache.isKickOut) {
								LogManager.debug ("你被踢下线！");
								// The flag is polled every frame and cleared before kickOut runs,
								// so the kick-out flow starts only once.
								DataCache.isKickOut = false;
								kickOut ();	
						}
			
						//用户点击Android系统方法按钮 退回键值为Android:27
						if (Application.platform == RuntimePlatform.Android) {
								if (Input.GetKeyUp (KeyCode.Home)) {
										Application.Quit ();
								}
								//用户点击Android系统 返回键
								if (Input.GetKeyUp (KeyCode.Escape)) {				
										// On the spring channel, the first back press shows
										// quitLogin and schedules levelCLick two seconds later to
										// reset the count, and a second press inside that window
										// disconnects. CancelInvoke runs first so that each press
										// restarts the window. Other channels hand the exit to
										// UCSdkManager.exit.
										if (UCSdkManager.currentChannel == UCSdkManager.Channel.spring) {
												clickLevel++;
												CancelInvoke ("levelCLick");
												if (clickLevel == 1) {
														Invoke ("levelCLick", 2);
														quitLogin.SetActive (true);	
												} else if (clickLevel == 2) {
														SocketClient.disconnect ();
												}
										} else {
												UCSdkManager.exit ();
										}	
								}	
						}
			
				}
				#endregion
		
				#region local Method
				private void showMessage ()
				{
						// The security-code prompt appears only when no code is set and the player
						// is level 20 or higher.
						if (DataCache.playerData.mySelfData.securityCode == 0 && DataCache.playerData.mySelfData.level >= 20) {
								popupsMsg.open ("请在角色属性中设置安全码，保护角色安全。");
						}
				}
		
				private void disEvent ()
				{
						LogManager.debug ("收到断开事件");	
						popupsMsg.open ("您与服务器断开链接，2秒后退回登陆界面。");
						// changeScene is invoked by its name as a string, so renaming that method
						// would break the call silently. The same applies to levelCLick,
						// RequestTimedOut and openSpecialStatusPanel.
						Invoke ("changeScene", 2);
				}
		
				private void kickOut ()
				{
						popupsMsg.open ("您的账号在另一地点登陆，即将退回登陆界面");
						SocketClient.disconnect ();
						Invoke ("changeScene", 2);	
				}
		
				private void changeScene ()
				{
						Application.LoadLevel ("loginScenes");
				}
		
				private void levelCLick ()
				{
						clickLevel = 0;
						quitLogin.SetActive (false);	
				}		
		
				private void leaveRoomEnd (int code, JsonObject data)
				{
						LogManager.debug ("离开房间返回：" + data);
						// A reply that carries "msg" has that text shown and the room state left
						// unchanged. Otherwise room event 1 runs, which sets mapGrade to 2 and
						// tears down the room listeners and entities.
						if (data.ContainsKey ("msg")) {
								string msg = Convert.ToString (data ["msg"]);
								MessageManager.dispatch ("MainScene.PopupsMsg", msg);
						} else {
								MessageManager.dispatch ("MapManager.roomEvent", 1);
						}
				}

				private void popupsMsgPanel (Message msg)
				{
						// Needs at least one argument and shows args[0] as text.
						string str = Convert.ToString (msg.args [0]);
						popupsMsg.open (str);	
				}
		
				private void popupsShopPanel (Message msg)
				{
						// One argument opens the auction panel (id 7) for that NPC id. Two or more
						// arguments open the shop (id 0) with the NPC id and the second id.
						// changePanel is called directly here, so currentBtnId is not updated.
						if (msg.args.Length <= 1) {
								changePanel (7);
								int aucNpcId = Convert.ToInt32 (msg.args [0]);
								auctionPanel.GetComponent<com.spring.mainScene.Popups.AuctionPanel> ().getList (aucNpcId);
						} else {
								changePanel (0);
								int npcId = Convert.ToInt32 (msg.args [0]);
								int sId = Convert.ToInt32 (msg.args [1]);
								LogManager.debug ("--------------------npcId:" + npcId + "--------sId:" + sId);		
								shopPanelFm.GetComponent<com.spring.mainScene.Popups.Shop.ShopPanel> ().init (npcId, sId);
						}
				}
		
				//btnId为openPopupsPanel的id的上级
				private void changePanel (int Id)
				{
						// fObj keeps the previous popup so it can be hidden after the new one is
						// chosen. For case 1 below level 10, only a message is shown and the
						// current popup stays open.
						GameObject fObj = currentPopupsFm;
						switch (Id) {
						case 1: //世界
								if (DataCache.playerData.mySelfData.level >= 10) {
										// Grade 3 leaves the room through the server, grade 4
										// steps out to grade 3, and any other grade except 1
										// reloads "PanelMap". Grade 1 needs no action because the
										// world map is already showing.
										if (DataCache.sceneData.mapGrade == 3) {
												SceneClient.leaveRoom (leaveRoomEnd);
										} else if (DataCache.sceneData.mapGrade == 4) {
												MessageManager.dispatch ("MapManager.roomEvent", 2);				
										} else if (DataCache.sceneData.mapGrade != 1) {
												MessageManager.dispatch ("MapManager.addMapObj", "PanelMap");
										}
										currentPopupsFm = null;
								} else {
										MessageManager.dispatch ("MainScene.PopupsMsg", "江湖险恶，请先完成新手引导方能入得江湖之地。");
								}
								break;
						case 2: //资料
								currentPopupsFm = propertyFm;
								break;
						case 3: //背包
								imgInt = 1;
								currentPopupsFm = packFm;
								break;
						case 4: //任务
								currentPopupsFm = taskFm;
								break;
						case 5: //社交
								currentPopupsFm = socialFm;
								break;
						case 6:
								currentPopupsFm = rechargePanel;
								break;
						case 0:
								currentPopupsFm = shopPanelFm;
								break;
						case 7:
								currentPopupsFm = auctionPanel;
								break;
						default:
								break;
						}
						// The popup background box is shown with a newly opened panel and hidden
						// in every other case, including when the world view clears the popup.
						if (currentPopupsFm != null && fObj != currentPopupsFm) {
								currentPopupsFm.SetActive (true);
								popupsBoxObj.SetActive (true);
						}else{
								popupsBoxObj.SetActive (false);
						}
						if (fObj != null && fObj != currentPopupsFm) {
								fObj.SetActive (false);        	
						}
				}

				private void addMaps (Message msg)
				{
						// args[0] serves at once as the music name, the map sprite name and the
						// asset bundle name.
						string spNameStr = System.Convert.ToString (msg.args [0]);
						LogManager.debug ("playMusic---------spNameStr:" + spNameStr);
						SoundCall.playMusic (spNameStr);
						loadingObj.SetActive (true);
						mapSprite.spriteName = spNameStr;
						// Removal of the old map is requested before the new bundle starts
						// loading. The loading screen stays up until addImgMaps runs.
						MessageManager.dispatch ("MapManager.removeMapObj");
						StartCoroutine (LoadAssetBundle.loadSingleGameObject (spNameStr, addImgMaps));
				}
		
				private void addImgMaps (UnityEngine.Object mObj)
				{
						loadingObj.SetActive (false);
				
						// The new map is parented under mapPanelObj and its local scale is reset
						// to 1, so the panel's own scale applies to it.
						GameObject map = Instantiate (mObj) as GameObject;
						map.transform.parent = mapPanelObj.transform;
						map.transform.localScale = new Vector3 (1, 1, 1);
						map = null;
						// A pending random event is shown only after the map is in place.
						// randomEventsMsg clears mapMsgObj, so the event appears once.
						if (DataCache.sceneData.mapMsgObj != null) {
								randomEventsMsg (DataCache.sceneData.mapMsgObj);
						}
				}
				//加载画面物体控制
				private void loadingObjControl (Message msg)
				{
						// Each show restarts a 20-second timeout, and each hide cancels it.
						// RequestTimedOut reports a timeout only if the loading screen is still
						// up.
						bool isShow = System.Convert.ToBoolean (msg.args [0]);
						loadingObj.SetActive (isShow);
						if (isShow) {
								CancelInvoke ("RequestTimedOut");
								Invoke ("RequestTimedOut", 20f);
						}else{
								CancelInvoke ("RequestTimedOut");
						}
				}
				//请求超时方法
				private void RequestTimedOut ()
				{
						if (loadingObj.activeSelf) {
								loadingObj.SetActive (false);
								CancelInvoke ("RequestTimedOut");
								MessageManager.dispatch ("MainScene.PopupsMsg", "此请求已经超时，服务器未响应返回。");
						}
				}

				private void mapRoomEvent (Message msg)
				{
						// 0 enters a room: it shows the back button, builds the entities and
						// subscribes to room and attack data. 1 leaves completely, to grade 2,
						// undoing all of that. 2 sets grade 3 and removes the entities, but keeps
						// the listeners and the back button.
						int closeType = System.Convert.ToInt32 (msg.args [0]);
						if (closeType == 0) {
								mapComeBackObj.SetActive (true);
								roomEntityManager.addRoomEntity ();
								DataCache.roomData.addListener (changeRoomData);
								DataCache.attackData.addListener (fightingEvent);
						} else if (closeType == 1) {
								DataCache.attackData.removeListener (fightingEvent);
								DataCache.roomData.removeListener (changeRoomData);
								DataCache.sceneData.mapGrade = 2;					
								mapComeBackObj.SetActive (false);
								roomEntityManager.removeRoomEntity ();
						} else if (closeType == 2) {
								DataCache.sceneData.mapGrade = 3;
								roomEntityManager.removeRoomEntity ();
						}
				}

				private void changeRoomData ()
				{
						roomEntityManager.changeRoomEntity ();
				}

				private void fightingEvent ()
				{
						// Attack updates are handled only in fight rooms.
						if (DataCache.sceneData.isfightRoom) {
				
								int attacker = DataCache.attackData.attacker;
								int tagId = DataCache.attackData.targetId;
								long mId = DataCache.playerData.mySelfData.entityId;
								//判定战斗双方是否包含有用户本人
								if (attacker == mId || tagId == mId) {
										fightingPanel.SetActive (true);
										// An attackId of 0 means the player has no current
										// opponent, so the opponent is whichever side is not the
										// player. For example, attacker 5 hitting the player gives
										// fId 5. If the player attacks someone other than the
										// current attackId, the panel switches to that target.
										if (DataCache.playerData.mySelfData.attackId == 0) {
												int fId = attacker != mId ? attacker : tagId;
												DataCache.fightingData.entityDataChange (DataCache.fightingData.findFightEntity (fId));
										} else if (attacker == mId && DataCache.playerData.mySelfData.attackId != tagId) {
												DataCache.fightingData.entityDataChange (DataCache.fightingData.findFightEntity (tagId));
										}
										fightingDispatch ();
								} else if (attacker != mId && tagId == DataCache.playerData.mySelfData.attackId) {
										if (DataCache.attackData.attackResults == AttackResults.Killed || DataCache.attackData.attackResults == AttackResults.Stunned) {
												DataCache.fightingData.entityDataChange (null);
										}
								} 
				
								//判定用户本人是否被杀和打晕如果是则处理
								if (tagId == mId) {
										// The result is stored in a field so that
										// openSpecialStatusPanel, invoked 1.5 seconds later, can
										// tell death from faint.
										aResults = DataCache.attackData.attackResults;
										if (aResults == AttackResults.Killed || aResults == AttackResults.Stunned) {
												if (aResults == AttackResults.Killed)
														DataCache.playerData.mySelfData.entityStatus = EntityStatus.Died;
												if (aResults == AttackResults.Stunned)
														DataCache.playerData.mySelfData.entityStatus = EntityStatus.Faint;
												specialStatusPanel.SetActive (true);
												Invoke ("openSpecialStatusPanel", 1.5f);
										}       	
								}
				
								FightEntity attackerEntity = DataCache.roomData.roomDetailData.getFightEntityData (attacker, true);
								//处理对非本用户的战斗结束时的btn状态变化；
								if (attackerEntity != null && attackerEntity.entityId != mId) {
										attackerEntity.attackId = tagId;
										roomEntityManager.setEntityBtnStatus (attackerEntity);
								}       
				
								if (DataCache.attackData.attackResults == AttackResults.Killed || DataCache.attackData.attackResults == AttackResults.Stunned || DataCache.attackData.attackResults == AttackResults.WasDefeated) {
										FightEntity targetEntity = DataCache.roomData.roomDetailData.getFightEntityData (tagId, true);
										// When the room lookup finds nothing for the player's own
										// id, mySelfData is used for the name.
										if (attackerEntity == null && attacker == mId) {
												attackerEntity = DataCache.playerData.mySelfData;
										}
										if (targetEntity == null && tagId == mId) {
												targetEntity = DataCache.playerData.mySelfData;
										}
										if (attackerEntity != null && targetEntity != null) {
												string str = string.Empty;
												if (str == string.Empty || str == null) {
														if (DataCache.attackData.attackResults == AttackResults.Killed) {
																str = targetEntity.kindName + "「啪」地一声倒在地上，嘴角溢出几丝鲜血，痛苦的挣扎了几下就死了。\n$n被$N杀死了。";
														} else if (DataCache.attackData.attackResults == AttackResults.Stunned) {
																str = "[ff7f50]" + targetEntity.kindName + "脚下一个不稳，跌在地上一动也不动了,就此昏了过去。[-]\n$n被$N击晕了。";
														} else if (DataCache.attackData.attackResults == AttackResults.WasDefeated) {
																str = "$N哈哈大笑，说道：承让了。";
														}
												}

												if (str != string.Empty) {
														// A reference comparison with mySelfData picks "你".
														// $N is replaced by the attacker and $n by the
														// target, and Replace is case-sensitive, so the two
														// do not clash. For example, a Killed result with
														// attacker A and the player as target ends in
														// "你被A杀死了" inside colour tags. The opening sentence
														// still uses the target's raw kindName.
														string attackerName = attackerEntity != DataCache.playerData.mySelfData ? attackerEntity.kindName : "你";
														string targetName = targetEntity != DataCache.playerData.mySelfData ? targetEntity.kindName : "你";
														str = str.Replace ("$N", "[ff9900]" + attackerName + "[-]");
														str = str.Replace ("$n", "[ff9900]" + targetName + "[-]");
														str = "[ff0000]" + str + "[-]";
														MessageManager.dispatch ("MainScene.OpenInfoMsgPanel", str, false, false, string.Empty);	
												}
							
					
										}
								}
						}
				}  
		
				private void fightingDispatch ()
				{
						// The first attack of a fight closes the popup, slides the info panel to y
						// 165, slides the bottom buttons to y 200 and hides them on completion,
						// hides the back button and dispatches FightStart. Later attacks only
						// dispatch FightBattle.
						if (isFighting) {
								MessageManager.dispatch ("MainScene.FightBattle");
						} else {
								onCloseCurrentPanel (null);
								tweenPositionObj (infoPanelObj, new Vector3 (0, 165, 0), false);
								tweenPositionObj (bottomBtnsObj, new Vector3 (341, 200, 0), true);
								mapComeBackObj.SetActive (false);
								MessageManager.dispatch ("MainScene.FightStart");
								isFighting = true;	
						}
				}

				private void fightingEnd ()
				{
						isFighting = false;
						// fightingEnd reverses fightingDispatch. attackId is cleared so the next
						// fight starts with no opponent chosen, and the bottom buttons are
						// re-enabled before they slide back to y 512.
						if (DataCache.playerData.mySelfData.attackId != 0) {
								DataCache.playerData.mySelfData.attackId = 0;
						}
						mapComeBackObj.SetActive (true);
						bottomBtnsObj.SetActive (true);
						tweenPositionObj (infoPanelObj, new Vector3 (0, 95, 0), false);
						tweenPositionObj (bottomBtnsObj, new Vector3 (341, 512, 0), false);
				}

				private void openSpecialStatusPanel ()
				{
						// Sends 0 for killed and 1 for stunned.
						int stateInt = 0;
						if (aResults == AttackResults.Stunned) {
								stateInt = 1;
						}
						MessageManager.dispatch ("MainScene.OpenSpecialStatePanel", stateInt);
				}
		
				private void tweenPositionObj (GameObject tObject, Vector3 tData, bool isSet)
				{
						// Tweens localPosition over 0.2 seconds with an ease-out sine. When isSet
						// is true, tweenPositionEnd receives the object through parms[0] and
						// deactivates it once the tween completes.
						TweenParms tp = new TweenParms ();
						tp.Prop ("localPosition", tData);
						tp.Ease (EaseType.EaseOutSine);
						if (isSet) {
								tp.OnComplete (tweenPositionEnd, tObject);
						}
						HOTween.To (tObject.transform, .2f, tp);
				}
		
				private static TweenDelegate.TweenCallbackWParms fw;
		
				private void tweenPositionEnd (TweenEvent e)
				{
						GameObject go = e.parms [0] as GameObject;	
						go.SetActive (false);
				}
		
				private void randomEventsMsg (SimpleJson.JsonObject jb)
				{
						// Runs only when the JSON has "type"; it then also reads "desc". The icon
						// loads from Resources at "randomEvents/<type>", and if that texture is
						// missing, the previous texture stays.
						if (jb.ContainsKey ("type")) {
								randomEventsPanel.SetActive (true);
								string imgIcon = "randomEvents/" + Convert.ToString (jb ["type"]);
								string desc = Convert.ToString (jb ["desc"]);
								randomEventsPanel.transform.FindChild ("Label").GetComponent<UILabel> ().text = desc;
				
								Texture2D texture = Resources.Load (imgIcon) as Texture2D;
								if (texture != null) {
										randomEventsPanel.transform.FindChild ("Texture").GetComponent<UITexture> ().mainTexture = texture;		
								}
								texture = null;
				
								// Cleared so that the next addImgMaps does not show this event
								// again.
								DataCache.sceneData.mapMsgObj = null;
								Resources.UnloadUnusedAssets ();
				
								// The panel fades in over 0.5 seconds, a fade-out is inserted at 2
								// seconds and lasts 0.2 seconds, and the lambda then deactivates
								// the panel. The panel is fully visible from 0.5 to 2 seconds and
								// gone at 2.2 seconds.
								Sequence mySequence = new Sequence (new SequenceParms ());
								UIPanel itemPanel = randomEventsPanel.GetComponent<UIPanel> ();
								mySequence.Append (HOTween.To (itemPanel, .5f, new TweenParms ().Prop ("alpha", 1).Ease (EaseType.EaseInSine)));
								mySequence.Insert (2f, HOTween.To (itemPanel, .2f, new TweenParms ().Prop ("alpha", 0).Ease (EaseType.EaseInSine).OnComplete (
										(TweenEvent eTween) => {
												GameObject go = eTween.parms [0] as GameObject;	
												go.SetActive (false);
										}, randomEventsPanel)));
								mySequence.Play ();
						}
				}
				#endregion
		}
}
