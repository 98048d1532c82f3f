/*
 * One bag slot, which shows an item's icon, name and count and announces itself through
 * MessageManager when clicked. setData picks the icon atlas from the item's type, stores the
 * prices, ids and description, and sets the sprite name from the item or image id; a null item
 * clears the slot. The announced PackageItem carries itemId, the bag key that AuctionPopup reads
 * from the "GetPackageId" message. The click handler is wired in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using garnotix.units;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;

namespace com.spring.mainScene.Popups
{
    public class PackageItem:MonoBehaviour
    {
        public UISprite item;
        public UILabel nameLabel;      
        public UILabel numLabel;
        public UIAtlas equipmentsAtlas, itemsAtlas, headAtlas, avatarAtlas;
        /// <summary>
        /// Bag key of the shown item; 0 for an empty slot.
        /// </summary>
        public int itemId;        
        public string type;
        public long id;
        /// <summary>
        /// id of the Items object shown; 0 for an empty slot.
        /// </summary>
        public long handleId;       
        public string name;
        public string desc;
        public string englishName;
        private UIButton btn;      
        private Items itemData;
        private UISprite sprite;
        public long gold, silver;
        public long imgId;
        private static Dictionary<string, int> gt;


        public void setPlayerImg(string str)
        {
            // Example: "role3" becomes "avatar3"; a name without "role" leaves the sprite name
            // empty.
            item.atlas = avatarAtlas;
            string strText = string.Empty;
            if (str.Contains("role"))
            {
                strText = str.Replace("role", "avatar");
            }
            item.spriteName = strText;
        }

        /*** 信息显示 ***/
        public void setData(Items data, string name,string englishName,long nomalId, string kind, string desc,long gold,long silver,long imgId)
        {
            // nomalId is stored in id as given, but when imgId is above 0 the image id replaces it
            // for the sprite name and englishName. A non-empty kind overrides the item's own type,
            // and kind "lock" shows the "locked" sprite even for an empty slot. Mob icons use "h"
            // plus the id and other types just the id, on an atlas chosen by type; an unknown type
            // keeps the previous atlas.
            this.gold = gold;
            this.desc = desc;
            id = nomalId;
            this.silver = silver;
            this.imgId = imgId;
            if (imgId > 0)
            {
                nomalId = imgId;
            }
            if (data != null)
            {
                switch (data.type)
                {
                    case "equipment":                        
                        item.atlas = equipmentsAtlas;
                        break;
                    case "item":                        
                        item.atlas = itemsAtlas;
                        break;
                    case "mob":                        
                        item.atlas = headAtlas;
                        break;
                    default:
                        break;
                }

                this.name = name;
                this.englishName = nomalId + string.Empty;
                itemData = data;
                // init clears the sprite and labels before the new values are set.
                init();
                handleId = data.id;
                numLabel.text = data.count + string.Empty;
                nameLabel.text = name;
                if (kind != string.Empty)
                {
                    type = kind;
                }
                else
                {
                    type = data.type;
                }
                // itemId is the bag key of data; a slot without data has none (0). It is the key
                // the auction popup sends to the server.
                itemId = data.key;
            }
            else
            {
                // Nothing of an item the slot held before stays.
                init();
                handleId = 0;
                itemId = 0;
                type = kind;
            }
            if (kind == "lock")
            {
                item.spriteName = "locked";
            }
            else if (data != null)
            {
                if (data.type == "mob")
                {
                    item.spriteName = "h" + nomalId;
                }
                else
                {
                    item.spriteName = nomalId + string.Empty;
                }
            }
            // The slot is always shown after setData, even when it is empty.
            open(true);
        }



        /*** 对象的显示或者关闭 ***/
        public void open(bool isActive)
        {
            // Hides or shows the icon and both labels without touching their content.
            item.gameObject.SetActive(isActive);
            nameLabel.gameObject.SetActive(isActive);
            numLabel.gameObject.SetActive(isActive);
        }

        /*** 图标信息初始化 ***/
        public void init()
        {            
            item.spriteName = string.Empty;
            nameLabel.text = string.Empty;
            numLabel.text = string.Empty;            
        }

        void Start()
        {
            // The button sits on the icon sprite, so clicks on the slot are caught there.
            btn = item.GetComponent<UIButton>();
            EventDelegate.Set(btn.onClick, btnClick);
        }

        //点击时显示tips
        private void btnClick()
        {
            // Sends this component and desc as the message arguments; AuctionPopup reads args[0]
            // to get itemId.
            MessageManager.dispatch("GetPackageId", gameObject.GetComponent<PackageItem>(), desc);            
        }
    }
}
