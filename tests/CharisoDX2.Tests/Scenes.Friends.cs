using System;
using StandIn;
using UnityEngine;

namespace CharisoDX2.Tests
{
	// The friend battle and Talbeto account scenes, and the Resources prefabs of lives, presents and friends.
	public static partial class Scenes
	{
		// The friend ranking dialog and its rows (SceneFriendBattle holds one; the Grand Prix opens one after a run).
		public static void FriendRankingPrefabs()
		{
			Player.RegisterPrefab("Prefabs/FriendBattle/FriendRanking", FriendRankingLayout);
			Player.RegisterPrefab("Prefabs/FriendBattle/RankingListItem", go => {
				go.AddComponent<RankingListItem>();
				Layout.Add(go, "RankLabel", typeof(UILabel));
				Layout.Add(go, "Thumbnail", typeof(UITexture));
				Layout.Add(go, "NameLabel", typeof(UILabel));
				Layout.Add(go, "ValueLabel", typeof(UILabel));
				Layout.Add(go, "UnitLabel", typeof(UILabel));
			});
			Player.RegisterPrefab("Prefabs/FriendBattle/RankingListAttachmentTop", go => Layout.Add(go, "RankTextSprite", typeof(UISprite)));
			Player.RegisterPrefab("Prefabs/FriendBattle/RankingListAttachmentSelf", go => Layout.Add(go, "SelfFrameSprite", typeof(UISprite)));
			Player.RegisterPrefab("Prefabs/FriendBattle/RankingListAttachmentFriend", go => LifeButton(go, "LifeButtonSprite", typeof(LifePresentButton)));
		}

		// Both scenes and every prefab that lives, presents and friends open.
		public static void RegisterFriends()
		{
			Player.RegisterScene(SceneName.SceneFriendBattle.ToString(), typeof(SceneFriendBattle), FriendBattleScene);
			Player.RegisterScene(SceneName.SceneTalbetoConfig.ToString(), typeof(SceneTalbetoConfig), TalbetoConfigScene);
			FriendRankingPrefabs();
			Player.RegisterPrefab("Prefabs/FriendBattle/FriendListItem", go => FriendRow(go, false, false));
			Player.RegisterPrefab("Prefabs/FriendBattle/FriendPresentListItem", go => FriendRow(go, true, false));
			Player.RegisterPrefab("Prefabs/FriendBattle/FriendPresentAndRequestListItem", go => FriendRow(go, true, true));
			Player.RegisterPrefab("Prefabs/FriendProgressIcon", go => {
				go.AddComponent<UITexture>();
				go.AddComponent<FriendProgressIcon>();
				Layout.Add(go, "ThumbnailBaseSprite", typeof(UISprite)).transform.localPosition = new Vector3(0f, 20f, 0f);
			});

			Player.RegisterPrefab("Prefabs/Dialogs/ChariEmptyDialog", go => {
				ChariEmptyDialog dialog = Dialog(go, go.AddComponent<ChariEmptyDialog>());
				Layout.Button(go, "ButtonAskFriend", dialog, "OnAskClick_FromNGUI");
				Layout.Button(go, "ButtonToShop", dialog, "OnShopClick_FromNGUI");
			});
			Player.RegisterPrefab("Prefabs/Dialogs/ChariAnnounceDialog", go => {
				ChariAnnounceDialog dialog = Dialog(go, go.AddComponent<ChariAnnounceDialog>());
				Layout.Button(go, "ButtonAskFriend", dialog, "OnAskClick_FromNGUI");
				Layout.Button(go, "ButtonToShop", dialog, "OnShopClick_FromNGUI").transform.localPosition = new Vector3(0f, -80f, 0f);
			});
			Player.RegisterPrefab("Prefabs/Dialogs/FacebookBindDialog", go => {
				FacebookBindDialog dialog = Dialog(go, go.AddComponent<FacebookBindDialog>());
				Layout.Button(go, "ButtonFacebook", dialog, "OnBindFBClick_FromNGUI");
				Layout.Button(go, "ButtonTwitter", dialog, "OnBindTwitterClick_FromNGUI");
			});
			Player.RegisterPrefab("Prefabs/Dialogs/FriendPresentDialog", go => {
				FriendPresentDialog dialog = Dialog(go, go.AddComponent<FriendPresentDialog>(), false);
				Player.SetField(dialog, "FriendListRoot", Layout.Add(go, "FriendListRoot"));
				Layout.Button(go, "ButtonToShop", dialog, "OnShopClick_FromNGUI");
			});
			Player.RegisterPrefab("Prefabs/Dialogs/LifeRecieveDialog", RecieveDialogLayout);
			Player.RegisterPrefab("Prefabs/Dialogs/RequestRecieveDialog", RecieveDialogLayout);
		}

		static void FriendRankingLayout(GameObject go)
		{
			FriendRanking ranking = go.AddComponent<FriendRanking>();
			Layout.Add(go, "CurrentListRoot");
			Layout.Add(go, "PreviousListRoot");
			Layout.Add(go, "ColiderMask", typeof(BoxCollider));
			Layout.Add(go, "NoticeLabel", typeof(UILabel));
			Layout.Button(go, "CloseButton", ranking, "OnCloseButtonClick");
		}

