/*
 * Fetches UI asset bundles from a URL made of the server root, the "ui" folder, the platform
 * folder and the UI name with a ".unity3d" extension. Cache and Load both pass that URL and a
 * version to AssetBundleLoader.Load, along with a completion handler and a progress handler. Cache
 * reports only success or failure. Load turns the finished bundle into a dictionary from asset
 * name to asset. IsCached asks Unity's cache about the same URL, so all three agree as long as
 * they go through CreateUrl.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI 专用加载器。
/// </summary>
public class AppendUILoader : MonoBehaviour
{
    /// <summary>
    /// UIのキャッシュ完了したら呼ばれるデリゲード
    /// </summary>
    /// <param name="isSuccess"></param>
    public delegate void UICacheCallback(bool isSuccess);

    /// <summary>
    /// プログレス通知を受け取るコールバック
    /// </summary>
    /// <param name="progress"></param>
    public delegate void ProgressCallback(float progress);

    /// <summary>
    /// バンドルの読み込みが終わったら呼ばれるデリゲード
    /// </summary>
    /// <param name="map"></param>
    public delegate void UILoadCallback(Dictionary<string, UnityEngine.Object> map);

    /// <summary>
    /// UIファイルが置いてある場所
    /// </summary>
    private const string UIDir = "ui";
    /// <summary>
    /// プラットフォーム名
    /// </summary>
    private const string PlatformName = "android";

    /// <summary>
    /// 指定したバージョンがキャッシュされているか調べる
    /// </summary>
    /// <param name="uiName"></param>
    /// <param name="version"></param>
    /// <returns></returns>
    public static bool IsCached(string uiName, int version)
    {
        // The URL comes from the same CreateUrl that Cache and Load use, so this checks the exact
        // key those downloads are stored under for this version.
        return Caching.IsVersionCached(CreateUrl(uiName), version);
    }

    /// <summary>
    /// アセットバンドルをキャッシュする。
    /// </summary>
    /// <param name="uiName"></param>
    /// <param name="version"></param>
    /// <param name="finishCallback">キャッシュ完了したら呼ばれるデリゲード。Nullなら何もしない</param>
    /// <param name="progressCallback">プログレス通知が来たら呼ばれるデリゲード。Nullもok</param>
    public static void Cache(string uiName, int version, UICacheCallback finishCallback, ProgressCallback progressCallback = null)
    {
        AssetBundleLoader.Load(
            CreateUrl(uiName),
            version,
            (www) =>
            {
                // A non-null error reports false, and the bundle on the request is never touched
                // on this path.
                if (www.error != null)
                {
                    if (finishCallback != null)
                    {
                        finishCallback(false);
                    }
                    return;
                }

                if (finishCallback != null)
                {
                    finishCallback(true);
                }
            },
            (www) =>
            {
                // Each progress notification from the loader forwards the request's own progress
                // value unchanged.
                if (progressCallback != null)
                {
                    progressCallback(www.progress);
                }
            }
        );
    }

    /// <summary>
    /// アセットバンドルを読み込む。
    /// 
    /// キャッシュされていないバージョンを指定すると、リモートからダウンロードしてくる。
    /// </summary>
    /// <param name="uiName"></param>
    /// <param name="version"></param>
    /// <param name="finishCallback">読み込みが終わったら呼ばれるデリゲード。キーにAssetの名前、値にオブジェクト</param>
    /// <param name="progressCallback">プログレス通知が来たら呼ばれるデリゲード。Nullもok</param>
    public static void Load(string uiName, int version, UILoadCallback finishCallback, ProgressCallback progressCallback = null)
    {
        AssetBundleLoader.Load(
            CreateUrl(uiName),
            version,
            (www) =>
            {
                if (www.error != null)
                {
                    if (finishCallback != null)
                    {
                        // The log sits inside the null check, so a failed load with no callback
                        // produces no log at all.
                        Debug.LogError("UI LOAD ERROR! -> name: " + uiName);
                        finishCallback(null);
                    }
                    return;
                }

                // Keys are asset names, so if two assets share a name, the one later in
                // LoadAllAssets order replaces the earlier entry.
                var map = new Dictionary<string, UnityEngine.Object>();
                var assets = www.assetBundle.LoadAllAssets();
                foreach(var asset in assets)
                {
                    map[asset.name] = asset;
                }

                if (finishCallback != null)
                {
                    finishCallback(map);
                }
            },
            (www) =>
            {
                if (progressCallback != null)
                {
                    progressCallback(www.progress);
                }
            }
            );
    }

    /// <summary>
    /// URLを生成する
    /// </summary>
    /// <param name="uiName"></param>
    /// <returns></returns>
    private static string CreateUrl(string uiName)
    {
        // For uiName "title" this yields ServerPath + "/ui/android/title.unity3d"; the platform
        // folder is fixed regardless of the running device.
        return AppManager.ServerPath + "/" + UIDir + "/" + PlatformName + "/" + uiName + ".unity3d";
    }
}
