/*
 * Runs the settings menu. An open button slides the sound, notification, config and Game Center
 * buttons in or out with position tweens, and each of those buttons has its own handler. SetState
 * first snaps every tween back to its start and marks the menu closed, then picks which buttons
 * are visible and which sprite the config button uses. The sound and notification handlers toggle
 * settings in AudioManager and AppTalbetoManager and switch sprites between On and Off names. The
 * static IsEnable flag, set to true in Awake, blocks every handler while it is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuConfigButton : MonoBehaviour
{
	private const string SoundButtonSpriteNameBase = "ButtonSetting_Sound";
	private const string NotifyButtonSpriteNameBase = "ButtonSetting_PushNotification";
	
	public enum State
	{
		OpenableList,
		TalbetoConfig,
		Disable,
	}
	
	private UIButton ConfigOpenButton { get; set; }
	private UIButton SoundButton { get; set; }
	private UIButton NotificationButton { get; set; }
	private UIButton TalbetoConfigButton { get; set; }
	private UIButton GameCenterButton { get; set; }
	private UISprite NotificationSprite { get; set; }
	private UISprite SoundSprite { get; set; }
	private UISprite TalbetoConfigSprite { get; set; }
	private UISprite GameCenterSprite { get; set; }
	
	private TweenPosition SoundTweener { get; set; }
	private TweenPosition NotificationTweener { get; set; }
	private TweenPosition TalbetoConfigTweener { get; set; }
	private TweenPosition GameCenterTweener { get; set; }
	
	private List<TweenPosition> TweenerList { get; set; }
	
	private State MenuState { get; set; }
	
	private bool IsOpen { get; set; }
	
	public static bool IsEnable { get; set; }
	
	void Awake()
	{
		// MenuState starts as Disable, but the buttons keep their scene visibility until SetState
		// is called.
		MenuState = State.Disable;
		
		ConfigOpenButton = Helper.FindChildComponent<UIButton>(gameObject,"00_ConfigOpenButton",true);
		
		SoundButton = Helper.FindChildComponent<UIButton>(gameObject,"01_SoundButton",true);
		NotificationButton = Helper.FindChildComponent<UIButton>(gameObject,"02_NotificationButton",true);
		TalbetoConfigButton = Helper.FindChildComponent<UIButton>(gameObject,"03_TalbetoConfigButton",true);
		GameCenterButton = Helper.FindChildComponent<UIButton>(gameObject,"04_GameCenterButton",true);
		SoundSprite = SoundButton.GetComponent<UISprite>();
		NotificationSprite = NotificationButton.GetComponent<UISprite>();
		TalbetoConfigSprite = TalbetoConfigButton.GetComponent<UISprite>();
		
		SoundTweener = SoundButton.GetComponent<TweenPosition>();
		NotificationTweener = NotificationButton.GetComponent<TweenPosition>();
		TalbetoConfigTweener = TalbetoConfigButton.GetComponent<TweenPosition>();
		GameCenterTweener = GameCenterButton.GetComponent<TweenPosition>();
		
		TweenerList = new List<TweenPosition>();
		TweenerList.Add(SoundTweener);
		TweenerList.Add(NotificationTweener);
		TweenerList.Add(TalbetoConfigTweener);
		TweenerList.Add(GameCenterTweener);
		
		IsEnable = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Sprite names are formed by appending On or Off, e.g. ButtonSetting_SoundOn while
		// background music is enabled.
		SoundSprite.spriteName = SoundButtonSpriteNameBase + (AudioManager.EnableBgm ? "On" : "Off");
		
		NotificationSprite.spriteName = NotifyButtonSpriteNameBase + (AppTalbetoManager.EnableNotification ? "On" : "Off");
	}
	
	public void OnConfigOpenClick_FromNGUI ()
	{
		if (!IsEnable) return;
		
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		ChangeOpenState();
	}
	
	private void ChangeOpenState()
	{
		if (this.IsOpen)
		{
			foreach (TweenPosition tweener in TweenerList)
			{
				tweener.PlayReverse();
			}
		}
		else
		{
			foreach (TweenPosition tweener in TweenerList)
			{
				tweener.PlayForward();
			}
		}		
		// IsOpen flips after the tweens start, so the next click plays them in the other
		// direction.
		this.IsOpen = !this.IsOpen;
	}

	public void SetState(State state)
	{
		ResetState();
		
		bool isOpenableList = false;
		bool isTalbetoConfig = false;
		
		switch(state)
		{
		case State.OpenableList:
			TalbetoConfigSprite.spriteName = "ButtonSetting_Settings";
			NGUIHelper.CorrectDimensions(TalbetoConfigSprite);
			// OpenableList shows the open, sound, notification and config buttons; TalbetoConfig
			// shows only the config button with a green sprite; Disable hides all of them. The
			// Game Center button is hidden in every state.
			isOpenableList = true;
			isTalbetoConfig = true;
			break;
		case State.TalbetoConfig:
			TalbetoConfigSprite.spriteName = "ButtonSettings_Green";
			NGUIHelper.CorrectDimensions(TalbetoConfigSprite);
			isTalbetoConfig = true;
			break;
		case State.Disable:
			break;
		}
		
		ConfigOpenButton.gameObject.SetActive(isOpenableList);
		SoundButton.gameObject.SetActive(isOpenableList);
		NotificationButton.gameObject.SetActive(isOpenableList);
		GameCenterButton.gameObject.SetActive(false);
		TalbetoConfigButton.gameObject.SetActive(isTalbetoConfig);
		
		MenuState = state;
	}
	
	private void ResetState()
	{
		foreach (TweenPosition tweener in TweenerList)
		{
			tweener.Reset();
			// Zeroing tweenFactor, disabling the tween and moving each button to 0,0 sets the
			// closed layout at once, without animation.
			tweener.tweenFactor = 0;
			tweener.enabled = false;
			Helper.SetPos(tweener.gameObject, 0, 0);
		}
		IsOpen = false;
	}
	
	public void OnSoundClick_FromNGUI ()
	{
		if(!IsEnable)
			return;
		
		bool isEnableBgm = AudioManager.EnableBgm;
		// Music and sound effects are both set from the old music flag, so they end up matching
		// each other at its opposite value.
		AudioManager.SetBgmEnabled(!isEnableBgm);
		AudioManager.SetSeEnabled(!isEnableBgm);
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		
		this.SoundSprite.spriteName = SoundButtonSpriteNameBase + ( !isEnableBgm ? "On" : "Off");
	}
	
	public void OnNotificationClick_FromNGUI ()
	{
		if(!IsEnable)
			return;
		
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		
		bool isEnableNotification = AppTalbetoManager.EnableNotification;
		// The sprite is updated to the new value before the setting is saved.
		this.NotificationSprite.spriteName = NotifyButtonSpriteNameBase + ( !isEnableNotification ? "On" : "Off");
		
		AppTalbetoManager.SetEnableNotification(!isEnableNotification);
		
		// When notifications were on and are being turned off, pending local notifications are
		// cleared.
		if(isEnableNotification) TalbetoController.clearLocalNotification();
	}
	
	public void OnTalbetoConfigClick_FromNGUI ()
	{
		if(!IsEnable)
			return;
		
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		
		AppManager.ShowScene(SceneName.SceneTalbetoConfig.ToString(), true);
	}
	
	public void OnGameCenterClick_FromNGUI ()
	{
		if(!IsEnable)
			return;
		
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		
		// Opens the platform leaderboard view through Unity's Social API.
		Social.ShowLeaderboardUI();
	}
}
