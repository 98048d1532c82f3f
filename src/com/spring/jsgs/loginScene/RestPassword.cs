/*
 * Runs the mail-only password reset as a chain of checks, each step calling the next only when it
 * passes: acquire checks the pass name, PlayerClient.checkAccount answers through doCheck, then
 * mailCheck, codeCheck and, when a code is typed, pwdCheck. An empty code field makes the request
 * ask for a code to be mailed, and a filled one submits the new password. Both cases call
 * mailChangePwd on an AccountHttp taken from GlobalManager.globalObject. resetBack tells the two
 * rounds apart again by whether the code field is empty.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using System.Text.RegularExpressions;

namespace com.spring.jsgs.loginScene
{
    public class RestPassword : MonoBehaviour
    {
        public UIInput input_username;
        public UIInput input_mail;
        public UIInput input_code;
        public UIInput input_newPwd;
        public UIButton btn_cancel;
        public UIButton btn_ensure;
        public UILabel label_alter;

        /// <summary>
        /// Fetched on first use in codeCheck or pwdCheck and then reused.
        /// </summary>
        AccountHttp ah;

        void Start()
        {
            EventDelegate.Set(btn_ensure.onClick, reset);
            EventDelegate.Set(btn_cancel.onClick, cancel);
            label_alter.text = "先输入通行证和绑定的邮箱，点击确定发送验证码到邮箱。";
        }

        /// <summary>
        /// Puts the first-step prompt back before showing the panel, so an old warning is not
        /// displayed.
        /// </summary>
        void open(GameObject go)
        {
            label_alter.text = "先输入通行证和绑定的邮箱，点击确定发送验证码到邮箱。";
            gameObject.SetActive(true);
        }

        void cancel()
        {
            gameObject.SetActive(false);
        }

        void reset()
        {
            acquire();
        }

        /// <summary>
        /// 帐号检验
        /// </summary>
        void acquire()
        {
            string username = input_username.value;
            Regex regex = new Regex("^[A-Za-z0-9]+$");
            // This panel accepts pass names of 6 to 20 characters, while ResetPanel stops at 16.
            // For example, a 21-character name gets the "over 20" text.
            if (username != null && username.Length >= 6 && username.Length <= 20)
            {
                bool result = regex.IsMatch(username);
                if (!result)
                {
                    label_alter.text = "[ff0000]通行证必须由字母，数字组成。[-]";
                }
                else
                {
                    label_alter.text = string.Empty;
                    // The warning is cleared before the asynchronous account check, and further
                    // steps run only from doCheck.
                    PlayerClient.checkAccount(username, doCheck);
                }
            }
            else if (username.Length > 20)
            {
                label_alter.text = "[ff0000]通行证超过20个字符。[-]";
            }
            else
            {
                label_alter.text = "[ff0000]通行证少于6个字符。[-]";
            }
        }

        void doCheck(bool ok)
        {
            // True is treated as "pass name does not exist", and the chain stops here.
            if (ok)
            {
                label_alter.text = "[ff0000]通行证不存在！[-]";
            }
            else
            {
                mailCheck();
            }
        }

        /// <summary>
        /// 邮箱检验
        /// </summary>
        void mailCheck()
        {
            string mail = input_mail.value;
            string regMail = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex regex = new Regex(regMail);
            // A null or empty mail field gets the "enter your bound mailbox" text without the
            // pattern being tested.
            if (mail != null && mail != string.Empty)
            {
                bool result = regex.IsMatch(mail);
                if (!result)
                {
                    label_alter.text = "[ff0000]邮箱格式不正确！[-]";
                }
                else
                {
                    label_alter.text = string.Empty;
                    codeCheck();
                }
            }
            else
            {
                label_alter.text = "[ff0000]请输入绑定的邮箱[-]";
            }
        }

        /// <summary>
        /// 验证码检查
        /// </summary>
        void codeCheck()
        {
            string code = input_code.value;
            // An empty code means round one. A code is requested right away, and the new-password
            // field is passed as it is, without pwdCheck.
            if (code == string.Empty)
            {
                label_alter.text = "系统将向邮箱发送验证码,收到验证码之后填写新密码.";
                if (ah == null)
                {
                    ah = GlobalManager.globalObject.GetComponent<AccountHttp>();
                }
                ah.mailChangePwd(input_username.value, input_mail.value, input_code.value, input_newPwd.value, resetBack);
            }
            else
            {
                pwdCheck();
            }
        }

        /// <summary>
        /// 密码检查
        /// </summary>
        void pwdCheck()
        {
            Regex regex = new Regex("^[A-Za-z0-9]+$");
            string password = input_newPwd.value;
            bool result = regex.IsMatch(password);
            // The new password must be 6 to 12 characters. For example, "abc1234567890" has 13
            // characters and gets the "over 12" text.
            if (password.Length >= 6 && password.Length <= 12)
            {
                if (!result)
                {
                    label_alter.text = "[ff0000]密码必须由字母，数字组成。[-]";
                }
                else
                {
                    if (ah == null)
                    {
                        ah = GlobalManager.globalObject.GetComponent<AccountHttp>();
                    }
                    ah.mailChangePwd(input_username.value, input_mail.value, input_code.value, input_newPwd.value, resetBack);
                }
            }
            else if (password.Length > 12)
            {
                label_alter.text = "[ff0000]密码超过12个字符。[-]";
            }
            else
            {
                label_alter.text = "[ff0000]密码少于6个字符。[-]";
            }

        }

        void resetBack(int code)
        {
            switch (code)
            {
                case 0:
                    // The same success code 0 ends both rounds. An empty code field means the code
                    // was only requested, so the user is told to check the mailbox.
                    if (input_code.value == string.Empty)
                    {
                        label_alter.text = "去邮箱找到验证码，然后输入您的新密码，点击确定按钮";
                    }
                    else
                    {
                        label_alter.text = string.Empty;
                        gameObject.SetActive(false);
                        // The message panel is looked up by object name each time. GameObject.Find
                        // only returns active objects.
                        MessagePanel mp = GameObject.Find("PanelMessage").GetComponent<MessagePanel>();
                        mp.open("恭喜您，密码重置成功!");
                    }
                    break;
                case 4:
                    label_alter.text = "[ff0000]该邮箱没有绑定当前通行证。[-]";
                    break;
                // Codes other than 0 and 4 leave the label unchanged.
                default:
                    break;
            }
        }
    }
}
