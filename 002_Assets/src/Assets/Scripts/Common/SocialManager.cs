/*
 * Wraps Unity's Social API for sign-in, achievement reporting and one leaderboard score. Each
 * request's outcome is passed to ChariGoogleAnalytics.SendSocialEvent. login must succeed first,
 * because SendAchievement and SendGrandPrixScore return without doing anything while
 * Social.localUser is not authenticated. Each Achieved method pairs a platform achievement id with
 * a local key. SendAchievement uses that key as a PlayerPrefs "already sent" flag, and through the
 * static tempKeyName as an in-flight marker, so a finished or pending achievement is not reported
 * again. All results arrive later in callbacks.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

/// <summary>
/// ソーシャル連携のアチーブメントを管理するスクリプト.
/// </summary>
public class SocialManager : MonoBehaviour
{
	/// <summary>アチーブメント名 スーパームーン</summary>
	const string FIRST_MOON = "ArchveFirstChallengeMoon" ;
	/// <summary>アチーブメント名 オールコンプリート</summary>
	const string COMPLETE_GALAXY_TOUR = "ArchveCompleteGalaxyTour";
	/// <summary>アチーブメント名 チームワークマスター</summary>
	const string FIRST_GALAXY_TOUR = "ArchveFirstChallengeGalaxyTour" ;
	/// <summary>アチーブメント名 10000kmドライバー</summary>
	const string TEN_THOUSANDS_M_GRANDPRIX = "Archve10000mGrandPrix";
	/// <summary>アチーブメント名 最速のレーシングドライバー</summary>
	const string FIRST_GRANDPRIX = "ArchveFirstChallengeGrandPrix";

	/// <summary>一時的に送るキーを保存</summary>
	static string tempKeyName = string.Empty;
		
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	/// <summary>
	/// ログインします.
	/// </summary>
	public static void login()
	{
		string action = "GameCenter Authenticate" ;
		action = "GooglePlayService Authenticate";
		// The callback runs when the platform finishes. Success only changes the analytics label,
		// and nothing is stored locally.
		Social.localUser.Authenticate((bool success) => {
			string label ;
			if( success ) {
				label = "Authenticated";
			} else {
				label = "Failed to authenticate";
			}
			ChariGoogleAnalytics.SendSocialEvent( action, label );
		});
	}
	
	/// <summary>
	/// アチーブメント送信 スーパームーンコンプリート
	/// </summary>
	public static void AchievedFirstChallengeMoon()
	{
		string id = "ACHIEVEMENT_ID_FIRST_MOON" ;
		SendAchievement( id, FIRST_MOON );
	}
	/// <summary>
	/// アチーブメント送信 ギャラクシーツアー　オールコンプリート
	/// </summary>
	public static void AchievedCompleteGalaxyTour()
	{
		string id = "ACHIEVEMENT_ID_COMPLETE_GALAXY_TOUR";
		SendAchievement( id, COMPLETE_GALAXY_TOUR );
	} 
	/// <summary>
	/// アチーブメント送信 ギャラクシーツアー　初クリア
	/// </summary>
	public static void AchievedFirstChallengeGalaxyTour()
	{
		string id = "ACHIEVEMENT_ID_FIRST_GALAXY_TOUR" ;
		SendAchievement( id, FIRST_GALAXY_TOUR ) ;
	} 
	/// <summary>
	/// アチーブメント送信 10kmドライバー
	/// </summary>
	public static void Achieved10000mGrandPrix()
	{
		string id = "ACHIEVEMENT_ID_10000M_GRANDPRIX";
		SendAchievement( id, TEN_THOUSANDS_M_GRANDPRIX );
	}
	/// <summary>
	/// アチーブメント送信  ＧＰ初クリア
	/// </summary>
	public static void AchievedFirstChallengeGrandPrix()
	{
		string id = "ACHIEVEMENT_ID_FIRST_GRANDPRIX";
		SendAchievement( id, FIRST_GRANDPRIX );
	}
	/// <summary>
	/// Sends the achievement.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="key">Key.</param>
	public static void SendAchievement( string id, string key ) {
		//認証されていない || 送信済み || 現在送信中 ? return
		if (!Social.localUser.authenticated 
		    || PlayerPrefs.GetInt (key, 0) != 0
		    || tempKeyName.Equals ( key ))
		{
			return;
		}
		// Only one key is held at a time. A call for another achievement replaces it, and the
		// callback below clears it whatever the result.
		tempKeyName = key;
		//送るキーを取得 送信中にする
		
		Social.ReportProgress ( id, 100.0f, (bool success) => {
			tempKeyName = string.Empty;
			string label ;
			if( success ) {
				label = key; 
				switch( key ) {
				case FIRST_MOON:
					label = "Play MOON";
					break;
				case FIRST_GRANDPRIX:
					label = "Play GrandPrix";
					break;
				case FIRST_GALAXY_TOUR:
					label = "Play GalaxyTour";
					break;
				case TEN_THOUSANDS_M_GRANDPRIX:
					label = "Get GrandPrix 10000m";
					break;
				case COMPLETE_GALAXY_TOUR:
					label = "Completed GalaxyTour(without Extra)";
					break;
				default:
					label = "null";
					break;
				}
				// Storing 1 under the key makes later calls for this achievement return early at
				// the PlayerPrefs check, across restarts. On failure nothing is stored, so the
				// next call tries again.
				PlayerPrefs.SetInt ( key, 1 );
			} else {
				label = "Error";
			}
			ChariGoogleAnalytics.SendSocialEvent( "Achievement", label );
		} );
	}
	
	/// <summary>
	/// ランキング送信
	/// </summary>
	/// <param name="score">送信するスコア</param>
	public static void SendGrandPrixScore( int score )
	{
		//Android
		string id = "LEADERBOARD_ID_GRANDPRIX";
		
		//認証されていない ? return
		if (!Social.localUser.authenticated)
		{
			return;
		}
		//スコアを記録して報告する
		Social.ReportScore (score, id, (bool success) => {
			string action;
			action = "Leaderboard";
			string label;
			if( success ) {
				label = "GrandPrix";
			} else {
				label = "Error";
			}
			ChariGoogleAnalytics.SendSocialEvent( action, label, score );
		} );
	}
	
}
