// Stand-in for NGUI's TweenAlpha: fades the alpha of the widget, or else the panel, on its object from `from` to `to`.

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float value = from * (1f - factor) + to * factor;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = value;
			return;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			panel.alpha = value;
		}
	}
}
