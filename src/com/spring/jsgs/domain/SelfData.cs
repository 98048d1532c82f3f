/*
 * Client-side model classes that turn server JSON (SimpleJson JsonObject values) into typed
 * records for equipment, fight skills, special moves, items, sects, members, rankings, friends and
 * chat text. Each list class parses a JsonObject into new record objects and, for those derived
 * from DataBase, usually ends by calling the inherited dispath(). Lookups are linear scans that
 * return the first record with a matching id, or null. FightSkillData.parse resolves its perform
 * ids through DataCache.performList, so special moves must be parsed before fight skills for those
 * links to fill. ErrorData must have init() called before getErrorString returns anything but an
 * empty string.
 */
using System;
using System.Collections.Generic;
using garnotix.units;
using com.spring.jsgs.units;
using com.spring.jsgs.socket;
using SimpleJson;
using UnityEngine;
namespace com.spring.jsgs.domain
{
	/// <summary>
	/// Adds combat values to EntityBase; parseRoomPush below fetches these by id and reads kindName
	/// from them when naming the attacker and target.
	/// </summary>
	public class FightEntity : EntityBase
	{

		//实体状态
		public EntityStatus entityStatus;
		//血值
		public long hp;
		//内力
		public long np;
		//最大血值
		public long maxHp;
		//最大内力
		public long maxNp;
		//当前使用的战斗技能ID
		public long attackId;
		
		
	}
	
	//装备表
	public class EquipmentList : DataBase
	{
		/// <summary>
		/// Stays null until parse runs, so getEqData throws a NullReferenceException if it is
		/// called first.
		/// </summary>
		public List<EquipmentData> equipmentList;
		
		public EquipmentList()
		{
		}
		
		/// <summary>
		/// Reads the values by position from 0 to Count-1, not by key, and casts each one to
		/// JsonObject, so any entry that is not an object throws InvalidCastException. Each call
		/// builds a new list, so records from an earlier parse are dropped.
		/// </summary>
		public void parse(JsonObject jd)
		{
			equipmentList = new List<EquipmentData>();
			for(int i = 0; i < jd.Count; i ++)
			{
				EquipmentData data = new EquipmentData();
				data.parse((JsonObject)jd[i]);
				equipmentList.Add(data);
			}
			dispath();
		}
		
		/// <summary>
		/// Linear scan that stops at the first record whose id matches; it returns null when none
		/// match.
		/// </summary>
		public EquipmentData getEqData(long id)
		{
			EquipmentData eData = null;
			for(int i = 0, j = equipmentList.Count; i < j; i++)
			{
				if (id == equipmentList[i].id)
				{
					eData = equipmentList[i] ;
					break;
				}
			}
			
			return eData;
		}
		
	}
	
	//装备属性类
	public class PropertyData
	{
		//攻击力
		public int attack;
		//破防
		public int performDefence;
		//防御力
		public int defence;
		
		
		public PropertyData()
		{
		}
		/// <summary>
		/// A key that is absent leaves its field unchanged, so fields keep their default of 0 or
		/// their value from a previous parse.
		/// </summary>
		public void parse(JsonObject data)
		{
			if(data.ContainsKey("attack"))
			{
				attack = Convert.ToInt32(data["attack"]);
			}
			if(data.ContainsKey("performDefence"))
			{
				performDefence = Convert.ToInt32(data["performDefence"]);
			}
			if(data.ContainsKey("defence"))
			{
				defence = Convert.ToInt32(data["defence"]);
			}
		}
	}
	//装备单个数据
	public class EquipmentData
	{
		//装备id
		public long id;
		//装备名称
		public string name;
		//英文名称
		public string englishName;
		//装备类型
		public string kind;
		//武器类型
		public string weaponType;
		//属性
		public string property;
		//银两
		public long silver;
		//黄金
		public long gold;
		//单位
		public string unit;
		//需要英雄等级
		public int heroLevel;
		//颜色
		public string color;
		//描述
		public string desc;
		
		public EquipmentData()
		{
		}
		