		static void FriendBattleScene(GameObject root)
		{
			SceneFriendBattle scene = root.GetComponent<SceneFriendBattle>();
			FriendRankingLayout(Layout.Add(root, "FriendRanking"));
			GameObject info = Layout.Add(root, "RankingInfo", typeof(FriendBattleInfoPane));
			Layout.Add(info, "RankLabel", typeof(UILabel));
			Layout.Add(info, "ScoreLabel", typeof(UILabel));
			Layout.Add(info, "TimeLimitLabel", typeof(UILabel));
			Layout.Button(root, "TermChangeButtonSprite", scene, "OnTermChanged", typeof(UISprite));
			Layout.Button(root, "PlayButton", scene, "OnPlayClick");
			Layout.Button(root, "TalbetoConfigButton", scene, "OnTalbetoConfigButton");
		}

		static void TalbetoConfigScene(GameObject root)
		{
			SceneTalbetoConfig scene = root.GetComponent<SceneTalbetoConfig>();
			scene.PlayerInfo = Layout.Add(root, "PlayerInfo");
			scene.ThumbnailTex = Layout.Button(scene.PlayerInfo, "ThumbnailTex", scene, "OnThumbnailClick", typeof(UITexture));
			scene.NameLabel = Layout.Add(scene.PlayerInfo, "NameLabel", typeof(UILabel));
			scene.NameInput = Layout.Add(scene.PlayerInfo, "NameInput", typeof(UIInput));
			scene.NameInput.GetComponent<UIInput>().onSubmit.Add(new EventDelegate(scene, "InputPlayerName"));
			Layout.Button(scene.PlayerInfo, "NameConfirmButton", scene, "OnPlayerNameConfirm");
			scene.FaceBookButton = Layout.Button(root, "FaceBookButton", scene, "OnBindedFB");
			scene.TwitterButton = Layout.Button(root, "TwitterButton", scene, "OnBindedTwitter");
			scene.ConfigType2 = Layout.Add(root, "ConfigType2");
			scene.UnbindButton = Layout.Button(scene.ConfigType2, "UnbindButton", scene, "OnBindedRelease");
			Layout.Add(scene.UnbindButton, "UnbindButtonSprite", typeof(UISprite));
			Layout.Button(scene.ConfigType2, "FriendUpdateButton", scene, "OnFriendUpdate");
			scene.FriendListRoot = Layout.Add(scene.ConfigType2, "FriendListRoot");
			scene.PickerDialog = Layout.Add(root, "PickerDialog");
			Layout.Button(scene.PickerDialog, "TakePictureButton", scene, "OnTakePicture");
			Layout.Button(scene.PickerDialog, "FromLibraryButton", scene, "OnFromLibrary");
			Layout.Button(scene.PickerDialog, "PickerCloseButton", scene, "OnPickerClose");
			Layout.Button(scene.PickerDialog, "ThumbnailUpdateButton", scene, "OnThumbnailUpdate");
			scene.PickerDialog.SetActive(false);

			GameObject nameDialog = Layout.Add(root, "NameInputDialog");
			NameInputDialog names = Dialog(nameDialog, nameDialog.AddComponent<NameInputDialog>());
			UIInput input = Layout.Add(nameDialog, "NameInput", typeof(UIInput)).GetComponent<UIInput>();
			input.onSubmit.Add(new EventDelegate(names, "OnInputSubmit_FromNGUI"));
			Player.SetField(names, "NameInput", input);
			Layout.Button(nameDialog, "ButtonConfirm", names, "OnConfirmClick_FromNGUI");
		}

		// A dialog that opens and closes with its scale tween: MessageLabel, Tweener, ButtonClose.
		static T Dialog<T>(GameObject go, T dialog, bool message = true) where T : MonoBehaviour
		{
			if (message) {
				Player.SetField(dialog, "MessageLabel", Layout.Add(go, "MessageLabel", typeof(UILabel)).GetComponent<UILabel>());
			}
			TweenScale tween = Layout.Tween<TweenScale>(go, 0.1f, dialog, "OnTweenFinish_FromNGUI");
			tween.enabled = true;
			Player.SetField(dialog, "Tweener", tween);
			Layout.Button(go, "ButtonClose", dialog, "OnCloseClick_FromNGUI");
			return dialog;
		}

		static void RecieveDialogLayout(GameObject go)
		{
			RecieveDialog dialog = Dialog(go, go.AddComponent<RecieveDialog>(), false);
			Player.SetField(dialog, "FriendListRoot", Layout.Add(go, "FriendListRoot"));
			GameObject broadcast = Layout.Button(go, "BroadcastButton", dialog, "OnBroadcastClick_FromNGUI");
			Player.SetField(dialog, "BroadcastButton", broadcast.GetComponent<UIButton>());
		}

		static void FriendRow(GameObject go, bool present, bool request)
		{
			go.AddComponent<FriendListItem>();
			Layout.Add(go, "Thumbnail", typeof(UITexture));
			Layout.Add(go, "NameLabel", typeof(UILabel));
			if (present) {
				LifeButton(go, "LifeButtonSprite", typeof(LifePresentButton));
			}
			if (request) {
				LifeButton(go, "LifeRequestSprite", typeof(LifeRequestButton));
			}
		}

		// A button script that NGUI taps directly (OnClick), its UIButton and the sprite below it.
		static void LifeButton(GameObject parent, string name, Type script)
		{
			GameObject button = Layout.Add(parent, name, typeof(BoxCollider), typeof(UIButton), script);
			Layout.Add(button, "Icon", typeof(UISprite));
		}
	}
}
