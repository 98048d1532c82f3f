/*
 * Turns a chat push into display lines and stored entries: the nested msg becomes an OnChat, its
 * emote and its text are each posted to the public message panel, the chat is added to chatList,
 * and listeners are told through dispath from DataBase.
 */
using System.Collections.Generic;
using com.spring.mainScene.Popups;
using SimpleJson;
using garnotix.units;
using com.spring.jsgs.units;
using com.spring.mainScene;
using com.spring.mainScene.Fight;

namespace com.spring.jsgs.domain
{
	public class ChatList:DataBase
	{
		public List<OnChat> chatList = new List<OnChat>();
		public void parse (JsonObject data)
		{
			LogManager.debug(data);
			if (data.ContainsKey("msg")) {
				// The msg value is turned to text and parsed again, so it has to print as JSON.
				JsonObject msgData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(data["msg"].ToString());
				OnChat chat = new OnChat();
				chat.parseMsg(msgData);
				string content = chat.content;
				int emotedId = chat.emotedId;
				string form_info = string.Empty;
				
				if(emotedId>0){
					form_info ="[339999]"+DataCache.emotedList.emotedDeal(chat)+"[-]";
					DataCache.publicMessage.chatShow(form_info);
				}
				if(content!=string.Empty){
					if(chat.scope == "279106"){
						form_info ="[990066]"+content+"[-]";
					}else{
						form_info ="[339933]"+content+"[-]";
					}
					DataCache.publicMessage.chatShow(form_info);
					
				}
				
				// A chat with both text and an emote becomes two entries: first a copy with empty
				// content that keeps the emote, then the original with emotedId cleared.
				if(content!=string.Empty&&emotedId>0){
					OnChat emotedChat = new OnChat();
					emotedChat.parseMsg(msgData);
					emotedChat.content = string.Empty;
					chatList.Add(emotedChat);
					chat.emotedId=0;
				}
				chatList.Add(chat);
				
				dispath();
			}
		}
	}
}
