using UnityEngine;
using com.spring;

/// <summary>
/// 商品管理类，接收商品id，发起购买并接收购买结果
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	public static int productQuantity;	// 商品数量
	
	public static event System.Action<PurchaseTransaction> onPurchaseProduct;	// 购买产品完成事件
	public static event System.Action onProducReceived;	// 获取可购买产品完成事件
	
	/// <summary> 购买商品 </summary>
	/// <param name="productIdentifier">商品mark</param>

	public static void PurchaseProductAppStore (string productIdentifier, int quantity)
	{
		
	}

	/// <summary> 调取支付宝支付 </summary>
	public static void PurchaseProductAlipay (string subject, string body, string price, string productId)
	{
		#if  UNITY_ANDROID
	        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
	        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
			{
	            jo.Call("zhifubaoActivity", subject, body, price, productId);
	        }
		#endif
	}

	/// <summary> 接收支付结果 </summary>
	void onPurchaseAndroidProduct (string resultCode)
	{
		int _resultCode = int.Parse (resultCode);
		if (onPurchaseProduct != null) {
				PurchaseTransaction _kitTransaction = new PurchaseTransaction ();
				_kitTransaction.resultCode = _resultCode;
	
				if (onPurchaseProduct != null)
					onPurchaseProduct (_kitTransaction);
		}
	}
	
	void OnEnable ()
	{
		
	}
	
	void OnDisable ()
	{
	}
}
	

/// <summary> ios支付表，返回、传送支付信息 </summary>
public class StoreKitTransaction
{
	public string productIdentifier;	// 商品id
	public string transactionIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;
}
	
public class PurchaseTransaction	// 购买交易
{
	public string productId;
	public string receiptData;
	public int resultCode;
}
