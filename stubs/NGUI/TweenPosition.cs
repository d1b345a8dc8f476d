// Stand-in for NGUI's TweenPosition: a tween (UITweener) of its object's position; nothing is moved here.

public class TweenPosition : UITweener
{
}
