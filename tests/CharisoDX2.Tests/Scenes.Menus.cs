using System;
using StandIn;
using UnityEngine;

namespace CharisoDX2.Tests
{
	// The menu scenes (main menu, stage select, course select, special stages, shop, credits), their item prefabs
	// and the Resources prefabs they open (gaps.md section 4).
	public static partial class Scenes
	{
		// Registers every menu scene's layout and the prefabs they open; call after Start() (and after each restart).
		public static void Menus()
		{
			GameObject stagePanel = Player.RegisterPrefab("StageSelectPanel", StageSelectPanelPrefab);
			GameObject mainPanel = Player.RegisterPrefab("PanelTemplatePrefab", go => {
				go.AddComponent<UITexture>();
				go.AddComponent<MainMenuPanel>();
				go.AddComponent<BoxCollider>();
			});
			GameObject coursePanel = Player.RegisterPrefab("CourseSelectPanel", CourseSelectPanelPrefab);
			Player.RegisterScene("SceneMainMenu", typeof(SceneMainMenu), root => MainMenu(root, mainPanel));
			Player.RegisterScene("SceneStageSelect", typeof(SceneStageSelect), root => StageSelect(root, stagePanel));
			Player.RegisterScene("SceneCourseSelect", typeof(SceneCourseSelect), root => CourseSelect(root, coursePanel));
			Player.RegisterScene("SceneSpecialStage", typeof(SceneSpecialStage), root => SpecialStage(root, stagePanel));
			Player.RegisterScene("SceneShop", typeof(SceneShop), Shop);
			Player.RegisterScene("SceneCredit", typeof(SceneCredit), Credit);
			MenuPrefabs();
		}

		public static void MainMenu(GameObject root, GameObject panelTemplate)
		{
			Layout.Add(Layout.Add(root, "ScrollList", typeof(UIPanel), typeof(UIDraggablePanel)), "ItemsRoot");
			Layout.Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
			Player.SetField(root.GetComponent<SceneMainMenu>(), "PanelTemplatePrefab", panelTemplate);
		}

		public static void StageSelect(GameObject root, GameObject panelPrefab)
		{
			Layout.Add(Layout.Add(root, "ScrollListPanel", typeof(UIPanel), typeof(UIDraggablePanel)), "UIGrid");
			Layout.Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
			Layout.Add(root, "Backyard");
			SceneStageSelect scene = root.GetComponent<SceneStageSelect>();
			Player.SetField(scene, "_itemSourcePrefab", panelPrefab);
			Player.SetField(scene, "PanelWidth", 288f);
			Player.SetField(scene, "PanelBetweenWidth", 20f);
		}

		public static void CourseSelect(GameObject root, GameObject panelPrefab)
		{
			Layout.Add(root, "StaticItemsRoot");
			Layout.Add(Layout.Add(root, "ScrollListPanel", typeof(UIPanel), typeof(UIDraggablePanel)), "ItemsRoot");
			Layout.Add(root, "HeaderTitleTexture", typeof(UITexture));
			Layout.Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
			Player.SetField(root.GetComponent<SceneCourseSelect>(), "_itemSourcePrefab", panelPrefab);
		}

		public static void SpecialStage(GameObject root, GameObject panelPrefab)
		{
			Layout.Add(Layout.Add(root, "ScrollListPanel", typeof(UIPanel), typeof(UIDraggablePanel)), "UIGrid");
			Layout.Add(root, "InvisibleScrollBar", typeof(UIScrollBar));
			SceneSpecialStage scene = root.GetComponent<SceneSpecialStage>();
			Player.SetField(scene, "_itemSourcePrefab", panelPrefab);
			Player.SetField(scene, "PanelBetweenWidth", 308f);
		}

		// The shop's panes, ShopItem1..6: the five life packs and the life max (the pane moves on to the next one bought).
		public static void Shop(GameObject root)
		{
			GameObject list = Layout.Add(root, "ScrollList", typeof(UIPanel), typeof(UIDraggablePanel));
			for (int id = 1; id <= 6; id++) {
				GameObject pane = Layout.Add(list, "ShopItem" + id, typeof(BoxCollider));
				Player.SetField(pane.AddComponent<ShopItemPane>(), "ItemID", id);
				Layout.Add(pane, "ThumbnailSprite", typeof(UISprite));
				Layout.Add(pane, "TitleLabel", typeof(UILabel));
				Layout.Add(pane, "DescriptionLabel", typeof(UILabel));
				Layout.Add(pane, "PriceLabel", typeof(UILabel));
			}
		}

		// The credit roll: a three-second scroll that tells the scene when it ends.
		public static void Credit(GameObject root)
		{
			Layout.Tween<TweenPosition>(Layout.Add(root, "CreditRoll", typeof(UILabel)), 3f, root.GetComponent<SceneCredit>(), "OnScrollFinished").enabled = true;
		}

