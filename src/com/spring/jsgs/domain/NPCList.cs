using SimpleJson;
using System.Collections.Generic;
using LitJson;
using garnotix.units;


namespace com.spring.jsgs.domain
{
	/// <summary>
	/// NPC模型列表
	/// </summary>
	public class NPCList : DataBase
	{

		/// <summary>
		/// 列表
		/// </summary>
		public List<NPCModelData> npcList = new List<NPCModelData>();

		public NPCList()
		{
		}
	
		/// <summary>
		/// 解析对象列表
		/// </summary>
		/// <param name="jd">Jd.</param>
		public void parse(JsonObject jd) {
			
			//遍历NPC列表
			for(int i = 0 ; i < jd.Count ; i++)
			{			
				//单个NPC模型
				NPCModelData m = new NPCModelData();
				//解析NPC对象
				m.parse((JsonObject)jd[i]);
				//添加NPC模型至列表
				npcList.Add(m);				
			}
			
			// Listeners are notified once per call, even when jd is empty. Entries are appended,
			// so parsing twice duplicates them.
			dispath ();
		}
	}
}
