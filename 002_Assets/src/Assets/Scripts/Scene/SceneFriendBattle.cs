/*
 * Runs the friend battle screen. A ranking dialog and an info pane switch together between the
 * current and previous ranking term, a play button starts a grand prix game, and a settings button
 * opens the config scene. Present-status refresh requests from the life-send callback are stored
 * in a flag and applied on the next Update. An error dialog is shown on enable when no user name
 * is saved.
 */
using UnityEngine;

/// <summary>
/// フレンド対戦のシーンコンポーネント
/// </summary>
public class SceneFriendBattle : AbstractSceneBase
{
	private FriendRanking RankingDialog { get; set; }
	private FriendBattleInfoPane InfoPane { get; set; }
	/// <summary>
	/// Ranking term currently shown; Start sets it to Current and OnTermChanged toggles it.
	/// </summary>
	private FriendRanking.TermType Term { get; set; }
	private UISprite TermButtonSprite { get; set; }
	/// <summary>
	/// Set by callbacks, then consumed and cleared once in Update.
	/// </summary>
	private bool NeedUpdatePresentStatus { get; set; }

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		this.RankingDialog = Helper.FindChildComponent<FriendRanking> (this.gameObject, "FriendRanking", true);
		this.InfoPane = Helper.FindChildComponent<FriendBattleInfoPane> (this.gameObject, "RankingInfo", true);
		this.TermButtonSprite = Helper.FindChildComponent<UISprite> (this.gameObject, "TermChangeButtonSprite", true);
		this.NeedUpdatePresentStatus = false;
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		AudioManager.BgmOut(BgmDataIndex.TITLE, 0);
		
		// プレゼントの受け取り可・不可を確認する
		PresentManager.asyncFetchPresents();
		
		this.Term = FriendRanking.TermType.Current;
		TransactionManager.Hide();
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// Updateのタイミングで呼ばないとボタンが無効にならない
		if (this.NeedUpdatePresentStatus)
		{
			this.RankingDialog.UpdateFriendPresentStatus();
			this.NeedUpdatePresentStatus = false;
		}
	}

	/// <summary>
	/// OnEnable
	/// </summary>
	void OnEnable()
	{
		// Subscribed while enabled and removed in OnDisable, so a disabled scene does not react to
		// life sends.
		TalbetoController.asyncSendLifeCallback += OnTalbetoSendLife;
		
		// An empty saved user name is treated as a failed registration; the dialog is parented
		// under this scene.
		if (DataManager.SaveData.UserName.Length == 0)
		{
			GameObject dialogObject = CommonDialog.CreateConfirm ("ＯＫ", 
				"通信エラーで登録できませんでした。\n" +
				"通信が良い状態で再度お試しください。", null, true).gameObject;
			dialogObject.transform.parent = this.transform;
		}
	}
	
	/// <summary>
	/// OnDisable
	/// </summary>
	void OnDisable()
	{
		TalbetoController.asyncSendLifeCallback -= OnTalbetoSendLife;
	}

	/// <summary>
	/// OnGUI
	/// </summary>
	void OnGUI()
	{
	}

	/// <summary>
	///Open Scene
	/// </summary>
	public override void OpenScene()
	{
		TransactionManager.Hide();
		this.RankingDialog.UpdateFriendPresentStatus();
	}
	
	 /// <summary>
	///Close Scene
	/// </summary>
	public override void CloseScene()
	{
	}

	// ************************************************************************
	// UI event handler
	// ************************************************************************
	
	/// <summary>
	/// 個人設定ボタンが押されたら、個人設定Ｄｉａｌｏｇを表示する。
	/// </summary>

	public void OnTalbetoConfigButton()
	{
		AppManager.ShowScene(SceneName.SceneTalbetoConfig.ToString(), true);
	}
	
	/// <summary>
	/// ランキング期間の切り替えを行う。
	/// </summary>
	public void OnTermChanged()
	{
		AudioManager.SeOut(SeDataIndex.SE_CURSOR);
		
		// The button sprite matches the newly chosen term, and the dialog and info pane both
		// receive that term so they stay in step.
		if (this.Term == FriendRanking.TermType.Current)
		{
			this.TermButtonSprite.spriteName = "ButtonRankingLastWeek";
			this.Term = FriendRanking.TermType.Previous;
		}
		else
		{
			this.TermButtonSprite.spriteName = "ButtonRankingThisWeek";
			this.Term = FriendRanking.TermType.Current;
		}
		
		this.RankingDialog.SetRankingTerm(this.Term);
		this.InfoPane.SetRankingTerm(this.Term);
	}
	
	/// <summary>
	/// プレイボタンが押されたら、ゲームシーンを表示する。　
	/// </summary>
	public void OnPlayClick()
	{
		// Ignores clicks during a scene change or while a dialog is open.
		if ( AppManager.IsSceneChanging
          || AppManager.IsShowingDialog() )
		{
			return;
		}
		
		// The game starts only when the database is ready, because the grand prix theme comes from
		// DataManager.CurrentGrandPrixInfo; otherwise the click does nothing.
		if (DataManager.IsReadyDatabase)
		{
			MainGame.IsGrandPrix = true;
			MainGame.grandPrixTheme = DataManager.CurrentGrandPrixInfo.Theme;
			MainGame.thisTheme = DataManager.CurrentGrandPrixInfo.Theme;
			AppManager.StartGameScene();
		}
	}
	
	/// <summary>
	/// プレゼントの送信が成功したら、プレゼントの受け取り可・不可の更新をリクエストする
	/// </summary>
	private void OnPresentSend()
	{
		this.NeedUpdatePresentStatus = true;
	}
	
	/// <summary>
	/// Talbetoにエナジーを送信する
	/// </summary>
	/// <param name="talbetoId">Talbeto Id</param>
	private void OnTalbetoSendLife(string talbetoId)
	{
		// Only sets the flag; the actual refresh happens in Update.
		this.NeedUpdatePresentStatus = true;
	}
}
