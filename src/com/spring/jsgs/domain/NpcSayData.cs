/*
 * Holds NPC dialogue lines parsed from JSON and picks a random line for a given NPC.
 * NpcSayStringList.parse turns each value of the outer object into an NpcSayString, and
 * getNpcSayString filters those by kindId.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using System.Collections.Generic;
using SimpleJson;
using System;

namespace com.spring.jsgs.domain {
	public class NpcSayStringList:DataBase
	{
		public List<NpcSayString> npcSayStringList=new List<NpcSayString>();

		public NpcSayStringList()
		{
			
		}
		public void parse(JsonObject data)
		{
			// Keys are ignored, and every value must be a JsonObject or the cast throws. Entries
			// are appended, so parsing twice duplicates them.
			foreach(KeyValuePair<string, object> pair in data)
			{
				NpcSayString npcSay=new NpcSayString();
				npcSay.parse((JsonObject)pair.Value);
				npcSayStringList.Add(npcSay);
			}
		}
		public string getNpcSayString(int npcId)
		{
			string tmpSayString=string.Empty;
			int len=npcSayStringList.Count;

			List<string> tmpList=new List<string>();
			for(int i=0;i<len;i++)
			{
				if(npcSayStringList[i].kindId==npcId)
				{
					tmpList.Add(npcSayStringList[i].sayString);
				}
			}
			// Integer Random.Range excludes its upper bound, so with three matching lines n is 0,
			// 1 or 2. With no matches, Range(0,0) gives 0 and the check below keeps the empty
			// string.
			int n=UnityEngine.Random.Range(0,tmpList.Count);
			if(n<tmpList.Count)tmpSayString=tmpList[n];
			return tmpSayString;
		}
	}
	public class NpcSayString{
		public int id;
		public string name;
		public int type;
		public int kindId;
		public string sayString;

		public NpcSayString()
		{

		}
		public void parse(JsonObject data)
		{
			if(data.ContainsKey("id"))
			{
				this.id=Convert.ToInt32(data["id"]);
			}
			if(data.ContainsKey("name"))
			{
				this.name=Convert.ToString(data["name"]);
			}
			if(data.ContainsKey("type"))
			{
				this.type=Convert.ToInt32(data["type"]);
			}
			// The npcid key fills kindId, which getNpcSayString compares against the requested NPC
			// id.
			if(data.ContainsKey("npcid"))
			{
				this.kindId=Convert.ToInt32(data["npcid"]);
			}
			if(data.ContainsKey("npcword"))
			{
				this.sayString=Convert.ToString(data["npcword"]);
			}
		}
	
	}
}
