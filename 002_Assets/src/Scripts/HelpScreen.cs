/*
 * Shows a help image chosen per stage and course, then removes it again. MakeHelpScreen picks an
 * index into HELP_IMAGE_FILE_NAME from the stage's database entry and decodes that image into
 * HelpMaterial's texture. It then spawns two sprites from prefabHelpImage: the image itself and a
 * 900×480 backdrop behind it. RemoveHelpScreen destroys the texture and both sprites. HelpImage
 * and BlackScreen hold only the latest pair, so RemoveHelpScreen should run before the next
 * MakeHelpScreen.
 */
using UnityEngine;

public class HelpScreen : MonoBehaviour {
	//-------
	// PUBLIC
	public Material HelpMaterial;	// Materialへのリンク.
	public GameObject prefabHelpImage;
	
	//---------
	// CONSTANT
	private const int HLP_GAME_COIN = 0;
	private const int HLP_GAME_DRILL = 1;
	private const int HLP_GAME_GLIDER = 2;
	private const int HLP_GAME_HAZARD_01KUMO = 3;
	private const int HLP_GAME_HAZARD_02AWA = 4;
	private const int HLP_GAME_HAZARD_03SWITCH = 5;
	private const int HLP_GAME_HAZARD_04BEAM_A = 6;
	private const int HLP_GAME_HAZARD_06RIVAL = 7;
	private const int HLP_GAME_HAZARD_07WATER = 8;
	private const int HLP_GAME_JUMP = 9;
	private const int HLP_GAME_KAERU = 10;
	private const int HLP_GAME_PROPELLER = 11;
	private const int HLP_GAME_ROCKET = 12;
	private const int HLP_GAME_WING = 13;
	private const int HLP_GAME_GAIM = 14;		//「ゆるキャラ仮面がライダー」
	private const int HLP_GAME_SHINCHAN = 15;	//「クレヨンしんちゃんオトナ帝国」
	
	private GameObject HelpImage = null;
	private GameObject BlackScreen = null;

	// 置き換え用の画像ファイル名 / HELP_CHANGER_FILE
	public static string[] HELP_IMAGE_FILE_NAME = new string[] {
		"HelpGameCoin", "HelpGameDrill", "HelpGameGlider", "HelpGameHazard01kumo", "HelpGameHazard02awa",
		"HelpGameHazard03switch", "HelpGameHazard04beamA", "HelpGameHazard06rival", "HelpGameHazard07water", "HelpGameJump",
		"HelpGameKaeru", "HelpGamePropeller", "HelpGameRocket", "HelpGameWing", "HelpGameGaim", "HelpGameShinchan"};
	
	// ヘルプ画面按分テーブル
	// 各コース, 2個ずつのヘルプを格納したもの.
	private int[] HELP_ID_TABLE = new int[]	{
		9, 0,
		1, 1,
		9, 1,
		0, 1,
		1, 1,
		6, 6,
		0, 6,
		12, 12,
		11, 11,
		6, 11,
		8, 8,
		8, 9,
		8, 0,
		8, 9,
		8, 1,
		3, 12,
		0, 3,
		0, 3,
		4, 11,
		4, 4,
		13, 13,
		3, 13,
		13, 0,
		3, 13,
		7, 13,
		5, 7,
		9, 5,
		5, 0,
		5, 7,
		5, 7,
		10, 10,
		0, 10,
		10, 10,
		9, 10,
		0, 10,
		9, 0,
		0, 0,
		2, 2,
		9, 9,
		2, 11,
		9, 9,
		13, 13,
		9, 9,
		1, 1,
		0, 9,
		9, 9,
		0, 9,
		9, 9,
		7, 7,
		2, 13,
		0, 9,
		7, 7,
		0, 9,
		7, 7,
		0, 9,
		7, 7,
		10, 11,
		2, 13,
		1, 12,
		9, 0,
		1, 0,
		6, 0,
		7, 0,
		4, 0,
		9, 5,
		0, 0,
		1, 0,
		9, 0,
		5, 0,
		7, 0,
		9, 3,
		7, 1,
		4, 8,
		10, 0,
		5, 7,
		9, 0,
		3, 0,
		9, 10,
		7, 0,
		0, 9,
		13, 7,
		4, 8,
		5, 0,
		5, 10,
		9, 7,
		1, 13,
		7, 10,
		0, 9,
		9, 6,
		2, 4
	};
	private int[] HELP_ID_TABLE_MOON = new int[]{
		12, 0,
		1, 0,
		10, 0,
		2, 0,
		0, 9};
	private int[] HELP_ID_TABLE_MGS = new int[] {
		7, 7,
		11, 11,
		13, 13,
		5, 5,
		9, 9,
		2, 2,
		13, 13,
		10, 10,
		4, 4,
		6, 6,
	};
	
