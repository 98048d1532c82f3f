/*
 * Builds and maintains the clickable buttons for the room's monsters, NPCs, players and goods, and
 * turns clicks on them into server requests or UI messages. addEntityBtn fills each button list
 * from DataCache.roomData.roomDetailData, reusing existing buttons first, then pooled idle ones,
 * then new prefab instances; removeEntity returns all buttons to the shared idle pool. A single
 * click sends an info text and a label-to-action map to the info panel, while a double click runs
 * the default action at once. Handlers read currentTargetId and currentNpcTypeId from the latest
 * click, and the changeEntity listener refreshes a button when its entity changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using garnotix.units;
using SimpleJson;
using com.spring.jsgs.socket;
using com.spring.jsgs.units;
namespace com.spring.mainScene{
	public class RoomEntityManager:MonoBehaviour{
#region 声明变量
		/// <summary>
		/// Parent panels for the four button categories; addEntityBtn attaches each category's
		/// buttons under its panel and moves that panel's local x to -290 on every fill.
		/// </summary>
		public GameObject monsterObj;
		public GameObject npcObj;
		public GameObject playerObj;
		public GameObject goodsObj;
		public GameObject activePanel;//兑换界面对象
		/// <summary>
		/// Null until addEntity runs; removeEntity replaces them with empty lists after moving
		/// their buttons to IdleBtnList.
		/// </summary>
		private List<GameObject> monsterBtnList;
		private List<GameObject> npcBtnList;
		private List<GameObject> playerBtnList;
		private List<GameObject> goodsBtnList;
		public UIAtlas playerAtlas;
		public UIAtlas mobAtlas;
		public UIAtlas itemAtlas;
		/// <summary>
		/// Target of every action handler below; set by each click and reset to 0 by removeEntity.
		/// </summary>
		private int currentTargetId;//当前操作实体ID
		/// <summary>
		/// Chooses the route in specialInteractionl: true after a single click on an NPC with
		/// actions (requestNpcAction), false after a single click on a monster with a custom action
		/// (requestMobAction).
		/// </summary>
		private bool isRequestNpcAction;//是否通过模型断服务器请求的交互操作
		private int currentNpcTypeId;//当前选中的npc类型
		/// <summary>
		/// One pool shared by all four categories, so a button freed from the monster list can be
		/// reused for a player or item.
		/// </summary>
		private List<GameObject> IdleBtnList=new List<GameObject>();//闲置的按钮集合
		/// <summary>
		/// Set by the custom-action closure built in setMutual just before specialInteractionl
		/// sends it.
		/// </summary>
		private string npcAction;//当前目标npc
		#endregion
		
		#region 初始化
			#region 获取npc信息
				
				/// <summary>
				/// Returns null when idx is past the end of the chosen list, e.g. idx 3 with three
				/// buttons.
				/// </summary>
				public GameObject getNpcBtn(int idx,bool isNpc)//获取指定序号的怪物或NPC按钮
				{
					List<GameObject> btnList = monsterBtnList;
					if (isNpc)
					{
						btnList = this.npcBtnList;
					}
					int nButton =  btnList.Count;
					GameObject goShopKeeper=null;
					if( nButton> idx){
						goShopKeeper = btnList[idx];	
					}
					return goShopKeeper;
				}
			
			#endregion
		#endregion
		#region 添加/移除目标按钮
		public void addRoomEntity(){
			addEntity();
		}
		
		public void removeRoomEntity(){
			removeEntity();
		}
		/// <summary>
		/// Refreshes buttons against the cached room data without clearing them first; it needs the
		/// lists created by addEntity, because addEntityBtn reads btnList.Count.
		/// </summary>
		public void changeRoomEntity(){

			List<Monster> monsterList=DataCache.roomData.roomDetailData.monsterList;
			List<GameNPC> npcList=DataCache.roomData.roomDetailData.npcList;
			List<PlayerData> playerList=DataCache.roomData.roomDetailData.playerList;
			List<Goods> goodsList=DataCache.roomData.roomDetailData.itemsList;
			addEntityBtn(monsterList,monsterBtnList,monsterObj);
			addEntityBtn(npcList,npcBtnList,npcObj);
			addEntityBtn(playerList,playerBtnList,playerObj);
			addEntityBtn(goodsList,goodsBtnList,goodsObj);
		}
		
		//双击目标进行操作
		public void onEntityDoubleClick(EntityBase entityBaseData){
			// Closes any open info panel first, so a double click replaces the single-click panel
			// with the default action.
			MessageManager.dispatch("MainScene.CloseEntityInfoMsgPanel");
			Dictionary<string,System.Action> entityMutlData=new Dictionary<string, System.Action>();
			List<object> eTypeList;
			if(entityBaseData is FightEntity){
				FightEntity fData=entityBaseData as FightEntity;
				if(fData!=null){
					currentTargetId=(int)fData.entityId;
					if(fData.entityStatus==EntityStatus.Alive&& fData.hp>0){
						if(fData.entityType!=EntityType.Mirror){
							//杀！
							attcakKill();
						}else{
							//挑战
							challenge();
						}
					}else if(fData.entityStatus==EntityStatus.Faint){//拎起
						pickUp();
					}
				}
			}else if(entityBaseData is GameNPC){
				GameNPC gData=entityBaseData as GameNPC;
				currentTargetId=(int)gData.entityId;
				// An NPC with no interaction types does nothing on double click.
				if(gData.eTypeList.Count>0){
					eTypeList=gData.eTypeList;
					currentNpcTypeId=gData.npcModelData.kindType;
					// setMutual uses Dictionary.Add, so two types that map to the same label throw
					// here.
					setMutual(eTypeList,entityMutlData);
					string mutalKey=getMutualKey(eTypeList[0]);
					if(entityMutlData.ContainsKey(mutalKey)){
						// Dialog is skipped as the default when the NPC offers a second action;
						// e.g. Dialog then Business opens the shop.
						if(mutalKey=="对话" && eTypeList.Count>1){
							mutalKey=getMutualKey(eTypeList[1]);
						}
						entityMutlData[mutalKey]();
					}
				}
			}
		}
		
		//单击目标查看信息与互动方式
		public void onEntityClick(EntityBase entityBaseData){
			string infoStr=string.Empty;
			Dictionary<string,System.Action> entityMutlData=new Dictionary<string, System.Action>();
			List<object> eTypeList;
			if(entityBaseData is FightEntity){
				// Clicking the entity the local player is already attacking opens no panel.
				if(entityBaseData.entityId!=DataCache.playerData.mySelfData.attackId){
					FightEntity fData=entityBaseData as FightEntity;
					if(fData!=null){
						currentTargetId=(int)fData.entityId;
						if(fData.entityStatus==EntityStatus.Alive&& fData.hp>0){
							if(fData.entityType!=EntityType.Mirror){
								//打晕、杀
								eTypeList=new List<object>(){EntityMutualType.Attack,EntityMutualType.Kill};
							}else{
								//挑战
								eTypeList=new List<object>(){EntityMutualType.Challenge};
							}
							if(fData is Monster){
								Monster mData=fData as Monster;
								infoStr="等级："+mData.level+"\n"+ mData.characterData.desc;
								// Only entityType 0 gets the age sentence from returnMsgStr.
								if(mData.entityType==0){
									infoStr+=returnMsgStr(mData.sex,mData.age);
								}
								if(mData.eTypeList.Count>0){
									// Only the monster's first server-defined action is added, and
									// clearing isRequestNpcAction sends a custom action through
									// requestMobAction.
									eTypeList.Add(mData.eTypeList[0]);
									isRequestNpcAction=false;
								}
							}else if(fData is PlayerData){
								PlayerData pData=fData as PlayerData;
								infoStr=returnPlayerlevelStr(pData);
								// The heal option is offered only to players below full health.
								if(pData.hp<pData.maxHp){
									eTypeList.Add(EntityMutualType.LifeHealPlayer);
								}
							}
							setMutual(eTypeList,entityMutlData);
						}else if(fData.entityStatus==EntityStatus.Faint){//拎起
							infoStr=fData.kindName+"看样子已经昏迷过去了。";
							eTypeList=new List<object>(){EntityMutualType.TakeUp,EntityMutualType.Kill};
							setMutual(eTypeList,entityMutlData);
						}else if(fData.entityStatus==EntityStatus.Died||fData.hp<=0){
							infoStr=fData.kindName+"已经死去了。";
						}
						// Dispatch arguments are the text, the label-to-action map and the title.
						MessageManager.dispatch("MainScene.OpenEntityInfoMsgPanel",infoStr,entityMutlData,fData.kindName);
					}
				}
			}else if(entityBaseData is GameNPC){
				GameNPC gData=entityBaseData as GameNPC;
				currentTargetId=(int)gData.entityId;
				infoStr=gData.npcModelData.desc;
				if(gData.eTypeList.Count>0){
					eTypeList=gData.eTypeList;
					currentNpcTypeId=gData.npcModelData.kindType;
					setMutual(eTypeList,entityMutlData);
					// Set only when the NPC has actions; otherwise the flag keeps its previous
					// value.
					isRequestNpcAction =true;
				}
				MessageManager.dispatch("MainScene.OpenEntityInfoMsgPanel",infoStr,entityMutlData,gData.npcModelData.name);

			}
		}
		//玩家等级段位描述
		private string returnPlayerlevelStr(PlayerData pdata){
			string pronoun=pdata.sex==1?"他":"她";
			// Each four levels move one step up the 50-entry rank list, e.g. level 10 gives index
			// 2; level 196 and above clamp to index 49.
			int index=pdata.level/4;
			if(index<0){
				index=0;
			}else if(index>playerlevelList.Count-1){
				index=playerlevelList.Count-1;
			}
			// Health wording uses effHp against maxHp, so a player at 75 of 100 gets the
			// second-lowest phrase.
			string levelStr=pronoun+"的战斗力看起来"+playerlevelList[index]+"。"+pronoun+getHealthStatu(pdata.effHp/(float)pdata.maxHp);
			// Sex 1 and 0 choose the two hero titles; any other value keeps the default title.
			string kindName="公公";
			if(pdata.sex==1){
				kindName="少侠";
			}else if(pdata.sex==0){
				kindName="女侠";
			}
			string infostr="这位"+pdata.age+"岁的"+kindName+"是一个"+pdata.getMenpaiName(pdata.menpaiId)+"的弟子，"+levelStr;
			return infostr;
		}
		private string getHealthStatu(float healthPercent){
			// Checks run from lowest ratio up; e.g. 0.85 fails the first two tests and returns the
			// third phrase, and only a ratio of 1 or more reaches the last.
			if(healthPercent<0.7f){
				return "受了极重的伤，马上就要挂了。";
			}else if(healthPercent<0.8f){
				return "看起来受了重伤，恐怕这辈子都废了。";
			}else if(healthPercent<0.9f){
				return "看起来受伤不轻，正无助地望着你。";
			}else if(healthPercent<1){
				return "受了点轻伤，也许你可以帮助疗下伤。";
			}else{
				return "看起来气血充盈。";
			}
		}
		
		/// <summary>
		/// Ten age phrases by decade, chosen in returnMsgStr.
		/// </summary>
		private List<string> ageList=new List<string>{"很是年少，只有十几岁的样子。","较为年轻，就二十多岁的样子。","三十几岁的模样。",
			"已经四十几岁了。","已有五十好几了。","可能有六十几岁。","有七十几岁的样子。","超过八十岁了。","有九十几岁的高龄了。","超过百岁的高寿了。"};
		private List<string> playerlevelList=new List<string>(){"不堪一击","毫不足虑", "不知所以", "新学乍练", "勉勉强强"     
			, "初窥门径", "初出茅庐", "略知一二", "普普通通", "平平淡淡"     
			, "平淡无奇", "粗通皮毛", "半生不熟", "马马虎虎", "略有小成"     
			, "已有小成", "渐入佳境", "登堂入室", "挥洒自如", "融会贯通"     
			, "心领神会", "炉火纯青", "了然於胸", "略有大成", "已有大成"     
			, "豁然贯通", "出类拔萃", "无可匹敌", "技冠群雄", "神乎其技"     
			, "出神入化", "非同凡响", "傲视群雄", "登峰造极", "无与伦比"     
			, "所向披靡", "一代宗师", "精深奥妙", "神功盖世", "举世无双"     
			, "惊世骇俗", "撼天动地", "震古铄今", "超凡入圣", "威镇寰宇"     
			, "空前绝后", "天人合一", "深藏不露", "横扫江湖", "深不可测"};
		
		//这个模型看着多大了
		private string returnMsgStr(int sex,long age){
			string infoStr=string.Empty;
			// Decade minus one picks the phrase: age 25 gives index 1; ages under 10 give -1 and
			// clamp to 0; 100 and over clamp to 9.
			int index=System.Convert.ToInt32(age/10)-1;
			index=index<ageList.Count?index:ageList.Count-1;
			if(index<0){
				index=0;
			}else if(index>ageList.Count-1){
				index=ageList.Count-1;
			}
			infoStr=(sex==1?" 他":" 她")+"看起来"+ageList[index];
			return infoStr;
		}

		/// <summary>
		/// Shows the fight frame only while the entity has an attack target and hides it otherwise.
		/// </summary>
		public void setEntityBtnStatus(FightEntity fData){
			UISprite bgSprite=fData.entityBtn.transform.FindChild("bg").GetComponent<UISprite>();
			if(fData.attackId!=0){
				long mAttackId=DataCache.playerData.mySelfData.attackId;
				long mYourId=DataCache.playerData.mySelfData.entityId;
				long attackId=fData.attackId;
				long yourId=fData.entityId;
				// The checks run in priority order: the local player targeting this entity, this
				// entity targeting the local player, both sharing a target, then any other fight.
				if(mAttackId==yourId){
					bgSprite.spriteName="fightK5";
				}else if( attackId==mYourId){
					bgSprite.spriteName="fightK2";
				}else if(mAttackId==attackId){
					bgSprite.spriteName="fightK3";
				}else{
					bgSprite.spriteName="fightK4";
				}
				bgSprite.gameObject.SetActive(true);
			}else{
				bgSprite.gameObject.SetActive(false);
			}
		}
		#region 监听
		void Start(){
			// Paired with the removal in OnDestroy so a destroyed manager gets no further
			// messages.
			MessageManager.addListener("MainScene.changeEntity",changeEntity);
		}
		
		void OnDestroy(){
			MessageManager.removeListener("MainScene.changeEntity",changeEntity);
		}
		//改变缓存中item 颜色
		private void changeEntity(Message msg){
			
			// Expected arguments are the entity and a property name; entities with no button
			// (NPCs, goods, unknown ones) are ignored.
			EntityBase entity=msg.args[0] as EntityBase;
			string propertyName=(string) msg.args[1];
			GameObject eBtn=getEntityBtn(entity);
			if(eBtn!=null){
				UISprite bgSprite=eBtn.transform.FindChild("bg").GetComponent<UISprite>();
				UISprite iconSprite=eBtn.transform.FindChild("Img").GetComponent<UISprite>();
				GameObject dizzinessObj=eBtn.transform.FindChild("Dizziness").gameObject;
				UISlider hpSlider=eBtn.transform.FindChild("SliderHP").GetComponent<UISlider>();
				FightEntity fEntity=entity as FightEntity;
				string infoStr=string.Empty; 
				// "onChange" updates only the HP bar; every other name redraws the alive, faint or
				// dead look.
				if(propertyName!="onChange"){ 
					dizzinessObj.SetActive(false);
					if(fEntity.entityStatus==EntityStatus.Alive){
						iconSprite.color=new Color(1,1,1);
						if(propertyName=="onFaintWakeup"){
							infoStr=fEntity.kindName+"已经从昏迷中渐渐醒了过来。";
						}
					}else if(fEntity.entityStatus==EntityStatus.Faint){
						dizzinessObj.SetActive(true);
						// The attack link is cleared unless this is the local player's own target,
						// so the frame from setEntityBtnStatus disappears.
						if(DataCache.playerData.mySelfData.attackId!=entity.entityId){
							fEntity.attackId=0;
						}
					}else if(fEntity.entityStatus==EntityStatus.Died){
						iconSprite.color=new Color(0,0,0);
						if(DataCache.playerData.mySelfData.attackId!=entity.entityId){
							fEntity.attackId=0;
						}
					}
				}else{
					// Assigns the HP ratio to the slider and hides the bar at 0.005 or below, e.g.
					// 4 of 1000 HP hides it.
					if((hpSlider.value=(float)fEntity.hp/fEntity.maxHp)>0.005){
						hpSlider.gameObject.SetActive(true);
					}else{
						hpSlider.gameObject.SetActive(false);
					}
				}
				setEntityBtnStatus(fEntity);
				if(infoStr!=string.Empty){
					MessageManager.dispatch("MainScene.OpenInfoMsgPanel",infoStr,false,false,string.Empty);
				}
			}
		}	
		#endregion
		//生成房间内目标按钮
		private void addEntity(){
			List<Monster> monsterList=DataCache.roomData.roomDetailData.monsterList;
			List<GameNPC>npcList=DataCache.roomData.roomDetailData.npcList;
			List<PlayerData>playerList=DataCache.roomData.roomDetailData.playerList;
			List<Goods>goodsList=DataCache.roomData.roomDetailData.itemsList;
			// Fresh lists mean no buttons are reused here; addEntityBtn draws all of them from the
			// idle pool or new instances.
			monsterBtnList=new List<GameObject>();
			npcBtnList=new List<GameObject>();
			playerBtnList=new List<GameObject>();//玩家按钮集合
			goodsBtnList=new List<GameObject>();
			addEntityBtn(monsterList,monsterBtnList,monsterObj);
			addEntityBtn(npcList,npcBtnList,npcObj);
			addEntityBtn(playerList,playerBtnList,playerObj);
			addEntityBtn(goodsList,goodsBtnList,goodsObj);
		}
		//移除所有对象按钮
		private void removeEntity(){
			// Clearing the target stops handlers from acting on an entity from the previous room.
			currentTargetId=0;
			addIdlbList(monsterBtnList);
			monsterBtnList=new List<GameObject>();
			addIdlbList(npcBtnList);
			npcBtnList=new List<GameObject>();
			addIdlbList(playerBtnList);
			playerBtnList=new List<GameObject>();
			addIdlbList(goodsBtnList);
			goodsBtnList=new List<GameObject>();
		}
		//将存在的对象放入闲置按钮Item列表中，等待继续使用
		private void addIdlbList(List<GameObject> bList){
			if(bList!=null){
				int count=bList.Count;
				// Buttons are hidden and detached instead of destroyed so addEntityBtn can
				// reattach them later.
				for(int i=0;i<count;i++){
					bList[i].SetActive(false);
					bList[i].transform.parent=null;
					IdleBtnList.Add(bList[i]);
				}
			}
		}
		//把content子对象移除
		private void removeContChild(GameObject tContent,int startIndex,int endIndex){
			// A start outside 0..childCount becomes 0; endIndex counts only when it lies in
			// 1..childCount-1, so 0 means up to the last child, e.g. six children, start 2,
			// endIndex 0 destroys children 2 to 5.
			int start=startIndex;
			int end=tContent.transform.childCount;
			if(start<0 || start>end){
				start=0;
			}
			if(endIndex>0 && endIndex<end){
				end=endIndex;
			}
			// Unity's Destroy is deferred to the end of the frame, so child indices stay stable
			// while this loop runs.
			for(int i=start;i<end;i++){
				Destroy(tContent.transform.GetChild(i).gameObject);	
			}
			// Releases assets no longer referenced after the destroyed children.
			Resources.UnloadUnusedAssets();
		}
		
		//实体数据，实体按钮List
		private void addEntityBtn<T>(List<T>eDataList,List<GameObject>btnList,GameObject btnPanelObj){
			int count=eDataList.Count;
			int btnCount=btnList.Count;
			//如果按钮比实体多，将多余的移出到闲置列表中
			if(btnCount>count){
				for(int i=count;i<btnCount;i++){
					IdleBtnList.Add(btnList[count]);
					btnList[count].SetActive (false);
					btnList[count].transform.parent=null;
					btnList.RemoveAt(count);
				}
			}
			Vector3 tS=btnPanelObj.transform.localPosition;
			tS.x=-290;
			btnPanelObj.transform.localPosition=tS;
			for(int i=0;i<count;i++){
				RoomEntityItem eItem;
				GameObject eBtn;
				/* 如果已经有对应的按钮，直接设置按钮的属性即可
				* 否则从闲置列表取出或实例化
				*/
				if(i<btnCount){//如果已经实例化过了，直接获取这个对象，重新初始化
					eItem= btnList[i].transform.GetComponent<RoomEntityItem>();
					eBtn=btnList[i];
				}else{
					// New slots take the oldest idle button before instantiating the MonsterButton
					// prefab from Resources.
					if(IdleBtnList.Count>0){
						eBtn=IdleBtnList[0];
						IdleBtnList.RemoveAt(0);
					}else{
						eBtn=Instantiate(Resources.Load("MonsterButton")) as GameObject;
					}
					eBtn.transform.parent=btnPanelObj.transform;;
					eBtn.transform.localScale=new Vector3(1,1,1);
					eItem=eBtn.transform.GetComponent<RoomEntityItem>();
					// Click callbacks are wired only when a button joins a list; reused buttons
					// keep the ones set earlier.
					eItem.onClickCallBack=onEntityClick;
					eItem.onDoubleClickCallBack=onEntityDoubleClick;
					eItem.setEntityBtn(eBtn,eDataList[i] as EntityBase,i);
					btnList.Add(eBtn);
				}
						
				// Rebinds every button to its current entity and index, whether reused or newly
				// attached.
				eItem.setEntityBtn(btnList[i],eDataList[i] as EntityBase,i);
				eBtn.SetActive(true);
			}
		}

		//把交互类型转换为按钮文字与对应的操作
		private void setMutual(List<object>eTypeList,Dictionary<string,System.Action>data){
			string str=string.Empty;
			System.Action action=null;
			// Entries that are not EntityMutualType values, such as server action names, fall to
			// the Null case and become custom actions.
			for(int i=0;i<eTypeList.Count;i++){
				EntityMutualType type=EntityMutualType.Null;
				if(eTypeList[i] is EntityMutualType){
					type=(EntityMutualType)eTypeList[i];
				}
				switch(type)
				{
				case EntityMutualType.Kill:
					str="杀死";
					action=attcakKill;
					break;
				case EntityMutualType.Learn:
					str="切磋";
					action=learn;
					break;
				case EntityMutualType.Challenge:
					str="挑战";
					action=challenge;
					break;
				case EntityMutualType.Attack:
					str="打晕";
					action=attackHit;
					break;
				case EntityMutualType.TakeUp:
					str="背起";
					action=pickUp;
					break;
				case EntityMutualType.Business:
					str="买卖";
					action=business;
					break;
				// Exchange and Learning open the same shop as Business; GetWeapon below reuses
				// dialog.
				case EntityMutualType.Exchange:
					str="兑换";
					action=business;
					break;
				case EntityMutualType.Learning:
					str="学习";
					action=business;
					break;
				case EntityMutualType.Entrust:
					str="寄存";
					action=goAuction;
					break;
				case EntityMutualType.Dialog:
					str="对话";
					action=dialog;
					break;
				case EntityMutualType.GetWeapon:
					str="获取武器";
					action=dialog;
					break;
				case EntityMutualType.SellPlayer:
					str="卖";
					action=sellPlayer;
					break;
				case EntityMutualType.BuyPlayer:
					str="赎人";
					action=buyPlayer;
					break;
				case EntityMutualType.LifeHealPlayer:
					str="疗伤";
					action=lifeHeal;
					break;
				case EntityMutualType.ExchangePackage:
						str="兑换礼包";
						action=showExchangePackage;
						break;
				case EntityMutualType.Null:
					str=Convert.ToString(eTypeList[i]);
					// Each custom action's button sets its own name before the request, so two
					// custom actions on one NPC send their own names.
					string tAction=str;
					action=()=>{npcAction=tAction;specialInteractionl();};
					break;
				}

				// Labels double as dictionary keys and button text, and getMutualKey must return
				// the same labels for onEntityDoubleClick's lookup.
				data.Add(str,action);
			}
		}
		
		/// <summary>
		/// Mirrors the labels in setMutual without building actions, giving the key for a single
		/// type.
		/// </summary>
		private string getMutualKey(object eTypeStr){
			string str=string.Empty;
			EntityMutualType type=EntityMutualType.Null;
			if(eTypeStr is EntityMutualType){
				type=(EntityMutualType)eTypeStr;
			}
			switch(type)
			{
			case EntityMutualType.Kill:
				str="杀死";
				break;
			case EntityMutualType.Learn:
				str="切磋";
				break;
			case EntityMutualType.Challenge:
				str="挑战";
				break;
			case EntityMutualType.Attack:
				str="打晕";
				break;
			case EntityMutualType.TakeUp:
				str="背起";
				break;
			case EntityMutualType.Business:
				str="买卖";
				break;
			case EntityMutualType.Exchange:
				str="兑换";
				break;
			case EntityMutualType.Learning:
				str="学习";
				break;
			case EntityMutualType.Entrust:
				str="寄存";
				break;
			case EntityMutualType.Dialog:
				str="对话";
				break;
			case EntityMutualType.GetWeapon:
				str="获取武器";
				break;
			case EntityMutualType.SellPlayer:
				str="卖";
				break;
			case EntityMutualType.BuyPlayer:
				str="赎人";
				break;
			case EntityMutualType.LifeHealPlayer:
				str="疗伤";
				break;
			case EntityMutualType.ExchangePackage:
				str="兑换礼包";
				break;
			case EntityMutualType.Null:
				str=Convert.ToString(eTypeStr);
				break;
			}
			return str;
		}
		private void showExchangePackage()
		{
			activePanel.SetActive(true);		
			LogManager.debug("打开兑换界面");
		}
		//通用特殊请求处理
		private void specialInteractionl(){
			// Sends currentTargetId and the name stored in npcAction through the route chosen by
			// the last single click.
			if(isRequestNpcAction){//通过模型信息断请求的npc服务器间交互操作
				SceneClient.requestNpcAction(currentTargetId,npcAction,specialInteractionlEnd);
			}else{
				SceneClient.requestMobAction(currentTargetId,npcAction,specialInteractionlEnd);
			}
		}
		private void specialInteractionlEnd(int code,JsonObject data){
			LogManager.debug("specialInteractionlEnd  code:"+code);
			// Any non-empty server message is shown whatever the code.
			if(data.ContainsKey("msg")){
				string str=Convert.ToString(data["msg"]);
				if(str!=string.Empty){
					MessageManager.dispatch("MainScene.PopupsMsg",str);
				}
			}
		}
		
		#endregion
		#region 实体互动处理

		//查找实体对应的按钮
		private GameObject getEntityBtn(EntityBase eData){
			GameObject tempObj=null;
			if(eData is Monster){
				Monster mData=eData as Monster;
				if(monsterBtnList!=null){
					int count=monsterBtnList.Count;
					// Buttons are matched by GameObject name: English name, "<" and entity id for
					// monsters, "player" and entity id for players; other entity types always
					// return null.
					string eName=mData.englishName+"<"+mData.entityId;
					for(int i=0;i<count;i++){
						if(monsterBtnList[i].name==eName){
							tempObj=monsterBtnList[i];
							break;
						}
					}
				}
			}else if(eData is PlayerData){
				PlayerData pData=eData as PlayerData;
				string eName="player"+pData.entityId;
				if(playerBtnList!=null){
					int count=playerBtnList.Count;
					for(int i=0;i<count;i++){
						if(playerBtnList[i].name==eName){
							tempObj=playerBtnList[i];
							break;
						}
					}
				}
			}
			return tempObj;
		}

		private void attcakKill(){
			LogManager.debug("发送攻击请求！kill--currentTargetId："+currentTargetId);
			// The kill and hit requests share one endpoint, differing only in the action string.
			SceneClient.attackTarget(currentTargetId,"kill",attackEnd);
		}
		
		//挑战
		private void challenge()
		{
			LogManager.debug("发送挑战请求！challenge--currentTargetId："+currentTargetId);
			SceneClient.challenge(currentTargetId,attackEnd);
		}
		
		//打晕
		private void attackHit()
		{
			LogManager.debug("发送攻击请求！hit--currentTargetId："+currentTargetId);
			SceneClient.attackTarget(currentTargetId,"hit",attackEnd);
		}
		
		//切磋
		private void learn()
		{
			// The spar action goes to SceneClient.fight, and its reply uses the same handler as
			// the attacks.
			SceneClient.fight(currentTargetId,attackEnd);
		}
		//切磋、杀死，返回处理
		private void attackEnd(int code,JsonObject data)
		{
			LogManager.debug("攻击类请求返回code:"+code+"---data:"+data);
			// Code 1 shows nothing; otherwise the server message is preferred, then the text
			// ErrorData gives for the code.
			if(code==1){
				
			}else{
				string str=string.Empty;
				if(data.ContainsKey("msg")){
					str=Convert.ToString(data["msg"]);
				}
				if(str==string.Empty){
					str=ErrorData.getErrorString(code);
				}
				if(str!=string.Empty){
					MessageManager.dispatch("MainScene.PopupsMsg",str);
				}
			}
		}
		
		//背起
		private void pickUp()
		{
			SceneClient.pickItem(currentTargetId,pickEnd);
		}
		
		//背起处理
		private void pickEnd(int code,JsonObject data)
		{
			// Only the ErrorData text for the code is shown; the reply's msg field is not read.
			if(code==1){
				
			}else{
				string str=ErrorData.getErrorString(code);
				if(str!=string.Empty){
					MessageManager.dispatch("MainScene.PopupsMsg",str);
				}
			}
		}
		#endregion
		#region NPC交互处理
		
		//买卖
		private void business()
		{
			// Passes the NPC id and its kindType so the shop popup can pick its content; buyPlayer
			// sends the same pair.
			MessageManager.dispatch("MainScene.PopupsShop",currentTargetId,currentNpcTypeId);				
		}
		
		//对话
		private void dialog()
		{
			// Below level 10 the dialog is shown locally from the cached NPC name with no server
			// request, e.g. level 9 stays local.
			if(DataCache.playerData.mySelfData.level<10){
				GameNPC npc = DataCache.roomData.roomDetailData.getNPC(currentTargetId);
				MessageManager.dispatch("EntityMutualDialog",npc.npcName);
				return;
			}
			SceneClient.requestNpcTalk(currentTargetId,npcTalkEnd);
		}
		
		//对话处理
		private void npcTalkEnd(int code,JsonObject data)
		{
			if(code==1){
				
			}
			if(data.ContainsKey("msg")){
				string str=Convert.ToString(data["msg"]);
				if(str!=string.Empty){
					MessageManager.dispatch("MainScene.PopupsMsg",str);
				}
			}
		}
		
		//寄存  拍卖
		private void goAuction()
		{
			// Sends only the NPC id, without the kind type that business passes.
			MessageManager.dispatch("MainScene.PopupsShop",currentTargetId);
		}
		
		//卖人
		private void sellPlayer()
		{
			// The bag index from getIndex is sent with the target id.
			int index=DataCache.playerData.mySelfData.bag.getIndex();
			PopupClient.sellPlayer(currentTargetId,index,sellPlayerEnd);
		}
		private void sellPlayerEnd(int code,JsonObject data)
		{
			LogManager.debug(data);
			if(code==1){
			
			}
			if(data.ContainsKey("msg")){
				string str=Convert.ToString(data["msg"]);
				if(str!=string.Empty){
					MessageManager.dispatch("MainScene.PopupsMsg",str);
				}
			}
		}
		
		//赎人
		private void buyPlayer()
		{
			MessageManager.dispatch("MainScene.PopupsShop",currentTargetId,currentNpcTypeId);
		}
		
		//疗伤
		private void lifeHeal()
		{
			SceneClient.lifeHeal(currentTargetId,lifeHealEnd);
		}
		private void lifeHealEnd(int code,JsonObject data)
		{
			// Code 1 plays the healing sound; the server message is shown in either case.
			if(code==1){
				SoundCall.playSound("Healing");
			}
			if(data.ContainsKey("msg")){
				string str=Convert.ToString(data["msg"]);
				if(str!=string.Empty){
					MessageManager.dispatch("MainScene.PopupsMsg",str);
				}
			}
		}
		#endregion
	}
}
