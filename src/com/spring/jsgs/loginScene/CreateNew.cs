/*
 * Creates a new account or binds an existing one to the current player, depending on the op chosen
 * in doNew. Edits to either field are debounced. acquire then validates the name and asks the
 * server through checkAccount whether it exists; doCheck sets userOk from that answer, and pwdFun
 * sets pwdOk. submit sends the binding only when both flags are set, and bindBack stores the
 * credentials on success.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;

namespace com.spring.jsgs.loginScene {
	public class CreateNew:MonoBehaviour
	{
		public UIInput userName;
		public UIInput password;
		public UIButton ensureBtn;
		public UIButton cancelBtn;
		public UILabel alterLabel;
		public bool isMain=false;
		private string nameStr;
		private string pwdStr;
		private bool userOk=false;
		private bool pwdOk=false;
		private bool canClick=false;
		private bool isOld=false;
		private string op;//创建：create 绑定：bind
		private bool isNew=true;
		void Start ()
		{
			// On the Windows player the user name field takes focus, and Tab alternates between
			// the two inputs.
			if(Application.platform==RuntimePlatform.WindowsPlayer)
			{
				UICamera.selectedObject=userName.gameObject;
				userName.selectOnTab=password.gameObject;
				password.selectOnTab=userName.gameObject;
			}

			EventDelegate.Set(this.ensureBtn.onClick,submit);
			EventDelegate.Set(this.userName.onChange,userCheck);
			EventDelegate.Set(this.password.onChange,pwdCheck);
			EventDelegate.Set(this.cancelBtn.onClick,cancel);
		}
		private void cancel()
		{
			if (isMain) {
				gameObject.SetActive (false);
			} else {
				MessageManager.dispatch ("Create_New");
			}
		}
		public void doNew(bool isOld)
		{
			this.isOld = isOld;
			if (isOld) {
				op="bind";
			} else {
				op="create";
			}
			userName.value=string.Empty;
			password.value=string.Empty;
			alterLabel.text = string.Empty;
		}
		/// <summary>
		/// The flag is true when the account does not exist, which is wanted when creating and
		/// rejected when binding an old account. The ready hint appears only if the password has
		/// already passed.
		/// </summary>
		private void doCheck(bool ok)
		{
			if (ok) {
				if(isOld){
					userOk=false;
					alterLabel.text="您输入的账号不存在。";
				}else{
					userOk=true;
					if(pwdOk){
						alterLabel.text ="点击绑定按钮，绑定该新账号";
					}
				}
			} else {
				if (isOld) {
					userOk=true;
					if(pwdOk){
						alterLabel.text ="点击绑定按钮，绑定您的账号";
					}
				} else {
					userOk=false;
					alterLabel.text="请输入一个新账号";
				}
			}
		}
		private void submit()
		{
			if (userOk&&pwdOk) {
				PlayerClient.bindUser(HttpClass.token1,userName.value,password.value,op,bindBack);
			}
		}
		private void bindBack(int code,JsonObject data)
		{
			if (code == 1)
			{
				// Stores the name and password locally so BindMail can send them later without
				// asking again.
				PlayerPrefs.SetString ("User Name", userName.value);
				HttpClass.savePassword (password.value);
				if(!isMain){
								MessageManager.dispatch("Go_Next");
								}else{
									MessageManager.dispatch("Bind_Ok");
									gameObject.SetActive(false);
								}
				MessagePanel mp=GameObject.Find("PanelMessage").GetComponent<MessagePanel>();
				mp.open("绑定账号成功，下次登陆须用绑定的账号密码。");
				
			} else if(data.ContainsKey("msg")){
				alterLabel.text=Convert.ToString(data["msg"]);
			}
			LogManager.debug(new object[]{"绑定返回："+data});
			
		}
		private void acquire()
		{
			nameStr=userName.value;
			Regex r = new Regex("^[A-Za-z0-9]+$");

			if (nameStr != null&& nameStr.Length>=6 && nameStr.Length <= 20) {
				bool matched = r.IsMatch (nameStr);
				if (!matched){
					userOk = false;
					alterLabel.text ="[ff0000]通行证必须由字母，数字组成。[-]";
				}else{
					alterLabel.text = string.Empty;
					PlayerClient.checkAccount (nameStr, doCheck);
					
				}
			} else if(nameStr.Length>20) {
				userOk = false;
				alterLabel.text = "[ff0000]通行证超过20个字符。[-]";
			}else{
				userOk = false;
				alterLabel.text = "[ff0000]通行证少于6个字符。[-]";
			}
		}
		/// <summary>
		/// Each keystroke cancels the pending check and schedules a new one 0.6 seconds later, so
		/// the server is queried only after typing pauses. userOk stays false meanwhile, which
		/// blocks submit.
		/// </summary>
		private void userCheck()
		{
			if (IsInvoking ("acquire")) {
				CancelInvoke ("acquire");
			}
			userOk = false;
			Invoke ("acquire", 0.6f);
		}
		private void pwdFun(){
			Regex r = new Regex("^[A-Za-z0-9]+$");
			pwdStr = password.value;
			bool matched = r.IsMatch (pwdStr);
			// Passwords must be 6 to 12 letters or digits, while names may be 6 to 20.
			if (pwdStr.Length>=6&&pwdStr.Length <= 12) {
				if(!matched){
					pwdOk=false;
					alterLabel.text="[ff0000]密码必须由字母，数字组成。[-]";
				}else{
					pwdOk = true;
					// A valid password reruns the account check, so doCheck can show the ready
					// hint now that pwdOk is true.
					acquire ();
				}
			} else if(pwdStr.Length>12) {
				pwdOk = false;
				alterLabel.text = "[ff0000]密码超过12个字符。[-]";
			} else {
				pwdOk = false;
				alterLabel.text = "[ff0000]密码少于6个字符。[-]";
			}
		}
		private void pwdCheck()
		{
			if (IsInvoking ("pwdFun")) {
				CancelInvoke ("pwdFun");
			}
			pwdOk = false;
			Invoke ("pwdFun", 0.5f);
		}
	}
}
