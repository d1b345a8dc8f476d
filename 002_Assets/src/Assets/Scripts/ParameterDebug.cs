/*
 * Draws a debug overlay with Unity's immediate-mode GUI. The overlay edits movement and pickup
 * tuning kept in public static fields, picks a course and difficulty, and stores or restores
 * parameter sets through PlayerPrefs. On each GUI pass, OnGUI draws at most one window. It chooses
 * by a chain of flags: closeWindow first, then loadDialog, then saveDialog, then courseSelect, and
 * otherwise the parameter window. The window callbacks only flip those flags on button clicks, so
 * the change shows on the next pass. Awake and OnDestroy set and clear the static IsActive, which
 * gates all drawing.
 */
using System;
using UnityEngine;

public class ParameterDebug : MonoBehaviour
{
    public GUISkin newSkin;

    /// <summary>
    /// Static fields outlive this component and are shared with any code reading ParameterDebug.
    /// Because courseSelect starts true, the course window is chosen ahead of the parameter window.
    /// </summary>
    public static bool courseSelect = true;
    public static bool loadDialog;
    private bool saveDialog;
    /// <summary>
    /// Once closeWindow is set, OnGUI draws nothing more, because no code here clears it again.
    /// </summary>
    private bool closeWindow;

    /// <summary>
    /// Sliders keep these values inside their ranges. loadSave, however, can assign any integer it
    /// parses from PlayerPrefs. notMoveCircle has no slider and changes only through loading.
    /// </summary>
    public static float speed = 30;
    public static float kasoku = 35;
    public static float jumpHeight = 12;
    public static float jumpFrames = 16;
    public static float airFrames = 2;
    public static float dropFrames = 16;
    public static float hitCircle = 0;
    public static float notMoveCircle = 50;
    public static int jumpCount = 2;
    public static bool hitMoney;
    public static bool hitBigMoney;
    public static bool hitGacha;
    public static bool hitItem;

    public static bool debugText = false;

    /// <summary>
    /// normalHard is 0 for NORMAL and 1 for HARD. courseNo is zero-based, 0 to 6. Only SelectCourse
    /// writes them.
    /// </summary>
    public static int normalHard;
    public static int courseNo;

    public static bool IsActive;

    private void OnGUI()
    {
        if (IsActive)
        {
            // Subtracting half the width centres each window. For example, a 1280-wide screen
            // gives xctr 640, so the 720-wide window spans 280 to 1000.
            int xctr = Screen.width / 2;
            // The branch order means an open load or save dialog replaces the window that opened
            // it.
            if (closeWindow)
            {

            }
            else if (loadDialog)
            {
                // The load and save windows share SelectSet. loadSave tells them apart only by
                // window id 1 versus 2, so these ids must stay distinct.
                GUI.Window(1, new Rect(xctr - 180, 20, 360, 440), SelectSet, "LOAD PARAMETER SET");
            }
            else if (saveDialog)
            {
                GUI.Window(2, new Rect(xctr - 180, 20, 360, 440), SelectSet, "SAVE PARAMETER SET");
            }
            else if (courseSelect)
            {
                GUI.Window(3, new Rect(xctr - 360, 20, 720, 440), SelectCourse, "SELECT GRANDPRIX COURSE");
            }
            else
            {
                GUI.Window(0, new Rect(xctr - 360, 20, 720, 440), ChangeParameter, "PARAMETER CHANGE");
            }
        }
    }

