using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using garnotix.units;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The host: Unity's part and no more. It starts the server stand-ins, registers the two
	/// scenes, loads loginScenes and runs about 30 frames a second, reading typed lines: a UI
	/// action (see Ui.help) or one of the game's own commands ("help" lists them).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int channel = Array.IndexOf(args, "--channel");
			if (channel >= 0 && channel + 1 < args.Length)
				com.spring.jsgs.loginScene.UCSdkManager.currentChannel = (com.spring.jsgs.loginScene.UCSdkManager.Channel)Enum.Parse(typeof(com.spring.jsgs.loginScene.UCSdkManager.Channel), args[channel + 1]);
			Servers.start();
			if (Array.IndexOf(args, "--activation") >= 0)
				Servers.askForActivation();
			Scenes.register();
			PurchaseManager.onPurchaseProduct += t => Console.WriteLine("[alipay] " + t.resultCode);
			Application.LoadLevel("loginScenes");
			bool touch = Array.IndexOf(args, "--touch") >= 0;
			if (touch)
				Touch.start();

			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() => {
				string line;
				while ((line = Console.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			const float frameTime = 1f / 30f;
			Stopwatch clock = Stopwatch.StartNew();
			double last = 0, resumeAt = 0;
			while (!Engine.quit)
			{
				double now = clock.Elapsed.TotalSeconds;
				Engine.frame((float)(now - last));
				last = now;
				string line;
				if (now >= resumeAt && lines.TryTake(out line))
				{
					float wait = touch && Touch.run(line.Trim()) ? 0 : Ui.run(line.Trim());
					resumeAt = clock.Elapsed.TotalSeconds + wait;
				}
				else if (now >= resumeAt && lines.IsCompleted)
					Application.Quit();
				Thread.Sleep((int)(frameTime * 1000));
			}
			Servers.stop();
			return 0;
		}
	}
}
