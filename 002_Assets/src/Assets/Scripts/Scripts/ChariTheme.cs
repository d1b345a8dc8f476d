/*
 * Swaps the textures on a fixed set of scene materials to match a course theme and answers theme
 * and BGM lookups; the materials are three background layers, the foreground, side and top skins
 * for two road layers, and the goal flag. GetTheme reads a course's theme number from
 * DataManager's stage info. GetThemeName turns that number into a name, loads each image from
 * Resources as raw bytes and decodes it into a new texture. GetThemeNameFromPack does the same
 * from a PackedTheme's in-memory dictionary. Each image slot loads in its own try block, so a
 * missing or undecodable image is only logged and that material keeps its current texture.
 */
using System;
using UnityEngine;

public class ChariTheme : MonoBehaviour
{
	public Material bg1;

	public Material bg2;

	public Material bg3;

	public Material fg;

	public Material layer1Side;

	public Material layer1Top;

	public Material layer2Side;

	public Material layer2Top;

	public Material goalFlag;

	private int[] extraThemeTable;

	/// <summary>
	/// Indexed directly by theme number, so valid indices are 0 to 17; indices 0 and 1 both map to
	/// STAGE_01.
	/// </summary>
	private BgmDataIndex[] ChariThemeBgmId;

	/// <summary>
	/// Scratch holder for the texture being built; each slot hands it to a material and then sets
	/// it back to null, so it never carries a texture from one slot into the next.
	/// </summary>
	private Texture2D workTexture;

	/// <summary>
	/// Indexed by themeNo - 1, so themes 1 to 16 map to these 16 names. Each name becomes part of
	/// every resource path and pack key: theme 1 gives "Texture/TextureTaurusBackground01".
	/// </summary>
	private string[] THEME_NAME;

	/// <summary>
	/// The lookup tables are filled here rather than in Start, so they exist as soon as the
	/// component is created.
	/// </summary>
	public ChariTheme()
	{
		this.extraThemeTable = new int[] { 1, 2, 5, 10, 4, 8, 9, 6, 11, 10, 7, 1, 11, 9, 3, 6, 8, 9, 4, 2, 5, 3, 7, 6, 1, 12, 12, 12, 12, 12 };
		this.ChariThemeBgmId = new BgmDataIndex[] { BgmDataIndex.STAGE_01, BgmDataIndex.STAGE_01, BgmDataIndex.STAGE_02, BgmDataIndex.STAGE_03, BgmDataIndex.STAGE_04, BgmDataIndex.STAGE_05, BgmDataIndex.STAGE_06, BgmDataIndex.STAGE_07, BgmDataIndex.STAGE_08, BgmDataIndex.STAGE_09, BgmDataIndex.STAGE_10, BgmDataIndex.STAGE_11, BgmDataIndex.STAGE_12, BgmDataIndex.STAGE_08, BgmDataIndex.STAGE_14, BgmDataIndex.STAGE_15, BgmDataIndex.STAGE_16, BgmDataIndex.STAGE_17 };
		this.THEME_NAME = new string[] { "Taurus", "Sagittarius", "Aquarius", "Scorpius", "Aries", "Gemini", "Virgo", "Libra", "Capricorn", "Pisces", "Cancer", "Leo", "Moon", "Gaim", "ShinChan", "Megwin" };
	}

	/// <summary>
	/// Returns a course's theme number from the stage info's Themes array, where course is 1-based:
	/// course 3 reads Themes[2]. It returns 0 with an error log when the database isn't ready, the
	/// stage is unknown, or course exceeds StageMax.
	/// </summary>
	public int GetTheme(int stage, int course)
	{
		int theme;
		if (!DataManager.IsReadyDatabase)
		{
			Debug.LogError("ERROR ChariTheme.GetTheme() : Database is not ready.");
			theme = 0;
		}
		else
		{
			StageInfo stageInfo = DataManager.GetStageInfo(stage);
			if (stageInfo != null && course <= stageInfo.StageMax)
			{
				theme = stageInfo.Themes[course - 1];
			}
			else
			{
				Debug.LogError("ERROR ChariTheme.GetTheme() : invalid arguments.");
				theme = 0;
			}
		}
		return theme;
	}

	/// <summary>
	/// Has no range check, so theme must be 0 to 17.
	/// </summary>
	public BgmDataIndex GetThemeBgm(int theme)
	{
		return this.ChariThemeBgmId[theme];
	}

