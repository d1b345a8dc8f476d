using System;
using StandIn;
using UnityEngine;

// The menu scenes (main menu, stage select, course select, special stages, shop, credits), their item prefabs
// and the Resources prefabs they open (gaps.md section 4).
public static partial class Layout
{
	public static void MainMenu(GameObject root)
	{
		Add(Add(root, "ScrollList", typeof(UIPanel), typeof(UIDraggablePanel)), "ItemsRoot");
		Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
		Player.SetField(root.GetComponent<SceneMainMenu>(), "PanelTemplatePrefab", Player.RegisterPrefab("PanelTemplatePrefab", go => {
			go.AddComponent<UITexture>();
			go.AddComponent<MainMenuPanel>();
			go.AddComponent<BoxCollider>();
		}));
	}

	public static void StageSelect(GameObject root)
	{
		Add(Add(root, "ScrollListPanel", typeof(UIPanel), typeof(UIDraggablePanel)), "UIGrid");
		Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
		Add(root, "Backyard");
		SceneStageSelect scene = root.GetComponent<SceneStageSelect>();
		Player.SetField(scene, "_itemSourcePrefab", Player.RegisterPrefab("StageSelectPanel", StageSelectPanelPrefab));
		Player.SetField(scene, "PanelWidth", 288f);
		Player.SetField(scene, "PanelBetweenWidth", 20f);
	}

	public static void CourseSelect(GameObject root)
	{
		Add(root, "StaticItemsRoot");
		Add(Add(root, "ScrollListPanel", typeof(UIPanel), typeof(UIDraggablePanel)), "ItemsRoot");
		Add(root, "HeaderTitleTexture", typeof(UITexture));
		Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
		Player.SetField(root.GetComponent<SceneCourseSelect>(), "_itemSourcePrefab", Player.RegisterPrefab("CourseSelectPanel", CourseSelectPanelPrefab));
	}

	public static void SpecialStage(GameObject root)
	{
		Add(Add(root, "ScrollListPanel", typeof(UIPanel), typeof(UIDraggablePanel)), "UIGrid");
		Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
		SceneSpecialStage scene = root.GetComponent<SceneSpecialStage>();
		Player.SetField(scene, "_itemSourcePrefab", Player.RegisterPrefab("StageSelectPanel", StageSelectPanelPrefab));
		Player.SetField(scene, "PanelBetweenWidth", 308f);
	}

	// The shop's panes, ShopItem1..6: the five life packs and the life max (the pane moves on to the next one bought).
	public static void Shop(GameObject root)
	{
		GameObject list = Add(root, "ScrollList", typeof(UIPanel), typeof(UIDraggablePanel));
		for (int id = 1; id <= 6; id++) {
			GameObject pane = Add(list, "ShopItem" + id, typeof(BoxCollider));
			Player.SetField(pane.AddComponent<ShopItemPane>(), "ItemID", id);
			Add(pane, "ThumbnailSprite", typeof(UISprite));
			Add(pane, "TitleLabel", typeof(UILabel));
			Add(pane, "DescriptionLabel", typeof(UILabel));
			Add(pane, "PriceLabel", typeof(UILabel));
		}
	}

	// The credit roll: a three-second scroll that tells the scene when it ends.
	public static void Credit(GameObject root)
	{
		Tween<TweenPosition>(Add(root, "CreditRoll", typeof(UILabel)), 3f, root.GetComponent<SceneCredit>(), "OnScrollFinished").enabled = true;
	}

	static void StageSelectPanelPrefab(GameObject go)
	{
		go.AddComponent<StageSelectPanel>();
		go.AddComponent<UIDragPanelContents>();
		go.AddComponent<BoxCollider>();
		GameObject scaler = Add(go, "LocalScaler");
		Add(scaler, "Pane", typeof(UISprite));
		GameObject unlocked = Add(scaler, "UnlockedElements");
		Add(unlocked, "Thumbnail", typeof(UITexture));
		Add(unlocked, "StageTitle", typeof(UITexture));
		Add(unlocked, "DifficultyLabel", typeof(UILabel));
		GameObject medals = Add(unlocked, "CoinAndCrown");
		Add(medals, "CoinLabel", typeof(UILabel));
		Add(medals, "CrownLabel", typeof(UILabel));
		GameObject locked = Add(scaler, "LockedElements");
		Add(locked, "LockedSprite", typeof(UITexture));
		Add(Add(locked, "LockedCoin"), "LockedCoinLabel", typeof(UILabel));
	}

	static void CourseSelectPanelPrefab(GameObject go)
	{
		go.AddComponent<CourseSelectPanel>();
		go.AddComponent<UIDragPanelContents>();
		go.AddComponent<BoxCollider>();
		GameObject unlocked = Add(go, "UnlockedElements");
		Add(unlocked, "CourseLabel", typeof(UILabel));
		Add(unlocked, "CoinLabel", typeof(UILabel));
		Add(unlocked, "CrownSprite", typeof(UISprite));
		Add(Add(go, "LockedElements"), "LockedSprite", typeof(UITexture));
	}

	// The Resources prefabs that the menus open.
	public static void MenuPrefabs()
	{
		Player.RegisterPrefab("Prefabs/TourSelect/StageLockDialog", go => {
			LockDialog dialog = go.AddComponent<LockDialog>();
			go.AddComponent<BoxCollider>();
			Tween<TweenAlpha>(go, 0.3f, dialog, "OnFinish_fromNGUI").enabled = true;
			Tween<TweenScale>(go, 0.3f, null, null).enabled = true;
			Tween<TweenPosition>(go, 0.5f, dialog, "OnFinish_fromNGUI");
			Add(go, "LockDialogCoinLabel", typeof(UILabel));
		});
		Player.RegisterPrefab("Prefabs/TourSelect/StageSelectAttachmentSpecial", go => Add(go, "PriceLabel", typeof(UILabel)));
		Player.RegisterPrefab("StageOpenFx/StageOpenFx", go => {
			go.AddComponent<StageOpenFx>();
			Add(go, "Thumbnail", typeof(UITexture));
			Add(go, "StageTitle", typeof(UITexture));
			Add(go, "LockedSprite", typeof(UITexture));
		});
		Player.RegisterPrefab("Prefabs/Dialogs/StagePurchaseDialog", go => {
			go.AddComponent<UIPanel>();
			StagePurchaseDialog dialog = go.AddComponent<StagePurchaseDialog>();
			foreach (string label in new[] { "PriceLabel", "TitleLabel", "DistributionLabel", "MessageLabel" }) {
				Add(go, label, typeof(UILabel));
			}
			Button(go, "ButtonPurchase", dialog, "OnClickPositive_FromNGUI");
			Button(go, "ButtonClose", dialog, "OnClickClose_FromNGUI");
		});
	}
}
