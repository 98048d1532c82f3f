/*
 * Shows one auction slot. setData copies an AuctionData into the public fields and labels, then
 * picks the equipment or item atlas by type so the sprite named by kindId can be found. A click
 * dispatches AuctionItemClick with this component, and listeners read the slot's fields from it.
 */
using UnityEngine;

using garnotix.units;

using com.spring.jsgs.domain;



namespace com.spring.mainScene.Popups
{
    public class AuctionItem : MonoBehaviour
    {
        public UILabel labelJPJ;
        public UILabel labelYiKou;
        public UILabel labelName;

        public UISprite item;
        public UIAtlas equipmentsAtlas;
        public UIAtlas itemsAtlas;

        public long id; // 拍卖位ID
        public string type; // 物品种类：weapon 武器 protection 防具 item 道具
        public string name;
        public long kindId; // 物品ID
        public int ykj; // 一口价 某个具体物品可购买的最大价值（不是多个物品的总价值）
        public int jpj; // 竞拍价 某个具体物品可购买的当前价值
        public int currentAtlas; // 判断是道具还是装备
        private AuctionData auctionData;    //物品的数据

        private int npcId = 10; //动态传进来的
        private int typeId = 9;
        public void setData(AuctionData ad,int npcId)
        {
            this.npcId = npcId;
            auctionData = ad;
            id = ad.id;
            ykj = ad.maxGold;
            jpj = ad.curGold;
            name = ad.kindName;

            labelYiKou.text = ad.maxGold + "两";
            labelJPJ.text = ad.curGold + "两";
            string tmpStr = ad.type;
            type = tmpStr;

          
            // equipment is refined to weapon or defence by kind and sets currentAtlas to 0, while
            // item sets it to 1. Any other type keeps the raw string and leaves the atlas and
            // currentAtlas unchanged.
            switch (tmpStr)
            {
                case "equipment":
                    if (ad.kind == "weapon")
                    {
                        type = "weapon";
                    }
                    else 
                    {
                        type = "defence";
                    }
                    item.atlas = equipmentsAtlas;
                    currentAtlas = 0;
                    break;
                case "item":
                    item.atlas = itemsAtlas;
                    currentAtlas = 1;
                    break;
                default:
                    break;
            }

            kindId = ad.kindId;
            // The sprite is looked up by kind id in the chosen atlas, so kind 1203 uses the sprite
            // named "1203".
            item.spriteName = ad.kindId + "";
            labelName.text = ad.kindName;
        }

        private void OnClick()
        {
            MessageManager.dispatch("AuctionItemClick", gameObject.GetComponent<AuctionItem>());
        }
    }
}
