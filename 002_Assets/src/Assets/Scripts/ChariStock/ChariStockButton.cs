/*
 * Shows the player's life count as two digit sprites, a countdown label and a notice badge, and
 * opens a dialog when tapped. Update polls LifeManager and PresentManager every frame, so the
 * display always follows those managers. When both presents and requests are pending, the badge
 * alternates between two sprites: UpdateNotifyState starts WaitTween, each tween end reaches
 * OnNotifyTweenFinished_FromNGUI, which swaps the sprite and plays the tween in reverse, then
 * waits 1.5 seconds and plays it forward again. The static members all go through Instance, so
 * Awake must have cached the child components first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class ChariStockButton : SingletonMonoBehaviour<ChariStockButton>
{
    /// <summary>
    /// UpdateStockSprite fills {0} with a single digit from 0 to 9.
    /// </summary>
    private const string NumberSpriteNameFormat = "LifeNum{0}";

    /// <summary>
    /// OnNotifyTweenFinished_FromNGUI compares the current sprite name with LifeNotifySpriteName to
    /// pick the other one, so these two names must differ.
    /// </summary>
    private const string LifeNotifySpriteName = "LifeNoticeChari";
    private const string RequestNotifySpriteName = "LifeNoticeOnegai";

    // 表示位置
    private const float MenuPosY = -36f;
    /// <summary>
    /// SetDiff adds its offset to this base, so SetDiff(0) places the button at y 36.
    /// </summary>
    private const float GameStartPosY = 36f;



    /* シーン描画オブジェ等 */

    // チャリ回復演出ひな形
    [SerializeField]
    GameObject StockUpAnimation;
    /// <summary>
    /// StartPlusAnim and StartMinusAnim clone these prefabs under BaseSprite and subscribe to the
    /// ChariStockAnimator found on the clone, so each prefab must carry that component.
    /// </summary>
    [SerializeField]
    GameObject StockDownAnimation;

    // 表示中ダイアログ
    GameObject _showingDialog = null;

    BoxCollider _hitCollider = null;
    /// <summary>
    /// Set once the alternating badge cycle has been started, so later frames with both notices
    /// pending don't start another WaitTween.
    /// </summary>
    bool _isTweening = false;
    /// <summary>
    /// Tells OnNotifyTweenFinished_FromNGUI whether the tween that just ended was the reverse pass.
    /// </summary>
    bool _isReverseTweening = false;




    /* GUI DATA */

    UISprite BaseSprite { get; set; }
    UISprite NotifySprite { get; set; }
    UISprite Digit1Sprite { get; set; }
    UISprite Digit2Sprite { get; set; }
    UISprite PlusBadgeSprite { get; set; }
    UISprite DisableIconSprite { get; set; }

    UILabel StateLabel { get; set; }

    /// <summary>
    /// NotifyTweener is driven forward and backward by the badge cycle, the two disable tweeners
    /// animate the prohibition icon, and BasePosTweener slides the whole button for SlideIn and
    /// SlideOut.
    /// </summary>
    TweenAlpha NotifyTweener { get; set; }
    TweenAlpha DisableAlphaTweener { get; set; }
    TweenScale DisableScaleTweener { get; set; }
    TweenPosition BasePosTweener { get; set; }

    // チャリ回復演出機構のアニメーション
    Animation StockPlusAnimation { get; set; }




    /* LOCAL VALUE */

    // 表示チャリ数
    int DisplayLife { get; set; }

    // プレゼントを受け取れるか
    bool RecieveLife { get; set; }

    // なかまリクエストを受信可能かどうか
    bool RecieveRequest { get; set; }

    // ボタンが有効か
    bool IsButtonEnable { get; set; }

    // ボタンの有効・無効
    public static bool IsEnable { get; set; }

    /// <summary>
    /// 表示中のダイアログ
    /// </summary>
    public static GameObject ShowingDialog 
    {
        get
        {
            return Instance._showingDialog;
        }
        set
        {
            // NOTE: ダイアログはNGUIのコールバック経由で表示されるため頻繁に参照が切れる。
            // それゆえ、ダイアログを変数で保持した場合は表示が自動で解除されないため
            // 直接破棄(Destroy)された場合は呼び出し側での対応が必要になる。
            Instance._showingDialog = value;
        }
    }

    /// <summary>
    /// 当たり判定コライダ
    /// </summary>
    public static BoxCollider HitCollider
    {
        get { return Instance._hitCollider; }
        private set { Instance._hitCollider = value; }
    }





    // ----- public Methods -----

    /// メニューとゲーム中でレイヤーの変更を行う
    public static void ChangeMode(bool isGameScene)
    {
        // In the game scene only the layer changes; elsewhere the slide tween is also rewound and
        // the button is put back at its local origin.
        if (isGameScene)
        {
            // 最前面表示
            Helper.ChangeLayerRecursively(Instance.gameObject, (int)GameConstant.ButtonLayer.GameFront);
        }
        else
        {
            // ゲーム中以外はデフォルト
            Helper.ChangeLayerRecursively(Instance.gameObject, (int)GameConstant.ButtonLayer.Default);

            // UI表示を戻す
            Instance.BasePosTweener.Reset();
            // Zeroing the factor and disabling the tween stop it from writing a slid position back
            // over the (0, 0) set next.
            Instance.BasePosTweener.tweenFactor = 0;
            Instance.BasePosTweener.enabled = false;
            Helper.SetPos( Instance.BasePosTweener.gameObject, 0, 0 );
        }
    }

    // ボタンの回復機能を有効にする
    public static void SetButtonEnable( bool enable )
    {
        Instance.IsButtonEnable = enable;
        // The plus badge shows exactly while taps open dialogs instead of the prohibition icon.
        Instance.PlusBadgeSprite.gameObject.SetActive( enable );
    }

    // チャリボタンの表示位置相対調整
    public static void SetDiff(float y)
    {
        // For example, SetDiff(-10) puts BaseSprite at y 26.
        Helper.SetPosY(Instance.BaseSprite.gameObject, GameStartPosY + y);
    }

    // アクティブ・非アクティブの切替え
    public static void SetActive( bool value )
    {
        Instance.gameObject.SetActive( value );
    }

    // チャリ上昇演出の表示
    public static void StartPlusAnim(System.Action lifeUpdateCallback, System.Action finishCallback)
    {
        // アニメーション機構を生成
        GameObject animator = Helper.InstantiateWithParent(Instance.StockUpAnimation, Instance.BaseSprite.gameObject, true);
        ChariStockAnimator component = animator.GetComponent<ChariStockAnimator>();

        // アニメーション終了時のイベントを登録
        component.OnStockUpdate += delegate() {
            if (lifeUpdateCallback != null)
            {
                lifeUpdateCallback();
            }

            // 増えるアニメーション発動
            Instance.StockPlusAnimation.Stop();
            Instance.StockPlusAnimation.Play();
        };

        component.OnAnimationFinished += delegate() {
            if (finishCallback != null)
            {
                finishCallback();
            }
        };
    }

    // チャリ下降演出の表示
    public static void StartMinusAnim(System.Action lifeUpdateCallback, System.Action finishCallback)
    {
        // アニメーション機構を生成
        GameObject animator = Helper.InstantiateWithParent(Instance.StockDownAnimation, Instance.BaseSprite.gameObject, true);
        // Works like StartPlusAnim but plays no bump animation on BaseSprite.
        ChariStockAnimator component = animator.GetComponent<ChariStockAnimator>();

        // アニメーション終了時のイベントを登録
        component.OnStockUpdate += delegate() {
            if (lifeUpdateCallback != null)
            {
                lifeUpdateCallback();
            }
        };

        component.OnAnimationFinished += delegate() {
            if (finishCallback != null)
            {
                finishCallback();
            }
        };
    }
	
    // UIを表示する
    public static void SlideIn()
    {
        // Reversing moves the button back toward the tween's start position; SlideOut plays toward
        // its end position.
        Instance.BasePosTweener.PlayReverse();
    }

    // UIを移動させる
    public static void SlideOut()
    {
        Instance.BasePosTweener.PlayForward();
    }

	// ----- UNITY METHODS -----

	/// ゲーム開始
	private void Awake () 
	{
        // Children are looked up once by name here and used directly elsewhere, so renaming a
        // child in the prefab breaks the button.
        if (CheckInstance())
        {
            // 各コンポーネント取得
            BaseSprite = Helper.FindChildComponent<UISprite>(gameObject, "ChariButtonBaseSprite");
            NotifySprite = Helper.FindChildComponent<UISprite>(gameObject, "ChariButtonNotifySprite");
            Digit1Sprite = Helper.FindChildComponent<UISprite>(gameObject, "ChariButtonDigit01Sprite");
            Digit2Sprite = Helper.FindChildComponent<UISprite>(gameObject, "ChariButtonDigit02Sprite");
            PlusBadgeSprite = Helper.FindChildComponent<UISprite>(gameObject, "ChariButtonPlusSprite");
            DisableIconSprite = Helper.FindChildComponent<UISprite>(gameObject, "ChariButtonDisableIconSprite");

            BasePosTweener = Helper.FindChildComponent<TweenPosition>(gameObject, "ChariButtonPositionBase");

            StateLabel = Helper.FindChildComponent<UILabel>(gameObject, "ChariButtonLabel");

            NotifyTweener = NotifySprite.GetComponent<TweenAlpha>();
            DisableAlphaTweener = DisableIconSprite.GetComponent<TweenAlpha>();
            DisableScaleTweener = DisableIconSprite.GetComponent<TweenScale>();

            HitCollider = BaseSprite.GetComponent<BoxCollider>();

            StockPlusAnimation = BaseSprite.GetComponent<Animation>();

            // Both flags start true, so taps work until SetButtonEnable(false) or IsEnable is
            // cleared.
            IsButtonEnable = true;
            IsEnable = true;
        }
	}

    // 毎フレーム処理実行前に呼ばれる
    private void Start()
    {
        // Sets the badge once before the first Update.
        UpdateNotifyState();
    }
	
	/// 毎フレーム実行
	private void Update()
	{
		StateLabel.text = LifeManager.GetLifeIncrementalRestTimeString();

		UpdateNotifyState();
		UpdateStockSprite();
	}

	// 通知表示更新
	private void UpdateNotifyState()
	{
		// Both pending starts the alternating cycle; one pending shows its fixed sprite; none
		// hides the badge. Once a cycle has been started, the single and none branches rewind
		// NotifyTweener so the fixed sprite is not left faded.
		RecieveLife = PresentManager.hasLife();
		RecieveRequest = PresentManager.hasRequest();

		if ( RecieveRequest && RecieveLife )
		{
			NotifySprite.gameObject.SetActive( true );

			if (!_isTweening)
			{
				// スケールアニメ中ではないのであれば通知の切り替えを開始
				_isTweening = true;
				StartCoroutine(WaitTween());
			}
		}
		else if ( RecieveRequest )
		{
			NotifySprite.gameObject.SetActive( true );
			NotifySprite.spriteName = RequestNotifySpriteName;

			if (_isTweening)
			{
				NotifyTweener.Reset();
			}
		}
		else if ( RecieveLife )
		{
			NotifySprite.gameObject.SetActive( true );
			NotifySprite.spriteName = LifeNotifySpriteName;

			if (_isTweening)
			{
				NotifyTweener.Reset();
			}
		}
		else
		{
			NotifySprite.gameObject.SetActive( false );

			if (_isTweening)
			{
				NotifyTweener.Reset();
			}
		}
	}

	// チャリ表示更新
	private void UpdateStockSprite()
	{
		// A life count above LifeMax shows as LifeMax.
		int displayedLife = LifeManager.Life();

        if (displayedLife > LifeManager.LifeMax())
        {
            displayedLife = LifeManager.LifeMax();
        }

		// Example: 27 gives digits 7 and 2; 7 gives 7 and 0, so the tens sprite is hidden; 135 (if
		// allowed by LifeMax) shows as 35 because only two digits exist.
		int life1 = displayedLife % 10;
		int life2 = ( displayedLife % 100 ) / 10;

		// 各数字更新
		Digit1Sprite.spriteName = string.Format(NumberSpriteNameFormat, life1);
		Digit2Sprite.spriteName = string.Format(NumberSpriteNameFormat, life2);

		// 10の位が0では非表示
		Digit2Sprite.gameObject.SetActive( life2 != 0 );

		DisplayLife = displayedLife;
	}

	/// タップ時の処理 
	private void OpenDialog()
	{
        // Without a Facebook or Twitter binding only the announce dialog opens; with one, pending
        // requests take priority over pending lives, and with neither pending the present dialog
        // opens.
        if (TalbetoController.hasBindedFacebook() || TalbetoController.hasBindedTwitter())
        {
            if (RecieveRequest)
            {
                // The copy is taken before recieveRequestList runs, so the dialog keeps the
                // entries as they were whatever that call does to the manager's list.
                ArrayList requestList = new ArrayList(PresentManager.getRequestList());
                PresentManager.recieveRequestList();

                GameObject friendRecieveDialog = Helper.InstantiateWithParent("Prefabs/Dialogs/RequestRecieveDialog", AppManager.CurrentSceneObject, true);
                friendRecieveDialog.GetComponent<RecieveDialog>().Initialize( requestList );
            }
            else if (RecieveLife)
            {
                ArrayList lives = new ArrayList(PresentManager.getLifeList());
                PresentManager.recieveLifeList();

                // The life added equals the number of received entries, e.g. three gifts give
                // AddLife(3), and it is applied when the animator raises OnStockUpdate rather than
                // now.
                StartPlusAnim( () => LifeManager.AddLife( lives.Count ), null );

                GameObject friendRecieveDialog = Helper.InstantiateWithParent("Prefabs/Dialogs/LifeRecieveDialog", AppManager.CurrentSceneObject, true);
                friendRecieveDialog.GetComponent<RecieveDialog>().Initialize( lives );
            }
            else
            {
                Helper.InstantiateWithParent("Prefabs/Dialogs/FriendPresentDialog", AppManager.CurrentSceneObject, true);
            }
        }
        else
        {
            Helper.InstantiateWithParent("Prefabs/Dialogs/ChariAnnounceDialog", AppManager.CurrentSceneObject, true);
        }
	}

	// 禁止アイコンの表示
	private void ShowDisableIcon()
	{
		// Being active doubles as the "animating" flag; OnDisableIconTweenFinished_FromNGUI hides
		// the icon only after the reverse pass, so taps in between are ignored.
		if (DisableIconSprite.gameObject.activeInHierarchy)
		{
			// アニメ中のため処理しない
			return;
		}

		DisableIconSprite.gameObject.SetActive(true);
		DisableAlphaTweener.PlayForward();
		DisableScaleTweener.PlayForward();
        StartCoroutine(DisableIconAnim());
	}

    // 禁止マーク表示中
    IEnumerator DisableIconAnim()
    {
        yield return 0;
    }







    // ----- FROM NGUI -----

    public void OnClick_FromNGUI()
    {
        // Checks run in order: the global switch, any open dialog, then this button's own enable
        // flag, which chooses between opening a dialog and showing the prohibition icon.
        if (!IsEnable) return;

        // ダイアログが表示中であれば処理しない
        if (AppManager.IsShowingDialog())
        {
            return;
        }

        if (IsButtonEnable)
        {
            AudioManager.SeOut( SeDataIndex.SE_KETTEI );
            OpenDialog();
        }
        else
        {
            AudioManager.SeOut( SeDataIndex.SE_ERROR );
            ShowDisableIcon();
        }
    }
	
	// テンションアニメ終了
	public void OnNotifyTweenFinished_FromNGUI()
	{
		// A reverse pass ending means the badge is back at its start: wait 1.5 seconds and play
		// forward. A forward pass ending swaps the sprite and plays the tween back after two
		// frames.
		if (_isReverseTweening)
		{
			// 1.5秒間隔でTweenアニメ開始
			StartCoroutine(WaitTween());
			_isReverseTweening = false;
		}
		else
		{
			// プレゼントとなかまリクエストの表示を切り替え
			if (NotifySprite.spriteName == LifeNotifySpriteName)
			{
				NotifySprite.spriteName = RequestNotifySpriteName;
			}
			else
			{
				NotifySprite.spriteName = LifeNotifySpriteName;
			}
			
			// 表示を戻すべくTweenを逆再生
			StartCoroutine(WaitTweenReversely());
			_isReverseTweening = true;
		}
	}
	
	// 禁止アイコンのアニメ終了
	public void OnDisableIconTweenFinished_FromNGUI()
	{
		// Direction still Forward means the forward pass just ended: hold the icon for one second,
		// then fade it out. After the reverse pass the icon is hidden and the scale tween rewound
		// so the next tap starts from scale zero.
		if (DisableAlphaTweener.direction == AnimationOrTween.Direction.Forward)
		{
			// 1.0秒待ったのち、Tweenアニメを逆再生
			StartCoroutine(Helper.WaitAndAction(1.0f, () =>
				{
					DisableAlphaTweener.PlayReverse();
				}));
		}
		else
		{
			DisableIconSprite.gameObject.SetActive(false);
			
			// 次回アニメのため初期化
			DisableScaleTweener.Reset();
			DisableScaleTweener.tweenFactor = 0f;
		}
	}
	
	/// アニメーション間隔を1.5秒空ける（再生）
	IEnumerator WaitTween()
	{
		yield return new WaitForSeconds( 1.5f );
		NotifyTweener.PlayForward();
	}
	
	/// アニメーション間隔を2フレーム空ける（逆再生）
	IEnumerator WaitTweenReversely()
	{
		yield return 0;
		yield return 0;
		NotifyTweener.PlayReverse();
	}








	/// ダミーの友人リストを作る
	private ArrayList CreateDummyFriends()
	{
		// Builds ten placeholder friends named Dummy0 to Dummy9 with empty ids.
		ArrayList list = new ArrayList();
		for ( int i = 0; i < 10; i++ )
		{
			Binding.cFriend friend = new Binding.cFriend();
			friend.name = "Dummy" + i;
			friend.talbetoId = string.Empty;
			list.Add( friend );
		}
		return list;
	}

	/// ダミープレゼントリストを作る
	private ArrayList CreateDummyPreasents()
	{
		// Builds ten placeholder presents in the "TalbetoLife" category with empty ids and
		// contents, senders named Dummy0 to Dummy9.
		ArrayList list = new ArrayList();
		for ( int i = 0; i < 10; i++ )
		{
			Binding.cPresent present = new Binding.cPresent();
			present.presentId = string.Empty;
			present.sentFrom.name = "Dummy" + i;
			present.sentFrom.talbetoId = string.Empty;
			present.sentAt = string.Empty;
			present.content = string.Empty;
			present.category = "TalbetoLife";
			list.Add( present );
		}
		return list;
	}


}
