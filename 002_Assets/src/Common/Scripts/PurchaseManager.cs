/*
 * Manages in-app purchases and restores of previously bought items, and applies restored items to
 * the save data. A purchase or restore starts from the static Purchase or Restore methods, which
 * set Progress to Calling and hand off to AppPurchaseManager. Results come back through the public
 * completion and error methods, through the Android string callback, or through the
 * receipt-verification coroutines. Those paths set Progress back to None and raise the static
 * events. A restore result also goes through OnRestoreCompleteDefault, which writes purchase flags
 * and life values through DataManager and LifeManager and then saves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

/// <summary>
/// 【課金】処理を管理するクラス
/// ※Amazon対応
/// </summary>
public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>
{
    /// <summary>
    /// Set in the Inspector; when true, WaitTransactionLoop and WaitRestoreTransactionLoop wait one
    /// second instead of calling AppStorePurchase.
    /// </summary>
    [SerializeField]
    private bool OfflineDebugPurchase;

    // 残機消費アイテム（回復）
    public const string ProductIDLife01 = "dxlife1";
    public const string ProductIDLife02 = "dxlife5";
    public const string ProductIDLife03 = "dxlife10";
    public const string ProductIDLife04 = "dxlife30";
    public const string ProductIDLife05 = "dxlife50";

    // 残機数UP（一回きり）
    public const string ProductIDMaxUp01 = "dxlifeup_1";
    public const string ProductIDMaxUp02 = "dxlifeup_2";
    public const string ProductIDMaxUp03 = "dxlifeup_3";

    // ステージ購入（一回きり）
    public const string ProductIDStage01 = "dx_moon";
    public const string ProductIDStage02 = "dx_rider";
    public const string ProductIDStage03 = "dx_shinchan";
    public const string ProductIDStage04 = "dx_tatsujin";

    // 購入アイテム
    private static readonly string[] ConsumableIDList = new string[]
    {
        ProductIDLife01,
        ProductIDLife02,
        ProductIDLife03,
        ProductIDLife04,
        ProductIDLife05,
    };

    /// <summary>
    /// One-time products; LifeMaxIDList below repeats the three max-up IDs from this list as a
    /// public subset.
    /// </summary>
    private static readonly string[] NonConsumableIDList = new string[]
    {
        ProductIDMaxUp01,
        ProductIDMaxUp02,
        ProductIDMaxUp03,
        ProductIDStage01,
        ProductIDStage02,
        ProductIDStage03,
        ProductIDStage04,
    };

    public static readonly string[] LifeMaxIDList = new string[]
    {
        ProductIDMaxUp01,
        ProductIDMaxUp02,
        ProductIDMaxUp03,
    };

    // 残機消費アイテムの消費数
    public const int ItemCountLife1 = 1;

    /// <summary>
    /// 課金処理完了時のデリゲート
    /// </summary>
    public delegate void PurchaseCompleteDelegate(string productId, DateTime purchaseTime);
    /// <summary>
    /// The events are static, so their handlers belong to the class rather than to the singleton
    /// instance.
    /// </summary>
    public static event PurchaseCompleteDelegate OnPurchaseComplete;

    /// <summary>
    /// 課金処理エラー時のデリゲート
    /// </summary>
    public delegate void PurchaseErrorDelegate();
    public static event PurchaseErrorDelegate OnPurchaseError;

    /// <summary>
    /// 購入アイテムの復帰処理の完了時のデリゲート
    /// </summary>
    public delegate void RestoreCompleteDelegate(string[] productIds);
    public static event RestoreCompleteDelegate OnRestoreComplete;

    /// <summary>
    /// 購入アイテムの復帰処理エラー時のデリゲート
    /// </summary>
    public delegate void RestoreErrorDelegate();
    public static event RestoreErrorDelegate OnRestoreError;


    /// <summary>
    /// 課金の処理状態
    /// </summary>
    public enum PurchaseProgress
    {
        /// <summary>
        /// Idle; every completion and error path in this class resets Progress to this value.
        /// </summary>
        None,

        // 処理中
        Calling
    }

    /// <summary>
    /// 課金の処理状態
    /// </summary>
    public PurchaseProgress Progress { get; private set; }

    /// <summary>
    /// エラー文
    /// </summary>
    public string ErrorMessage { get; private set; }

    /// <summary>
    /// iOS apple server reciept
    /// </summary>
    private AppStoreReciept _reciept;

    /// <summary>
    /// iOS apple server response key
    /// </summary>
    private string _keyResponse = string.Empty;

    // キャンセル時のエラーメッセージ
    private const string ErrorTextCancel = "キャンセルされました。";

    // 通信時のエラーメッセージ
    private const string ErrorTextNetwork = "通信に失敗しました。";

    // 不明なエラーメッセージ
    private const string ErrorTextUnknon = "通信に失敗しました。";

    // Callback message 
    private const string CallbackMethodFromNative = "CallbackFromNative";

    // wait 5 sec
    private const float WaitVerifyReceiptLoop = 5f;

    // Android Response result 

    // 課金成功
    private const string ResultPurchaseSuccess = "PurchaseSuccess";

    // 課金失敗
    private const string ResultPurchaseError = "PurchaseError";

    // 消費成功
    private const string ResultConsumeSuccess = "ConsumeSuccess";

    // 消費失敗
    private const string ResultConsumeError = "ConsumeError";

    // アプリの消費に失敗しているが、すでに消費はうまくいっている
    private const string ResultConsumeLost = "ConsumeLost";

    // 復元成功
    private const string ResultRestoreSuccess = "QuerySuccess";

    // 復元失敗
    private const string ResultRestoreError = "QueryError";

    // 消費系
    public HashSet<string> ConsumableIDSet { get; set; }

    // 非消費系
    public HashSet<string> NonConsumableIDSet { get; set; }

    /// <summary>
    /// 【課金】を開始する
    /// </summary>
    /// <param name="productID">BillingのプロダクトID</param>
    public static void Purchase(string productID)
    {
        // Marks the call as in progress before the hand-off, so Progress reads Calling until a
        // completion or error method resets it.
        SingletonMonoBehaviour<PurchaseManager>.Instance.Progress = PurchaseManager.PurchaseProgress.Calling;
        SingletonMonoBehaviour<AppPurchaseManager>.Instance.ButItem(productID);
    }

    public static void Restore()
    {
        SingletonMonoBehaviour<PurchaseManager>.Instance.Progress = PurchaseManager.PurchaseProgress.Calling;
        SingletonMonoBehaviour<AppPurchaseManager>.Instance.restoreItem();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // Only when CheckInstance returns true is the object kept across scene loads.
        if (CheckInstance())
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    System.Collections.IEnumerator Start()
    {
        // Polls once per frame until the database is ready; `yield return 0` resumes on the next
        // frame.
        while (!DataManager.IsReadyDatabase)
        {
            yield return 0;
        }

        // Initialize runs only for non-Amazon builds, so on Amazon, Progress and ErrorMessage keep
        // their defaults.
        if (!AppManager.IsAmazonStore)
        {
            // Passing null for both handlers leaves OnPurchaseComplete and OnPurchaseError
            // unchanged, because adding a null delegate to an event has no effect.
            Initialize(null, null);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="onPurchaseComplete">購入成功時のコールバック</param>
    /// <param name="onPurchaseError">購入失敗時のコールバック</param>
    private void Initialize(PurchaseCompleteDelegate onPurchaseComplete, PurchaseErrorDelegate onPurchaseError)
    {
        Debug.Log("PurchaseManager　Initialize ");
        Progress = PurchaseProgress.None;

        // Clears any message left by an earlier failed call.
        ErrorMessage = string.Empty;

        // コールバック関数設定
        OnPurchaseComplete += onPurchaseComplete;
        OnPurchaseError += onPurchaseError;
        OnRestoreComplete += OnRestoreComplete;
        OnRestoreError += OnRestoreError;
    }

    /// <summary>
    /// 【課金】における、【復帰】の完了時に呼び出されるデフォルトの処理
    /// </summary>
    private void OnRestoreCompleteDefault(string[] productIds)
    {
        Debug.Log("PurchaseManager　OnRestoreCompleteDefault ");

        // productIds may include empty entries, for example from a trailing comma in a split list;
        // those are skipped below.
        for (int loop = 0; loop < productIds.Length; loop++)
        {
            string productId = productIds[loop];

            if (string.IsNullOrEmpty(productId))
            {
                continue;
            }

            ShopItemInfo itemInfo = DataManager.GetShopItemInfoFromProductID(productId);
            // Stage products only set their flag, so repeating a restore for them has no further
            // effect.
            if (itemInfo.Type == ShopType.Stage)
            {
                DataManager.SaveData.StagePurchasedFlagMap[productId] = true;
            }
            else if (itemInfo.Type == ShopType.Life)
            {
                Dictionary<string, bool> flagMap = DataManager.SaveData.LifeMaxPurchasedFlagMap;
                // A max-up already flagged is skipped, so each product raises the life maximum
                // only once even if it is restored repeatedly.
                if (flagMap.ContainsKey(productId) && flagMap[productId])
                {
                    continue;
                }

                // Setting the flag before the life changes means the next restore takes the skip
                // branch above.
                DataManager.SaveData.LifeMaxPurchasedFlagMap[productId] = true;
                LifeManager.AddLifeMax(itemInfo.Param);
                // After the maximum grows by itemInfo.Param, current life is raised by the same
                // amount and then filled to the maximum.
                LifeManager.AddLife(itemInfo.Param); // ライフマックスのほかに、ライフも足してみる
                LifeManager.FillLife(); // ライフマックスのほかに、ライフも足してみる
            }
        }

        // Saves once after the whole list is processed rather than once per item.
        DataManager.Save();

        // 追加の処理があれば、ここで実行
        OnRestoreComplete(productIds);
    }

    /// <summary>
    /// 【課金】において、【復帰】の処理を開始する
    /// </summary>
    private void RestoreInternal()
    {
        ErrorMessage = string.Empty;

        Debug.Log("RestoreInternal RestoreInternal ");
        // 通信確認
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // With no network, the call fails at once with the network message and no coroutine
            // starts; the failure is raised through OnPurchaseError.
            ErrorMessage = ErrorTextNetwork;

            Progress = PurchaseProgress.None;

            if (OnPurchaseError != null)
            {
                OnPurchaseError();
            }
            else
            {
                Debug.LogError("Not registered OnPurchaseError.");
            }

            return;
        }

        // Progress is set to Calling only after the reachability check passes.
        Progress = PurchaseProgress.Calling;
        StartCoroutine(WaitRestoreTransactionLoop());
    }


    /// <summary>
    /// 【課金】処理を開始する
    /// </summary>
    /// <param name="productID">Billing登録のプロダクトID</param>
    private void PurchaseInternal(string productID)
    {
        ErrorMessage = string.Empty;

        Debug.Log("PurchaseManager　PurchaseInternal ");
        // 通信確認
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // With no network, the error is raised immediately, Progress returns to None, and no
            // transaction starts.
            ErrorMessage = ErrorTextNetwork;

            Progress = PurchaseProgress.None;

            if (OnPurchaseError != null)
            {
                OnPurchaseError();
            }
            else
            {
                Debug.LogError("Not registered OnPurchaseError.");
            }

            return;
        }

        Progress = PurchaseProgress.Calling;
        
        // The coroutine only starts the transaction; completion arrives later through the public
        // callback methods.
        StartCoroutine(WaitTransactionLoop(productID));
    }

    private IEnumerator WaitTransactionLoop(string productID)
    {
        // In offline debug mode, completion is reported after one second with the requested ID and
        // the current UTC time, with no store call.
        if (OfflineDebugPurchase)
        {
            yield return new WaitForSeconds(1f);

            Progress = PurchaseProgress.None;

            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(productID, DateTime.UtcNow);
            }

            yield break;
        }

        // Starts the store transaction and returns after one frame; this coroutine does not wait
        // for the transaction result.
        AppStorePurchase.StartTransaction(productID);
        yield return null;
    }

    private IEnumerator WaitRestoreTransactionLoop()
    {
        // In offline debug mode, this waits one second and ends without raising any restore event.
        if (OfflineDebugPurchase)
        {
            yield return new WaitForSeconds(1f);
            yield break;
        }
        
        // Only starts the store restore; the result is reported through other methods.
        AppStorePurchase.Restore();
        yield return null;
    }

    public void CompleteBuyingItem(string itemId)
    {
        // Progress is cleared before the handler runs, so a handler sees the manager idle and can
        // start another purchase.
        Progress = PurchaseManager.PurchaseProgress.None;
        if (OnPurchaseComplete != null)
        {
            OnPurchaseComplete(itemId, DateTime.UtcNow);
        }
    }

    public void CompleteRestore()
    {
        Progress = PurchaseManager.PurchaseProgress.None;
        if (OnRestoreComplete != null)
        {
            // The completion event receives an empty array rather than null, so handlers can loop
            // over it safely.
            string[] buf = new string[0];
            OnRestoreComplete(buf);
        }
    }

    public void ErrorBuyingItem()
    {
        Progress = PurchaseManager.PurchaseProgress.None;
        // The null checks in these methods mean a missing subscriber causes no exception.
        if (OnPurchaseError != null) OnPurchaseError();
    }

    public void ErrorRestore()
    {
        Progress = PurchaseManager.PurchaseProgress.None;
        // Clears the in-progress state even when no restore error handler is registered.
        if (OnRestoreError != null) OnRestoreError();
    }

    // Android Only Callback
    public void CallbackFromNative(string param)
    {
        Debug.Log("PurchaseManager　CallbackFromNative " + param);

        // The result and message are filled from a string of the form "result<#>message".
        string result = string.Empty;
        string message = string.Empty;

        // 通信結果をパース
        ParceAndroidCallbackMessage(param, out result, out message);

        // Branches are tested in order with Contains, and only the first match runs.
        if (result.Contains(ResultPurchaseSuccess))
        {
            string[] separator = { "??" };

            // The message splits on "??" into at most five pieces; field 1 is the product ID and
            // field 3 is the purchase time in milliseconds. For example, "x??dxlife1??y??1500"
            // gives chips[1] = "dxlife1" and chips[3] = "1500".
            string[] chips = message.Split(separator, 5, StringSplitOptions.None);
            Debug.Log("Purchase Success: PurchaseTime -> " + chips[3]);

            // Only non-consumables complete on PurchaseSuccess; consumables complete on the
            // ConsumeSuccess branch below.
            if (NonConsumableIDSet.Contains(chips[1]))
            {
                // 購入完了処理
                Progress = PurchaseManager.PurchaseProgress.None;

                OnPurchaseComplete(chips[1], DateFromAndroidPurchaseTime(chips[3]));
            }

        }
        else if (result.Contains(ResultPurchaseError))
        {
            Debug.Log("Purchase Error");

            // Purchase Error
            Progress = PurchaseManager.PurchaseProgress.None;
            // Unlike the completion methods above, the events here are invoked without a null
            // check.
            OnPurchaseError();
        }
        else if (result.Contains(ResultConsumeSuccess))
        {
            string[] separator = { "??" };

            // Uses the same field layout as PurchaseSuccess: ID in field 1 and time in field 3.
            string[] chips = message.Split(separator, 5, StringSplitOptions.None);
            Debug.Log("Cosume Success: PurchaseTime -> " + chips[3]);

            // 購入完了処理
            Progress = PurchaseManager.PurchaseProgress.None;
            
            OnPurchaseComplete(chips[1], DateFromAndroidPurchaseTime(chips[3]));
        }
        else if (result.Contains(ResultConsumeError))
        {
            // This branch only logs, so Progress stays Calling.
            Debug.Log("Consume Error");
        }
        else if (result.Contains(ResultConsumeLost))
        {
            string[] separator = { "??" };

            // Only the product ID is read here; the completion time is the current UTC time
            // instead of a parsed value.
            string[] chips = message.Split(separator, 5, StringSplitOptions.None);

            Debug.Log("Consume Lost");

            Progress = PurchaseManager.PurchaseProgress.None;
            // 購入して、消費し損ねていたので、登録する
            OnPurchaseComplete(chips[1], DateTime.UtcNow);
        }
        else if (result.Contains(ResultRestoreSuccess))
        {
            Progress = PurchaseManager.PurchaseProgress.None;
            // The restore message is a comma-separated list of product IDs, which is applied to
            // the save data before OnRestoreComplete fires.
            OnRestoreCompleteDefault(message.Split(new string[] { "," }, StringSplitOptions.None));
        }
        else if (result.Contains(ResultRestoreError))
        {
            Progress = PurchaseManager.PurchaseProgress.None;
            OnRestoreError();
        }
    }

    /// <summary>
    /// 【課金】において、【プロダクトID指定の購入処理】のレシート確認が終了するまでループする処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator VerifyReceiptLoop()
    {
        Debug.Log("PurchaseManager　VerifyReceiptLoop start");

        Debug.Log("[Check Reciept Start]" + _keyResponse);
        // A new receipt object is created from _keyResponse for each verification and destroyed at
        // the end of the coroutine.
        _reciept = ScriptableObject.CreateInstance<AppStoreReciept>();
        _reciept.SetReciept(_keyResponse);

        bool isError = false;
        int retry = 0;
        while (true)
        {
            // Waits for one verification attempt to finish before checking its error flags.
            yield return StartCoroutine(_reciept.VerifyReciept());
            if (_reciept.httpError || _reciept.parseError)
            {
                Debug.Log("HTTP ERROR or PARSE ERROR");
                ++retry;

                // retry reaches 5 on the fifth failure, so there are at most five attempts with
                // four 5-second waits between them, about 20 seconds of waiting.
                if (retry > 4)
                {
                    ErrorMessage = ErrorTextNetwork;
                    Debug.Log("通信エラーです。");
                    isError = true;
                    break;
                }

                // The wait is skipped on the final failure because the break above comes first.
                yield return new WaitForSeconds(WaitVerifyReceiptLoop);
            }
            else
            {
                break;
            }
        }
        Debug.Log("[Check Reciept End]");

        // Repeats the flag check so that both a retry exhaustion and a failure flag on the last
        // attempt lead to the error branch.
        if (_reciept.httpError || _reciept.parseError || isError)
        {
            isError = true;
            // Error code 3 from AppStorePurchase selects the cancel message; any other code uses
            // the network message.
            if (AppStorePurchase.GetError() == 3)
            {
                ErrorMessage = ErrorTextCancel;
            }
            else
            {
                ErrorMessage = ErrorTextNetwork;
            }

            Debug.Log("購入処理が失敗しました。");
            Debug.Log("[Verify Error]");
        }
        else
        {
            // verify is OK
            isError = false; // 購入成功認定する

            // On success, the product ID comes from the verified receipt, not from the original
            // request.
            var productID = _reciept.productID;

            Debug.Log("purchase success productID : " + productID);

            // 購入完了処理
            OnPurchaseComplete(productID, AppStorePurchase.PurchaseTime());
        }

        //取引決済処理
        Destroy(_reciept);
        
        // 決済認可が終了したので通信系処理無効状態を解除する
        Progress = PurchaseProgress.None;

        // Progress is reset before the error event, so error handlers see the manager idle.
        if (isError)
        {
            OnPurchaseError();
        }

        Debug.Log("PurchaseManager　VerifyReceiptLoop end");

        yield return null;
    }

    /// <summary>
    /// 【課金】における、【購入アイテムの復帰処理】において【復帰】が終了するまでループする処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator VerifyRestoreReceiptLoop()
    {
        Debug.Log("PurchaseManager　VerifyRestoreReceiptLoop start");

        Debug.Log("[Check Reciept Start]" + _keyResponse);
        _reciept = ScriptableObject.CreateInstance<AppStoreReciept>();
        _reciept.SetReciept(_keyResponse);

        bool isError = false;
        int retry = 0;
       
        // A null response key skips verification and goes straight to the error branch.
        if (_keyResponse != null)
        {
            while (true)
            {
                yield return StartCoroutine(_reciept.VerifyReciept());
                if (_reciept.httpError || _reciept.parseError)
                {
                    Debug.Log("HTTP ERROR or PARSE ERROR");
                    ++retry;

                    if (retry > 4)
                    {
                        ErrorMessage = ErrorTextNetwork;
                        Debug.Log("通信エラーです。");
                        isError = true;
                        break;
                    }

                    yield return new WaitForSeconds(WaitVerifyReceiptLoop);
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            // The error branch below then still reads the receipt flags before raising
            // OnRestoreError.
            isError = true;
        }
        Debug.Log("[Check Reciept End]");

        // Whether the error came from failure flags or a null key, the message chosen depends on
        // AppStorePurchase.GetError.
        if (_reciept.httpError || _reciept.parseError || isError)
        {
            isError = true;
            if (AppStorePurchase.GetError() == 3)
            {
                ErrorMessage = ErrorTextCancel;
            }
            else
            {
                ErrorMessage = ErrorTextNetwork;
            }

            Debug.Log("購入処理が失敗しました。");
            Debug.Log("[Verify Error]");
        }
        else
        {
            // verify is OK
            isError = false; // 購入成功認定する

            var productID = _reciept.productID;

            Debug.Log("purchase success productID : " + productID);

            // The restored IDs come from AppStorePurchase as a comma-separated string, which is
            // split before OnRestoreCompleteDefault applies it.
            var itemIDList = AppStorePurchase.RestoreItems();

            Debug.Log("purchase success items : " + itemIDList);

            // 購入完了処理
            OnRestoreCompleteDefault(itemIDList.Split(new string[] { "," }, StringSplitOptions.None));
        }

        //取引決済処理
        Destroy(_reciept);

        // 決済認可が終了したので通信系処理無効状態を解除する
        Progress = PurchaseProgress.None;

        if (isError)
        {
            OnRestoreError();
        }

        Debug.Log("PurchaseManager　VerifyRestoreReceiptLoop end");

        yield return null;
    }

    private void ParceAndroidCallbackMessage(string source, out string result, out string message)
    {
        Debug.Log("Parce Callback Message -> " + source);

        string[] separator = { "<#>" };

        // The split stops after the first "<#>", so any later "<#>" stays inside the message.
        var chips = source.Split(separator, 2, StringSplitOptions.None);
        result = chips[0];
        // A source without "<#>" yields only one piece, so reading index 1 throws
        // IndexOutOfRangeException.
        message = chips[1];
    }

    private DateTime DateFromAndroidPurchaseTime(string purchaseTime)
    {
        // Built without a DateTimeKind, so the result has Kind Unspecified.
        DateTime baseDate = new DateTime(1970, 1, 1, 0, 0, 0);

        // long.Parse throws on empty or non-numeric text. For "1500", the result is the base time
        // plus 1.5 seconds.
        long medTime = long.Parse(purchaseTime);

        DateTime convertTime = baseDate.AddMilliseconds(medTime);

        return convertTime;
    }
}
