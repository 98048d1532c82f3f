/*
 * Lets the player type a redemption code and send it to the server through PlayerClient.giftCode.
 * Start wires both buttons. OnEnable clears the input and hint each time the panel is shown.
 * getGiftBack closes the panel on success and shows any server message in the shared MessagePanel.
 */
using UnityEngine;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using System;

namespace com.spring
{
    public class ActivePanel: MonoBehaviour
    {
        /// <summary>
        /// 提交按钮
        /// </summary>
        public UIButton submitBtn;
        /// <summary>
        /// 取消按钮
        /// </summary>
        public UIButton cancelBtn;
        /// <summary>
        /// 礼包输入框
        /// </summary>
        public UIInput giftInput;
        /// <summary>
        /// 提示文字
        /// </summary>
        public UILabel giftLabel;
        /// <summary>
        /// 提示框
        /// </summary>
		public MessagePanel messagePanel;
        void Start()
        {
            EventDelegate.Set(submitBtn.onClick, submit);
            EventDelegate.Set(cancelBtn.onClick, cancel);
        }

        void OnEnable()
        {
            giftLabel.text = string.Empty;
            giftInput.value = string.Empty;
        }

        /// <summary>
        /// 提交按钮
        /// </summary>
        void submit()
        {
            // Only an exactly empty value is rejected here; any other input, including spaces, is
            // sent to the server unchanged.
            if (giftInput.value != string.Empty)
            {
                PlayerClient.giftCode(giftInput.value, getGiftBack);
            }
            else {
                giftLabel.text = "请输入激活码";
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        void cancel()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 兑换礼包返回
        /// </summary>
        /// <param name="code">Code.</param>
        /// <param name="data">Data.</param>
        void getGiftBack(int code,JsonObject data)
        {
            // Code 1 counts as success: both fields are cleared and the panel hides itself.
            if (code == 1)
            {
                giftLabel.text = string.Empty;
                giftInput.value = string.Empty;
                this.gameObject.SetActive(false);
            }
            // Any server message is shown whether or not the call succeeded.
            if (data.ContainsKey("msg"))
            {
				LogManager.debug(new object[]{"msg:"+ Convert.ToString(data["msg"])});
				messagePanel.open(Convert.ToString(data["msg"]));
            }
			LogManager.debug(new object[]{"兑换礼包返回：" + code,data});
        }
    }
}
