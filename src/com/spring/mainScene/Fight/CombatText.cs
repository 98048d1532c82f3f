/*
 * Builds the colored battle-log text for one attack, plus the health and fatigue remarks about a
 * fighter. getCombatString first picks a move line from the shared ActionStringList in DataCache.
 * For a basic attack the line is random by attacker kind and weapon; for a skill it comes from
 * that skill's own set. It then adds a result line chosen by the attack result and by damage as a
 * percentage of the target's max HP. Last, it fills the placeholders $l, $N, $n, $w and $W with a
 * random body part, the two names and the weapon names. ActionStringList holds built-in phrase
 * sets filled by init and per-skill sets filled by parse; ActionString and SkillActionObject hand
 * out ActionObject entries from them.
 */
using UnityEngine;
using System.Collections.Generic;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Fight
{
	public class CombatText 
	{
		
		static Dictionary<string,int> combatResultDict;
		static Dictionary<string,int> bloodDict;

		/// <summary>
		/// Body-part pools for $l, one list per target kind; getAttackSite draws one entry
		/// uniformly from the list chosen for the target.
		/// </summary>
		static List<string> humanPartsList=new List<string>(){"头部","颈部","胸口","后心","左肩","右肩","左臂","右臂","左手","右手","腰间","小腹","左腿","右腿","左脚","右脚","左耳","右耳","左脸","右脸","小腹"};
		static List<string> mirrorPartsList=new List<string>(){"头部","颈部","胸口","后心","左肩","右肩","左臂","右臂","左手","右手","腰间","小腹","左腿","右腿","左脚","右脚","左耳","右耳","左脸","右脸","小腹"};
		static List<string> beastPartsList=new List<string>(){"头部","颈部","前胸","脊背","前腿","后腿","尾部","小腹","左腿","右腿","左爪","右爪","左耳","右耳","爪子"};
		static List<string> animalPartsList=new List<string>(){"头部","颈部","前胸","脊背","前腿","后腿","尾部","小腹","左腿","右腿","左蹄","右蹄","左耳","右耳","蹄子"};
		static List<string> snakePartsList=new List<string>(){"头部","尾部","腹部","背部","身上"};

		//战果语句
		public static ActionStringList aStringList=new ActionStringList();

		/// <summary>
		/// Returns a move line, a newline and a result line, each wrapped in a color tag closed by
		/// [-]. For AttackResults.Null it returns only attackMsgStr in red. Any attackBonus text is
		/// appended in blue after the placeholder replacement, so placeholders inside it are not
		/// filled.
		/// </summary>
		public static string getCombatString(FightEntity aEntity,FightEntity tEntity,AttackData attackData)
		{
			EntityType entityType=aEntity.entityType;
			AttackResults attackResult=attackData.attackResults;
			EquipmentData aWeaponsData=getWeaponsData(aEntity);
			EquipmentData tWeaponsData=getWeaponsData(tEntity);
			string aWeaponsType=aWeaponsData!=null?aWeaponsData.weaponType:string.Empty;
			string tWeaponsType=tWeaponsData!=null?tWeaponsData.weaponType:string.Empty;

			string combatResultString=string.Empty;
			// The static list is refreshed from DataCache on each call, and this must happen
			// before getAttackActionStr, which reads it.
			aStringList=DataCache.actionStringList;
			ActionObject action=getAttackActionStr(entityType,attackData.skillId,aWeaponsType);//招式动作描述

			//战果语句
			string resultContent=string.Empty;
			if(attackResult==AttackResults.Damage||attackResult==AttackResults.Killed||attackResult==AttackResults.Stunned)
			{
				int aDamage=System.Math.Abs(attackData.damage);
				// Damage as a whole percentage of the target's max HP: 30 damage against 200 max
				// HP gives 15, and 25 against 300 gives 8.33, rounded to 8. Taking the absolute
				// value makes a negative damage figure count the same as a positive one.
				int ratio=System.Convert.ToInt32(((float)aDamage)/((float)tEntity.maxHp)*100);
				// The tier wording depends on action.type: with a ratio of 15 and type 刺伤, 15 is
				// not below 15, so the second tier is returned.
				resultContent=getAttackResultsString(ratio,action.type);
				if(attackData.crit==1)
				{
					// A critical hit adds the damage in a darker red tag, which ends up nested
					// inside the outer red wrap applied next.
					resultContent+="[b22222]造成-"+aDamage+"(暴击)伤害。[-]";
				}
				else
				{
					resultContent+="造成-"+aDamage+"伤害。";
				}
				resultContent="[ff0000]"+resultContent+"[-]";
			}
			else if(attackResult==AttackResults.Dodge)
			{
				// Dodge skill ids of 100 or less take a random generic line. Larger ids ask for
				// the line at that index, and getActionObject falls back to a random line when the
				// id is past the end of the list.
				if(attackData.dodgeSkillId<=100)
				{
					resultContent=aStringList.dodgeActions.getActionObject(-1).aStr;
				}
				else
				{
					resultContent=aStringList.dodgeActions.getActionObject(attackData.dodgeSkillId).aStr;
				}
				resultContent="[00ff00]"+resultContent+"[-]";
			}
			else if(attackResult==AttackResults.Parry)
			{
				// A target holding a weapon parries with lines that can name it through $w; an
				// unarmed target uses lines without a weapon.
				if(tWeaponsType!=string.Empty)
				{
					resultContent=aStringList.parryActions.getActionObject(-1).aStr;
				}
				else
				{
					resultContent=aStringList.unarmedParryActions.getActionObject(-1).aStr;
				}
				resultContent="[ffd700]"+resultContent+"[-]";
			}

			if(attackResult==AttackResults.Null)
			{
				combatResultString="[ff0000]"+attackData.attackMsgStr+"[-]";
			}
			else
			{
				// The site, names and weapons are filled in only after the move line and the
				// result line are joined, so placeholders in both parts are replaced. The Null
				// branch has no move text, and resultContent stays empty for any other unlisted
				// result.
				combatResultString="[308014]"+action.aStr+"[-]\n"+resultContent;
			}

			// One part is drawn per message, so every $l in the move and result lines names the
			// same part. Target kinds without a parts list give an empty site, and $l is then not
			// replaced.
			string site=getAttackSite(tEntity.entityType);
			if(site !=string.Empty)
			{
				combatResultString=combatResultString.Replace("$l",site);
			}
			// The local player's own entity, DataCache.playerData.mySelfData, is shown as 你
			// instead of its kindName.
			string aName=aEntity!=DataCache.playerData.mySelfData?aEntity.kindName:"你";
			string tName=tEntity!=DataCache.playerData.mySelfData?tEntity.kindName:"你";
			// $N and $n differ only by case and Replace is case-sensitive, so the attacker and
			// target names never overwrite each other.
			combatResultString=combatResultString.Replace("$N","[ff9900]"+aName+"[-]");
			combatResultString=combatResultString.Replace("$n","[ff9900]"+tName+"[-]");
			if(tWeaponsData!=null)
				combatResultString=combatResultString.Replace("$w",getQualityColor(tWeaponsData.color)+tWeaponsData.name+"[-]");
			if(aWeaponsData!=null)
				combatResultString=combatResultString.Replace("$W",getQualityColor(aWeaponsData.color)+aWeaponsData.name+"[-]");

			if(attackData.attackBonus!=string.Empty)
			{
				combatResultString+="[1e90ff]"+attackData.attackBonus+"[-]";
			}

			return combatResultString;
		}

		/// <summary>
		/// Picks a random body part for the target's kind; kinds with no case here keep the empty
		/// list and give string.Empty.
		/// </summary>
		public static string getAttackSite(EntityType entityType)
		{
			string site=string.Empty;

			List<string> _partsList=new List<string>();
			switch (entityType)
			{
			    case EntityType.Beast:
				_partsList=beastPartsList;
				break;
			    case EntityType.Animal:
				_partsList=animalPartsList;
				break;
			    case EntityType.Humanity:
				_partsList=humanPartsList;
				break;
			    case EntityType.Bird:
				_partsList=animalPartsList;
				break;
			    case EntityType.Madman:
				_partsList=humanPartsList;
				break;
			    case EntityType.Snake:
				_partsList=snakePartsList;
				break;
			    case EntityType.Mirror:
				_partsList=mirrorPartsList;
				break;
			}
			if(_partsList.Count>0)
			{
				// Unity's integer Random.Range excludes the upper bound, so the index stays within
				// 0..Count-1; with the 5 snake parts it is 0 to 4.
				int rad=Random.Range(0,_partsList.Count);
				site=_partsList[rad];
			}

			return site;
		}

		/**生命值状况 评论*/
		public static string getBloodStatsString(int ratio,FightEntity tEntity)
		{
			string aStr=string.Empty;
			string nameStr=tEntity!=DataCache.playerData.mySelfData?tEntity.kindName:"你";
			// ratio is a percentage of remaining health. The checks run from highest down and the
			// first match wins, so 96 gives the >95 remark, and 5 or less, negatives included,
			// gives the last one.
			if(ratio>=100)
			{
				aStr=	"[32cd32]看起来气血充盈，并没有受伤。[-]";
			}
			else if(ratio>95)
			{
				aStr="[32cd32]似乎受了点轻伤，不过光从外表看不大出来。[-]";
			}
			else if(ratio>90)
			{
				aStr="[008000]看起来可能受了点轻伤。[-]";
			}
			else if(ratio>80)
			{
				aStr="[008000]受了几处伤，不过似乎并不碍事。[-]";
			}
			else if(ratio>60)
			{
				aStr="[ffd700]受伤不轻，看起来状况并不太好。[-]";
			}
			else if(ratio>40)
			{
				aStr="[ffd700]气息粗重，动作开始散乱，看来所受的伤着实不轻。[-]";
			}
			else if(ratio>30)
			{
				aStr="[ff0000]已经伤痕累累，正在勉力支撑着不倒下去。[-]";
			}
			else if(ratio>20)
			{
				aStr="[ff0000]受了相当重的伤，只怕会有生命危险。[-]";
			}
			else if(ratio>10)
			{
				aStr="[ff0000]伤重之下已经难以支撑，眼看就要倒在地上。[-]";
			}
			else if(ratio>5)
			{
				aStr="[800000]受伤过重，已经奄奄一息，命在旦夕了。[-]";
			}
			else
			{
				aStr="[800000]受伤过重，已经有如风中残烛，随时都可能断气。[-]";
			}
			aStr="[ffff00]"+nameStr+"[-]"+aStr;
			return aStr;
		}

		/**疲劳状况 评论*/
		public static string getStrengthStatsString(int ratio,FightEntity tEntity)
		{
			string aStr=string.Empty;
			// Unlike getBloodStatsString, the local player is not shown as 你 here; the name is
			// always kindName.
			string nameStr=tEntity.kindName;
			// Same descending thresholds as the health remarks, but the lowest remark covers every
			// ratio of 10 or less.
			if(ratio>=100)
			{
				aStr=	"[32cd32]看起来充满活力，一点也不累。[-]";
			}
			else if(ratio>95)
			{
				aStr="[32cd32]似乎有些疲惫，但是仍然十分有活力。[-]";
			}
			else if(ratio>90)
			{
				aStr="[008000]看起来可能有些累了。[-]";
			}
			else if(ratio>80)
			{
				aStr="[ffd700]动作似乎开始有点不太灵光，但是仍然有条不紊。[-]";
			}
			else if(ratio>60)
			{
				aStr="[ffd700]气喘嘘嘘，看起来状况并不太好。[-]";
			}
			else if(ratio>40)
			{
				aStr="[ff0000]似乎十分疲惫，看来需要好好休息了。[-]";
			}
			else if(ratio>30)
			{
				aStr="[ff0000]已经一副头重脚轻的模样，正在勉力支撑着不倒下去。[-]";
			}
			else if(ratio>20)
			{
				aStr="[ff0000]看起来已经力不从心了。[-]";
			}
			else if(ratio>10)
			{
				aStr="[800000]摇头晃脑、歪歪斜斜地站都站不稳，眼看就要倒在地上。[-]";
			}
			else
			{
				aStr="[800000]已经陷入半昏迷状态，随时都可能摔倒晕去。[-]";
			}
			aStr="[ffff00]"+nameStr+"[-]"+aStr;
			return aStr;
		}

		/// <summary>
		/// Chooses the move line. Skill ids below 100 draw a random basic attack by attacker kind,
		/// and for humans also by weapon type. Ids from 100 up use that skill's own set when
		/// skillActionSet has it. Otherwise, and for Madman or Mirror attackers with low ids, the
		/// new ActionObject comes back with null fields; its null aStr adds nothing when
		/// concatenated.
		/// </summary>
		static ActionObject getAttackActionStr(EntityType entityType,int aSkillId,string weaponType)
		{
			ActionObject action=new ActionObject();
			if(aSkillId<100)
			{
				switch (entityType)
				{
				    case EntityType.Beast:
					action=aStringList.beastAttack.getActionObject(-1);
					break;
				    case EntityType.Animal:
					action=aStringList.animalAttack.getActionObject(-1);
					break;
				    case EntityType.Humanity:
					// Any non-empty weapon type other than sword and blade uses the generic weapon
					// lines.
					if(weaponType==string.Empty)
					{
						action=aStringList.humanEmptyHandedAttack.getActionObject(-1);
					}
					else if(weaponType=="sword")
					{
						action=aStringList.humanSwordAttack.getActionObject(-1);
					}
					else if(weaponType=="blade")
					{
						action=aStringList.humanBladeAttack.getActionObject(-1);
					}
					else
					{
						action=aStringList.humanWeaponAttack.getActionObject(-1);
					}
					break;
				    case EntityType.Bird:
					action=aStringList.animalAttack.getActionObject(-1);
					break;
				    case EntityType.Madman:

					break;
				    case EntityType.Snake:
					action=aStringList.snakeAttack.getActionObject(-1);
					break;
				    case EntityType.Mirror:
					break;
				}
			}
			else if(aStringList.skillActionSet.ContainsKey(aSkillId))
			{
				// The skill's set returns one of its stored entries at random.
				SkillActionObject sActionData=aStringList.skillActionSet[aSkillId];
				action=sActionData.getActionObject();
			}
			return action;
		}


		/**
	 * 获取本次攻击结果的描述
	 * @param damageRatio	本次攻击伤害占对方总生命值的百分比
	 * @param type			伤害类型
	 * @return				本次攻击结果的描述字符串
	 */
		static string getAttackResultsString(int damageRatio,string type)
		{
			// A zero or negative ratio gives the no-damage line for every type.
			if (damageRatio <= 0)
			{
				return "结果对$n没有造成任何伤害。";
			}
			// Each case returns the first tier whose bound the ratio is below, and the final
			// return covers everything above. Types not listed, including a null type, use
			// default.
			switch (type)
			{
				case "擦伤":
				case "割伤":
				case "刀伤":
			if (damageRatio < 15)
			{
				return "结果只是轻轻地划破$n的皮肉。";
			}
			if (damageRatio < 30)
			{
				return "结果在$n的$l划出一道细长的血痕。";
			}
			if (damageRatio < 45)
			{
				return "结果「嗤」地一声，在$n的$l划出一道伤口！";
			}
			if (damageRatio < 60)
			{
				return "结果「嗤」地一声，在$n的$l划出一道血淋淋的伤口！";
			}
			if (damageRatio < 75)
			{
				return "结果「嗤」地一声，在$n的$l划出一道又长又深的伤口，溅得$N满脸鲜血！";
			}
			return "结果只听见$n一声惨嚎，$W已在$n的$l划出一道深及见骨的可怕伤口！！";
				
				case "刺伤":
				case "剑伤":
			if (damageRatio < 15)
			{
				return "结果只是轻轻地刺破$n的皮肉。";
			}
			if (damageRatio < 30)
			{
				return "结果在$n的$l刺出一个创口。";
			}
			if (damageRatio < 45)
			{
				return "结果「噗」地一声刺入了$n的$l寸许！";
			}
			if (damageRatio < 60)
			{
				return "结果「噗」地一声刺进$n的$l，使$n不由自主地退了几步！";
			}
			if (damageRatio < 75)
			{
				return "结果「噗嗤」地一声，$W刺进了$n的$l，殷红的鲜血随即喷了出来！";
			}
			return "结果只听见$n一声惨嚎，$W已在$n的$l对穿而出，鲜血溅得满地！！";


				case "瘀伤":
				case "击伤":
			// Blunt and internal types step by 8 percent, so a 20 percent hit lands in the third
			// tier (below 24) instead of the second, as it would with the 15-step types.
			if (damageRatio < 8)
			{
				return "结果只是轻轻地碰到$n，比拍苍蝇稍微重了点。";
			}
			if (damageRatio < 16)
			{
				return "结果在$n的$l造成一处瘀青。";
			}
			if (damageRatio < 24)
			{
				return "结果一击命中，$n的伤处登时肿了一块老高！";
			}
			if (damageRatio < 32)
			{
				return "结果一击命中，$n闷哼了一声显然吃了不小的亏！";
			}
			if (damageRatio < 40)
			{
				return "结果「砰」地一声，$n退了两步！";
			}
			if (damageRatio < 48)
			{
				return "结果这一下「砰」地一声打得$n连退了好几步，差一点摔倒！";
			}
			if (damageRatio < 56)
			{
				return "结果重重地击中，$n「哇」地一声吐出一口鲜血！";
			}
			if (damageRatio < 62)
			{
				return "结果只听见「砰」地一声巨响，$n像一捆稻草般飞了出去！！";
			}
			return "只听见$n一声惨叫，整个身体象断了线的风筝一样飞了出去！！";

				case "内伤":
					if (damageRatio < 8)
					{
						return "结果只是把$n打得退了半步，毫发无损。";
					}
					if (damageRatio < 16)
					{
						return "结果$n痛哼一声，在$n的$l造成一处瘀伤。";
					}
					if (damageRatio < 24)
					{
						return "结果一击命中，把$n打得痛得弯下腰去！";
					}
					if (damageRatio < 32)
					{
						return "结果$n闷哼了一声，脸上一阵青一阵白，显然受了点内伤！";
					}
					if (damageRatio < 40)
					{
						return "结果$n脸色一下变得惨白，昏昏沉沉接连退了好几步！";
					}
					if (damageRatio < 48)
					{
						return "结果重重地击中，$n「哇」地一声吐出一口鲜血！";
					}
					if (damageRatio < 56)
					{
						return "结果「轰」地一声，$n全身气血倒流，口中鲜血狂喷而出！";
					}
					return "结果只听见几声喀喀轻62响，$n一声惨叫，像滩软泥般塌了下去！！";


				case "震伤":
			if (damageRatio < 15)
			{
				return "结果$n受到$N的劲力一震，闷哼一声。";
			}
			if (damageRatio < 30)
			{
				return "结果$n被$N以劲力一震，「嘿」地一声退了两步。";
			}
			if (damageRatio < 45)
			{
				return "结果$n被$N以劲力一震，有如受到一记重锤，连退了五六步！";
			}
			if (damageRatio < 60)
			{
				return "结果$N的劲力一下震得$n连退了好几步，差一点摔倒！";
			}
			if (damageRatio < 75)
			{
				return "结果$n被$N的劲力震得全身气血倒流，口中鲜血狂喷而出！";
			}
			return "结果$n被$N的劲力震得眼前一黑，内脏碎裂，身子凭空飞了出去！！";

				case "拉伤":
			if (damageRatio < 15)
			{
				return "结果只是轻轻地划过了$n的$l。";
			}
			if (damageRatio < 30)
			{
				return "结果在$n的$l抽出一道细长的血印。";
			}
			if (damageRatio < 45)
			{
				return "结果「啪」地一声$W将$n$l的皮肤扯开，形成一道尺许长的伤口！";
			}
			if (damageRatio < 60)
			{
				return "只听$n「啊」地一声吐出一口鲜血，原来$n手臂内的骨头已经被$W的劲力抽裂！";
			}
			if (damageRatio < 75)
			{
				return "结果随着「咔」地一声，$W已将$n$l处的骨头硬生生地抽断，断骨从肉里冒了出来！";
			}
			return "结果$n一声惨嚎，$W已从$n的$l处撕下了一大片血淋淋的皮肉，鲜血溅得满地！！";

				case "砸伤":
				case "挫伤":
			if (damageRatio < 15)
			{
				return "结果只是轻轻地碰撞到了$n一下，没有造成什么伤害。";
			}
			if (damageRatio < 30)
			{
				return "结果$W只将$n的身体砸出一块瘀红。";
			}
			if (damageRatio < 45)
			{
				return "结果「啪」地一声，$W打中$n的$l，登时肿了一块老高！";
			}
			if (damageRatio < 60)
			{
				return "结果$W重重得击中$n的$l，打得$n倒退数步，「哇」地吐出一大口鲜血！";
			}
			if (damageRatio < 75)
			{
				return "结果只听见「硼」地一声巨响，$W打在$n身上，将$n像一捆稻草般击飞出去！";
			}
			return "结果$W一下打在$n的身上，几声骨碎声中，$n象散了架似的瘫了下去！！";

				case "抓伤":
			if (damageRatio < 8)
			{
				return "结果只是在$n胳膊处轻轻刮过，没有什么伤害。";
			}
			if (damageRatio < 16)
			{
				return "结果$n皱了皱眉，$n的$l已经被拉出了一道浅浅的血痕。";
			}
			if (damageRatio < 24)
			{
				return "结果拉下来$n手臂的一点皮肉，疼得$n「哇哇」怪叫了起来！";
			}
			if (damageRatio < 32)
			{
				return "结果「唰」地一声，$n的$l上顿时被抓出五道血痕，鲜血流了出来！";
			}
			if (damageRatio < 40)
			{
				return "结果$n疼得大叫一声，$n的$l上被抓出了几道深深的血沟，鲜血直流！";
			}
			if (damageRatio < 48)
			{
				return "结果只听见$n一声惨嚎，$N的手爪已在$n的$l处刺出了五个血肉模糊的窟窿！";
			}
			if (damageRatio < 56)
			{
				return "结果「啊」地一声惨叫，$n身上$l处被$N抓下了一大片皮肉，鲜血横飞满地！！";
			}
			return "结果$n一声凄惨的嘶叫，$l处被连皮带肉扯下一大块，露出了白森森的骨头！！";
				
				case "摔伤":
				case "撞伤":
			if (damageRatio < 15)
			{
				return "结果$n脚下不稳，在地上擦破了点儿皮。";
			}
			if (damageRatio < 30)
			{
				return "结果「啪」地一声，$n在地上摔了个屁礅。";
			}
			if (damageRatio < 45)
			{
				return "结果$n一不小心，被$N重重摔倒在地！";
			}
			if (damageRatio < 60)
			{
				return "结果$n被一下摔倒在地，「噗地」一声喷出了一大口鲜血！";
			}
			if (damageRatio < 75)
			{
				return "结果被$N这一下摔在地上，骨头「卡嚓」一声断了！";
			}
			return "结果只听见$n一声惨嚎，被$N摔得血肉横飞，惨不忍睹！！";
				// The generic wording uses the same 8-percent steps, with one more tier below 64.
				default:
					if (damageRatio < 8)
					{
						return "结果对$n只是勉强造成一处轻微伤害！";
					}
					if (damageRatio < 16)
					{
						return "结果对$n造成轻微的伤害！";
					}
					if (damageRatio < 24)
					{
						return "结果对$n造成一处伤害！";
					}
					if (damageRatio < 32)
					{
						return "结果对$n造成一处严重伤害！";
					}
					if (damageRatio < 40)
					{
						return "结果对$n造成一处颇为严重的伤害！";
					}
					if (damageRatio < 48)
					{
						return "结果对$n造成一处相当严重的伤害！";
					}
					if (damageRatio < 56)
					{
						return "结果对$n造成一处十分严重的伤害！";
					}
					if (damageRatio < 64)
					{
						return "结果对$n造成一处极其严重的伤害！";
					}
					return "结果对$n造成非常可怕的严重伤害！";
			}
		}

		//得到战斗者身上使用的武器数据
public static EquipmentData getWeaponsData(EntityBase entity)
{
    // A player's weapon is resolved through their equipment slots when present, otherwise taken
    // from their stored eqData. Monsters carry their weapon directly. Any other entity gets null,
    // which getCombatString treats as unarmed.
    EquipmentData equipmentData = null;

    if (entity is PlayerData)
    {
        var playerData = entity as PlayerData;
        if (playerData.equipments != null)
        {
            long weaponId = playerData.equipments.weapon;
            // Weapon ids above 5000 are resolved through getEquip to a kindId before the
            // equipment lookup. Ids of 5000 or below are looked up directly.
            if (weaponId > 5000)
            {
                weaponId = playerData.getEquip(weaponId).kindId;
            }
            equipmentData = DataCache.equipmentList.getEqData(weaponId);
        }
        else
        {
            equipmentData = playerData.eqData;
        }
    }
    else if (entity is Monster)
    {
        var monsterData = entity as Monster;
        if (monsterData.weapon != null)
        {
            equipmentData = monsterData.weapon;
        }
    }

    return equipmentData;
}

/// <summary>
/// Maps an item quality name to a color tag; unknown names, and null, fall to the white default.
/// </summary>
public static string getQualityColor(string str)
{
    string colorStr;
    switch (str)
    {
        case "white":
            colorStr = "[ffffff]";
            break;
        case "green":
            colorStr = "[00ff00]";
            break;
        case "blue":
            colorStr = "[0000ff]";
            break;
        case "purple":
            colorStr = "[a020f0]";
            break;
        case "orange":
            colorStr = "[ff6103]";
            break;
        default:
            colorStr = "[ffffff]";
            break;
    }
    return colorStr;
}

	}

	//动作 描述集
	public class ActionStringList:DataBase
	{
		/// <summary>
		/// Basic human attack sets keyed by weapon: empty-handed, sword, blade and other weapons.
		/// Within each ActionString the lists line up by index.
		/// </summary>
		public ActionString humanEmptyHandedAttack=new ActionString();//空手
		public ActionString humanSwordAttack=new ActionString();//剑
		public ActionString humanBladeAttack=new ActionString();//刀
		public ActionString humanWeaponAttack=new ActionString();//钝器
		public ActionString animalAttack=new ActionString();
		public ActionString beastAttack=new ActionString();
		public ActionString snakeAttack=new ActionString();

		/// <summary>
		/// Per-skill move sets keyed by skill id and filled by parse; getAttackActionStr looks here
		/// for ids of 100 and up.
		/// </summary>
		public Dictionary<int,SkillActionObject> skillActionSet = new Dictionary<int, SkillActionObject>();

		//闪躲集
		public ActionString dodgeActions=new ActionString();
		//格档集
		public ActionString parryActions=new ActionString();
		//徒手格档集
		public ActionString unarmedParryActions=new ActionString();

		public ActionStringList()
		{
		}
		/// <summary>
		/// Fills the built-in phrase sets. Where hurtType or skillName has fewer entries than
		/// actionStr, getActionObject uses their first entry for every line; for example, every
		/// dodge line gets type 防御.
		/// </summary>
		public void init()
		{
			humanEmptyHandedAttack.actionStr=new List<string>(){"$N挥拳攻击$n的$l","$N往$n的$l一抓，","$N胡乱地往$n狠狠地踢了一脚，","$N提起拳头往$n猛地捶去，","$N对准$n的$l用力挥出一拳，"};
			humanEmptyHandedAttack.hurtType=new List<string>(){"瘀伤","抓伤","震伤","瘀伤","击伤"};
			humanEmptyHandedAttack.skillName=new List<string>(){"普通攻击"};
			
			humanSwordAttack.actionStr=new List<string>(){"$N挥起$W刺向$n，","$N对准$n用力挥出一招，"};
			humanSwordAttack.hurtType=new List<string>(){"刺伤","砍伤"};
			humanSwordAttack.skillName=new List<string>(){"普通攻击"};
			
			humanBladeAttack.actionStr=new List<string>(){"$N举起$W砍向$n，","$N对准$n用力挥出一招，"};
			humanBladeAttack.hurtType=new List<string>(){"砍伤","砍伤"};
			humanBladeAttack.skillName=new List<string>(){"普通攻击"};
			
			humanWeaponAttack.actionStr=new List<string>(){"$N举起$W向$n一顿乱舞，","$N拿起$W对准$n用力一击，"};
			humanWeaponAttack.hurtType=new List<string>(){"瘀伤","击伤"};
			humanWeaponAttack.skillName=new List<string>(){"普通攻击"};
			
			animalAttack.actionStr=new List<string>(){"$N张开口向$n咬过来，","$N往$n$l猛地一抓，","$N抬起腿往$n的$l狠狠地蹬了过去，"};
			animalAttack.hurtType=new List<string>(){"咬伤","抓伤","击伤"};
			animalAttack.skillName=new List<string>(){"普通攻击"};
			
			beastAttack.actionStr=new List<string>(){"$N张开血盆大口向$n咬过来，","$N往$n的$l猛地一抓，","$N抬起腿往$n的$l狠狠地蹬了过去，"};
			beastAttack.hurtType=new List<string>(){"咬伤","抓伤","击伤"};
			beastAttack.skillName=new List<string>(){"普通攻击"};
			
			snakeAttack.actionStr=new List<string>(){"$N张开大口向$n咬过来，","$N快速朝$n的$l猛地一咬，"};
			snakeAttack.hurtType=new List<string>(){"咬伤","咬伤"};
			snakeAttack.skillName=new List<string>(){"普通攻击"};
			
			dodgeActions.actionStr=new List<string>(){"但是和$n$l偏了几寸。","但是被$n机灵地躲开了。","但是$n身子一侧，闪了开去。","但是被$n及时避开。","但是$n已有准备，不慌不忙的躲开。"};
			dodgeActions.hurtType=new List<string>(){"防御"};
			dodgeActions.skillName=new List<string>(){"躲闪"};
			
			parryActions.actionStr=new List<string>(){"只听见「锵」一声，被$n用$w格开了。","结果「当」地一声被$n挡开了。","但是被$n用手中$w架开了。","但是$n身子一侧，用手中$w格开了。"};
			parryActions.hurtType=new List<string>(){"防御"};
			parryActions.skillName=new List<string>(){"招架"};
			
			unarmedParryActions.actionStr=new List<string>(){"但是被$n格开了。","结果被$n挡开了。"};
			unarmedParryActions.hurtType=new List<string>(){"防御"};
			unarmedParryActions.skillName=new List<string>(){"格挡"};
		}
		/// <summary>
		/// Reads one JSON object whose keys are skill ids written as decimal text. Only ids found
		/// in DataCache.skillList.fightSkillList are read, so that list must be loaded first; other
		/// keys are ignored.
		/// </summary>
		public void parse(SimpleJson.JsonObject data)
		{
			List<FightSkillData> skillList = DataCache.skillList.fightSkillList;
			for(int i = 0 , length = skillList.Count; i < length; ++i)
			{
				int skillID = skillList[i].id;
				string key = System.Convert.ToString(skillID);
				if(data.ContainsKey(key))
				{
					SkillActionObject sao = new SkillActionObject();
					sao.parse((SimpleJson.JsonObject)data[key]);
					// Parsing again replaces an existing set instead of adding the key a second
					// time, which Dictionary.Add would reject.
					if(skillActionSet.ContainsKey(skillID))
					{
						skillActionSet[skillID] = sao;
					}
					else
					{
						skillActionSet.Add(skillID,sao);
					}
				}
			}
		}
		
	}
	//一种动作类型 的集合ActionObject
	public class ActionString
	{
		public List<string> actionStr=new List<string>();
		public List<string> hurtType=new List<string>();
		public List<string> skillName=new List<string>();
		
		public ActionString()
		{
		}
		/// <summary>
		/// An index that is negative, or at or past the end, picks a random entry, so -1 is the
		/// usual way to ask for a random line. The type and name come from the same index only when
		/// their lists are at least as long as actionStr.
		/// </summary>
		public ActionObject getActionObject(int index)
		{
			ActionObject action=new ActionObject();
			
			int total=actionStr.Count;
			int rad=index;
			if(index<0||index>=total)
			{
				rad=Random.Range(0,total);
			}
			
			action.aStr=actionStr[rad];
			if(hurtType.Count<total)
			{
				action.type=hurtType[0];
			}
			else
			{
				action.type=hurtType[rad];
			}
			if(skillName.Count<total)
			{
				action.name=skillName[0];
			}
			else
			{
				action.name=skillName[rad];
			}
			return action;
		}
	}

	/// <summary>
	/// One skill's move lines as read from JSON, handed out at random by getActionObject.
	/// </summary>
	public class SkillActionObject
	{
		public int skillId;
		public string menpaiName;
		public string skillName;

		public List<ActionObject> actionList = new List<ActionObject>();

		public SkillActionObject()
		{

		}

		public void parse(SimpleJson.JsonObject data)
		{
			if(data.ContainsKey("id"))
			{
				skillId = System.Convert.ToInt32(data["id"]);
			}
			if(data.ContainsKey("name"))
			{
				skillName = System.Convert.ToString(data["name"]);
			}
			if(data.ContainsKey("menpai"))
			{
				menpaiName = System.Convert.ToString(data["menpai"]);
			}
			// A present list key starts a fresh list, so parsing again does not keep earlier
			// entries.
			if(data.ContainsKey("list"))
			{
				actionList = new List<ActionObject>();
				List<object> temp = com.spring.jsgs.domain.JsonTransform.josnToArray((SimpleJson.JsonObject)data["list"]);
				for(int i=0;i<temp.Count;i++)
				{
					ActionObject action=new ActionObject();
					action.parse((SimpleJson.JsonObject)temp[i]);

					string tempstr=action.aStr;
					// Wraps the first 「…」 span in a cyan tag. For 使出「A」 the tag goes before 「, and
					// [-] goes right after 」, which is searched for again after the insert so the
					// shifted position is used. Text with no 「, or with 「 at position 0, is left
					// unchanged.
					int startIndex=tempstr.IndexOf("「");
					if(startIndex>0)
					{
						tempstr=tempstr.Insert(startIndex,"[00ffff]");
						int endIndex=tempstr.IndexOf("」")+1;
						tempstr=tempstr.Insert(endIndex,"[-]");
					}
					action.aStr = tempstr;

					actionList.Add(action);
				}
			}
		}

		/// <summary>
		/// Returns the stored entry itself, not a copy, so changing the result changes the skill's
		/// set.
		/// </summary>
		public ActionObject getActionObject()
		{
			ActionObject action=new ActionObject();
			int total = actionList.Count;
			int rad = Random.Range(0,total);
			action = actionList[rad];
			return action;
		}
	}
	//是伤害类型和伤害动作的类型
	//伤害类型type：玩家打怪 打玩家"擦伤","刀伤","剑伤","击伤","抓伤","拉伤","挫伤","砸伤","震伤","内伤"
	//伤害动作 aStr：$N造$n的$l送去全身真气、经脉逆转寸断，震得$n身子微微颤栗，昏慢不醒！
	public class ActionObject
	{
		/// <summary>
		/// aStr is the text with placeholders, type is the damage type that selects the result
		/// wording in getAttackResultsString, and name is the skill name.
		/// </summary>
		public string aStr;
		public string type;
		public string name;

		public ActionObject()
		{

		}
		/// <summary>
		/// Fields whose JSON key is absent keep their current value, which is null for a new
		/// object.
		/// </summary>
		public void parse(SimpleJson.JsonObject data)
		{
			if(data.ContainsKey("skill_name"))
			{
				name = System.Convert.ToString(data["skill_name"]);
			}
			if(data.ContainsKey("damage_type"))
			{
				type = System.Convert.ToString(data["damage_type"]);
			}
			if(data.ContainsKey("action"))
			{
				aStr = System.Convert.ToString(data["action"]);
			}
		}
	}


}
