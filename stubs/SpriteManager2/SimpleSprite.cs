// Stand-in for SpriteManager 2's SimpleSprite: keeps size, pixel rect and colour as state; nothing is drawn.
using UnityEngine;

public class SimpleSprite : SpriteRoot
{
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions;

	protected override void Awake()
	{
		base.Awake();
		Init();
	}

	public void SetLowerLeftPixel(int x, int y)
	{
		lowerLeftPixel = new Vector2(x, y);
	}

	public void SetPixelDimensions(int x, int y)
	{
		pixelDimensions = new Vector2(x, y);
	}

	public override Vector2 GetDefaultPixelSize(PathFromGUIDDelegate guid2Path, AssetLoaderDelegate loader)
	{
		return pixelDimensions;
	}

	public override int GetStateIndex(string stateName)
	{
		return -1;
	}

	public override void SetState(int index)
	{
	}
}
