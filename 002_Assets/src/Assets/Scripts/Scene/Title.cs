/*
 * Runs the title scene. The Start coroutine plays the title BGM and picks a random theme (1–13)
 * when MainGame.thisTheme is 0. It then waits for DataManager to be ready and loads the theme
 * package, waiting on its callback. The package goes to ChariTheme, the theme number goes to
 * BgAnimation, and the first-boot flag is handled. Finally it shows a banner, then either the
 * daily login-bonus dialog or the server alert dialog. Update scrolls the background and shows an
 * interstitial ad when Escape is released. The private On* methods form a chain of dialog steps:
 * each one replaces the content of Dialog and points its buttons at the next step, subscribing to
 * TalbetoController callbacks and unsubscribing from them when they fire.
 */
using System;
using System.Collections;
using System.Resources;
using UnityEngine;
using Object = UnityEngine.Object;

//
// タイトル画面
//
public class Title : AbstractSceneBase
{
	/// <summary>
	/// Dialog texts for the account registration chain below.
	/// </summary>
	private const string MessageWelcom = "チャリ走DX2へようこそ！\n\n友達とスコアでランキングを競うことができます。\n友達と遊ぶにはアカウントが必要です\nアカウントを作りますか？";
	private const string MessageToRegistration = "インターネットを通じて友達とプレイして、\nゲームをより楽しくしませんか？\n" +
												 "友達とスコアでランキングを競ったり、\nゲームの進捗を確認したり、\nゲームが何倍も楽しくなります。\n\n" +
												 "Facebookアカウントがあれば\n登録はすぐに完了します。\n";
	private const string MessageReconfirm = "TalbeToに登録すると、\n友達とランキングを競い合って\n遊ぶことができます。\n";
	private const string MessageNotice = "利用規約をよく読んで、\nボタンを押して下さい。\nボタンを押すと利用規約に同意したものとみなします。\n\n" +
										 "登録後にアカウントを連携することも可能です。\n" +
										 "※連携にはFacebookアプリの\nインストールが必須になります。\n";
	private const string MessageInivitationInput = "招待コードを持っていたら、\n入力して下さい。\n";

	[SerializeField]
	private GameObject titleObject;

	// Camera
	[SerializeField]
	private GameObject _mainCameraObj;

	/// <summary>
	/// The camera object that carries the BgAnimation component used for scrolling.
	/// </summary>
	[SerializeField]
	private GameObject _bgCameraObj;

	// Theme
	private ChariTheme _chariTheme;

	// Common
	private BgAnimation _bgAnim;		// 背景アニメクラス
	/// <summary>
	/// Horizontal scroll position. It is reset to 0 in Start and grows by 10 every frame in Update.
	/// </summary>
	private float _scrollX;				// スクロールX

	private float Interval {get; set;}

	/// <summary>
	/// ダイアログ
	/// </summary>
	protected CommonDialog Dialog {get; set;}

