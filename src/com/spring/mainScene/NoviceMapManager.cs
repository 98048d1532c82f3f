/*
 * Runs the new-player tutorial on the main map. The player's level is read as the current task
 * number, from 1 to 9, and each task is completed by watching game messages and player data and
 * then submitting the task to the server. Awake registers the message listeners, and addMapBtn
 * must run after it to collect the map buttons used as guide targets. Start resolves the UI
 * objects by hierarchy path and shows the current task text. Each confirmed submission advances
 * currentLevel, updates the task label and points a guide at the next button through showSign.
 * After task 9 is confirmed, the login scene is reloaded.
 */
using System;

using System.Collections.Generic;


using UnityEngine;

using garnotix.units;

using com.spring.jsgs.domain;

using Holoville.HOTween;

using SimpleJson;

using com.spring.jsgs.socket;



namespace com.spring.mainScene
{
    /// <summary>
    /// 新手指引地图相关的操作类
    /// </summary>
    public class NoviceMapManager : MonoBehaviour 
    {
        public GameObject mapObj;                       //新手地图对象
        public GameObject taskBtn;                       //任务按钮对象
        public UILabel taskLabel;                       //任务信息
        public SignControl signControl;                 //新手提示对象
        /// <summary>
        /// Guide targets. Start inserts taskBtn at index 0, so the map buttons collected by
        /// addMapBtn follow it in the order they were passed in. tweenEnd and openPanelMsg pick
        /// entries by fixed index, so they depend on this order.
        /// </summary>
        List<GameObject> signBtnList = null;            //签名栏列表
        List<int> taskIndexList = null;                 //已经开启的任务列表
        /// <summary>
        /// Indexed by currentLevel - 1, with nine entries for tasks 1 to 9. Start hides the label
        /// when the level is past the end of this list.
        /// </summary>
        List<string> taskList = new List<string>()      //任务列表信息
        {  
            "欢迎你，外来者，村长请你去他家做客，快去吧。",
            "村西的铁匠处给你准备了新手礼物，快去领取吧。",
            "现在打开背包，装备上武器试试它是否称手。",
            "武功高低源于基础功夫的扎实，点击下方角色面板，然后去升级你的武功吧。",
            "这些金子在本地可找不开啊，还是去钱庄兑换成碎银子吧",
            "路途险恶，还是去药铺买些金创药吧。",
            "村西的野兔将桃花林的树苗啃食大半，正好练练手。",
            "背包里收获的兔肉,可出售赚取一笔路费。若包里没有兔肉，那么请继续击杀兔子。",
            "英雄坟乃无名前辈归隐之地，侠士可去看看，成佛成魔皆在一念之间。"
        };
        /// <summary>
        /// Marker targets for the tasks that move the map marker: 1, 2, 5, 6, 7 and 9. moveMapPoint
        /// maps each of these levels to one of the six entries.
        /// </summary>
        List<Vector3> positionList = new List<Vector3>()  //任务指针位置列表
        { 
            new Vector3(230,-350,0),
            new Vector3(530,-200,0),
            new Vector3(120,400,0),
            new Vector3(-450,0,0),
            new Vector3(680,510,0),
            new Vector3(-520,-500,0)
        };
        List<Vector3> InstructionList = new List<Vector3>() //任务引导位置列表
        {
           new Vector3(-55, -400, 0), 
           new Vector3(205, 340, 0),  
           new Vector3(-35, 275, 0), 
           new Vector3(-285, -95, 0), 
           new Vector3(120, 135, 0), 
           new Vector3(-185, 0, 0), 
           new Vector3(210, -275, 0), 
           new Vector3(35, 0, 0), 
           new Vector3(-190, 245, 0), 
           new Vector3(158, -295, 0), 
           new Vector3(-158, 20, 0),
           new Vector3(258, -280, 0), 
           new Vector3(100, 160, 0), 
           new Vector3(80, -275, 0)
        };
        private int mobDied = 0;                        //死亡野兔计数器
        /// <summary>
        /// Gold baseline that playerChange compares against the player data. A drop below it during
        /// task 5 counts as spending.
        /// </summary>
        private long goldNum = 0;                       //初始金子数 
        /// <summary>
        /// Current task number. Start takes it from the player's level, jumpOverNoviceMap sets it
        /// to 9, and submitNoviceTaskEnd increments it after each confirmed submission.
        /// </summary>
        private int currentLevel = 1;                   //当前任务
        private RoomEntityManager roomEntityManager = null; //实体管理类  

