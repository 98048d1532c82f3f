/*
 * Binds an email address to the stored account. mailCheck validates the address with a regular
 * expression, then sends the saved user name and password through AccountHttp.bindMail, and
 * bingBack reports the result. isMain decides whether the panel hides itself or hands control back
 * to the surrounding flow through messages.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using garnotix.units;
using System.Text.RegularExpressions;

namespace com.spring.jsgs.loginScene {
	public class BindMail : MonoBehaviour
	{
		public UIInput input_mail;
		public UILabel label_warn;
		public UIButton btn_bing;
		public UIButton btn_cancel;
		public bool isMain=false;
		bool isOk;
		AccountHttp ah;
		private void Start()
		{
			label_warn.text="绑定邮箱后需要去邮箱验证才能绑定成功。";
			// The AccountHttp component lives on the global object, so it is fetched once here and
			// reused by mailCheck.
			ah = GlobalManager.globalObject.GetComponent<AccountHttp>();
			EventDelegate.Set(btn_cancel.onClick,closeMail);
			EventDelegate.Set(btn_bing.onClick,mailCheck);
		}
		private void closeMail()
		{
			if (isMain) {
				gameObject.SetActive (false);
			} else {
				MessageManager.dispatch("Bind_Mail");
			}
		}
		private void mailCheck()
		{
			string email = input_mail.value;
			string pattern ="^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";
			Regex r = new Regex(pattern);
			if(email!=null){
				bool matched=r.IsMatch(email);
				if(!matched){
					isOk=false;
					label_warn.text="[ff0000]邮箱格式不正确！[-]";
				}else{
					label_warn.text=string.Empty;
					// The user name and password come from local storage, the same User Name key
					// and HttpClass password store that CreateNew writes after a successful
					// binding. They do not come from this panel's inputs.
					string userName = PlayerPrefs.GetString("User Name", string.Empty);
					string pwd = HttpClass.loadPassword();
					LogManager.debug(new object[]{userName,email});
					ah.bindMail(userName, email, pwd, "0000",bingBack);
				}
			}
		}
		
		private void bingBack(int code)
		{
			// 0 means the bind request went through, and 4 means the address belongs to another
			// account. Any other code shows a generic failure.
			if (code == 0) {
				if(!isMain){
					MessageManager.dispatch("Go_Next");
				}else{
					MessagePanel mp=GameObject.Find("PanelMessage").GetComponent<MessagePanel>();
					mp.open("发送成功，去邮箱验证完成最后一步吧。");
					gameObject.SetActive(false);
				}
			} else if(code==4) {
								label_warn.text="该邮箱已绑定其他账号,请更换邮箱绑定。";
			} else{
				label_warn.text="绑定邮箱失败。";
			}
		}
	}
}
