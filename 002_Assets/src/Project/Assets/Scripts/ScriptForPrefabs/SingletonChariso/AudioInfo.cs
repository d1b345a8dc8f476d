/// <summary>
/// STAGE_CLEARを除くBGM番号とBGMDataIndexは1対1で対応している
/// </summary>
public enum BgmDataIndex {
	TITLE		= 0,	// タイトル
	STAGE_01	= 1,	// ステージ01
	STAGE_02	= 2,	// ステージ02
	STAGE_03	= 3,	// ステージ03
	STAGE_04	= 4,	// 箱庭の中
	STAGE_05	= 5,	// 爆弾
	STAGE_06	= 6,	// 鬼か私か
	STAGE_07	= 7,	// ステージ04
	STAGE_08	= 8,	// ステージ05 ステージ07の曲が入っていたので番号を変更
	STAGE_09	= 9,	// 銀河
	STAGE_10	= 10,	// 過去
	STAGE_11	= 11,	// ランキング画面
	STAGE_12	= 12,	// スタッフロール
	ENDING		= 13,	// エンディング
	STAGE_14	= 14,	// 予告編的な ステージ08
	STAGE_15	= 15,	// フレンドバトル
	STAGE_16	= 16,	// メニュー,情報
	STAGE_17	= 17,	// 積極的デート
	/// <summary>
	/// A count, not a track. It stays one past the last index: 17 + 1 = 18.
	/// </summary>
	CHARISO_BGM_MAX = 18,	// チャリっそBGM総数
}
