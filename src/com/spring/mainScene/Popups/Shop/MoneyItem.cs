/*
 * One entry in the shop's exchange list. setData shows either a gold-to-silver exchange or a
 * silver amount paired with a title from shopDealList. A click broadcasts the amount and its kind
 * as a "MoneyItemClick" message.
 */
using UnityEngine;
using System.Collections.Generic;
using garnotix.units;

namespace com.spring.mainScene.Popups.Shop
{
	public class MoneyItem : MonoBehaviour
	{
		/// <summary>
		/// 兑换数量
		/// </summary>
		public UILabel numLabel;
		/// <summary>
		/// 兑换价格
		/// </summary>
		public UILabel sliverLabel;
		/// <summary>
		/// 货品图片 icon
		/// </summary>
		public UISprite moneySprite;
		
		public int num;

		/// <summary>
		/// 货币集合
		/// </summary>
		List<string> shopDealList = new List<string>{"三字经", "论语", "春秋", "大学", "中庸", "战国列传", "孟子"};	
		
		/// <summary>
		/// Set by setData and sent with the click, so listeners know which of the two kinds this
		/// entry is.
		/// </summary>
		bool isMoney = true;
		/// <summary>
		///  改变数值 
		/// </summary>
		public void setData (int num, bool isMoney)
		{
			this.isMoney = isMoney;
			this.num = num;
			if (isMoney)
			{
				numLabel.text = num + "两黄金";
				// Gold converts at 100 silver each: num 5 shows an exchange for 500.
				sliverLabel.text = "兑换" + num * 100 + "两银子";
				moneySprite.spriteName = "ico_06";
			}
			else
			{
                int index = 0;
                // Maps the seven listed amounts to shopDealList positions 0 to 6; any other amount
                // falls back to index 0.
                switch (num) {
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
				numLabel.text = num + "两银子";
                sliverLabel.text = "学习"+ shopDealList[index];
				moneySprite.spriteName = "ico_07";
			}
		}
		
		/// <summary>
		/// 点击回调
		/// </summary>
		void OnClick ()
		{
			// NGUI calls OnClick when the item's collider is clicked. Listeners receive num first
			// and isMoney second.
			MessageManager.dispatch ("MoneyItemClick", new object[]{num,isMoney});
		}
	}
}
