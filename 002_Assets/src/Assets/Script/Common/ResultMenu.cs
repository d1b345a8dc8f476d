using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム中のポーズメニューとリザルト表示 (MainGame の Main Camera に付く)
/// ゲームからの出口 (リトライ・もどる) はここから
/// </summary>
public class ResultMenu : MonoBehaviour
{
	#region Constant Value

	private const int CoinMax = 3;

	private const string GoalTitle = "ゴール！";
	private const string MissTitle = "ミス！";
	private const string GrandPrixTitle = "グランプリ";
	private const string ScoreFormat = "{0}m";

	#endregion

	#region Inner Class

	/// <summary>
	/// リザルトの前に順に表示するお知らせ (チャリのご褒美つき)
	/// </summary>
	public class InfoStack
	{
		/// <summary>
		/// 表示するメッセージ
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// チャリを全回復するか
		/// </summary>
		public bool IsFullRecover { get; private set; }

		/// <summary>
		/// 増やすチャリの数
		/// </summary>
		public int LifePlus { get; private set; }

		public InfoStack(string message, bool fullRecover, int lifePlus)
		{
			Message = message;
			IsFullRecover = fullRecover;
			LifePlus = lifePlus;
		}
	}

	#endregion

	#region Property

	private GameObject PauseMenu { get; set; }
	private GameObject ResultDialog { get; set; }
	private GameObject InfoDialog { get; set; }

	private UILabel ResultTitleLabel { get; set; }
	private UILabel ResultScoreLabel { get; set; }
	private GameObject[] ResultCoins { get; set; }
	private GameObject RankingButtonObj { get; set; }
	private UILabel InfoMessageLabel { get; set; }

	private List<GameObject> Buttons { get; set; }

	private bool IsPauseMode { get; set; }		// ポーズ中
	private bool IsGoRankingMode { get; set; }	// ランキング表示の要求
	private bool IsGoEnding { get; set; }		// もどるでエンディングへ

	private Queue<InfoStack> InfoList { get; set; }
	private ActionHandler AfterInfoAction { get; set; }	// お知らせを出し終えた後の動作

	#endregion

	#region Methods

