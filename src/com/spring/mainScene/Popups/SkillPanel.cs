/*
 * Shows the player's skills and the details of the selected one, and sends learn, comprehend and
 * give-up requests. init fills basicList with basic skills (ids below 100) and, from index 10 on,
 * with ids 201–999; it fills fightList with up to ten skills of the player's sect. A click on any
 * cell raises "GetSkillInfo". showInfo then records the cell and id, picks the buttons from the id
 * range and calls setInfo, whose learn-button text later decides which request learnClick sends.
 * Replies go through learnBack and dealSkill, or through gaveupBack, which write new levels into
 * the player cache and the selected cell.
 */
using System;
using UnityEngine;
using com.spring.jsgs.domain;
using garnotix.units;
using System.Collections.Generic;
using com.spring.mainScene.Popups;
using com.spring.jsgs.socket;
using SimpleJson;

namespace com.spring.mainScene.Popups
{
    public class SkillPanel : MonoBehaviour
    {
        /// <summary>
        /// Basic skills sit at the same index they have in the player's fight-skill list; ids
        /// 201–999 start at index 10.
        /// </summary>
        public List<SkillItem> basicList;
        /// <summary>
        /// Holds up to ten skills of the player's sect, in table order.
        /// </summary>
        public List<SkillItem> fightList;

        public UISprite item;                   //技能图片
        public UILabel infoLabel;               //技能描述
        public UILabel pingjiaLabel;            //评价
        public UILabel levelLabel;              //技能需求
        public UILabel neiliLabel;              //内力
        public UILabel nameLabel;               //技能名稱

        public UIButton gaveupBtn;              //放弃按钮
        public UIButton cancelBtn;              //取消
        public UIButton sureBtn;                //确定

        public UIButton killSetting;            //设置击杀密码

        public UIInput giveupInput;             //输入安全码

        public UILabel alterLabel;              //提示信息

        public GameObject giveupObject;

        public SecurityCode sc;                 //安全码

        public UIButton openBtn;                //打开常用技能面板
        public CommonSkill cs;

        public UIButton closeBtn;
        public UITextList textList;
        public UIButton learnBtn;
        public UIButton uniqueBtn;
        public GameObject uniqueDesc;
        public UIGrid grid;

        public MessagePanel message;

        private PlayersSelfData playerData;
        //角色技能信息
        public List<com.spring.jsgs.domain.Skill> fightSkills;

        //技能信息列表
        private List<FightSkillData> skillList;
        /// <summary>
        /// Sect table; getMenPaiName matches the player's sect id against it.
        /// </summary>
        private List<MasterData> masterList;

        /// <summary>
        /// Id of the selected skill; learnClick, sureClick and resetSkill act on it.
        /// </summary>
        private int currentId;                  //当前技能的id

        /// <summary>
        /// Cell clicked last; learn and give-up replies update its level directly.
        /// </summary>
        private SkillItem currentItem;
        /// <summary>
        /// Table entry of the selected skill, read by the unique-move list; it keeps its old value
        /// when showInfo finds no entry.
        /// </summary>
        private FightSkillData currentData;

        private void Start()
        {
            MessageManager.addListener("GetSkillInfo", showInfo);


            // The caches must be read before init, which loops over skillList and masterList
            // directly.
            playerData = DataCache.playerData;
            skillList = DataCache.skillList.fightSkillList;
            fightSkills = DataCache.playerData.mySelfData.fightSkills;
            
            masterList = DataCache.masterList.masterList;

            EventDelegate.Set(learnBtn.onClick, learnClick);
            EventDelegate.Set(uniqueBtn.onClick, uniqueClick);
            EventDelegate.Set(gaveupBtn.onClick, gaveupClick);
            EventDelegate.Set(cancelBtn.onClick, cancelClick);
            EventDelegate.Set(sureBtn.onClick, sureClick);
            EventDelegate.Set(closeBtn.onClick, closeDesc);
            EventDelegate.Set(killSetting.onClick, killSetClick);
            EventDelegate.Set(openBtn.onClick, openClick);

            // Level changes pushed through DataCache.skillUpdate go to updateSkill until
            // OnDestroy.
            DataCache.skillUpdate.addListener(updateSkill);

            uniqueBtn.gameObject.SetActive(false);
            gaveupBtn.gameObject.SetActive(false);

            init();

            // Applies an update that was already pending when the panel started.
            if (DataCache.skillUpdate.skillId > 0)
            {
                updateSkill();
            }
        }

        private void OnDestroy()
        {
            MessageManager.removeListener("GetSkillInfo", showInfo);
            DataCache.skillUpdate.removeListener(updateSkill);

            // skillList is the shared DataCache.skillList.fightSkillList, so only this panel's
            // reference to the global skill table is dropped.
            skillList = null;

            // Empties the serialized list of sect cells; the cells themselves are not destroyed
            // here.
            fightList.Clear();
        }

