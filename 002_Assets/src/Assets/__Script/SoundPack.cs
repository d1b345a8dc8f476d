/*
 * Plays sound effects and a single background track, each on a throwaway GameObject with its own
 * AudioSource. The current track object, its number and the fade state are static, so every
 * SoundPack instance shares one track. Volumes persist through PlayerPrefs, and BGM playback is
 * skipped when the SOUND_ON preference is not 1. Update drives the fade started by BgmFadeStart.
 */
using UnityEngine;


public class SoundPack : MonoBehaviour {
	static int bgmNow = -1;
	static int bgmStart = -1;

	public AudioClip[] BgmSource = new AudioClip[4];
	public AudioClip[] SeSource = new AudioClip[24];
	static GameObject bgm;	/// BGM再生用
	public float BgmVolume;
	public float SeVolume;
	bool isMute;
	static bool fadeFlag;
	static float fadeValue;

	private float nowPitch = 1.0f;

	private void Awake()
	{
		BgmVolume = PlayerPrefs.GetFloat("BGMVolume", 1.0f);
		SeVolume = PlayerPrefs.GetFloat("SeVolume", 1.0f);
	}

	 //  SEを鳴らす
	public GameObject SeOut( int seNo ){
		//SEを鳴らす
		if(seNo >= 0 && seNo<SeSource.Length && SeSource[seNo] != null ){
			// SE用ゲームオブジェクト生成
			GameObject seObject = new GameObject("SE "+seNo);
			seObject.transform.position = transform.position;
			AudioSource source = seObject.AddComponent<AudioSource>() ;
			source.clip = SeSource[seNo];
			if(PlayerPrefs.GetInt("SOUND_ON", 1) == 1 ) {
				source.volume = SeVolume;
				source.Play();
			}
			else source.volume = 0f;

			source.Play();
			
			// The object removes itself 0.1 seconds after the clip ends. The caller gets it back
			// but need not destroy it.
			Destroy( seObject, source.clip.length + 0.1f );
			return seObject;
		}
		return null;
	}

	public void BgmMute(bool muteOnFlag)
	{
		if(muteOnFlag)
		{
			print ("MUTE ON");
			if(bgm != null && bgm.GetComponent<AudioSource>() != null)
			{
				print("VOLUME 0");
				bgm.GetComponent<AudioSource>().volume = 0.0f;
			}
			isMute = true;
		}
		else
		{
			// Unmuting acts only after a mute through this method, and restores the stored
			// BgmVolume.
			if(isMute)
			{
				print ("MUTE OFF");
				if(bgm != null && bgm.GetComponent<AudioSource>() != null)
				{
					print("VOLUME 1");
					bgm.GetComponent<AudioSource>().volume = BgmVolume;
				}
				isMute = false;
			}
		}
	}

	/// <summary>
	/// BGMを鳴らす
	/// </summary>
	/// <param name="bgmNo">Bgm no.</param>
	public void BgmOut( int bgmNo ){
		BgmOut( bgmNo, true );
	}

	/// <summary>
	/// ジングル再生
	/// </summary>
	/// <param name="jingleNo">Jingle no.</param>
	public void JingleOut( int jingleNo ){
		BgmOut( jingleNo,false );
	}
	
	/// <summary>
	/// BGMを鳴らす
	/// </summary>
	/// <param name="bgmNo">Bgm no.</param>
	public void BgmOut( int bgmNo, bool loopFlag ){
		/// おんなじBGMならとめない
		if(bgmNo == bgmNow) return;

		//（再生開始時）BGMだったら、スタートBGMに入れる
		if(bgmNo>=0 && bgmNo < BgmSource.Length)	bgmStart = bgmNo;

		//今流れているものはとめる
		if( bgm!=null ) BgmStop();

		//フェードをキャンセル
		fadeFlag = false;
		
		//BGMを鳴らす
		if(PlayerPrefs.GetInt("SOUND_ON", 1) == 1 && bgmNo>=0 && bgmNo < BgmSource.Length && BgmSource[bgmNo] != null ){
			// BGM用ゲームオブジェクト生成
			bgm = new GameObject("Loop Sound "+bgmNo);
			bgm.transform.position = transform.position;
			
			AudioSource bgmSource = bgm.AddComponent<AudioSource>() ;
			
			bgmSource.clip = BgmSource[bgmNo];
			bgmSource.volume = BgmVolume;
			isMute = false;
			bgmSource.loop = loopFlag;
			bgmSource.Play();
			if(loopFlag){
				// Only a looping track is recorded in bgmNow. A repeat request for it is ignored,
				// and it survives scene loads. A jingle leaves bgmNow at -1 and removes itself
				// after playing, so the same jingle can be played again.
				bgmNow = bgmNo;
				// thumbが呼び出せるようにしておく
				GameObject.DontDestroyOnLoad( bgm );
			}
			else {
				Destroy( bgm, bgmSource.clip.length + 0.1f );
				bgmNow = -1;
			}
		} else {
			// When sound is off or the number has no clip, no track plays and the static reference
			// is cleared.
			bgm = null;
		}
	}

	//BGMの再生を開始する（BgmOutで再生中BGM以外を指定して止める。）
	public void BgmStart(){
		// bgmStart holds the last valid number passed to BgmOut, whether looping or not.
		BgmOut( bgmStart );
	}

	//BGMを止める
	public void BgmStop(){
		if(bgm != null && bgm.GetComponent<AudioSource>() != null )
		{
			// bgmNow is reset only when there was a playing source to stop.
			bgmNow = -1;
			bgm.GetComponent<AudioSource>().Stop();
			Destroy(bgm);
		}
	}
	
	//のこり速度や経過時間によってピッチを変えたい時にどうぞ
	public void BgmPicth(float pitchValue)
	{
		if(bgm != null && bgm.GetComponent<AudioSource>() != null)
		{
			bgm.GetComponent<AudioSource>().pitch = pitchValue;
		}
	}

	public void BgmFade(float fade)
	{
		if(bgm != null && bgm.GetComponent<AudioSource>() != null)
		{
			// fade scales the stored volume; for example, 0.75 with BgmVolume 0.8 gives 0.6.
			bgm.GetComponent<AudioSource>().volume = fade * BgmVolume;
		}
	}

	public void BgmFadeStart() {
		// The fade runs from full volume to zero over about one second of Update time.
		fadeValue = 1.0f;
		fadeFlag = true;
	}
	
	public void SetBgmVolume(float vol)
	{
		BgmVolume = vol;
		if(bgm != null && bgm.GetComponent<AudioSource>() != null)
		{
			bgm.GetComponent<AudioSource>().volume = BgmVolume;
		}

		PlayerPrefs.SetFloat("BGMVolume", BgmVolume);
	}

	public void SetSeVolume(float vol)
	{
		SeVolume = vol;
		
		PlayerPrefs.SetFloat("SeVolume", SeVolume);
	}

	void Update() {
		if (fadeFlag) {
			fadeValue -= Time.deltaTime;
			// When the fade reaches zero, the track is stopped and destroyed rather than left
			// playing silently.
			if (fadeValue <= 0.0f) {
				BgmStop();
				fadeFlag = false;
			} else {
				BgmFade(fadeValue);
			}
		}
		// Pitch rises by 0.000001 every frame until it reaches 2.0.
		if(nowPitch<2.0f) {
			nowPitch += 0.000001f;
			BgmPicth(nowPitch);
		}
	}
}
