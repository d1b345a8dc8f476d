/*
 * Lists friends in a dialog so the player can send or request lives, and closes with a reverse
 * tween. Start adapts to the current scene, then builds the rows at once if a friend list is
 * present, or subscribes to the fetch callback and builds them when it fires. Close removes that
 * subscription and plays the tween backwards. The tween-finish handler then runs any queued next
 * action and, when closing, clears the shared dialog reference and destroys the object, so the
 * shop button's scene change happens only after the close animation.
 */
using UnityEngine;
using System.Collections;

public class FriendPresentDialog : MonoBehaviour
{
	private delegate void ActionHandler();
	
	[SerializeField]
	private GameObject FriendListRoot;
	[SerializeField]
	private TweenScale Tweener;
	
	private bool     CloseTrigger { get; set; }
	private ActionHandler NextAction { get; set; }
	
	private System.Collections.Generic.List<FriendListItem> ListItems { get; set; }
	
	private GameObject ShopButtonObj { get; set; }
	
	private bool registeredFetchFriend; 
	
	void Awake ()
	{
		// Registers this object as the dialog being shown; on close it is cleared only if it still
		// refers to this object.
		ChariStockButton.ShowingDialog = this.gameObject;
		ListItems = new System.Collections.Generic.List<FriendListItem>();
		ShopButtonObj = Helper.FindChild(gameObject, "ButtonToShop",true);
	}
	
	IEnumerator Start ()
	{
		// In the main game the dialog moves to the front button layer; in the shop scene the shop
		// button is hidden.
		if(AppManager.CurrentSceneName == SceneName.MainGame.ToString()){	
			Helper.ChangeLayerRecursively(this.gameObject, (int)GameConstant.ButtonLayer.GameFront);
		}else if(AppManager.CurrentSceneName == SceneName.SceneShop.ToString()){
			ShopButtonObj.SetActive(false);
		}
		
		if (TalbetoController.checkFriendsListEmpty()) {
			TalbetoController.asyncFetchFriendsCallback += OnGotFriendList;
			// Records the subscription so that Close removes the handler exactly once.
			registeredFetchFriend = true;
		} else {
			CreateFriendList();
		}

		yield return 0;
	}

    void Update()
    {
    }

	private void CreateFriendList()
	{
		System.Collections.ArrayList list = TalbetoController.getFriendsList();
		
		for(int i = 0; i < list.Count; i++)
		{
			Binding.cFriend friend = (Binding.cFriend)list[i];
			
			bool isMine      = TalbetoController.checkTalbetoIdIsMine(friend.talbetoId);
			if (isMine) continue;//自身の項目は表示しない。
			
			GameObject listItemObj = Helper.InstantiateWithParent("Prefabs/FriendBattle/FriendPresentAndRequestListItem",FriendListRoot,true);
			FriendListItem listItem = listItemObj.GetComponent<FriendListItem>();
			
			// Rows stack downward 70 units apart, based on the number of rows already added, so
			// skipped own entries leave no gap: the third shown row sits at -140.
			Helper.SetPosY(listItemObj,ListItems.Count * -70f);
			listItem.InitWithData(friend);
			
			ListItems.Add(listItem);
		}
	}
	
	void OnGotFriendList()
	{
		CreateFriendList();
	}
	
	private System.Collections.ArrayList CreateDummyFriends()
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		
		for (int i = 0; i < 10; i++) 
		{
			Binding.cFriend friend;
			friend		        = new Binding.cFriend();
			
			friend.name      = "Dummy"+i;
			friend.talbetoId = string.Empty;
			
			list.Add(friend);
		}
		
		return list;
	}
	
	private void Close()
	{
		CloseTrigger = true;
		if(registeredFetchFriend){
			TalbetoController.asyncFetchFriendsCallback -= OnGotFriendList;
			registeredFetchFriend = false;
		}
		Tweener.PlayReverse();
	}
	
	public void OnCloseClick_FromNGUI()
	{
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		
		Close();
	}
	
	public void OnShopClick_FromNGUI()
	{
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		Close();
		
		// This is assigned after Close, which only starts the tween, so it is in place by the time
		// OnTweenFinish_FromNGUI fires.
		NextAction = () =>
		{
			if(AppManager.CurrentSceneName == SceneName.MainGame.ToString())
			{
				GameObject camObj = GameObject.Find("Main Camera");
				camObj.GetComponent<HelpScreen>().MakeHelpScreen(1,1,0);
				camObj.GetComponent<ResultMenu>().removeButton();
				ChariStockButton.ChangeMode( false );
				AppManager.ChangeScene(SceneName.SceneShop.ToString());
			}
			else
			{
				AppManager.ShowScene(SceneName.SceneShop.ToString(),true);
			}
		};
	}
	
	public void OnTweenFinish_FromNGUI()
	{
		if(NextAction != null)
		{
			NextAction();
		}
		
		if(CloseTrigger)
		{
			if (ChariStockButton.ShowingDialog.Equals(this.gameObject))
				ChariStockButton.ShowingDialog = null;
			
			Tweener.Reset();
			DestroyImmediate(this.gameObject);
		}
	}
}
