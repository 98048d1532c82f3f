/*
 * Holds one emote definition read from JSON: id, name, code and seven template lines, one for each
 * combination of speaker and target. parse reads the top-level keys and, when a "descr" object is
 * present, the seven templates inside it. A key that is missing leaves its field unchanged.
 */
using System;
using SimpleJson;

namespace com.spring.jsgs.domain
{
	public class EmotedData
	{
		/// <summary>
		/// 编号
		/// </summary>
		public int id;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// code
		/// </summary>
		public string code;
		/// <summary>
		/// 说明
		/// </summary>
		public string descr;
		
		/// <summary>
		/// Templates carry placeholders that EmotedList fills in: $N becomes the sender, $n the
		/// target name, $R and $r forms of address, and $P/$p are replaced per case.
		/// </summary>
		public string others_target	;//"$N向$n作揖说道：『$R有礼了。』其他人说法
		
		public string myself_target;//"你向$n作揖道：『$R有礼了。』自己说法
		
		public string myself_self;//"你对着自己作揖道：『$R有礼了。』自己对自己的说法
		
		public string target;//"$N向你作揖道：『$R有礼了。』别人对我说法
		
		public string others_self; //$N对着自己作揖说道：『$R有礼了。』别人对着自己说法
		
		public string myself; //你说道：『$R有礼了。』自己对所有人说
		
		public string others;//$N说道：『$R有礼了。』自己以外的人对所有人说
		
		public EmotedData()
		{
			
		}
		
		public void parse(JsonObject data){
			if (data.ContainsKey("id")) {
				id = Convert.ToInt32(data["id"]);
			}
			if (data.ContainsKey("name")) {
				name = Convert.ToString(data["name"]);
			}
			if (data.ContainsKey("code")) {
				code = Convert.ToString(data["code"]);
			}
			if (data.ContainsKey("descr")) {
				// The value is cast straight to JsonObject, so a "descr" that is not an object
				// throws here.
				JsonObject descrObj = (JsonObject)data["descr"];
				if(descrObj.ContainsKey("others_target")){
					others_target = Convert.ToString(descrObj["others_target"]);
				}
				if(descrObj.ContainsKey("myself_target")){
					myself_target = Convert.ToString(descrObj["myself_target"]);
				}
				if(descrObj.ContainsKey("myself_self")){
					myself_self = Convert.ToString(descrObj["myself_self"]);
				}
				if(descrObj.ContainsKey("target")){
					target = Convert.ToString(descrObj["target"]);
				}
				if(descrObj.ContainsKey("others_self")){
					others_self = Convert.ToString(descrObj["others_self"]);
				}
				if(descrObj.ContainsKey("myself")){
					myself = Convert.ToString(descrObj["myself"]);
				}
				if(descrObj.ContainsKey("others")){
					others = Convert.ToString(descrObj["others"]);
				}
			}
		}
	}
}
