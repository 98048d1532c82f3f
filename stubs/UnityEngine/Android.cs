// Plain stand-in for Unity's bridge to Java on Android (AndroidJavaClass, AndroidJavaObject) and
// the app's payment plug-in behind it (the current activity's zhifubaoActivity, the Alipay
// payment). Nothing is paid here: like the plug-in, the activity answers on a later frame by
// sending the game's object "PurchaseManager" onPurchaseAndroidProduct with Alipay's result code
// for a payment the player left unpaid (6001).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Alipay's result code for a payment left unpaid (cancelled).</summary>
		public const string unpaid = "6001";

		public void Call(string methodName, params object[] args)
		{
			if (methodName != "zhifubaoActivity")
				return;
			Engine.post(() => {
				GameObject receiver = GameObject.Find("PurchaseManager");
				if (receiver != null)
					receiver.SendMessage("onPurchaseAndroidProduct", unpaid);
			});
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		/// <summary>The class's static field: UnityPlayer's currentActivity.</summary>
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
		{
			return new T();
		}
	}
}
