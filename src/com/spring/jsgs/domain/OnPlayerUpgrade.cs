/*
 * Turns level-up, attribute and skill messages into player data changes, and sends popup text as
 * "MainScene.PopupsMsg" for the first two.
 */
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class OnPlayerUpgrade
	{
		public OnPlayerUpgrade ()
		{
		}

		/** <升级消息> */
		public void parse (JsonObject data)
		{
			string msgStr = "恭喜你,你的等级提升了!";
			LogManager.debug (msgStr);
			DataCache.playerData.parse (data);//这个它会自动刷新
			MessageManager.dispatch ("MainScene.PopupsMsg", msgStr);
		}


		/** <属性点能力加强消息> */
		public void upgradeTalentMsg (JsonObject data)
		{
			// AttributeChangeData.parse also writes the new value into the player or room entity,
			// so this popup follows a change that has already been applied. Keys outside the seven
			// listed leave the label empty, and the popup still goes out.
			AttributeChangeData changeData = new AttributeChangeData ();
			changeData.parse (data);
			string msg = string.Empty;
			switch (changeData.keyStr) {
			case "np":
				msg = "内力";  
				break;
			case "hp":
				msg = "气血";  
				break;
			case "jp":
				msg = "体力";  
				break;
			case "gg":
				msg = "根骨";  
				break;
			case "bl":
				msg = "臂力";  
				break;
			case "sf":
				msg = "身法";  
				break;
			case "wx":
				msg = "悟性";
				break;
			default:
				break;
			}
			msg = "你的" + msg + "增强了.";
			MessageManager.dispatch ("MainScene.PopupsMsg", msg);
		}
		
		/** <技能等级提升消息> */
		public void upgradeSkill (JsonObject data)
		{
			if (data.ContainsKey ("skill")) {
				// The "skill" value is turned back into text and deserialized again to get a
				// JsonObject for Skill.parse.
				JsonObject jobj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject (data["skill"].ToString ());
				Skill newSkill = new Skill ();
				newSkill.parse (jobj);
				//判断是否存在
				bool isHave = false;
				// Every entry with the same skillId takes the new level, since the loop does not
				// stop at the first match. The skill is appended only when none matched, and no
				// dispath or popup follows.
				for (int i = 0; i < DataCache.playerData.mySelfData.fightSkills.Count; i++) {
					if (newSkill.skillId == DataCache.playerData.mySelfData.fightSkills [i].skillId) {
						DataCache.playerData.mySelfData.fightSkills [i].level = newSkill.level;
						isHave = true;
					}
				}
				if (!isHave) {
					DataCache.playerData.mySelfData.fightSkills.Add (newSkill);
				}
				
				LogManager.debug ("技能提升到了：" + newSkill.level);
			}
		}
	}
}
