/*
 * Binds an email address or phone number to an existing account in two steps: send requests a
 * verification code, and submit sends the code the player typed. Both set currentOp and start the
 * same chain. checkUser validates the name and asks the server whether it exists, and doCheck
 * continues only for an existing account. checkPassword validates the password, then doChange
 * picks email or phone and calls the inherited bindMail or bindPhone. The sandglass stays visible
 * until a validation fails or a server callback returns.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using SimpleJson;
using com.spring.jsgs.socket;
using garnotix.units;
using com.spring.jsgs.loginScene;
using com.spring.jsgs.domain;

namespace com.spring.jsgs.loginScene {
	public class BindPanel : AccountHttp
	{
		public UIInput usernameInput;
		public UIInput passwordInput;
		public UIInput mailInput;
		public UIInput codeInput;
		public UIButton btn_close;
		public UIButton btn_ensure;
		public UIButton btn_send;
		public UILabel label_warn;
		public MessagePanel messagePanel;
		public GameObject sandglass;
		private bool userPwdOk=false;
		private bool mailPhoneOk=false;
		private bool isMail=false;
		/// <summary>
		/// 0 while requesting a code and 1 while submitting one; doChange and both callbacks read
		/// it.
		/// </summary>
		private int currentOp;

		void Start()
		{
			codeInput.value=string.Empty;
			label_warn.text="绑定邮箱/手机需要先向邮箱/手机发送验证码。";
			EventDelegate.Set(btn_ensure.onClick,submit);
			EventDelegate.Set(btn_send.onClick,send);
			EventDelegate.Set(btn_close.onClick,close);
		}
		public void init()
		{
			usernameInput.value=string.Empty;
			passwordInput.value=string.Empty;
			mailInput.value=string.Empty;
			codeInput.value=string.Empty;
			label_warn.text="绑定邮箱/手机需要先向邮箱/手机发送验证码。";
		}
		private void close()
		{
			init();
			gameObject.SetActive(false);
		}
		private void submit()
		{
			currentOp = 1;
			sandglass.SetActive (true);
			checkUser ();
		}
		private void send()
		{
			currentOp = 0;
			sandglass.SetActive (true);
			checkUser ();
		}
		private void doChange()
		{
			checkMailPhone ();
			if (mailPhoneOk) {
				// Step 0 passes an empty code, which the callbacks report as a code being sent.
				// Step 1 passes the code the player entered.
				if (currentOp == 0) {
					if (isMail) {
						LogManager.debug(new object[]{usernameInput.value,mailInput.value});
						bindMail (usernameInput.value, mailInput.value, passwordInput.value, string.Empty, bingMailBack);
					} else {
						// bindPhone takes the password before the phone number, the reverse of
						// bindMail's order, so the arguments are not interchangeable.
						bindPhone(usernameInput.value,passwordInput.value,mailInput.value,string.Empty,bingPhoneBack);
					}
				} else if (currentOp == 1) {
					if (isMail) {
						bindMail (usernameInput.value, mailInput.value, passwordInput.value, codeInput.value, bingMailBack);
					} else {
						bindPhone(usernameInput.value,passwordInput.value,mailInput.value,codeInput.value,bingPhoneBack);
					}
				}else{
					LogManager.debug(new object[]{"currentOp error:"+currentOp});
				}
			}
		}
		/// <summary>
		/// The flag comes from checkAccount, and true means the account does not exist, so binding
		/// stops with a warning.
		/// </summary>
		private void doCheck(bool isNew)
		{
			if (isNew) {
				sandglass.SetActive (false);
				userPwdOk = false;
				label_warn.text 			 ="[ff0000]账号不存在。[-]";
			} else {
				checkPassword();
			}
		}
		private void checkUser()
		{
			string user = usernameInput.value;
			Regex r = new Regex("^[A-Za-z0-9]+$");
			// Length is checked before characters: "abc_defg" has 8 characters, so it passes the 6
			// to 16 range and then fails the letters-and-digits pattern.
			if (user != null && user.Length>=6 &&user.Length <= 16) {
				bool matched = r.IsMatch (user);
				if(!matched){
					userPwdOk=false;
					label_warn.text ="[ff0000]账号必须由字母，数字组成。[-]";
					sandglass.SetActive(false);
				}else{
					checkAccount(usernameInput.value, doCheck);
				}
			} else if(user.Length>16) {
				sandglass.SetActive(false);
				userPwdOk = false;
				label_warn.text = "[ff0000]账号超过16个字符。[-]";
			}else{
				sandglass.SetActive(false);
				userPwdOk = false;
				label_warn.text = "[ff0000]账号少于6个字符。[-]";
			}
		}
		private void checkPassword(){
			Regex r = new Regex("^[A-Za-z0-9]+$");
			string pwdStr = passwordInput.value;
			bool matched = r.IsMatch (pwdStr);
			if (pwdStr.Length>=6&&pwdStr.Length <= 16) {
				if(!matched){
					userPwdOk=false;
					sandglass.SetActive(false);
					label_warn.text="[ff0000]密码必须由字母，数字组成。[-]";
				}else{
					userPwdOk = true;
					doChange();
				}
			} else if(pwdStr.Length>16) {
				userPwdOk = false;
				sandglass.SetActive(false);
				label_warn.text = "[ff0000]密码超过16个字符。[-]";
			} else {
				userPwdOk = false;
				sandglass.SetActive(false);
				label_warn.text = "[ff0000]密码少于6个字符。[-]";
			}
		}
		/// <summary>
		/// One input holds either an address or a phone number, and the email pattern is tried
		/// first. isMail is false only when the text fails that pattern and matches the phone one.
		/// The phone pattern needs a leading 1, one or more digits from 3 to 8, then nine digits.
		/// It has no end anchor, so longer input still matches.
		/// </summary>
		private void checkMailPhone()
		{
			string email=mailInput.value;
			string pattern ="^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";
			string phonePatern="^[1][3-8]+\\d{9}";
			Regex r = new Regex(pattern);
			Regex r2 = new Regex(phonePatern);
			if(r.IsMatch(email)){
				mailPhoneOk=true;
				isMail=true;
				return ;
			}
			if(r2.IsMatch(email)){
				mailPhoneOk=true;
				isMail=false;
				return;
			}
			sandglass.SetActive(false);
			mailPhoneOk=false;
			label_warn.text="[ff0000]请输入正确的邮箱地址或者手机号码。[-]";
		}
		private void bingMailBack(int code)
		{
			sandglass.SetActive (false);
			if (code == 0)
			{
				// Success in step 0, or with an empty code field, means a code was sent. Otherwise
				// the binding is complete and the panel closes.
				if(currentOp==0||codeInput.value==string.Empty){
					label_warn.text ="发送验证码成功，去邮箱获取验证码完成验证吧。";
				}else{
					messagePanel.open("恭喜您绑定邮箱成功，邮箱地址可以作为通行证登录。");
					label_warn.text="恭喜您绑定邮箱成功，邮箱地址可以作为通行证登录。";
					gameObject.SetActive(false);
				}
			} else {
				label_warn.text ="[ff0000]"+ErrorData.getSpringError(code)+"[-]";
			}
		}
		private void bingPhoneBack(int code)
		{
			// Unlike bingMailBack, phone errors are mapped here by code: 4 means another account
			// owns the number, 2 means it is already bound, 3 means a wrong password, and 23 means
			// a daily verification lock.
			sandglass.SetActive (false);
			if (code == 0)
			{
				if(currentOp==0||codeInput.value==string.Empty){
					label_warn.text="发送验证码成功，去手机短信获取验证码完成验证吧。";
				}else{
					messagePanel.open("恭喜您绑定手机号成功。");
					label_warn.text="恭喜您绑定手机号成功。";
					gameObject.SetActive(false);
				}
			} else if(code==4) {
				label_warn.text="该手机号已绑定其他账号,请更换手机号绑定。";
			} else if(code==2){
				label_warn.text="已经绑定该手机号。";
			}else if(code==3){
				label_warn.text="密码错误。";
			} else if(code==23){
				label_warn.text=" 验证锁定，每天只能验证3次。";
			} else{
				label_warn.text="绑定手机失败。";	
			}
		}
	}
}
