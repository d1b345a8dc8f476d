// The host's stand-in for the game's Unity scene and prefab files (design.md section 4): just the objects that the
// scripts look up or bind, blank, wired as the inspector wires them.
using System;
using StandIn;
using UnityEngine;

public static partial class Layout
{
	// A child of parent (a root when parent is null) with these components.
	public static GameObject Add(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	// An NGUI button whose click calls the target's method.
	public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method, params Type[] components)
	{
		return Clickable(Add(parent, name, components), target, method);
	}

	public static GameObject Clickable(GameObject go, MonoBehaviour target, string method)
	{
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	// A tween that calls the target's method when it ends.
	public static T Tween<T>(GameObject go, float duration, MonoBehaviour target, string method) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;
		if (target != null) {
			tween.onFinished.Add(new EventDelegate(target, method));
		}
		return tween;
	}

	// The inspector-only prefabs that AppManager creates under itself.
	static GameObject[] ManagerPrefabs()
	{
		return new GameObject[] {
			Player.RegisterPrefab("DataManager", go => go.AddComponent<DataManager>()),
			Player.RegisterPrefab("TransactionManager", go => {
				go.AddComponent<UITexture>();
				go.AddComponent<TransactionManager>();
				Add(go, "LongWaitContents");
			}),
			Player.RegisterPrefab("ChariStockButton", ChariStockButtonPrefab),
			Player.RegisterPrefab("PurchaseManager", go => go.AddComponent<PurchaseManager>()),
			Player.RegisterPrefab("AppPurchaseManager", go => go.AddComponent<AppPurchaseManager>()),
			Player.RegisterPrefab("TalbetoController", go => go.AddComponent<TalbetoController>()),
		};
	}

	static void ChariStockButtonPrefab(GameObject go)
	{
		ChariStockButton button = go.AddComponent<ChariStockButton>();
		GameObject positionBase = Add(go, "ChariButtonPositionBase");
		Tween<TweenPosition>(positionBase, 0.3f, null, null);
		GameObject baseSprite = Button(positionBase, "ChariButtonBaseSprite", button, "OnClick_FromNGUI", typeof(UISprite), typeof(Animation));
		Tween<TweenAlpha>(Add(baseSprite, "ChariButtonNotifySprite", typeof(UISprite)), 0.5f, button, "OnNotifyTweenFinished_FromNGUI");
		Add(baseSprite, "ChariButtonDigit01Sprite", typeof(UISprite));
		Add(baseSprite, "ChariButtonDigit02Sprite", typeof(UISprite));
		Add(baseSprite, "ChariButtonPlusSprite", typeof(UISprite));
		GameObject disableIcon = Add(baseSprite, "ChariButtonDisableIconSprite", typeof(UISprite));
		Tween<TweenAlpha>(disableIcon, 0.5f, button, "OnDisableIconTweenFinished_FromNGUI");
		Tween<TweenScale>(disableIcon, 0.5f, null, null);
		Add(baseSprite, "ChariButtonLabel", typeof(UILabel));
		Player.SetField(button, "StockUpAnimation", Player.RegisterPrefab("StockUpAnimation", StockAnimationPrefab));
		Player.SetField(button, "StockDownAnimation", Player.RegisterPrefab("StockDownAnimation", StockAnimationPrefab));
	}

	// The life count animation: the stock changes half way, and the whole animation ends with its root tween.
	static void StockAnimationPrefab(GameObject go)
	{
		ChariStockAnimator animator = go.AddComponent<ChariStockAnimator>();
		Player.SetField(animator, "StockUpdateDuration", 0.5f);
		Tween<TweenPosition>(go, 1f, animator, "OnAnimationFinished_FromNGUI").enabled = true;
		Add(go, "StockAnimLabel", typeof(UILabel));
		foreach (string digit in new[] { "StockAnimDigit01Sprite", "StockAnimDigit02Sprite" }) {
			GameObject sprite = Add(go, digit, typeof(UISprite));
			Tween<TweenAlpha>(sprite, 0.3f, null, null);
			Tween<TweenScale>(sprite, 0.3f, null, null);
		}
	}

