/*
 * Shows the player's task list as TaskItem rows under a UIGrid and keeps them in step with task
 * events sent through MessageManager. init rebuilds every row from
 * DataCache.playerData.mySelfData.taskList. For each row, initOne works out the state and any
 * cooldown or time-limit countdown from the client clock, the task's completeTime and the disTime
 * offset. Event handlers then update a row's progress text, mark it complete, remove or add rows,
 * or, after a task starts, apply server deletions and updates to the shared task list. Listeners
 * are registered in Start and removed in OnDestroy, and the list is rebuilt when the panel comes
 * back from an application pause.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Popups.Mission
{
    public class TaskPanel:MonoBehaviour
    {
        public UIButton zhuxianBtn;
        public UIButton menpaiBtn;
        public UIButton richangBtn;
        public UIScrollBar scollBar;
        public UISprite roleSprite;
        public UILabel infoLabel, awardLabel, progressLabel;
        public GameObject panel, grid;
        public MessagePanel messagePanel;
        public TaskItem taskItem;
        private PlayerData pd;
        /// <summary>
        /// Rows currently in the grid, in creation order; handlers look rows up here by task id, so
        /// it must match the grid's children.
        /// </summary>
        private List<TaskItem> dailyList;

        /// <summary>
        /// Id of the task named by the latest "TaskCompelet" message.
        /// </summary>
        private long currentTaskId;
        private long currentTime;
        /// <summary>
        /// Seconds subtracted from elapsed time before it is compared with a cooldown or time
        /// limit, and added back to the countdown; see initOne.
        /// </summary>
        private long disTime = 35;// 消除后端与客户端时间的统一性

        void Awake()
        {
            // The reply goes to getSeverTime, which sets currentTime; initOne and init overwrite
            // it again from the client clock.
            PopupClient.getSeverTime(getSeverTime);// 获取后台时间
        }

        void Start()
        {
            // 获取当前任务的信息
            MessageManager.addListener("GetTaskInfo", setDailyData);
            MessageManager.addListener("OnTaskReward", showReward);
            MessageManager.addListener("TaskCompelet", taskBack);//接受任务
            MessageManager.addListener("TaskUpdate", updateProgress); // 当前任务进度更新
            MessageManager.addListener("TaskCompeletNotice", taskCompelet);//提交任务
            MessageManager.addListener("TaskGiveup", taskGiveup);//放弃任务
            MessageManager.addListener("Task_Del", taskDel);//删除任务
            MessageManager.addListener("Task_Add", taskAdd);// 添加任务

            // Builds the rows once the panel's references are ready; later rebuilds come from
            // OnEnable, OnApplicationPause and taskBack.
            init();
        }

        void OnDestroy()
        {
            MessageManager.removeListener("GetTaskInfo", setDailyData);
            MessageManager.removeListener("OnTaskReward", showReward);
            MessageManager.removeListener("TaskCompelet", taskBack);
            MessageManager.removeListener("TaskUpdate", updateProgress);
            MessageManager.removeListener("TaskCompeletNotice", taskCompelet);
            MessageManager.removeListener("TaskGiveup", taskGiveup); 
            MessageManager.removeListener("Task_Del", taskDel);
            MessageManager.removeListener("Task_Add", taskAdd);
        }

        void OnEnable()
        {
            // The scroll view is reset 0.1 s later, giving the grid time to lay out its rows; the
            // same delay follows init.
            Invoke("laterRefash", 0.1f);
            // The flag is cleared after one rebuild, so a later enable rebuilds again only if it
            // is set anew.
            if (DataCache.isPause)
            {
                init();
                DataCache.isPause = false;
            }
        }

        void OnApplicationPause(bool isPause)
        {
            // Only resuming (isPause false) rebuilds the list, so countdowns are recomputed from
            // the clock after time spent in the background.
            if (!isPause)
            {
                init();
            }
        }

        // 获取服务器时间
        private void getSeverTime(int code, JsonObject data)
        {
            // Only a 200 reply carrying "time" is used; currentTime then takes the client clock in
            // Unix seconds.
            if (code == 200)
            {
                if (data.ContainsKey("time"))
                {
                    long bt = Convert.ToInt64(data["time"]) / 1000;
                    DateTime beginTime = DateTime.Now;// 获取客户端时间
                    currentTime = beginTime.ToUnix();
                }
            }
        }

        /*** 初始化某个任务 ***/
        private void initOne(TaskItem item, Task task)
        {
            // States 0, 1 and 3 are kept as they are; state 2 is first turned into 9 so that, like
            // any other state, it can enter cooldown. A task still within cold seconds of
            // completeTime (in milliseconds, hence the /1000) gets state 2 and a cooldown
            // countdown. A state 0 task with a timeLimit above 0 gets a limit countdown or, once
            // past it, state 9. The new state is written back into task before the row is filled.
            int seconds = 0;
            bool isCool = false;
            currentTime = DateTime.Now.ToUnix();//获取客户端时间
            long beginTime = task.completeTime / 1000;//开始时间
            long cold = task.cooldown;//间隔时间
            long wait = task.timeLimit;//最长时间
            long currentState = task.taskState;//任务状态
            seconds = Convert.ToInt32(task.cooldown);
            if (currentState == 2)
            {
                currentState = 9;
            }
            
            // Example: with cold 60 and 50 s elapsed, 50 - 35 = 15 is under 60, so the row cools
            // down for (60 - 50) + 35 = 45 s.
            if ((currentTime - beginTime - disTime) < cold 
                && ((currentState != 0) && (currentState != 1) && (currentState != 3)))
            {
                currentState = 2;
                seconds = Convert.ToInt32((cold - (currentTime - beginTime)) + disTime);
                item.setCoolInterval(seconds,true);
                isCool = true;
            }
            /*时限任务*/
            if (currentState == 0 && wait > 0)
            {
                // Example: with wait 300 and 100 s elapsed, 100 - 35 = 65 is under 300, so the
                // countdown is (300 - 100) + 35 = 235 s; with 400 s elapsed, 365 is not under 300
                // and the task becomes state 9.
                if ((currentTime - beginTime - disTime) < wait)
                {
                    seconds = Convert.ToInt32((wait - (currentTime - beginTime)) + disTime);
                    item.setLimitInterval(seconds,true);
                    isCool = true;
                }
                else
                {
                    currentState = 9;
                }
            }

            // getProgress gives 0 for task types it does not list.
            string desc = " 进度：" + getProgress(task) + "/" + task.num;
            task.taskState = currentState;
            item.setData(task, desc, isCool);
        }

        // 初始化
        public void init() // 按读取的类进行状态的修改
        {
            // Every interval registered with GlobalManager is removed first so countdowns of
            // destroyed rows stop; then the grid is emptied and one row is created per task in the
            // list.
            GlobalManager.removeAllInterval();
            clearGrid(grid.GetComponent<UIGrid>());
            pd = DataCache.playerData.mySelfData;
          
            infoLabel.text = string.Empty;
            awardLabel.text = string.Empty;
            progressLabel.text = string.Empty;
            dailyList = new List<TaskItem>();
            
            int count = pd.taskList.Count;
            roleSprite.spriteName = pd.imgId;
            for (int i = 0; i < count; i++)
            {
                DateTime beginTime = DateTime.Now;//获取客户端时间
                currentTime = beginTime.ToUnix();
                TaskItem item = Instantiate(taskItem) as TaskItem;
                item.gameObject.transform.parent = grid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                
                initOne(item, pd.taskList[i]);                
                dailyList.Add(item);
            }
            // The grid repositions on its next update rather than at once.
            grid.GetComponent<UIGrid>().repositionNow = true;
            Invoke("laterRefash", 0.1f);
        }

        private void laterRefash()
        {
            panel.GetComponent<UIScrollView>().ResetPosition();
            scollBar.value = 0;
        }

        /*** 取消任务成功 ****/
        private void taskGiveup(Message msg)
        {
            // args are the task and its id; the row with that id is recomputed through initOne.
            Task task = (Task)msg.args[0];
            long id = Convert.ToInt64(msg.args[1]);
            initOne(getTaskItem(id), task);
        }

        /*** 获取任务进度 ***/
        private long getProgress(Task task)
        {
            // Picks the counter that matches the task type: types 0 and 5 count mobs killed, 1
            // players killed, 2, 6, 7 and 8 items found, 3 and 20 NPCs talked to; every other type
            // gives 0.
            long type = task.type;
            long progress = 0;
            switch (type)
            {
                case 0:
                case 5:
                    progress = task.taskData.mobKilled;
                    break;
                case 1:
                    progress = task.taskData.playerKilled;
                    break;
                case 2:
                case 6:
                case 7:
                case 8:
                    progress = task.taskData.itemFound;
                    break;
                case 3:
                case 20:
                    progress = task.taskData.npcTalked;
                    break;
            }
            return progress;
        }

        /*** 更新任务信息 ***/
        private void updateProgress(Message msg)
        {
            // Progress is read from the task in pd.taskList with the message's id, not from the
            // message's task object. Every row with that id gets the description, then progress
            // over the row's own task num. Example: desc "Kill wolves:at the hill" with progress 3
            // and num 10 gives "Kill wolves 进度：3/10".
            Task task = (Task)msg.args[0];
            for (int i = 0; i < dailyList.Count; i++)
            {
                if (dailyList[i].id == task.id)
                {
                    Task currentTask = getCurrentTask(task.id);
                    long progress = getProgress(currentTask);
                    string desc = currentTask.desc;
                    // The text before ':' in desc is shown; a desc without one is shown whole.
                    int index = desc.IndexOf(":");
                    dailyList[i].infoLabel.text = (index < 0 ? desc : desc.Substring(0, index)) + " 进度：" + progress + "/" +dailyList[i].ta.num;
                }
            }
        }

        /*** 完成任务 ***/
        private void taskCompelet(Message msg)
        {
            // Every row with the id is set to state 1, submitted, and has both countdowns stopped
            // with 0 seconds.
            long id = Convert.ToInt64(msg.args[0]);
            for (int i = 0; i < dailyList.Count; i++)
            {
                if (id == dailyList[i].id)
                {                    
                    dailyList[i].ta.taskState = 1;
                    dailyList[i].taskSubmit();
                    dailyList[i].setCoolInterval(0, false);
                    dailyList[i].setLimitInterval(0, false);
                }
            }
        }

        // 初始化点击按钮设置
        private void taskInit(long id)
        {
            // Gives the task a fresh MyTaskData, so its progress restarts, sets state 2 and clears
            // the progress label.
            for (int i = 0; i < pd.taskList.Count; i++)
            {
                if (id == pd.taskList[i].id)
                {
                    pd.taskList[i].taskData = new MyTaskData();
                    pd.taskList[i].taskState = 2;
                    progressLabel.text = string.Empty;
                }
            }
        }

        /*** 每日任务信息的改变 ***/
        private void setDailyData(Message msg)
        {
            // args[0] is a task id; the detail labels show that task's progress, accept text and
            // rewards. Example: exp 100 and silver 50 with no other rewards give "奖励：经验100、银两50两".
            // Item and equipment rewards are named from the DataCache lists.
            for (int i = 0; i < pd.taskList.Count; i++)
            {
                if (pd.taskList[i].id == Convert.ToInt64(msg.args[0]))
                {
                    progressLabel.text = "进度：" + getProgress(pd.taskList[i]) + "/" + pd.taskList[i].num;
                    infoLabel.text = pd.taskList[i].acceptTalk;
                    string reward = "奖励：";
                    if (pd.taskList[i].exp > 0)
                    {
                        reward = reward + "经验" + pd.taskList[i].exp;
                    }
                    if (pd.taskList[i].silver > 0)
                    {
                        reward = reward + "、银两" + pd.taskList[i].silver + "两";
                    }
                    if (pd.taskList[i].gold > 0)
                    {
                        reward = reward + "、黄金" + pd.taskList[i].gold + "两";
                    }
                    if (pd.taskList[i].skillPoint > 0)
                    {
                        reward = reward + "、潜能" + pd.taskList[i].skillPoint + "点";
                    }
                    if (pd.taskList[i].itemList != null && pd.taskList[i].itemList.Count > 0)
                    {
                        for (int a = 0; a < pd.taskList[i].itemList.Count; a++)
                        {
                            reward = reward + "、" + getItemName(pd.taskList[i].itemList[a]);
                        }
                    }
                    if (pd.taskList[i].equipmentList != null && pd.taskList[i].equipmentList.Count > 0)
                    {
                        for (int a = 0; a < pd.taskList[i].equipmentList.Count; a++)
                        {
                            reward = reward + "、" + getEquipName(pd.taskList[i].equipmentList[a]);
                        }
                    }
                    awardLabel.text = reward;
                }
            }
        }

        /*** 获取装备的名称 ***/
        private string getEquipName(long id)
        {
            // Linear search of the DataCache equipment by id; the name is "一" + unit + name, or
            // empty when no entry matches.
            string equipName = string.Empty;
            List<EquipmentData> elist = DataCache.equipmentList.equipmentList;
            if (elist.Count > 0)
            {
                for (int i = 0; i < elist.Count; i++)
                {
                    if (id == elist[i].id)
                    {
                        equipName = "一" + elist[i].unit + elist[i].name;
                        return equipName;
                    }
                }
            }
            return equipName;
        }

        /*** 获取道具的名称 ***/
        private string getItemName(long id)
        {
            // Same search over the DataCache item data; returns empty when no entry matches.
            string itemName = string.Empty;
            List<ItemData> elist = DataCache.itemList.itemDataList;
            if (elist.Count > 0)
            {                
                for (int i = 0; i < elist.Count; i++)
                {
                    if (id == elist[i].id)
                    {
                        itemName = "一"+elist[i].unit+elist[i].name;
                        return itemName;
                    }
                }
            }
            return string.Empty;
        }

        /*** 顶部进度提示 ***/
        private void showReward(Message msg)
        {
            // Only a message with exactly one argument is shown, wrapped in a green color tag for
            // the label.
            if (msg.args.Length == 1)
            {
                string strInfo = "[00ff00]" + Convert.ToString(msg.args[0]) + "[-]";                
                messagePanel.open(strInfo);
            }
        }
        

        /*** 删除放弃的任务***/
        private void taskDel(Message msg)
        {
            // args[0] is a list of task ids; each matching row has its countdowns removed, its
            // object destroyed and its entry taken out of dailyList, then the grid lays out again.
            List<long> ids = (List<long>)msg.args[0];
            for (int i = 0; i < ids.Count; i++)
            { 
                for (int j = 0; j < dailyList.Count; j++)
                { 
                    if (ids[i] == dailyList[j].id)
                    {
                        dailyList[j].delAllInterval();
                        Destroy(dailyList[j].gameObject);
                        dailyList.RemoveAt(j);
                    }
                }
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        }

        /*** 添加新任务 ***/
        private void taskAdd(Message msg)
        {
            // Rows for new tasks are appended after the existing ones and set up as in init,
            // without rebuilding the rest.
            List<Task> tasks = (List<Task>)msg.args[0];
            for (int i = 0; i < tasks.Count; i++)
            {
                TaskItem item = Instantiate(taskItem) as TaskItem;
                item.gameObject.transform.parent = grid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                initOne(item,tasks[i]);
                dailyList.Add(item);
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        }


        /*** 任务开始后回调 ***/
        private void taskBack(Message msg)
        {
            // args are the server reply and the started task's id. Tasks listed under
            // "deleteTaskIds" are removed from the player data and the whole list is rebuilt; if
            // the started task is among them, it is not reset. Each entry in "updateTask" is
            // parsed into the task with the started id, and "repeatTaskIds" is only logged.
            JsonObject json = (JsonObject)msg.args[0];
            currentTaskId = Convert.ToInt64(msg.args[1]);
            bool isAdd = false;
            if (json.ContainsKey("deleteTaskIds")) // 前端执行任务的时候，后台可能将其他的有时限的任务删掉
            { // 将那些已经删除的任务界面上删掉
                List<object> deletedIds = JsonTransform.josnToArray((JsonObject)json["deleteTaskIds"]);
                for (int i = 0; i < deletedIds.Count;i++)
                {
                    if (currentTaskId == Convert.ToInt64(deletedIds[i]))
                    {
                        isAdd = true;
                    }
                    DataCache.playerData.mySelfData.delTask(Convert.ToInt64(deletedIds[i]));
                }
                if (deletedIds.Count > 0)
                {
                    init();
                }
            }
            if (json.ContainsKey("repeatTaskIds"))
            {
                LogManager.debug("重复任务：" + json["repeatTaskIds"]);
            }

            if (json.ContainsKey("updateTask"))
            {
                List<object> updates = JsonTransform.josnToArray((JsonObject)json["updateTask"]);
                for (int i = 0; i < updates.Count; i++)
                {
                    for (int j = 0; j < pd.taskList.Count; j++)
                    {
                        if (currentTaskId == pd.taskList[j].id)
                        {
                            pd.taskList[j].parse((JsonObject)updates[i]);
                        }
                    }
                }
            }
            // The reset leaves the started task in state 2 with empty progress in the player data.
            if (!isAdd)
            {
                taskInit(currentTaskId);
            }
        }

        /*获取单个任务*/
        private Task getCurrentTask(long id)
        {
            // Returns the first task in the player's list with the id, or null.
            for (int i = 0; i < pd.taskList.Count; i++)
            {
                if (id == pd.taskList[i].id)
                {
                    return pd.taskList[i];
                }
            }
            return null;
        }

        /*获取taskitem*/
        private TaskItem getTaskItem(long id)
        {
            // Returns the first row with the id, or null.
            for (int i = 0; i < dailyList.Count; i++)
            {
                if (dailyList[i].id == id)
                {
                    return dailyList[i];
                }
            }
            return null;
        }

        // 清空网格
        private void clearGrid(UIGrid grid)
        {
            // Destroy takes effect at the end of the frame, so the child count and indexes stay
            // valid through the loop.
            int count = grid.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                Destroy(grid.transform.GetChild(i).gameObject);
            }
            grid.Reposition();
        }


        
    }

    /// <summary>
    /// Conversions between DateTime and Unix seconds, used by the task timers.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static long ToUnix(this DateTime date)
        {
            // Unix timestamp is seconds past epoch
            DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // The epoch is converted to the local clock, so subtracting a local time such as
            // DateTime.Now gives seconds since the Unix epoch; Math.Floor drops the fraction.
            return (long)Math.Floor((date - dt).TotalSeconds);
        }

        /// <summary>
        /// Adds the seconds to the UTC epoch and converts the result to local time.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(this long unixTimeStamp)
        {
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dtDateTime;
        }

        /// <summary>
        /// Returns the Unix epoch as a DateTime of unspecified kind, whatever the value it extends.
        /// </summary>
        public static DateTime MinValue(this DateTime sqlDateTime)
        {
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return dtDateTime;
        }
    }
}
