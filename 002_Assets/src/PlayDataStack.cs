/*
 * Collects counters and flags during a single run, then Write commits the results to save data
 * once. Write picks the normal or special coin and crown tables from the stage number and raises
 * stored flags only when the run did better. It then marks the course cleared, sends a score for
 * normal stages, and adds a result message on the first clear of a stage's last course. IsWrote
 * blocks repeat writes until Initialize resets it. The coin helpers turn the per-coin bits in
 * CoinGetFlag into a count, a packed flag and crown bits.
 */
using UnityEngine;

/// <summary>
/// プレイ中のデータをためておくスタック
/// </summary>
public class PlayDataStack{

	public PlayDataStack() {
		// The constructor reuses Initialize, so a new instance and a reset one start from
		// identical values.
		Initialize();
	}

	/// <summary>
	/// データを初期化
	/// </summary>
	public void Initialize() {
		// Clearing IsWrote here is what lets Write store results again for the next run;
		// IsAllTimeMove and IsNoMove start true and are expected to be cleared during play.
		IsWrote                = false;
		NumberOfMaxJump        = 0;
		NumberOfJump           = 0;
		NumberOfRockCrash      = 0;
		NumberOfJet            = 0;
		NumberOfPropellerJump  = 0;
		NumberOfFrogJump       = 0;
		NumberOfWingJump       = 0;
		NumberOfGliderJump     = 0;
		NumberOfWaterJump      = 0;
		NumberOfRivalDefeat    = 0;
		NumberOfBirdDefeat     = 0;
		NumberOfTrampolineJump = 0;
		NumberOfControlSwitch  = 0;
		NumberOfEnterCanon     = 0;
		NumberOfBridgeBreak    = 0;
		IsAllTimeMove          = true;
		CoinGetFlag            = 0;
		NumberOfItemGet        = 0;
		NumberOfTrappedWeb     = 0;
		IsNoMove               = true;
		IsAchieveSpecial       = false;
		MaxRivals              = 0;
		MaxItems               = 0;
	}

	public void Write(bool isGoalOrGrandprix = true) {
		// A second call returns without saving anything, including the final Save.
		if (IsWrote) {
			return;
		}

		SaveData saveData = DataManager.SaveData;

		// When the flag is false, or in grand prix mode, only saveData.Save runs.
		if (isGoalOrGrandprix) {

			if (!MainGame.IsGrandPrix) {
				StageInfo stageInfo = DataManager.GetStageInfo(MainGame.stageNo);
				bool      isSpecial = false;
				int       adjustedStageNo = MainGame.stageNo;
				int[][]   coinFlag, crownFlag;
				// Stage numbers up to SpecialStageIDStart use the normal tables. Higher numbers
				// are rebased, so stage SpecialStageIDStart + 2 becomes adjusted stage 2, which is
				// row index 1 of the special tables.
				if (adjustedStageNo <= AppConst.SpecialStageIDStart) {
					coinFlag  = saveData.NormalCoinFlag;
					crownFlag = saveData.NormalCrownFlag;
				} else {
					isSpecial = true;
					adjustedStageNo -= AppConst.SpecialStageIDStart;
					coinFlag  = saveData.SpecialCoinFlag;
					crownFlag = saveData.SpecialCrownFlag;
				}
				// Stage and course numbers start at 1, while the arrays are zero-based.
				int oldCoinFlag       = coinFlag[adjustedStageNo - 1][MainGame.courseNo - 1];
				int oldCrownFlag      = crownFlag[adjustedStageNo - 1][MainGame.courseNo - 1];
				int currentCoinFlag   = AlignCoin();
				int currentCrownFlag  = CheckCrownAchieve();
				// The flags are compared as plain integers, so 0b011 (3) only ever grows toward
				// 0b111 (7), and a worse run never lowers saved progress.
				if (oldCoinFlag < currentCoinFlag) {
					coinFlag[adjustedStageNo - 1][MainGame.courseNo - 1] = currentCoinFlag;
				}
				if (oldCrownFlag < currentCrownFlag) {
					crownFlag[adjustedStageNo - 1][MainGame.courseNo - 1] = currentCrownFlag;
				}
				bool isFirstClear   = saveData.ClearCourse(MainGame.stageNo, MainGame.courseNo);

                // Talbetoにスコアを送信
				if (!isSpecial) {
                    // Stage 3, course 2 gives ID 32.
                    int talbetoStageID = adjustedStageNo * 10 + MainGame.courseNo;
					TalbetoController.asyncSendScoreWithStage(talbetoStageID, TalbetoController.WORLD_TOUR, string.Empty);
				}

				// The message needs both conditions: this call cleared the course for the first
				// time, and the course is the stage's last one (StageMax).
				bool isLastCourse = stageInfo.StageMax == MainGame.courseNo;
				if (isFirstClear && isLastCourse) {
					var resultMenu = GameObject.Find("Main Camera").GetComponent<ResultMenu>();
					string message   = "はじめて、このステージを制覇！\u3000チャリ＋３";
					resultMenu.AddInfoList(new ResultMenu.InfoStack(message, false, 3));
				}

				if (isFirstClear) {
					ChariGoogleAnalytics.SendInitialCourseClearEvent(MainGame.stageNo, MainGame.courseNo);
				}
			}

		}

		// Save runs on every path that gets past the IsWrote check, even when nothing above
		// changed.
		saveData.Save();

		IsWrote = true;
	}

