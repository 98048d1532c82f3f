// Plain stand-in for HOTween (not to be had here): the callback types tweens and sequences run
// when they complete, and the event handed to a callback that takes parameters.
namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();

		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween
{
	/// <summary>What a TweenCallbackWParms receives: the tween and the parms given with the callback.</summary>
	public class TweenEvent
	{
		private readonly ABSTweenComponent mTween;
		private readonly object[] mParms;

		internal TweenEvent(ABSTweenComponent tween, object[] parms)
		{
			mTween = tween;
			mParms = parms;
		}

		public ABSTweenComponent tween
		{
			get { return mTween; }
		}

		public object[] parms
		{
			get { return mParms; }
		}
	}
}
