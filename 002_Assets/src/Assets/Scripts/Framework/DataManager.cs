using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データ管理.
/// ユーザーデータと、サーバーのデータベース(ステージ・テーマ・商品などのマスターデータ)を持つ。
/// ※ AppManager の prefabs に登録しておき、起動毎に生成されて読み込みを始める。
/// </summary>
public class DataManager : MonoBehaviour
{
	/// <summary>データベースのファイル名 (AppManager.DataBasePath 以下)</summary>
	const string DataBaseFileName = "database.json";

	/// <summary>データベースの取得に失敗した時, 再取得までの秒数</summary>
	const float RetryInterval = 3.0f;

	/// <summary>表示済みのお知らせ ID を保存する PlayerPrefs のキー (Title が保存する)</summary>
	const string AlertInfoIdKey = "AlertInfoIdKey";

	/// <summary>
	/// データベース (JSON の中身).
	/// </summary>
	[Serializable]
	class DataBase
	{
		/// <summary>ステージ</summary>
		public StageInfo[] Stages;
		/// <summary>テーマ</summary>
		public ThemeInfo[] Themes;
		/// <summary>商品</summary>
		public ShopItemInfo[] ShopItems;
		/// <summary>UI パック</summary>
		public PackInfo[] UIPacks;
		/// <summary>コースデータパック</summary>
		public PackInfo[] CoursePacks;
		/// <summary>開催中のグランプリ</summary>
		public GrandPrixInfo GrandPrix;
		/// <summary>お知らせ (無ければ null)</summary>
		public AlertInfo Alert;
	}

	/// <summary>
	/// データベースの UI パック・コースデータパック1件.
	/// </summary>
	[Serializable]
	class PackInfo
	{
		/// <summary>パック ID</summary>
		public int Id;
		/// <summary>アセットバンドルのバージョン</summary>
		public int Version;
		/// <summary>アセットバンドル名</summary>
		public string Name;
	}

	/// <summary>ユーザーセーブデータ</summary>
	public static SaveData SaveData { get; private set; }

	/// <summary>ユーザーの一時保存データ</summary>
	public static VolatileData Volatile { get; private set; }

	/// <summary>データベースの読み込みが完了したか</summary>
	public static bool IsReadyDatabase { get; private set; }

	/// <summary>全ステージ・全コースを開放済みとして扱うか (デバッグ用, AppManager.debugEnabled)</summary>
	public static bool IsAllOpen
	{
		get { return SingletonMonoBehaviour<AppManager>.Instance.debugEnabled; }
	}

	/// <summary>ステージ情報 (キーはステージ番号, ステージ番号順)</summary>
	public static Dictionary<int, StageInfo> StageInfoMap { get; private set; }

	/// <summary>テーマ情報 (キーはテーマ番号)</summary>
	public static Dictionary<int, ThemeInfo> ThemeInfoMap { get; private set; }

	/// <summary>商品情報 (キーは商品 ID)</summary>
	public static Dictionary<int, ShopItemInfo> ShopItemInfoMap { get; private set; }

	/// <summary>UI パック情報 (キーはパック ID)</summary>
	public static Dictionary<int, UIPackInfo> UIPackInfoMap { get; private set; }

	/// <summary>コースデータパック情報 (キーはパック ID)</summary>
	public static Dictionary<int, CourseDataInfo> CourseDataInfoMap { get; private set; }

	/// <summary>開催中のグランプリ</summary>
	public static GrandPrixInfo CurrentGrandPrixInfo { get; private set; }

	/// <summary>まだ表示していないお知らせ, 無ければ null</summary>
	public static AlertInfo alertInfo { get; private set; }

	/// <summary>
	/// 起動時の初期化.
	/// ユーザーデータを読み込み、データベースを未読み込みにする。
	/// </summary>
	void Awake()
	{
		SaveData = new SaveData();
		Volatile = new VolatileData();
		IsReadyDatabase = false;
	}

	/// <summary>
	/// データベースをサーバーから読み込む.
	/// </summary>
	IEnumerator Start()
	{
		string url = AppManager.DataBasePath + "/" + DataBaseFileName;
		float beginTime = Time.realtimeSinceStartup;

		WWW www = new WWW( url );
		yield return www;
		while( www.error != null )
		{
			Debug.LogError( "DATABASE LOAD ERROR! -> " + url + " : " + www.error );
			ChariGoogleAnalytics.SendDatabaseLoadingTime( "Database Error", GetElapsedMilliseconds( beginTime ) );

			yield return new WaitForSeconds( RetryInterval );
			www.Dispose();
			www = new WWW( url );
			yield return www;
		}
		ChariGoogleAnalytics.SendDatabaseLoadingTime( "Database Success", GetElapsedMilliseconds( beginTime ) );

		SetDataBase( JsonUtility.FromJson<DataBase>( www.text ) );
		www.Dispose();
		IsReadyDatabase = true;

		SaveData.LoadServerDependingData();
	}

	/// <summary>
	/// 表示したお知らせを消す.
	/// Title はお知らせを出すと ID を保存するので、次に開いた時は出さない。
	/// </summary>
	void Update()
	{
		if( alertInfo != null && alertInfo.Id == PlayerPrefs.GetInt( AlertInfoIdKey, 0 ) )
		{
			alertInfo = null;
		}
	}

