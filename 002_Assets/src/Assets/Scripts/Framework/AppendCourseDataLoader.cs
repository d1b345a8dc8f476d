using UnityEngine;

/// <summary>
/// DLC アセットバンドルのコースデータ取得クラス.
/// </summary>
public class AppendCourseDataLoader : MonoBehaviour
{
	/// <summary>DLC するサーバーの相対パス階層：ステージデータ</summary>
	const string StageDir = "stage";
	/// <summary>プラットフォーム名</summary>
	const string PlatformName = "android";
	/// <summary>アセットの名前のフォーマット　{0} (ステージID 2桁) _ {1} (コースID) _ {2} (ステージ名)</summary>
	const string FileNameFormat = "{0:D2}_{1}_{2}";

	/// <summary>
	/// コースデータのキャッシュの完了コールバック.
	/// </summary>
	/// <param name="isSuccess">キャッシュが成功すれば true, 失敗なら false</param>
	public delegate void CourseDataCacheCallback( bool isSuccess );

	/// <summary>
	/// コースデータのロードの完了コールバック.
	/// </summary>
	/// <param name="course">ロードされたコース, ロードエラーなら null</param>
	public delegate void CourseDataLoadCallback( TextAsset course );
	
	/// <summary>
	/// ローディングの進捗コールバック.
	/// </summary>
	/// <param name="progress">ローディングの状況 min:0.0 - max:1.0</param>
	public delegate void ProgressCallback( float progress );

	/// <summary>
	/// コースデータがキャッシュ済みか調べる.
	/// </summary>
	/// <param name="id">ステージ ID</param>
	/// <param name="version">バージョン.</param>
	/// <returns>キャッシュされていれば true, されていなければ false</returns>
	public static bool IsCached( int id, int version )
	{
		// An unknown data id counts as not cached instead of throwing.
		var info = DataManager.GetCourseDataInfo( id ) ;
		if( info == null ) return false ;
		// The cache is keyed by URL and version, so a higher version number counts as not cached.
		return Caching.IsVersionCached( CreateUrl( info.Name ) , version);
	}

	/// <summary>
	/// コースデータのキャッシュを実施する.
	/// </summary>
	/// <param name="name">アセットバンドル名</param>
	/// <param name="version">バージョン.</param>
	/// <param name="finishCallback">キャッシュ完了後の処理, キャッシュ成功なら true, 失敗なら false</param>
	/// <param name="progressCallback">キャッシュ状況通知用, ローディング中に呼び出される. Leave null to ignore.</param>
	public static void Cache( string name, int version, CourseDataCacheCallback finishCallback, ProgressCallback progressCallback = null )
	{
		// Only downloads into the cache; nothing is read from the bundle. Success means only that
		// no error was reported.
		AssetBundleLoader.Load (CreateUrl (name), version, (www) => {
			if (www.error != null) {
				if (finishCallback != null) {
					//エラー時のコールバック
					finishCallback (false);
				}
				return;
			}
			
			if (finishCallback != null) {
				// 正常時のコールバック
				finishCallback (true);
			}
		}, (www) => {
			if (progressCallback != null) {
				//プログレスのコールバック
				progressCallback (www.progress);
			}
		});
	}

	/// <summary>
	/// コースデータをロードする.
	/// </summary>
	/// <param name="stage">ステージ ID</param>
	/// <param name="course">コース ID</param>
	/// <param name="version">バージョン.</param>
	/// <param name="finishCallback">ローディング完了後の処理.</param>
	/// <param name="progressCallback">ローディング通知用, ローディング中に呼び出される. Leave null to ignore.</param>
	public static void Load( int stage, int course, int version, CourseDataLoadCallback finishCallback, ProgressCallback progressCallback = null )
	{
		// ステージ ID から DLC のデータ ID を取得
		int id = DataManager.GetStageInfo( stage ).PackID;
		string stageName = DataManager.GetStageInfo (stage).Name;
		// The bundle is chosen by the stage's PackID, not by the stage ID itself.
		string dataName = DataManager.GetCourseDataInfo( id ).Name ;

		AssetBundleLoader.Load( CreateUrl( dataName ), version, (www) => {
			if( www.error != null ) {
				// On error the callback gets null; the error is logged only when a callback was
				// given.
				if( finishCallback != null ) {
					// エラー処理
					Debug.LogError("STAGE LOAD ERROR! -> name: "+dataName);
					finishCallback( null );
				}
				return;
			}

			// Stage 3, course 2, stage name "Moon" gives "03_2_Moon". D2 pads to two digits; stage
			// 123 stays "123".
			string fileName = string.Format( FileNameFormat, stage, course, stageName );
			TextAsset courseData = www.assetBundle.LoadAsset( fileName ) as TextAsset;
			if( courseData == null ) {
				// 内容物なし
				Debug.LogError( "ERROR AppendCourseDataLoader.Load() : Not found -> " +
				                fileName + " in " + 
				                dataName + " ver." + version );
			}
			// A missing or non-text asset also reaches the callback as null, the same value as a
			// download error.
			if( finishCallback != null ) {
				// ロード成功・完了
                finishCallback( courseData );
			}

		}, (www) => {
			if( progressCallback != null ) {
				// プログレス
				progressCallback( www.progress );
			}
		});
	}

	/// <summary>
	/// コースデータのアセットバンドル URL の作成.
	/// </summary>
	static string CreateUrl( string dataName )
	{
		// A data name "pack01" gives "<ServerPath>/stage/android/pack01.unity3d".
		return AppManager.ServerPath +
			   "/" + StageDir +
			   "/" + PlatformName +
			   "/" + dataName + ".unity3d";
	}
}
