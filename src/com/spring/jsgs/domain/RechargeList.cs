/*
 * Turns a server JsonObject into a list of RechargeData purchase entries, each with id, name,
 * price, description, gold amount, three flags and an iOS product id. RechargeList has two entry
 * points: parse reads an array under "products", while parseJson treats every value of the object
 * itself as one entry. Both start from a new empty list, so a payload without entries leaves
 * rechargeList empty, not null.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

namespace com.spring.jsgs.domain
{
    public class RechargeList
    {
        public List<RechargeData> rechargeList; //充值列表

        public RechargeList()
        {
        }

        public void parse(JsonObject data)
        {
            rechargeList = new List<RechargeData>();
            if (data.ContainsKey("products"))
            {
                List<object> list = JsonTransform.josnToArray((JsonObject) data["products"]);
                for (int i = 0, j = list.Count; i < j; i++)
                {
                    RechargeData dd = new RechargeData();
                    dd.parse((JsonObject) list[i]);
                    rechargeList.Add(dd);
                }
            }
        }

        /// <summary>
        /// The keys of data are ignored. Each value must be a JsonObject, or the cast throws
        /// InvalidCastException before the entry is added.
        /// </summary>
        public void parseJson(JsonObject data)
        {
            rechargeList = new List<RechargeData>();
            foreach (KeyValuePair<string, object> kvp in data)
            {
                RechargeData dd = new RechargeData();
                dd.parse((JsonObject) kvp.Value);
                rechargeList.Add(dd);
            }
        }
    }

    public class RechargeData
    {
        public long id;
        public string name;
        public int price;
        public string descr;
        public int gold;
        public int isSpecial;
        public int isNew;
        public int isHot;
        public string iOSProdId;

        public RechargeData()
        {
        }

        /// <summary>
        /// Every key is optional. id is read as a 64-bit number and the other numbers as 32-bit
        /// ints. A missing key keeps the field's default, which is 0 or null on a new instance.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt64(data["id"]);
            }

            if (data.ContainsKey("name"))
            {
                name = Convert.ToString(data["name"]);
            }

            if (data.ContainsKey("price"))
            {
                price = Convert.ToInt32(data["price"]);
            }

            if (data.ContainsKey("descr"))
            {
                descr = Convert.ToString(data["descr"]);
            }

            if (data.ContainsKey("gold"))
            {
                gold = Convert.ToInt32(data["gold"]);
            }

            if (data.ContainsKey("isSpecial"))
            {
                isSpecial = Convert.ToInt32(data["isSpecial"]);
            }

            if (data.ContainsKey("isNew"))
            {
                isNew = Convert.ToInt32(data["isNew"]);
            }

            if (data.ContainsKey("isHot"))
            {
                isHot = Convert.ToInt32(data["isHot"]);
            }

            if (data.ContainsKey("iOSProdId"))
            {
                iOSProdId = Convert.ToString(data["iOSProdId"]);
            }

        }
    }
}
