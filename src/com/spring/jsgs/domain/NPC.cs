/*
 * Plain data holders for an NPC's details and the goods it sells. Goods.parse reads only entityId
 * from JSON and leaves goodsId and goodsName untouched.
 */
namespace com.spring.jsgs.domain {
	using System;
	using System.Collections.Generic;
	using SimpleJson;

	public class NPCData
	{
		public string npcName;
		public string englishName;
		public int npcId;
		public int kindType;

		public List<string> acceptAction;
		public List<Goods> sellItem;
		public string biography;

		public NPCData()
		{
		}
	}

	public class Goods:EntityBase
	{
		public int goodsId;
		public string goodsName;
		public EntityType entityType=EntityType.Goods;
		
		public Goods()
		{
		}
		
		public void parse(JsonObject data)
		{
			// A missing key leaves entityId at its previous value.
			if(data.ContainsKey("entityId"))
			{
				this.entityId=Convert.ToInt64(data["entityId"]);
			}
		}
	}
}
