/*
 * Groups a theme number and name with text assets keyed by string; both constructors create an
 * empty dictionary so Data starts non-null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// テキストアセットをもったテーマのパック
/// </summary>
public class PackedTheme
{
	public int ThemeNumber;

	public string ThemeName;

	public Dictionary<string, TextAsset> Data;

	public PackedTheme()
	{
		Data = new Dictionary<string, TextAsset>();
	}

	public PackedTheme(int themeNumber, string themeName)
	{
		ThemeNumber = themeNumber;
		ThemeName = themeName;
		Data = new Dictionary<string, TextAsset>();
	}
}
