// Plain stand-in for the game's account web service (the .aspx forms AccountHttp and the login
// panels post to login.example-game.example) and for the version file on updates.example: a small
// HTTP server on 127.0.0.1 that keeps accounts in memory and answers from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SimpleJson;

namespace Stubs.Servers
{
	/// <summary>
	/// The tokens the account service issued, so that the game server can find whose a token is.
	/// </summary>
	public static class Tokens
	{
		private static readonly Dictionary<string, string> uids = new Dictionary<string, string>();

		public static string issue(string uid)
		{
			string token = Guid.NewGuid().ToString("N");
			lock (uids)
				uids[token] = uid;
			return token;
		}

		/// <summary>The user id the token was issued for; null for a token never issued.</summary>
		public static string uidOf(string token)
		{
			if (token == null)
				return null;
			string uid;
			lock (uids)
				return uids.TryGetValue(token, out uid) ? uid : null;
		}
	}

	/// <summary>
	/// The account web service on 127.0.0.1. Forms are url-encoded POST bodies (a GET's query is
	/// read the same way); every form answers a JSON object with ReturnCode (0 = ok). SignIn reads
	/// its codes from the client's ErrorData table (3 wrong password, 7 account error); the other
	/// forms from SpringCode, and AddPhone from the codes BindPanel shows.
	/// </summary>
	public class AccountServer
	{
		/// <summary>One account as the service keeps it.</summary>
		public class Account
		{
			public string name;
			public string password;
			public string uid;
			public string email = string.Empty;
			public bool emailConfirmed;
			public string phone = string.Empty;
			public bool phoneBound;
			/// <summary>Codes sent and not yet used, by "mail:address" or "phone:number".</summary>
			internal readonly Dictionary<string, string> codes = new Dictionary<string, string>();
			internal int failedCodes;
			internal DateTime failedDay;
		}

		// SpringCode values the forms answer.
		const int OK = 0;
		const int DUPLICATE_USER_NAME = 1;
		const int DUPLICATE_EMAIL = 2;
		const int INVALID_PASSWORD = 3;
		const int INVALID_EMAIL = 4;
		const int INVALID_USER_NAME = 7;
		const int INVALID_CODE = 13;
		const int INVALID_PHONE = 15;
		const int UNBIND_PHONE = 19;
		const int LIMIT_SECURITY = 23;
		// SignIn's codes, as LoginPanel shows them through ErrorData.getErrorString.
		const int LOGIN_WRONG_PASSWORD = 3;
		const int LOGIN_NO_ACCOUNT = 7;
		// AddPhone's codes, as BindPanel.bingPhoneBack shows them.
		const int PHONE_ALREADY_BOUND = 2;
		const int PHONE_OTHER_ACCOUNT = 4;
		/// <summary>Wrong codes an account may send in a day ("每天只能验证3次").</summary>
		const int CODE_TRIES = 3;
		/// <summary>The code BindMail sends: bind the mail at once and tell it so by a mail.</summary>
		const string CONFIRM_BY_MAIL = "0000";

		private static int lastUid = 10000;

		public int port;
		/// <summary>Held while a form reads or changes the accounts.</summary>
		public readonly object sync = new object();

		/// <summary>The entry version.ini serves under channel_2 (UCSdkManager.channelStr).</summary>
		public string versionCode { get; set; } = "6";
		public string forcedCode { get; set; } = "1";
		public string url { get; set; } = "http://updates.example/d/game.apk";

		private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The last code sent to each mail address or phone number.</summary>
		private readonly Dictionary<string, string> outbox = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private HttpListener listener;

		/// <summary>
		/// Listens on 127.0.0.1:port.
		/// </summary>
		public void start(int port)
		{
			this.port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			HttpListener l = listener;
			Thread accept = new Thread(() => serve(l));
			accept.IsBackground = true;
			accept.Start();
		}

		public void stop()
		{
			if (listener != null)
				listener.Close();
			listener = null;
		}

