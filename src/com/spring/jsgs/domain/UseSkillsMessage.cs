/*
 * Turns a skill-use broadcast into combat text for fights the local player is in: the ids are
 * read, and the result is parsed only when the local entity id or attackId is the attacker or the
 * target. Result codes 24, 1, 2, 43 and 10 count as performed. They produce a placeholder-filled
 * line, a sound, a FightCastSkill event and, through resultMsg, a closing line. Any other code
 * shows a popup instead. UseResult and UseResultMsg hold the parsed result and its text parts.
 */
using System;
using com.spring.jsgs.domain;
using SimpleJson;
using garnotix.units;
using com.spring.jsgs.units;
using com.spring.mainScene.Popups;
using com.spring.mainScene.Fight;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// 使用技能
	/// </summary>
	public class UseSkillsMessage
	{
		public int areaId;
		public long attackerId;
		public long targetId;
		public long skillId;
		public long performId;
		public UseResult uesResult;
		
		public UseSkillsMessage()
		{
		}
		public void parse(JsonObject data){
			LogManager.debug("---收到技能使用消息data:"+data);
			if(data.ContainsKey("areaId")){
				// areaId is an int field; the entity ids below are read as long, like their fields.
				areaId = System.Convert.ToInt32(data["areaId"]);
			}
			if(data.ContainsKey("attackerId")){
				attackerId = System.Convert.ToInt64(data["attackerId"]);
			}
			if(data.ContainsKey("targetId")){
				targetId = System.Convert.ToInt64(data["targetId"]);
			}
			if(data.ContainsKey("skillId")){
				skillId = System.Convert.ToInt32(data["skillId"]);
			}
			if(data.ContainsKey("performId")){
				performId = System.Convert.ToInt32(data["performId"]);
			}
			// Both the entity id and attackId are checked, so messages naming either identity of
			// the local player are handled and all others are ignored.
			long myId = DataCache.playerData.mySelfData.entityId;
			long myAttackId = DataCache.playerData.mySelfData.attackId;
			if(attackerId == myId || targetId == myId ||
				attackerId == myAttackId || targetId == myAttackId){
				if(data.ContainsKey("result")){
					uesResult = new UseResult();
					uesResult.parse((JsonObject)data["result"]);
					string msg = uesResult.useResultMsg.perform;
					LogManager.debug("绝招消息："+msg);
					bool performed = uesResult.result == 24 || uesResult.result == 1 || uesResult.result == 2 || uesResult.result == 43 || uesResult.result == 10;
					// Combat text needs a non-empty perform text; an error code is shown even
					// without one, from ErrorData.
					if((msg!=string.Empty&&msg!=null) || !performed){
						if(performed){
							// The room lookup may not contain the local player, so an attacker or
							// target whose id is the local entity id falls back to mySelfData.
							FightEntity fEntity = DataCache.roomData.roomDetailData.getFightEntityData(attackerId,true);
							FightEntity tEntity = DataCache.roomData.roomDetailData.getFightEntityData(targetId,true);
							if(fEntity == null && attackerId == myId){
								fEntity = DataCache.playerData.mySelfData;
							}
							if(tEntity == null && targetId == myId){
								tEntity = DataCache.playerData.mySelfData;
							}
							if(fEntity != null){
								// The local player is named 你 and anyone else by kindName. $N and
								// $n are attacker and target, $W and $w are their weapons, and
								// Replace is case-sensitive, so the pairs do not clash.
								string fighterName = (fEntity != DataCache.playerData.mySelfData) && fEntity != null?fEntity.kindName:"你";
								string targetName = (tEntity != DataCache.playerData.mySelfData) && tEntity != null?tEntity.kindName:"你";
								msg = msg.Replace("$N",fighterName);
								msg = msg.Replace("$n",targetName);
								EquipmentData fWeaponData = CombatText.getWeaponsData(fEntity);
								EquipmentData tWeaponData = CombatText.getWeaponsData(tEntity);
								if(tWeaponData!=null){
									msg = msg.Replace("$w",CombatText.getQualityColor(tWeaponData.color)+tWeaponData.name+"[-]");
								}
								if(fWeaponData!=null){
									msg = msg.Replace("$W",CombatText.getQualityColor(fWeaponData.color)+fWeaponData.name+"[-]");
								}
								// Experience is appended only when exp is non-empty, together with
								// skillPoint, which prints as nothing when null.
								if(uesResult.useResultMsg.exp != string.Empty && uesResult.useResultMsg.exp != null){
									msg = msg+"[ffff00]获得经验："+uesResult.useResultMsg.exp+"，获得潜能:"+uesResult.useResultMsg.skillPoint+"[-]";
								}
								// $l is replaced only when the target's entity type maps to a
								// non-empty site; otherwise the placeholder stays in the text.
								string attackSite = tEntity != null ? CombatText.getAttackSite(tEntity.entityType) : string.Empty;
								if(attackSite != string.Empty){
									msg = msg.Replace("$l",attackSite);
								}
								MessageManager.dispatch("MainScene.OpenInfoMsgPanel",new object[]{msg,false,false,string.Empty});
								// weaponType starts as the attacker's weapon type, and a perform
								// id can override it. A weapon skill with its own weapon uses that
								// weapon, the force, dodge and unarmed kinds map to Buff, Dodge
								// and Fist, and any other kind keeps the weapon type.
								string weaponType = string.Empty;
								if(fWeaponData!=null){
									weaponType = fWeaponData.weaponType;
								}
								string skillKindName = string.Empty;
								if(performId!=0){
									FightSkillData uSkill = DataCache.performList.getUniqueSkill(System.Convert.ToInt32(performId));
									skillKindName = uSkill.name;
									if(uSkill.kind == "weapon"){
										if(uSkill.weapon!=string.Empty){
											weaponType = uSkill.weapon;
										}
									}else if(uSkill.kind == "force"){
										weaponType = "Buff";
									}else if(uSkill.kind == "dodge"){
										weaponType = "Dodge";
									}else if(uSkill.kind == "unarmed"){
										weaponType = "Fist";
									}
								}
								SoundCall.playSound("UniqueSkill");
								MessageManager.dispatch("MainScene.FightCastSkill",new object[]{weaponType,fEntity,performId,skillKindName,uesResult.result});
								resultMsg(fEntity,tEntity,uesResult.result);
							}
						}else{
							// The server's perform text is preferred to the ErrorData lookup, and
							// an empty lookup shows nothing.
							string errorMsg;
							if(msg != string.Empty && msg != null) errorMsg = msg;
							else errorMsg = ErrorData.getErrorString(uesResult.result);
							if(errorMsg != string.Empty){
								MessageManager.dispatch("MainScene.PopupsMsg",new object[]{errorMsg});
							}
						}
					}
				} 
			}
		}
		/// <summary>
		/// Needs both entities; codes 2, 10 and 43 each get a fixed line, and other codes add
		/// nothing. Example: code 43 with the local player attacking gives the laughing line, with
		/// $N replaced by 你 inside the name markup and the whole line wrapped in outer markup.
		/// </summary>
		private void resultMsg(FightEntity fEntity,FightEntity tEntity,int result){
			if(fEntity != null && tEntity != null){
				string resultMessage = string.Empty;
				if(resultMessage == string.Empty || resultMessage == null){
					if(result == 2){
						resultMessage = tEntity.kindName+"「啪」地一声倒在地上，嘴角溢出几丝鲜血，痛苦的挣扎了几下就死了。"+
							"\n$n被$N杀死了。";
					}else if(result == 10){
						resultMessage = "[ff7f50]"+tEntity.kindName+"脚下一个不稳，跌在地上一动也不动了,就此昏了过去。[-]\n$n被$N击晕了。";
					}else if(result == 43){
						resultMessage = "$N哈哈大笑，说道：承让了。";
					}
				}
				if(resultMessage!=string.Empty){
					string fighterName = (fEntity != DataCache.playerData.mySelfData) && fEntity != null?fEntity.kindName:"你";
					string targetName = (tEntity != DataCache.playerData.mySelfData) && tEntity != null?tEntity.kindName:"你";
					resultMessage = resultMessage.Replace("$N","[ff9900]"+fighterName+"[-]");
					resultMessage = resultMessage.Replace("$n","[ff9900]"+targetName+"[-]");
					resultMessage = "[ff0000]"+resultMessage+"[-]";
					MessageManager.dispatch("MainScene.OpenInfoMsgPanel",new object[]{resultMessage,false,false,string.Empty});
				}
			}
		}
	}
	public class UseResult
	{
		public int result;
		public int damage;
		public int npUse;
		public int recover;
		/// <summary>
		/// useResultMsg exists from construction, so it is never null, but its strings stay null
		/// when the msg block or its keys are missing, hence the null checks on perform and exp.
		/// </summary>
		public UseResultMsg useResultMsg = new UseResultMsg();
		public UseResult ()
		{
		}
		public void parse(JsonObject data){
			if(data.ContainsKey("result")){
				result = System.Convert.ToInt32(data["result"]);
			}	
			if(data.ContainsKey("damage")){
				damage = System.Convert.ToInt32(data["damage"]);
			}	
			if(data.ContainsKey("npUse")){
				npUse = System.Convert.ToInt32(data["npUse"]);
			}	
			if(data.ContainsKey("recover")){
				recover = System.Convert.ToInt32(data["recover"]);
			}
			if(data.ContainsKey("msg")){
				useResultMsg.parse((JsonObject)data["msg"]);
			}
		}
	}
	public class UseResultMsg
	{
		public string exp;
		public string skillPoint;
		public string perform;
		
		public UseResultMsg ()
		{
		}
		public void parse(JsonObject data){
			if(data.ContainsKey("exp")){
				exp = System.Convert.ToString(data["exp"]);
			}		
			if(data.ContainsKey("skillPoint")){
				skillPoint = System.Convert.ToString(data["skillPoint"]);
			}
			if(data.ContainsKey("perform")){
				perform = System.Convert.ToString(data["perform"]);
			}	
		}
	}
}
