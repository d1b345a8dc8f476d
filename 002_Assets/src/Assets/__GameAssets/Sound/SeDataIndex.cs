using UnityEngine;

// このファイルはEditorサブフォルダにあるCreateAudioDataIndex.csによって自動更新されます。
// 手動での編集は避けてください
public class SeDataIndex
{
	public const int SE_KETTEI = 0;
	public const int SE_CANCEL = 1;
	public const int SE_ERROR = 2;
	public const int SE_JUMP_1 = 7;
	public const int SE_JUMP_2 = 8;
	public const int SE_JUMP_3 = 9;
	public const int SE_CRASH = 10;
	public const int SE_RIVAL = 11;
	public const int SE_ITEM_END = 12;
	public const int SE_ITEM_JET = 15;
	public const int SE_TRAMPOLIN = 18;
	public const int SE_BRIDGE = 20;
	public const int SE_COIN = 22;
	public const int SE_COIN_3 = 23;
}
