/*
 * Runs an auction window: getList(npcId) clears the grid and requests that NPC's lots, the reply
 * is parsed into AuctionData entries, and init builds one AuctionItem row per entry in the grid.
 * Picking a row arrives as an "AuctionItemClick" message, which stores it as currentItem and fills
 * the name, price, bid input, icon and description. Filter buttons show or hide rows by type. The
 * bid and buy-now buttons ask for confirmation, then send a request built from currentItem and
 * npcId, so a list must be loaded and a row picked before either does anything.
 */
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using SimpleJson;
using UnityEngine;
using garnotix.units;
using System.Collections.Generic;
using System;

namespace com.spring.mainScene.Popups
{
    public class AuctionPanel : EquipPublic
    {
        /// <summary>
        /// Prefab that init clones once per auction entry; each clone becomes a child of grid.
        /// </summary>
        public AuctionItem auctionItem;
        public UIButton allBtn;
        public UIButton weaponBtn;
        public UIButton defencsBtn;
        public UIButton medicineBtn;
        public UIButton otherBtn;

        public UILabel label_name;
        public UILabel label_desc;
        public UILabel label_ykj;
        public UISprite sprite_item;

        /// <summary>
        /// Bid amount text; getCurrentItem preloads it with the current price plus one, and both
        /// the bid and buy-now buttons do nothing while it is empty.
        /// </summary>
        public UIInput input_jpj;
        public UIButton btn_jp;
        public UIButton btn_ykj;
        public UIAtlas equipmentsAtlas;
        public UIAtlas itemsAtlas;

        public Popup popup;
        /// <summary>
        /// Rows currently in the grid, in server order; initAction filters them and a successful
        /// buy-now removes the bought row.
        /// </summary>
        private List<AuctionItem> itemList;
        private List<AuctionData> auctionList;
        private List<ItemData> itemDataList;
        public UIGrid grid;

        /// <summary>
        /// Row picked last through the "AuctionItemClick" message; null until the first pick, which
        /// keeps the bid and buy-now buttons inactive.
        /// </summary>
        AuctionItem currentItem;

        /// <summary>
        /// NPC whose auction is shown; set by getList and passed with every bid, every buy-now
        /// request and every row built by init.
        /// </summary>
        private int npcId = 10;

        private int typeId = 9;
        // Use this for initialization
        void Start()
        {
            // The item table kept here is what getItemData searches for non-equipment
            // descriptions.
            itemDataList = DataCache.itemList.itemDataList;
            // All seven buttons share one handler, which tells them apart by GameObject name.
            EventDelegate.Set(allBtn.onClick, btnClick);
            EventDelegate.Set(weaponBtn.onClick, btnClick);
            EventDelegate.Set(defencsBtn.onClick, btnClick);
            EventDelegate.Set(medicineBtn.onClick, btnClick);
            EventDelegate.Set(otherBtn.onClick, btnClick);

            EventDelegate.Set(btn_jp.onClick, btnClick);
            EventDelegate.Set(btn_ykj.onClick, btnClick);

            // Row clicks reach the panel only through this message, whose first argument must be
            // the AuctionItem.
            MessageManager.addListener("AuctionItemClick", getCurrentItem, null, null);
        }

        /// <summary>
        /// Clears old rows, records npcId for later requests and asks for the list; passing the
        /// method group getList selects the (int, JsonObject) overload as the reply callback.
        /// </summary>
        public void getList(int npcId)
        {
            clearGrid(grid);
            this.npcId = npcId;
            PopupClient.getItemList(npcId, 0, getList);
        }

