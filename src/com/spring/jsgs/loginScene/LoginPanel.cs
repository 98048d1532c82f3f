/*
 * Handles the account login form. Awake reads the remember flag and the stored account name and
 * password; Start fills or clears the fields, wires the button and password submit to
 * loginRequest, and listens for SDK login results. loginRequest hands off to the UC SDK or
 * validates the fields before calling PlayerClient.login. With both fields empty, it derives a
 * guest account from the device id, registers it if it is free, then logs in. Successful logins
 * reach loginOk, which fills DataCache and dispatches CheckVersion or GoMasterPanel for
 * LoginManager.
 */
using System;
using UnityEngine;
using com.spring.jsgs.socket;
using com.spring.jsgs.domain;
using com.spring.jsgs;
using garnotix.units;
using SimpleJson;
using com.spring.mainScene.Popups;
namespace com.spring.jsgs.loginScene
{
    public class LoginPanel : LoginPublic
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public UIInput userName;
        /// <summary>
        /// 密码
        /// </summary>
        public UIInput password;
        /// <summary>
        /// 是否记住账号勾选
        /// </summary>
        public UIToggle remCheck;
        /// <summary>
        /// 登陆
        /// </summary>
        public UIButton loginBtn;
        /// <summary>
        /// 消息窗口
        /// </summary>
        public MessagePanel messagePanel;


        private bool RisChecked;
        private string acc;
        private string pwd;
        private string userNameStr = string.Empty;
        private string passwordStr = string.Empty;
    

        /// <summary>
        /// Re-reads the stored account and password and runs Start again, so the field values,
        /// button handlers and listener registration are all applied again.
        /// </summary>
        public void updateUser()
        {
            acc = PlayerPrefs.GetString("User Name", string.Empty);
            pwd = HttpClass.loadPassword();
            Start();
        }
        void Awake()
        {

            // Defaults to "true", so the account is remembered on first run.
            RisChecked = System.Convert.ToBoolean(PlayerPrefs.GetString("rememberAcc", "true"));
            acc = PlayerPrefs.GetString("User Name", string.Empty);
            pwd = HttpClass.loadPassword();

        }
        // Use this for initialization
        void Start()
        {
            if (RisChecked)
            {
                userName.value = acc;

                password.value = pwd;

                remCheck.value = true;
            }
            else
            {
                userName.value = string.Empty;

                password.value = string.Empty;

                remCheck.value = false;
            }
            EventDelegate.Set(loginBtn.onClick, loginRequest);
            // Submitting the password field triggers login everywhere except the Windows player.
            if (Application.platform != RuntimePlatform.WindowsPlayer)
            {
                EventDelegate.Set(password.onSubmit, loginOnSubmit);
            }
            // Paired with the removal in OnDestroy.
            MessageManager.addListener("jsgs.uc.loginok", login);
        }
        void OnDestroy()
        {
            MessageManager.removeListener("jsgs.uc.loginok", login);
        }
        /// <summary>
        /// SDK login result: args[0] is the status code and args[1] the JsonObject reply.
        /// </summary>
        private void login(Message msg)
        {
            int code = Convert.ToInt32(msg.args[0]);
            JsonObject data = (JsonObject)msg.args[1];
            loginOk(code, data);
        }

        void loginOnSubmit()
        {
            loginRequest();
        }

        private void loginOk(int code, JsonObject data)
        {
            setSandglass(false);
            // Any server message is shown whatever the code is.
            if (data.ContainsKey("msg"))
            {
                string msg = Convert.ToString(data["msg"]);
                messagePanel.open(msg);
            }
            if (code == 200)
            {
                LogManager.debug("登陆成功");
                // The remember choice is saved only after a successful login.
                PlayerPrefs.SetString("rememberAcc", remCheck.value ? "true" : "false");
                if (data.ContainsKey("totalBagCount"))
                {
                    PackagePanel.allNum = System.Convert.ToInt32(data["totalBagCount"]);
                }
                // A "player" key means a character exists, so its data is parsed and the version
                // check begins; without it the sect list is parsed and the nickname flow opens.
                if (data.ContainsKey("player"))
                {
                    DataCache.playerData.parse(data);
                    if (data.ContainsKey("menpai"))
                    {
                        DataCache.masterList.parse(data);
                    }
                    MessageManager.dispatch("CheckVersion");
                }
                else
                {
                    LogManager.debug("门派信息");
                    DataCache.masterList.parse(data);
                    MessageManager.dispatch("GoMasterPanel");
                }

            }
            else
            {
                LogManager.debug("loginPanel登陆失败:" + code);
            }

        }