        private GameObject dialogBtn = null;            //指引到对话NPC按钮 
        private GameObject comeBackBtn = null;          //指引回到村庄按钮对象
        private GameObject packageBtn = null;           //指引到背包按钮对象
        private GameObject packageBtnClose = null;      //指引背包面板退出按钮对象
        private GameObject jiaoseBtn = null;            //指引到角色面板按钮对象
        private GameObject kufuBtn = null;              //指引库府面板按钮对象
        private GameObject panelCloseBtn = null;        //指引退出面板按钮对象


        //新增地图按钮
        public void addMapBtn(List<GameObject> btnList)
        {
            int len = btnList.Count;
            for (int i = 0; i < len; i++)
            {
                string labelName = btnList[i].transform.FindChild("Label").GetComponent<UILabel>().text;
                // Only buttons whose Label child shows one of the six tutorial destinations are
                // kept. A button without a Label child makes this throw.
                if (labelName == "村长家" || labelName == "铁匠" || labelName == "钱庄" || labelName == "村西桃花林" || labelName == "药铺" || labelName == "英雄坟")
                {
                    signBtnList.Add(btnList[i]);
                }
            }
        }

        //切换场景的时候，判断并设定引导
        public void gotoMapRoom(string rName)
        {
            // When the room entered is the destination of the current task, for example 铁匠 at task
            // 2, the guide points at the NPC button returned by roomEntityManager. Nothing is
            // shown if that lookup returns null.
            if ((rName == "村长家" && currentLevel == 1) || (rName == "铁匠" && currentLevel == 2) || (rName == "钱庄" && currentLevel == 5) ||
                (rName == "药铺" && currentLevel == 6) || (rName == "英雄坟" && currentLevel == 9))
            {
                GameObject tmpBtn = roomEntityManager.getNpcBtn(0, true);
                if (tmpBtn != null)
                {
                    showSign(tmpBtn, 1);
                }
            }
            else if (rName == "村西桃花林" && currentLevel == 7)
            {
                // The task 7 room asks for its NPC button with the second argument false, unlike
                // the other destinations.
                GameObject tmpBtn = roomEntityManager.getNpcBtn(0, false);
                if (tmpBtn != null)
                {
                    showSign(tmpBtn, 1);
                }
            }
            else if (rName == string.Empty)   //如果当前取不到场景信息，就显示指引至首都的引导
            {
                // signBtnList[0] is taskBtn, so an empty room name points the guide back at the
                // map button.
                showSign(signBtnList[0], 1);
            }
        }

        //地图图标点击事件
        public void onTeskBtnClick()
        {
            moveMapPoint();
        }

        //直接跳过新手任务
        public void jumpOverNoviceMap()
        {
            // Setting level 9 before submitting makes submitNoviceTaskEnd take its final branch on
            // success, which reloads the login scene.
            currentLevel = 9;
            submitNoviceTask(currentLevel);
        }

        #region --------------自身逻辑--------------

        void Awake()
        {
            // Each listener registered here has a matching removal in OnDestroy. A new listener
            // needs its removal added there as well.
            MessageManager.addListener("EntityMutualDialog", dialogEntity);   //点击NPC对话的事件监听
            MessageManager.addListener("NoviceEquip", equipWeap);             //监听装备信息
            MessageManager.addListener("EquipUpdate", bagChangeEnd);          //监听背包信息
            MessageManager.addListener("MainScene.changeEntity", changeEntity);//死亡监听
            MessageManager.addListener("Novice.openPanel", openPanelMsg);     //监听打开面板的消息
            // addMapBtn writes into this list, so it must not be called before Awake.
            signBtnList = new List<GameObject>();
        }

