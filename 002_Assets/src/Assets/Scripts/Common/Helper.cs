using UnityEngine;
using System.Collections;

/// <summary>
/// GameObjectの検索・生成・配置の汎用処理
/// </summary>
public static class Helper
{
	/// <summary>
	/// 子オブジェクトを名前で探す (非アクティブも含む)。見つからなければnull
	/// </summary>
	public static GameObject FindChild(GameObject root, string name, bool recursive = true)
	{
		foreach (Transform child in root.transform) {
			if (child.name == name) {
				return child.gameObject;
			}
			if (recursive) {
				GameObject found = FindChild(child.gameObject, name, true);
				if (found != null) {
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 子オブジェクトのコンポーネントを名前で探す。名前が空なら最初に見つかったもの
	/// </summary>
	public static T FindChildComponent<T>(GameObject root, string name, bool recursive = true) where T : Component
	{
		foreach (Transform child in root.transform) {
			if (string.IsNullOrEmpty(name) || child.name == name) {
				T component = child.GetComponent<T>();
				if (component != null) {
					return component;
				}
			}
			if (recursive) {
				T found = FindChildComponent<T>(child.gameObject, name, true);
				if (found != null) {
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resourcesのプレハブを親の下に生成する
	/// </summary>
	public static GameObject InstantiateWithParent(string resourcesPath, GameObject parent, bool parentBasePos)
	{
		return InstantiateWithParent(Resources.Load(resourcesPath) as GameObject, parent, parentBasePos);
	}

	/// <summary>
	/// 親の下に生成する。parentBasePosならプレハブのローカル座標・スケールのまま親に付ける
	/// </summary>
	public static GameObject InstantiateWithParent(GameObject original, GameObject parent, bool parentBasePos = true)
	{
		GameObject go = Object.Instantiate(original) as GameObject;
		SetParent(go, parent, parentBasePos);
		return go;
	}

	public static GameObject InstantiateWithParent(GameObject original, Vector3 pos, Quaternion rot, GameObject parent, bool parentBasePos)
	{
		GameObject go = Object.Instantiate(original, pos, rot) as GameObject;
		SetParent(go, parent, parentBasePos);
		return go;
	}

	public static GameObject Instantiate(string resourcesPath)
	{
		return Object.Instantiate(Resources.Load(resourcesPath)) as GameObject;
	}

	public static GameObject LoadPrefab(string name, string basePath)
	{
		return Resources.Load(basePath + name) as GameObject;
	}

	/// <summary>
	/// 親を付け替える。parentBasePosならローカル座標・スケールを保つ
	/// </summary>
	public static void SetParent(GameObject child, GameObject parent, bool parentBasePos = true)
	{
		Transform t = child.transform;
		Vector3 pos = t.localPosition;
		Vector3 scale = t.localScale;
		t.parent = parent.transform;
		if (parentBasePos) {
			t.localPosition = pos;
			t.localScale = scale;
		}
	}

	/// <summary>
	/// PNGのTextAssetからテクスチャを作る
	/// </summary>
	public static Texture2D TextureFromByte(string resourcesPath)
	{
		return TextureFromByte(Resources.Load(resourcesPath) as TextAsset, TextureFormat.ARGB32, false);
	}

	public static Texture2D TextureFromByte(TextAsset png, TextureFormat format, bool mipmap)
	{
		Texture2D tex = new Texture2D(0, 0, format, mipmap);
		tex.LoadImage(png.bytes);
		return tex;
	}

	/// <summary>
	/// テクスチャの画素をバイリニア補間で width x height に縮小・拡大した新しいテクスチャを作る (mode は補間方法: 1 のバイリニアのみ)
	/// </summary>
	public static Texture2D ResizeTexture(Texture2D tex, int width, int height, int mode)
	{
		Texture2D resized = new Texture2D(width, height, TextureFormat.ARGB32, false);
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				resized.SetPixel(x, y, tex.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height));
			}
		}
		resized.Apply();
		return resized;
	}

	public static void SetPos(GameObject go, float x, float y)
	{
		SetPos(go, x, y, go.transform.localPosition.z);
	}

	public static void SetPos(GameObject go, float x, float y, float z)
	{
		go.transform.localPosition = new Vector3(x, y, z);
	}

	public static void SetPosX(GameObject go, float x)
	{
		Vector3 pos = go.transform.localPosition;
		SetPos(go, x, pos.y, pos.z);
	}

	public static void SetPosY(GameObject go, float y)
	{
		Vector3 pos = go.transform.localPosition;
		SetPos(go, pos.x, y, pos.z);
	}

	public static void AddPosX(GameObject go, float x)
	{
		SetPosX(go, go.transform.localPosition.x + x);
	}

	public static void AddPosY(GameObject go, float y)
	{
		SetPosY(go, go.transform.localPosition.y + y);
	}

	public static void SetScaleY(GameObject go, float y)
	{
		Vector3 scale = go.transform.localScale;
		go.transform.localScale = new Vector3(scale.x, y, scale.z);
	}

	public static void ChangeLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) {
			ChangeLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>
	/// 指定秒数待ってから処理する (StartCoroutineで使う)
	/// </summary>
	public static IEnumerator WaitAndAction(float seconds, System.Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
