/*
 * Holds string keys for messages passed through MessageManager.dispatch across the login and game
 * screens. Listeners receive the string value, not the constant's name, so two constants sharing a
 * value would reach the same listeners.
 */
using UnityEngine;

namespace com.spring.jsgs.loginScene
{
	/// <summary>
	/// The dispatches here are REGIST after a registration returns 200, ROLE_REGIST with the master
	/// id, sex and name after a master is chosen, and CHECK_VERSION after a player is created.
	/// </summary>
	public class MessageCommand
	{
		//踢人
		public const string KICK_OUT="Kick_Out";
		//与服务器连接断开
		public const string DISCONNECT="Disconnect";
		//注册自动登录
		public const string REGIST="RegisteSucceed";
		//创建角色
		public const string ROLE_REGIST="GoRolePanel";
		//昵称创建角色
		public const string NICKNAME_REGIST="GoMasterPanel";
		//版本检测
		public const string CHECK_VERSION="CheckVersion";
		//获取角色
		public const string GETAVATAR="GetAvatar";
		//跳转大区界面
		public const string GO_SERVERCHOOSE="GOServerChoose";
		//开始进入游戏
		public const string START_ENTERGAME="StartEnterGame";
		//版本检测通过
		public const string CHECKVERSION_OK="CheckVersionOk";	
		//获取服务器列表
		public const string GET_SEVERLIST="GetSeverList";

		//绑定邮箱
		public const string BIND_MAIL="Bind_Mail";
		//创建新账号
		public const string CREATE_NEW="Create_New";
		//下一步:创建昵称
		public const string GO_NEXT="Go_Next";
		//账号绑定成功，确定按钮消息
		public const string BIND_OK="Bind_Ok";		
		//检测是否有人占用碰撞盒
		public const string CHECKCOLLIDER="CheckCollider";
		//碰撞盒没有被占用
		public const string COLLIDERBACK="ColliderBack";
		//获取技能信息
		public const string GETSKILLINFO="GetSkillInfo";
		//取消常用技能
		public const string CANCELCOMMONSKILL="CancelCommonSkill";
		//获取装备信息（穿戴，使用）
		public const string GETEQUIPINFO="GetEquipInfo";
		//打开isEquip == 2
		public const string ISEQUIP="isEquip";
		//退回背包会装备界面刷新
		public const string EQUIPUPDATE="EquipUpdate";
		//镶嵌宝石
		public const string GEMCLICK="GemClick";
		//重镶宝石
		public const string RECAST_GEMCLICK="Recast_GemClick";
		//更新人物属性
		public const string UPDATE_PROPERT = "Update_property";
		//获取背包的id
		public const string GETPACKAGEID = "GetPackageId";
		//背包表格数据有变化
		public const string PACKAGECHANGE = "PackageChange";
		//发送背包操作的指令
		public const string SENDPACKAGEACTION = "SendPackageAction";
		//获取任务详细信息
		public const string GETTASKINFO = "GetTaskInfo";		
		//领取任务奖励
		public const string ONTASKREWARD = "OnTaskReward";
		//任务达到完成条件
		public const string TASKCOMPELT = "TaskCompelet";
		//任务达成的紧急信息
		public const string TASKCOMPELETNOTICE = "TaskCompeletNotice";
		//任务数据有更新
		public const string TASKUPDATE = "TaskUpdate";
		//任务倒计时
		public const string TASKCOUNTDOWN = "TaskCountDown";
		//任务放弃
		public const string TASK_GIVEUP="TaskGiveup";
		//删除任务
		public const string TASK_DEL="Task_Del";
		//增加任务
		public const string TASK_ADD="Task_Add";
		//选中商店物品
		public const string SHOPITEMCLICK="ShopItemClick";
		//购买货币
		public const string MONEYITEMCLICK="MoneyItemClick";
		/// <summary>
		/// The value differs from the constant's name; dispatches carry AuctionItemClick.
		/// </summary>
		public const string AUCTIONITEM = "AuctionItemClick";
		
		//选中聊天信息
		public const string CHATITEMCLICK = "ChatItemClick";
		//加载聊天列表
		public const string CHATLISTCLICK = "ChatListClick";
		//选中好友
		public const string FRIENDITEMCLICK = "FriendItemClick";
		//选中充值包
		public const string RECHARGEITEMCLICK = "RechargeItemClick";
		//UC充值返回
		public const string UCCHARGEOK = "UCChargeOk";
				
	}
}
