/*
 * Keeps the loaded emote definitions and turns a chat emote into the text the local player sees.
 * parse appends one EmotedData per key. emotedDeal picks a template by comparing the sender, the
 * target and the player's own name, then replace fills in names and forms of address. The three
 * address helpers choose a word from sex, age and sect id. The position in emotedList is the
 * lookup key: emote id 1 is index 0.
 */
using System;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using SimpleJson;

namespace com.spring.jsgs.domain
{
	public class EmotedList
	{
		/// <summary>
		/// 表情列表
		/// </summary>
		public List<EmotedData> emotedList = new List<EmotedData>();
		
		public EmotedList()
		{
		}
		
		/// <summary>
		/// Appends without clearing. Order follows jo.Keys, and emotedDeal indexes by emotedId - 1,
		/// so keys must enumerate in id order.
		/// </summary>
		public void parse(JsonObject jo){
			foreach (string keys in jo.Keys) {
				EmotedData ed = new EmotedData();
				ed.parse((JsonObject)jo[keys]);
				emotedList.Add(ed);
			}
		}
		
		/// <summary>
		/// 返回 文字已经处理成 最后效果
		/// </summary>
		/// <param name="chat">Chat.</param>
		public string emotedDeal(OnChat chat){
			string emotedStr = string.Empty;
			string from  = chat.from;//来源者
			string to = chat.toName;//目标者
			string self = DataCache.playerData.mySelfData.name;//操作者
			
			// An emotedId of 0 or above Count indexes outside the list and throws.
			int id = chat.emotedId - 1;
			// With a target, five cases are told apart. Example: self "A", from "B", to "A" fails
			// the first four tests and reaches the last branch, the template addressed to me, with
			// $P and $p both becoming "你".
			if (to != null && to != string.Empty ) {			
				if (self.Equals(to) && self == from) {
					// A missing or empty template leaves emotedStr empty, and that empty string is
					// returned.
					if(emotedList[id].myself_self != null && emotedList[id].myself_self != string.Empty ){
						emotedStr = emotedList[id].myself_self;//自己对自己
						emotedStr = replace(chat,emotedStr);
						// $P and $p are replaced after replace, which does not handle them.
						emotedStr = emotedStr.Replace("$P","你");
					}
					 
				}else if (from.Equals(to)) {
					if(emotedList[id].others_self != null && emotedList[id].others_self != string.Empty ){
						emotedStr = emotedList[id].others_self;//他人对自己
						emotedStr = replace(chat,emotedStr);
					}
				}else if (from.Equals(self)) {
					if(emotedList[id].myself_target != null && emotedList[id].myself_target != string.Empty ){
						emotedStr = emotedList[id].myself_target;//自己对别人
						emotedStr = replace(chat,emotedStr);
						emotedStr = emotedStr.Replace("$P",from);
						emotedStr = emotedStr.Replace("$p",to);
					}
					
				}else if (!self.Equals(to) && self != from) {		
					
					if(emotedList[id].others_target != null && emotedList[id].others_target != string.Empty ){
						emotedStr = emotedList[id].others_target;	//他人对他人												
						emotedStr = replace(chat,emotedStr);
						emotedStr = emotedStr.Replace("$P",to);
						emotedStr = emotedStr.Replace("$p",to);
					}
					
				}else {
					if(emotedList[id].target != null && emotedList[id].target != string.Empty ){
						emotedStr = emotedList[id].target;//别人对我
						emotedStr = replace(chat,emotedStr);
						emotedStr = emotedStr.Replace("$P","你");
						emotedStr = emotedStr.Replace("$p","你");
	                }
				}
			} else {
				// Without a target the emote goes to everyone; only the sender's identity picks
				// the template.
				if (self.Equals(from)) {
					if(emotedList[id].myself != null && emotedList[id].myself != string.Empty ){
						emotedStr = emotedList[id].myself;//自己
						emotedStr = replace(chat,emotedStr);
						emotedStr = emotedStr.Replace("$P","你");
						emotedStr = emotedStr.Replace("$p","你");
					}
					 
				} else {
					if(emotedList[id].others != null && emotedList[id].others != string.Empty ){
						emotedStr = emotedList[id].others;//别人
						emotedStr = replace(chat,emotedStr);
						emotedStr = emotedStr.Replace("$p","你");
						emotedStr = emotedStr.Replace("$P","你");
					}
					
				}
						
			}
			return emotedStr;
		}
		
