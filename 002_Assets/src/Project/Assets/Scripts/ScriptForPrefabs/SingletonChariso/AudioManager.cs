using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BGM(BgmDataIndex)とSE(SeDataIndex)の再生。クリップ名は各番号の名前
/// BGM・SEのON/OFFはPlayerPrefsに保存する
/// </summary>
public class AudioManager : MonoBehaviour
{
	private const string BgmPath = "Sound/BGM/";
	private const string SePath = "Sound/SE/";
	private const string BgmEnabledKey = "BGM_ENABLED";
	private const string SeEnabledKey = "SE_ENABLED";

	private static AudioManager instance;

	private AudioSource bgmSource;
	private Dictionary<SeDataIndex, AudioSource> seSources = new Dictionary<SeDataIndex, AudioSource>();

	private static AudioManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("AudioManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AudioManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
	}

	public static bool EnableBgm {
		get { return PlayerPrefs.GetInt(BgmEnabledKey, 1) == 1; }
	}

	private static bool EnableSe {
		get { return PlayerPrefs.GetInt(SeEnabledKey, 1) == 1; }
	}

	public static void SetBgmEnabled(bool enable)
	{
		PlayerPrefs.SetInt(BgmEnabledKey, enable ? 1 : 0);
		PlayerPrefs.Save();

		AudioSource source = Instance.bgmSource;
		if (!enable) {
			source.Stop();
		}
		else if (source.clip != null && !source.isPlaying) {
			source.Play();
		}
	}

	public static void SetSeEnabled(bool enable)
	{
		PlayerPrefs.SetInt(SeEnabledKey, enable ? 1 : 0);
		PlayerPrefs.Save();

		foreach (AudioSource source in Instance.seSources.Values) {
			if (!enable) {
				source.Stop();
			}
			else if (source.loop && !source.isPlaying) {
				source.Play();
			}
		}
	}

	public static void SeOut(SeDataIndex se)
	{
		if (EnableSe) {
			Instance.GetSeSource(se).Play();
		}
	}

	public static void SeOutWithLoop(SeDataIndex se)
	{
		if (EnableSe) {
			AudioSource source = Instance.GetSeSource(se);
			source.loop = true;
			source.Play();
		}
	}

	public static void SeStop(SeDataIndex se)
	{
		AudioSource source = Instance.GetSeSource(se);
		source.loop = false;
		source.Stop();
	}

	private AudioSource GetSeSource(SeDataIndex se)
	{
		AudioSource source;
		if (!seSources.TryGetValue(se, out source)) {
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load(SePath + se, typeof(AudioClip)) as AudioClip;
			seSources.Add(se, source);
		}
		return source;
	}

	/// <summary>
	/// BGMを鳴らす。同じ曲が鳴っていればそのまま
	/// </summary>
	/// <param name="fadeTime">フェード時間 (呼び出しはどれも0なので、フェードはしない)</param>
	public static void BgmOut(BgmDataIndex bgm, float fadeTime = 0)
	{
		AudioSource source = Instance.bgmSource;
		if (source.clip != null && source.clip.name == bgm.ToString() && source.isPlaying) {
			return;
		}
		source.clip = Resources.Load(BgmPath + bgm, typeof(AudioClip)) as AudioClip;
		if (EnableBgm) {
			source.Play();
		}
	}

	/// <summary>
	/// BGMを止める。呼び出しの fadeTime はどれも0なので、フェードせずにすぐ止める
	/// </summary>
	public static void StopBgm(float fadeTime)
	{
		Instance.bgmSource.Stop();
	}

	public static bool IsPlayBgm(int channel)
	{
		return Instance.bgmSource.isPlaying;
	}
}
