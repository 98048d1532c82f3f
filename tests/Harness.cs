using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// What every test starts from: the server stand-ins on 127.0.0.1 (through GAME_HOSTS), a
	/// fresh data folder, and no objects left from the test before.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected GameTest()
		{
			Host.Servers.start();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
			Engine.reset();
		}

		public virtual void Dispose()
		{
			com.spring.jsgs.socket.SocketClient.disconnect();
			Engine.runUntil(() => false, 0.1f);
			Engine.reset();
		}

		/// <summary>
		/// Runs frames until done() holds; fails the test when the time is up.
		/// </summary>
		protected static void until(Func<bool> done, float seconds = 10f)
		{
			Assert.True(Engine.runUntil(done, seconds), "timed out");
		}
	}
}
