using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using Binding;

public class TalbetoController : MonoBehaviour {
   
	private static string GLOBAL_MANAGER_NAME = "AppManager";
	
	public static string WORLD_TOUR  = "worldtour/";
	public static string GRANPRIX_DIR  = "granprix/";
	public static string FRIEND_BATTLE  = "friendbattle/";
	
	private static string currentActionName = string.Empty;
	private static int stringCounter = 0;
		
	private static bool isDeviceToken = false;
	
	private static bool isAsyncUpdateGraphDiff = false;
	
	private static string myId = null;
	
	public static string changePasswordCode = null;
	
	public static string currentFriendBattleId = null;
	
	public static bool isNowLogin = false;
	
	private static Hashtable activeIcons = new Hashtable();
	
	private static string rankingTimeLimit = null;

	private static int settinUploadCount;
	
	private static int score;

	private static AndroidJavaClass talbeto;
	
	
	public static event System.Action asyncLoginCallback;
	public static event System.Action asyncRegisterInviteCodeCallback;
	public static event System.Action asyncAccountBindCallback;
	public static event System.Action asyncBindFacebookAccountCallback;
	public static event System.Action asyncBindTwitterAccountCallback;
	public static event System.Action asyncUpdateGraphDiffCallback;
	public static event System.Action asyncFetchFriendsCallback;
	
	public static event System.Action<string> asyncSendScoreWithStageCallback;
	public static event System.Action<string> asyncFetchRankingStageCallback;
	public static event System.Action<string> asyncFetchRankingCurrentWithStageCallback;
	public static event System.Action<string> asyncFetchRankingPreviousWithStageCallback;
	
	public static event System.Action<string> asyncFetchIconCallback;
	public static event System.Action<string> asyncFetchDisplayNameCallback;
	
	public static event System.Action asyncUpdateDisplayNameCallback;
	public static event System.Action asyncUpdateDisplayNameErrorCallback;
	public static event System.Action asyncUpdateIconCallback;
	
	public static event System.Action asyncFetchRelatedItemsCallback;
	public static event System.Action<string> asyncFetchBannerCallback;
	
	public static event System.Action<string> asyncRequestLifeCallback;
	public static event System.Action<string> asyncSendLifeCallback;
	
	public static event System.Action asyncFetchPresentsCallback;
	public static event System.Action<string> asyncReceivePresentCallback;
	
	public static event System.Action<string> alertMessageCallback;
	public static event System.Action<string> promptMessageCallback;
	public static event System.Action<string> errorMessageCallback;
	public static event System.Action setRankingTimeLimitCallback;

	private static StringBuilder sb;


