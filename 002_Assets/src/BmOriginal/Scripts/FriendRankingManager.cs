using System.Collections;

/// <summary>
/// フレンド対戦(グランプリ)のランキング
/// 今週・先週のランキングの取得とスコアの送信
/// </summary>
public static class FriendRankingManager
{
	private static bool _isFetchingCurrent = false;
	private static bool _isFetchingPrevious = false;

	/// <summary>
	/// ランキングを取得中か (今週・先週の両方が揃うまで)
	/// </summary>
	public static bool IsFetchingFriendRankingData
	{
		get { return _isFetchingCurrent || _isFetchingPrevious; }
	}

	/// <summary>
	/// 今週のランキング (Binding.cRanking)。未取得ならnull
	/// </summary>
	public static ArrayList CurrentFriendRanking { get; private set; }

	/// <summary>
	/// 先週のランキング (Binding.cRanking)。未取得ならnull
	/// </summary>
	public static ArrayList PreviousFriendRanking { get; private set; }

	static FriendRankingManager()
	{
		TalbetoController.asyncFetchRankingCurrentWithStageCallback += OnFetchCurrentRanking;
		TalbetoController.asyncFetchRankingPreviousWithStageCallback += OnFetchPreviousRanking;
	}

	// ----- public Methods -----

	/// <summary>
	/// 今週・先週のランキングを取得し直す
	/// </summary>
	public static void UpdateRanking()
	{
		_isFetchingCurrent = true;
		_isFetchingPrevious = true;

		if (!TalbetoController.isLoggedinMember())
		{
			// ログインしていない(Talbetoが無い)ので取得できない
			CancelFetching();
			return;
		}

		// 直前に同じ取得を呼んでいても取得し直す
		TalbetoController.resetDuplicationMethodProtection();
		TalbetoController.asyncFetchRankingCurrentFriendBattle();
		TalbetoController.asyncFetchRankingPreviousFriendBattle();
	}

	/// <summary>
	/// 取得の失敗。取得中を終え、まだ取得できていないランキングは空にする
	/// </summary>
	public static void CancelFetching()
	{
		if (_isFetchingCurrent && CurrentFriendRanking == null)
		{
			CurrentFriendRanking = new ArrayList();
		}
		if (_isFetchingPrevious && PreviousFriendRanking == null)
		{
			PreviousFriendRanking = new ArrayList();
		}
		_isFetchingCurrent = false;
		_isFetchingPrevious = false;
	}

	/// <summary>
	/// フレンド対戦のスコアを送信する
	/// </summary>
	public static void SendScore(int score)
	{
		TalbetoController.asyncSendScoreToFriendBattle(score, string.Empty);
	}

	/// <summary>
	/// ランキングの複製 (表示用)。nullならnull
	/// </summary>
	public static ArrayList CloneRankingData(ArrayList data)
	{
		if (data == null)
		{
			return null;
		}
		return new ArrayList(data);
	}

	// ----- Talbeto callbacks -----

	// 今週のランキング取得完了
	private static void OnFetchCurrentRanking(string stageId)
	{
		if (stageId != TalbetoController.FRIEND_BATTLE)
		{
			return;
		}
		CurrentFriendRanking = TalbetoController.getRankingCurrentFriendBattle();
		_isFetchingCurrent = false;
	}

	// 先週のランキング取得完了
	private static void OnFetchPreviousRanking(string stageId)
	{
		if (stageId != TalbetoController.FRIEND_BATTLE)
		{
			return;
		}
		PreviousFriendRanking = TalbetoController.getRankingPreviousFriendBattle();
		_isFetchingPrevious = false;
	}
}