	/// <summary>
	/// コイン数を数えて返す。
	/// </summary>
	/// <returns>コイン数。0～3</returns>
	public int CountCoin() {
		int count = 0;
		// Only bits 0 to MedalType.Max - 1 are counted, and higher bits are ignored; CoinGetFlag
		// 0b101 gives 2.
		for (int i = 0; i < (int)MedalType.Max; ++i) {
			count += ((CoinGetFlag & (1 << i)) != 0 ? 1 : 0);
		}
		return count;
	}

	/// <summary>
	/// 現在のステージの取得コインを位置揃えして返す。
	/// </summary>
	/// <returns>位置揃えしたコインフラグ</returns>
	public int AlignCoin() {
		int      flag         = 0;
		int      coinCount    = CountCoin();
		// Packs the count into the lowest bits, for example 0b101 → 2 → 0b011. Flags then compare
		// by magnitude whichever coins were taken.
		for (int i = 0; i < coinCount; ++i) {
			flag |= (1 << i);
		}
		return flag;
	}

	/// <summary>
	/// 現在のステージで何の王冠を取得できているか調べる
	/// </summary>
	/// <returns></returns>
	public int CheckCrownAchieve() {
		int flag = 0;
		// Bit 0 needs every coin, and bit 1 additionally needs IsAchieveSpecial, so the result is
		// 0, 1 or 3.
		if (CountCoin() >= (int)MedalType.Max) {
			flag |= (1 << 0);
			if (IsAchieveSpecial) {
				flag |= (1 << 1);
			}
		}
		return flag;
	}

	/// <summary>
	/// データが書きこみ済みかを返す。
	/// </summary>
	public bool IsWrote { get; set; }
	/// <summary>
	/// スタックの通過を保証する段差ジャンプ（通常）の回数
	/// </summary>
	public int NumberOfMaxJump { get; set; }
	/// <summary>
	/// ジャンプの回数
	/// </summary>
	public int NumberOfJump   { get; set; }
	/// <summary>
	/// 岩石走行での破壊回数
	/// </summary>
	public int NumberOfRockCrash { get; set; }
	/// <summary>
	/// ジェット走行の回数
	/// </summary>
	public int NumberOfJet { get; set; }
	/// <summary>
	/// プロペラ走行の回数
	/// </summary>
	public int NumberOfPropellerJump { get; set; }
	/// <summary>
	/// カエル走行の回数
	/// </summary>
	public int NumberOfFrogJump { get; set; }
	/// <summary>
	/// アッシー走行の回数
	/// </summary>
	public int NumberOfWingJump { get; set; }
	/// <summary>
	/// グライダー走行の回数
	/// </summary>
	public int NumberOfGliderJump { get; set; }
	/// <summary>
	/// 水上走行の回数
	/// </summary>
	public int NumberOfWaterJump { get; set; }
	/// <summary>
	/// 対戦車に負けた回数
	/// </summary>
	public int NumberOfRivalDefeat { get; set; }
	/// <summary>
	/// カラスに当たった回数
	/// </summary>
	public int NumberOfBirdDefeat   { get; set; }
	/// <summary>
	/// トランポリン走行の跳ねた回数
	/// </summary>
	public int NumberOfTrampolineJump { get; set; }
	/// <summary>
	/// 押し車走行の通過した回数
	/// </summary>
	public int NumberOfControlSwitch { get; set; }
	/// <summary>
	/// 大砲に入った回数
	/// </summary>
	public int NumberOfEnterCanon { get; set; }
	/// <summary>
	/// クッシング走行で跳ねた回数
	/// </summary>
	public int NumberOfBridgeBreak { get; set; }
	/// <summary>
	/// オールウェイズムーブ走行を達成したか
	/// </summary>
	public bool IsAllTimeMove { get; set; }
	/// <summary>
	/// コインを取得したかどうかのフラグ
	/// </summary>
	public int CoinGetFlag { get; set; }
	/// <summary>
	/// アイテムを取得したかどうかの合計値
	/// </summary>
	public int NumberOfItemGet { get; set; }
	/// <summary>
	/// クモの巣にかかった回数
	/// </summary>
	public int NumberOfTrappedWeb { get; set; }
	/// <summary>
	/// 停止回数が0かどうか
	/// </summary>
	public bool IsNoMove { get; set; }
	/// <summary>
	/// スペシャル達成かどうか
	/// </summary>
	public bool IsAchieveSpecial { get; set; }
	/// <summary>
	/// 対戦車の最大同時発生数
	/// </summary>
	public int MaxRivals { get; set; }
	/// <summary>
	/// アイテムの最大同時発生数
	/// </summary>
	public int MaxItems { get; set; }

}
