/*
 * One goods entry in the shop. setData copies the goods fields, chooses the atlas and sprite for
 * the icon from the type, and fills the price and count labels. OnClick broadcasts the stored
 * fields as a "ShopItemClick" message.
 */
using System;
using UnityEngine;
using garnotix.units;

namespace com.spring.mainScene.Popups.Shop
{
	public class ShopItem:MonoBehaviour
	{
		/// <summary>
		/// 商品图标
		/// </summary>
		public UISprite itemSprite;
		/// <summary>
		/// 货币图标 
		/// </summary>
		public UISprite moneySprite;
		/// <summary>
		/// 名字
		/// </summary>
		public UILabel nameLabel;
		/// <summary>
		/// 数量
		/// </summary>
		public UILabel numLabel;
		/// <summary>
		/// 价格
		/// </summary>
		public UILabel priceLabel;
		/// <summary>
		/// 装备图标
		/// </summary>
		public UIAtlas equipmentsAtlas;
		/// <summary>
		/// 道具图片
		/// </summary>
		public UIAtlas itemsAtlas;
		/// <summary>
		/// 头像图片
		/// </summary>
		public UIAtlas avatarAtlas;

        /// <summary>
        ///商品ID 
        /// </summary>
		public long id;
        /// <summary>
        /// 商品类型
        /// </summary>
		public string type;
        /// <summary>
        /// 名称
        /// </summary>
		public string name;
		/// <summary>
		/// Count shown on the item; a value of 0 or less is displayed as 99.
		/// </summary>
		public int count;
        /// <summary>
        /// 商品英文名称
        /// </summary>
		public string englishName;
        /// <summary>
        /// 商品描述
        /// </summary>
		string desc;
        /// <summary>
        /// 商品图片
        /// </summary>
		public long imgId;

		/// <summary>
		/// 设置Item
		/// </summary>
		public void setData (long id, string type, string name, string englishName, string desc, string price, int count, bool isGold, long imgId)
		{
			this.id = id;
			this.type = type;
			this.name = name;
			this.desc = desc;
			this.count = count;
			this.englishName = englishName;
			this.imgId = imgId;
			// An imgId of 0 falls back to the goods id for the sprite name.
			if(imgId==0)
			{
			  this.imgId = id;
			}
			// Types other than the five named here leave the sprite's current atlas unchanged.
			if (type == "weapon" || type == "defence")
			{
				itemSprite.atlas = equipmentsAtlas;
			}
			else if (type == "medicine" || type == "item")
			{
				
				itemSprite.atlas = itemsAtlas;
				
			}
			else if (type == "player")
			{
				itemSprite.atlas = avatarAtlas;
				
			}
			
			if (type != "player")
			{
				//加载图片
				itemSprite.spriteName = this.imgId+string.Empty;
				
			}
			else 
			{
				//加载图片
				string spriteName = englishName.Replace ("role", "avatar");
				// Player goods use an avatar sprite derived from englishName; for example, "role3"
				// becomes "avatar3".
				itemSprite.spriteName = spriteName;
			}
		
			// Both currencies use the same price text; only the icon differs.
			if (isGold)
			{
				moneySprite.spriteName = "ico_06";
				priceLabel.text = price + "两";
			}
			else
			{
				moneySprite.spriteName = "ico_07";
				priceLabel.text = price + "两";
			}
			nameLabel.text = name;
			if (count > 0)
			{
				numLabel.text = count+string.Empty;
			}
			else
			{
				numLabel.text = 99+string.Empty;
			}
		}

		void OnClick ()
		{
			// Listeners read the array by position: id, name, desc, type, englishName, imgId.
			MessageManager.dispatch ("ShopItemClick", new object[]{this.id, this.name,desc, type, englishName, this.imgId});
		}
	}
}
