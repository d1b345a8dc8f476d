/*
 * Builds and lays out the course-selection panels for the stage in MainGame.stageNo. Awake creates
 * a fixed pool of empty parents, each holding one instantiated CourseSelectPanel. OpenScene moves
 * that pool under the static root or the scrollable list root, depending on the course count, and
 * places the parents in an alternating upper/lower zigzag. It then hides everything and queues two
 * workers on WorkerMng, which Update drives every frame. One worker loads the stage's UI pack to
 * set the header and locked sprite, initialises and reveals the panels, and scrolls to the last
 * played course. The other attaches friend progress icons to the panels once friend data arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// コース選択画面のシーンコンポーネント
/// </summary>
public class SceneCourseSelect : AbstractSceneBase
{
	/// <summary>
	/// Names of child objects that Awake looks up under this scene's object.
	/// </summary>
	private const string ScrollerObjectName = "ScrollListPanel";
	private const string StaticRootObjectName = "StaticItemsRoot";
	private const string ListRootObjectName = "ItemsRoot";
	
	// ************************************************************************
	// consts
	// ************************************************************************
	/// <summary>
	/// 最後のステージが2列表示になるまでのコース数
	/// </summary>
	private const int ListMax = 10;
	
	/// <summary>
	/// ボタン間の横幅
	/// </summary>
	private const float DinamicListSpaceWidth = 136f;
	
	/// <summary>
	/// 横幅を切り替えた時の、一つあたりのコース選択パーツの間幅
	/// </summary>
	public const float ListPosUpperY = 86f;
	/// <summary>
	/// Alternating Y rows and the X step used by OpenScene's zigzag layout; ListSpaceX also feeds
	/// TotalWidth and the scroll target.
	/// </summary>
	public const float ListPosLowerY = -86f;
	public const float ListSpaceX = 136f;
	/// <summary>
	/// X of the first course; with a 136 step the first five courses sit at -272, -136, 0, 136 and
	/// 272.
	/// </summary>
	private const float ListBeginX = -272;
	
	/// <summary>
	/// 5個の静的コース選択パーツの座標ﾘｽﾄ
	/// </summary>	
	private static readonly Vector2[] StaticPosList = new Vector2[5];
	
	// ************************************************************************
	// exported to inspector
	// ************************************************************************
	[SerializeField]
	private GameObject _itemSourcePrefab;
	
	private GameObject ItemSourcePrefab
	{
		get { return this._itemSourcePrefab; }
	}
	
	// ************************************************************************
	// private propaties
	// ************************************************************************
	private GameObject StaticRoot { get; set; }
	private GameObject ListRoot { get; set; }
	
	private UITexture HeaderTitleTexture { get; set; }
	
	/// <summary>
	/// Pool of per-course parent objects; index i holds the panel whose ItemId is i, and these
	/// parents, not the panels, are what get re-rooted, positioned and shown or hidden.
	/// </summary>
	private List<GameObject> EmptyParentList { get; set; }
	private List<CourseSelectPanel> PanelList { get; set; }

	private UIDraggablePanel Scroller { get; set; }
	private UIScrollBar ScrollBar { get; set; }
	
	/// <summary>
	/// Asset map from the stage's UI pack; it stays null until the AppendUILoader callback in
	/// WorkerGetServerResources sets it.
	/// </summary>
	private Dictionary<string,Object> UIPack { get; set; }
	private TextAsset LockedSpriteSource { get; set; }
	
	/// <summary>
	/// Friend icons keyed by 1-based course number, filled by WorkerFriendProgressWait.
	/// </summary>
	private Dictionary<int, FriendProgressIconList> FriendIconList { get; set; }
	
	private WorkerManager WorkerMng { get; set; }
	
	/// <summary>
	/// Width of the whole course strip, used as the denominator of the scroll bar value.
	/// </summary>
	private float TotalWidth { get; set; }

	protected Rect ScreenRect { get; set; }

	/// <summary>
	/// Texture decoded from the header bytes; it is unloaded before being replaced and destroyed in
	/// OnDestroy.
	/// </summary>
	private Texture2D stageHeaderImage;
	
	// ************************************************************************
	// MonoBehaviour methods
	// ************************************************************************
	
	/// <summary>
	/// 静的コース選択パーツの座標を初期化する
	/// </summary>
	private void InitConstArray()
	{
		StaticPosList [0] = new Vector2 (-136f,  68f);
		StaticPosList [1] = new Vector2 (   0f,  68f);
		StaticPosList [2] = new Vector2 ( 136f,  68f);
		StaticPosList [3] = new Vector2 ( -68f, -68f);
		StaticPosList [4] = new Vector2 (  68f, -68f);
	}
	
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		this.UIPack = null;
		this.EmptyParentList = new List<GameObject>();
		this.PanelList = new List<CourseSelectPanel>();
		this.InitConstArray();
		this.StaticRoot = Helper.FindChild (this.gameObject, StaticRootObjectName, true);
		this.ListRoot = Helper.FindChild (this.gameObject, ListRootObjectName, true);
		this.Scroller = Helper.FindChildComponent<UIDraggablePanel> (this.gameObject, ScrollerObjectName, true);
		this.HeaderTitleTexture = Helper.FindChildComponent<UITexture>(this.gameObject, "HeaderTitleTexture", true);
		this.ScrollBar = Helper.FindChildComponent<UIScrollBar> (this.gameObject, "InvisibleScrollBar", true);
		
		// Builds the pool of ListMax parents and panels once; nothing else adds to PanelList or
		// EmptyParentList, so stages with more courses than this have no extra panels.
		for (int i = 0; i < ListMax; i++)
		{
			// Each panel sits under its own empty parent, and OpenScene moves and positions these
			// parents rather than the panels themselves.
			GameObject empty = new GameObject("item" + (i + 1));
			Helper.SetParent(empty, this.ListRoot, true);
			EmptyParentList.Add(empty);
			
			GameObject itemInstance = Helper.InstantiateWithParent(this.ItemSourcePrefab, empty, true);
			
			CourseSelectPanel comp = itemInstance.GetComponent<CourseSelectPanel>();
			// ItemId is zero-based, so panel i shows course i + 1; WorkerGetServerResources
			// compares it with StageMax to skip unused panels.
			comp.ItemId = i;
			// OpenScene finds UIDragPanelContents under each parent by this name, so the drag
			// hookup depends on it.
			comp.name = "CourseButtonPane";
			this.PanelList.Add(comp);
		}
		
		this.WorkerMng = new WorkerManager();
	}
	
	/// <summary>
	/// Start
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		// Waits for the database because OpenScene reads stage info from DataManager.
		while (!DataManager.IsReadyDatabase)
		{
			yield return 0;
		}
		
		// Screen area inset by a 16-pixel margin on every side.
		this.ScreenRect = new Rect (16f, 16f, (float)UnityEngine.Screen.width -32, (float)Screen.height -32);
		this.OpenScene();
		
		AudioManager.BgmOut(BgmDataIndex.TITLE, 0);
	}
	
	/// <summary>
	///　OpenScene
	/// </summary>
	public override void OpenScene()
	{
		int courseCount = SceneCourseSelect.GetStageCourceCount(MainGame.stageNo);
		// Five or fewer courses go to the static root; GetStageCourceCount returns 5 when the
		// database is not ready, which also selects this branch. More courses go to the draggable
		// list.
		if (SceneCourseSelect.StaticPosList.Length >= courseCount)
		{
			foreach (GameObject emptyParent in this.EmptyParentList)
			{
				Helper.SetParent(emptyParent, this.StaticRoot, true);
			}
			
			this.ListRoot.SetActive(false);
			this.StaticRoot.SetActive(true);
		}
		else
		{
			foreach (GameObject emptyParent in this.EmptyParentList)
			{
				Helper.SetParent(emptyParent, this.ListRoot, true);
				// Links each panel's drag contents to the scroller so that dragging a panel
				// scrolls the list.
				Helper.FindChildComponent<UIDragPanelContents> (emptyParent, "CourseButtonPane", true).draggablePanel = Scroller;
			}
			
			this.ListRoot.SetActive(true);
			this.StaticRoot.SetActive(false);
		}
		
		int totalCourceCount = DataManager.GetStageInfo(MainGame.stageNo).StageMax;
		float basePanelWidth = 208f;
		// Strip width is the spacing from the first to the last course plus one panel width; for
		// StageMax 10 this is 9 * 136 + 208 = 1432.
		this.TotalWidth = (totalCourceCount-1) * ListSpaceX + basePanelWidth;
		
		bool isUpper = true;
		float ListIndexPositionX = ListBeginX;
		
		// Zigzag: even indices go to the upper row and odd indices to the lower row, each one
		// ListSpaceX further right.
		for (int i = 0; i < courseCount; i++)
		{
			Helper.SetPos(this.EmptyParentList[i], ListIndexPositionX, isUpper ? SceneCourseSelect.ListPosUpperY : SceneCourseSelect.ListPosLowerY);
			ListIndexPositionX += SceneCourseSelect.ListSpaceX;
			isUpper = !isUpper;
		}

		for (int i = 0; i < this.EmptyParentList.Count; i++)
		{
			this.EmptyParentList[i].SetActive(i < courseCount);
		}
		
		// ちゃり前進ｱﾆﾒｰｼｮﾝを壊した時の残骸
		if (FriendIconList != null)
		{
			foreach (KeyValuePair<int, FriendProgressIconList> item in FriendIconList)
			{
				foreach (FriendProgressIcon prog in item.Value.List)
				{
					Object.Destroy(prog.gameObject);
				}
			}
		}
		
		// All parents and the header stay hidden until WorkerGetServerResources has loaded the UI
		// pack and re-activates the first StageMax parents.
		foreach (var item in EmptyParentList)
		{
			item.SetActive(false);
		}
		HeaderTitleTexture.gameObject.SetActive(false);
		
		this.WorkerMng.AddWorker(this.WorkerGetServerResources());
		this.WorkerMng.AddWorker(this.WorkerFriendProgressWait());
		
	}
	
	/// <summary>
	/// 画面を閉じる処理
	/// </summary>
	public override void CloseScene()
	{
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Updateメソッド
	/// </summary>
	private void Update()
	{
		this.WorkerMng.Update();
	}
	
	/// <summary>
	/// サーバーからAssetBundle等々を取ってきて反映するワーカー
	/// </summary>
	/// <returns>WorkerのEnumerator</returns>
	private IEnumerator WorkerGetServerResources()
	{
		StageInfo stageInfo = DataManager.GetStageInfo(MainGame.stageNo);
		UIPackInfo uiInfo = DataManager.GetUIPackInfo(stageInfo.UIID);
		
		bool wait = true;
		
		// Loading completes through the callback; the loop below polls the captured flag once per
		// frame until the callback fires.
		AppendUILoader.Load(uiInfo.Name, uiInfo.Version, delegate(Dictionary<string, Object> map) {
			this.UIPack = map;
			wait = false;
		}, null);
		
		while (wait)
		{
			yield return 0;
		}
		
		string lockedName = "MainMenuItemStage" + stageInfo.ThumbName +  "Locked";
		Object lockedObject;
		// UIPack can be null, so both lookups are guarded; a missing entry leaves
		// LockedSpriteSource or the header as it was.
		if (this.UIPack != null && this.UIPack.TryGetValue(lockedName, out lockedObject))
		{
			this.LockedSpriteSource = lockedObject as TextAsset;
		}
		
		string titleName = "Title" + stageInfo.TitleName;
		Debug.Log("headerName = \"" + titleName + "\", UIPack = " + UIPack);
		Object headerObject;
		if (this.UIPack != null && this.UIPack.TryGetValue(titleName, out headerObject))
		{
			if (stageHeaderImage != null)
			{
				Resources.UnloadAsset(stageHeaderImage);
				stageHeaderImage = null;
			}

			Debug.Log("trace 1.");

			// Header bytes are decoded into an ARGB32 texture, and CorrectDimensions then sizes
			// the widget to match it.
			this.stageHeaderImage = Helper.TextureFromByte(headerObject as TextAsset, TextureFormat.ARGB32, false);
			this.HeaderTitleTexture.mainTexture = stageHeaderImage;
			NGUIHelper.CorrectDimensions(this.HeaderTitleTexture);
		}
		
		foreach (CourseSelectPanel panel in this.PanelList)
		{
			// Panels beyond the stage's course count are left uninitialised.
			if (panel.ItemId >= stageInfo.StageMax)
			{
				continue;
			}
			
			panel.Init(this.LockedSpriteSource);
		}
		
		for (int i = 0; i < this.EmptyParentList.Count; i++)
		{
			this.EmptyParentList[i].SetActive(i < stageInfo.StageMax);
		}
		HeaderTitleTexture.gameObject.SetActive(true);
		yield return 0;
		
		// Saved course numbers are 1-based, and 104 is half the 208 panel width. For example, last
		// course 3 gives index 2 and targetPos 2 * 136 + 104 = 376; with TotalWidth 1432 the
		// scroll bar value is about 0.263.
		int index = DataManager.SaveData.GetLastPlayCourse(MainGame.stageNo) - 1;
		float targetPos = index * ListSpaceX + 104;
		float targetValue = targetPos / this.TotalWidth;
		this.ScrollBar.value = targetValue;
		
		// The transition overlay is hidden only after the panels and header are shown.
		TransactionManager.Hide();
		yield return 0;
	}
	
	/// <summary>
	/// フレンドプログレスの表示ワーカー
	/// </summary>
	/// <returns>WorkerのEnumerator</returns>
	private IEnumerator WorkerFriendProgressWait()
	{
		// Polls once per frame; while FriendsProgress stays empty, no icons are placed.
		while ( AppTalbetoManager.FriendsProgress.Count == 0 )
		{
			yield return null;
		}
		
		this.FriendIconList = FriendProgressIcon.CreateListForCourse(MainGame.stageNo, AppTalbetoManager.FriendsProgress);
		int courseCount = GetStageCourceCount(MainGame.stageNo);
		
		for (int course = 1; course <= courseCount; course++)
		{
			FriendProgressIconList iconList;
			
			if (this.FriendIconList.TryGetValue(course, out iconList))
			{
				// Even courses use panel index course - 1, which is odd and therefore in
				// OpenScene's lower row. Their icons go to y -113 and are flipped; odd courses get
				// y +113.
				bool isUpper = course % 2 == 0;
				// Icons are centred on the panel, 58 apart; three icons start at -58 and land at
				// -58, 0 and 58.
				float ipx = (iconList.List.Count-1) * -29f;
				float ipy = 113f * (isUpper ? -1 : 1);
				
				foreach (FriendProgressIcon item in iconList.List)
				{
					// Each icon is parented to its course's panel so it moves with that panel.
					Helper.SetParent(item.gameObject, this.PanelList[course - 1].gameObject, true);
					Helper.SetPos(item.gameObject, ipx, ipy);
					item.Reverse(isUpper);
					ipx += 58f;
				}
			}
		}
	}
	
	/// <summary>
	/// OnGUI
	/// </summary>
	private void OnGUI()
	{
	}

	// ************************************************************************
	// private static methods
	// ************************************************************************
	
	/// <summary>
	/// ステージのコース数を取得する。データベース未準備時は5
	/// </summary>
	/// <param name="stageNo">Stage No.</param>
	/// <returns>選択パーツの数</returns>
	private static int GetStageCourceCount(int stageNo)
	{
		// Falls back to 5 courses when the database is not ready.
		if (!DataManager.IsReadyDatabase)
		{
			Debug.LogWarning("ERROR SceneCourseSelect.GetStageCourseCount() : Database is not ready.");
			return 5;
		}
		
		return DataManager.GetStageInfo(stageNo).StageMax;
	}
	
	/// <summary>
	/// OnDestroy
	/// </summary>
	void OnDestroy()
	{
		// Destroys the texture created by Helper.TextureFromByte.
		if (this.stageHeaderImage != null)
		{
			Destroy (this.stageHeaderImage);
			this.stageHeaderImage = null;
		}
	}
}
