/*
 * Holds app-wide constants: the data version, server base URLs, the fixed 960x640 design size,
 * tour stage and course limits, and the two enums that AppManager's inspector fields use to pick a
 * server and a store.
 */
using UnityEngine;

public class AppConst
{
    public const string DATA_VERSION = "v4";

    public const string TEST_SERVER_PATH = "http://dev.app.dx.example/dx2/v4";
    public const string DEV_SERVER_PATH = "https://files.dx.example/unity/dx2/v4";
    public const string RELEASE_SERVER_PATH = "http://cdn.app.dx.example/dx2/v4";
    public const string SERVER_PATH_DEFAULT = "http://app.dx.example/dx2/v4";

    public const int GameScreenWidth = 960;
    public const int GameScreenHeight = 640;

    public const int TOUR_NORMAL_STAGE_NUM = 12;
    public const int TOUR_TOTAL_STAGE_NUM = 18;
    public const int TOUR_DEFAULT_COURSE_NUM = 5;
    public const int TOUR_NORMAL_STAGE_MAX = 32;
    public const int TOUR_SPECIAL_STAGE_MAX = 16;
    public const int TOUR_COURSE_MAX = 10;

    /// <summary>
    /// AppManager.IsAddonStage treats any stage ID at or above this value as a special stage.
    /// </summary>
    public const int SpecialStageIDStart = 100;
    public const string AppActionScheme = "charDX2";
    public const int NGUIDialogLayer = 10;

    private AppConst()
    { }

    /// <summary>
    /// AppManager.ServerPath maps these to the release, test and dev paths, while DataBasePath uses
    /// SERVER_PATH_DEFAULT for Release instead.
    /// </summary>
    public enum SeverType
    {
        Release,
        Staging,
        Debug,
    }

    public enum StoreType
    {
        GooglePlay,
        AmazonStore,
    }
}