		/// <summary>
		/// Each field is set only when its key is present; Convert turns a JSON null into 0 for
		/// numbers or an empty string for text.
		/// </summary>
		public void parse(JsonObject data)
		{
			//装备id
			if(data.ContainsKey("id"))
			{
				id = Convert.ToInt64(data["id"]);
			}
			//装备名称
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			//英文名称
			if(data.ContainsKey("englishName"))
			{
				englishName = Convert.ToString(data["englishName"]);
			}
			//装备类型
			if(data.ContainsKey("kind"))
			{
				kind = Convert.ToString(data["kind"]);
			}
			//武器类型
			if(data.ContainsKey("weaponType"))
			{
				weaponType = Convert.ToString(data["weaponType"]);
			}
			//属性
			if(data.ContainsKey("property"))
			{
				property = Convert.ToString(data["property"]);
			}
			//银两
			if(data.ContainsKey("silver") && ((data["silver"]).ToString() != System.String.Empty))
			{
				silver = Convert.ToInt64(data["silver"]);
			}
			//黄金
			if(data.ContainsKey("gold"))
			{
				gold = Convert.ToInt64(data["gold"]);
			}
			//单位
			if(data.ContainsKey("unit"))
			{
				unit = Convert.ToString(data["unit"]);
			}
			//需要英雄等级
			if(data.ContainsKey("heroLevel"))
			{
				heroLevel = Convert.ToInt32(data["heroLevel"]);
			}
			//颜色
			if(data.ContainsKey("color"))
			{
				color = Convert.ToString(data["color"]);
			}
			//描述
			if(data.ContainsKey("desc"))
			{
				desc = Convert.ToString(data["desc"]);
			}
		}
	}
	
	//失败原因数据
	public class ErrorData
	{

		//error描述中文字符串
		private static List<String> errorStrList = new List<string>{"失败", "成功", "[ff0000]密码错误[-]", "[ffff00]你没有足够的内力！[-]", "[ff0000]账号错误[-]", "[ff0000]您的账号已被锁死[-]", "", "[ffff00]目标还不满十六岁[-]，欺负小孩子算什么本事", "目标正忙，不能接受你的挑战", "[ff0000]等级不够,无法使用[-]", "不能挑战非本门大师兄", "不能挑战自己", "[ff0000]体力不足[-]", "已经在攻击目标了，加油", "[ffff00]不需要锻造了[-]", "暂未有出价高于你当前出价", "不能竞拍自己寄卖的物品", " 图纸材料不够", "[ffff00]物品不在了[-]", "[ffff00]没有足够银两[-]", "[ffff00]没有足够黄金[-]", "[ffff00]背包是满的[-]", "[ff0000]没有此装备[-]", "[ffff00]当前种类的装备强化已到最大等级[-]", "[ff0000]等级不够[-]", "力气不够", "战斗中不能背其他人", "不能背更多人了", "[ffff00]装备等级不到十级,不能锻造[-]", "[ffff00]当前种类的装备强化已到最大等级[-]", "[ffff00]宝石太低级了，高级装备无法镶嵌[-]", "处理超时", "服务器忙", "你不能攻击那个目标", "[ffff00]这里不准战斗[-]"};
		//errorCode列表
		private static List<int> errorCodeList = new List<int>{0,1,3,5,7,10,11,12,13,20,14,15,16,26,53,99,100,101,102,103,104,105,106,107,108,109,110,111,150,151,161,-2,-3,17,18};
		
		//error容器
		private static Dictionary<int,String> errorSet = new Dictionary<int, String>();

		/// <summary>
		/// For each position i, stores errorStrList[i] under errorCodeList[i]. For example, code 3
		/// is at index 2 and so gets the third string. Calling init again overwrites existing keys
		/// rather than throwing on duplicates.
		/// </summary>
		public static void init()
		{
			for(int i=0,j=errorCodeList.Count;i<j;i++)
			{
				if(errorSet.ContainsKey(errorCodeList[i])){
					errorSet[errorCodeList[i]]=errorStrList[i];
				}else{
					errorSet.Add(errorCodeList[i],errorStrList[i]);
				}
			}
		}
		
		/// <summary>
		/// 根据错误码取得对应的错误字符串
		/// </summary>
		public static String getErrorString(int id){

			// An unknown code, or any code before init has run, yields an empty string rather than
			// null.
			string str = ""; 
			
			if(errorSet.ContainsKey(id))
			{
				str+=errorSet[id];
			}
			
			return str;
		}
		
		///////////////////////////////取得服务器返回的报错/////////////////////////////////
		/// <summary>
		/// 取得Socket连接中错误信息的信息
		/// </summary>
		/// <returns>The spring error.</returns>
		/// <param name="code">Code.</param>
		public static string getSpringError(int code)
		{
			
			// The int is cast to SpringCode even when the value has no matching enum member.
			return errorString((SpringCode)code);
		}
		
