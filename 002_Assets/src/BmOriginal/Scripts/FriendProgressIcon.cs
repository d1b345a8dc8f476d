/*
 * Creates and shows friend icons placed by progress. A score encodes two values: stage is score /
 * 10 and course is the last digit. Both static builders walk a ranking list, skip the player's own
 * entry and zero scores, and cap runs of consecutive entries in one group. They instantiate an
 * icon for each kept entry under the current scene object and return the icons grouped in a
 * dictionary keyed by stage or by course. Each icon loads its friend's thumbnail through a worker
 * that Update advances, and Reverse flips the base sprite vertically.
 */
using UnityEngine;
using System.Collections;

public class FriendProgressIcon : MonoBehaviour
{
	public const float SpaceWidth = 58f;
	private const string OriginalPrefabPath = "Prefabs/FriendProgressIcon";
	
	private Texture2D  _thumbnail;
	private int        _stage;
	private int        _cource;
	private Binding.cRanking  _ranking;
	
	public  Texture2D Thumbnail 
	{
		get { return _thumbnail; }
		set {
			if (ThumbTex == null) return;
			_thumbnail = value;
			ThumbTex.mainTexture = _thumbnail;
		}
	}
	
	public int Stage
	{
		get { return _stage; }
		protected set { _stage = value; }
	}
	
	public int Course
	{
		get { return _cource; }
		protected set { _cource = value; }
	}
	
	public Binding.cRanking Ranking
	{
		get { return _ranking; }
		protected set { _ranking = value; }
	}
	
	private UITexture ThumbTex { get; set; }
	private UISprite BaseSprite { get; set; }
	private WorkerManager WorkerMng {get;set;}
	private float IconDiffHeight{get;set;}
	
	public static System.Collections.Generic.Dictionary<int, FriendProgressIconList> CreateListForStage(System.Collections.ArrayList rankingList)
	{
		System.Collections.Generic.Dictionary<int, FriendProgressIconList> dict = new System.Collections.Generic.Dictionary<int, FriendProgressIconList>();
		
		int listCount = rankingList.Count;
		
		int lastStage = -1;
		int sameLoopCount = 0;
		
		for (int i = 0; i < listCount; i++) 
		{
			FriendProgressIconList iconList;
			
			Binding.cRanking ranking = (Binding.cRanking)rankingList[i];
			string talbetoId = ranking.friend.talbetoId;
			int score        = ranking.score;
			// A score of 37 gives stage 3; the course digit plays no part here.
			int stage        = score / 10;
			
			if (TalbetoController.checkTalbetoIdIsMine(talbetoId)) continue;
			if (score == 0) continue; // nothing reach
			
			// The first entry of a new stage resets the counter to 0 and each following one
			// increments it, so at most six adjacent entries with the same stage are kept. A stage
			// that comes back after a different one starts a new run and adds more icons to the
			// same dictionary entry.
			if(lastStage == stage)
			{
				sameLoopCount += 1;
				if(sameLoopCount > 5) continue;
			}else{
				sameLoopCount = 0;
				lastStage     = stage;
			}
			
			if(dict.TryGetValue(stage, out iconList) == false)
			{
				iconList = new FriendProgressIconList();
				dict.Add(stage, iconList);
			}
			
			// Icons are parented to the current scene object, not to any list root.
			GameObject iconPrefabObj = Helper.InstantiateWithParent(OriginalPrefabPath, AppManager.CurrentSceneObject, true);
			FriendProgressIcon icon = iconPrefabObj.GetComponent<FriendProgressIcon>();
			icon.Inittialize(ranking);
			
			iconList.List.Add(icon);
		}
		
		return dict;
	}
	
	public static System.Collections.Generic.Dictionary<int, FriendProgressIconList> CreateListForCourse(int stageNo, System.Collections.ArrayList rankingList)
	{
		System.Collections.Generic.Dictionary<int, FriendProgressIconList> dict = new System.Collections.Generic.Dictionary<int, FriendProgressIconList>();
		
		int listCount = rankingList.Count;
		
		int lastCourse = -1;
		int sameLoopCount = 0;
		
		for (int i = 0; i < listCount; i++) 
		{
			FriendProgressIconList iconList;
			
			Binding.cRanking ranking = (Binding.cRanking)rankingList[i];
			string talbetoId = ranking.friend.talbetoId;
			int score        = ranking.score;
			// This is the last decimal digit: a score of 37 gives course 7 in stage 3.
			int course       = score - score/10 * 10;
			int stage        = score / 10;
			
			
			// Only rankings in the requested stage count, so the run counter below sees them as if
			// the other stages were absent.
			if (stage != stageNo) continue;
			if (TalbetoController.checkTalbetoIdIsMine(talbetoId)) continue;
			if (score == 0) continue; // nothing reach
			
			if(lastCourse == course)
			{
				sameLoopCount += 1;
				if(sameLoopCount > 5) continue;
			}else{
				sameLoopCount = 0;
				lastCourse    = course;
			}
			
			if(dict.TryGetValue(course, out iconList) == false)
			{
				iconList = new FriendProgressIconList();
				dict.Add(course, iconList);
			}
			
			GameObject iconPrefabObj = Helper.InstantiateWithParent(OriginalPrefabPath, AppManager.CurrentSceneObject, true);
			FriendProgressIcon icon = iconPrefabObj.GetComponent<FriendProgressIcon>();
			icon.Inittialize(ranking);
			
			iconList.List.Add(icon);
		}
		
		return dict;
	}
	
	public void Inittialize(Binding.cRanking ranking)
	{
		Ranking = ranking;
		
		int score       = ranking.score;
		this.Stage      = score / 10;
		// Uses the same split as the builders, so Stage and Course match the dictionary key that
		// the icon was filed under.
		Course          = score - (this.Stage * 10);
		
		// WorkerMng is created in Awake, which must have run before this call.
		WorkerMng.AddWorker(WorkerInitialize());
	}
	
	private IEnumerator WorkerInitialize()
	{
		if (Ranking.friend.talbetoId.Length == 0) yield break; // 自分の場合は処理終了
		
		Texture2D tex = null;
		if (!TalbetoController.checkIcon(Ranking.friend.talbetoId))
		{
			TalbetoController.asyncFetchIcon(Ranking.friend.talbetoId);
		}
		while(!TalbetoController.checkIcon(Ranking.friend.talbetoId)) yield return null;
		
		tex = TalbetoController.getIconTexture(Ranking.friend.talbetoId);
		if (tex != null) Thumbnail = tex;
		
		yield break;
	}
	
	public void Reverse(bool isReverse)
	{
		// IconDiffHeight is the base sprite's local y recorded in Awake. Reversing mirrors both
		// that position and the y scale, so a base at y 20 moves to -20 and is drawn upside down.
		Helper.SetPosY(BaseSprite.gameObject,IconDiffHeight * (isReverse ? -1f : 1f));
		Helper.SetScaleY(BaseSprite.gameObject,isReverse ? -1f : 1f);
	}
	
	// Use this for initialization
	void Awake ()
	{
		ThumbTex = gameObject.GetComponent<UITexture>();
		BaseSprite = Helper.FindChildComponent<UISprite>(gameObject,"ThumbnailBaseSprite",true);
		IconDiffHeight = BaseSprite.gameObject.transform.localPosition.y;
		
		WorkerMng = new WorkerManager();
	}
	
	// Update is called once per frame
	void Update ()
	{
		this.WorkerMng.Update();
	}
}
