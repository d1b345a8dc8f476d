/*
 * Drives the account configuration screen. It shows the player's name and icon, lets the player
 * bind or unbind a Facebook or Twitter account, edit the display name and pick a new icon from the
 * camera or album, and lists friends. Requests go out through TalbetoController, and answers come
 * back through static callbacks that OnEnable subscribes and OnDisable removes. Binding and
 * unbinding also attach temporary handlers and keep the code that undoes them in
 * BindingCleanupFunc. TalbetoProcessMode lets only one bind, unbind or name update run at a time,
 * and work that must wait for login runs as coroutine workers handed to WorkerMng.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  Talbetoコンフィグ画面用
/// </summary>
public class SceneTalbetoConfig : AbstractSceneBase
{
	/// <summary>
	///  コンフィグの表示モード.
	/// </summary>
    public enum ConfigMode
    {
	    /// <summary>
	    /// Chosen by UpdateDisplayState; when both services are bound, Facebook wins because it is
	    /// checked first.
	    /// </summary>
	    BindedFacebook,
        BindedTwitter,
        Unbinded,
    }
    
    /// <summary>
    ///  Talbetoの処理モード.
    /// </summary>
    private enum TalbetoProcess
    {
        /// <summary>
        /// OnPlayerNameConfirm, OnBinded and OnBindedRelease do nothing unless the mode is None.
        /// Unbinding also uses Binding, so OnApplicationPause covers both.
        /// </summary>
        None,
        Binding,
        UpdatingPlayerName,
    }
    
    /// <summary>プレイヤーインフォメーション.</summary>
    public GameObject PlayerInfo;

    /// <summary>コンフィグ部分.</summary>
    public GameObject ConfigType2;

    /// <summary>フェイスブックボタン.</summary>
    public GameObject FaceBookButton;

    /// <summary>ツイッターボタン.</summary>
    public GameObject TwitterButton;

    /// <summary>アンバインドボタン.</summary>
    public GameObject UnbindButton;

    /// <summary>サムネイル表示テクスチャ.</summary>
    public GameObject ThumbnailTex;

    /// <summary>名前入力用UIInput.</summary>
    public GameObject NameInput;
    
    /// <summary>名前表示用UILabel.</summary>
    public GameObject NameLabel;

    /// <summary>フレンドリストの根元.</summary>
    public GameObject FriendListRoot;
    
    /// <summary>Pickerダイアログ.</summary>
    public GameObject PickerDialog;
    
    /// <summary>設定モード.</summary>
    public ConfigMode configPlayMode = ConfigMode.BindedFacebook;
    
    /// <summary>表示領域矩形.</summary>
    private Rect ScreenRect { get; set; }
    
    private int MyScore { get; set; }
    
    /// <summary>ランキング用.</summary>
    private string TextScore { get; set; }
    
    /// <summary>外部通信を行うワーカー群.</summary>
    private WorkerManager WorkerMng { get; set; }
    
    /// <summary>取得, 初期化ステップ.</summary>
    private bool IsUpdating { get; set; }
    
    /// <summary>Talbetoの処理モード.</summary>
    private TalbetoProcess TalbetoProcessMode { get; set; }
    
    /// <summary>ランキングリスト.</summary>
    private ArrayList RankingList { get; set; }
	
	/// <summary>フレンド招待用コード.</summary>
    private string InviteCode { get; set; }

    /// <summary>ダイアログ表示中.</summary>
    private bool IsDialogOpen { get; set; }
    
    /// <summary>サムネール用テクスチャ.</summary>
    private Texture2D Thumbnail { get; set; }

    /// <summary>生成したリストアイテムリスト.</summary>
    private List<FriendListItem> ListItems { get; set; }
    
    /// <summary>バインド処理一時終了.</summary>
    private Action BindingCleanupFunc { get; set; }

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        this.WorkerMng = new WorkerManager();
        // Placeholder texture; it is replaced once an icon is fetched or picked.
        this.Thumbnail = new Texture2D(64, 64);
        // Runs in Awake so the layout matches the current binding state before the first frame is
        // drawn.
        this.UpdateDisplayState();
        
        this.ListItems = new List<FriendListItem>();
    }

    /// <summary>
    /// Start.
    /// </summary>
    private void Start()
    {
        this.ScreenRect = new Rect(16f, 16f, Screen.width - 32, Screen.height - 32);
        this.TextScore = string.Empty;
        this.IsUpdating = false;
        this.TalbetoProcessMode = TalbetoProcess.None;
        this.RankingList = new ArrayList(0);
        this.IsDialogOpen = false;
        
        NameLabel.GetComponent<UILabel>().text = DataManager.SaveData.UserName;
        
        // The icon worker waits for login itself, so it can be queued before login has finished.
        this.WorkerMng.AddWorker(this.WorkerGetPlayerIcon());
        
        // Set before the fetch so OnFriendUpdate will not start a second fetch.
        // WorkerRefreshFriendList clears it after the friends callback arrives.
        IsUpdating = true;
        TalbetoController.asyncFetchFriends();

        TransactionManager.Hide();
    }

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
        // The worker coroutines queued through AddWorker are passed to WorkerMng, which is updated
        // here every frame.
        this.WorkerMng.Update();
    }
    
    /// <summary>
    /// 有効になった時のイベント.
    /// </summary>
    private void OnEnable()
    {
        // Every subscription here is undone in OnDisable. Otherwise the static events would keep
        // calling this instance after it is disabled.
        TalbetoController.asyncUpdateDisplayNameCallback += this.OnUpdateDisplayName;
        TalbetoController.asyncUpdateDisplayNameErrorCallback += this.OnUpdateDisplayNameError;
        TalbetoController.asyncFetchDisplayNameCallback += this.OnGotDisplayName;
        
        TalbetoController.asyncFetchIconCallback += this.OnGotPlayerIcon;

        TalbetoController.asyncFetchFriendsCallback += this.OnGotFriendList;
        
        // The bind-finished handlers stay subscribed for the whole time the scene is enabled.
        // OnBindedRelease swaps them for OnUnbindFinish during an unbind, and the cleanup swaps
        // them back.
        TalbetoController.asyncBindFacebookAccountCallback += this.OnBindFinishFB;
        TalbetoController.asyncBindTwitterAccountCallback += this.OnBindFinishTwitter;
        
        // The album and camera pickers report through the same pair of handlers.
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent += this.OnGetTexturePath;
        Prime31.EtceteraAndroidManager.photoChooserSucceededEvent += this.OnGetTexturePath;
        Prime31.EtceteraAndroidManager.albumChooserCancelledEvent += this.OnCancelGetTexture;
        Prime31.EtceteraAndroidManager.photoChooserCancelledEvent += this.OnCancelGetTexture;
    }
    
    /// <summary>
    /// 無効になった時のイベント.
    /// </summary>
    private void OnDisable()
    {
        TalbetoController.asyncUpdateDisplayNameCallback -= this.OnUpdateDisplayName;
        TalbetoController.asyncUpdateDisplayNameErrorCallback -= this.OnUpdateDisplayNameError;
        TalbetoController.asyncFetchDisplayNameCallback -= this.OnGotDisplayName;
        
        TalbetoController.asyncFetchIconCallback -= this.OnGotPlayerIcon;

        TalbetoController.asyncFetchFriendsCallback -= this.OnGotFriendList;
        
        TalbetoController.asyncBindFacebookAccountCallback -= this.OnBindFinishFB;
        TalbetoController.asyncBindTwitterAccountCallback -= this.OnBindFinishTwitter;
        
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent -= this.OnGetTexturePath;
        Prime31.EtceteraAndroidManager.photoChooserSucceededEvent -= this.OnGetTexturePath;
        Prime31.EtceteraAndroidManager.albumChooserCancelledEvent -= this.OnCancelGetTexture;
        Prime31.EtceteraAndroidManager.photoChooserCancelledEvent -= this.OnCancelGetTexture;
    }
    
    /// <summary>アプリケーションのポーズ処理.</summary>
    private void OnApplicationPause(bool paused)
    {
        // On resume, a bind or unbind that is still pending is abandoned. Its temporary handlers
        // are removed, the notice is closed, the layout is rebuilt from the real binding state,
        // and the mode returns to None so the buttons work again.
        if (paused == false && this.TalbetoProcessMode == TalbetoProcess.Binding)
        {
            this.CleanupBinding();
            CommonDialog.CloseForefront();
            this.UpdateDisplayState();
            this.TalbetoProcessMode = TalbetoProcess.None;
        }
    }

    /// <summary>
    /// シーンを開始する処理.
    /// </summary>
    public override void OpenScene()
    {
        // Binding may have changed while the scene was hidden, so the layout is rebuilt on every
        // open.
        this.UpdateDisplayState();
        TransactionManager.Hide();
    }
    
    /// <summary>
    /// シーンを閉じる処理.
    /// </summary>
    public override void CloseScene()
    {
    }
    
    /// <summary>
    /// 表示を更新する.
    /// </summary>
    private void UpdateDisplayState()
    {
        if (TalbetoController.hasBindedFacebook())
        {
            this.configPlayMode = ConfigMode.BindedFacebook;
        }
        else if (TalbetoController.hasBindedTwitter())
        {
            this.configPlayMode = ConfigMode.BindedTwitter;
        }
        else
        {
            this.configPlayMode = ConfigMode.Unbinded;
        }
        
        Debug.Log("FacebookBinded -> " + TalbetoController.hasBindedFacebook());
        Debug.Log("FacebookActive -> " + TalbetoController.isFacebookSessionActive());
        Debug.Log("TwitterBinded -> " + TalbetoController.hasBindedTwitter());
        Debug.Log("TwitterActive -> " + TalbetoController.isTwitterSessionActive());
        
        if(this.configPlayMode == ConfigMode.Unbinded)
        {
            // メモ：
            // バインドしていない場合、プレイヤー情報を画面中央寄せにして、コンフィク(アンバインド)部分を非表示にして、
            // バインドボタンを有効にする、
            this.PlayerInfo.SetActive(true);
            // Unbound players have the player info centred; bound players have it shifted right to
            // make room for the unbind section.
            this.PlayerInfo.transform.position = new Vector3(0f, 0f, 0);
            this.ConfigType2.SetActive(false);
            this.FaceBookButton.SetActive(true);
            this.TwitterButton.SetActive(true);
        }
        else
        {
            // メモ：
            // バインドしている場合、プレイヤー情報をの位置を戻し、コンフィグ(アンバインド)部分を表示、
            // バインドボタンを無効にする
            this.PlayerInfo.SetActive(true);
            this.PlayerInfo.transform.position = new Vector3(185f, 0f, 0f);
            this.ConfigType2.SetActive(true);
            this.FaceBookButton.SetActive(false);
            this.TwitterButton.SetActive(false);

            // Every UISprite under the unbind button gets the cancel sprite of the bound service.
            Component[] spList = this.UnbindButton.GetComponentsInChildren(typeof(UISprite));
            foreach (UISprite sp in spList) {
                sp.spriteName = (this.configPlayMode == ConfigMode.BindedFacebook) ? "ButtonFacebook_Cancel" : "ButtonTwitter_Cancel";
            }
        }
    }

    /// <summary>
    /// twitter認証が行われた際に実行される処理.
    /// </summary>
    private void OnChangeSNSBinding()
    {
        // 表示の更新.
        this.UpdateDisplayState();
    }
    
    /// <summary>
    /// 名前設定確定用.
    /// </summary>
    public void OnPlayerNameConfirm()
    {
        if (this.TalbetoProcessMode != TalbetoProcess.None)
        {
            return;
        }
        
        // Cleared again by OnUpdateDisplayName or OnUpdateDisplayNameError when the server
        // answers.
        this.TalbetoProcessMode = TalbetoProcess.UpdatingPlayerName;
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        
        // Sends the name that InputPlayerName already stored in the save data. The name is saved
        // locally at once, without waiting for the server's answer.
        TalbetoController.asyncUpdateDisplayName(DataManager.SaveData.UserName);
        DataManager.Save();
        
        UILabel label = NameLabel.GetComponent<UILabel>();
        label.text = DataManager.SaveData.UserName;
    }
    
    /// <summary>
    /// 名前入力用.
    /// </summary>
    public void InputPlayerName()
    {
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        
        UIInput input = NameInput.GetComponent<UIInput>();
        // Only updates the in-memory save data; DataManager.Save is called when the name is
        // confirmed.
        DataManager.SaveData.UserName = input.value;
    }

    /// <summary>
    /// 通信エラー用.
    /// </summary>
    private static void ShowCommunicationError()
    {
        CommonDialog.CreateNotice("エラーが発生しました。\n通信環境の良い場所で再度おためしください。", true);
    }

    /// <summary>
    /// リンク時のネットワーク疎通失敗時のアラート.
    /// </summary>
    private static void ShowNetworkFlightModeAlert()
    {
        CommonDialog.CreateNotice("エラーが発生しました。\n機内モードの設定をご確認の上、\n再度おためしください。", true);
    }

    /// <summary>
    /// バインド処理終了.
    /// </summary>
    private void CleanupBinding()
    {
        // Runs the stored undo at most once and then clears it. A later call, for example from a
        // resume after an error, does nothing.
        if (this.BindingCleanupFunc != null)
        {
            this.BindingCleanupFunc();
            this.BindingCleanupFunc = null;
        }
    }

    /// <summary>
    /// バインド実行.
    /// </summary>
    private void OnBinded(ConfigMode configMode)
    {
        if (this.TalbetoProcessMode != TalbetoProcess.None)
        {
            return;
        }
        
        // The mode is set before the service is checked. For Facebook no request is made and no
        // handlers are attached, so the mode stays Binding until a Facebook bind callback or a
        // resume clears it.
        this.TalbetoProcessMode = TalbetoProcess.Binding;
        
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        CommonDialog.CreateNotice("通信中");
        
        if (configMode == ConfigMode.BindedFacebook)
        {
            return;
        }

        TalbetoController.asyncBindTwitterAccount();
        // The undo removes the error handlers. The remove-then-add pair leaves OnBindFinishTwitter
        // subscribed exactly once, as OnEnable set it.
        BindingCleanupFunc = () =>
        {
            TalbetoController.asyncBindTwitterAccountCallback -= this.OnBindFinishTwitter;
            TalbetoController.asyncBindTwitterAccountCallback += this.OnBindFinishTwitter;
            TalbetoController.promptMessageCallback -= this.OnBindError;
            TalbetoController.alertMessageCallback -= this.OnBindAlert;
        };

        // Removing before adding keeps a single subscription even though OnEnable already added
        // this handler, so the finish logic never runs twice.
        TalbetoController.asyncBindTwitterAccountCallback -= this.OnBindFinishTwitter;
        TalbetoController.asyncBindTwitterAccountCallback += this.OnBindFinishTwitter;
        // Both error paths run CleanupBinding first, which takes these two handlers off again.
        TalbetoController.promptMessageCallback += this.OnBindError;
        TalbetoController.alertMessageCallback += this.OnBindAlert;
    }

    public void OnBindedFB()
    {
        // FB バインドの待ち受け処理を行わせなくするため、イベント登録を実行させないようにする
    }
    /// <summary>ツイッターの認証ボタンに登録されるコールバック.</summary>
    public void OnBindedTwitter()
    {
        this.OnBinded(ConfigMode.BindedTwitter);
    }

    private void OnBindFinishFB()
    {
        // Refreshes the friend list and user data after a successful bind, because both depend on
        // the linked account.
        this.CleanupBinding();
        CommonDialog.CloseForefront();
        this.WorkerMng.AddWorker(this.WorkerRefreshFriendList());
        this.WorkerMng.AddWorker(this.WorkerRefreshUserData());
        this.UpdateDisplayState();
        this.TalbetoProcessMode = TalbetoProcess.None;
    }

    /// <summary>バインド終了時の処理.</summary>
    private void OnBindFinishTwitter()
    {
        this.CleanupBinding();
        CommonDialog.CloseForefront();
        this.WorkerMng.AddWorker(this.WorkerRefreshFriendList());
        this.WorkerMng.AddWorker(this.WorkerRefreshUserData());
        this.UpdateDisplayState();
        this.TalbetoProcessMode = TalbetoProcess.None;
    }
    
    /// <summary>
    /// Reached through promptMessageCallback; the message text is not shown, only the generic
    /// communication error.
    /// </summary>
    private void OnBindError(string message)
    {
        this.CleanupBinding();
        CommonDialog.CloseForefront();
        ShowCommunicationError();
        this.TalbetoProcessMode = TalbetoProcess.None;
    }
    
    private void OnBindAlert(string message)
    {
        this.CleanupBinding();
        CommonDialog.CloseForefront();
        
        // Alerts whose text contains the flight-mode marker get their own notice; any other alert
        // shows the generic error.
        if (message.Contains("ALERT/NetworkFlightMode"))
        {
            ShowNetworkFlightModeAlert();
        }
        else
        {
            ShowCommunicationError();
        }
        
        this.TalbetoProcessMode = TalbetoProcess.None;
    }
    
    /// <summary>バインド解除ボタンに登録されるコールバック.</summary>
    public void OnBindedRelease()
    {
        if (this.TalbetoProcessMode != TalbetoProcess.None)
        {
            return;
        }
        
        this.TalbetoProcessMode = TalbetoProcess.Binding;
        
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        CommonDialog.CreateNotice("通信中");
        
        // メモ：
        // バインドする場合は通常処理で登録を行い、アンバインドの場合はボタンの内容から判定する
        if(this.configPlayMode == ConfigMode.BindedFacebook)
        {
            TalbetoController.asyncUnbindFacebookAccount();
            BindingCleanupFunc = () =>
            {
                TalbetoController.asyncBindFacebookAccountCallback -= this.OnUnbindFinish;
                TalbetoController.asyncBindFacebookAccountCallback += this.OnBindFinishFB;
                TalbetoController.promptMessageCallback -= this.OnBindError;
                TalbetoController.alertMessageCallback -= this.OnBindAlert;
            };

            // During an unbind the service's bind callback is pointed at OnUnbindFinish instead of
            // the bind handler, and the undo restores the bind handler. This means the unbind
            // result is expected on the bind callback.
            TalbetoController.asyncBindFacebookAccountCallback -= this.OnBindFinishFB;
            TalbetoController.asyncBindFacebookAccountCallback += this.OnUnbindFinish;
            TalbetoController.promptMessageCallback += this.OnBindError;
            TalbetoController.alertMessageCallback += this.OnBindAlert;
        }
        else
        {
            TalbetoController.asyncUnbindTwitterAccount();
            BindingCleanupFunc = () =>
            {
                TalbetoController.asyncBindTwitterAccountCallback -= this.OnUnbindFinish;
                TalbetoController.asyncBindTwitterAccountCallback += this.OnBindFinishTwitter;
                TalbetoController.promptMessageCallback -= this.OnBindError;
                TalbetoController.alertMessageCallback -= this.OnBindAlert;
            };

            TalbetoController.asyncBindTwitterAccountCallback -= this.OnBindFinishTwitter;
            TalbetoController.asyncBindTwitterAccountCallback += this.OnUnbindFinish;
            TalbetoController.promptMessageCallback += this.OnBindError;
            TalbetoController.alertMessageCallback += this.OnBindAlert;
        }
    }

    /// <summary>バインド解除終了時の処理.</summary>
    private void OnUnbindFinish()
    {
        // Unlike a bind, an unbind does not refresh the friend list or user data. It only redraws
        // the layout, which now shows the unbound state.
        this.CleanupBinding();
        CommonDialog.CloseForefront();
        
        // メモ：　
        // アンバインド後にコンフィグ表示を更新することで未バインド表示になるようにする。
        this.UpdateDisplayState();
        this.TalbetoProcessMode = TalbetoProcess.None;
    }

    /// <summary>再取得ボタンに登録されるコールバック.</summary>
    public void OnFriendUpdate()
    {
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        
        // The sound still plays, but no new fetch starts while one is in progress.
        if (this.IsUpdating == false)
        {
            this.IsUpdating = true;
            TalbetoController.asyncFetchFriends();
        }
    }

    /// <summary>フレンドリスト更新.</summary>
    private void OnGotFriendList()
    {
        // Drawing happens in a worker because the list is only built after login is confirmed.
        this.WorkerMng.AddWorker(this.WorkerRefreshFriendList());
    }
    
    public void OnThumbnailClick()
    {
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        
        this.PickerDialog.SetActive(true);
    }
    
    public void OnTakePicture()
    {
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        // The chosen photo comes back later through photoChooserSucceededEvent into
        // OnGetTexturePath.
        Prime31.EtceteraAndroid.promptToTakePhoto("camera");
        this.PickerDialog.SetActive(false);
    }
    
    public void OnFromLibrary()
    {
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        Prime31.EtceteraAndroid.promptForPictureFromAlbum("roll");
        this.PickerDialog.SetActive(false);
    }
    
    public void OnPickerClose()
    {
        AudioManager.SeOut(SeDataIndex.SE_CANCEL);
        this.PickerDialog.SetActive(false);
    }
    
    /// <summary>サムネール画像更新.</summary>
    public void OnThumbnailUpdate()
    {
        AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        
        UITexture tex = this.ThumbnailTex.GetComponent<UITexture>();
        // Shows whichever texture Thumbnail currently holds.
        tex.mainTexture = this.Thumbnail;
    }

    /// <summary>PlayerName更新.</summary>
    public void OnUpdateDisplayName()
    {
        string message = "名前が変更されました";
        // Both the OK button and the dialog's close button clear IsDialogOpen; only OK also closes
        // the front dialog.
        CommonDialog dialog = CommonDialog.CreateConfirm("ＯＫ", message, () =>
        {
            this.OnCloseDialog();
            CommonDialog.CloseForefront();
        });
        
        dialog.OnCloseClick = this.OnCloseDialog;
        this.IsDialogOpen = true;
        // The mode is cleared as soon as the server confirms, not when the dialog is dismissed.
        this.TalbetoProcessMode = TalbetoProcess.None;
    }

    /// <summary>PlayerName更新失敗.</summary>
    private void OnUpdateDisplayNameError()
    {
        this.TalbetoProcessMode = TalbetoProcess.None;
    }
    
    private void OnGotDisplayName(string name)
    {
        // The server's name overwrites the local one in memory and on the label, but is not saved
        // to disk here.
        DataManager.SaveData.UserName = name;
        
        UILabel label = NameLabel.GetComponent<UILabel>();
        label.text = DataManager.SaveData.UserName;
    }
    
    /// <summary>プレイヤーのアイコン表示更新.</summary>
    private void OnGotPlayerIcon(string talbetoId)
    {
        // The icon callback fires for any fetched id, so only the player's own icon is applied
        // here.
        if(TalbetoController.getMyTalbetoId() != talbetoId)
        {
            return;
        }
        
        this.Thumbnail = TalbetoController.getIconTexture(talbetoId);
        this.ThumbnailTex.GetComponent<UITexture>().mainTexture = this.Thumbnail;
    }

    /// <summary>プレイヤーのアイコン表示更新.</summary>
    private IEnumerator WorkerGetPlayerIcon()
    {
        // メモ：
        // 前処理でログインを完了しているはず.
        while(!TalbetoController.isLoggedinMember())
        {
            // Polls once per frame until login completes.
            yield return null;
        }
        
        // メモ：
        // プレイヤーのアイコンが読み込まれていない場合は読み込みを行う.
        string myId = TalbetoController.getMyTalbetoId();
        if(!TalbetoController.checkIcon(myId))
        {
            // A fetch is started only if no icon is cached yet; the loop below then polls until
            // checkIcon reports it.
            TalbetoController.asyncFetchIcon(myId);
        }
        
        // メモ：
        // 読み込みに成功したら、画像を表示する.
        while(!TalbetoController.checkIcon(myId))
        {
            yield return null;
        }

        this.Thumbnail = TalbetoController.getIconTexture(myId);
        this.ThumbnailTex.GetComponent<UITexture>().mainTexture = this.Thumbnail;
        yield break;
    }
    
    /// <summary>フレンド一覧更新.</summary>
    private IEnumerator WorkerRefreshFriendList()
    {
        // メモ：
        // ログインして、プレイヤーのIDが取得できることを確認する.
        while (!TalbetoController.isLoggedinMember())
        {
            yield return null;
        }
        
        // メモ：
        // アンバインドの場合は描画を行わない.
        if (this.configPlayMode != ConfigMode.Unbinded)
        {
            // メモ：
            // リストをクリアする.
            foreach (FriendListItem item in this.ListItems)
            {
                // Old items are destroyed at once so the rebuilt list starts from an empty parent.
                GameObject.DestroyImmediate(item.gameObject);
            }
            this.ListItems.Clear();

            // メモ：
            // リストの更新.
            ArrayList data = TalbetoController.getFriendsList();
            for (int i = 0; i < data.Count; i++)
            {
                Binding.cFriend friend = (Binding.cFriend) data[i];
                // The player's own entry is skipped.
                if(TalbetoController.checkTalbetoIdIsMine(friend.talbetoId) == false)
                {
                    GameObject item = Helper.InstantiateWithParent("Prefabs/FriendBattle/FriendListItem", this.FriendListRoot, true);
                    FriendListItem listItem = item.GetComponent<FriendListItem>();
                    // Items are stacked 68 units apart using the count of items kept so far, not
                    // i, so a skipped entry leaves no gap. For example, the third kept item sits
                    // at y = -136.
                    Helper.SetPosY(item, this.ListItems.Count * (-68.0f));
                    listItem.InitWithData(friend);
                
                    this.ListItems.Add(listItem);
                }
            }
        }

        // Cleared even when unbound, so a later refresh can start.
        this.IsUpdating = false;
        yield break;
    }

    /// <summary>ユーザーデータ更新.</summary>
    private IEnumerator WorkerRefreshUserData()
    {
        // メモ：
        // ログインして、プレイヤーのIDが取得できることを確認する.
        while (!TalbetoController.isLoggedinMember())
        {
            yield return null;
        }

        // Results arrive through OnGotDisplayName and OnGotPlayerIcon; the icon is fetched even if
        // one is already cached.
        TalbetoController.asyncFetchDisplayName(TalbetoController.getMyTalbetoId());
        TalbetoController.asyncFetchIconForcibly(TalbetoController.getMyTalbetoId());
        
        yield break;
    }
    
    /// <summary>ダイアログを閉じる処理.</summary>
    private void OnCloseDialog()
    {
        this.IsDialogOpen = false;
    }
    
    private void OnGetTexturePath(string path)
    {
        // A null or empty path means the picker gave no file, so a failure dialog is shown
        // instead.
        if (path == null || path.Equals(string.Empty))
        {
            CommonDialog.CreateConfirm("ＯＫ", "画像の取得に失敗しました。", null);
            return;
        }
        
        this.SetThumbnail(Prime31.EtceteraAndroid.textureFromFileAtPath(path));
    }
    
    private void OnCancelGetTexture()
    {
    }
    
    private void SetThumbnail(Texture2D tex)
    {
        if(tex == null)
        {
            return;
        }
        
        // The shaped texture may be a new one or the same one. The source is destroyed only when a
        // new texture was produced, so the texture on display is never destroyed.
        this.Thumbnail = AppManager.ShapeIconTexture(tex);
        if (this.Thumbnail != tex)
        {
            Destroy(tex);
        }
        this.ThumbnailTex.GetComponent<UITexture>().mainTexture = this.Thumbnail;
        
        // The new icon is encoded as PNG and uploaded to the server.
        TalbetoController.asyncUpdateIcon(this.Thumbnail.EncodeToPNG());
    }

    /// <summary>ダミーデータ生成.</summary>
    private ArrayList CreateDummyFriends()
    {
        // Builds ten cFriend entries named Dummy0 to Dummy9 with empty ids, in the same ArrayList
        // shape that getFriendsList returns.
        ArrayList list = new ArrayList();
		for (int i = 0; i < 10; i++)
        {
            Binding.cFriend item;
            item = new Binding.cFriend();
            item.name = "Dummy" + i;
            item.talbetoId = string.Empty;
            
		    list.Add(item);
		}
		return list;
    }
}
