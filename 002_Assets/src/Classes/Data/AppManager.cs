/*
 * Persistent singleton that owns scene navigation and the shared menu UI, where each scene is a
 * root GameObject named after its scene. ChangeScene does a full load; ShowScene either
 * reactivates a root cached in SceneObjects or loads the scene additively, optionally hiding the
 * current one. Loads run as a coroutine in ProgressWorker, which Update steps every frame; when
 * the load ends, the coroutine hides the stacked scene, records the new root and clears
 * IsSceneChanging. After every switch AppSceneChangeProc reconfigures the config button,
 * header/footer background, stock button and coin label. Start must run before navigation, because
 * it resolves the menu objects those methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class AppManager : SingletonMonoBehaviour<AppManager>
{

    [SerializeField]
    public string prefabPathBase = "Prefabs/";
    [SerializeField]
    public bool instantiatesWhenAwake = true;

	[SerializeField]
	public bool debugEnabled;

    /// <summary>
    /// Chooses which AppConst paths ServerPath and DataBasePath return.
    /// </summary>
    [SerializeField]
    public AppConst.SeverType server;

    [SerializeField]
    public AppConst.StoreType storeType;

	/// <summary>
	/// Instantiated as children of this object in Awake when instantiatesWhenAwake is set.
	/// </summary>
	[SerializeField]
    public UnityEngine.GameObject[] prefabs;

    /// <summary>
    /// Roots of the scenes currently loaded. ShowScene searches this list by name to reuse a hidden
    /// scene instead of loading it again.
    /// </summary>
    private List<GameObject> _sceneObjects = new List<GameObject>();
    public  static  List<GameObject> SceneObjects {
        get {
            return SingletonMonoBehaviour<AppManager>.Instance._sceneObjects;
        }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._sceneObjects = value;
        }
    }

    
    private GameObject _currentSceneObject;

    public static GameObject CurrentSceneObject {
        get { return SingletonMonoBehaviour<AppManager>.Instance._currentSceneObject; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._currentSceneObject = value;
        }
    }

    /// <summary>
    /// Root to hide once the next scene is ready. ShowScene sets it when stacking, and HideScene
    /// resets it to null after use.
    /// </summary>
    private GameObject _hideTargetObject;

    public static GameObject HideTargetObject {
        get { return SingletonMonoBehaviour<AppManager>.Instance._hideTargetObject; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._hideTargetObject = value;
        }
    }

    public static bool IsAmazonStore {
        get {
            if(SingletonMonoBehaviour<AppManager>.Instance.storeType == AppConst.StoreType.AmazonStore) {
                return true;
            }
            return false;
        }
    }

    private string _currentSceneName = string.Empty;

    public static string CurrentSceneName {
        get { return SingletonMonoBehaviour<AppManager>.Instance._currentSceneName; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._currentSceneName = value;
        }
    }

    private string _nextSceneName = string.Empty;

    public static string NextSceneName {
        get { return SingletonMonoBehaviour<AppManager>.Instance._nextSceneName; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._nextSceneName = value;
        }
    }

    private string _prevSceneName = string.Empty;

    public static string PrevSceneName {
        get { return SingletonMonoBehaviour<AppManager>.Instance._prevSceneName; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._prevSceneName = value;
        }
    }

    private WorkerManager _progressWorker = new WorkerManager();

    public static WorkerManager ProgressWorker {
        get { return SingletonMonoBehaviour<AppManager>.Instance._progressWorker; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._progressWorker = value;
        }
    }

    private AsyncOperation _operation;

    public static  AsyncOperation Operation {
        get { return SingletonMonoBehaviour<AppManager>.Instance._operation; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._operation = value;
        }
    }

    private GameObject _bgWithMenu;

    public static GameObject BgWithMenu {
        get { return SingletonMonoBehaviour<AppManager>.Instance._bgWithMenu; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._bgWithMenu = value;
        }
    }

    private MenuConfigButton _configButton;

    public static MenuConfigButton ConfigButton {
        get { return SingletonMonoBehaviour<AppManager>.Instance._configButton; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._configButton = value;
        }
    }

    private UILabel _menuCoinLabel;

    public static UILabel MenuCoinLabel {
        get { return SingletonMonoBehaviour<AppManager>.Instance._menuCoinLabel; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._menuCoinLabel = value;
        }
    }

    

    private GameObject _menuBackButtonObj;

    public static GameObject MenuBackButtonObj {
        get { return SingletonMonoBehaviour<AppManager>.Instance._menuBackButtonObj; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._menuBackButtonObj = value;
        }
    }

    private GameObject _menuRestoreButtonObj;

    public static GameObject MenuRestoreButtonObj {
        get { return SingletonMonoBehaviour<AppManager>.Instance._menuRestoreButtonObj; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._menuRestoreButtonObj = value;
        }
    }

    /// <summary>
    /// True when the scene being shown should hide the current one; AsyncSceneLoad reads it after
    /// an additive load finishes.
    /// </summary>
    private bool _hideStackFlag = false;

    public static bool HideStackFlag {
        get { return SingletonMonoBehaviour<AppManager>.Instance._hideStackFlag; }
        private set { 
            SingletonMonoBehaviour<AppManager>.Instance._hideStackFlag = value;
        }
    }

    /// <summary>
    /// Blocks overlapping transitions. It is set when a change starts and cleared when a cached
    /// root is activated or the load coroutine ends.
    /// </summary>
    private bool _isSceneChanging = false;

    public static bool IsSceneChanging {
        get { return SingletonMonoBehaviour<AppManager>.Instance._isSceneChanging; }
        private set { 
            SingletonMonoBehaviour<AppManager>.Instance._isSceneChanging = value;
        }
    }

    /// <summary>
    /// Keeps StartGame from running twice; it is cleared only when the MainGame scene finishes
    /// loading.
    /// </summary>
    private bool _isStartTriggered = false;

    public static bool IsStartTriggered {
        get { return SingletonMonoBehaviour<AppManager>.Instance._isStartTriggered; }
        private set {
            SingletonMonoBehaviour<AppManager>.Instance._isStartTriggered = value;
        }
    }

	/// <summary>
	/// StartGame sets this to true just before switching to MainGame; nothing in this class clears
	/// it.
	/// </summary>
	public static bool IsNeedHelp = false;//ヘルプが必要か

    /// <summary>
    /// Initialize runs only when CheckInstance returns true. A prefab is instantiated only if no
    /// child with its name exists, so an existing child is reused instead of being duplicated.
    /// </summary>
    void Awake()
    {
        if(CheckInstance()) {
            Initialize();
        }

        if(instantiatesWhenAwake && prefabs != null) {
            foreach(GameObject prefab in prefabs) {
                GetInstanceOf(prefab);
            }
        }
		DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Menu objects are looked up by child name under this object; AppSceneChangeProc and the
    /// button show/hide methods use these references without null checks.
    /// </summary>
    void Start()
    {
		//初期化
		AdXController.init();

        BgWithMenu = Helper.FindChild(gameObject, "BgWithHeaderFooter", true);
        ConfigButton = Helper.FindChildComponent<MenuConfigButton>(gameObject, "ConfigButton", true);
        MenuCoinLabel = Helper.FindChild(BgWithMenu, "CoinLabel", true).GetComponent<UILabel>();
        MenuBackButtonObj = Helper.FindChild(gameObject, "BackButton", true);
        MenuRestoreButtonObj = Helper.FindChild(gameObject, "RestoreButton", true);
        
        // Applies menu state for the scene that was current at startup.
        AppSceneChangeProc();

		SocialManager.login();
    }

    void Update()
    {
        // Without this per-frame step, AsyncSceneLoad never finishes and IsSceneChanging stays
        // true, so every later scene change is ignored.
        ProgressWorker.Update();
    }

    void OnApplicationQuit()
    {
        DataManager.Save();
    }

    void Initialize() {
        Application.targetFrameRate = 60;

        // Caps the rendered height at 768. For a 2048x1536 screen the scale is 768/1536 = 0.5,
        // giving 1024x768; for 1280x720 the scale is about 1.07, which is clamped to 1.0, so the
        // size stays 1280x720.
        float fixedScale = 768.0f / Screen.height;
        if(fixedScale > 1.0f) {
            fixedScale = 1.0f;
        }
        int w = (int)(Screen.width * fixedScale);
        int h = (int)(Screen.height * fixedScale);
        Screen.SetResolution(w, h, true, 15);

        // The first scene's root must be named after the loaded scene. Otherwise GameObject.Find
        // returns null, and that null is what gets added to SceneObjects.
        CurrentSceneName = Application.loadedLevelName;
        CurrentSceneObject = GameObject.Find(CurrentSceneName);
        SceneObjects.Add(CurrentSceneObject);

        ChariGoogleAnalytics.Initialize();
    }


    // general scene methods
    public static void ChangeScene(string scene)
    {
        // Ignored while another transition is in progress.
        if(IsSceneChanging) {
            return;
        }
        
        IsSceneChanging = true;

        // Single-mode loading unloads the other scenes, so the cached roots are dropped.
        SceneObjects.Clear();
        Resources.UnloadUnusedAssets();
        
        NextSceneName = scene;
        LoadLevelInternal();
        
        // Runs at once with CurrentSceneName already set to the target, before the new scene has
        // finished loading.
        AppSceneChangeProc();
    }

    /// <summary>
    /// Hides HideTargetObject, or the current root when none is set. The root is hidden from the
    /// hierarchy, its AbstractSceneBase gets CloseScene, and it is deactivated. It stays in
    /// SceneObjects, so ShowScene can reuse it later.
    /// </summary>
    public static void HideScene()
    {
        if(HideTargetObject == null) {
            HideTargetObject = CurrentSceneObject;
        }

        HideTargetObject.hideFlags = HideFlags.HideInHierarchy;
        HideTargetObject.GetComponent<AbstractSceneBase>().CloseScene();
        HideTargetObject.SetActive(false);
        HideTargetObject = null;

        HideStackFlag = false;
    }

    /// <summary>
    /// With withHideCurrent false, the target opens on top of the current scene without hiding it,
    /// and the IsSceneChanging guard is skipped.
    /// </summary>
    public static void ShowScene(string sceneName, bool withHideCurrent = true)
    {
        ChariGoogleAnalytics.SendScreen(sceneName);
        if(withHideCurrent) {
        if(IsSceneChanging) {
            return;
        }
        
            IsSceneChanging = true;
        }

        GameObject sceneObject = null;
        // A cached root needs no loading, so IsSceneChanging is cleared immediately.
        foreach(GameObject obj in SceneObjects) {
            if(obj.name == sceneName) {
                obj.SetActive(true);
                obj.hideFlags = HideFlags.None;
                IsSceneChanging = false;
                sceneObject = obj;
                break;
            }
        }

        HideStackFlag = withHideCurrent;

        // When sceneName is already current, nothing is loaded or hidden, but the banner and menu
        // updates below still run.
        if(CurrentSceneName != sceneName) {
            if(HideStackFlag) {
                HideTargetObject = CurrentSceneObject;
                TransactionManager.Show(true);
            }

            // If the scene is not cached, it is loaded additively; AsyncSceneLoad later hides
            // HideTargetObject and registers the new root.
            if(sceneObject == null) {
                NextSceneName = sceneName;
                LoadLevelAdditiveInternal();
            }
            else {
                if(HideStackFlag) {
                    HideScene();
                }

                sceneObject.GetComponent<AbstractSceneBase>().OpenScene();
                CurrentSceneObject = sceneObject;

                // CurrentSceneName still holds the outgoing scene here, so it becomes
                // PrevSceneName before being replaced.
                PrevSceneName = CurrentSceneName;
                CurrentSceneName = sceneName;
                NextSceneName = string.Empty;
            }
        }
		// Banners are hidden for every scene except MainGame and TitleScene, which keep whatever
		// banner is showing.
		if( sceneName != SceneName.MainGame.ToString() )
		{
			if( sceneName != SceneName.TitleScene.ToString() )
			{
				AdXController.HideBanner();
			}
		}

        AppSceneChangeProc();
    }

    /// <summary>
    /// Maps the current scene to the screen that back leads to. Splash and TitleScene do nothing,
    /// and any scene not listed here also does nothing. Some targets depend on PrevSceneName or
    /// MainGame flags, so they follow how the user arrived.
    /// </summary>
    public static void BackScene()
    {
        if(CurrentSceneName == SceneName.SceneSplash.ToString()) {
            UnityEngine.Debug.Log("************Splash");
        }
        else if(CurrentSceneName == SceneName.TitleScene.ToString()) {
        }
        else if(CurrentSceneName == SceneName.SceneMainMenu.ToString()) {
            ShowScene(SceneName.TitleScene.ToString());
        }
        else if(CurrentSceneName == SceneName.SceneStageSelect.ToString()) {
            ShowScene(SceneName.SceneMainMenu.ToString());
        }
        else if(CurrentSceneName == SceneName.SceneCourseSelect.ToString()) {

            // Course select goes back to main menu if it was opened from there, to the special
            // stage list for addon stages, and otherwise to stage select.
            if(PrevSceneName == SceneName.SceneMainMenu.ToString())
            {
                ShowScene(PrevSceneName);

            } else if(MainGame.IsAddonStage) {
                ShowScene(SceneName.SceneSpecialStage.ToString());
            }
            else
            {
                ShowScene( SceneName.SceneStageSelect.ToString());
            }
        }
        else if(CurrentSceneName == SceneName.SceneShop.ToString()) {
            if( PrevSceneName == SceneName.MainGame.ToString() ) {
                if( MainGame.IsGrandPrix ) {
                    ShowScene(SceneName.SceneFriendBattle.ToString());
                }
                else {
                    ShowScene(SceneName.SceneCourseSelect.ToString());
                }
            }
            else if(PrevSceneName == SceneName.SceneTalbetoConfig.ToString()) {
                ShowScene(SceneName.SceneMainMenu.ToString());
            }
            else
            {
                ShowScene(PrevSceneName);
            }
        }
        else if(CurrentSceneName == SceneName.SceneSpecialStage.ToString()) {
            ShowScene(SceneName.SceneMainMenu.ToString());
        }
        else if(CurrentSceneName == SceneName.SceneFriendBattle.ToString()) {
            ShowScene(SceneName.SceneMainMenu.ToString());
        }
        else if(CurrentSceneName == SceneName.MainGame.ToString()) {
            if( MainGame.IsGrandPrix ) {
                ShowScene(SceneName.SceneMainMenu.ToString());
            }
            else {
                ShowScene(SceneName.SceneCourseSelect.ToString());
            }
        }
        else if(CurrentSceneName == SceneName.SceneCredit.ToString()) {
            ShowScene(SceneName.SceneMainMenu.ToString());
        }
        else if(CurrentSceneName == SceneName.SceneTalbetoConfig.ToString()) {
            // PrevSceneName is overwritten on every switch, so only one step back is remembered.
            ShowScene(PrevSceneName);
        }
    }


    public static void ShowBackButton()
    {
        MenuBackButtonObj.SetActive(true);
    }

    public static void HideBackButton()
    {
        MenuBackButtonObj.SetActive(false);
    }

    public static void ShowRestoreButton()
    {
         Debug.Log("Appmanager ShowRestoreButton ");
        // On the Amazon store build, the restore button is never shown.
        if(!IsAmazonStore) {
            MenuRestoreButtonObj.SetActive(true);
        }
    }

    public static void HideRestoreButton()
    {
         Debug.Log("Appmanager HideRestoreButton ");
        MenuRestoreButtonObj.SetActive(false);
    }

    public static void StartGameScene()
    {
        // The game starts only if at least one life remains. Otherwise an error sound plays and
        // the empty-stock dialog is created under the current scene root.
        if(LifeManager.Life() > 0) {
            StartGame();
        }
        else {
            AudioManager.SeOut(SeDataIndex.SE_ERROR);
            Helper.InstantiateWithParent("Prefabs/Dialogs/ChariEmptyDialog", CurrentSceneObject, true);
        }
    }


    private static void StartGame()
    {
        if(IsStartTriggered) {
            return;
        }
        IsStartTriggered = true;

        AudioManager.SeOut(SeDataIndex.SE_COURSE_KETTEI);

        // The last stage and course played are recorded before the life animation begins.
        DataManager.SaveData.SetLastPlay(MainGame.stageNo, MainGame.courseNo);

        // The lambda passed as the second argument sends analytics, stops BGM and calls
        // ChangeScene. IsStartTriggered stays true until MainGame has loaded, so repeat calls in
        // the meantime return early.
        ChariStockButton.StartMinusAnim(LifeManager.DecrementLife, ()=> {

            // google analytics
            if( MainGame.IsGrandPrix ) {
                ChariGoogleAnalytics.SendGrandPrixPlayEvent();
            }
			else{
                ChariGoogleAnalytics.SendCoursePlayEvent(MainGame.stageNo, MainGame.courseNo);
            }

            // ゲーム開始
            AudioManager.StopBgm(0);
            TransactionManager.Show(false);

			IsNeedHelp = true;	//ヘルプが必要

            ChangeScene("MainGame");
        });
    }

    public static void SyncCurrentRoot()
    {
        // If no object is named after the current scene, the previous root is kept.
        GameObject currentSceneObject = GameObject.Find(CurrentSceneName);
        if(currentSceneObject != null) {
           CurrentSceneObject = currentSceneObject;
        }
    }

    /// <summary>
    /// With no parent given, new objects go under the current scene root, so they are hidden and
    /// reused along with that scene.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, GameObject parent = null, bool parentBasePos = true)
    {
        if(parent == null) {
            parent = CurrentSceneObject;
        }
        return Helper.InstantiateWithParent(original, position, rotation, parent, parentBasePos);
    }

    public static GameObject Instantiate(GameObject original, GameObject parent = null, bool parentBasePos = true)
    {
        if(parent == null) {
            parent = CurrentSceneObject;
        }
        return Helper.InstantiateWithParent(original, parent, parentBasePos);
    }

    /// <summary>
    /// Derives menu state from CurrentSceneName. TitleScene gets the openable config list; stage
    /// select, course select and friend battle get the config-screen entry; every other scene
    /// disables the button. The header/footer background is hidden for setup, splash, title and
    /// MainGame, though the stock button stays visible in MainGame. The method also refreshes the
    /// coin total and hides the restore button.
    /// </summary>
    private static void AppSceneChangeProc()
    {
        SceneName[] menuBackRefusingList = { SceneName.TitleScene };
        SceneName[] talbetoRequestList = { SceneName.SceneStageSelect,SceneName.SceneCourseSelect,SceneName.SceneFriendBattle };
        SceneName[] contentHideList    = { SceneName.SceneInitialSetup, 
                                           SceneName.SceneSplash, 
                                           SceneName.TitleScene, 
                                           SceneName.MainGame };

        bool menuBackRefusingFlag = false;
        bool talbetoRequestFlag   = false;
        bool contentHideFlag      = false;

        foreach(SceneName sceneName in menuBackRefusingList) {
            if(CurrentSceneName == sceneName.ToString()) {
                menuBackRefusingFlag = true;
            }
        }

        foreach(SceneName sceneName in talbetoRequestList) {
            if(CurrentSceneName == sceneName.ToString()) {
                talbetoRequestFlag = true;
            }
        }

        foreach(SceneName sceneName in contentHideList) {
            if(CurrentSceneName == sceneName.ToString()) {
                contentHideFlag = true;
            }
        }

        if(menuBackRefusingFlag) {
            ConfigButton.SetState(MenuConfigButton.State.OpenableList);
        }
        else if(talbetoRequestFlag) {
            ConfigButton.SetState(MenuConfigButton.State.TalbetoConfig);
        }
        else {
            ConfigButton.SetState(MenuConfigButton.State.Disable);
        }

        BgWithMenu.SetActive(!contentHideFlag);
        ChariStockButton.SetActive(!contentHideFlag || CurrentSceneName == SceneName.MainGame.ToString());

        int totalCoin = DataManager.SaveData.GetTotalCoinCount();
        MenuCoinLabel.text = totalCoin.ToString();

        HideRestoreButton();

        if(PrevSceneName != null) {
            Resources.UnloadUnusedAssets();
        }
    }


    /// <summary>
    /// Moves Current into Prev and Next into Current unless they already match, clears Next, then
    /// starts a single-mode load. AsyncSceneLoad is queued to wait for it.
    /// </summary>
    private static void LoadLevelInternal()
    {
        if(CurrentSceneName != NextSceneName) {
            PrevSceneName = CurrentSceneName;
            CurrentSceneName = NextSceneName;
        }
        NextSceneName = string.Empty;

        Operation= SceneManager.LoadSceneAsync(CurrentSceneName);
        ProgressWorker.AddWorker(AsyncSceneLoad());
    }

    /// <summary>
    /// Same as LoadLevelInternal but additive, so roots that are already loaded stay in memory for
    /// ShowScene to reuse.
    /// </summary>
    private static void LoadLevelAdditiveInternal()
    {
        if(CurrentSceneName != NextSceneName) {
            PrevSceneName = CurrentSceneName;
            CurrentSceneName = NextSceneName;
        }
        NextSceneName = string.Empty;

        Operation= SceneManager.LoadSceneAsync(CurrentSceneName, LoadSceneMode.Additive);
        ProgressWorker.AddWorker(AsyncSceneLoad());
    }

    /// <summary>
    /// Stepped by ProgressWorker each frame until the load is done. It then hides the stacked scene
    /// if requested and finds the new root by scene name. If no root matches, the previous
    /// CurrentSceneObject is added to SceneObjects again.
    /// </summary>
    private static System.Collections.IEnumerator AsyncSceneLoad()
    {
        while(!Operation.isDone) {
            yield return null;
        }

        if(HideStackFlag) {
            HideScene();
        }

        SyncCurrentRoot();
        SceneObjects.Add(CurrentSceneObject);
        IsSceneChanging = false;

        // Re-enables StartGame once the game scene is up.
        if(CurrentSceneName == SceneName.MainGame.ToString()) {
            IsStartTriggered = false;
        }
    }

    private GameObject GetInstanceOf(GameObject prefab)
    {
        GameObject go = Helper.FindChild(gameObject, prefab.name, false);
        if(go == null) {
            go = CreateInstance(prefab);
        }
        return go;
    }

    private GameObject CreateInstance(GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate<GameObject>(prefab);
        go.name = prefab.name;
        go.transform.parent = transform;
        return go;
    }

    /// <summary>
    /// When offline, this shows a connection-failure confirm dialog and returns false.
    /// </summary>
    public static bool CheckOnline()
    {
		if (!IsOnline ())
		{
			CommonDialog.CreateConfirm("ＯＫ", "通信に失敗しました。\n電波状況の良い場所で\n再度お試し下さい。", null, true);
            return false;
        }

		return true;
    }

    public static bool IsOnline()
    {
		// This only checks that Unity reports some network as reachable, not that a server
		// actually answers.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}

        return true;
    }

    /// <summary>
    /// True while a common dialog, a stage purchase dialog or the stock button's dialog is active.
    /// </summary>
    public static bool IsShowingDialog()
    {
        if(CommonDialog.IsExistActiveDialog()) {
            return true;
        }

        if(StagePurchaseDialog.IsExistActiveDialog()) {
            return true;
        }

        if(ChariStockButton.ShowingDialog != null && ChariStockButton.ShowingDialog.activeInHierarchy) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shrinks a texture with either side over 480 by an integer factor: the shorter side divided
    /// by 480, with a minimum of 1. For 1920x1080, n is 1080/480 = 2, giving 960x540. For 800x400,
    /// 400/480 is 0 and is raised to 1, so the texture is resized to its own 800x400 size.
    /// </summary>
    public static Texture2D ShapeIconTexture(Texture2D tex)
    {
        if(tex == null) {
            return tex;
        }

        if(tex.width > 480 || tex.height > 480)
		{
			int n = Mathf.Max(1, ((tex.width < tex.height) ? tex.width : tex.height) / 480);

            tex = Helper.ResizeTexture(tex, tex.width / n, tex.height / n, 1);
        }
        return tex;
    }

    /// <summary>
    /// Switches the static enable flags of all four menu buttons together.
    /// </summary>
    public static  void SetMenuButtonEnable(bool enable)
    {
        MenuBackButton.IsEnable = enable;
        MenuConfigButton.IsEnable = enable;
        ChariStockButton.IsEnable = enable;
        MenuRestoreButton.IsEnable = enable;
    }

    public static string ServerPath {
        get {
            switch(SingletonMonoBehaviour<AppManager>.Instance.server) {
            case AppConst.SeverType.Release:
                return AppConst.RELEASE_SERVER_PATH;
            case AppConst.SeverType.Staging:
                return AppConst.TEST_SERVER_PATH;
            case AppConst.SeverType.Debug:
                return AppConst.DEV_SERVER_PATH;
            default:
                Debug.LogError("Inivalid ServerType");
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Differs from ServerPath only for Release, which uses SERVER_PATH_DEFAULT here.
    /// </summary>
    public  static string  DataBasePath {
        get {
            switch(SingletonMonoBehaviour<AppManager>.Instance.server) {
            case AppConst.SeverType.Release:
                return AppConst.SERVER_PATH_DEFAULT;
            case AppConst.SeverType.Staging:
                return AppConst.TEST_SERVER_PATH;
            case AppConst.SeverType.Debug:
                return AppConst.DEV_SERVER_PATH;
            default:
                Debug.LogError("Inivalid ServerType");
                return string.Empty;
            }
        }
    }

    public static int TourNormalStageNum {
        get {
            // Base count plus the extra normal stages reported by AppendDataManager.
            return AppConst.TOUR_NORMAL_STAGE_NUM + AppendDataManager.AppendTourNormalStageNum;
        }
    }


    public static bool IsAddonStage(int stage)
    {
        // With SpecialStageIDStart at 100, stage 99 is normal and stage 100 counts as an addon
        // stage.
        return stage >= AppConst.SpecialStageIDStart; // 特別ステージ
    }
}
