// Plain stand-in for HOTween (not to be had here): the ease and loop kinds the game names. No
// values are drawn in between, so they change nothing.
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