		static void StageSelectPanelPrefab(GameObject go)
		{
			go.AddComponent<StageSelectPanel>();
			go.AddComponent<UIDragPanelContents>();
			go.AddComponent<BoxCollider>();
			GameObject scaler = Layout.Add(go, "LocalScaler");
			Layout.Add(scaler, "Pane", typeof(UISprite));
			GameObject unlocked = Layout.Add(scaler, "UnlockedElements");
			Layout.Add(unlocked, "Thumbnail", typeof(UITexture));
			Layout.Add(unlocked, "StageTitle", typeof(UITexture));
			Layout.Add(unlocked, "DifficultyLabel", typeof(UILabel));
			GameObject medals = Layout.Add(unlocked, "CoinAndCrown");
			Layout.Add(medals, "CoinLabel", typeof(UILabel));
			Layout.Add(medals, "CrownLabel", typeof(UILabel));
			GameObject locked = Layout.Add(scaler, "LockedElements");
			Layout.Add(locked, "LockedSprite", typeof(UITexture));
			Layout.Add(Layout.Add(locked, "LockedCoin"), "LockedCoinLabel", typeof(UILabel));
		}

		static void CourseSelectPanelPrefab(GameObject go)
		{
			go.AddComponent<CourseSelectPanel>();
			go.AddComponent<UIDragPanelContents>();
			go.AddComponent<BoxCollider>();
			GameObject unlocked = Layout.Add(go, "UnlockedElements");
			Layout.Add(unlocked, "CourseLabel", typeof(UILabel));
			Layout.Add(unlocked, "CoinLabel", typeof(UILabel));
			Layout.Add(unlocked, "CrownSprite", typeof(UISprite));
			Layout.Add(Layout.Add(go, "LockedElements"), "LockedSprite", typeof(UITexture));
		}

		static void MenuPrefabs()
		{
			Player.RegisterPrefab("Prefabs/TourSelect/StageLockDialog", go => {
				LockDialog dialog = go.AddComponent<LockDialog>();
				go.AddComponent<BoxCollider>();
				Layout.Tween<TweenAlpha>(go, 0.3f, dialog, "OnFinish_fromNGUI").enabled = true;
				Layout.Tween<TweenScale>(go, 0.3f, null, null).enabled = true;
				Layout.Tween<TweenPosition>(go, 0.5f, dialog, "OnFinish_fromNGUI");
				Layout.Add(go, "LockDialogCoinLabel", typeof(UILabel));
			});
			Player.RegisterPrefab("Prefabs/TourSelect/StageSelectAttachmentSpecial", go => Layout.Add(go, "PriceLabel", typeof(UILabel)));
			Player.RegisterPrefab("StageOpenFx/StageOpenFx", go => {
				go.AddComponent<StageOpenFx>();
				Layout.Add(go, "Thumbnail", typeof(UITexture));
				Layout.Add(go, "StageTitle", typeof(UITexture));
				Layout.Add(go, "LockedSprite", typeof(UITexture));
			});
			Player.RegisterPrefab("Prefabs/Dialogs/StagePurchaseDialog", go => {
				go.AddComponent<UIPanel>();
				StagePurchaseDialog dialog = go.AddComponent<StagePurchaseDialog>();
				foreach (string label in new[] { "PriceLabel", "TitleLabel", "DistributionLabel", "MessageLabel" }) {
					Layout.Add(go, label, typeof(UILabel));
				}
				Layout.Button(go, "ButtonPurchase", dialog, "OnClickPositive_FromNGUI");
				Layout.Button(go, "ButtonClose", dialog, "OnClickClose_FromNGUI");
			});
			Player.RegisterPrefab("Prefabs/FriendProgressIcon", go => {
				go.AddComponent<UITexture>();
				go.AddComponent<FriendProgressIcon>();
				Layout.Add(go, "ThumbnailBaseSprite", typeof(UISprite)).transform.localPosition = new Vector3(0f, 10f, 0f);
			});
		}

		// Taps the main menu's panel whose URL ends with this action (e.g. "GalaxyTour", "Stage/101"); the panels are
		// clones of one template, all named alike, so the one tapped is first named after its action.
		public static void TapMainMenu(string action)
		{
			foreach (MainMenuPanel panel in UnityEngine.Object.FindObjectsOfType<MainMenuPanel>()) {
				if (panel.Info.url.EndsWith("://" + action)) {
					panel.name = action.Replace('/', '_');
					Player.Tap("SceneMainMenu/ScrollList/ItemsRoot/" + panel.name);
					return;
				}
			}
			throw new ArgumentException("no main menu panel for " + action);
		}
	}
}
