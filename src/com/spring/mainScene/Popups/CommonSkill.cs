/*
 * Manages a ten-slot list of chosen skills that is sent to the server when the popup closes. open
 * shows the popup, and init fills the slots from the player's cached list of chosen ids, building
 * the slot objects only on the first call. Skill cells elsewhere raise "GetSkillInfo" to add a
 * skill to the first empty slot. Slot cells raise "CancelCommonSkill" to remove one, after which
 * refresh repacks the slots in list order. The close button calls submit, and setBack stores the
 * list in the player cache only when the server answers with code 1.
 */
using UnityEngine;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using System;
using garnotix.units;
using com.spring.mainScene.Popups;
using SimpleJson;

namespace com.spring.mainScene.Popups
{
    public class CommonSkill : MonoBehaviour
    {
        public UIScrollView panel;
        public UIGrid grid;

        public SkillItem item;

        public UIButton closeBtn;

        /// <summary>
        /// Shows the rejection from addItem and the server message from setBack.
        /// </summary>
        public MessagePanel messagePanel;               //提示信息

        /// <summary>
        /// Number of slots init builds; addItem and refresh only ever use the slots built here.
        /// </summary>
        private int count = 10;                 //10格
        private List<SkillItem> commonSkillList;
        /// <summary>
        /// Ids of the chosen skills in slot order; after init or refresh, slot i shows idList[i].
        /// </summary>
        private List<int> idList;

        private void Start()
        {
            // Closing through this button always submits; close itself sends nothing.
            EventDelegate.Set(closeBtn.onClick, submit);
            
            MessageManager.addListener("GetSkillInfo", addItem);

            MessageManager.addListener("CancelCommonSkill", reduceItem);
        }

        private void OnDestroy()
        {
            MessageManager.removeListener("GetSkillInfo", addItem);

            MessageManager.removeListener("CancelCommonSkill", reduceItem);
        }

        public void open()
        {
            gameObject.SetActive(true);

            init();
        }

        private void close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 添加技能
        /// </summary>
        private void addItem(Message msg)
        {
            // The skill panel also handles "GetSkillInfo", so this check keeps skill clicks from
            // filling slots while the popup is hidden.
            if (!gameObject.activeSelf) return;

            // args[2] is the clicked cell itself, as dispatched by SkillItem.btnClick; its fields
            // are read instead of args[0] and args[1].
            SkillItem curItem = (SkillItem)msg.args[2];

            if (curItem.kind == "force" || curItem.kind == "dodge")
            {
                messagePanel.open("这是默认的常用技能，不需要设置");

                return;
            }

            int skillId = curItem.skillId;
            int level = curItem.skillLevel;
            string skillName = curItem.skillName;

            // Ids below 100 and unlearned skills (level 0) are ignored without a message.
            if (skillId < 100 || level == 0 ) return;

            if (idList == null) idList = new List<int>();

            if (idList.Contains(skillId)) return;

            // Fills the first empty slot (skillId 0); when all ten are taken, the skill is not
            // added and nothing is shown. E.g. with ids [101, 205] in slots 0 and 1, a new id 310
            // lands in slot 2.
            for (int i = 0; i < commonSkillList.Count; i++)
            {
                if (commonSkillList[i].skillId == 0)
                {
                    commonSkillList[i].setData(skillId, skillName, level);
                    idList.Add(skillId);

                    return;
                }
            }
        }

        /// <summary>
        /// 删除技能
        /// </summary>
        private void reduceItem(Message msg)
        {
            // There is nothing to remove before init or addItem has created the list.
            if (idList == null) return;

            int skillId = System.Convert.ToInt32(msg.args[0]);

            if (idList.Contains(skillId))
            {
                idList.Remove(skillId);
            }

            // Runs even when the id was not in the list, so the slots are redrawn either way.
            refresh();
        }