        private void OnEnable()
        {
            // Runs on every enable and once from init, and returns early while the player's skills
            // are not loaded.
            if (DataCache.playerData.mySelfData.fightSkills == null || basicList == null) return;
            List<Skill> skillList = DataCache.playerData.mySelfData.fightSkills;
            for (int i = 0; i < skillList.Count; i++)
            {
                for (int j = 0; j < basicList.Count; j++)
                {
                    // Matches on the cell's skillId, so empty cells (id 0) and entries without an
                    // id never match.
                    if (skillList[i].skillId > 0 && skillList[i].skillId == basicList[j].skillId)
                    {
                        basicList[j].upLevel(skillList[i].level);
                    }
                }
            }
        }

        private void openClick()
        {
            cs.open();
        }

        private void killSetClick()
        {
            // Hides the give-up dialog before showing the security-code panel.
            giveupObject.SetActive(false);
            sc.show();
        }

        /// <summary>
        /// 显示技能信息
        /// </summary>
        private void showInfo(Message msg)
        {
            // The args are the id, level and cell sent by SkillItem.btnClick.
            currentId = System.Convert.ToInt32(msg.args[0]);
            int level = System.Convert.ToInt32(msg.args[1]);
            currentItem = (SkillItem)msg.args[2];

            // The learn button is shown first; only the 201–1000 range hides it again.
            learnBtn.gameObject.SetActive(true);

            // For ids above 1000, the unique-move and learn buttons are shown, and give-up only
            // for a learned skill. For 201–1000 all three are hidden, and for 1–200 learn is shown
            // and the other two hidden. An id of 0 or below changes only the learn button. E.g. id
            // 1500 with level 3 shows all three buttons.
            if (currentItem.skillId > 1000)
            {
                if (currentItem.skillLevel > 0)
                {
                    gaveupBtn.gameObject.SetActive(true);
                }
                else
                {
                    gaveupBtn.gameObject.SetActive(false);
                }
                uniqueBtn.gameObject.SetActive(true);
            }
            else if (currentItem.skillId > 200)  //不可学习状态
            {
                gaveupBtn.gameObject.SetActive(false);
                uniqueBtn.gameObject.SetActive(false);
                learnBtn.gameObject.SetActive(false);
            }
            else if (currentItem.skillId > 0) //不显示按钮
            {
                gaveupBtn.gameObject.SetActive(false);
                uniqueBtn.gameObject.SetActive(false);
            }

            // When the id is not in the table, the detail labels keep showing the previous skill.
            for (int i = 0; i < skillList.Count; i++)
            {
                if (currentId == skillList[i].id)
                {
                    currentData = skillList[i];
                    setInfo(skillList[i], level);
                    return;
                }
            }
        }

        /// <summary>
        /// 放弃请求
        /// </summary>
        private void gaveupClick()
        {
            giveupObject.SetActive(true);
            alterLabel.text = "放弃后需要重新学习技能";
        }

        private void sureClick()
        {
            string input = giveupInput.value;
            // Only an exactly empty value is rejected here, while the value sent is trimmed.
            if (input == string.Empty)
            {
                alterLabel.text = "请输入安全码确定";
                return;
            }
            PopupClient.giveupSkill(currentId, giveupInput.value.Trim(), gaveupBack);
        }

        private void cancelClick()
        {
            giveupObject.SetActive(false);
        }

        private void gaveupBack(int code, JsonObject data)
        {
            if (code == 1)
            {
                // Sets the level to 0 in the player's skills, the item and the button text after
                // the server accepts the abandon.
                resetSkill();
                // Resetting the label to "学习" makes the next learnClick send learnSkill.
                learnBtn.transform.GetComponentInChildren<UILabel>().text = "学习";

                currentItem.upLevel(0);

                cancelClick();
            }
            // A "msg" in the reply is shown whatever the code.
            if (data.ContainsKey("msg"))
            {
                message.open(data["msg"].ToString());
            }
        }

        private void resetSkill()
        {
            // Every entry with the current id is set to 0, not just the first.
            for (int i = 0; i < DataCache.playerData.mySelfData.fightSkills.Count; i++)
            {
                if (DataCache.playerData.mySelfData.fightSkills[i].id == currentId)
                {
                    DataCache.playerData.mySelfData.fightSkills[i].level = 0;
                }
            }
        }

        private void uniqueClick()
        {
            uniqueDesc.SetActive(true);
            // Fills the list 0.2 seconds after the description object is shown.
            Invoke("open", 0.2f);
        }

