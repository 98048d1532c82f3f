using System;
using System.Collections.Generic;
using System.IO;
using garnotix.units;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class FrameworkTests : GameTest
	{
		[Fact]
		public void messagesReachListenersAtOnceOrOnTheNextFrame()
		{
			GameObject global = GlobalManager.globalObject;
			List<string> got = new List<string>();
			Action<Message> listener = m => got.Add(m.type + ":" + m.args[0]);
			MessageManager.addListener("t.now", listener);
			MessageManager.addListener("t.later", listener);
			MessageManager.dispatch("t.now", 1);
			Assert.Equal(new[] { "t.now:1" }, got);
			MessageManager.dispatchAsyn("t.later", 2);
			Assert.Single(got);
			Engine.frame(0.03f);
			Assert.Equal(new[] { "t.now:1", "t.later:2" }, got);
			MessageManager.removeListener("t.now", listener);
			MessageManager.dispatch("t.now", 3);
			Assert.Equal(2, got.Count);
			MessageManager.removeListener("t.later", listener);
		}

		[Fact]
		public void helpListsCommandsAndDebugShowsOnlyOnceOpened()
		{
			bool ran = false;
			LogManager.registCmd("tcmd", delegate { ran = true; }, "test command");
			StringWriter log = new StringWriter();
			TextWriter was = Console.Out;
			Console.SetOut(log);
			try
			{
				Assert.True(LogManager.runCmd("help"));
				LogManager.debug("hidden line");
				Assert.False(LogManager.runCmd("nosuch"));
			}
			finally
			{
				Console.SetOut(was);
			}
			Assert.Contains("tcmd        test command", log.ToString());
			Assert.DoesNotContain("hidden line", log.ToString());
			Assert.True(LogManager.runCmd("tcmd"));
			Assert.True(ran);
		}

		[Fact]
		public void intervalsCountTheirCallsAndStopWhenRemoved()
		{
			GameObject global = GlobalManager.globalObject;
			List<int> calls = new List<int>();
			Action<int> tick = k => calls.Add(k);
			GlobalManager.setInterval(tick, 100, 3);
			for (int i = 0; i < 10; i++)
				Engine.frame(0.05f);
			Assert.Equal(new[] { 1, 2, 3 }, calls);
			GlobalManager.setInterval(tick, 100, 5);
			Engine.frame(0.1f);
			GlobalManager.removeInterval(tick);
			Engine.frame(0.1f);
			Assert.Equal(4, calls.Count);
		}
	}
}
