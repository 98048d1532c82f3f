/*
 * Turns the gateway's server-list reply into ServerData entries cached in DataCache.serverList.
 * parse replaces the whole list and builds one ServerData per element, with the element's position
 * as its index. It dispatches "GetSeverList" only when at least one server arrived.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using garnotix.units;

namespace com.spring
{
	public class ServerList
	{
		public List<ServerData> serverList;
		
		/// <summary>
		/// Leaves serverList null; parse or HttpClass.Start assigns it.
		/// </summary>
		public ServerList()
		{
		}		
	
		public void parse(SimpleJson.JsonObject data){
			// Replaced before the key check, so a reply without "serverList" empties the cache and
			// dispatches nothing.
			serverList = new List<ServerData>();
			if(data.ContainsKey("serverList"))
			{
				var list = com.spring.jsgs.domain.JsonTransform.josnToArray((SimpleJson.JsonObject)data["serverList"]);
				LogManager.debug("服务器列表" + data["serverList"]);
				for(int i = 0 ; i < list.Count ; i++)
				{
					ServerData model = new ServerData();
					model.parse((SimpleJson.JsonObject)list[i],i);
					serverList.Add(model);
				}
				if(serverList.Count > 0)
                {
					LogManager.debug("发送服务器列表");
                	MessageManager.dispatch("GetSeverList");
                }
			}
		}
		
	}
	
	public class ServerData
	{
		public int index;
		
		public string serverName;

		public int busy;
		public string host;
		public int clientPort;
		public string playerName;
		
		public ServerData()
		{
			
		}
		
		/// <summary>
		/// A field whose key is missing keeps its current value, which for a new ServerData is 0 or
		/// null. index is the entry's position, so the third server gets 2.
		/// </summary>
		public void parse(SimpleJson.JsonObject data , int index)
		{
			this.index = index;
			if(data.ContainsKey("serverName"))
			{
				this.serverName = Convert.ToString(data["serverName"]);
			}
			if(data.ContainsKey("busy"))
			{
				this.busy = Convert.ToInt32(data["busy"]);
			}
			if(data.ContainsKey("host"))
			{
				this.host = Convert.ToString(data["host"]);
			}
			if(data.ContainsKey("clientPort"))
			{
				this.clientPort = Convert.ToInt32(data["clientPort"]);
			}
			if(data.ContainsKey("playerName"))
			{
				this.playerName = Convert.ToString(data["playerName"]);
			}
			
			
		}
	}
}
