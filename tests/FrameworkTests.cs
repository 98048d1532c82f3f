/*
 * Checks the client framework outside any game scene: MessageManager's immediate and next-frame
 * dispatch, LogManager's commands and hidden debug lines, GlobalManager's counted intervals, and
 * SoundManager's music lists and sound cleanup on a level load. Log and sound output is read by
 * redirecting Console.Out, which is put back in a finally block so a failed assert cannot leave it
 * captured.
 */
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
			// dispatchAsyn only queues the message; it arrives after a frame runs.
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
			// help printed the command name padded to a column before its description. The debug
			// line stayed out because debug output was never opened, and runCmd returns false for
			// an unknown command.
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

		/// <summary>The test clips in the order they start, from start on over seconds of frames.</summary>
		static List<string> played(Action start, float seconds)
		{
			StringWriter log = new StringWriter();
			TextWriter was = Console.Out;
			Console.SetOut(log);
			try
			{
				start();
				// Frames run in steps of 0.5 until seconds is reached; each "[sound] " line is
				// kept without that 8-character prefix.
				for (float t = 0; t < seconds; t += 0.5f)
					Engine.frame(0.5f);
			}
			finally
			{
				Console.SetOut(was);
			}
			List<string> clips = new List<string>();
			foreach (string line in log.ToString().Split('\n'))
				if (line.StartsWith("[sound] Sounds/t."))
					clips.Add(line.Trim().Substring(8));
			return clips;
		}

		[Fact]
		public void aListOfMusicPlaysOnAndARandomOneRepeatsEachTrackItsLoops()
		{
			GameObject global = GlobalManager.globalObject;
			SoundManager.openMusic = true;
			SoundManager.addSound("t.list", new[] { "Sounds/t.a", "Sounds/t.b" });
			// Over 125 seconds the list plays its two tracks in order and starts again.
			Assert.Equal(new[] { "Sounds/t.a", "Sounds/t.b", "Sounds/t.a" }, played(() => SoundManager.playMusic("t.list", SoundPlayType.List), 125));
			string[] names = new string[10];
			for (int i = 0; i < names.Length; i++)
				names[i] = "Sounds/t.r" + i;
			SoundManager.addSound("t.random", names);
			// Each random track is played for its 2 loops, so the clips come in equal pairs; the
			// first pair is t.r0.
			List<string> clips = played(() => SoundManager.playMusic("t.random", SoundPlayType.Random, 2), 190);
			Assert.Equal(new[] { "Sounds/t.r0", "Sounds/t.r0" }, clips.GetRange(0, 2));
			Assert.Equal(clips[2], clips[3]);
		}

		[Fact]
		public void aLevelLoadReleasesFinishedSoundsAndLetsPlayingOnesPlayOn()
		{
			GameObject global = GlobalManager.globalObject;
			Engine.registerScene("t.blank", () => { });
			SoundManager.openSound = true;
			SoundManager.addSound("t.first", "Sounds/t.first");
			SoundManager.addSound("t.second", "Sounds/t.second");
			SoundManager.playSound("t.first");
			// The first sound starts 30 seconds before the second, then 31 seconds pass before the
			// load. Two frames later, every AudioSource left under SoundList is playing and the
			// second sound is among them.
			Engine.frame(30);
			SoundManager.playSound("t.second");
			Engine.frame(31);
			Application.LoadLevel("t.blank");
			Engine.frame(0.03f);
			Engine.frame(0.03f);
			AudioSource[] left = global.transform.FindChild("SoundList").GetComponents<AudioSource>();
			Assert.All(left, s => Assert.True(s.isPlaying));
			Assert.Contains(left, s => s.clip.name == "Sounds/t.second");
		}
	}
}
