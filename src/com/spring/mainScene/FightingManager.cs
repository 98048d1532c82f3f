/*
 * Drives the on-screen fight view. It listens for fight start, battle, skill-cast and end
 * messages, and for changes to cached player and target data. Each attack record in DataCache
 * becomes combat text, a projectile tweened from attacker to target, and floating labels for
 * damage, dodge or parry. Player actions (flee or leave, medicine, choosing a martial art, casting
 * a unique skill) go out through SceneClient, and their callbacks turn result codes into popup or
 * info-panel messages. Button names carry skill ids, and projectiles, labels and buttons are
 * reused through idle lists.
 */
using System;using System.Collections.Generic;using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using com.spring.jsgs.units;
using com.spring.mainScene.Fight;
using garnotix.units;
using SimpleJson;
using UnityEngine;
using com.spring.mainScene;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace com.spring.mainScene
{
	/// <summary>
	/// 战斗管理
	/// </summary>
	public class FightingManager : MonoBehaviour{
		/// <summary>
		/// Fallback cooldown in seconds for a unique skill whose own cooldown is zero or negative;
		/// it becomes the length of the fill-amount tween that blocks casting again.
		/// </summary>
		private const int cdTime	= 6;//绝招公共冷却时间
		
		public GameObject playerPanel;
		public GameObject gestPanel;
		public GameObject skillPanel;
		public GameObject enemyPanel;
		public GameObject effectPanel;
		public GameObject backFightBtn;
		
		public SkillEffectsManager skillEffectsManager;
		
		public GameObject skillBtnObj;
		public GameObject uniqueSkillPanel;
		
		public UIPanel playerEnergy;
		public UIPanel enemyEnergy;
		
		public PanelChangeManager playerPanelManager;
		public PanelChangeManager enemyPanelManager;
		
		public Animator enemyAnimator;
		public Animator playerAnimator;
		
		public UILabel btnLabel;
		
		/// <summary>
		/// Panel-local anchors for the player (left) and enemy (right) sides; projectiles, skill
		/// effects and floating words are placed relative to them, and several branches tell the
		/// sides apart by comparing a vector to these exactly.
		/// </summary>
		private Vector3 playerTvp	= new Vector3(-145,240,0);
		private Vector3 enemyTvp	= new Vector3(145,240,0);
		private Vector3 transitTvp	= new Vector3(0,240,0);
		
		/// <summary>
		/// Set once onFightStart has laid out the panels and cleared by OnDisable, so a fight
		/// starting after the object was hidden rebuilds the layout while repeated start messages
		/// do not.
		/// </summary>
		private bool isEnable;
		/// <summary>
		/// Whether the enemy panel is currently shown, which decides if a target change swaps the
		/// panel out and back in or just fades it in.
		/// </summary>
		private bool enemyIsOpen;
		
		/// <summary>
		/// Id of the martial art whose unique skills are listed; it is also sent with each
		/// unique-skill cast.
		/// </summary>
		private int currentSkillsId;
		
		/// <summary>
		/// fightRound is drawn from 3 to 5 because the integer Random.Range upper bound is
		/// exclusive; currentRound counts ordinary attacks since the last health-status line.
		/// </summary>
		private int fightRound;
		private int currentRound;
		/// <summary>
		/// Written by showFightMsgStr and read by attackEffect right after it, so both describe the
		/// attack being animated.
		/// </summary>
		private string weaponType;
		private bool isIvory;
		
		/// <summary>
		/// Martial-art buttons in display order; surplus ones are parked inactive in IdleObjList
		/// for reuse.
		/// </summary>
		private List<GameObject> skillsBtnList		= new List<GameObject>();
		private List<GameObject> IdleObjList		= new List<GameObject>();
		
		private int maxBtnCount		= 6;
        
		/// <summary>
		/// Shown unique-skill buttons, buttons whose cooldown tween is still running (a button can
		/// be in both), and idle buttons free for reuse.
		/// </summary>
		private List<GameObject> uniqueSkillBtnList			= new List<GameObject>();
		private List<GameObject> coolOffUniqueSkillBtnList	= new List<GameObject>();
		private List<GameObject> IdleUniqueSkillBtnList		= new List<GameObject>();
		
		/// <summary>
		/// Projectiles returned after their flight or parry bounce.
		/// </summary>
		private List<GameObject> IdleAttackObjectList	= new List<GameObject>();
		
		/// <summary>
		/// Floating-text objects waiting for reuse; they stay parented to effectPanel while idle.
		/// </summary>
		private List<GameObject> IdleDamageLabelList		= new List<GameObject>();
		private List<AttackPackets> targetAcPack;
		
		/// <summary>
		/// Per-attack snapshot built by onFightChange and consumed by attackEffect: projectile
		/// start and end, the two entities, the result, and the animators for the attack and hit
		/// actions.
		/// </summary>
		private class AttackPackets{
			public Vector3 vIlp;
			public Vector3 vElp;
			
			public FightEntity attackEntity;
			public FightEntity targetEntity;
			
			public AttackResults aResults;
			
			public Animator attackAnimator;//攻击动作
			public Animator targetAnimator;//被攻击动作
			
			/// <summary>
			/// Attacker and target ids are looked up in the room, falling back to the local player
			/// when not found. If the player's current target is one of them, the projectile runs
			/// between the fixed anchors, reversed when the player is hit. If the player is hit by
			/// someone else, it starts at that attacker's button with no attack animator, which
			/// makes attackEffect use the small attack-point sprite. Otherwise both positions stay
			/// zero and both animators null.
			/// </summary>
			public void setData(Vector3 pTvp,Vector3 eTvp,Animator pAnimator,Animator eAnimator,AttackData attackData,PlayerData playerData){
				int attackerId		= attackData.attacker;
				int targetId		= attackData.targetId;
				
				long playerTargetId	= playerData.attackId;
				long playerId		= playerData.entityId;
				
				attackEntity		= DataCache.roomData.roomDetailData.getFightEntityData(attackerId,true);
				targetEntity		= DataCache.roomData.roomDetailData.getFightEntityData(targetId,true);
				if (attackEntity == null) {
					attackEntity = playerData;
				} 
				if (targetEntity == null) {
					targetEntity = playerData;
				}
				aResults = attackData.attackResults;
				if (attackerId == playerTargetId || targetId == playerTargetId) {
					if(playerId == attackerId){
						vIlp = pTvp;
						vElp = eTvp;
						
						attackAnimator = pAnimator;
						targetAnimator = eAnimator;
					}else if(playerId == targetId){
						vIlp = eTvp;
						vElp = pTvp;
						
						attackAnimator	= eAnimator;
						targetAnimator	= pAnimator;
					}
				}else if(playerId == targetId){
					vIlp = eTvp;
					if(attackEntity!=null){
						// The button position is local to its parent, so the parent's x and y are
						// added to bring it into the same space as the anchors.
						vIlp	= attackEntity.entityBtn.transform.localPosition;
						vIlp.x	+= attackEntity.entityBtn.transform.parent.transform.localPosition.x;
						vIlp.y	+= attackEntity.entityBtn.transform.parent.transform.localPosition.y;
					}
					attackAnimator	= null;
					vElp			= pTvp;
				}
			}
		}
		
		/// <summary>
		/// 请求离开战斗
		/// </summary>
		public void requestLeaveFighting(){
			// The label text acts as state: while it reads flee, the server is asked and
			// requestFleeEnd handles the answer; otherwise the fight is already decided, so the
			// enemy view is cleared and the end message is sent locally.
			if (btnLabel.text == "逃跑") {
				SceneClient.flee(requestFleeEnd);
			}else{
				clearEnemyImg();
				MessageManager.dispatch("MainScene.FightEnd");
			}
		}
		
		/// <summary>
		/// 请求服药
		/// </summary>
		/// <param name="Btn">Button.</param>
		public void requestDose(GameObject Btn){
			// Medicine is refused locally when hp is already at or above maxHp, before any
			// cooldown check.
			if (DataCache.playerData.mySelfData.hp < DataCache.playerData.mySelfData.maxHp) {//气血未满
				UISprite tSprite	= Btn.transform.FindChild("Sprite").GetComponent<UISprite>();
				// The sprite's fill amount is a 3-second cooldown: a dose is only requested once
				// it has drained to 0, and it is set to 1 first so clicks during the tween are
				// refused. The cooldown runs whether or not the server accepts the dose.
				if (tSprite.fillAmount <= 0) {
					tSprite.fillAmount	= 1;
					SceneClient.dose("hp", requestDoseEnd);
					HOTween.To(tSprite,3,new TweenParms().Prop("fillAmount",0).Ease(EaseType.Linear));
				}else{
					LogManager.debug("服药冷却中.....");
					MessageManager.dispatch("MainScene.PopupsMsg","服药冷却中.....");
				}
			}else{
				LogManager.debug("气血已满无需用药.");
				MessageManager.dispatch("MainScene.PopupsMsg","你气血已满无需用药.");
			}
		}
		
		/// <summary>
		/// 武学Btn事件
		/// </summary>
		/// <param name="Btn">Button.</param>
		public void onGestMovesBtnClick(GameObject Btn){
			// The id follows the gestMovesBtn prefix given in setGestMovesBtn; Convert.ToInt32
			// throws if the rest of the name is not a number.
			int nextId = Convert.ToInt32(Btn.name.Replace("gestMovesBtn",string.Empty));
			// Clicking the art already selected does nothing, so the unique-skill list is rebuilt
			// only on a real change; an art with no unique skills clears the list.
			if (nextId != currentSkillsId) {
				currentSkillsId	= nextId;//获取ID
				FightSkillData tFightSkillData	= DataCache.skillList.getFightSkill(nextId);
				LogManager.debug("选择技能:"+tFightSkillData.name);
				if (tFightSkillData.uniqueSkillList.Count>0) {//该武学有绝招
					setUniqueSkillBtn(tFightSkillData.uniqueSkillList);
				}else{
					List<FightSkillData> nullList	= new List<FightSkillData>();
					setUniqueSkillBtn(nullList);
				}
			}
		}

		/// <summary>
		/// 绝招事件
		/// </summary>
		/// <param name="Btn">按钮.</param>
		public void onUniqueSkillClick(GameObject Btn){
			// Id taken from the uniqueSkill prefix given in setUniqueSkillBtn.
			int tSkillId		= Convert.ToInt32(Btn.name.Replace("uniqueSkill",string.Empty));//绝招ID			
			UISprite cdSprite	= Btn.transform.FindChild("CoolingSprite").GetComponent<UISprite>();					//绝招BtnCdSprite
			// A fill amount above 0 means this skill's cooldown tween is still running.
			if (cdSprite.fillAmount<=0) {				
				FightSkillData usData	= DataCache.performList.getUniqueSkill(tSkillId);
				if (usData != null) {
					long mAttackId	= DataCache.playerData.mySelfData.entityId;//攻击者ID
					long targetId	= DataCache.playerData.mySelfData.attackId;//目标ID
					float cdTimer	= usData.cooldown;
					// An attackId of 0 means the player has no target, so nothing is sent and no
					// cooldown starts.
					if (targetId!=0){
						LogManager.debug("释放绝招:"+usData.name+"--------冷却时间:"+cdTimer);
						// The cooldown starts when the request is sent, not when performSkillEnd
						// reports success, and the button joins coolOffUniqueSkillBtnList so list
						// rebuilds keep its running sprite. Example: a cooldown of 0 becomes
						// cdTime, so the sprite drains from 1 to 0 over 6 seconds.
						SceneClient.performSkill(mAttackId,tSkillId,currentSkillsId,performSkillEnd);
						cdSprite.fillAmount	= 1;
						coolOffUniqueSkillBtnList.Add(Btn);//加入正在冷却的绝招List
						if (cdTimer <= 0) cdTimer	= cdTime;
						HOTween.To(cdSprite,cdTimer,new TweenParms().Prop("fillAmount",0)
							.Ease(EaseType.Linear).OnComplete(onUniqueSkillEnd,Btn));
					}else{
						LogManager.debug("你没有目标...");
						MessageManager.dispatch("MainScene.PopupsMsg","你没有目标...");
					}
				}else{
					LogManager.debug("找不到绝技,ID...."+tSkillId);
					MessageManager.dispatch("MainScene.PopupsMsg","找不到绝技,ID...."+tSkillId);
				}
			}else{
				LogManager.debug("该绝招冷却中...");
				MessageManager.dispatch("MainScene.PopupsMsg","该绝招冷却中...");
			}
		}
		
		void Awake(){
			// Registration lasts from Awake until OnDestroy and is not tied to OnDisable, which is
			// why onFightStart checks isEnable to decide whether to rebuild the layout.
			MessageManager.addListener("MainScene.FightStart",onFightStart);
			MessageManager.addListener("MainScene.FightCastSkill",onFightCastSkill);
			MessageManager.addListener("MainScene.FightBattle",onFightChange);
			MessageManager.addListener("MainScene.FightEnd",onFightEnd);
			DataCache.playerData.addListener(setPlayerData);
			DataCache.fightingData.addListener(changeAttackTarget);
		}
		
		void OnDisable(){
			// Makes the next onFightStart lay out the panels again; closeThisObj at fight end
			// leads here.
			isEnable	= false;
		}
		
		void OnDestroy(){
			MessageManager.removeListener("MainScene.FightStart",onFightStart);
			MessageManager.removeListener("MainScene.FightCastSkill",onFightCastSkill);
			MessageManager.removeListener("MainScene.FightBattle",onFightChange);
			MessageManager.removeListener("MainScene.FightEnd",onFightEnd);
			DataCache.playerData.removeListener(setPlayerData);
			DataCache.fightingData.removeListener(changeAttackTarget);
		}
		
		/// <summary>
		/// 绝招冷却完毕事件
		/// </summary>
		/// <param name="e">E.</param>
		private void onUniqueSkillEnd(TweenEvent e){
			// The button arrives as the OnComplete argument set in onUniqueSkillClick.
			GameObject tGObject	= e.parms[0] as GameObject;
			coolOffUniqueSkillBtnList.Remove(tGObject);//冷却完毕后删除
			// An inactive button was taken off the panel while cooling and only becomes free now;
			// an active one is still shown and stays in uniqueSkillBtnList.
			if (tGObject.activeSelf==false) IdleUniqueSkillBtnList.Add(tGObject);
		}
		
		private void requestDoseEnd(int code,JsonObject data){
			// Code 1 is success; codes 0, 6 or 54, and 53 have fixed messages; any other code
			// shows the server's msg if there is one and nothing otherwise.
			if (code == 1) {
				SoundCall.playSound("Dose");
				MessageManager.dispatch("MainScene.OpenInfoMsgPanel","你慌忙中吞了颗丸子，气色好多了。",false,false,"战斗中");
				LogManager.debug("-----------------服药成功.");
			}else{
				LogManager.debug("-----------------服药失败.错误Code:"+code);
				string errorMsg	= string.Empty;
				if (code == 0) {
					errorMsg = "你背包空空的没有药丸可以吃了！";
				}else if(code==6||code==54){
					errorMsg = "刚服过药，不能马上再服了！";
				}else if(code==53){
					errorMsg = "满血满状态，你吃什么药啊！";
				}else if (data.ContainsKey("msg")) {
					errorMsg = Convert.ToString(data["msg"]);
				}
				if (errorMsg!=string.Empty) {
					MessageManager.dispatch("MainScene.PopupsMsg",errorMsg);
				}
			}
		}
		
		
		private void performSkillEnd(int code,JsonObject data){
			// Codes 1 and 200 count as success. On failure the server msg wins; without one, codes
			// above 10 go through ErrorData, 7 and 10 mean the target is knocked out, and any
			// other code shows nothing. The cooldown already started is not undone.
			if (code == 1 || code == 200) {
				LogManager.debug("------------------使用绝招完成.");
			}else{
				LogManager.debug("------------------使用绝招失败------Code："+code);
				string tString	= string.Empty;
				if (data.ContainsKey("msg")) {
					tString	= Convert.ToString(data["msg"]);
				}if (tString == string.Empty) {
					if (code > 10) {
						tString	= ErrorData.getErrorString(code);
					}else if(code == 7 || code == 10){
						tString	= "目标已经昏迷了！";
					}
				}
				if (tString!=string.Empty) {
					MessageManager.dispatch("MainScene.PopupsMsg",tString);
				}
			}
		}
		
		private void requestFleeEnd(int code,JsonObject data){
			string tString		= string.Empty;
			// A successful escape ends the fight first; then map grade 3 leaves the room through
			// the server, grade 4 raises a room event with 2, and other grades only end the fight.
			// Either way the result line goes to the info panel.
			if (code == 1) {//逃跑成功
				SoundCall.playSound("SuccessfulEscape");
				tString	= "你施展开绝世身法,轻松摆脱了对手。";
				MessageManager.dispatch("MainScene.FightEnd");
				if(DataCache.sceneData.mapGrade == 3){
					SceneClient.leaveRoom(leaveRoomEnd);
				}else if(DataCache.sceneData.mapGrade == 4){
					MessageManager.dispatch("MapManager.roomEvent",2);
				}
			}else{//逃跑失败
				SoundCall.playSound("FailureToEscape");
				tString	= "你极力施展身法躲避,但依然被对手缠住无法脱身。";
			}
			MessageManager.dispatch("MainScene.OpenInfoMsgPanel",tString,false,false,"战斗中");
		}
		
		/// <summary>
		/// 离开房间返回
		/// </summary>
		/// <param name="code">Code.</param>
		/// <param name="data">Data.</param>
		private void leaveRoomEnd(int code,JsonObject data){
			LogManager.debug("离开房间返回："+data);
			// A msg in the reply is shown as a popup; without one the room counts as left and a
			// room event with 1 is raised.
			if (data.ContainsKey("msg")) {
				string tString	= Convert.ToString(data["msg"]);
				MessageManager.dispatch("MainScene.PopupsMsg",tString);
			}else{
				MessageManager.dispatch("MapManager.roomEvent",1);
			}
		}

		/// <summary>
		/// 装置AttackTarget事件
		/// </summary>
		private void changeAttackTarget(){
			LogManager.debug("------------------------------changeAttackTarget");
			// A new or cleared target restarts the health-status round count.
			fightRound		= UnityEngine.Random.Range(3,6);
			currentRound	= 0;
			if (DataCache.fightingData.targetEntity!=null) {
				btnLabel.text	= "逃跑";
				backFightBtn.SetActive(false);
				setEnemyData();
				// With an enemy already shown, it plays its leave animation and fades out over 0.3
				// s, and changeEnemyData brings the panel back after the fade; with none shown it
				// just fades in.
				if (enemyIsOpen == true) {
					enemyAnimator.SetBool("isLeave",true);
					tweenObject(enemyEnergy,"alpha",0,0.3f,0,changeEnemyData);
					enemyIsOpen	= false;
				}else{
					tweenObject(enemyEnergy,"alpha",1,0.3f,0,null);
					enemyAnimator.SetBool("isLeave",false);
					enemyIsOpen	= true;
				}
			}else{
				// No target: the enemy side is hidden and the button switches to leaving, with the
				// back button shown.
				enemyAnimator.SetBool("isLeave",true);
				tweenObject(enemyEnergy,"alpha",0,0.3f,0,null);
				btnLabel.text	= "离开";
				backFightBtn.SetActive(true);
				enemyIsOpen		= false;
			}
		}
		
		/// <summary>
		/// Completion callback of the fade-out in changeAttackTarget; it reloads the enemy panel
		/// from the cache, which may have changed during the fade.
		/// </summary>
		private void changeEnemyData(){
			setEnemyData();
			enemyIsOpen	= true;
			enemyAnimator.SetBool("isLeave",false);
			tweenObject(enemyEnergy,"alpha",1,0.3f,0,null);
		}
		
		/// <summary>
		/// 设置玩家数据
		/// </summary>
		private void setPlayerData(){
			PlayerData pData = DataCache.playerData.mySelfData;
			playerPanelManager.setData(pData);
		}
		//动态设置武功Btn
		private void setGestMovesBtn(){
			// Buttons that already exist are relabelled by index; only slots past the current
			// count are taken from IdleObjList or loaded. Example: 5 buttons and 3 arts parks 2
			// and relabels 3; 2 buttons and 4 arts relabels 2 and adds 2.
			List<FightSkillData> dataList	= DataCache.playerData.mySelfData.getUesFightSkill();
			int tempCount					= dataList.Count;
			int objListCount				= skillsBtnList.Count;
			if (objListCount > tempCount) {
				// Each pass removes at index tempCount, so the list shrinks until exactly
				// tempCount buttons remain.
				for (int idx=tempCount; idx<objListCount; idx++) {
					IdleObjList.Add(skillsBtnList[tempCount]);
					skillsBtnList[tempCount].SetActive(false);
					skillsBtnList[tempCount].transform.parent = null;
					skillsBtnList.RemoveAt(tempCount);
				}
			}
			// Puts the button container back at its home position before the buttons are filled
			// in.
			skillBtnObj.transform.localPosition = new Vector3(-341,-512,0);
			for (int idx = 0; idx<tempCount; idx++) {
				// Existing buttons keep their position; the name is rewritten too because
				// onGestMovesBtnClick reads the id from it.
				if (idx<objListCount) {
					Transform nBtn	= skillsBtnList[idx].transform.FindChild("Label");
					nBtn.GetComponent<UILabel>().text								= dataList[idx].name;
					skillsBtnList[idx].transform.FindChild("SpriteImg").GetComponent<UISprite>().spriteName = Convert.ToString(dataList[idx].id);
					skillsBtnList[idx].name											= "gestMovesBtn" + dataList[idx].id;
				}else{
					GameObject tempGObject = null;
					if (IdleObjList.Count > 0) {
						tempGObject	= IdleObjList[0];
						IdleObjList.RemoveAt(0);
					}else{
						tempGObject	= Instantiate(Resources.Load("GestMovesBtn")) as GameObject;
					}
					tempGObject.transform.parent 	= skillBtnObj.transform;
					tempGObject.transform.localScale	= new Vector3(1,1,1);
					tempGObject.name				= "gestMovesBtn"+dataList[idx].id;
					UIButtonMessage pButtonMessage	= tempGObject.transform.GetComponent<UIButtonMessage>();
					// UIButtonMessage sends clicks from this button to this component.
					pButtonMessage.target			= gameObject;
					Transform nBtn					= tempGObject.transform.FindChild("Label");
					nBtn.GetComponent<UILabel>().text= dataList[idx].name;
					tempGObject.transform.FindChild("SpriteImg").GetComponent<UISprite>().spriteName = Convert.ToString(dataList[idx].id);
					// Slots are 100 units apart from x 65, so slot 2 sits at x 265.
					tempGObject.transform.localPosition = new Vector3(65+(idx*100),52,0);
					tempGObject.SetActive(true);
					skillsBtnList.Add(tempGObject);
				}
			}
		}
		
		//动态设置UniqueSkillBtn
		private void setUniqueSkillBtn(List<FightSkillData> eDataList){//设置绝技设置
			// Every shown button is first deactivated and detached; only those not cooling go to
			// the idle list, so a cooling button is never handed out for another skill. It is
			// picked up again below if its skill is listed, and an empty list simply clears the
			// panel.
			int tempCount = eDataList.Count;
			int tBtnCount = uniqueSkillBtnList.Count;
			for(int idx=tBtnCount;idx>0;--idx){
				if (getCdUniqueSkillBtn(uniqueSkillBtnList[0].name) == null) {
					IdleUniqueSkillBtnList.Add(uniqueSkillBtnList[0]);
				}
				uniqueSkillBtnList[0].SetActive(false);
				uniqueSkillBtnList[0].transform.parent = null;
				uniqueSkillBtnList.RemoveAt(0);
			}
			uniqueSkillPanel.transform.localPosition = new Vector3(0,0,0);
			for(int idx=0;idx<tempCount;++idx){
				string tSkillsBtnName	= "uniqueSkill"+eDataList[idx].id;
				GameObject usGameObject	= null;                
				// A cooling button for the same skill is reused so its cooldown sprite keeps
				// running; otherwise an idle button or a newly loaded one is used.
				if (getCdUniqueSkillBtn(tSkillsBtnName)!=null) {
					usGameObject	= getCdUniqueSkillBtn(tSkillsBtnName);//如果绝招Btn正在冷却，就取得该冷却的绝招Btn
				} else if (IdleUniqueSkillBtnList.Count>0) {
					usGameObject	= IdleUniqueSkillBtnList[0];
					IdleUniqueSkillBtnList.RemoveAt(0);
				}else{
					usGameObject	= Instantiate(Resources.Load("UniqueSkillBtn")) as GameObject;
				}
				
				// Skills above the player's level are still shown but with UIButton disabled.
				if (DataCache.playerData.mySelfData.level < eDataList[idx].requireLevel) {
					usGameObject.GetComponent<UIButton>().enabled = false;
				}else {
					usGameObject.GetComponent<UIButton>().enabled = true;
				}
				usGameObject.transform.parent		= uniqueSkillPanel.transform;
				usGameObject.transform.localScale	= new Vector3(1,1,1);
				UIButtonMessage tempButtonMessage	= usGameObject.transform.GetComponent<UIButtonMessage>();
				tempButtonMessage.target			= gameObject;
				usGameObject.name					= tSkillsBtnName;
				usGameObject.SetActive(true);
				// Laid out left to right from x -280 in steps of 100, so the third skill sits at x
				// -80.
				usGameObject.transform.localPosition		= new Vector3((-280+idx*100),-378,0);
				Transform nUSkill							= usGameObject.transform.FindChild("Label");
				nUSkill.GetComponent<UILabel>().text			= eDataList[idx].name;
				uniqueSkillBtnList.Add(usGameObject);
			}
		}
		
		/// <summary>
		/// 获取冷却中的绝招Btn
		/// </summary>
		/// <returns>The cd unique skill btn.</returns>
		/// <param name="skillName">Skill name.</param>
		private GameObject getCdUniqueSkillBtn(string skillName){
			// Linear search by name; returns the first cooling button with that name, or null.
			GameObject rGameObejct = null;
			int tempCount	= coolOffUniqueSkillBtnList.Count;
			for(int idx=0;idx<tempCount;++idx){
				if (skillName == coolOffUniqueSkillBtnList[idx].name) {
					rGameObejct	= coolOffUniqueSkillBtnList[idx];
					break;
				}
			}
			return rGameObejct;
		}
		
		/// <summary>
		/// 设置敌人信息
		/// </summary>
		private void setEnemyData(){
			// Without a target the enemy panel keeps its previous contents.
			FightEntity eEntity	= DataCache.fightingData.targetEntity;
			if (eEntity != null) {
				enemyPanelManager.setData(eEntity);
			}
		}

		/// <summary>
		/// 战斗开始
		/// </summary>
		private void onFightStart(){
			LogManager.debug("FightStart");
			// Every start message resets the round count, but the panels are only laid out while
			// isEnable is false; the current attack record is then handled like any battle update.
			fightRound		= UnityEngine.Random.Range(3,6);
			currentRound	= 0;
			if (!isEnable) {
				setPlayerData();
				setGestMovesBtn();
				btnLabel.text	= "逃跑";
				backFightBtn.SetActive(false);
				isEnable		= true;
				enemyAnimator.SetBool("isLeave",false);
				playerAnimator.SetBool("isLeave",false);
				tweenObject(enemyEnergy,"alpha",1,0.3f,0,null);
				tweenObject(playerEnergy,"alpha",1,0.3f,0,null);
				tweenObject(skillPanel.transform,"localPosition",new Vector3(0,0,0),0.3f,0,null);
				tweenObject(gestPanel.transform,"localPosition",new Vector3(0,0,0),0.3f,0,null);
			}
			// Sends an empty text to the info panel with the same in-fight label used for every
			// combat line.
			MessageManager.dispatch("MainScene.OpenInfoMsgPanel",string.Empty,false,false,"战斗中");
			onFightChange();
		}
		
		/// <summary>
		/// 战斗改变：包括攻击动作与受伤动作
		/// </summary>
		private void onFightChange(){
			LogManager.debug("FightChange");
			// Reads the shared DataCache.attackData. showFightMsgStr must run before attackEffect
			// because it sets weaponType and isIvory, which choose the projectile sprite.
			int attackerID			= DataCache.attackData.attacker;
			int beatenID			= DataCache.attackData.targetId;
			
			long playerTargetID		= DataCache.playerData.mySelfData.attackId;
			showFightMsgStr(DataCache.attackData);
			AttackResults tResults	= DataCache.attackData.attackResults;
			AttackPackets ACPack	= new AttackPackets();
			ACPack.setData(playerTvp ,enemyTvp ,playerAnimator ,enemyAnimator ,DataCache.attackData,DataCache.playerData.mySelfData);
			// A Null result gives no projectile; the combat text is still written by
			// showFightMsgStr.
			if (tResults != AttackResults.Null) {
				// The enemy panel is refreshed only when the player's current target is involved.
				if (attackerID == playerTargetID || beatenID == playerTargetID) {
					setEnemyData();
				}
				attackEffect(ACPack);
			}
		}
		
		///<summary>
		/// 绝招施放开始
		/// </summary>
		/// <param name="msg">Message.</param>
		private void onFightCastSkill(Message msg){
			// Arguments come in a fixed order: effect name, casting entity, skill id, skill name,
			// skill type.
			string skillEffects				= Convert.ToString(msg.args[0]);//绝招特效,动作类型名【正常再原始类型首字母加”Action”】
			FightEntity castEntity			= msg.args[1] as FightEntity;//绝招对象
			int skillID						= Convert.ToInt32(msg.args[2]);//绝招ID
			string skillStr					= Convert.ToString(msg.args[3]);//绝招名称
			int skillType					= Convert.ToInt32(msg.args[4]);//技术类型，用于检测死亡
			LogManager.debug("---------FightCastSkill-----------:"+castEntity.kindName);
			// Effects play only for the player or the player's current target; casts by anyone
			// else are ignored.
			if (castEntity == DataCache.playerData.mySelfData|| castEntity.entityId == DataCache.playerData.mySelfData.attackId) {
				LogManager.debug("---------FightCastSkill-----展示动效------");
				Vector3 vCenter					= castEntity == DataCache.playerData.mySelfData?playerTvp:enemyTvp;
				Vector3 tempV3					= new Vector3(0,0,0);
				// Effects on the enemy side are turned 180 degrees about Y to face the player.
				if (vCenter == enemyTvp) {//如果是敌人，转180度
					tempV3						= new Vector3(0,180.0f,0);
				}
				skillEffectsManager.playEffects(skillID,skillEffects,vCenter,tempV3);
				
				if (skillStr!=string.Empty) {//加载绝招说明str
					// The name is coloured with an NGUI colour tag and floats from 100 below to
					// 120 above the caster's anchor.
					skillStr	= "[a020f0]"+skillStr+"[-]";
					Vector3 vFrom	= new Vector3(vCenter.x,vCenter.y-100,vCenter.z);
					Vector3 vTo		= new Vector3(vCenter.x,vCenter.y+120,vCenter.z);
					flyingWord(skillStr,vFrom,vTo);
				}
				
				// Skill types 2, 43 and 10 end the fight view. Cast from the enemy side, the
				// player's death plays and leaving is scheduled after 0.5 s; cast by the player,
				// the enemy's death plays and the enemy is cleared after 0.5 s. CancelInvoke first
				// keeps only one pending call.
				if (skillType == 2 || skillType == 43 || skillType == 10) {//死亡状态与逃跑
					btnLabel.text			= "离开";
					backFightBtn.SetActive(true);
					Animator tempAnimator	= playerAnimator;
					if (vCenter == enemyTvp) {
						SoundCall.playSound("Failure");
						CancelInvoke("requestLeaveFighting");
						Invoke("requestLeaveFighting",0.5f);
					}else{
						tempAnimator		= enemyAnimator;
						SoundCall.playSound("Victory");
						CancelInvoke("clearEnemyImg");
						Invoke("clearEnemyImg",0.5f);
					}
					tempAnimator.SetTrigger("isDeath");
				}
			}
		}
		
		/// <summary>
		/// 战斗结束
		/// </summary>
		private void onFightEnd(){
			LogManager.debug("FightEnd");
			// Hides both sides, slides the panels down, and deactivates this object once the 0.3 s
			// skill-panel slide completes, which clears isEnable through OnDisable.
			skillEffectsManager.removeEffects();
			tweenObject(enemyEnergy,"alpha",0,0.3f,0,null);
			tweenObject(playerEnergy,"alpha",0,0.3f,0,null);
			enemyAnimator.SetBool("isLeave",true);
			playerAnimator.SetBool("isLeave",true);
			tweenObject(skillPanel.transform,"localPosition",new Vector3(0,-120,0),0.3f,0,closeThisObj);
			tweenObject(gestPanel.transform,"localPosition",new Vector3(0,-220,0),0.2f,0,null);
			List<FightSkillData>  nullList	= new List<FightSkillData>();
			// Resetting the selected art makes the next art click rebuild the unique-skill list
			// even for the same art.
			currentSkillsId					= 0;
			setUniqueSkillBtn(nullList);
		}
		
		private void closeThisObj(){
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Builds and posts the combat text for one attack record. As side effects it sets isIvory
		/// and weaponType for attackEffect and advances the health-status round count.
		/// </summary>
		private void showFightMsgStr(AttackData attackData){
			string tFightString		= attackData.attackMsgStr;
			int attackerID			= attackData.attacker;
			int beatenID			= attackData.targetId;
			
			// Same room lookup and player fallback as AttackPackets.setData.
			FightEntity AttackFE	= DataCache.roomData.roomDetailData.getFightEntityData(attackerID,true);
			FightEntity targetFE	= DataCache.roomData.roomDetailData.getFightEntityData(beatenID,true);
			if (AttackFE == null) {
				AttackFE	= DataCache.playerData.mySelfData;
			}
			if (targetFE == null) {
				targetFE	= DataCache.playerData.mySelfData;
			}
			string FightMsgStr		= string.Empty;
			int bloodValue	= 0;
			if (attackData.damage != 0) {
				bloodValue		= Convert.ToInt32((float)attackData.damage/(float)targetFE.maxHp * 100f);
			}
			FightMsgStr				= CombatText.getCombatString(AttackFE,targetFE,attackData);
			// Set when the bite character 咬 occurs after the first character of the text;
			// attackEffect then picks the Ivory sprite for animals and beasts.
			isIvory					= FightMsgStr.IndexOf("咬") > 0;
			string tempMsgStr 		= FightMsgStr;
			weaponType				= string.Empty;
			EquipmentData wData		= CombatText.getWeaponsData(AttackFE);
			// Attack names float only when the player's current target is involved: skill ids
			// below 100 are plain attacks, and others are looked up in the action set and skipped
			// if absent.
			if (attackerID == DataCache.playerData.mySelfData.attackId || beatenID == DataCache.playerData.mySelfData.attackId) {
				string tempStr  = string.Empty;
				if(attackData.skillId<100){
					tempStr = "普通攻击";
				}else if (CombatText.aStringList.skillActionSet.ContainsKey(attackData.skillId)) {
					SkillActionObject actionObject	= CombatText.aStringList.skillActionSet[attackData.skillId];
					tempStr	= "[00ffff]"+actionObject.getActionObject().name+"[-]";
				}
				if (tempStr != string.Empty) {
					// Floats over the player's anchor when the player attacks, otherwise over the
					// enemy's.
					Vector3 vCenter					= AttackFE == DataCache.playerData.mySelfData?playerTvp:enemyTvp;
					Vector3 vFrom					= new Vector3(vCenter.x,vCenter.y-100,vCenter.z);
					Vector3 vTo						= new Vector3(vCenter.x,vCenter.y+120,vCenter.z);
					flyingWord(tempStr,vFrom,vTo);
				}
			}
			if (wData != null) {
				weaponType	= wData.weaponType;
			}
			MessageManager.dispatch("MainScene.OpenInfoMsgPanel",tempMsgStr,false,false,"战斗中");
			
			// Only ordinary outcomes count as rounds; every fightRound of them, a health-status
			// line for the target is posted and a new length of 3 to 5 is drawn. Example: hp 30 of
			// maxHp 120 gives a status value of 25.
			if(attackData.attackResults != AttackResults.Stunned 
			   && attackData.attackResults != AttackResults.WasDefeated 
			   && attackData.attackResults != AttackResults.Killed){
				currentRound++;
				if(currentRound >= fightRound){
					currentRound			= 0;
					fightRound				= UnityEngine.Random.Range(3,6);
					int bloodV				= Convert.ToInt32((float)targetFE.hp/(float)targetFE.maxHp * 100f);
					string bloodStr			= CombatText.getBloodStatsString(bloodV,targetFE);
					MessageManager.dispatch("MainScene.OpenInfoMsgPanel",bloodStr,false,false,"战斗中");
				}
			}
		}
		
		/// <summary>
		/// Linear HOTween of one property. The callback is wrapped in an object array because
		/// OnComplete passes arguments through TweenEvent.parms, and tComplete unwraps and calls
		/// it.
		/// </summary>
		private void tweenObject(object tObj,string tKey,object tData,float tTime,float delay,System.Action callBack){
			TweenParms tParams = new TweenParms();
			tParams.Prop(tKey,tData);
			tParams.Delay(delay);
			tParams.Ease(EaseType.Linear);
			if (callBack != null) {
				tParams.OnComplete(tComplete,new object[]{callBack});
			}
			HOTween.To(tObj,tTime,tParams);
		}
		
		private void tComplete(TweenEvent eTween){
			System.Action cBack	= eTween.parms[0] as System.Action;
			if (cBack!=null) {
				cBack();
			}
		}

		/// <summary>
		/// Takes an idle projectile or loads one, places it at a jittered start, picks its sprite
		/// and angle, and tweens it to a jittered end in 0.4 s, after which onTSComplete shows the
		/// outcome. Result, target animator and damage go into the tween so the outcome matches
		/// this attack even if attackData changes before it lands.
		/// </summary>
		private void attackEffect(AttackPackets acPack){
			Vector3 vIlp		= acPack.vIlp;
			Vector3 vElp		= acPack.vElp;
			AttackResults tAResults	= acPack.aResults;
			
			Animator tempAnimator	= acPack.attackAnimator;//攻击
			Animator tempTAnimator	= acPack.targetAnimator;//受伤
			
			Vector3 vIlpR		= randomPosition(vIlp);
			Vector3 vElpR		= randomPosition(vElp);
			GameObject tempObject;
			
			if (IdleAttackObjectList.Count > 0) {
				tempObject	= IdleAttackObjectList[0] ;
				IdleAttackObjectList.RemoveAt(0);
			}else{
				tempObject	= Instantiate(Resources.Load("NormalAttackObj")) as GameObject;
			}
			tempObject.transform.parent		= effectPanel.transform;//挂接到面板上
			
			tempObject.transform.localPosition = vIlpR;
			tempObject.transform.localScale	= new Vector3(1,1,1);
			tempObject.SetActive(true);
			UISprite temSprite	=  tempObject.transform.FindChild("Sprite").GetComponent<UISprite>();
			// With an attack animator, the attacker plays its move and an 80-unit sprite is used:
			// the cached weapon type if any; otherwise fist, Ivory for snakes, Paw for birds, and
			// Paw or Ivory for animals and beasts depending on isIvory. Without one, a 60-unit
			// attack point is used.
			if (tempAnimator != null) {
				tempAnimator.SetTrigger("isMove");
				temSprite.width		= temSprite.height = 80;//武器
				if (weaponType != string.Empty) {//物理武器
					temSprite.spriteName	= weaponType;
					SoundCall.playSound("Weapon");
				}else{
					string tempSName 	= "fist";
					EntityType tempEntityType	= EntityType.Humanity;
					FightEntity tFightEntity	= DataCache.roomData.roomDetailData.getFightEntityData(DataCache.attackData.attacker,true);
					if (tFightEntity != null) {
						tempEntityType	= tFightEntity.entityType;
					}
					SoundCall.playSound("Fist");
					if (tempEntityType == EntityType.Snake) {
						tempSName		= "Ivory";
					} else if (tempEntityType == EntityType.Animal || tempEntityType == EntityType.Beast) {
						tempSName		= isIvory?"Ivory":"Paw";
					}else if(tempEntityType == EntityType.Bird){
						tempSName		= "Paw";
					}
					temSprite.spriteName	= tempSName;
				}
			}else{
				temSprite.width		= temSprite.height = 60;
				temSprite.spriteName	= "attackPoint";
			}
			
			//修正子弹角度(在目标位置指向攻击好友位置的线段与Y坐标轴的对边)
			if (vIlp != playerTvp) {
				float angle	= 0;
				
				if(vIlp != enemyTvp){
					angle		= (-1)*(float)Math.Tan(Math.Abs(vIlp.y-vElp.y)/Math.Abs(vIlp.x-vElp.x));
					if (angle>0) {//第一象限与第三象限
						angle -=90;
					}else if (angle>-10) {
						angle -= 60;//第2象限与第四象限，偏移
					}
				} 
				
				tempObject.transform.localRotation	= Quaternion.Euler(new Vector3(0,0,angle));
			}else{
				tempObject.transform.localRotation	= Quaternion.Euler(new Vector3(0,180,0));
			}
			HOTween.To(tempObject.transform,0.4f,new TweenParms()
				.Prop("localPosition",vElpR).Ease(EaseType.EaseInSine).OnComplete(onTSComplete,tempObject,tAResults,tempTAnimator,DataCache.attackData.damage));
			tempObject                         = null;
		}
		
		private void onTSComplete(TweenEvent eTween){
			// Arguments are read in the order given by the OnComplete call in attackEffect.
			GameObject tempObject	= eTween.parms[0] as GameObject;
			AttackResults tempAR	= (AttackResults)eTween.parms[1];
			Animator tempTAnimator	= eTween.parms[2] as Animator;
			int tempDamage			= (int)eTween.parms[3];
			string tempString		= string.Empty;
			// Damage shows in red as minus its absolute value, dodge in green, parry in yellow;
			// where a target animator exists it plays hit or miss.
			if (tempAR == AttackResults.Damage) {
				tempString			= "[ff0000]-"+Math.Abs(tempDamage)+"[-]";
				if (tempTAnimator != null) {
					tempTAnimator.SetTrigger("isInjured");
				}
			}else if(tempAR == AttackResults.Dodge){
				tempString			= "[00ff00]躲避[-]";
				if (tempTAnimator != null) {
					tempTAnimator.SetTrigger("isMiss");
				}
			}else if(tempAR == AttackResults.Parry){
				tempString			= "[ffff00]招架[-]";
			}else if(tempAR == AttackResults.Killed||tempAR == AttackResults.Stunned||tempAR == AttackResults.WasDefeated){
				btnLabel.text		= "离开";
				backFightBtn.SetActive(true);
				if (tempTAnimator != null) {
					tempTAnimator.SetTrigger("isDeath");
					if(tempTAnimator.gameObject == playerAnimator.gameObject){
						SoundCall.playSound("Failure");
						CancelInvoke("requestLeaveFighting");
						Invoke("requestLeaveFighting",0.5f);
					}else{
						SoundCall.playSound("Victory");
						CancelInvoke("clearEnemyImg");
						Invoke("clearEnemyImg",0.5f);
					}
				}else{
					CancelInvoke("requestLeaveFighting");
					Invoke("requestLeaveFighting",0.5f);
				}
			}
			if (tempString != string.Empty) {
				Vector3 vFrom					= tempObject.transform.localPosition;
				Vector3 vTo						= new Vector3(vFrom.x,vFrom.y+100,vFrom.z);
				flyingWord(tempString,vFrom,vTo);
			}
			// Unparried projectiles go straight back to the idle list. A parried one is knocked
			// 150 to 179 units sideways (leftward when x is positive, rightward otherwise) and 80
			// to 99 up, spun to z -900 over 0.3 s, then returned by destroyTObj.
			if (tempAR!=AttackResults.Parry) {
				tempObject.SetActive(false);
				tempObject.transform.parent			= null;
				tempObject.transform.localPosition	= new Vector3(1,1,1);
				IdleAttackObjectList.Add(tempObject);
			}else{
				Vector3 tempV3			= tempObject.transform.localPosition;
				Vector3 tempParryPos	= tempV3;
				if (tempV3.x > 0) {
					tempParryPos.x		= tempParryPos.x-UnityEngine.Random.Range(150,180);
				}else{
					tempParryPos.x 		= tempParryPos.x+UnityEngine.Random.Range(150,180);
				}
				tempParryPos.y		= tempParryPos.y+UnityEngine.Random.Range(80,100);
				
				Vector3 tempAngle	= tempObject.transform.localRotation.eulerAngles;
				Vector3 tempAngleR;
				tempAngleR.x		= tempAngle.x;
				tempAngleR.y		= tempAngle.y;
				tempAngleR.z		= -900f;
				HOTween.To(tempObject.transform,0.3f,new TweenParms().Prop("localPosition",tempParryPos).Prop("localRotation",tempAngleR)
				    .Ease(EaseType.EaseOutSine).OnComplete(destroyTObj,tempObject));
			}
		}

		/// <summary>
		/// Moves the text from fVector to eVector and grows it to 1.2 over 1 s, while the fade
		/// waits 0.6 s and then lasts 0.4 s, so both end together and damageLabelTweenEnd returns
		/// the object.
		/// </summary>
		private void flyingWord(string mStr,Vector3 fVector,Vector3 eVector){
			GameObject dlObject;
			
			if (IdleDamageLabelList.Count > 0) {
				dlObject	= IdleDamageLabelList[0];
				IdleDamageLabelList.RemoveAt(0);
			}else{
				dlObject	= Instantiate(Resources.Load("DamageLabelObject")) as GameObject;
				// Only new labels are parented here; labels taken from the idle list keep
				// effectPanel as parent.
				dlObject.transform.parent		= effectPanel.transform;
			}
			
			dlObject.SetActive(true);
			// Scale and alpha are reset because the previous tween left them at 1.2 and 0.
			dlObject.transform.localScale		= new Vector3(1,1,1);
			dlObject.transform.localPosition	= fVector;
			
			UILabel tNLabel	= dlObject.transform.FindChild("Label").GetComponent<UILabel>();
			tNLabel.text	= mStr;
			tNLabel.alpha	= 1;
			
			HOTween.To(tNLabel,0.4f,new TweenParms().Prop("alpha",0).Ease(EaseType.EaseOutQuad).Delay(0.6f));
			HOTween.To(dlObject.transform,1f,new TweenParms().Prop("localPosition",eVector).Prop("localScale",new Vector3(1.2f,1.2f,1.2f)).Ease(EaseType.EaseOutQuad).OnComplete(damageLabelTweenEnd,dlObject));
		}
		
		private void clearEnemyImg(){
			// Clears the cached target id and target entity; scheduled half a second after the
			// enemy is defeated.
			DataCache.fightingData.targetId		= 0;
			DataCache.fightingData.entityDataChange(null);
		}

		/// <summary>
		/// Completion of a parry bounce: the projectile is deactivated, detached and put back in
		/// the same list as unparried ones; attackEffect re-parents it on reuse.
		/// </summary>
		private void destroyTObj(TweenEvent eTween){
			GameObject dlObject	= eTween.parms[0] as GameObject;
			
			dlObject.SetActive(false);
			dlObject.transform.parent			= null;
			dlObject.transform.localPosition	= new Vector3(1,1,1);
			
			IdleAttackObjectList.Add(dlObject);
		}
		
		/// <summary>
		/// Labels are only deactivated, not detached, so they stay under effectPanel for the next
		/// flyingWord.
		/// </summary>
		private void damageLabelTweenEnd(TweenEvent eTween){
			GameObject dlObject	= eTween.parms[0] as GameObject;
			
			dlObject.SetActive(false);
			IdleDamageLabelList.Add(dlObject);
		}

		//随机位置
		private Vector3 randomPosition(Vector3 rVector){
			// One random sign of -1, 0 or 1 scales both offsets, so the point moves up-right,
			// down-left or not at all, by up to 4 in x and 49 in y. Example: sign 1 with draws 3
			// and 20 turns (-145,240) into (-142,260).
			int cnt = UnityEngine.Random.Range(-1,2);
			return new Vector3(
				x:rVector.x+UnityEngine.Random.Range(0,5)*cnt,
				y:rVector.y+UnityEngine.Random.Range(0,50)*cnt,
				z:rVector.z
				);
		}
	}
}
