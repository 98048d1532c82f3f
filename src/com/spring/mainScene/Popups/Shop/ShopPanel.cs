/*
 * A shop popup whose layout and content depend on a shop type code passed to init. For item shops,
 * the server list is turned into ShopItem tiles priced from the cached equipment and item
 * catalogues. The money exchange and academy shops build seven fixed MoneyItem tiles, and the
 * brothel shop lists players that can be redeemed. Clicking a tile sends a message that getDetail
 * or getMoneyDetail handles: it fills the detail area and sets currentId and currentType. The Buy
 * button then sends a request chosen by its current caption, and the server callback reports the
 * result and updates the cached data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using garnotix.units;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;

namespace com.spring.mainScene.Popups.Shop
{
    public class ShopPanel : EquipPublic
    {
        public ShopItem shopItem;
        public MoneyItem moneyItem;
        public UISprite currentItemSprite;
        public UISprite shopLogo;
        public UILabel currentItemName;
        public UILabel currentItemDesc;

        public UIButton buyBtn;
        public UIButton allBtn;
        public UIButton weaponBtn;
        public UIButton defencsBtn;
        public UIButton medicineBtn;
        public UIButton otherBtn;

        public UIAtlas equipmentsAtlas;
        public UIAtlas itemsAtlas;
        public UIAtlas avatarAtlas;

        public GameObject shopChange;
        public GameObject moneyChange;

        public UIGrid grid;

        public UIInput numInput;

        /// <summary>
        /// Rows parsed from the last shop list reply, one for each server entry, including entries
        /// that produced no tile.
        /// </summary>
        private List<ShopItemData> itemList;
        private List<ItemData> itemDataList;
        private List<EquipmentData> equipList;
        /// <summary>
        /// Tiles currently in the grid. It is null after init until a server reply arrives, and
        /// initOne, initAction and buyMeiZiBack rely on it.
        /// </summary>
        private List<ShopItem> shopItemList;
        private List<MeiZiData> meiziList;
        /// <summary>
        /// Seven gold amounts for the exchange tiles. Each is multiplied by 100 in getMoneyDetail
        /// to show the silver received, so 50 shows 5000.
        /// </summary>
        private List<int> moneyList;
        /// <summary>
        /// Seven tile values for the academy. getMoneyDetail maps each to the shopDealList entry at
        /// the same position.
        /// </summary>
        private List<int> academyList; 

        /// <summary>
        /// Id of the selected tile. It is 0 when nothing is selected, and Buy does nothing until it
        /// is positive.
        /// </summary>
        private long currentId=0;
        /// <summary>
        /// Set to "equipment", "item" or "player" by getDetail. It chooses between buying and
        /// redeeming, and buyBack stores it on the bag entry.
        /// </summary>
        private string currentType;
        private int currentCount = 1;

        /// <summary>
        /// Indexed 0 to 6 to match academyList, so the academy tile 5000 shows the fourth entry.
        /// </summary>
        private List<string> shopDealList = new List<string> { "三字经", "论语", "春秋", "大学", "中庸", "战国列传", "孟子" };

        private int npcId;
        private int kindType;

        /// <summary>
        /// kindType is used both as the shop type code for uiChange and as the kind sent with most
        /// list requests.
        /// </summary>
        public void init(int npcId,int kindType) {

            // Turns on the "all" toggle so the category filter starts out showing every tile.
            allBtn.GetComponent<UIToggle>().value = true;
            clearGrid(grid);
            // The cleared tiles are gone; the new shop's reply builds the list again.
            shopItemList = null;
            // Caches the global catalogues that getShopList and getDetail search by id. A shop
            // list reply must not arrive before this runs.
            this.itemDataList = DataCache.itemList.itemDataList;
            this.equipList = DataCache.equipmentList.equipmentList;
            initPopup();
            this.npcId = npcId;
            this.kindType = kindType;
            // This may start an asynchronous server request, so the grid fills later, in
            // getShopList or initMeiZi.
            this.uiChange(kindType);
            // Restores the icon size after getMoneyDetail shrinks it to 35 by 22.
            currentItemSprite.width = 90;
            currentItemSprite.height = 90;
            // Clears the selection so a Buy click before a new tile is picked does nothing.
            currentId = 0;
        }
        void Start() {
            // These listeners must match the removals in OnDestroy, or a destroyed panel would
            // still receive tile clicks.
            MessageManager.addListener("ShopItemClick", getDetail);
            MessageManager.addListener("MoneyItemClick", getMoneyDetail);

            // All category buttons and Buy share btnClick, which tells them apart by their
            // GameObject name.
            EventDelegate.Set(allBtn.onClick, btnClick);
            EventDelegate.Set(weaponBtn.onClick, btnClick);
            EventDelegate.Set(defencsBtn.onClick, btnClick);
            EventDelegate.Set(medicineBtn.onClick, btnClick);
            EventDelegate.Set(otherBtn.onClick, btnClick);

            EventDelegate.Set(buyBtn.onClick, btnClick);

            initPopup();
        }
        void OnDestroy()
        {
            MessageManager.removeListener("ShopItemClick", getDetail);
            MessageManager.removeListener("MoneyItemClick", getMoneyDetail);
        }
        /// <summary>
        /// Callback for getSellPlayer. It rebuilds the grid with one "player" tile per sold player.
        /// The list is read from the "result" object, which JsonTransform turns into an array.
        /// </summary>
        private void initMeiZi(int code, JsonObject data) {
            clearGrid(grid);
            this.meiziList = new List<MeiZiData>();
            if (data.ContainsKey("result"))
            {
                // A new tile list is created only when "result" is present. Without it,
                // shopItemList keeps its previous value.
                this.shopItemList = new List<ShopItem>();
                LogManager.debug(data["result"].ToString());
                List<object> list = com.spring.jsgs.domain.JsonTransform.josnToArray((JsonObject)data["result"]);
                for (int i = 0; i < list.Count; i++)
                {
                    MeiZiData item = new MeiZiData();
                    item.parse((JsonObject)list[i]);

                    this.meiziList.Add(item);

                    // These tiles have no description, have count 1, are priced in silver, and
                    // have image id 0.
                    this.initOne(item.playerId, "player", item.name, item.imgId, string.Empty, item.price,1,false,0);
                }
            }
            grid.repositionNow = true;

            // Scrolls the view back to the top after the grid is refilled.
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            LogManager.debug(data);
        }
        /// <summary>
        /// Builds seven tiles from moneyList when isMoney is true, or from academyList otherwise.
        /// Both lists have exactly seven entries, so indexing by i stays in range.
        /// </summary>
        private void initMoneyItem(bool isMoney) {
            clearGrid(grid);
            GameObject first = null;
            for (int i = 0; i < 7; i++) {
                MoneyItem item = Instantiate(moneyItem) as MoneyItem;
                item.transform.parent = grid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                if (isMoney)
                {
                    item.setData(moneyList[i], isMoney);
                    // Only the first exchange tile is handed to the novice guide, and only for
                    // players below level 10.
                    if (first == null)
                    {
                        first = item.gameObject;
                        if (DataCache.playerData.mySelfData.level < 10)
                        {
                            MessageManager.dispatch("Novice.openPanel", new object[] { first, "ShopPanel_lb" });
                        }
                    }
                }
                else {
                    item.setData(academyList[i],isMoney);
                }
            }
            grid.repositionNow = true;
        }

        /**
         *根据商店类型切换界面
         **/
        private void uiChange(int type)
        {
            // Reset to the item shop layout first. The special cases below override it, so nothing
            // is left over from the previous shop type.
            UILabel buyLabel = buyBtn.GetComponentInChildren<UILabel>();
            buyLabel.text = "购买";
            shopChange.SetActive(true);
            moneyChange.SetActive(false);
            numInput.gameObject.SetActive(true);
            string logoName = string.Empty;
            LogManager.debug("类型：" + type);
            switch (type)
            {
                // The pawnshop asks for kind 0, while the other item shops send kindType.
                case 4:
                    logoName = "pawnshop";
                    PopupClient.getItemList(npcId, 0, getShopList);
                    break;
                case 5:
                    logoName = "weapon";
                    PopupClient.getItemList(npcId, kindType, getShopList);
                    break;
                case 7:
                    logoName = "medicine";
                    PopupClient.getItemList(npcId, kindType, getShopList);
                    break;
                case 8:
                    logoName = "money";
                    // btnClick reads this caption to decide which request Buy sends.
                    buyLabel.text = "兑换";
                    shopChange.SetActive(false);
                    moneyChange.SetActive(true);
                    moneyChange.GetComponentInChildren<UILabel>().text = "兑银子";
                    // The fixed lists are created once and kept for later openings.
                    if (moneyList == null)
                    {
                        moneyList = new List<int> { 1, 5, 10, 50, 100, 500, 1000 };
                    }
                    initMoneyItem(true);
                    numInput.gameObject.SetActive(false);
                    break;
                // The commission shop only sets its logo. It loads no content and leaves the grid
                // empty from init.
                case 9:
                    logoName = "commission";
                    break;
                case 10:
                    logoName = "grocery";
                    PopupClient.getItemList(npcId, kindType, getShopList);
                    break;
                case 12:
                    logoName = "academy";
                    buyLabel.text = "学习";
                    shopChange.SetActive(false);
                    moneyChange.SetActive(true);
                    moneyChange.GetComponentInChildren<UILabel>().text = "学习";
                    if (academyList == null)
                    {
                        academyList = new List<int> { 100, 500, 1000, 5000, 10000, 50000, 100000 };
                    }
                    initMoneyItem(false);
                    numInput.gameObject.SetActive(false);
                    break;
                case 13:
                    logoName = "brothel";
                    buyLabel.text = "赎回";
                    shopChange.SetActive(false);
                    moneyChange.SetActive(true);
                    moneyChange.GetComponentInChildren<UILabel>().text = "赎回";
                    PopupClient.getSellPlayer(npcId, initMeiZi);
                    numInput.gameObject.SetActive(false);
                    break;
                // Unknown codes leave the logo name empty.
                default:
                    break;
            }
            shopLogo.spriteName = logoName;
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        /**
         *按钮点击事件
         **/
        private void btnClick()
        {
            string Name = UIButton.current.name;
            LogManager.debug(Name);
            switch (Name)
            {
                case "Btn_All":
                    this.initAction(string.Empty);
                    break;
                case "Btn_WuQi":
                    this.initAction("weapon");
                    break;
                case "Btn_FangJu":
                    this.initAction("defence");
                    break;
                case "Btn_YaoPin":
                    this.initAction("medicine");
                    break;
                case "Btn_Other":
                    this.initAction("item");
                    break;
                case "Btn_Close":
                    break;
                case "Btn_Buy":
                    if (currentId > 0)
                    {
                        string type = buyBtn.GetComponentInChildren<UILabel>().text;
                        if (type == "购买")
                        {
                            // Player tiles in a shop with the "购买" caption are redeemed, not
                            // bought.
                            if (currentType != "player")
                            {
                                // Empty or non-numeric input counts as 0. Values of 20 or less,
                                // including 0 and negatives, reach the server unchanged.
                                int.TryParse(numInput.value, out currentCount);
                                // For example, input "25" shows the limit message and sends
                                // nothing, while "abc" parses to 0 and is sent as a count of 0.
                                if (this.currentCount > 20)
                                {
                                    messagePanel.open("存货不多了，一次最多只能买20个。");
                                    return;
                                }
                                PopupClient.buyItem(this.kindType, this.currentType, this.currentId, this.currentCount, buyBack);
                            }
                            else {
                                PopupClient.redeemPlayer(this.npcId, this.currentId, buyMeiZiBack);
                            }
                        }
                        else if (type == "兑换")
                        {
                            PopupClient.convertGoldToSilver(currentId, changeBack);
                        }
                        else if (type == "学习")
                        {
                            // The academy tile's value is sent as the learning id, narrowed to
                            // int.
                            PopupClient.learnLiterate(System.Convert.ToInt32(currentId), learnBack);
                        }
                        else if (type == "赎回")
                        {
                            PopupClient.redeemPlayer(npcId, currentId, buyMeiZiBack);
                        }
                    }
                    break;
            }

        }
        /// <summary>
        /// An empty string shows every tile. Any other string shows only tiles whose type matches
        /// exactly, such as "weapon" or "defence". It does nothing while there are no tiles.
        /// </summary>
        private void initAction(string str)
        {
            if (shopItemList != null && shopItemList.Count > 0)
            {
                for (int i = 0; i < shopItemList.Count; i++)
                {
                    if (shopItemList[i].type == str || str == string.Empty)
                    {
                        shopItemList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        shopItemList[i].gameObject.SetActive(false);
                    }
                }
                this.grid.repositionNow = true;
                // The scroll view is reset after a short delay so the grid can lay out the tiles
                // that were just shown or hidden first.
                Invoke("laterReflsh", 0.2f);
            }
        }
        private void laterReflsh()
        {
            this.grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        /**
         *初始化装备数据
         **/
        private void getShopList(int code, JsonObject data)
        {
            
            // The grid is kept when the reply has no "list".
            if (data.ContainsKey("list"))
            {
                clearGrid(grid);
                this.itemList = new List<ShopItemData>();
                this.shopItemList = new List<ShopItem>();
                List<object> list = com.spring.jsgs.domain.JsonTransform.josnToArray((JsonObject)data["list"]);
                for (int i = 0; i < list.Count; i++)
                {
                    ShopItemData item = new ShopItemData();
                    item.parse((JsonObject)list[i]);
                    itemList.Add(item);
                    bool isGold = false;
                    string strPrice = string.Empty;
                    string type = string.Empty;
                    string englishName = string.Empty;
                    int count = item.count;
                    long id = 0;
                    long img_id = 0;
                    // The catalogue is searched by kindId when it is positive, otherwise by the
                    // row's id. For example, kindId 3120 selects equipment 3120 even if id is 17.
                    if (item.kindId > 0)
                    {
                        id = item.kindId;
                    }
                    else
                    {
                        id = item.id;
                    }
                    if (id < 5000 && id > 3000)
                    {//如果是装备
                        EquipmentData equipData = this.equipData(id);
                        if (equipData != null)
                        {
                            // The catalogue price is in gold when gold is positive, otherwise in
                            // silver.
                            if (equipData.gold > 0)
                            {
                                isGold = true;
                                strPrice = equipData.gold + string.Empty;
                            }
                            else
                            {
                                strPrice = equipData.silver + string.Empty;
                            }
                            // Equipment that is not a weapon is grouped under "defence" for the
                            // category filter.
                            if (equipData.kind == "weapon")
                            {
                                type = equipData.kind;
                            }
                            else
                            {
                                type = "defence";
                            }
                            // For rows with a positive count, the server row's price replaces the
                            // catalogue price, using gold if positive and silver otherwise.
                            if (count > 0)
                            {
                                isGold = item.gold > 0 ? true : false;
                                strPrice = item.gold > 0 ? item.gold + string.Empty : item.silver + string.Empty;
                            }
                            englishName = equipData.englishName;
                            // img_id stays 0 here, so getDetail later falls back to the equipment
                            // id for the sprite name.
                            this.initOne(equipData.id, type, equipData.name, englishName, equipData.desc, strPrice, count, isGold, img_id);
                        }
                    }
                    else if (id > 5000)
                    {
                        ItemData itemData = this.getItemData(id);
                        if (itemData != null)
                        {
                            // Item prices are strings. An empty gold string means silver, which
                            // avoids converting an empty value.
                            if (itemData.gold != string.Empty && Convert.ToInt32(itemData.gold) > 0)
                            {
                                isGold = true;
                                strPrice = itemData.gold;
                            }
                            else
                            {
                                strPrice = itemData.silver;
                            }
                            // Only "medicine" keeps its own category; every other item kind goes
                            // under "item" for the Other filter.
                            if (itemData.kind == "medicine")
                            {
                                type = itemData.kind;
                            }
                            else
                            {
                                type = "item";
                            }
                            if (count > 0)
                            {
                                isGold = item.gold > 0 ? true : false;
                                strPrice = item.gold > 0 ? item.gold + string.Empty : item.silver + string.Empty;
                            }
                            img_id = itemData.imgId;
                            englishName = itemData.englishName;
                            this.initOne(itemData.id, type, itemData.name, englishName, itemData.desc, strPrice, count, isGold, img_id);
                        }
                    }
                }
                this.grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

            }
        }
        /**
         *初始化一个物品
         *@参数说明: name为中文名称 englishName英文名称 isGold是否为金子购买
         **/
        private void initOne(long id, string type, string name,string englishName, string desc, string price, int count, bool isGold,long imgId)
        {
            ShopItem item = Instantiate(this.shopItem) as ShopItem;
            item.transform.parent = this.grid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.setData(id, type, name, englishName, desc, price, count, isGold, imgId);
            this.shopItemList.Add(item);
            this.grid.repositionNow = true;
            // For players below level 10, the novice guide is pointed at the tile of one
            // particular item name.
            if (name == "金创药" && DataCache.playerData.mySelfData.level < 10)
            {
                MessageManager.dispatch("Novice.openPanel", new object[] { item.gameObject, "ShopPanel_lb" });
            }
        }
        /**
         *初始化物品详细信息
         **/
        private void initPopup()
        {
            // Empties the detail area's icon, name and description.
            currentItemSprite.spriteName = string.Empty;
            currentItemName.text = string.Empty;
            currentItemDesc.text = string.Empty;
        }
        /**
         *清除GRID里的item
         **/
        private void clearGrid(UIGrid grid)
        {
            // The count is read once before the loop and children are taken by index. This works
            // because Destroy does not remove a child from its parent immediately.
            int count = grid.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                Destroy(grid.transform.GetChild(i).gameObject);
            }
            grid.Reposition();
        }
        /**
        * 获取道具信息
        **/
        private ItemData getItemData(long id)
        {
            for (int p = 0; p < itemDataList.Count; p++)
            {
                if (id == itemDataList[p].id)
                {
                    return itemDataList[p];
                }
            }
            return null;
        }
        /**
        * 获取装备信息
        **/
        private EquipmentData equipData(long id)
        {
            for (int p = 0; p < equipList.Count; p++)
            {
                if (id == equipList[p].id)
                {
                	
                    return equipList[p];                
                }
            }
            return null;
        }
        #region 商店美子购买操作
        /**
        * 美字购买或赎回
        **/
        private void buyMeiZiBack(int code, JsonObject data)
        {
            if (code == 1)
            {
                for (int i = 0; i < shopItemList.Count; i++)
                {
                    if (this.currentId == shopItemList[i].id)
                    {
                        Destroy(shopItemList[i].gameObject);
                        shopItemList.RemoveAt(i);
                        this.currentId = 0;
                    }
                }
                this.grid.repositionNow = true;
            }
            // The message is shown for both success and failure replies.
            if(data.ContainsKey("msg")) {
                messagePanel.open(data["msg"].ToString());
            
            }

        }
        #endregion

        #region 商店物品购买操作
        /**
        * 获取选中物品信息
        **/
        private void getDetail(Message msg)
        {
            numInput.value = "1";
            this.currentCount = 1;
            currentId = System.Convert.ToInt64(msg.args[0]);
            currentItemName.text = System.Convert.ToString(msg.args[1]);
            currentItemDesc.text = System.Convert.ToString(msg.args[2]);
            string strType = System.Convert.ToString(msg.args[3]);
            long img_id = System.Convert.ToInt64(msg.args[5]);
            // An image id of 0 means the sprite is named after the selected id.
            if (img_id == 0)
            {
                img_id = currentId;
            }

            //如果是装备
            if (strType == "weapon" || strType == "defence")
            {
                // Equipment is recorded as "equipment" for the buy request, whether it is a weapon
                // or defence.
                currentType = "equipment";
                currentItemSprite.atlas = equipmentsAtlas;
                // getEquipName, getType, getPropString, getId and getEquipData are used to append
                // a weapon type label and one property line. When getId returns an id different
                // from currentId, the Equip record's propValue is appended in green.
                EquipmentData equip = getEquipName(currentId);
                currentItemDesc.text += getType(equip.weaponType);
                //添加显示装备属性
                currentItemDesc.text += "\n"+ getPropString(equip);
                long baseEquipId = getId(currentId);
                if (baseEquipId != currentId)
                {
                    Equip dataEqiup = getEquipData(currentId);
                    currentItemDesc.text += ("([00ff00]+" + dataEqiup.propValue + "[-])");
                }
                // Equipment is bought one at a time, so the count input is hidden.
                numInput.gameObject.SetActive(false);
            }
            else if (strType == "player")
            {
                currentType = "player";
                currentItemSprite.atlas = avatarAtlas;
                numInput.gameObject.SetActive(false);
            }
            else
            {
                currentType = "item";
                currentItemSprite.atlas = itemsAtlas;
                currentItemDesc.text += "\n";
                ItemData data = getItemData(currentId);
                if (data != null)
                {
                    // The count input is shown only for items with a positive silver price.
                    long silverNum = System.Convert.ToInt64(data.silver);
                    numInput.gameObject.SetActive(silverNum > 0);

                    int healValue = 0;
                    try
                    {
                        healValue = System.Convert.ToInt32(data.heal);
                    }
                    catch (System.Exception)
                    {
                        LogManager.debug(data.heal+"商店的物品的heal字段转换成int出错！");
                        // A heal value that cannot be converted is logged and then rethrown, so
                        // the rest of the description is not built.
                        throw;
                    }
                    //恢复最大气血
                    if (healValue > 0)
                    {
                        // Each positive stat adds one tab-separated part. For example, hp 30 and
                        // np 20 give "恢复气血：30%" followed by "恢复内力：20%".
                        currentItemDesc.text += "治愈最大气血量：" + healValue + "%\t";
                    }
                    //添加回复数据
                    if (data.hp > 0)
                    {
                        currentItemDesc.text += "恢复气血：" + data.hp + "%\t";
                    }
                    if (data.maxHp > 0)
                    {
                        currentItemDesc.text += "气血上限：" + data.maxHp + "\t";
                    }
                    if (data.np > 0)
                    {
                        currentItemDesc.text += "恢复内力：" + data.np + "%\t";
                    }
                    if (data.maxNp > 0)
                    {
                        currentItemDesc.text += "内力上限：" + data.maxNp + "\t";
                    }
                    if (data.jp > 0)
                    {
                        currentItemDesc.text += "恢复体力：" + data.jp + "\t";
                    }
                    if (data.maxJp > 0)
                    {
                        currentItemDesc.text += "体力上限：" + data.maxJp + "\t";
                    }
                    // Any non-empty debuff string adds a removal line, but getBuff names only
                    // "poison"; other values give an empty name.
                    if (data.quDefuff != string.Empty)
                    {
                        currentItemDesc.text += "解除" + getBuff(data.quDefuff) + "效果\t";
                    }
                    if (DataCache.playerData.mySelfData.level < 10)
                    {
                        MessageManager.dispatch("Novice.openPanel", new object[] { buyBtn.gameObject, "ShopPanel_bt" });
                    }
                }
            }
            //处理显示图片
            if (strType != "player")
            {
                // Non-player icons use the numeric image id, or the selected id, as the sprite
                // name.
                currentItemSprite.spriteName = img_id + string.Empty;
            }
            else
            {
                //头像
                currentItemSprite.spriteName = System.Convert.ToString(msg.args[4]).Replace("role", "avatar");
            }
        }
        /**
         *转换兵器类型
         **/
        private string getType(string str) {
            string type = string.Empty;
            switch (str)
            {
                case "blade":
                    type = "[00ff00](刀)[-]";
                    break;
                case "club":
                    type = "[00ff00](棍)[-]";
                    break;
                case "stick":
                    type = "[00ff00](棒)[-]";
                    break;
                case "staff":
                    type = "[00ff00](杖)[-]";
                    break;
                case "whip":
                    type = "[00ff00](鞭)[-]";

                    break;
                case "blade ":
                    type = "[00ff00](刀)[-]";
                    break;
                case "bsword":
                    type = "[00ff00](剑)[-]";
                    break;
                default:
                    break;
            }
            return type;
        }

        /**
             *转换buff类型
             **/
        private string getBuff(string str)
        {
            string type = string.Empty;
            switch (str)
            {
                case "poison":
                    type = "毒";
                    break;
                default:
                    break;
            }
            return type;
        }
        /**
         *转换装备属性
         **/
        private string getPropString(EquipmentData equipData)
        {
            string prop = string.Empty;
            if (equipData != null)
            {
                prop = equipData.property;
            }
           
            if (prop.Length > 3)
            {
                int firstIndex = prop.IndexOf(":");
                string englistProp = prop.Substring(2, firstIndex - 3);
                int secondIndex = prop.IndexOf("}");
                string value = prop.Substring(firstIndex + 1, secondIndex - firstIndex - 1);
                string propName = getEquipProp(englistProp);
                // The value must be an integer, or Convert throws.
                int intValue = Convert.ToInt32(value);
                return propName + intValue;
            }
            return string.Empty;
        }
        /// <summary>
        /// 银币兑换与文字赏阅
        /// </summary>
        /// <param name="msg">Message.</param>
        private void getMoneyDetail(Message msg)
        {
            numInput.gameObject.SetActive(false);
            this.currentId = System.Convert.ToInt64(msg.args[0]);
            bool isMoney = System.Convert.ToBoolean(msg.args[1]);
            currentItemSprite.atlas = itemsAtlas;
            currentItemSprite.spriteName = "ico_06";
            currentItemSprite.width = 35;
            currentItemSprite.height = 22;
            currentItemName.text = string.Empty;
            if (isMoney)
            {
                // For example, a gold value of 10 shows 1000 silver.
                currentItemDesc.text = "兑换" + currentId * 100 + "两银子";
                if (DataCache.playerData.mySelfData.level < 10)
                {
                    MessageManager.dispatch("Novice.openPanel", new object[] { buyBtn.gameObject, "ShopPanel_bt" });
                }
            }
            else
            {
                int index = 0;
                // Maps the academy value to its position in academyList. An unknown value falls
                // back to position 0.
                switch (currentId)
                {
                    case 100:
                        index = 0;
                        break;
                    case 500:
                        index = 1;
                        break;
                    case 1000:
                        index = 2;
                        break;
                    case 5000:
                        index = 3;
                        break;
                    case 10000:
                        index = 4;
                        break;
                    case 50000:
                        index = 5;
                        break;
                    case 100000:
                        index = 6;
                        break;
                    default:
                        break;
                }
                currentItemSprite.spriteName = "ico_07";
                currentItemDesc.text = shopDealList[index] + string.Empty;
            }
        }
        /// <summary>
        /// 银币兑换回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void changeBack(int code, JsonObject data)
        {
            if (data.ContainsKey("result"))
            {
                int result = Convert.ToInt32(data["result"]);
                if (result == 1)
                {
                    messagePanel.open("[00ff00]兑换成功，谢谢光临！[-]");
                }
                else
                {
                    messagePanel.open("[ff0000]兑换失败[-]");
                }
            }
        }
        /// <summary>
        /// 学习回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void learnBack(int code, JsonObject data)
        {
            if (data.ContainsKey("result"))
            {
                JsonObject temp = (JsonObject)data["result"];
                if (temp.ContainsKey("msg"))
                {
                    string msg = Convert.ToString(temp["msg"]);
                    messagePanel.open(msg);
                }
                if (temp.ContainsKey("skill"))
                {
                    JsonObject skillTemp = (JsonObject)temp["skill"];
                    DataCache.skillUpdate.parse(skillTemp);
                }
            }
        }
        /**
		 *购买操作
		 **/
        private void buyBack(int code, JsonObject data)
        {
            if (data.ContainsKey("result"))
            {
                // This relies on currentId, currentType and currentCount not changing between the
                // request and this reply.
                JsonObject temp = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(data["result"].ToString());
                if (temp.ContainsKey("result"))
                {
                    int index = 0;
                    if (temp.ContainsKey("index"))
                    {
                        index = Convert.ToInt32(temp["index"]);
                    }
                    int result = 0;
                    if (temp.ContainsKey("result"))
                    {
                        result = Convert.ToInt32(temp["result"]);
                    }
                    if (result == 1)
                    {
                        Items items = new Items();
                        items.key = index;
                        items.id = currentId;
                        items.type = currentType;
                        items.count = currentCount;
                        DataCache.playerData.mySelfData.bag.addItem(items, currentCount);
                        messagePanel.open("[00ff00]购买成功，谢谢光临！[-]");
                    }
                    else
                    {
                        messagePanel.open(ErrorData.getErrorString(result));
                    }
                }

            }
            // The count is reset after every reply, whether it succeeded or not.
            numInput.value = "1";
            this.currentCount = 1;


        }
        #endregion
    }
}
