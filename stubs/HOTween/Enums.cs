// Plain stand-in for HOTween (not to be had here): the ease and loop kinds the game names. No
// timing is done, so they change nothing.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseOutQuad,
		EaseInOutBack,
	}

	public enum LoopType
	{
		Restart,
	}
}
