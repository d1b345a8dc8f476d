/// <summary>
/// 追加データ(DLC)の管理.
/// </summary>
public static class AppendDataManager
{
	/// <summary>
	/// 組み込みのステージ数(AppConst.TOUR_NORMAL_STAGE_NUM)から, データベースで増えたワールドツアーの通常ステージ数.
	/// ※ AppManager.TourNormalStageNum がデータベースにある通常ステージの数になる。
	/// </summary>
	public static int AppendTourNormalStageNum
	{
		get {
			int count = 0;
			foreach( StageInfo info in DataManager.StageInfoMap.Values )
			{
				if( info.Type == 0 )
				{
					count++;
				}
			}
			return count - AppConst.TOUR_NORMAL_STAGE_NUM;
		}
	}
}