	//---------------
	// Public Methods
	
	//画面上部の案内画像を作る
	//画像名はstage,course,helpIndexから計算される
	public void MakeHelpScreen (int stage, int course, int helpIndex) {
		// Id 0, the first file name, is the fallback when no id is found.
		int helpId = 0;
		
		// 操作説明
		if (MainGame.IsGrandPrix || !DataManager.IsReadyDatabase){
		}else{
			StageInfo stageInfo = DataManager.GetStageInfo(stage);
			// Each course owns two consecutive entries, counting courses from 1: course 3 with
			// helpIndex 1 reads entry (3-1)*2+1 = 5. A list too short for that entry leaves the
			// fallback id.
			if (stageInfo.HelpIDs.Count > (course - 1) * 2 + helpIndex) {
				helpId = stageInfo.HelpIDs[(course - 1) * 2 + helpIndex];
			}
		}
		
		// Frees the texture made by an earlier call before a new one replaces it.
		if (HelpMaterial.mainTexture != null) {
			DestroyImmediate(HelpMaterial.mainTexture);
			Resources.UnloadUnusedAssets();
		}
		
		try {
			TextAsset mapData = Resources.Load("HelpImage/" + HELP_IMAGE_FILE_NAME [helpId])as TextAsset;
			// テクスチャ
			Texture2D helpTexture = new Texture2D ( 1,  1, TextureFormat.ARGB32, false);
			helpTexture.LoadImage (mapData.bytes);
			int helpTextureWidth = helpTexture.width;
			int helpTextureHeight = helpTexture.height;
			HelpMaterial.mainTexture = helpTexture;
			helpTexture = null;
			Resources.UnloadUnusedAssets();

			HelpImage = Instantiate(prefabHelpImage, new Vector3(0f, 0f, 0.9f), Quaternion.identity) as GameObject;
			HelpImage.layer = 9;
			SimpleSprite HelpImageSprite = HelpImage.GetComponent<SimpleSprite>();
			HelpImageSprite.SetSize(helpTextureWidth, helpTextureHeight);
			HelpImageSprite.SetPixelDimensions(helpTextureWidth, helpTextureHeight);
			// A lower-left pixel of (0, height) with pixel dimensions equal to the texture size
			// maps the whole image.
			HelpImageSprite.SetLowerLeftPixel(0, helpTextureHeight);
			
			// The same prefab at a larger z than the help image, so the two are ordered by depth.
			BlackScreen = Instantiate(prefabHelpImage, new Vector3(0f, 0f, 0.95f), Quaternion.identity) as GameObject;
			BlackScreen.layer = 9;
			HelpImageSprite = BlackScreen.GetComponent<SimpleSprite>();
			HelpImageSprite.SetSize(900f, 480f);
			// Stretches a single texture pixel over 900×480 units.
			HelpImageSprite.SetPixelDimensions(1, 1);
			HelpImageSprite.SetLowerLeftPixel(0, helpTextureHeight);
		}catch(UnityException e) {
			Debug.Log("HELP_IMAGE_FILE / "+e);
		}
	}

	/// <summary>
	/// Unity's overloaded == reports destroyed objects as null, so repeated calls skip objects
	/// already removed.
	/// </summary>
	public void RemoveHelpScreen ()
	{
		if (HelpMaterial.mainTexture != null) {
			DestroyImmediate(HelpMaterial.mainTexture);
			Resources.UnloadUnusedAssets();
		}
		
		if (HelpImage != null) {
			HelpImage.SetActive(false);
			HelpImage.GetComponent<SimpleSprite>().Delete();
			DestroyImmediate(HelpImage);
		}
		if (BlackScreen != null) {
			BlackScreen.SetActive(false);
			BlackScreen.GetComponent<SimpleSprite>().Delete();
			DestroyImmediate(BlackScreen);
		}
	}

	//------------
	// MonoBehavior
	void Start () {
		
	}
	
	void Update () {
		
	}
}
