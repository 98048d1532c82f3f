/*
 * Finds the entity the player is targeting and records the attack link in both directions.
 * findFightEntity must run before entityDataChange, because it stores the searched id in targetId.
 * entityDataChange then copies that id onto the player's own attackId before notifying listeners
 * through dispath.
 */
namespace com.spring.jsgs.domain {
	using System.Collections.Generic;
	using SimpleJson;
	
	public class FightingData:DataBase
	{
		public int targetId;
		public FightEntity targetEntity;
		public FightingData()
		{
		}
		/// <summary>
		/// Monsters are searched before players, so a monster wins if both lists hold the same
		/// entityId. Null is returned when neither list matches.
		/// </summary>
		public FightEntity findFightEntity(int tId)
		{
			FightEntity fEntity=null;
			targetId=tId;
			List<Monster> monsterArr=DataCache.roomData.roomDetailData.monsterList;
			List<PlayerData> playerArr=DataCache.roomData.roomDetailData.playerList;
			int monsterLen=monsterArr.Count;
			int playerLen=playerArr.Count;
			if(monsterLen>0)
			{
				for(int i=0;i<monsterLen;i++)
				{
					if(targetId==monsterArr[i].entityId)
					{
						fEntity=monsterArr[i];
						break;
					}	
				}
			}
			if(fEntity==null&&playerLen>0)
			{
				for(int i=0;i<playerLen;i++)
				{
					if(targetId==playerArr[i].entityId)
					{
						fEntity=playerArr[i];
						break;
					}	
				}
			}
			return fEntity;
		}
		public void entityDataChange(FightEntity tEntity)
		{
			DataCache.playerData.mySelfData.attackId=this.targetId; 
			targetEntity=tEntity;
			if(targetEntity!=null)
			{
				targetEntity.attackId=DataCache.playerData.mySelfData.entityId;
			}
			this.dispath();
		}
   }
}
