using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンドとのチャリのプレゼント・おねがい(リクエスト)
/// 届いているプレゼントはカテゴリごとに保持し、受け取り・送信はTalbetoControllerを通して行う
/// </summary>
public static class PresentManager
{
	// カテゴリ (送信結果 asyncSendPresent_<カテゴリ>_<ID> は Request を含むかを先に見るため、おねがいは Request を含む)
	private const string LifeCategory = "TalbetoLife";
	private const string RequestCategory = "TalbetoLifeRequest";

	// 送る内容 (チャリ1つ) と通知の文
	private const string LifeContent = "1";
	private const string LifeTemplate = "チャリが届きました！";
	private const string RequestTemplate = "チャリのおねがいが届きました！";

	// 届いているプレゼント (カテゴリ → Binding.cPresentのリスト)
	private static Dictionary<string, ArrayList> _presents = new Dictionary<string, ArrayList>();

	// フレンドごとに送った日 (yyyymmdd) を保存するキー (カテゴリ, Talbeto ID)。送れるのは1日1回
	private const string SentDateKeyFormat = "PRESENT_SENT_{0}_{1}";

	static PresentManager()
	{
		TalbetoController.asyncFetchPresentsCallback += OnFetchPresents;
	}

	// ----- 取得 -----

	/// <summary>
	/// 届いているプレゼントを取得する
	/// </summary>
	public static void asyncFetchPresents()
	{
		if (!TalbetoController.isLoggedinMember())
		{
			return;
		}
		TalbetoController.asyncFetchPresents();
	}

	/// <summary>
	/// 何か届いているか
	/// </summary>
	public static bool hasPresent()
	{
		foreach (ArrayList list in _presents.Values)
		{
			if (list.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 届いているものを全て受け取る。チャリはここで増やす
	/// </summary>
	public static void getPresents()
	{
		int lifeCount = PresentList(LifeCategory).Count;

		foreach (ArrayList list in _presents.Values)
		{
			Recieve(list);
		}

		if (lifeCount > 0)
		{
			LifeManager.AddLife(lifeCount);
		}
	}

	// ----- チャリ -----

	/// <summary>
	/// チャリが届いているか
	/// </summary>
	public static bool hasLife()
	{
		return PresentList(LifeCategory).Count > 0;
	}

	/// <summary>
	/// 届いているチャリのリスト (Binding.cPresent)
	/// </summary>
	public static ICollection getLifeList()
	{
		return PresentList(LifeCategory);
	}

	/// <summary>
	/// 届いているチャリを受け取り済みにする (チャリを増やすのは呼び出し側)
	/// </summary>
	public static void recieveLifeList()
	{
		Recieve(PresentList(LifeCategory));
	}

	// ----- おねがい -----

	/// <summary>
	/// おねがいが届いているか
	/// </summary>
	public static bool hasRequest()
	{
		return PresentList(RequestCategory).Count > 0;
	}

	/// <summary>
	/// 届いているおねがいのリスト (Binding.cPresent)
	/// </summary>
	public static ICollection getRequestList()
	{
		return PresentList(RequestCategory);
	}

	/// <summary>
	/// 届いているおねがいを受け取り済みにする
	/// </summary>
	public static void recieveRequestList()
	{
		Recieve(PresentList(RequestCategory));
	}

	// ----- 送信 -----

	/// <summary>
	/// このフレンドにチャリを送れるか (今日送っていなければ送れる)
	/// </summary>
	public static bool CheckEnableSendLife(string talbetoId)
	{
		return !SentToday(LifeCategory, talbetoId);
	}

	/// <summary>
	/// フレンドにチャリを送る
	/// </summary>
	public static void SendLife(string talbetoId)
	{
		if (!TalbetoController.isLoggedinMember())
		{
			return;
		}
		MarkSent(LifeCategory, talbetoId);
		TalbetoController.asyncSendPresent(talbetoId, LifeCategory, LifeContent, LifeTemplate);
	}

	/// <summary>
	/// このフレンドにおねがいを送れるか (今日送っていなければ送れる)
	/// </summary>
	public static bool CheckEnableRequest(string talbetoId)
	{
		return !SentToday(RequestCategory, talbetoId);
	}

	/// <summary>
	/// フレンドにチャリのおねがいを送る
	/// </summary>
	public static void SendRequest(string talbetoId)
	{
		if (!TalbetoController.isLoggedinMember())
		{
			return;
		}
		MarkSent(RequestCategory, talbetoId);
		TalbetoController.asyncSendPresent(talbetoId, RequestCategory, LifeContent, RequestTemplate);
	}

	// ----- 通知のキー -----

	/// <summary>
	/// チャリのプレゼントの識別子 (通知のpresent)
	/// </summary>
	public static string sendLifeKey()
	{
		return LifeCategory;
	}

	/// <summary>
	/// おねがいの識別子 (通知のpresent)
	/// </summary>
	public static string requstLifeKey()
	{
		return RequestCategory;
	}

	// ----- private Methods -----

	// カテゴリのリスト
	private static ArrayList PresentList(string category)
	{
		ArrayList list;
		if (!_presents.TryGetValue(category, out list))
		{
			list = new ArrayList();
			_presents.Add(category, list);
		}
		return list;
	}

	// 今日このフレンドに送ったか
	private static bool SentToday(string category, string talbetoId)
	{
		return UnityEngine.PlayerPrefs.GetInt(string.Format(SentDateKeyFormat, category, talbetoId), 0) == Today();
	}

	// 送った日を保存する
	private static void MarkSent(string category, string talbetoId)
	{
		UnityEngine.PlayerPrefs.SetInt(string.Format(SentDateKeyFormat, category, talbetoId), Today());
		UnityEngine.PlayerPrefs.Save();
	}

	// 今日の日付 (yyyymmdd)
	private static int Today()
	{
		System.DateTime now = System.DateTime.Now;
		return now.Year * 10000 + now.Month * 100 + now.Day;
	}

	// リストのプレゼントを受け取ってリストを空にする
	private static void Recieve(ArrayList list)
	{
		foreach (Binding.cPresent present in list)
		{
			TalbetoController.asyncReceivePresent(present.presentId);
		}
		list.Clear();
	}

	// プレゼントの取得完了。カテゴリごとに分けて持つ
	private static void OnFetchPresents()
	{
		_presents.Clear();
		foreach (Binding.cPresent present in TalbetoController.getPresentList())
		{
			PresentList(present.category).Add(present);
		}
	}
}