    private void ChangeParameter(int windowId)
    {
        GUI.skin = newSkin;

        // Each label is built before its slider writes back, so it shows the value from the
        // previous pass. The cast truncates: speed 30.9 shows as 30.
        GUI.Label(new Rect(40, 40, 120, 40), "SPEED: " + (int)speed);
        speed = GUI.HorizontalSlider(new Rect(160, 50, 160, 40), speed, 10, 60);
        GUI.Label(new Rect(40, 80, 120, 40), "ACCEL: " + (int)kasoku);
        kasoku = GUI.HorizontalSlider(new Rect(160, 90, 160, 40), kasoku, 10, 60);
        // The cast binds before the multiply, so the label moves in steps of 25. For example,
        // jumpHeight 12.7 becomes 12 and displays 300.
        GUI.Label(new Rect(40, 120, 120, 40), "ジャンプ高さ: " + (int)jumpHeight * 25);
        jumpHeight = GUI.HorizontalSlider(new Rect(160, 130, 160, 40), jumpHeight, 2, 20);
        GUI.Label(new Rect(40, 160, 120, 40), "上昇フレーム: " + (int)jumpFrames);
        jumpFrames = GUI.HorizontalSlider(new Rect(160, 170, 160, 40), jumpFrames, 1, 60);
        GUI.Label(new Rect(40, 200, 120, 40), "対空フレーム: " + (int)airFrames);
        airFrames = GUI.HorizontalSlider(new Rect(160, 210, 160, 40), airFrames, 1, 10);
        GUI.Label(new Rect(40, 240, 120, 40), "落下フレーム: " + (int)dropFrames);
        dropFrames = GUI.HorizontalSlider(new Rect(160, 250, 160, 40), dropFrames, 1, 60);
        GUI.Label(new Rect(40, 280, 120, 40), "ジャンプ回数: " + jumpCount);
        // The slider returns a float from 1 to 10, and truncation means 10 is reached only at the
        // far end. For example, 9.99 stores 9.
        jumpCount = (int)GUI.HorizontalSlider(new Rect(160, 290, 160, 40), jumpCount, 1, 10);

        GUI.Label(new Rect(400, 120, 120, 40), "吸い込み: " + (int)hitCircle * 25);
        hitCircle = GUI.HorizontalSlider(new Rect(520, 130, 160, 40), hitCircle, 0, 10);
        GUI.Box(new Rect(400, 160, 280, 190), "吸い込む物");
        hitMoney = GUI.Toggle(new Rect(480, 200, 120, 40), hitMoney, "マニー");
        hitBigMoney = GUI.Toggle(new Rect(480, 240, 120, 40), hitBigMoney, "マニー５");
        hitGacha = GUI.Toggle(new Rect(480, 280, 120, 40), hitGacha, "ガチャ");
        hitItem = GUI.Toggle(new Rect(480, 320, 120, 40), hitItem, "アイテム");

        // Setting this flag makes OnGUI draw the load window instead of this one from the next
        // pass on.
        if (GUI.Button(new Rect(120, 370, 120, 30), "LOAD"))
        {
            loadDialog = true;
        }
        if (GUI.Button(new Rect(480, 370, 120, 30), "SAVE"))
        {
            saveDialog = true;
        }

        debugText = GUI.Toggle(new Rect(20, 370, 100, 30), debugText, " DEBUG");
        if (GUI.Button(new Rect(620, 370, 80, 30), "タイトル"))
        {
            Application.LoadLevel("TitleScene");
        }

        // Clearing IsActive stops OnGUI drawing even if closeWindow were later reset.
        if (GUI.Button(new Rect(300, 370, 120, 30), "戻る"))
        {
            closeWindow = true;
            IsActive = false;
        }
    }

    /// <summary>
    /// Both dialogs use five fixed PlayerPrefs keys. The windowId passed in decides whether a click
    /// loads or saves.
    /// </summary>
    private void SelectSet(int windowId)
    {
        if (GUI.Button(new Rect(80, 40, 200, 30), "PARAM SET 1"))
        {
            loadSave(windowId, "PARAMSET1");
        }
        if (GUI.Button(new Rect(80, 100, 200, 30), "PARAM SET 2"))
        {
            loadSave(windowId, "PARAMSET2");
        }
        if (GUI.Button(new Rect(80, 160, 200, 30), "PARAM SET 3"))
        {
            loadSave(windowId, "PARAMSET3");
        }
        if (GUI.Button(new Rect(80, 220, 200, 30), "PARAM SET 4"))
        {
            loadSave(windowId, "PARAMSET4");
        }
        if (GUI.Button(new Rect(80, 280, 200, 30), "PARAM SET 5"))
        {
            loadSave(windowId, "PARAMSET5");
        }
        if (GUI.Button(new Rect(120, 370, 120, 30), "戻る"))
        {
            // Clearing both flags returns OnGUI to the course or parameter window, whichever
            // courseSelect selects.
            loadDialog = false;
            saveDialog = false;
        }
    }

