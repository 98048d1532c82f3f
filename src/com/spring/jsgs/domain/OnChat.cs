/*
 * Parses one chat message into OnChat, including an optional nested ToPlayer, and rewrites its
 * content into a line worded from the local player's side: messages to you, messages you sent, and
 * messages between others each get their own phrasing.
 */
using System;
using com.spring.mainScene.Popups;
using SimpleJson;
using garnotix.units;
using com.spring.jsgs.units;
using com.spring.mainScene;
using com.spring.mainScene.Fight;
namespace com.spring.jsgs.domain
{
	public class OnChat
	{
		public string uid;
		public string content;
		public string scope;
		public string from;
		public string fromImgId = string.Empty;
		public ToPlayer toPlayer;
		public string toName;
		public int emotedId = 0;
		public long menpaiId;
		public OnChat ()
		{
		}
		public void parseMsg(JsonObject data)
		{
			// nameContent keeps the raw text; it stays empty when the content key is missing, and
			// then content is not rewritten.
			string nameContent = string.Empty;
			if (data.ContainsKey("uid")) {
				uid = System.Convert.ToString(data["uid"]);
			}
			if (data.ContainsKey("content")) {
				content = System.Convert.ToString(data["content"]);
				nameContent = content;
			}
			if (data.ContainsKey("scope")) {
				scope = System.Convert.ToString(data["scope"]);
			}
			
			// from and toName are reset to empty on every parse, so the comparisons below test
			// against empty strings.
			from = string.Empty;
			if (data.ContainsKey("from")) {
				from = System.Convert.ToString(data["from"]);
			}
			
			toName = string.Empty;
			if (data.ContainsKey("toName")) {
				toName = System.Convert.ToString(data["toName"]);
			}
			if (data.ContainsKey("emotedId")) {
				emotedId = System.Convert.ToInt32(data["emotedId"]);
			}
			if (data.ContainsKey("fromImgId")) {
				fromImgId = System.Convert.ToString(data["fromImgId"]);
			}
			if (data.ContainsKey("toPlayer")) {
				toPlayer = new ToPlayer();
				// The toPlayer value is turned to text and parsed again into a JsonObject.
				JsonObject jsonObject =(JsonObject)SimpleJson.SimpleJson.DeserializeObject(data["toPlayer"].ToString());
				toPlayer.parse(jsonObject);
			}
			if (data.ContainsKey("menpaiId"))
			{
				menpaiId = System.Convert.ToInt64(data["menpaiId"]);
			}
			if(nameContent!=string.Empty){

			// The case where the message is addressed to you is checked first, so a message from
			// yourself to yourself uses the incoming wording. The fixed scope value picks the
			// whispered variant of that wording.
			if(toName == DataCache.playerData.mySelfData.name){
				if(scope == "279106"){
					content = from+"悄悄的对你说："+nameContent;
				}else{
					content = from+"对你说："+nameContent;
				}
			}else if(from == DataCache.playerData.mySelfData.name){
				if(toName ==string.Empty){
					content = "你说："+nameContent;
				}else{
					content = "你对"+toName+"说："+nameContent;
				}
			}else{
				// Third-party example: from A, toName empty and content hi give A说：hi.
				if(toName!=string.Empty){
					content = from+"对"+toName+"说："+nameContent;
				}else{
					content = from+"说："+nameContent;
				}
			}
			}
		}
	}
	public class ToPlayer{
		public long pid;
		public long menpaiId;
		public int sex;
		public int age;
		public string imgId;
		public ToPlayer ()
		{
		}

		public void parse(JsonObject data){
			if (data.ContainsKey("pid")) {
				pid = System.Convert.ToInt64(data["pid"]);
			}
			if (data.ContainsKey("menpaiId"))
			{
				menpaiId = System.Convert.ToInt64(data["menpaiId"]);
			}
			if (data.ContainsKey("sex")) {
				sex = System.Convert.ToInt32(data["sex"]);					
			}
			if (data.ContainsKey("age")) {
				age = System.Convert.ToInt32(data["age"]);					
			}		
			if (data.ContainsKey("imgId")) {
				imgId = System.Convert.ToString(data["imgId"]);
			}
		}
	}
}