        private void open()
        {
            // Nothing is listed until showInfo has found a table entry.
            if (textList == null || currentData == null) return;
            textList.Clear();
            for (int i = 0; i < currentData.uniqueSkillList.Count; i++)
            {
                // A cost of 0 or less is shown as fixed text instead of a number.
                string str = currentData.uniqueSkillList[i].npuse > 0 ? currentData.uniqueSkillList[i].npuse.ToString() : "我想想。";
                string text = currentData.uniqueSkillList[i].name + "：" + currentData.uniqueSkillList[i].desc + "需要等级：" + currentData.uniqueSkillList[i].requireLevel + "，消耗内力：" + str + "\n";
                textList.Add(text);
            }
        }

        private void closeDesc()
        {
            uniqueDesc.SetActive(false);
        }

        /// <summary>
        /// 设置技能信息
        /// </summary>
        private void setInfo(FightSkillData data, int level)
        {
            item.spriteName = data.id + string.Empty;
            infoLabel.text = data.desc;
            nameLabel.text = data.name;
            levelLabel.text = "需要等级：" + data.requireLevel;

            // Ids 201–999 stop here, so the learn button keeps its previous text and enabled
            // state.
            if (data.id > 200 && data.id < 1000) //不是武功技能，所以不显示按钮
            {
                return;
            }

            UILabel label = learnBtn.transform.GetComponentInChildren<UILabel>();

            // The label text set here is what learnClick reads to choose between learnSkill and
            // lingwuSkill.
            if (level > 0)
            {
                label.text = "领悟";

                // For players below level 10, a learned skill also opens a guide panel aimed at
                // the learn button.
                if (DataCache.playerData.mySelfData.level < 10)
                    MessageManager.dispatch("Novice.openPanel", learnBtn.gameObject, "SkillPanel_lw");
            }
            else
            {
                label.text = "学习";
            }
            // E.g. a level 8 player and a skill needing level 10 leave the button disabled.
            learnBtn.isEnabled = playerData.mySelfData.level >= data.requireLevel;
        }
        private void updateSkill()
        {
            // Only the first basic cell with the updated id changes; fightList is not searched.
            for (int i = 0; i < basicList.Count; i++)
            {
                if (basicList[i].skillId == DataCache.skillUpdate.skillId)
                {
                    basicList[i].upLevel(DataCache.skillUpdate.level);
                    return;
                }
            }
        }

        private void learnClick()
        {
            // Id 10 never sends a request; it only shows a message.
            if (currentId == 10)
            {
                message.open("赶快去书院学习吧");
                return;
            }
            // Compares with the exact label text set by setInfo, learnBack, dealSkill and
            // gaveupBack.
            if (learnBtn.transform.GetComponentInChildren<UILabel>().text.Equals("学习"))
            {
                PopupClient.learnSkill(currentId, learnBack);
            }
            else
            {
                PopupClient.lingwuSkill(currentId, learnBack);
            }
        }

        private void learnBack(int code, JsonObject data)
        {
            // Handles two reply shapes: a nested "result" holding "msg" and "skill", and a
            // top-level "skill" applied only when "status" is true.
            if (data.ContainsKey("result"))
            {
                JsonObject result = (JsonObject)data["result"];
                if (result.ContainsKey("msg"))
                {
                    message.open(result["msg"].ToString());
                    if (DataCache.playerData.mySelfData.level < 10)
                    {
                        MessageManager.dispatch("NoviceEquip", "level");
                    }

                }
                if (result.ContainsKey("skill"))
                {
                    dealSkill(result);
                }
            }
            // status stays false when the reply has no "status" key, so a top-level "skill" alone
            // is ignored.
            bool status = false;
            if (data.ContainsKey("status"))
            {
                status = Convert.ToBoolean(data["status"]);
            }
            if (data.ContainsKey("skill") && status)
            {
                dealSkill(data);
                // Only the top-level shape switches the button to comprehend and shows give-up.
                learnBtn.transform.GetComponentInChildren<UILabel>().text = "领悟";
                gaveupBtn.gameObject.SetActive(true);
            }
            
        }

        private void dealSkill(JsonObject data)
        {
            JsonObject skill = (JsonObject)data["skill"];

            // Missing "skillId" or "level" keys leave 0.
            int skillId = 0;
            int level = 0;
            if (skill.ContainsKey("skillId"))
            {
                skillId = Convert.ToInt32(skill["skillId"]);
            }
            if (skill.ContainsKey("level"))
            {
                level = Convert.ToInt32(skill["level"]);
            }
            List<Skill> list = DataCache.playerData.mySelfData.fightSkills;
            bool has = false;
            // Updates every entry with this id; a new Skill is appended only when none exists,
            // e.g. learning skill 1500 at level 1 for the first time adds id 1500 with level 1.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == skillId)
                {
                    has = true;
                    DataCache.playerData.mySelfData.fightSkills[i].level = level;
                    currentItem.upLevel(level);
                }
            }
            if (!has)
            {
                Skill newSkill = new Skill();
                newSkill.id = skillId;
                newSkill.level = level;
                DataCache.playerData.mySelfData.fightSkills.Add(newSkill);
                currentItem.upLevel(level);
                learnBtn.transform.GetComponentInChildren<UILabel>().text = "领悟";
            }

