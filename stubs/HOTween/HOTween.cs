// Plain stand-in for HOTween (not to be had here): HOTween.To starts a tween on the engine's clock;
// once its delay and duration have passed, it sets the end values on the target, by reflection,
// and runs its OnComplete with its parms. Values jump to the end; nothing is drawn in between.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		private static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();

		/// <summary>
		/// Tweens the target's properties or fields named by the parms' Prop calls to their end
		/// values (floats, ints, Vector3, Color…; a Vector3 given for a rotation is euler angles).
		/// A destroyed Unity object is left as is.
		/// </summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener tw = new Tweener(p_target, p_duration, p_parms);
			play(tw);
			return tw;
		}

		internal static void play(ABSTweenComponent c)
		{
			if (running.Contains(c))
				return;
			c.started = Time.time;
			running.Add(c);
		}

		/// <summary>A tween put in a sequence is the sequence's to play.</summary>
		internal static void adopt(ABSTweenComponent c)
		{
			running.Remove(c);
		}

		/// <summary>Each frame (Engine.frame): brings every running tween and sequence to the clock's time.</summary>
		internal static void update()
		{
			foreach (ABSTweenComponent c in running.ToArray())
			{
				if (!c.destroyed && !c.isComplete)
					c.advance(Time.time - c.started);
				if (c.destroyed || c.isComplete)
					running.Remove(c);
			}
		}

		/// <summary>A fresh start (Engine.reset): no tween left from before.</summary>
		internal static void reset()
		{
			running.Clear();
		}
	}
}
