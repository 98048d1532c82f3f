/*
 * Models the player's bag and equipment as server data read from SimpleJson objects, and adds two
 * ways to change the bag. Bag.parse builds its Items list from the items array. addItem and
 * reduceItem change that list in place and announce each change with
 * MessageManager.dispatch("EquipUpdate"), which sometimes carries the affected Items. Equip, Hole
 * and Equipments use the same key-by-key copy, and Equip builds up to six Hole objects. EquipProp
 * and SkillProp hold integer stats. In every parse here, a field whose key is missing keeps the
 * value it had before the call.
 */
using System;
using System.Collections.Generic;
using garnotix.units;
using SimpleJson;

namespace com.spring.jsgs.domain
{

    /// <summary>
    /// The player's bag: a list of Items that parse loads and that addItem and reduceItem change
    /// afterwards.
    /// </summary>
    public class Bag
    {
        public long id;             //bag id
        public int itemCount;     //item 数量
        /// <summary>
        /// Null until parse sees an items key. addItem, reduceItem and getIndex all read this list,
        /// so parse must run first.
        /// </summary>
        public List<Items> items;     //item 集合
        public Bag()
        {

        }

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("itemCount"))
            {
                itemCount = Convert.ToInt32(data["itemCount"]);
            }
            if (data.ContainsKey("items"))
            {
                // A fresh list replaces any earlier contents, so parse reloads the bag instead of
                // merging into it.
                items = new List<Items>();
                List<object> list = JsonTransform.josnToArray((JsonObject)data["items"]);
                for (int i = 0; i < list.Count; i++)
                {
                    Items item = new Items();
                    // Each array element is cast to JsonObject, so every entry must be an object.
                    item.parse((JsonObject)list[i]);
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// Merges by key. When an entry with the same key exists, its count grows by count, and the
        /// passed item object is not stored. Otherwise the passed item itself is appended, and
        /// count is not applied to it, so it keeps its own count field. Example: an entry with key
        /// 5 and count 3, then addItem(item with key 5, 2), gives count 5 and no new entry.
        /// </summary>
        public void addItem(Items item, int count)
        {
            bool isLike = false;
            for (int i = 0; i < items.Count; i++)
            {
                if (item.key == items[i].key)
                {
                    items[i].count += count;

                    isLike = true;
                    // The merge path returns here and always dispatches without a payload,
                    // whatever the player's level.
                    garnotix.units.MessageManager.dispatch("EquipUpdate");
                    return;
                }
            }
            // isLike is still false at this point, because the only path that sets it has already
            // returned.
            if (!isLike)
            {
                items.Add(item);
            }

            // A new entry for a player above level 10 gets a plain EquipUpdate. At level 10 or
            // below, the new item is also sent as the payload. DataCache.playerData.mySelfData
            // must be set before this is called.
            if (DataCache.playerData.mySelfData.level > 10)
            {
                garnotix.units.MessageManager.dispatch("EquipUpdate");
            }
            else
            {
                garnotix.units.MessageManager.dispatch("EquipUpdate", item);
            }


        }

        /// <summary>
        /// bagIndex is compared with Items.key. If the entry holds more than count, it is
        /// decremented. If it holds count or fewer, it is removed. Example: count 3 with 5 to
        /// remove takes the entry out instead of going negative.
        /// </summary>
        public void reduceItem(long bagIndex, int count)
        {
            Items reducedItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (bagIndex == items[i].key)
                {
                    reducedItem = items[i];
                    if (items[i].count > count)
                    {
                        items[i].count = items[i].count - count;
                    }
                    else
                    {
                        // The entry leaves the list here, but reducedItem still refers to it, so
                        // the event can still carry it.
                        items.Remove(items[i]);
                    }
                }

            }

            // Always dispatched. The payload is the last entry whose key matched, or null when no
            // key matched.
            garnotix.units.MessageManager.dispatch("EquipUpdate", reducedItem);

        }

        /// <summary>
        /// Returns the key of the first entry whose type is exactly "player". It returns 0 when
        /// none matches or the list is empty, so 0 also means "not found".
        /// </summary>
        public int getIndex()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].type == "player")
                {
                    return items[i].key;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// One bag slot. Bag matches slots on key, while id refers to the item resource.
    /// </summary>
    public class Items
    {
        public int key;   //包裹key
        public long id;     //item资源 id
        public string type; //item 类型
        public int count; //数量
        public string name;//物品名
        public string img;//物品头像
        public Items()
        {
        }
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("key"))
            {
                key = Convert.ToInt32(data["key"]);
            }
            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("type"))
            {
                type = Convert.ToString(data["type"]);
            }
            if (data.ContainsKey("count"))
            {
                count = Convert.ToInt32(data["count"]);
            }
            if (data.ContainsKey("name"))
            {
                name = Convert.ToString(data["name"]);
            }

            if (data.ContainsKey("img"))
            {
                img = Convert.ToString(data["img"]);
            }
        }
    }//class end
    //Equip 装备  
    public class Equip : EquipmentData
    {
        /// <summary>
        /// parse never assigns this field. An incoming domain value is only logged along with its
        /// runtime type.
        /// </summary>
        public string domain; // 为何不明。
        /// <summary>
        /// Not filled by parse. The _events key is recognised there but ignored.
        /// </summary>
        public Events _events;
        public long _maxListeners;
    
        public long playerId; //玩家角色ID 

        public long kindId;//类型ID

        public long propValue;// Att为基础, 装备此物品，+Att

        public string propType;

        public int level;

        public Hole hole1;
        public Hole hole2;
        public Hole hole3;
        public Hole hole4;
        public Hole hole5;
        public Hole hole6;


        public Equip() { }

        /// <summary>
        /// id and color are not declared in this class, so parse writes them into members inherited
        /// from EquipmentData.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("domain"))
            {
                // The domain value is logged, not stored.
                if (data["domain"] != null)
                {
                    LogManager.debug("domain:" + data["domain"].GetType());
                }
            }
            if (data.ContainsKey("_events"))
            {
            }
            if (data.ContainsKey("_maxListeners"))
            {
                _maxListeners = Convert.ToInt64(data["_maxListeners"]);
            }
            if (data.ContainsKey("playerId"))
            {
                playerId = Convert.ToInt64(data["playerId"]);
            }
            if (data.ContainsKey("kindId"))
            {
                kindId = Convert.ToInt64(data["kindId"]);
            }
            if (data.ContainsKey("color"))
            {
                color = Convert.ToString(data["color"]);
            }
              
            if (data.ContainsKey("propValue"))
            {
                propValue = Convert.ToInt64(data["propValue"]);
            }
            if (data.ContainsKey("propType"))
            {
                propType = Convert.ToString(data["propType"]);
            }
            if (data.ContainsKey("level"))
            {
                level = Convert.ToInt32(data["level"]);
            }

            // Each hole is created only when its key is present with a non-null value. A missing
            // hole therefore stays null rather than becoming an empty Hole, and callers must check
            // for null.
            if (data.ContainsKey("hole1"))
            {
                if (data["hole1"] != null)
                {
                    hole1 = new Hole();
                    // The value is cast straight to JsonObject, unlike PlayerData's nested fields,
                    // which are parsed again from their string form.
                    hole1.parse((JsonObject)data["hole1"]);
                }
            }
            if (data.ContainsKey("hole2"))
            {
                if (data["hole2"] != null)
                {
                    hole2 = new Hole();
                    hole2.parse((JsonObject)data["hole2"]);
                }
            }
            if (data.ContainsKey("hole3"))
            {
                if (data["hole3"] != null)
                {
                    hole3 = new Hole();
                    hole3.parse((JsonObject)data["hole3"]);
                }
            }
            if (data.ContainsKey("hole4"))
            {
                if (data["hole4"] != null)
                {
                    hole4 = new Hole();
                    hole4.parse((JsonObject)data["hole4"]);
                }
            }
            if (data.ContainsKey("hole5"))
            {
                if (data["hole5"] != null)
                {
                    hole5 = new Hole();
                    hole5.parse((JsonObject)data["hole5"]);
                }
            }
            if (data.ContainsKey("hole6"))
            {
                if (data["hole6"] != null)
                {
                    hole6 = new Hole();
                    hole6.parse((JsonObject)data["hole6"]);
                }
            }


        }
    }

    /// <summary>
    /// One socket on an Equip. parse copies color, locked and prop, and a missing key leaves its
    /// field unchanged.
    /// </summary>
    public class Hole
    {
        public string color;
        public bool locked;
        public string prop;

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("color"))
            {
                color = Convert.ToString(data["color"]);
            }
            if (data.ContainsKey("locked"))
            {
                // Convert.ToBoolean accepts a JSON boolean, or a string such as "true" or "false".
                locked = Convert.ToBoolean(data["locked"]);
            }
            if (data.ContainsKey("prop"))
            {
                prop = Convert.ToString(data["prop"]);
            }


        }
    }

    /// <summary>
    /// Has no members. Equip and Equipments declare fields of this type, but their parse methods
    /// never fill them.
    /// </summary>
    public class Events
    {

        public Events() { }
    }

    /// <summary>
    /// Maps each named slot to a long value. parse copies slot values as given, and a slot whose
    /// key is absent keeps its earlier value, which is 0 on a new instance.
    /// </summary>
    public class Equipments
    {
        public long id;
        public string domain;
        public Events _events;
        public long _maxListeners;

        public long playerId;
        /**************  装备 **************/
        public long weapon;
        public long armor;
        public long helmet;
        public long necklace;
        public long ring;
        public long belt;
        public long shoes;
        public long cloak;
        public Equipments() { }

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("domain"))
            {

                if (data["domain"] != null)
                {
                    // Like Equip.parse, this only logs the runtime type of domain and does not
                    // store it.
                    LogManager.debug(data["domain"].GetType());
                }
            }
            if (data.ContainsKey("_events"))
            {

            }
            if (data.ContainsKey("_maxListeners"))
            {
                _maxListeners = Convert.ToInt64(data["_maxListeners"]);
            }
            if (data.ContainsKey("playerId"))
            {
                playerId = Convert.ToInt64(data["playerId"]);
            }
            /**************  装备 **************/
            if (data.ContainsKey("weapon"))
            {
                weapon = Convert.ToInt64(data["weapon"]);
            }
            if (data.ContainsKey("armor"))
            {
                armor = Convert.ToInt64(data["armor"]);
            }
            if (data.ContainsKey("helmet"))
            {
                helmet = Convert.ToInt64(data["helmet"]);
            }
            if (data.ContainsKey("necklace"))
            {
                necklace = Convert.ToInt64(data["necklace"]);
            }
            if (data.ContainsKey("ring"))
            {
                ring = Convert.ToInt64(data["ring"]);
            }
            if (data.ContainsKey("belt"))
            {
                belt = Convert.ToInt64(data["belt"]);
            }
            if (data.ContainsKey("shoes"))
            {
                shoes = Convert.ToInt64(data["shoes"]);
            }
            if (data.ContainsKey("cloak"))
            {
                cloak = Convert.ToInt64(data["cloak"]);
            }

        }
    }

    /// <summary>
    /// Combat stat totals. parse reads each one with Convert.ToInt32, so a value must fit in an
    /// int.
    /// </summary>
    public class EquipProp
    {
        public int attack;        // 攻击
        public int defence;       // 防御
        public int wreck;         // 破防
        public int parry;         // 格挡
        public int performAttack; // 绝招攻击
        public int performDefence;// 绝招防御
        public int throwing;      // 暗器
        public int throwDefence;  // 暗器防御
        public int crit;          //暴击
        public int tenacity;      // 坚韧   忍耐
        public int dodge;         // 闪避
        public int hit;           // 命中
        public int speed;         // 速度
        public int performSpeed;  // 绝招速度
        public EquipProp()
        {
        }

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("attack"))
            {
                attack = Convert.ToInt32(data["attack"]);
            }
            if (data.ContainsKey("defence"))
            {
                defence = Convert.ToInt32(data["defence"]);
            }
            if (data.ContainsKey("wreck"))
            {
                wreck = Convert.ToInt32(data["wreck"]);
            }
            if (data.ContainsKey("parry"))
            {
                parry = Convert.ToInt32(data["parry"]);
            }
            if (data.ContainsKey("performAttack"))
            {
                performAttack = Convert.ToInt32(data["performAttack"]);
            }
            if (data.ContainsKey("performDefence"))
            {
                performDefence = Convert.ToInt32(data["performDefence"]);
            }
            if (data.ContainsKey("throwing"))
            {
                throwing = Convert.ToInt32(data["throwing"]);
            }
            if (data.ContainsKey("throwDefence"))
            {
                throwDefence = Convert.ToInt32(data["throwDefence"]);
            }
            if (data.ContainsKey("crit"))
            {
                crit = Convert.ToInt32(data["crit"]);
            }
            if (data.ContainsKey("tenacity"))
            {
                tenacity = Convert.ToInt32(data["tenacity"]);
            }
            if (data.ContainsKey("dodge"))
            {
                dodge = Convert.ToInt32(data["dodge"]);
            }
            if (data.ContainsKey("hit"))
            {
                hit = Convert.ToInt32(data["hit"]);
            }
            if (data.ContainsKey("speed"))
            {
                speed = Convert.ToInt32(data["speed"]);
            }
            if (data.ContainsKey("performSpeed"))
            {
                performSpeed = Convert.ToInt32(data["performSpeed"]);
            }
        }

    }


    public class SkillProp
    {
        public int ap;        //攻击 
        public int dp;
        public int pp;
        public int fp;
        public int tp;
        public SkillProp()
        {
        }

        /// <summary>
        /// Same key-by-key copy as EquipProp.parse. A missing key keeps the field's earlier value.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("ap"))
            {
                ap = Convert.ToInt32(data["ap"]);
            }
            if (data.ContainsKey("dp"))
            {
                dp = Convert.ToInt32(data["dp"]);
            }
            if (data.ContainsKey("pp"))
            {
                pp = Convert.ToInt32(data["pp"]);
            }
            if (data.ContainsKey("fp"))
            {
                fp = Convert.ToInt32(data["fp"]);
            }
            if (data.ContainsKey("tp"))
            {
                tp = Convert.ToInt32(data["tp"]);
            }

        }

    }

}
