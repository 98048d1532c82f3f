using System;
using UnityEngine;
using System.Collections;
using SimpleJson;
using garnotix.units;

namespace com.spring
{
	/// <summary>
	/// Every request here runs as a coroutine on this MonoBehaviour. If its GameObject is
	/// deactivated or destroyed before the reply arrives, the coroutine stops and no callback is
	/// called. A request that gets no answer (no network, a timeout) ends in its callback with
	/// SpringCode.UnknownError, and an empty object where the callback takes the response.
	/// </summary>
	public class AccountHttp : MonoBehaviour
	{
		/// <summary>
		/// Base address with a trailing slash; every request appends a page name to it with no
		/// separator, so the slash must stay. Each coroutine reads it when building its request, so
		/// a subclass that changes it affects only requests started afterwards.
		/// </summary>
		protected string url = "login.example-game.example/";

		/// <summary>
		/// Takes a one-argument callback, so on success _login hands it only the token, the Id
		/// field of the reply's Token object. The appkey is sent only for the four types handled in
		/// _login's switch.
		/// </summary>
		public void login (AccountType type, string appkey, string openId, string openKey, Action<string> doLogin, Action<int, JsonObject> doError = null)
		{
			this.StartCoroutine (this._login (type, appkey, openId, openKey, doLogin, doError));
		}

		/// <summary>
		/// 账号登陆
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="psw">Psw.</param>
		/// <param name="doLogin">Do login.</param>
		/// <param name="doError">Do error.</param>
		public void loginSping (string name, string psw, Action<string, string> doLogin, Action<int, JsonObject> doError = null)
		{
			// Passes AccountType.Spring and a null appkey; _login's switch has no Spring case, so
			// no appid or appkey is sent, only openid and openkey carrying the name and password.
			// The two-argument callback gets the OpenId, then the Id.
			this.StartCoroutine (this._login (AccountType.Spring, null, name, psw, doLogin, doError));
		}

		/// <summary>
		/// 账号注册
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="psw">Psw.</param>
		/// <param name="email">Email.</param>
		/// <param name="doRegist">Do regist.</param>
		/// <param name="doError">Do error.</param>
		public void regist (string name, string psw, string email, Action<string> doRegist, Action<int, JsonObject> doError = null)
		{
			// Both regist overloads pass null for question and answer, so _regist never adds the
			// passwordquestion or passwordanswer fields. This overload's callback gets only the
			// token.
			this.StartCoroutine (this._regist (name, psw, email, null, null, doRegist, doError));
		}

		/// <summary>
		/// Same request as the overload above; only the callback shape differs, and it receives the
		/// OpenId and then the Id.
		/// </summary>
		public void regist (string name, string psw, string email, Action<string, string> doRegist, Action<int, JsonObject> doError = null)
		{
			this.StartCoroutine (this._regist (name, psw, email, null, null, doRegist, doError));
		}

		/// <summary>
		/// doCheck gets true only when the resulting code is 0; see _checkAccount for how a failed
		/// request is mapped.
		/// </summary>
		public void checkAccount (string name, Action<bool> doCheck)
		{
			this.StartCoroutine (this._checkAccount (name, doCheck));
		}

		/// <summary>
		/// 邮箱修改密码
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="email">Email.</param>
		/// <param name="retrunCode">Retrun code.</param>
		/// <param name="password">Password.</param>
		/// <param name="doChange">Do change.</param>
		public void mailChangePwd (string username, string email, string retrunCode, string password, Action<int> doChange)
		{
			// Sends the same four fields to the same page as restMail and bindMail.
			this.StartCoroutine (this._mailChangePwd (username, email, retrunCode, password, doChange));
		}

