using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJson;

namespace com.spring.jsgs.socket{
	/// <summary>
	/// 客户端套接字客户端
	/// </summary>
	public class PopupClient{

		/// <summary>
		/// 开始任务
		/// </summary>
		/// <param name="taskId">Task identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void startTask(long taskId,Action<int,JsonObject> myAction)
		{
			// The route is the daily-task start handler, whatever the task kind.
			SocketClient.request("area.taskHandler.startDailyTask",myAction,"taskId",taskId);
		}

		/// <summary>
		/// 完成主线任务
		/// </summary>
		/// <param name="taskId">Task identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void compeletTask(long taskId, Action<int,JsonObject> myAction)
		{
			// The route is handoverDailyTask even though the summary says main-line task, so main
			// tasks are handed in through the daily handler.
			SocketClient.request("area.taskHandler.handoverDailyTask",myAction,"taskId",taskId);
		}
		
		/// <summary>
		/// 获取服务器的时间
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void getSeverTime(Action<int,JsonObject> myAction)
		{
			SocketClient.request("connector.timeSyncHandler.timeSync",myAction);
		}
		
		/// <summary>
		/// 放弃任务
		/// </summary>
		/// <param name="taskId">Task identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void giveUpDailyTask(long taskId,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.taskHandler.giveupDailyTask",myAction,"taskId",taskId);
		}
		
		/// <summary>
		/// 装备还是没装备的
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="kind">Kind.</param>
		/// <param name="myAction">My action.</param>
		public static void equip(int index,string kind,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.equipHandler.equip",myAction,"index",index,"kind",kind);
		}
		
		/// <summary>
		/// Uns the equip.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="putInBag">If set to <c>true</c> put in bag.</param>
		/// <param name="myAction">My action.</param>
		public static void unEquip(string type,bool putInBag,Action<int,JsonObject> myAction)
		{
			// The slot goes out under the "kind" field although the parameter is named type.
			SocketClient.request("area.equipHandler.unEquip",myAction,"kind",type,"putInBag",putInBag);
		}
		
		/// <summary>
		/// 锻造装备的
		/// </summary>
		/// <param name="kind">Kind.</param>
		/// <param name="index">Index.</param>
		/// <param name="myAction">My action.</param>
		public static void forgeEquip(string kind, int index,Action<int,JsonObject> myAction)
		{
			// An item is addressed either by equipped slot "kind" or by bag "index", never both. A
			// null or empty kind falls back to index, so callers pass an unused index when using
			// kind and vice versa. The same rule applies to every equip handler below.
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.forgeEquip", myAction, "kind", kind);
			else
            	SocketClient.request("area.equipHandler.forgeEquip", myAction, "index", index);
		}
		
		/// <summary>
		/// 装备强化
		/// </summary>
		/// <param name="kind">Kind.</param>
		/// <param name="myAction">My action.</param>
		public static void strengthenEquip(string kind,int index,Action<int,JsonObject> myAction)
		{
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.strengthenEquip",myAction,"kind",kind);
			else
				SocketClient.request("area.equipHandler.strengthenEquip",myAction,"index",index);
		}
		
		/// <summary>
		/// 镶嵌宝石
		/// </summary>
		/// <param name="locIndex">Location index.</param>
		/// <param name="bagIndex">Bag index.</param>
		/// <param name="kind">Kind.</param>
		/// <param name="myAction">My action.</param>
		public static void setEquipHole(string kind,int locIndex,int bagIndex, int index,Action<int,JsonObject> myAction)
		{
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.setEquipHole",myAction,"kind",kind,"locIndex",locIndex,"bagIndex",bagIndex);
			else
				SocketClient.request("area.equipHandler.setEquipHole",myAction,"index",index,"locIndex",locIndex,"bagIndex",bagIndex);
		}
		
		/// <summary>
		/// 装备重铸
		/// </summary>
		/// <param name="kind">Kind.</param>
		/// <param name="locked">Locked.</param>
		/// <param name="myAction">My action.</param>
		public static void recastEquip(string kind, List<int> locked,int index,Action<int,JsonObject> myAction){

			// The locked list is sent as given, whichever way the item is addressed. An empty list
			// means nothing is locked.
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.recastEquip", myAction, "kind", kind,"locked",locked);
			else
				SocketClient.request("area.equipHandler.recastEquip", myAction, "index", index,"locked",locked);
		}
		
