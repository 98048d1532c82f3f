/*
 * Fills characterList with one CharacterData per element of the reply, then raises this instance's
 * DataBase notification. Each parse appends, so parsing twice duplicates entries.
 */
using System.Collections.Generic;
using SimpleJson;
using LitJson;
using com.spring.jsgs.domain;
using garnotix.units;


namespace com.spring.jsgs.domain
{
	/// <summary>
	/// NPC模型列表
	/// </summary>
	public class CharacterList : DataBase
	{
		
		public List<CharacterData> characterList = new List<CharacterData>();
		
		public CharacterList()
		{
		}
	
		public void parse(JsonObject jd)
		{
			for(int i = 0 ; i < jd.Count ; i++)
			{			
				CharacterData m = new CharacterData();
				m.parse((JsonObject)jd[i]);
				characterList.Add(m);				
			}
			
			dispath ();
		}
	}
}