		/// <summary>
		/// 邮箱修改密码
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="email">Email.</param>
		/// <param name="retrunCode">Retrun code.</param>
		/// <param name="password">Password.</param>
		/// <param name="doChange">Do change.</param>
		private IEnumerator _mailChangePwd (string username, string email, string retrunCode, string password, Action<int> doChange)
		{
			// These pages are sent capitalised field names, while SignUp, SignIn and CheckUserName
			// are sent lowercase ones; keep each set as it is when editing.
			WWWForm form = new WWWForm ();
			form.AddField ("Username", username);
			form.AddField ("Email", email);
			form.AddField ("Code", retrunCode);
			form.AddField ("Password", password);
			WWW www = new WWW ("https://" + url + "RestEmail.aspx", form);
			LogManager.debug ("https://" + url + "RestEmail.aspx");
			// Suspends the coroutine until the request finishes with a reply or an error; the code
			// below runs on a later frame, never within the call that started it.
			yield return www;
			if (www.error != null) {
				LogManager.fail ("邮箱修改密码错误:", www.error);
			} else {                
				LogManager.debug ("邮箱修改密码返回:", www.text);
			}
			// On error the body is not parsed and an empty JsonObject is used, so ajaxData is
			// never null further down.
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			// ReturnCode is read only when the request succeeded, so the empty object is never
			// indexed; Convert.ToInt32 turns whatever numeric value the parser produced into an
			// int.
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			// doChange must not be null here, as it is called without a check.
			doChange (code);
		}
		/// <summary>
		/// 绑定邮箱
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="mail">Mail.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="doBind">Do bind.</param>
		public void bindMail (string username, string mail, string pwd, string returnCode, Action<int> doBind)
		{
			// Posts to RestEmail.aspx, as restMail and mailChangePwd do; see _bindMail.
			this.StartCoroutine (this._bindMail (username, mail, pwd, returnCode, doBind));
		}
		/// <summary>
		/// 绑定手机
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="phone">Phone.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="doBind">Do bind.</param>
		public void bindPhone (string username, string pwd, string phone, string returnCode, Action<int> doBind)
		{
			// Sends Username, Password, Phone and Code to AddPhone.aspx; doBind may be null.
			this.StartCoroutine (this._bindPhone (username, pwd, phone, returnCode, doBind));
		}
		/// <summary>
		/// Resets the password by mail.
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="mail">Mail.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="doBind">Do bind.</param>
		public void restMail (string username,string mail,string returnCode,string pwd,Action<int> doBind)
		{
			// Takes the same arguments in the same order as mailChangePwd and posts to the same
			// page; here the callback may be null.
			this.StartCoroutine (this._restMail (username,mail,returnCode,pwd,doBind));
		}
		/// <summary>
		/// Resets the password by phone.
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="phone">Phone.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="doBind">Do bind.</param>
		public void restPhone (string username,string phone,string returnCode,string pwd,Action<int> doBind)
		{
			// Phone counterpart of restMail, posting to RestPhone.aspx with a Phone field in place
			// of Email.
			this.StartCoroutine (this._restPhone (username,phone,returnCode,pwd,doBind));
		}

		/// <summary>
		/// 修改密码
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="newPassword">New password.</param>
		/// <param name="doChange">Do change.</param>
		private void changePassword (string username, string password, string newPassword, Action<int> doChange)
		{
			// Private, so only code inside this class can start a password change.
			this.StartCoroutine (this._changePassword (username, password, newPassword, doChange));
		}