    private void SelectCourse(int windowId)
    {
        // Each button only records the choice; the START button at the top confirms it. For
        // example, HARD SET 3 stores normalHard 1 and courseNo 2.
        if (GUI.Button(new Rect(80, 80, 200, 30), "NORMAL SET 1"))
        {
            normalHard = 0;
            courseNo = 0;
        }
        if (GUI.Button(new Rect(80, 130, 200, 30), "NORMAL SET 2"))
        {
            normalHard = 0;
            courseNo = 1;
        }
        if (GUI.Button(new Rect(80, 180, 200, 30), "NORMAL SET 3"))
        {
            normalHard = 0;
            courseNo = 2;
        }
        if (GUI.Button(new Rect(80, 230, 200, 30), "NORMAL SET 4"))
        {
            normalHard = 0;
            courseNo = 3;
        }
        if (GUI.Button(new Rect(80, 280, 200, 30), "NORMAL SET 5"))
        {
            normalHard = 0;
            courseNo = 4;
        }
        if (GUI.Button(new Rect(80, 330, 200, 30), "NORMAL SET 6"))
        {
            normalHard = 0;
            courseNo = 5;
        }
        if (GUI.Button(new Rect(80, 380, 200, 30), "NORMAL SET 7"))
        {
            normalHard = 0;
            courseNo = 6;
        }

        if (GUI.Button(new Rect(440, 80, 200, 30), "HARD SET 1"))
        {
            normalHard = 1;
            courseNo = 0;
        }
        if (GUI.Button(new Rect(440, 130, 200, 30), "HARD SET 2"))
        {
            normalHard = 1;
            courseNo = 1;
        }
        if (GUI.Button(new Rect(440, 180, 200, 30), "HARD SET 3"))
        {
            normalHard = 1;
            courseNo = 2;
        }
        if (GUI.Button(new Rect(440, 230, 200, 30), "HARD SET 4"))
        {
            normalHard = 1;
            courseNo = 3;
        }
        if (GUI.Button(new Rect(440, 280, 200, 30), "HARD SET 5"))
        {
            normalHard = 1;
            courseNo = 4;
        }
        if (GUI.Button(new Rect(440, 330, 200, 30), "HARD SET 6"))
        {
            normalHard = 1;
            courseNo = 5;
        }
        if (GUI.Button(new Rect(440, 380, 200, 30), "HARD SET 7"))
        {
            normalHard = 1;
            courseNo = 6;
        }

        // The caption follows the current choice: normalHard 1 with courseNo 2 reads "HARD 3
        // START". With the static defaults it reads "NORMAL 1 START".
        if (GUI.Button(new Rect(220, 30, 280, 30), ((normalHard == 0) ? "NORMAL " : "HARD ") + (courseNo + 1) + " START"))
        {
            closeWindow = true;
            IsActive = false;
        }
    }

    private void loadSave(int windowId, string paramName)
    {
        // The current values are serialised as eight truncated ints in fixed order; jumpCount and
        // the four hit toggles are not included. With the defaults this yields
        // "30,35,12,16,2,16,0,50".
        string paramValue = (int)speed + "," +
                            (int)kasoku + "," +
                            (int)jumpHeight + "," +
                            (int)jumpFrames + "," +
                            (int)airFrames + "," +
                            (int)dropFrames + "," +
                            (int)hitCircle + "," +
                            (int)notMoveCircle;
        if (windowId == 1)
        {
            // Passing the current string as the default means a missing key reloads the present
            // values, truncated to whole numbers.
            paramValue = PlayerPrefs.GetString(paramName, paramValue);
            // Fields are read by position. A stored string with fewer than eight fields throws
            // IndexOutOfRangeException, and non-integer text makes int.Parse throw
            // FormatException.
            string[] values = paramValue.Split(',');
            speed = int.Parse(values[0]);
            kasoku = int.Parse(values[1]);
            jumpHeight = int.Parse(values[2]);
            jumpFrames = int.Parse(values[3]);
            airFrames = int.Parse(values[4]);
            dropFrames = int.Parse(values[5]);
            hitCircle = int.Parse(values[6]);
            notMoveCircle = int.Parse(values[7]);
        }
        else
        {
            PlayerPrefs.SetString(paramName, paramValue);
        }
        // Both flags are cleared after either action, so the dialog closes whether it loaded or
        // saved.
        loadDialog = false;
        saveDialog = false;
    }

    private void Awake()
    {
        // IsActive becomes true as soon as the component wakes, and OnDestroy clears it so the
        // static does not stay true after the object is gone.
        ParameterDebug.IsActive = true;
    }

    private void OnDestroy()
    {
        ParameterDebug.IsActive = false;
    }

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