	/// <summary>
	/// データベースの中身を各マップに展開する.
	/// </summary>
	static void SetDataBase( DataBase db )
	{
		// ステージ選択はステージ番号順に並べるので、番号順に登録する
		Array.Sort( db.Stages, ( a, b ) => a.Id.CompareTo( b.Id ) );
		StageInfoMap = new Dictionary<int, StageInfo>();
		foreach( StageInfo info in db.Stages )
		{
			StageInfoMap.Add( info.Id, info );
		}

		ThemeInfoMap = new Dictionary<int, ThemeInfo>();
		foreach( ThemeInfo info in db.Themes )
		{
			ThemeInfoMap.Add( info.Id, info );
		}

		ShopItemInfoMap = new Dictionary<int, ShopItemInfo>();
		foreach( ShopItemInfo info in db.ShopItems )
		{
			ShopItemInfoMap.Add( info.Id, info );
		}

		UIPackInfoMap = new Dictionary<int, UIPackInfo>();
		foreach( PackInfo pack in db.UIPacks )
		{
			UIPackInfoMap.Add( pack.Id, new UIPackInfo( pack.Id, pack.Version, pack.Name ) );
		}

		CourseDataInfoMap = new Dictionary<int, CourseDataInfo>();
		foreach( PackInfo pack in db.CoursePacks )
		{
			CourseDataInfoMap.Add( pack.Id, new CourseDataInfo( pack.Id, pack.Version, pack.Name ) );
		}

		CurrentGrandPrixInfo = db.GrandPrix;

		// 表示済みのお知らせは出さない
		if( db.Alert != null && db.Alert.Id != PlayerPrefs.GetInt( AlertInfoIdKey, 0 ) )
		{
			alertInfo = db.Alert;
		}
		else
		{
			alertInfo = null;
		}
	}

	/// <summary>
	/// 経過時間(ミリ秒).
	/// </summary>
	static long GetElapsedMilliseconds( float beginTime )
	{
		return (long)Mathf.Round( ( Time.realtimeSinceStartup - beginTime ) * 1000 );
	}

	/// <summary>
	/// ユーザーデータを保存する.
	/// </summary>
	public static void Save()
	{
		SaveData.Save();
	}

	/// <summary>
	/// ステージ情報を取得する.
	/// </summary>
	/// <param name="stageNo">ステージ番号</param>
	/// <returns>ステージ情報, 無ければ null</returns>
	public static StageInfo GetStageInfo( int stageNo )
	{
		StageInfo info;
		StageInfoMap.TryGetValue( stageNo, out info );
		return info;
	}

	/// <summary>
	/// テーマ情報を取得する.
	/// </summary>
	/// <param name="themeNo">テーマ番号</param>
	/// <returns>テーマ情報, 無ければ null</returns>
	public static ThemeInfo GetThemeInfo( int themeNo )
	{
		ThemeInfo info;
		ThemeInfoMap.TryGetValue( themeNo, out info );
		return info;
	}

	/// <summary>
	/// テーマ名からテーマ番号を取得する.
	/// </summary>
	/// <param name="name">テーマ名</param>
	/// <returns>テーマ番号, 無ければ 0</returns>
	public static int GetThemeId( string name )
	{
		foreach( ThemeInfo info in ThemeInfoMap.Values )
		{
			if( info.Name == name )
			{
				return info.Id;
			}
		}
		return 0;
	}

	/// <summary>
	/// UI パック情報を取得する.
	/// </summary>
	/// <param name="id">パック ID</param>
	/// <returns>UI パック情報, 無ければ null</returns>
	public static UIPackInfo GetUIPackInfo( int id )
	{
		UIPackInfo info;
		UIPackInfoMap.TryGetValue( id, out info );
		return info;
	}

	/// <summary>
	/// コースデータパック情報を取得する.
	/// </summary>
	/// <param name="packId">パック ID</param>
	/// <returns>コースデータパック情報, 無ければ null</returns>
	public static CourseDataInfo GetCourseDataInfo( int packId )
	{
		CourseDataInfo info;
		CourseDataInfoMap.TryGetValue( packId, out info );
		return info;
	}

	/// <summary>
	/// 商品情報を取得する.
	/// </summary>
	/// <param name="id">商品 ID</param>
	/// <returns>商品情報, 無ければ null</returns>
	public static ShopItemInfo GetShopItemInfo( int id )
	{
		ShopItemInfo info;
		ShopItemInfoMap.TryGetValue( id, out info );
		return info;
	}

	/// <summary>
	/// プロダクト ID から商品情報を取得する.
	/// </summary>
	/// <param name="productId">ストアのプロダクト ID</param>
	/// <returns>商品情報, 無ければ null</returns>
	public static ShopItemInfo GetShopItemInfoFromProductID( string productId )
	{
		foreach( ShopItemInfo info in ShopItemInfoMap.Values )
		{
			if( info.ProductID == productId )
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// 特別ステージを買う商品の情報を取得する.
	/// </summary>
	/// <param name="stageId">特別ステージの番号</param>
	/// <returns>商品情報, 無ければ null</returns>
	public static ShopItemInfo GetShopItemInfoFromSpecialStageID( int stageId )
	{
		foreach( ShopItemInfo info in ShopItemInfoMap.Values )
		{
			if( info.Type == (int)ShopItemType.Stage && info.Param == stageId )
			{
				return info;
			}
		}
		return null;
	}
}
