/*
 * Keeps the buffs currently shown in combat, keyed by the pair of buffType and entityId.
 */
using System;
using SimpleJson;
using System.Collections.Generic;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class CombatBuffList :DataBase
	{
		//保存Buff的数组
		public List<CombatBuff> combatBuffList = new List<CombatBuff> ();
		
		public CombatBuffList ()
		{
		}
		/** <添加CombatBuff> */
		public void addBuff (JsonObject data)
		{
			// A buff already listed with the same type and entity is ignored and no dispath fires,
			// so the list never holds two copies of a pair.
			CombatBuff combatBuff = new CombatBuff ();
			combatBuff.parse (data);
			int ct = combatBuffList.Count;
			bool canAdd = true;
			for (int i=0; i<ct; i++) {
				if (combatBuff.buffType == combatBuffList [i].buffType && combatBuff.entityId == combatBuffList [i].entityId) {
					canAdd = false;
					break;
				}
			}
			if (canAdd) {
				combatBuffList.Add (combatBuff);
				dispath ();
			}
		}
		/** <去除CombatBuff> */
		public void removeBuff (JsonObject data)
		{
			// Only the first matching pair is removed; the break stops the loop from indexing past
			// the shortened list.
			CombatBuff combatBuff = new CombatBuff ();
			combatBuff.parse (data);
			int ct = combatBuffList.Count;
			for (int i=0; i<ct; i++) {
				if (combatBuff.buffType == combatBuffList [i].buffType && combatBuff.entityId == combatBuffList [i].entityId) {
					combatBuffList.RemoveAt (i);
					break;
				}
			}
			if (ct != combatBuffList.Count) {
				dispath ();//remove之后数量不一致则说明有被删除
			}
		}
		
	}
}
