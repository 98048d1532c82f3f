/*
 * Holds one row of the shop list that ShopPanel.getShopList receives from the server. parse copies
 * each key that is present into the matching field and converts numbers with Convert. ShopPanel
 * looks up catalogue data by kindId, or by id when kindId is not positive. When count is above
 * zero, ShopPanel uses this row's gold and silver as the price instead of the catalogue price.
 */
using System;
using com.spring.jsgs.domain;
using SimpleJson;
using garnotix.units;

namespace com.spring.mainScene.Popups.Shop
{
    /**
	 *@brief 商店道具列表
	 **/
    public class ShopItemData
    {
        public long id;
        public long cooldown;
        public long kindId;
        public string kindName;
        public string type;
        public string kind;
        public long silver;
        public long gold;
        public string imgId;
        public int count;
        /// <summary>
        /// Keys that are absent leave their fields at the default (0 or null). A value Convert
        /// cannot handle, such as non-numeric text for silver, throws to the caller instead of
        /// being skipped.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                this.id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("cooldown"))
            {
                this.cooldown = Convert.ToInt64(data["cooldown"]);
            }
            if (data.ContainsKey("kindId"))
            {
                this.kindId = Convert.ToInt64(data["kindId"]);
            }
            if (data.ContainsKey("kindName"))
            {
                this.kindName = Convert.ToString(data["kindName"]);
            }
            if (data.ContainsKey("type"))
            {
                this.type = Convert.ToString(data["type"]);
            }
            if (data.ContainsKey("kind"))
            {
                this.kind = Convert.ToString(data["kind"]);
            }
            if (data.ContainsKey("silver"))
            {
                this.silver = Convert.ToInt64(data["silver"]);
            }
            if (data.ContainsKey("gold"))
            {
                this.gold = Convert.ToInt64(data["gold"]);
            }
            if (data.ContainsKey("imgId"))
            {
                this.imgId = Convert.ToString(data["imgId"]);
            }
            if (data.ContainsKey("count"))
            {
                this.count = Convert.ToInt32(data["count"]);
            }
        }
    }
}