	private void Start() {

		isAsyncUpdateGraphDiff = false;
		sb = new StringBuilder();
		
		string sender_id = "YOUR_SENDER_ID";
		string credential = "YOUR_CREDENTIAL";
		
		try {
	        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
	        if(currentActivity != null) {
	          talbeto = new AndroidJavaClass("com.talbeto.unity.TalbetoForCharisoDX2");
			  if(!hasInitialized()) {
					talbeto.CallStatic("initialize", currentActivity, sender_id, credential);
			  }
			}
			currentActivity.Dispose();
			unityClass.Dispose();
		}catch(Exception e) {
			Debug.Log(e);
		}


        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
          if(isLoggedinMember()) {
            afterLogin();
          }else {
            asyncAutoLogin();  
          }
        }


	}

	private void Update() {

	}
	
	private void afterLogin() {
	  updateTalbetoId();
	  asyncFetchRelatedItems();
	  asyncFetchRankingCurrentFriendBattle();
	  asyncUpdateGraphDiff();
	  PresentManager.asyncFetchPresents();
	}

	
	private void OnApplicationPause(bool pauseStatus) {
		if(!hasInitialized()) Start();
	}
	
	public static void setLocalNotification(string message, string date) {		
		clearLocalNotification();
		if(talbeto == null) return;
		
		talbeto.CallStatic("setLocalNotification", message, date);	
	}
	
	public static void clearLocalNotification() {		
		if(talbeto == null) return;
		talbeto.CallStatic("clearLocalNotification");	
	}
	
	public static Hashtable getNotificationParameters() {
		append("getNotificationParameters");
		AndroidJavaObject params_ = talbeto.CallStatic<AndroidJavaObject>("getNotificationParameters");
			
		Hashtable data = new Hashtable();
		string category = params_.Call<string>("get", "category");
		data["category"] = category;

		if(category == "present") {
			data["present"] = params_.Call<string>("get", "present");
		}else if(category == "ranking") {
			data["stage"] = params_.Call<string>("get", "stage");
			data["userId"] = params_.Call<string>("get", "userId");
		}

		data["message"] = params_.Call<string>("get", "message");
	
		return data;
	}
	
	public static void receiveNotification() {
		Hashtable data = getNotificationParameters();
		if(data.Count >0 && data["category"] != null && promptMessageCallback != null) {
		
			if(((string)data["category"]).Equals("present")) {
				asyncFetchPresents();
				if(((string)data["present"]).Equals(PresentManager.sendLifeKey())) {
					promptMessageCallback("GetLifes");
				}else if(((string)data["present"]).Equals(PresentManager.requstLifeKey())) {
					promptMessageCallback("GetRequests");
				}
			}else if(((string)data["category"]).Equals("newRanking")) {
				asyncFetchRankingCurrentFriendBattle();
				if(getRankingPreviousFriendBattle().Count>0) {
					asyncFetchRankingPreviousFriendBattle();
				}
				promptMessageCallback("UpdateRanking");
			}else if(data["message"] != null) {
				asyncFetchRankingCurrentFriendBattle();
				string message = (string)data["message"];
				string[] messages = message.Split(new char[] { '！', '。' });			
				promptMessageCallback(messages[0]);
			}
		}
	}
	
	public static void updateTalbetoId() {
		myId = talbeto.CallStatic<string>("getMyTalbetoId");
		append("id:"+myId);
	}
	
	public static string getMyTalbetoId() {
	  if(myId == null) {
	    updateTalbetoId();
	  }
	  return myId;
	}
	
	public static bool checkTalbetoIdIsMine(string talbetoId) {
		return talbetoId.Equals(myId);
	}
	
	public static bool isLoggedinMember() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("isLoggedinMember");
	}

	public static bool hasRegistered() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("hasRegistered");
	}

	public static bool hasInitialized() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("hasInitialized");
	}
	
	public static bool hasBindedFacebook() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("hasBindedFacebook");
	}
	
	public static bool hasBindedTwitter() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("hasBindedTwitter");
	}

	public static void asyncAutoLogin() {
	  isNowLogin = true;
		talbeto.CallStatic("asyncAutoLogin");	
	}
	

	public static void activateFacebookSession() {
     
	}
	
	public static bool isFacebookSessionActive() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("isFacebookSessionActive");
	}

	public static bool isTwitterSessionActive() {
		if(talbeto == null) return false;
		
		return talbeto.CallStatic<bool>("isTwitterSessionActive");
	}
	
	public static string getInviteCode() {
		return talbeto.CallStatic<string>("getInviteCode");
	}
	
	public static void asyncRegisterInviteCode(string code) {
	    addTempCover();
		talbeto.CallStatic("asyncRegisterInviteCode", code);	
	}

	public static void asyncBindFacebookAccount() {
		string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		addTempCover();
		talbeto.CallStatic("asyncBindFacebookAccount");	
	}

	public static void asyncUnbindFacebookAccount() {
		string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		addTempCover();
		talbeto.CallStatic("asyncUnbindFacebookAccount");	
	}

	public static void asyncBindTwitterAccount() {
		string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		addTempCover();
		talbeto.CallStatic("asyncBindTwitterAccount");	
	}
	
	public static void asyncUnbindTwitterAccount() {
		string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		addTempCover();
		talbeto.CallStatic("asyncUnbindTwitterAccount");	
	}


	public static bool isAsyncingUpdateGraphDiff() {
		return isAsyncUpdateGraphDiff;
	}
	
	public static void asyncUpdateGraphDiff() {
		if(isAsyncUpdateGraphDiff) return;
		
		isAsyncUpdateGraphDiff = true;
		resetDuplicationMethodProtection();
		//ここに入れないとイベントを拾えない
		if(asyncUpdateGraphDiffCallback != null) {
		  asyncUpdateGraphDiffCallback();
		}
		try{
		talbeto.CallStatic("asyncUpdateGraphDiff");	
		}catch(Exception e) {
			append("Error:Graph Update caused Facebook?");
			isAsyncUpdateGraphDiff = false;
		}
		
	}
	
	
	public static void asyncUpdateGraphDiffWithFacebook() {
		if(isAsyncUpdateGraphDiff) return;
		isAsyncUpdateGraphDiff = true;
		
		try{
		talbeto.CallStatic("asyncUpdateGraphDiffWithFacebook");	
		}catch(Exception e) {
			Debug.Log(e);
			isAsyncUpdateGraphDiff = false;
		}
	}

	
	public static bool checkFriendsListEmpty() {
		if(talbeto == null) return false;
		
		bool result = talbeto.CallStatic<bool>("checkFriendsListEmpty");
		if(result) {
			asyncFetchFriends();
		}
		return result;
	}
	
	public static ArrayList getFriendsList() {
	
		ArrayList result = new ArrayList();
		
		if(talbeto == null) return result;
		
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getFriendsList");
		
		int size = array.Call<int>("size");

		for(int i=0; i<size; i++) {
            cFriend element = new cFriend();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            
            element.talbetoId = obj.Call<string>("getTalbetoId");
            element.name = obj.Call<string>("getDisplayName");
            element.isUsingApp = (obj.Call<bool>("isUsingApp")) ? 1 : 0;
            
            result.Add(element);
		}
		
		return result;
		
	}
	
	public static void asyncFetchFriends() {
	  string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchFriends");
	}
	
	//Ranking
		
	public static void asyncSendScoreToFriendBattle(int score, string option) {
	  asyncSendScoreWithStage(score, FRIEND_BATTLE, option);
	}
	
	public static void asyncFetchRankingCurrentFriendBattle() {
	  asyncFetchRankingCurrentWithStage(FRIEND_BATTLE);
	}

	public static void asyncFetchRankingPreviousFriendBattle() {
	  asyncFetchRankingPreviousWithStage(FRIEND_BATTLE);
	}
	
	public static ArrayList getRankingCurrentFriendBattle() {
	  return getRankingCurrentWithStage(FRIEND_BATTLE);
	}
	
	public static ArrayList getRankingPreviousFriendBattle() {
	  return getRankingPreviousWithStage(FRIEND_BATTLE);
	}
	
	public static string getCurrentFriendBattleRanking() {
      if(!isLoggedinMember()) return "-------- th";
	  
	  ArrayList ranking = getRankingCurrentFriendBattle();
	  
	  for(int i=0; i<ranking.Count; i++) {
	    cRanking data = (cRanking)ranking[i];
	    string talbetoId = data.friend.talbetoId;
	    int rank = data.rank;
	    
	    if(checkTalbetoIdIsMine(talbetoId)) {
	      switch(rank) {
	      case 0:
	        return "-------- th";
	      case 1:
	        return "1 st";
	      case 2:
	        return "2 nd";
	      case 3:
	        return "3 rd";
	      default:
	        return rank + (rank % 100 / 10 == 1 ? " th" : rank % 10 == 1 ? " st" : rank % 10 == 2 ? " nd" : rank % 10 == 3 ? " rd" : " th");
	      }
	    
	    }
	  }
	  
	  return "-------- th";
	  
	}
	
	public static int getCurrentFriendBattleScore() {
      if(!isLoggedinMember()) return 0;
	  
	  ArrayList ranking = getRankingCurrentFriendBattle();
	   
	  for(int i=0; i<ranking.Count; i++) {
	    cRanking data = (cRanking)ranking[i];
	    string talbetoId = data.friend.talbetoId;
	    int score = data.score;
	    
	    if(checkTalbetoIdIsMine(talbetoId)) {
	      return score;
	    }
	  }
	  
	  return 0;
	  
	}
	
	public static void asyncSendScoreWithStage(int score, string stageId, string option) {
		string methodName = MethodBase.GetCurrentMethod().Name+stageId+score;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncSendScoreWithStage", score, stageId, option);
	}
	
	public static string getCurrentRankingTimeLimitOriginal() {
	  if(rankingTimeLimit == null) {
	    return string.Empty;
	  }
	  return rankingTimeLimit;
	}
	
	
	public static string getCurrentRankingTimeLimit() {

	  string remainUnit;
	  int remain;
	  
	  if(rankingTimeLimit == null) {
	    return "----/--/-- --:--:--";
	  }
	  
	  DateTime limit = DateTime.Parse(rankingTimeLimit);
	  DateTime now = DateTime.Now;
	  long time = (limit.Ticks - now.Ticks)/TimeSpan.TicksPerSecond;	  
	  
	  if(time <= 0) {
	    return "このランキングは終了しました";
	  }
	  
	  if(time > 172800) {
	    remain = Mathf.FloorToInt(time/86400);
	    remainUnit = "日";
	  }else if(time > 7200) {
	    remain = Mathf.FloorToInt(time/3600);
	    remainUnit = "時間";
	  }else {
	    remain = Mathf.FloorToInt(time/60);
	    remainUnit = "分";
	  }
	                   
	  return "～ " + rankingTimeLimit + " (残り" + remain + remainUnit + ")";
	
	}	
	
	/* ランキング取得 */

	public static void asyncFetchRankingCurrentWithStage(string stageId) {
		string methodName = MethodBase.GetCurrentMethod().Name+stageId;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchRankingCurrentWithStage", stageId);	
	}
	
	public static void asyncFetchRankingPreviousWithStage(string stageId) {
		string methodName = MethodBase.GetCurrentMethod().Name+stageId;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchRankingPreviousWithStage", stageId);	
	}
	
	public static void asyncFetchRankingStage(string stageId) {
		string methodName = MethodBase.GetCurrentMethod().Name+stageId;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchRankingStage", stageId);	
	}
	
	public static bool checkRankingStage(string stageId) {
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getRankingStage", stageId);
		
		int size = array.Call<int>("size");
		
		if(size == 0) return false;
		
		return true;
	}
	
	
	public static ArrayList getRankingCurrentWithStage(string stageId) {
	
		ArrayList result = new ArrayList();
		
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getRankingCurrentWithStage", stageId);
		
		int size = array.Call<int>("size");
		
		if(size == 0) {
		  asyncFetchRankingCurrentWithStage(stageId);
		  return result;
		}
		
		for(int i=0; i<size; i++) {
            cRanking element = new cRanking();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            AndroidJavaObject friend = obj.Call<AndroidJavaObject>("getFriend");
            
            element.friend.talbetoId = friend.Call<string>("getTalbetoId");
            element.friend.name = friend.Call<string>("getDisplayName");
            element.friend.isUsingApp = (friend.Call<bool>("isUsingApp")) ? 1 : 0;
            
            element.rank = obj.Call<int>("getRank");
            element.score = obj.Call<int>("getScore");
            
            element.isSelf = (obj.Call<bool>("isSelf")) ? 1 : 0;
            element.isFriend = (obj.Call<bool>("isFriend")) ? 1 : 0;
            element.option = friend.Call<string>("getOption");
            
            result.Add(element);
		}
		
		return result;
		
	}

	
	public static ArrayList getRankingPreviousWithStage(string stageId) {
		
		ArrayList result = new ArrayList();
		
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getRankingPreviousWithStage", stageId);
		
		int size = array.Call<int>("size");
		
		if(size == 0) {
		  asyncFetchRankingPreviousWithStage(stageId);
		  return result;
		}
		
		for(int i=0; i<size; i++) {
            cRanking element = new cRanking();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            AndroidJavaObject friend = obj.Call<AndroidJavaObject>("getFriend");
            
            element.friend.talbetoId = friend.Call<string>("getTalbetoId");
            element.friend.name = friend.Call<string>("getDisplayName");
            element.friend.isUsingApp = (friend.Call<bool>("isUsingApp")) ? 1 : 0;
            
            element.rank = obj.Call<int>("getRank");
            element.score = obj.Call<int>("getScore");
            
            element.isFriend = (obj.Call<bool>("isFriend")) ? 1 : 0;
            element.option = friend.Call<string>("getOption");
            
            result.Add(element);
		}
		
		return result;
		
	}
	
	public static ArrayList getRankingStage(string stageId) {
		
		ArrayList result = new ArrayList();
		
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getRankingStage", stageId);
		
		int size = array.Call<int>("size");
		
		if(size == 0) {
		  asyncFetchRankingStage(stageId);
		  return result;
		}
		
		for(int i=0; i<size; i++) {
            cRanking element = new cRanking();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            AndroidJavaObject friend = obj.Call<AndroidJavaObject>("getFriend");
            
            element.friend.talbetoId = friend.Call<string>("getTalbetoId");
            element.friend.name = friend.Call<string>("getDisplayName");
            element.friend.isUsingApp = (friend.Call<bool>("isUsingApp")) ? 1 : 0;
            
            element.rank = obj.Call<int>("getRank");
            element.score = obj.Call<int>("getScore");
            
            element.isFriend = (obj.Call<bool>("isFriend")) ? 1 : 0;
            element.option = friend.Call<string>("getOption");
            
            result.Add(element);
		}
		
		return result;
		
	}
	
	/* アイコン取得 */
	
	public static void asyncFetchDisplayName(string talbetoId) {
		string methodName = MethodBase.GetCurrentMethod().Name+talbetoId;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchDisplayName", talbetoId);
	}
	
	public static void asyncFetchIconForcibly(string talbetoId) {
		string methodName = MethodBase.GetCurrentMethod().Name+talbetoId;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		activeIcons.Remove(talbetoId);
		talbeto.CallStatic("asyncFetchIconForcibly", talbetoId);
	}
	
	public static void asyncFetchIcon(string talbetoId) {
		string methodName = MethodBase.GetCurrentMethod().Name+talbetoId;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
		
		talbeto.CallStatic("asyncFetchIcon", talbetoId);
	}
	
	public static bool checkIcon(string talbetoId) {
		if(activeIcons[talbetoId] != null) {
			return true;
		}
		
		bool exists = talbeto.CallStatic<bool>("checkIcon", talbetoId);
		return exists;
	}
	
	public static Texture2D getIconTexture(string talbetoId) {
		
		if(activeIcons[talbetoId] != null) {
			return activeIcons[talbetoId] as Texture2D;
		}
		
		Texture2D icon = new Texture2D(0, 0);
		icon.LoadImage(talbeto.CallStatic<byte[]>("getIcon", talbetoId));
		
		activeIcons[talbetoId] = icon;
		
		return icon;
		
	}
	
	/* 設定変更 */
	
	public static void asyncUpdateDisplayName(string displayName) {
		string methodName = MethodBase.GetCurrentMethod().Name+displayName;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		addTempCover();
		settinUploadCount ++;
		talbeto.CallStatic("asyncUpdateDisplayName", displayName);
	}
	
	
	public static void asyncUpdateIcon(byte[] bytes) {
		string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
		
		addTempCover();
		settinUploadCount ++;
		talbeto.CallStatic("asyncUpdateIcon", bytes);
	}
	
	/* promotion */
	
	public static void asyncFetchRelatedItems() {
		string methodName = MethodBase.GetCurrentMethod().Name;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchRelatedItems");
	}
	
	public static bool checkRelatedItemListEmpty() {
		
		bool result = talbeto.CallStatic<bool>("checkRelatedItemListEmpty");
		
		return result;
	}
	
	public static ArrayList getRelatedItem() {
	
		ArrayList result = new ArrayList();
		
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getRelatedItem");
		
		int size = array.Call<int>("size");
		
		for(int i=0; i<size; i++) {
            cRelatedItem element = new cRelatedItem();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            
            element.index = i;
            element.url = obj.Call<string>("getUrl");
            element.sizeType = obj.Call<int>("getSizeType");
            element.bannerUrlPortrait = obj.Call<string>("getBannerUrlPortrait");
            element.bannerUrlLandscape = obj.Call<string>("getBannerUrlLandscape");
            element.position = obj.Call<int>("getPosition");
            
            element.showAsNewUntil = talbeto.CallStatic<string>("getDateStringFromDate", obj.Call<AndroidJavaObject>("getShowAsNewUntil"));
            element.showUntil = talbeto.CallStatic<string>("getDateStringFromDate", obj.Call<AndroidJavaObject>("getShowUntil"));
            
            if(obj.Call<string>("getTypeAsString").Equals("app")) {
              element.frindsLength = talbeto.CallStatic<int>("getRelatedItemFriendsSize", i);
            }

            result.Add(element);
		}
		
		return result;
		
	}
	
	public static ArrayList getRelatedAppFriends(int appIndex, int length) {
	
		ArrayList result = new ArrayList();
		
		if(length == 0) return result;
		
		AndroidJavaObject items = talbeto.CallStatic<AndroidJavaObject>("getRelatedItem");
		
		AndroidJavaObject app = items.Call<AndroidJavaObject>("get", appIndex);
		
		AndroidJavaObject array = app.Call<AndroidJavaObject>("getFriends");
		
		int size = array.Call<int>("size");
		
		for(int i=0; i<size; i++) {
            cFriend element = new cFriend();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            
            element.talbetoId = obj.Call<string>("getTalbetoId");
            element.name = obj.Call<string>("getDisplayName");
            element.isUsingApp = (obj.Call<bool>("isUsingApp")) ? 1 : 0;
            
            result.Add(element);
		}
		
		return result;
		
	}
	
	
	public static void asyncFetchBanner(string url) {
		string methodName = MethodBase.GetCurrentMethod().Name+url;
		if(currentActionName.Equals(methodName)) {
			return;
		}
		currentActionName = methodName;
	
		talbeto.CallStatic("asyncFetchBanner", url);
	}
	
	public static bool checkBanner(string url) {
		
		bool result = talbeto.CallStatic<bool>("checkBanner", url);
    
    if(!result) {
      asyncFetchBanner(url);
    }
    
		return result;
	}
	
	public static Texture2D getBannerTexture(string url) {
		
		Texture2D banner = new Texture2D(0, 0, TextureFormat.RGBA32, false);
		banner.LoadImage(talbeto.CallStatic<byte[]>("getBanner", url));

		return banner;
		
	}
	
	
	/* Present */
	
	public static void asyncSendPresent(string toUserId, string category, string content, string template) {
		talbeto.CallStatic("asyncSendPresent", toUserId, category, content, template);
	}
	
	public static bool checkPresentListEmpty() {
					
		return talbeto.CallStatic<bool>("checkPresentListEmpty");
		
	}
	
	public static ArrayList getPresentList() {
	
		ArrayList result = new ArrayList();
		
		if(talbeto == null) return result;
		
		AndroidJavaObject array = talbeto.CallStatic<AndroidJavaObject>("getPresentList");
		
		int size = array.Call<int>("size");

		for(int i=0; i<size; i++) {
            cPresent element = new cPresent();
            AndroidJavaObject obj = array.Call<AndroidJavaObject>("get", i);
            
            element.presentId = obj.Call<string>("getId");
            element.category = obj.Call<string>("getCategory");
            element.content = obj.Call<string>("getContent");
            element.sentFrom.talbetoId = obj.Call<AndroidJavaObject>("getSentFrom").Call<string>("getTalbetoId");
            element.sentFrom.name = obj.Call<AndroidJavaObject>("getSentFrom").Call<string>("getDisplayName");
            
            result.Add(element);
		}
		
		return result;
		
	}
	
	public static void asyncFetchPresents() {
		talbeto.CallStatic("asyncFetchPresents");
	}
	
	public static void asyncReceivePresent(string presentId) {
		talbeto.CallStatic("asyncReceivePresent", presentId);
	}
	
	/* game */
	
	public static void startPlay() {
		if(talbeto == null) {
			score = 0;
			return;
		}

		talbeto.CallStatic("startPlay");
	}
	
	public static int getScore() {
		if(talbeto == null) return score;
		
		return talbeto.CallStatic<int>("getScore");
	}
	
	public static void setScore(int newScore) {
		if(talbeto == null) {
			score = newScore;
			return;
		}
		
		talbeto.CallStatic("setScore", newScore);
	}
	
	public static void copyText(string text) {
		try {
			talbeto.CallStatic("copyText", text);
			if(promptMessageCallback != null) promptMessageCallback("CopySuccess");
		} catch(Exception e) {
			if(promptMessageCallback != null) promptMessageCallback("CopyFailed");
		}
	}
	
	void RecieveTalbetoMessage(string message) {
		
		Debug.Log("message:"+message);		
		append(message);
				
		if(message.IndexOf("ALERT") >= 0) {
			settinUploadCount = 0;
			isAsyncUpdateGraphDiff = false;
			isNowLogin = false;
			removeTempCover();
			alertMessage(message);
			
			if(message.IndexOf("asyncUpdateDisplayName") >= 0 && asyncUpdateDisplayNameErrorCallback != null) {
			  asyncUpdateDisplayNameErrorCallback();
			}
		}else if(message.IndexOf("ERROR") >= 0) {
			settinUploadCount = 0;
			isAsyncUpdateGraphDiff = false;
			isNowLogin = false;
			removeTempCover();
			if(promptMessageCallback != null) promptMessageCallback(message.Substring(Math.Max(message.IndexOf("/"), 0)));
			
			if(errorMessageCallback != null) errorMessageCallback(message);
			
			if(message.IndexOf("asyncUpdateDisplayName") >= 0 && asyncUpdateDisplayNameErrorCallback != null) {
			  asyncUpdateDisplayNameErrorCallback();
			}
		}else if(message.Equals("asyncAutoLogin")) {
		  afterLogin();		  
			isNowLogin = false;
			removeTempCover();
			if(asyncLoginCallback != null) {
				asyncLoginCallback();
			}
		}else if(message.Equals("activateFacebookSession")) {
		  
		  removeTempCover();
		}else if(message.Equals("asyncRegisterInviteCode")) {
			
			removeTempCover();
		
		
			if(asyncRegisterInviteCodeCallback != null) asyncRegisterInviteCodeCallback();
		}else if(message.Equals("asyncUpdateGraphDiff")
		      || message.Equals("asyncUpdateGraphDiffWithFacebook")) {
		  isAsyncUpdateGraphDiff = false;
		  if(asyncUpdateGraphDiffCallback != null) {
		    asyncUpdateGraphDiffCallback();
		  }
		  asyncFetchFriends();
		  removeTempCover();
		  
		}else if(message.IndexOf("asyncFetchRankingCurrentWithStage") >=0) {
		   
			string[] results = message.Split('_');
			
			if(asyncFetchRankingCurrentWithStageCallback != null) asyncFetchRankingCurrentWithStageCallback(results[1]);
		  
		  rankingTimeLimit = results[2];
		  if(setRankingTimeLimitCallback != null) setRankingTimeLimitCallback();
		  
		  
		}else if(message.IndexOf("asyncFetchRankingPreviousWithStage") >=0) {
		  
			string result = message.Substring(message.IndexOf("_") + 1);
			
			if(asyncFetchRankingPreviousWithStageCallback != null) asyncFetchRankingPreviousWithStageCallback(result);
		  
		}else if(message.IndexOf("asyncFetchRankingStage") >=0) {
		  
			string result = message.Substring(message.IndexOf("_") + 1);
			
			if(asyncFetchRankingStageCallback != null) asyncFetchRankingStageCallback(result);
			
		}else if(message.IndexOf("asyncSendScoreWithStage") >=0) {
			
			string[] results = message.Split('_');
			
			if(asyncSendScoreWithStageCallback != null) asyncSendScoreWithStageCallback(results[1]);
		  
		  rankingTimeLimit = results[2];
		  if(setRankingTimeLimitCallback != null) setRankingTimeLimitCallback();
		  
		}else if(message.IndexOf("asyncFetchIcon") >=0) {
			
			string result = message.Substring(message.IndexOf("_") + 1);
			
			if(asyncFetchIconCallback != null) asyncFetchIconCallback(result);
			
		}else if(message.IndexOf("asyncFetchDisplayName") >=0) {
			
			string result = message.Substring(message.IndexOf("_") + 1);
			
			if(asyncFetchDisplayNameCallback != null) asyncFetchDisplayNameCallback(result);
			
		}else if(message.Equals("asyncUpdateDisplayName")) {
			settinUploadCount --;
			if(settinUploadCount <= 0) {
				if(asyncUpdateDisplayNameCallback != null) asyncUpdateDisplayNameCallback();
				removeTempCover();
			}
		}else if(message.Equals("asyncUpdateIcon")) {
			settinUploadCount --;
			if(settinUploadCount <= 0) {
				if(asyncUpdateIconCallback != null) asyncUpdateIconCallback();
				removeTempCover();
			}
			
			asyncFetchIconForcibly(myId);
			
		}else if(message.Equals("asyncBindFacebookAccount")) {
		  
		  updateTalbetoId();
			
		  if(asyncAccountBindCallback != null) asyncAccountBindCallback();
		  if(asyncBindFacebookAccountCallback != null) asyncBindFacebookAccountCallback();
		  
		  asyncUpdateGraphDiff();
		  removeTempCover();
		  
		}else if(message.Equals("asyncUnbindFacebookAccount")) {
		  
		  if(asyncAccountBindCallback != null) asyncAccountBindCallback();
		  if(asyncBindFacebookAccountCallback != null) asyncBindFacebookAccountCallback();
		  
		  asyncUpdateGraphDiff();
		  removeTempCover();
		  
		}else if(message.Equals("asyncBindTwitterAccount")) {
		  
		  updateTalbetoId();
			
		  if(asyncAccountBindCallback != null) asyncAccountBindCallback();
		  if(asyncBindTwitterAccountCallback != null) asyncBindTwitterAccountCallback();
		  
		  asyncUpdateGraphDiff();
		  removeTempCover();
		  
		}else if(message.Equals("asyncUnbindTwitterAccount")) {
		  
		  if(asyncAccountBindCallback != null) asyncAccountBindCallback();
		  if(asyncBindTwitterAccountCallback != null) asyncBindTwitterAccountCallback();
		  
		  asyncUpdateGraphDiff();
		  removeTempCover();
		  
		}else if(message.Equals("asyncFetchFriends")) {
		  
		  if(asyncFetchFriendsCallback != null) asyncFetchFriendsCallback();
		  
		  if(promptMessageCallback != null) promptMessageCallback("asyncFetchFriends");
		  
		}else if(message.Equals("asyncFetchRelatedItems")) {
		  
		  if(asyncFetchRelatedItemsCallback != null) asyncFetchRelatedItemsCallback();
		  
		}else if(message.IndexOf("asyncFetchBanner") >=0) {
			
			string result = message.Substring(message.IndexOf("_") + 1);
			
			if(asyncFetchBannerCallback != null) asyncFetchBannerCallback(result);
			
		}else if(message.IndexOf("asyncSendPresent") >=0) {
			string[] results = message.Split('_');
			//results[1]はカテゴリ名
			if(results[1].IndexOf("Request") >=0 && asyncRequestLifeCallback != null) asyncRequestLifeCallback(results[2]);
			else if(results[1].IndexOf("Life") >=0 && asyncSendLifeCallback != null) asyncSendLifeCallback(results[2]);
		}else if(message.Equals("asyncFetchPresents")) {
		  if(asyncFetchPresentsCallback != null) asyncFetchPresentsCallback();
		}else if(message.IndexOf("asyncReceivePresent") >=0) {
		  
		  string result = message.Substring(message.IndexOf("_") + 1);
			
		  if(asyncReceivePresentCallback != null) asyncReceivePresentCallback(result);
		  
		}else if(message.Equals("receiveNotification")) {
			receiveNotification();
		}
	}
	
	public static void append(string message) {

	}
	
	public static void alertNotLogin() {
		
		alertMessage("NotLogin");
	
	}
	
	public static void alertMessage(string message) {
		
		if(alertMessageCallback != null) {
			alertMessageCallback(message);
		}
	}
	
	public static void addTempCover() {
      if(GameObject.Find("TalbetoLoadingCover") != null) return;
      
      GameObject loadingCoverPrefab =  Resources.Load("Prefabs/Dialogs/TalbetoLoadingCover") as GameObject;
      GameObject loadingCover = Instantiate(loadingCoverPrefab) as GameObject;
      loadingCover.name = "TalbetoLoadingCover";
      loadingCover.transform.parent = GameObject.Find(GLOBAL_MANAGER_NAME).transform;
      
    }
    
    public static void removeTempCover() {
      
      if(GameObject.Find("TalbetoLoadingCover") == null) return;
      Destroy(GameObject.Find("TalbetoLoadingCover"));
    }
	
	public static void resetDuplicationMethodProtection() {
		currentActionName = string.Empty;
	}

}
