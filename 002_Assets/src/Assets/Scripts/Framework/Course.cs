/// <summary>
/// コース.
/// </summary>
public enum Course
{
	/// <summary>最後に遊んだコースの初期値 (1番目のコース)</summary>
	Hard = 1,
	/// <summary>1ステージのコース数の上限</summary>
	Max = AppConst.TOUR_COURSE_MAX,
}
