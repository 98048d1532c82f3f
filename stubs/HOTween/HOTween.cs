// Plain stand-in for HOTween (not to be had here): HOTween.To sets the end values on the target
// at once, by reflection, and runs the tween's OnComplete with its parms. No timing is done.
namespace Holoville.HOTween
{
	public static class HOTween
	{
		/// <summary>
		/// Tweens the target's properties or fields named by the parms' Prop calls to their end
		/// values: they are set now (floats, ints, Vector3, Color…; a Vector3 given for a
		/// rotation is euler angles), then OnComplete runs. A destroyed Unity object is left as is.
		/// </summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener tw = new Tweener(p_target, p_duration, p_parms);
			tw.run();
			return tw;
		}
	}
}