		/// <summary>
		/// Sends the current and new password in one form; the reply's ReturnCode goes to doChange,
		/// which may be null.
		/// </summary>
		private IEnumerator _changePassword (string username, string password, string newPassword, Action<int> doChange)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("Username", username);
			form.AddField ("Password", password);
			form.AddField ("NewPassword", newPassword);
			WWW www = new WWW ("https://" + url + "ChangePassword.aspx", form);
			LogManager.debug ("https://" + url + "ChangePassword.aspx");
			yield return www;
			if (www.error != null) {
				LogManager.fail ("修改密码错误:", www.error);
			} else {                
				LogManager.debug ("修改密码返回", www.text);
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			if (doChange != null) {
				doChange (code);
			}
		}
		/// <summary>
		/// rest Email Password
		/// </summary>
		/// <returns>The mail.</returns>
		/// <param name="username">Username.</param>
		/// <param name="mail">Mail.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="doChange">Do change.</param>
		private IEnumerator _restMail (string username,string mail,string returnCode,string pwd,Action<int> doChange)
		{
			// Same fields and page as _mailChangePwd, added in a different order; the field names,
			// not their order, identify them.
			WWWForm form = new WWWForm ();
			form.AddField ("Username", username);
			form.AddField ("Password", pwd);
			form.AddField ("Email", mail);
			form.AddField ("Code", returnCode);
			WWW www = new WWW ("https://" + url + "RestEmail.aspx", form);
			LogManager.debug ("https://" + url + "RestEmail.aspx");
			yield return www;
			if (www.error != null) {
				LogManager.fail ("邮箱修改密码错误:", www.error);
			} else {                
				LogManager.debug ("邮箱修改密码返回", www.text);
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			if (doChange != null) {
				doChange (code);
			}
		}
		/// <summary>
		/// rest Phone Password
		/// </summary>
		/// <returns>The phone.</returns>
		/// <param name="username">Username.</param>
		/// <param name="phone">Phone.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="doChange">Do change.</param>
		private IEnumerator _restPhone (string username,string phone,string returnCode,string pwd,Action<int> doChange)
		{
			// Matches _bindPhone field for field but posts to RestPhone.aspx instead of
			// AddPhone.aspx.
			WWWForm form = new WWWForm ();
			form.AddField ("Username", username);
			form.AddField ("Password", pwd);
			form.AddField ("Phone", phone);
			form.AddField ("Code", returnCode);
			WWW www = new WWW ("https://" + url + "RestPhone.aspx", form);
			LogManager.debug ("https://" + url + "RestPhone.aspx");
			yield return www;
			if (www.error != null) {
				LogManager.fail ("手机修改密码错误:", www.error);
			} else {                
				LogManager.debug ("手机修改密码返回", www.text);
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			if (doChange != null) {
				doChange (code);
			}
		}
		/// <summary>
		/// bind phone number
		/// </summary>
		/// <returns>The phone.</returns>
		/// <param name="username">Username.</param>
		/// <param name="pwd">Pwd.</param>
		/// <param name="phone">Phone.</param>
		/// <param name="returnCode">Return code.</param>
		/// <param name="doBind">Do bind.</param>
		private IEnumerator _bindPhone (string username, string pwd, string phone, string returnCode, Action<int> doBind)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("Username", username);
			form.AddField ("Password", pwd);
			form.AddField ("Phone", phone);
			form.AddField ("Code", returnCode);
			WWW www = new WWW ("https://" + url + "AddPhone.aspx", form);
			LogManager.debug ("https://" + url + "AddPhone.aspx");
			yield return www;
			if (www.error != null) {
				LogManager.fail ("绑定手机号错误:", www.error);
			} else {                
				LogManager.debug ("绑定手机号返回", www.text);
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			if (doBind != null) {
				doBind (code);
			}
		}
		/// <summary>
		/// Sends the same fields to the same page as _restMail; only the log text differs, and
		/// doBind is called without a null check, so callers must pass one.
		/// </summary>
		private IEnumerator _bindMail (string username, string mail, string pwd, string returnCode, Action<int> doBind)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("Username", username);
			form.AddField ("Password", pwd);
			form.AddField ("Email", mail);
			form.AddField ("Code", returnCode);
			WWW www = new WWW ("https://" + url + "RestEmail.aspx", form);
			LogManager.debug ("https://" + url + "RestEmail.aspx");
			yield return www;
			if (www.error != null) {
				LogManager.fail ("绑定邮箱错误:", www.error);
			} else {                
				LogManager.debug ("绑定邮箱返回", www.text);
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			doBind (code);
		}

		private IEnumerator _checkAccount (string name, Action<bool> doCheck)
		{
			WWWForm form = new WWWForm ();
			// The only field sent, with a lowercase name.
			form.AddField ("username", name);
			WWW www = new WWW ("https://" + url + "CheckUserName.aspx", form);
			LogManager.debug ("https://" + url + "CheckUserName.aspx");
			yield return www;       
			if (www.error != null) {
				LogManager.fail ("检测用户名错误:", www.error);
			} else {                
				LogManager.debug ("检测用户名返回", www.text);
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			if (doCheck != null) {
				// true only when the code is 0; a failed request yields SpringCode.UnknownError,
				// so it maps to true only if that value is 0.
				doCheck (code == 0);
			}
		}

		/// <summary>
		/// doRegist is held as object so both regist overloads can share this coroutine; its
		/// run-time type picks which values it receives.
		/// </summary>
		private IEnumerator _regist (string name, string psw, string email, string question, string answer, object doRegist, Action<int, JsonObject> doError = null)
		{             
			WWWForm form = new WWWForm ();
			form.AddField ("username", name);
			form.AddField ("password", psw);
			// Null or empty optional values are left out of the form entirely rather than sent
			// blank.
			if (!string.IsNullOrEmpty (email))
				form.AddField ("email", email);             
			if (!string.IsNullOrEmpty (question))
				form.AddField ("passwordquestion", question);               
			if (!string.IsNullOrEmpty (answer))
				form.AddField ("passwordanswer", answer);
			WWW www = new WWW ("https://" + url + "SignUp.aspx", form);
			yield return www;       
			if (www.error != null) {
				LogManager.fail ("注册错误:", www.error);
			} else {                
				// Unlike most requests here, the reply body is not logged.
				LogManager.debug ("注册返回");
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			// Code 0 is success; any other value, including a failed request, goes to doError with
			// the parsed top-level object, which is empty when the request failed.
			if (code == 0) {
				// Replaces ajaxData with the nested Token object; OpenId becomes uid and Id
				// becomes token. For a Token holding OpenId 7 and Id abc, a one-argument callback
				// gets abc and a two-argument one gets 7 then abc.
				ajaxData=(JsonObject)ajaxData["Token"];
				string uid = (ajaxData["OpenId"]).ToString ();
				string token = (ajaxData ["Id"]).ToString ();             
				if (doRegist != null) {                   
					// A delegate of any other type matches neither test and is dropped without
					// being called.
					if (doRegist is Action<string>) {
						(doRegist as Action<string>) (token);                     
					} else if (doRegist is Action<string,string>) {
						(doRegist as Action<string,string>) (uid, token);                       
					}
				}
			} else {
				if (doError != null) {
					doError (code, ajaxData);
				}
			}         
		}

		/// <summary>
		/// Shared by login and loginSping; doLogin is object for the same reason as in _regist.
		/// </summary>
		private IEnumerator _login (AccountType type, string appkey, string openId, string openKey, object doLogin, Action<int, JsonObject> doError = null)
		{      
			WWWForm form = new WWWForm ();
			// Each of the four listed types adds its own fixed appid together with the given
			// appkey; any other type, Spring included, adds neither field.
			switch (type) {
			case AccountType.QQ:
				form.AddField ("appid", 2);
				form.AddField ("appkey", appkey);
				break;
			case AccountType.Sina:
				form.AddField ("appid", 3);
				form.AddField ("appkey", appkey);
				break;
			case AccountType.Qihoo:
				form.AddField ("appid", 4);
				form.AddField ("appkey", appkey);
				break;
			case AccountType.UC:
				form.AddField ("appid", 5);
				form.AddField ("appkey", appkey);
				break;
			}
			// Sent for every account type.
			form.AddField ("openid", openId);
			form.AddField ("openkey", openKey);
			// Logs only the base address, not the page being requested.
			LogManager.debug (url);
			WWW www = new WWW ("https://" + url + "SignIn.aspx", form);
			yield return www;
                
			if (www.error != null) {
				LogManager.fail ("登录错误:", www.error);
			} else {                
				LogManager.debug ("登录返回");
			}
			JsonObject ajaxData = www.error != null ? new JsonObject () : (JsonObject)SimpleJson.SimpleJson.DeserializeObject (www.text);
			int code = www.error != null ? (int)jsgs.socket.SpringCode.UnknownError : Convert.ToInt32 (ajaxData ["ReturnCode"]);
			if (code == 0) {
				ajaxData=(JsonObject)ajaxData["Token"];
				string uid = (ajaxData["OpenId"]).ToString ();
				string token = (ajaxData ["Id"]).ToString ();

				// Set before doLogin runs, so the callback can already read the account's mail
				// state from StartUp; these fields are left untouched when login fails.
				StartUp.isBindMail = Convert.ToBoolean((ajaxData["EmailConfirmed"]));
				StartUp.bindMail = (ajaxData["Email"]).ToString();

				if (doLogin != null) {                   
					// Same dispatch as in _regist: the token alone, or uid and then token.
					if (doLogin is Action<string>) {
						(doLogin as Action<string>) (token);                     
					} else if (doLogin is Action<string,string>) {
						(doLogin as Action<string,string>) (uid, token);                       
					}
				}
			} else {
				// Receives the reply's top-level object, or an empty one when the request failed.
				if (doError != null) {
					doError (code, ajaxData);
				}			
			}                                      
		}
	}
}
