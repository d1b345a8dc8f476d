/*
 * Downloads a theme asset bundle for a named theme and turns it into a PackedTheme. CreateUrl
 * builds the bundle URL from AppManager.ServerPath, the theme directory, the platform folder, and
 * the theme name with a platform suffix. IsCached asks Unity's cache whether that URL is stored at
 * the given version. Load passes the same URL to AssetBundleLoader. On success it formats every
 * FileList pattern with the theme name, loads each asset as a TextAsset and stores it in pack.Data
 * under that formatted name, then calls the finish callback.
 */
using UnityEngine;

/// <summary>
/// DLC アセットバンドルのテーマ取得クラス.
/// </summary>
public class AppendThemeLoader : MonoBehaviour
{
	/// <summary>ローディングの進捗コールバック.</summary>
	public delegate void ProgressCallback( float progress );

	/// <summary>テーマのロードの完了コールバック.</summary>
	public delegate void ThemeLoadCallback( PackedTheme pack );

	//------------------------------------------------------------------------------
	//  static constants.
	//------------------------------------------------------------------------------
	/// <summary>DLC するサーバーの相対パス階層：テーマデータ</summary>
	const string ThemeDir = "theme";
	/// <summary>プラットフォーム名</summary>
	const string PlatformName = "android";
	/// <summary>プラットフォーム名（アセットの名前の後に付く）</summary>
	const string PlatformSuffix = "Android" ;

	// 読み込み対象のファイル名一覧
	static readonly string[] FileList = 
    {
		NameFormatBg1,
		NameFormatBg1_E,
		NameFormatBg2,
		NameFormatBg3,
		NameFormatFg,
		NameFormatGoal,
		NameFormatSide1,
		NameFormatSide2,
		NameFormatTop1,
		NameFormatTop2,
		NameFormatDeco,
		NameFormatTable,
    };
	// 各アセットファイル名のフォーマット
	const string NameFormatBg1 = "Texture{0}Background01"; 
	const string NameFormatBg1_E = "Texture{0}Background01_effect";
	const string NameFormatBg2 = "Texture{0}Background02";
	const string NameFormatBg3 = "Texture{0}Background03"; 
	const string NameFormatFg = "Texture{0}Foreground";
	const string NameFormatGoal = "Texture{0}Goalx4"; 
	const string NameFormatSide1 = "Texture{0}Road01SideSkin";
	const string NameFormatSide2 = "Texture{0}Road02SideSkin"; 
	const string NameFormatTop1 = "Texture{0}Road01TopSkin";
	const string NameFormatTop2 = "Texture{0}Road02TopSkin"; 
	/// <summary>
	/// These two patterns have no Texture prefix; for a theme named X they give "_decoX" and
	/// "_tableX".
	/// </summary>
	const string NameFormatDeco = "_deco{0}"; 
	const string NameFormatTable = "_table{0}";


	//------------------------------------------------------------------------------
	//  static functions.
	//------------------------------------------------------------------------------
	/// <summary>
	/// テーマがキャッシュされているか調べる.
	/// </summary>
	public static bool IsCached( string themeName, int version )
	{
		return Caching.IsVersionCached( CreateUrl( themeName ), version );
	}
	
	/// <summary>
	/// テーマのロードを実施する.
	/// </summary>
	/// <param name="themeName">アセットバンドル名</param>
	/// <param name="version">バージョン.</param>
	/// <param name="finishCallback">ローディング完了後の処理.</param>
	/// <param name="progressCallback">ローディング状況通知用, ローディング中に呼び出される.</param>
	public static void Load( string themeName, int version, ThemeLoadCallback finishCallback, ProgressCallback progressCallback = null )
	{
		AssetBundleLoader.Load( CreateUrl( themeName ), version, (www) => {
			// On a download error no PackedTheme is built and the callback receives null. The log
			// line is inside the finishCallback null check, so with no callback nothing is logged.
			if( www.error != null ) {
				if( finishCallback != null ) {
					// エラー処理
					Debug.LogError("Theme LOAD ERROR! -> name: "+themeName);
					finishCallback( null );
				}
				return;
			}

			var pack = new PackedTheme();
			pack.ThemeNumber = DataManager.GetThemeId( themeName );
			pack.ThemeName = themeName;

			// Every FileList pattern is distinct, so the formatted names are distinct too and
			// pack.Data.Add never meets a duplicate key for one theme.
			foreach( string s in FileList ) {
				string name = string.Format( s, themeName );
				// The as cast gives null when an asset is missing or is not a TextAsset, and that
				// null is still added. Readers of pack.Data must expect null values.
				TextAsset ta = www.assetBundle.LoadAsset( name ) as TextAsset;
				pack.Data.Add( name, ta );
			}
			if( finishCallback != null ) {
				// ロード成功・完了
				finishCallback( pack );
			}

		}, (www) => {
			// Progress values come straight from the download object, in the range 0.0 to 1.0.
			if( progressCallback != null ) {
				// プログレス
				progressCallback( www.progress );
			}
		});
	}

	/// <summary>
	/// テーマのアセットバンドル URL の作成.
	/// </summary>
	static string CreateUrl( string themeName )
	{
		// Example: theme "Moon" gives ServerPath + "/theme/android/Moon_Android.unity3d". IsCached
		// and Load both depend on this exact string matching.
		return AppManager.ServerPath +
			   "/" + ThemeDir +
			   "/" + PlatformName +
			   "/" + themeName + "_" + PlatformSuffix + ".unity3d" ;
	}
}
