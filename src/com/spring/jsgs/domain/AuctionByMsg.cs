/*
 * Reads an auction reply's nested "result" object into result, auctionId and gold; missing keys,
 * or a missing "result" object, leave the fields untouched, and nothing is dispatched.
 */
using System;
using SimpleJson;


namespace com.spring.jsgs.domain
{
	public class AuctionByMsg
	{
		public int result;
		public int auctionId;
		public int gold;

		public AuctionByMsg ()
		{
		}
		public void parse (JsonObject data)
		{
			if (data.ContainsKey ("result")) {
				JsonObject jo = (JsonObject)data ["result"];
				if (jo.ContainsKey ("result")) { 
					result = Convert.ToInt32 (jo ["result"]);
				}
				if (jo.ContainsKey ("auctionId")) { 
					auctionId = Convert.ToInt32 (jo ["auctionId"]);
				}
				if (jo.ContainsKey ("gold")) { 
					gold = Convert.ToInt32 (jo ["gold"]);
				}
			}
		}
		
	}
}
