/// <summary>
/// コイン・王冠フラグのビット.
/// </summary>
public enum MedalType
{
	/// <summary>王冠 (アンロック・クリアのフラグもこのビット)</summary>
	Crown = 0,
	/// <summary>1コースのコイン数 (コインのビット数)</summary>
	Max = 3,
}
