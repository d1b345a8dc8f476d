/// <summary>
/// NGUIのウィジェットの汎用処理
/// </summary>
public static class NGUIHelper
{
	/// <summary>
	/// ウィジェットの大きさを、差し替えたテクスチャやスプライトの元のピクセルサイズに合わせる
	/// </summary>
	public static void CorrectDimensions(UIWidget widget)
	{
		UITexture texture = widget as UITexture;
		if (texture != null) {
			widget.width = texture.mainTexture.width;
			widget.height = texture.mainTexture.height;
		}
		UISprite sprite = widget as UISprite;
		if (sprite != null) {
			sprite.MakePixelPerfect();
		}
	}
}
