/*
 * Reads a battlefield broadcast line. Only a non-empty "msg" is wrapped in colour tags and passed
 * on through the inherited dispath; an empty or missing one fires nothing.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class BattlefieldMsg :DataBase
	{
		public string msgString;
		
		public BattlefieldMsg ()
		{
		}
		public void parse (JsonObject data)
		{
			LogManager.debug ("-------------------BattlefieldMsg :" + data);
			if (data.ContainsKey ("msg")) {
				msgString = Convert.ToString (data ["msg"]);
				if (msgString != string.Empty && msgString != null) {
					//添加颜色
					msgString = "[ffd700]" + msgString + "[-]";//ffd700 亮黄
					dispath ();
				}
			}
			
		}
		
	}
}
