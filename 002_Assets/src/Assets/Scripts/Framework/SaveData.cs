/*
 * Holds the player's persistent progress in memory and maps it to key/value entries in the
 * PlayerPrefs store. The constructor sizes every array from the AppConst stage counts and
 * Course.Max. It then loads saved values if a version key greater than zero exists, or otherwise
 * sets first-run defaults. Save writes everything back one entry per array element, stamps the
 * version key and flushes. Purchase flags depend on shop data, so LoadServerDependingData has to
 * run after DataManager's database is ready before Save will write them. Most lookups share one
 * rule: 1-based stage numbers up to SpecialStageIDStart index the normal arrays, and higher
 * numbers index the special arrays.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザーセーブデータ.
/// </summary>
public class SaveData
{
    /// <summary>セーブデータバージョン(作成時から変更されていたら無効値)</summary>
    public const int SAVE_DATA_VERSION = 1;

    /// <summary>
    /// These key strings are the storage layout. Changing one makes existing saves read that value
    /// as its default.
    /// </summary>
    private const string KEY_VERSION = "charisodx2.version";
    private const string KEY_FIRST_BOOT = "charisodx2.first_boot";
    private const string KEY_USERNAME = "charisodx2.username";
    private const string KEY_NORMAL_COIN = "charisodx2.normal_coin";
    private const string KEY_EXTRA_COIN = "charisodx2.extra_coin";
    private const string KEY_SPECIAL_COIN = "charisodx2.special_coin";
    private const string KEY_NORMAL_CROWN = "charisodx2.normal_crown";
    private const string KEY_EXTRA_CROWN = "charisodx2.extra_crown";
    private const string KEY_SPECIAL_CROWN = "charisodx2.special_crown";
    private const string KEY_NORMAL_CLEAR = "charisodx2.normal_clear";
    private const string KEY_EXTRA_CLEAR = "charisodx2.extra_clear";
    private const string KEY_SPECIAL_CLEAR = "charisodx2.special_clear";
    private const string KEY_NORMAL_UNLOCK = "charisodx2.normal_unlock";
    private const string KEY_EXTRA_UNLOCK = "charisodx2.extra_unlock";
    private const string KEY_SPECIAL_UNLOCK = "charisodx2.special_unlock";
    private const string KEY_LAST_PLAYSTAGE = "charisodx2.last_play_stage";
    private const string KEY_LAST_PLAYSTAGESPECIAL = "charisodx2.last_play_stage_special";
    private const string KEY_LAST_PLAYCOURSE = "charisodx2.last_play_course";
    private const string KEY_LAST_PLAYCOURSESPECIAL = "charisodx2.last_play_course_special";
    private const string KEY_HIGHSCORE = "charisodx2.highscore";
    private const string KEY_TOTALSCORE = "charisodx2.totalscore";
    private const string KEY_SAW_ENDING = "charisodx2.saw_ending";
    /// <summary>
    /// Formatted with a shop product ID, giving one key per purchasable item.
    /// </summary>
    private const string KEYFMT_PURCHASED_FLAG = "charisodx2.purchased_{0}";

    /// <summary>初回起動フラグ</summary>
    public bool IsFirstBoot;

    /// <summary>ユーザー名</summary>
    public string UserName;

    /// <summary>通常ステージごとのコース毎コイン獲得フラグ[ステージ][コース]</summary>
    public int[][] NormalCoinFlag;

    /// <summary>特別ステージごとのコース毎コイン獲得フラグ[ステージ][コース]</summary>
    public int[][] SpecialCoinFlag;

    /// <summary>通常ステージごとのコース毎王冠獲得フラグ[ステージ][コース]</summary>
    public int[][] NormalCrownFlag;

    /// <summary>特別ステージごとのコース毎王冠獲得フラグ[ステージ][コース]</summary>
    public int[][] SpecialCrownFlag;

    /// <summary>通常ステージごとのコースクリアフラグ[ステージ][コース]</summary>
    public int[][] NormalClearFlag;

    /// <summary>特別ステージごとのコースクリアフラグ[ステージ][コース]</summary>
    public int[][] SpecialClearFlag;

    /// <summary>通常ステージのアンロックフラグ</summary>
    public int[] NormalUnlockFlag;

    /// <summary>特別ステージのアンロックフラグ</summary>
    public int[] SpecialUnlockFlag;

    /// <summary>最後に遊んだ通常ステージ番号</summary>
    public int LastSelectStage;

    /// <summary>最後に遊んだ特別ステージ番号</summary>
    public int LastSelectSpecialStage;

    /// <summary>通常ステージごとの最後に遊んだコース</summary>
    public int[] LastSelectCourse;

    /// <summary>特別ステージごとの最後に遊んだコース</summary>
    public int[] LastSelectSpecialCourse;

    /// <summary>最高スコア</summary>
    public int Highscore;

    /// <summary>総合スコア</summary>
    public int Totalscore;

    /// <summary>エンディングを見たか?</summary>
    public bool IsSawEnding;

    /// <summary>
    /// DBに依存するデータの読み込みが度開始済みか?
    /// (DataManagerが完全に読み込みが終わってないと、店頭情報が参照できない。)
    /// </summary>
    public bool IsReadyServerDependingData;

    /// <summary>
    /// ステージ購入フラグのキーバリューマップ.
    /// ※ DBからステージ情報が完全に取得できてから有効になる。
    /// </summary>
    public Dictionary<string, bool> StagePurchasedFlagMap;

    /// <summary>
    /// ライフ上限増加アイテム購入フラグのキーバリューマップ.
    /// ※ DBからステージ情報が完全に取得できてから有効になる。
    /// </summary>
    public Dictionary<string, bool> LifeMaxPurchasedFlagMap;

    /// <summary>
    /// コンストラクタ.
    /// ※ 新規作成時に使用。
    /// </summary>
	public SaveData()
    {
        // Order matters here. Initialize must allocate the arrays first, because Load and
        // SetInitialData write into them in place.
        Initialize();
        Prepare();
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    void Initialize()
    {
        // 2次元配列作成
        NormalCoinFlag = new int[AppConst.TOUR_NORMAL_STAGE_MAX][];
        for( int i=0; i<NormalCoinFlag.Length; ++i )
        {
            // Each stage row holds (int)Course.Max entries, one per course, indexed by course
            // number minus 1.
            NormalCoinFlag[i] = new int[(int)Course.Max];
        }
        SpecialCoinFlag = new int[AppConst.TOUR_SPECIAL_STAGE_MAX][];
        for( int i=0; i<SpecialCoinFlag.Length; ++i )
        {
            SpecialCoinFlag[i] = new int[(int)Course.Max];
        }
        NormalCrownFlag = new int[AppConst.TOUR_NORMAL_STAGE_MAX][];
        for( int i=0; i<NormalCrownFlag.Length; ++i )
        {
            NormalCrownFlag[i] = new int[(int)Course.Max];
        }
        SpecialCrownFlag = new int[AppConst.TOUR_SPECIAL_STAGE_MAX][];
        for( int i=0; i<SpecialCrownFlag.Length; ++i )
        {
            SpecialCrownFlag[i] = new int[(int)Course.Max];
        }
        NormalClearFlag = new int[AppConst.TOUR_NORMAL_STAGE_MAX][];
        for( int i=0; i<NormalClearFlag.Length; ++i )
        {
            NormalClearFlag[i] = new int[(int)Course.Max];
        }
        SpecialClearFlag = new int[AppConst.TOUR_SPECIAL_STAGE_MAX][];
        for( int i=0; i<SpecialClearFlag.Length; ++i )
        {
            SpecialClearFlag[i] = new int[(int)Course.Max];
        }

        // Unlock and last-course data have one entry per stage and no course dimension.
        NormalUnlockFlag = new int[AppConst.TOUR_NORMAL_STAGE_MAX];
        SpecialUnlockFlag = new int[AppConst.TOUR_SPECIAL_STAGE_MAX];

        LastSelectCourse = new int[AppConst.TOUR_NORMAL_STAGE_MAX];
        LastSelectSpecialCourse = new int[AppConst.TOUR_SPECIAL_STAGE_MAX];

        IsFirstBoot = true;
        UserName = string.Empty;
        for( int i=0; i<NormalCoinFlag.Length; ++i )
        {
            Array.Clear( NormalCoinFlag[i], 0, (int)Course.Max );
        }
        for( int i=0; i<SpecialCoinFlag.Length; ++i )
        {
            Array.Clear( SpecialCoinFlag[i], 0, (int)Course.Max );
        }
        for( int i=0; i<NormalCrownFlag.Length; ++i )
        {
            Array.Clear( NormalCrownFlag[i], 0, (int)Course.Max );
        }
        for( int i=0; i<SpecialCrownFlag.Length; ++i )
        {
            Array.Clear( SpecialCrownFlag[i], 0, (int)Course.Max );
        }
        for( int i=0; i<NormalClearFlag.Length; ++i )
        {
            Array.Clear( NormalClearFlag[i], 0, (int)Course.Max );
        }
        for( int i=0; i<SpecialClearFlag.Length; ++i )
        {
            Array.Clear( SpecialClearFlag[i], 0, (int)Course.Max );
        }
        Array.Clear( NormalUnlockFlag, 0, AppConst.TOUR_NORMAL_STAGE_MAX );
        Array.Clear( SpecialUnlockFlag, 0, AppConst.TOUR_SPECIAL_STAGE_MAX );
        LastSelectStage = 0;
        LastSelectSpecialStage = 0;
        Array.Clear( LastSelectCourse, 0, AppConst.TOUR_NORMAL_STAGE_MAX );
        Array.Clear( LastSelectSpecialCourse, 0, AppConst.TOUR_SPECIAL_STAGE_MAX );
        Highscore = 0;
        Totalscore = 0;
        IsSawEnding = false;

        // The purchase maps start empty. They stay unused until LoadServerDependingData fills them
        // and sets this flag.
        IsReadyServerDependingData = false;
        StagePurchasedFlagMap = new Dictionary<string, bool>();
        LifeMaxPurchasedFlagMap = new Dictionary<string, bool>();
    }

    /// <summary>
    /// データ存在チェック.
    /// </summary>
    /// <returns>データがあれば true, 無ければ false</returns>
    bool CheckData()
    {
        // Save always writes SAVE_DATA_VERSION (1), so a positive value means Save has run at
        // least once. A missing key returns 0 and counts as no data.
        if( 0 < GetSaveDataVersion() )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// データのロードまたは初期データのセット.
    /// </summary>
    void Prepare()
    {
        if( CheckData() )
        {
            Load();
        }
        else
        {
            SetInitialData();
        }
    }

    /// <summary>
    /// 保存済みのデータの読み込み.
    /// </summary>
    public void Load()
    {
        DebugLog.D( "Load" );

        // Booleans are stored as 1 or 0 and read back as greater than 0. Missing keys fall back to
        // defaults, so a save made with fewer stages or courses still loads, with zeros in the new
        // slots.
        IsFirstBoot = PreviewLabs.PlayerPrefs.GetInt( KEY_FIRST_BOOT, 0 ) > 0;
        UserName = PreviewLabs.PlayerPrefs.GetString( KEY_USERNAME, string.Empty );
        // The read helpers fill the arrays allocated by Initialize in place. The number of
        // elements read comes from AppConst and Course.Max, not from what was stored.
        ReadIntArray2D( KEY_NORMAL_COIN, 0, NormalCoinFlag );
        ReadIntArray2D( KEY_SPECIAL_COIN, 0, SpecialCoinFlag );
        ReadIntArray2D( KEY_NORMAL_CROWN, 0, NormalCrownFlag );
        ReadIntArray2D( KEY_SPECIAL_CROWN, 0, SpecialCrownFlag );
        ReadIntArray2D( KEY_NORMAL_CLEAR, 0, NormalClearFlag );
        ReadIntArray2D( KEY_SPECIAL_CLEAR, 0, SpecialClearFlag );
        ReadIntArray( KEY_NORMAL_UNLOCK, 0, NormalUnlockFlag );
        ReadIntArray( KEY_SPECIAL_UNLOCK, 0, SpecialUnlockFlag );
        LastSelectStage = PreviewLabs.PlayerPrefs.GetInt( KEY_LAST_PLAYSTAGE, 0 );
        LastSelectSpecialStage = PreviewLabs.PlayerPrefs.GetInt( KEY_LAST_PLAYSTAGESPECIAL, 0 );
        ReadIntArray( KEY_LAST_PLAYCOURSE, 0, LastSelectCourse );
        ReadIntArray( KEY_LAST_PLAYCOURSESPECIAL, 0, LastSelectSpecialCourse );
        Highscore = PreviewLabs.PlayerPrefs.GetInt( KEY_HIGHSCORE, 0 );
        Totalscore = PreviewLabs.PlayerPrefs.GetInt( KEY_TOTALSCORE, 0 );
        IsSawEnding = PreviewLabs.PlayerPrefs.GetInt( KEY_SAW_ENDING, 0 ) > 0;
    }

    /// <summary>
    /// Builds the purchase maps from DataManager.ShopItemInfoMap. If the database is not ready it
    /// returns without setting IsReadyServerDependingData, so it can be called again later.
    /// </summary>
    public void LoadServerDependingData()
    {
        if( !DataManager.IsReadyDatabase )
        {
            return;
        }

        foreach( KeyValuePair<int, ShopItemInfo> item in DataManager.ShopItemInfoMap )
        {
            string productId = item.Value.ProductID;
            // Each product's purchase state is read from its own formatted key and defaults to not
            // purchased.
            string keyPurchased = string.Format( KEYFMT_PURCHASED_FLAG, productId );
            bool isPurchased = PreviewLabs.PlayerPrefs.GetInt( keyPurchased, 0 ) > 0;
            // Only Stage and LifeMax items are tracked; other item types are skipped. The
            // ContainsKey checks stop a repeated call or a duplicate product ID from throwing, and
            // they keep the value already in memory.
            if( item.Value.Type == (int)ShopItemType.Stage )
            {
                if( !StagePurchasedFlagMap.ContainsKey( productId ) )
                {
                    StagePurchasedFlagMap.Add( productId, isPurchased );
                }
            }
            else if( item.Value.Type == (int)ShopItemType.LifeMax )
            {
                if( !LifeMaxPurchasedFlagMap.ContainsKey( productId ) )
                {
                    LifeMaxPurchasedFlagMap.Add( productId, isPurchased );
                }
            }
        }

        IsReadyServerDependingData = true;
    }

    /// <summary>
    /// ユーザーデータの保存.
    /// </summary>
	public void Save()
    {
        PreviewLabs.PlayerPrefs.SetInt( KEY_FIRST_BOOT, (IsFirstBoot ? 1 : 0) );
        PreviewLabs.PlayerPrefs.SetString( KEY_USERNAME, UserName );
        WriteIntArray2D( KEY_NORMAL_COIN, NormalCoinFlag );
        WriteIntArray2D( KEY_SPECIAL_COIN, SpecialCoinFlag );
        WriteIntArray2D( KEY_NORMAL_CROWN, NormalCrownFlag );
        WriteIntArray2D( KEY_SPECIAL_CROWN, SpecialCrownFlag );
        WriteIntArray2D( KEY_NORMAL_CLEAR, NormalClearFlag );
        WriteIntArray2D( KEY_SPECIAL_CLEAR, SpecialClearFlag );
        WriteIntArray( KEY_NORMAL_UNLOCK, NormalUnlockFlag );
        WriteIntArray( KEY_SPECIAL_UNLOCK, SpecialUnlockFlag );
        PreviewLabs.PlayerPrefs.SetInt( KEY_LAST_PLAYSTAGE, LastSelectStage );
        PreviewLabs.PlayerPrefs.SetInt( KEY_LAST_PLAYSTAGESPECIAL, LastSelectSpecialStage );
        WriteIntArray( KEY_LAST_PLAYCOURSE, LastSelectCourse );
        WriteIntArray( KEY_LAST_PLAYCOURSESPECIAL, LastSelectSpecialCourse );
        PreviewLabs.PlayerPrefs.SetInt( KEY_HIGHSCORE, Highscore );
        PreviewLabs.PlayerPrefs.SetInt( KEY_TOTALSCORE, Totalscore );
        PreviewLabs.PlayerPrefs.SetInt( KEY_SAW_ENDING, (IsSawEnding ? 1 : 0) );

        // Purchase flags are written only after the maps were loaded from shop data. Before that
        // the maps are empty, and stored purchase entries are left untouched.
        if( IsReadyServerDependingData )
        {
            foreach( var item in StagePurchasedFlagMap )
            {
                string productId = item.Key;
                string key = string.Format( KEYFMT_PURCHASED_FLAG, productId );
                bool flag = item.Value;
                PreviewLabs.PlayerPrefs.SetInt( key, (flag ? 1 : 0) );
            }
            foreach( var item in LifeMaxPurchasedFlagMap )
            {
                string productId = item.Key;
                string key = string.Format( KEYFMT_PURCHASED_FLAG, productId );
                bool flag = item.Value;
                PreviewLabs.PlayerPrefs.SetInt( key, (flag ? 1 : 0) );
            }
        }

        // Writing the version key is what makes CheckData treat the store as holding data on the
        // next start. Flush then persists all the pending writes.
        PreviewLabs.PlayerPrefs.SetInt( KEY_VERSION, SaveData.SAVE_DATA_VERSION );
        PreviewLabs.PlayerPrefs.Flush();
    }

    /// <summary>
    /// 初期設定データの読み込み.
    /// </summary>
    public void SetInitialData()
    {
        IsFirstBoot = true;
        UserName = string.Empty;
        // Stage defaults are 1 because stage numbers are 1-based, and every last-course entry
        // defaults to Course.Hard. Progress arrays keep the zeros set by Initialize.
        LastSelectStage = 1;
        LastSelectSpecialStage = 1;
        for( int i=0; i<LastSelectCourse.Length; ++i )
        {
            LastSelectCourse[i] = (int)Course.Hard;
        }
        for( int i=0; i<LastSelectSpecialCourse.Length; ++i )
        {
            LastSelectSpecialCourse[i] = (int)Course.Hard;
        }
    }

    /// <summary>
    /// データバージョンの取得.
    /// </summary>
    /// <returns>データバージョン</returns>
    int GetSaveDataVersion()
    {
        return PreviewLabs.PlayerPrefs.GetInt( KEY_VERSION, 0 );
    }
    
    /// <summary>
    /// ハイスコアと合計を加算.
    /// </summary>
    /// <param name="score">今回得たスコア</param>
    /// <returns>ハイスコアが更新されていたら true, されていなければ false</returns>
    public bool PushHighscoreAndTotal( int score )
    {
        // Every score is added to Totalscore. Example: with Highscore 500, a score of 500 returns
        // true because a tie counts as an update, while a score of 300 only adds 300 to the total
        // and returns false.
        Totalscore += score;
        if( Highscore <= score )
        {
            Highscore = score;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 最後に Play したステージとコースを保存する.
    /// </summary>
    public void SetLastPlay( int stage, int course )
    {
        // Uses AppManager.IsAddonStage to choose the array. Example: if SpecialStageIDStart were
        // 10, stage 12 would write LastSelectSpecialCourse[1] and stage 3 would write
        // LastSelectCourse[2].
        if( AppManager.IsAddonStage( stage ) )
        {
            LastSelectSpecialStage = stage;
            LastSelectSpecialCourse[stage-AppConst.SpecialStageIDStart-1] = course;
        }
        else
        {
            LastSelectStage = stage;
            LastSelectCourse[stage-1] = course;
        }
    }

    /// <summary>
    /// ステージをアンロックする.
    /// </summary>
    /// <param name="stageNo">ステージの番号</param>
    public void UnlockStage( int stageNo )
    {
        // The first special stage is SpecialStageIDStart + 1 and lands at index 0. Stage 0, or a
        // number past either array, throws IndexOutOfRangeException.
        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常ステージ
            NormalUnlockFlag[stageNo-1] = 1;
        }
        else
        {
            //特別ステージ
            SpecialUnlockFlag[stageNo-AppConst.SpecialStageIDStart-1] = 1;
        }
    }

    /// <summary>
    /// コースのクリアを記録する.
    /// </summary>
    /// <param name="stageNo">ステージ番号</param>
    /// <param name="courseNo">コース</param>
    public bool ClearCourse( int stageNo, int courseNo )
    {
        bool isFirstTime = false;
        // This picks the stage's course row by reference, so the write below changes the stored
        // flags directly.
        int[] clear = null;

        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            clear = NormalClearFlag[stageNo-1];
        }
        else
        {
            //特別
            clear = SpecialClearFlag[stageNo-AppConst.SpecialStageIDStart-1];
        }

        // The flag is read before it is set to 1, so this is true only on a course's first clear.
        // Course numbers are 1-based.
        isFirstTime = (clear[courseNo-1] == 0);
        clear[courseNo-1] = 1;

        return isFirstTime;
    }

    /// <summary>
    /// 総メダルゲットフラグビットを数える.
    /// </summary>
    /// <remarks>一度でもメダルを取ったフラグ.</remarks>
    /// <returns>ビットの総数</returns>
    public int GetTotalCoinCount()
    {
        // Sums coin bits over normal stages 1 to TOUR_NORMAL_STAGE_MAX and over every special
        // stage. Special indexes are turned into stage numbers by adding SpecialStageIDStart, and
        // GetStageCoinCount maps them back.
        int ret = 0;

        for( int i=1; i<=AppConst.TOUR_NORMAL_STAGE_MAX; ++i )
        {
            ret += GetStageCoinCount(i);
        }

        for( int i=1; i<=AppConst.TOUR_SPECIAL_STAGE_MAX; ++i )
        {
            ret += GetStageCoinCount(i+AppConst.SpecialStageIDStart);
        }

        return ret;
    }

    /// <summary>
    /// ステージのコインフラグビットを数える.
    /// </summary>
    /// <remarks>一度でもメダルを取ったフラグ.</remarks>
    /// <param name="stageNo">ステージ番号</param>
    /// <returns>ビットの総数</returns>
    public int GetStageCoinCount( int stageNo )
    {
        int ret = 0;
        int[] coin;

        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            coin = NormalCoinFlag[stageNo-1];
        }
        else
        {
            //特別
            coin = SpecialCoinFlag[stageNo-AppConst.SpecialStageIDStart-1];
        }

        for( int i=0; i<coin.Length; ++i )
        {
            // Each course entry is a bit set with one bit per medal type. Only the lowest
            // (int)MedalType.Max bits are counted.
            ret += CountFlag( coin[i], (int)MedalType.Max );
        }

        return ret;
    }

    /// <summary>
    /// コースのコインフラグビットを数える.
    /// </summary>
    /// <remarks>一度でもメダルを取ったフラグ.</remarks>
    /// <param name="stageNo">ステージ番号</param>
    /// <param name="courseNo">コース番号</param>
    /// <returns>ビットの総数</returns>
    public int GetCourseCoinCount( int stageNo, int courseNo )
    {
        int coin;
        // Stage and course numbers are both 1-based here, the same as in ClearCourse.
        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            coin = NormalCoinFlag[stageNo-1][courseNo-1];
        }
        else
        {
            //特別
            coin = SpecialCoinFlag[stageNo-AppConst.SpecialStageIDStart-1][courseNo-1];
        }

        // Example: a coin value of 5 (binary 101) counts 2 when MedalType.Max is at least 3.
        return CountFlag( coin, (int)MedalType.Max );
    }

    /// <summary>
    /// ステージの王冠フラグビットを数える.
    /// </summary>
    /// <remarks>一度でもクリアしたらフラグになる.</remarks>
    /// <param name="stageNo">ステージ番号</param>
    /// <returns>ビットの総数</returns>
    public int GetStageCrownCount( int stageNo )
    {
        int ret = 0;
        int[] crown;

        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            crown = NormalCrownFlag[stageNo-1];
        }
        else
        {
            //特別
            crown = SpecialCrownFlag[stageNo-AppConst.SpecialStageIDStart-1];
        }

        for( int i=0; i<crown.Length; ++i )
        {
            // A course adds one if its crown bit is set, whatever its other bits are.
            ret += (CheckFlag( crown[i], (int)MedalType.Crown ) ? 1 : 0 );
        }

        return ret;
    }

    /// <summary>
    /// 王冠を獲得したか調べる.
    /// </summary>
    /// <param name="stageNo">ステージ番号</param>
    /// <param name="courseNo">コース番号</param>
    /// <returns>獲得したら true, してなかったら false</returns>
    public bool IsGetCrown( int stageNo, int courseNo )
    {
        int crown;
        // Reads one course entry under the same stage split as the other lookups. Only the crown
        // bit is tested.
        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            crown = NormalCrownFlag[stageNo-1][courseNo-1];
        }
        else
        {
            //特別
            crown = SpecialCrownFlag[stageNo-AppConst.SpecialStageIDStart-1][courseNo-1];
        }

        return CheckFlag( crown, (int)MedalType.Crown );
    }

    /// <summary>
    /// ステージがアンロックされているか調べる.
    /// </summary>
    /// <param name="stageNo">ステージ番号</param>
    /// <returns>されていたら true, されていなかったら false</returns>
    public bool IsUnlockStage( int stageNo )
    {
        // When DataManager.IsAllOpen is set, every stage reports as unlocked and the stored flags
        // are not read.
        if( DataManager.IsAllOpen )
        {
            return true;
        }

        int unlock;
        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            unlock = NormalUnlockFlag[stageNo-1];
        }
        else
        {
            //特別
            unlock = SpecialUnlockFlag[stageNo-AppConst.SpecialStageIDStart-1];
        }

        return CheckFlag( unlock, (int)MedalType.Crown );
    }

    /// <summary>
    /// クリアフラグを調べる.
    /// </summary>
    /// <remarks>コースがクリアされているか調べます.</remarks>
    /// <param name="stageNo">ステージ番号</param>
    /// <param name="courseNo">コース番号</param>
    /// <returns>クリアされていたら true, されていなかったら false</returns>
    public bool IsClear( int stageNo, int courseNo )
    {
        if( DataManager.IsAllOpen )
        {
            // The IsAllOpen shortcut also makes every course count as cleared.
            return true;
        }

        int clear;
        if( stageNo <= AppConst.SpecialStageIDStart )
        {
            //通常
            clear = NormalClearFlag[stageNo-1][courseNo-1];
        }
        else
        {
            //特別
            clear = SpecialClearFlag[stageNo-AppConst.SpecialStageIDStart-1][courseNo-1];
        }

        return CheckFlag( clear, (int)MedalType.Crown );
    }
    
    /// <summary>
    /// ステージがまだアンロックされてないがアンロック可能な状態か調べる.
    /// </summary>
    /// <param name="stageNo">ステージ番号</param>
    /// <returns>アンロック可能なら true, 他は false</returns>
    public bool IsUnlockable( int stageNo )
    {
        // アンロック済みならアンロック不可能状態とする
        if( IsUnlockStage( stageNo ) )
        {
            // With DataManager.IsAllOpen set, every stage returns here, because IsUnlockStage is
            // always true.
            return false;
        }

        // 最初のステージは常にアンロック可能
        if( stageNo == 1 )
        {
            return true;
        }
        
        // Stage N is unlockable when the last course of stage N-1 (its StageMax) is cleared and
        // the total coin bits reach info.UnlockMedals. The total comes from DataManager.SaveData.
        // Example: UnlockMedals 20 with 18 coins gives false even if the previous stage is
        // cleared.
        StageInfo info = DataManager.GetStageInfo( stageNo );
        StageInfo infoPrev = DataManager.GetStageInfo( stageNo - 1 );
        int coin = DataManager.SaveData.GetTotalCoinCount();
        if( IsClear( stageNo - 1, infoPrev.StageMax ) && coin >= info.UnlockMedals )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ステージが表示可能か調べる.
    /// </summary>
    /// <param name="stageNo">ステージ番号</param>
    /// <returns>表示可能なら true, 他は false</returns>
    public bool IsRevealed( int stageNo )
    {
        // 前のステージから、2ステージ目までたどる
        for( int i = stageNo - 1; i > 1; --i )
        {
            // アンロックされているか、アンロック可能ならOK
            if( IsUnlockStage(i) || IsUnlockable(i) )
            {
                // Reached at the nearest earlier stage, walking from stageNo-1 down to 2, that is
                // unlocked or can be unlocked. Stage 1 itself is never checked.
                return true;
            }
            // 何かアンロック条件があるステージなら NG
            if( DataManager.GetStageInfo(i).UnlockMedals > 0 )
            {
                // A stage that is neither unlocked nor unlockable and has a medal requirement
                // hides everything after it. Stages with no requirement are skipped. Example: for
                // stage 5, a locked stage 4 with no requirement is skipped, and a locked stage 3
                // that needs medals gives false. Stages 1 and 2 are always revealed because the
                // loop never runs for them.
                return false;
            }
        }

        // Reveal条件が一切無いなら、表示できます
        return true;
    }

    /// <summary>
    /// 購入されたライフ上限増加アイテム個数.
    /// </summary>
    public int GetPurchasedLifeMaxCount()
    {
        int count = 0;
        foreach( var item in LifeMaxPurchasedFlagMap.Values )
        {
            // Only true flags count, so products that are listed but not bought add nothing.
            count += ( item ? 1 : 0 );
        }
        return count;
    }

    /// <summary>
    /// 指定ステージで最後に選んでいたコースを取得する.
    /// </summary>
    public int GetLastPlayCourse( int stage )
    {
        // Uses the same index rule as SetLastPlay: special stage SpecialStageIDStart + 1 maps to
        // index 0 of the special array.
        int index = stage - 1;
        if( AppManager.IsAddonStage( stage ) )
        {
            index -= AppConst.SpecialStageIDStart;
            return LastSelectSpecialCourse[index];
        }
        return LastSelectCourse[index];
    }

    /// <summary>
    /// ビットフラグからビットが立っている数を数える.
    /// </summary>
    /// <param name="flag">調査対象フラグ</param>
    /// <param name="digits">探す桁数</param>
    /// <returns>ビットが立っている数</returns>
    int CountFlag( int flag, int digits )
    {
        int count = 0;
        for( int i=0; i<digits; ++i )
        {
            // Example: flag 6 (binary 110) with digits 3 gives 2. Bits at or above digits are
            // ignored.
            count += (((flag & (1 << i)) != 0) ? 1 : 0);
        }
        return count;
    }

    bool CheckFlag( int flag, int bitNum )
    {
        // bitNum is a zero-based bit position, so bitNum 0 tests the value 1.
        return ( ( flag & (1 << bitNum) ) != 0 );
    }

    void WriteIntArray( string keyPrefix, int[] value )
    {
        int length = value.Length;
        for (int i = 0; i < length; i++)
        {
            // Element i is stored under the prefix plus "_" plus i. For example, index 2 of
            // NormalUnlockFlag goes under KEY_NORMAL_UNLOCK + "_2".
            PreviewLabs.PlayerPrefs.SetInt (keyPrefix + "_" + i.ToString() , value [i]);
        }
    }

    void WriteIntArray2D( string keyPrefix, int[][] value )
    {
        int length = value.Length;
        for (int i = 0; i < length; i++)
        {
            int length2D = value[i].Length;
            for (int k = 0; k < length2D; k++)
            {
                // Element [i][k] is stored under prefix_i_k. ReadIntArray2D has to build the same
                // key, so the two helpers must change together.
                PreviewLabs.PlayerPrefs.SetInt (keyPrefix + "_" + i.ToString () + "_" +  k.ToString (), value [i][k]);
            }
        }
    }
    
    void ReadIntArray( string keyPrefix, int defaultValue, int[] array )
    {
        int length = array.Length;
        for (int i = 0; i < length; i++)
        {
            // Reads back exactly as many elements as the array holds. Stored keys beyond its
            // length stay in the store and are ignored.
            array [i] = PreviewLabs.PlayerPrefs.GetInt (keyPrefix + "_" + i.ToString () , defaultValue);
        }
    }
    
    void ReadIntArray2D( string keyPrefix, int defaultValue, int[][] array )
    {
        int length = array.Length;
        for (int i = 0; i < length; i++)
        {
            int length2D = array[i].Length;
            for (int k = 0; k < length2D; k++)
            {
                array [i][k] = PreviewLabs.PlayerPrefs.GetInt (keyPrefix + "_" + i.ToString () + "_" + k.ToString () , defaultValue);
            }
        }
    }
}
