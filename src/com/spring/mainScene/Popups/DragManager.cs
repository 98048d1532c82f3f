/*
 * Manages the equipment screen: a grid of bag cells, the fixed worn-equipment slots under
 * staticBox, and switching between the show and upgrade views. Start caches the player data,
 * builds and fills the bag cells, then applies any pending state request. An EquipItem click
 * arrives as "GetEquipInfo" and records the selected item. An "isEquip" message then sends an
 * equip request for a bag item or an unequip for a worn one, and equipBack applies a successful
 * answer to the cached equipment and bag. "EquipUpdate" refreshes every cell.
 */
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.spring.mainScene.Popups
{ 
    public class DragManager : MonoBehaviour
    {
        public UISprite rolePic;

        public EquipPopup equipPopup;
        public GameObject equipShow;
        public GameObject equipUpgrade;

        public GameObject grid;
        public EquipItem equipItem;
        public GameObject staticBox;
        private EquipItem selectedItem = new EquipItem();
        private List<Equip> handleEquipList;    //当前装备数据(未使用)
        /// <summary>
        /// Holds the bagCount bag cells first and then the worn slots appended by initEquip, so the
        /// worn slots start at index bagCount.
        /// </summary>
        private List<EquipItem> equipItemArray;  //装备实例列表
        private PlayerData pd;            //玩家数据   
        /// <summary>
        /// Overwritten in Start with the bag's capacity.
        /// </summary>
        private int bagCount = 30;               //背包总空位 

        private List<Items> equipItemList = null;   //背包装备item
        private List<EquipmentData> equipList;  //装备原型数据

        /// <summary>
        /// The worn slot whose type matches the item being equipped, found by getEnd; doEquip
        /// returns its current item to the bag.
        /// </summary>
        private EquipItem end;
        /// <summary>
        /// True for an equip request and false for an unequip; equipBack reads it to choose doEquip
        /// or doUnEquip.
        /// </summary>
        private bool currentOper = true;
        private string type;            //装备类型
        private long id;                //装备id
        private int key;                //装备位置
        /// <summary>
        /// Bag position returned by the server, where an item taken off is placed.
        /// </summary>
        private int bagIndex;           //背包位置
        private int slotCount = 0;
        void Start()
        {
            MessageManager.addListener("GetEquipInfo", getEquipId);
            MessageManager.addListener("isEquip", requstEquip);
            MessageManager.addListener("EquipUpdate", initEquip);
            equipItemArray = new List<EquipItem>();
            pd = DataCache.playerData.mySelfData;
            bagCount = pd.bag.itemCount;
            equipList = DataCache.equipmentList.equipmentList;

            // slotCount is the number of fixed character slots under staticBox.
            slotCount = staticBox.transform.childCount;

            rolePic.spriteName = pd.imgId + string.Empty;

            initCell();
            initEquip();
            // Start runs the state check again once the cells exist. Each run resets state to 0,
            // so a second run in a row does nothing.
            OnEnable();
        }

        private void OnEnable()
        {
            // State 2 opens the upgrade view, and state 1 equips EquipUpgrade.currentItem after
            // 0.2 s. Either way the state is reset, so it is applied only once.
            if (DataCache.playerData.state == 2)
            {
                goStrengthen(gameObject);
            }
            else if (DataCache.playerData.state == 1)
            {
                Invoke("packageEquip", 0.2f);
            }
            DataCache.playerData.state = 0;
        }

        private void packageEquip()
        {
            currentOper = true;
            // Takes the item over from the upgrade view and always equips it; getEnd then finds
            // the slot it will replace.
            selectedItem = EquipUpgrade.currentItem;
            key = selectedItem.bagIndex;
            type = selectedItem.type;
            id = selectedItem.id;
            PopupClient.equip(key, type, equipBack);
            getEnd();
        }

        private void goStrengthen(GameObject go)
        {
            equipShow.SetActive(false);
            equipUpgrade.SetActive(true);
            // True when called by this component itself; only an outside call hands selectedItem
            // over to EquipUpgrade.
            bool calledBySelf = go == this.gameObject ? true : false;
            if (selectedItem != null && !calledBySelf)
            {
                EquipUpgrade.currentItem = selectedItem;
            }
        }
        private void goBackEquip(GameObject go)
        {
            equipShow.SetActive(true);
            equipUpgrade.SetActive(false);
        }
        #region 装备消息处理

        private void requstEquip(Message msg)
        {
            // Bag cells carry positive bag indexes, while worn slots are built with key -1. A
            // positive index therefore means equip, and anything else means unequip.
            currentOper = selectedItem.bagIndex > 0 ? true : false;//是否穿上装备
            if (currentOper)
            {
                PopupClient.equip(key, type, equipBack);
            }
            else
            {
                PopupClient.unEquip(type, true, equipBack);
            }
            // Runs right after the request is sent, so end is already set before equipBack can
            // call doEquip, which reads end.id.
            getEnd();
        }
        private void getEnd()
        {
            if (currentOper)
            {
                // Scans the eight entries after the bag cells, and the last one whose type matches
                // wins. Nothing changes for an unequip.
                for (int j = bagCount; j < bagCount + 8; j++)
                {
                    if (type == equipItemArray[j].type)
                    {
                        end = equipItemArray[j];
                    }
                }
            }
        }

        private void getEquipId(Message msg)
        {
            selectedItem = (EquipItem)msg.args[0];
            key = selectedItem.bagIndex;
            type = selectedItem.type;
            id = selectedItem.id;
            // The popup itself opens only while the show view is active.
            equipPopup.show(selectedItem);
            if (equipShow.activeSelf)
            {
                equipPopup.open(true);
            }
        }

        private void doEquip()
        {
            // Removes one of the equipped item from its bag position; the slot's old item, if any,
            // is then put back at the server's bagIndex.
            DataCache.playerData.mySelfData.bag.reduceItem(key, 1);
            if (end.id > 0)
            {
                Items item = getItems(end.id, bagIndex);
                DataCache.playerData.mySelfData.bag.addItem(item, 1);
            }
            setT();
            initEquip();
            //新手装备
            if (DataCache.playerData.mySelfData.level < 5)
            {
                MessageManager.dispatch("NoviceEquip");
            }
        }
        private void setT()
        {
            setType(type, id);
        }

        private void doUnEquip()
        {
            // The removed item goes to the bag position the server returned, and its slot is set
            // to 0 in the cached equipment.
            Items item = getItems(selectedItem.id, bagIndex);
            string type = selectedItem.type;
            //移动
            setType(type, 0);
            DataCache.playerData.mySelfData.bag.addItem(item, 1); 
        }
        private Items getItems(long id, int key)
        {
            return new Items()
            {
                id = id,
                key = key,
                type = "equipment",
                count = 1
            };
        }

        /// <summary>
        ///背包和装备位置相互转换
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void setType(string type, long value)
        {
            //对应
            switch (type)
            {
                // Unknown types leave the cached equipment unchanged, and a value of 0 empties the
                // slot.
                case "weapon":
                    DataCache.playerData.mySelfData.equipments.weapon = value;
                    break;
                case "armor":
                    DataCache.playerData.mySelfData.equipments.armor = value;
                    break;
                case "helmet":
                    DataCache.playerData.mySelfData.equipments.helmet = value;
                    break;
                case "necklace":
                    DataCache.playerData.mySelfData.equipments.necklace = value;
                    break;
                case "ring":
                    DataCache.playerData.mySelfData.equipments.ring = value;
                    break;
                case "belt":
                    DataCache.playerData.mySelfData.equipments.belt = value;
                    break;
                case "shoes":
                    DataCache.playerData.mySelfData.equipments.shoes = value;
                    break;
                case "cloak":
                    DataCache.playerData.mySelfData.equipments.cloak = value;
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 初始化装备图标
        /// <summary>
        ///  初始化装备图标
        /// </summary>
        private void initCell()
        {
            // In Start the list is still empty, so the bag cells are created there once.
            if (equipItemArray.Count <= slotCount)
            {
                for (int i = 0; i < bagCount; i++)
                {
                    EquipItem item = Instantiate(equipItem) as EquipItem;
                    item.name = "EqupItem_" + i;
                    item.transform.parent = grid.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localScale = Vector3.one;
                    equipItemArray.Add(item);
                }
                // Asks UIGrid to lay out the new cells.
                grid.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        /// <summary>
        /// 初始化装备列表
        /// </summary>
        private void initEquip()
        {
            pd = DataCache.playerData.mySelfData;
            for (int i = 0; i < slotCount; i++)
            {
                // Each worn slot keeps the type set on it in the scene, and its equipped id is
                // read from the matching field of the player's equipment.
                GameObject go = staticBox.transform.GetChild(i).gameObject;
                EquipItem item = go.GetComponent<EquipItem>();

                string type = item.type;
                long id = 0;
                switch (type)
                {
                    case "weapon":
                        id = pd.equipments.weapon;
                        break;
                    case "armor":
                        id = pd.equipments.armor;
                        break;
                    case "helmet":
                        id = pd.equipments.helmet;
                        break;
                    case "necklace":
                        id = pd.equipments.necklace;
                        break;
                    case "ring":
                        id = pd.equipments.ring;
                        break;
                    case "belt":
                        id = pd.equipments.belt;
                        break;
                    case "shoes":
                        id = pd.equipments.shoes;
                        break;
                    case "cloak":
                        id = pd.equipments.cloak;
                        break;
                    default:
                        break;
                }
                Items itemPlayer = new Items();
                itemPlayer.id = id;
                // Key -1 marks a worn item, which requstEquip treats as an unequip.
                itemPlayer.key = -1;
                itemPlayer.type = type;
                itemPlayer.count = 1;

                item.setData(itemPlayer);

                // initEquip runs again on each "EquipUpdate", so the slots are appended only the
                // first time.
                if (!equipItemArray.Contains(item))
                {
                    equipItemArray.Add(item);
                }
            }

            equipItemList = new List<Items>();
            for (int i = 0; i < pd.bag.items.Count; i++)
            {
                if (pd.bag.items[i].type == "equipment")
                {
                    equipItemList.Add(pd.bag.items[i]);
                }
            }
            int index = 0;
            // Bag equipment fills the cells in bag order, the remaining bag cells get an empty
            // Items, and the worn slots past bagCount keep their data. With 30 cells and 4 pieces,
            // cells 0 to 3 show gear and cells 4 to 29 show empty.
            for (int i = 0; i < equipItemArray.Count; i++)
            {
                if (i < equipItemList.Count)
                {
                    equipItemArray[i].setData(equipItemList[index]);
                    index++;
                }
                else
                {
                    if (i < bagCount)
                    {
                        Items it = new Items();
                        equipItemArray[i].setData(it);
                    }
                }
            }
        }
        #endregion

        private void clearGrid(GameObject grid)
        {
            int childCount = grid.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so the child indexes stay valid
                // while the loop runs.
                Destroy(grid.transform.GetChild(i).gameObject);
            }
        }
        private void equipBack(int code, JsonObject data)
        {
            // A reply without "status" counts as a failure and is only logged.
            bool status = false;
            if (data.ContainsKey("status"))
            {
                status = Convert.ToBoolean(data["status"]);
            }
            // bagIndex is stored before the status check, whether or not the request succeeded.
            if (data.ContainsKey("bagIndex"))
            {
                bagIndex = Convert.ToInt32(data["bagIndex"]);
            }
            if (status)
            {
                if (currentOper)
                {
                    doEquip();
                }
                else
                {
                    doUnEquip();
                }

            }
            else
            {
                LogManager.debug("装备或者卸载失败：" + ErrorData.getErrorString(code) + code);
            }
        }
    }
}