		/// <summary>
		/// Looks up the enum field by the value's name and returns its Description attribute text.
		/// If the value has no named member, ToString gives digits, GetField returns null, and the
		/// result is the enum type's full name. That name is also returned when the field has no
		/// Description attribute. The [0] index is reached only after IsDefined has confirmed that
		/// at least one attribute exists.
		/// </summary>
		private static string errorString(SpringCode myEnum)
		{
			
			Type type = typeof(SpringCode);
			System.Reflection.FieldInfo fd = type.GetField(myEnum.ToString());
 
			if (fd != null)
			{
				if (fd.IsDefined(typeof(System.ComponentModel.DescriptionAttribute), true))
				{
					System.ComponentModel.DescriptionAttribute attribute = fd.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true)[0] as System.ComponentModel.DescriptionAttribute;
					if (attribute != null)
					{
						return attribute.Description;
					}
					return type.ToString();
				}
				return type.ToString();
			}
			return type.ToString();
		}
		
		
	}
	
	//用于战斗的技能表
	public class FightSkillList : DataBase
	{
		public List<FightSkillData> fightSkillList = new List<FightSkillData>();
		
		public FightSkillList()
		{
		}
		
		public void parse(JsonObject jd)
		{
			// Replaces the list on every parse, so older records are dropped. The debug log
			// reports how many skills were read.
			fightSkillList = new List<FightSkillData>();
			for(int i = 0; i < jd.Count; i ++)
			{
				FightSkillData data = new FightSkillData();
				data.parse((JsonObject)jd[i]);
				fightSkillList.Add(data);
			}
			
			LogManager.debug("技能长度：" + fightSkillList.Count);
			dispath();
		}
		
		/// <summary>
		/// The int id of each skill is widened to long for the comparison; returns the first match
		/// or null.
		/// </summary>
		public FightSkillData getFightSkill(long fId)
		{
			FightSkillData skData = null;
			for(int i =0, j = fightSkillList.Count; i < j; i++)
			{
				if (fightSkillList[i].id == fId)
				{
					skData = fightSkillList[i] ;
					break;
				}
			}
			return skData;
		}
	}
	
	
	
	//战斗技能数据类
	public class FightSkillData
	{
		//技能的id
		public int id;
		//技能的名字
		public string name;
		//英文名：如伤害、伤害吸收量、内力损失量等
		public string englishName;
		//技能缩写
		public string skillName;
		//技能的类型
		public string type;
		//"内功/轻功/拳掌/刀法/剑法/棍法/槌法/暗器
		public string kind;
		//装备类型
		public string weapon;
		//门派
		public string menpai;
		//需要的等级
		public int requireLevel;
		//需要的内力
		public int npuse;
		//需要的冷却时间
		public int cooldown;
		//特技
		public List<int> perform;
		//出自特技的LIST
		public List<FightSkillData> uniqueSkillList;
		//技能描述
		public string desc;
		//技能等级 0-300以内
		public int level;
		
		public FightSkillData ()
		{
		}
		
		public void parse(JsonObject data)
		{
			//技能的id
			if(data.ContainsKey("id"))
			{
				id = Convert.ToInt32(data["id"]);
			}
			//技能的名字
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			//英文名
			if(data.ContainsKey("englishName"))
			{
				englishName = Convert.ToString(data["englishName"]);
			}
			//技能缩写
			if(data.ContainsKey("skillName"))
			{
				skillName = Convert.ToString(data["skillName"]);
			}
			//技能的类型
			if(data.ContainsKey("type"))
			{
				type = Convert.ToString(data["type"]);
			}
			//"内功/轻功/拳掌/刀法/剑法/棍法/槌法/暗器
			if(data.ContainsKey("kind"))
			{
				kind = Convert.ToString(data["kind"]);
			}
			//装备类型
			if(data.ContainsKey("weapon"))
			{
				weapon = Convert.ToString(data["weapon"]);
			}
			//门派
			if(data.ContainsKey("menpai"))
			{
				menpai = Convert.ToString(data["menpai"]);
			}
			//需要的等级
			if(data.ContainsKey("requireLevel"))
			{
				requireLevel = Convert.ToInt32(data["requireLevel"]);
			}
			//需要的内力
			if(data.ContainsKey("npuse"))
			{
				npuse = Convert.ToInt32(data["npuse"]);
			}
			
			//需要的冷却时间
			if(data.ContainsKey("cooldown"))
			{
				cooldown = Convert.ToInt32(data["cooldown"]);
			}
			
			//特技
			if(data.ContainsKey("perform"))
			{
				perform = new List<int>();
				List<object> tempPerform = JsonTransform.josnToArray((JsonObject)data["perform"]);
				for(int k = 0; k < tempPerform.Count; k++)
				{
					perform.Add(Convert.ToInt32(tempPerform[k]));
				}
				
				int pf = perform.Count;
				
				uniqueSkillList = new List<FightSkillData>();
				for(int j =0;j < pf; j++)
				{
					FightSkillData sData = DataCache.performList.getUniqueSkill(perform[j]);
					if(sData!=null)
					{
						uniqueSkillList.Add(sData);
					}
				}
			}

			//技能描述
			if(data.ContainsKey("desc"))
			{
				desc = Convert.ToString(data["desc"]);
			}
		}
	}
	
	//特技列表
	public class PerformList : DataBase
	{
		public List<FightSkillData> performList = new List<FightSkillData>();
		
		public PerformList()
		{}
		
		/// <summary>
		/// Unlike the other list parsers, this one appends to the existing list without clearing
		/// it. A repeated parse therefore adds duplicates, and getUniqueSkill returns the earliest
		/// copy. Records are parsed with FightSkillData.parse, so their own perform ids can resolve
		/// only against entries already added.
		/// </summary>
		public void parse(JsonObject jd)
		{
			for(int i = 0; i < jd.Count; i ++)
			{
				FightSkillData data = new FightSkillData();
				data.parse((JsonObject)jd[i]);
				performList.Add(data);
			}
			
			dispath();
		}
		
		/// <summary>
		/// Linear search by int id; returns the first match or null.
		/// </summary>
		public FightSkillData getUniqueSkill(int fId)
		{
			FightSkillData sData = null;
			for(int i = 0, j = performList.Count; i < j; i++)
			{
				if (performList[i].id == fId)
				{
					sData = performList[i] ;
					break;
				}
			}
			return sData;
		}
	}
	
	
	
	//物品列表
	public class ItemList : DataBase
	{
		public List<ItemData> itemDataList;
		
		public ItemList()
		{
		}
		
		public void parse(JsonObject jd)
		{
			// Rebuilt on every parse, read by position like EquipmentList.
			itemDataList = new List<ItemData>();
			for(int i = 0; i < jd.Count; i ++)
			{
				ItemData data = new ItemData();
				data.parse((JsonObject)jd[i]);
				itemDataList.Add(data);
			}
			dispath();
		}
	}
	
	//物品表
	public class ItemData
	{
		public long id;
		//用于背包grid中icon图片的编号，=道具id，否则=装备类型
		public long imgId;
		//物品名称
		public string name;
		//英文名
		public string englishName;
		//物品类型
		public string kind;
		//物品效果
		public string heal;
		//恢复生命量
		public int hp;
		//增加最大生命量
		public int maxHp;
		//恢复内力量
		public int np;
		//增加最大内力量
		public int maxNp;
		//恢复精力量
		public int jp;
		//增加最大精力量
		public int maxJp;
		//增减少数点
		public string quDefuff;
		//卖物品银
		public string silver;
		//卖物品黄金
		public string gold;
		//单位
		public string unit;
		//使用要求英雄等级
		public int heroLevel;
		//颜色
		public string color;
		//描述
		public string desc;
		
		public ItemData()
		{
		}
		
		public void parse(JsonObject data)
		{
			//物品id
			if(data.ContainsKey("id"))
			{
				id = Convert.ToInt64(data["id"]);
			}
			//用于背包grid中icon图片的编号，=道具id，否则=装备类型
			if(data.ContainsKey("imgId") && Convert.ToString(data["imgId"]) != String.Empty)
			{
				imgId = Convert.ToInt64(data["imgId"]);
			}
			//物品名称
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			//英文名
			if(data.ContainsKey("englishName"))
			{
				englishName = Convert.ToString(data["englishName"]);
			}
			//效果
			if(data.ContainsKey("heal"))
			{
				heal = Convert.ToString(data["heal"]);
			}
			//物品类型
			if(data.ContainsKey("kind"))
			{
				kind = Convert.ToString(data["kind"]);
			}
			//恢复生命量
			if(data.ContainsKey("hp"))
			{
				hp = Convert.ToInt32(data["hp"]);
			}
			//增加最大生命量
			if(data.ContainsKey("maxHp"))
			{
				maxHp = Convert.ToInt32(data["maxHp"]);
			}
			//恢复内力量
			if(data.ContainsKey("np"))
			{
				np = Convert.ToInt32(data["np"]);
			}
			//增加最大内力量
			if(data.ContainsKey("maxNp"))
			{
				maxNp = Convert.ToInt32(data["maxNp"]);
			}
			//恢复精力量
			if(data.ContainsKey("jp"))
			{
				jp = Convert.ToInt32(data["jp"]);
			}
			//增加最大精力量
			if(data.ContainsKey("maxJp"))
			{
				maxJp = Convert.ToInt32(data["maxJp"]);
			}
			//增减少数点
			if(data.ContainsKey("quDefuff"))
			{
				quDefuff = Convert.ToString(data["quDefuff"]);
			}
			//卖物品银
			if(data.ContainsKey("silver"))
			{
				silver = Convert.ToString(data["silver"]);
			}
			//卖物品黄金
			if(data.ContainsKey("gold"))
			{
				gold = Convert.ToString(data["gold"]);
			}
			//单位
			if(data.ContainsKey("unit"))
			{
				unit = Convert.ToString(data["unit"]);
			}
			//使用要求英雄等级
			if(data.ContainsKey("heroLevel"))
			{
				heroLevel = Convert.ToInt32(data["heroLevel"]);
			}
			//颜色
			if(data.ContainsKey("color"))
			{
				color = Convert.ToString(data["color"]);
			}
			//描述
			if(data.ContainsKey("desc"))
			{
				desc = Convert.ToString(data["desc"]);
			}
		}
	}
	
	
	
	public class JsonTransform
	{
		public JsonTransform()
		{
		}
		
		/// <summary>
		/// Turns an object whose keys are index digits into a list ordered by those indexes. Each
		/// value is inserted at its key, so keys must arrive in an order where each index is at
		/// most the current count. For example, keys "0","1","2" give [v0,v1,v2]. If "1" arrives
		/// before "0", inserting at 1 into an empty list throws ArgumentOutOfRangeException, which
		/// is logged, and that value is lost. A key that is not a number throws FormatException and
		/// is also logged and skipped.
		/// </summary>
		public static List<object> josnToArray(JsonObject data)
		{
			List<object> dataList =new List<object>();
			
			foreach (KeyValuePair<string,object> valuePair in data){
			
				try
				{
					int index = Convert.ToInt32(valuePair.Key);
					dataList.Insert(index, valuePair.Value);
				}catch (Exception e){
					LogManager.error(e, string.Empty);
				}
			}
			
			return dataList;
		}
	}
	
	////////////////////////////////门派列表使用///////////////////////////////////////
	/// <summary>
	/// 门派列表
	/// </summary>
	public class MasterList
	{
		
		public List<MasterData> masterList;
		public String name;
		
		public MasterList()
		{
		}
		
		/// <summary>
		/// Requires a "menpai" key, because the indexer is used without a check. The sect entries
		/// are read by position. This class does not derive from DataBase, so nothing is dispatched
		/// after parsing.
		/// </summary>
		public void parse(JsonObject data)
		{
			masterList = new List<MasterData>();
			
			JsonObject mapList = new JsonObject();
			mapList = (JsonObject)data["menpai"];
			for(int i = 0; i < mapList.Count; i ++)
			{
				MasterData md = new MasterData();
				md.parse((JsonObject)mapList[i]);
				masterList.Add(md);
			}
		}
	}
	/// <summary>
	/// 门派详细信息
	/// </summary>
	public class MasterData
	{
		//门派id
		public int id;
		//门派名字
		public String name;
		//门派索引
		public int index;
		//性别
		public int sex = 2;
		//门派拼音
		public String englishName;
		//门派基因标识
		public List<String> gene;
		//门派详细
		public String desc;
		
		public MasterData()
		{
		}
		
		public void parse(JsonObject data)
		{
			//门派id
			if(data.ContainsKey("id"))
			{
				id = Convert.ToInt32(data["id"]);
			}
			//门派名字
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			//门派索引
			if(data.ContainsKey("index"))
			{
				index = Convert.ToInt32(data["index"]);
			}
			//门派性别
			if(data.ContainsKey("sex"))
			{
				sex = Convert.ToInt32(data["sex"]);
			}
			//门派拼音
			if(data.ContainsKey("englishName"))
			{
				englishName = Convert.ToString(data["englishName"]);
			}
			//门派基因
			if(data.ContainsKey("gene"))
			{
				gene = new List<string>();
				// Gene strings are ordered by their index keys through josnToArray.
				List<object> genList = JsonTransform.josnToArray((JsonObject)data["gene"]);
				for(int k = 0; k < genList.Count; k++)
				{
					gene.Add(Convert.ToString(genList[k]));
				}
			}
			//门派详细
			if(data.ContainsKey("desc"))
			{
				desc = Convert.ToString(data["desc"]);
			}
		}
	}
	
	//////////////////////////成员列表使用///////////////////////////////
	/// <summary>
	/// 成员列表
	/// </summary>
	public class MemberList : DataBase
	{
		public List<MemberData> memberList = new List<MemberData>();
		
		public MemberList()
		{
		}
		
		/// <summary>
		/// Does nothing when "members" is absent, leaving the previous list intact. Otherwise it
		/// clears the list and adds one member for each value; the account-id keys are not stored.
		/// Nothing is dispatched afterward.
		/// </summary>
		public void parse(JsonObject data)
		{
			if (data.ContainsKey("members"))
			{
				memberList.Clear();
				JsonObject memberJosn = (JsonObject)data["members"];
				foreach(string memberAccountId in memberJosn.Keys)
				{
					MemberData md = new MemberData();
					md.parse((JsonObject)memberJosn[memberAccountId]);
					memberList.Add(md);
				}
			}
		}
		/////从成员列表中删了一个成员
		public void delMember( long pid)
		{
			for(int i = 0 ; i < memberList.Count ; i ++)
			{
				if (pid == memberList[i].pid)
				{
					memberList.Remove(memberList[i]);
				}
			}
		}
		
	}
	/// <summary>
	/// 成员列表详细信息
	/// </summary>
	public class MemberData
	{
		//uid
		public string uid;
		//name
		public string name;
		//sid
		public string sid;
		//id
		public long pid;
		//门派id
		public long menpaiId;
		//性别
		public int sex;
		//属相
		public long age;
		//头像投影
		public string imgId;
		
		public MemberData()
		{
		}
		
		public void parse(JsonObject data)
		{
			if (data.ContainsKey("uid"))
			{
				uid = Convert.ToString(data["uid"]);
			}
			if (data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			if (data.ContainsKey("sid"))
			{
				sid = Convert.ToString(data["sid"]);
			}
			if (data.ContainsKey("pid"))
			{
				pid = Convert.ToInt64(data["pid"]);
			}
			if (data.ContainsKey("menpaiId"))
			{
				menpaiId = Convert.ToInt64(data["menpaiId"]);
			}
			if (data.ContainsKey("sex"))
			{
				sex = Convert.ToInt32(data["sex"]);
			}
			if (data.ContainsKey("age"))
			{
				age = Convert.ToInt64(data["age"]);
			}
			if (data.ContainsKey("imgId"))
			{
				imgId = Convert.ToString(data["imgId"]);
			}
		}
	}
	
	//排行榜使用
	/// <summary>
	/// 排行类型
	/// </summary>
	public class TypeList : DataBase
	{
		public List<TypeData> typeList;
		
		public TypeList()
		{
		}
		
		/// <summary>
		/// Each top-level value becomes one ranking type, and its key is not kept. The list is
		/// rebuilt on every parse.
		/// </summary>
		public void parse(JsonObject data)
		{
			typeList = new List<TypeData>();
			foreach(string language_type in data.Keys)
			{
				TypeData ted = new TypeData();
				ted.parse((JsonObject)data[language_type]);
				typeList.Add(ted);
			}
			dispath();
		}
		
	}
	
	//排行类型详细
	public class TypeData
	{
		public string name;
		public int type;
		public List<RankData> rankList;
		
		public TypeData()
		{
		}
		
		public void parse(JsonObject data)
		{
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			if(data.ContainsKey("type"))
			{
				type = Convert.ToInt32(data["type"]);
			}
			
			if(data.ContainsKey("list"))
			{
				rankList = new List<RankData>();
				// The "list" value is turned back into text and parsed again into a JsonObject.
				// Each of its values becomes one RankData, and the keys are ignored. A "list"
				// value that parses to a JSON array would fail the cast.
				JsonObject rankJosn = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(data["list"].ToString());
				foreach(string rkey in rankJosn.Keys)
				{
					RankData rd = new RankData();
					rd.parse((JsonObject)rankJosn[rkey]);
					rankList.Add(rd);
				}
			}
		}
	}
	
	
	//排行榜详细数据
	public class RankData
	{
		public long id;
		public string name;
		public long menpaiId;
		public int level;
		public int sex;
		public string imgId;
		public string msg = string.Empty;
		
		public RankData ()
		{
		}
		
		public void parse(JsonObject data)
		{
			//id
			if(data.ContainsKey("id"))
			{
				id = Convert.ToInt64(data["id"]);
			}
			//名字
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			//门派
			if(data.ContainsKey("menpaiId"))
			{
				menpaiId = Convert.ToInt64(data["menpaiId"]);
			}
			//级别
			if(data.ContainsKey("level"))
			{
				level = Convert.ToInt32(data["level"]);
			}
			//性别
			if(data.ContainsKey("sex"))
			{
				sex = Convert.ToInt32(data["sex"]);
			}
			//头像
			if(data.ContainsKey("imgId"))
			{
				imgId = Convert.ToString(data["imgId"]);
			}
			//消息
			if(data.ContainsKey("msg"))
			{
				msg = Convert.ToString(data["msg"]);
			}
		}
		
	}
	
	/////////////////////////////////好友列表使用的对象//////////////////////////////
	/// <summary>
	/// 好友列表
	/// </summary>
	public class FriendList : DataBase
	{
		public List<FriendData> friendList;
		public FriendList()
		{
		}
		
		public void parse(JsonObject data)
		{
			friendList = new List<FriendData>();
			foreach(string friend_id in data.Keys)
			{
				FriendData fData = new FriendData();
				fData.parse((JsonObject)data[friend_id]);
				friendList.Add(fData);
			}
			dispath();
		}
		
		/// <summary>
		/// Calls dispath once for each removed entry.
		/// </summary>
		public void reduce(long id)
		{
			for(int i = 0; i < friendList.Count; i++)
			{
				if (id == friendList[i].id)
				{	
					friendList.RemoveAt(i);
					dispath();
				}
			}
		}
		
		/// <summary>
		/// FriendData does not override Equals, so Contains compares references. A new object with
		/// the same id as an existing friend is therefore added again.
		/// </summary>
		public void add(FriendData fd)
		{
			if(!friendList.Contains(fd))
			{
				friendList.Add(fd);
				dispath();
			}
		}
	}
	/// <summary>
	/// 好友信息
	/// </summary>
	public class FriendData
	{
		public long id;
		public long otherId;
		public long playerId;
		public string name;
		public long menpaiId;
		public int level;
		public int type;
		public string imgId;
		public string msg = string.Empty;
		
		public FriendData()
		{
		}
		
		public void parse(JsonObject data)
		{
			if(data.ContainsKey("id"))
			{
				id = Convert.ToInt64(data["id"]);
			}
			if(data.ContainsKey("otherId"))
			{
				otherId = Convert.ToInt64(data["otherId"]);
			}
			if(data.ContainsKey("playerId"))
			{
				playerId = Convert.ToInt64(data["playerId"]);
			}
			if(data.ContainsKey("name"))
			{
				name = Convert.ToString(data["name"]);
			}
			if(data.ContainsKey("menpaiId"))
			{
				menpaiId = Convert.ToInt64(data["menpaiId"]);
			}
			if(data.ContainsKey("level"))
			{
				level = Convert.ToInt32(data["level"]);
			}
			if(data.ContainsKey("type"))
			{
				type = Convert.ToInt32(data["type"]);
			}
			if(data.ContainsKey("imgId"))
			{
				imgId = Convert.ToString(data["imgId"]);
			}
			if(data.ContainsKey("msg"))
			{
				msg = Convert.ToString(data["msg"]);
			}
		}
	}
	/////////////////////////////////会话信息管理///////////////////////////////////////
	public class PublicMessage : DataBase
	{
		
		public string msgString;
		
		public string msgType;
		
		public int npcId;
		
		public string npcSayStr;
		/// <summary>
		/// 当前节点唯一ID，此字段只有在发送通知时才有
		/// </summary>
		public long entityId;
		
		public int kindId;
		
		public List<string> msgList = new List<string>();
		
		public string roomPushMsg;
		
		public PublicMessage ()
		{}
		
		/// <summary>
		/// msgType is set to "onPublic", and dispath runs even when there is no "msg" key. The tag
		/// checks run in order and the first match sets the color. For example, a message
		/// containing both 【公告】 and 【谣言】 is wrapped in [ff0000]. Every parsed message is appended
		/// to msgList and kept there.
		/// </summary>
		public void parse(JsonObject data)
		{
			msgType = "onPublic";
			if(data.ContainsKey("msg"))
			{
				msgString = Convert.ToString(data["msg"]);
				if(msgString.IndexOf("【公告】") >= 0)
				{
					msgString = "[ff0000]"+ msgString + "[-]";
				}
				else if(msgString.IndexOf("【襄阳】") >= 0)
				{
					msgString = "[e3170d]"+ msgString + "[-]";
				}
				else if(msgString.IndexOf("【练武场】") >= 0)
				{
					msgString = "[ffd700]" + msgString + "[-]";
				}
				else if(msgString.IndexOf("【华山论剑】") >= 0)
				{
					msgString = "[00ff00]" + msgString + "[-]";
				}
				else if(msgString.IndexOf("【谣言】") >= 0)
				{
					msgString = "[a020f0]" + msgString + "[-]";
				}
				else if(msgString.IndexOf("【充值】") >= 0)
				{
					msgString = "[ff0000]" + msgString + "[-]";
				}
				else
				{
					msgString = "[ffffff]" + msgString + "[-]";
				}
				
				msgList.Add(msgString);
			}
			dispath();
		}
		
		/// <summary>
		/// Only replaces msgString and msgType and plays the "Whisper" sound; msgList is not
		/// appended.
		/// </summary>
		public void chatShow(string chatStr)
		{
			msgType = "onPrivate";
			msgString = chatStr;
			SoundCall.playSound("Whisper");
			dispath();
		}
		
		/// <summary>
		/// A missing kindId key leaves kindId at its previous value, so the text for the last NPC
		/// is looked up again. The npcword key is checked but not read.
		/// </summary>
		public void parseNpcSay(JsonObject data)
		{
			msgType = "onNPCSay";
			if(data.ContainsKey("npcword"))
			{
			}
			if(data.ContainsKey("entityId"))
			{
				entityId = Convert.ToInt32(data["entityId"]);
			}
			if(data.ContainsKey("npcId"))
			{
				npcId = Convert.ToInt32(data["npcId"]);
			}
			if(data.ContainsKey("kindId"))
			{
				kindId = Convert.ToInt32(data["kindId"]);
			}
			
			npcSayStr = "[7fff00]" + DataCache.npcSayList.getNpcSayString(kindId) + "[-]";
			dispath();
		}
		
		/// <summary>
		/// roomPushMsg stores the raw content before names are filled in. An identical content
		/// string sent twice in a row is ignored, and an empty one is stored but not shown. Names
		/// are filled in only when attackerId is nonzero: $N becomes the attacker and $n the
		/// target, and Replace is case-sensitive, so the two stay distinct. For example, "$N hits
		/// $n" with attacker A and the player as target becomes "[ff9900]A[-] hits [ff9900]你[-]". A
		/// missing entity, or the player's own data, is shown as "你".
		/// </summary>
		public void parseRoomPush(JsonObject data)
		{
			int atId = 0;
			int taId = 0;
			
			if(data.ContainsKey("attackerId"))
			{
				atId = Convert.ToInt32(data["attackerId"]);
			}
			if(data.ContainsKey("targetId"))
			{
				taId = Convert.ToInt32(data["targetId"]);
			}
			
			if(data.ContainsKey("content"))
			{
				string pushS = Convert.ToString(data["content"]);
				if(roomPushMsg != pushS)
				{
					roomPushMsg = pushS;
					if(roomPushMsg != String.Empty)
					{
						if(atId != 0)
						{
							FightEntity atEntity = DataCache.roomData.roomDetailData.getFightEntityData(atId,true);
							FightEntity taEntity = DataCache.roomData.roomDetailData.getFightEntityData(taId,true);
							
							string atName = (atEntity != DataCache.playerData.mySelfData) && (atEntity != null) ?  atEntity.kindName : "你";
							string taName = (taEntity != DataCache.playerData.mySelfData) && (taEntity != null) ? taEntity.kindName : "你";
			
							pushS = pushS.Replace("$N","[ff9900]" + atName + "[-]");
							pushS = pushS.Replace("$n","[ff9900]" + taName + "[-]");
						}
						
						pushS = "[ffd700]" + pushS + "[-]";
						
						MessageManager.dispatch("MainScene.OpenInfoMsgPanel",pushS, false, false, string.Empty);
					}
				}
			}
		}
		
		/// <summary>
		/// Only a non-empty "msg" is sent on to "MainScene.PopupsMsg"; nothing is stored on this
		/// object.
		/// </summary>
		public void popupsMsg(JsonObject data)
		{
			if(data.ContainsKey("msg"))
			{
				string s = Convert.ToString(data["msg"]);
				if(s != String.Empty)
				{
					MessageManager.dispatch("MainScene.PopupsMsg",s);
				}
			}
		}
	}
}
