/*
 * Debug scene for the friend and ranking features, drawn entirely with immediate-mode GUILayout.
 * Start sets an inset area, clears the score and ranking state, and subscribes to
 * TalbetoController's current-ranking callback; OnDestroy removes that subscription. OnGUI shows a
 * back button, the life counter, present pickup, and registration, login and binding status. Only
 * for logged-in members, it also shows up to five friends with life and request buttons, plus a
 * score field with submit, update and show buttons. The ranking callback clears IsUpdating and
 * stores the fetched list.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using Binding;
public class SceneTalbeToTest : AbstractSceneBase
{
	protected const string TEST_STAGE_ID = "test";

	protected Rect ScreenRect { set; get; }
	protected int MyScore { set; get; }
	protected string TextScore { set; get; }
	protected bool IsUpdating { set; get; }
	protected ArrayList RankingList { set; get; }
	protected string PhoneNumber { set; get; }
	protected string VerifyNumber { set; get; }

	private void Start()
	{
		this.ScreenRect = new Rect(16, 16, Screen.width - 32, Screen.height - 32);

		this.TextScore = string.Empty;
		this.IsUpdating = false;
		this.RankingList = new ArrayList(0);

		this.PhoneNumber = string.Empty;
		this.VerifyNumber = string.Empty;

		// Paired with the removal in OnDestroy, so the static event does not keep calling a
		// destroyed scene.
		TalbetoController.asyncFetchRankingCurrentWithStageCallback += this.gotTalbetoCurrentRankingData;
	}

	private void OnDestroy()
	{
		TalbetoController.asyncFetchRankingCurrentWithStageCallback -= this.gotTalbetoCurrentRankingData;
	}

	public override void OpenScene()
	{
	}

	public override void CloseScene()
	{
	}

	private void Update()
	{

	}

	/// <summary>
	/// Unity calls OnGUI several times per frame, once per GUI event. Every Begin call therefore
	/// needs its matching End on each pass, and a button's click branch runs only in the pass that
	/// handles the click.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin.name = "List Item";
		GUI.skin.label.fontSize = 24;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.button.fontSize = 24;
		GUI.skin.textField.fontSize = 24;
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		GUILayout.BeginArea(this.ScreenRect);

		GUILayout.BeginVertical();
		{
			if( GUILayout.Button("Back", GUILayout.Width(100), GUILayout.Height(50)) ) {
				AudioManager.SeOut( SeDataIndex.SE_CANCEL );
				AppManager.ShowScene( SceneName.SceneMainMenu.ToString(), true );
			}
		}
		GUILayout.Space(24);

		GUILayout.BeginHorizontal();
		{
			GUILayout.BeginVertical("box");
			{
				// The label reads the life count and the refill-time text on every pass, so it
				// stays current without any local state.
				if( GUILayout.Button("LIFE[" + LifeManager.Life() + "] " + LifeManager.GetLifeIncrementalRestTimeString(), GUILayout.Width(160), GUILayout.Height(32)) ) {
					// Spends a life only when one is left; at zero it plays the error sound and
					// the count stays the same.
					if( 0 < LifeManager.Life() ) {
						AudioManager.SeOut( SeDataIndex.SE_COURSE_KETTEI );
						LifeManager.DecrementLife();
					}
					else {
						AudioManager.SeOut( SeDataIndex.SE_ERROR );
					}
				}

	            GUILayout.BeginHorizontal();
				if( GUILayout.Button("Add", GUILayout.Width(128), GUILayout.Height(64)) ) {
					AudioManager.SeOut( SeDataIndex.SE_CURSOR );
					LifeManager.IncrementLife();
		    	}
		    	if( PresentManager.hasPresent() ) {
		    		if( GUILayout.Button("GetPresent", GUILayout.Width(128), GUILayout.Height(64)) ) {
						AudioManager.SeOut( SeDataIndex.SE_CURSOR );
		    			PresentManager.getPresents();
		    		}
		    	}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical("box");
			{
				GUILayout.Label("Registered:" + TalbetoController.hasRegistered());
	            GUILayout.BeginHorizontal();
	            {
				GUILayout.BeginVertical();
				GUILayout.EndVertical();
					if( GUILayout.Button("Regist(FB)", GUILayout.Width(128), GUILayout.Height(64)) ) {
						AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					}
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical("box");
			{
				GUILayout.Label("Loggedin:" + TalbetoController.isLoggedinMember());
	            GUILayout.BeginHorizontal();
	            {
					if( GUILayout.Button("Login(PN)", GUILayout.Width(128), GUILayout.Height(64)) ) {
						AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					}
					if( GUILayout.Button("Login(FB)", GUILayout.Width(128), GUILayout.Height(64)) ) {
						AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					}
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical("box");
			{
				GUILayout.EndVertical();
			}
			GUILayout.BeginVertical("box");
			{
				GUILayout.Label("Binded(FB):" + TalbetoController.hasBindedFacebook());
				if( GUILayout.Button("Bind(FB)", GUILayout.Width(128), GUILayout.Height(64)) ) {
					AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					TalbetoController.asyncBindFacebookAccount();
				}
			}
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();

		// Everything below, the friend list and the score tools, is drawn only for logged-in
		// members.
		if( TalbetoController.isLoggedinMember() ) {

		GUILayout.BeginVertical("box");
		{
			ArrayList friendsList = TalbetoController.getFriendsList();
			GUILayout.Label("Friends:" + friendsList.Count, GUILayout.MinWidth(128) );
		    GUILayout.BeginHorizontal();
		        if( GUILayout.Button("Update", GUILayout.Width(128), GUILayout.Height(64)) ) {
					AudioManager.SeOut( SeDataIndex.SE_KETTEI );
		    		// Runs the empty-list check before asking for the graph diff. The friend list
		    		// is read again on every pass, so any change shows on the next pass.
		    		TalbetoController.checkFriendsListEmpty();
					TalbetoController.asyncUpdateGraphDiff();
		    	}
				for( int i = 0 ; i < friendsList.Count ; ++ i) {
			       	GUILayout.BeginVertical("box");
					{
						cFriend friend = (cFriend)friendsList[i];
						GUILayout.Label("name:" + friend.name, GUILayout.Width(192) );
						GUILayout.Label("id:" + friend.talbetoId, GUILayout.Width(192) );
			    		// Each button is drawn only while PresentManager allows that action for
			    		// this friend's id.
			    		if( PresentManager.CheckEnableSendLife(friend.talbetoId) ) {
				    		if( GUILayout.Button("SendLife", GUILayout.Width(192), GUILayout.Height(64)) ) {
								AudioManager.SeOut( SeDataIndex.SE_KETTEI );
								PresentManager.SendLife(friend.talbetoId);
				    		}
			    		}
			    		if( PresentManager.CheckEnableRequest(friend.talbetoId) ) {
				    		if( GUILayout.Button("SendRequest", GUILayout.Width(192), GUILayout.Height(64)) ) {
								AudioManager.SeOut( SeDataIndex.SE_KETTEI );
								PresentManager.SendRequest(friend.talbetoId);
				    		}
			    		}
			    	}
					GUILayout.EndVertical();
					// Breaks after the entry at index 4, so at most five friends are drawn.
					if( 4 <= i) {
						break;
					}
				}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();

		GUILayout.BeginHorizontal();
		{
			GUILayout.BeginVertical("box");
			{
			 GUILayout.BeginHorizontal();
			 {
				GUILayout.Label("Score:", GUILayout.Width(80), GUILayout.Height(64));
	        	// The field is refilled from MyScore on every pass, so only input that parses
	        	// survives. For example, 1234567 becomes 999999, -5 becomes 0 and an empty field
	        	// becomes 0; any other text is replaced by the last valid score on the next pass.
	        	this.TextScore = GUILayout.TextField(this.MyScore.ToString(), GUILayout.Width(96), GUILayout.Height(64) );

				int result = 0; // return value for TryParse()
				if( int.TryParse(this.TextScore, out result) ) {
					this.MyScore = Mathf.Clamp( result, 0, 999999 );
				}
				else if( this.TextScore == string.Empty ) {
					this.MyScore = 0;
				}
			 }
			 GUILayout.EndHorizontal();
				if( GUILayout.Button("Submit", GUILayout.Width(128), GUILayout.Height(64)) ) {
					AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					FriendRankingManager.SendScore( this.MyScore );
	        	}

				// The label shows dashes while FriendRankingManager reports a fetch in progress,
				// but the button can still be clicked.
				if( GUILayout.Button( (FriendRankingManager.IsFetchingFriendRankingData) ? "  --  " : "Update", GUILayout.Width(128), GUILayout.Height(64)) ) {
					AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					// gotTalbetoCurrentRankingData clears this again when the ranking arrives.
					this.IsUpdating = true;
					FriendRankingManager.UpdateRanking();
				}

				if( GUILayout.Button("Show", GUILayout.Width(128), GUILayout.Height(64)) ) {
					AudioManager.SeOut( SeDataIndex.SE_KETTEI );
					FriendRanking.ShowRankingDialog(false);
	        	}
			}
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
		} // TalbetoController.isLoggedinMember()

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	// UI bindings.
	public void gotTalbetoCurrentRankingData(string stageId)
	{
		// The stageId argument plays no part: any result clears the flag and replaces RankingList.
		this.IsUpdating = false;
		this.RankingList = TalbetoController.getRankingCurrentFriendBattle();
	}
}
