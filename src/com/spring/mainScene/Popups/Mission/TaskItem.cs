/*
 * One row of the task list: setData fills it from a Task plus progress text, taskSubmit turns the
 * task's numeric state into an action button or status text, and a click sends a start, complete
 * or give-up request through PopupClient. The server callbacks write state, completion time or
 * task data back to every DataCache.playerData.mySelfData.taskList entry with this id and to the
 * row's own Task, then redraw with taskSubmit. Two once-per-second GlobalManager intervals show a
 * m:ss countdown: cooldown ends in state 9 (acceptable again) and time limit ends in state 3 (give
 * up); starting one removes the other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;
using com.spring.jsgs;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;

namespace com.spring.mainScene.Popups.Mission{

	public class TaskItem : MonoBehaviour {
		public long id;
		public UILabel infoLabel;
		public UILabel nameLabel;
		public UIButton taskBtn;
		public UIButton bgBtn;//背景，点击后显示任务描述
		/// <summary>
		/// Found in Start by the GameObject name "PanelMessage"; error texts from the callbacks are
		/// shown there.
		/// </summary>
		private MessagePanel message;
		public UILabel taskStateLabel;
		public UISprite taskBtnSprite;
		public UILabel taskBtnLabel;
		public Task ta = new Task();//任务对象

		private bool isFirst = true;

		private PlayerData pd ;//角色对象

		/// <summary>
		/// Remaining seconds for each countdown; kept between calls so a time of 0 resumes the
		/// stored value.
		/// </summary>
		private int cooltime;
		private int limittime;

		public void setData(Task task, string pro, bool isContDown){
			taskStateLabel.gameObject.SetActive(true);
			taskStateLabel.text = string.Empty;
			pd = DataCache.playerData.mySelfData;
			ta = task;

			id = task.id;
			nameLabel.text = task.name;
			if(task.desc!=null && task.desc!=string.Empty){
				string desc = task.desc;
				// Text before the first ":" is kept and progress appended; a description with no
				// ":" is kept whole.
				int index = desc.IndexOf(":");
				// For example "Kill wolves:3" with pro "1/3" shows "Kill wolves 1/3".
				infoLabel.text = (index < 0 ? desc : desc.Substring(0,index))+" "+pro;
			}
			
			taskBtn.gameObject.SetActive(true);

			if(isContDown){//若为毎日任务，并且是再次回到接口时，说明任务还在冷却中故按钮应不可见
				
				// Otherwise taskSubmit draws the button from the task's current state.
				taskBtn.gameObject.SetActive(false);
			}else
				taskSubmit();//设置按钮属性

		}

		void Start () {
			message = GameObject.Find("PanelMessage").GetComponent<MessagePanel>();
			EventDelegate.Set(taskBtn.onClick,taskRequest);
			EventDelegate.Set(bgBtn.onClick,getInfo);
		}

		public void setCoolInterval(int time, bool isOpen){
			
			if(isOpen){

				taskStateLabel.gameObject.SetActive(true);
				taskStateLabel.color = Color.blue;
				taskBtn.gameObject.SetActive(false);
				// Starting the cooldown cancels any running time-limit countdown.
				GlobalManager.removeInterval(limitInterval);

				// A time of 0 or less keeps the previous cooltime.
				if(time > 0){
					cooltime = time;
				}
				GlobalManager.setInterval(coolInterval, 1000, cooltime);

			}else{

				if(taskStateLabel != null){
					taskStateLabel.gameObject.SetActive(false);
				}

				GlobalManager.removeInterval(coolInterval);

			}
		}
		
		public void setLimitInterval(int time, bool isOpen){
			
			if(isOpen){

				taskStateLabel.gameObject.SetActive(true);
				taskStateLabel.color = Color.red;
				taskBtn.gameObject.SetActive(false);

				// Starting the time limit cancels any running cooldown.
				GlobalManager.removeInterval(coolInterval);

				if(time>0){
					limittime = time;
				}
				GlobalManager.setInterval(limitInterval, 1000, limittime);
			}
			else{

				if(taskStateLabel != null){
					taskStateLabel.gameObject.SetActive(false);
				}

				GlobalManager.removeInterval(limitInterval);

			}
		}

		public void delAllInterval(){
			GlobalManager.removeInterval(coolInterval);

			GlobalManager.removeInterval(limitInterval);
		}

		private void coolInterval(int k){
			
			// The value drops before display: 125 shows 2:04 on the first tick; the tick that
			// reaches 0 makes the task acceptable (state 9).
			cooltime--;			
			if(cooltime > 0 ){
				
				string ctStr = cooltime/60 +":";
				// Seconds are padded to two digits, so 65 shows 1:05; minutes are not padded.
				if(cooltime%60 < 10){
					ctStr =ctStr+"0"+ cooltime%60;
				}else{
					ctStr += cooltime%60;
				}

				if(taskStateLabel != null){
					taskStateLabel.text = ctStr;
				}
			}
			else{
				changeState(9);
				ta.taskState = 9;
				taskSubmit();
			}

		}
		
		private void limitInterval(int k){
			
			limittime--;		
			// Same formatting as the cooldown; the tick that reaches 0 sets state 3, which offers
			// the give-up button.
			if(limittime > 0 ){

				string ctStr = limittime/60 +":";
				if(limittime%60 < 10){
					ctStr =ctStr+"0"+ limittime%60;
				}else{
					ctStr += limittime%60;
				}

				if(taskStateLabel != null){
					taskStateLabel.text = ctStr;
				}

			}else{

				changeState(3);
				ta.taskState = 3;
				taskSubmit();
			}

		}

		private void changeState(long state){

			// Every entry with this id is updated; callers set the row's own ta separately.
			List<Task> taskList = DataCache.playerData.mySelfData.taskList;
			for(int k = 0;k< taskList.Count;k++){
				if(id == taskList[k].id){

					DataCache.playerData.mySelfData.taskList[k].taskState = state;
				}
			}
		}

		private void setCompleteTime(long time){

			List<Task> taskList = DataCache.playerData.mySelfData.taskList;
			
			for(int k=0;k<taskList.Count;k++){
				if(id == taskList[k].id){

					DataCache.playerData.mySelfData.taskList[k].completeTime = time;
				}
			}
		}

		//设置点击描述按钮的事件
		private void getInfo(){
			
			MessageManager.dispatch ("GetTaskInfo",id);
			
			LogManager.debug("当前任务的状态："+ta.taskState,ta.timeLimit);
		}
		
		//按钮点击事件
		private void taskRequest(){
			string str = taskBtnLabel.text;
		
			// Matches the button text set in taskSubmit, so those strings must stay identical.
			switch(str){
			case "接受":
				PopupClient.startTask(ta.id,startT);			
				break;		
			case "完成":
				PopupClient.compeletTask(ta.id,compeletT);			
				break;			
			case "放弃":
				PopupClient.giveUpDailyTask(ta.id,giveUpT);			
				break;
			default:
				break;
			}
		}

		//按钮属性
		public void taskSubmit(){
			if(taskBtn != null){
				// The button is shown first; cases 0 and 2 hide it again, and an unlisted state
				// leaves it visible with its previous text and sprite.
				taskBtn.gameObject.SetActive(true);
			}

			// States as handled here: 9 can accept, 0 in progress, 1 can complete, 2 button
			// hidden, 3 can give up.
			switch(ta.taskState){
			case 9:
				taskBtn.gameObject.SetActive(true);
				taskStateLabel.text = string.Empty;
				taskBtnSprite.spriteName = "btn_3";
				taskBtnLabel.text = "接受";
				break;
			case 0 :
				taskStateLabel.gameObject.SetActive(true);
				taskBtn.gameObject.SetActive(false);
				taskStateLabel.color = Color.black;
				taskStateLabel.text = "进行中";
				break;
			case 1 :
				taskBtn.gameObject.SetActive(true);
				taskStateLabel.text = string.Empty;
				taskBtnSprite.spriteName = "btn_6";
				taskBtnLabel.text = "完成";
				break;
			case 2:
				taskBtn.gameObject.SetActive(false);
				break;
			case 3:
				taskBtn.gameObject.SetActive(true);
				taskBtnLabel.text = "放弃";
				taskBtnSprite.spriteName = "btn_3";
				taskStateLabel.text = string.Empty;
				break;
				
			default:
				break;
			}
		}
		
		//接受任务回调
		private void startT(int code, JsonObject data){
			
			// On success the nested data.taskData object carries task data, completion time and
			// state; a missing taskState leaves 0, shown as in progress.
			if(code == 200){

				long state = 0;
				if(data.ContainsKey("taskData")){

					JsonObject infoData = (JsonObject)data["taskData"];

					if(infoData.ContainsKey("taskData")){
						
						JsonObject taskData = (JsonObject)infoData["taskData"];

						updateTaskData(taskData);
					}
					
					//任务完成时间
					if(infoData.ContainsKey("completeTime")){
						
						long time = Convert.ToInt64(infoData["completeTime"]);
						
						setCompleteTime(time);
					}
					
					//任务状态
					if(infoData.ContainsKey("taskState")){
						
						state = Convert.ToInt64(infoData["taskState"]);
					}
					
					
				}

				// Both countdowns stop before redrawing; a task with a time limit then restarts
				// its countdown from ta.timeLimit.
				setCoolInterval(0, false);
				setLimitInterval(0, false);
				
				changeState(state);
				ta.taskState = state;
				
				taskSubmit();


				if(ta.timeLimit>0){
					setLimitInterval(Convert.ToInt32(ta.timeLimit),true);
				}
				
			}else{
				// On failure a server-sent state resets the row; code 500 shows no pop-up but is
				// still logged.
				if(data.ContainsKey("state")){
					long state = Convert.ToInt64(data["state"]);
					refreshState(state);
				}

				if(code != 500){
					message.open(ErrorData.getErrorString(code));
				}
				
				LogManager.debug(data,ErrorData.getErrorString(code));
			}
		}

		//当出错时刷新状态
		private void refreshState(long state){

			changeState(state);
			ta.taskState = state;			
			taskSubmit();

		}
		
		//完成任务回调
		private void compeletT(int code, JsonObject data){
			// Success is judged by the "code" field inside data, not by the callback's code; a
			// missing field gives 0 and the failure path.
			int dcode = 0;
			if(data.ContainsKey("code")){
				
				dcode = Convert.ToInt32(data["code"]);
			}
			
			
			if(dcode == 200){

				setCoolInterval(0,false);
				// All success steps, including the cooldown start and the "TaskCompelet" message,
				// run only when taskStateLabel is not null.
				if(taskStateLabel != null){

					changeState(2);
					ta.taskState = 2;

					//记录完成任务时间
					setCompleteTime(DateTimeExtensions.ToUnix(DateTime.Now)*1000);
					
					//开启任务冷却计时
					setCoolInterval(Convert.ToInt32(ta.cooldown),true);
					
					string des = ta.desc;
					int index = des.IndexOf(":");
					// Progress text is reset to 0 out of ta.num.
					infoLabel.text =  (index < 0 ? des : des.Substring(0,index))+" 进度：0/"+ta.num;

					MessageManager.dispatch("TaskCompelet", data, id);
				}
				
				
			}else{
				
				//任务出错时更新状态
				if(data.ContainsKey("state")){
					long state = Convert.ToInt64(data["state"]);
					refreshState(state);
				}
				
				if(code != 500){
					message.open(ErrorData.getErrorString(code));
				}
				
				LogManager.debug(data,ErrorData.getErrorString(code));
			}
		}

		//放弃任务回调
		private void giveUpT(int code, JsonObject data){
			
			// Unlike the other callbacks, a failure here shows no pop-up and is only logged.
			if(code == 200){

				if(data.ContainsKey("task")){

					LogManager.debug(data["task"]);

					Task giveUpTask = new Task();
					
					// The "task" value is turned back into a string and parsed again as a JSON
					// object.
					JsonObject taskData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["task"].ToString());
					giveUpTask.parse(taskData);

					// Listeners receive the parsed task before the matching list entries are
					// replaced with it; ta is not replaced here.
					MessageManager.dispatch("TaskGiveup", giveUpTask, id);

					List<Task> taskList = DataCache.playerData.mySelfData.taskList;
					for(int k = 0;k< taskList.Count;k++){
						if(id == taskList[k].id){
							DataCache.playerData.mySelfData.taskList[k] = giveUpTask;
						}
					}
				}

			}else{
				
				if(data.ContainsKey("state")){
					long state = Convert.ToInt64(data["state"]);
					refreshState(state);
				}

				LogManager.debug(data,ErrorData.getErrorString(code));
			}
		}

		//任务数据更新
		private void updateTaskData(JsonObject data){
			
			List<Task> taskList = DataCache.playerData.mySelfData.taskList;
			for(int k = 0;k< taskList.Count;k++){
				if(id == taskList[k].id){
					Task tempTask = taskList[k];
					// The matching entry's taskData is parsed from data, and "TaskUpdate" is
					// dispatched with that entry.
					tempTask.taskData.parse(data);
					DataCache.playerData.mySelfData.taskList[k].taskData.parse(data);
					MessageManager.dispatch("TaskUpdate", tempTask);
				}
			}
		}
	}
}
