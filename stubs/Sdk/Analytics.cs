// Plain stand-in for the Umeng analytics SDK: it keeps the app key and channel it was started
// with and reports nothing.
namespace Umeng
{
	public static class Analytics
	{
		public static string AppKey { get; private set; }
		public static string ChannelId { get; private set; }

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			AppKey = appKey;
			ChannelId = channelId;
		}

		public static void onResume(string appKey, string channelId)
		{
		}

		public static void onPause()
		{
		}

		public static void onKillProcess()
		{
		}
	}
}
