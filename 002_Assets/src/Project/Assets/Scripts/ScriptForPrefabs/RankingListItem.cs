/*
 * One row of a ranking list. Awake finds the labels and creates a WorkerManager, which Update
 * ticks each frame. InitWithData attaches prefab overlays depending on whether the entry is a
 * friend, first place or the player. It then queues a coroutine worker that fills rank, name and
 * score, waits for the user's icon to be fetched and applies it as the thumbnail. The property
 * setters write both the backing field and the label, and do nothing if that label was not found.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ランキング一覧
/// </summary>
public class RankingListItem : MonoBehaviour {
	private const string TopAttachmentPrefabPath	= "Prefabs/FriendBattle/RankingListAttachmentTop";
	private const string FriendAttachmentPrefabPath	= "Prefabs/FriendBattle/RankingListAttachmentFriend";
	private const string SelfAttachmentPrefabPath	= "Prefabs/FriendBattle/RankingListAttachmentSelf";



	//--------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------
	// UI要素
	private UILabel		LabelRank		{ get; set; }
	private UITexture	TexThumb		{ get; set; }
	private UILabel		LabelName		{ get; set; }
	private UILabel		LabelScore		{ get; set; }
	private UILabel		LabelScoreUnit	{ get; set; }
	private LifePresentButton LifeButton{ get; set; }
	private UISprite	TopRankSprite	{ get; set; }

	// サムネイルのテクスチャ
	private Texture2D _thumbnail;
	public Texture2D Thumbnail {
		get { return _thumbnail; }
		set {
			// With no texture component the value is dropped, and the getter keeps returning the
			// previous texture.
			if (TexThumb == null) { return; }

			_thumbnail = value;
			TexThumb.mainTexture = _thumbnail;
		}
	}

	private int _score;
	/// <summary>
	/// スコア
	/// </summary>
	public int Score {
		get { return _score; }
		set {
			if (LabelScore == null) { return; }

			_score = value;
			LabelScore.text = _score.ToString();
		}
	}
	
	private string _userName = string.Empty;
	/// <summary>
	/// ユーザー名
	/// </summary>
	public string UserName {
		get { return _userName; }
		set {
			if (LabelName == null) { return; }

			_userName = value;
			LabelName.text = _userName;
		}
	}

	private int _rank = 1;
	/// <summary>
	/// ランク
	/// </summary>
	public int Rank {
		get { return _rank; }
		set {
			if (LabelRank == null) { return; }

			_rank = value;
			LabelRank.text = CreateRankString(_rank);
		}
	}

	/// <summary>
	/// ワーカー
	/// </summary>
	private WorkerManager WorkerMng { get; set; }

	public Binding.cRanking Data { get; set; }

	#region UNITY_MONOBEHAVIOUR

	void Awake(){
		LabelRank			= Helper.FindChildComponent<UILabel>(gameObject, "RankLabel");
		TexThumb			= Helper.FindChildComponent<UITexture>(gameObject, "Thumbnail");
		LabelName			= Helper.FindChildComponent<UILabel>(gameObject, "NameLabel");
		LabelScore			= Helper.FindChildComponent<UILabel>(gameObject, "ValueLabel");
		LabelScoreUnit	= Helper.FindChildComponent<UILabel>(gameObject, "UnitLabel");

		// Created in Awake because Update ticks it every frame and InitWithData adds work to it.
		WorkerMng = new WorkerManager();
	}

	void Update () {
		WorkerMng.Update();
	}

	#endregion

	/// <summary>
	/// 指定のデータで初期化
	/// </summary>
	public void InitWithData(Binding.cRanking data) {
		Data = data;
		// isSelf decides both whether a life-send attachment is added and whether the yellow
		// highlight is applied below.
		bool isSelf = TalbetoController.checkTalbetoIdIsMine(Data.friend.talbetoId);

		// 自分以外のフレンドにはライフ送信ボタンを付ける
		if (Data.isFriend != 0 && isSelf == false) {
			// The attachment is created under this row, and its LifePresentButton is kept for
			// WorkerInitialize and UpdatePresentStatus. For the player and for non-friends,
			// LifeButton stays null.
			GameObject attachment = Helper.InstantiateWithParent(FriendAttachmentPrefabPath, gameObject, true);
			LifeButton = Helper.FindChildComponent<LifePresentButton>(attachment, "LifeButtonSprite");
		}

		// １位には別テクスチャを貼った背景を敷く
		if (Data.rank == 1) {
			var attach = Helper.InstantiateWithParent(TopAttachmentPrefabPath, gameObject, true);
			TopRankSprite		= Helper.FindChildComponent<UISprite>(attach, "RankTextSprite");
			// The first-place overlay shows its own rank sprite, so the numeric rank label is
			// hidden.
			LabelRank.gameObject.SetActive(false);
		}

		if (isSelf == true) {
			// 自分自身のデータの場合は背景が異なる
			var attach = Helper.InstantiateWithParent(SelfAttachmentPrefabPath, gameObject, true);

			LabelName.color			= Color.yellow;
			LabelScore.color		= Color.yellow;
			LabelScoreUnit.color	= Color.yellow;
			LabelRank.color			= Color.yellow;


			// TopRankSprite is only assigned in the rank-1 block above, which is why that block
			// runs first. Here it is tinted, and the self attachment's frame sprite is turned off.
			if( Data.rank == 1 ){
				TopRankSprite.color		= Color.yellow;		
				Helper.FindChild(attach, "SelfFrameSprite").SetActive(false);
			}

		}

		// Values are applied inside a worker because the icon wait below can span many frames.
		WorkerMng.AddWorker(WorkerInitialize());
	}

	/// <summary>
	/// ワーカー：初期化処理
	/// </summary>
	/// <returns>The <see cref="IEnumerator"/>.</returns>
	private IEnumerator WorkerInitialize() {

		// 基礎的なデータ値の代入
		this.Rank = Data.rank;
		this.UserName = Data.friend.name;
		this.Score = Data.score;

		if (LifeButton != null) {
			LifeButton.Initialize(Data.friend.talbetoId);
		}

		// サムネイルが無い場合は取得処理
        if (TalbetoController.checkIcon(Data.friend.talbetoId) == false) {
			// A fetch starts only when no icon is available yet. The loop then polls once per
			// frame until checkIcon reports it, with no timeout.
			TalbetoController.asyncFetchIcon(Data.friend.talbetoId);
		}

        // サムネイル取得の完了待機
        while (TalbetoController.checkIcon(Data.friend.talbetoId) == false) {
            yield return null;
        }

        // サムネイルをテクスチャに適用
        Texture2D texture = TalbetoController.getIconTexture(Data.friend.talbetoId);

        if (texture != null)
        {
            // A null texture leaves the current thumbnail unchanged.
            Thumbnail = texture;
        }
	}

    public void UpdatePresentStatus()
    {
        if (this.LifeButton != null)
        {
            // Re-checks whether the send button can be used; rows without a life button are
            // skipped.
            this.LifeButton.CheckEnableSend();
        }
    }

	/// <summary>
	/// ランキング番号の文字列生成
	/// </summary>
	/// <param name="rank">ランキング名.</param>
	private string CreateRankString(int rank) {
		// order is the last digit and multi is the tens digit, so anything ending in 11–13 takes
		// "th" before the last-digit checks. For example 1 gives "1st", 22 gives "22nd", 113 gives
		// "113th" (multi 1) and 104 gives "104th".
		int  order = rank % 10;
		int  multi = rank % 100 / 10;
		string ext = "th";

		if (multi == 1) {
			ext = "th";

		} else if (order == 1) {
			ext = "st";

		} else if (order == 2) {
			ext = "nd";

		} else if (order == 3) {
			ext = "rd";
		}

		return rank.ToString() + string.Empty + ext;
	}
}
