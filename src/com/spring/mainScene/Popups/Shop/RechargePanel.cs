/*
 * Recharge page of the shop. Start uses the cached product list or fetches it with
 * PopupClient.getProducts, and init then creates one RechargeItem per product under the grid.
 * Clicks on items arrive as "RechargeItemClick" messages in requestOrder. requestOrder starts
 * payment through the UC SDK on Android or opens a web payment page on Windows players; on other
 * platforms it does nothing.
 */
using System;
using UnityEngine;
using garnotix.units;
using com.spring.jsgs.domain;
using System.Collections.Generic;
using SimpleJson;
using com.spring.jsgs.socket;
using System.Security.Cryptography;

namespace com.spring.mainScene.Popups.Shop
{
	public class RechargePanel : MonoBehaviour
	{
		private List<RechargeData> rechargeList;

		private PlayerData player;

		private int playerId;
		/// <summary>
		/// 获取订单号通用弹窗
		/// </summary>
		public GameObject sandglass;
		
		public MessagePanel messagePanel;
		/// <summary>
		/// 充值面板Item预制体
		/// </summary>
		public RechargeItem rechargeItem;

		public UIGrid grid;

		RechargeData rd;

		private List<RechargeItem> itemList;

		void Start ()
		{
			player = DataCache.playerData.mySelfData; ;
			playerId = DataCache.playerData.mySelfData.id;


			rechargeList = DataCache.rechargeList.rechargeList;
			// A null or empty cache starts a server request. The empty list here is replaced when
			// getProducts runs.
			if (rechargeList == null ||rechargeList.Count==0)
			{
				rechargeList = new List<RechargeData> ();
				//获取充值面板数据
				PopupClient.getProducts (getProducts);
			}
			else
			{
				init ();
			}
			MessageManager.addListener ("RechargeItemClick", requestOrder);
			MessageManager.addListener ("UCChargeOk", getOrderId);
		}

		private void getProducts (int code, JsonObject data)
		{
			// The response is parsed into the shared cache first, so later openings of the panel
			// reuse it instead of asking the server again.
			DataCache.rechargeList.parse (data);
			rechargeList = DataCache.rechargeList.rechargeList;
			init ();
		}

		private void getOrderId (Message msg)
		{
			string orderId = Convert.ToString (msg.args [0]);
		}

		/// <summary>
		/// 初始化商品面板
		/// </summary>
		private void init ()
		{
			// Each call starts a new item list and adds one instantiated row per product.
			itemList = new List<RechargeItem> ();
			for (int i = 0; i < rechargeList.Count; i++)
			{
				RechargeItem _item = Instantiate (rechargeItem) as RechargeItem;
				_item.transform.parent = this.grid.transform;
				_item.transform.localPosition = Vector3.zero;
				_item.transform.localScale = Vector3.one;
				_item.setData (rechargeList [i], i);
				itemList.Add (_item);
			}
			// Tells the UIGrid to lay out the new children on its next update.
			grid.repositionNow = true;
		}

		/// <summary>
		/// 超值充值不显示首充标记
		/// </summary>
		private void hideFirst()
		{
			// itemList exists only after init has run.
			for (int i = 0; i < itemList.Count; i++)
			{
				itemList [i].fresh ();
			}
		}

		/// <summary>
		/// 生成Md5码
		/// </summary>
		/// <returns>The M d5 hash.</returns>
		/// <param name="input">Input.</param>
		 public static string GetMD5Hash (string input)
		 {
			MD5 md5Hasher = new MD5CryptoServiceProvider ();
			//获得MD5的字节数组
			byte[] data = md5Hasher.ComputeHash (System.Text.Encoding.Default.GetBytes (input), 0, input.Length);
			char[] arryString = new char[data.Length];
			System.Array.Copy (data, arryString, data.Length);
			return (new string (arryString));
		 }
		/// <summary>
		/// 请求充值订单号
		/// </summary>
		/// <param name="msg">Message.</param>
		void requestOrder (Message msg)
		{
			// args[0] is the RechargeData that RechargeItem placed in the message.
			rd = (RechargeData)msg.args [0];
			long productId = rd.id;
			if (Application.platform == RuntimePlatform.Android)
			{

				LogManager.debug (new object[]{"productId:" + productId, "支付宝支付", "playerId:"+playerId});
				// On Android the price and the player's id, name and level are passed to the SDK.
				UCGameSdk.pay (true, rd.price, 0, player.id.ToString(), player.name, player.level.ToString(), string.Empty, string.Empty); //充值请求
			}
			else if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				// On Windows the user name is read from the PlayerPrefs key "User Name" and sent
				// with the price as query parameters.
				string userName = PlayerPrefs.GetString ("User Name");
				int price = rd.price;
				string url = "http://pay.shop.example/PayPage/PayAliPay.aspx?gametype=jsgs&username=" + userName + "&price=" + price;
				Application.OpenURL (url);
			}
		}



		public void getPPorderBack (int code, JsonObject data)
		{
			if (code == 1)
			{
				

				string billno = string.Empty;
				double amount = 0;
				string billnoTitle = string.Empty;
				int zone = 0;
				string roleid = string.Empty;

				// The bill arrives as JSON text and is parsed a second time. Each field keeps its
				// default value when its key is missing.
				if (data.ContainsKey ("bill"))
				{
					JsonObject obj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject (data ["bill"].ToString ());
					if (obj != null)
					{
						if (obj.ContainsKey ("billno"))
						{
							billno = Convert.ToString (obj ["billno"]);
						}
						if (obj.ContainsKey ("amount"))
						{
							amount = Convert.ToDouble (obj ["amount"]);
						}
						if (obj.ContainsKey ("billno_title"))
						{
							billnoTitle = Convert.ToString (obj ["billno_title"]);
						}
						if (obj.ContainsKey ("zone"))
						{
							zone = Convert.ToInt32 (obj ["zone"]);
						}
						if (obj.ContainsKey ("roleid"))
						{
							roleid = Convert.ToString (obj ["roleid"]);
						}
						LogManager.debug (new object[]{"billno=" + billno, "amount=" + amount, "billno_title=" + billnoTitle});


					}
				}

			}
			// Any server message is shown, whatever the code.
			if (data.ContainsKey ("msg"))
			{
				messagePanel.open( Convert.ToString (data ["msg"].ToString ()));
			}
		}
	}
}
