/*
 * Holds task records sent by the server, plus a plain weapon record that has no parser. Task.parse
 * copies each key it recognises from a JsonObject into a field, and a field whose key is absent
 * keeps its earlier value. It builds the item and equipment id lists through
 * JsonTransform.josnToArray. The nested taskData value is turned back into text, parsed again by
 * SimpleJson and passed to MyTaskData.parse, which copies location and counter fields in the same
 * way. Inside Task.parse, desc must be read before completeCondition, because the lookup key for
 * the condition comes from desc.
 */
using System;
using System.Collections.Generic;
using garnotix.units;
using SimpleJson;
//装备
namespace com.spring.jsgs.domain
{

    /// <summary>
    /// Only holds fields and has no parse, so every field stays at its default until outside code
    /// sets it.
    /// </summary>
    public class Weapon
    {
        public int id;
        public string name;
        public string englishName;
        public string kind;
        public string weaponType;
        public string unit;
        public long silver;
        public long gold;
        public string color;
        public string heroLevel;

        public string desc;
        public Weapon()
        {
        }
    }

    /// <summary>
    /// One task entry, such as an entry of the curDailyTasks array, filled by calling parse on a
    /// new instance.
    /// </summary>
    public class Task
{
	public string acceptTalk;
	public string workTalk;
	public string finishTalk;
		
	public List<long> itemList;
	
	public string name;
	public long id;
	public long exp;
		
	//任务奖励 声望
	public long silver;
		
	//任务奖励 银两
	public long gold;
		
	//任务奖励 金两
	public int skillPoint;
		
	//任务奖励 技能点
	public long type;
		
	//任务 类型
	public string desc;
		
	//使用时不用到
	public int minLevel;
		
	//不用
	public int maxLevel;
		
	public long timeLimit;
		
	public long cooldown;
		
	public List<long> equipmentList;
		
	//任务奖励
	public MyTaskData taskData;
		
	//任务详细数据
	public long taskState;
		
	//任务状态
	public string imgId;
		
	//任务抬头图片资源ID
	public int num;
		
	// 条件数 进度数
	public long completeTime;//完成时间

	public Task(){
	
	
	}
		//解析
  public void parse(JsonObject data)
  {
	if (data.ContainsKey("acceptTalk")) {
		    acceptTalk = Convert.ToString(data["acceptTalk"]);
        }
		if (data.ContainsKey("workTalk")) {
			workTalk = Convert.ToString(data["workTalk"]);
		}
		if (data.ContainsKey("finishTalk")) {
			finishTalk = Convert.ToString(data["finishTalk"]);
		}
		
		// This list is replaced on every parse, so after a parse it is not null even when item is
		// absent or empty.
		itemList = new List<long>();
		if (data.ContainsKey("item")) {
		// A value whose string form is empty means no items. Only a non-empty value is cast to
		// JsonObject and walked.
		if(Convert.ToString(data["item"]) != string.Empty){
			List<object> itemArr = JsonTransform.josnToArray((JsonObject)data["item"]);
			for (int i = 0; i < itemArr.Count; i++) {
				itemList.Add(Convert.ToInt64(itemArr[i]));
			}
		}
		}
		
		if (data.ContainsKey("name")) {
			name = Convert.ToString(data["name"]);
		}
		
		if (data.ContainsKey("id")) {
			id = Convert.ToInt32(data["id"]);
		}	
		if (data.ContainsKey("exp")) {
			exp = Convert.ToInt64(data["exp"]);
		}
		
		
		
		if (data.ContainsKey("silver")) {
			silver = Convert.ToInt64(data["silver"]);
		}
		
		if (data.ContainsKey("gold")) {
			gold = Convert.ToInt64(data["gold"]);
		}
		
		if (data.ContainsKey("skillPoint")) {
			skillPoint = Convert.ToInt32(data["skillPoint"]);
		}
		
		if (data.ContainsKey("type")) {
			type = Convert.ToInt64(data["type"]);
		}
		
		if (data.ContainsKey("desc")) {
			desc = Convert.ToString(data["desc"]);
			
			string s = desc;
			// imgId is everything after the first ':' in desc. With no ':', IndexOf gives -1, start
			// becomes 0, and the whole desc is used.
			int start = s.IndexOf(":", 0) + 1;
	        imgId = s.Substring(start, (s.Length - start));
		}
		
		if (data.ContainsKey("minLevel")) {
			minLevel = Convert.ToInt32(data["minLevel"]);
		}
		if (data.ContainsKey("maxLevel")) {
			maxLevel = Convert.ToInt32(data["maxLevel"]);
		}
		
		if (data.ContainsKey("timeLimit")) {
			timeLimit = Convert.ToInt64(data["timeLimit"]);
		}
		
			
		if (data.ContainsKey("cooldown")) {
			cooldown = Convert.ToInt64(data["cooldown"]);
		}
		
		// Built the same way as itemList: a fresh list on every parse, filled only from a
		// non-empty equipment value.
		equipmentList = new List<long>();
		if (data.ContainsKey("equipment")) {
			if(Convert.ToString(data["equipment"]) != string.Empty){
			List<object> equipment = JsonTransform.josnToArray((JsonObject)data["equipment"]);
			for (int i = 0; i < equipment.Count; i++) {
				equipmentList.Add(Convert.ToInt64(equipment[i]));
			}
			}
		}
		// taskData is created whenever the key exists, but it is filled only when the value is
		// neither null nor empty. Otherwise it stays a default MyTaskData with zeros and nulls.
		if (data.ContainsKey("taskData")) {
			taskData = new MyTaskData();
			JsonObject jData = new JsonObject();
			if(data["taskData"] != null && data["taskData"]  != string.Empty){
			// The value is turned into a string and parsed again, so it needs a string form that
			// SimpleJson can read as an object.
			jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(((data["taskData"]).ToString()));
			taskData.parse(jData);
			}
		}
		if (data.ContainsKey("taskState")) {
			taskState = Convert.ToInt64(data["taskState"]);
		}
		
		
		if (data.ContainsKey("completeCondition")) {
			JsonObject _completeCondition = (JsonObject)(data["completeCondition"]);
			// The progress count is looked up under imgId, which comes from desc above; with no
			// desc there is no key and num stays as it was.
			if (imgId != null && _completeCondition.ContainsKey(imgId)){
		
		   	
				num = Convert.ToInt32(_completeCondition[imgId]);
				 
			}
		
		}
		// Read last. It does not depend on any other field.
		if (data.ContainsKey("completeTime")) {
		    completeTime = Convert.ToInt64(data["completeTime"]);
		}
		
		
	
    }//parse end
}

/// <summary>
/// Location, type name and progress counters for one task, filled by MyTaskData.parse from the
/// object that Task.parse deserializes. A key that is absent leaves its field unchanged.
/// </summary>
public class MyTaskData
{
	public long roomId;		// 房间id  v
	public string roomName;//  房间名称  v
	