        /// <summary>
        /// The GOServerChoose message carrying an argument makes LoginManager return to the login
        /// panel before the error popup appears.
        /// </summary>
        private void loginFail(int code, JsonObject data)
        {
            MessageManager.dispatch("GOServerChoose", false);
            LogManager.debug("登陆出错，错误码：" + ErrorData.getErrorString(code));
            openPublicPopup(string.Empty, ErrorData.getErrorString(code), null);
            setSandglass(false);
        }

        private void startGameFail(int code, JsonObject data)
        {
            LogManager.debug("进入游戏服务器出错，错误码：" + ErrorData.getErrorString(code));
            openPublicPopup(string.Empty, ErrorData.getErrorString(code), null);
            setSandglass(false);
        }

        /// <summary>
        /// 请求用户登陆
        /// </summary>
        private void loginRequest()
        {
            // Channels other than uc and spring, for example pp, do nothing here.
            if (UCSdkManager.currentChannel == UCSdkManager.Channel.uc)
            {
                UCSdkManager.login();
            }
            else if (UCSdkManager.currentChannel == UCSdkManager.Channel.spring)
            {
                // Guest path, skipping the length checks: dashes are removed from the device id,
                // the password is everything from index 25 and the name is "guest" plus 17
                // characters from index 8. A 32-character id gives a 7-character password and a
                // 22-character name.
                if (string.IsNullOrEmpty(userName.value) && string.IsNullOrEmpty(password.value))
                {
                    setSandglass(true);
                    userNameStr = SystemInfo.deviceUniqueIdentifier;
                    userNameStr = userNameStr.Replace("-", string.Empty);
                    passwordStr = userNameStr.Substring(25);
                    userNameStr = "guest" + userNameStr.Substring(8, 17);
                    LogManager.debug("userNameStr=" + userNameStr);
                    PlayerClient.checkAccount(userNameStr, doCheck);
                }
                else if (userName.value.Length < 6)
                {
                    messagePanel.open("账号的长度要大于等于6");
                    return;
                }
                else if (userName.value.Length > 16)
                {
                    messagePanel.open("账号的长度要小于等于16");
                    return;
                }
                else if (password.value.Length < 6)
                {
                    messagePanel.open("密码的长度要大于等于6");
                    return;
                }
                else if (password.value.Length > 16)
                {
                    messagePanel.open("密码的长度要小于等于16");
                    return;
                }
                else
                {
                    setSandglass(true);
                    userNameStr = userName.value;
                    passwordStr = password.value;
                    PlayerClient.login(userNameStr, passwordStr, loginOk, loginFail, startGameFail);
                }
            }

        }

        /// <summary>
        /// true means the guest name is not yet taken, so it is registered first; false means it
        /// exists and is logged in directly.
        /// </summary>
        private void doCheck(bool ok)
        {
            if (ok)
            {
                PlayerClient.regist(userNameStr, passwordStr, registeOK, registeFail, startGameFail);
            }
            else
            {
                LogManager.debug("已经注册过：" + userNameStr);
                PlayerClient.login(userNameStr, passwordStr, loginOk, loginFail, startGameFail);
            }
        }

        /// <summary>
        /// Only code 200 goes on to log in; any other code leaves the hourglass showing.
        /// </summary>
        private void registeOK(int code, JsonObject data)
        {
            if (code == 200)
            {
                LogManager.debug("注册成功:" + data);
                PlayerClient.login(userNameStr, passwordStr, loginOk, loginFail, startGameFail);
            }
        }

        private void registeFail(int code, JsonObject data)
        {
            setSandglass(false);
            LogManager.debug("注册失败，错误码：" + code);
        }
    }
}
