/*
 * Lets the player confirm a character after choosing a master. init passes the sex on to the
 * RoleList carousel and keeps the master id. The avatar comes from "GetAvatar" messages.
 * Confirming sends the player update with a busy indicator shown. On code 200 the returned player
 * data is stored and an area change is requested, and if that succeeds "CheckVersion" is
 * dispatched. Any "msg" in the reply is shown whatever the code.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.loginScene
{
	/// <summary>
	/// Role panel.
	/// </summary>
	public class RolePanel : LoginPublic
	{
	

		public UILabel masterLabel;

		public UIButton ensureBtn;

		public RoleList roleList;
		
	
		private int _masterId;

		/// <summary>
		/// Defaults to 1 until init supplies the chosen value.
		/// </summary>
		private int _sex = 1;

		private bool canClick;

		private string _nickname = string.Empty;

		private string _avatar = string.Empty;

		public MessagePanel messagePanel;
		
		public RolePanel ()
		{

		}

		public void init(int id,int sex,string masterName){

			roleList.getSex (sex);

			LogManager.debug("门派信息:"+id,sex,masterName);
			_masterId = id;
			_sex = sex;
			masterLabel.text = masterName;
		}

		void Start(){
			EventDelegate.Set (ensureBtn.onClick, submit);

			MessageManager.addListener ("GetAvatar", getAvatar);
		}

		private void getAvatar(Message msg){
			// Keeps the latest centre sprite name sent by RoleList, which submit uses as the
			// avatar.
			_avatar = Convert.ToString(msg.args[0]);
		}

		private void submit(){
			PlayerClient.updatePlayer(DataCache.playerData.mySelfData.name,_sex,_avatar,_masterId,updatePlayerBack);
			setSandglass(true);
		}

		private void updatePlayerBack(int code,JsonObject data){
			setSandglass(false);

			if(code == 200){
				LogManager.debug("修改人物角色成功："+data);
				DataCache.playerData.parse(data);
				SceneClient.changeArea(DataCache.sceneData.currentMapId,1100,changeMap);
			}
			else{
				LogManager.debug("修改人物角色失败，错误码："+code);
			}

			if (data.ContainsKey("msg"))
			{
				messagePanel.open(data["msg"].ToString());
			}

		}

		private void changeMap(int code,JsonObject data){
			bool success = Convert.ToBoolean(data["success"]);

			if(success){
				MessageManager.dispatch("CheckVersion");
			}
			else{
				LogManager.debug("切换地图失败！");
			}
		}


	}
}
