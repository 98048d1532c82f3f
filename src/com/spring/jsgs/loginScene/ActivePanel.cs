/*
 * Redeems a gift code typed by the player. submit sends a non-empty code through
 * PlayerClient.giftCode. getGiftBack closes the panel on code 1 and shows any server msg in the
 * message panel whatever the code.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using SimpleJson;
using System;
using garnotix.units;

namespace com.spring.jsgs.loginScene {
	public class ActivePanel:MonoBehaviour
	{
		public UIButton submitBtn;
		public UIButton cancelBtn;
		public UIInput giftInput;
		public UILabel giftLabel;
		public MessagePanel messagePanel;
		private void Start()
		{
			EventDelegate.Set(this.submitBtn.onClick,submit);
			EventDelegate.Set(this.cancelBtn.onClick,cancel);
		}
		void OnEnable()
		{
			// Clears the previous hint every time the panel is shown again.
			giftLabel.text=string.Empty;
		}
		void submit()
		{
			if(giftInput.value!=string.Empty)
			{
				PlayerClient.giftCode(giftInput.value,this.getGiftBack);
			}
			else
			{
				this.giftLabel.text="请输入激活码";
			}
		}
		void cancel()
		{
			gameObject.SetActive(false);
		}
		void getGiftBack(int code,JsonObject data)
		{
			if(code==1)
			{
				this.giftLabel.text=string.Empty;
				giftInput.value=string.Empty;
				this.gameObject.SetActive(false);
			}
			// Runs on success and failure alike, so the server text still appears after the panel
			// has been hidden.
			if(data.ContainsKey("msg"))
			{
				LogManager.debug(new object[]{"msg:"+Convert.ToString(data["msg"])});
				messagePanel.open(Convert.ToString(data["msg"]));
			}
			LogManager.debug(new object[]{"兑换礼包返回："+code,data});
		}
	}
}