        void Start()
        {
            // Every lookup below follows fixed object names under the parent and the grandparent.
            // If any of these objects is renamed, FindChild returns null and the chained call
            // throws.
            Transform parTrans = transform.parent;

            //预加载相关的场景对象
            roomEntityManager = parTrans.FindChild("PanelEntity").GetComponent<RoomEntityManager>();


            Transform bottomTrans = parTrans.parent.FindChild("PanelBottom");
            dialogBtn = bottomTrans.FindChild("PanelInfo").FindChild("PanelEntityInfoMsg").FindChild("Button1").gameObject;
            packageBtn = bottomTrans.FindChild("PanelMainMenu").FindChild("ToggleGrid").FindChild("Toggle3").gameObject;
            jiaoseBtn = bottomTrans.FindChild("PanelMainMenu").FindChild("ToggleGrid").FindChild("Toggle2").gameObject;
            comeBackBtn = parTrans.FindChild("PanelButton").FindChild("ComeBack").gameObject;
            kufuBtn = parTrans.parent.FindChild("PanelPopups").FindChild("Panel_Role").FindChild("PanelBtns").FindChild("Check_WuGong").gameObject;
            panelCloseBtn = parTrans.parent.FindChild("PanelPopups").FindChild("Panel_Shop").FindChild("Btn_Close").gameObject;
            packageBtnClose = parTrans.parent.FindChild("PanelPopups").FindChild("Panel_Package").FindChild("Btn_Close").gameObject;

            //初始化角色的资料信息
            currentLevel = DataCache.playerData.mySelfData.level;
            goldNum = DataCache.playerData.mySelfData.gold;

            // The task text is taskList[level - 1]. Level 3 shows the third entry, while level 10
            // or above has no entry, so the label's parent is hidden instead.
            if (taskList.Count > currentLevel - 1)
            {
                taskLabel.text = taskList[currentLevel - 1];
            }
            else
            {
                taskLabel.gameObject.transform.parent.gameObject.SetActive(false);
            }
            // From here on, gold changes are tracked to detect spending during task 5.
            DataCache.playerData.addListener(playerChange);

            // Inserting at 0 keeps taskBtn first even if addMapBtn has already added map buttons.
            signBtnList.Insert(0, taskBtn);
            // Novice.032 【新手指引】按了定位且免费传送也没有直接传送（T89）
            showSign(signBtnList[0], 1);
        }

        // Novice.089 【新手指引】指引标签在消失时Picture For Sub Guid Instance仍残留（T89）
        void OnDestroy()
        {
            // Closing the instruction first removes any guide overlay this object opened. Then
            // every listener added in Awake and Start is removed, so no callback reaches a
            // destroyed object.
            MessageManager.dispatch("Novice.closeInstruction");
            MessageManager.removeListener("NoviceEquip", equipWeap);
            MessageManager.removeListener("EntityMutualDialog", dialogEntity);
            MessageManager.removeListener("EquipUpdate", bagChangeEnd);
            MessageManager.removeListener("MainScene.changeEntity", changeEntity);
            MessageManager.removeListener("Novice.openPanel", openPanelMsg);
            DataCache.playerData.removeListener(playerChange);
        }
        #endregion

        #region ---------------新手操作----------------

        //提交新手任务的返回
        private void submitNoviceTaskEnd(int code, JsonObject data)
        {
            LogManager.debug("完成任务返回：" + data);
            // Only code 1 counts as success. Any other code leaves currentLevel, the label and the
            // guide unchanged.
            if (code == 1)
            {
                if (currentLevel < 9)
                {
                    goldNum = DataCache.playerData.mySelfData.gold;
                    // currentLevel still holds the old, 1-based number here, so
                    // taskList[currentLevel] is the text of the next task. Finishing task 4 shows
                    // the fifth entry, and only then does the counter become 5.
                    taskLabel.text = taskList[currentLevel];
                }
                else //现在任务完成，就关闭新手任务
                {
                    // Completing task 9 ends the tutorial. The flag is set and the login scene
                    // reloads, which skips the increment and the guide steps below.
                    DataCache.repeatRegist = true;
                    Application.LoadLevel("loginScenes");
                    return;
                }
                currentLevel++;
                if (data.ContainsKey("msg"))
                {
                    string msg = Convert.ToString(data["msg"]);
                    if (msg != string.Empty)
                    {
                        MessageManager.dispatch("MainScene.PopupsMsg", msg);
                    }
                }
                //完成指导任务后，做的动作
                if (currentLevel == 2 || currentLevel == 5 || currentLevel == 6 || currentLevel == 8)
                {
                    showSign(comeBackBtn, 3);
                }
                else if (currentLevel == 3)
                {
                    showSign(packageBtn, 1);
                }
                else if (currentLevel == 4)
                {
                    showSign(kufuBtn, 2);
                }
                else if (currentLevel == 7)
                {
                    showSign(panelCloseBtn, 3);
                }
                else if (currentLevel == 9)
                {
                    if (packageBtnClose.activeSelf)
                    {
                        showSign(packageBtnClose, 3);
                    }
                    else
                    {
                        showSign(comeBackBtn, 3);
                    }
                }
            }
        }

