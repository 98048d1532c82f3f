/*
 * Dialog for setting or changing the player's security code. show chooses the mode from the cached
 * securityCode (0 means none is set), hides the old-code field in set mode, and then opens the
 * dialog. submit validates the input with check and calls PlayerClient.setSecurityCode;
 * settingBack closes the dialog and marks the cache on success. Each check call writes its verdict
 * into alterLabel.
 */
using System;
using UnityEngine;
using com.spring.jsgs.domain;
using SimpleJson;
using com.spring.jsgs.socket;
using garnotix.units;
using System.Text.RegularExpressions;

namespace com.spring.mainScene.Popups
{
	public class SecurityCode:MonoBehaviour
	{
		/// <summary>
		/// 标题
		/// </summary>
		public UILabel titleLabel;
		/// <summary>
		/// 提示框
		/// </summary>
		public UILabel alterLabel;
		/// <summary>
		/// 原始安全码输入框
		/// </summary>
		public UIInput oldInput;
		/// <summary>
		/// 新安全码输入框
		/// </summary>
		public UIInput newInput;
		/// <summary>
		/// 取消按钮
		/// </summary>
		public UIButton cancelBtn;
		/// <summary>
		/// 提交按钮
		/// </summary>
		public UIButton submitBtn;
		/// <summary>
		/// 提示框
		/// </summary>
		public MessagePanel messagePanel;

		/// <summary>
		/// True in set-new mode. show decides it and submit reads it, so show must run before any
		/// submit.
		/// </summary>
		bool isSetting = true;


		void Start ()
		{
			EventDelegate.Set (cancelBtn.onClick, close);
			EventDelegate.Set (submitBtn.onClick, submit);
		}

		public void show ()
		{
			isSetting = DataCache.playerData.mySelfData.securityCode == 0;
			alterLabel.text = "安全码由4~8个字母或数字组成";
			oldInput.value = string.Empty;
			newInput.value = string.Empty;
			if (isSetting)
			{
				titleLabel.text = "设置安全码";
				oldInput.gameObject.SetActive (false);
				// With the old-code field hidden, the new-code field moves up to take its place.
				newInput.gameObject.transform.localPosition=new Vector3(-90,60,0);
			}
			else {
				titleLabel.text = "修改安全码";
				oldInput.gameObject.SetActive (true);
				newInput.gameObject.transform.localPosition=new Vector3(-90,24,0);
			} 
			this.gameObject.SetActive (true);
		}

		/// <summary>
		/// 取消关闭
		/// </summary>
		void close ()
		{
			this.gameObject.SetActive (false);
		}

		/// <summary>
		/// 提交
		/// </summary>
		void submit ()
		{
			// In set mode the old code is sent as an empty string; in change mode both fields must
			// pass check before anything is sent.
			if (isSetting && check (newInput.value))
			{
				PlayerClient.setSecurityCode (newInput.value, string.Empty, settingBack);
			}
			else if (check (newInput.value) && check (oldInput.value))
			{
				PlayerClient.setSecurityCode (newInput.value, oldInput.value, settingBack);
			}
		}

		/// <summary>
		/// 回调
		/// </summary>
		/// <param name="code">Code.</param>
		/// <param name="data">Data.</param>
		void settingBack (int code, JsonObject data)
		{
			LogManager.debug (new object[]{"设置安全码返回：" + code, data});
			if (code == 1)
			{
				close ();
				// Marks the cache so that the next show opens in change mode.
				DataCache.playerData.mySelfData.securityCode = 1;
				messagePanel.open ("设置安全码成功。");

			}
			// A server message replaces the hint text, even after a successful close.
			if (data.ContainsKey ("msg"))
			{
				alterLabel.text = Convert.ToString (data ["msg"]);

			}
		}

		/// <summary>
		/// 输入框检测
		/// </summary>
		/// <returns><c>true</c>, if check was oned, <c>false</c> otherwise.</returns>
		/// <param name="codeStr">Code string.</param>
		private bool check (string codeStr)
		{
			Regex regex = new Regex ("^[A-Za-z0-9]+$");
			// Valid codes are 4 to 8 ASCII letters or digits. "ab12" passes, "ab-12" fails the
			// pattern, "abcdefghi" is too long, and an empty string falls to the too-short branch.
			if (codeStr != null && codeStr.Length >= 4 && codeStr.Length <= 8)
			{
				bool isAlphanumeric = regex.IsMatch (codeStr);
				if (!isAlphanumeric)
				{
					alterLabel.text = "[ff0000]安全码必须由字母，数字组成。[-]";
					return false;
				}
				else
				{
					alterLabel.text = string.Empty;
					return true;
				}
			}
			else if (codeStr.Length > 8)
			{
				alterLabel.text = "[ff0000]安全码超过8个字符。[-]";
				return false;
			}
			else
			{
				alterLabel.text = "[ff0000]安全码少于4个字符。[-]";
				return false;
			}
		}
	}
}