        void btnClick()
        {
            // UIButton.current is the button whose click is being handled, so a case matches only
            // if the scene's button object carries exactly that name.
            var btnName = UIButton.current.name;
            switch (btnName)
            {
                // An empty filter makes initAction show every row.
                case "Btn_All":
                    initAction(string.Empty);
                    break;
                case "Btn_WuQi":
                    initAction("weapon");
                    break;
                case "Btn_FangJu":
                    initAction("defence");
                    break;
                case "Btn_YaoPin":
                    initAction("medicine");
                    break;
                case "Btn_Other":
                    initAction("item");
                    break;
                case "Btn_Close":
                    break;
                case "Btn_jp":
                    // A confirmation appears only with a picked row and some bid text; confirming
                    // calls compareBtnClick, cancelling closes the popup.
                    if (currentItem != null && input_jpj.value != string.Empty)
                    {
                        string bidQuestion = "是否花费" + input_jpj.value + "两黄金竞拍" + currentItem.name;
                        popup.info(bidQuestion, compareBtnClick, popup.close);
                    }
                    break;
                case "Btn_ykj":
                    // Buy-now has the same guard as bidding, needing a picked row and non-empty
                    // bid text; the price sent later is the row's ykj.
                    if (currentItem != null && input_jpj.value != string.Empty)
                    {
                        string buyQuestion = "是否一口价购买" + currentItem.name;
                        popup.info(buyQuestion, yikouBtnClick, popup.close);
                    }
                    break;
                default:
                    break;
            }
        }

        void compareBtnClick()
        {
            string str = input_jpj.value;
            // Text that is not a 32-bit integer counts as 0.
            int compareValue = 0;
            int.TryParse(str, out compareValue);
            // The bid must be strictly above the row's jpj: for jpj 100, input 100 sends nothing
            // and 101 sends a bid. Unparsable text becomes 0, so with a non-negative jpj nothing
            // is sent.
            if (compareValue > currentItem.jpj)
            {
                PopupClient.auctionItem(currentItem.id, compareValue, currentItem.kindId, npcId, compareBack);
            }
        }
        void yikouBtnClick()
        {
            // Offers the row's own buy-now price rather than the typed amount; the reply goes to
            // yikouBack.
            PopupClient.buyItemforAuction(currentItem.id, currentItem.ykj, currentItem.kindId, npcId, yikouBack);
        }
        void yikouBack(int code, JsonObject data)
        {
            int result = 0;
            // A reply without "result" is ignored; 1 means success and any other value is shown
            // through ErrorData.getErrorString.
            if (data.ContainsKey("result"))
            {
                result = System.Convert.ToInt32(data["result"]);
                if (result == 1)
                {
                    LogManager.debug("一口价购买成功！");
                    popup.close();
                    // The row leaves itemList before its object is destroyed, so initAction never
                    // calls SetActive on a destroyed row; repositionNow then closes the gap in the
                    // grid.
                    itemList.Remove(currentItem);
                    GameObject.Destroy(currentItem.gameObject);
                    grid.repositionNow = true;
                }
                else
                {
                    messagePanel.open(ErrorData.getErrorString(result));
                }
            }
        }
        void compareBack(int code, JsonObject data)
        {
            int result = 0;
            // Same result convention as yikouBack; a successful bid only closes the popup and
            // reports success, leaving the rows and the shown price as they were.
            if (data.ContainsKey("result"))
            {
                result = System.Convert.ToInt32(data["result"]);
                if (result == 1)
                {
                    popup.close();
                    messagePanel.open("竞拍成功！");
                    LogManager.debug("竞拍成功！");
                }
                else
                {
                    messagePanel.open(ErrorData.getErrorString(result));
                }
            }
        }

