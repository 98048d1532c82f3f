/*
 * Feeds TouchManager a keyboard edit and simulated accelerometer readings, recording every text
 * callback and shake event, in order, in one list.
 */
using System;
using System.Collections.Generic;
using garnotix.units;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TouchTests : GameTest
	{
		[Fact]
		public void keyboardTextIsSubmittedAndShakesWithinASecondAreReportedOnce()
		{
			GameObject global = GlobalManager.globalObject;
			List<string> got = new List<string>();
			Action shake = () => got.Add("shake");
			Action<float, float> shakeTo = (x, seconds) => {
				Input.acceleration = new Vector3(x, 0, 0);
				Input.accelerationEventCount = 1;
				Engine.frame(seconds);
			};
			TouchManager.startInput(s => got.Add("change " + s), s => got.Add("submit " + s));
			TouchScreenKeyboard.current.text = "abc";
			Engine.frame(0.03f);
			TouchScreenKeyboard.current.done = true;
			Engine.frame(0.03f);
			TouchManager.listenShake = true;
			TouchManager.addEventListener(EventMessageType.onShake, shake);
			// First 1.1 s passes with no readings. The two readings of x = 2 then come 0.1 + 0.5 +
			// 0.4 = 1.0 s apart, and both are expected to be reported.
			Engine.frame(1.1f);
			shakeTo(2, 0.1f);
			shakeTo(0, 0.5f);
			Engine.frame(0.4f);
			shakeTo(2, 0.2f);
			TouchManager.stopInput();
			TouchManager.listenShake = false;
			TouchManager.removeEventListener(EventMessageType.onShake, shake);
			Assert.Equal(new[] { "change abc", "submit abc", "shake", "shake" }, got);
		}
	}
}
