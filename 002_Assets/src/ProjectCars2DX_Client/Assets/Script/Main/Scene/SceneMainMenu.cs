// ----------------------------------------
// メインメニューシーン クラス
// ----------------------------------------

using System;
using System.Collections;
using Binding;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main menu scene that builds a horizontally scrolling row of banner panels from the related items
/// TalbetoController supplies, or from built-in items when the device is offline, a fetch fails or
/// loading takes too long. FetchBanner lays out the panels and starts banner downloads;
/// OnFetchBanner fills them in and counts down needBannerCount, while Update and the error and
/// alert callbacks switch to RecreateOfflinePanels. Whichever path finishes calls BannerReady,
/// which sets IsStandby so the layout is not rebuilt again, waits until every panel is ready and
/// scrolls to the stored menu index. Tapping a panel runs ActionFromUrl, which sets the MainGame
/// mode flags and changes scene, handles stage purchases and GrandPrix name registration, or opens
/// an external url.
/// </summary>
public class SceneMainMenu : AbstractSceneBase
{
	private const int LargePaneWidth = 290;
	private const int LargePaneHeight = 400;
	private const int SmallPaneWidth = 290;
	private const int SmallPaneHeight = 190;
	private const int SpaceBetweenPane = 20;
	/// <summary>
	/// Horizontal step between panel columns: 290 + 20 = 310 units. MoveToTargetAndOpen uses the
	/// same unit to turn a column index into a scroll position.
	/// </summary>
	private const int GridWidth = LargePaneWidth + SpaceBetweenPane;
	public GameObject fukidashi;
	/// <summary>
	/// Seconds of total loading, counted in Update, after which the menu falls back to the built-in
	/// offline panels.
	/// </summary>
	private const float LOADING_TIME_LIMIT = 5.0f;
	/// <summary>
	/// Seconds allowed between banner arrivals. OnFetchBanner resets bannerTime to this value, and
	/// Update falls back to offline once it drops below zero.
	/// </summary>
	private const float BANNER_LIMIT_TIME = 1f;

    /// <summary>
    /// Panelテンプレートプレハブ
    /// </summary>
    [SerializeField]
    private GameObject PanelTemplatePrefab;

	/// <summary>
	/// バナーリスト (URL, UITexture)
	/// </summary>
	private Dictionary<string, UITexture> BannerMap { get; set; }

	/// <summary>
	/// パネル格納用オブジェクト
	/// </summary>
	private GameObject PanelListRoot { get; set; }

	/// <summary>
	/// パネルリスト
	/// </summary>
	private List<MainMenuPanel> PanelList { get; set; }

	/// <summary>
	/// スクロール矩形
	/// </summary>
	private UIDraggablePanel Scroller { get; set; }

	/// <summary>
	/// スクロールバー
	/// </summary>
	private UIScrollBar ScrollBar { get; set; }
	private float loadingTime = 0.0f;
	private float bannerTime = BANNER_LIMIT_TIME;
	/// <summary>
	/// Number of banners still awaited from TalbetoController. Update runs its timeout checks only
	/// while this is above zero, and OnFetchBanner calls BannerReady when it counts down to zero.
	/// </summary>
	private int needBannerCount = 0;

	private int StandbyBannerCount { get; set; }
	/// <summary>
	/// Set by BannerReady. Once true, FetchBanner, OnFetchBanner and RecreateOfflinePanels return
	/// at once and Update stops its timeout checks, so the panel layout is frozen.
	/// </summary>
	private bool IsStandby { get; set; }

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// Both collections are created here because the callbacks subscribed in OnEnable and the
		// build in Start write into them.
		BannerMap = new Dictionary<string, UITexture>();
		PanelList = new List<MainMenuPanel>();

