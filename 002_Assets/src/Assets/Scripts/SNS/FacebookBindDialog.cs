/*
 * Links a Twitter account through TalbetoController and closes itself with a reverse scale tween.
 * A tap on the Twitter button shows a communication notice, starts the asynchronous bind and
 * subscribes three callbacks; whichever of finish, error or alert fires first unsubscribes all
 * three, closes the front-most CommonDialog and closes this dialog. Resuming the app while a bind
 * is pending is handled the same way, with no message. Close sets CloseTrigger and reverses
 * Tweener, and OnTweenFinish_FromNGUI then runs NextAction and destroys the object, clearing
 * ChariStockButton.ShowingDialog if it still points here.
 */
using UnityEngine;



public class FacebookBindDialog : MonoBehaviour
{
    [SerializeField]
    UILabel MessageLabel;

    [SerializeField]
    TweenScale Tweener;

	/// <summary>
	/// Assigned only once a bind starts, so the handlers that call it must not run before
	/// OnBindTwitterClick_FromNGUI.
	/// </summary>
	private CallbackReleaseHandler callbackReleaseHandler;


    bool CloseTrigger { get; set; }
    ActionHandler NextAction { get; set; }
	/// <summary>
	/// Blocks repeated taps while a bind is running and tells OnApplicationPause a bind is pending.
	/// </summary>
	bool BindingProcess { get; set; }


	private delegate void CallbackReleaseHandler( System.Action onFinish, System.Action<string> onError, System.Action<string> onAlert );
    private delegate void ActionHandler();







    // -------- UNITY METHODS --------

    void Awake()
    {
        // Registered so ChariStockButton.ShowingDialog points to this dialog until
        // OnTweenFinish_FromNGUI clears it.
        ChariStockButton.ShowingDialog = gameObject;
    }

	// Use this for initialization
	void Start()
	{
		BindingProcess = false;
	
		// In the main game scene the dialog is moved to the front layer so it draws over the game.
		if ( AppManager.CurrentSceneName == SceneName.MainGame.ToString() )
		{
			Helper.ChangeLayerRecursively( gameObject, (int)GameConstant.ButtonLayer.GameFront );
		}
	}
	
	// Update is called once per frame
	void Update()
	{

	}

    void Close()
    {
        CloseTrigger = true;
        Tweener.PlayReverse();  // 終了処理はTweenCallback
    }

    public void OnCloseClick_FromNGUI()
    {
        AudioManager.SeOut( SeDataIndex.SE_CANCEL );
        Close();
    }

    public void OnBindFBClick_FromNGUI()
    {
    }

    public void OnBindTwitterClick_FromNGUI()
    {
		if ( BindingProcess )
		{
			return;
		}
		BindingProcess = true;

		AudioManager.SeOut( SeDataIndex.SE_KETTEI );

		CommonDialog dialog = CommonDialog.CreateNotice( "通信中", false );
		if ( AppManager.CurrentSceneName == SceneName.MainGame.ToString() )
		{
			Helper.ChangeLayerRecursively( dialog.gameObject, (int)GameConstant.ButtonLayer.GameFront );
		}

		// Twitter
        TalbetoController.asyncBindTwitterAccount();
        // The release handler removes the same method groups, and -= removes a matching delegate,
        // so each subscription is undone exactly once per bind.
        TalbetoController.asyncBindTwitterAccountCallback += OnBindFinish;
        TalbetoController.promptMessageCallback += OnBindError;
        TalbetoController.alertMessageCallback += OnBindAlert;

        


        callbackReleaseHandler = ( onFinish, onError, onAlert ) =>
        {
            TalbetoController.asyncBindTwitterAccountCallback -= onFinish;
            TalbetoController.promptMessageCallback -= onError;
            TalbetoController.alertMessageCallback -= onAlert;
        };
    }





    private void OnBindFinish()
    {
		// NextAction runs only when the close tween ends, so the present dialog opens after this
		// one has shrunk.
		NextAction = () =>
		{
			Helper.InstantiateWithParent( "Prefabs/Dialogs/FriendPresentDialog", AppManager.CurrentSceneObject, true );
		};

        // ブリッジのハンドラを解除
		callbackReleaseHandler( OnBindFinish, OnBindError, OnBindAlert );
		
		// 通信ダイアログの解除
		CommonDialog.CloseForefront();

		// Notifies scripts on the current scene object through Unity's SendMessage that the
		// binding changed.
		AppManager.CurrentSceneObject.SendMessage( "OnChangeSNSBinding" );

		BindingProcess = false;

		Close();
    }
    
    private void OnBindError( string message )
    {
        // ブリッジのハンドラを解除
        callbackReleaseHandler( OnBindFinish, OnBindError, OnBindAlert );

		// 通信ダイアログの解除
		CommonDialog.CloseForefront();



		CommonDialog errorDialog = CommonDialog.CreateNotice( "エラーが発生しました。\n通信環境の良い場所で再度おためしください。", true );
		if ( AppManager.CurrentSceneName == SceneName.MainGame.ToString() )
		{
			Helper.ChangeLayerRecursively( errorDialog.gameObject, (int)GameConstant.ButtonLayer.GameFront );
		}
		
		BindingProcess = false;
		
		Close();
    }
    
    private void OnBindAlert( string message )
    {
        // ブリッジのハンドラを解除
        callbackReleaseHandler( OnBindFinish, OnBindError, OnBindAlert );

		// 通信ダイアログの解除
		CommonDialog.CloseForefront();

		CommonDialog errorDialog;
		// Alerts that contain the flight-mode marker get their own notice; any other alert gets
		// the generic retry notice.
		if ( message.Contains( "ALERT/NetworkFlightMode" ) )
		{
			errorDialog = CommonDialog.CreateNotice( "エラーが発生しました。\n機内モードの設定をご確認の上、\n再度おためしください。", true );
		}
		else
		{
			errorDialog = CommonDialog.CreateNotice( "エラーが発生しました。\n通信環境の良い場所で再度おためしください。", true );
		}
		if ( AppManager.CurrentSceneName == SceneName.MainGame.ToString() )
		{
			Helper.ChangeLayerRecursively( errorDialog.gameObject, (int)GameConstant.ButtonLayer.GameFront );
		}
		
		BindingProcess = false;
		
		Close();
    }


	private void OnApplicationPause( bool paused )
	{
		// When the app resumes with a bind still pending, the subscriptions and the communication
		// notice are dropped and the dialog closes silently.
		if ( !paused && BindingProcess )
		{
			callbackReleaseHandler( OnBindFinish, OnBindError, OnBindAlert );
			CommonDialog.CloseForefront();

			BindingProcess = false;

			Close();
		}
	}



    // アニメション終了から終了処理へ飛ぶ
    public void OnTweenFinish_FromNGUI()
    {
        if ( NextAction != null )
        {
            NextAction();
        }

        if( CloseTrigger )
        {
            // Clears the shared reference only if no other dialog has replaced it since Awake.
            if( ChariStockButton.ShowingDialog.Equals( gameObject ) )
            {
                ChariStockButton.ShowingDialog = null;
            }
            Tweener.Reset();
            DestroyImmediate( gameObject );
        }
    }
}