        //金钱的变化 --检查购买药品的进度
        void playerChange()
        {
            // A gold drop while on task 5 completes the task. The listener removes itself before
            // submitting, so later gold changes cannot submit it again.
            if (goldNum > DataCache.playerData.mySelfData.gold && currentLevel == 5) //减钱
            {
                DataCache.playerData.removeListener(playerChange);        //只检测一次
                submitNoviceTask(currentLevel);
            }
            else if (goldNum < DataCache.playerData.mySelfData.gold) //加钱
            {
                // Raising the baseline on income means a later spend is measured from the new
                // total, not from the starting gold.
                goldNum = DataCache.playerData.mySelfData.gold;
            }
        }

        //提交任务信息
        private void submitNoviceTask(int cId)
        {
            // The server reply arrives in submitNoviceTaskEnd, the only place where currentLevel
            // is incremented.
            SceneClient.submitNoviceTask(cId, submitNoviceTaskEnd);
        }

        //小雪人移动指针控制
        private void moveMapPoint()
        {
            // Map tasks 1, 2, 5, 6, 7 and 9 move the marker. Panel tasks 3, 4 and 8 point straight
            // at a bottom-menu button instead.
            if (currentLevel == 1 || currentLevel == 2 || (currentLevel > 4 && currentLevel < 8) || currentLevel == 9)
            {
                Vector3 tmpPos = new Vector3();
                // Levels map onto positionList without gaps. Level 1 uses index 0 and level 2 uses
                // index 1. Levels 5 to 7 use level - 3, which gives indices 2 to 4, and level 9
                // uses level - 4, which gives index 5.
                if (currentLevel == 1 || currentLevel == 2)
                {
                    tmpPos = positionList[currentLevel - 1];
                }
                else if (currentLevel >= 5 && currentLevel < 8)
                {
                    tmpPos = positionList[currentLevel - 3];
                }
                else if (currentLevel > 8)
                {
                    tmpPos = positionList[currentLevel - 4];
                }
                //移动图标小雪人
                TweenParms tParms = new TweenParms().Prop("localPosition", tmpPos).Ease(EaseType.EaseInSine).OnComplete(tweenEnd);
                // The tween runs for 0.3 seconds and then calls tweenEnd, which shows the guide on
                // the destination button once the marker has arrived.
                HOTween.To(mapObj.transform, 0.3f, tParms);
            }
            else if (currentLevel == 3 || currentLevel == 8)
            {
                showSign(packageBtn, 1);
            }
            else if (currentLevel == 4)
            {
                showSign(jiaoseBtn, 1);
            }
        }

        //移动结束后的回调，显示地图文字提示
        private void tweenEnd()
        {
            LogManager.debug("tweenEnd", currentLevel);
            // Each level uses a fixed slot of signBtnList. These indices therefore rely on the
            // order in which addMapBtn received the buttons, with taskBtn at index 0.
            if (currentLevel == 1)
            {
                showSign(signBtnList[4], 1);
            }
            else if (currentLevel == 2) //铁匠
            {
                showSign(signBtnList[3], 1);
            }
            else if (currentLevel == 5) //钱庄
            {
                showSign(signBtnList[1], 1);
            }
            else if (currentLevel == 6) //药铺
            {
                showSign(signBtnList[2], 1);
            }
            else if (currentLevel == 7) //桃花林
            {
                showSign(signBtnList[6], 1);
            }
            else if (currentLevel == 9) //任务结束回到 帝都
            {
                showSign(signBtnList[5], 1);
            }
        }
        #endregion

        #region ---------------消息监听----------------

        //点击实体NPC 的对话事件
        private void dialogEntity(Message msg)
        {
            string entityName = Convert.ToString(msg.args[0]);
            string tip = string.Empty;
            // Talking to the NPC that the current task requires completes it. Any other NPC only
            // produces a hint.
            if ((entityName == "村长" && currentLevel == 1) || (entityName == "冯铁匠" && currentLevel == 2) || (entityName == "墓碑" && currentLevel == 9))
            {
                submitNoviceTask(currentLevel);
            }
            else
            {
                if (entityName == "村长")  //村长
                {
                    tip = "快去完成后面新手任务吧。";
                }
                else if (entityName == "冯铁匠")  //冯铁匠
                {
                    // 冯铁匠 at level 2 is handled above, so only earlier or later levels reach here.
                    // Other NPC names leave tip empty, and nothing is shown.
                    if (currentLevel < 2)
                    {
                        tip = "先去找村长报备再来我这里。";
                    }
                    else if (currentLevel > 2)
                    {
                        tip = "武器已经发给你了呀，还来作甚？我可是很忙的。";
                    }
                }
                if (tip != string.Empty)
                {
                    MessageManager.dispatch("MainScene.PopupsMsg", tip);
                }
            }
        }