	// The boot scene beside its splash root: the AppManager object with its header, footer and buttons.
	public static void BootScene(GameObject splash)
	{
		GameObject app = Add(null, "AppManager");
		AppManager manager = app.AddComponent<AppManager>();
		manager.prefabs = ManagerPrefabs();

		// The back and restore buttons are part of the menus' header and footer, which AppManager hides on the title.
		GameObject bg = Add(app, "BgWithHeaderFooter");
		Add(bg, "CoinLabel", typeof(UILabel));
		Add(bg, "BackButton", typeof(BoxCollider), typeof(MenuBackButton));
		GameObject restore = Add(bg, "RestoreButton");
		Clickable(restore, restore.AddComponent<MenuRestoreButton>(), "OnConfigOpenClick_FromNGUI");

		GameObject config = Add(app, "ConfigButton");
		MenuConfigButton menu = config.AddComponent<MenuConfigButton>();
		Button(config, "00_ConfigOpenButton", menu, "OnConfigOpenClick_FromNGUI");
		Button(config, "01_SoundButton", menu, "OnSoundClick_FromNGUI", typeof(UISprite), typeof(TweenPosition));
		Button(config, "02_NotificationButton", menu, "OnNotificationClick_FromNGUI", typeof(UISprite), typeof(TweenPosition));
		Button(config, "03_TalbetoConfigButton", menu, "OnTalbetoConfigClick_FromNGUI", typeof(UISprite), typeof(TweenPosition));
		Button(config, "04_GameCenterButton", menu, "OnGameCenterClick_FromNGUI", typeof(UISprite), typeof(TweenPosition));
	}

	public static void InitialSetupScene(GameObject root)
	{
		GameObject panel = Add(root, "UIPanel", typeof(UIPanel));
		Add(panel, "MessageLabel", typeof(UILabel));
		Add(panel, "ProgressLabel", typeof(UILabel));
		Add(panel, "OptionMessageLabel", typeof(UILabel));
		Add(panel, "Loading_chari");
		GameObject start = Add(panel, "StartPos");
		GameObject goal = Add(panel, "GoalPos");
		start.transform.localPosition = new Vector3(-400f, 0f, 0f);
		goal.transform.localPosition = new Vector3(400f, 0f, 0f);
		SceneInitialSetup scene = root.GetComponent<SceneInitialSetup>();
		Player.SetField(scene, "StartPos", start.transform);
		Player.SetField(scene, "GoalPos", goal.transform);
	}

	public static void TitleScene(GameObject root)
	{
		Title title = root.GetComponent<Title>();
		GameObject titleObject = Add(root, "TitleObject");
		Button(titleObject, "NextButton", title, "OnNextButton");
		Player.SetField(title, "titleObject", titleObject);
		Player.SetField(title, "_mainCameraObj", Add(root, "Main Camera", typeof(Camera)));
		GameObject bg = Add(root, "BgCamera", typeof(Camera));
		BgAnimation anim = bg.AddComponent<BgAnimation>();
		anim.prefabSora = Player.RegisterPrefab("BgSora", SpritePrefab);
		anim.prefabEnkei = Player.RegisterPrefab("BgEnkei", SpritePrefab);
		anim.prefabKinkei = Player.RegisterPrefab("BgKinkei", SpritePrefab);
		anim.prefabChoKinkei = Player.RegisterPrefab("BgChoKinkei", SpritePrefab);
		Player.SetField(title, "_bgCameraObj", bg);
		Themed(root.AddComponent<ChariTheme>());
	}

	public static void SpritePrefab(GameObject go)
	{
		go.AddComponent<Renderer>();
		go.AddComponent<SimpleSprite>();
	}

	// The theme's materials, as the scene's inspector sets them.
	public static void Themed(ChariTheme theme)
	{
		theme.bg1 = new Material();
		theme.bg2 = new Material();
		theme.bg3 = new Material();
		theme.fg = new Material();
		theme.layer1Side = new Material();
		theme.layer1Top = new Material();
		theme.layer2Side = new Material();
		theme.layer2Top = new Material();
		theme.goalFlag = new Material();
	}

	// The Resources prefabs on the start path.
	public static void StartPrefabs()
	{
		Player.RegisterPrefab("Prefabs/Dialogs/CommonDialog", go => {
			go.AddComponent<UIPanel>();
			CommonDialog dialog = go.AddComponent<CommonDialog>();
			GameObject positive = Button(go, "ButtonPositive", dialog, "OnClickPositive_FromNGUI");
			Add(positive, "PositiveLabel", typeof(UILabel));
			GameObject negative = Button(go, "ButtonNegative", dialog, "OnClickNegative_FromNGUI");
			Add(negative, "NegativeLabel", typeof(UILabel));
			Button(go, "ButtonClose", dialog, "OnClickClose_FromNGUI");
			Add(go, "MessageLabel", typeof(UILabel));
			Add(go, "InputLabel", typeof(UIInput));
		});
		Player.RegisterPrefab("Prefabs/Dialogs/TalbetoLoadingCover", go => go.AddComponent<BoxCollider>());
	}
}
