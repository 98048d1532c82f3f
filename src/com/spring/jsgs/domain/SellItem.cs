using System;
using SimpleJson;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// 商店可出售物品
	/// </summary>
	public class SellItem
	{
		/// <summary>
		/// 物品ID
		/// </summary>
		public int id;
	
		/// <summary>
		/// 刷新时间[毫秒]
		/// </summary>
		public int cooldown;

        public SellItem(){}
		
		/// <summary>
		/// 解析
		/// </summary>
		/// <param name="data">Data.</param>
		public void parse(JsonObject data) {
			if(data.ContainsKey("id")) {
				id = Convert.ToInt32(data["id"]);
			}
			if(data.ContainsKey("cooldown")) {
				// Milliseconds held in an int, so the longest cooldown is 2,147,483,647 ms, about
				// 24.8 days. Missing keys leave 0.
				cooldown = Convert.ToInt32(data["cooldown"]);
			}
		}
	}
}
