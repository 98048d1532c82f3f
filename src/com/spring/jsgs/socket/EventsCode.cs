/*
 * Holds the names of the server push routes as string constants. Each value is the same as its
 * identifier, so the strings match exactly the event names that SocketClient listeners are keyed
 * on. BindEventListener subscribes to some of them. The rest, such as onKick, onAuction,
 * onBuyAuction, onPrivate, onClearItems, onResetItems and onRoomAdd, get no handler there. Because
 * these are const fields, the values are compiled into the code that uses them, and no instance of
 * the class is needed.
 */
using System;

namespace com.spring.jsgs.socket
{
		public class EventsCode
		{
				public const String onKick = "onKick";					//被踢下线
				public const String onAddEntities = "onAddEntities";	//房间内增加实体
				public const String onAddItem = "onAddItem";			//服务器->客户端，增加一个物品
				/// <summary>
				/// In BindEventListener this goes to DataCache.attackData, which covers the health
				/// change of both the attacker and the target.
				/// </summary>
				public const String onAttack = "onAttack";				//血量变化监听
				public const String onAuction = "onAuction";			//拍卖开始
				public const String onBattleMsg = "onBattleMsg";		//战场消息
				public const String onBattleStart = "onBattleStart";	//进入战场数据
				public const String onBuyAuction = "onBuyAuction";		//竞拍成功
				public const String onChange = "onChange";				//单个属性改变
				/// <summary>
				/// onChangeRoom and onRoomChanged carry the same note. BindEventListener binds only
				/// onRoomChanged, to PlayerChangeRoom.
				/// </summary>
				public const String onChangeRoom = "onChangeRoom";		//进入地图，房间
				public const String onRoomChanged = "onRoomChanged";	//进入地图，房间
				public const String onDied = "onDied";					//生物死亡
				public const String onFaint = "onFaint";				//生物昏迷
				public const String onFaintWakeup = "onFaintWakeup";	//生物昏迷解除
				/// <summary>
				/// This is routed to the popup parser of DataCache.publicMessage, while onPublic
				/// and onSystem share that object's marquee parse.
				/// </summary>
				public const String onMatchMes = "onMatchMes";			//弹框消息
				public const String onNewDailyTask = "onNewDailyTask";	//完成日常任务，获得新的日常任务
				public const String onNPCSay = "onNPCSay";				//服务器->客户端，显示NPC的对话框
				public const String onPerform = "onPerform";			//使用技能
				public const String onPickItem = "onPickItem";			//捡起物品
				public const String onPublic = "onPublic";				//服务器->客户端，将信息显示在跑马灯上
				public const String onPrivate = "onPrivate";			//没什么用
				public const String onChat = "onChat";					//玩家聊天
				public const String onRemoveEntities = "onRemoveEntities";	//房间内减少实体
				public const String onRemoveItem = "onRemoveItem";			//服务器->客户端，减少一个物品
				public const String onClearItems = "onClearItems";
				public const String onResetItems = "onResetItems";
				public const String onRevive = "onRevive";				//实体重生
				public const String onRoomAdd = "onRoomAdd";			//没什么用
				public const String onRoomPush = "onRoomPush";			//生物，进入，离开房间， 死亡， 重生时收到的消息
				public const String onSetEquip = "onSetEquip";			//穿戴装备
				/// <summary>
				/// This shares EquipChange.parse with onSetEquip in BindEventListener.
				/// </summary>
				public const String onSetTotalAttackAndDefence = "onSetTotalAttackAndDefence";	//额外增加的攻击与防御
				public const String onTaskCompleted = "onTaskCompleted";	//任务完成是有各类奖励
				/// <summary>
				/// Despite the achievement note, this is bound to OnTaskReward.parse along with the
				/// other task routes.
				/// </summary>
				public const String onTaskReward = "onTaskReward";		//获取成就奖励
				public const String onUpdateTaskData = "onUpdateTaskData";		//主线任务进度
				public const String onTaskTimeout = "onTaskTimeout";	//放弃任务
				public const String onRemoveDailyTask = "onRemoveDailyTask";//去除日常任务
				public const String onUpgrade = "onUpgrade";			//角色升级
				public const String onUpgradeSkill = "onUpgradeSkill";	//升级技能
				public const String onUpgradeTalent = "onUpgradeTalent";//升级天赋
				public const String onSystem = "onSystem";				//系统消息
				public const String onAreaChanged = "onAreaChanged";	//玩家区域发生改变
				public const String onAddBuff = "onAddBuff";			//添加BUFF
				public const String onRemoveBuff = "onRemoveBuff";		//移除BUFF
				public const String onDataChange = "onDataChange";		//关键数据发生改变
				/// <summary>
				/// This is bound to the static LeavedRoomEvent.leaveRoom, not to a per-init handler
				/// object.
				/// </summary>
				public const String onRoomLeaved = "onRoomLeaved";		//玩家离开了房间，会接收到此事件
				/// <summary>
				/// The constructor is empty. The constants are reached through the class name, so
				/// creating an instance adds nothing.
				/// </summary>
				public EventsCode ()
				{
				}
				
		}

}