		/// <summary>
		/// $R and $r use the local player's sex, age and sect; $C, $c, $S and $s use chat.toPlayer,
		/// which is read only when its placeholder appears. String.Replace is case-sensitive, so
		/// "$N" and "$n" do not overlap.
		/// </summary>
		string replace(OnChat chat ,string str){
			PlayerData player = DataCache.playerData.mySelfData;
			if(str.Contains("$N")){
				str = str.Replace("$N",chat.from);
			}
			if(str.Contains("$n")){
				str = str.Replace("$n",chat.toName);
			}
			if(str.Contains("$R")){
				str = str.Replace("$R",gethonourStr(player.sex,Convert.ToInt32(player.age),player.menpaiId));
			}
			if(str.Contains("$r")){
				str = str.Replace("$r",getCheapStr(player.sex,Convert.ToInt32(player.age),player.menpaiId));
			}
			if(str.Contains("$C")){
				str = str.Replace("$C",gethonourStr(chat.toPlayer.sex,chat.toPlayer.age,(int)chat.toPlayer.menpaiId));
			}
			if(str.Contains("$c")){
				str = str.Replace("$c",getCheapStr(chat.toPlayer.sex,chat.toPlayer.age,(int)chat.toPlayer.menpaiId));
			}
			if(str.Contains("$S")){
				str = str.Replace("$S",getModestyStr(chat.toPlayer.sex,chat.toPlayer.age,(int)chat.toPlayer.menpaiId));
			}
			if(str.Contains("$s")){
				str = str.Replace("$s",getModestyStr(chat.toPlayer.sex,chat.toPlayer.age,(int)chat.toPlayer.menpaiId));
			}
			
			return str;
		}
		
		/// <summary>
		 /// 尊敬的称呼
		 /// </summary> 
		string gethonourStr(int sex,int age,int menpaiId){
			// Sex 0 and 1 each have sect-specific cases with age thresholds of 20 and 50. For
			// example, sex 0, age 55 and an unlisted sect reach the default branch and return
			// "婆婆". Any other sex value returns "阁下".
			switch (sex) {
				case 0 ://女性
					switch(menpaiId){
						case 1600://尼姑派
							if(age < 20){//小
								return "小师太";
							}else {
								return "师太";
							}
						case 1500://道姑
							if(age < 20){//小
								return "小仙姑";
							}else {
								return "仙姑";
							}
						default:
							if(age < 20){//小
								return "小姑娘";
							}else if(age < 50){//老
								return "姑娘";
							}else {
								return "婆婆";
							}
					}
				case 1 ://男性
					switch(menpaiId){
						case 1200://和尚
							if(age < 20){//小
								return "小师父";
							}else {
								return "大师";
							}
						case 1500://道士
							if(age < 20){//小
								return "小道兄";
							}else {
								return "道长";
							}
						case 1900://藏僧
							if(age < 20){//小
								return "小师父";
							}else {
								return "上人";
							}
						
						default:
							if(age < 20){//小
								return "小兄弟";
							}else if(age < 50){
								return "壮士";
							}else {
								return "老爷子";
							}
					}
			}
			return "阁下";
		}

		
		//贬低的称呼
		string getCheapStr(int sex,int age,int menpaiId){
			// Four sect ids share one result for sex 0. Sex 1 with sect 1500 ignores age. Any
			// other sex value returns "二货".
			switch (sex) {
				case 0 ://女性
					switch(menpaiId){
						case 1600://尼姑派
							return "贼尼";
						case 1400:
						case 1700://蜀山
						case 1800:
						case 1900://藏僧
							return "妖女";
						
						default:
							if(age < 20){//小
								return "小贱人";
							}else if(age < 50){
								return "贱人";
							} else {
								return "死老太婆";
							}
					}
				case 1 ://男性
					switch(menpaiId){
						case 1200://和尚
						case 1900://藏僧
							if(age < 20){//小
								return "小秃驴";
							}else if(age < 50){
								return "死秃驴";
							}else {
								return "老秃驴";
							}
						case 1500://道士
							return "死牛鼻子";
						default:
							if(age < 20){//小
								return "小王八蛋";
							}else if(age < 50){
								return "臭贼";
							}else {
								return "老匹夫";
							}
					}
			}
			return "二货";
		}
		
		string getModestyStr(int sex,int age,int menpaiId){
			
			// The local player's level decides the register (100 or below is humbler), while sex,
			// age and sect come from the caller. A sex other than 0 or 1 falls through to "在下".
			if(DataCache.playerData.mySelfData.level <= 100){
				switch (sex) {//性别
				case 0:
					switch (menpaiId) {
					case 1600:
						if(age < 50){
							return "贫尼";
						}else {
							return "老尼";
						}
					default:
						if(age < 20){
							return "小女子";
						}else if(age < 50){
							return "妾身";
						}else {
							return "老身";
						}
					}
				case 1:
					switch (menpaiId) {
					case 1200:
					case 1900:
					if(age < 50){
							return "贫僧";
						}else {
							return "老衲";
						}
					case 1500:
						return "贫道";
					default:
						if(age < 50){
							return "在下";
						} else{
							return "老头子";
						}
					}
				}
			}else {
					switch (sex) {//性别
					case 0:
						switch (menpaiId) {
						case 1600:
							if(age < 50){
								return "贫尼";
							}else {
								return "老尼";
							}
						default:
							if(age < 20){
								return "本姑娘";
							}else {
								return "老娘";
							}
						}
					case 1:
						switch (menpaiId) {
						case 1200:
							if(age < 50){
								return "大和尚我";
							}else {
								return "老和尚我";
							}
						case 1500:
							return "本山人";
						default:
							if(age < 50){
								return "大爷我";
							}else {
							return "老子";
						}
						}
					}
			}
			return "在下";
		}
	}
}
