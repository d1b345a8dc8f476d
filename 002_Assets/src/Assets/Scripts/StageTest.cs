/// <summary>
/// ナリキリ(ライダー)・クレヨンモードでコースの後ろに足していくコース
/// 形式は Stage.stageGalaxy と同じ（StageData.AddStage）
/// </summary>
public static class StageTest
{
	public static int[] riderTest = { 1600,
		0, 0, 0, 1600, 0,
		-1, -1, -1, -1 //predefined for rider mode
	};

	public static int[] crayonTest = { 1600,
		0, 0, 0, 1600, 0,
		-1, -1, -1, -1 //predefined for crayon mode
	};
}