		/// <summary>
		/// Makes an account as SignUp would; null when the name is taken.
		/// </summary>
		public Account addAccount(string name, string password)
		{
			lock (sync)
			{
				if (accounts.ContainsKey(name))
					return null;
				return create(name, password, string.Empty);
			}
		}

		/// <summary>
		/// Makes an account with this name and password that signs in to an existing user id (a
		/// guest binding its player to a name); null when the name is taken.
		/// </summary>
		public Account addAccount(string name, string password, string uid)
		{
			lock (sync)
			{
				if (accounts.ContainsKey(name))
					return null;
				Account a = create(name, password, string.Empty);
				a.uid = uid;
				return a;
			}
		}

		/// <summary>The account with this name; null when there is none.</summary>
		public Account find(string name)
		{
			Account a;
			lock (sync)
				return name != null && accounts.TryGetValue(name, out a) ? a : null;
		}

		/// <summary>
		/// The last verification code the service "sent" to a mail address or phone number; null
		/// when none was sent.
		/// </summary>
		public string codeSentTo(string address)
		{
			string code;
			lock (sync)
				return address != null && outbox.TryGetValue(address, out code) ? code : null;
		}

		/// <summary>
		/// The answer to a request for path with these fields; null for a path it does not serve.
		/// </summary>
		internal string answer(string path, Dictionary<string, string> form)
		{
			string file = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
			if (path.ToLowerInvariant().EndsWith("/d/version.ini"))
				return versionFile();
			JsonObject reply;
			lock (sync)
			{
				switch (file)
				{
					case "signup.aspx":
						reply = signUp(form);
						break;
					case "signin.aspx":
						reply = signIn(form);
						break;
					case "checkusername.aspx":
						reply = code(checkUserName(form));
						break;
					case "restemail.aspx":
						reply = code(restEmail(form));
						break;
					case "restphone.aspx":
						reply = code(restPhone(form));
						break;
					case "addphone.aspx":
						reply = code(addPhone(form));
						break;
					default:
						return null;
				}
			}
			return reply.ToString();
		}

		string versionFile()
		{
			JsonObject entry = new JsonObject();
			entry["versionCode"] = versionCode;
			entry["forcedCode"] = forcedCode;
			entry["url"] = url;
			JsonObject file = new JsonObject();
			file["channel_2"] = entry;
			return file.ToString();
		}

		static JsonObject code(int returnCode)
		{
			JsonObject reply = new JsonObject();
			reply["ReturnCode"] = returnCode;
			return reply;
		}