		/// <summary>
		/// 拉去强化费用等信息
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void getData(int type,string kind,int index,Action<int,JsonObject> myAction)
		{
			// type picks which cost data the server returns; getRecastData fixes it at 3 for
			// recast (refine) data.
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.getData",myAction,"kind",kind,"type",type);
			else
				SocketClient.request("area.equipHandler.getData",myAction,"index",index,"type",type);
		}
		
		/// <summary>
		/// 拉取洗练信息
		/// </summary>
		/// <param name="kind">Kind.</param>
		/// <param name="lockedNums">Locked nums.</param>
		/// <param name="myAction">My action.</param>
		public static void getRecastData(string kind,int index,int lockedNums,Action<int,JsonObject> myAction)
		{
			// Type 3 requests recast data, with lockedNums added so the cost reflects how many
			// attributes are locked.
			int type = 3;
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.getData",myAction,"kind",kind,"type",type,"lockedNums",lockedNums);
			else
				SocketClient.request("area.equipHandler.getData",myAction,"index",index,"type",type,"lockedNums",lockedNums);
		}
		
		/// <summary>
		/// 开启装备孔
		/// </summary>
		/// <param name="kind">Kind.</param>
		/// <param name="locIndex">Location index.</param>
		/// <param name="myAction">My action.</param>
		public static void openEquipHole(string kind,int index,int locIndex,Action<int,JsonObject> myAction)
		{
			if (kind != null && kind != string.Empty)
				SocketClient.request("area.equipHandler.openEquipHole",myAction,"kind",kind,"locIndex",locIndex);
			else
				SocketClient.request("area.equipHandler.openEquipHole",myAction,"index",index,"locIndex",locIndex);
		}
		
		/// <summary>
		/// 强化成功率
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="myAction">My action.</param>
		public static void strengthRate(string key,Action<int,JsonObject> myAction)
		{
			// The rate is read through a generic area key/value lookup, so key has to name the
			// rate entry the server holds.
			SocketClient.request("area.playerHandler.getAreaKeyValue",myAction,"key",key);
		}
		
		/// <summary>
		/// 宝石转换
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="nums">Nums.</param>
		/// <param name="myAction">My action.</param>
		public static void convertGem(long id,int nums,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.equipHandler.convertGem",myAction,"id",id,"nums",nums);
		}

		/// <summary>
		/// 修炼文学
		/// </summary>
		/// <param name="cost">Cost.</param>
		/// <param name="myAction">My action.</param>
		public static void learnLiterate(int cost,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.learnLiterate",myAction,"cost",cost);
		}

