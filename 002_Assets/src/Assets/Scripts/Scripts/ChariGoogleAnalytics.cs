/*
 * Sends the game's analytics hits through GoogleAnalyticsUtils, turning stage and course numbers
 * and scene names into fixed category, action, label and screen-path strings. Initialize picks the
 * tracking ID once from the store flag and hands it to GoogleAnalyticsUtils, and every send method
 * then goes through that utility. MakeCourseLabel is shared by the course events and by the course
 * branches of SendScreen. SendScreen also reads the current stage, course and Grand Prix state
 * from MainGame and the life count from LifeManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChariGoogleAnalytics
{
	/// <summary>
	/// Holds the ID handed to GoogleAnalyticsUtils; the static constructor sets the default and
	/// Initialize may replace it.
	/// </summary>
	private static string TRACKING_ID
	{
		get;
		set;
	}

	static ChariGoogleAnalytics()
	{
		ChariGoogleAnalytics.TRACKING_ID = "UA-00000000-1";
	}

	public ChariGoogleAnalytics()
	{
	}

	/// <summary>
	/// Replaces the default ID only when AppManager's store flag is set, then forwards whichever ID
	/// results, so a second call forwards the same value again.
	/// </summary>
	public static void Initialize()
	{
		if (AppManager.IsAmazonStore)
		{
			ChariGoogleAnalytics.TRACKING_ID = "UA-00000000-3";
		}
		GoogleAnalyticsUtils.SetTrackingId(ChariGoogleAnalytics.TRACKING_ID);
	}

	/// <summary>
	/// Builds the event label for a course. Stages at or above AppConst.SpecialStageIDStart are
	/// looked up in a fixed name table keyed 101 to 105, and any other number gets an unknown
	/// label: stage 107, course 2 gives "(unknown stage 107) 2". Lower stages get a zero-padded
	/// tour label: stage 3, course 2 gives "GalaxyTour 03-2".
	/// </summary>
	private static string MakeCourseLabel(int stageNo, int courseNo)
	{
		string str;
		if (stageNo >= AppConst.SpecialStageIDStart)
		{
			Dictionary<int, string> specialStageNames = new Dictionary<int, string>()
			{
				{ 101, "MOON" },
				{ 102, "GAIM" },
				{ 103, "SHIN-CHAN" },
				{ 104, "TATSUJIN" },
				{ 105, "COSMOPIC" }
			};
			if (!specialStageNames.ContainsKey(stageNo))
			{
				str = string.Format("(unknown stage {0}) {1}", stageNo, courseNo);
			}
			else
			{
				str = string.Format("{0} {1}", specialStageNames[stageNo], courseNo);
			}
		}
		else
		{
			str = string.Format("GalaxyTour {0:00}-{1}", stageNo, courseNo);
		}
		return str;
	}

	public static void SendCoursePlayEvent(int stageNo, int courseNo)
	{
		GoogleAnalyticsUtils.SendEvent("CharisoDX2", "PlayCourse", ChariGoogleAnalytics.MakeCourseLabel(stageNo, courseNo), 0);
	}

	public static void SendDatabaseLoadingTime(string label, long value)
	{
		GoogleAnalyticsUtils.SendEvent("CharisoDX2", "Database LoadingTime", label, value);
	}

	public static void SendGrandPrixPlayEvent()
	{
		GoogleAnalyticsUtils.SendEvent("CharisoDX2", "PlayGrandPrix", "PlayGrandPrix", 0);
	}

	public static void SendInitialCourseClearEvent(int stageNo, int courseNo)
	{
		GoogleAnalyticsUtils.SendEvent("CharisoDX2", "ClearCourseInitially", ChariGoogleAnalytics.MakeCourseLabel(stageNo, courseNo), 0);
	}

	public static void SendMainMenuLoadingTime(string label, long value)
	{
		GoogleAnalyticsUtils.SendEvent("CharisoDX2", "MainMenu LoadingTime", label, value);
	}

	/// <summary>
	/// Maps a scene or dialog name to a screen path and sends it; the course and Grand Prix
	/// branches also send a "Life" event whose value is LifeManager.Life(). A name that matches no
	/// branch leaves the path empty, and that empty path is still logged and sent.
	/// </summary>
	public static void SendScreen(string screenName)
	{
		string str = string.Empty;
		if (screenName == "/Splash")
		{
			str = "/Splash";
		}
		else if (screenName == SceneName.TitleScene.ToString())
		{
			str = "/Title";
		}
		else if (screenName == SceneName.SceneMainMenu.ToString())
		{
			str = "/MainMenu";
		}
		else if (screenName == SceneName.SceneStageSelect.ToString())
		{
			str = "/GalaxyTour";
		}
		else if (screenName == SceneName.SceneCourseSelect.ToString())
		{
			// The path carries the current MainGame.stageNo, so stage 3 gives "/CourseSelect/3".
			str = string.Concat("/CourseSelect/", MainGame.stageNo);
		}
		else if (screenName == SceneName.SceneShop.ToString())
		{
			str = "/Shop";
		}
		else if (screenName == SceneName.SceneSpecialStage.ToString())
		{
			str = "/SpecialStage";
		}
		else if (screenName == SceneName.SceneFriendBattle.ToString())
		{
			str = "/GrandPrix";
		}
		else if (screenName == SceneName.SceneCredit.ToString())
		{
			str = "/Credits";
		}
		else if (screenName == SceneName.SceneTalbetoConfig.ToString())
		{
			str = "/Setting";
		}
		else if (screenName == "LifeZero")
		{
			str = "/LifeEmptyDialog";
		}
		else if (screenName == "PlayCourse")
		{
			// A Grand Prix path has no stage or course in it; normal play at stage 3, course 2
			// builds "/PlayCourse/3/2".
			if (!MainGame.IsGrandPrix)
			{
				str = string.Concat(new object[] { "/", screenName, "/", MainGame.stageNo, "/", MainGame.courseNo });
				GoogleAnalyticsUtils.SendEvent("Life", "Play Course", ChariGoogleAnalytics.MakeCourseLabel(MainGame.stageNo, MainGame.courseNo), LifeManager.Life());
			}
			else
			{
				str = "/PlayGrandPrix";
				GoogleAnalyticsUtils.SendEvent("Life", "Play GranPrix", "GranPrix", LifeManager.Life());
			}
		}
		else if (screenName == "GoalCource")
		{
			str = string.Concat(new object[] { "/GoalCourceDialog/", MainGame.stageNo, "/", MainGame.courseNo });
			GoogleAnalyticsUtils.SendEvent("Life", "Goal Course", ChariGoogleAnalytics.MakeCourseLabel(MainGame.stageNo, MainGame.courseNo), LifeManager.Life());
		}
		else if (screenName == "MissPlay")
		{
			if (!MainGame.IsGrandPrix)
			{
				str = string.Concat(new object[] { "/MissCourceDialog/", MainGame.stageNo, "/", MainGame.courseNo });
				GoogleAnalyticsUtils.SendEvent("Life", "Miss Course", ChariGoogleAnalytics.MakeCourseLabel(MainGame.stageNo, MainGame.courseNo), LifeManager.Life());
			}
			else
			{
				str = "/GrandPrixResultDialog";
				GoogleAnalyticsUtils.SendEvent("Life", "Finish GranPrix", "GranPrix", LifeManager.Life());
			}
		}
		UnityEngine.Debug.Log(string.Concat("++++++++++++++++++", str, "++++++++++++++++++++++"));
		GoogleAnalyticsUtils.SendScreen(str);
	}

	public static void SendSocialEvent(string action, string label)
	{
		GoogleAnalyticsUtils.SendEvent("Social", action, label, 0);
	}

	/// <summary>
	/// Same as the two-argument overload, but it sends score as the event value instead of 0.
	/// </summary>
	public static void SendSocialEvent(string action, string label, int score)
	{
		GoogleAnalyticsUtils.SendEvent("Social", action, label, score);
	}
}
