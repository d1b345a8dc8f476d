// Stand-in for NGUI's TweenAlpha: a tween (UITweener) of its widget's alpha; the alpha is not changed here.

public class TweenAlpha : UITweener
{
}
