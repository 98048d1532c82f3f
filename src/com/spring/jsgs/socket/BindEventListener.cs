/*
 * Routes server push events, named by the EventsCode strings, to the client's parsers by
 * registering each handler with SocketClient. Handlers come from three places: the handler objects
 * held in this class's fields, shared objects in DataCache, and static methods on
 * OnPlayerDataChange and LeavedRoomEvent. init clears every socket listener and then builds a new
 * singleton whose constructor registers everything again. So repeated init calls do not stack
 * duplicate handlers, and the per-field handler objects start fresh each time. The DataCache
 * objects are not recreated, so whatever state they hold carries over between inits. EventsCode
 * names not registered here, such as onKick, get no handler from this class.
 */
using garnotix.units;

using SimpleJson;

using com.spring.jsgs.socket;
using com.spring.jsgs.domain;

namespace com.spring.jsgs.socket
{
		public class BindEventListener
		{

				/// <summary>
				/// The only reference to the current set of handler objects. It is replaced on each
				/// init, and nothing reads it.
				/// </summary>
				private static BindEventListener instance = null;

				/// <summary>
				/// Each handler object is created together with a new BindEventListener, so any
				/// state it keeps lasts only until the next init.
				/// </summary>
				private AttributeChangeData messagePlayerChange = new AttributeChangeData ();
				private RoomEntitiesChange messageRoomchange = new RoomEntitiesChange ();
				private PackChange messagePackChange = new PackChange ();
				private OnTaskReward onTaskReward = new OnTaskReward ();
				private PlayerPickUp playerPickUp = new PlayerPickUp ();
				private OnPlayerUpgrade playerUpgrade = new OnPlayerUpgrade ();
				private UseSkillsMessage useSkillsMessage = new UseSkillsMessage ();
				private PlayerChangeRoom playerChangeRoom = new PlayerChangeRoom ();
				private EquipChange equipChange = new EquipChange ();

				private BattlefieldStart battlefieldStart = new BattlefieldStart ();
				private OnPlayerAreaChanged onPlayerAreaChanged = new OnPlayerAreaChanged ();


				/// <summary>
				/// The constructor is private, so registration happens only through init, after the
				/// old listeners have been removed.
				/// </summary>
				private BindEventListener ()
				{
						//玩家属性
						SocketClient.addEventListener (EventsCode.onChange, messagePlayerChange.parse);
						// One OnPlayerUpgrade instance handles three events: level, talent and
						// skill upgrades.
						SocketClient.addEventListener (EventsCode.onUpgrade, playerUpgrade.parse);
						SocketClient.addEventListener (EventsCode.onUpgradeTalent, playerUpgrade.upgradeTalentMsg);
						SocketClient.addEventListener (EventsCode.onUpgradeSkill, playerUpgrade.upgradeSkill);
						//技能
						SocketClient.addEventListener (EventsCode.onPerform, useSkillsMessage.parse);

						//房间变动
						SocketClient.addEventListener (EventsCode.onAddEntities, messageRoomchange.parseAddList);
						// All six entity events in the room (add, remove, revive, died, faint,
						// wake-up) share one RoomEntitiesChange instance.
						SocketClient.addEventListener (EventsCode.onRemoveEntities, messageRoomchange.parseRemoveList);
						SocketClient.addEventListener (EventsCode.onRevive, messageRoomchange.parseOnRevive);
						SocketClient.addEventListener (EventsCode.onDied, messageRoomchange.parseOnDied);
						SocketClient.addEventListener (EventsCode.onFaint, messageRoomchange.parseOnFaint);
						SocketClient.addEventListener (EventsCode.onFaintWakeup, messageRoomchange.parseOnFaintWakeup);

						//包裹
						SocketClient.addEventListener (EventsCode.onAddItem, messagePackChange.parseAddGoods);
						SocketClient.addEventListener (EventsCode.onRemoveItem, messagePackChange.parseRemoveGoods);
						//任务

						SocketClient.addEventListener (EventsCode.onTaskReward, onTaskReward.parse);
						// A single OnTaskReward instance handles all six task events, including
						// the onTaskReward route itself.
						SocketClient.addEventListener (EventsCode.onNewDailyTask, onTaskReward.onNewDailyTask);
						SocketClient.addEventListener (EventsCode.onUpdateTaskData, onTaskReward.updateTaskData);
						SocketClient.addEventListener (EventsCode.onTaskCompleted, onTaskReward.onTaskCompleted);
						SocketClient.addEventListener (EventsCode.onTaskTimeout, onTaskReward.onTaskTimeout);
						SocketClient.addEventListener (EventsCode.onRemoveDailyTask, onTaskReward.onRemoveDailyTask);


						// Picking up an item goes to its own parser, separate from the onAddItem
						// and onRemoveItem handling above.
						SocketClient.addEventListener (EventsCode.onPickItem, playerPickUp.parse);

						//装备变动
						SocketClient.addEventListener (EventsCode.onSetEquip, equipChange.parse);
						// onSetTotalAttackAndDefence goes to the same EquipChange.parse as
						// onSetEquip, so that one method handles both payloads.
						SocketClient.addEventListener (EventsCode.onSetTotalAttackAndDefence, equipChange.parse);

				
						//攻击者和受击者血量变化
						SocketClient.addEventListener (EventsCode.onAttack, DataCache.attackData.parse);
						//跑马灯
						SocketClient.addEventListener (EventsCode.onPublic, DataCache.publicMessage.parse);
						//弹框消息
						SocketClient.addEventListener (EventsCode.onMatchMes, DataCache.publicMessage.popupsMsg);
						//系统消息
						SocketClient.addEventListener (EventsCode.onSystem, DataCache.publicMessage.parse);
						//npc说话消息
						SocketClient.addEventListener (EventsCode.onNPCSay, DataCache.publicMessage.parseNpcSay);
						//房间广播信息，玩家进入，离开房间，重生，死亡
						SocketClient.addEventListener (EventsCode.onRoomPush, DataCache.publicMessage.parseRoomPush);
						//玩家聊天信息
						SocketClient.addEventListener (EventsCode.onChat, DataCache.chatList.parse);

						//玩家切换区域或者地图
						SocketClient.addEventListener (EventsCode.onRoomChanged, playerChangeRoom.parse);

						//进入战场消息
						SocketClient.addEventListener (EventsCode.onBattleStart, battlefieldStart.parse);
						//战场广播信息
						SocketClient.addEventListener (EventsCode.onBattleMsg, DataCache.battlefieldMsg.parse);
						//玩家区域发生改变
						SocketClient.addEventListener (EventsCode.onAreaChanged, onPlayerAreaChanged.parse);
						//添加BUFF
						SocketClient.addEventListener (EventsCode.onAddBuff, DataCache.combatBuffs.addBuff);
						//移除BUFF
						SocketClient.addEventListener (EventsCode.onRemoveBuff, DataCache.combatBuffs.removeBuff);
						//玩家数据改变
						SocketClient.addEventListener (EventsCode.onDataChange,OnPlayerDataChange.parse);
								
						//离开房间
						SocketClient.addEventListener (EventsCode.onRoomLeaved, LeavedRoomEvent.leaveRoom);
				}

				/// <summary>
				/// Call this whenever handlers need to be bound, for example after the socket is
				/// set up. It can be called more than once.
				/// </summary>
				public static void init ()
				{
						// This must run before the constructor, because the constructor adds
						// handlers on top of whatever is already registered. Without this step, a
						// second init would bind every event twice.
						SocketClient.removerAllListener ();
						// Assigning the new object to the static field keeps the new handler
						// objects referenced.
						instance = new BindEventListener ();
								

				}


		}
}
