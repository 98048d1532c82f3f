/*
 * Switches the account-security screen between its menu, mail-binding and account-creation
 * sub-panels, with one visible at a time. The Bind_Mail and Create_New messages return it to the
 * menu; BindMail and CreateNew dispatch these when cancelled outside isMain mode. next dispatches
 * Go_Next to move the login flow on.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using garnotix.units;
using SimpleJson;
using com.spring.jsgs.socket;

namespace com.spring.jsgs.loginScene {
	public class AccountSafe : MonoBehaviour
	{
		public UIButton btn_old;
		public UIButton btn_create;
		public UIButton btn_bind;
		public UIButton btn_next;
		public GameObject obj_menu;
		public GameObject obj_mail;
		public GameObject obj_create;
		public UILabel label_title;
		private void Start()
		{
			init ();
			MessageManager.addListener("Bind_Mail",init);
			MessageManager.addListener("Create_New",init);
			
			EventDelegate.Set(this.btn_create.onClick, openNew);
			EventDelegate.Set(this.btn_old.onClick, openNew);
			EventDelegate.Set(this.btn_bind.onClick, openMail);
			EventDelegate.Set(this.btn_next.onClick, next);

			label_title.text="将"+DataCache.playerData.mySelfData.name+"绑定到属于你自己的账号,自有账号更安全，可跨设备跨平台进行游戏，验证邮箱后还可使用邮箱登录。";
		}
		private void next()
		{
			MessageManager.dispatch ("Go_Next");
		}
		private void openMail()
		{
			obj_menu.SetActive (false);
			obj_mail.SetActive (true);
			obj_create.SetActive (false);
		}
		private void openNew()
		{
			obj_menu.SetActive (false);
			obj_mail.SetActive (false);
			obj_create.SetActive (true);
			// The create and old-account buttons share this handler, and UIButton.current tells
			// them apart. CreateNew binds an existing account when btn_old was pressed and creates
			// a new one otherwise.
			obj_create.GetComponent<CreateNew> ().doNew (UIButton.current == btn_old);
		}
		private void init()
		{
			obj_menu.SetActive (true);
			obj_mail.SetActive (false);
			obj_create.SetActive (false);
		}
	}
}
