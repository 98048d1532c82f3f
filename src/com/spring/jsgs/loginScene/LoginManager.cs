/*
 * Drives the login scene. Start registers message listeners that switch between the login, server,
 * nickname, sect and role panels, then either reopens registration or initialises the channel SDK.
 * After the SDK init message, the code fetches the remote version description for the current
 * channel and compares it with the local build code. It then prompts for an update or dispatches
 * CheckVersionOk. A later CheckVersion message reads the cached version.json and reports version 0
 * for every table whose file is missing, then parses each table from the server reply or its
 * cached file before entering the scene and loading mainScene. Version holds the parsed remote
 * description, and Path gives the folder every cached JSON file lives in.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using garnotix.units;
using Holoville.HOTween;

using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using com.spring.jsgs;
using SimpleJson;
namespace com.spring.jsgs.loginScene
{
    public class LoginManager : LoginPublic
    {
        private float Click_Interval = 2.0f;
         
        /// <summary>
        /// 注册和登陆按钮的面板
        /// </summary>
        public GameObject loginRegist;
        /// <summary>
        /// 登陆的panel
        /// </summary>
        public GameObject loginPanel;
        /// <summary>
        /// 注册panel
        /// </summary>
        public GameObject registPanel;
        /// <summary>
        /// 门派选择
        /// </summary>
        public GameObject masterPanel;
        /// <summary>
        /// 角色选择的
        /// </summary>
        public GameObject rolePanel;
        /// <summary>
        /// 服务器选择
        /// </summary>
        public GameObject serverPanel;
        /// <summary>
        /// 账号安全
        /// </summary>
        public GameObject accountSafe;
        /// <summary>
        /// 登陆界面
        /// </summary>
        public GameObject ucLoginPanel;

        /// <summary>
        /// 重设账号密码面板
        /// </summary>
        public GameObject resetObj;

        public MessagePanel popupsMsg;

        /// <summary>
        /// Set true when the register panel is faded in by registBtn and false when registBack
        /// returns to the login panel.
        /// </summary>
        private bool isRegist;

        //起名面板
        public GameObject nicknamePanel;

        /// <summary>
        /// Time at which alterPanel last showed the alert.
        /// </summary>
        float lastClickTime = 0f;

        //退出键监控
        public UISprite alert;

        /// <summary>
        /// Counts Escape presses on the spring channel: 1 shows the alert, 2 quits, and levelCLick
        /// resets it after 2 seconds.
        /// </summary>
        int clickLevel = 0;

        /// <summary>
        /// Reference to DataCache.playerData.mySelfData taken in Start, read for the player name
        /// shown in failure popups.
        /// </summary>
        private PlayerData playerData;
        public Popup popup;
        private string currentResources;

        /// <summary>
        /// Remote version description filled by loadFile and read by compareVersion and loadApk.
        /// </summary>
        private Version version;
        private Version versionLocal;
        /// <summary>
        /// Becomes true only when the local build code is at least the remote versionCode.
        /// </summary>
        private bool isNew = false;

        /// <summary>
        /// Runs before Start on each load of the scene, so the version flag and any pending popup
        /// cancel action are cleared before listeners are set up.
        /// </summary>
        void Awake()
        {
            isNew = false;
            PublicPopup.cancleAction = null;
        }
        // Use this for initialization
        void Start()
        {
            // Empty lists replace whatever a previous visit to this scene left, for example after
            // kickOut reloads loginScenes.
            DataCache.serverList.serverList = new List<ServerData>();
            DataCache.playerData.mySelfData.taskList = new List<Task>();
            Application.targetFrameRate = 30;
            ErrorData.init();
            // These message names are dispatched from other panels; LoginPanel, for instance,
            // dispatches CheckVersion, GoMasterPanel and GOServerChoose.
            MessageManager.addListener("RegisteSucceed", registOK);
            MessageManager.addListener("GoRolePanel", goRolePanel);
            MessageManager.addListener("GoMasterPanel", goMasterPanel);
            MessageManager.addListener("GOServerChoose", goServerChoose);
            MessageManager.addListener("CheckVersion", loadLocalVersion);
            MessageManager.addListener("Go_Next", goMaster);
            MessageManager.addListener("jsgs.uc.init", ucInit);
            // The stored switch defaults to "true", so sound is on at first run; Convert.ToBoolean
            // throws if the stored text is not a boolean.
            SoundManager.openSound = SoundManager.openSound = System.Convert.ToBoolean(PlayerPrefs.GetString("musicSwitch", "true"));
            playerData = DataCache.playerData.mySelfData;
            // The repeatRegist flag is one-shot: it is consumed and cleared here, and on that path
            // the SDK is not initialised, so ucInit and the remote version check are not started
            // from here.
            if (DataCache.repeatRegist)
            {
                repeatRegist();
                DataCache.repeatRegist = false;
            }
            else
            {
                UCSdkManager.init();
            }
            // Registers a "dis" debug command that drops the socket connection.
            LogManager.registCmd("dis", delegate { SocketClient.disconnect(); }, "断开");

            
        }

        void Update()
        {
            // The kick-out flag is set outside this class and consumed once here, so kickOut runs
            // only once per flag.
            if (DataCache.isKickOut)
            {
                DataCache.isKickOut = false;
                kickOut();
            }
            // While the hourglass is shown, sandManager is scheduled 20 seconds ahead to show a
            // no-response popup; once the hourglass is hidden, any pending call is cancelled.
            if (sandglass.activeSelf)
            {
                Invoke("sandManager", 20.0f);
            }
            else
            {
                if(IsInvoking("sandManager"))
                {
                CancelInvoke("sandManager");
                }
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                if ((Input.GetKeyUp(KeyCode.Escape)))
                {
                    if (UCSdkManager.currentChannel == UCSdkManager.Channel.spring)
                    {
                        // CancelInvoke before re-arming restarts the 2-second window, so two
                        // presses within it quit and a single press only shows the alert until
                        // levelCLick hides it.
                        clickLevel++;
                        CancelInvoke("levelCLick");
                        if (clickLevel == 1)
                        {
                            Invoke("levelCLick", 2.0f);
                            alert.gameObject.SetActive(true);
                        }
                        else if (clickLevel == 2)
                        {
                            Application.Quit();
                        }
                    }
                    else
                    {
                        // Channels other than spring hand the back key to the SDK's own exit
                        // handling.
                        UCSdkManager.exit();
                    }
                }

            }
        }
        /// <summary>
        /// Ends the double-press window: the press count returns to 0 and the alert is hidden.
        /// </summary>
        private void levelCLick()
        {
            clickLevel = 0;
            alert.gameObject.SetActive(false);
        }
        /// <summary>
        /// Reached through the jsgs.uc.init message: the uc and pp channels show the SDK login
        /// panel and every other channel shows the built-in account panel. The remote version check
        /// starts either way.
        /// </summary>
        private void ucInit()
        {
            if (UCSdkManager.currentChannel == UCSdkManager.Channel.uc || UCSdkManager.currentChannel == UCSdkManager.Channel.pp)
            {
                ucLoginPanel.SetActive(true);
                loginPanel.SetActive(false);
            }
            else
            {
                ucLoginPanel.SetActive(false);
                loginPanel.SetActive(true);
            }
            loadVesion();
        }

        void openRestPwd(GameObject go)
        {
            resetObj.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the notice, drops the socket, and reloads the login scene 2 seconds later so the
        /// notice stays visible for that time.
        /// </summary>
        void kickOut()
        {
            popupsMsg.open("您的账号在另一地点登陆,即将退回登陆界面");
            SocketClient.disconnect();
            Invoke("changeScene", 2.0f);
        }

        void changeScene()
        {
            Application.LoadLevel("loginScenes");
        }

        /// <summary>
        /// Shows the hourglass before the request, so if the check never completes, Update's
        /// 20-second timeout reports it.
        /// </summary>
        public void loadVesion()
        {
            setSandglass(true);
            StartCoroutine(loadFile(UCSdkManager.versionUrl));
        }

        /// <summary>
        /// Expects a top-level JSON object keyed by channel string; the channel's entry is parsed
        /// into a new Version and compared. If the request fails or the key is absent,
        /// compareVersion is not called and the hourglass stays up.
        /// </summary>
        private IEnumerator loadFile(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {

                string json = www.text;
                JsonObject jo = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(json.Trim());
                if (jo.ContainsKey(UCSdkManager.channelStr))
                {
                    // The channel entry is serialised back to text and deserialised so that it can
                    // be cast to a JsonObject.
                    jo = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jo[UCSdkManager.channelStr].ToString());
                    version = new Version();
                    version.parse(jo);
                    //更新版本
                    compareVersion();
                }

            }
            else
            {
                LogManager.fail("loadFile:", url, www.error);
            }

        }

        /// <summary>
        /// 比较版本号
        /// </summary>
        private void compareVersion()
        {
            // Codes are compared as doubles, and an empty or null versionCode does nothing.
            // Example: local 1.2 with forcedCode 1.0 and versionCode 1.3 gives the optional
            // prompt, whose cancel continues via closePopup. Local 0.9 gives the forced prompt,
            // whose cancel quits. Local 1.3 dispatches CheckVersionOk directly.
            if (version.versionCode != null && version.versionCode != String.Empty)
            {
                double versionCode = Convert.ToDouble(version.versionCode);
                double forceCode = Convert.ToDouble(version.forcedCode);
                setSandglass(false);
                float localCode = UCSdkManager.localVersionCode;
                if (localCode < forceCode)
                {
                    LogManager.debug("检测需要强制去下载！", localCode);
                    popup.info("您的游戏当前版本需要更新才能继续游戏。", loadApk, quit);
                }
                else if (localCode < versionCode)
                {
                    popup.info("您的游戏当前版本有更新，是否更新到最新版本？", loadApk, closePopup);
                    LogManager.debug("检测不更新也能游戏！", localCode);
                    setSandglass(false);
                }
                else
                {
                    isNew = true;
                    setSandglass(false);
                    LogManager.debug("版本检测一致", localCode);
                    MessageManager.dispatch("CheckVersionOk");
                }
            }
        }

        /// <summary>
        /// Declining an optional update closes the popup and continues exactly as a matching
        /// version would.
        /// </summary>
        private void closePopup()
        {
            popup.close();
            MessageManager.dispatch("CheckVersionOk");
        }

        private void quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Opens the update url from the remote description and quits, so the update happens
        /// outside the app.
        /// </summary>
        private void loadApk()
        {
            string str = version.url;
            Application.OpenURL(str);
            Application.Quit();
        }

        /// <summary>
        /// Triggered by the CheckVersion message after login. With no cached version.json, an empty
        /// version goes straight to smtVersion. Otherwise the file is read asynchronously and
        /// loadOk's "version" case calls smtVersion with its text.
        /// </summary>
        private void loadLocalVersion()
        {
            setSandglass(true);
            string version = string.Empty;
            if (!Directory.Exists(Path.assetsPath))
            {
                Directory.CreateDirectory(Path.assetsPath);

            }
            string url = Path.assetsPath + "version.json";
            if (!File.Exists(url))
            {
                version = string.Empty;
                smtVersion(version);
            }
            else
            {
                StartCoroutine(loadJson("version"));
            }
        }

        /// <summary>
        /// 与服务器最新的 资源比对
        /// </summary>
        private void smtVersion(string version)
        {
            // An empty or null version is replaced by a serialised default VersionData, so parse
            // always receives an object.
            if (null == version || version == String.Empty)
            {
                VersionData versionData = new VersionData();
                version = SimpleJson.SimpleJson.SerializeObject(versionData);
            }
            BindEventListener.init();
            JsonObject data = new JsonObject();
            if (!string.IsNullOrEmpty(version.Trim()))
            {
                data = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(version);
            }
            VersionData localData = new VersionData();
            localData.parse(data);
            string fileName = "emoted.json";
            string path = Path.assetsPath;
            // Each table whose cached file is missing reports version 0, even if version.json
            // lists a higher number for it.
            if (!File.Exists(path + fileName))
            {
                localData.emoted = 0;
            }
            fileName = "item.json";
            if (!File.Exists(path + fileName))
            {
                localData.item = 0;
            }
            fileName = "equipment.json";
            if (!File.Exists(path + fileName))
            {
                localData.equipment = 0;
            }
            fileName = "character.json";
            if (!File.Exists(path + fileName))
            {
                localData.character = 0;
            }
            fileName = "npc.json";
            if (!File.Exists(path + fileName))
            {
                localData.npc = 0;
            }
            fileName = "perform.json";
            if (!File.Exists(path + fileName))
            {
                localData.perform = 0;
            }
            fileName = "fightskill.json";
            if (!File.Exists(path + fileName))
            {
                localData.fightskill = 0;
            }
            fileName = "say.json";
            if (!File.Exists(path + fileName))
            {
                localData.say = 0;
            }
            fileName = "kungfu.json";
            if (!File.Exists(path + fileName))
            {
                localData.kungfu = 0;
            }
            fileName = "product.json";
            if (!File.Exists(path + fileName))
            {
                localData.product = 0;
            }
            // loadResources receives the server's reply to this submission.
            PlayerClient.submitVersion(localData, loadResources);
        }
        /// <summary>
        /// 下载在服务器请求下来的 json文件到本地
        /// </summary>
        private void downloadFile(string content, string fileName)
        {
            // Nothing is written when NGUITools.fileAccess is false. Otherwise the content is
            // written as UTF-8 bytes to assetsPath plus fileName, replacing any existing file.
            if (!NGUITools.fileAccess)
                return;
            byte[] base64 = Encoding.UTF8.GetBytes(content);
            string path = Path.assetsPath + fileName;
            LogManager.debug(path);
            if (!Directory.Exists(Path.assetsPath))
            {
                Directory.CreateDirectory(Path.assetsPath);
            }
            if (base64 == null)
            {
                return;
            }
            // A failure to create the file is logged and the write is skipped; finally closes the
            // stream even if Write throws.
            FileStream fs = null;
            try
            {
                fs = File.Create(path);
            }
            catch (Exception e)
            {
                LogManager.debug(e.Message);
            }
            if (fs == null)
            {
                return;
            }

            try
            {
                fs.Write(base64, 0, base64.Length);
            }
            finally
            {
                fs.Close();
            }
            LogManager.info(fileName + "下载完成！");
        }

        /// <summary>
        /// 读写文件数据
        /// </summary>
        /// <param name="str"></param>
        /// <param name="name"></param>
        private void loadOk(string str, string name)
        {
            JsonObject data = new JsonObject();
            if (!string.IsNullOrEmpty(str.Trim()))
            {
                data = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(str);
            }
            switch (name)
            {
                case "emoted":
                    DataCache.emotedList.parse(data);
                    break;
                case "item":
                    DataCache.itemList.parse(data);
                    break;
                case "equipment":
                    DataCache.equipmentList.parse(data);
                    break;
                case "character":
                    DataCache.characterList.parse(data);
                    break;
                case "npc":
                    DataCache.npcList.parse(data);
                    break;
                case "perform":
                    DataCache.performList.parse(data);
                    LogManager.debug("绝招长度：" + DataCache.performList.performList.Count);
                    break;
                case "fightskill":
                    DataCache.skillList.parse(data);
                    break;
                case "say":
                    DataCache.npcSayList.parse(data);
                    break;
                case "kungfu":
                    DataCache.actionStringList.parse(data);
                    break;
                case "product":
                    DataCache.rechargeList.parse(data);
                    break;
                case "version":
                    smtVersion(str);
                    break;
            }
            LogManager.info(name + "资源加载完毕！");
        }
        private IEnumerator loadJson(string name)
        {
            string url = Path.assetsPath + name + ".json";
            WWW bundle = new WWW("file://" + url);
            yield return bundle;
            if (bundle.error != null)
            {
                LogManager.fail("loadjson出错：" + bundle.error);
                yield break;
            }
            string json = bundle.text;
            loadOk(json, name);
        }

        /// <summary>
        /// For each of the ten tables, a section in the reply replaces the cache and is written to
        /// disk; a missing section starts an asynchronous load of the cached file. enterScene is
        /// requested right away without waiting for those loads, and also when the reply has no
        /// "data" key.
        /// </summary>
        private void loadResources(int code, JsonObject data)
        {
            LogManager.debug("开始加载资源！");
            if (data.ContainsKey("data"))
            {
                JsonObject jo = new JsonObject();
                jo = (JsonObject)data["data"];

                if (jo.ContainsKey("emoted"))
                {
                    JsonObject j = (JsonObject)jo["emoted"];
                    DataCache.emotedList.parse(j);
                    downloadFile(j.ToString(), "emoted.json");
                }
                else
                {
                    StartCoroutine(loadJson("emoted"));
                }

                if (jo.ContainsKey("item"))
                {
                    JsonObject j = (JsonObject)jo["item"];
                    DataCache.itemList.parse(j);
                    downloadFile(j.ToString(), "item.json");
                }
                else
                {
                    StartCoroutine(loadJson("item"));
                }

                if (jo.ContainsKey("equipment"))
                {
                    JsonObject j = (JsonObject)jo["equipment"];
                    DataCache.equipmentList.parse(j);
                    downloadFile(j.ToString(), "equipment.json");
                }
                else
                {
                    StartCoroutine(loadJson("equipment"));
                }

                if (jo.ContainsKey("character"))
                {
                    JsonObject j = (JsonObject)jo["character"];
                    DataCache.characterList.parse(j);
                    downloadFile(j.ToString(), "character.json");
                }
                else
                {
                    StartCoroutine(loadJson("character"));
                }

                if (jo.ContainsKey("npc"))
                {
                    JsonObject j = (JsonObject)jo["npc"];
                    DataCache.npcList.parse(j);
                    downloadFile(j.ToString(), "npc.json");
                }
                else
                {
                    StartCoroutine(loadJson("npc"));
                }

                if (jo.ContainsKey("perform"))
                {
                    JsonObject j = (JsonObject)jo["perform"];
                    DataCache.performList.parse(j);
                    downloadFile(j.ToString(), "perform.json");
                }
                else
                {
                    StartCoroutine(loadJson("perform"));
                }

                if (jo.ContainsKey("fightskill"))
                {
                    JsonObject j = (JsonObject)jo["fightskill"];
                    DataCache.skillList.parse(j);
                    downloadFile(j.ToString(), "fightskill.json");
                }
                else
                {
                    StartCoroutine(loadJson("fightskill"));
                }

                if (jo.ContainsKey("say"))
                {
                    JsonObject j = (JsonObject)jo["say"];
                    DataCache.npcSayList.parse(j);
                    downloadFile(j.ToString(), "say.json");
                }
                else
                {
                    StartCoroutine(loadJson("say"));
                }

                // An exception in the kungfu section is logged, and the remaining sections are
                // still processed.
                try
                {
                    if (jo.ContainsKey("kungfu"))
                    {
                        JsonObject j = (JsonObject)jo["kungfu"];
                        DataCache.actionStringList.parse(j);
                        downloadFile(j.ToString(), "kungfu.json");
                    }
                    else
                    {
                        StartCoroutine(loadJson("kungfu"));
                    }
                }
                catch (Exception e)
                {
                    LogManager.debug(e);
                }
                if (jo.ContainsKey("product"))
                {
                    JsonObject j = (JsonObject)jo["product"];
                    DataCache.rechargeList.parse(j);
                    downloadFile(j.ToString(), "product.json");
                }
                else
                {
                    StartCoroutine(loadJson("product"));
                }
                // Saving the returned version to version.json means the next smtVersion submits
                // these numbers.
                if (data.ContainsKey("version"))
                {
                    JsonObject j = new JsonObject();
                    j = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(data["version"].ToString());
                    DataCache.versionData.parse(j);
                    downloadFile(j.ToString(), "version.json");
                }
            }
            PlayerClient.enterScene(enterGame);
        }

        /// <summary>
        /// On 200 the existing task list is kept aside and restored after sceneData.parse, but only
        /// when it is non-empty. Other codes show a failure popup titled with the player name or
        /// empty text, hide the hourglass and reopen the login panel.
        /// </summary>
        private void enterGame(int code, JsonObject data)
        {
            if (code == 200)
            {
                bool hadTaskList = false;
                List<Task> taskList = new List<Task>();
                if (DataCache.playerData.mySelfData.taskList != null)
                {
                    taskList = DataCache.playerData.mySelfData.taskList;
                    hadTaskList = true;
                }
                DataCache.sceneData.parse(data);
                if (taskList.Count > 0 && hadTaskList)
                {
                    DataCache.playerData.mySelfData.taskList = taskList;

                }
                Application.LoadLevel("mainScene");
            }
            else
            {
                string name = string.Empty;
                if (playerData.name != null)
                {
                    name = playerData.name;
                }
                openPublicPopup(name, "服务器返回场景信息失败。", null);
                setSandglass(false);
                loginRegist.gameObject.SetActive(true);
                LogManager.debug(ErrorData.getErrorString(code));
            }

        }
        /// <summary>
        /// Fades the alert in over 0.2 s, holds it for 2 s, fades it out over 0.2 s, then
        /// deactivates it.
        /// </summary>
        void alterPanel()
        {
            lastClickTime = Time.time;
            alert.gameObject.SetActive(true);
            Sequence _seq = new Sequence();
            _seq.Append(HOTween.To(alert, 0.2f, new TweenParms().Prop("alpha", 1)));
            _seq.AppendInterval(2f);
            _seq.Append(HOTween.To(alert, 0.2f, new TweenParms().Prop("alpha", 0)));
            _seq.AppendCallback(() =>
            {
                alert.gameObject.SetActive(false);
            });

            _seq.Play();
        }
        /// <summary>
        /// 重新注册
        /// </summary>
        private void repeatRegist()
        {
            loginRegist.SetActive(false);
            // The game's own accounts are offered account safety first; its next (Go_Next) opens
            // the sect panel.
            (UCSdkManager.currentChannel == UCSdkManager.Channel.spring ? accountSafe : masterPanel).SetActive(true);
        }

        /// <summary>
        /// Listener for Go_Next.
        /// </summary>
        void goMaster()
        {
            masterPanel.SetActive(true);
        }

        /// <summary>
        /// Runs when the hourglass has stayed visible for the 20 seconds scheduled in Update: it
        /// hides the hourglass and reports that the server did not respond.
        /// </summary>
        private void sandManager()
        {
            string name = string.Empty;
            if (playerData.name != null)
            {
                name = playerData.name;
            }
            setSandglass(false);
            openPublicPopup(name, "服务器未响应，请重试。", null);
        }

        #region 切换相关控件
        /// <summary>
        /// Cross-fades from the login panel to the register panel over 0.2 seconds.
        /// </summary>
        void registBtn(GameObject go)
        {
            isRegist = true;
            alphaAnim(loginPanel.GetComponent<UIPanel>(), registPanel.GetComponent<UIPanel>(), 0.2f);
        }
        void registBack(GameObject go)
        {
            isRegist = false;
            alphaAnim(registPanel.GetComponent<UIPanel>(), loginPanel.GetComponent<UIPanel>(), 0.2f);
        }
        /// <summary>
        /// On RegisteSucceed the server and login panels close and the nickname panel opens.
        /// </summary>
        void registOK()
        {
            serverPanel.SetActive(false);
            loginRegist.SetActive(false);
            nicknamePanel.SetActive(true);
        }
        #endregion

        #region 角色相关控件控制
        /// <summary>
        /// Expects at least three args: two values convertible to int and one to string, passed in
        /// order to RolePanel.init; fewer args throw.
        /// </summary>
        void goRolePanel(Message meg)
        {
            masterPanel.SetActive(false);
            rolePanel.SetActive(true);
            rolePanel.GetComponent<RolePanel>().init(Convert.ToInt32(meg.args[0]), Convert.ToInt32(meg.args[1]), Convert.ToString(meg.args[2]));
        }
        void backMasterPanel(GameObject go)
        {
            masterPanel.SetActive(true);
            rolePanel.SetActive(false);
        }
        #endregion
        #region 门派相关控件
        /// <summary>
        /// Opens the nickname panel rather than the sect panel; when a first arg is given and
        /// converts to true, the panel's needActive is called.
        /// </summary>
        void goMasterPanel(Message msg)
        {
            serverPanel.SetActive(false);
            loginRegist.SetActive(false);
            nicknamePanel.SetActive(true);
            if (msg.args.Length > 0)
            {
                bool needActive = System.Convert.ToBoolean(msg.args[0]);
                if (needActive)
                {
                    nicknamePanel.GetComponent<NicknamePanel>().needActive();
                }
            }

            setSandglass(false);
        }
        #endregion
        #region 服务器相关控件
        /// <summary>
        /// With no args the server panel opens. Any arg, such as the false that
        /// LoginPanel.loginFail sends, returns to the login panel, and its value is not read.
        /// </summary>
        void goServerChoose(Message msg)
        {
            setSandglass(false);
            if (msg.args.Length == 0)
            {
                loginRegist.SetActive(false);
                serverPanel.SetActive(true);
            }
            else
            {
                backServerChoose();
            }

        }
        /// <summary>
        /// Clearing the server list before returning means a later server panel shows no entries
        /// kept from earlier.
        /// </summary>
        public void backServerChoose()
        {
            DataCache.serverList.serverList.Clear();
            loginRegist.SetActive(true);
            serverPanel.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// Filled by parse only for keys present in the object, so absent keys keep their current
    /// values, which are null or false on a new instance; compareVersion and loadApk read
    /// versionCode, forcedCode and url.
    /// </summary>
    internal class Version
    {
        public string mainVersion;
        public bool forced;
        public bool official;
        public string urlAndroid;
        public string urlApple;
        public string urlPc;
        public string urlAppleOfficial;
        public string urlMac;
        public string versionCode;
        public string forcedCode;
        public string url;

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("mainVersion"))
            {
                mainVersion = Convert.ToString(data["mainVersion"]);
            }
            if (data.ContainsKey("forced"))
            {
                forced = Convert.ToBoolean(data["forced"]);
            }
            if (data.ContainsKey("official"))
            {
                official = Convert.ToBoolean(data["official"]);
            }
            if (data.ContainsKey("urlAndroid"))
            {
                urlAndroid = Convert.ToString(data["urlAndroid"]);
            }
            if (data.ContainsKey("urlApple"))
            {
                urlApple = Convert.ToString(data["urlApple"]);
            }
            if (data.ContainsKey("urlPc"))
            {
                urlPc = Convert.ToString(data["urlPc"]);
            }
            if (data.ContainsKey("urlAppleOfficial"))
            {
                urlAppleOfficial = Convert.ToString(data["urlAppleOfficial"]);
            }
            if (data.ContainsKey("urlMac"))
            {
                urlMac = Convert.ToString(data["urlMac"]);
            }
            if (data.ContainsKey("versionCode"))
            {
                versionCode = Convert.ToString(data["versionCode"]);
            }
            if (data.ContainsKey("forcedCode"))
            {
                forcedCode = Convert.ToString(data["forcedCode"]);
            }
            if (data.ContainsKey("url"))
            {
                url = Convert.ToString(data["url"]);
            }
        }
    }

    public class Path
    {
        /// <summary>
        /// Android and iOS use persistentDataPath and every other platform uses dataPath, each with
        /// /assets/ appended. The trailing slash lets file names be concatenated directly.
        /// </summary>
        public static string assetsPath
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    return Application.persistentDataPath + "/assets/";
                }
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return Application.persistentDataPath + "/assets/";
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return Application.dataPath + "/assets/";
                }
                else
                {
                    return Application.dataPath + "/assets/";
                }
            }
            
        }
    }
}
