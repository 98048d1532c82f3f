using SimpleJson;
using com.spring;
using garnotix.units;
using com.spring.mainScene.Popups.Shop;
using com.spring.mainScene.Fight;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// 缓存数据中心，暂缓
	/// </summary>
    public class DataCache
    {
    	
		/// <summary>
		/// 云表缓存
		/// </summary>
        public static readonly MasterList masterList = new MasterList();
		
		/// <summary>
		/// 玩家数据缓存
		/// </summary>
		public static readonly PlayersSelfData playerData = new PlayersSelfData();
		
		/// <summary>
		/// 充值数据缓存 
		/// </summary>
		public static readonly RechargeList rechargeList = new RechargeList();

		/// <summary>
		/// 技能数据缓存
		/// </summary>
		public static readonly FightSkillList skillList = new FightSkillList();

		/// <summary>
		/// 物品数据缓存
		/// </summary>
		public static readonly ItemList itemList = new ItemList();
		/// <summary>
		/// npc数据缓存
		/// </summary>
		public static readonly CharacterList characterList = new CharacterList();
		
		/// <summary>
		/// 门派数据缓存
		/// </summary>
		public static readonly MemberList memberList = new MemberList();
		
		/// <summary>
		/// NPC数据缓存
		/// </summary>
		public static readonly NPCList npcList = new NPCList();
		
		/// <summary>
		/// NPC说话内容缓存
		/// </summary>
		public static readonly NpcSayStringList npcSayList = new NpcSayStringList();

		/// <summary>
		/// 装备数据缓存
		/// </summary>
		public static readonly EquipmentList equipmentList = new EquipmentList();
		/// <summary>
		/// 任务数据缓存
		/// </summary>
		public static readonly PerformList performList = new PerformList();
		
		
	    /// <summary>
	    /// 版本数据缓存
	    /// </summary>
	    public static readonly VersionData versionData = new VersionData();
	    
	    /// <summary>
	    /// 场景数据
	    /// </summary>
	    public static readonly SceneData sceneData = new SceneData();
        
	    /// <summary>
	    /// 房间数据
	    /// </summary>
	    public static readonly RoomData roomData = new RoomData();

	    /// <summary>
	    /// 战斗动作数据
	    /// </summary>
	    public static readonly AttackData attackData = new AttackData();
	    
	    /// <summary>
	    /// 战斗buff
	    /// </summary>
	    public static readonly CombatBuffList combatBuffs = new CombatBuffList();
	    
	    /// <summary>
	    /// 战斗
	    /// </summary>
	    public static readonly FightingData fightingData = new FightingData();
	    
	    /// <summary>
	    /// 系统提示
	    /// </summary>
	    public static readonly PublicMessage publicMessage = new PublicMessage();

        /// <summary>
        /// 大乱斗消息
        /// </summary>
        public static readonly BattlefieldMsg battlefieldMsg = new BattlefieldMsg();
		
		/// <summary>
		/// 聊天
		/// </summary>
		public static readonly ChatList chatList = new ChatList();
		
		/// <summary>
		/// Like the fields above, these are created once and the references never change. Their
		/// contents are refreshed in place; for example, ServerList.parse replaces its inner list.
		/// </summary>
		public static readonly EmotedList emotedList = new EmotedList();
        public static readonly ActionStringList actionStringList = new ActionStringList();
        public static readonly SkillTemp skillUpdate = new SkillTemp();
        /// <summary>
        /// HttpClass.Start puts an empty list in here. initSocketClient then chooses between
        /// fetching servers and entering a game by its count.
        /// </summary>
        public static readonly ServerList serverList = new ServerList();
        public static readonly TypeList typeList = new TypeList();

        public static readonly FriendList friendList = new FriendList();	
		
		/// <summary>
		/// These are plain static flags shared process-wide, and they start false.
		/// </summary>
		public static bool repeatRegist = false;
        public static bool isKickOut = false;
        public static bool isPause = false;
    }
}
