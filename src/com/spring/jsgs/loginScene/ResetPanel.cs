/*
 * Resets a forgotten password in two rounds: "send" asks for a verification code to be sent to the
 * bound mailbox or phone, and "ensure" sends that code with the new password. Both buttons run one
 * chain: local input checks, checkAccount with doCheck as its callback, doReset, which picks
 * restMail or restPhone, then resetMailBack or resetPhoneBack. currentOp is set when a button is
 * pressed and read again in doReset and the callbacks after the asynchronous steps. The sandglass
 * is shown when the chain starts and hidden by every failure branch and by both result callbacks.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// 密码找回界面，逻辑依赖AccountHttp类。
/// </summary>
/// 
namespace com.spring.jsgs.loginScene{
	public class ResetPanel :AccountHttp {

        /// <summary>
        /// 用户名，你忘记密码的帐号
        /// </summary>
		public UIInput usernameInput;

        /// <summary>
        /// 新的密码，通过验证邮箱之后将密码更改为这个密码.
        /// </summary>
		public UIInput passwordInput;

        /// <summary>
        ///  手机号或者邮箱，依赖这个信息来验证帐号是否绑定了该邮箱或者手机。
        /// </summary>
		public UIInput mailInput;

        /// <summary>
        /// 验证码，向邮箱和手机发送的数字匹配码
        /// </summary>
		public UIInput codeInput;

        /// <summary>
        /// 按键，取消界面
        /// </summary>
		public UIButton btn_close;

        /// <summary>
        /// 按键，确定。
        /// </summary>
        public UIButton btn_ensure;

        /// <summary>
        /// 按键，发送到消息到邮箱和手机中
        /// </summary>
        public UIButton btn_send;

        /// <summary>
        /// 警告信息
        /// </summary>
        public UILabel label_warn;
        
		/// <summary>
		/// userOk, pwdOk and mailPhoneOk hold the result of the last check; pwdOk stops "ensure"
		/// before any request, and mailPhoneOk decides whether doReset sends a request.
		/// </summary>
		private bool userOk = false;

		private bool pwdOk = false;

		private bool mailPhoneOk = false;

		/// <summary>
		/// Set by checkMailPhone: true when the input matched the mail pattern, false when it
		/// matched the phone pattern; doReset uses it to choose restMail or restPhone.
		/// </summary>
		private bool isMail = false;

        /// <summary>
        /// 应答控件
        /// </summary>
        public MessagePanel messagePanel;

        /// <summary>
        /// 沙漏，等待远程信息
        /// </summary>
        public GameObject sandglass;


        /// <summary>
        /// 当前操作：
        /// 1，确定修改密码
        /// 0，发送修改密码信息
        /// </summary>
        private int currentOp = 0;

        /// <summary>
        /// EventDelegate.Set replaces any delegates already on each onClick list, so every button
        /// keeps exactly one handler.
        /// </summary>
        void Start()
        {
            codeInput.value = string.Empty;
            label_warn.text = "修改密码需要先向已经绑定的邮箱/手机发送验证码。";
            EventDelegate.Set(btn_ensure.onClick, submit);
            EventDelegate.Set(btn_send.onClick, send);
            EventDelegate.Set(btn_close.onClick, close);
        }

        /// <summary>
        /// 系统变活动的时候调用init方法，重新初始化界面。
        /// </summary>
        void OnEnable()
        {
            // Unity runs OnEnable on every activation, and before Start on the first one, so each
            // reopening of the panel starts with empty fields.
            init();
        }

        public void init()
        {
            usernameInput.value = string.Empty;
            passwordInput.value = string.Empty;
            mailInput.value = string.Empty;
            codeInput.value = string.Empty;
            label_warn.text = "修改密码需要先向已经绑定的邮箱/手机发送验证码。";
        }

		private void close()
		{
			// Fields are cleared before the panel is hidden, and OnEnable clears them again when
			// it is reopened.
			init();
			gameObject.SetActive(false);
		}

        /// <summary>
        /// 按下确定按键，确定开始修改密码
        /// </summary>
		private void submit()
		{
            // Set before the checks because doReset and the result callbacks read it only after
            // the asynchronous account check returns.
            currentOp = 1;
            checkPassword();
            // Returns before the sandglass is shown, so a bad password leaves nothing to hide.
            // Only "ensure" checks the password.
            if (!pwdOk)
            {
                return;
            }
            sandglass.SetActive(true);
            checkUser();
		}

        /// <summary>
        /// 按下发送，发送验证码到邮箱以及手机
        /// </summary>
        private void send()
        {
            // No password check here, because doReset sends an empty code and an empty password
            // when currentOp is 0.
            currentOp = 0;
            sandglass.SetActive(true);
            checkUser();
        }
        /// <summary>
        /// 实际进行尝试，重置密码的过程
        /// </summary>
        private void doReset()
        {
            // Runs only after doCheck has confirmed the account. On a bad value it hides the
            // sandglass itself, and no request is sent.
            checkMailPhone();
            if (mailPhoneOk)
            {
                // Round 0 only asks for a code to be sent. Round 1 carries the code and the new
                // password. The mail field is passed as the second argument on both the mail route
                // and the phone route.
                if (currentOp==0){
                    if (isMail)
                    {
                        restMail(usernameInput.value, mailInput.value, string.Empty, string.Empty, resetMailBack);
                    }
                    else
                    {
                        restPhone(usernameInput.value, mailInput.value, string.Empty, string.Empty, resetPhoneBack);
                    }
                }else if (currentOp==1){
                    if (isMail)
                    {
                        restMail(usernameInput.value, mailInput.value, codeInput.value, passwordInput.value, resetMailBack);
                    }
                    else
                    {
                        restPhone(usernameInput.value, mailInput.value, codeInput.value, passwordInput.value, resetPhoneBack);
                    }
                }
                else
                {
                    garnotix.units.LogManager.debug("currentOp error:"+currentOp);
                }
            }
        }

        /// <summary>
        /// 帐号检测回调
        /// </summary>
        /// <param name="isNew"></param>
        private void doCheck(bool isNew)
        {
            // The callback value true is handled as "account not registered". The chain stops here
            // with the sandglass hidden.
            if (isNew)
            {
                sandglass.SetActive(false);
                userOk = false;
                label_warn.text = "[ff0000]用户名不存在。[-]";

            }
            else
            {
                userOk = true;
                doReset();
            }
        }

        /// <summary>
        /// 用户名校验(包含两个检测，第一步是长度检测，第二步是有效字符检测)，这两个检测
        /// 通过后进行用户注册检测。
        /// </summary>
        private void checkUser()
        {
            string username = usernameInput.value;

            // Only ASCII letters and digits pass. For example, "user_01" has 7 characters but
            // fails because of the underscore.
            Regex regex = new Regex("^[A-Za-z0-9]+$");
            // Length must be 6 to 16 inclusive. For example, "abc12" has 5 characters and reaches
            // the last branch with the "fewer than 6" text.
            if (username != null && username.Length >= 6 && username.Length <= 16)
            {
                bool result = regex.IsMatch(username);
                if (!result)
                {
                    sandglass.SetActive(false);
                    userOk = false;
                    label_warn.text = "[ff0000]通行证必须由字母，数字组成。[-]";
                }
                else
                {
                   // The chain continues only through the doCheck callback, and the sandglass
                   // stays visible until a later step hides it.
                   checkAccount(usernameInput.value, doCheck);
                }
            }
            else if (username.Length > 16)
            {
                sandglass.SetActive(false);
                userOk = false;
                label_warn.text = "[ff0000]通行证超过16个字符。[-]";
            }
            else
            {
                sandglass.SetActive(false);
                userOk = false;
                label_warn.text = "[ff0000]通行证少于6个字符。[-]";
            }
        }

        /// <summary>
        /// 密码检测
        /// </summary>
		private void checkPassword()
		{
			Regex regex = new Regex("^[A-Za-z0-9]+$");
			var password = passwordInput.value;
            // The pattern is tested before the length, but the length branches are checked first.
            // An empty string fails the pattern yet gets the "fewer than 6 characters" text.
            bool result = regex.IsMatch(password);
            if (password.Length >= 6 && password.Length <= 16)
            {
                if (!result)
                {
                    pwdOk = false;
                    label_warn.text = "[ff0000]密码必须由字母，数字组成。[-]";
                }
                else
                {
                    pwdOk = true;
                }
            }
            else if (password.Length > 16)
            {
                pwdOk = false;
                label_warn.text = "[ff0000]密码超过16个字符。[-]";
            }
            else
            {
                pwdOk = false;
                label_warn.text = "[ff0000]密码少于6个字符。[-]";
            }
		}

        /// <summary>
        /// 邮箱或者手机格式检测
        /// </summary>
		private void checkMailPhone()
		{
			var mailPhone = mailInput.value;
			var regMail = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
			// The value must start with 1, then have one or more digits from 3–8, then nine
			// digits. For "13812345678", the greedy [3-8]+ first takes "38", leaving only eight
			// digits, so it backs off to "3" and \d{9} matches "812345678". With no end anchor,
			// characters after the match are not checked.
			var regPhone = @"^[1][3-8]+\d{9}";
			
			Regex mailRegex = new Regex(regMail);
			Regex phoneRegex = new Regex(regPhone);
			
			// The mail pattern is tried first. An address with "@" cannot match the digit-only
			// phone pattern, so the order does not change the outcome.
			if (mailRegex.IsMatch(mailPhone))
			{
				mailPhoneOk = true;
				isMail = true;
			}
			else if (phoneRegex.IsMatch(mailPhone))
			{
				mailPhoneOk = true;
				isMail = false;
			}
			else
			{
                sandglass.SetActive(false);
				mailPhoneOk = false;
				label_warn.text = "[ff0000]请输入正确的邮箱地址或者手机号码。[-]";
			}
		}

        /// <summary>
        /// 返回码为0时成功，否则显示对应的错误信息。
        /// </summary>
        /// <param name="code"></param>
        private void resetMailBack(int code)
        {
            // The sandglass is hidden first, whatever the code, because this callback ends the
            // chain.
            sandglass.SetActive(false);
            if (code == 0)
            {
                // "send", or "ensure" with an empty code, only asked for a code, so the "code
                // sent" text is shown; the password changed only on "ensure" with a code.
                if (currentOp == 0 || codeInput.value == string.Empty)
                {
                    label_warn.text = "发送验证码成功，去邮箱获取验证码。";
                }
                else
                {
                    messagePanel.open("恭喜您修改密码成功");
                    label_warn.text = "恭喜您修改密码成功";
                    // Deactivating the panel leaves the fields filled, but OnEnable clears them on
                    // the next opening.
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // A non-zero code is shown as text from ErrorData.getSpringError. The panel stays
                // open, so the user can press again.
                label_warn.text = "[ff0000]" + com.spring.jsgs.domain.ErrorData.getSpringError(code) + "[-]";
            }
        }

        /// <summary>
        /// Mirrors resetMailBack step by step, with text that points to SMS instead of the mailbox.
        /// </summary>
        private void resetPhoneBack(int code){
            sandglass.SetActive(false);
            if (code == 0)
            {
                if (currentOp == 0 || codeInput.value == string.Empty)
                {
                    label_warn.text = "发送验证码成功，去手机短信获取验证码。";
                }
                else
                {
                    messagePanel.open("恭喜您修改密码成功。");
                    label_warn.text = "恭喜您修改密码成功。";
                    gameObject.SetActive(false);
                }
            }
            else
            {
                label_warn.text = "[ff0000]" + com.spring.jsgs.domain.ErrorData.getSpringError(code) + "[-]";
            }
        }
	}

}
