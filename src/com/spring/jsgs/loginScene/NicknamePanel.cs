/*
 * Handles nickname entry and player creation, plus an activation code form. Start wires the
 * buttons and input, then asks the server for a random nickname. Each edit is checked locally and,
 * when it passes, on the server, whose answer sets canClick. Submitting creates a player with a
 * random sex, avatar and birth value; on success the player data is cached and CHECK_VERSION is
 * dispatched. The activation form appears only after needActive is called.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using com.spring.jsgs.socket;
using com.spring.jsgs.domain;
using garnotix.units;

namespace com.spring.jsgs.loginScene
{
	public class NicknamePanel : MonoBehaviour 
	{
		const string getUrl = "http://ka.9game.cn/personal/1411111306395214818.html";
		
		public UIInput nicknameInput;
		public UIButton rollBtn;
		public UIButton enterBtn;
		public UILabel alterLabel;
		public GameObject sandglass;
		public PublicPopup publicPopup;
		public MessagePanel messagePanel;
		
		public GameObject activeObj;
		public UIInput activeInput;
		public UIButton submitBtn;
		public UILabel resultLabel;
		public UIButton getBtn;
		
		/// <summary>
		/// Becomes true only through the server's nickname answer; local failures and an empty
		/// submit clear it.
		/// </summary>
		private bool canClick;

		// Use this for initialization
		void Start () {
			EventDelegate.Set(rollBtn.onClick,new EventDelegate.Callback(rollNickname));
			
			EventDelegate.Set(nicknameInput.onChange,nicknameCheck);
			
			EventDelegate.Set(enterBtn.onClick,new EventDelegate.Callback(submit));
			
			EventDelegate.Set(submitBtn.onClick,new EventDelegate.Callback(submitActiveCode));
			
			EventDelegate.Set(getBtn.onClick,new EventDelegate.Callback(getCode));
			
			resultLabel.text="请到九游发号中心进行领取激活码";
			
			rollNickname();
		}
		
		private void getCode(){
			
			// Opens the constant page in the system browser.
			Application.OpenURL(getUrl);
		}
		
		public void needActive(){
			activeObj.SetActive(true);
			resultLabel.text=string.Empty;
		}
		
		private void submitActiveCode(){
			
			string activeCode=activeInput.value;
			// An empty code never reaches the server; the label asks for one instead.
			if(activeCode!=string.Empty){
				PlayerClient.activedCode(activeCode,activeBack);			
			}else{
				resultLabel.text="请输入激活码。";
			}
		}
		
		private void activeBack(int code,SimpleJson.JsonObject data){
			LogManager.debug("提交激活码返回"+code,data);
			
			// Activation reports success as 1, while player creation uses 200.
			if(code==1){
				activeObj.SetActive(false);
				messagePanel.open("恭喜您激活成功！");
			}else{				
				// Any other code shows the server's msg text when present and otherwise leaves the
				// label unchanged.
				if(data.ContainsKey("msg")){
					resultLabel.text=System.Convert.ToString(data["msg"]);
				}
			}
		}
		
		private void rollNickname(){
			PlayerClient.rollNickname(getRollNickname);
		}
		
		private void getRollNickname(string name){
			LogManager.debug(name);
			nicknameInput.value=name;
		}
		
		private void nicknameCheck(){
			// Matches only characters from U+4E00 to U+9FA5; an empty value is skipped before this
			// check.
			Regex reg=new Regex(@"^([\u4e00-\u9fa5]*)$");
			if(nicknameInput.value!=string.Empty){						
				if(reg.IsMatch(nicknameInput.value)){
					LogManager.debug("当前昵称长度："+nicknameInput.value.Length);
					// Only names of 2 to 4 characters reach the server check.
					if(nicknameInput.value.Length>1&&nicknameInput.value.Length<5){
						PlayerClient.checkNickname(nicknameInput.value,checkNickname);						
					}else{
						canClick=false;
						if(nicknameInput.value.Length<2){
							alterLabel.text="[ff0000]昵称长度最少2个中文！[-]";
						}else if(nicknameInput.value.Length>4){
							alterLabel.text="[ff0000]昵称长度最多4个中文！[-]";
						}
					}
					
				}else{
					canClick=false;
					alterLabel.text="[ff0000]昵称必须是中文！[-]";
				}
				
			}
		}
		
		private void checkNickname(bool isOK){
			if(isOK){
				canClick=true;
				alterLabel.text="恭喜您！该昵称可以使用。";
			}else{
				canClick=false;
				alterLabel.text="[ff0000]很遗憾该昵称不能使用。[-]";
			}
			
		}
		
		private void submit(){
			if(canClick){
				if(nicknameInput.value!=string.Empty){
					getRandomInfo();
					sandglass.SetActive(true);
				}else{
					canClick=false;
					alterLabel.text="[ff0000]请输入您的昵称。[-]";
				}
			}
		}
		
		//选择男女和出生地，创建人物角色，并获取服务器列表
		private void getRandomInfo(){
			string nameStr=nicknameInput.value;
			// Range with int bounds excludes the maximum, so sexType is 0 or 1.
			int sexType=UnityEngine.Random.Range(0,2);
			string avatarStr=string.Empty;
			int birthData=1200;
			// Sex 0 gets role_0 to role_9 and a value from 1300 to 1800 in steps of 100; sex 1
			// gets role_11 to role_19 and a value from 1200 to 1900, with 1600 turned into 1500.
			if(sexType==0){	
				avatarStr="role_"+UnityEngine.Random.Range(0,10);
				birthData=1200+UnityEngine.Random.Range(1,7)*100;
			}else{
				avatarStr="role_"+UnityEngine.Random.Range(11,20);
				birthData=1200+UnityEngine.Random.Range(0,8)*100;
				if(birthData==1600){birthData-=100;}
			}		
			
			PlayerClient.creatPlayer(nameStr,sexType,avatarStr,birthData,creatPlayerBack);		
		}	
		
		private void creatPlayerBack(int code,SimpleJson.JsonObject data){
			alterLabel.text=string.Empty;
			sandglass.SetActive(false);
			if(code==200){
				LogManager.debug("创建人物角色成功："+data);
				DataCache.playerData.parse(data);
				
				//version check
				MessageManager.dispatch(MessageCommand.CHECK_VERSION);
			}else{
				LogManager.debug("创建人物角色失败，错误码："+data);
			}
			
			// The msg text is shown on both success and failure.
			if(data.ContainsKey("msg")){
				messagePanel.open(data["msg"].ToString());
			}
		}
	}
}
