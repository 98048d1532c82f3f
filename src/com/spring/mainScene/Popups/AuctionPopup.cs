/*
 * Collects a bid and a buyout price for the bag item most recently announced by a "GetPackageId"
 * message, and sends them to the server as a consignment sale. open(true, gold) fills both inputs
 * from the item's value and scales the panel in. btnClick checks the prices, calls
 * PopupClient.auctionToNpc and closes the panel. auctionBack reports the reply and, on success,
 * removes one of the item from the bag. The item key in index is shared by the message handler,
 * the request and the reply, so an item must be announced before a sale is sent.
 */
using UnityEngine;
using System;
using com.spring.jsgs.socket;
using SimpleJson;
using garnotix.units;
using Holoville.HOTween;

namespace com.spring.mainScene.Popups
{
    public class AuctionPopup:MonoBehaviour
    {
        public UIInput cPriceInput, yPriceInput;
        public MessagePanel messagePanel;
        public UIButton btn;
        public UILabel label;
        public UILabel priceLabel;
        /// <summary>
        /// Bag key of the selected item, copied from PackageItem.itemId; it is sent with the sale
        /// and used again to reduce the bag when the reply reports success.
        /// </summary>
        private int index;
        private PackageItem currentItem; // 背包选中的物品
        public UIButton btn_bg;
        /// <summary>
        /// Item value passed to open; the bid may not be lower than this.
        /// </summary>
        private long gold;
        void Start()
        {
            cPriceInput.value = string.Empty;
            yPriceInput.value = string.Empty;
            priceLabel.text = string.Empty;
            label.text = string.Empty;
            MessageManager.addListener("GetPackageId",getMessageData);
            EventDelegate.Set(btn.onClick, btnClick);
            EventDelegate.Set(btn_bg.onClick, btnBack);
        }

        private void btnBack()
        {
            open(false,0);
        }

        private void btnClick()
        {
            // Both fields empty closes the panel; when exactly one is filled, nothing is sent and
            // no message is shown. Example with gold 100: bid 90 shows the value error, bid 120
            // with buyout 110 shows the buyout error, and bid 120 with buyout 150 sends the sale.
            int bid = 0, buyout = 0;
            string bidText = cPriceInput.value;
            string buyoutText = yPriceInput.value;
            if (bidText == string.Empty && buyoutText == string.Empty)
            {
                open(false,0);
                return;
            }
            
            if(bidText !=string.Empty && buyoutText != string.Empty)
            {
                bid = Convert.ToInt32(bidText);
                if (bid >= gold)
                {
                    buyout = Convert.ToInt32(buyoutText);
                    if (bid > buyout)
                    {
                        label.text = "一口价必须大于竞拍的价格。";
                        return;
                    }
                    PopupClient.auctionToNpc(index,bid,buyout,auctionBack);
                    // The panel closes right after the request; the outcome appears later in
                    // messagePanel through auctionBack.
                    open(false,0);
                }
                else
                {
                    label.text = "竞拍价格必须大于物品的价值";
                }
            }
        }

        /*返回寄卖结果*/
        private void auctionBack(int code, SimpleJson.JsonObject data)
        {
            // Only a "result" of 1 counts as success and takes one of the item at index out of the
            // bag; a "msg" from the server is shown as well, after any success text.
            int result = 0;
            if (data.ContainsKey("result"))
            {
                result = Convert.ToInt32(data["result"]);
                if (result == 1)
                {
                    messagePanel.open("寄卖成功！");
                    com.spring.jsgs.domain.DataCache.playerData.mySelfData.bag.reduceItem(index, 1);
                }
            }
            if (data.ContainsKey("msg"))
            {
                messagePanel.open(data["msg"].ToString());
            }
        }

        //获取背包选中物品的gameObject信息
        private void getMessageData(Message msg)
        {
            currentItem = (PackageItem)msg.args[0];
            index = currentItem.itemId;
        }

        // 设置界面的显示与关闭
        public void open(bool isOpen,long gold)
        {           
            // The panel is shown and hidden by tweening its scale to 1 or 0.01 over 0.2 s, not by
            // deactivating it; closing also clears priceLabel, while the inputs keep their text
            // until the next open.
            if (isOpen)
            {                
                this.gold = gold;
                cPriceInput.value = gold + "";
                // The default buyout is 1.5 times the value, rounded down to whole gold. For
                // example, gold 100 gives "150" and gold 101 gives "151".
                yPriceInput.value = (gold * 3 / 2) + "";
                label.text = "成交后寄卖行将收取5%的黄金作为中介费，未成交免费。";
                HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
            }
            else
            {
                priceLabel.text = string.Empty;                
                HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.01f));
            }
        }
    }
}
