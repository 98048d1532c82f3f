/*
 * Starts Umeng analytics when the scene starts, picking the channel id from the current login SDK
 * channel; any other channel starts nothing.
 */
using Umeng;
using com.spring.jsgs.loginScene;
using UnityEngine;

public class Example : MonoBehaviour
{
	private void Start()
	{
		if (UCSdkManager.currentChannel == UCSdkManager.Channel.uc)
		{
			Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "uc_android");
		}
		else
		{
			if (UCSdkManager.currentChannel == UCSdkManager.Channel.spring)
			{
				Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "spring_android");
			}
		}
	}

}
