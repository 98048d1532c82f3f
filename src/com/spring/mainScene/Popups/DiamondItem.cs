/*
 * One gem slot button that shows an id and a count; setData fills it and init clears it. A click
 * sends "GemClick" with id, count and bag index. When isRecast is set it sends "Recast_GemClick"
 * with bag index and sprite instead, and only if the count is above zero.
 */
using com.spring.jsgs.domain;
using garnotix.units;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
    public class DiamondItem : MonoBehaviour
    {
        public UISprite sprite;
        public UILabel numLabel;

        public long id;
        public int num;
        public int bagIndex;
        public bool isRecast = false;
        void OnClick()
        {
            if(!isRecast)
            {
                MessageManager.dispatch("GemClick", id, num, bagIndex);
            }
            else
            {
                if(num > 0)
                {
                    MessageManager.dispatch("Recast_GemClick", bagIndex, sprite);
                }
            }
        }

        public void init()
        {
            sprite.spriteName = string.Empty;
            numLabel.text = string.Empty;
        }
        public void setData(long id, int num, int index)
        {
            this.id = id;
            this.num = num;
            bagIndex = index;
            sprite.spriteName = id + string.Empty;
            numLabel.text = num + string.Empty;
        }
    }
}
