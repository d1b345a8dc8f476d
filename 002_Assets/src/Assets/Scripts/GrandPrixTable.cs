/// <summary>
/// グランプリのコース表
/// 各表は stage/GrandPrixSet のチャンク番号（1始まり）を並べたもので、MainGame が順番に繰り返して使う。
/// </summary>
public partial class GrandPrix
{
	static GrandPrix()
	{
		// ノーマル : 1 長い平地, 2 トランポリン, 3 落とし穴
		grandPrixNormal_11 = new int[] { 1, 2, 1, 3 };
		grandPrixNormal_12 = new int[] { 1, 2, 1, 3 };
		grandPrixNormal_13 = new int[] { 1, 2, 1, 3 };
		grandPrixNormal_14 = new int[] { 1, 2, 1, 3 };
		grandPrixNormal_15 = new int[] { 1, 2, 1, 3 };
		grandPrixNormal_16 = new int[] { 1, 2, 1, 3 };
		grandPrixNormal_17 = new int[] { 1, 2, 1, 3 };

		// ハード : 平地なし
		grandPrixHard_11 = new int[] { 2, 3, 3 };
		grandPrixHard_12 = new int[] { 2, 3, 3 };
		grandPrixHard_13 = new int[] { 2, 3, 3 };
		grandPrixHard_14 = new int[] { 2, 3, 3 };
		grandPrixHard_15 = new int[] { 2, 3, 3 };
		grandPrixHard_16 = new int[] { 2, 3, 3 };
		grandPrixHard_17 = new int[] { 2, 3, 3 };
	}
}
