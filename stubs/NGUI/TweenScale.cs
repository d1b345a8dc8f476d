// Stand-in for NGUI's TweenScale: a tween (UITweener) of its object's scale; nothing is scaled here.

public class TweenScale : UITweener
{
}
