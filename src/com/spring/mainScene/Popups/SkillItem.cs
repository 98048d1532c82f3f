/*
 * Represents one skill cell that stores an id, level and name and shows them as an icon, a name
 * label and a level label. Its click raises "CancelCommonSkill" when the cell is a slot of the
 * chosen-skill list (isChoose), and "GetSkillInfo" otherwise; the skill panel and the chosen-skill
 * list handle these messages.
 */
using UnityEngine;
using com.spring.mainScene.Popups;
using garnotix.units;
//技能列表Item

namespace com.spring.mainScene.Popups
{
    public class SkillItem : MonoBehaviour
    {
        public UISprite item;
        public UILabel nameLabel;
        public UILabel levelLabel;

        private UIButton skillBtn;

        public int skillId = 0;
        public int skillLevel = 0;
        public string skillName;

        public bool isChoose = false;

        public string kind;

        public void setData(int id, string name, int level)
        {
            skillId = id;
            skillName = name;
            skillLevel = level;

            // The icon sprite is looked up by the skill id as text, e.g. id 205 uses sprite "205".
            item.spriteName = id + string.Empty;
            nameLabel.text = name;
            levelLabel.text = level + string.Empty;

            item.gameObject.SetActive(true);
        }

        public void upLevel(int level)
        {
            skillLevel = level;
            levelLabel.text = level + string.Empty;
        }

        private void Awake()
        {
            // Hides the icon and empties the labels until setData is called.
            init();
        }

        private void Start()
        {
            skillBtn = item.GetComponent<UIButton>();
            EventDelegate.Set(skillBtn.onClick, btnClick);
        }

        public void init()
        {
            item.gameObject.SetActive(false);
            nameLabel.text = string.Empty;
            levelLabel.text = string.Empty;
        }

        public void clear()
        {
            // Unlike init, clear leaves the icon object active and only blanks its sprite.
            skillId = 0;
            skillLevel = 0;
            item.spriteName = string.Empty;
            nameLabel.text = string.Empty;
            levelLabel.text = string.Empty;
        }

        private void btnClick()
        {
            if (isChoose)
            {
                // Ids of 100 or below never send a cancel, and cleared slots have id 0.
                if (skillId > 100)
                    MessageManager.dispatch("CancelCommonSkill", skillId);
            }
            else
            {
                // Passes the cell itself as the third argument so handlers can read and update it.
                MessageManager.dispatch("GetSkillInfo", skillId, skillLevel, gameObject.GetComponent<SkillItem>());
            }
        }
    }
}
