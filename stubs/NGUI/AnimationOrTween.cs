// Stand-in for NGUI's AnimationOrTween namespace: the play direction of a tween.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}