        //判断装备武器成功
        private void equipWeap(Message msg)
        {
            // A message with arguments completes task 4 and then stops listening. A message
            // without arguments completes task 3 and keeps the listener.
            if (msg.args.Length > 0)  //强制装备了武器
            {
                if (currentLevel == 4)
                {
                    submitNoviceTask(currentLevel);
                    MessageManager.removeListener("NoviceEquip", equipWeap);
                }
            }
            else
            {
                if (currentLevel == 3)
                {
                    submitNoviceTask(currentLevel);
                }
            }
        }

        //判断背包物品的增减
        private void bagChangeEnd(Message msg)
        {
            if (msg.args.Length > 0)
            {
                Items item = msg.args[0] as Items;
                LogManager.debug("-------------------------bagChange--------------------------" + item.id);
                // A bag update for kind 5201 during task 8, or for kind 5001 during task 6,
                // completes that task. args[0] is expected to be an Items; anything else gives
                // null above.
                if ((currentLevel == 8 && item.id == 5201) || (currentLevel == 6 && item.id == 5001))
                {
                    submitNoviceTask(currentLevel);
                }
            }
        }

        //获取实体的死亡信息
        private void changeEntity(Message msg)
        {
            // args[1] is a status string. Updates marked onChange are ignored, and only other
            // updates are checked for a dead 野兔 during task 7.
            string type = (string)msg.args[1];
            if (type != "onChange")
            {
                FightEntity entityData = msg.args[0] as FightEntity;
                if (entityData != null)
                {
                    LogManager.debug("----------------------------name===:" + entityData.kindName);
                    if (entityData.entityStatus == EntityStatus.Died && currentLevel == 7 && entityData.kindName == "野兔")
                    {
                        submitNoviceTask(currentLevel);
                    }
                }
            }
        }

        //显示提示信息
        private void showSign(GameObject btn, int sId)
        {
            LogManager.debug("show----" + sId);
            if (btn != null)
            {
                // The button and the id are forwarded unchanged to whatever handles
                // Novice.openInstruction. A null button only logs.
                MessageManager.dispatch("Novice.openInstruction", btn, sId);
            }
            else
            {
                LogManager.debug("--------btn为NULL---------");
            }
        }

        //打开面板的消息
        private void openPanelMsg(Message msg)
        {
            GameObject btnObj = msg.args[0] as GameObject;
            string panelName = (string)msg.args[1];
            LogManager.debug(panelName);
            if (panelName == "PanelInfo")  //打开对话框
            {
                // Opening the dialog panel points at the sent button only on the map tasks 1, 2,
                // 5, 6, 7 and 9.
                if (currentLevel == 1 || currentLevel == 2 || currentLevel == 5 || currentLevel == 6 || currentLevel == 7 || currentLevel == 9)
                {
                    showSign(btnObj, 1);
                }
            }
            else if ((panelName == "PackagePanel_bg" && (currentLevel == 3 || currentLevel == 8)) || panelName == "SkillPanel_wg" && currentLevel == 4 || (panelName == "ShopPanel_lb" && (currentLevel == 5 || currentLevel == 6)))
            {
                // Each panel's elements are paired with tasks: package for tasks 3 and 8, skills
                // for task 4, shop for tasks 5 and 6. The first element of each pair gets id 4,
                // and the branch below gives the second element id 1.
                showSign(btnObj, 4);
            }
            else if (panelName == "PackagePanel_zb" && (currentLevel == 3 || currentLevel == 8) || (panelName == "SkillPanel_lw" && currentLevel == 4) || (panelName == "ShopPanel_bt" && (currentLevel == 5 || currentLevel == 6)))
            {
                showSign(btnObj, 1);
            }
            else if (panelName == "MainSceneControl")
            {
                // Back on the main scene, a map grade of 3 or more points at the return button.
                // Otherwise the guide points at taskBtn.
                if (DataCache.sceneData.mapGrade >= 3)
                {
                    showSign(comeBackBtn, 3);
                }
                else
                {
                    showSign(signBtnList[0], 1);
                }
            }
        }
        #endregion
    }
}
