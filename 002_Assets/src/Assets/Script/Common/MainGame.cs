/*
 * Runs one play of a side-scrolling course as a Unity component. Start launches a coroutine that
 * may show a help screen while theme and course packs load, then MainGameInit2 builds the
 * StageData, the player ChariVehicle and the sprites attached to it. Update does nothing until
 * IsInitialze clears. It then runs the start countdown (mStartSequence), reads touches, steps the
 * stage, player and rivals with a fixed timestep, and handles camera follow, miss and goal.
 * addWall streams course geometry and mechanics ahead of the camera and destroys them behind it.
 * Static flags such as IsGrandPrix, IsRider, IsCrayon and stageNo choose the mode and must be set
 * before the scene starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Binding;

public class MainGame : MonoBehaviour {

	public Camera thisCamera;
	public Camera resultCamera;
	public Material chariMaterial;
	public GameObject prefabChari;
	public GameObject[] prefabWall;
	public GameObject[] prefabWallTop;
	public GameObject prefabMecha;
	public GameObject[] prefabPartsSet;
	public GameObject[] prefabEffect;
	public GameObject prefabDebug;
	public GameObject prefabText;
	
	public GameObject bgAnimeObj;
	private BgAnimation bgAnime;
	private GameObject debugDialog;

	/// <summary>
	/// Half extents of the view in world units. MainGameInit2 overwrites the first two from the
	/// camera: an orthographic size of 800 gives HALF_WIDTH = 800*16/9 + 40 = 1422 + 40 = 1462.
	/// HALF_WIDTH_ADD is the look-ahead to the right, recomputed by updateDisplay.
	/// </summary>
	public int HALF_HEIGHT = 800;
	public int HALF_WIDTH = 1462;
	public int HALF_WIDTH_ADD = 1995;
	
	private Color COL_ALPHA = new Color(1.0f, 1.0f, 1.0f, 0.9f);
	private Vector3 mCameraPos = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 mChariAngle = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Depth values for the rider sprite (1.00), the separated player figure (0.99) and the swamp
	/// overlay (0.95), so these three always sort against each other the same way.
	/// </summary>
	private Vector3 mChariPos = new Vector3(0.0f, 0.0f, 1.00f);
	private Vector3 mChariPlayerPos = new Vector3(0.0f, 0.0f, 0.99f);
	private Vector3 mChariSwampPos = new Vector3(0.0f, 0.0f, 0.95f);
	private Color FrogColor = new Color(0f, 1f, 0f, 1f);
	private Color FrogColorY = new Color(1f, 0f, 0f, 1f);
	private Color ControlColor = new Color(1f, 1f, 1f, 0.5f);
	private Color Gray = new Color(0.8f, 0.8f, 0.8f, 1f);
	private PlayDataStack m_playingData = new PlayDataStack();

	/// <summary>
	/// Size of the rival pool. The AddRival overloads take the first usable slot; when every slot
	/// is busy the call creates nothing.
	/// </summary>
	private const int MAX_RIVALS = 32;
	private int courseIndex1, courseIndex2, courseIndex3, courseIndex4;
	private int mechanicsIndex;

	/// <summary>
	/// Static, so the menu scene sets these before this scene starts. Both count from 1 and are
	/// used as given for data lookups and the start banner text.
	/// </summary>
	public static int stageNo = 4;		// 1 START
	public static int courseNo = 5;		// 1 START
	
	public static bool IsAddonStage = false;
	public static bool IsRider = false;
	public static bool IsCrayon = false;
	public static bool IsTatsujin = false;	//not used.
	
	public static bool IsMiku = false;

	public static int thisTheme = 0;
	public static string DecoName = "";
	
	public static int grandPrixTheme = 0;
	public static bool IsGrandPrixNormal = true;
	public static bool IsGrandPrix = false;
	public static int grandPrixTableNo = 0;
	/// <summary>
	/// Theme pack resolved by MainGameInit; MainGameInit2 reads it for the theme name and atlas
	/// setup.
	/// </summary>
	public static PackedTheme thisPack;

	/// <summary>
	/// Static, so it survives scene reloads. It records which rider texture is currently in
	/// chariMaterial: -1 none, 0 the default sheet, 1 the IsCrayon sheet, 2 the theme-17 sheet. It
	/// is reset to -1 when the material has lost its texture, which forces a reload.
	/// </summary>
	private static bool atFirst = true;
	private static int loadedChari = -1;

	// for addon
	public static TextAsset thisStageHeaderSrc;		// 自分のコースのStage表示文字列を用のデータ
	public static TextAsset thisCourseData;			// 自分の入っているコース
	// Grand Prix
	private GrandPrix mGrandPrix;
	
	/// <summary>
	/// Debug hook: while set, the next Update either appends a course or copies ParameterDebug
	/// tuning values into the vehicle and stage, then clears it.
	/// </summary>
	private bool updateParam = false;

	// get mid-screen focus
	private int bottomY;
	private int joyPadX;
	private int joyNow;
	private Vector3 mJoypadPos;
	private UICamera _nGUICamera;

	/// <summary>
	/// Frames left in the current zoom. updateDisplay divides the remaining distance by this, so it
	/// must reach 0 exactly when nowDisplay reaches endDisplay.
	/// </summary>
	private int remainFrame; // ズーム用フレーム数
	/// <summary>
	/// Orthographic size captured once in Start. Every zoom is computed relative to it, never
	/// relative to the current size.
	/// </summary>
	private float thisOrthographicSize;
	
	private int missSequence = 0;
	/// <summary>
	/// Static, so it alternates between the two help pages across successive plays.
	/// </summary>
	private static int helpIndex = 0;
	/// <summary>
	/// Decremented every Update, even during loading, so the help screen stays up for at least 60
	/// frames or for the whole load, whichever is longer.
	/// </summary>
	private int helpScreenTimer = 0;
	private int goalCameraCounter = 0;
	private bool helpScreenDisp = false;

	#region Gacha
	private bool IsGacha;
	private int gachaCount = 0;
	private int[] GACHA = new int[]{ 200,0,0,0,200,0,-1,-1,-1,180, 36,300,164,300,-1}; // アイテム出現率 [80]
	#endregion

	/// <summary>
	/// While feverTime is positive, AddMoney counts each gain twice and bgAnime and stage receive
	/// the fever state; it drops by one per Update frame.
	/// </summary>
	private static int feverGauge;
	private int feverTime;
	private int money;
	private int gacha;
	
	public int editNo = 0;
	/// <summary>
	/// Cursor into the chosen Grand Prix table. addCourse advances it modulo the table length, so
	/// segments repeat in table order.
	/// </summary>
	private int randomPtr = 0;

	#region POSITION
	// get mid-screen focus
	public int WATER_LAYER = 12;
	public float cameraX;
	public float cameraY;
	/// <summary>
	/// The camera is drawn at cameraY - m_cameraOffsetY, so -350 puts it 350 units above the
	/// tracked height. After m_cameraOffsetFrame (300) frames, the offset rises by 1 per frame
	/// until it reaches -200, which takes 150 more frames.
	/// </summary>
	private float m_cameraOffsetY = 0f;
	private float m_cameraOffsetFrame = 0f;
	private GameObject jump3obj;
	private int jetCounter = 0;
	#endregion
	#region PLAYER VEHICLE
	private ChariVehicle myChari = null;
	private int jumpButton;
	private int jumpLevel;
	private GameObject myChariObj;		//自転車本体
	private GameObject myChariJet;		//自転車Jet
	private GameObject myChariInfo;		//パワーアップ時文字
	private GameObject myChariWater;	//水中エフェクト
	private int myRuns;
	private GameObject PauseButton = null;
	private GameObject myChariPlayerObj;
	#endregion
	#region RIVALS
	private int rivalCount = 0;
	/// <summary>
	/// Parallel arrays. A slot is in use when rivalObj[i] is not null; an inactive object with a
	/// missed vehicle can be reused by the positioned AddRival overloads.
	/// </summary>
	private ChariVehicle[] rivals = new ChariVehicle[MAX_RIVALS];
	private GameObject[] rivalObj = new GameObject[MAX_RIVALS];
	#endregion
	#region SYSTEM
	private float oldTime;
	private bool profileFlag = false;
	private string frame = "";
	private float[] profileTime = new float[16];
	#endregion
	#region VIRUS
	private float gameTime;
	#endregion
	#region EFFECTS
	private StageData stage;
	private GameObject myChariEffect1;
	private GameObject myChariEffect2;
	private GameObject myChariEffect3;
	
	private GameObject myChariInfoX;
	private GameObject myChariHenshin1;
	private GameObject myChariHenshin2;
	private GameObject myChariHenshin3;
	
	private GameObject myHenshinBase;
	private GameObject myHenshinParts1;
	private GameObject myHenshinParts2;
	private GameObject myHenshinParts3;
	private GameObject myHenshinParts4;
	
	/// <summary>
	/// True from Start until MainGameInit2 has built every object. Update returns early while it is
	/// set, because myChari, stage and the sprites do not exist yet.
	/// </summary>
	private bool IsInitialze = true;
	#endregion
	#region DIALOG
	private GameObject resultDialog;
	private GameObject countText;
	private GameObject goText;
	private GameObject goalText;
	
	private GameObject myChariSwamp;
	private GameObject startBase;
	private GameObject startTitle;
	private GameObject startStage;
	private GameObject startStageName;
	
	private GameObject frogMeterBase;
	private GameObject frogMeter;
	/// <summary>
	/// Result score slots.
	/// </summary>
	private GameObject[] resultScores = new GameObject[20];
	#endregion

	private int narakuFlag = 0;
	private Color BLACK_SCREEN = new Color(0f, 0f, 0f, 1f);
	private Color FadeColor = new Color(1f, 1f, 1f, 1f);

	#region PAUSE
	private bool appPaused = false;
	#endregion

	private Color MASK_3DS_COLOR = new Color(0,0,0,0.8f);
	private Color MASK_3DS_COLOR2 = new Color(0,0,0,0.4f);
	private GameObject[] MaskObjects = new GameObject[4];

	// カメラのSCALE用
	public float cameraScale = 1f;
	/// <summary>
	/// nowDisplay is the current virtual half height (800 = no zoom) and endDisplay the zoom
	/// target. endDisplayBack remembers the last target set by ChangeCamera, so ChangeCameraReset
	/// can return to it after an automatic zoom.
	/// </summary>
	private int nowDisplay = 800; // call updateDisplay
	private int endDisplay = 800; // call updateDisplay
	private int endDisplayBack = 800;

	bool IsRankingDispFlag = false;
	#region COIN_BONUS
	/// <summary>
	/// One flag per collectible coin, indices 0–2. They drive the HUD coin icons and become the
	/// bitmask written in GoalAndSave.
	/// </summary>
	private bool[] mCoinGetFlag = new bool[3];
	#endregion
	
	#region METERS
	/// <summary>
	/// Counts up to 9 while underwater and back down to 0 after leaving. It picks the helmet frame
	/// and delays the bubble effect.
	/// </summary>
	private int mWaterAnimeNo = 0;
	private bool keyPressLevel = false;
	/// <summary>
	/// HUD slots. In Grand Prix, 0–5 are distance digits, 6 the unit sign and 7 the frame.
	/// Otherwise 0–2 are empty coin icons and 3–5 collected coin icons.
	/// </summary>
	private GameObject[] MeterDisp = new GameObject[8];
	private GameObject[] TargetDisp = new GameObject[9];
	#endregion
	#region BONUSTIME
	private bool moveFlag;
	private int moveId = -1;
	private int pressId = -1;
	private int moveBaseX;
	private int moveBaseY;
	/// <summary>
	/// Mirrors the ResultMenu pause state. It is re-read at the end of every Update, so unpausing
	/// happens through the menu rather than here.
	/// </summary>
	public bool pauseFlag = false;
	#endregion

	#region START SEQUENCE
	private int mCount = 0;
	private int mStartScroll = 0;
	/// <summary>
	/// After 4, the sequence becomes 5 and play input is accepted. IsStartWait reports true through
	/// value 4.
	/// </summary>
	private int mStartSequence = 0;	// 0:WAIT 1-4:READY 5-6:GO
	#endregion
	private int mGoalSequence = 0;

	/// <summary>
	/// Vertical clamp for the follow camera. SetLimit changes both, and MainGame also uses the
	/// lower one to size step shadows.
	/// </summary>
	private int cameraDownLimit = -5000;
	private int cameraUpLimit = 4000;

	public PlayDataStack PlayingData
	{
		get { return m_playingData; }
	}
	
	// カメラズーム要求
	public void ChangeCamera(int endValue, int changeFrames)
	{
		endDisplay = endDisplayBack = endValue;
		remainFrame = changeFrames;
	}
	
	/// <summary>
	/// Zooms without touching the remembered target. A later ChangeCameraReset therefore goes back
	/// to whatever ChangeCamera last set.
	/// </summary>
	public void ChangeCameraAuto(int endValue, int changeFrames)
	{
		endDisplay = endValue;
		remainFrame = changeFrames;
	}
	
	public void ChangeCameraReset(int changeFrames)
	{
		endDisplay = endDisplayBack;
		remainFrame = changeFrames;
	}

	/// <summary>
	/// Steps the zoom once per call by (target - current) / framesLeft, using integer division.
	/// From 800 to 625 over 4 frames gives 757, 713, 669 and then 625, with a final snap to the
	/// target. cameraScale = 800 / nowDisplay, so 625 gives 1.28, and the orthographic size becomes
	/// base * nowDisplay / 800.
	/// </summary>
	private void updateDisplay()
	{
		if (endDisplay != nowDisplay && remainFrame != 0) {
			nowDisplay += (endDisplay - nowDisplay) / remainFrame;
			remainFrame--;
			if (remainFrame == 0) nowDisplay = endDisplay;
			cameraScale = 800f / nowDisplay;
			print("RATIO: " + cameraScale + " " + nowDisplay);
			thisCamera.orthographicSize = thisOrthographicSize * nowDisplay * 0.00125f;
		}
		
		// The right-hand look-ahead never drops below 1995 but widens when zoomed out. HALF_WIDTH
		// 1462 at cameraScale 0.5 gives 2924.
		HALF_WIDTH_ADD = 1995;
		if (HALF_WIDTH / cameraScale > HALF_WIDTH_ADD) {
			HALF_WIDTH_ADD = (int)(HALF_WIDTH / cameraScale);
		}
	}

	// Use this for initialization
	void Start () {
		ChariGoogleAnalytics.SendScreen("PlayCourse");
		TransactionManager.Hide();	// for avoiding widget becomming the top of UI.
		ChariStockButton.ChangeMode(true);
		ChariStockButton.SetButtonEnable(false);
	
		IsInitialze = true;
		//フルHDで対応しない場合の緊急回避
		if ((Screen.width * 10 / Screen.height) < 14) {
			thisCamera.orthographicSize = 1100f;
		}
		
		AppManager.SyncCurrentRoot();
		_nGUICamera = Helper.FindChildComponent<UICamera>(AppManager.CurrentSceneObject, "NGUICamera", true);

		thisOrthographicSize = thisCamera.orthographicSize;
		print("thisOrthographicSize "+thisOrthographicSize);
		AdXController.ShowPlayingBanner();
		
		// Loading continues in a coroutine so the help screen can render while packs download.
		StartCoroutine(MainGameInit());
	}
	
	/// <summary>
	/// Shows the black fade overlay, optionally picks a random Grand Prix theme, then waits for
	/// pack loading when the help screen path is taken. It finishes by calling MainGameInit2 one
	/// frame after the data is ready.
	/// </summary>
	IEnumerator MainGameInit()
	{
		goalCameraCounter = 0;
		helpScreenDisp = false;
		bool courseDataLoaded = true; // Default value applies to normal course


		// カウント表示
		countText = Instantiate(prefabPartsSet[1], new Vector3(0f, 0f, 1.1f), Quaternion.identity) as GameObject; //フェードイン用
		countText.GetComponent<PartsSet>().SetParts(1, 25, 16, 16, 860, 16, 16, 484);
		BLACK_SCREEN.a = 1f;
		countText.GetComponent<PartsSet>().SetColor(BLACK_SCREEN);
		countText.layer = 9;

		if (IsGrandPrix){
			if (grandPrixTheme == 0) {
				// Random.Range with integers excludes the upper bound, so the theme is one of 1 to
				// 13.
				thisTheme = UnityEngine.Random.Range(1, 14);
			}
		}
		
		// Show Play start
		if (IsGrandPrix) {
			TalbetoController.startPlay();
		}

		// show the help screen and load the theme and course data meanwhile.
		if (AppManager.IsNeedHelp) {
			thisCamera.GetComponent<HelpScreen>().MakeHelpScreen(stageNo, courseNo, helpIndex % 2);
			helpIndex = (helpIndex + 1) & 1;
			helpScreenTimer = 60;
			helpScreenDisp = true;
			// Gives the help screen one frame to appear before the loaders start.
			yield return null;
		
			courseDataLoaded = false;
			if (IsGrandPrix) {
				ThemeInfo info = DataManager.GetThemeInfo(thisTheme);
				AppendThemeLoader.Load(info.Name, info.Version, 
				                       (pack) => {
					thisPack = pack;
					courseDataLoaded = true;
				}, 
				                       null);
			} else {
				ThemeInfo tinfo = DataManager.GetThemeInfo(thisTheme);
				// The normal course loads as a chain: theme pack, then course data, then UI pack
				// with the header image. Only the innermost callback sets the flag, so the wait
				// below lasts until all three have finished.
				AppendThemeLoader.Load(tinfo.Name, tinfo.Version, 
				                       (pack) => {
					// stage's course data
					StageInfo sinfo = DataManager.GetStageInfo(stageNo);
					AppendCourseDataLoader.Load(stageNo, courseNo, DataManager.GetCourseDataInfo(sinfo.PackID).Version,
					                            (asset) => {
						// stage's UIPack
						UIPackInfo uinfo = DataManager.GetUIPackInfo(sinfo.UIID);
						AppendUILoader.Load(uinfo.Name, uinfo.Version, 
						                    (map) => {
							// header string file
							string assetName = "Title" + sinfo.TitleName;
							UnityEngine.Object headerAsset;
							// The header asset is looked up by "Title" plus the stage's title
							// name. A null map or a missing key leaves the previous header in
							// place.
							if (map != null && map.TryGetValue(assetName, out headerAsset)) {
								thisStageHeaderSrc = headerAsset as TextAsset;
							}
							thisCourseData = asset;
							thisPack = pack;
							courseDataLoaded = true;
						}, 
						                    null);
					}, 
					                            null);
				}, 
				           null);
			}
		}
		
		// waiting data download
		while(!courseDataLoaded) {
			yield return null;
		}

		yield return null;

		MainGameInit2 ();

		yield return null;
	}
	
	/// <summary>
	/// Builds the play state synchronously. It chooses the theme and rider texture, sets screen
	/// extents, creates StageData and the player vehicle, preloads geometry, creates every attached
	/// sprite, updates the play counter and finally clears IsInitialze so Update starts running.
	/// </summary>
	void MainGameInit2()
	{
		// Special modes force their own theme numbers, which override any theme chosen earlier.
		if (IsRider){
			thisTheme = 14;
		}
		
		IsMiku = false;//初期化

		// テクスチャLoad
		if(chariMaterial.mainTexture == null) {
			loadedChari = -1;
		}
		
		// Each branch decodes a PNG/JPG held in a TextAsset into a fresh texture; LoadImage
		// resizes the 2x2 placeholder. The load is skipped when loadedChari already names this
		// sheet. A failure is only logged and leaves the previous texture in place.
		if (IsCrayon) {
			thisTheme = 15;
			if (loadedChari != 1) {
				try {
					TextAsset fileData = (TextAsset) Resources.Load("ChariTexture/tyariso_run_anim_shinchan");
					Texture2D chariTexture = new Texture2D(2, 2);
					chariTexture.LoadImage(fileData.bytes);
					chariMaterial.mainTexture = chariTexture;
					chariTexture = null;
					loadedChari = 1;
				} catch(Exception e) {
					print("FILE NOT FOUND Texture tyariso_run_anim_shinchan/" + e);
				}
			}
			// These modes zoom in instantly to display 625 (cameraScale 1.28). Calling
			// updateDisplay here applies it before HALF_HEIGHT is read from the camera.
			ChangeCamera(625, 1);
			updateDisplay();
		} else if (thisTheme == 17) {
			IsMiku = true;
			if (loadedChari != 2) {
				try {
					TextAsset fileData = (TextAsset) Resources.Load("ChariTexture/tyariso_run_anim_miku");
					Texture2D chariTexture = new Texture2D(2, 2);
					chariTexture.LoadImage(fileData.bytes);
					chariMaterial.mainTexture = chariTexture;
					chariTexture = null;
					loadedChari = 2;
				} catch(Exception e) {
					print("FILE NOT FOUND Texture tyariso_run_anim_all/" + e);
				}
			}
			ChangeCamera(625, 1);//初音カメラ
			updateDisplay();
		} else {
			if (loadedChari != 0) {
				try {
					TextAsset fileData = (TextAsset) Resources.Load("ChariTexture/tyariso_run_anim_all");
					Texture2D chariTexture = new Texture2D(2, 2);
					chariTexture.LoadImage(fileData.bytes);
					chariMaterial.mainTexture = chariTexture;
					chariTexture = null;
					loadedChari = 0;
				} catch(Exception e) {
					print("FILE NOT FOUND Texture tyariso_run_anim_all/" + e);
				}
			}
		}

		// Screen extents follow the camera as configured above. HALF_WIDTH adds 40 units of margin
		// beyond a 16:9 view.
		HALF_HEIGHT = (int)thisCamera.orthographicSize;
		HALF_WIDTH = (HALF_HEIGHT * 16 / 9) + 40;
		// 60FPSにする
		Application.targetFrameRate = 60;

		try {
			DecoName = thisCamera.GetComponent<ChariTheme>().GetThemeNameFromPack(thisPack);
			Debug.Log("DecoName:" + DecoName);
		}
		catch(UnityException e) {
			Debug.Log("Error DecoName/" + e);
		}
		
		// Set Material and Texture
		thisCamera.GetComponent<LoadDecoPersonal>().SetAtlasSetFromPack (thisPack);
		
		// BG Animation
		bgAnime = bgAnimeObj.GetComponent<BgAnimation>();
		Debug.Log("thisTheme:" + thisTheme);
		bgAnime.SetBG(thisTheme);
		
		// COURSE SETイベント開始
		// 画面表示比率  => カメラのみ
		cameraScale = 1;
		nowDisplay = 800;
		endDisplay = 800;
		endDisplayBack = 800;
		
		if (IsGrandPrix) {
			mGrandPrix = GetComponent<GrandPrix>();
		}
		
		missSequence = 0;
		gameTime = 0;

		// The stage must exist before the vehicle because ChariVehicle is constructed with it.
		// Rivals created later also share this stage.
		stage = new StageData(this);
		myChari = new ChariVehicle(this, stage);
		// コースを加える
		if (IsGrandPrix) {
			// Grand Prix starts from its own opening segment. Normal play starts with stageGalaxy
			// and then appends the downloaded course. addCourse appends further segments as the
			// camera advances.
			stage.AddStage(Stage.stageGrandPrix);
		} else {
			stage.AddStage(Stage.stageGalaxy);
			Debug.Log (thisCourseData.ToString());
			stage.AddStage(Stage.ReadStageDataFromAsset(thisCourseData));	// ADDON!!			
		}
		
		// リザルトフラグ
		for (int i = 0; i < 3; i++) {
			mCoinGetFlag[i] = false;
		}

		// Streaming cursors for addWall. Each one only moves forward, so resetting them here makes
		// the first addWall build geometry from the start of the course.
		courseIndex1 = courseIndex2 = courseIndex3 = courseIndex4 = mechanicsIndex = 0;
		money = gacha = 0;
		narakuFlag = 0;
		feverTime = 0;
		
		// get mid-screen focus
		cameraX = myChari.GetPosX() + 
				  myChari.GetCameraOffset() * (1462 / cameraScale - 40);
		cameraY = 0;
		m_cameraOffsetY = -350;	// To be equal to earlier app version.
		m_cameraOffsetFrame = 300;
		// Keeps the camera no more than 150 units below the rider at start.
		if (cameraY < myChari.GetPosY() - 150) {
			cameraY = myChari.GetPosY() - 150;
		}
		bottomY = (int)(cameraY - HALF_HEIGHT / cameraScale); // 800 HALF HEIGHT = 800
		// Preloads walls and mechanics up to the right edge plus look-ahead, so the first frame is
		// not empty.
		addWall((int)(cameraX + HALF_WIDTH_ADD + 50));

		// CAMERA POSITION
		mCameraPos.x = cameraX;
		// The +350 matches the initial -350 m_cameraOffsetY, so the first frame is placed the same
		// way as later frames.
		mCameraPos.y = cameraY + 350;
		mCameraPos.z = -10;
		thisCamera.transform.position = mCameraPos;
		bgAnime.MoveBG(cameraX, cameraY, 0);

		// ジョイパッド	
		joyPadX = (Screen.width * 240 / Screen.height) - 140;
		joyNow = 0;

		// 画面設定
		// myChariObj
		bottomY = -HALF_HEIGHT;

		myChariObj = Instantiate(prefabChari, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		
		// Second rider sprite, hidden until a wall miss separates the rider figure from the bike
		// in SetChariSprite.
		myChariPlayerObj = Instantiate(prefabChari, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		myChariPlayerObj.SetActive(false);

		myChariJet = Instantiate(prefabPartsSet[0], new Vector3(-75f, 25f, -0.1f), Quaternion.identity) as GameObject;
		myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_ROCKET);
		// Attachments are parented to myChariObj so they follow its position and rotation. Each
		// starts inactive and PowerUpAnime shows it as needed.
		myChariJet.transform.parent = myChariObj.transform;
		myChariJet.SetActive(false);

		myChariInfo = Instantiate(prefabPartsSet[0], new Vector3(30f, 150f, -2.0f), Quaternion.identity) as GameObject;
		myChariInfo.GetComponent<PartsSet>().SetParts(0, 20);
		myChariInfo.GetComponent<PartsSet>().SetColor(COL_ALPHA);
		myChariInfo.transform.parent = myChariObj.transform;
		myChariInfo.SetActive(false);

		myChariEffect3 = Instantiate(prefabEffect[2], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		myChariEffect3.transform.parent = myChariObj.transform;
		myChariEffect3.transform.localPosition = new Vector3(0.0f, 85.0f, -0.1f);
		myChariEffect3.SetActive(false);
		
		//まみたろう変身
		if (IsCrayon) {
			myChariInfoX = Instantiate(prefabPartsSet[7], new Vector3(80f, 256f, -0.1f), Quaternion.identity) as GameObject;
			myChariInfoX.GetComponent<PartsSet>().SetParts(7, 13);
			myChariInfoX.GetComponent<PartsSet>().SetColor(COL_ALPHA);
			myChariInfoX.transform.parent = myChariObj.transform;
			myChariInfoX.transform.localScale = new Vector3(2, 2, 1);
			myChariInfoX.SetActive(false);

			myChariHenshin1 = Instantiate(prefabPartsSet[7], new Vector3(0, 100f, -0.1f), Quaternion.identity) as GameObject;
			myChariHenshin1.GetComponent<PartsSet>().SetParts(7, 8);
			myChariHenshin1.transform.parent = myChariObj.transform;
			myChariHenshin1.SetActive(false);

			myChariHenshin2 = Instantiate(prefabPartsSet[7], new Vector3(0, 100f, -0.09f), Quaternion.identity) as GameObject;
			myChariHenshin2.GetComponent<PartsSet>().SetParts(7, 7);
			myChariHenshin2.transform.parent = myChariObj.transform;
			myChariHenshin2.SetActive(false);

			myChariHenshin3 = Instantiate(prefabPartsSet[7], new Vector3(0, 100f, -0.08f), Quaternion.identity) as GameObject;
			myChariHenshin3.GetComponent<PartsSet>().SetParts(7, 6);
			myChariHenshin3.transform.parent = myChariObj.transform;
			myChariHenshin3.SetActive(false);
			
			myHenshinBase = Instantiate(prefabPartsSet[7], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//割れ目
			myHenshinBase.GetComponent<PartsSet>().SetParts(7, 10, 1, 62, 2880, 120, 300);
			// The transformation overlay is parented to the camera, so it stays fixed on screen
			// while the rider moves.
			myHenshinBase.transform.parent = thisCamera.transform;
			myHenshinBase.transform.localPosition = new Vector3(0, 310, 9.9f);
			
			myHenshinParts1 = Instantiate(prefabPartsSet[7], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//割れ目　左右
			myHenshinParts1.GetComponent<PartsSet>().SetParts(7, 9, 0, 512, 1024, 140, 280);
			myHenshinParts1.transform.parent = myHenshinBase.transform;
			myHenshinParts1.transform.localPosition = new Vector3(0, 0, -0.01f);
			
			myHenshinParts2 = Instantiate(prefabPartsSet[7], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//エネルギー
			myHenshinParts2.GetComponent<PartsSet>().SetParts(7, 9, 0, 512, 756, 140, 280);
			myHenshinParts2.transform.parent = myHenshinBase.transform;
			myHenshinParts2.transform.localPosition = new Vector3(-1000, 0 , -0.01f);

			myHenshinParts3 = Instantiate(prefabPartsSet[7], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//エネルギー1
			myHenshinParts3.GetComponent<PartsSet>().SetParts(7, 9, 0, 512, 756, 140, 280);
			myHenshinParts3.transform.parent = myHenshinBase.transform;
			myHenshinParts3.transform.localPosition = new Vector3(1000, 0 , -0.01f);

			myHenshinParts4 = Instantiate(prefabPartsSet[7], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//チャリ上のたまた
			myHenshinParts4.GetComponent<PartsSet>().SetParts(7, 5, 0, 560, 1120, 140, 280);
			myHenshinParts4.transform.parent = myHenshinBase.transform;
			myHenshinParts4.transform.localPosition = new Vector3(0, 0, -0.02f);
			
			myHenshinBase.SetActive(false);
		} else if (IsRider) {	//ライダー変身
			myChariInfoX = Instantiate(prefabPartsSet[6], new Vector3(80f, 256f, -0.09f), Quaternion.identity) as GameObject;
			myChariInfoX.GetComponent<PartsSet>().SetParts(6, 44);
			myChariInfoX.GetComponent<PartsSet>().SetColor(COL_ALPHA);
			myChariInfoX.transform.parent = myChariObj.transform;
			myChariInfoX.transform.localScale = new Vector3(2, 2, 1);
			myChariInfoX.SetActive(false);
			
			myChariHenshin1 = Instantiate(prefabPartsSet[6], new Vector3(0, 270f, -0.1f), Quaternion.identity) as GameObject;
			myChariHenshin1.GetComponent<PartsSet>().SetParts(6, 13);
			myChariHenshin1.transform.parent = myChariObj.transform;
			
			myChariHenshin2 = Instantiate(prefabPartsSet[6], new Vector3(0, 250f, -0.11f), Quaternion.identity) as GameObject;
			myChariHenshin2.GetComponent<PartsSet>().SetParts(6, 7);
			myChariHenshin2.transform.parent = myChariObj.transform;
			
			myChariHenshin3 = Instantiate(prefabPartsSet[6], new Vector3(0, 270f, -0.12f), Quaternion.identity) as GameObject;
			myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 32);
			myChariHenshin3.transform.parent = myChariObj.transform;
			
			myChariHenshin1.SetActive(false);
			myChariHenshin2.SetActive(false);
			myChariHenshin3.SetActive(false);

			// Rider overlay: the belt base holds the buckle, card and snake parts. It is scaled
			// 2.5x after being hidden.
			myHenshinBase = Instantiate(prefabPartsSet[6], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//ベルト
			myHenshinBase.GetComponent<PartsSet>().SetParts(6, 11);
			myHenshinBase.transform.parent = thisCamera.transform;
			myHenshinBase.transform.localPosition = new Vector3(0, -540, 5f);
			
			myHenshinParts1 = Instantiate(prefabPartsSet[6], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//バックル
			myHenshinParts1.GetComponent<PartsSet>().SetParts(6, 15);
			myHenshinParts1.transform.parent = myHenshinBase.transform;
			myHenshinParts1.transform.localPosition = new Vector3(-81, 3 , -0.02f);
			
			myHenshinParts2 = Instantiate(prefabPartsSet[6], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//カード上位
			myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 24);
			myHenshinParts2.transform.parent = myHenshinBase.transform;
			myHenshinParts2.transform.localPosition = new Vector3(0, 28, -0.01f);

			myHenshinParts3 = Instantiate(prefabPartsSet[6], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//カード下位
			myHenshinParts3.GetComponent<PartsSet>().SetParts(6, 27);
			myHenshinParts3.transform.parent = myHenshinBase.transform;
			myHenshinParts3.transform.localPosition = new Vector3(0, -4, -0.015f);
			myHenshinParts3.SetActive(false);

			myHenshinParts4 = Instantiate(prefabPartsSet[6], new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;	//蛇
			myHenshinParts4.GetComponent<PartsSet>().SetParts(6, 12);
			myHenshinParts4.transform.parent = myHenshinBase.transform;
			myHenshinParts4.transform.localPosition = new Vector3(-24, 40, -0.025f);
			myHenshinParts4.SetActive(false);
			
			myHenshinBase.SetActive(false);
			myHenshinBase.transform.localScale = new Vector3(2.5f, 2.5f, 1);

		} // End of Rider

		// 水中エフェクト
		myChariWater = Instantiate(prefabPartsSet[0], new Vector3(1.0f, 86f, -0.15f), Quaternion.identity) as GameObject;
		myChariWater.GetComponent<PartsSet>().SetParts(0, PartsSet.P_WATER_HELMET_1);
		myChariWater.transform.parent = myChariObj.transform;
		myChariWater.SetActive(false);
		
		// カエルメーター
		frogMeterBase = Instantiate(prefabPartsSet[0], new Vector3(-54f, 45f, -0.11f), Quaternion.identity) as GameObject;
		// Bottom-centre anchor makes SetSize grow the frog meter upward from its base. 108 is the
		// full height, matching the largest value PowerUpAnime sets.
		frogMeterBase.GetComponent<PartsSet>().SetAnchor(SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER);
		frogMeterBase.GetComponent<PartsSet>().SetParts(0, PartsSet.P_FROG_METER);
		frogMeterBase.transform.parent = myChariObj.transform;
		frogMeterBase.SetActive(false);
		frogMeter = Instantiate(prefabPartsSet[0], new Vector3(-54f, 45f, -0.12f), Quaternion.identity) as GameObject;
		frogMeter.GetComponent<PartsSet>().SetAnchor(SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER);
		frogMeter.GetComponent<PartsSet>().SetParts(0, PartsSet.P_FROG_METER_FULL);
		frogMeter.GetComponent<PartsSet>().SetSize(32, 108);
		frogMeter.transform.parent = myChariObj.transform;
		frogMeter.SetActive(false);

		myChariSwamp = Instantiate(prefabPartsSet[0], new Vector3(0, 0f, 0f), Quaternion.identity) as GameObject;
		myChariSwamp.GetComponent<PartsSet>().SetParts(0, PartsSet.P_SWAMP);
		myChariSwamp.SetActive(false);

		// START
		int startCount = PlayerPrefs.GetInt("START_GAME", 0) + 1;

		PlayerPrefs.SetInt("START_GAME", startCount);
		
		IsGacha = ((startCount % 5) == 0);
		
		gachaCount = 0;
		oldTime = Time.realtimeSinceStartup;
		
		// PlayingData is cleared for this run; GoalAndSave later adds coin flags and writes it.
		PlayingData.Initialize();
		
		IsInitialze = false;
	}
	
	/// <summary>
	/// Only indices 0 to 2 are valid. Any other value is printed and ignored, so mCoinGetFlag
	/// cannot be indexed out of range.
	/// </summary>
	public void GainCoin(int coinId)
	{
		if (coinId >= 0 && coinId < 3) {
			mCoinGetFlag[coinId] = true;
		} else {
			print("BUG: coinId = " + coinId);
		}
	}
	
	/// <summary>
	/// Creates a rival in the first never-used slot, placed one half width left of the camera.
	/// Unlike the other overloads, it never reuses a slot whose rival has missed.
	/// </summary>
	public void AddRival()
	{
		for (int i = 0; i < MAX_RIVALS; i++) {
			if (rivalObj[i] == null) {
				rivals[i] = new ChariVehicle(this, stage);
				rivals[i].SetRival(cameraX - HALF_WIDTH);
				rivalObj[i] = Instantiate(prefabChari, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
				break;
			}
		}
	}
	
	/// <summary>
	/// Creates or reuses a rival at (x, y) with fixed movement values. An empty slot gets a new
	/// vehicle and sprite. A slot whose rival has missed is reset, reactivated and has its crash
	/// offset cleared. Only the first matching slot is used.
	/// </summary>
	public void AddRival(float x, float y)
	{
		for (int i = 0; i < MAX_RIVALS; i++) {
			if (rivalObj[i] == null) {
				rivals[i] = new ChariVehicle(this, stage);
				rivals[i].setGravitys(30, 35, 300, 16, 3, 16);
				rivals[i].SetRival(x, y);
				rivalObj[i] = Instantiate(prefabChari, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
				break;
			} else if (rivals[i].IsMiss()) {
				rivals[i].resetVehicle();
				rivals[i].setGravitys(30, 35, 300, 16, 3, 16);
				rivals[i].SetRival(x, y);
				rivalObj[i].SetActive(true);
				rivalObj[i].GetComponent<SimpleSprite>().SetOffset(new Vector3(0, 0, 0));
				break;
			}
		}
	}

	/// <summary>
	/// Same as the previous overload, but speed, jump height and jump count come from the caller.
	/// </summary>
	public void AddRival(float x, float y, int spd, int jheight, int jcount)
	{
		for (int i = 0; i < MAX_RIVALS; i++) {
			if (rivalObj[i] == null) {
				rivals[i] = new ChariVehicle(this, stage);
				rivals[i].setGravitys(spd, 35, jheight, 16, 3, 16, jcount);
				rivals[i].SetRival(x, y);
				rivalObj[i] = Instantiate(prefabChari, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
				break;
			} else if (rivals[i].IsMiss()) {
				rivals[i].resetVehicle();
				rivals[i].setGravitys(spd, 35, jheight, 16, 3, 16, jcount);
				rivals[i].SetRival(x, y);
				rivalObj[i].SetActive(true);
				rivalObj[i].GetComponent<SimpleSprite>().SetOffset(new Vector3(0, 0, 0));
				break;
			}
		}
	}
	
	/// <summary>
	/// Counts the player plus every live rival whose box (±30 across, ±25 vertically) touches the
	/// span startX..endX at height floorY. For example, a rider at (100, 500) against startX 120
	/// and floorY 510 counts, because 130 ≥ 120, 525 ≥ 510 and 475 ≤ 510.
	/// </summary>
	public int CountChari(float startX, float endX, float floorY)
	{
		int counter = 0;
		float tmpX = myChari.GetPosX();
		float tmpY = myChari.GetPosY();
		if (tmpX + 30 >= startX && tmpX - 30 <= endX && tmpY + 25 >= floorY && tmpY - 25 <= floorY) {
			counter ++;
		}
		for (int i = 0; i < MAX_RIVALS; i++) {
			if (rivalObj[i] != null &&
				!rivals[i].IsMiss()) {
				tmpX = rivals[i].GetPosX();
				tmpY = rivals[i].GetPosY();
				if (tmpX + 30 >= startX && tmpX - 30 <= endX && tmpY + 25 >= floorY && tmpY - 25 <= floorY) {
					counter ++;
				}
			}
		}
		return counter;
	}
	
	/// <summary>
	/// Checks the caller's position against each live rival within 80 units horizontally. It
	/// returns 1 and stomps the rival when the rival is 0–120 units below and the caller is not
	/// rising. It returns -1 for a side hit within ±120 units against a rival that is not already
	/// stepped on, and 0 otherwise. The first slot that matches decides the result.
	/// </summary>
	public int CheckRival(float x, float y, float yspeed)
	{
		for (int i = 0; i < MAX_RIVALS; i++) {
			if (rivalObj[i] != null &&
				!rivals[i].IsMiss()) {
				float diffX = rivals[i].GetPosX() - x;
				if (diffX > -80 && diffX < 80) {
					float diffY = rivals[i].GetPosY() - y;
					if (diffY > -120 && diffY < 0 && yspeed <= 0) {
						AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
						rivals[i].Stepped();
						return 1;
					} else if (diffY > -120 && diffY < 120 && rivals[i].IsStepped() == false) {
						return -1;
					}
				}
			}
		}
		return 0;
	}
	
	public void SeOut(int seNo)
	{
	}
	
	public void JingleOut(int jingle)
	{
	}

	public ChariVehicle GetMyChari()
	{
		return myChari;
	}
	
	/// <summary>
	/// Fever doubles each gain: plus 10 adds 20 while feverTime is positive.
	/// </summary>
	public void AddMoney(int plus)
	{
		money += plus;
		if (feverTime > 0) {
			money += plus;
		}
	}
	
	private float yeahTimer = 0f;
	
	public void YouDidIt()
	{
		yeahTimer = 1f;
	}
	
	public void AddGacha(int plus)
	{
		gacha += plus;
	}

	private string addCourseName = "";
	
	// コースを追加 => 土星までは「太陽系」一種類で組み合わせ
	private void addCourse()
	{
		int gpDataIndex = -1;
		int sou = 0;
		int course = 0;
		
		if (IsRider) {
			stage.AddStage(StageTest.riderTest);
		} else if (IsCrayon) {
			stage.AddStage(StageTest.crayonTest);
		} else if (IsGrandPrix) {
			// Tables 1–7 are normal and 8–14 hard, and anything above 14 is clamped to 14. Table 9
			// gives grandPrixTableNo 8 and reads GRANDPRIX_HARD[1].
			int part = DataManager.CurrentGrandPrixInfo.Table;
			if (part > 14) {
				part = 14;
			}
			IsGrandPrixNormal = part <= 7;
			grandPrixTableNo = part - 1;
			int gData = 0;
			if (IsGrandPrixNormal) {
				// Table entries count from 1, hence the -1. randomPtr cycles through the table, so
				// segments follow the table order and wrap around.
				gData = mGrandPrix.GRANDPRIX_NORMAL[grandPrixTableNo][randomPtr] - 1;
				randomPtr = (randomPtr + 1) % mGrandPrix.GRANDPRIX_NORMAL[grandPrixTableNo].Length;
			} else {
				gData = mGrandPrix.GRANDPRIX_HARD[grandPrixTableNo - 7][randomPtr] - 1;
				randomPtr = (randomPtr + 1) % mGrandPrix.GRANDPRIX_HARD[grandPrixTableNo - 7].Length;
			}
			// Each entry has one or more variant layouts and one is chosen at random. The id
			// passed to the stage is (entry + 1) * 100 + variant, so entry 11 with variant 2 gives
			// 1202.
			int bunki = GrandPrix.grandPrixIndex[gData].Length;
			int bunkiSub = UnityEngine.Random.Range(0, bunki);
			print (gData + 1 + " - " + bunkiSub + " (" + bunki + ")");
			
			gpDataIndex = GrandPrix.grandPrixIndex[gData][bunkiSub]; // グランドプリ糸ゲームデータのインデックス
			stage.AddStage(GrandPrix.grandPrixData, gpDataIndex, (gData + 1) * 100 + bunkiSub );
		} else {
			stage.AddStage(Stage.stageGalaxy);
		}

		addCourseName = (sou) + "-" + (course);
	}

	/// <summary>
	/// A double jump (2) spawns a fresh one-shot effect that destroys itself after 1.5 s; a quicker
	/// repeat destroys the previous one first. At 3 or more, a persistent particle is created once
	/// and then only has its emission switched back on. Lower counts switch that emission off.
	/// </summary>
	public void SetMyChariEffect(int jumpCount)
	{
		if (jumpCount == 2) {
			if (myChariEffect1 != null) {
				DestroyImmediate(myChariEffect1);
			}
			myChariEffect1 = Instantiate(prefabEffect[0], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			myChariEffect1.transform.parent = myChariObj.transform;
			myChariEffect1.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
			Destroy(myChariEffect1, 1.5f);
		} else if (jumpCount >= 3) {
			if (myChariEffect2 == null) {
				myChariEffect2 = Instantiate(prefabEffect[1], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
				myChariEffect2.transform.parent = myChariObj.transform;
				myChariEffect2.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
				// The particle is looked up by its scene name right after the effect is spawned.
				// Later calls toggle emission on it.
				jump3obj = GameObject.Find("Particle_Jump3dan");
			} else {
				if (jump3obj.GetComponent<ParticleSystem>().enableEmission == false) {
					jump3obj.GetComponent<ParticleSystem>().enableEmission = true;
				}
			}
		} else if (myChariEffect2 != null) {
			jump3obj.GetComponent<ParticleSystem>().enableEmission = false;
		}
	}
	
	public int GetCameraDownLimit()
	{
		return cameraDownLimit;
	}
	
	public void SetLimit(int up, int down)
	{
		cameraUpLimit = up;
		cameraDownLimit = down;
	}
	
	public bool IsStartWait()
	{
		return mStartSequence <= 4;
	}
	#region PAUSE

	// To detect whether the play was paused by user even the app didn't pause;
	// when press home button, the play would pause but app shows an intent menu (not only home button)
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			appPaused = true;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Per-frame driver. After the loading and help gates it runs, in order: zoom, start sequence,
	/// touch input, HUD, stage, player and rival simulation, camera and miss or goal handling,
	/// sprite placement and fever countdown. The player is always stepped before rivals and camera,
	/// so everything else sees this frame's position.
	/// </summary>
	private void Update()
	{
		// Counted down before the initialisation gate so the help screen's 60-frame minimum also
		// runs while data loads.
		helpScreenTimer--;//ヘルプ表示タイミグ
		if (IsInitialze){
			return;
		}
		
		if (helpScreenDisp) {
			if (helpScreenTimer > 0) {
				return;
			} else {
				this.thisCamera.GetComponent<HelpScreen>().RemoveHelpScreen();
				helpScreenDisp = false;
			}
		}
		
		if (ParameterDebug.IsActive) { return; }// OLD
		
		//GP初期値取得を待つ
		if (IsGrandPrix) {
			// Grand Prix play waits until the GrandPrix component has loaded its tables, because
			// addCourse reads them.
			if (GrandPrix.LoadComplete == false) return;
		}
		
		if (updateParam) {
			if (ParameterDebug.courseSelect) {
				print("KOKO");
				addCourse();
			} else {
				myChari.setGravitys(
					(int)ParameterDebug.speed,
					(int)ParameterDebug.kasoku,
					(int)ParameterDebug.jumpHeight * 25,
					(int)ParameterDebug.jumpFrames,
					(int)ParameterDebug.airFrames,
					(int)ParameterDebug.dropFrames);
				myChari.jumpMax = ParameterDebug.jumpCount;
				myChari.SetCoinR((int)ParameterDebug.hitCircle * 25);
				stage.mAttraction[0] = ParameterDebug.hitMoney;
				stage.mAttraction[1] = ParameterDebug.hitBigMoney;
				stage.mAttraction[2] = ParameterDebug.hitItem;
				stage.mAttraction[3] = ParameterDebug.hitGacha;
				Destroy(debugDialog);
			}
			updateParam = false;
		}
		
		updateDisplay();

		int keyPress = 0;
		// Stays false during the start sequence, so touches are ignored until play begins.
		bool pressFlag = true;

		// START SEQUENCE
		if (mStartSequence == 0) {
			// Sequence 0 lasts 120 frames. Frame 1 plays the start jingle (unless BGM 0 is already
			// playing) and builds the banner. Frames 60–119 fade the black overlay with alpha (120
			// - mCount) / 60, so frame 90 gives 0.5. Frame 120 turns the overlay into the first
			// count digit and advances.
			mCount++;
			pressFlag = false;
			if (mCount == 1) {
				if(AudioManager.IsPlayBgm(0) == false) {
					if (IsRider) {
						AudioManager.SeOut(SeDataIndex.SE_RIDER_START_JINGLE);
					} else if (IsCrayon) {
						AudioManager.SeOut(SeDataIndex.SE_CRAYON_START_JINGLE);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_START_JINGLE);
					}
				}
				startBase = Instantiate(prefabPartsSet[2], new Vector3(0f, 112f, 1.0f), Quaternion.identity) as GameObject;
				startBase.layer=9;
				startBase.GetComponent<SimpleSprite>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.66f));

				if (IsGrandPrix) {//GP
					startTitle = Instantiate(prefabPartsSet[1], new Vector3(0f, 112f, 0.9f), Quaternion.identity) as GameObject;
					startTitle.layer=9;
					startTitle.GetComponent<PartsSet>().SetParts(1, 8);
				} else {
					startTitle = Instantiate(prefabPartsSet[1], new Vector3(0f, 162f, 0.9f), Quaternion.identity) as GameObject;
					startTitle.layer=9;
					startStageName = Instantiate(prefabText, new Vector3(0f, 112f, 0.9f), Quaternion.identity) as GameObject;

					//Stage数字隠し
					startStage = Helper.Instantiate("Prefabs/SimpleSpritePrefab");
					Helper.SetPos(startStage, 0, 61, 0.9f);
					startStage.GetComponent<Renderer>().material.mainTexture = Helper.TextureFromByte(thisStageHeaderSrc, TextureFormat.ARGB32, false);
					SimpleSpriteHelper.CorrectSize(startStage.GetComponent<SimpleSprite>());
					startStage.layer = 9;

					if (IsAddonStage) {
						startTitle.GetComponent<PartsSet>().SetParts(1, 55);
						startStageName.GetComponent<TextMesh>().text = "Course " + courseNo;
					} else {
						startTitle.GetComponent<PartsSet>().SetParts(1, 7);
						startStageName.GetComponent<TextMesh>().text = "Stage " + stageNo + "-" + courseNo;
					}

					startStage.transform.localScale = new Vector3(0.87f,0.87f,1f);
					startStageName.layer=9;
				}
			} else if (mCount >= 120) {
				countText.GetComponent<PartsSet>().SetParts(1, 0);
				countText.GetComponent<PartsSet>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
				AudioManager.SeOut(SeDataIndex.SE_SIGNAL_1);
				
				mStartSequence++;
				mCount = 0;
				
				ChariStockButton.SlideOut();
			} else if (mCount >= 60) {
				BLACK_SCREEN.a = (120 - mCount) / 60f;
				countText.GetComponent<PartsSet>().SetColor(BLACK_SCREEN);
			}
		} else if (mStartSequence <= 3) {
			pressFlag = false;
			// Sequences 1–3 ease the digit toward y = -82 and alpha toward 1 by one sixth of the
			// remaining gap per frame. From 980 the first step is (-82 - 980) / 6 ≈ -177, giving
			// about 803. Every 60 frames the next digit drops in from 980, transparent again.
			float EndData = -82;
			PartsSet thisObj = countText.GetComponent<PartsSet>();
			Vector3 posData = thisObj.transform.localPosition;
			Color colData = thisObj.Color;
			if (posData.y > EndData) {
				posData.y += (EndData - posData.y) / 6;
			} else {
				posData.y = EndData;
			}
			if (colData.a < 1f) {
				colData.a += (1f - colData.a) / 6;
			} else {
				colData.a = 1f;
			}
			thisObj.transform.localPosition = posData;
			thisObj.SetColor(colData);
			if (mCount >= 60) {
				mStartSequence++;
				mCount = 0;
				Vector3 tmpScale = new Vector3(1f, 1f, 1f);
				if (mStartSequence != 4) {
					AudioManager.SeOut(SeDataIndex.SE_SIGNAL_1);
					posData.y = 980;
					colData = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				} else {
					AudioManager.SeOut(SeDataIndex.SE_SIGNAL_2);

					ThemeInfo info = DataManager.GetThemeInfo(thisTheme);
					AudioManager.BgmOut(info.BgmName, 0);

					posData.y = EndData;
					tmpScale = new Vector3(11.35f, 11.35f, 0f);
					colData = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
				thisObj.transform.localPosition = posData;
				thisObj.transform.localScale = tmpScale;
				thisObj.SetParts(1, mStartSequence - 1);
				thisObj.SetColor(colData);
			}
			if (mStartSequence == 4) {
				print("START: " + myChari.GetPosX());
			}
			mCount ++;
		} else if (mStartSequence == 4) {
			// mCount is 1 on the first frame here. Frames 1–8 shrink by 1.31875 each (11.35 to
			// 0.8). Frames 9–10 grow by 0.1625 each (to 1.125). Frames 11–12 shrink by 0.0625 each
			// (to 1.0), so the text overshoots and settles at 1.
			PartsSet thisObj = countText.GetComponent<PartsSet>();
			Vector3 scaleData = thisObj.transform.localScale; 
			if (mCount <= 8) {
				scaleData.x += -1.31875f;
			} else if (mCount <= 10) {
				scaleData.x += (1.4f - 1.2375f);
			} else if (mCount <= 12) {
				scaleData.x += (1.25f - 1.3125f);
			} else {
				scaleData.x =  1.0f;
			}
			scaleData.y = scaleData.x;
			thisObj.transform.localScale = scaleData;
			// From frame 60 to 90 all banner parts fade with alpha (90 - mCount) / 30; the
			// backdrop uses 66 % of that. At 90 every start object is destroyed and the sequence
			// moves to 5 without incrementing mCount again.
			if (mCount >= 60) {
				FadeColor.a = (90 - mCount) / 30f;
				countText.GetComponent<PartsSet>().SetColor(FadeColor);
				startTitle.GetComponent<PartsSet>().SetColor(FadeColor);
				if (startStageName != null) { startStageName.GetComponent<TextMesh>().color = FadeColor; }
				if (startStage != null) {startStage.GetComponent<SimpleSprite>().SetColor(FadeColor);}
				FadeColor.a *= 0.66f;
				startBase.GetComponent<SimpleSprite>().SetColor(FadeColor);
			}
			if (mCount >= 90) {
				mStartSequence++;
				countText.SetActive(false);
				countText.GetComponent<PartsSet>().Delete();
				DestroyImmediate(countText);
				startTitle.SetActive(false);
				startTitle.GetComponent<PartsSet>().Delete();
				DestroyImmediate(startTitle);

				if (startStageName != null) {
					startStageName.SetActive(false);
					DestroyImmediate(startStageName);
				}
				if (startStage != null) {
					startStage.SetActive(false);
					startStage.GetComponent<SimpleSprite>().Delete();
					DestroyImmediate(startStage);
				}
				startBase.SetActive(false);
				DestroyImmediate(startBase);
			} else {
				mCount ++;
			}
		}
		if (mStartSequence <= 4) {
			if (startBase != null) {
				// Scrolls the banner backdrop one texel per frame and wraps at 512.
				mStartScroll = (mStartScroll + 1) % 512;
				startBase.GetComponent<SimpleSprite>().SetLowerLeftPixel(mStartScroll, 122);
			}
		} else {
			if (appPaused) {
				if (!myChari.IsMiss() && !myChari.IsGoal()) {
					if (!thisCamera.GetComponent<ResultMenu>().IsPause()) {
						thisCamera.GetComponent<ResultMenu>().SetPause();
					}
					pauseFlag = true;
				}
			}
		}
		
		// PAUSE 2
		appPaused = false;
		if (!pauseFlag) {
			// touch control
			if (pressFlag) {
		        foreach (Touch touch in Input.touches) {
					TouchPhase phase = touch.phase;
					int fingerId = touch.fingerId;
					int posX = (int)touch.position.x;
					int posY = (int)touch.position.y;
	            	if (phase == TouchPhase.Began) {
						// Converts a touch to a virtual space 480 units tall centred on the
						// screen. On 1920x1080, a touch at (100, 1000) maps to x = -860*480/1080 =
						// -382 and y = 460*480/1080 = 204.
						int thisX = (posX - Screen.width / 2) * 480 / Screen.height;
						int thisY = (posY - Screen.height / 2) * 480 / Screen.height;
						if (mStartSequence > 4) {	// 開始演出中は押せない
							if (PauseButton != null) {
								int diffX = (int)(PauseButton.transform.position.x - thisX);
								int diffY = (int)(PauseButton.transform.position.y - thisY);
								// A touch hits the pause button when it lands within 60 units of
								// it (60² = 3600). The rest of the frame is skipped once paused,
								// so that touch does not also trigger a jump.
								if ((diffX * diffX) + (diffY * diffY) <= 3600){
									// ゴール演出中はおいそれと中断できない
									if (!myChari.IsMiss() && !myChari.IsGoal()) {
										AudioManager.SeOut(SeDataIndex.SE_KETTEI);
										thisCamera.GetComponent<ResultMenu>().SetPause();
										pauseFlag = true;
										
										ChariStockButton.SlideIn();
										return;
									}
								}
							}
						}
						// Any other new touch is a jump. jumpButton is a one-frame press cleared
						// near the end of Update. jumpLevel stays 1 while that finger is held and
						// drops to 0 when it lifts.
						pressId = fingerId;
						jumpButton = 1;
						jumpLevel = 1;
					} else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
						if (moveFlag && fingerId == moveId) {
							// While a tracked drag is active, every 40 pixels of horizontal drag
							// is one step of keyPress.
							keyPress = (posX - moveBaseX) / 40;
							joyNow = (posX - moveBaseX) * 480 / Screen.width;
						}
					} else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
						if (fingerId == moveId) {
							moveFlag = false;
						}
						if (fingerId == pressId) {
							jumpLevel = 0;
						}
	           		}
				}
				
				// With no drag, the joypad deflection halves every frame back toward 0.
				if (!moveFlag && joyNow != 0) {
					joyNow /= 2;
				}
			}

			float GVEL = 0.0166f;
			float RATIO_SPEED = 1;
			// 変量増加フレーム
			if (IsGrandPrix) {
				if (!myChari.IsMiss()) {
					int runDistance = (int)((myChari.GetPosX() - 6600) * 3 / 100);
					if (runDistance < 0) {
						runDistance = 0;
					}

					float addSpeed;
					if (runDistance == 0) {
						addSpeed = 0;
					} else {
						addSpeed = 25 * runDistance / 10000f;
						if (addSpeed > 25f) {
							addSpeed = 25;
						}
					}

					if (addSpeed < 0) {
						addSpeed = 0;
					}
					myChari.sFixedTime = 1f / (60f - addSpeed);
					stage.sFixedTime = 1f / (60f - addSpeed);
					myRuns = runDistance;
					TalbetoController.setScore(runDistance);
				}
				// The distance readout only creates digit sprites from the first non-zero digit,
				// and the last digit is always shown. Once created, a sprite stays. For 1234, the
				// 100000 and 10000 places are skipped and slots 2–5 show 1, 2, 3 and 4. The
				// display is capped at 999999 and myRuns is restored afterwards.
				int JOYPOS_X = (Screen.width * 240 / Screen.height) - 18 - 80;
				int tmp = myRuns;
				if (myRuns > 999999) {
					myRuns = 999999;
				}
				int KETASU = 6;
				int posY = 215;
				// The HUD sits 135 units higher during the countdown and slides down 1.5 units per
				// frame during sequence 4.
				if (mStartSequence <= 3) {
					posY += 135;
				} else if (mStartSequence == 4) {
					posY += (135 - mCount * 3 / 2);
				}
				int decaL = 100000;
				for (int i = 0; i < KETASU; i++) {
					if (MeterDisp[i] == null) {
						if (i == KETASU - 1 || myRuns / decaL > 0) {
							MeterDisp[i] = Instantiate(prefabPartsSet[0], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
							MeterDisp[i].layer = 9;
						}
					}
					if (MeterDisp[i] != null) {
						MeterDisp[i].transform.localPosition = new Vector3(-JOYPOS_X + 32*i, posY, 10f);
						MeterDisp[i].GetComponent<PartsSet>().SetParts(0, PartsSet.P_NUMBER_0 + (myRuns / decaL) % 10);
					}
					decaL /= 10;
				}
				if (MeterDisp[KETASU] == null) {
					MeterDisp[KETASU] = Instantiate(prefabPartsSet[0], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
					MeterDisp[KETASU].layer = 9;
					MeterDisp[KETASU].GetComponent<PartsSet>().SetParts(0, PartsSet.P_METER);
				}
				MeterDisp[KETASU].transform.localPosition = new Vector3(-JOYPOS_X + 24 * 8 + 3, posY, 10f);
				if (MeterDisp[KETASU + 1] == null) {
					MeterDisp[KETASU + 1] = Instantiate(prefabPartsSet[1], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
					MeterDisp[KETASU + 1].layer = 9;
					MeterDisp[KETASU + 1].GetComponent<PartsSet>().SetParts(1, 44, 1, 215, 248);
				}
				MeterDisp[KETASU + 1].transform.localPosition = new Vector3(-JOYPOS_X + 99, posY, 10.1f);
				
				myRuns = tmp;
				
				//Text新規作成(新しいスコアまで)
				SetTargetScore(-JOYPOS_X, posY - 50);
			} else {
				// Normal courses use a fixed 0.0166 s step, about 1/60, every frame.
				myChari.sFixedTime = RATIO_SPEED * GVEL;
				stage.sFixedTime = RATIO_SPEED * GVEL;
				int JOYPOS_X = (Screen.width * 240 / Screen.height) - 30 - 80;
				int posY = 210;
				// The coin HUD follows the same slide-in: 90 units high during the countdown,
				// dropping one unit per frame during sequence 4.
				if (mStartSequence <= 3) {
					posY += 90;
				} else if (mStartSequence == 4) {
					posY += (90 - mCount);
				}
				for (int i = 0; i < 3; i++) {
					if (MeterDisp[i] == null) {
						MeterDisp[i] = Instantiate(prefabPartsSet[0], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
						MeterDisp[i].layer = 9;
						MeterDisp[i].GetComponent<PartsSet>().SetParts(0, PartsSet.P_GET_COIN_BASE);
						MeterDisp[i].transform.localScale = new Vector3(0.73f, 0.73f, 1f);
					}
					if (MeterDisp[i] != null) {
						MeterDisp[i].transform.localPosition = new Vector3(-JOYPOS_X + 56*i, posY, 10f);
					}
					if (mCoinGetFlag[i]) {
						if (MeterDisp[i + 3] == null) {
							MeterDisp[i + 3] = Instantiate(prefabPartsSet[0], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
							MeterDisp[i + 3].layer = 9;
							MeterDisp[i + 3].GetComponent<PartsSet>().SetParts(0, PartsSet.P_GET_COIN);
							MeterDisp[i + 3].transform.localScale = new Vector3(0.73f, 0.73f, 1f);
						}
						if (MeterDisp[i + 3] != null) {
							MeterDisp[i + 3].transform.localPosition = new Vector3(-JOYPOS_X + 56*i, posY, 9.0f);
						}
					}
				}
			}
			
			// Created lazily on the first unpaused frame. Its position only changes during the
			// countdown and slide-in, and stays put afterwards.
			if (PauseButton == null) {
				PauseButton = Instantiate(prefabPartsSet[1], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
				PauseButton.layer = 9;
				PauseButton.GetComponent<PartsSet>().SetParts(1, 26);
			}
			if (mStartSequence <= 3) {
				PauseButton.transform.localPosition = new Vector3(-Screen.width * 240 / Screen.height + 37, 292, 10f);
			} else if (mStartSequence == 4) {
				PauseButton.transform.localPosition = new Vector3(-Screen.width * 240 / Screen.height + 37, 292-mCount, 10f);				
			}
		
			myChari.sFixedTimeHalf = myChari.sFixedTime * 0.5f;
			// The stage simulates objects from the left screen edge minus 50 to the look-ahead
			// edge plus 50, and is told whether fever is active.
			stage.updateFrame(cameraX - HALF_WIDTH / cameraScale - 50, 
							  cameraX + HALF_WIDTH_ADD + 50, 
							  myChari.GetPosX(),
							  (feverTime > 0));
			
			bgAnime.MoveBG(cameraX, cameraY, feverTime);
			
			myChari.updateFrame(keyPress, jumpButton, jumpLevel);
			
			// RIVALS
			for (int i = 0; i < MAX_RIVALS; i++) {
				if (rivalObj[i] != null && rivalObj[i].activeSelf) {
					// Rivals use the player's timestep, so the Grand Prix speed-up applies to them
					// as well.
					rivals[i].sFixedTime = myChari.sFixedTime;
					rivals[i].sFixedTimeHalf = myChari.sFixedTimeHalf;
					rivals[i].updateFrame(0, 0, 0);
					
					// A rival that has missed shows its crash offset and is hidden once it falls
					// 600 below the camera or is two half widths behind. A rival that runs two
					// half widths ahead is recycled to start again behind the camera.
					if (rivals[i].IsMiss()) {
						rivalObj[i].GetComponent<SimpleSprite>().SetOffset(new Vector3(0.0f, -67f, 0.0f));
						if (rivals[i].GetPosY() < cameraY - 600 || rivals[i].GetPosX() < cameraX - HALF_WIDTH * 2) {
							rivalObj[i].SetActive(false);
						}
					} 
					if (rivals[i].GetPosX() > cameraX + HALF_WIDTH * 2) {
						rivalObj[i].SetActive(false);
						rivals[i].resetVehicle();
						rivals[i].SetRival(cameraX - HALF_WIDTH);
						rivalObj[i].GetComponent<SimpleSprite>().SetOffset(new Vector3(0, 0, 0));
					}
					rivalObj[i].transform.position = new Vector3(rivals[i].GetPosX(), rivals[i].GetPosY(), 1.01f);
					rivalObj[i].transform.eulerAngles = new Vector3(0f, 0f, rivals[i].GetAngle());
					SetChariSprite(false, rivalObj[i].GetComponent<SimpleSprite>(), rivals[i].GetChariAnimeNo(), rivals[i].GetJumpCount(), 512);
				}
			}

		} // end of myChari control
		
		int updateFrames = 0;
		
		// CAMERA CONTROL -=- MYCHARI ONLY
		if (pauseFlag) {	// ポーズ中
		} else if (myChari.IsMiss()) {	// MISS
			// On the first miss frame every attachment is hidden. After a 30-frame pause the
			// result is shown once: Grand Prix scores and achievements are submitted first, and
			// the highscore bonus is checked before the new highscore and total are saved, because
			// CheckHighscoreBonus compares against the old values.
			if(missSequence == 0)
			{
				myChariObj.GetComponent<SimpleSprite>().SetOffset(new Vector3(0.0f, -67f, 0.0f));
				myChariJet.SetActive(false);
				myChariInfo.SetActive(false);
				myChariWater.SetActive(false);
				frogMeterBase.SetActive(false);
				frogMeter.SetActive(false);
				myChariSwamp.SetActive(false);
				//変身終了
				if (IsCrayon || IsRider) {
					myChariInfoX.SetActive(false);
				}
			}
			if (missSequence < 30) {
				missSequence ++;
			} else if (missSequence == 30) {
				//GPじゃないとき呼び出すとエラー起こる。
				if (IsGrandPrix) {
					// ScoreSending
					if (TalbetoController.isLoggedinMember()){
						FriendRankingManager.SendScore(TalbetoController.getScore());
					}
					if (TalbetoController.getScore() >= 10000){
						SocialManager.Achieved10000mGrandPrix();
					}

					SocialManager.AchievedFirstChallengeGrandPrix();

					SocialManager.SendGrandPrixScore(TalbetoController.getScore());
					CheckHighscoreBonus(myRuns);
					DataManager.SaveData.PushHighscoreAndTotal(myRuns);
					DataManager.Save();


				}
				IsRankingDispFlag = false;
				thisCamera.GetComponent<ResultMenu>().SetFailed(IsGrandPrix, myRuns);
				missSequence++;
				ChariStockButton.SetButtonEnable(true);
				ChariStockButton.SlideIn();
			} else  if (IsGrandPrix && thisCamera.GetComponent<ResultMenu>().IsGoRanking()){
				if (IsRankingDispFlag) {
					if (FriendRanking.IsShowing == false) {
						thisCamera.GetComponent<ResultMenu>().ResetFlags();
						IsRankingDispFlag = false;
						thisCamera.GetComponent<ResultMenu>().SetResultGP(myRuns);
					}
				} else {
					if (FriendRanking.IsShowing == false) {
						FriendRanking.ShowRankingDialog(true);
						IsRankingDispFlag = true;
					}
				}
			}
		} else if (myChari.IsGoal()) {	// GOAL
			if (m_cameraOffsetY < -200) {
				if (m_cameraOffsetFrame > 0) {
					m_cameraOffsetFrame--;
				} else {
					m_cameraOffsetY += 1;
				}
			}


			// At the goal the camera target moves from the stop height to the goal height over 60
			// frames; at frame 30 it is halfway between them. The camera then follows the same
			// down-90 %, at-most-150-below and limit rules as normal play.
			goalCameraCounter++;
			int goalCameraInterval = goalCameraCounter;
			if (goalCameraInterval > 60) { goalCameraInterval = 60; }
			float goalTopPos = myChari.GetGoalPosY();
			float goalBottomPos = myChari.GetStopPosY();
			float goalThisPos = goalBottomPos + (goalTopPos - goalBottomPos) * goalCameraInterval / 60;
			if (goalThisPos - cameraY < 0) {
				cameraY += (goalThisPos - cameraY) * 0.9f;
			}
			if (cameraY < goalThisPos - 150) {
				cameraY = goalThisPos - 150;
			}
			if (cameraY < cameraDownLimit) {
				cameraY = cameraDownLimit;
			}
			if (cameraY > cameraUpLimit) {
				cameraY = cameraUpLimit;
			}
			mCameraPos.x = cameraX;
			mCameraPos.y = cameraY - m_cameraOffsetY;
			thisCamera.transform.position = mCameraPos;
			if (myChari.IsGoalEnd()) {
				if (stageNo == 101) {
					SocialManager.AchievedFirstChallengeMoon();
				} else if (stageNo < AppConst.SpecialStageIDStart) {
					SocialManager.AchievedFirstChallengeGalaxyTour();
					if(stageNo>AppConst.TOUR_NORMAL_STAGE_NUM)
					{
						SocialManager.AchievedCompleteGalaxyTour();
					}
				}
				// Goal text starts at 4x and shrinks 0.5083333 per frame, reaching 0.95 after 6
				// frames. It then grows 0.05 to 1.0 in one frame and slides in the stock button.
				// From sequence 2 it counts up, and at 120 it saves, removes the text and shows
				// the result. That step runs once because the counter has already passed 120 on
				// later frames.
				if (mGoalSequence == 0)
				{
					if(goalText == null)
					{
						goalText = Instantiate (prefabPartsSet[1], new Vector3 (0, 0, 0.9f), Quaternion.identity) as GameObject; 
						goalText.layer=9;
						goalText.GetComponent<PartsSet> ().SetParts (1, 5);
						goalText.transform.localScale = new Vector3 (4f, 4f, 1f);
					}
					else
					{
						Vector3 thisScale = goalText.transform.localScale;
						if (thisScale.x > 0.95f || thisScale.y > 0.95f)
						{
							float addSize = 0.5083333f;
							float scaleX = thisScale.x - addSize <= 0.95f ? 0.95f : (thisScale.x - addSize); 
							float scaleY = thisScale.y - addSize <= 0.95f ? 0.95f : (thisScale.y - addSize); 
							thisScale = new Vector3 (scaleX, scaleY, thisScale.z);
							goalText.transform.localScale = thisScale;
						}
						else
						{
							mGoalSequence++;
						}
					}
				}
				else if (mGoalSequence == 1)
				{
					Vector3 thisScale = goalText.transform.localScale;
					if (thisScale.x < 1f || thisScale.y < 1f)
					{
						float addSize = 0.95f - 1f;
						float scaleX = thisScale.x - addSize >= 1f ? 1f : (thisScale.x - addSize); 
						float scaleY = thisScale.y - addSize >= 1f ? 1f : (thisScale.y - addSize); 
						thisScale = new Vector3 (scaleX, scaleY, thisScale.z);
						goalText.transform.localScale = thisScale;
					}
					else
					{
						mGoalSequence++;
						
						ChariStockButton.SetButtonEnable(true);
						ChariStockButton.SlideIn();
					}
				}
				else if (mGoalSequence >= 2)
				{
					mGoalSequence++;
					if (mGoalSequence == 120)
					{
						GoalAndSave();
						goalText.SetActive (false);
						goalText.GetComponent<PartsSet> ().Delete ();
						DestroyImmediate (goalText);
						thisCamera.GetComponent<ResultMenu> ().SetResult(mCoinGetFlag);
						mGoalSequence++;
					}
				}
			}
			
			PowerUpAnime();
		} else {
			if (m_cameraOffsetY < -200) {
				if (m_cameraOffsetFrame > 0) {
					m_cameraOffsetFrame--;
				} else {
					m_cameraOffsetY += 1;
				}
			}

			// Play time only advances while running normally, not while paused, missed or at the
			// goal.
			gameTime += myChari.sFixedTime;
			
			cameraX = myChari.GetPosX() + 
					  myChari.GetCameraOffset() * (1462 /* HALF_WIDTH */ / cameraScale - 40);
			// The camera follows a falling rider at 90 % of the gap per frame: cameraY 1000 with
			// the rider at 900 becomes 910. It never falls more than 150 below the rider: a rider
			// at 1300 snaps cameraY to 1150. The limits are applied last.
			if (myChari.GetPosY() - cameraY < 0) {
				cameraY += (myChari.GetPosY() - cameraY) * 0.9f;
			}
			if (cameraY < myChari.GetPosY() - 150) {
				cameraY = myChari.GetPosY() - 150;
			}
			if (cameraY < cameraDownLimit) {
				cameraY = cameraDownLimit;
			}
			if (cameraY > cameraUpLimit) {
				cameraY = cameraUpLimit;
			}
			
			// Appends segments until the stage's end lies beyond the look-ahead edge, so addWall
			// always has data to stream.
			while (cameraX + HALF_WIDTH_ADD + 50 >= stage.offsetX) {
				updateFrames++;
				addCourse();
			}
			
			bottomY = (int)(cameraY - (HALF_HEIGHT / cameraScale));
			addWall((int)(cameraX + HALF_WIDTH_ADD + 50));
			mCameraPos.x = cameraX;
			mCameraPos.y = cameraY - m_cameraOffsetY;
			thisCamera.transform.position = mCameraPos;
			
			// 沼オブジェクト
			if (myChari.InSwamp()) {
				if (!myChariSwamp.activeSelf) {
					mChariSwampPos.x = myChari.GetPosX() - 60;
					mChariSwampPos.y = myChari.GetSwampHeight() + 45;
					myChariSwamp.transform.position = mChariSwampPos;
				} else {
					mChariSwampPos.x -= 4;
					mChariSwampPos.y --;
					myChariSwamp.transform.position = mChariSwampPos;
				}
				myChariSwamp.SetActive(true);
			} else {
				myChariSwamp.SetActive(false);
			}
			
			// 水中エフェクト
			if (myChari.GetInWater()) {
				mWaterAnimeNo ++;
				if (mWaterAnimeNo > 9) {
					mWaterAnimeNo = 9;
					myChariEffect3.SetActive(true);
				}
				myChariWater.SetActive(true);
			} else if (mWaterAnimeNo > 0) {
				myChariEffect3.SetActive(false);
				mWaterAnimeNo --;
				if (mWaterAnimeNo == 0) {
					myChariWater.SetActive(false);
				}
			}
			
			if (mWaterAnimeNo > 0) {
				myChariWater.GetComponent<PartsSet>().SetParts(0, PartsSet.P_WATER_HELMET_1 + (mWaterAnimeNo - 1) / 3);
			}
			PowerUpAnime();
		} // END of PLAY CONTROL
		
		// フレームカウンタ
		float newTime = Time.realtimeSinceStartup;
		// Instant frame rate from wall-clock time. Anything under 2 is treated as 60, which
		// absorbs long stalls. Rates under 55 are appended to a short log that drops its oldest
		// entry once it passes 20 characters.
		int nowProfile = (int)(1 / (newTime - oldTime));
		if (nowProfile < 2) { nowProfile = 60; }
		profileFlag = nowProfile < 40;
		oldTime = newTime;
		if (nowProfile < 55) {
			frame += nowProfile + " ";
		}
		//DISPLAYPROFILE
		if (frame.Length > 20) {
			frame = frame.Substring(frame.IndexOf(" ")+1);
		}
		
		// 自分のチャリ
		mChariPos.x = myChari.GetPosX();
		mChariPos.y = myChari.GetPosY();
		mChariAngle.z = myChari.GetAngle();
		// The IsCrayon sprite is shifted 8 units along the rider's down direction: at angle 0 it
		// moves 8 down, and at 90° it moves 8 along +x.
		if (IsCrayon) {
			mChariPos.x += 8 * Mathf.Sin(mChariAngle.z * Mathf.Deg2Rad);
			mChariPos.y -= 8 * Mathf.Cos(mChariAngle.z * Mathf.Deg2Rad);
		}
		myChariObj.transform.position = mChariPos;
		myChariObj.transform.eulerAngles = mChariAngle;
		SetChariSprite(true, myChariObj.GetComponent<SimpleSprite>(), myChari.GetChariAnimeNo(), myChari.GetJumpCount(), 0);
		
		// Clears the one-frame jump press after the player has consumed it.
		jumpButton = 0;
		
		// Fever Time
		if (feverTime > 0) {
			feverTime--;
		}

		pauseFlag = thisCamera.GetComponent<ResultMenu>().IsPause();
	}

	/// <summary>
	/// Shows the attachment and info sprite for the active power-up. Only the first positive timer
	/// in the order jet, glider, propeller, wing, frog, drill, web is drawn. Most timers show a
	/// label at 7 or more, a countdown digit below 5 and nothing in between; jet uses its own
	/// bands. The frog meter is hidden whenever the frog timer is not running.
	/// </summary>
	private void PowerUpAnime()
	{
		float jetTimer = myChari.GetJetTimer();
		float gliderTimer = myChari.GetGliderTimer();
		float propellerTimer = myChari.GetPropellerTimer();
		float wingTimer = myChari.GetWingTimer();
		float webTimer = myChari.GetWebTimer();
		float frogTimer = myChari.GetFrogTimer();
		if (frogTimer <= 0) {
			frogMeterBase.SetActive(false);
			frogMeter.SetActive(false);
		}
		float drillTimer = myChari.GetDrillTimer();
		// Cleared each call so only the branch that applies this frame shows it again.
		if (IsRider || IsCrayon) {myChariInfoX.SetActive(false);}
		float infoZ = -2.0f;
		if (jetTimer > 0) {
			jetCounter ++;
			if (IsRider || IsCrayon) {} else {
				myChariJet.transform.localPosition = new Vector3(-75f, 25f, -0.1f);
				myChariJet.SetActive(true);
				// Jet flames cycle through 4 frames, one per Update (jetCounter & 3).
				myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_ROCKET + (jetCounter&3));
			}
			// Jet shows its label from 3.5 and a digit below 3, using (int)(timer * 1.667): a
			// timer of 2.5 gives digit offset 4.
			if (jetTimer >= 3.5f) {
				if (IsRider) {
					myChariInfoX.GetComponent<PartsSet>().SetParts(6, 45);
					myChariInfoX.SetActive(true);
				} else if (IsCrayon) {
					myChariInfoX.GetComponent<PartsSet>().SetParts(7, 14);
					myChariInfoX.SetActive(true);
				} else {
					myChariInfo.GetComponent<PartsSet>().SetParts(0, 5, 0, 128, 256, 128, 256);
					myChariInfo.transform.localPosition = new Vector3(80, 256, infoZ);
					myChariInfo.SetActive(true);
				}
			} else if (jetTimer < 3f) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COUNTDOWN_1 + (int)(jetTimer * 1.667f), 0, 123, 246, 125, 250);
				myChariInfo.transform.localPosition = new Vector3(0.0f, 256.0f, infoZ);
				myChariInfo.SetActive(true);
			} else {
				myChariInfo.SetActive(false);
			}
		} else if (gliderTimer > 0) {
			myChariJet.transform.localPosition = new Vector3(10f, 32f, -0.1f);
			myChariJet.SetActive(true);
			myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_GLIDER);
			if (gliderTimer >= 7) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, 3, 0, 128, 256, 128, 256);
				myChariInfo.transform.localPosition = new Vector3(80, 256, infoZ);
				myChariInfo.SetActive(true);
			} else if (gliderTimer < 5) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COUNTDOWN_1 + (int)gliderTimer, 0, 123, 246, 125, 250);
				myChariInfo.transform.localPosition = new Vector3(0.0f, 256.0f, infoZ);
				myChariInfo.SetActive(true);
			} else {
				myChariInfo.SetActive(false);
			}
		} else if (propellerTimer > 0) {
			jetCounter ++;
			if (IsRider || IsCrayon) {} else {
				
				if (IsMiku) {
					myChariJet.transform.localPosition = new Vector3(15f, 130f, -0.1f);
				} else {
					myChariJet.transform.localPosition = new Vector3(0f, 120f, -0.1f);
				}
				
				myChariJet.SetActive(true);
				
				myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_PROPELLER + (jetCounter&1));
			}
			if (propellerTimer >= 7) {
				if (IsRider) {
					myChariInfoX.GetComponent<PartsSet>().SetParts(6, 44);
					myChariInfoX.SetActive(true);
				} else if (IsCrayon) {
					myChariInfoX.GetComponent<PartsSet>().SetParts(7, 13);
					myChariInfoX.SetActive(true);
				} else {
					myChariInfo.GetComponent<PartsSet>().SetParts(0, 4, 0, 128, 256, 128, 256);
					myChariInfo.transform.localPosition = new Vector3(80, 256, infoZ);
					myChariInfo.SetActive(true);
				}
			} else if (propellerTimer < 5) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COUNTDOWN_1 + (int)propellerTimer, 0, 123, 246, 125, 250);
				myChariInfo.transform.localPosition = new Vector3(0.0f, 256.0f, infoZ);
				myChariInfo.SetActive(true);
			} else {
				myChariInfo.SetActive(false);
			}
		} else if (wingTimer > 0) {
			jetCounter ++;
			if (IsMiku) {
				//初音
				myChariJet.transform.localPosition = new Vector3(-44f, 55f, -0.1f);
			} else {
				myChariJet.transform.localPosition = new Vector3(-47f, 55f, -0.1f);
			}
			
			myChariJet.SetActive(true);
			// Wing frames advance every 3 updates through the pattern 0, 1, 2, 3, 1, so the flap
			// swings back rather than jumping.
			int wingAnime = jetCounter / 3 % 5;
			if (wingAnime == 4) wingAnime = 1;
			myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_WING + wingAnime);
			if (wingTimer >= 7) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, 2, 0, 128, 256, 128, 256);
				myChariInfo.transform.localPosition = new Vector3(80, 256, infoZ);
				myChariInfo.SetActive(true);
			} else if (wingTimer < 5) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COUNTDOWN_1 + (int)wingTimer, 0, 123, 246, 125, 250);
				myChariInfo.transform.localPosition = new Vector3(0.0f, 256.0f, infoZ);
				myChariInfo.SetActive(true);
			} else {
				myChariInfo.SetActive(false);
			}
		} else if (frogTimer > 0) {
			if (IsMiku) {
				//初音
				myChariJet.transform.localPosition = new Vector3(-13f, 51f, -0.2f);
			} else {
				myChariJet.transform.localPosition = new Vector3(-26f, 56f, -0.2f);
			}

			myChariJet.SetActive(true);
			myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_FROG + myChari.GetFrogAnime());
			if (frogTimer >= 7) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, 1, 0, 128, 256, 128, 256);
				myChariInfo.transform.localPosition = new Vector3(80, 256, infoZ);
				myChariInfo.SetActive(true);
			} else if (frogTimer < 5) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COUNTDOWN_1 + (int)frogTimer, 0, 123, 246, 125, 250);
				myChariInfo.transform.localPosition = new Vector3(0.0f, 256.0f, infoZ);
				myChariInfo.SetActive(true);
			} else {
				myChariInfo.SetActive(false);
			}
			int tmpPower = myChari.GetFrogPower();
			// Meter height is power * 106 / 120 + 2: a power of 60 gives 55 and 120 gives the full
			// 108. At 0 only the empty base is shown.
			frogMeter.GetComponent<PartsSet>().SetSize(32, tmpPower * 106 / 120 + 2);
			frogMeterBase.SetActive(true);
			frogMeter.SetActive(tmpPower > 0);
		} else if (drillTimer > 0) {
			jetCounter ++;
			if (IsRider) {} else {
				if (IsMiku) {
					// 初音
					myChariJet.transform.localPosition = new Vector3(45f, 65f, -0.1f);
				} else {
					myChariJet.transform.localPosition = new Vector3(40f, 65f, -0.1f);
				}
				
				myChariJet.SetActive(true);
				// Drill frames change every 6 updates and cycle through four frames.
				myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_BIKE_DRILL + (jetCounter/ 6 & 3));
			}
			if (drillTimer >= 7) {
				if (IsRider) {
					myChariInfoX.GetComponent<PartsSet>().SetParts(6, 43);
					myChariInfoX.SetActive(true);
				} else {
					myChariInfo.GetComponent<PartsSet>().SetParts(0, 0, 0, 128, 256, 128, 256);
					myChariInfo.transform.localPosition = new Vector3(80, 256, -0.2f);
					myChariInfo.SetActive(true);
				}
			} else if (drillTimer < 5) {
				myChariInfo.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COUNTDOWN_1 + (int)drillTimer, 0, 123, 246, 125, 250);
				myChariInfo.transform.localPosition = new Vector3(0, 256, -0.2f);
				myChariInfo.SetActive(true);
			} else {
				myChariInfo.SetActive(false);
			}
		} else if (webTimer > 0) {
			myChariJet.transform.localPosition = new Vector3(5f, 100, -0.1f);
			myChariJet.SetActive(true);
			myChariJet.GetComponent<PartsSet>().SetParts(0, PartsSet.P_COBWEB, 0, 96, 132, 96, 132);
			myChariInfo.SetActive(false);
		} else {
			myChariJet.SetActive(false);
			myChariInfo.SetActive(false);
		}
	}

	// 自分と敵のスプライト作成(PlayerならTrue)
	private void SetChariSprite(bool IsPlayer, SimpleSprite chariSprite, int animeNo, int jumpCnt, int offsetX)
	{
		int xMax, yMax, texX, texY;
			
		int henshinCount = myChari.GetHenshinFrame();
		// IsCrayon cells are 144 wide, 7 per row. animeNo 9 gives texX 288 and texY 1*136 + 136 =
		// 272. From henshin frame 40, with jet or propeller active, the taller 152-unit rows
		// starting 408 higher are used, shifted by three cells.
		if (IsCrayon) {	// ニンジャマン
			xMax = 144;
			if (henshinCount >= 40 && (myChari.GetJetTimer() > 0 || myChari.GetPropellerTimer() > 0)) {
				yMax = 152;
				texX = ((animeNo + 3) % 7) * xMax;
				texY = ((animeNo + 3) / 7) * yMax + 408 + yMax;
			} else {
				yMax = 136;
				texX = (animeNo % 7) * xMax;
				texY = (animeNo / 7) * yMax + yMax;
			}
			
			if (henshinCount > 0) {
				if (henshinCount == 1) {
					FadeColor.a = 0;
					myHenshinParts4.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts1.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts2.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts3.GetComponent<PartsSet>().SetColor(FadeColor);
				}
				
				// Frames 1–5 open the overlay vertically and fade it in at 0.2 per frame. Frames
				// 6–65 scroll its three strips; the texel offset (n*10 + k) % 882 + 142 stays
				// within 142–1023. Frames 61–64 close the overlay again and frame 65 hides it.
				if (henshinCount <= 5) {							// ベルト光る
					FadeColor.a = 0.2f * henshinCount;
					myHenshinBase.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinBase.transform.localScale = new Vector3(1f, henshinCount * 0.2f, 1f);
					myHenshinBase.SetActive(true);
				} else if (henshinCount <= 65) {
					if (henshinCount <= 25) {
						myHenshinParts4.GetComponent<PartsSet>().SetPartsBottomLeft(7, 5, 0,
						                                                            736 - (henshinCount - 5) * 500 / 20);	//まみたろう
					}
					if (henshinCount <= 10) {
						FadeColor.a = 0.2f * (henshinCount - 5);
						myHenshinParts4.GetComponent<PartsSet>().SetColor(FadeColor);
						FadeColor.a = 0.14f *(henshinCount - 5);
						myHenshinParts1.GetComponent<PartsSet>().SetColor(FadeColor);
						FadeColor.a = 0.16f *(henshinCount - 5);
						myHenshinParts2.GetComponent<PartsSet>().SetColor(FadeColor);
						FadeColor.a = 0.16f *(henshinCount - 5);
						myHenshinParts3.GetComponent<PartsSet>().SetColor(FadeColor);
					}
					myHenshinParts1.GetComponent<PartsSet>().SetPartsBottomLeft(7, 9, 0, (henshinCount * 10)        % 882 + 142);
					myHenshinParts2.GetComponent<PartsSet>().SetPartsBottomLeft(7, 9, 0, (henshinCount * 10 + 256) % 882 + 142);
					myHenshinParts3.GetComponent<PartsSet>().SetPartsBottomLeft(7, 9, 0, (henshinCount * 10 + 512) % 882 + 142);
					
					if (henshinCount == 65) {
						myHenshinBase.SetActive(false);
					} else if (henshinCount >= 61) {	// ベルト光る
						FadeColor.a = 0.2f * (65 - henshinCount);
						myHenshinBase.GetComponent<PartsSet>().SetColor(FadeColor);
						myHenshinBase.transform.localScale = new Vector3(1f, (65 - henshinCount) * 0.2f, 1f); 
					}
					// Three sparkles start 4 frames apart (24, 28 and 32) and each runs 20 frames.
					// The phase (n - start) % 10 drives a triangle fade and grows the scale by
					// 0.28125 per step: phase 5 gives alpha 1 and scale 1.40625.
					if (henshinCount >= 24 && henshinCount <= 43) {
						int tmpHenshin = (henshinCount - 23) % 10;
						if (tmpHenshin <= 5) {
							FadeColor.a = tmpHenshin * 0.2f;
						} else {
							FadeColor.a = (10 - tmpHenshin) * 0.2f;
						}
						myChariHenshin1.GetComponent<PartsSet>().SetColor(FadeColor);
						myChariHenshin1.transform.localScale = new Vector3 (tmpHenshin * 0.28125f, tmpHenshin * 0.28125f, 1f);
						myChariHenshin1.SetActive(true);
					} else {
						myChariHenshin1.SetActive(false);
					}
					if (henshinCount >= 28 && henshinCount <= 47) {
						int tmpHenshin = (henshinCount - 27) % 10;
						if (tmpHenshin <= 5) {
							FadeColor.a = tmpHenshin * 0.2f;
						} else {
							FadeColor.a = (10 - tmpHenshin) * 0.2f;
						}
						myChariHenshin2.GetComponent<PartsSet>().SetColor(FadeColor);
						myChariHenshin2.transform.localScale = new Vector3 (tmpHenshin * 0.28125f, tmpHenshin * 0.28125f, 1f);
						myChariHenshin2.SetActive(true);
					} else {
						myChariHenshin2.SetActive(false);
					}
					if (henshinCount >= 32 && henshinCount <= 51) {
						int tmpHenshin = (henshinCount - 31) % 10;
						if (tmpHenshin <= 5) {
							FadeColor.a = tmpHenshin * 0.2f;
						} else {
							FadeColor.a = (10 - tmpHenshin) * 0.2f;
						}
						myChariHenshin3.GetComponent<PartsSet>().SetColor(FadeColor);
						myChariHenshin3.transform.localScale = new Vector3 (tmpHenshin * 0.28125f, tmpHenshin * 0.28125f, 1f);
						myChariHenshin3.SetActive(true);
					} else {
						myChariHenshin3.SetActive(false);
					}
				}				
				if(!pauseFlag && IsPlayer) { 
					myChari.UpdateHenshinFrame();
				}
			} else {
				myHenshinBase.SetActive(false);
				myChariHenshin1.SetActive(false);
				myChariHenshin2.SetActive(false);
				myChariHenshin3.SetActive(false);
			}
		} else if (IsMiku) {
			//初音
			xMax = 170;
			yMax = 200;
			texX = (animeNo % 6) * xMax;
			texY = ((animeNo / 6) + 1) * yMax;
			if (jumpCnt > 0 && (jumpCnt - 1) % 4 != 0 && !myChariJet.activeSelf) {
				texX = ((jumpCnt - 1) % 4) * xMax;
				texY = 5 * yMax;
			}
		} else {				// レッドマン等
			// Default cells are 100x100 with 8-unit gaps, 5 per row: texX = (a % 5)*100 + offsetX
			// and texY = (a / 5)*108 + 8 + height. For a = 7, texX is 200 and texY is 216. Rivals
			// pass offsetX 512 to use the right half of the sheet.
			xMax = 100;
			yMax = 100;
			int yStep = yMax;
			int yMas = 8;
			int tmpAnime = animeNo;
			
			// From the third jump onward, frames 25, 26, 24, 27 repeat. The third of these, frame
			// 24, uses a 120-unit-tall cell.
			if (jumpCnt >= 3) {
				int tmpJump = (jumpCnt - 3) % 4;
				int[] jumpData = new int[]{25, 26, 24, 27};
				tmpAnime = jumpData[tmpJump];
				if (tmpJump == 2) {	// drill
					yMax = 120;
				}
			}
			
			// On a wall miss, the player figure is drawn as a separate sprite at the vehicle's
			// player position, and the bike switches to frame 28.
			if (IsPlayer && !IsRider && myChari.IsMiss()) {
				int reason = myChari.GetMissReason();
				if (reason == ChariVehicle.WALL) {
					// WATER
					mChariPlayerPos.x = myChari.GetPlayerPosX();
					mChariPlayerPos.y = myChari.GetPlayerPosY() + 32 * Mathf.Sin(myChari.GetPlayerAngle() * Mathf.Deg2Rad);
					myChariPlayerObj.transform.position = mChariPlayerPos;
					myChariPlayerObj.transform.eulerAngles = new Vector3 (0f, 0f, myChari.GetPlayerAngle());
					SimpleSprite playerSprite = myChariPlayerObj.GetComponent<SimpleSprite>();
					playerSprite.SetPixelDimensions(56, 82);
					playerSprite.SetSize(56, 82);
					playerSprite.SetLowerLeftPixel(0, 786 + 100);
					myChariPlayerObj.SetActive(true);
					tmpAnime = 28;
				}
			}
			
			texX = (tmpAnime % 5) * xMax + offsetX;
			texY = (tmpAnime / 5) * (yStep + yMas) + yMas + yMax;
		
			// Frame 1 resets every overlay part and picks card art by power-up: jet, drill or
			// otherwise propeller. Frames 1–5 fade the belt in. Frames 6–15 drop the card by 2*(n
			// - 5)² units, so frame 10 lowers it by 50. Frames 16–18 turn the buckle and grow the
			// snake. Frames 19–27 hold the snake and then fade it. Frames 28–36 fade the blade.
			// Frames 64–68 fade the belt out and hide it at 68.
			if (IsRider && henshinCount > 0) {
				if (henshinCount == 1) {
					if (myChari.GetJetTimer() > 0) {
						myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 25);
						myChariHenshin2.GetComponent<PartsSet>().SetParts(6, 8);
						myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 33);
					} else if (myChari.GetDrillTimer() > 0) {
						myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 26);
						myChariHenshin2.GetComponent<PartsSet>().SetParts(6, 9);
						myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 34);
					} else {
						myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 24);
						myChariHenshin2.GetComponent<PartsSet>().SetParts(6, 7);
						myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 32);
					}
					
					myHenshinParts2.transform.localPosition = new Vector3(0, 228, -0.01f);
					FadeColor.a = 1;
					myHenshinParts2.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts1.transform.eulerAngles = new Vector3 (0, 0, 66);
					myHenshinParts3.GetComponent<PartsSet>().SetParts(6, 27);
					myHenshinParts3.transform.localPosition = new Vector3(0, -4, -0.015f);
					myHenshinParts3.SetActive(false);
					myHenshinParts4.SetActive(false);
					myChariHenshin1.GetComponent<PartsSet>().SetParts(6, 13);
					myChariHenshin1.GetComponent<PartsSet>().SetAnchor(SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER);
					myChariHenshin1.transform.localPosition = new Vector3 (0, 270, -0.1f);
					myChariHenshin2.transform.localPosition = new Vector3 (0, 250, -0.11f);
					myChariHenshin3.transform.localPosition = new Vector3 (0, 270, -0.12f);
					myChariHenshin1.SetActive(false);
					myChariHenshin2.SetActive(false);
					myChariHenshin3.SetActive(false);
				} 
				if (henshinCount <= 5) {
					FadeColor.a = 0.2f * henshinCount;
					myHenshinBase.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts1.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinBase.SetActive(true);
				} 
				else if (henshinCount <= 15) {	// エネルギー移動
					if (henshinCount == 6) {
						if (myChari.GetJetTimer() > 0) {
							myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 36);
						} else if (myChari.GetDrillTimer() > 0) {
							myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 37);
						} else {
							myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 35);
						}

					}
					myHenshinParts2.transform.localPosition = new Vector3(0, 228-(henshinCount-5) * (henshinCount-5) * 2, -0.01f);
				}
				else if (henshinCount <= 18) {	// ベルトマワル
					myHenshinParts1.transform.eulerAngles = new Vector3(0, 0, (18-henshinCount)*22);
					FadeColor.a = (henshinCount - 15) * 0.2f;
					myHenshinParts4.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts4.transform.localScale = new Vector3((henshinCount-15) * 0.167f, (henshinCount-15) * 0.167f, 1f);
					myHenshinParts4.SetActive(true);
					if (henshinCount == 18) {
						if (myChari.GetJetTimer() > 0) {
							myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 29);
						} else if (myChari.GetDrillTimer() > 0) {
							myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 30);
						} else {
							myHenshinParts2.GetComponent<PartsSet>().SetParts(6, 28);
						}
						myHenshinParts2.transform.localPosition = new Vector3(0, -4, -0.01f);
					}
				}
				else if (henshinCount <= 21) {	// ヘビ2回転
					FadeColor.a = 1;
					myHenshinParts4.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts4.transform.localScale = new Vector3((henshinCount - 15) * 0.167f, (henshinCount - 15) * 0.167f, 1f);
				} 
				else if (henshinCount <= 27) {	// ヘビ退場
					FadeColor.a = (27 - henshinCount) * 0.1647f;
					myHenshinParts4.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts4.transform.localScale = new Vector3((henshinCount - 15) * 0.167f, (27 - henshinCount) * 0.2f, 1f);
					if (henshinCount <= 24) {
						myHenshinParts1.transform.eulerAngles = new Vector3(0, 0, (henshinCount-21) * 22);
						myHenshinParts3.SetActive(true);
					} else if (henshinCount == 25) {
						myHenshinParts3.SetActive(false);
						myHenshinParts3.GetComponent<PartsSet>().SetParts(6, 14);
						myHenshinParts3.transform.localPosition = new Vector3(-1, -56, -0.015f);
					} else if (henshinCount == 27) {
						myHenshinParts4.SetActive(false);
					}
				} 
				else if (henshinCount <= 36) {	// ソード退場
					FadeColor.a = (36 - henshinCount) * 0.125f;
					myHenshinParts3.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts3.transform.localScale = new Vector3((henshinCount - 26) * 0.15f, (henshinCount - 26) * 0.15f, 1f);
					if (henshinCount == 36) {
						myHenshinParts3.SetActive(false);
					} else {
						myHenshinParts3.SetActive(true);
					}
				}
				else if (henshinCount >= 64 && henshinCount <= 68) {	// ベルト退場
					FadeColor.a = (68 - henshinCount) * 0.2f;
					myHenshinBase.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts1.GetComponent<PartsSet>().SetColor(FadeColor);
					myHenshinParts2.GetComponent<PartsSet>().SetColor(FadeColor);

					if (henshinCount == 68) {
						myHenshinBase.SetActive(false);
					}
				}
				// The bike pieces follow a second clock t = n - 23. Steel pieces fade in at t 5–9
				// and descend 16 units per frame at t 9–18. Drill frames play at t 20–27, the
				// build-up sheet steps through a 4-column grid of 128 cells at t 28–40, and the
				// jumper fades in and out at t 41–48. With drill active, frames keep cycling from
				// t 30.
				int tmpHenshin = henshinCount - 23;
				if (tmpHenshin > 0) {
					if (myChari.GetDrillTimer() > 0 && tmpHenshin >= 30) {
						int tmpMax = tmpHenshin % 6;
						if (tmpMax > 2) tmpMax ++;
						myChariHenshin1.GetComponent<PartsSet>().SetParts(6, 39 + tmpMax / 2);
					} else if (tmpHenshin >= 22 && tmpHenshin < 30) {
						FadeColor.a = 1.0f - (tmpHenshin - 22) * 0.125f;
						if (tmpHenshin == 29) {
							if (myChari.GetDrillTimer() > 0) {
								myChariHenshin1.GetComponent<PartsSet>().SetParts(6, 39);
								myChariHenshin1.GetComponent<PartsSet>().SetAnchor(SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT);
								myChariHenshin1.transform.localPosition = new Vector3(40, 60, -0.1f);
								FadeColor.a = 1;
							} else {
								myChariHenshin1.SetActive(false);
							}
						}
						myChariHenshin1.GetComponent<PartsSet>().SetColor(FadeColor);
					} else if (tmpHenshin > 4 && tmpHenshin <= 9) {	// 鉄骨3本
						FadeColor.a = (tmpHenshin - 4) * 0.2f;
						myChariHenshin1.GetComponent<PartsSet>().SetColor(FadeColor);
						myChariHenshin1.SetActive(true);
					}
					if (tmpHenshin == 44) {							// 鉄骨
						myChariHenshin2.SetActive(false);
					} else if (tmpHenshin >= 9 && tmpHenshin <= 18) {
						myChariHenshin2.SetActive(true);
						myChariHenshin2.transform.localPosition = new Vector3 (0, (18 - tmpHenshin) * 16 + 80, -0.11f);
					}
					if (tmpHenshin >= 9) {
						if (tmpHenshin <= 18) {		// 上から降りてくる
							FadeColor.a = 1.0f - (tmpHenshin - 9) * 0.06f;
							myChariHenshin3.GetComponent<PartsSet>().SetColor(FadeColor);
							myChariHenshin3.SetActive(true);
							myChariHenshin3.transform.localPosition = new Vector3 (0, (18 - tmpHenshin) * 16 + 80, -0.12f);
						} else if (tmpHenshin == 19) {
							myChariHenshin3.SetActive(false);
							FadeColor.a = 1.0f;
							myChariHenshin3.GetComponent<PartsSet>().SetColor(FadeColor);
							myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 16);
						} else if (tmpHenshin <= 27) {					// ドリル
							myChariHenshin3.SetActive(true);
							myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 16 + (tmpHenshin - 20));
						} else if (tmpHenshin <= 40) {					// ごうせい
							if (tmpHenshin == 28) {
								myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 31, 0, 128, 256, 128, 256);
							}
							// Grid cell for the build-up sheet. t = 33 gives index 5, which is
							// column 1 of row 1, so the offset is (128, 256).
							int tmpPosX = tmpHenshin - 28;
							int tmpPosY = (tmpPosX / 4) * 128 + 128;
							tmpPosX = (tmpPosX % 4) * 128;
							myChariHenshin3.GetComponent<PartsSet>().SetPartsBottomLeft(6, 31, tmpPosX, tmpPosY);
						} else if (tmpHenshin <= 44) {					// ジャンパー
							myChariHenshin3.GetComponent<PartsSet>().SetParts(6, 10, 0, 64, 128, 104, 208);
							FadeColor.a = (tmpHenshin - 40) * 0.25f;
							myChariHenshin3.GetComponent<PartsSet>().SetColor(FadeColor);
						} else if (tmpHenshin <= 48) {					// ジャンパー退場
							FadeColor.a = (48 - tmpHenshin) * 0.25f;
							myChariHenshin3.GetComponent<PartsSet>().SetColor(FadeColor);
						} else {
							myChariHenshin3.SetActive(false);
						}
					}
				}
				
				// From frame 68 the rider uses the transformed 104x144 cells on the row at 800.
				// The column block depends on the power-up: jet +2, drill +4, propeller +0, and
				// then animeNo / 12 selects within it. animeNo 13 with jet gives (1 + 2)*108 =
				// 324.
				if (henshinCount >= 68 ) {						// 変身
					print("animeNo = " + animeNo);
					if (myChari.GetJetTimer() > 0) {
						texX = (animeNo / 12 + 2) * 27 * 4;
						texY = 800;
						xMax = 104;
						yMax = 144;
					} else if (myChari.GetDrillTimer() > 0) {
						texX = (animeNo / 12 + 4) * 27 * 4;
						texY = 800;
						xMax = 104;
						yMax = 144;
					} else if (myChari.GetPropellerTimer() > 0) {
						texX = (animeNo / 12) * 27 * 4;
						texY = 800;
						xMax = 104;
						yMax = 144;
					}
				}
				
				if (!pauseFlag && IsPlayer) { 
					myChari.UpdateHenshinFrame();
				}
			} else if (IsRider) {
				myHenshinBase.SetActive(false);
				myChariHenshin1.SetActive(false);
				myChariHenshin2.SetActive(false);
				myChariHenshin3.SetActive(false);
			}
		}
		chariSprite.SetLowerLeftPixel(texX, texY);
		chariSprite.SetPixelDimensions(xMax, yMax);
		// IsMiku cells are scaled to a fixed height of 124: a 170x200 cell is drawn at about
		// 105x124.
		if (IsMiku) {
			float tmpRate = 124f / yMax;
			chariSprite.SetSize(xMax * tmpRate, 124);
		} else {
			chariSprite.SetSize(xMax, yMax);
		}
	}
	
	// Disp Target for RP
	GameObject targetInfoIcon;
	/// <summary>
	/// Next friend to overtake, built on demand. Slots 0–5 are digits, 6 the unit sign, 7 the head
	/// frame and 8 the mirrored body. targetInfoIcon is the friend's icon under slot 7.
	/// </summary>
	GameObject[] targetInfo = new GameObject[9];	//0-5:Data 6:: 7:Head 8:Body
	int thisTargetScore;
	 	 
	/// <summary>
	/// Keeps the next-target display beside the Grand Prix meter. Each call first moves the
	/// existing parts to posY. The target is only searched again once myRuns reaches the cached
	/// thisTargetScore; the first call always searches because the cached value starts at 0.
	/// </summary>
	private void SetTargetScore(int posX, int posY )
	{
		if (targetInfo != null) {
			for (int i = 0; i < 9; i++){
				if (targetInfo[i] != null){
					Vector3 pos = targetInfo[i].transform.position;
					pos.y = posY;
					targetInfo[i].transform.position = pos;
				}
			}
		}

		//更新するなら更新する。
		if (thisTargetScore > myRuns) {
			return;
		}
		
		ArrayList list = FriendRankingManager.CurrentFriendRanking;
		if(list == null) {return;}

		int thisScore = 10000000;
		int thisRank = -1;
		string thisPGID = "";
		// Picks the friend with the lowest score still above myRuns. Scores 5000, 8000 and 3000
		// against 4000 metres select 5000. With no such entry, thisRank stays -1 and the whole
		// display is destroyed.
		foreach (var item in list)
		{								
			Binding.cRanking ranking = (Binding.cRanking)item;
			if (ranking.score > myRuns && thisScore > ranking.score) {
				thisScore = ranking.score;
				thisRank = ranking.rank;
				thisPGID = ranking.friend.talbetoId;
			}
		}

		thisTargetScore = thisScore;
		

		//戻しとく。
		if (targetInfoIcon != null) {
			DestroyImmediate (targetInfoIcon);	
			targetInfoIcon = null;
		}

		if (thisRank > 0) {
			posX += 24;
			//情報差し替え
			int decaL = 100000;
			for (int i = 0; i < 6; i++)
			{
				if (targetInfo[i] == null)
				{
					// Same leading-zero rule as the distance meter: 5000 creates slots 2–5 only,
					// and the last digit always exists.
					if (i == 6 - 1 || thisScore / decaL > 0)
					{
						targetInfo [i] = Instantiate (prefabPartsSet [0], new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
						targetInfo[i].layer = 9;
						targetInfo [i].transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
					}
				}
				if (targetInfo[i] != null)
				{
					targetInfo [i].transform.localPosition = new Vector3 (posX + 28 * i, posY, 10f);
					targetInfo[i].GetComponent<PartsSet>().SetParts (0, PartsSet.P_NUMBER_0 + (thisScore / decaL) % 10);
				}
				decaL /= 10;
			}
			if (targetInfo [6] == null)
			{
				targetInfo [6] = Instantiate (prefabPartsSet [0], new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
				targetInfo[6].layer = 9;
				targetInfo [6].GetComponent<PartsSet> ().SetParts (0, PartsSet.P_METER);
				targetInfo [6].transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
			}
			targetInfo [6].transform.localPosition = new Vector3 (posX + 24 * 7 + 3, posY, 10f);
			posX -= 17;

			if (targetInfo [7] == null)
			{
				targetInfo [7] = Instantiate (prefabPartsSet [1], new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
				targetInfo[7].layer = 9;
				targetInfo [7].GetComponent<PartsSet> ().SetParts (1, 44, 1, 215, 215, 0,56,42);
				targetInfo [7].GetComponent<PartsSet> ().SetAnchor (SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT);
			}
			targetInfo [7].transform.localPosition = new Vector3 (posX, posY, 10.1f);
			
			if (targetInfo [8] == null)
			{
				targetInfo [8] = Instantiate (prefabPartsSet [1], new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
				targetInfo[8].layer = 9;
				targetInfo [8].GetComponent<PartsSet> ().SetParts (1, 44, 184, 32, 32, 0,56,42);
				targetInfo [8].transform.eulerAngles = new Vector3 (0f, 180f, 0f);
				targetInfo [8].GetComponent<PartsSet> ().SetAnchor (SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT );
			}
			targetInfo [8].transform.localPosition = new Vector3 (posX, posY, 10.1f);
			
			// The icon was destroyed above, so a new one is created every time the target changes.
			if (targetInfoIcon == null) {
				//Icon
				targetInfoIcon = Helper.InstantiateWithParent("Prefabs/UserIcon", targetInfo [7], true);
				targetInfoIcon.layer = 9;
				targetInfoIcon.GetComponent<SimpleUserIcon>().Initialize(thisPGID);
			}
		} else {
			if (targetInfo != null) {
				if (targetInfoIcon != null) {
					targetInfoIcon.SetActive(false);
					DestroyImmediate (targetInfoIcon);	
				}
				for (int i = 0; i < 9; i++){
					if (targetInfo[i] != null){
						targetInfo[i].SetActive(false);
						targetInfo[i].GetComponent<PartsSet>().Delete();
						DestroyImmediate (targetInfo [i]);	
					}
				}
			}
		}
	}

	#region STAGE_OBJ
	private int wallLayer;
	public int beamMechaCount;
	/// <summary>
	/// Streams course content up to xend and removes content that has left the screen. Mechanics,
	/// then course layers 0, 1 and 2, are consumed in data order from persistent cursors, so each
	/// item is built once. deleteCapacity = xend - HALF_WIDTH/scale - HALF_WIDTH_ADD - 50; because
	/// callers pass xend = cameraX + HALF_WIDTH_ADD + 50, this is exactly the left screen edge.
	/// </summary>
	private void addWall(int xend)
	{
		while (mechanicsIndex >= 0) {
			Mechanics mecha = stage.GetCourceMechanics(mechanicsIndex);
			if (mecha == null) {
				break;
			}
			if (mecha.topLeft.x > xend) {
				break;
			}
			// Mechanics id 1000 is a marker rather than an object. Its first parameter changes
			// wallLayer, which offsets the wall prefab index for every later wall.
			if (mecha.mechanicsId == 1000) {
				wallLayer = mecha.parameters[0];
			} else {
				if (mecha.isBeam) { beamMechaCount ++; }
				if (mecha.mechanicsId == 11) { //回転ブロック
					if (mecha.parameters[6] == 0) {
						float tmpX;
						float tmpY;
						// id 11 runs a 64-tick cycle offset by parameter 7. Ticks 0–15 move out to
						// the full offset in 16 steps, ticks 16–20 hold the last position, and
						// ticks 21–63 return over 42 steps. With offset 320, tick 7 gives 160 and
						// tick 42 gives 320*21/42 = 160.
						int mechaDiff = ((int)(stage.mechaMoveTiming - mecha.parameters[7]))&63;
						if (mechaDiff < 16) {
							tmpX = mecha.parameters[4] * (mechaDiff + 1) / 16;
							tmpY = mecha.parameters[5] * (mechaDiff + 1) / 16;
							mecha.topLeft.x  = mecha.parameters[0] + tmpX;
							mecha.topLeft.y  = mecha.parameters[1] + tmpY;
							mecha.topRight.x = mecha.parameters[2] + tmpX;
							mecha.topRight.y = mecha.parameters[3] + tmpY;
						} else if (mechaDiff > 20 ) {
							tmpX = mecha.parameters[4] * (63 - mechaDiff) / 42;
							tmpY = mecha.parameters[5] * (63 - mechaDiff) / 42;
							mecha.topLeft.x  = mecha.parameters[0] + tmpX;
							mecha.topLeft.y  = mecha.parameters[1] + tmpY;
							mecha.topRight.x = mecha.parameters[2] + tmpX;
							mecha.topRight.y = mecha.parameters[3] + tmpY;
						}
					}
				} else if (mecha.mechanicsId == 5 || 
						   mecha.mechanicsId == 34 ||
						   mecha.mechanicsId == 35) { // ヒトデ
					// ids 5, 34 and 35 move on an ellipse with radii parameters 4 and 5. One full
					// turn takes 2*parameter 6 ticks of mechaMoveTiming.
					float rad = stage.mechaMoveTiming * Mathf.PI / mecha.parameters[6];
					float tmpX = Mathf.Cos(rad) * mecha.parameters[4];
					float tmpY = Mathf.Sin(rad) * mecha.parameters[5];
					mecha.topLeft.x  = mecha.parameters[0] + tmpX;
					mecha.topLeft.y  = mecha.parameters[1] + tmpY;
					mecha.topRight.x = mecha.parameters[2] + tmpX;
					mecha.topRight.y = mecha.parameters[3] + tmpY;
				}
				GameObject newMecha = Instantiate(prefabMecha, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
				newMecha.GetComponent<MechanicsDisp>().Initialize(this, mecha);
				mMechaObj.Add(newMecha);
			}
			
			mechanicsIndex ++;
		}
		// 1
		for (; courseIndex1 >= 0; courseIndex1++) {
			Vector2 vec = stage.GetCourceData(0, courseIndex1);
			if (vec.x <= -1000.0f) {
				break;
			}
			Vector2 vec2 = stage.GetCourceData(0, courseIndex1 + 1);
			if (vec.x > xend) {
				break;
			}
			// WALL
			if (vec.x < vec2.x) {
				mWall.Add(MakeWall(0, vec.x, vec.y, vec2.x, vec2.y, bottomY, 0f));
				mWallTop.Add(MakeWallTop(0, vec.x, vec.y, vec2.x, vec2.y, bottomY, -0.05f));
			}
			// RAINBOW
			if (vec.x == vec2.x && vec.y != vec2.y) {
				if (vec.y < vec2.y) {
					Vector2 vec3 = stage.GetCourceData(0, courseIndex1 + 2);
					int maxDist = 128;
					int diffY = 0;
					if (vec3.x - vec2.x < 128) {
						maxDist = (int)(vec3.x - vec2.x);
					}
					if (maxDist > 0) {
						diffY = (int)((vec3.y - vec2.y) * maxDist / (vec3.x - vec2.x));
						mWallShadow.Add(MakeWallShadow(vec.x, vec.y, vec2.x, vec2.y, cameraDownLimit-1000, -0.06f, maxDist, diffY));
					}
				}
				if (vec.y > vec2.y) {
					int maxDist = 128;
					int diffY = 0;
					if (courseIndex1 > 0) {
						Vector2 vec3 = stage.GetCourceData(0, courseIndex1 - 1);
						if (vec.x - vec3.x < 128) {
							maxDist = (int)(vec.x - vec3.x);
						}
						if (maxDist > 0) {
							diffY = (int)((vec3.y - vec.y) * maxDist / (vec.x - vec3.x));
						}
					}
					if (maxDist > 0) {
						mWallShadow.Add(MakeWallShadow(vec.x, vec.y, vec2.x, vec2.y, cameraDownLimit-1000, -0.06f, maxDist, diffY));
					}
				}
			}
		}

		// 2
		while (courseIndex2 >= 0) {
			Vector2 vec = stage.GetCourceData(1, courseIndex2);
			if (vec.x <= -1000.0f) {
				break;
			}
			Vector2 vec2 = stage.GetCourceData(1, courseIndex2 + 1);
			if (vec.x > xend) {
				break;
			}
			// WALL
			if (vec.x < vec2.x) {
				mWall.Add(MakeWall(1, vec.x, vec.y, vec2.x, vec2.y, bottomY, 2f));
				mWallTop.Add(MakeWallTop(1, vec.x, vec.y, vec2.x, vec2.y, bottomY, 1.95f));
			}
			courseIndex2 ++;
		}

		// 3
		while (courseIndex3 >= 0) {
			Vector2 vec = stage.GetCourceData(2, courseIndex3);
			if (vec.x <= -1000.0f) {
				break;
			}
			Vector2 vec2 = stage.GetCourceData(2, courseIndex3 + 1);
			if (vec.x > xend) {
				break;
			}
			// WALL
			if (vec.x < vec2.x) {
				mWall.Add(MakeWall(1, vec.x, vec.y, vec2.x, vec2.y, bottomY, 4f));
				mWallTop.Add(MakeWallTop(1, vec.x, vec.y, vec2.x, vec2.y, bottomY, 3.95f));
			}
			courseIndex3 ++;
		}
		
		// 消す処理
		float deleteCapacity = xend - HALF_WIDTH / cameraScale - HALF_WIDTH_ADD - 50;
		// Walls whose right end is behind the left screen edge are destroyed. The rest have their
		// bottom lowered to follow the camera. Null entries come from MakeWall returning null for
		// skipped segments and are dropped here.
		for (int i = mWall.Count - 1; i >= 0; i --) {
			if (mWall[i] == null) {
				mWall.RemoveAt(i);
			} else {
				float endX = mWall[i].transform.position.x + mWall[i].GetComponent<WallScript>().vertices[2].x;
				if (endX < deleteCapacity) {
					mWall[i].GetComponent<WallScript>().Delete();
					DestroyImmediate(mWall[i]);
					mWall.RemoveAt(i);
				} else {
					ChangeBottom(mWall[i].GetComponent<WallScript>(), bottomY);
				}
			}
		}
		for (int i = mWallTop.Count - 1; i >= 0; i --) {
			if (mWallTop[i] == null) {
				mWallTop.RemoveAt(i);
			} else {
				float endX = mWallTop[i].transform.position.x + mWallTop[i].GetComponent<WallScript>().vertices[2].x;
				if (endX < deleteCapacity) {
					mWallTop[i].GetComponent<WallScript>().Delete();
					DestroyImmediate(mWallTop[i]);
					mWallTop.RemoveAt(i);
				}
			}
		}
		for (int i = mWallShadow.Count - 1; i >= 0; i --) {
			if (mWallShadow[i] == null) {
				mWallShadow.RemoveAt(i);
			} else {
				float startX = mWallShadow[i].transform.position.x;
				// Shadows survive 128 units longer and mechanics 500 longer. Destroying a beam
				// mechanic also decrements beamMechaCount and resets the beam.
				if (startX < deleteCapacity - 128) {
					mWallShadow[i].GetComponent<WallScript>().Delete();
					DestroyImmediate(mWallShadow[i]);
					mWallShadow.RemoveAt(i);
				}
			}
		}

		int checkMechaPtr = 0; 
		
		for (int i = mMechaObj.Count - 1; i >= 0; i --) {
			if (mMechaObj[i] == null) {
				mMechaObj.RemoveAt(i);
			} else {
				float endX = mMechaObj[i].GetComponent<MechanicsDisp>().GetRightPosition();
				if (endX < deleteCapacity - 500) {
					if (mMechaObj[i].GetComponent<MechanicsDisp>().IsBeam()) {
						beamMechaCount --;
						mMechaObj[i].GetComponent<MechanicsDisp>().ResetBeam();
					}
					mMechaObj[i].GetComponent<MechanicsDisp>().RemoveParts();
					DestroyImmediate(mMechaObj[i]);
					mMechaObj.RemoveAt(i);
				} else {
					// The loop runs backward, so this ends as the id of the earliest-added
					// mechanic still alive. The stage uses that id as its check pointer.
					checkMechaPtr = mMechaObj[i].GetComponent<MechanicsDisp>().GetId();
				}
			}
		}
		if (checkMechaPtr > 0) { stage.SetCheckMechaPtr(checkMechaPtr); }
	}
	
	/// <summary>
	/// Forwards a reset point to every live mechanic display and prunes destroyed entries.
	/// </summary>
	public void mechanicsReset(float mx,float my)
	{
		for (int i = mMechaObj.Count - 1; i >= 0; i --) {
			if (mMechaObj[i] == null) {
				mMechaObj.RemoveAt(i);
			} else {
				mMechaObj[i].GetComponent<MechanicsDisp>().ResetParts(mx,my);
			}
		}
	}
	
	/// <summary>
	/// Lowers the bridge span x1..x2 on each mechanic display with this id.
	/// </summary>
	public void onBridge(int id, float x1, float x2)
	{
		for (int i = mMechaObj.Count - 1; i >= 0; i --) {
			if (mMechaObj[i] == null) {
				mMechaObj.RemoveAt(i);
			} else {
				if (mMechaObj[i].GetComponent<MechanicsDisp>().GetId() == id) {
					mMechaObj[i].GetComponent<MechanicsDisp>().BridgeDown(x1, x2);
				}
			}
		}
	}
	
	private List<GameObject> mWall = new List<GameObject>();
	private List<GameObject> mWallTop = new List<GameObject>();
	private List<GameObject> mWallShadow = new List<GameObject>();
	private List<GameObject> mMechaObj = new List<GameObject>();

	/// <summary>
	/// Builds a ground quad whose vertices run top-left, bottom-left, bottom-right, top-right. The
	/// mesh origin is snapped to a multiple of 1024 so textures tile 1024x512 across segments:
	/// startX 2500 gives origin 2048, local x 452 and u 0.441. The bottom is the given one minus
	/// 1024, and at least 32 below both top points. Vertical segments and sentinel heights (≤
	/// -100000) return null.
	/// </summary>
	public GameObject MakeWall(int layer, float startX, float startY, float endX, float endY, int bottom, float posZ)
	{
		
		if (startX == endX) {
			return null; }
		if (startY <= -100000.0f || endY <= -100000.0f) {
			return null; }
		int offsetX = (int)startX / 1024 * 1024;
		bottom -= 1024;
		if (bottom > startY) { bottom = (int)startY - 32; }
		if (bottom > endY) { bottom = (int)endY - 32; }
		startX -= offsetX;
		endX -= offsetX;
		GameObject newMesh;
		// Layers at or above WATER_LAYER choose their prefab directly; lower layers are offset by
		// the current wallLayer.
		if (layer >= WATER_LAYER) {
			newMesh = Instantiate(prefabWall[layer], new Vector3(offsetX, 0.0f, posZ), Quaternion.identity) as GameObject;
		} else {
			newMesh = Instantiate(prefabWall[wallLayer + layer], new Vector3(offsetX, 0.0f, posZ), Quaternion.identity) as GameObject;
		}
		WallScript thisScr = newMesh.GetComponent<WallScript>();
		thisScr.vertices[0].x = thisScr.vertices[1].x = startX;
		thisScr.vertices[2].x = thisScr.vertices[3].x = endX;
		thisScr.vertices[1].y = thisScr.vertices[2].y = bottom;
		thisScr.vertices[0].y = startY;
		thisScr.vertices[3].y = endY;
		thisScr.uvs[0].x = thisScr.uvs[1].x = startX / 1024.0f;
		thisScr.uvs[2].x = thisScr.uvs[3].x = endX / 1024.0f;
		thisScr.uvs[1].y = thisScr.uvs[2].y = bottom / 512.0f;
		thisScr.uvs[0].y = startY / 512.0f;
		thisScr.uvs[3].y = endY / 512.0f;
		thisScr.SetUp();
		return newMesh;
	}
	
	/// <summary>
	/// Variant with its origin at the start point and separate bottoms for the left and right
	/// edges. The UVs still tile on a 1024 grid.
	/// </summary>
	public GameObject MakeWall2(
		int texNo, 
		float startX, 
		float startY, 
		float endX, 
		float endY, 
		int bottom1,
		int bottom2,
		float posZ)
	{
		
		if (startX == endX) {
			return null; }
		if (startY <= -100000.0f || endY <= -100000.0f) {
			return null; }
		int offsetX = (int)startX / 1024 * 1024;
		GameObject newMesh;
		newMesh = Instantiate(prefabWall[texNo], new Vector3(startX, startY, posZ), Quaternion.identity) as GameObject;
		WallScript thisScr = newMesh.GetComponent<WallScript>();
		thisScr.vertices[0].x = thisScr.vertices[1].x = 0f;
		thisScr.vertices[2].x = thisScr.vertices[3].x = endX - startX;
		thisScr.vertices[1].y = bottom1 - startY;
		thisScr.vertices[2].y = bottom2 - startY;
		thisScr.vertices[0].y = 0f;
		thisScr.vertices[3].y = endY - startY;
		thisScr.uvs[0].x = thisScr.uvs[1].x = (startX - offsetX) / 1024.0f;
		thisScr.uvs[2].x = thisScr.uvs[3].x = (endX - offsetX) / 1024.0f;
		thisScr.uvs[1].y = bottom1 / 512.0f;
		thisScr.uvs[2].y = bottom2 / 512.0f;
		thisScr.uvs[0].y = startY / 512.0f;
		thisScr.uvs[3].y = endY / 512.0f;
		thisScr.SetUp();
		return newMesh;	
	}	
	
	/// <summary>
	/// Mirror of MakeWall for ceilings: the top edge is at least 32 above both points and then
	/// raised another 1024.
	/// </summary>
	public GameObject MakeCeiling(int layer, float startX, float startY, float endX, float endY, int top, float posZ)
	{
		int offsetX = (int)startX / 1024 * 1024;
		if (top < startY) { top = (int)startY + 32; }
		if (top < endY) { top = (int)endY + 32; }
		top += 1024;
		GameObject newMesh;
		newMesh = Instantiate(prefabWall[wallLayer + layer], new Vector3(startX, startY, posZ), Quaternion.identity) as GameObject;
		WallScript thisScr = newMesh.GetComponent<WallScript>();
		thisScr.vertices[0].x = thisScr.vertices[1].x = 0;
		thisScr.vertices[2].x = thisScr.vertices[3].x = endX - startX;
		thisScr.vertices[1].y = top - startY;
		thisScr.vertices[2].y = top - startY;
		thisScr.vertices[0].y = 0;
		thisScr.vertices[3].y = endY - startY;
		thisScr.uvs[0].x = thisScr.uvs[1].x = (startX - offsetX) / 1024.0f;
		thisScr.uvs[2].x = thisScr.uvs[3].x = (endX - offsetX) / 1024.0f;
		thisScr.uvs[1].y = top / 512.0f;
		thisScr.uvs[2].y = top / 512.0f;
		thisScr.uvs[0].y = startY / 512.0f;
		thisScr.uvs[3].y = endY / 512.0f;
		thisScr.SetUp();
		return newMesh;
	}

	/// <summary>
	/// Builds the surface strip, 120 units thick, hanging under a segment. U repeats every 128
	/// units from a 128-aligned start and V spans 4/128 to 124/128 of the texture. It uses the
	/// wallLayer-offset prefab, like MakeWall.
	/// </summary>
	public GameObject MakeWallTop(int layer, float startX, float startY, float endX, float endY, int bottom, float posZ)
	{
		if (startX == endX) {
			return null; }
		if (startY <= -100000.0f || endY <= -100000.0f) {
			return null; }
		GameObject newMesh = Instantiate(prefabWallTop[wallLayer + layer], new Vector3(startX, startY, posZ), Quaternion.identity) as GameObject;
		WallScript thisScr = newMesh.GetComponent<WallScript>();
		thisScr.vertices[0].x = thisScr.vertices[1].x = 0.0f;
		thisScr.vertices[2].x = thisScr.vertices[3].x = endX - startX;
		thisScr.vertices[0].y = 0.0f;
		thisScr.vertices[1].y = -120.0f; // Wall Anchor Position
		thisScr.vertices[2].y = endY - 120.0f - startY;
		thisScr.vertices[3].y = endY - startY;
		
		int offsetX = (int)startX / 128 * 128;
		startX -= offsetX;
		endX -= offsetX;
		thisScr.uvs[0].x = thisScr.uvs[1].x = startX / 128.0f;
		thisScr.uvs[2].x = thisScr.uvs[3].x = endX / 128.0f;
		thisScr.uvs[1].y = thisScr.uvs[2].y = 4.0f / 128.0f; // 124 => 128
		thisScr.uvs[0].y = 124.0f / 128.0f;
		thisScr.uvs[3].y = 124.0f / 128.0f;
		thisScr.SetUp();
		return newMesh;
	}
	
	/// <summary>
	/// Variant 124 units thick with a 256-unit U repeat. It indexes the prefab by layer directly,
	/// without the wallLayer offset.
	/// </summary>
	public GameObject MakeWallTop2(int layer, float startX, float startY, float endX, float endY, int bottom, float posZ)
	{
		if (startX == endX) {
			return null; }
		if (startY <= -100000.0f || endY <= -100000.0f) {
			return null; }
		GameObject newMesh = Instantiate(prefabWallTop[layer], new Vector3(startX, startY, posZ), Quaternion.identity) as GameObject;
		WallScript thisScr = newMesh.GetComponent<WallScript>();
		thisScr.vertices[0].x = thisScr.vertices[1].x = 0.0f;
		thisScr.vertices[2].x = thisScr.vertices[3].x = endX - startX;
		thisScr.vertices[0].y = 0.0f;
		thisScr.vertices[1].y = -124.0f;
		thisScr.vertices[2].y = endY - 124.0f - startY;
		thisScr.vertices[3].y = endY - startY;
		
		int offsetX = (int)startX / 256 * 256;
		startX -= offsetX;
		endX -= offsetX;
		thisScr.uvs[0].x = thisScr.uvs[1].x = startX / 256.0f;
		thisScr.uvs[2].x = thisScr.uvs[3].x = endX / 256.0f;
		thisScr.uvs[1].y = thisScr.uvs[2].y = 4.0f / 128.0f;
		thisScr.uvs[0].y = 128.0f / 128.0f;
		thisScr.uvs[3].y = 128.0f / 128.0f;
		thisScr.SetUp();
		return newMesh;
	}
	
	/// <summary>
	/// Only builds for vertical steps; anything else returns null. A rising step gets a strip dX
	/// wide to the right of the top point; a falling step gets one to the left of the start point.
	/// The far edge slopes by dY, and the lower edge is clamped so it never goes below bottom. U is
	/// flipped between the two cases so the shading faces away from the step.
	/// </summary>
	public GameObject MakeWallShadow(
		float startX, 
		float startY, 
		float endX, 
		float endY,
		int bottom, 
		float posZ,
		int dX,
		int dY)
	{
		if (startX != endX || startY == endY) { return null; }
		
		print(bottom);
		WallScript thisScr;
		GameObject newMesh;
		if (startY < endY) {
			newMesh = Instantiate(prefabWallTop[WATER_LAYER], new Vector3(endX, endY, posZ), Quaternion.identity) as GameObject;
			thisScr = newMesh.GetComponent<WallScript>();
			thisScr.vertices[0].x = thisScr.vertices[1].x = 0;
			thisScr.vertices[2].x = thisScr.vertices[3].x = dX;
			thisScr.vertices[0].y = 0;
			if (startY < bottom) {
				thisScr.vertices[1].y = bottom - endY;
				thisScr.vertices[2].y = bottom - endY;
			} else {
				thisScr.vertices[1].y = startY - endY;
				thisScr.vertices[2].y = startY - endY;
			}
			thisScr.vertices[3].y = dY;
			thisScr.uvs[0].x = thisScr.uvs[1].x = 1.0f;
			thisScr.uvs[2].x = thisScr.uvs[3].x = 0.0f;
		} else {
			newMesh = Instantiate(prefabWallTop[WATER_LAYER], new Vector3(startX - dX, startY, posZ), Quaternion.identity) as GameObject;
			thisScr = newMesh.GetComponent<WallScript>();
			thisScr.vertices[0].x = thisScr.vertices[1].x = 0;
			thisScr.vertices[2].x = thisScr.vertices[3].x = dX;
			thisScr.vertices[0].y = dY;
			if (startY < bottom) {
				thisScr.vertices[1].y = bottom - startY;
				thisScr.vertices[2].y = bottom - startY;
			} else {
				thisScr.vertices[1].y = endY - startY;
				thisScr.vertices[2].y = endY - startY;
			}
			thisScr.vertices[3].y = 0;
			thisScr.uvs[0].x = thisScr.uvs[1].x = 0.0f;
			thisScr.uvs[2].x = thisScr.uvs[3].x = 1.0f;
		}

		thisScr.uvs[1].y = thisScr.uvs[2].y = 4.0f / 128.0f;
		thisScr.uvs[0].y = 124.0f / 128.0f;
		thisScr.uvs[3].y = 124.0f / 128.0f;
		thisScr.SetUp();
		return newMesh;
	}
	
	/// <summary>
	/// Parallelogram 128 units tall above the line from start to end, with reversed U.
	/// </summary>
	public GameObject MakeWallShadowB(
		float startX, 
		float startY, 
		float endX, 
		float endY,
		int bottom, 
		float posZ)
	{
		
		GameObject newMesh = Instantiate(prefabWallTop[WATER_LAYER], new Vector3(startX, startY, posZ), Quaternion.identity) as GameObject;
		WallScript thisScr = newMesh.GetComponent<WallScript>();
		thisScr.vertices[0].x = thisScr.vertices[1].x = 0;
		thisScr.vertices[2].x = thisScr.vertices[3].x = endX - startX;
		thisScr.vertices[0].y = 0;
		thisScr.vertices[1].y = 128;
		thisScr.vertices[2].y = endY - startY + 128;
		thisScr.vertices[3].y = endY - startY;
		thisScr.uvs[0].x = thisScr.uvs[3].x = 1.0f;
		thisScr.uvs[2].x = thisScr.uvs[1].x = 0;
		thisScr.uvs[2].y = thisScr.uvs[3].y = 4.0f / 128.0f;
		thisScr.uvs[0].y = thisScr.uvs[1].y = 124.0f / 128.0f;
		thisScr.SetUp();
		return newMesh;
	}
	
	/// <summary>
	/// Only extends a wall further down, never up. A bottom vertex at -500 against bottom -300 is
	/// left alone; against -800 it becomes -1056, 256 below the requested bottom.
	/// </summary>
	public void ChangeBottom(WallScript instance, int bottom)
	{
		if (instance.vertices[1].y < bottom) { return; }
		instance.vertices[1].y = instance.vertices[2].y = bottom - 256;
		instance.uvs[1].y = instance.uvs[2].y = (bottom - 256) / 512.0f;
		instance.SetUp();
	}
	
	#endregion
	/// <summary>
	/// Turns collected coins into a bitmask before writing the play data: coins 0 and 2 give 1 | 4
	/// = 5.
	/// </summary>
	private void GoalAndSave()
	{

		for (int i = 0; i < 3; i++) {
			if (mCoinGetFlag[i]) {
				PlayingData.CoinGetFlag |= 1 << i;
			}
		}
		PlayingData.Write(true);
	}


	// 追加-ハイスコア更新bonus
	private void CheckHighscoreBonus(int score){		
		SaveData data = DataManager.SaveData;
		ResultMenu resultMenu = thisCamera.GetComponent<ResultMenu> ();
		Debug.Log("Total: " + data.Totalscore + "Highscore: " + data.Highscore );
		
		// してHighscore
		for (int i = 9; i >= 1; i--) {
			if (i * 1000 > data.Highscore && score >= i * 1000) {
				string str = "はじめて" + i * 1000 + "ｍ突破！　チャリ全回復";
				resultMenu.AddInfoList(new ResultMenu.InfoStack(str, true, 0));
				break;
			}
		}
		
		// Total
		int thre = 50000;
		// Finds the smallest multiple of 50000, at least 50000, that is not below the current
		// total.
		for (; thre < data.Totalscore; thre += 50000) {}
		if (data.Totalscore + score >= thre) {
			string str = "たくさん走ったご褒美にチャリを全回復！";
			resultMenu.AddInfoList(new ResultMenu.InfoStack(str, true, 0));
		}
		if (1 * 10000 > data.Highscore && score >= 1 * 10000) {
			string str = "はじめて10000ｍ突破！　チャリ＋５";
			resultMenu.AddInfoList(new ResultMenu.InfoStack(str, false, 5));
		}
		if (score < 250) {
			string str = "かわいそうだからチャリを1個プレゼント！";
			resultMenu.AddInfoList(new ResultMenu.InfoStack(str, false, 1));
		}
	}
	
}
