/*
 * Holds one long value per game data category, read from a JSON object whose keys match the field
 * names.
 */
using UnityEngine;
using System;
using SimpleJson;

namespace com.spring.jsgs.domain {
	public class VersionData
	{
		public long fightskill;
		public long perform;
		public long equipment; 
		public long item; 
		public long character; 
		public long npc; 
		public long say; 
		public long emoted; 
		public long kungfu; 
		public long product;

		public VersionData()
		{
		}
		/// <summary>
		/// Each key is optional: a missing key leaves its field unchanged, which is 0 on a fresh
		/// instance. A value that Convert.ToInt64 cannot turn into a number throws instead of being
		/// skipped, so later keys are then not read.
		/// </summary>
		public void parse(JsonObject data)
		{
			if(data.ContainsKey("fightskill"))
			{
				this.fightskill=Convert.ToInt64(data["fightskill"]);
			}
			if(data.ContainsKey("perform"))
			{
				this.perform=Convert.ToInt64(data["perform"]);
			}
			if(data.ContainsKey("equipment"))
			{
				this.equipment=Convert.ToInt64(data["equipment"]);
			}
			if(data.ContainsKey("item"))
			{
				this.item=Convert.ToInt64(data["item"]);
			}
			if(data.ContainsKey("character"))
			{
				this.character=Convert.ToInt64(data["character"]);
			}
			if(data.ContainsKey("npc"))
			{
				this.npc=Convert.ToInt64(data["npc"]);
			}
			if(data.ContainsKey("say"))
			{
				this.say=Convert.ToInt64(data["say"]);
			}
			if(data.ContainsKey("emoted"))
			{
				this.emoted=Convert.ToInt64(data["emoted"]);
			}
			if(data.ContainsKey("kungfu"))
			{
				this.kungfu=Convert.ToInt64(data["kungfu"]);
			}
			if(data.ContainsKey("product"))
			{
				this.product=Convert.ToInt64(data["product"]);
			}
		}
	}
}
