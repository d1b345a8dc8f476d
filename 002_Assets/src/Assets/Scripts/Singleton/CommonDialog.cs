/*
 * Builds reusable NGUI dialogs from a single prefab in four layouts. Each static Create method
 * calls CreateDialog, which instantiates the prefab, stacks its panel depth above existing dialogs
 * and registers it in a static list. A Set method then fills in the texts, callbacks and close
 * button, and SetType arranges the controls. The static list lets CloseForefront close the
 * highest-depth dialog and IsExistActiveDialog report whether any is showing, and Close removes a
 * dialog from the list before destroying it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonDialog : MonoBehaviour
{
    private const string OriginalPrefabPath = "Prefabs/Dialogs/CommonDialog";
    /// <summary>
    /// The depth is this base plus the number of CommonDialog objects that already exist, e.g. with
    /// two open the new one gets 17.
    /// </summary>
    private const int DialogDefaultDepth = 15;

    // ダイアログタイプ
    public enum DialogType
    {
        Selectable,
        Confirm,
        Notice,
        Input,
    }

    // 生成済みダイアログ一覧
    static List<CommonDialog> _dialogList = new List<CommonDialog>();

    // 各ボタンのラベル
    private UILabel LabelPositive { get; set; }
    private UILabel LabelNegative { get; set; }
    private UILabel LabelMessage { get; set; }
    public UIInput InputBox { get; private set; }

    // ボタン
    private UIButton ButtonPositive { get; set; }
    private UIButton ButtonNegative { get; set; }
    private UIButton ButtonClose { get; set; }

    // ダイアログタイプ
    DialogType _dialogType;

    // ボタンのコールバック
    public delegate void DialogButtonCallback();
    public delegate void DialogInputConfirmCallback(string inputValue);

    // 閉じられたときのコールバック
    public DialogButtonCallback OnCloseClick { private get; set; }

    // ボタン押下時のコールバック
    public DialogButtonCallback OnPositiveClick { private get; set; }

    // 否定ボタン押下時のコールバック
    public DialogButtonCallback OnNegativeClick { private get; set; }

    // 入力確定コールバック
    public DialogInputConfirmCallback OnConfirmClick { private get; set; }

    // ラベル表示文字列
    string _positiveText = "ＯＫ";
    string _negativeText = "いいえ";
    string _messageText = string.Empty;
    string _inputText = string.Empty;

    // ダイアログを最前面削除時に削除するかどうか
    public bool IsCloseWithDestroy { get; set; }

    // 各種定型テキスト
    public string PositiveText
    {
        get { return _positiveText; }
        // If the label was not found the value is ignored and the getter keeps returning the old
        // text.
        set { if ( LabelPositive == null ) return; _positiveText = value; LabelPositive.text = _positiveText; }
    }

    public string NegativeText
    {
        get { return _negativeText; }
        set { if ( LabelNegative == null ) return; _negativeText = value; LabelNegative.text = _negativeText; }
    }

    public string MessageText
    {
        get { return _messageText; }
        set { if ( LabelMessage == null ) return; _messageText = value; LabelMessage.text = _messageText; }
    }

    // ワーカーマネタ
    WorkerManager WorkerMng { get; set; }

    /// 選択式ダイアログを生成する
    public static CommonDialog CreateSelectable( string positiveText, string negativeText, string message, DialogButtonCallback positiveCallback, DialogButtonCallback negativeCallback, bool isExistClose = true )
    {
        CommonDialog dialog = CreateDialog();
        dialog.SetSelectable( positiveText, negativeText, message, positiveCallback, negativeCallback, isExistClose );
        return dialog;
    }

    /// 確認ダイアログを作る
    public static CommonDialog CreateConfirm( string positiveText, string message, DialogButtonCallback positiveCallback = null, bool isExistClose = true )
    {
        CommonDialog dialog = CreateDialog();
        dialog.SetConfirm( positiveText, message, positiveCallback, isExistClose );
        return dialog;
    }

    /// 通知ダイアログを作る
    public static CommonDialog CreateNotice( string message, bool isExistClose = true )
    {
        CommonDialog dialog = CreateDialog();
        dialog.SetNotice( message, isExistClose );
        return dialog;
    }
    
    /// 入力ダイアログを作る
    public static CommonDialog CreateInput( string positiveText, string message, DialogInputConfirmCallback confirmCallback, bool isExistClose = true )
    {
        CommonDialog dialog = CreateDialog();
        dialog.SetInput( positiveText, message, confirmCallback, isExistClose );
        return dialog;
    }

    /// 種類を選択式に変える
    public void SetSelectable( string positiveText, string negativeText, string message, DialogButtonCallback positiveCallback, DialogButtonCallback negativeCallback, bool isExistClose = true )
    {
        // Each Set method overwrites all three button callbacks, so switching the type of an
        // existing dialog drops callbacks from the old type; OnCloseClick is left as it was.
        PositiveText = positiveText;
        NegativeText = negativeText;
        MessageText = message;
        OnPositiveClick = positiveCallback;
        OnNegativeClick = negativeCallback;
        OnConfirmClick = null;
        SetType( DialogType.Selectable );
        ButtonClose.gameObject.SetActive( isExistClose );
    }

    /// 種類を確認式に変える
    public void SetConfirm( string positiveText, string message, DialogButtonCallback positiveCallback, bool isExistClose = true )
    {
        PositiveText = positiveText;
        NegativeText = string.Empty;
        MessageText = message;
        OnPositiveClick = positiveCallback;
        OnNegativeClick = null;
        OnConfirmClick = null;
        SetType( DialogType.Confirm );
        ButtonClose.gameObject.SetActive( isExistClose );
    }


    /// 種類を通知式に変える
    public void SetNotice( string message, bool isExistClose = true )
    {
        // Notice has no buttons, so it closes only through the close button, CloseForefront or
        // Close.
        PositiveText = string.Empty;
        NegativeText = string.Empty;
        MessageText = message;
        OnPositiveClick = null;
        OnNegativeClick = null;
        OnConfirmClick = null;
        SetType( DialogType.Notice );
        ButtonClose.gameObject.SetActive( isExistClose );
    }

    /// 種類を入力式に変える
    public void SetInput( string positiveText, string message, DialogInputConfirmCallback confirmCallback, bool isExistClose = true )
    {
        PositiveText = positiveText;
        NegativeText = string.Empty;
        MessageText = message;
        OnPositiveClick = null;
        OnNegativeClick = null;
        OnConfirmClick = confirmCallback;
        SetType( DialogType.Input );
        ButtonClose.gameObject.SetActive( isExistClose );
    }

    /// ダイアログを閉じる
    public void Close()
    {
        // 全リストから削除
        foreach ( CommonDialog dialog in _dialogList )
        {
            // Breaking right after Remove stops the loop from enumerating a list that has just
            // changed.
            if( dialog == this )
            {
                _dialogList.Remove( dialog );
                break;
            }
        }

        // Unity's Destroy takes effect at the end of the frame, so the object is still present for
        // the rest of this one.
        Destroy( gameObject );
    }

    /// 手前のダイアログを閉じる
    public static void CloseForefront()
    {
        // The first dialog always becomes the initial candidate and a later one wins only with a
        // strictly greater depth, so ties keep the earlier entry; with an empty list nothing
        // happens.
        CommonDialog targetDialog = null;
        UIPanel targetPanel = null;
        
        foreach ( CommonDialog dialog in _dialogList )
        {
            UIPanel panel = dialog.gameObject.GetComponent<UIPanel>();

            if ( targetDialog == null || panel.depth > targetPanel.depth )
            {
                targetDialog = dialog;
                targetPanel = panel;
            }
        }

        if ( targetDialog != null )
        {
            targetDialog.Close();
        }
    }

    // -------- PUBLIC METHODS --------

    /// 表示中のダイアログがあるかどうか
    public static bool IsExistActiveDialog()
    {
        if ( _dialogList == null )
        {
            return false;
        }

        // Only dialogs that are active in the hierarchy count, so a listed but hidden dialog
        // reports false.
        foreach ( CommonDialog dialog in _dialogList )
        {
            if ( dialog.gameObject.activeInHierarchy )
            {
                return true;
            }
        }
        
        return false;
    }

    void Awake()
    {
        // Awake runs during instantiation of an active prefab, so these references exist before
        // CreateDialog returns and the Set methods use them.
        LabelPositive = Helper.FindChildComponent<UILabel>( gameObject, "PositiveLabel" );
        LabelNegative = Helper.FindChildComponent<UILabel>( gameObject, "NegativeLabel" );
		LabelMessage = Helper.FindChildComponent<UILabel>(gameObject, "MessageLabel");
        InputBox = Helper.FindChildComponent<UIInput>(gameObject, "InputLabel");

        ButtonPositive = Helper.FindChildComponent<UIButton>(gameObject, "ButtonPositive");
        ButtonNegative = Helper.FindChildComponent<UIButton>(gameObject, "ButtonNegative");
        ButtonClose = Helper.FindChildComponent<UIButton>(gameObject, "ButtonClose");

        WorkerMng = new WorkerManager();

        IsCloseWithDestroy = true;
    }

    /// ダイアログを作る
    static CommonDialog CreateDialog()
    {
        // 自分の兄弟の数
        int sibCnt = FindObjectsOfType<CommonDialog>().Length;

        // 深さをずらしてプレハブ生成
        GameObject dialogObj = Helper.InstantiateWithParent( OriginalPrefabPath, AppManager.CurrentSceneObject, false );
        CommonDialog dialog = dialogObj.GetComponent<CommonDialog>();
        UIPanel panel = dialog.gameObject.GetComponent<UIPanel>();
        // Counting existing dialogs before instantiating keeps the new dialog above every dialog
        // counted.
        panel.depth = sibCnt + DialogDefaultDepth;

        _dialogList.Add( dialog );

        return dialog;
    }

    // ダイアログタイプからUIを変更する
    void SetType( DialogType type )
    {
        _dialogType = type;
        // Selectable spreads two buttons to x -128 and 128; Confirm and Input center one button;
        // Notice hides both; Input raises the message to y 100 to leave room for the input box.
        switch ( type )
        {
            case DialogType.Selectable:
            {
                ButtonPositive.gameObject.SetActive( true );
                ButtonNegative.gameObject.SetActive( true );
                InputBox.gameObject.SetActive( false );

				Helper.SetPosX(ButtonPositive.gameObject, -128f);
                Helper.SetPosX( ButtonNegative.gameObject, 128f );

                Helper.SetPosY( LabelMessage.gameObject, 40f );

                break;
            }
            case DialogType.Confirm:
            {
                ButtonPositive.gameObject.SetActive( true );
                ButtonNegative.gameObject.SetActive( false );
                InputBox.gameObject.SetActive( false );
                
                Helper.SetPosX( ButtonPositive.gameObject, 0 );
                
                Helper.SetPosY( LabelMessage.gameObject, 40f );
                
                break;
            }
            case DialogType.Notice:
            {
                ButtonPositive.gameObject.SetActive( false );
                ButtonNegative.gameObject.SetActive( false );
                InputBox.gameObject.SetActive( false );
                
                Helper.SetPosY( LabelMessage.gameObject, 40f );
                
                break;
            }
            case DialogType.Input:
            {
                ButtonPositive.gameObject.SetActive( true );
                ButtonNegative.gameObject.SetActive( false );
                InputBox.gameObject.SetActive( true );

                Helper.SetPosX( ButtonPositive.gameObject, 0 );
                Helper.SetPosY( LabelMessage.gameObject, 100f );

                break;
            }
        }
    }




    /**************************** イベントハンドラ ****************************/
    // FROM NGUI
    
    // メニュー終了ボタン
    public void OnClickClose_FromNGUI()
    {
        if ( OnCloseClick != null )
        {
            OnCloseClick();
        }

        if ( IsCloseWithDestroy )
        {
            Close();
        }
    }

    // ポジティブボタン
    public void OnClickPositive_FromNGUI()
    {
        // The input callback takes priority over the positive callback, and the dialog closes by
        // itself only when neither is set; a callback that wants the dialog gone must call Close
        // itself.
        if( OnConfirmClick != null )
        {
            OnConfirmClick(InputBox.value);
        }
        else if( OnPositiveClick != null )
        {
            OnPositiveClick();
        }
        else
        {
            Close();
        }
    }

    // ネガティブボタン
    public void OnClickNegative_FromNGUI()
    {
        // As with the positive button, a set callback replaces the automatic close.
        if ( OnNegativeClick != null )
        {
            OnNegativeClick();
        }
        else
        {
            Close();
        }
    }
}
