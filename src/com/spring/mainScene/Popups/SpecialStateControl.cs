/*
 * Fades a full-panel overlay in and out for the player's death and stun states.
 * "MainScene.OpenSpecialStatePanel" opens either the death view (flag 0) with a 25-second
 * countdown or the stun view (flag 1) with a countdown from the cached faint timeout; both count
 * down with one-second Invoke calls. While enabled, the overlay listens for player-state changes:
 * waking from a stun fades it out after two seconds, and revival leaves the room and shows the
 * death button. closeThisPanel stops the death countdown, sends a room event and fades the overlay
 * out.
 */
using UnityEngine;
using Holoville.HOTween;
using com.spring.jsgs.domain;
using garnotix.units;
using com.spring.jsgs.socket;
using SimpleJson;
using Holoville.HOTween.Core;

namespace com.spring.mainScene.Popups
{
	public class SpecialStateControl : MonoBehaviour
	{
        public UIPanel thisPanel;
        public GameObject deathObj;
        public GameObject stunnedObj;
        public UILabel deathTime;
        public UIButton deathBtn;
        public UILabel stunnedLabel;

        /// <summary>
        /// Seconds elapsed in the death countdown; the label shows deathTimeMax minus this value.
        /// </summary>
        private int deathTimeNum;
        /// <summary>
        /// View shown by the last openThisPanel call; the fade-outs hide it, so they need it set.
        /// </summary>
        private GameObject currentObj;
        private float deathTimeMax = 25;
        /// <summary>
        /// Replaced from the cache whenever the stun view opens, then counted down in place.
        /// </summary>
        private float faintWakeupTimeMax = 10;

        public void closeThisPanel()
        {
            // Stops a death countdown that is still pending so it cannot call back into this
            // method.
            CancelInvoke("deathTimeChange");
            MessageManager.dispatch("MapManager.roomEvent", 1);
            HOTween.To(thisPanel, 0.3f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutSine).OnComplete(delegate()
                {
                    currentObj.SetActive(false);
                    gameObject.SetActive(false);
                }));
        }

        private void OnEnable()
        {
            MessageManager.addListener("MainScene.changePlayerEntity", changePlayerEntity);
        }

        private void OnDisable()
        {
            MessageManager.removeListener("MainScene.changePlayerEntity", changePlayerEntity);
        }

        private void Start()
        {
            MessageManager.addListener("MainScene.OpenSpecialStatePanel", openThisPanel);
            MessageManager.addListener("MainScene.ChangeSpecialStatePanel", setTextStr);
        }

        private void OnDestroy()
        {
            MessageManager.removeListener("MainScene.OpenSpecialStatePanel", openThisPanel);
            MessageManager.removeListener("MainScene.ChangeSpecialStatePanel", setTextStr);
        }

        private void setTextStr(Message msg)
        {
            string textStr = (string)msg.args[0];
            string strNow = stunnedLabel.text;
            // Adds a line only when its text is not already in the label, so a repeated message
            // shows once.
            if (!strNow.Contains(textStr))
                stunnedLabel.text = stunnedLabel.text + "\n" + textStr;
        }

        //人物状态改变，玩家死亡或昏迷解除后会走这个接口
        private void changePlayerEntity(Message msg)
        {
            EntityBase _entity = msg.args[0] as EntityBase;
            string _method = (string)msg.args[1];
            // Acts only on a message with no entity while the player is not Alive; "onChange" is
            // ignored.
            if(_method != "onChange")
            {
                string _textStr = "";
                if(_entity == null && DataCache.playerData.mySelfData.entityStatus != EntityStatus.Alive)
                {
                    if(_method == "onFaintWakeup")
                    {
                        DataCache.playerData.mySelfData.entityStatus = EntityStatus.Alive;
                        _textStr = "\n你的身体渐渐有了知觉，从昏迷中慢慢醒了过来。";
                        stunnedLabel.text = stunnedLabel.text + _textStr;
                        // The 0.5-second fade starts after a 2-second delay and hides both objects
                        // when done.
                        HOTween.To(thisPanel, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutSine).Delay( 2).OnComplete(delegate()
                        {
                            currentObj.SetActive(false);
                            gameObject.SetActive(false);
                        }));
                    }
                    else if(_method == "onRevive")
                    {
                        // The reply goes to leaveRoomEnd, which does nothing with it.
                        SceneClient.leaveRoom(leaveRoomEnd);
                        DataCache.playerData.mySelfData.entityStatus = EntityStatus.Alive;
                        deathBtn.gameObject.SetActive(true);
                    }
                }
            }
        }

        private void leaveRoomEnd(int code ,JsonObject data)
        {

        }

        private void openThisPanel(Message msg)
        {
            int flag =  System.Convert.ToInt32(msg.args[0]);
            // Other flag values do nothing.
            if (flag == 0)
            {
                // Hides a view left from an earlier call before the death view takes its place.
                if (currentObj != null)
                {
                    currentObj.SetActive(false);
                }
                currentObj = deathObj;
                
                deathObj.SetActive(true);
                HOTween.To(thisPanel, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutSine));

                setDeathPanelData();
            }
            else if (flag == 1)
            {
                // Unlike the death branch, this branch does not hide the previous view.
                currentObj = stunnedObj;

                faintWakeupTimeMax = DataCache.playerData.faintTimeOut;
                stunnedLabel.text = "你陷入了昏迷中…\n大约需要[ffff00]" + faintWakeupTimeMax + "秒[-]才能苏醒。";
                // The first tick comes one second after the label is written.
                Invoke("faintWakeupTime", 1);
                stunnedObj.SetActive(true);
                HOTween.To(thisPanel, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutSine));
            }
        }

        /// <summary>
        /// 设置死亡面板需要显示的数据如：倒数时间等
        /// </summary>
        private void setDeathPanelData()
        {
            deathBtn.gameObject.SetActive(false);

            deathTime.text = "还有[ffff00]" + deathTimeMax + "秒[-]自动复活…";
            // Starts at 1, so the first tick shows 23 seconds left (25 - 2).
            deathTimeNum = 1;
            Invoke("deathTimeChange", 1);
        }

        private void deathTimeChange()
        {
            // Cancels any other pending call so only one countdown chain keeps running, e.g. when
            // the death view was opened twice.
            CancelInvoke("deathTimeChange");
            deathTimeNum++;
            deathTime.text = "还有[ffff00]" + (deathTimeMax - deathTimeNum) + "秒[-]自动复活…";
            // The 24th tick reaches 25, shows 0, enables the button and closes the panel.
            if (deathTimeNum < deathTimeMax)
            {
                Invoke("deathTimeChange", 1);
            }
            else
            {
                deathBtn.isEnabled = true;
                closeThisPanel();
            }
        }

        private void faintWakeupTime()
        {
            CancelInvoke("faintWakeupTime");
            // The label holds the old number as text, and each tick swaps it for the new one, e.g.
            // "10" becomes "9"; Replace changes every occurrence of that text in the label.
            string lastTimeStr = System.Convert.ToString(faintWakeupTimeMax);
            faintWakeupTimeMax = faintWakeupTimeMax - 1;
            // Stops at 0, leaving "1" in the label, or as soon as the stun view is hidden.
            if (faintWakeupTimeMax > 0 && stunnedObj.activeSelf == true)
            {
                stunnedLabel.text = stunnedLabel.text.Replace(lastTimeStr, System.Convert.ToString(faintWakeupTimeMax));
                Invoke("faintWakeupTime", 1);
            }

        }

	}
}
