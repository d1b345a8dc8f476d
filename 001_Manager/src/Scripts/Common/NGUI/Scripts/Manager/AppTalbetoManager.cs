using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// アプリ全体のTalbeto連携
/// フレンドのワールドツアー進行状況、通知のON/OFF(PlayerPrefsに保存)、TalbetoControllerからのメッセージの常時受信
/// </summary>
/// <remarks>
/// TalbetoControllerはpromptMessageCallbackを登録の有無を見ずに呼ぶことがあるため、
/// 最初に参照された時(起動直後のMenuConfigButton.Start)から常に受信しておく
/// </remarks>
public static class AppTalbetoManager
{
	private const string EnableNotificationKey = "NOTIFICATION_ENABLED";
	private const string NotificationDateFormat = "yyyy/MM/dd HH:mm:ss";

	private static ArrayList _friendsProgress = new ArrayList();

	/// <summary>
	/// フレンドのワールドツアー進行状況 (Binding.cRanking。score = ステージ * 10 + コース)
	/// </summary>
	public static ArrayList FriendsProgress
	{
		get { return _friendsProgress; }
	}

	/// <summary>
	/// 通知が有効か
	/// </summary>
	public static bool EnableNotification
	{
		get { return PlayerPrefs.GetInt(EnableNotificationKey, 1) == 1; }
	}

	static AppTalbetoManager()
	{
		TalbetoController.promptMessageCallback += OnPromptMessage;
		TalbetoController.alertMessageCallback += OnFailureMessage;
		TalbetoController.errorMessageCallback += OnFailureMessage;
		TalbetoController.asyncFetchRankingStageCallback += OnFetchRankingStage;
	}

	// ----- public Methods -----

	/// <summary>
	/// 通知の有効・無効を設定する。無効にした時の通知の消去は呼び出し側で行う
	/// </summary>
	public static void SetEnableNotification(bool enable)
	{
		PlayerPrefs.SetInt(EnableNotificationKey, enable ? 1 : 0);
		PlayerPrefs.Save();

		if (enable)
		{
			LifeManager.UpdateNotification();
		}
	}

	/// <summary>
	/// ローカル通知を設定する (通知が有効な時のみ)
	/// </summary>
	public static void SetLocalNotification(string message, DateTime date)
	{
		if (!EnableNotification)
		{
			return;
		}
		TalbetoController.setLocalNotification(message, date.ToString(NotificationDateFormat, CultureInfo.InvariantCulture));
	}

	// ----- Talbeto callbacks -----

	// お知らせ
	private static void OnPromptMessage(string message)
	{
		switch (message)
		{
		case "asyncFetchFriends":
			// フレンドが更新されたので進行状況も取り直す
			TalbetoController.asyncFetchRankingStage(TalbetoController.WORLD_TOUR);
			break;
		case "UpdateRanking":
			// 新しいランキングの通知
			FriendRankingManager.UpdateRanking();
			break;
		}
	}

	// 警告・通信エラー (失敗したのがフレンドランキングの取得なら取得を終える)
	private static void OnFailureMessage(string message)
	{
		if (message.Contains("asyncFetchRankingCurrentWithStage") || message.Contains("asyncFetchRankingPreviousWithStage"))
		{
			FriendRankingManager.CancelFetching();
		}
	}

	// ステージのランキング取得完了
	private static void OnFetchRankingStage(string stageId)
	{
		if (stageId == TalbetoController.WORLD_TOUR)
		{
			_friendsProgress = TalbetoController.getRankingStage(TalbetoController.WORLD_TOUR);
		}
	}
}
