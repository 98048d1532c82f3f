/*
 * Listens for changes to the combat buff list and picks out the buffs of one entity. That entity
 * is the player's attack target when the parent object is named EnemyEnergy, and the player's own
 * entity otherwise. The type and message of each matching buff are written to the debug log.
 */
using System.Collections.Generic;
using UnityEngine;
using garnotix.units;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Fight
{
	/// <summary>
	/// 战斗buff显示管理
	/// </summary>
	public class CombatBuffManager : MonoBehaviour
	{
		private string objName;

		void Start()
		{
			// The parent name is read once, so later renames have no effect.
			objName = gameObject.transform.parent.name;
			DataCache.combatBuffs.addListener(combatBuffChange);
		}

		void combatBuffChange()
		{
			long entityId;
			if (objName == "EnemyEnergy")
			{
				entityId = DataCache.playerData.mySelfData.attackId;
			}
			else
			{
				entityId = DataCache.playerData.mySelfData.entityId;
			}
			List<CombatBuff> allBuffs = DataCache.combatBuffs.combatBuffList;
			List<CombatBuff> ownBuffs = new List<CombatBuff>();
			for (int count = allBuffs.Count, i = 0; i < count; i++)
			{
				if (allBuffs[i].entityId == entityId)
				{
					ownBuffs.Add(allBuffs[i]);
					LogManager.debug("----------------" + allBuffs[i].buffType + "---msg-------" + allBuffs[i].msgStr);
				}
			}
		}
	}
}
