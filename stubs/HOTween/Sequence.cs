// Plain stand-in for HOTween (not to be had here): a sequence keeps its tweens, intervals and
// callbacks at their places in time; once played, each ends at its place on the engine's clock,
// in the order they end, and then the sequence's OnComplete runs.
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
			internal bool done;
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
			if (p_twMember != null)
				HOTween.adopt(p_twMember);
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

		/// <summary>Starts it on the engine's clock. A killed, playing or completed sequence goes on as it is.</summary>
		public void Play()
		{
			if (!destroyed && !isComplete)
				HOTween.play(this);
		}

		/// <summary>
		/// Ends the steps whose end has come, in the order they end (steps that end together in
		/// the order they were added): a tween sets its end values and runs its OnComplete, a
		/// callback is called. At its end the sequence's OnComplete runs.
		/// </summary>
		internal override void advance(float elapsed)
		{
			// List.Sort is not stable; the index keeps steps that end together in order.
			List<KeyValuePair<int, Step>> order = new List<KeyValuePair<int, Step>>();
			for (int i = 0; i < mSteps.Count; i++)
				order.Add(new KeyValuePair<int, Step>(i, mSteps[i]));
			order.Sort((a, b) => a.Value.end != b.Value.end ? a.Value.end.CompareTo(b.Value.end) : a.Key.CompareTo(b.Key));
			foreach (KeyValuePair<int, Step> kv in order)
			{
				Step s = kv.Value;
				if (destroyed || s.end > elapsed + 0.0001f)
					return;
				if (s.done)
					continue;
				s.done = true;
				if (s.tween != null)
					s.tween.advance(elapsed - s.time);
				else if (s.callback != null)
					s.callback();
				else if (s.callbackWParms != null)
					s.callbackWParms(new TweenEvent(this, s.callbackParms));
			}
			if (!destroyed && elapsed >= mDuration - 0.0001f)
				complete();
		}

		private void add(Step s)
		{
			mSteps.Add(s);
			if (s.end > mDuration)
				mDuration = s.end;
		}
	}
}
