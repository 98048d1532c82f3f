// Plain stand-in for HOTween (not to be had here): what a tween or a sequence is given — the
// properties to tween with their end values, and the callback to run on completion.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	/// <summary>The part tween and sequence parameters share: the completion callback.</summary>
	public abstract class ABSTweenComponentParms
	{
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;
		internal bool autoKill = true;
	}

	public class TweenParms : ABSTweenComponentParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal float delay;

		/// <summary>A property or field of the target, and the value it ends at.</summary>
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		/// <summary>No values are drawn in between, so the ease changes nothing.</summary>
		public TweenParms Ease(EaseType p_easeType)
		{
			return this;
		}

		/// <summary>The tween waits this long before its duration starts.</summary>
		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		/// <summary>A looping tween ends at its end values once, like any other.</summary>
		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			onCompleteWParms = null;
			return this;
		}

		/// <summary>The callback gets a TweenEvent whose parms are the ones given here.</summary>
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			onComplete = null;
			return this;
		}
	}

	public class SequenceParms : ABSTweenComponentParms
	{
		public SequenceParms AutoKill(bool p_active)
		{
			autoKill = p_active;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			onCompleteWParms = null;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			onComplete = null;
			return this;
		}
	}
}
