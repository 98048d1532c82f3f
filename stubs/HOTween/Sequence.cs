// Plain stand-in for HOTween (not to be had here): a sequence keeps its tweens, intervals and
// callbacks at their places in time; Play runs them at once, in the order they would end, and
// then the sequence's OnComplete.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		private class Step
		{
			internal float time;
			internal float end;
			internal ABSTweenComponent tween;
			internal TweenDelegate.TweenCallback callback;
			internal TweenDelegate.TweenCallbackWParms callbackWParms;
			internal object[] callbackParms;
		}

		private readonly List<Step> mSteps = new List<Step>();
		private float mDuration;

		public Sequence() : this(null)
		{
		}

		public Sequence(SequenceParms p_parms)
		{
			parms = p_parms ?? new SequenceParms();
		}

		internal override float fullDuration
		{
			get { return mDuration; }
		}

		/// <summary>Adds the tween after what is there. Returns the sequence's length.</summary>
		public float Append(ABSTweenComponent p_twMember)
		{
			return Insert(mDuration, p_twMember);
		}

		/// <summary>Adds the tween to start at the given time. Returns the sequence's length.</summary>
		public float Insert(float p_time, ABSTweenComponent p_twMember)
		{
			Step s = new Step();
			s.time = p_time;
			s.end = p_time + (p_twMember == null ? 0f : p_twMember.fullDuration);
			s.tween = p_twMember;
			add(s);
			return mDuration;
		}

		public float AppendInterval(float p_duration)
		{
			mDuration += p_duration;
			return mDuration;
		}

		public void AppendCallback(TweenDelegate.TweenCallback p_callback)
		{
			Step s = new Step();
			s.time = s.end = mDuration;
			s.callback = p_callback;
			add(s);
		}

		/// <summary>
		/// The callback gets a TweenEvent whose parms are the ones given here. (HOTween takes
		/// "params object[]"; here the first parm is required, so that the game's
		/// AppendCallback(delegate { … }) still picks the plain callback rather than being ambiguous.)
		/// </summary>
		public void AppendCallback(TweenDelegate.TweenCallbackWParms p_callback, object p_callbackParm, params object[] p_moreCallbackParms)
		{
			Step s = new Step();
			s.time = s.end = mDuration;
			s.callbackWParms = p_callback;
			List<object> parms = new List<object>();
			parms.Add(p_callbackParm);
			if (p_moreCallbackParms != null)
				parms.AddRange(p_moreCallbackParms);
			s.callbackParms = parms.ToArray();
			add(s);
		}

		/// <summary>Removes every step, so the sequence can be filled again.</summary>
		public void Clear()
		{
			mSteps.Clear();
			mDuration = 0f;
			isComplete = false;
		}

		/// <summary>
		/// Runs the steps at once, in the order they end (steps that end together in the order
		/// they were added): a tween's end values are set again (its own OnComplete ran when
		/// HOTween.To made it), a callback is called. Then the sequence's OnComplete runs. A killed
		/// or already completed sequence does nothing.
		/// </summary>
		public void Play()
		{
			if (destroyed || isComplete)
				return;
			List<Step> steps = new List<Step>(mSteps);
			// List.Sort is not stable; the index keeps steps that end together in order.
			List<KeyValuePair<int, Step>> order = new List<KeyValuePair<int, Step>>();
			for (int i = 0; i < steps.Count; i++)
				order.Add(new KeyValuePair<int, Step>(i, steps[i]));
			order.Sort((a, b) => a.Value.end != b.Value.end ? a.Value.end.CompareTo(b.Value.end) : a.Key.CompareTo(b.Key));
			foreach (KeyValuePair<int, Step> kv in order)
			{
				if (destroyed)
					return;
				Step s = kv.Value;
				if (s.tween != null)
					s.tween.replay();
				else if (s.callback != null)
					s.callback();
				else if (s.callbackWParms != null)
					s.callbackWParms(new TweenEvent(this, s.callbackParms));
			}
			if (!destroyed)
				complete();
		}

		internal override void replay()
		{
			isComplete = false;
			Play();
		}

		private void add(Step s)
		{
			mSteps.Add(s);
			if (s.end > mDuration)
				mDuration = s.end;
		}
	}
}
