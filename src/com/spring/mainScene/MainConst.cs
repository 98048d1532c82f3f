using UnityEngine;

namespace com.spring.mainScene
{
		/// <summary>
		/// 常用常量
		/// </summary>
		public class MainConst
		{
				/// <summary>
				/// 进入场景
				/// </summary>
				public const string	MAPMSG_ADD_OBJECT=				"MapManager.addMapObj";
				/// <summary>
				/// 离开场景
				/// </summary>
				public const string	MAPMSG_REMOVE_OBJECT = 			"MapManager.removeMapObj";
				/// <summary>
				/// 场景变换
				/// </summary>
				public const string MAPMSG_CHANGE_MAP = 			"MapManager.changeMap";
				/// <summary>
				/// 随机事件
				/// </summary>
				public const string	MAPMSG_RANDOM_EVENTS=			"MapManager.randomEvents";
				/// <summary>
				/// 房间事件
				/// </summary>
				public const string	MAPMSG_ROOMEVENT=				"MapManager.roomEvent";
				/// <summary>
				/// 角色间对话
				/// </summary>
				public const string	ENTITY_MUTUAL_DIALOG=			"EntityMutualDialog";
				/// <summary>
				/// 新手装备条件
				/// </summary>
				public const string NOVICE_EQUIP = 					"NoviceEquip";
				/// <summary>
				///  开启新手指示面板
				/// </summary>
				public const string NOVICE_OPEN_INSTRUCTION = 		"Novice.openInstruction";
				/// <summary>
				/// 关闭新手指示面板
				/// </summary>
				public const string NOVICE_CLOSE_INSTRUCTION = 		"Novice.closeInstruction";
				/// <summary>
				/// 打开新手教程指性面板
				/// </summary>
				public const string NOVICE_OPEN_PANEL = 			"Novice.openPanel";
				/// <summary>
				/// 打开Loading
				/// </summary>
				public const string SCENE_OPEN_LOADING = 		"MainScene.OpenLoading";
				/// <summary>
				/// 打开 EntityInfoMsgPanel 面板
				/// </summary>
				public const string SCENE_OPEN_ENTITYMSG =		"MainScene.OpenEntityInfoMsgPanel";
				/// <summary>
				/// 关闭 EntityInfoMsgPanel 面板
				/// </summary>
				public const string	SCENE_CLOSE_ENTITYMSG=		"MainScene.CloseEntityInfoMsgPanel";
				/// <summary>
				/// 打开 InfoMsgPanel 面板
				/// </summary>
				public const string SCENE_OPEN_INFOMSG =		"MainScene.OpenInfoMsgPanel";
				/// <summary>
				/// 执行InfoMsgPanel中角色，开始战斗动画
				/// </summary>
				public const string	SCENE_FIGHT_START = 		"MainScene.FightStart";
				/// <summary>
				/// 执行InfoMsgPanel中角色，进行战斗动画
				/// </summary>
				public const string SCENE_FIGHT_BATTLE = 		"MainScene.FightBattle";
				/// <summary>
				/// 执行InfoMsgPanel中角色，施放技能
				/// </summary>
				public const string SCENE_FIGHT_CASTSKILL = 	"MainScene.FightCastSkill";
				/// <summary>
				/// 执行InfoMsgPanel中角色，战斗结束
				/// </summary>
				public const string SCENE_FIGHT_END = 			"MainScene.FightEnd";
				/// <summary>
				/// 改变角色
				/// </summary>
				public const string SCENE_CHANGE_ENTITY = 			"MainScene.changeEntity";
				/// <summary>
				/// 改变玩家角色
				/// </summary>
				public const string SCENE_CHANGE_PLAYERENTITY = 	"MainScene.changePlayerEntity";
				/// <summary>
				/// 打开角件特殊状态面板
				/// </summary>
				public const string SCENE_OPEN_SSTATE = 			"MainScene.OpenSpecialStatePanel";
				/// <summary>
				/// 改变角件特殊状态面板
				/// </summary>
				public const string SCENE_CHAENGE_SSTATE = 			"MainScene.ChangeSpecialStatePanel";
				/// <summary>
				/// 打开Popups 消息
				/// </summary>
				public const string SCENE_POPUPS_MSG = 			"MainScene.PopupsMsg";
				/// <summary>
				/// 打开商店
				/// </summary>
				public const string SCENE_POPUPS_SHOP = 		"MainScene.PopupsShop";



		}
}