	public long areaId;		//区域id  v
	public string areaName;		//区域名称  v
	
	public string typeName;

	public MyTaskData(){
	
	
	}
	
	
	public long mobKilled;
	public long playerKilled;
	public long itemFound;
	public long npcTalked;

	public long qiangdaoKilled;
	public long shanzeiKilled;
	public long caihuadadaoKilled;
	public long cikeKilled;

	public void parse(JsonObject data)
   {
		if (data.ContainsKey("roomId")) {
			roomId = Convert.ToInt64(data["roomId"]);
		}
		if (data.ContainsKey("roomName")) {
			roomName = Convert.ToString(data["roomName"]);
		}
		if (data.ContainsKey("areaId")) {
			areaId = Convert.ToInt64(data["areaId"]);

		}
		if (data.ContainsKey("areaName")) {
			areaName = Convert.ToString(data["areaName"]);

		}
		if (data.ContainsKey("typeName")) {
			typeName = Convert.ToString(data["typeName"]);
		}
		if (data.ContainsKey("mobKilled")) {
			mobKilled = Convert.ToInt64(data["mobKilled"]);

		}
		if (data.ContainsKey("playerKilled")) {
			playerKilled = Convert.ToInt64(data["playerKilled"]);
		}
		if (data.ContainsKey("itemFound")) {
			itemFound = Convert.ToInt64(data["itemFound"]);
		}
		if (data.ContainsKey("npcTalked")) {
			npcTalked = Convert.ToInt64(data["npcTalked"]);

		}
		if (data.ContainsKey("qiangdaoKilled")) {
			qiangdaoKilled = Convert.ToInt64(data["qiangdaoKilled"]);
		}
		if (data.ContainsKey("shanzeiKilled")) {
			shanzeiKilled = Convert.ToInt64(data["shanzeiKilled"]);
		}
		if (data.ContainsKey("caihuadadaoKilled")) {
			caihuadadaoKilled = Convert.ToInt64(data["caihuadadaoKilled"]);
		}
		if (data.ContainsKey("cikeKilled")) {
			cikeKilled = Convert.ToInt64(data["cikeKilled"]);
		}
		
	
	
  }
 }
}
