using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class PlayersSelfData : DataBase
	{
		//{
		//entityId = 4,
		//amount = 10,
		//hp = 170,
		//autoFight = 0,
		//maxNp = 103,
		//maxHp = 170,
		//np = 103,
		//entityType = 1,
		//beingAttacked = 0
		//}
		/** <玩家自己的数据> */
		public PlayerData mySelfData = new PlayerData ();
		
		public int state;	
		public int faintTimeOut;
		public PlayersSelfData ()
		{
		}
		/// <summary>
		/// Parses into the same PlayerData instance, so code holding mySelfData sees the update in
		/// place.
		/// </summary>
		public void parse (JsonObject data)
		{
			mySelfData.parse (data); 
			dispath ();
		}
	}
}
