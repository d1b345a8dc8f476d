/*
 * On start, sets an inset GUI area and opens the friend ranking dialog; OnGUI only restyles the
 * skin fonts and opens an empty area. The private handlers form a dialog chain through
 * Dialog.SetSelectable, and each step passes two button labels, a message and two callbacks. The
 * registration offer leads either to a choice of two registration methods, each of which closes
 * the dialog, or to a reconfirmation that loops back to the offer or closes.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic;
public class SandBox : MonoBehaviour
{
	private const string MessageWelcom = "チャリ走DX2へようこそ！\n\n友達とスコアでランキングを競うことができます。\n友達と遊ぶにはアカウントが必要です\nアカウントを作りますか？";
	private const string MessageToRegistration = "インターネットを通じて友達とプレイして、\nゲームをより楽しくしませんか？\n友達とスコアでランキングを競ったり、\nゲームの進捗を確認したり、\nゲームが何倍も楽しくなります。\n\nFacebookアカウントか電話番号があれば\n登録はすぐに完了します。\n";
	private const string MessageReconfirm = "TalbeToに登録すると、\n友達とランキングを競い合って\n遊ぶことができます。\n";
	private const string MessageNotice = "利用規約をよく読んで、\n電話番号かFacebookを選択してボタンを押して下さい。\nボタンを押すと利用規約に同意したものとみなします。\n\n登録後にアカウントを連携することも可能です。\n※Facebookの連携にはFacebookアプリの\nインストールが必須になります。\n";

	protected Rect ScreenRect { set; get; }
	protected CommonDialog Dialog { set; get; }

	private bool _isReady;
	Dictionary<string, UITexture> Dict = new Dictionary<string, UITexture>();
	private int result;

	private void Start()
	{
		// Leaves a 16-pixel margin on every side, so the area is 32 pixels smaller in each
		// dimension.
		ScreenRect = new Rect(16, 16, Screen.width - 32, Screen.height - 32);

		FriendRanking.ShowRankingDialog(true);
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		GUI.skin.name = "List Item";
		GUI.skin.label.fontSize = 24;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.button.fontSize = 24;
		GUI.skin.textField.fontSize = 24;
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		GUILayout.BeginArea(ScreenRect);
		
		GUILayout.EndArea();
	}

	private void OnWelcomeOk()
	{
		Dialog.SetSelectable("新規登録", "利用しない", MessageToRegistration, 
			OnRegist, OnNotRegist, true);
	}

	private void OnRegist()
	{
		Dialog.SetSelectable("Facebookで登録する", "電話番号で登録する",
			MessageNotice, OnRegistWithFacebook, OnRegistWithPhoneNumber, true);
	}

	private void OnRegistWithFacebook()
	{
		Dialog.Close();
	}

	private void OnRegistWithPhoneNumber()
	{
		Dialog.Close();
	}

	private void OnNotRegist()
	{
		Dialog.SetSelectable("ＯＫ", "利用しない", MessageReconfirm, 
			OnWelcomeOk, OnGotoTitle, true);
	}

	private void OnGotoTitle()
	{
		Dialog.Close();
	}
}