            //刷新useFightSkills
            if (skill.ContainsKey("skillData"))
            {
                // The returned data is parsed into each useFightSkills entry with the same id;
                // other entries are left alone.
                JsonObject skillData = (JsonObject)skill["skillData"];
                List<FightSkillData> useFightSkills = DataCache.playerData.mySelfData.useFightSkills;
                for (int i = 0; i < useFightSkills.Count; i++)
                {
                    if (useFightSkills[i].id == skillId)
                    {
                        DataCache.playerData.mySelfData.useFightSkills[i].parse(skillData);
                    }
                }
            }
        }

        //刷新已有信息
        private void init()
        {
            // Clears the details and disables learning until a cell is selected.
            item.spriteName = string.Empty;
            infoLabel.text = string.Empty;
            nameLabel.text = string.Empty;
            levelLabel.text = string.Empty;
            learnBtn.isEnabled = false;

            List<FightSkillData> datalist = new List<FightSkillData>();

            if (fightSkills == null)
            {
                fightSkills = DataCache.playerData.mySelfData.fightSkills;
            }

            for (int i = 0; i < fightSkills.Count; i++)
            {
                // A basic skill is written to basicList at its own index i in the player's list,
                // so basicList needs a cell at every such index.
                if (fightSkills[i].id < 100)
                {
                    FightSkillData skillData = getName(fightSkills[i].id);

                    if (skillData != null)
                    {
                        basicList[i].kind = skillData.kind;
                        basicList[i].setData(fightSkills[i].id, skillData.name, getLevel(fightSkills[i].id));
                    }
                }
            }

            // Below level 10, a guide panel is opened on the "Item" child of the first basic cell.
            if (DataCache.playerData.mySelfData.level < 10 && basicList.Count > 0)
                MessageManager.dispatch("Novice.openPanel", basicList[0].gameObject.transform.FindChild("Item").gameObject, "SkillPanel_wg");
            

            int count = 0;
            // The name is empty when the player's sect id is not in the sect table.
            string menpai = getMenPaiName();
            
            for (int i = 0; i < skillList.Count; i++)
            {
                // Takes at most ten sect skills in table order and skips any further ones.
                if (skillList[i].menpai.Equals(menpai) && count < 10)
                {
                    FightSkillData skillData = getName(skillList[i].id);
                    fightList[count].kind = skillData.kind;
                    fightList[count].setData(skillList[i].id, skillData.name, getLevel(skillList[i].id));
                    count++;
                }

                // Every table skill with an id from 201 to 999 is collected, whatever its sect.
                if (skillList[i].id > 200 && skillList[i].id < 1000)
                {
                    FightSkillData skillData = getName(skillList[i].id);
                    datalist.Add(skillData);
                }
            }

            // These cells start at basicList index 10, e.g. three such skills fill indices 10, 11
            // and 12.
            for (int i = 0; i < datalist.Count; i++)
            {
                basicList[i + 10].kind = datalist[i].kind;
                basicList[i + 10].setData(datalist[i].id, datalist[i].name, getLevel(datalist[i].id));
            }

            datalist.Clear();

            // Reapplies the player's levels to the basic cells just filled.
            OnEnable();

            // The parent of fightList[6] is shown only with six or more sect skills; e.g. a count
            // of 6 shows it and a count of 5 hides it.
            fightList[6].transform.parent.gameObject.SetActive(count > 5);
            grid.repositionNow = true;
        }

        /// <summary>
        /// 获取门派名称
        /// </summary>
        private string getMenPaiName()
        {
            // Returns the sect's englishName, which init compares with each skill's menpai.
            for (int i = 0; i < masterList.Count; i++)
            {
                if (playerData.mySelfData.menpaiId == masterList[i].id)
                {
                    return masterList[i].englishName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取技能名称
        /// </summary>
        private FightSkillData getName(int id)
        {
            // Loads the global table on first use; returns null when the id is absent.
            if (skillList == null)
            {
                skillList = DataCache.skillList.fightSkillList;
            }

            for (int i = 0; i < skillList.Count; i++)
            {
                if (skillList[i].id == id)
                {
                    return skillList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 获取技能等级
        /// </summary>
        private int getLevel(int id)
        {
            // Reloads the player's list from the cache on every call; returns 0 for a skill the
            // player lacks.
            fightSkills = DataCache.playerData.mySelfData.fightSkills;
            for (int i = 0; i < fightSkills.Count; i++)
            {
                if (fightSkills[i].id == id)
                {
                    return fightSkills[i].level;
                }
            }
            return 0;
        }
    }
}