	/// <summary>
	/// Loads the theme's textures from Resources and returns the theme name; a themeNo outside 1 to
	/// 16 throws before any loading starts. A missing resource makes the load yield null, so
	/// reading .bytes throws and the catch logs it. LoadImage resizes the 2x2 placeholder to the
	/// size of the decoded image.
	/// </summary>
	public string GetThemeName(int themeNo)
	{
		string themeName = this.THEME_NAME[themeNo - 1];
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Background01")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.bg1.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Background02")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.bg2.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Background03")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.bg3.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		// Theme 15 loads no foreground, so fg keeps whatever texture it already had.
		if (themeNo != 15)
		{
			try
			{
				// Theme 14 uses its Background01_effect image as the foreground and always repeats
				// it.
				if (themeNo != 14)
				{
					TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Foreground")) as TextAsset;
					this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					this.workTexture.LoadImage(textAsset.bytes);
					// Themes 9 and 10 repeat the foreground; every other theme clamps it.
					if (themeNo == 9 || themeNo == 10)
					{
						this.workTexture.wrapMode = TextureWrapMode.Repeat;
					}
					else
					{
						this.workTexture.wrapMode = TextureWrapMode.Clamp;
					}
					this.fg.mainTexture = this.workTexture;
					this.workTexture = null;
				}
				else
				{
					TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Background01_effect")) as TextAsset;
					this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					this.workTexture.LoadImage(textAsset.bytes);
					this.workTexture.wrapMode = TextureWrapMode.Repeat;
					this.fg.mainTexture = this.workTexture;
					this.workTexture = null;
				}
			}
			catch (Exception exception)
			{
				MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
			}
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Road01SideSkin")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer1Side.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Road01TopSkin")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer1Top.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Road02SideSkin")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer2Side.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Road02TopSkin")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer2Top.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = Resources.Load(string.Concat("Texture/Texture", themeName, "Goalx4")) as TextAsset;
			this.workTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			this.workTexture.LoadImage(textAsset.bytes);
			this.goalFlag.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			MonoBehaviour.print(exception.ToString());
			MonoBehaviour.print(string.Concat("FILE NOT FOUND Goal Texture", themeName, "Goalx4/", exception.ToString()));
		}
		// The name is returned even when some or all of the images failed to load.
		return themeName;
	}

	/// <summary>
	/// Uses the same slot-by-slot loading as GetThemeName, with three differences. Images come from
	/// pack.Data, keyed "Texture" + name + suffix with no folder prefix. Textures use the default
	/// Texture2D format. The foreground choice depends on MainGame flags instead of the theme
	/// number. Returns the pack's theme name, or empty if reading the pack failed.
	/// </summary>
	public string GetThemeNameFromPack(PackedTheme pack)
	{
		string themeName = string.Empty;
		int themeNumber = 0;
		// Reads the name and number and logs every key. If this throws, themeName stays empty and
		// themeNumber stays 0, and each later slot that fails is logged.
		try
		{
			themeName = pack.ThemeName;
			themeNumber = pack.ThemeNumber;
			foreach (string key in pack.Data.Keys)
			{
				Debug.Log(key);
			}
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat(new object[] { "PACK ERROR? fileName=", themeName, "/themeNo=", themeNumber.ToString(), "/", exception.ToString() }));
		}
		try
		{
			TextAsset textAsset = null;
			// TryGetValue leaves textAsset null when the key is absent, so the .bytes read throws
			// into the catch.
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Background01"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.bg1.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Background02"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.bg2.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Background03"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.bg3.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		// When MainGame.IsCrayon is set no foreground is loaded; when MainGame.IsRider is set, the
		// Background01_effect image replaces Foreground.
		if (!MainGame.IsCrayon)
		{
			try
			{
				TextAsset textAsset = null;
				if (!MainGame.IsRider)
				{
					pack.Data.TryGetValue(string.Concat("Texture", themeName, "Foreground"), out textAsset);
				}
				else
				{
					pack.Data.TryGetValue(string.Concat("Texture", themeName, "Background01_effect"), out textAsset);
				}
				this.workTexture = new Texture2D(2, 2);
				this.workTexture.LoadImage(textAsset.bytes);
				// Themes 9 and 10 keep the Texture2D default wrap mode; all others are clamped.
				if (themeNumber != 9 && themeNumber != 10)
				{
					this.workTexture.wrapMode = TextureWrapMode.Clamp;
				}
				this.fg.mainTexture = this.workTexture;
				this.workTexture = null;
			}
			catch (Exception exception)
			{
				Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
			}
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Road01SideSkin"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer1Side.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Road01TopSkin"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer1Top.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Road02SideSkin"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer2Side.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Road02TopSkin"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.layer2Top.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Texture", themeName, "/", exception.ToString()));
		}
		try
		{
			TextAsset textAsset = null;
			pack.Data.TryGetValue(string.Concat("Texture", themeName, "Goalx4"), out textAsset);
			this.workTexture = new Texture2D(2, 2);
			this.workTexture.LoadImage(textAsset.bytes);
			this.goalFlag.mainTexture = this.workTexture;
			this.workTexture = null;
		}
		catch (Exception exception)
		{
			Debug.Log(string.Concat("FILE NOT FOUND Goal Texture", themeName, "Goalx4/", exception.ToString()));
		}
		return themeName;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
