/*
 * Shows a ranking dialog with a current and a previous term, each under its own root object with
 * one row per ranking entry. ShowRankingDialog instantiates the prefab and marks whether it is
 * shown from a result screen; in Start that flag controls the close button, the collider mask and
 * the front layer. Start asks FriendRankingManager to update and queues a worker. The worker waits
 * for fetched data or for the app to go offline, then copies both rankings, builds the rows, shows
 * the current term and moves the state manager to idle. The static IsShowing follows this
 * instance's OnEnable and OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendRanking : MonoBehaviour
{
	private const string OriginalPrefabPath       = "Prefabs/FriendBattle/RankingListItem";
	private const string CurrentListRootName      = "CurrentListRoot";
	private const string PreviousListRootName     = "PreviousListRoot";
	
	private static bool _isShowing = false;
	private bool _isResult;
	
	public bool IsResult
	{
		get{ return _isResult; }
		set{ _isResult = value; }
	}
	
	public static bool IsShowing
	{
		get{ return _isShowing; }
		private set{ _isShowing = value; }
	}
	
	[SerializeField]
	private float HeightBettweenItems = 68f;
	
	private bool IsInitialized { get; set; }
	private WorkerManager Worker { get; set; }
	private StateManager State { get; set; }
	
	public enum TermType
	{
		Current,
		Previous,
	}
	
	private TermType Term{get;set;}
	
	private System.Collections.ArrayList RankingCache    { get; set; }
	private System.Collections.ArrayList PrevRankingCache{ get; set; }
	
	private GameObject ListRootObject          { get; set; }
	private GameObject PrevListRootObject      { get; set; }
	
	private List<RankingListItem> ListItems     { get; set; }
	private List<RankingListItem> PrevListItems { get; set; }
	
	private UIButton CloseButton {get;set;}
	private GameObject ColiderMask {get;set;}
	
	private UILabel NoticeLabel {get;set;}
	
	
	public static void ShowRankingDialog(bool isResult){
		
		var loadedObj = Helper.LoadPrefab("FriendBattle/FriendRanking","Prefabs/");
		GameObject dialogObj = AppManager.Instantiate(loadedObj, (GameObject)null, true);
		
		// IsResult is set right after instantiation; Start has not run yet, so it reads this
		// value.
		dialogObj.GetComponent<FriendRanking>().IsResult = isResult;
	}
	
	public void SetRankingTerm(TermType type)
	{
		this.Term = type;
		
		switch (this.Term) 
		{
			case TermType.Current:
				ListRootObject.SetActive(true);
				PrevListRootObject.SetActive(false);
				// The notice label appears only when the selected term has no entries, including
				// when its data never arrived.
				NoticeLabel.gameObject.SetActive(RankingCache == null || RankingCache.Count == 0);
				break;
			case TermType.Previous:
				ListRootObject.SetActive(false);
				PrevListRootObject.SetActive(true);
				NoticeLabel.gameObject.SetActive(PrevRankingCache == null || PrevRankingCache.Count == 0);
				break;
		}
	}
	
	void Awake()
	{
		ListRootObject = Helper.FindChild(gameObject,CurrentListRootName,true);
		PrevListRootObject = Helper.FindChild(gameObject,PreviousListRootName,true);
		
		Worker       = new WorkerManager();
		State        = new StateManager();
		// A null cache means no data has been copied yet; the fetch worker loops while it stays
		// null.
		RankingCache = null;
		ListItems = new List<RankingListItem>();
		PrevListItems = new List<RankingListItem>();
		
		CloseButton = Helper.FindChildComponent<UIButton>(gameObject,"CloseButton",true);
		ColiderMask = Helper.FindChild(gameObject, "ColiderMask", true);
		NoticeLabel = Helper.FindChildComponent<UILabel>(gameObject,"NoticeLabel",true);
		
		DebugLog.D("Awake RankingDialogObject.");
	}
	
	void Start()
	{
		//setup for result
		CloseButton.gameObject.SetActive(IsResult);
		ColiderMask.SetActive(IsResult);
		if (IsResult)
		{
			Helper.ChangeLayerRecursively(gameObject,(int)GameConstant.ButtonLayer.GameFront);
		}
		
		FriendRankingManager.UpdateRanking();
		this.Worker.AddWorker(WorkerFetchingWait());
		IsInitialized = false;
	}
	
	void OnEnable()
	{
		IsShowing = true;
		// The state machine stays in the waiting state until the fetch worker switches it to idle.
		State.ChangeState(StateWaitInitialize);
	}
	
	void OnDisable()
	{
		IsShowing = false;
	}
	
	void Update()
	{
		this.Worker.Update();
		State.Execute();
	}
	
	private IEnumerator WorkerFetchingWait()
	{
		// Yields once, so the first check happens on a later frame than Start.
		yield return 0;
		
		while(RankingCache == null)
		{
			// Going offline ends the wait with both caches still null, so no rows are built and
			// the notice label shows for the current term.
			if(AppManager.IsOnline() == false) break;
			
			if(!FriendRankingManager.IsFetchingFriendRankingData && FriendRankingManager.CurrentFriendRanking != null)
			{
				RankingCache     = FriendRankingManager.CloneRankingData(FriendRankingManager.CurrentFriendRanking);
				// Both terms are copied at the same moment, once fetching has finished.
				PrevRankingCache = FriendRankingManager.CloneRankingData(FriendRankingManager.PreviousFriendRanking);
				break;
			}
			yield return null;
		}
		
		InitRankingList();
		SetRankingTerm(TermType.Current);
		
		State.ChangeState(StateIdle);
		
		yield break;
	}
	
	private void StateWaitInitialize()
	{
	}
	
	private void StateIdle(){
		
	}
	
	
	private void InitRankingList()
	{
		try{
			if(RankingCache != null)
			{
				int cacheCount = RankingCache.Count;
				for(int i = 0; i < cacheCount; i++)
				{
					Binding.cRanking ranking = (Binding.cRanking)RankingCache[i];
					GameObject rankListItemObj = Helper.InstantiateWithParent(OriginalPrefabPath,ListRootObject,true);
					RankingListItem rankListItem = rankListItemObj.GetComponent<RankingListItem>();
					
					// Rows step down by HeightBettweenItems: with 68, the third row (i = 2) sits
					// at -136.
					Helper.SetPosY(rankListItemObj,i * -HeightBettweenItems);
					rankListItem.InitWithData(ranking);
					
					ListItems.Add(rankListItem);
				}
			}
			if(PrevRankingCache != null)
			{
				int cacheCount = PrevRankingCache.Count;
				for(int i = 0; i < cacheCount; i++)
				{
					Binding.cRanking ranking = (Binding.cRanking)PrevRankingCache[i];
					GameObject rankListItemObj = Helper.InstantiateWithParent(OriginalPrefabPath,PrevListRootObject,true);
					RankingListItem rankListItem = rankListItemObj.GetComponent<RankingListItem>();
					
					Helper.SetPosY(rankListItemObj,i * -HeightBettweenItems);
					rankListItem.InitWithData(ranking);
					
					PrevListItems.Add(rankListItem);
				}
			}
		}catch(UnityException e){
			Debug.LogError(e.ToString());
		}
	}
	
	private void Close()
	{
		Destroy(this.gameObject);
	}
	
	public void OnCloseButtonClick()
	{
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		Close();
	}
	
	/// <summary>
	/// Refreshes the present state of every row in both terms, including the term that is hidden.
	/// </summary>
	public void UpdateFriendPresentStatus()
	{
		foreach (RankingListItem item in ListItems) 
		{
			item.UpdatePresentStatus();
		}
		foreach (RankingListItem item in PrevListItems) 
		{
			item.UpdatePresentStatus();
		}
	}
}
