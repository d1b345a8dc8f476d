using UnityEngine;

/// <summary>
/// SpriteManager2 の SimpleSprite の汎用処理
/// </summary>
public static class SimpleSpriteHelper
{
	/// <summary>
	/// マテリアルのテクスチャ全体を表示するように、ピクセル範囲と表示サイズをテクスチャに合わせる
	/// </summary>
	public static void CorrectSize(SimpleSprite sprite)
	{
		Texture texture = sprite.GetComponent<Renderer>().material.mainTexture;
		sprite.SetPixelDimensions(texture.width, texture.height);
		sprite.SetLowerLeftPixel(0, texture.height);
		sprite.SetSize(texture.width, texture.height);
	}
}
