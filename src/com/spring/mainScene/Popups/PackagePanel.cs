/*
 * Drives the inventory screen. It builds a fixed grid of allNum cells and fills each one from the
 * player's cached bag, looking up equipment, item and character prototypes. The player can filter
 * the cells, inspect one and act on it. Start wires every button to btnClick, subscribes to the
 * GetPackageId and EquipUpdate messages, then builds the background rows and the cells, and
 * building the cells calls init to fill them. A cell selection arrives as a GetPackageId message;
 * getMessageData stores it in currentItem and sets up the detail pane and buttons. Actions go to
 * the server through PopupClient, and each reply handler updates the cached bag and redraws
 * through init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using garnotix.units;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using com.spring.jsgs.units;

namespace com.spring.mainScene.Popups {
		public class PackagePanel : EquipPublic {
				/// <summary>
				/// 全部按钮
				/// </summary>
				public UIButton allBtn;
				/// <summary>
				/// 武器按钮
				/// </summary>
				public UIButton wuQiBtn;
				/// <summary>
				/// 防具按钮
				/// </summary>
				public UIButton fangJuBtn;
				/// <summary>
				/// 药品按钮
				/// </summary>
				public UIButton yaoPinBtn;
				/// <summary>
				/// 其它按钮
				/// </summary>
				public UIButton otherBtn;
				/// <summary>
				/// 关闭按钮
				/// </summary>
				public UIButton closeBtn;
				/// <summary>
				/// 装备图集
				/// </summary>
				public UIAtlas equipmentsAtlas;
				/// <summary>
				/// 物品图集
				/// </summary>
				public UIAtlas itemsAtlas;
				/// <summary>
				/// 人物图集
				/// </summary>
				public UIAtlas charactAtlas;
				/// <summary>
				/// 物品名称文本框
				/// </summary> 
				public UILabel nameLabel;
				/// <summary>
				/// 物品描述文本框
				/// </summary> 
				public UILabel descLabel;
				/// <summary>
				/// 物品图标显示位置
				/// </summary>
				public UISprite itemSprite;
				/// <summary>
				/// 强化按钮
				/// </summary>
				public UIButton strenghBtn;
				/// <summary>
				/// 装备按钮
				/// </summary>
				public UIButton equipBtn;
				/// <summary>
				/// 卖出按钮
				/// </summary>
				public UIButton sellBtn;
				/// <summary>
				/// 拍卖按钮
				/// </summary>
				public UIButton auctionBtn;
				/// <summary>
				/// 整理按钮
				/// </summary>
				public UIButton tidyBtn;
				/// <summary>
				/// 背包ITEM网格
				/// </summary>
				public GameObject grid;
				/// <summary>
				/// 背包底板
				/// </summary>
				public UIPanel panel;
				/// <summary>
				/// 格子背景
				/// </summary>
				public GameObject bgFrame;
				/// <summary>
				/// 拍卖面板
				/// </summary>
				public AuctionPopup auctionPopup;
				/// <summary>
				/// 提示框面板
				/// </summary>
				public Popup popup;
				/// <summary>
				/// 物品卖出数量输入框
				/// </summary>
				public UIInput sellInput;
				/// <summary>
				/// 物品预设
				/// </summary>
				public PackageItem itemPrefab;
				/// <summary>
				/// 默认物品数量
				/// </summary>
				private int count = 1;
				/// <summary>
				/// 可用格子数
				/// </summary>
				public static int allNum = 30;
				/// <summary>
				/// 当前选择
				/// </summary>
				private string currentChoose = string.Empty;
				/// <summary>
				/// 格子单元
				/// </summary>
				private PackageItem currentItem;
				/// <summary>
				/// 背包列表
				/// </summary>
				private List<PackageItem> packageList;
				/// <summary>
				/// 物品数据列表
				/// </summary>
				private List<Items> itemsList;
				/// <summary>
				/// 物品数据原型
				/// </summary>
				private List<ItemData> itemDataList;
				/// <summary>
				/// 装备数据原型
				/// </summary>
				private List<EquipmentData> equipList;
				/// <summary>
				/// 人物列表
				/// </summary>
				private List<CharacterData> characterList;//怪物原型
				/// <summary>
				/// 玩家数据
				/// </summary>
				private PlayerData pd;
				/// <summary>
				/// 背包可用
				/// </summary>
				private int enabledNum;
				/// <summary>
				/// 主界面控制器
				/// </summary>
				private MainSceneControl mainControl;

				/// <summary>
				/// Points the novice guide at a bag cell. For each filled, unlocked slot it
				/// resolves the equipment or item prototype. While the panel is active, it
				/// dispatches Novice.openPanel with that cell's "Item" child in two cases: the
				/// equipment is named "短剑" and the player is below level 4, or the item is "兔肉" and
				/// the player is below level 10. Until initCell has created packageList, the guard
				/// makes this a no-op.
				/// </summary>
				public void findNovicenItem() {
						enabledNum = DataCache.playerData.mySelfData.bag.itemCount;
						itemsList = DataCache.playerData.mySelfData.bag.items; //物品数据，背包里面的每个物品及其数量
						characterList = DataCache.characterList.characterList;

						if (packageList != null && packageList.Count > 0 && itemsList.Count >= 0) {
								for (int i = 0; i < allNum; i++) {

										// Slots at or past the unlocked count, or past the end of
										// the bag list, are skipped, so itemsList is never indexed
										// out of range.
										if (i < enabledNum && i < itemsList.Count) {
												long id = itemsList [i].id;//物品ID
												string type = itemsList [i].type;

												if (type == "equipment") {
														// Bag equipment ids are mapped through getId to the
														// prototype id before the lookup.
														EquipmentData equip = equipData (getId (id));

														if (equip != null && DataCache.playerData.mySelfData.level < 4 && equip.name == "短剑" && gameObject.activeSelf) {
																MessageManager.dispatch ("Novice.openPanel", new System.Object[]{ packageList [i].gameObject.transform.FindChild ("Item").gameObject, "PackagePanel_bg" });
														}
												} else if (type == "item") {
														ItemData item = getItemData (id);
														if (item != null && DataCache.playerData.mySelfData.level < 10 && item.name == "兔肉" && gameObject.activeSelf) {
																MessageManager.dispatch ("Novice.openPanel", new System.Object[]{ packageList [i].gameObject.transform.FindChild ("Item").gameObject, "PackagePanel_bg" });
														}
												}
										}
								}
						}
				}

				/// <summary>
				/// 初始化面板
				/// </summary>
				public void init() {
						// Refreshes every cell from the cached bag. It runs from initCell, after
						// each bag-changing server reply, and on every EquipUpdate message. The
						// bag size and contents are reread from DataCache each time.
						enabledNum = DataCache.playerData.mySelfData.bag.itemCount;
						itemsList = DataCache.playerData.mySelfData.bag.items;//物品数据，背包里面的每个物品及其数量
						characterList = DataCache.characterList.characterList;

						if (packageList != null && packageList.Count > 0 && itemsList.Count >= 0) {
								for (int i = 0; i < allNum; i++) {

										// Cells at index enabledNum and above are drawn as locked.
										// Below that, a cell with a matching bag entry is filled
										// and any other cell is hidden.
										if (i < enabledNum) {
												if (i < itemsList.Count) {
														long id = itemsList [i].id;//物品ID
														string type = itemsList [i].type;//物品类型
														string name = itemsList [i].name;//物品名称
														string desc = string.Empty;//物品描述
														string englishName = string.Empty;//物品英文名称
														long gold = 0;//金币售价
														long silver = 0;//银子售价
														long imgId = 0;//图片

														// Normalises the type to the filter keys used by
														// btnClick. Equipment becomes "weapon" if its kind
														// is weapon, otherwise "defence". Items become
														// "medicine" or stay "item". A "mob" keeps its type.
														// When the prototype is missing, the raw type and
														// bag name are kept.
														if (type == "equipment") {
																// From here on id holds the prototype id, and that
																// is what setData stores as the cell's id.
																id = getId (itemsList [i].id); //装备ID
																EquipmentData equip = equipData (id);  //从可装备数据库查询装备数据

																if (equip != null) {
																		type = equip.kind;

																		if (type != "weapon") {
																				type = "defence";
																		}
																		name = equip.name;
																		desc = equip.desc;
																		englishName = equip.englishName;//英文命名
																		gold = equip.gold;
																		silver = equip.silver;

																}
														} else if (type == "item") {
																ItemData item = getItemData (id);

																if (item != null) {
																		if (item.kind == "medicine") {
																				type = item.kind;
																		} else {
																				type = itemsList [i].type; 
																		}
																		name = item.name;
																		desc = item.desc;
																		englishName = item.englishName;
																		imgId = item.imgId;

																		// An image id of 0 means the sprite is named after
																		// the item id; for example, imgId 0 with id 1005
																		// uses 1005.
																		if (imgId == 0) {
																				imgId = item.id;
																		}

																		// A price that Convert.ToInt64 cannot convert is
																		// logged and the exception rethrown. This stops the
																		// refresh of the remaining cells.
																		try {
																				gold = Convert.ToInt64 (item.gold);
																				silver = Convert.ToInt64 (item.silver);
																		} catch (Exception e) {
																				LogManager.debug ("ItemData中的黄金价格不能从string转化成long类型:", e);
																				throw;
																		}
																} else {
																		LogManager.debug ("原型数据里面没有物品ID:" + id);
																}
														} else if (type == "mob") {
																CharacterData cData = getMobDesc (id);

																if (cData != null) {
																		desc = cData.desc;
																		englishName = cData.englishName;
																}
														}

														// A cell is filled only when a name was resolved; a
														// null or empty name hides it.
														if (name != null && name != string.Empty) {
																packageList [i].setData (itemsList [i], name, englishName, id, type, desc, gold, silver, imgId);
														} else {
																packageList [i].open (false);
														}

														// Player entries also take their portrait from the
														// bag entry's img field.
														if (type == "player") {
																packageList [i].setPlayerImg (itemsList [i].img);
																LogManager.debug ("有玩家在背包！" + itemsList [i].img);
														}
												} else {
														packageList [i].open (false);
												}
										} else { //锁定
												// Locked cells get the slot index as their id and
												// the type "lock". getMessageData and the unlock
												// branch of btnClick use that index to price the
												// unlock.
												packageList [i].setData (null, string.Empty, "islock", i, "lock", string.Empty, 0, 0, 0);
										}
								}

								// Reapplies the active filter so a refresh does not show cells the
								// current tab hides.
								if (currentChoose != string.Empty) {
										initAction (currentChoose);
								}
						}

						// Clears the detail pane, since the selected item may have moved or
						// vanished after the refresh.
						itemInfoInit ();
						findNovicenItem ();
				}

				/// <summary>
				/// Order matters here. The prototype lists and pd must be set, and packageList
				/// created, before initCell runs, because initCell calls init, which uses
				/// equipData, getItemData and getId.
				/// </summary>
				private void Start() {
						sellInput.gameObject.SetActive (false);
						itemDataList = DataCache.itemList.itemDataList;
						equipList = DataCache.equipmentList.equipmentList;
						pd = DataCache.playerData.mySelfData;

						EventDelegate.Set (allBtn.onClick, btnClick);
						EventDelegate.Set (wuQiBtn.onClick, btnClick);
						EventDelegate.Set (fangJuBtn.onClick, btnClick);
						EventDelegate.Set (yaoPinBtn.onClick, btnClick);
						EventDelegate.Set (otherBtn.onClick, btnClick);
						EventDelegate.Set (closeBtn.onClick, btnClick);
						EventDelegate.Set (strenghBtn.onClick, btnClick);
						EventDelegate.Set (equipBtn.onClick, btnClick);
						EventDelegate.Set (sellBtn.onClick, btnClick);
						EventDelegate.Set (auctionBtn.onClick, btnClick);
						EventDelegate.Set (tidyBtn.onClick, btnClick);

						packageList = new List<PackageItem> ();
						// GetPackageId delivers a cell selection to getMessageData, and
						// EquipUpdate redraws the grid through init.
						MessageManager.addListener ("GetPackageId", getMessageData);
						//接收到更新装备信息的消息刷新界面
						MessageManager.addListener ("EquipUpdate", init);

						itemSprite.spriteName = string.Empty;
						// Finds the main scene controller used by the strengthen and equip
						// buttons. A failure here is rethrown and skips the grid construction
						// below.
						try {
								mainControl = GameObject.Find ("myPanel").GetComponent<MainSceneControl> ();
						} catch (Exception e) {
								throw e;
						}


						initBg ();
						initCell ();
						itemInfoInit ();
				}

				/// <summary>
				/// Rechecks the novice guide each time the panel is shown to a player below level
				/// 10. On the first enable, before Start has created the cells, findNovicenItem
				/// does nothing.
				/// </summary>
				private void OnEnable() {
						if (DataCache.playerData.mySelfData.level < 10) {
								findNovicenItem ();
						}
				}

				/// <summary>
				/// 初始化生成背包底板
				/// </summary>
				private void initBg() {
						// Builds one background frame per row of six cells. With allNum 30 this
						// gives 5 rows, 130 units apart, at y 195.5, 65.5, -64.5, -194.5 and
						// -324.5.
						int line = Mathf.CeilToInt (allNum / 6f);

						for (int i = 0; i < line; i++) {
								GameObject go = Instantiate (bgFrame) as GameObject;
								go.transform.parent = panel.transform;
								go.transform.localScale = Vector3.one;
								go.transform.localPosition = new Vector3 (0, 195.5f - i * 130, 0);
						}
				}

				/// <summary>
				/// 生成格子
				/// </summary>
				private void initCell() {
						// Creates all allNum cells up front, locked ones included; init later
						// decides what each shows. Positions start at zero and UIGrid lays them
						// out.
						for (int i = 0; i < allNum; i++) {
								PackageItem cell = Instantiate (itemPrefab) as PackageItem;
								cell.transform.parent = grid.transform;
								cell.transform.localPosition = Vector3.zero;
								cell.transform.localScale = Vector3.one;
								packageList.Add (cell);
						}

						grid.GetComponent<UIGrid> ().repositionNow = true;

						init ();
				}

				/// <summary>
				/// 按钮响应
				/// </summary>
				private void btnClick() {
						// Dispatches on the clicked button's GameObject name, so renaming a button
						// object in the scene detaches it from its case.
						string name = UIButton.current.name;

						switch (name) {
						// Filter buttons store their key in currentChoose so init can reapply it.
						// The tidy button is only offered in the unfiltered view.
						case "Btn_All":
								initAction (string.Empty);
								currentChoose = string.Empty;
								tidyBtn.gameObject.SetActive (true);
								break;
						case "Btn_WuQi":
								initAction ("weapon");
								currentChoose = "weapon";
								tidyBtn.gameObject.SetActive (false);
								break;
						case "Btn_FangJu":
								initAction ("defence");
								currentChoose = "defence";
								tidyBtn.gameObject.SetActive (false);
								break;
						case "Btn_YaoPin":
								initAction ("medicine");
								currentChoose = "medicine";
								tidyBtn.gameObject.SetActive (false);
								break;
						case "Btn_Other":
								initAction ("item");
								currentChoose = "item";
								tidyBtn.gameObject.SetActive (false);
								break;
						case "Btn_Close":
								//close
								break;
						// Strengthen and equip both hand the selected cell to EquipUpgrade and
						// open popup panel 2. They differ only in the state value: 2 here and 1
						// for equipping.
						case "Btn_QiangHua":
								if (mainControl != null) {
										EquipUpgrade.currentItem = getEquipItem (); 

										DataCache.playerData.state = 2;
										mainControl.openPopupsPanel (2);
								}
								break;
						case "Btn_Auction":
								auctionPopup.open (true, currentItem.gold);
								break;
						case "Btn_ZhuangBei":
								if (currentItem != null) {
										// The action depends on the label getMessageData gave the
										// button. "装备" opens the equipment popup, "放下" drops a mob
										// or player, and "打开" opens a box through useBoxBack. Any
										// other label uses the item through sellItemBack.
										if (equipBtn.GetComponentInChildren<UILabel> ().text == "装备") {
												EquipUpgrade.currentItem = getEquipItem ();
                        DataCache.playerData.state = 1;
                        mainControl.openPopupsPanel (2);
										} else if (equipBtn.GetComponentInChildren<UILabel> ().text == "放下") {
												PopupClient.dropItem (currentItem.itemId, sellItemBack);
										} else if (equipBtn.GetComponentInChildren<UILabel> ().text == "打开") {
												PopupClient.useItem (currentItem.itemId, useBoxBack);
										} else {
												PopupClient.useItem (currentItem.itemId, sellItemBack);
										}
								}
								break;
						case "Btn_Sell":
								if (currentItem != null) {
										// The sell button reads "卖出" for sellable items. For a
										// locked cell it carries another label ("解锁"), and the
										// click buys the unlock instead.
										if (sellBtn.GetComponentInChildren<UILabel> ().text == "卖出") {
												// Players below level 10 are blocked from selling
												// weapons.
												if(DataCache.playerData.mySelfData.level<10 && currentItem.type == "weapon"){
													MessageManager.dispatch("MainScene.PopupsMsg", "你等级较低，请不要轻易卖出你的武器。");
													return;
												}
												// Gold-priced items sell one unit after a
												// confirmation that shows gold × 50 in silver; for
												// example, gold 3 shows 150. Silver-priced items
												// sell the quantity typed in sellInput, which must
												// be from 1 up to the count held.
												if (currentItem.gold > 0) {
														string info="您确定要以"+(currentItem.gold*50)+"两银子卖出"+currentItem.name;
														popup.info (info, sellGold, popup.close);
												} else {
												// Text that is not a number counts as 0.
												int.TryParse (sellInput.value, out count);
												int num = getNum (currentItem.itemId); 

												if (count > 0 && count <= num) {
														PopupClient.sellItem (currentItem.itemId, count, sellItemBackTrue);
												} else {
														messagePanel.open ("[ffff00]您的物品数不够。[-]");
												}
										}
										} else {
												// Sends one unlock request per slot, from the first
												// locked index up to the clicked one, each costing
												// (index − 19) × 1000. For example, with 22 unlocked
												// slots and slot 23 clicked, the requests cost 3000
												// and 4000.
												for (int i = pd.bag.itemCount; i <= currentItem.id; i++) {
														
														PopupClient.unlockBag ((i - 19) * 1000, unlockBack);
												}
										}
								}
								break;
						case "Btn_Tidy":
								arrangeBag ();
								break;
						default:
								break;
						}
				}

				/// <summary>
				/// 整理背包
				/// </summary>
				private void arrangeBag(){
						PopupClient.arrangeBag (arrangeBack);
				}

				/// <summary>
				/// 背包整理回执
				/// </summary>
				private void arrangeBack(int code, SimpleJson.JsonObject data){
						LogManager.debug("整理背包返回："+code, data);
						// Code 1 means success, and a "msg" field is shown whatever the code is.
						if (code == 1) {
								messagePanel.open("背包整理完成");
						}
						if (data.ContainsKey("msg")) {
							messagePanel.open(Convert.ToString(data["msg"]));
						}
						// When the reply carries the reordered items, the cached bag is rebuilt by
						// parsing them and the grid is redrawn.
						if (data.ContainsKey("items")) {
								DataCache.playerData.mySelfData.bag.parse((SimpleJson.JsonObject)data["items"]);
								init();
						}
				}

				/// <summary>
				/// 开启宝箱回执
				/// </summary>
				private void useBoxBack(int code,SimpleJson.JsonObject data){
						LogManager.debug("使用宝箱返回:"+code, data);
						if (code == 1) {
								// On success the cached box count drops by one, then the grid and
								// detail pane are reset.
								DataCache.playerData.mySelfData.bag.reduceItem (currentItem.itemId, 1);
								init ();
								itemInfoInit();
						}
						
						if (data.ContainsKey("msg")) {
								messagePanel.open(Convert.ToString(data["msg"]));
						}
				}

				/// <summary>
				/// 卖出铜钱物品
				/// </summary>
				private void sellGold(){
						// A confirmed gold-priced sale always sells one unit. count is reset so
						// that sellItemBackTrue reports and deducts exactly one.
						count = 1;
						PopupClient.sellItem (currentItem.itemId, count, sellItemBackTrue); 
				}

				/// <summary>
				/// 获取物品个数
				/// </summary>
				/// <returns>The item count.</returns>
				private int getNum(int itemId) {
						// Finds the bag entry whose key equals the cell's itemId and returns its
						// count. It returns 0 when none matches, which makes any quantity fail the
						// sell check.
						for (int i = 0; i < pd.bag.items.Count; i++) {
								if (itemId == pd.bag.items [i].key) {
										return pd.bag.items [i].count;
								}
						}
						return 0;
				}

				/// <summary>
				/// Gets the equip item.//强化请求
				/// </summary>
				/// <returns>The equip item.</returns>
				private EquipItem getEquipItem() {
						// Builds the request for the equipment popup: handleId as the id, the kind
						// from getType and the bag index from itemId. With no selection it returns
						// null.
						if (currentItem != null) {
								return new EquipItem () {
										id = currentItem.handleId,
										type = getType (currentItem.id),
										bagIndex = currentItem.itemId
								};
						}

						return null;
				}

				/// <summary>
				/// 背包开启回执
				/// </summary>
				private void unlockBack(int code, SimpleJson.JsonObject data) {
						// Success is recognised only by the result text containing "成功"; the code
						// argument is not consulted.
						string result = string.Empty;
					  
						if (data.ContainsKey("result")) {
								result = Convert.ToString (data ["result"]);
						}
						 
						messagePanel.open (result);

						if (result.Contains ("成功")) {
								// Each success raises the cached unlocked count by one and hides
								// the newly opened cell at index itemCount − 1. For example, 22
								// becomes 23 and cell 22 is hidden.
								DataCache.playerData.mySelfData.bag.itemCount++;
								packageList [DataCache.playerData.mySelfData.bag.itemCount - 1].open (false);
						}
				}

				/// <summary>
				/// 出售物品回执
				/// </summary>
				private void sellItemBack(int code, SimpleJson.JsonObject data) {
						// A true "status" field or code 1 counts as success. One unit is removed
						// from the cached bag, then the grid and detail pane are reset.
						if (data.ContainsKey ("status") && Convert.ToBoolean (data ["status"])) {
								code = 1;
						}
						if (code == 1) {
								messagePanel.open ("成功！");
								DataCache.playerData.mySelfData.bag.reduceItem (currentItem.itemId, 1);
								init ();
								itemInfoInit ();
						}

						if (data.ContainsKey ("msg")) {
								messagePanel.open (data ["msg"].ToString());
						}
				}

				/// <summary>
				/// 确定出售物品回执
				/// </summary>
				private void sellItemBackTrue(int code, SimpleJson.JsonObject data) {
						// The reported price and the deduction both scale with count. Gold items
						// earn gold × 50 per unit and silver items half their silver; for example,
						// silver 40 sold 3 times reports 60.
						if (code == 1) {
								SoundCall.playSound("Merchandise");
								string result = "成功卖出";
								// Closes the confirmation popup that sellGold came from, if one is
								// open.
								popup.close ();
								if (currentItem.gold <= 0) {
										result = result + currentItem.name + "获得" + currentItem.silver * 0.5f * count + "两银子";
								} else {
										result = result + currentItem.name + "获得" + (currentItem.gold * 50) * count + "两银子";
								}
								messagePanel.open (result);
								DataCache.playerData.mySelfData.bag.reduceItem (currentItem.itemId, count);
								init ();
								itemInfoInit ();
						} else {
								messagePanel.open ("失败！");
						}
				}

				/// <summary>
				///装备强化回执
				/// </summary>
				private void strenngthBack(int code, SimpleJson.JsonObject data) {
						// Reads an integer result field. Anything other than 1, including a
						// missing field, is reported as failure.
						int result = 0;

						if (data.ContainsKey ("result")) {
								result = Convert.ToInt32 (data ["result"]);
						}

						if (result == 1) {
								messagePanel.open ("成功！");
						} else {
								messagePanel.open ("失败！");
						} 
				}

				/// <summary>
				/// 初始化描述面板
				/// </summary>
				/// <param name="str">String.</param>
				private void initAction(string str) {
						// Shows the cells whose type equals the filter key, or every cell when the
						// key is empty. Only the first itemsList.Count cells are touched; cells
						// past that keep the state init gave them.
						for (int i = 0; i < itemsList.Count; i++) {
								if (packageList [i].type == str || str == string.Empty) {
										packageList [i].open (true);
								} else {
										packageList [i].open (false);
								}
						}
				}

				/// <summary>
				/// 接收物品消息回调
				/// </summary>
				private void getMessageData(Message msg) {
						// Handles a cell selection, where args[0] is the PackageItem and args[1]
						// its description. The quantity resets to 1 and the action buttons are
						// made visible with default labels. Each type branch then hides or
						// relabels what does not apply.
						sellInput.value = "1";
						currentItem = (PackageItem)msg.args [0];
						nameLabel.text = currentItem.name;
						descLabel.text = Convert.ToString (msg.args [1]);

						string type = currentItem.type; 
						auctionBtn.gameObject.SetActive(false);

						equipBtn.gameObject.SetActive (true);
						sellBtn.gameObject.SetActive (true);
						strenghBtn.gameObject.SetActive (true);
						sellBtn.GetComponentInChildren<UILabel> ().text = "卖出";

						// The sprite name uses imgId when one is set and the cell id otherwise.
						long checkImgId = currentItem.id;
						if (currentItem.imgId > 0) {
								checkImgId = currentItem.imgId;
						}

						if (type == "weapon" || type == "defence") {
								itemSprite.atlas = equipmentsAtlas;
								equipBtn.GetComponentInChildren<UILabel> ().text = "装备";
								sellInput.gameObject.SetActive (false);
								EquipmentData equip = getEquipName (currentItem.id);

								if (DataCache.playerData.mySelfData.level < 4 && equip.name == "短剑") {
										MessageManager.dispatch ("Novice.openPanel", new System.Object[]{ equipBtn.gameObject, "PackagePanel_zb" });
								}

								// Weapons are labelled by weaponType and armour by kind, both
								// coloured by the equipment's colour.
								if (type == "weapon") {
										descLabel.text += getColor (equip.color) + getType (equip.weaponType, equip.color);
								} else {
										descLabel.text += getColor (equip.color) + getType (equip.kind, equip.color);
								}

								descLabel.text += "\n" + getPropString (equip);
								// When handleId differs from the cell id, that instance's
								// propValue from getEquipData is appended in green.
								if (currentItem.handleId != currentItem.id) {
										Equip temp = getEquipData (currentItem.handleId);
										descLabel.text += "([00ff00]+" + temp.propValue + "[-])";
								}
								
								// With no gold and no silver, selling is hidden. Silver only shows
								// half the silver plus the quantity box. A gold price shows gold ×
								// 50 and enables auction.
								if (currentItem.gold <= 0) {
										if (currentItem.silver <= 0) {
												sellBtn.gameObject.SetActive (false);
												sellInput.gameObject.SetActive (false);
										} else {
												descLabel.text += "\n卖出价格：" + currentItem.silver * 0.5f + "两银子";
												sellBtn.gameObject.SetActive (true);
												sellInput.gameObject.SetActive (true);
										}
								} else {
									auctionBtn.gameObject.SetActive(true);
										descLabel.text += "\n卖出价格：" + currentItem.gold * 50 + "两银子";
								}
						} else if (type == "mob" || type == "player") {
								itemSprite.atlas = charactAtlas;
								equipBtn.GetComponentInChildren<UILabel> ().text = "放下";
								strenghBtn.gameObject.SetActive (false);
								sellBtn.gameObject.SetActive (false);
						} else if (type == "lock") {
								itemSprite.atlas = equipmentsAtlas;
								sellBtn.GetComponentInChildren<UILabel> ().text = "解锁";
								strenghBtn.gameObject.SetActive (false);
								equipBtn.gameObject.SetActive (false);
								int gold = 0;
								LogManager.debug ((int)currentItem.id);
								// Totals the unlock cost of every slot from the first locked one
								// through the selected one, matching the requests btnClick sends.
								// For example, with 20 unlocked slots and slot 21 selected, the
								// cost is 1000 + 2000 = 3000.
								for (int i = pd.bag.itemCount; i <= currentItem.id; i++) {
										gold += (i - 19) * 1000;
								}
								descLabel.text = "此空位解锁需要" + gold + "两银子";
								itemSprite.spriteName = "locked";
						} else {
								ItemData itemC = getItemData (currentItem.id);

								itemSprite.atlas = itemsAtlas;

								if (itemC != null) {
										string kind = itemC.kind;

										// Gems, elements and pictures get no use action. Boxes get
										// "打开", which btnClick routes to useBoxBack, and other
										// items get "使用".
										if (kind == "gem" || kind == "element" || kind == "picture") {
												strenghBtn.gameObject.SetActive (false);
												equipBtn.gameObject.SetActive (false);
										} else if(kind == "box"){ //打开宝箱
												strenghBtn.gameObject.SetActive (false);
												equipBtn.GetComponentInChildren<UILabel> ().text = "打开";
										} else {
												strenghBtn.gameObject.SetActive (false);
												equipBtn.GetComponentInChildren<UILabel> ().text = "使用";
										}

										int heal = 0;

										// A heal value that cannot be converted is logged and
										// rethrown, leaving the pane partly filled.
										try {
												heal = Convert.ToInt32 (itemC.heal);
										} catch (Exception) {
												LogManager.debug (itemC.heal + "商店的物品的heal字段转换成int出错！");
												throw;
										}

										if (heal > 0) {
												descLabel.text += "治愈最大气血量百分比：" + heal + "%\t";
										}

										if (itemC.hp > 0) {
												descLabel.text += "恢复气血：" + itemC.hp + "%\t";
										}

										if (itemC.maxHp > 0) {
												descLabel.text += "气血上限：" + itemC.maxHp + "\t";
										}

										if (itemC.np > 0) {
												descLabel.text += "恢复内力：" + itemC.np + "%\t";
										}

										if (itemC.maxNp > 0) {
												descLabel.text += "内力上限：" + itemC.maxNp + "\t";
										}

										if (itemC.jp > 0) {
												descLabel.text += "恢复体力：" + itemC.jp + "\t";
										}

										if (itemC.maxJp > 0) {
												descLabel.text += "体力上限：" + itemC.maxJp + "\t";
										}

										// Only "poison" has a label in getBuff; any other value
										// shows an empty name.
										if (itemC.quDefuff != string.Empty) {
												descLabel.text += "解除" + getBuff (itemC.quDefuff) + "效果\t";
										}
										
										if(itemC.name == "兔肉" ){
											MessageManager.dispatch ("Novice.openPanel", new System.Object[]{ sellBtn.gameObject, "PackagePanel_zb" });
										}	

										if (currentItem.gold <= 0) {
												if (currentItem.silver <= 0) {
														sellBtn.gameObject.SetActive (false);
														sellInput.gameObject.SetActive (false);
												} else {	
														sellInput.gameObject.SetActive (true);
														sellBtn.gameObject.SetActive (true);
														descLabel.text += "\n卖出价格：" + currentItem.silver * 0.5f + "两银子";
												}
										} else {
												sellInput.gameObject.SetActive (false);
											auctionBtn.gameObject.SetActive(true);
												descLabel.text += "\n卖出价格：" + currentItem.gold * 50 + "两银子";
										}
								}
						}

						// Mob and player sprites take an "h" prefix. Locked cells keep the
						// "locked" sprite set above.
						if (type == "mob" || type == "player") {
								itemSprite.spriteName = "h" + checkImgId;
						} else if (type != "lock") {
								itemSprite.spriteName = checkImgId + string.Empty;
						}
				}

				/// <summary>
				/// 获取颜色
				/// </summary>
				/// <returns>The color.</returns>
				private string getColor(string str) {
						// Maps a quality name to an NGUI colour tag; unknown names fall back to
						// white.
						string colorStr = "[ffffff]";

						switch (str) {
						case "white":
								colorStr = "[ffffff]";
								break;
						case "green":
								colorStr = "[00fc1e]";
								break;
						case "blue":
								colorStr = "[002afc]";
								break;
						case "purple":
								colorStr = "[9a00fc]";
								break;
						case "orange":
								colorStr = "[fca600]";
								break;
						default:
								break;
						}

						return colorStr;
				}

				/// <summary>
				/// Gets the condition.
				/// </summary>
				/// <returns>The condition.</returns>
				/// <param name="str">String.</param>
				private string getBuff(string str) {
						string result = string.Empty;

						switch (str) {
						case "poison":
								result = "毒";
								break;
						default:
								break;
						}

						return result;
				}

				/// <summary>
				/// 描述装备属性
				/// </summary>
				private string getPropString(EquipmentData equipData) {
						// Parses one key/value pair from the property text. The key runs from the
						// third character up to two characters before the colon, and the value
						// from after the colon to the first closing brace. For example, {"atk":12}
						// gives key atk and value 12, returned as the key's display name followed
						// by 12. Text of three characters or fewer yields an empty string.
						string property = string.Empty;

						if (equipData != null) {
								property = equipData.property;
						}

						if (property.Length > 3) {
								int index = property.IndexOf (":");
								string key = property.Substring (2, index - 3);
								int endIndex = property.IndexOf ("}");
								string valueText = property.Substring (index + 1, endIndex - index - 1);

								string propName = getEquipProp (key);
								int value = Convert.ToInt32 (valueText);
								return propName + value;
						}

						return string.Empty;
				}

				/// <summary>
				/// 初始化描述面板
				/// </summary>
				private void itemInfoInit() {
						// Empties the detail pane and hides the action buttons, so none can act on
						// the old currentItem until the next selection.
						nameLabel.text = string.Empty;
						itemSprite.spriteName = string.Empty;
						descLabel.text = string.Empty;
						auctionBtn.gameObject.SetActive(false);
						strenghBtn.gameObject.SetActive (false);
						sellBtn.gameObject.SetActive (false);
						equipBtn.gameObject.SetActive (false);
				}

				/// <summary>
				/// 获取物品原型数据
				/// </summary>
				/// <returns>The item data.</returns>
				/// <param name="id">Identifier.</param>
				private ItemData getItemData(long id) {
						// Falls back to the cached list when the field is unset. The lookup is a
						// linear search by id that returns null when nothing matches.
						if (itemDataList == null) {
								itemDataList = DataCache.itemList.itemDataList;
						}
						for (int j = 0; j < itemDataList.Count; j++) {
								if (itemDataList [j].id == id) {
										return itemDataList [j];
								}
						}
						return null;
				}

				/// <summary>
				/// 获取物品描述
				/// </summary>
				/// <returns>The mob desc.</returns>
				/// <param name="id">Identifier.</param>
				private CharacterData getMobDesc(long id) {
						// Linear search of the character prototypes; on null, init leaves the
						// description empty.
						for (int j = 0; j < characterList.Count; j++) {
								if (id == characterList [j].id) {
										return characterList [j];
								}
						}
						return null;
				}

				/// <summary>
				/// 获取物品原型数据
				/// </summary>
				/// <returns>The equip name.</returns>
				/// <param name="id">Identifier.</param>
				private EquipmentData equipData(long id) {
						// Linear search of the equipment prototypes; callers pass ids already
						// mapped through getId.
						for (int j = 0; j < equipList.Count; j++) {
								if (id == equipList [j].id) {
										return equipList [j];
								}
						}
						return null;
				}

				/// <summary>
				///  获取装备类型
				/// </summary>
				/// <returns>The type.</returns>
				/// <param name="id">Identifier.</param>
				private string getType(long id) {
						// Rereads the equipment prototypes and maps the id through getId before
						// matching. Returns an empty string when nothing matches.
						equipList = DataCache.equipmentList.equipmentList;
						id = getId (id);
						if (equipList.Count > 0) {
								for (int i = 0; i < equipList.Count; i++) {
										if (id == equipList [i].id) {
												return equipList [i].kind;
										}
								}
						}
						return string.Empty;
				}

				/// <summary>
				/// 获取装备当前物品ID
				/// </summary>
				/// <returns>The identifier.</returns>
				/// <param name="id">Identifier.</param>
				private long getId(long id) {
						// Maps an id found in the player's equipment list to that entry's kindId.
						// Any other id is returned unchanged, so prototype ids pass through.
						if(pd.equipList.Count > 0) {
								for (int i = 0; i<pd.equipList.Count; i++) {
										if (id == pd.equipList[i].id ) {
												return pd.equipList[i].kindId;
										}
								}
						}
						return id;
				}
		}
}
