using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// アセットバンドルのダウンロード(キャッシュ)とロード.
/// ※ コルーチンを動かすための GameObject は初回の Load で作られ、シーンを跨いで残る。
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	/// <summary>コルーチンを動かすインスタンス</summary>
	static AssetBundleLoader _instance;

	/// <summary>
	/// コルーチンを動かすインスタンス (無ければ作る).
	/// </summary>
	static AssetBundleLoader Instance
	{
		get {
			if( _instance == null )
			{
				GameObject go = new GameObject( "AssetBundleLoader" );
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad( go );
				_instance = go.AddComponent<AssetBundleLoader>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// アセットバンドルをロードする.
	/// キャッシュに無いバージョンならダウンロードしてキャッシュする。
	/// </summary>
	/// <param name="url">アセットバンドルの URL</param>
	/// <param name="version">バージョン</param>
	/// <param name="onFinish">完了時(エラー時も)に一度だけ呼ばれる. www.assetBundle はこの中でだけ使える</param>
	/// <param name="onProgress">ローディング中に毎フレーム呼ばれる</param>
	public static void Load( string url, int version, Action<WWW> onFinish, Action<WWW> onProgress )
	{
		Instance.StartCoroutine( LoadInternal( url, version, onFinish, onProgress ) );
	}

	/// <summary>
	/// ロードのコルーチン.
	/// </summary>
	static IEnumerator LoadInternal( string url, int version, Action<WWW> onFinish, Action<WWW> onProgress )
	{
		using( WWW www = WWW.LoadFromCacheOrDownload( url, version ) )
		{
			while( !www.isDone )
			{
				onProgress( www );
				yield return null;
			}

			onFinish( www );

			// 同じアセットバンドルをまたロードできるように解放する
			if( www.error == null )
			{
				www.assetBundle.Unload( false );
			}
		}
	}
}
