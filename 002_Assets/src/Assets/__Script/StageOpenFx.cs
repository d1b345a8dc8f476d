using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージ開放演出
/// ロック中の画像が消えて、ステージのサムネイルとタイトルが現れる
/// </summary>
public class StageOpenFx : MonoBehaviour
{
	/// <summary>
	/// 演出前後の待ち時間(秒)
	/// </summary>
	private const float WaitTime = 0.5f;

	/// <summary>
	/// ロック中の画像が消える時間(秒)
	/// </summary>
	private const float FadeTime = 1.0f;

	/// <summary>
	/// 演出終了判定
	/// </summary>
	public bool IsFinished { get; private set; }

	private UITexture Thumbnail { get; set; }
	private UITexture StageTitle { get; set; }
	private UITexture LockedIcon { get; set; }

	private List<Texture2D> textureList = new List<Texture2D>();

	private void Awake()
	{
		Thumbnail = Helper.FindChildComponent<UITexture>(gameObject, "Thumbnail", true);
		StageTitle = Helper.FindChildComponent<UITexture>(gameObject, "StageTitle", true);
		LockedIcon = Helper.FindChildComponent<UITexture>(gameObject, "LockedSprite", true);
	}

	/// <summary>
	/// 開放するステージの画像を設定する
	/// </summary>
	/// <param name="uiPack">UIパック (読めなかった時はnull)</param>
	/// <param name="info">開放するステージ</param>
	public void Initialize(Dictionary<string, UnityEngine.Object> uiPack, StageInfo info)
	{
		if (uiPack != null)
		{
			SetTexture(Thumbnail, uiPack, "MainMenuItemStage" + info.ThumbName);
			SetTexture(StageTitle, uiPack, "MainMenuItemStage" + info.TitleName + "Title");
			SetTexture(LockedIcon, uiPack, "MainMenuItemStage" + info.ThumbName + "Locked");
		}
	}

	private void SetTexture(UITexture target, Dictionary<string, UnityEngine.Object> uiPack, string name)
	{
		UnityEngine.Object asset;
		if (uiPack.TryGetValue(name, out asset))
		{
			var texture = Helper.TextureFromByte(asset as TextAsset, TextureFormat.ARGB32, false);
			target.mainTexture = texture;
			NGUIHelper.CorrectDimensions(target);
			textureList.Add(texture);
		}
	}

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(WaitTime);

		float time = 0f;
		while (time < FadeTime)
		{
			time += Time.deltaTime;
			LockedIcon.alpha = Mathf.Clamp01(1f - time / FadeTime);
			yield return 0;
		}

		yield return new WaitForSeconds(WaitTime);

		IsFinished = true;
	}

	private void OnDestroy()
	{
		foreach (Texture2D t in textureList)
		{
			Destroy(t);
		}

		textureList.Clear();
	}
}