		/// <summary>
		/// 修炼功法
		/// </summary>
		/// <param name="skillId">Skill identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void learnSkill(int skillId,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.learnSkill",myAction,"skillId",skillId);
		}
		
		/// <summary>
		/// 领悟功法
		/// </summary>
		/// <param name="skillId">Skill identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void lingwuSkill(int skillId,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.lingwuSkill",myAction,"skillId",skillId);
		}
		
		/// <summary>
		/// 放弃功法
		/// </summary>
		/// <param name="skillId">Skill identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void giveupSkill(int skillId,string code,Action<int,JsonObject> myAction)
		{
			// The route name is fangqiSkill while the method is giveupSkill. code goes along with
			// it, as it does for suicide.
			SocketClient.request("area.playerHandler.fangqiSkill",myAction,"skillId",skillId,"code",code);
		}
		
		/// <summary>
		/// 快捷栏的功法
		/// </summary>
		/// <param name="skillIds">Skill identifiers.</param>
		/// <param name="myAction">My action.</param>
		public static void setSkills(List<int> skillIds,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.setSkills",myAction,"skillIds",skillIds);
		}
		
		/// <summary>
		/// 丢弃物品
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="myAction">My action.</param>
		public static void dropItem(int index,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.dropItem",myAction,"index",index);
		}
		
		/// <summary>
		/// 背包扩容
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void unlockBag(long cost,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.unlockBag",myAction,"cost",cost);
		}

		/// <summary>
		/// 使用物品
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="myAction">My action.</param>
		public static void useItem(int index,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.useItem", myAction, "index", index);
		}

		/// <summary>
		/// 出售物品
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="nums">Nums.</param>
		/// <param name="myAction">My action.</param>
		public static void sellItem(int index,int nums,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.sellItem",myAction,"index",index,"nums",nums);
		}
		
		/// <summary>
		/// 出售佩装
		/// </summary>
		/// <param name="entityId">Entity identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void sellPlayer(int entityId,int index,Action<int,JsonObject> myAction)
		{
			// Selling an item to an entity carries both the entity and the bag index. redeemPlayer
			// then buys it back by entity and player id.
			SocketClient.request("area.playerHandler.sellPlayer",myAction,"entityId",entityId,"index",index);
		}
		/// <summary>
		/// 获取出售装备列表
		/// </summary>
		/// <param name="entityId">Entity identifier.</param>
		public static void getSellPlayer(int entityId,Action<int,JsonObject> myAction){
			SocketClient.request("area.playerHandler.getSellPlayer", myAction, "entityId", entityId);
		}
		
		/// <summary>
		/// 赎回出售的装备
		/// </summary>
		/// <param name="entityId">Entity identifier.</param>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void redeemPlayer(int entityId,long playerId,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.redeemPlayer",myAction,"entityId",entityId,"playerId",playerId);
		}
		
		/// <summary>
		/// 自杀
		/// </summary>
		/// <param name="code">Code.</param>
		/// <param name="myAction">My action.</param>
		public static void suicide(string code,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.suicide",myAction,"code",code);
		}
		
		/// <summary>
		/// 背包整理
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void arrangeBag(Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.arrangeBag",myAction);
		}
		
		/// <summary>
		/// 卖给npc拍卖
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="minGold">Minimum gold.</param>
		/// <param name="maxGold">Max gold.</param>
		/// <param name="myAction">My action.</param>
		public static void auctionToNpc(int index, int minGold, int maxGold,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.auctionToNpc",myAction,"index", index,"minGold",minGold,"maxGold",maxGold);
		}
		
		/// <summary>
		/// 拍卖物品
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="kindId">Kind identifier.</param>
		/// <param name="gold">Gold.</param>
		/// <param name="myAction">My action.</param>
		public static void auctionItem(long id,int gold,long kindId,long npcId,Action<int,JsonObject> myAction){
			// id is sent as "id" when listing an item, but buyItemforAuction sends the same
			// parameter under "auctionId".
			SocketClient.request("area.playerHandler.auctionItem",myAction,"id",id,"gold",gold,"kindId",kindId,"npcId",npcId);
		}
		
		/// <summary>
		/// 购买物品从拍卖
		/// </summary>
		/// <param name="gold">Gold.</param>
		/// <param name="myAction">My action.</param>
		public static void buyItemforAuction(long id,int gold,long kindId,long npcId,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.buyItemforAuction",myAction,"auctionId",id,"gold",gold,"kindId",kindId,"npcId",npcId);
		}
		
		/// <summary>
		/// 起始坐标npc出售列表
		/// </summary>
		/// <param name="entityId">Entity identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void getItemList(int entityId,int type,Action<int,JsonObject> myAction)
		{
			// A type of zero or below omits the field, so the server applies its default list.
			// Only positive types filter.
			if(type>0)
				SocketClient.request("area.playerHandler.getItemList",myAction,"entityId",entityId,"type",type);
			else
			SocketClient.request("area.playerHandler.getItemList",myAction,"entityId",entityId);
		}

		/// <summary>
		/// 买东西
		/// </summary>
		/// <param name="npcType">Npc type.</param>
		/// <param name="type">Type.</param>
		/// <param name="kindId">Kind identifier.</param>
		/// <param name="nums">Nums.</param>
		/// <param name="myAction">My action.</param>
		public static void buyItem(int npcType,string type, long kindId,int nums,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.buyItem",myAction,"npcType",npcType,"type",type,"kindId",kindId,"nums",nums);
		}
		
		/// <summary>
		/// 游戏币兑换成游戏券
		/// </summary>
		/// <param name="gold">Gold.</param>
		/// <param name="myAction">My action.</param>
		public static void convertGoldToSilver(long gold,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.convertGoldToSilver",myAction,"gold",gold);
		}
		
		/// <summary>
		/// 玩家聊天列表
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void getMembers(Action<int,JsonObject> myAction)
		{
			SocketClient.request("chat.chatHandler.getMembers",myAction);
		}
		
		/// <summary>
		/// 发送聊天信息
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="content">Content.</param>
		/// <param name="myAction">My action.</param>
		public static void sendMessage(string  from, string  scope, string  content, string  fromImgId, int  emotedId, long  areaId,string toName,long menpaiId,int age, int sex, Action<int,JsonObject> myAction)
		{
			// Every field is sent even when unused for the scope. toName matters for private
			// messages, and an empty or null value is passed as is.
			SocketClient.request("chat.chatHandler.send",myAction,"from",from,"scope",scope,"content",content,"fromImgId",fromImgId,"emotedId",emotedId,"areaId",areaId,"toName",toName,"menpaiId",menpaiId,"age",age,"sex",sex);
		}
		
		/// <summary>
		/// 获取私聊玩家列表
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void getTalker(Action<int,JsonObject> myAction)
		{
			SocketClient.request("chat.chatHandler.getTalker",myAction);
		}
		
		/// <summary>
		/// 拉取排行榜
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="myAction">My action.</param>
		public static void getRankPlayer(int type,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.getRankPlayer",myAction,"type",type);
		}

		/// <summary>
		/// 添加好友
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="myAction">My action.</param>
		public static void addSocialPlayer(string name,int type,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.addSocialPlayer",myAction,"name",name,"type",type);
		}
		/// <summary>
		/// 删除好友，黑名单
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void delSocialPlayer(long id,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.delSocialPlayer",myAction,"id",id);
		}
		
		/// <summary>
		/// 拉取最近联系和黑名单
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="myAction">My action.</param>
		public static void getMorePlayer(int type, Action<int, JsonObject> myAction)
		{
			SocketClient.request("area.playerHandler.getMorePlayer",myAction,"type",type);
		}
		
		/// <summary>
		/// 拉取更多玩家信息
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="myAction">My action.</param>
		public static void getDetailPlayer(string uid,Action<int,JsonObject> myAction)
		{
			// Both overloads use getDetailPlayer and differ only in the key: "uid" as a string
			// here, "playerId" as a number in _getDetailPlayer.
			SocketClient.request("area.playerHandler.getDetailPlayer",myAction,"uid",uid);
		}

		/// <summary>
		/// 拉取更多玩家信息
		/// </summary>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void _getDetailPlayer(long playerId,Action<int,JsonObject> myAction){
			SocketClient.request("area.playerHandler.getDetailPlayer",myAction,"playerId",playerId);
		}
		
		/// <summary>
		/// 获取商品列表
		/// </summary>
		/// <param name="myAction">My action.</param>
		public static void getProducts(Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.payHandler.getProducts",myAction);
		}
		
		/// <param name="productId">Product identifier.</param>
		/// <param name="wayId">Way identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void createOrder(long productId,int wayId, int playerId, Action<int,JsonObject> myAction)
		{
			// playerId is an int here, while other player ids in this class are long. Values
			// beyond the int range cannot be passed.
			SocketClient.request("area.payHandler.createOrder",myAction,"productId",productId,"wayId",wayId, "playerId",playerId);
		}
		
		/// <summary>
		/// 创建PP订单
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		/// <param name="myAction">My action.</param>
		public static void createPPOrder(long productId,Action<int,JsonObject> myAction)
		{
			SocketClient.request("area.payHandler.createPPOrder",myAction,"productId",productId);
		}
		
		/// <summary>
		/// IOS内购验证
		/// </summary>
		/// <param name="receipt">Receipt.</param>
		/// <param name="isBase64">If set to <c>true</c> is base64.</param>
		/// <param name="myAction">My action.</param>
		public static void iapVerify(string receipt, bool isBase64, Action<int, JsonObject> myAction)
		{
			// isBase64 tells the server whether the receipt string is already Base64-encoded. It
			// is forwarded as-is, with no encoding done here.
			SocketClient.request("area.payHandler.iapVerify", myAction, "receipt", receipt, "isBase64", isBase64);
		}
	
		/// <summary>
		/// 使用BUG充值
		/// </summary>
		/// <param name="receipt">Receipt.</param>
		/// <param name="isBase64">If set to <c>true</c> is base64.</param>
		/// <param name="myAction">My action.</param>
		public static void chargeVerify(string receipt, bool isBase64, Action<int, JsonObject> myAction)
		{
			// Same arguments as iapVerify, but sent to the chargeVerify route.
			SocketClient.request("area.payHandler.chargeVerify", myAction, "receipt", receipt, "isBase64", isBase64);
		}
	}
}