        /// <summary>
        /// Shows rows whose type equals str and hides the rest, with an empty str showing all; for
        /// "medicine" only rows typed "medicine" stay visible. Nothing happens before a list has
        /// loaded.
        /// </summary>
        void initAction(string str)
        {
            if (itemList != null && itemList.Count > 0)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i].type == str || str == string.Empty)
                    {
                        itemList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        itemList[i].gameObject.SetActive(false);
                    }
                }
                grid.repositionNow = true;
                // repositionNow lays the grid out on its next update, so the scroll view is reset
                // half a second later, once the new layout exists.
                Invoke("laterReflash", 0.5f);
            }
        }

        void laterReflash()
        {
            // Both calls need a UIScrollView on the grid's parent; without one GetComponent yields
            // null and this throws.
            grid.transform.parent.GetComponent<UIScrollView>().relativePositionOnReset = Vector2.zero;
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        /// <summary>
        /// Starts a fresh itemList with one cloned row per auctionList entry; getList has already
        /// cleared the grid's old rows.
        /// </summary>
        void init()
        {
            itemList = new List<AuctionItem>();
            for (int i = 0; i < auctionList.Count; i++)
            {
                AuctionItem ai = GameObject.Instantiate(auctionItem) as AuctionItem;
                // After reparenting, local position and scale are reset so the clone sits at the
                // grid origin at unit size until the grid lays it out.
                ai.transform.parent = grid.transform;
                ai.transform.localPosition = Vector3.zero;
                ai.transform.localScale = Vector3.one;
                // Each row receives its AuctionData and the NPC id it was listed under.
                ai.setData(auctionList[i], npcId);
                itemList.Add(ai);
            }
            grid.repositionNow = true;
            grid.transform.parent.GetComponent<UIScrollView>().relativePositionOnReset = Vector2.zero;
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Reply handler for the list request: auctionList is replaced even when the reply has no
        /// "list", and then no rows are built, so the grid stays as getList cleared it.
        /// </summary>
        void getList(int code, JsonObject data)
        {
            auctionList = new List<AuctionData>();
            LogManager.debug(data);
            if (data.ContainsKey("list"))
            {
                var arry = JsonTransform.josnToArray((JsonObject)data["list"]);
                for (int i = 0; i < arry.Count; i++)
                {
                    AuctionData ad = new AuctionData();
                    // Each array element must be a JsonObject; parse copies only the keys it
                    // finds.
                    ad.parse((JsonObject)arry[i]);
                    auctionList.Add(ad);
                }
                init();
            }
        }

        //清除prefab
        void clearGrid(UIGrid grid)
        {
            // Destroy takes effect at frame end, so childCount and the child indices stay fixed
            // while this loop runs and every child is reached.
            int count = grid.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject.Destroy(grid.transform.GetChild(i).gameObject);
            }
            grid.Reposition();
        }
        /// <summary>
        /// Handles "AuctionItemClick": args[0] must be the clicked AuctionItem. The bid input is
        /// preset one above the current price, e.g. jpj 250 gives 251, the smallest bid
        /// compareBtnClick will send.
        /// </summary>
        void getCurrentItem(Message msg)
        {
            AuctionItem item = (AuctionItem)msg.args[0];
            currentItem = item;
            label_name.text = item.name;
            label_ykj.text = "一口价：" + item.ykj + "";
            input_jpj.value = (item.jpj+1) + "";

            // currentAtlas 0 marks equipment, whose icon and text come from the equipment atlas
            // and getEquipName; any other value is looked up as an ordinary item.
            if (item.currentAtlas == 0)
            {
                sprite_item.atlas = equipmentsAtlas;
                var equip = getEquipName(item.kindId);
                label_desc.text = equip.desc;
                // Weapons are labelled from weaponType and other equipment from kind, each after
                // the colour tag for the equipment's colour.
                if (item.type == "weapon")
                {
                    label_desc.text += getColor(equip.color) + getType(equip.weaponType, equip.color);
                }
                else
                {
                    label_desc.text += getColor(equip.color) + getType(equip.kind, equip.color);
                }
                label_desc.text += "\n" + getPropString(equip);
            }
            else
            {
                var itemData = getItemData(item.kindId);
                sprite_item.atlas = itemsAtlas;
                // A kind absent from the item table gets an empty description.
                label_desc.text = itemData != null ? itemData.desc : string.Empty;
                int heal = 0;
                try
                {
                    // A missing item yields a null argument, which Convert.ToInt32 turns into 0,
                    // so no heal line appears.
                    heal = System.Convert.ToInt32(itemData != null ? itemData.heal : null);
                }
                catch (System.Exception)
                {
                    throw;
                }
                // Each effect is appended only when positive or, for quDefuff, not empty, and each
                // entry ends in a tab; e.g. hp 30 and maxHp 200 add two tab-separated entries
                // after the description.
                if (itemData != null)
                {
                    if (heal > 0)
                    {
                        label_desc.text += "治愈最大气血量百分比：" + heal + "%\t";
                    }
                    if (itemData.hp > 0)
                    {
                        label_desc.text += "恢复气血：" + itemData.hp + "%\t";
                    }
                    if (itemData.maxHp > 0)
                    {
                        label_desc.text += "气血上限：" + itemData.maxHp + "\t";
                    }
                    if (itemData.np > 0)
                    {
                        label_desc.text += "恢复内力：" + itemData.np + "%\t";
                    }
                    if (itemData.maxNp > 0)
                    {
                        label_desc.text += "内力上限：" + itemData.maxNp + "\t";
                    }
                    if (itemData.jp > 0)
                    {
                        label_desc.text += "恢复体力：" + itemData.jp + "\t";
                    }
                    if (itemData.maxJp > 0)
                    {
                        label_desc.text += "体力上限：" + itemData.maxJp + "\t";
                    }
                    if (itemData.quDefuff != string.Empty)
                    {
                        label_desc.text += "解除" + getBuff(itemData.quDefuff) + "效果\t";
                    }
                }
            }
            // The sprite name is the kind id as text, e.g. kind 1005 uses sprite "1005" from the
            // atlas chosen above.
            sprite_item.spriteName = item.kindId + "";
        }

        /// <summary>
        /// Turns a debuff key into its display name; only "poison" is known, and any other key
        /// gives an empty string.
        /// </summary>
        string getBuff(string str)
        {
            string temp = string.Empty;
            switch (str)
            {
                case "poison":
                    temp = "毒";
                    break;
                default:
                    break;
            }
            return temp;
        }

        /// <summary>
        /// Linear search returning the first entry with a matching id, or null when none matches.
        /// </summary>
        ItemData getItemData(long id)
        {
            for (int i = 0; i < itemDataList.Count; i++)
            {
                if (itemDataList[i].id == id)
                {
                    return itemDataList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a one-entry property string: for {"atk":12} the colon is at index 6, so
        /// Substring(2, 3) gives atk and the text up to "}" gives 12, producing getEquipProp("atk")
        /// followed by 12. A null equipment or a string of three characters or fewer yields an
        /// empty string.
        /// </summary>
        string getPropString(EquipmentData equipData)
        {
            string str = string.Empty;
            if (equipData != null)
            {
                str = equipData.property;
            }
            if (str.Length > 3)
            {
                int index = str.IndexOf(":");
                string propString = str.Substring(2, index - 3);
                int index2 = str.IndexOf("}");
                string propValue = str.Substring(index + 1, index2 - index - 1);
                string first = getEquipProp(propString);
                int second = Convert.ToInt32(propValue);

                return first + second;
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps a quality colour name to an NGUI colour tag for the label; unknown names fall back
        /// to white.
        /// </summary>
        string getColor(string str)
        {
            string temp = "[ffffff]";
            switch (str)
            {
                case "white":
                    temp = "[ffffff]";
                    break;
                case "green":
                    temp = "[00fc1e]";
                    break;
                case "blue":
                    temp = "[002afc]";
                    break;
                case "purple":
                    temp = "[9a00fc]";
                    break;
                case "orange":
                    temp = "[fca600]";
                    break;
                default:
                    break;
            }
            return temp;
        }
    }

    /// <summary>
    /// One auction entry as parsed from the server's list.
    /// </summary>
    public class AuctionData
    {
        public long id;
        public long playerId;
        public long kindId;
        public string kindName;
        public int minGold;
        public int maxGold;
        public int curGold;
        public string type;
        public string kind;

        /// <summary>
        /// Copies each field only when its key is present, so an absent key leaves the field's
        /// previous value; kind is read from the "kindType" key.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("playerId"))
            {
                playerId = Convert.ToInt64(data["playerId"]);
            }
            if (data.ContainsKey("kindId"))
            {
                kindId = Convert.ToInt64(data["kindId"]);
            }
            if (data.ContainsKey("kindName"))
            {
                kindName = Convert.ToString(data["kindName"]);
            }
            if (data.ContainsKey("minGold"))
            {
                minGold = Convert.ToInt32(data["minGold"]);
            }
            if (data.ContainsKey("maxGold"))
            {
                maxGold = Convert.ToInt32(data["maxGold"]);
            }
            if (data.ContainsKey("curGold"))
            {
                curGold = Convert.ToInt32(data["curGold"]);
            }
            if (data.ContainsKey("type"))
            {
                type = Convert.ToString(data["type"]);
            }
            if (data.ContainsKey("kindType"))
            {
                kind = Convert.ToString(data["kindType"]);
            }
        }
    }
}
