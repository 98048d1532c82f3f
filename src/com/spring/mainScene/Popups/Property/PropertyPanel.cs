/*
 * Shows the player's character sheet from DataCache.playerData.mySelfData and holds the suicide,
 * security-code and gift or account-binding entry points. Start registers setData both as a
 * player-data listener and for the "Update_property" message, and OnDestroy removes both, so the
 * labels refresh whenever either fires; Start itself does not call setData. setData writes each
 * stat into its label and uses getLevelString to turn the numeric level into a colored rank title.
 * The suicide flow opens killPanel, sends the entered security code through PopupClient.suicide,
 * and on success closes the socket and loads the login scene three seconds later.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using SimpleJson;
using com.spring.jsgs.socket;
using System;
using garnotix.units;
using System.Collections.Generic;
using com.spring.jsgs.loginScene;

namespace com.spring.mainScene.Popups.Property
{
	/// <summary>
	///  角色属性面板
	/// </summary>
	public class PropertyPanel : MonoBehaviour
	{
		/// <summary>
		///  角色头像 
		/// </summary>
		public UISprite rolePic;
		/// <summary>
		/// 角色称号
		/// </summary>
		public UILabel honorName;
		/// <summary>
		/// 自杀按钮
		/// </summary>
		public UIButton killBtn;
		/// <summary>
		/// 自杀确认帮助
		/// </summary>
		public GameObject killPanel;
		/// <summary>
		/// 自杀提交按钮
		/// </summary>
		public UIButton killSubBtn;
		/// <summary>
		/// 自杀取消
		/// </summary>
		public UIButton killCancelBtn;
		/// <summary>
		/// 自杀提示框
		/// </summary>
		public UILabel killAlterLabel;
		/// <summary>
		/// 自杀输入框
		/// </summary>
		public UIInput killInput;
		/// <summary>
		/// 自杀前往设置安全码
		/// </summary>
		public UIButton killSetting;
		/// <summary>
		/// 激活码兑换按钮
		/// </summary>
		public UIButton giftBtn;
		/// <summary>
		/// 输入激活码面板
		/// </summary>
		public GameObject giftObj;
		/// <summary>
		/// 设置
		/// </summary>
		public UIButton settingBtn;
		/// <summary>
		/// 安全码
		/// </summary>
		public SecurityCode sc;
		/// <summary>
		/// 提示框
		/// </summary>
		public MessagePanel messagePanel ;

		/// <summary>
		/// Opened instead of giftObj when the current channel is spring; see openGiftObj.
		/// </summary>
		public GameObject bindPanel;

		#region 属性文本
        /// <summary>
        /// 性别
        /// </summary>
		public UILabel xingBie;
        /// <summary>
        /// 等级
        /// </summary>
		public UILabel dengJi;
        /// <summary>
        /// 年龄
        /// </summary>
		public UILabel nianNing;
        /// <summary>
        /// 经验
        /// </summary>
		public UILabel jingYan;
        /// <summary>
        /// 攻击力
        /// </summary>
		public UILabel gongJi;
        /// <summary>
        /// 防御力
        /// </summary>
		public UILabel fangYu;
        /// <summary>
        /// 体力
        /// </summary>
		public UILabel biLi;
        /// <summary>
        /// 灵力
        /// </summary>
		public UILabel shenFa;
        /// <summary>
        /// 根骨
        /// </summary>
		public UILabel genGu;
        /// <summary>
        /// 悟性
        /// </summary>
		public UILabel wuXing;
        /// <summary>
        /// 基础攻击
        /// </summary>
		public UILabel jiChuGongJi;
        /// <summary>
        ///技能攻击
        /// </summary>
		public UILabel jiNengGongJi;
        /// <summary>
        /// 暗器攻击
        /// </summary>
		public UILabel anQiGongJi;
        /// <summary>
        /// 基础攻速
        /// </summary>
		public UILabel jiChuGongSu;
        /// <summary>
        /// 破击
        /// </summary>
		public UILabel poJi;
        /// <summary>
        /// 爆击
        /// </summary>
		public UILabel baoJi;
        /// <summary>
        /// 命中
        /// </summary>
		public UILabel mingZhong;
        /// <summary>
        /// 基础防御
        /// </summary>
		public UILabel jiChuFangYu;
        /// <summary>
        /// 技能防御
        /// </summary>
		public UILabel jiNengFangYu;
        /// <summary>
        /// 暗器防御
        /// </summary>
		public UILabel anQiFangYu;
        /// <summary>
        /// 技能攻速
        /// </summary>
		public UILabel jiNengGongSu;
        /// <summary>
        /// 招架
        /// </summary>
		public UILabel zhaoJia;
        /// <summary>
        /// 韧性
        /// </summary>
		public UILabel renXing;
        /// <summary>
        /// 躲闪
        /// </summary>
		public UILabel duoShan;

		#endregion

		/// <summary>
		/// 等级名称集合
		/// </summary>
		List<string> playerlevelList = new List<string>
		{"不堪一击", "毫不足虑", "不知所以", "新学乍练", "勉勉强强", "初窥门径", "初出茅庐", 
			"略知一二", "普普通通", "平平淡淡", "平淡无奇", "粗通皮毛", "半生不熟", 
			"马马虎虎", "略有小成", "已有小成", "渐入佳境", "登堂入室", "挥洒自如", 
			"融会贯通", "心领神会", "炉火纯青", "了然於胸", "略有大成", "已有大成", 
			"豁然贯通", "出类拔萃", "无可匹敌", "技冠群雄", "神乎其技", "出神入化", 
			"非同凡响", "傲视群雄", "登峰造极", "无与伦比", "所向披靡", "一代宗师", 
			"精深奥妙", "神功盖世", "举世无双", "惊世骇俗", "撼天动地", "震古铄今", 
			"超凡入圣", "威镇寰宇", "空前绝后", "天人合一", "深藏不露", "横扫江湖", 
			"深不可测"};

		/// <summary>
		/// 等级颜色集合
		/// </summary>
		List<string> colorList = new List<string>
		{
			"[00008B]",          //深蓝色，对应0~19级
			"[0000FF]",          //蓝色，对应20~39级
			"[00FFFF]",          //青色，对应40~59级
			"[008B8B]",          //深青色，对应60~79级
			"[008000]",          //深绿色，对应80~99级
			"[32CD32]",          //绿色，对应100~119级
			"[FFA500]",          //橙色，对应120~139级
			"[FFD700]",          //金色，对应140~159级
			"[FF0000]",          //红色，对应160~179级
			"[800000]"          //深红色，对应180级以上
		};

		/// <summary>
		/// 门派数据 ps:查询角色称号
		/// </summary>
		private List<MasterData> mdList = new List<MasterData>();

		/// <summary>
		/// 根据等级查询等级显示名称
		/// </summary>
		/// <param name="level">等级</param>
		/// <returns>等级名字</returns>
		private string getLevelString(int level)
		{
            // level/4 picks one of the 50 names, so each name covers four levels. Level 45 gives
            // index 11, and any level of 196 or more clamps to the last name.
            int nameIndex = level / 4;
            if (nameIndex < 0)
            {
                nameIndex = 0;
            }
            else if (nameIndex > playerlevelList.Count - 1)
            {
                nameIndex = playerlevelList.Count - 1;
            }
            // The 10 colors change every 20 levels. Level 45 gives index 2, and level 180 or above
            // uses the last color. A level such as -5 divides to -1 in both lookups and is clamped
            // to index 0.
            int colorIndex = level / 20;
            if (colorIndex < 0)
            {
                colorIndex = 0;
            }
            else if (colorIndex > colorList.Count - 1)
            {
                colorIndex = colorList.Count - 1;
            }
			// "[-]" closes the NGUI color tag opened by the color prefix, so only the title is
			// tinted.
			return colorList[colorIndex]+playerlevelList[nameIndex]+"[-]";
		}

        
		public void setData()
		{   
			PlayerData mySelf = DataCache.playerData.mySelfData;
            // mdList is filled from the cache only when it is null; a non-null list is kept as it
            // is, even if it is empty.
            if (mdList == null)
            { 
			mdList = DataCache.masterList.masterList;
            }

			rolePic.spriteName = mySelf.imgId;
			// For the entry whose id matches the player's menpaiId, the first gene value is shown,
			// or empty text if gene is null; if nothing matches, the label keeps its previous
			// text.
			for (int i = 0; i < mdList.Count; i++)
			{
				if (mdList[i].id == mySelf.menpaiId)
				{
					if (mdList [i].gene != null) {
						honorName.text = mdList [i].gene [0];
					} else {
						honorName.text = string.Empty;
					}
				}
			}
            
			// Whatever the loop wrote is replaced by mySelf.rank whenever the two differ, so the
			// label always ends up showing the player's rank.
			if (honorName.text != mySelf.rank)
			{
				honorName.text = mySelf.rank;
			}
            
			// Sex 1 is shown as male; every other value, including 0, is shown as female.
			string sexStr = mySelf.sex == 1 ? "男" : "女";
			if (xingBie.text != sexStr)
			{
				xingBie.text = sexStr;
			}
            dengJi.color = Color.white;
            string levelStr = "[000000]" + Convert.ToString(mySelf.level);
			if (dengJi.text != levelStr)
			{
				// The label gets the level followed by the colored title in brackets. For level 45
				// that is "[000000]45（[-]", then the index-2 color with name 11, then
				// "[000000]）[-]". Because the stored text is longer than levelStr, the comparison
				// above never matches, and the label is rebuilt on every call.
				dengJi.text = levelStr+"（[-]"+getLevelString(mySelf.level)+"[000000]）[-]";
			}
            // Each remaining stat follows the same pattern: format the value with Convert.ToString
            // and assign it only when the label text differs.
            string ageStr = Convert.ToString(mySelf.age);
			if (nianNing.text != ageStr)
			{
				nianNing.text =ageStr;
			}
            string expStr = Convert.ToString(mySelf.experience);
			if (jingYan.text != expStr)
			{
				jingYan.text = expStr;
			}
            // Total attack is the sum of the three attack parts that are also shown separately
            // below. Total defence is built the same way from the three defence values.
            string gongJiStr = Convert.ToString(mySelf.equipProp.attack + mySelf.equipProp.performAttack + mySelf.equipProp.throwing);
			if (gongJi.text != gongJiStr)
			{
				gongJi.text = gongJiStr;
			}
            string fangyuStr =  Convert.ToString(mySelf.equipProp.defence + mySelf.equipProp.performDefence + mySelf.equipProp.throwDefence);
			if (fangYu.text != fangyuStr)
			{
				fangYu.text =fangyuStr;
			}
            string blStr = Convert.ToString(mySelf.bl);
			if (biLi.text != blStr)
			{
				biLi.text = blStr;
			}
            string sfStr = Convert.ToString(mySelf.sf);
			if (shenFa.text != sfStr)
			{
				shenFa.text = sfStr;
			}
            string ggStr = Convert.ToString(mySelf.gg);
			if (genGu.text != ggStr)
			{
				genGu.text = ggStr;
			}
            string wxStr = Convert.ToString(mySelf.wx);
			if (wuXing.text != wxStr)
			{
				wuXing.text = wxStr;
			}
            string jcgjStr = Convert.ToString(mySelf.equipProp.attack);
			if (jiChuGongJi.text != jcgjStr)
			{
				jiChuGongJi.text = jcgjStr;
			}
            string jncjStr = Convert.ToString(mySelf.equipProp.performAttack);
			if (jiNengGongJi.text != jncjStr)
			{
				jiNengGongJi.text = jncjStr;
			}
            string aqgjStr = Convert.ToString(mySelf.equipProp.throwing);
			if (anQiGongJi.text != aqgjStr)
			{
				anQiGongJi.text = aqgjStr;
			}
            string jcgsStr = Convert.ToString(mySelf.equipProp.speed);
			if (jiChuGongSu.text != jcgsStr)
			{
				jiChuGongSu.text = jcgsStr;
			}
            string pjStr = Convert.ToString(mySelf.equipProp.wreck);
			if (poJi.text != pjStr)
			{
				poJi.text = pjStr;
			}
            string bjStr = Convert.ToString(mySelf.equipProp.crit);
			if (baoJi.text != bjStr)
			{
				baoJi.text = bjStr;
			}
            string mzStr = Convert.ToString(mySelf.equipProp.hit);
			if (mingZhong.text != mzStr)
			{
				mingZhong.text = mzStr;
			}
            string jcfyStr = Convert.ToString(mySelf.equipProp.defence);
			if (jiChuFangYu.text != jcfyStr)
			{
				jiChuFangYu.text = jcfyStr;
			}
            string jnfyStr = Convert.ToString(mySelf.equipProp.performDefence);
			if (jiNengFangYu.text != jnfyStr)
			{
				jiNengFangYu.text = jnfyStr;
			}
            string aqfyStr = Convert.ToString(mySelf.equipProp.throwDefence);
			if (anQiFangYu.text != aqfyStr)
			{
				anQiFangYu.text = aqfyStr;
			}
            string jngsStr = Convert.ToString(mySelf.equipProp.performSpeed);
			if (jiNengGongSu.text != jngsStr)
			{
				jiNengGongSu.text = jngsStr;
			}
            string zjStr = Convert.ToString(mySelf.equipProp.parry);
			if (zhaoJia.text != zjStr)
			{
				zhaoJia.text = zjStr;
			}
            string rxStr = Convert.ToString(mySelf.equipProp.tenacity);
			if (renXing.text != rxStr)
			{
				renXing.text = rxStr;
			}
            string dsStr = Convert.ToString(mySelf.equipProp.dodge);
			if (duoShan.text != dsStr)
			{
				duoShan.text = dsStr;
			}
			
		}
        
		void Start()
		{
			// The button caption depends on the login channel; openGiftObj uses the same check to
			// choose which panel to open.
			if(UCSdkManager.currentChannel==UCSdkManager.Channel.spring){
				giftBtn.transform.GetComponentInChildren<UILabel> ().text = "绑定账号";
			}else{
				giftBtn.transform.GetComponentInChildren<UILabel> ().text = "兑换礼包";
			}
			mdList = DataCache.masterList.masterList;
			// setData runs on each player-data change and on each "Update_property" message.
			// OnDestroy removes exactly these two registrations, so any listener added here needs
			// a matching removal there.
			DataCache.playerData.addListener(setData);
			MessageManager.addListener("Update_property", setData);
			EventDelegate.Set(giftBtn.onClick, openGiftObj);
			EventDelegate.Set(killBtn.onClick, openKillObj);
			EventDelegate.Set(killSubBtn.onClick, killSubmit);
			EventDelegate.Set(killCancelBtn.onClick, killCancel);
			EventDelegate.Set(settingBtn.onClick, settingClick);
			EventDelegate.Set(killSetting.onClick, killSetClick);
            
		}

		/// <summary>
		/// Both refresh listeners are removed here.
		/// </summary>
		void OnDestroy()
		{
			DataCache.playerData.removeListener(setData);
			MessageManager.removeListener("Update_property", setData);
		}

		/// <summary>
		/// 点击前往设置安全码
		/// </summary>
		void killSetClick()
		{
			// Hides the suicide confirmation before opening the security-code dialog, so only one
			// of the two is visible.
			killPanel.SetActive(false);
			sc.show();
		}

		/// <summary>
		/// 点击安全设置
		/// </summary>
		void settingClick()
		{
			sc.show();
		}

		/// <summary>
		/// 打开自杀面板
		/// </summary>
		void openKillObj()
		{
			// Clears the previous entry and resets the warning each time the confirmation opens.
			killInput.value = string.Empty;
			killPanel.SetActive(true);
			killAlterLabel.text = "自杀会删除角色请慎重吧！客官？";
		}

		/// <summary>
		/// 自杀按钮
		/// </summary>
		void killSubmit()
		{
			// Only an exactly empty value is rejected here. The code is trimmed only when it is
			// sent, so input made only of spaces reaches the server as an empty string.
			if (killInput.value == string.Empty)
			{
				killAlterLabel.text = "请输入安全码确定";
			}
			else 
			{
				PopupClient.suicide(killInput.value.Trim(), killBack);
			}
		}

		/// <summary>
		/// 取消自杀
		/// </summary>
		void killCancel()
		{
			killPanel.SetActive(false);
		}

		/// <summary>
		/// 自杀返回
		/// </summary>
		/// <param name="code">Code.</param>
		/// <param name="data">Data.</param>
		void killBack(int code,JsonObject data)
		{
			// Code 1 means the character was deleted: the farewell is shown, the socket is closed,
			// and changeScene runs three seconds later. Invoke finds changeScene by its name, so
			// renaming the method breaks this call.
			if (code == 1)
			{
				messagePanel.open("永别了！");
				SocketClient.disconnect();
				Invoke("changeScene", 3);
			}
			// Any server message is opened after the farewell, whatever the code.
			if (data.ContainsKey("msg"))
			{
				messagePanel.open(data["msg"].ToString());
			}
		}

		void changeScene()
		{
			// Unity loads the scene by name, so "loginScenes" must match a scene included in the
			// build.
			Application.LoadLevel("loginScenes");
		}

		/// <summary>
		/// 打开激活码面板
		/// </summary>
		void openGiftObj()
		{
			// The spring channel opens the account-binding panel; every other channel opens the
			// code-entry panel.
			if(UCSdkManager.currentChannel==UCSdkManager.Channel.spring){
				bindPanel.SetActive(true);
			}else{
				giftObj.SetActive(true);
			}
		}
	}
}
