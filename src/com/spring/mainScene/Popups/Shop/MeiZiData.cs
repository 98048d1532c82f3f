/*
 * Holds one sellable player entry that ShopPanel.initMeiZi reads from the server reply, which then
 * shows it as a "player" tile with its price.
 */
using SimpleJson;
using System;
using garnotix.units;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Popups.Shop
{
    /**
	 *@brief 美子数据类
	 **/
    public class MeiZiData
    {
        public long playerId;
        public string name;
        public string price;
        public string imgId;
        /// <summary>
        /// Each field is set only when its key is present, so a missing key leaves the default
        /// value: 0 for playerId, null for the strings.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("playerId"))
            {
                this.playerId = Convert.ToInt64(data["playerId"]);
            }
            if (data.ContainsKey("name"))
            {
                this.name = Convert.ToString(data["name"]);
            }
            if (data.ContainsKey("price"))
            {
                this.price = Convert.ToString(data["price"]);
            }
            if (data.ContainsKey("imgId"))
            {
                this.imgId = Convert.ToString(data["imgId"]);
            }
        }
    }
}