        private void refresh()
        {
            // Lays idList over the slots from the front, so removing an entry shifts the later
            // ones up; e.g. [101, 205, 310] minus 205 shows 101 and 310 in slots 0 and 1 and
            // clears slot 2.
            if (commonSkillList.Count > 0)
            {
                for (int i = 0; i < commonSkillList.Count; i++)
                {
                    if (i < idList.Count)
                    {
                        FightSkillData skillData = getSkillData(idList[i]);

                        commonSkillList[i].kind = skillData.kind;
                        commonSkillList[i].setData(skillData.id, skillData.skillName, getLevel(skillData.id));
                    }
                    else
                    {
                        commonSkillList[i].clear();
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Player skill list read by getLevel; taken from the cache on the first getLevel call
        /// while still null.
        /// </summary>
        public List<com.spring.jsgs.domain.Skill> fightSkills;
        //刷新已有信息
        private void init()
        {
            if (commonSkillList == null)
                commonSkillList = new List<SkillItem>();

            // Each open reloads the chosen ids from the player cache.
            idList = DataCache.playerData.mySelfData.performList;

           // After the first open the slots already exist, so they are only refilled or cleared
           // and no new ones are instantiated.
           if (commonSkillList.Count > 0)
           {
               for (int i = 0; i < commonSkillList.Count; i++)
               {
                   if (i < idList.Count)
                   {
                       FightSkillData skillData = getSkillData(idList[i]);

                       commonSkillList[i].kind = skillData.kind;
                       commonSkillList[i].setData(skillData.id, skillData.skillName, getLevel(skillData.id));
                   }
                   else
                   {
                       commonSkillList[i].clear();
                   }
               }
               return;
           }

            for (int i = 0; i < count; i++)
            {
                GameObject curGo = Instantiate(item.gameObject) as GameObject;
                SkillItem curItem = curGo.GetComponent<SkillItem>();
                // The position set here is overwritten when grid.Reposition lays the slots out
                // below.
                curItem.transform.parent = grid.transform;
                curItem.transform.position = Vector3.zero;
                curItem.transform.localScale = Vector3.one;
                // Marks the copies as slots so their clicks raise "CancelCommonSkill" instead of
                // "GetSkillInfo".
                curItem.isChoose = true;

                if (i < idList.Count)
                {
                    FightSkillData skillData = getSkillData(idList[i]);

                    curItem.kind = skillData.kind;

                    curItem.setData(skillData.id, skillData.skillName, getLevel(skillData.id));
                }

                commonSkillList.Add(curItem);
            }

            grid.Reposition();
            // Resets the scroll view 0.1 seconds later, after Reposition has placed the new slots.
            Invoke("laterReflash", 0.1f);
        }

        private void laterReflash()
        {
            panel.ResetPosition();
        }

        private void submit()
        {
            LogManager.debug("选中技能列表的长度：" + idList.Count);
            PopupClient.setSkills(idList, setBack);
        }

        private void setBack(int code, JsonObject data)
        {
            LogManager.debug("设置常用技能返回：" + code, data);
            // Only code 1 updates the cache; the popup closes and any "msg" is shown whatever the
            // code.
            if (code == 1)
            {
                DataCache.playerData.mySelfData.performList = idList;
            }

            if (data.ContainsKey("msg"))
            {
                messagePanel.open(Convert.ToString(data["msg"]));
            }

            close();
        }
        //获取fight技能信息
        private List<FightSkillData> skillList;

        /// <summary>
        /// Linear search of the global fight-skill table, which is loaded on first use; returns
        /// null when the id is not in it.
        /// </summary>
        private FightSkillData getSkillData(int id)
        {
            if (skillList == null)
            {
                skillList = DataCache.skillList.fightSkillList;
            }
            for (int i = 0; i < skillList.Count; i++)
            {
                if (id == skillList[i].id)
                {
                    return skillList[i];
                }
            }

            return null;
        }
        //获取技能等级
        private int getLevel(int id)
        {
            // Returns the level of the skill in the player's list, or 0 when the player does not
            // have it.
            if (fightSkills == null)
            {
                fightSkills = DataCache.playerData.mySelfData.fightSkills;
            }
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
