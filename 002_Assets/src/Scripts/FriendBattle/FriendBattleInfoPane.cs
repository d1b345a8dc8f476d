using UnityEngine;

/// <summary>
/// フレンド対戦の期間の情報 (自分の順位・スコア・期限) を表示するペイン
/// </summary>
public class FriendBattleInfoPane : MonoBehaviour
{
	private const string NoRankText = "-------- th";
	private const string FinishedText = "このランキングは終了しました";

	private UILabel RankLabel { get; set; }
	private UILabel ScoreLabel { get; set; }
	private UILabel TimeLimitLabel { get; set; }

	private FriendRanking.TermType Term { get; set; }

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		this.RankLabel = Helper.FindChildComponent<UILabel>(this.gameObject, "RankLabel", true);
		this.ScoreLabel = Helper.FindChildComponent<UILabel>(this.gameObject, "ScoreLabel", true);
		this.TimeLimitLabel = Helper.FindChildComponent<UILabel>(this.gameObject, "TimeLimitLabel", true);
		this.Term = FriendRanking.TermType.Current;
	}

	/// <summary>
	/// OnEnable
	/// </summary>
	void OnEnable()
	{
		TalbetoController.setRankingTimeLimitCallback += OnRankingUpdated;
		TalbetoController.asyncFetchRankingPreviousWithStageCallback += OnPreviousRankingFetched;

		UpdateInfo();
	}

	/// <summary>
	/// OnDisable
	/// </summary>
	void OnDisable()
	{
		TalbetoController.setRankingTimeLimitCallback -= OnRankingUpdated;
		TalbetoController.asyncFetchRankingPreviousWithStageCallback -= OnPreviousRankingFetched;
	}

	/// <summary>
	/// 表示する期間 (今週・先週) を切り替える
	/// </summary>
	public void SetRankingTerm(FriendRanking.TermType term)
	{
		this.Term = term;
		UpdateInfo();
	}

	/// <summary>
	/// 表示の更新
	/// </summary>
	private void UpdateInfo()
	{
		if (this.Term == FriendRanking.TermType.Current)
		{
			this.RankLabel.text = TalbetoController.getCurrentFriendBattleRanking();
			this.ScoreLabel.text = TalbetoController.getCurrentFriendBattleScore().ToString();
			this.TimeLimitLabel.text = TalbetoController.getCurrentRankingTimeLimit();
		}
		else
		{
			string rank = NoRankText;
			int score = 0;

			if (TalbetoController.isLoggedinMember())
			{
				foreach (Binding.cRanking data in TalbetoController.getRankingPreviousFriendBattle())
				{
					if (TalbetoController.checkTalbetoIdIsMine(data.friend.talbetoId))
					{
						rank = CreateRankString(data.rank);
						score = data.score;
					}
				}
			}

			this.RankLabel.text = rank;
			this.ScoreLabel.text = score.ToString();
			this.TimeLimitLabel.text = FinishedText;
		}
	}

	/// <summary>
	/// 順位の文字列 (今週の順位と同じ表記)
	/// </summary>
	private string CreateRankString(int rank)
	{
		switch (rank)
		{
		case 0:
			return NoRankText;
		case 1:
			return "1 st";
		case 2:
			return "2 nd";
		case 3:
			return "3 rd";
		default:
			return rank + (rank % 100 / 10 == 1 ? " th" : rank % 10 == 1 ? " st" : rank % 10 == 2 ? " nd" : rank % 10 == 3 ? " rd" : " th");
		}
	}

	/// <summary>
	/// 今週のランキング・期限が更新された
	/// </summary>
	private void OnRankingUpdated()
	{
		UpdateInfo();
	}

	/// <summary>
	/// 先週のランキングを取得した
	/// </summary>
	private void OnPreviousRankingFetched(string stageId)
	{
		UpdateInfo();
	}
}
