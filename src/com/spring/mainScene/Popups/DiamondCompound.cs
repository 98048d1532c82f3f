/*
 * Runs the gem-compound popup: five DiamondItem slots show the bag's gems sorted by color, and six
 * sprites show the chosen gem as five inputs plus one result. A "GemClick" message records the
 * chosen gem's id and count. The compound button then asks the server to convert five of that gem
 * and plays a merge animation. The reply lowers the count and sets resultId, and the animation's
 * completion handler restores the sprites and shows the result. "EquipUpdate" rebuilds the color
 * slots from the bag.
 */
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using garnotix.units;
using SimpleJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
    public class DiamondCompound : EquipPublic
    {
        /// <summary>
        /// One slot per gem color, filled by setGemColor from white through orange.
        /// </summary>
        public DiamondItem item_1;
        public DiamondItem item_2;
        public DiamondItem item_3;
        public DiamondItem item_4;
        public DiamondItem item_5;

        public UISprite sprite1;
        public UISprite sprite2;
        public UISprite sprite3;
        public UISprite sprite4;
        public UISprite sprite5;
        public UISprite sprite6;
        public UIButton compoundBtn;

        /// <summary>
        /// Indexes 0 to 4 are the input sprites and index 5 (sprite6) is the result sprite, so the
        /// loops stop at Count - 1.
        /// </summary>
        private List<UISprite> spriteList;
        /// <summary>
        /// Start positions are captured once in Start, so handAction can put the sprites back after
        /// the tween has moved them onto the result sprite.
        /// </summary>
        private List<Vector3> positionList;

        private List<Items> itemsList;
        private List<Items> gemList;

        /// <summary>
        /// Zero means no gem has been selected, and doCompound then sends no request.
        /// </summary>
        private long currentId = 0;
        private long currenNum;
        private long resultId;
        void Start()
        {
            spriteList = new List<UISprite> { sprite1, sprite2, sprite3, sprite4, sprite5, sprite6 };
            positionList = new List<Vector3> { sprite1.transform.localPosition, sprite2.transform.localPosition, sprite3.transform.localPosition,
                sprite4.transform.localPosition, sprite5.transform.localPosition, sprite6.transform.localPosition,};

            EventDelegate.Set(compoundBtn.onClick, doCompound);
            MessageManager.addListener("EquipUpdate", init);

            MessageManager.addListener("GemClick", gemClick);
            init();
        }
        private void gemClick(Message msg)
        {
            // The arguments come from DiamondItem as id, count and bag index; the bag index is not
            // used here.
            currentId = Convert.ToInt64(msg.args[0]);
            currenNum = Convert.ToInt32(msg.args[1]);
            initSprite();
            // A new selection hides any earlier result.
            spriteList[spriteList.Count - 1].spriteName = string.Empty;
        }
        private void initSprite()
        {
            // Shows the gem in as many input sprites as the count allows, up to five. A count of 3
            // fills sprites 0 to 2 and clears 3 and 4, while a count of 7 fills all five.
            for (int i = 0; i < spriteList.Count - 1; i++)
            {
                if (i < currenNum)
                {
                    spriteList[i].spriteName = currentId + string.Empty;
                }
                else
                {
                    spriteList[i].spriteName = string.Empty;
                }
            }
        }
        private void init()
        {
            item_1.init();
            item_2.init();
            item_3.init();
            item_4.init();
            item_5.init();
            itemsList = DataCache.playerData.mySelfData.bag.items;
            gemList = new List<Items>();
            for (int i = 0; i < itemsList.Count; ++i)
            {
                ItemData itemData = getOriginalData(itemsList[i].id);
                if (itemData != null && itemData.kind == "gem")
                {
                    gemList.Add(itemsList[i]);
                    Items item = itemsList[i];
                    setGemColor(itemData.color, item.id, getCount(itemsList[i].id), item.key);
                }
            }
        }
        private void setGemColor(string color, long id, int count, int index)
        {
            // Colors other than these five are ignored. When two gems share a color, the one later
            // in the bag list is the one shown.
            switch (color)
            {
                case "white":
                    item_1.setData(id, count, index);
                    break;
                case "green":
                    item_2.setData(id, count, index);
                    break;
                case "blue":
                    item_3.setData(id, count, index);
                    break;
                case "purple":
                    item_4.setData(id, count, index);
                    break;
                case "orange":
                    item_5.setData(id, count, index);
                    break;
                default:
                    break;
            }
        }

        #region 合成动画
        private void playAnim(UISprite sprite)
        {
            // handAction runs with this sprite once the whole sequence finishes, and the button
            // stays disabled until then.
            Sequence seq = new Sequence((new SequenceParms().OnComplete(handAction, sprite)));
            compoundBtn.isEnabled = false;
            for (int i = 0; i < spriteList.Count - 1; i++ )
            {
                // All five sprites grow from 0 to 0.5 s and then move onto the result sprite from
                // 0.5 s, while the passed sprite fades from 0.8 s.
                seq.Insert(0f, HOTween.To(spriteList[i].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 1.2f)));
                seq.Insert(0.5f, HOTween.To(spriteList[i].transform, 0.8f, new TweenParms().Prop("localPosition", sprite6.transform.localPosition)));
                seq.Insert(0.8f, HOTween.To(sprite, 0.8f, new TweenParms().Prop("alpha", 0f)));
            }
            seq.Play();
        }
        private void handAction(TweenEvent data)
        {
            for(int i =0 ; i < spriteList.Count - 1; i++)
            {
                spriteList[i].alpha = 1f;
                spriteList[i].transform.localScale = Vector3.one * 0.8f;
                spriteList[i].transform.localPosition = positionList[i];
            }
            compoundBtn.isEnabled = true;
            // resultId is set by compoundBack on success, so the result shows only if the server
            // answered before the animation ended.
            if (resultId > 0)
            {
                spriteList[5].spriteName = resultId + string.Empty;
            }
            initSprite();
        }
        private void doCompound()
        {
            // Needs a selected gem and at least five of it, matching the fixed count of 5 sent to
            // the server.
            if (currentId > 0 && currenNum >= 5)
            {
                spriteList[5].spriteName = string.Empty;
                resultId = 0;
                PopupClient.convertGem(currentId, 5, compoundBack);
                // Each of the five calls builds its own sequence over all the input sprites and
                // fades the sprite it was given.
                for (int i = 0; i < spriteList.Count - 1; i++)
                {
                    playAnim(spriteList[i]);
                }
            }
        }
        #endregion
        private void compoundBack(int code, JsonObject data)
        {
            if (data.ContainsKey("result"))
            {
                JsonObject res = (JsonObject)data["result"];
                if (res.ContainsKey("index"))
                {
                    //0:使用中 -1:背包
                }
                if (res.ContainsKey("result"))
                {
                    //宝石合成返回
                    int status = Convert.ToInt32(res["result"]);
                    if (status == 1)
                    {
                        // On success the next id up becomes the result, clamped at 5207: a
                        // selected id of 5206 gives 5207, and 5207 stays 5207.
                        currenNum -= 5;
                        resultId = currentId + 1;
                        if (resultId > 5207)
                        {
                            resultId = 5207;
                        }
                    }
                    // The message is shown for every status, success included, using the status as
                    // the error code.
                    messagePanel.open(ErrorData.getErrorString(status));
                }
            }
        }
    }
}
