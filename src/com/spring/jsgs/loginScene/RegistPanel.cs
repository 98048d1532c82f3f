/*
 * Validates a new account name and password as the user types and registers the account. Each edit
 * clears its flag and restarts a 0.6 second timer, so validation runs once typing pauses. The
 * account name is also checked on the server, whose answer sets userOk. submit registers only when
 * userOk and pwdOk are both true; otherwise it reruns the failing check and focuses that field.
 * The sandglass toggle comes from LoginPublic.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Text.RegularExpressions;
using com.spring.jsgs.socket;
using com.spring.jsgs.domain;
using garnotix.units;

namespace com.spring.jsgs.loginScene
{
	public class RegistPanel : LoginPublic
	{
		private string nameStr;
		private string pwdStr;

		public UIInput userName;
		public UIInput password;
		public UIButton ensureBtn;
		public UILabel alterLabel;		

		/// <summary>
		/// Becomes true only through the server's account answer in doCheck.
		/// </summary>
		private bool userOk;
		private bool pwdOk;
		
		private bool canClick;
		
		public MessagePanel messagePanel;
		
		// Use this for initialization
		void Start ()
		{
			if(Application.platform == RuntimePlatform.WindowsPlayer){
				// On the Windows player, the account field gets focus and Tab cycles between the
				// two fields.
				UICamera.selectedObject=userName.gameObject;
				userName.selectOnTab=password.gameObject;
				password.selectOnTab=userName.gameObject;
			}
			
			EventDelegate.Set(ensureBtn.onClick, new EventDelegate.Callback(submit));
			EventDelegate.Set (userName.onChange, userCheck);
			EventDelegate.Set (password.onChange, pwdCheck);
		}
		
		void Update(){
			// GetKey stays true while Enter is held, so each held frame restarts the 0.2 second
			// timer and submit runs once, 0.2 seconds after the last held frame.
			if(Input.GetKey(KeyCode.Return)||Input.GetKey(KeyCode.KeypadEnter)){
				if(userName.value==string.Empty){
					UICamera.selectedObject=userName.gameObject;
					
				}else if(password.value==string.Empty){
					UICamera.selectedObject=password.gameObject;
				}else{
					UICamera.selectedObject=ensureBtn.gameObject;
					if(IsInvoking("submit")){
						CancelInvoke("submit");
					}
					Invoke("submit",0.2f);
				}
			}
		}
	
		//检测账号是否占用
		private void doCheck(bool ok){
			if(ok){
				userOk=true;
				alterLabel.text="恭喜您，账号可用。";
			}else{
				userOk=false;
				alterLabel.text="[ff0000]账号已存在。[-]";
			}
		}

		private void submit(){			
			if(userOk&&pwdOk){
				this.setSandglass(true);
				// Three callbacks: registration success, registration failure and game login
				// failure.
				PlayerClient.regist(userName.value,password.value,registeOK,registeFail,startGameFail);
				LogManager.debug(userName.value);
			}else if(!userOk){
				acquire();
				UICamera.selectedObject=userName.gameObject;
			}else if(!pwdOk){
				pwdFun();
				UICamera.selectedObject=password.gameObject;
			}
		}
		
		//注册成功
		private void registeOK(int code,SimpleJson.JsonObject data){
			this.setSandglass(false);
			if(code==200){
				alterLabel.text=string.Empty;
				LogManager.debug("注册成功");
				MessageManager.dispatch(MessageCommand.REGIST);
				
				// The cached master list is emptied before the response is parsed into it.
				DataCache.masterList.masterList.Clear();
				DataCache.masterList.parse(data);
			}
		}
		//注册失败
		private void registeFail(int code,SimpleJson.JsonObject data){
			LogManager.debug("注册失败，错误码："+code);
			string str=string.Empty;
			// Without DebugMessage, the panel opens with an empty string.
			if(data.ContainsKey("DebugMessage")){
				str=System.Convert.ToString(data["DebugMessage"]);
			}
			messagePanel.open(str);
			this.setSandglass(false);
		}
		//游戏登录失败
		private void startGameFail(int code,SimpleJson.JsonObject data){
			LogManager.debug("登陆游戏失败，错误码："+code);
			string str=string.Empty;
			if(data.ContainsKey("DebugMessage")){
				str=System.Convert.ToString(data["DebugMessage"]);
			}
			messagePanel.open(str);
			this.setSandglass(false);
		}

		private void acquire(){
			nameStr=userName.value;
			Regex reg=new Regex(@"^[A-Za-z0-9]+$");
			
			// Names of 6 to 16 letters or digits go to the server; others fail locally with a
			// length or character message.
			if(nameStr!=null&&nameStr.Length>=6&&nameStr.Length<=16){
				bool matched=reg.IsMatch(nameStr);
				if(!matched){
					userOk=false;
					alterLabel.text="[ff0000]账号必须由字母，数字组成。[-]";
				}else{
					alterLabel.text=string.Empty;
					PlayerClient.checkAccount(nameStr,doCheck);				
				}
			}else{
				if(nameStr.Length>16){
					userOk=false;
					alterLabel.text="[ff0000]账号超过16个字符。[-]";
				}else{
					userOk=false;
					alterLabel.text="[ff0000]账号少于6个字符。[-]";
				}
			}
		}
		
		private void userCheck(){
			if(IsInvoking("acquire")){
				CancelInvoke("acquire");
			}
			userOk=false;
			// Typing abc123 quickly restarts the timer on each character, so acquire runs once,
			// 0.6 seconds after the last one.
			Invoke("acquire",0.6f);
		}
		
		private void pwdFun(){
			Regex reg=new Regex(@"^[A-Za-z0-9]+$");
			
			pwdStr=password.value;
			bool matched=reg.IsMatch(pwdStr);
			// Follows the same 6 to 16 letter-or-digit rule as names, but is decided locally with
			// no server call.
			if(pwdStr.Length>=6&&pwdStr.Length<=16){
				if(!matched){
					pwdOk=false;
					alterLabel.text="[ff0000]密码必须由字母，数字组成。[-]";
				}else{
					pwdOk=true;
					alterLabel.text=string.Empty;
				}
			}else{
				if(pwdStr.Length>16){
					pwdOk=false;
					alterLabel.text="[ff0000]密码超过16个字符。[-]";
				}else{
					pwdOk=false;
					alterLabel.text="[ff0000]密码少于6个字符。[-]";
				}
			}
		}
		
		private void pwdCheck(){
			if(IsInvoking("pwdFun")){
				CancelInvoke("pwdFun");
			}
			pwdOk=false;
			Invoke("pwdFun",0.6f);
		}
	}
}