		static string field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) && value != null ? value : string.Empty;
		}

		Account create(string name, string password, string email)
		{
			Account a = new Account();
			a.name = name;
			a.password = password;
			a.email = email;
			a.uid = Interlocked.Increment(ref lastUid).ToString(CultureInfo.InvariantCulture);
			accounts[name] = a;
			return a;
		}

		/// <summary>ReturnCode 0 and a new token for the account, as SignIn and SignUp answer.</summary>
		static JsonObject tokenReply(Account a)
		{
			JsonObject token = new JsonObject();
			token["Id"] = Tokens.issue(a.uid);
			token["OpenId"] = a.uid;
			token["UserName"] = a.name;
			token["Email"] = a.email;
			token["EmailConfirmed"] = a.emailConfirmed;
			token["Phone"] = a.phone;
			token["PhoneConfirmed"] = a.phoneBound;
			JsonObject reply = code(OK);
			reply["Token"] = token;
			return reply;
		}

		/// <summary>The account whose confirmed mail this is, or null.</summary>
		Account ownerOfMail(string mail)
		{
			foreach (Account a in accounts.Values)
				if (a.emailConfirmed && string.Equals(a.email, mail, StringComparison.OrdinalIgnoreCase))
					return a;
			return null;
		}

		Account ownerOfPhone(string phone)
		{
			foreach (Account a in accounts.Values)
				if (a.phoneBound && a.phone == phone)
					return a;
			return null;
		}

		static bool hasMail(Account a, string mail)
		{
			return a.emailConfirmed && mail.Length > 0 && string.Equals(a.email, mail, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Sends a new code to the address (into the outbox) for this account: the mail or text
		/// shows in the host's output, where the player reads it.
		/// </summary>
		void sendCode(Account a, string key, string address)
		{
			string c = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6", CultureInfo.InvariantCulture);
			a.codes[key] = c;
			outbox[address] = c;
			Console.WriteLine("[" + (address.Contains("@") ? "mail" : "text") + " to " + address + "] 验证码：" + c);
		}

		/// <summary>
		/// The code is right when it is the one sent to this address. After CODE_TRIES wrong codes
		/// in a day every check answers 23.
		/// </summary>
		static int checkCode(Account a, string key, string c)
		{
			DateTime today = DateTime.UtcNow.Date;
			if (a.failedDay != today)
			{
				a.failedDay = today;
				a.failedCodes = 0;
			}
			if (a.failedCodes >= CODE_TRIES)
				return LIMIT_SECURITY;
			string sent;
			bool right = a.codes.TryGetValue(key, out sent) && sent == c;
			if (!right)
			{
				a.failedCodes++;
				return INVALID_CODE;
			}
			a.codes.Remove(key);
			return OK;
		}

		/// <summary>username, password, and email (optional): a new account and its token.</summary>
		JsonObject signUp(Dictionary<string, string> form)
		{
			string name = field(form, "username");
			string password = field(form, "password");
			string email = field(form, "email");
			if (name.Trim().Length == 0)
				return code(INVALID_USER_NAME);
			if (password.Length == 0)
				return code(INVALID_PASSWORD);
			if (accounts.ContainsKey(name))
				return code(DUPLICATE_USER_NAME);
			if (email.Length > 0)
				foreach (Account other in accounts.Values)
					if (string.Equals(other.email, email, StringComparison.OrdinalIgnoreCase))
						return code(DUPLICATE_EMAIL);
			return tokenReply(create(name, password, email));
		}

		/// <summary>
		/// openid and openkey: the name, or a confirmed mail, and the password.
		/// </summary>
		JsonObject signIn(Dictionary<string, string> form)
		{
			string openId = field(form, "openid");
			string openKey = field(form, "openkey");
			Account a;
			if (!accounts.TryGetValue(openId, out a))
				a = openId.Length > 0 ? ownerOfMail(openId) : null;
			if (a == null)
				return code(LOGIN_NO_ACCOUNT);
			if (a.password != openKey)
				return code(LOGIN_WRONG_PASSWORD);
			return tokenReply(a);
		}

		/// <summary>username: 0 when the name is free, 1 when it is taken.</summary>
		int checkUserName(Dictionary<string, string> form)
		{
			string name = field(form, "username");
			if (name.Trim().Length == 0)
				return INVALID_USER_NAME;
			return accounts.ContainsKey(name) ? DUPLICATE_USER_NAME : OK;
		}

		/// <summary>
		/// Username, Password, Email, Code. The client posts it both to reset the password by mail
		/// (RestPassword, ResetPanel: Password is the new one) and to bind a mail (BindPanel,
		/// BindMail: Password is the account's). It is a reset when Email is the account's
		/// confirmed mail, else a bind when Password is the account's. An empty Code asks for a
		/// code to be sent to the mail; a code then changes the account. BindMail's code 0000 binds
		/// at once.
		/// </summary>
		int restEmail(Dictionary<string, string> form)
		{
			Account a;
			if (!accounts.TryGetValue(field(form, "Username"), out a))
				return INVALID_USER_NAME;
			string mail = field(form, "Email").Trim();
			string password = field(form, "Password");
			string c = field(form, "Code");
			string key = "mail:" + mail.ToLowerInvariant();
			if (hasMail(a, mail))
			{
				if (c.Length == 0)
				{
					sendCode(a, key, mail);
					return OK;
				}
				if (password.Length == 0)
					return INVALID_PASSWORD;
				int checkedCode = checkCode(a, key, c);
				if (checkedCode != OK)
					return checkedCode;
				a.password = password;
				return OK;
			}
			if (password.Length == 0 || password != a.password)
			{
				// A wrong password on the second step of a bind or on BindMail's request; else a
				// mail this account has not bound (RestPassword shows 4 as that).
				return (a.codes.ContainsKey(key) || c == CONFIRM_BY_MAIL) && password.Length > 0 ? INVALID_PASSWORD : INVALID_EMAIL;
			}
			if (mail.Length == 0)
				return INVALID_EMAIL;
			Account owner = ownerOfMail(mail);
			if (owner != null && owner != a)
				return INVALID_EMAIL;
			if (c.Length == 0)
			{
				sendCode(a, key, mail);
				return OK;
			}
			bool confirmByMail = c == CONFIRM_BY_MAIL && !a.codes.ContainsKey(key);
			int bindCode = confirmByMail ? OK : checkCode(a, key, c);
			if (bindCode != OK)
				return bindCode;
			if (confirmByMail)
				Console.WriteLine("[mail to " + mail + "] 您的邮箱已绑定账号 " + a.name + "。");
			a.email = mail;
			a.emailConfirmed = true;
			return OK;
		}

		/// <summary>
		/// Username, Password (the new one), Phone, Code: resets the password by the bound phone.
		/// An empty Code asks for a code to be sent to the phone.
		/// </summary>
		int restPhone(Dictionary<string, string> form)
		{
			Account a;
			if (!accounts.TryGetValue(field(form, "Username"), out a))
				return INVALID_USER_NAME;
			string phone = field(form, "Phone").Trim();
			string password = field(form, "Password");
			string c = field(form, "Code");
			if (!a.phoneBound || phone.Length == 0 || a.phone != phone)
				return UNBIND_PHONE;
			string key = "phone:" + phone;
			if (c.Length == 0)
			{
				sendCode(a, key, phone);
				return OK;
			}
			if (password.Length == 0)
				return INVALID_PASSWORD;
			int checkedCode = checkCode(a, key, c);
			if (checkedCode != OK)
				return checkedCode;
			a.password = password;
			return OK;
		}

		/// <summary>
		/// Username, Password (the account's), Phone, Code: binds the phone. An empty Code asks for
		/// a code to be sent to the phone.
		/// </summary>
		int addPhone(Dictionary<string, string> form)
		{
			Account a;
			if (!accounts.TryGetValue(field(form, "Username"), out a))
				return INVALID_USER_NAME;
			if (a.password != field(form, "Password"))
				return INVALID_PASSWORD;
			string phone = field(form, "Phone").Trim();
			string c = field(form, "Code");
			if (phone.Length == 0)
				return INVALID_PHONE;
			Account owner = ownerOfPhone(phone);
			if (owner == a)
				return PHONE_ALREADY_BOUND;
			if (owner != null)
				return PHONE_OTHER_ACCOUNT;
			string key = "phone:" + phone;
			if (c.Length == 0)
			{
				sendCode(a, key, phone);
				return OK;
			}
			int checkedCode = checkCode(a, key, c);
			if (checkedCode != OK)
				return checkedCode;
			a.phone = phone;
			a.phoneBound = true;
			return OK;
		}

		/// <summary>
		/// Answers each request with the form's answer (its fields from the body or the query).
		/// </summary>
		void serve(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext c;
				try
				{
					c = l.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				parseForm(c.Request.Url.Query.TrimStart('?'), form);
				using (StreamReader body = new StreamReader(c.Request.InputStream, Encoding.UTF8))
					parseForm(body.ReadToEnd(), form);
				string reply = answer(c.Request.Url.AbsolutePath, form);
				if (reply == null)
				{
					c.Response.StatusCode = 404;
					reply = "{\"ReturnCode\":-1}";
				}
				byte[] content = Encoding.UTF8.GetBytes(reply);
				c.Response.ContentType = "application/json; charset=utf-8";
				c.Response.OutputStream.Write(content, 0, content.Length);
				c.Response.Close();
			}
		}

		static void parseForm(string text, Dictionary<string, string> form)
		{
			if (string.IsNullOrEmpty(text))
				return;
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				form[name] = value;
			}
		}
	}
}
