using System;
using StandIn;
using UnityEngine;

// The friend battle and Talbeto account scenes, and the Resources prefabs of lives, presents and friends.
public static partial class Layout
{
	// The Resources prefabs of lives, presents and friends: the friend ranking dialog and its rows (SceneFriendBattle
	// holds one; the Grand Prix opens one after a run), the friend lists and the dialogs.
	public static void FriendPrefabs()
	{
		Player.RegisterPrefab("Prefabs/FriendBattle/FriendRanking", FriendRankingLayout);
		Player.RegisterPrefab("Prefabs/FriendBattle/RankingListItem", go => {
			go.AddComponent<RankingListItem>();
			Add(go, "RankLabel", typeof(UILabel));
			Add(go, "Thumbnail", typeof(UITexture));
			Add(go, "NameLabel", typeof(UILabel));
			Add(go, "ValueLabel", typeof(UILabel));
			Add(go, "UnitLabel", typeof(UILabel));
		});
		Player.RegisterPrefab("Prefabs/FriendBattle/RankingListAttachmentTop", go => Add(go, "RankTextSprite", typeof(UISprite)));
		Player.RegisterPrefab("Prefabs/FriendBattle/RankingListAttachmentSelf", go => Add(go, "SelfFrameSprite", typeof(UISprite)));
		Player.RegisterPrefab("Prefabs/FriendBattle/RankingListAttachmentFriend", go => LifeButton(go, "LifeButtonSprite", typeof(LifePresentButton)));
		Player.RegisterPrefab("Prefabs/FriendBattle/FriendListItem", go => FriendRow(go, false, false));
		Player.RegisterPrefab("Prefabs/FriendBattle/FriendPresentListItem", go => FriendRow(go, true, false));
		Player.RegisterPrefab("Prefabs/FriendBattle/FriendPresentAndRequestListItem", go => FriendRow(go, true, true));
		Player.RegisterPrefab("Prefabs/FriendProgressIcon", go => {
			go.AddComponent<UITexture>();
			go.AddComponent<FriendProgressIcon>();
			Add(go, "ThumbnailBaseSprite", typeof(UISprite)).transform.localPosition = new Vector3(0f, 20f, 0f);
		});

		Player.RegisterPrefab("Prefabs/Dialogs/ChariEmptyDialog", go => {
			ChariEmptyDialog dialog = Dialog(go, go.AddComponent<ChariEmptyDialog>());
			Button(go, "ButtonAskFriend", dialog, "OnAskClick_FromNGUI");
			Button(go, "ButtonToShop", dialog, "OnShopClick_FromNGUI");
		});
		Player.RegisterPrefab("Prefabs/Dialogs/ChariAnnounceDialog", go => {
			ChariAnnounceDialog dialog = Dialog(go, go.AddComponent<ChariAnnounceDialog>());
			Button(go, "ButtonAskFriend", dialog, "OnAskClick_FromNGUI");
			Button(go, "ButtonToShop", dialog, "OnShopClick_FromNGUI").transform.localPosition = new Vector3(0f, -80f, 0f);
		});
		Player.RegisterPrefab("Prefabs/Dialogs/FacebookBindDialog", go => {
			FacebookBindDialog dialog = Dialog(go, go.AddComponent<FacebookBindDialog>());
			Button(go, "ButtonFacebook", dialog, "OnBindFBClick_FromNGUI");
			Button(go, "ButtonTwitter", dialog, "OnBindTwitterClick_FromNGUI");
		});
		Player.RegisterPrefab("Prefabs/Dialogs/FriendPresentDialog", go => {
			FriendPresentDialog dialog = Dialog(go, go.AddComponent<FriendPresentDialog>(), false);
			Player.SetField(dialog, "FriendListRoot", Add(go, "FriendListRoot"));
			Button(go, "ButtonToShop", dialog, "OnShopClick_FromNGUI");
		});
		Player.RegisterPrefab("Prefabs/Dialogs/LifeRecieveDialog", RecieveDialogLayout);
		Player.RegisterPrefab("Prefabs/Dialogs/RequestRecieveDialog", RecieveDialogLayout);
	}

	static void FriendRankingLayout(GameObject go)
	{
		FriendRanking ranking = go.AddComponent<FriendRanking>();
		Add(go, "CurrentListRoot");
		Add(go, "PreviousListRoot");
		Add(go, "ColiderMask", typeof(BoxCollider));
		Add(go, "NoticeLabel", typeof(UILabel));
		Button(go, "CloseButton", ranking, "OnCloseButtonClick");
	}