	//
	// 初期化
	//
	private IEnumerator Start()
	{
		// Called first, before any audio, theme or dialog work in Start.
		AppManager.SyncCurrentRoot();

		// BGM設定
		try
		{
			// Only UnityException is caught here. Any other exception type ends the coroutine at
			// this point.
			AudioManager.BgmOut(BgmDataIndex.TITLE);		// タイトルBGM再生
		}
		catch (UnityException e)
		{
			Debug.Log("AudioManager.cs is Lost??/" + e);
		}
		
		// テーマが未設定ならランダムに選ぶ
		if (MainGame.thisTheme == 0) {
			// Random.Range with int arguments excludes the upper bound, so the theme is 1 to 13. A
			// value of 0 means no theme has been chosen yet.
			MainGame.thisTheme = UnityEngine.Random.Range(1, 14);
		}

		// WaitUntil for load complete
		while(!DataManager.IsReadyDatabase)
			yield return 0;

		// Theme
		int theme = MainGame.thisTheme;
		// The load callback clears this flag, and the loop below polls it once per frame. The
		// coroutine does not go on until the callback has run.
		bool wait = true;
		PackedTheme packedTheme = null;
		// If no ThemeInfo exists for the theme, nothing is loaded and packedTheme stays null, so
		// ChariTheme is not given a pack below.
		ThemeInfo info = DataManager.GetThemeInfo(theme);
		if (info != null)
		{
			AppendThemeLoader.Load(info.Name, info.Version,
				(PackedTheme pack) => {packedTheme = pack;wait = false;});
			while(wait)yield return 0;
		}

		// ChariThemeの設定(ゲーム画面専用)
		try
		{
			_chariTheme = this.GetComponent<ChariTheme>();

			// The pack is applied only when both the component and a loaded package exist.
			if(_chariTheme != null && packedTheme != null)
			{
				_chariTheme.GetThemeNameFromPack(packedTheme);
			}
		}
		catch (UnityException e)
		{
			Debug.Log("ChariTheme.cs is Lost??/" + e);
		}

		// BackGround初期化
		try
		{
			// If _bgAnim ends up null, Update skips scrolling entirely.
			_bgAnim = _bgCameraObj.GetComponent<BgAnimation>();
			
			if(_bgAnim != null)
			{
				// BgAnimation gets the theme number, not the loaded package.
				_bgAnim.SetBG(theme);
			}

			// スクロール用のX変数の初期化
			_scrollX = 0;
		}
		catch (UnityException e)
		{
			Debug.Log("BgAnimation.cs is Lost??/" + e);
		}
		
		// TalbetoController接続
		BootWithTalbeto();


		// 広告バナー
		AdXController.ShowCommonBanner();

		// Set to 1.0 each time the scene starts.
		Interval = 1.0f;

		// The daily bonus takes priority. The alert is shown only on a start where no bonus is
		// due.
		if(LifeManager.CheckGetDayliyLifePresent())
		{
			CommonDialog.CreateConfirm("受け取る", "【今日のログインボーナス】\n\n今日もたくさん走れるように、\nチャリを【5つ】プレゼントします！\n\n明日もログインボーナスを\nもらいに来てね！");
			// Called after the confirm dialog is created, so the bonus is recorded as soon as it
			// is announced.
			LifeManager.GiveDayliyLifePresent();
		}
		else if (DataManager.alertInfo != null)
		{
			// The alert Id is stored in PlayerPrefs before the alert is shown.
			PlayerPrefs.SetInt("AlertInfoIdKey", DataManager.alertInfo.Id);
			// Turns the literal two-character sequence backslash-n in the server title into real
			// line breaks.
			CommonDialog.CreateConfirm("OK", DataManager.alertInfo.Title.Replace("\\n", "\n"));
		}

		// Runs last, after any dialog has been created.
		TransactionManager.Hide();
	}
	
	//
	// シーンが開かれる
	// AbstractSceneBaseの抽象メソッド
	//
	// <returns>void</returns>
	//
	public override void OpenScene()
	{	
		// Called when the scene is shown again. It restores the banner and hides the transaction
		// indicator, just as the end of Start does.
		AdXController.ShowCommonBanner();
		TransactionManager.Hide();
	}

	//
	// シーンが閉じられる
	// AbstractSceneBaseの抽象メソッド
	//
	// <returns>void</returns>
	//
	public override void CloseScene()
	{		
		AdXController.HideBanner();
	}
	