		PanelListRoot = Helper.FindChild(gameObject, "ItemsRoot");
		Scroller = Helper.FindChildComponent<UIDraggablePanel>(gameObject, "ScrollList");
		ScrollBar = Helper.FindChildComponent<UIScrollBar>(gameObject, "InvisibleScrollBar");
	}

	/// <summary>
	/// Start
	/// </summary>
	private void Start()
	{
		AudioManager.BgmOut(BgmDataIndex.TITLE);

		// タイトル
		AudioManager.BgmOut(BgmDataIndex.TITLE);

		IsStandby = false;
		// Starts at 1 so that Update's timeout and reachability checks run while the related-item
		// list is still being fetched. FetchBanner later resets it to the real count.
		needBannerCount = 1;	// 読み込むバナーの数
		loadingTime = 0.0f;
		bannerTime = BANNER_LIMIT_TIME;

		// With no related items cached, the fetch is requested and FetchBanner runs later through
		// asyncFetchRelatedItemsCallback, which is subscribed in OnEnable. Otherwise the panels
		// are built right away.
		if (TalbetoController.checkRelatedItemListEmpty()) {
			TalbetoController.asyncFetchRelatedItems();
		} else {
			FetchBanner();
		}

		AppManager.HideRestoreButton();
	}

	/// <summary>
	/// OnEnable
	/// </summary>
	private void OnEnable()
	{
		// Each handler added here is removed in OnDisable, so a disabled or destroyed menu no
		// longer receives fetch results, errors or alerts.
		TalbetoController.asyncFetchRelatedItemsCallback += FetchBanner;
		TalbetoController.asyncFetchBannerCallback += OnFetchBanner;
		TalbetoController.errorMessageCallback += OnFetchBannerError;
		TalbetoController.alertMessageCallback += OnAlert;
	}

	/// <summary>
	/// OnDisable
	/// </summary>
	private void OnDisable()
	{
		TalbetoController.asyncFetchRelatedItemsCallback -= FetchBanner;
		TalbetoController.asyncFetchBannerCallback -= OnFetchBanner;
		TalbetoController.errorMessageCallback -= OnFetchBannerError;
		TalbetoController.alertMessageCallback -= OnAlert;
	}

	/// <summary>
	/// Scene OPEN
	/// </summary>
	public override void OpenScene()
	{
		// Opening the scene marks the menu as ready even if banners are still loading. This stops
		// any later rebuild and starts the wait-and-scroll sequence.
		BannerReady();
	}

	/// <summary>
	/// Scene CLOSE
	/// </summary>
	public override void CloseScene()
	{
	}

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
	{
		// Example: if no banner arrives for one second, bannerTime falls below zero and the next
		// frame rebuilds the offline menu. RecreateOfflinePanels ends in BannerReady, so this
		// block then stops running.
		if (needBannerCount > 0 && !IsStandby) {
			if (Application.internetReachability == NetworkReachability.NotReachable
				|| bannerTime < 0.0f
				|| loadingTime >= LOADING_TIME_LIMIT) {
				RecreateOfflinePanels();
			}

			bannerTime -= Time.deltaTime;
			loadingTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Coroutine that requests related items if none are cached. It then polls once per frame until
	/// they arrive or the offline/timeout conditions hold, and calls FetchBanner in either case.
	/// The timers it reads only advance in Update while needBannerCount is above zero and IsStandby
	/// is false.
	/// </summary>
	IEnumerator WorkerInitializePanel()
	{
		if (TalbetoController.checkRelatedItemListEmpty()) {
			TalbetoController.asyncFetchRelatedItems();
		}
		
		while (TalbetoController.checkRelatedItemListEmpty ()) {
			UnityEngine.Debug.Log ("Wait RelatedItem Fetch...");
			
			if (Application.internetReachability == NetworkReachability.NotReachable
				|| bannerTime < 0.0f
				|| loadingTime >= LOADING_TIME_LIMIT) {
				UnityEngine.Debug.Log ("Offline");
				break;
			}
			
			yield return 0;
		}
		
		FetchBanner();
		yield break;
	}

	/// <summary>
	/// 準備完了
	/// </summary>
	private void BannerReady()
	{
		Debug.Log("BannerReady");
		// BannerReady can be reached from OpenScene, FetchBanner, OnFetchBanner and
		// RecreateOfflinePanels. Each call starts another WaitDataReady coroutine.
		IsStandby = true;

		StartCoroutine(WaitDataReady());
	}

	/// <summary>
	/// Polls once per frame until every panel reports IsReady, then scrolls to the stored menu
	/// index. With an empty PanelList the loop ends after a single frame.
	/// </summary>
	private IEnumerator WaitDataReady()
	{
		// 全パネル準備完了を待つ
		bool readyAll = false;
		while (!readyAll) {
			readyAll = true;
			foreach (var panel in PanelList) {
				if (!panel.IsReady) {
					Debug.Log("Wait for panel ready -> "+panel.Info.url);
					readyAll = false;
					break;
				}
			}

			yield return 0;
		}

		StartCoroutine(MoveToTargetAndOpen(DataManager.Volatile.LastSelectMenu));
	}

	/// <summary>
	/// Move and Select
	/// </summary>
	private IEnumerator MoveToTargetAndOpen(int index)
	{
		// Waits one frame before measuring the panel positions.
		yield return 0;

		// 移動比率を求める
		float totalWidth = (PanelList.FindAll(panel => panel.transform.localPosition.y >= 0).Count - 1) * GridWidth + LargePaneWidth;
		float targetPos = index * (float)GridWidth + LargePaneWidth / 2f;
		float targetValue = targetPos / totalWidth;

		// 移動開始
		ScrollBar.value = targetValue;
		yield return 0;

		//移動終わり

		TransactionManager.Hide();
	}

    /// <summary>
    /// バナー画像をインポート
    /// </summary>
    private void FetchBanner()
    {
        // Once the menu is in standby the layout is final, so late related-item callbacks do
        // nothing.
        if (IsStandby) {
            return;
        }

        // Reset before counting, because each banner that has to be downloaded adds one below.
        needBannerCount = 0;
        bool aOfflineFlag = false;

        // オフライン判定
        ArrayList aRelatedList = null;
        // The menu counts as offline when the device has no network or no related items have been
        // fetched. Both cases produce an empty list, which is replaced by the built-in items.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            aRelatedList = new ArrayList(0);
        }
        else if (TalbetoController.checkRelatedItemListEmpty()) {
            aRelatedList = new ArrayList(0);
        }
        else {
            aRelatedList = TalbetoController.getRelatedItem();
        }

        if (aRelatedList.Count == 0) {
            UnityEngine.Debug.LogWarning("CREATE OFFLINE MENU");
            aRelatedList = CreateOfflineItems();
            aOfflineFlag = true;   // テクスチャがIOから読み込みになる
        }

        // Layout state. currentPosX advances by GridWidth per column and validIndex counts
        // columns. flipFlag tracks whether the next landscape banner is the top or bottom of a
        // pair, and targetPos records the X of the item whose position is 0.
        float currentPosX = 0.0f;
		float currentPosY = 0.0f;
		float targetPos = 0.0f;
        int validIndex = 0;
		bool flipFlag = true;
		for (int i = 0; i < aRelatedList.Count; i++) {
			cRelatedItem item = (cRelatedItem)aRelatedList [i];

			//Amazon対策
			if (AppManager.IsAmazonStore) {
				// When AppManager.IsAmazonStore is true, items whose url contains "://Shop" get no
				// panel and take no column.
				if (item.url.IndexOf("://Shop") >= 0) {
					continue;
				}
			}

			GameObject container = Helper.InstantiateWithParent(PanelTemplatePrefab, PanelListRoot);
			UITexture banner = container.GetComponent<UITexture>();
			MainMenuPanel panel = container.GetComponent<MainMenuPanel>();

			bool isAddToPos = true;
			// The panel receives its column index and routes taps to ActionFromUrl.
			panel.Initialize(validIndex, item, ActionFromUrl);
			PanelList.Add(panel);

			if (item.url.IndexOf("://GalaxyTour") >= 0) {
				if (DataManager.IsAllOpen) {
					Debug.Log("All Open");
				}
				else {
					Debug.Log("Not Open");
				}
			}

			// cRelatedItem sizeTypeを適応する。
			if (item.sizeType == 3) {
				Debug.Log("LandscapeBanner: " + item.bannerUrlLandscape);
                banner.height = SmallPaneHeight;

                if(!flipFlag) {
					isAddToPos = false;
				}

				// Integer arithmetic gives (1 * 210) / 2 = 105 for the top slot and -105 for the
				// bottom. A bottom banner does not advance currentPosX, so it shares the column of
				// the banner above it.
				currentPosY = (flipFlag ? 1: -1) * 210 / 2;
				flipFlag = !flipFlag;

				// Keyed by banner path so OnFetchBanner can find the UITexture when the download
				// finishes. The indexer replaces an earlier entry that has the same path.
				this.BannerMap[item.bannerUrlLandscape] = banner;

                if(aOfflineFlag) {       // オフライン時には直接IOから読み込む
                    Texture2D tex = Helper.TextureFromByte(item.bannerUrlLandscape);
                    banner.mainTexture = tex;
                    banner.mainTexture.anisoLevel = 9;
                    // Textures made from built-in data are tracked so OnDestroy can destroy them.
                    // Textures obtained from TalbetoController are not added.
                    textureList.Add(tex);
                }
                else if (TalbetoController.checkBanner(item.bannerUrlLandscape))
                {
					Texture2D tex = TalbetoController.getBannerTexture(item.bannerUrlLandscape);
                    banner.mainTexture = tex;
                    banner.mainTexture.anisoLevel = 9;
                }
                else {
					// The download is started here, and the texture is applied later in
					// OnFetchBanner.
					TalbetoController.asyncFetchBanner(item.bannerUrlLandscape);
					needBannerCount++;
				}
			}
			else {
				Debug.Log("PortraitBanner: " + item.bannerUrlPortrait);
				currentPosY = 0.0f;

				this.BannerMap[item.bannerUrlPortrait] = banner;

                if (aOfflineFlag) {       // オフライン時には直接IOから読み込む
                    Texture2D tex = Helper.TextureFromByte(item.bannerUrlPortrait);
                    banner.mainTexture = tex;
                    banner.mainTexture.anisoLevel = 9;
                    textureList.Add(tex);
                }
                else if (TalbetoController.checkBanner(item.bannerUrlPortrait)) {
					Texture2D tex = TalbetoController.getBannerTexture(item.bannerUrlPortrait);
					banner.mainTexture = tex;
					banner.mainTexture.anisoLevel = 9;
				}
				else {
					TalbetoController.asyncFetchBanner(item.bannerUrlPortrait);
					needBannerCount++;
				}
			}

			// Example: panels are placed after the increment, so the first column sits at X = 310,
			// the second at 620, and so on.
			if (isAddToPos) {
				currentPosX += GridWidth;
                validIndex++;
			}

			if (item.position == 0) {
				targetPos = currentPosX;
				// validIndex was already incremented, so the column just placed is validIndex - 1.
				// The offline items set this to 1, for the GrandPrix panel.
				DataManager.Volatile.LastSelectMenu = validIndex-1;
				Debug.Log("Target index -> "+(validIndex-1));
			}

			Helper.SetPos(container, currentPosX, currentPosY);
		}

		//ターゲットのポイントを左端にもってくる
		foreach (var panel in PanelList) {
			// Shifting every panel by -targetPos moves the target column to X = 0. Offline
			// example: GrandPrix moves from 620 to 0, GalaxyTour to -310 and Credit to 930.
			Helper.AddPosX(panel.gameObject, -targetPos);
		}
		
		// If nothing has to be downloaded, the menu is ready now; otherwise OnFetchBanner finishes
		// the sequence.
		if (aOfflineFlag || (needBannerCount == 0)) {
			BannerReady();
		}
	}

	/// <summary>
	/// バナーが取得できた
	/// </summary>
	private void OnFetchBanner(string bannerUrl)
	{
		if (IsStandby) {
			return;
		}

		// Each arrival restarts the one-second gap timer that Update checks.
		bannerTime = BANNER_LIMIT_TIME;
		Texture2D tex = TalbetoController.getBannerTexture(bannerUrl);

		UITexture uiTexture = null;
		// Only paths registered by FetchBanner are counted; an unknown URL leaves needBannerCount
		// unchanged.
		if (BannerMap.TryGetValue (bannerUrl, out uiTexture)) {
			uiTexture.mainTexture = tex;
			StandbyBannerCount++;

			// When the last pending banner arrives, the total load time is reported in
			// milliseconds and the menu is marked ready. For example, a loadingTime of 2.3456 s
			// gives Mathf.Round(2345.6) = 2346.
			if ((--needBannerCount) == 0) {
				// 終わったら
				ChariGoogleAnalytics.SendMainMenuLoadingTime("MainMenu Success", (long)Mathf.Round(loadingTime * 1000));
				BannerReady();
			}
		}
	}

	/// <summary>
	/// バナーの取得失敗したからオフラインにする
	/// </summary>
	private void OnFetchBannerError(string message)
	{
		// Zeroing the count stops Update's checks. Every branch below rebuilds the offline menu,
		// and the branches differ only in what they log.
		needBannerCount = 0;

		if (message.Contains("ERROR_asyncFetchBanner")) {
			UnityEngine.Debug.LogError("ERROR!! asyncFetchBanner");
			RecreateOfflinePanels();
		}
		else if (message.Contains("asyncFetchRelatedItems")) {
			UnityEngine.Debug.LogError("ERROR!! asyncFetchRelatedItems");
			RecreateOfflinePanels();
		}
		else {
			RecreateOfflinePanels();
			UnityEngine.Debug.LogError(message);
		}
	}

	/// <summary>
	/// ALERT
	/// </summary>
	private void OnAlert(string message)
	{
		// A busy server triggers the offline rebuild only before standby. An alert mentioning
		// asyncFetchRelatedItems always calls RecreateOfflinePanels, which itself returns if
		// standby is set. All other alerts are ignored.
		if (message.Contains("ALERT/ServerTooBusy")) {
			UnityEngine.Debug.LogError("ALERT ServerTooBusy");
			
			if (!IsStandby) {
				RecreateOfflinePanels();
			}
		}
		else if (message.Contains("asyncFetchRelatedItems")) {
			UnityEngine.Debug.LogError("ERROR!! asyncFetchRelatedItems");
			RecreateOfflinePanels();
		}
	}

	/// <summary>
	/// オフラインメニューを構成する
	/// </summary>
	private void RecreateOfflinePanels()
	{
		// Does nothing after standby, so a late error cannot replace panels that are already
		// shown.
		if (IsStandby) {
			return;
		}

		// The analytics label tells a timeout apart from other failures, and the time is sent in
		// whole milliseconds.
		if (loadingTime >= LOADING_TIME_LIMIT) {
			ChariGoogleAnalytics.SendMainMenuLoadingTime("MainMenu Timeout Error And Create Offline Menu", (long)Mathf.Round(loadingTime * 1000));
		}
		else {
			ChariGoogleAnalytics.SendMainMenuLoadingTime("MainMenu Error And Create Offline Menu", (long)Mathf.Round(loadingTime * 1000));
		}

		// Existing panels, including any still waiting for downloads, are destroyed and the map is
		// cleared, so the offline items start from an empty layout.
		foreach(var panel in PanelList) {
			Destroy(panel.gameObject);
		}
		PanelList.Clear();
		BannerMap.Clear();

		ArrayList aRelatedList = CreateOfflineItems();

		float currentPosX = 0.0f;
		float currentPosY = 0.0f;
		float targetPos = 0.0f;
		int validIndex = 0;
		bool flipFlag = true;

        for (int i = 0; i < aRelatedList.Count; i++) {
			cRelatedItem item = (cRelatedItem)aRelatedList [i];

           //Amazon対策
           if (AppManager.IsAmazonStore) {
               if (item.url.IndexOf("://Shop") >= 0) {
                   continue;
               }
           }

			GameObject container = Helper.InstantiateWithParent(PanelTemplatePrefab, PanelListRoot);
			UITexture banner = container.GetComponent<UITexture>();
			MainMenuPanel panel = container.GetComponent<MainMenuPanel>();

			bool isAddToPos = true;
			panel.Initialize(validIndex, item, ActionFromUrl);
			PanelList.Add(panel);

			if (item.sizeType == 3) {
				Debug.Log("LandscapeBanner: " + item.bannerUrlLandscape);
				banner.height = SmallPaneHeight;

				if(!flipFlag) {
					isAddToPos = false;
				}

				currentPosY = (flipFlag ? 1: -1) * 210 / 2;
				flipFlag = !flipFlag;

				// Dictionary.Add throws on a repeated key, and each of the built-in items uses a
				// different texture path.
				this.BannerMap.Add(item.bannerUrlLandscape, banner);

                Texture2D tex = Helper.TextureFromByte(item.bannerUrlLandscape);
                banner.mainTexture = tex;
                banner.mainTexture.anisoLevel = 9;

				textureList.Add(tex);
			}
			else {
				Debug.Log("PortraitBanner: " + item.bannerUrlPortrait);
				currentPosY = 0.0f;

				this.BannerMap.Add(item.bannerUrlPortrait, banner);

                Texture2D tex = Helper.TextureFromByte(item.bannerUrlPortrait);
                banner.mainTexture = tex;
                banner.mainTexture.anisoLevel = 9;

                textureList.Add(tex);
			}

			// Same column and target logic as FetchBanner; the target column is shifted to X = 0
			// below.
			if (isAddToPos) {
				currentPosX += GridWidth;
				validIndex++;
			}

			if (item.position == 0) {
				targetPos = currentPosX;
				DataManager.Volatile.LastSelectMenu = validIndex-1;
				Debug.Log("Target index -> "+(validIndex-1));
			}

			Helper.SetPos(container, currentPosX, currentPosY);
		}

		//ターゲットのポイントを左端にもってくる
		foreach (var panel in PanelList) {
			Helper.AddPosX(panel.gameObject, -targetPos);
		}

		// Always ends in standby, since the built-in textures are available at once.
		BannerReady();
	}

	/// <summary>
	/// パネルが押下されたとき起動するイベント
	/// </summary>
	public void ActionFromUrl(string url)
	{
		string[] actionUrls = url.Split(new string[] { "://" }, StringSplitOptions.None);
		string[] mainUrls = actionUrls [1].Split (new string[]{ "/" }, StringSplitOptions.None);
		string actionScheme = actionUrls [0];

		// Any scheme containing charDX2 is handled in-app, and an unknown mode name falls through
		// the switch and does nothing. Every other url is handed to Application.OpenURL.
		if (actionScheme.Contains ("charDX2")) {
			string mainScheme = mainUrls [0];

			switch (mainScheme) {
			case "GalaxyTour":
				RequestGalaxyTour ();
				break;
			case "GrandPrix":
				RequestGrandPrix ();
				break;
			case "Shop":
				RequestShop ();
				break;
			case "Special":
				RequestSpecial ();
				break;
			case "Stage":
				// int.Parse throws FormatException if the part after "Stage/" is not a number.
				int stageNum = int.Parse (mainUrls [1]);
				RequestStage (stageNum);
				break;
			case "Credit":
				RequestCredit ();
				break;
			}
		} else {
			Debug.Log ("OpenURL-> " + url);
			Application.OpenURL (url);
		}
	}

	/// <summary>
	/// ギャラクシーツアー 要求
	/// </summary>
	private void RequestGalaxyTour()
	{
		// Each mode request sets all five MainGame mode flags, so none is left over from an
		// earlier mode. Here all five are false.
		MainGame.IsAddonStage = false;
		MainGame.IsGrandPrix = false;
		MainGame.IsCrayon = false;
		MainGame.IsRider = false;
		MainGame.IsTatsujin = false;
		AppManager.ShowScene(SceneName.SceneStageSelect.ToString());
	}
    
	/// <summary>
	/// グランプリ 要求
	/// </summary>
	private void RequestGrandPrix()
	{
		// GrandPrix opens directly when a name is saved, and also when the member is not logged
		// in, registered or initialized. Only a fully set-up member without a name is asked for
		// one, through OnNameInput.
		if (IsExistName()) {
			MainGame.IsAddonStage = false;
			MainGame.IsGrandPrix = true;
			MainGame.IsCrayon = false;
			MainGame.IsRider = false;
			MainGame.IsTatsujin = false;
			MainGame.grandPrixTheme = 0;
			AppManager.ShowScene(SceneName.SceneFriendBattle.ToString());
		} else if (!TalbetoController.isLoggedinMember() || !TalbetoController.hasRegistered() || !TalbetoController.hasInitialized()) {
			MainGame.IsAddonStage = false;
			MainGame.IsGrandPrix = true;
			MainGame.IsCrayon = false;
			MainGame.IsRider = false;
			MainGame.IsTatsujin = false;
			MainGame.grandPrixTheme = 0;
			AppManager.ShowScene(SceneName.SceneFriendBattle.ToString());
		} else {
			CommonDialog.CreateInput(
				"登録",
				"名前を入力して下さい。",
				OnNameInput);
		}
	}

	/// <summary>
	/// ネットショップ 要求
	/// </summary>
	private void RequestShop()
	{
		AppManager.ShowScene(SceneName.SceneShop.ToString());
	}

	/// <summary>
	/// ドリフトステージ 要求
	/// </summary>
	private void RequestSpecial()
	{
		MainGame.IsAddonStage = true;
		MainGame.IsGrandPrix = false;
		MainGame.IsCrayon = false;
		MainGame.IsRider = false;
		MainGame.IsTatsujin = false;
		AppManager.ShowScene(SceneName.SceneSpecialStage.ToString());
	}

	/// <summary>
	/// ドリフトステージ 単語指定取得要求
	/// </summary>
	private void RequestStage(int stageId)
	{
		// A purchased stage goes straight to course selection with stageNo set; otherwise a
		// purchase dialog is shown.
		ShopItemInfo shopInfo = DataManager.GetShopItemInfoFromSpecialStageID(stageId);
		if (DataManager.SaveData.StagePurchasedFlagMap[shopInfo.ProductID])
		{
			AudioManager.SeOut(SeDataIndex.SE_KETTEI);

			MainGame.IsAddonStage = true;
			MainGame.IsGrandPrix = false;
			MainGame.IsCrayon = false;
			MainGame.IsRider = false;
			MainGame.IsTatsujin = false;
			MainGame.stageNo = stageId;
			AppManager.ShowScene(SceneName.SceneCourseSelect.ToString());
		} else {
			// The stored text holds literal backslash-n sequences, which are turned into real line
			// breaks for the dialog.
			string priceString = "￥"+shopInfo.Price;
			StagePurchaseDialog.CreateConfirm(
				priceString,
				shopInfo.DisplayName.Replace("\\n", "\n"),
				shopInfo.Distribution.Replace("\\n", "\n"),
				shopInfo.Description.Replace("\\n", "\n"),
				() => {
					// Paid stages go through PurchaseManager only when AppManager.CheckOnline
					// returns true. The handlers are subscribed for each purchase and removed in
					// OnPurchaseComplete or OnPurchaseError. A price of 0 unlocks the stage
					// directly.
					if (shopInfo.Price != 0) {
						// 購入
						if(AppManager.CheckOnline()) {
							StagePurchaseDialog.CloseForefront();
							CommonDialog.CreateNotice("通信中...", false);	// プログレスダイアログ 表示

							PurchaseManager.OnPurchaseComplete += OnPurchaseComplete;
							PurchaseManager.OnPurchaseError += OnPurchaseError;
							
							PurchaseManager.Purchase(shopInfo.ProductID);
						}
					} else {
						// 開放
						OnPurchaseComplete(shopInfo.ProductID, DateTime.Now);
						StagePurchaseDialog.CloseForefront();
					}
				});
		}
	}
    
	/// <summary>
	/// クレジット 要求
	/// </summary>
	private void RequestCredit()
	{
		AppManager.ShowScene(SceneName.SceneCredit.ToString());
	}
    
    /// <summary>
    /// 購入成功
    /// </summary>
    private void OnPurchaseComplete(string productId, DateTime purchaseTime)
	{
		// The flag is saved before the handlers are removed and the progress dialog is closed.
		// Stage panels then refresh their status to show the unlock.
		DataManager.SaveData.StagePurchasedFlagMap[productId] = true;
		DataManager.Save();
		

		PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
		PurchaseManager.OnPurchaseError -= OnPurchaseError;
		CommonDialog.CloseForefront();	// 通信中... 削除
        
		foreach (var panel in PanelList) {
			if (panel.Type == MainMenuPanel.ActionType.Stage) {
				panel.UpdateStatus();
			}
		}
	}
    
    /// <summary>
    /// 購入失敗
    /// </summary>
    private void OnPurchaseError()
	{
		// Removing both handlers keeps them from piling up when the player tries another purchase.
		PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
		PurchaseManager.OnPurchaseError -= OnPurchaseError;
		CommonDialog.CloseForefront();	// 通信中... 削除
	}

	/// <summary>
	/// 名前登録
	/// </summary>
	private string _inputUserName = string.Empty;
	/// <summary>
	/// A saved UserName of length 0 means no name has been registered.
	/// </summary>
	private bool IsExistName()
	{
		// 名前が設定されてなかったら入力要求
		if (DataManager.SaveData.UserName.Length == 0) {
			return false;
		} else {
			return true;
		}
	}
	/// <summary>
	/// Rejects empty names and names that NgWords.CheckNg flags, and refuses when the member is not
	/// logged in, registered and initialized. Otherwise it shows a progress dialog and sends the
	/// name. The name is saved locally only in OnRegisterdDisplayName, after the server accepts it.
	/// </summary>
	private void OnNameInput(string inputValue)
	{
		if (inputValue.Length <= 0) {
			CommonDialog.CreateConfirm(
				"ＯＫ",
				"名前を入力して下さい。\nGRAND PRIXで遊ぶには\nユーザー名の登録が必要です。",
				null);
		}
		else if (NgWords.CheckNg(inputValue)) {
			CommonDialog.CreateConfirm(
				"ＯＫ",
				"不適切な単語が含まれています。",
				null);
		}
		else if (!TalbetoController.isLoggedinMember() || !TalbetoController.hasRegistered() || !TalbetoController.hasInitialized()) {
			CommonDialog.CreateConfirm(
				"ＯＫ",
				"ゲームの登録に失敗したようです。 \n電波の状態を確認し、\nアプリを再起動してお試しください。",
				null);
		}
		else {
			// Held here until the server answers, because the success callback receives no
			// arguments.
			_inputUserName = inputValue;
			
			CommonDialog.CloseForefront();	// ダイアログを消す
			CommonDialog.CreateNotice("通信中...", false);	// プログレスダイアログ 表示

			// WebAPIにリクエスト
			if (TalbetoController.isLoggedinMember()) {
				TalbetoController.asyncUpdateDisplayName (inputValue);
				TalbetoController.asyncUpdateDisplayNameCallback += OnRegisterdDisplayName;
				TalbetoController.asyncUpdateDisplayNameErrorCallback += OnRegisterdDisplayNameError;
			}
		}
	}

	/// <summary>
	/// Unsubscribes both handlers, saves the held name, then enters GrandPrix with the same flags
	/// that RequestGrandPrix sets.
	/// </summary>
	private void OnRegisterdDisplayName()
	{
		TalbetoController.asyncUpdateDisplayNameCallback -= OnRegisterdDisplayName;
		TalbetoController.asyncUpdateDisplayNameErrorCallback -= OnRegisterdDisplayNameError;
		CommonDialog.CloseForefront();                  // プログレスダイアログ削除

		DataManager.SaveData.UserName = _inputUserName;
		Debug.Log("UserName: " + DataManager.SaveData.UserName);
		DataManager.Save();

		MainGame.IsAddonStage = false;
		MainGame.IsGrandPrix = true;
		MainGame.IsCrayon = false;
		MainGame.IsRider = false;
		MainGame.IsTatsujin = false;
		MainGame.grandPrixTheme = 0;
		AppManager.ShowScene(SceneName.SceneFriendBattle.ToString());
	}

	/// <summary>
	/// Both handlers are removed here too, so a retry subscribes a fresh pair.
	/// </summary>
	private void OnRegisterdDisplayNameError()
	{
		TalbetoController.asyncUpdateDisplayNameCallback -= OnRegisterdDisplayName;
		TalbetoController.asyncUpdateDisplayNameErrorCallback -= OnRegisterdDisplayNameError;
		CommonDialog.CloseForefront();                  // プログレスダイアログ削除

		CommonDialog.CreateConfirm(
			"ＯＫ",
			"通信エラーで登録できませんでした。\n通信が良い状態で再度お試しください。",
			null);
	}

	private bool IsAppContainsBanner(string url)
	{
		if (url.Contains("charDX2") && !url.Contains("://Stage")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches by substring in the order shown, so the first match wins. Any url matching none of
	/// them, stage urls included, gets the Credit texture path.
	/// </summary>
	private string getOfflineBannerURL(string url)
	{
		if (url.Contains("GalaxyTour")) {
			return "Texture/MainMenu/ModeSelectGalaxyTour";
		}
		if (url.Contains("GrandPrix")) {
			return "Texture/MainMenu/ModeSelectGrandPrix";
		}
		if (url.Contains("Special")) {
			return "Texture/MainMenu/ModeSelectSpecialStage";
		}
		if (url.Contains("Shop")) {
			return "Texture/MainMenu/ModeSelectItemShop";
		}
		return "Texture/MainMenu/ModeSelectCredit";
	}

	/// <summary>
	/// プレハブ生成
	/// </summary>
	private ArrayList CreateOfflineItems()
	{
		// Built-in menu of five portrait-size items (sizeType 2), with in-app urls and one texture
		// path used for both orientations. GrandPrix has position 0, so the layout code centres on
		// it and stores index 1.
		cRelatedItem item;

		item = new cRelatedItem();
		item.index = 0;
		item.position = -1;
		item.sizeType = 2;
		item.bannerUrlPortrait = "Texture/MainMenu/ModeSelectGalaxyTour";
		item.bannerUrlLandscape = "Texture/MainMenu/ModeSelectGalaxyTour";
		item.showUntil = "2000/01/01 00:00:00";
		item.showAsNewUntil = "2000/01/01 00:00:00";
		item.url = "charDX2://GalaxyTour";

		cRelatedItem item2;
		item2 = new cRelatedItem();
		item2.index = 1;
		item2.position = 0;
		item2.sizeType = 2;
		item2.bannerUrlPortrait = "Texture/MainMenu/ModeSelectGrandPrix";
		item2.bannerUrlLandscape = "Texture/MainMenu/ModeSelectGrandPrix";
		item2.showUntil = "2000/01/01 00:00:00";
		item2.showAsNewUntil = "2000/01/01 00:00:00";
		item2.url = "charDX2://GrandPrix";

		cRelatedItem item3;
		item3 = new cRelatedItem();
		item3.index = 2;
		item3.position = 1;
		item3.sizeType = 2;
		item3.bannerUrlPortrait = "Texture/MainMenu/ModeSelectSpecialStage";
		item3.bannerUrlLandscape = "Texture/MainMenu/ModeSelectSpecialStage";
		item3.showUntil = "2000/01/01 00:00:00";
		item3.showAsNewUntil = "2000/01/01 00:00:00";
		item3.url = "charDX2://Special";

		cRelatedItem item4;
		item4 = new cRelatedItem();
		item4.index = 3;
		item4.position = 2;
		item4.sizeType = 2;
		item4.bannerUrlPortrait = "Texture/MainMenu/ModeSelectItemShop";
		item4.bannerUrlLandscape = "Texture/MainMenu/ModeSelectItemShop";
		item4.showUntil = "2000/01/01 00:00:00";
		item4.showAsNewUntil = "2000/01/01 00:00:00";
		item4.url = "charDX2://Shop";

		cRelatedItem item5;
		item5 = new cRelatedItem();
		item5.index = 4;
		item5.position = 3;
		item5.sizeType = 2;
		item5.bannerUrlPortrait = "Texture/MainMenu/ModeSelectCredit";
		item5.bannerUrlLandscape = "Texture/MainMenu/ModeSelectCredit";
		item5.showUntil = "2000/01/01 00:00:00";
		item5.showAsNewUntil = "2000/01/01 00:00:00";
		item5.url = "charDX2://Credit";

		ArrayList list = new ArrayList();
		list.Add(item);
		list.Add(item2);
		list.Add(item3);
		list.Add(item4);
		list.Add(item5);
		return list;
	}

	/// <summary>
	/// Builds four items that mix portrait and landscape sizes and use numeric banner paths. Two
	/// items have position 0, so the later one sets the target.
	/// </summary>
	private ArrayList CreateDummyItems()
    {
        cRelatedItem item;

        item = new cRelatedItem();
		item.index = 0;
		item.position = -1;
        item.sizeType = 2;
        item.bannerUrlPortrait = "1";
        item.bannerUrlLandscape = "1";
        item.url = "http://www.youtube.com/watch?v=Y9fAi3rj4zU";

        cRelatedItem item2;
        item2 = new cRelatedItem();
		item2.index = 1;
		item2.position = 0;
		item2.sizeType = 3;
		item2.bannerUrlPortrait = "2";
		item2.bannerUrlLandscape = "2";
		item2.url = "http://www.youtube.com/watch?v=Y9fAi3rj4zU";

		cRelatedItem item3;
		item3 = new cRelatedItem();
		item3.index = 2;
		item3.position = 0;
		item3.sizeType = 3;
		item3.bannerUrlPortrait = "3";
		item3.bannerUrlLandscape = "3";
		item3.url = "http://www.youtube.com/watch?v=Y9fAi3rj4zU";

		cRelatedItem item4;
		item4 = new cRelatedItem();
		item4.index = 3;
		item4.position = 1;
		item4.sizeType = 2;
		item4.bannerUrlPortrait = "4";
		item4.bannerUrlLandscape = "4";
		item4.url = "charDX2://Stage/101";

		ArrayList list = new ArrayList();
		list.Add(item);
		list.Add(item2);
		list.Add(item3);
		list.Add(item4);
		return list;
    }

    /// <summary>
    /// Textures that Helper.TextureFromByte creates in this scene; OnDestroy destroys them.
    /// </summary>
    private List<Texture2D> textureList = new List<Texture2D>();
    private void OnDestroy()
    {
        foreach(var texture in textureList) {
            // A UnityException from one texture is logged, and the loop goes on to the next
            // texture.
            try {
                GameObject.Destroy(texture);
            }
            catch (UnityException e){
                UnityEngine.Debug.LogWarning(e);
            }
        }

        textureList.Clear();
    }
}
