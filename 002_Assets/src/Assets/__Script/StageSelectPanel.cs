/*
 * One stage card on the stage selection screen. Initialize fills it from a UI pack asset map and a
 * StageInfo. UpdatePanelState reads the save data to show coins, crowns, difficulty stars, locked
 * or unlocked elements and, for type 2 stages, a purchase price. A click either opens the course
 * selection scene, shows a lock dialog, or runs a purchase flow whose callbacks refresh the card.
 * The static IsSelected flag is shared by all cards and blocks further clicks while one is being
 * handled; it is cleared whenever a click ends without leaving the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSelectPanel : MonoBehaviour
{
    private const string SpecialAttachmentName = "StageSelectAttachmentSpecial";
    private const string SpecialAttachmentPath = "Prefabs/TourSelect/StageSelectAttachmentSpecial";

    /// <summary>
    /// Shared by every panel; the selection scene also resets it when it opens.
    /// </summary>
    private static bool _isSelected = false;
    public static bool IsSelected
    {
        get { return StageSelectPanel._isSelected; }
        set { StageSelectPanel._isSelected = value; }
    }

    public int StageNumber { get; private set; }
    private GameObject Scaler { get; set; }
    private GameObject UnlockedRoot { get; set; }
    private GameObject LockedRoot { get; set; }
    private GameObject CoinCrownRoot { get; set; }
    private GameObject SpecialAttach { get; set; }
    private UISprite PaneSprite { get; set; }
    private UITexture Thumbnail { get; set; }
    private UITexture StageTitle { get; set; }
    private UITexture LockedIcon { get; set; }
    private UILabel CoinLabel { get; set; }
    private UILabel CrownLabel { get; set; }
    private UILabel DifficultyLabel { get; set; }
    private UILabel LockedCoinLabel { get; set; }
    private StageInfo Info { get; set; }

    private bool IsUnlocked { get; set; }
    private bool IsSpecial { get; set; }
    private bool IsPurchased { get; set; }
    /// <summary>
    /// Textures created in Initialize, kept so that OnDestroy can release them.
    /// </summary>
    private List<Texture2D> textureList = new List<Texture2D>();

    private void Awake()
    {
        Scaler = Helper.FindChild(gameObject, "LocalScaler", true);
        UnlockedRoot = Helper.FindChild(gameObject, "UnlockedElements", true);
        LockedRoot = Helper.FindChild(gameObject, "LockedElements", true);
        CoinCrownRoot = Helper.FindChild(gameObject, "CoinAndCrown", true);

        PaneSprite = Helper.FindChildComponent<UISprite>(gameObject, "Pane", true);
        Thumbnail = Helper.FindChildComponent<UITexture>(gameObject, "Thumbnail", true);
        StageTitle = Helper.FindChildComponent<UITexture>(gameObject, "StageTitle", true);
        LockedIcon = Helper.FindChildComponent<UITexture>(gameObject, "LockedSprite", true);
        CoinLabel = Helper.FindChildComponent<UILabel>(gameObject, "CoinLabel", true);
        CrownLabel = Helper.FindChildComponent<UILabel>(gameObject, "CrownLabel", true);
        DifficultyLabel = Helper.FindChildComponent<UILabel>(gameObject, "DifficultyLabel", true);
        LockedCoinLabel = Helper.FindChildComponent<UILabel>(gameObject, "LockedCoinLabel", true);

        // The card stays hidden until Start sees that the database is ready.
        Scaler.SetActive(false);
    }

    private IEnumerator Start()
    {
        while (!DataManager.IsReadyDatabase)
        {
            yield return 0;
        }

        _isSelected = false;
        Scaler.SetActive(true);
    }

    public void Initialize(Dictionary<string, UnityEngine.Object> uiMap, StageInfo info)
    {
        this.Info = info;
        StageNumber = info.Id;

        // Asset keys are built from this prefix plus names from StageInfo. The locked icon uses
        // the thumbnail name with a Locked suffix.
        string thumbName = "MainMenuItemStage" + info.ThumbName;
        string titleName = "MainMenuItemStage" + info.TitleName + "Title";
        string lockedName = "MainMenuItemStage" + info.ThumbName + "Locked";

        UnityEngine.Object asset;
        // Each image loads in its own try block, so one failing decode leaves the other two in
        // place. A key missing from the map is simply skipped.
        try
        {
            if (uiMap.TryGetValue(thumbName, out asset))
            {
                // The pack holds images as TextAssets, turned into textures here by
                // Helper.TextureFromByte; each result is tracked in textureList.
                var texture = Helper.TextureFromByte(asset as TextAsset, TextureFormat.ARGB32, false);
                Thumbnail.mainTexture = texture;
                NGUIHelper.CorrectDimensions(Thumbnail);
                textureList.Add(texture);
            }
        }
        catch (UnityException e)
        {
            Debug.LogError("Thumbnail Not Found/" + e);
        }

        try
        {
            if (uiMap.TryGetValue(titleName, out asset))
            {
                var texture = Helper.TextureFromByte(asset as TextAsset, TextureFormat.ARGB32, false);
                StageTitle.mainTexture = texture;
                NGUIHelper.CorrectDimensions(StageTitle);
                textureList.Add(texture);
            }
        }
        catch (UnityException e)
        {
            Debug.LogError("StageTitle Not Found/" + e);
        }

        try
        {
            if (uiMap.TryGetValue(lockedName, out asset))
            {
                var texture = Helper.TextureFromByte(asset as TextAsset, TextureFormat.ARGB32, false);
                LockedIcon.mainTexture = texture;
                NGUIHelper.CorrectDimensions(LockedIcon);
                textureList.Add(texture);
            }
        }
        catch (UnityException e)
        {
            Debug.LogError("LockedIcon Not Found/" + e);
        }

        // The required medal count is shown on the locked side. When none are required, the
        // LockedCoin element is hidden.
        LockedCoinLabel.text = string.Empty + Info.UnlockMedals;
        if (Info.UnlockMedals == 0)
        {
            try
            {
                Helper.FindChild(gameObject, "LockedCoin", true).SetActive(false);
            }
            catch (UnityException e)
            {
                Debug.LogError("LockedCoin Not Found/" + e);
            }
        }

        UpdatePanelState();
    }

    public void UpdatePanelState()
    {
        CoinLabel.text = DataManager.SaveData.GetStageCoinCount(StageNumber).ToString();
        CrownLabel.text = DataManager.SaveData.GetStageCrownCount(StageNumber).ToString();

        // Builds MinDifficulty stars, then a range mark and MaxDifficulty stars when the two
        // differ. Min 2 and max 4 give ★★～★★★★; equal values give only the first run.
        DifficultyLabel.text = string.Empty;
        for (int i = 0; i < Info.MinDifficulty; i++)
        {
            DifficultyLabel.text += "★";
        }
        if (Info.MinDifficulty != Info.MaxDifficulty)
        {
            DifficultyLabel.text += "～";
            for (int i = 0; i < Info.MaxDifficulty; i++)
            {
                DifficultyLabel.text += "★";
            }
        }

        // Type 2 stages are sold in the shop. Their purchase flag is keyed by the shop product ID,
        // not the stage Id.
        IsSpecial = Info.Type == 2;
        if (IsSpecial)
        {
            ShopItemInfo shopInfo = DataManager.GetShopItemInfoFromSpecialStageID(Info.Id);
            IsPurchased = DataManager.SaveData.StagePurchasedFlagMap[shopInfo.ProductID];
            if (IsPurchased)
            {
                if (SpecialAttach != null)
                {
                    SpecialAttach.SetActive(false);
                }
            }
            else
            {
                // The price attachment is created when first needed and reused on later refreshes;
                // once the stage is purchased it is only toggled off.
                if (SpecialAttach == null)
                {
                    SpecialAttach = Helper.InstantiateWithParent(SpecialAttachmentPath, this.gameObject, true);
                }
                SpecialAttach.SetActive(true);
                var priceString = shopInfo.Price > 0 ? "￥" + shopInfo.Price : " 無料";
                Helper.FindChildComponent<UILabel>(SpecialAttach, "PriceLabel", true).text = priceString;
            }
            // Coin and crown counts are shown for a special stage only after it is purchased.
            CoinCrownRoot.SetActive(IsPurchased);
        }

        // Special stages always count as unlocked, so a click on them takes the purchase or play
        // path, never the lock path.
        IsUnlocked = DataManager.SaveData.IsUnlockStage(StageNumber) || IsSpecial;
        LockedRoot.SetActive(!IsUnlocked);
        UnlockedRoot.SetActive(IsUnlocked);
        PaneSprite.spriteName = "MainMenuItemStageWindow" + (IsUnlocked ? string.Empty : "Locked");
    }

    private void OnClick()
    {
        // Ignores the click while another card's click is in progress or any dialog is open.
        if (_isSelected || AppManager.IsShowingDialog())
        {
            return;
        }
        _isSelected = true;

        if (IsUnlocked)
        {
            //決定音
            AudioManager.SeOut(SeDataIndex.SE_KETTEI);

            // IsSelected stays set on this path. It is cleared by the purchase callbacks or by
            // closing the dialog, and stays set while the scene changes.
            SelectStage();
        }
        else
        {
            //(キャンセル音)	ただいまロックされております、の音
            AudioManager.SeOut(SeDataIndex.SE_ERROR);

            // The lock dialog appears only when medals are required and the player's total coins
            // fall short. Either way the selection is released.
            if (Info.UnlockMedals > 0 && Info.UnlockMedals > DataManager.SaveData.GetTotalCoinCount())
            {
                GameObject lockObj = Helper.InstantiateWithParent("Prefabs/TourSelect/StageLockDialog", gameObject, true);
                LockDialog lockDialog = lockObj.GetComponent<LockDialog>();

                lockDialog.Initialize(false, Info.UnlockMedals);
            }

            _isSelected = false;
        }
    }

    private void SelectStage()
    {
        if (!IsSpecial)
        {
            // Every mode flag is reset so that nothing from an earlier special mode carries into a
            // regular stage.
            MainGame.IsGrandPrix = false;
            MainGame.IsRider = false;
            MainGame.IsCrayon = false;
            MainGame.IsTatsujin = false;
            MainGame.IsAddonStage = false;
			MainGame.stageNo					= StageNumber;
            // Saved so the selection screen scrolls back to this stage on return.
            DataManager.SaveData.LastSelectStage = StageNumber;
            AppManager.ShowScene(SceneName.SceneCourseSelect.ToString(), true);
        }
        else if (IsPurchased)
        {
            MainGame.IsGrandPrix = false;
            MainGame.IsRider = false;
            MainGame.IsCrayon = false;
            MainGame.IsTatsujin = false;
            MainGame.IsAddonStage = true;
			// Stages 102, 103 and 104 each set one extra mode flag; other purchased special stages
			// run with only IsAddonStage set.
			if (StageNumber == 102)
				MainGame.IsRider = true;
			else if (StageNumber == 103)
				MainGame.IsCrayon = true;
			else if (StageNumber == 104)
				MainGame.IsTatsujin = true;		
            MainGame.stageNo = StageNumber;
            DataManager.SaveData.LastSelectSpecialStage = StageNumber;
            AppManager.ShowScene(SceneName.SceneCourseSelect.ToString(), true);
        }
        else
        {
            //ステージ購入
            ShopItemInfo shopInfo = DataManager.GetShopItemInfoFromSpecialStageID(Info.Id);
            // Literal backslash-n sequences in the shop texts become real line breaks.
            var priceString = shopInfo.Price > 0 ? "￥" + shopInfo.Price : " 無料";
            StagePurchaseDialog dialog = StagePurchaseDialog.CreateConfirm(
                priceString,
                shopInfo.DisplayName.Replace("\\n", "\n"),
                shopInfo.Distribution.Replace("\\n", "\n"),
                shopInfo.Description.Replace("\\n", "\n"),
                delegate
                {
                    if (shopInfo.Price != 0)
                    {
                        // Paid items need a connection. The confirm dialog closes before the store
                        // call, and a notice stays on screen until a purchase callback closes it.
                        if (AppManager.CheckOnline())
                        {
                            //通信中のまま閉じる必要があるので
                            StagePurchaseDialog.CloseForefront();

                            {
                                //コミュニケーション中ダイアログ
                                CommonDialog.CreateNotice("通信中...", false);
                            }

                            // Handlers are attached before Purchase is called and detached by
                            // whichever callback fires, so they stay attached for one purchase at
                            // a time.
                            PurchaseManager.OnPurchaseComplete += OnPurchaseComplete;
                            PurchaseManager.OnPurchaseError += OnPurchaseError;
                            PurchaseManager.Purchase(shopInfo.ProductID);
                        }
                        else
                        {
                            _isSelected = false;
                            StagePurchaseDialog.CloseForefront();
                        }
                    }
                    else
                    {
                        // Free items skip the store and are marked as purchased at once.
                        OnPurchaseComplete(shopInfo.ProductID, System.DateTime.Now);
                        StagePurchaseDialog.CloseForefront();
                    }
                },
                true);
            // Closing the dialog without confirming releases the click guard.
            dialog.OnCloseClick = delegate
            {
                _isSelected = false;
            };
        }
    }

    private void OnPurchaseComplete(string productId, DateTime purchaseTime)
    {
        Debug.Log(productId);
        // The purchase is stored under the product ID and saved before the card refreshes, which
        // hides the price attachment.
        DataManager.SaveData.StagePurchasedFlagMap[productId] = true;
        DataManager.Save();
        PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
        PurchaseManager.OnPurchaseError -= OnPurchaseError;
        CommonDialog.CloseForefront();
        _isSelected = false;
        UpdatePanelState();
    }

    private void OnPurchaseError()
    {
        // On failure the handlers are detached and the notice closed, leaving the stage
        // unpurchased.
        PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
        PurchaseManager.OnPurchaseError -= OnPurchaseError;
        CommonDialog.CloseForefront();
        _isSelected = false;
    }


    private void OnDestroy()
    {
        // Textures created at runtime are not freed with the GameObject, so each one made in
        // Initialize is destroyed here.
        foreach (Texture2D t in textureList)
        {
            if (t != null)
            {
                try
                {
                    UnityEngine.Object.Destroy(t);
                }
                catch (UnityException e)
                {
                    Debug.LogWarning(e);
                }
            }
        }

        textureList.Clear();
    }
}