	// --------------------------------------------------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	// --------------------------------------------------------------------------
	private void Update()
	{
		if(_bgAnim != null)
		{
			// The step is a fixed 10 per frame, not scaled by deltaTime, so the scroll speed
			// follows the frame rate. Frames 1, 2 and 3 pass 0, 10 and 20.
			_bgAnim.MoveBG(_scrollX, 0, 0);		// 背景をスクロールさせる
			_scrollX += 10;
		}

        // Releasing Escape (the back key) shows an interstitial ad instead of leaving the scene.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AdXController.ShowInterstitial();
        }
    }
		
	//
	//
	// OnGUI呼び出し
	//
	private void OnGUI()
	{
	}

	
	//
	// 次のボタン
	//
	//
	public void OnNextButton()
	{
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);		// 決定
		// Plays the confirm sound effect, then shows the main menu scene.
		AppManager.ShowScene(SceneName.SceneMainMenu.ToString(), true);
	}

	/// <summary>
	/// 起動時の処理
	/// </summary>
	private void BootWithTalbeto()
	{
		// セーブデータの取得
		var save = DataManager.SaveData;
		// The flag is cleared and saved at once, so only the very first launch takes this branch.
		// Later launches only log.
		if (save.IsFirstBoot)
		{
			// 初回起動
			save.IsFirstBoot = false;
			save.Save();
		}
		else
		{
			// 二度目の起動
			DebugLog.D("AutoLogin");
		}

	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ウエルコームメッセージで選ばれたとき
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnWelcomeOk()
	{
		// Choosing to register goes to OnRegist. Declining, or closing the dialog, goes to
		// OnNotRegist.
		Dialog.SetSelectable("新規登録", "利用しない", MessageToRegistration,
		                     OnRegist, OnNotRegist);
		Dialog.OnCloseClick = OnNotRegist;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// [新規登録]を選択
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnRegist()
	{
		// The confirm button leads to OnRegistWithFacebook. Closing returns to the not-registered
		// prompt.
		Dialog.SetConfirm("Facebookで登録する", MessageNotice, OnRegistWithFacebook);
		Dialog.OnCloseClick = OnNotRegist;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// [Facebookで登録]を選択
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnRegistWithFacebook()
	{
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// W登録OK・招待コード入力
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnRegisterSuccess()
	{
		Dialog.SetConfirm("ＯＫ", "登録が完了しました。", OnInvitationCodeInput);
		// Removes the bind handler so a later bind result does not reach it again.
		TalbetoController.asyncBindFacebookAccountCallback -= OnRegisterSuccess;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// A登録済・ログインします
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnAlreadyRegistered()
	{
		Dialog.SetConfirm("ログイン", "アカウントが登録済みです。\nログインしますか？", OnTalbetoLogin);
		TalbetoController.asyncBindFacebookAccountCallback -= OnRegisterSuccess;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// T登録失敗・リトライ
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnRegisterAuthFailed()
	{
		Dialog.SetSelectable("リトライ", "後で", "登録に失敗しました。\nリトライしますか？",
		                     OnRegistWithFacebook, OnNotRegist);
		Dialog.OnCloseClick = OnNotRegist;
		TalbetoController.asyncBindFacebookAccountCallback -= OnRegisterSuccess;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// Q招待コード入力・送信
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnInvitationCodeInput()
	{
		// Closing this input skips the invitation code and goes straight to the account-setup
		// prompt.
		Dialog.SetInput("送信", MessageInivitationInput, OnInvitationCodeConfirm);
		Dialog.OnCloseClick = OnSetupAccount;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 入力確認
	/// -> 通信中
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnInvitationCodeConfirm(string inputValue)
	{
		// The input is sent exactly as typed, with no trimming or validation in this method.
		string invitationCode = inputValue;
		UnityEngine.Debug.Log("InvitationCode: " + invitationCode);

		// 招待コード送信をする
		TalbetoController.asyncRegisterInviteCodeCallback += OnInvitationCodeConfirmFinish;
		// The finish handler is subscribed before the request is sent, and a waiting notice
		// replaces the dialog while the request is in progress.
		TalbetoController.asyncRegisterInviteCode(invitationCode);
		Dialog.SetNotice("通信中...");
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 入力確認完了
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnInvitationCodeConfirmFinish()
	{
		Dialog.SetConfirm("ＯＫ", "送信が完了しました。", OnSetupAccount);
		// The handler removes itself, so each send triggers it only once.
		TalbetoController.asyncRegisterInviteCodeCallback -= OnInvitationCodeConfirmFinish;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// [ログイン]を選択
	/// -> 通信中
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnTalbetoLogin()
	{
		// Subscribes to the login result, starts the automatic login, then shows the waiting
		// notice.
		TalbetoController.asyncLoginCallback += OnLoginSuccess;
		TalbetoController.asyncAutoLogin();
		Dialog.SetNotice("通信中...");
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// U Login成功
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnLoginSuccess()
	{
		Dialog.SetConfirm("ＯＫ", "ログインに成功しました。", OnGotoTitle);
		// Both the confirm button and closing the dialog end at OnGotoTitle.
		Dialog.OnCloseClick  = OnGotoTitle;
		TalbetoController.asyncLoginCallback -= OnLoginSuccess;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// V Login失敗・リトライ
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnLoginAuthFailed()
	{
		Dialog.SetSelectable("リトライ", "後で", "ログインに失敗しました。\nリトライしますか？",
		                     OnTalbetoLogin, OnNotRegist);
		Dialog.OnCloseClick = OnNotRegist;
		// Removes the login handler so a later login result does not reach it again.
		TalbetoController.asyncLoginCallback -= OnLoginSuccess;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// W Login未登録・新規登録
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnLoginNotRegisterd()
	{
		Dialog.SetSelectable("登録する", "後で", "アカウントが未登録です。\n登録しますか？",
		                     OnRegistWithFacebook, OnNotRegist);
		Dialog.OnCloseClick = OnNotRegist;
		TalbetoController.asyncLoginCallback -= OnLoginSuccess;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// T 登録しない メッセージで選択
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnNotRegist()
	{
		// Confirming loops back to the registration prompt. Declining closes the dialog.
		Dialog.SetSelectable("ＯＫ", "利用しない", MessageReconfirm,
		                     OnWelcomeOk, OnGotoTitle);
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 新規アカウント設定
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnSetupAccount()
	{
		// Confirming goes to OnGotoSetting. Closing goes to OnGotoTitle. Both currently just close
		// the dialog.
		Dialog.SetConfirm("ＯＫ", "アイコンと名前を設定しましょう。", OnGotoSetting);
		Dialog.OnCloseClick = OnGotoTitle;
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 設定画面へ行く（入力確認完了後）
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnGotoSetting()
	{
		Dialog.Close();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// X（回避）
	/// </summary>
	// --------------------------------------------------------------------------
	private void OnGotoTitle()
	{
		Dialog.Close();
	}
}