	// --------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	// --------------------------------------------------------------------------
	private void Awake()
	{
		PauseMenu = Helper.FindChild(gameObject, "PauseMenu");
		ResultDialog = Helper.FindChild(gameObject, "ResultDialog");
		InfoDialog = Helper.FindChild(gameObject, "InfoDialog");

		ResultTitleLabel = Helper.FindChildComponent<UILabel>(ResultDialog, "ResultTitleLabel");
		ResultScoreLabel = Helper.FindChildComponent<UILabel>(ResultDialog, "ResultScoreLabel");
		ResultCoins = new GameObject[CoinMax];
		for (int i = 0; i < CoinMax; i++) {
			ResultCoins[i] = Helper.FindChild(ResultDialog, "ResultCoin" + (i + 1));
		}
		InfoMessageLabel = Helper.FindChildComponent<UILabel>(InfoDialog, "InfoMessageLabel");

		Buttons = new List<GameObject>();
		AddButton("PauseResumeButton", OnResumeClick_FromNGUI);
		AddButton("PauseRetryButton", OnRetryClick_FromNGUI);
		AddButton("PauseBackButton", OnBackClick_FromNGUI);
		AddButton("ResultRetryButton", OnRetryClick_FromNGUI);
		AddButton("ResultBackButton", OnBackClick_FromNGUI);
		RankingButtonObj = AddButton("ResultRankingButton", OnRankingClick_FromNGUI);
		AddButton("InfoOkButton", OnInfoOkClick_FromNGUI);

		InfoList = new Queue<InfoStack>();

		PauseMenu.SetActive(false);
		ResultDialog.SetActive(false);
		RankingButtonObj.SetActive(false);
		InfoDialog.SetActive(false);
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ボタンのクリックを登録する
	/// </summary>
	// --------------------------------------------------------------------------
	private GameObject AddButton(string name, EventDelegate.Callback onClick)
	{
		UIButton button = Helper.FindChildComponent<UIButton>(gameObject, name);
		button.onClick.Add(new EventDelegate(onClick));
		Buttons.Add(button.gameObject);
		return button.gameObject;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ポーズ中か
	/// </summary>
	// --------------------------------------------------------------------------
	public bool IsPause()
	{
		return IsPauseMode;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ポーズしてポーズメニューを表示
	/// </summary>
	// --------------------------------------------------------------------------
	public void SetPause()
	{
		IsPauseMode = true;
		PauseMenu.SetActive(true);
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ミスした (グランプリは走り終えた) ときのリザルト
	/// </summary>
	// --------------------------------------------------------------------------
	public void SetFailed(bool isGrandPrix, int score)
	{
		ChariGoogleAnalytics.SendScreen("MissPlay");
		if (isGrandPrix) {
			// お知らせの後はランキング (閉じたら MainGame が SetResultGP を呼ぶ)
			ShowInfoList(() => IsGoRankingMode = true);
		} else {
			ShowInfoList(() => ShowResult(MissTitle, string.Empty, null));
		}
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ゴールしたときのリザルト
	/// </summary>
	/// <param name="coinGetFlags">取ったコイン (3枚)</param>
	// --------------------------------------------------------------------------
	public void SetResult(bool[] coinGetFlags)
	{
		ChariGoogleAnalytics.SendScreen("GoalCource");

		// 最後のステージを制覇したら、はじめての時だけエンディングへ
		StageInfo stageInfo = DataManager.GetStageInfo(MainGame.stageNo);
		IsGoEnding = MainGame.stageNo == AppManager.TourNormalStageNum
			&& MainGame.courseNo == stageInfo.StageMax
			&& !DataManager.SaveData.IsSawEnding;

		ShowInfoList(() => ShowResult(GoalTitle, string.Empty, coinGetFlags));
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// グランプリのリザルト (ランキングを閉じるたびに MainGame から呼ばれる)
	/// </summary>
	// --------------------------------------------------------------------------
	public void SetResultGP(int score)
	{
		ShowResult(GrandPrixTitle, string.Format(ScoreFormat, score), null);
		RankingButtonObj.SetActive(true);
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ランキングを表示するか (グランプリ)
	/// </summary>
	// --------------------------------------------------------------------------
	public bool IsGoRanking()
	{
		return IsGoRankingMode;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ランキング表示の要求を取り消す
	/// </summary>
	// --------------------------------------------------------------------------
	public void ResetFlags()
	{
		IsGoRankingMode = false;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// お知らせを追加する (リザルトの前に順に表示)
	/// </summary>
	// --------------------------------------------------------------------------
	public void AddInfoList(InfoStack info)
	{
		InfoList.Enqueue(info);
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ボタンを消す (ゲームからショップへ移るダイアログから)
	/// </summary>
	// --------------------------------------------------------------------------
	public void removeButton()
	{
		foreach (GameObject button in Buttons) {
			button.SetActive(false);
		}
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// お知らせを順に出してから次の動作へ
	/// </summary>
	// --------------------------------------------------------------------------
	private void ShowInfoList(ActionHandler afterInfo)
	{
		AfterInfoAction = afterInfo;
		ShowNextInfo();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 次のお知らせを出してご褒美のチャリを渡す。なければ次の動作へ
	/// </summary>
	// --------------------------------------------------------------------------
	private void ShowNextInfo()
	{
		if (InfoList.Count == 0) {
			InfoDialog.SetActive(false);
			AfterInfoAction();
			return;
		}

		InfoStack info = InfoList.Dequeue();
		InfoMessageLabel.text = info.Message;
		InfoDialog.SetActive(true);

		ChariStockButton.StartPlusAnim(
			() => {
				if (info.IsFullRecover) {
					LifeManager.FillLife();
				}
				if (info.LifePlus > 0) {
					LifeManager.AddLife(info.LifePlus);
				}
			},
			null);
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// リザルトを表示
	/// </summary>
	// --------------------------------------------------------------------------
	private void ShowResult(string title, string score, bool[] coinGetFlags)
	{
		ResultTitleLabel.text = title;
		ResultScoreLabel.text = score;
		for (int i = 0; i < CoinMax; i++) {
			ResultCoins[i].SetActive(coinGetFlags != null && coinGetFlags[i]);
		}
		ResultDialog.SetActive(true);

		AdXController.ShowResultBanner();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// つづけるボタン (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnResumeClick_FromNGUI()
	{
		if (AppManager.IsShowingDialog()) return;

		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		PauseMenu.SetActive(false);
		IsPauseMode = false;
		ChariStockButton.SlideOut();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// リトライボタン (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnRetryClick_FromNGUI()
	{
		if (AppManager.IsShowingDialog()) return;

		AppManager.StartGameScene();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// もどるボタン (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnBackClick_FromNGUI()
	{
		if (AppManager.IsShowingDialog()) return;

		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		ChariStockButton.ChangeMode(false);

		if (IsGoEnding) {
			DataManager.SaveData.IsSawEnding = true;
			DataManager.Save();

			// スクロールが終わるまでボタンは使えない (SceneCredit.OnScrollFinished で戻る)
			SceneCredit.IsEndingMode = true;
			ChariStockButton.SetButtonEnable(false);
			AppManager.HideBackButton();
			AppManager.ChangeScene(SceneName.SceneCredit.ToString());
		} else if (MainGame.IsGrandPrix) {
			// AppManager.BackScene と同じ行き先へ。ゲームのルートはシーンコンポーネントを持たず、
			// ShowScene では隠せないので、ショップへ行くダイアログと同じく ChangeScene で切り替える
			AppManager.ChangeScene(SceneName.SceneMainMenu.ToString());
		} else {
			AppManager.ChangeScene(SceneName.SceneCourseSelect.ToString());
		}
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ランキングボタン (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnRankingClick_FromNGUI()
	{
		if (AppManager.IsShowingDialog()) return;

		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		ResultDialog.SetActive(false);
		IsGoRankingMode = true;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// お知らせのOKボタン (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnInfoOkClick_FromNGUI()
	{
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		ShowNextInfo();
	}

	#endregion

	private delegate void ActionHandler();
}
