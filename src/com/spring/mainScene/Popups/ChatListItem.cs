/*
 * Holds one conversation entry in a chat list and, when NGUI delivers a click, sends
 * "ChatListClick" with its name and id.
 */
using garnotix.units;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
    public class ChatListItem : MonoBehaviour
    {


        public string name;
        public int id;
        public UILabel namelabel;
        void OnClick()
        {
            MessageManager.dispatch("ChatListClick", name, id);
        }

        /// <summary>
        /// An empty name or non-positive id keeps the stored value, but the label always shows the
        /// name passed.
        /// </summary>
        public void setData(string name, int id)
        {
            if (name != string.Empty)
            {
                this.name = name;
            }
            namelabel.text = name;
            if (id > 0)
            {
                this.id = id;
            }
        }
    }
}
