// Plain stand-in for the Umeng analytics SDK: it keeps the app key and channel it was started
// with and reports nothing.
namespace Umeng
{
	public static class Analytics
	{
		public static string AppKey { get; private set; }
		public static string ChannelId { get; private set; }
		public static bool running { get; private set; }

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			AppKey = appKey;
			ChannelId = channelId;
			running = true;
		}

		public static void onResume(string appKey, string channelId)
		{
			running = true;
		}

		public static void onPause()
		{
			running = false;
		}

		public static void onKillProcess()
		{
			running = false;
		}
	}
}
