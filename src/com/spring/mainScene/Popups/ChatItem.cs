/*
 * Shows one chat message row: setData colours the text by message kind, picks the bubble sprite
 * and places bubble and avatar by whether the sender matches the player's name, and derives the
 * avatar sprite from the sender's image id. Clicking the row sends "ChatItemClick" with the sender
 * and uid.
 */
using garnotix.units;
using UnityEngine;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Popups
{
    public class ChatItem : MonoBehaviour
    {

        public UISprite avatarSprite;
        public UILabel contentLabel;
        public GameObject avatar;
        public UISprite bg;
        public string scope;

        OnChat chat;
        MemberData md;

        string name;
        string toName;
        float textH = 0;
        public string uid;

        public GameObject go;

        public void setData(OnChat onchat)
        {

            uid = onchat.uid;
            scope = onchat.scope;
            toName = onchat.from;
            // The player's name is fetched here if Start has not yet filled it, since setData can
            // run before Start.
            if (name == null || name == string.Empty)
            {
                name = DataCache.playerData.mySelfData.name;
            }
            if (toName == string.Empty)
            {
                toName = name;
            }
            string str = onchat.content;

            // An emote id above zero takes precedence over scope when picking the colour; the
            // closing tag ends the colour with the text.
            if (onchat.emotedId > 0)
            {
                str = "[339999]" + str + "[-]";
            }
            else if (onchat.scope == "279106")
            {
                str = "[990066]" + str + "[-]";
            }
            else
            {
                str = "[339933]" + str + "[-]";
            }

            // Compares the player's name with the sender as taken above, so a message with an empty
            // sender is laid out as the player's own.
            if (name == toName)
            {
                bg.spriteName = "chatFrame_2";
                go.transform.localPosition = Vector3.zero;
                avatar.transform.localPosition = new Vector3(450, -45, 0);
            }
            else
            {
                bg.spriteName = "chatFrame_1";
                go.transform.localPosition = new Vector3(108, 0, 0);
                avatar.transform.localPosition = new Vector3(-50, -45, 0);
            }
            contentLabel.text = str;
            string imgid = onchat.fromImgId;
            // Avatar names are image ids with "role" swapped for "avatar", e.g. role3 becomes
            // avatar3.
            imgid = imgid.Replace("role", "avatar");
            avatarSprite.spriteName = imgid;
        }

        public void isOpen(bool open)
        {
            gameObject.SetActive(open);
        }

        // Use this for initialization
        void Start()
        {
            name = DataCache.playerData.mySelfData.name;
        }

        void OnClick()
        {
            MessageManager.dispatch("ChatItemClick", toName, uid);
        }
    }
}
