/*
 * In-app purchase test scene. OnEnable and OnDisable attach and detach the PurchaseManager
 * callbacks, which record results in MessageLabel and in
 * DataManager.SaveData.StagePurchasedFlagMap. Once server-dependent data is ready, OnGUI lists the
 * flag map and shows buy buttons for a stage and a life item. The stage button turns into a Play
 * button once that stage is flagged as purchased.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScenePurchaseTest : MonoBehaviour {

    private Rect ScreenRect { get; set; }
    private string MessageLabel { get; set; }

    private bool _isRestoreStack;
    /// <summary>
    /// Holds the ids that Update's one-time pass marks as purchased; OnRestoreComplete replaces
    /// this array.
    /// </summary>
    private string[] _restoreItems = new string[]{ string.Empty };

    void Awake () {
    }

    void Start () {

        this.ScreenRect = new Rect( 16, 16, Screen.width - 32, Screen.height - 32 );

        this.MessageLabel = string.Empty;
        this._isRestoreStack = true;
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handlers attached only while
        // the component is enabled, so a disabled or destroyed scene receives no callbacks.
        PurchaseManager.OnPurchaseComplete += OnPurchaseComplete;
        PurchaseManager.OnPurchaseError += OnPurchaseError;
        PurchaseManager.OnRestoreComplete += OnRestoreComplete;
        PurchaseManager.OnRestoreError += OnRestoreError;
    }

    void OnDisable()
    {
        PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
        PurchaseManager.OnPurchaseError -= OnPurchaseError;
        PurchaseManager.OnRestoreComplete -= OnRestoreComplete;
        PurchaseManager.OnRestoreError -= OnRestoreError;
    }

    void Update () {
        // Runs once: the flag clears after the first pass, so ids that OnRestoreComplete delivers
        // later stay in _restoreItems and are not written to the map.
        if( this._isRestoreStack && DataManager.SaveData.IsReadyServerDependingData ) {
            foreach( string restoreId in this._restoreItems ) {
                DataManager.SaveData.StagePurchasedFlagMap[restoreId] = true;
                Debug.Log( "Restore: " + restoreId );
            }
            this._isRestoreStack = false;
        }
    }

    void OnGUI()
    {
        GUI.skin.label.fontSize = 32;
        GUI.skin.button.fontSize = 24;
        GUILayout.BeginArea( this.ScreenRect );
        {
            if( DataManager.SaveData.IsReadyServerDependingData ) {
                foreach( var kv in DataManager.SaveData.StagePurchasedFlagMap ) {
                    GUILayout.Label("id: " + kv.Key + ", status: " + ((kv.Value) ? "puarchased" : "not-purchase") );
                }
            }
            GUILayout.BeginHorizontal();
            {
                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical();
                {
                    GUILayout.FlexibleSpace();
                    // The && short-circuits, so the map is indexed only after server-dependent
                    // data is ready.
                    bool isAlreadyMoonpia = DataManager.SaveData.IsReadyServerDependingData && DataManager.SaveData.StagePurchasedFlagMap["dx_moon"];
                    if( isAlreadyMoonpia ) {
                        if( GUILayout.Button("Play", GUILayout.Width(300), GUILayout.Height(200) ) ) {
                            // open
                            CommonDialog.CreateConfirm(
                                "戻る", "ゲームプレイ中…",
                                null, false
                            );
                        }
                    }
                    else {
                        if( GUILayout.Button("BuyStage", GUILayout.Width(300), GUILayout.Height(200) ) ) {
                            // Only starts the purchase; the button turns into Play after
                            // OnPurchaseComplete sets the flag for this id.
                            PurchaseManager.Purchase( "dx_moon" );
                        }
                    }
                    if( GUILayout.Button("BuyLife", GUILayout.Width(300), GUILayout.Height(200) ) ) {
                        PurchaseManager.Purchase( "dxlife1" );
                    }
                    GUILayout.Label("[ " + this.MessageLabel + " ]", GUILayout.Width(300) );
                    GUILayout.FlexibleSpace();
                }
                GUILayout.EndVertical();

                GUILayout.FlexibleSpace();
            }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndArea();
    }

    private void OnPurchaseComplete( string productId, DateTime purchaseTime )
    {
        this.MessageLabel = "Purchased: " + productId;
        // Sets the flag for every completed product id, including the life item.
        DataManager.SaveData.StagePurchasedFlagMap[productId] = true;
    }

    private void OnPurchaseError()
    {
        this.MessageLabel = "PurchaseError";
    }

    private void OnRestoreComplete( string[] productIds )
    {
        this.MessageLabel = "Restore:";
        foreach( string restoreId in productIds ) {
            // Builds a comma-separated list: ids a and b give "Restore:a, b, ".
            this.MessageLabel += string.Empty + restoreId + ", ";
        }
        this._restoreItems = productIds;
    }

    private void OnRestoreError()
    {
        this.MessageLabel = "RestoreError";
    }
}
