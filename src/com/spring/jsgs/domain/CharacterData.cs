using System;
using SimpleJson;
using LitJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// 角色基础数据
	/// </summary>
	public class CharacterData  
	{
		/// <summary>
		/// 角色ID
		/// </summary>
		public int id;
		
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		
		/// <summary>
		/// 英文名
		/// </summary>
		public string englishName;
		
		/// <summary>
		/// 种族类型
		/// </summary>
		public int kindType;
		
		/// <summary>
		/// 种族
		/// </summary>
		public string kind;
		
		/// <summary>
		/// 等级
		/// </summary>
		public int level;

        /// <summary>
        ///  单位
        /// </summary>
        public string unit;
		
		/// <summary>
		/// 门派id
		/// </summary>
		public string menpaiId;
		
		/// <summary>
		/// 最大气血
		/// </summary>
		public string maxHp;
		
		/// <summary>
		/// 最大内力
		/// </summary>
		public string maxNp;
		
		/// <summary>
		/// 悟性
		/// </summary>
		public string wx;
		
		/// <summary>
		/// 膂力
		/// </summary>
		public string bl;
		
		/// <summary>
		/// 根骨
		/// </summary>
		public string gg;
		
		/// <summary>
		/// 身法
		/// </summary>
		public string sf;
		
		/// <summary>
		/// 攻击速度
		/// </summary>
		public int attackSpeed;
		
		/// <summary>
		/// 经验
		/// </summary>
		public int experience;
		
		/// <summary>
		/// 技能
		/// </summary>
		public string fightSkills;
		
		/// <summary>
		/// 装备
		/// </summary>
		public String equipments;
		
		/// <summary>
		/// 掉落物品
		/// </summary>
		public string dropItems;
		
		/// <summary>
		/// 掉落装备
		/// </summary>
		public string dropEquipments;
		
		/// <summary>
		/// 银两
		/// </summary>
		public string silver;
		
		/// <summary>
		/// 描述
		/// </summary>
		public string desc;
		
		/// <summary>
		/// 武器
		/// </summary>
		public EquipmentData weapon;
		
		/// <summary>
		/// 防具
		/// </summary>
		public EquipmentData armor;
		
		/// <summary>
		/// 图片ID
		/// </summary>
		public int imgId;

        /// <summary>
        /// parse never sets equipments, weapon or armor.
        /// </summary>
        public CharacterData(){}
	
		/// <summary>
		/// 解析
		/// </summary>
		/// <param name='data'>
		/// 数据
		/// </param>
		public void parse(JsonObject data) {

			// Each key is copied only when present, and a missing key leaves the field as it was.
			// Reparsing one instance can therefore mix two records; imgId alone is reset first.
			if(data.ContainsKey("id")) {
				id = Convert.ToInt32(data["id"]);
			}
			imgId = 0;
		    // imgId falls back to 0 when the key is absent or its value is null.
		    if(data.ContainsKey("imgId") && data["imgId"] != null && data["imgId"] != string.Empty) {
				imgId = Convert.ToInt32(data["imgId"]);
			}
			if(data.ContainsKey("name")) {
				name = Convert.ToString(data["name"]);
			}
			if(data.ContainsKey("englishName")) {
				englishName = Convert.ToString(data["englishName"]);
			}
			if(data.ContainsKey("kindType")) {
				kindType = Convert.ToInt32(data["kindType"]);
			}
			if(data.ContainsKey("kind")) {
				kind = Convert.ToString(data["kind"]);
			}
			if(data.ContainsKey("level")) {
				level = Convert.ToInt32(data["level"]);
			}
            if (data.ContainsKey("unit")) {
                unit = Convert.ToString(data["unit"]);
            }
			if(data.ContainsKey("menpaiId")) {
				menpaiId = Convert.ToString(data["menpaiId"]);
			}
			// maxHp through sf are kept as text, so they cannot raise conversion errors. The int
			// fields do: Convert.ToInt32 throws on non-numeric text and on values beyond the int
			// range.
			if(data.ContainsKey("maxHp")) {
				maxHp = Convert.ToString(data["maxHp"]);
			}
			if(data.ContainsKey("maxNp")) {
				maxNp = Convert.ToString(data["maxNp"]);
			}
			if(data.ContainsKey("wx")) {
				wx = Convert.ToString(data["wx"]);
			}
			if(data.ContainsKey("bl")) {
				bl = Convert.ToString(data["bl"]);
			}
			if(data.ContainsKey("gg")) {
				gg = Convert.ToString(data["gg"]);
			}
			if(data.ContainsKey("sf")) {
				sf = Convert.ToString(data["sf"]);
			}
			if(data.ContainsKey("attackSpeed")) {
				attackSpeed = Convert.ToInt32(data["attackSpeed"]);
			}
			if(data.ContainsKey("experience")) {
				experience = Convert.ToInt32(data["experience"]);
			}
			if(data.ContainsKey("fightSkills")) {
				fightSkills = Convert.ToString(data["fightSkills"]);
			}
			if(data.ContainsKey("dropItems")) {
				dropItems = Convert.ToString(data["dropItems"]);
			}
			if(data.ContainsKey("dropEquipments")) {
				dropEquipments = Convert.ToString(data["dropEquipments"]);
			}
			if(data.ContainsKey("silver")) {
				silver = Convert.ToString(data["silver"]);
			}
			if(data.ContainsKey("desc")) {
				desc = Convert.ToString(data["desc"]);
			}
		}
	}
}
