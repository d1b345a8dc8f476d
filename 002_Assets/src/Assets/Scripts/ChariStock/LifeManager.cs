using UnityEngine;
using System;

/// <summary>
/// チャリ(ライフ)の管理
/// 上限(LifeMax)までは時間で1つずつ回復する。購入やプレゼントでは上限を超えて持て、超えた分がストック(最大99)
/// チャリ数・上限・回復の基準時刻・ログインボーナスの受け取り日はPlayerPrefsに保存する
/// </summary>
public static class LifeManager
{
	private const string LifeKey = "LIFE";
	private const string LifeMaxKey = "LIFE_MAX";
	private const string RecoverTimeKey = "LIFE_RECOVER_TIME";
	private const string DayliyPresentDateKey = "LIFE_BONUS_DATE";

	/// <summary>初期の上限</summary>
	private const int DefaultLifeMax = 5;
	/// <summary>上限の最大 (表示が2桁)</summary>
	private const int LifeMaxLimit = 99;
	/// <summary>上限を超えて持てる数</summary>
	private const int StockMax = 99;
	/// <summary>ログインボーナスのチャリ数</summary>
	private const int DayliyPresentLife = 5;
	/// <summary>1つ回復するまでの時間</summary>
	private const long RecoverTicks = 10 * TimeSpan.TicksPerMinute;

	private const string FullText = "FULL";
	private const string FullRecoverMessage = "チャリが全回復しました！";

	// ----- public Methods -----

	/// <summary>
	/// 現在のチャリ数 (回復した分を含む)
	/// </summary>
	public static int Life()
	{
		return CurrentLife(DateTime.Now.Ticks);
	}

	/// <summary>
	/// 時間で回復する上限
	/// </summary>
	public static int LifeMax()
	{
		return PlayerPrefs.GetInt(LifeMaxKey, DefaultLifeMax);
	}

	/// <summary>
	/// 次の1つが回復するまでの時間 (分:秒)。上限まであれば FULL
	/// </summary>
	public static string GetLifeIncrementalRestTimeString()
	{
		long now = DateTime.Now.Ticks;
		if (CurrentLife(now) >= LifeMax())
		{
			return FullText;
		}

		long rest = RecoverTicks - ElapsedTicks(now) % RecoverTicks;
		long seconds = (rest + TimeSpan.TicksPerSecond - 1) / TimeSpan.TicksPerSecond;
		return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// チャリを1つ使う
	/// </summary>
	public static void DecrementLife()
	{
		long now = DateTime.Now.Ticks;
		Store(CurrentLife(now) - 1, LifeMax(), now);
	}

	/// <summary>
	/// チャリを1つ増やす
	/// </summary>
	public static void IncrementLife()
	{
		AddLife(1);
	}

	/// <summary>
	/// チャリを増やす。上限を超えた分はストックになる (99まで。99999ならストックを満タンにする)
	/// </summary>
	public static void AddLife(int count)
	{
		long now = DateTime.Now.Ticks;
		Store(CurrentLife(now) + count, LifeMax(), now);
	}

	/// <summary>
	/// 上限まで回復する
	/// </summary>
	public static void FillLife()
	{
		long now = DateTime.Now.Ticks;
		if (CurrentLife(now) < LifeMax())
		{
			Store(LifeMax(), LifeMax(), now);
		}
	}

	/// <summary>
	/// 上限を増やす (99まで)
	/// </summary>
	public static void AddLifeMax(int count)
	{
		long now = DateTime.Now.Ticks;
		Store(CurrentLife(now), Mathf.Min(LifeMax() + count, LifeMaxLimit), now);
	}

	/// <summary>
	/// 今日のログインボーナスをまだ受け取っていないか
	/// </summary>
	public static bool CheckGetDayliyLifePresent()
	{
		return PlayerPrefs.GetInt(DayliyPresentDateKey, 0) != Today();
	}

	/// <summary>
	/// ログインボーナスのチャリを渡す (1日1回)
	/// </summary>
	public static void GiveDayliyLifePresent()
	{
		PlayerPrefs.SetInt(DayliyPresentDateKey, Today());
		AddLife(DayliyPresentLife);
	}

	/// <summary>
	/// 全回復の時刻にローカル通知を設定し直す。上限まであれば通知を消す
	/// </summary>
	public static void UpdateNotification()
	{
		long now = DateTime.Now.Ticks;
		int rest = LifeMax() - CurrentLife(now);
		if (rest <= 0)
		{
			TalbetoController.clearLocalNotification();
			return;
		}

		DateTime fullTime = new DateTime(RecoverTime(now) + rest * RecoverTicks);
		AppTalbetoManager.SetLocalNotification(FullRecoverMessage, fullTime);
	}

	// ----- private Methods -----

	// 保存されたチャリ数に、上限までは回復した分を足す
	private static int CurrentLife(long now)
	{
		int life = PlayerPrefs.GetInt(LifeKey, DefaultLifeMax);
		int lifeMax = LifeMax();
		if (life >= lifeMax)
		{
			return life;
		}
		return (int)Math.Min(life + ElapsedTicks(now) / RecoverTicks, lifeMax);
	}

	// 回復の基準時刻からの経過時間
	private static long ElapsedTicks(long now)
	{
		long recoverTime = long.Parse(PlayerPrefs.GetString(RecoverTimeKey, "0"));
		return Math.Max(now - recoverTime, 0);
	}

	// 回復した分だけ進めた基準時刻。上限まであれば今から数え始める
	private static long RecoverTime(long now)
	{
		if (CurrentLife(now) >= LifeMax())
		{
			return now;
		}
		return now - ElapsedTicks(now) % RecoverTicks;
	}

	// チャリ数・上限・基準時刻を保存する
	private static void Store(int life, int lifeMax, long now)
	{
		long recoverTime = RecoverTime(now);

		PlayerPrefs.SetInt(LifeKey, Mathf.Clamp(life, 0, lifeMax + StockMax));
		PlayerPrefs.SetInt(LifeMaxKey, lifeMax);
		PlayerPrefs.SetString(RecoverTimeKey, recoverTime.ToString());
		PlayerPrefs.Save();

		UpdateNotification();
	}

	// 今日の日付 (yyyymmdd)
	private static int Today()
	{
		DateTime now = DateTime.Now;
		return now.Year * 10000 + now.Month * 100 + now.Day;
	}
}
