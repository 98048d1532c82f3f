/*
 * Handles task messages against the player's cached task list. parse reads a reward and posts a
 * one-line summary as OnTaskReward, and onNewDailyTask appends tasks and announces them with
 * Task_Add. updateTaskData re-parses progress for tasks whose id appears as a key, onTaskCompleted
 * marks matching tasks done, and onRemoveDailyTask deletes tasks and announces Task_Del. The
 * taskList field is captured from the cache when the object is built, so the methods that read it
 * assign it again first.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// 任务
	/// </summary>
	public class OnTaskReward
	{
		public List<long> itemList;
		public List<long> equipmentList;
		public long totalExp;
		public long totalSilver;
		public long totalGold;
		public long totalSkillPoint;
		public long taskId;
		/// <summary>
		/// Holds the list that existed at construction; onNewDailyTask may later create a new
		/// cached list, which is why updateTaskData and onTaskCompleted reassign this field.
		/// </summary>
		public List<Task> taskList = DataCache.playerData.mySelfData.taskList;
		
		public void parse(JsonObject data){
			// Both id lists are recreated on each parse, so earlier rewards never carry over,
			// while the totals keep old values when their keys are missing.
			itemList = new List<long>();
			equipmentList = new List<long>();
			if (data.ContainsKey("items")) {
				List<object> arr = JsonTransform.josnToArray((SimpleJson.JsonObject)data["items"]);
				for(int i = 0;i < arr.Count;i++){
					itemList.Add(System.Convert.ToInt64(arr[i]));
					LogManager.debug("奖励物品："+System.Convert.ToInt64(arr[i]));
				}
			}
			if(data.ContainsKey("equipments")){
				List<object> arr = JsonTransform.josnToArray((SimpleJson.JsonObject)data["equipments"]);
				for(int i = 0;i < arr.Count;i++){
					equipmentList.Add(System.Convert.ToInt64(arr[i]));
					LogManager.debug("奖励装备："+System.Convert.ToInt64(arr[i]));
				}
			}
			if(data.ContainsKey("totalExp")){
				totalExp = System.Convert.ToInt64(data ["totalExp"]);
			}
			if(data.ContainsKey("totalSilver")){
				totalSilver = System.Convert.ToInt64(data ["totalSilver"]);
			}
			if(data.ContainsKey("totalGold")){
				totalGold = System.Convert.ToInt64(data ["totalGold"]);
			}
			if(data.ContainsKey("totalSkillPoint")){
				totalSkillPoint = System.Convert.ToInt64(data ["totalSkillPoint"]);
			}
			showMessage();
		}
		private void showMessage ()
		{
			// Each part after the experience is prefixed with 、; for exp 100 and gold 5 the text
			// is 任务完成奖励：经验：100、金币：5两, and with zero exp the separator follows the prefix directly.
			string str ="任务完成奖励：";
			if(totalExp>0)
			{
				str +="经验："+totalExp;
			}
			if(totalSilver>0)
			{
				str += "、白银："+totalSilver+"两";
			}
			if(totalGold>0)
			{
				str += "、金币："+totalGold+"两";
			}
			if(totalSkillPoint>0)
			{
				str += "、潜能："+totalSkillPoint;
			}
			if (itemList !=null&&itemList.Count > 0) {
				for(int i = 0;i < itemList.Count;i++){
					str += "、"+getItemName(itemList[i]);
				}
			}
			if (equipmentList != null && equipmentList.Count > 0) {
				for(int i = 0;i < equipmentList.Count;i++){
					str += "、"+getEquipName(equipmentList[i]);
				}
			}
			LogManager.debug(str);
			MessageManager.dispatch("OnTaskReward",str);
		}
		private string getEquipName(long id){
			// Returns 一, the unit and the name of the first catalog match, or empty when nothing
			// matches.
			string equipName = string.Empty;
			List<EquipmentData> equipmentList = DataCache.equipmentList.equipmentList;
			if(equipmentList.Count>0){
				for(int j = 0;j < equipmentList.Count;j++){
					if(id == equipmentList[j].id ){
						equipName = "一"+equipmentList[j].unit+equipmentList[j].name;
						return equipName;
					}
				}
			}
			return equipName;
		}
		private string getItemName(long id){
			string itemName = string.Empty;
			List<ItemData> itemDataList = DataCache.itemList.itemDataList;
			if(itemDataList.Count>0){
				for(int j = 0;j < itemDataList.Count;j++){
					if(id == itemDataList[j].id ){
						itemName = "一"+itemDataList[j].unit+itemDataList[j].name;
						return itemName;
					}
				}
			}
			return string.Empty;
		}
		public  void onNewDailyTask(JsonObject data){
			if (data.ContainsKey("tasks"))
			{
				// This local list shadows the field and collects only the tasks added now, which
				// is what Task_Add carries; no event fires for an empty array.
				List<Task> taskList = new List<Task>();
				List<object> arr = JsonTransform.josnToArray((SimpleJson.JsonObject)data["tasks"]);
				for (int i = 0; i < arr.Count; i++)
				{
					Task task = new Task();
					task.parse((SimpleJson.JsonObject)arr[i]);
					if(DataCache.playerData.mySelfData.taskList == null)
					{
						DataCache.playerData.mySelfData.taskList = new List<Task>();
					}
					DataCache.playerData.mySelfData.taskList.Add(task);
					taskList.Add(task);
				}
				if (taskList.Count > 0)
				{
					MessageManager.dispatch("Task_Add",taskList);
				}
			}
		}
		
		public void updateTaskData (JsonObject data)
		{
			taskList=DataCache.playerData.mySelfData.taskList;
			for (int i = 0; i < taskList.Count; i++) {
				long id = System.Convert.ToInt64(taskList[i].id);
				// Progress entries are keyed by the task id in decimal text, and each value is
				// parsed again from its text form.
				string key = id.ToString();
				if (data.ContainsKey(key)) {
					Task task = taskList[i];
					SimpleJson.JsonObject content = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(data[key].ToString());
					DataCache.playerData.mySelfData.taskList[i].taskData.parse(content);
					MessageManager.dispatch("TaskUpdate",task);
				}
			}
		}
		public void onTaskCompleted (JsonObject data)
		{
			taskList=DataCache.playerData.mySelfData.taskList;
			if (data.ContainsKey("taskId"))
			{
				taskId = System.Convert.ToInt64(data["taskId"]);
				// The loop does not stop at the first match, so every task with that id gets state
				// 1 and is announced twice: as text through OnTaskReward and by id through
				// TaskCompeletNotice.
				for (int i = 0; i < taskList.Count; i++) {
					if (taskList[i].id == taskId) {
						DataCache.playerData.mySelfData.taskList[i].taskState = 1;
						string doneMsg = taskList[i].name + "任务已经完成。";
						MessageManager.dispatch("OnTaskReward",doneMsg);
						MessageManager.dispatch("TaskCompeletNotice",taskId);
					}
				}
			}
		}
		
		public void onTaskTimeout (JsonObject data)
		{
			if (data.ContainsKey("taskId"))
			{
			}
		}
		
		public  void onRemoveDailyTask (JsonObject data)
		{
			if (data.ContainsKey("taskIds"))
			{
				List<long> taskList = new List<long>();
				List<object> arr = JsonTransform.josnToArray((SimpleJson.JsonObject)data["taskIds"]);
				for (int i = 0; i < arr.Count; i++)
				{
					// Each id is passed to delTask and also added to the id list that Task_Del
					// carries.
					DataCache.playerData.mySelfData.delTask(System.Convert.ToInt64(arr[i]));
					taskList.Add(System.Convert.ToInt64(arr[i]));
				}
				
				if (taskList.Count > 0)
				{
					MessageManager.dispatch("Task_Del",taskList);
				}
			}
		}
	}
}
