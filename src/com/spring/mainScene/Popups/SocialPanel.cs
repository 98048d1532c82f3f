/*
 * Runs the social panel's tabs: five buttons switch between the chat, friend, rank and help
 * panels, and two of the buttons share the friend panel in different modes. Each button's tab
 * number comes from its name, and doAction shows the matching panel and lights only the pressed
 * button's highlight sprite. Each time the panel is enabled it requests rank and player data and
 * hands the replies to DataCache.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using com.spring.jsgs;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using UnityEngine;
namespace com.spring.mainScene.Popups
{
    public class SocialPanel : MonoBehaviour {

        public UIButton btn_chat;
        public UIButton btn_friend;
        public UIButton btn_enemy;
        public UIButton btn_rank;
        public UIButton btn_help;

        public GameObject chatPanel;
        public GameObject friendPanel;
        public GameObject rankPanel;
        public GameObject helpPanel;

        private GameObject currentObj;
        private GameObject showObj;
        private List<UIButton> btnList;

        private UISprite bg;
        void Start()
        {
            bg = transform.FindChild("Background").GetComponent<UISprite>();
            // List order is used only to wire the buttons and clear the highlights; tab numbers
            // come from the button names.
            btnList = new List<UIButton> { btn_chat, btn_friend, btn_rank, btn_enemy, btn_help };
            currentObj = chatPanel;
            //隐藏
            chatPanel.SetActive(true);
            helpPanel.SetActive(false);
            friendPanel.SetActive(false);
            rankPanel.SetActive(false);

            for (int i = 0; i < btnList.Count; i++)
            {
                EventDelegate.Set(btnList[i].onClick, btnClick);
                // Every highlight starts hidden, and only the chat button's is shown because chat
                // opens first.
                btnList[i].transform.FindChild("Sprite").GetComponent<UISprite>().alpha = 0f;
            }
            btn_chat.transform.FindChild("Sprite").GetComponent<UISprite>().alpha = 1f;
        }
        void OnEnable()
        {
            //sucket请求
            PopupClient.getRankPlayer(1, getRankPlayer);
            PopupClient.getMorePlayer(2, getMorePlayer);
        }
        #region 按钮事件
        private void btnClick()
        {
            string name = UIButton.current.name;
            // A button named "Check_3" gives 3; a name that does not reduce to digits makes
            // Convert.ToInt32 throw.
            int num = Convert.ToInt32(name.Replace("Check_", string.Empty));
            doAction(num);
        }
        private void doAction(int i)
        {
            switch (i)
            {
                case 1:
                    // Only the chat tab shows the background sprite.
                    bg.alpha = 1f;
                    showObj = chatPanel;
                    break;
                case 2:
                    bg.alpha = 0f;
                    showObj = friendPanel;
                    friendPanel.GetComponent<FriendPanel>().showChange(1);
                    break;
                case 3:
                    bg.alpha = 0f;
                    showObj = friendPanel;
                    friendPanel.GetComponent<FriendPanel>().showChange(2);
                    break;
                case 4:
                    bg.alpha = 0f;
                    showObj = rankPanel;
                    break;
                case 5:
                    bg.alpha = 0f;
                    showObj = helpPanel;
                    break;
                default:
                    break;
            }
            // Panels are swapped only when the target differs, so tabs 2 and 3 keep the friend
            // panel active and only change its mode.
            if (showObj != currentObj)
            {
                currentObj.SetActive(false);
                showObj.SetActive(true);
                currentObj = showObj;
            }
            for (int j = 0; j < btnList.Count; j++)
            {
                btnList[j].transform.FindChild("Sprite").GetComponent<UISprite>().alpha = 0f;
            }
            // UIButton.current is set only during a click, so doAction works only when called from
            // btnClick.
            UIButton.current.transform.FindChild("Sprite").GetComponent<UISprite>().alpha = 1f;
        }
        #endregion
        #region 服务器返回数据
        private void getRankPlayer(int code, JsonObject data)
        {
            // The rank reply is parsed whatever its code.
            DataCache.typeList.parse(data);
        }
        private void getMorePlayer(int code, JsonObject data)
        {
            if (code == 200 && data.ContainsKey("entities"))
            {
                // The entities value is turned back into text and parsed again so it can be handed
                // over as a JsonObject.
                JsonObject entities = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(data["entities"].ToString());
                DataCache.friendList.parse(entities);
            }
            LogManager.debug("好友：" + data);
        }
        #endregion
    }
}