	public static void FriendBattleScene(GameObject root)
	{
		SceneFriendBattle scene = root.GetComponent<SceneFriendBattle>();
		FriendRankingLayout(Add(root, "FriendRanking"));
		GameObject info = Add(root, "RankingInfo", typeof(FriendBattleInfoPane));
		Add(info, "RankLabel", typeof(UILabel));
		Add(info, "ScoreLabel", typeof(UILabel));
		Add(info, "TimeLimitLabel", typeof(UILabel));
		Button(root, "TermChangeButtonSprite", scene, "OnTermChanged", typeof(UISprite));
		Button(root, "PlayButton", scene, "OnPlayClick");
		Button(root, "TalbetoConfigButton", scene, "OnTalbetoConfigButton");
	}

	public static void TalbetoConfigScene(GameObject root)
	{
		SceneTalbetoConfig scene = root.GetComponent<SceneTalbetoConfig>();
		scene.PlayerInfo = Add(root, "PlayerInfo");
		scene.ThumbnailTex = Button(scene.PlayerInfo, "ThumbnailTex", scene, "OnThumbnailClick", typeof(UITexture));
		scene.NameLabel = Add(scene.PlayerInfo, "NameLabel", typeof(UILabel));
		scene.NameInput = Add(scene.PlayerInfo, "NameInput", typeof(UIInput));
		scene.NameInput.GetComponent<UIInput>().onSubmit.Add(new EventDelegate(scene, "InputPlayerName"));
		Button(scene.PlayerInfo, "NameConfirmButton", scene, "OnPlayerNameConfirm");
		scene.FaceBookButton = Button(root, "FaceBookButton", scene, "OnBindedFB");
		scene.TwitterButton = Button(root, "TwitterButton", scene, "OnBindedTwitter");
		scene.ConfigType2 = Add(root, "ConfigType2");
		scene.UnbindButton = Button(scene.ConfigType2, "UnbindButton", scene, "OnBindedRelease");
		Add(scene.UnbindButton, "UnbindButtonSprite", typeof(UISprite));
		Button(scene.ConfigType2, "FriendUpdateButton", scene, "OnFriendUpdate");
		scene.FriendListRoot = Add(scene.ConfigType2, "FriendListRoot");
		scene.PickerDialog = Add(root, "PickerDialog");
		Button(scene.PickerDialog, "TakePictureButton", scene, "OnTakePicture");
		Button(scene.PickerDialog, "FromLibraryButton", scene, "OnFromLibrary");
		Button(scene.PickerDialog, "PickerCloseButton", scene, "OnPickerClose");
		Button(scene.PickerDialog, "ThumbnailUpdateButton", scene, "OnThumbnailUpdate");
		scene.PickerDialog.SetActive(false);

		GameObject nameDialog = Add(root, "NameInputDialog");
		NameInputDialog names = Dialog(nameDialog, nameDialog.AddComponent<NameInputDialog>());
		UIInput input = Add(nameDialog, "NameInput", typeof(UIInput)).GetComponent<UIInput>();
		input.onSubmit.Add(new EventDelegate(names, "OnInputSubmit_FromNGUI"));
		Player.SetField(names, "NameInput", input);
		Button(nameDialog, "ButtonConfirm", names, "OnConfirmClick_FromNGUI");
	}

	// A dialog that opens and closes with its scale tween: MessageLabel, Tweener, ButtonClose.
	static T Dialog<T>(GameObject go, T dialog, bool message = true) where T : MonoBehaviour
	{
		if (message) {
			Player.SetField(dialog, "MessageLabel", Add(go, "MessageLabel", typeof(UILabel)).GetComponent<UILabel>());
		}
		TweenScale tween = Tween<TweenScale>(go, 0.1f, dialog, "OnTweenFinish_FromNGUI");
		tween.enabled = true;
		Player.SetField(dialog, "Tweener", tween);
		Button(go, "ButtonClose", dialog, "OnCloseClick_FromNGUI");
		return dialog;
	}

	static void RecieveDialogLayout(GameObject go)
	{
		RecieveDialog dialog = Dialog(go, go.AddComponent<RecieveDialog>(), false);
		Player.SetField(dialog, "FriendListRoot", Add(go, "FriendListRoot"));
		GameObject broadcast = Button(go, "BroadcastButton", dialog, "OnBroadcastClick_FromNGUI");
		Player.SetField(dialog, "BroadcastButton", broadcast.GetComponent<UIButton>());
	}

	static void FriendRow(GameObject go, bool present, bool request)
	{
		go.AddComponent<FriendListItem>();
		Add(go, "Thumbnail", typeof(UITexture));
		Add(go, "NameLabel", typeof(UILabel));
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
		GameObject button = Add(parent, name, typeof(BoxCollider), typeof(UIButton), script);
		Add(button, "Icon", typeof(UISprite));
	}
}
