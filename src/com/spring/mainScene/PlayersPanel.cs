/*
 * Fills the player status panel from DataCache.playerData. setPlayerData runs once in Start and
 * again on every player-data change, until OnDestroy unregisters it. The panel also owns the sound
 * switch. A checked toggle means muted, and the setting is kept in PlayerPrefs under musicSwitch
 * as the text true or false.
 */
using System;

using System.Collections.Generic;

using System.Text;

using UnityEngine;

using com.spring.jsgs.domain;

using garnotix.units;

using com.spring.jsgs.loginScene;



namespace com.spring.mainScene
{
    public class PlayersPanel : MonoBehaviour
    {
        public UILabel goldLabel;
        public UILabel silverLabel;
        public UILabel qiLabel;
        public UILabel neiLabel;
        public UILabel tiLabel;
        public UILabel qianLabel;
        public UILabel nameLabel;
        public UILabel gradeLabel;
        public GameObject bleedObj;
        public UILabel masterLabel;
        public UILabel honorName;

        public UISlider qiSlider;
        public UISlider neiSlider;
        public UISlider tiSlider;        
        public UISprite avatarSp;        

        public UIToggle soundToggle;
        public UIButton userCenterBtn;  //联运的用户中心按钮

        public List<UISprite> expList;

        void Start()
        {
            setPlayerData();
            // A missing key defaults to "true", so sound starts on. The toggle is set to the
            // inverse because checked means off.
            bool _isOpenSound = Convert.ToBoolean(PlayerPrefs.GetString("musicSwitch", "true"));
            SoundManager.openSound = _isOpenSound;
            SoundManager.openMusic = _isOpenSound;
            soundToggle.value = !_isOpenSound;
            DataCache.playerData.addListener(setPlayerData);
            // The change handler is attached only after the initial value is applied, so loading
            // the saved setting does not run soundChange.
            EventDelegate.Set(soundToggle.onChange, soundChange);
            // The user-center button is wired only for channels other than spring.
            if (UCSdkManager.currentChannel != UCSdkManager.Channel.spring) //联运分支
            {
                EventDelegate.Set(userCenterBtn.onClick, userClick);
            }
        }

        void OnDestroy()
        {
            DataCache.playerData.removeListener(setPlayerData);
        }

        //用户中心
        void userClick()
        {
            UCSdkManager.enterUserEnter();
        }
        /*-------------------------------------       数据接口        -------------------------------------------------*/
        //设置用户资料
        public void setPlayerData()
        {
            PlayerData playerData = DataCache.playerData.mySelfData;
            List<MasterData> masterList = DataCache.masterList.masterList;
            // Each label is assigned only when its text differs from the new value.
            string goldValue = Convert.ToString(playerData.gold);
            if (goldLabel.text != goldValue)
            {
                goldLabel.text = goldValue;
            }
            string silverValue = Convert.ToString(playerData.silver);
            if (silverLabel.text != silverValue)
            {
                silverLabel.text = silverValue;
            }
            // The hp, np and jp texts set here are replaced further down by the current/max form.
            string qiValue = Convert.ToString(playerData.hp);
            if (qiLabel.text != qiValue)
            {
                qiLabel.text = qiValue;
            }
            string neiValue = Convert.ToString(playerData.np);
            if (neiLabel.text != neiValue)
            {
                neiLabel.text = neiValue;
            }
            string tiValue = Convert.ToString(playerData.jp);
            if (tiLabel.text != tiValue)
            {
                tiLabel.text = tiValue;
            }
            string qianValue = Convert.ToString(playerData.skillPoint);
            if (qianLabel.text != qianValue)
            {
                qianLabel.text = qianValue;
            }
            if (nameLabel.text != playerData.name)
            {
                nameLabel.text = playerData.name;
            }
            string gradeValue = Convert.ToString(playerData.level);
            if (gradeLabel.text != gradeValue)
            {
                gradeLabel.text = gradeValue;
            }
            // The loop has no break, so the last master entry with a matching id decides the text.
            // If no entry matches, masterLabel and honorName keep their previous text.
            for (int i = 0; i < masterList.Count; i++)
            {
                if (masterList[i].id == playerData.menpaiId)
                {
                    masterLabel.text = "【" + masterList[i].name + "】";
                    if (masterList[i].gene != null && masterList[i].gene.Count > 0)  //显示个性化实现
                    {
                        // Only the first gene entry is shown; an empty list shows no title.
                        honorName.text = masterList[i].gene[0];
                    }
                    else
                    {
                        honorName.text = string.Empty;
                    }
                }
            }
            // Each bar is the current value over the maximum, computed as floats. For example, hp
            // 30 of maxHp 120 gives 0.25.
            qiSlider.value = (float)playerData.hp / (float)playerData.maxHp;
            qiLabel.text = playerData.hp + "/" + playerData.maxHp;
            neiSlider.value = (float)playerData.np / (float)playerData.maxNp;
            neiLabel.text = playerData.np + "/" + playerData.maxNp;
            tiSlider.value = (float)playerData.jp / (float)playerData.maxJp;
            tiLabel.text = playerData.jp + "/" + playerData.maxJp;
            int nValue = 0;
            // The bleed marker shows whenever effHp is below maxHp.
            if (playerData.effHp < playerData.maxHp)  //判断有没有负伤
            {
                bleedObj.SetActive(true);
            }
            else
            {
                bleedObj.SetActive(false);
            }
            // The number of lit cells is exp * 10 / nextNeedExp. For exp 450 and nextNeedExp 1000
            // this gives 4, so only the first four sprites show. A zero nextNeedExp leaves every
            // cell hidden.
            if (playerData.nextNeedExp != 0)   //设置升级经验格子
            {
                nValue = Convert.ToInt32(playerData.exp * 10 / playerData.nextNeedExp);
            }
            if (expList != null)
            {
                for (int i = 0; i < expList.Count; i++)
                {
                    bool isOpen = false;
                    isOpen = (i < nValue);
                    expList[i].gameObject.SetActive(isOpen);
                }
            }
            if (playerData.imgId != null)
            {
                // The sprite name is built by stripping "role" from imgId, so an imgId of role3
                // becomes avatar3.
                string avatarName = "avatar" + playerData.imgId.Replace("role", string.Empty);
                if (avatarSp.spriteName != avatarName)
                {
                    avatarSp.spriteName = avatarName;
                }
            }
        }

        //音乐音量切换
        void soundChange()
        {
            // Music and sound effects share one switch. The stored string is the opposite of the
            // toggle, which matches how Start reads it back.
            SoundManager.openMusic = !soundToggle.value;
            SoundManager.openSound = !soundToggle.value;
            if (soundToggle.value)
            {
                PlayerPrefs.SetString("musicSwitch", "false");
            }
            else
            {
                PlayerPrefs.SetString("musicSwitch", "true");
            }
            LogManager.debug("音乐开关：" + SoundManager.openMusic);
        }
    }
}
