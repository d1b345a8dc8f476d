/*
 * Simulates one vehicle, the player's or a computer-driven rival's, frame by frame on a StageData
 * course, and sends sounds, camera changes, play statistics and goal or miss events through
 * MainGame and AudioManager. Each frame the owner calls updateFrame, which samples the surface
 * under the vehicle and handles rival collisions and jump input (the rival uses autoPilot
 * instead). It then runs subFixedUpdate to set horizontal speed and move to integrate position.
 * move calls calcHeight, which settles the wheels on the stage's height layers, sets road angle
 * and lean, and reacts to coins, items, wind and stage mechanics by id. Speeds are per second and
 * scaled by the fixed step sFixedTime, and resetVehicle clears rival status, so SetRival must
 * follow any reset.
 */
using System;
using UnityEngine;

/// <summary>
/// Chari vehicle.
/// </summary>
public class ChariVehicle : MonoBehaviour {

	/// <summary>
	/// Vehicle type selects a block of three speeds in CHARI_VEHICLE_DEFAULT through type *
	/// VEHICLE_PARAM_MAX; initVehicle and resetVehicle set CHARI_VEHICLE_TYPE_NORMAL, whose block
	/// is the only one the three-entry array holds.
	/// </summary>
	private const int CHARI_VEHICLE_TYPE_NORMAL = 0;
	private const int CHARI_VEHICLE_TYPE_RIVAL = 4;

	/// <summary>
	/// Miss reasons passed to miss, kept in mMissReason and returned by GetMissReason; move
	/// animates FALL and WALL differently from the others.
	/// </summary>
	public const int FALL = 0;
	public const int WALL = 1;
	public const int CRASH = 2;
	public const int SCROLL = 3;
	public const int CRASH_NEEDLE = 4;

	/// <summary>
	/// Slots within one type's speed block; VEHICLE_PARAM_MAX is the block size used as the stride.
	/// </summary>
	private const int VEHICLE_SPEED = 0;
	private const int VEHICLE_MIN_SPEED = 1;
	private const int VEHICLE_MAX_SPEED = 2;
	private const int VEHICLE_PARAM_MAX = 3;

	private const int METER_100 = 30;
	private const float FACTOR = 3f;
	/// <summary>
	/// Lean rates in degrees per second: at a step of 1/60, flight tilts 6 degrees per frame and a
	/// miss spins 24 degrees per frame.
	/// </summary>
	private const float sFlightAngleVelocity = 360f;
	private const float sMissAngleVelocity = 1440f;

	/// <summary>
	/// Fixed step in seconds; speeds, gravities and item timers advance by this amount per
	/// updateFrame call, so a 10-second item lasts 600 calls.
	/// </summary>
	public float sFixedTime = 0.016666668f;	// 1 / 60f;
	public float sFixedTimeHalf = 0.008333334f;	// sFixedTime * 0.5

	public int meter100 = 30;

	/// <summary>
	/// Cruise, minimum (left key) and maximum (right key) speeds in units per second; setGravitys
	/// rewrites them as 40, 30 and 50 times meter100, which with the default 30 gives the same
	/// 1200, 900 and 1500.
	/// </summary>
	public float[] CHARI_VEHICLE_DEFAULT = new float[] {
		1200,	// VEHICLE_SPEED
		900,	// VEHICLE_MIN_SPEED
		1500,	// VEHICLE_MAX_SPEED
	};
	private float stageBaseSpeed;

	private float mPosX;
	private float mPosY;
	private float mWheelBase;
	private float mMissPosX;
	private float mMissPosY;
	private float mPrevPosX;
	private float mPrevPosY;

	private float mSpeedX;
	private float mSpeedY;
	private float mAngle;
	private float mRoadAngle;
	private float mJetTimer;
	private float mJetRatio;
	private float mGliderTimer;
	private float mWebTimer;
	private float mDrillTimer;
	private float mFrogTimer;
	private float mFrogSpeed;
	private float mPropellerTimer;
	private float mWingTimer;

	private int mChariAnimeNo;
	private int mChariLayer;
	private int mJumpCount;
	private int mChariVehicleType;
	private int mJumpInterval;
	private int mJumpMinTime;
	private int mJumpMaxTime;
	private int mJumpResetTimer;
	private int mPlateauCounter;
	private int mBridgeSound;
	private int mCoinCount;
	private int mCoinTimer;
	private int mCoinR;
	private int mWebCount;
	private int mCannonWait;
	private int mPropellerUp;
	private int mGoalTimer;
	private int mHenshinFrame;

	private bool mIsJumping;
	private bool mIsManualJump;
	private bool mIsFlight;
	private bool mIsFalling;
	private bool mIsJumpZoom;
	private bool mIsItemZoom;
	private bool mIsVelocitySetBySwamp;
	private bool mIsHanamizu;

	private bool mIsRival;
	private bool mIsMiss;
	private bool mIsGoal;
	private bool mInvincible;

	private bool mIsKinematic;
	private bool mIsVelocitySetByCannon;
	private bool mIsCantMoveByWallHit;
	private bool mIsBlowing;

	/// <summary>
	/// Rider figure thrown off during a miss; only the WALL reason gives it horizontal speed, and
	/// move flies and lands it while GetPlayerPosX, GetPlayerPosY and GetPlayerAngle report it.
	/// </summary>
	private float mMissPlayerPosX = 0;
	private float mMissPlayerPosY = 0;
	private float mMissPlayerSpeedX = 0;
	private float mMissPlayerSpeedY = 0;
	private float mMissPlayerAngle = 0;
	private int mMissPlayerChar = 0;

	public int sAccelerationX = 35;
	public int sJumpHeight = 300;
	public int sJumpFrames = 16;
	public int sAirFrames = 3;
	public int sDropFrames = 16;
	/// <summary>
	/// Defaults match what setGravitys derives from the default public settings: height 300 over 16
	/// frames gives jump speed 300 * 120 / 16 = 2250 and gravity -2250 * 60 / 16 = -8437.5;
	/// sSpeedDown, a quarter of that, slows the vehicle on slopes.
	/// </summary>
	private float sNormalGravityY = -8437f;
	private float sNormalJumpVelocityY = 2250f;
	private float sFlightGravityY = -8437f;
	private float sRivalJumpVelocityY = 2317f;
	private float sSpeedDown = -2109f;

	/// <summary>
	/// Speed ceiling: once the right-key limit reaches it, subFixedUpdate pins cruise, minimum and
	/// maximum at 8960, 8920 and 9000.
	/// </summary>
	private float stageMaxSpeed = 9000;
	public int jumpMax = 2;

	private MainGame mMainGame;
	private StageData mStage;

	/// <summary>
	/// Set each player frame to cameraScale / HALF_WIDTH, turning a world distance into a fraction
	/// of half the screen so speed differences can shift mCamHorizontalOffset.
	/// </summary>
	private float mHalfWidthDivid;
	private float mCamHorizontalOffset;
	private float mCamHorizontalLimit = 0.95f;
	/// <summary>
	/// Added to mCamHorizontalOffset in the frame that handles a wall hit.
	/// </summary>
	private const float mCamHorizontalOffsetSpeed = 1f / 150;

	private float mStopPosY;
	private float mGoalPosY;
	private int stopCount = 3;
	private int mFrogAnime;
	private int mFrogAnimeTimer;
	private int stopTime;
	private int mFrogJumpPower;
	private int swampFrame;
	private int hanamizuFrame;
	private float swampHeight;
	private bool onIce;
	private bool inWater;
	private bool onQuickSand;

	private float localDefaultVelocity;
	private float localLeftKeyVelocityLimit;
	private float localRightKeyVelocityLimit;
	private bool moveLeftOrRight;
	private int noMoveTimer;

	private int mMissReason;

	private int jumpFrame = 0;

	/// <summary>
	/// Stores the game and stage references and puts the vehicle into its reset state.
	/// </summary>
	public ChariVehicle(MainGame mainGame, StageData stage) {
		mMainGame = mainGame;
		mStage = stage;

		initVehicle();
	}

	/// <summary>
	/// Rebuilds the speed band and jump physics: speed becomes meter100 and scales the three
	/// speeds, accel becomes sAccelerationX, and jHeight with upFrame, airFrame and downFrame set
	/// jump height and the frames to rise, hover and fall.
	/// </summary>
	public void setGravitys(int speed, int accel, int jHeight, int upFrame, int airFrame, int downFrame) {
		meter100 = speed;
		CHARI_VEHICLE_DEFAULT[VEHICLE_SPEED] = 40 * meter100;
		CHARI_VEHICLE_DEFAULT[VEHICLE_MIN_SPEED] = 30 * meter100;
		CHARI_VEHICLE_DEFAULT[VEHICLE_MAX_SPEED] = 50 * meter100;
		sAccelerationX = accel;
		sJumpHeight = jHeight;
		sJumpFrames = upFrame;
		sAirFrames = airFrame;
		sDropFrames = downFrame;

		// v = 2h / (N / 60); with the rising gravity v * 60 / N below, the rise lasts exactly N
		// frames and peaks at h, e.g. 300 and 16 give 2250 per second.
		sNormalJumpVelocityY = sJumpHeight * 120f / sJumpFrames;
		//元の値の1.03倍の速度になるようにする
		sRivalJumpVelocityY = sNormalJumpVelocityY * 1.03f;

		// Rising gravity takes 2250 to 0 in 16 frames: -2250 * 60 / 16 = -8437.5.
		sFlightGravityY = -sNormalJumpVelocityY * 60 / sJumpFrames;

		// Falling gets its own speed and gravity so dropping through jHeight takes downFrame
		// frames; the same gravity sets sSpeedDown at a quarter strength.
		float dropVelocityY = sJumpHeight * 120f / sDropFrames;
		sNormalGravityY = -dropVelocityY * 60 / sDropFrames;
		sSpeedDown = sNormalGravityY * 0.25f;
	}

	/// <summary>
	/// Also sets jumpMax, the jumps allowed without timing, which both jump and autoPilot check.
	/// </summary>
	public void setGravitys(int speed, int accel, int jHeight, int upFrame, int airFrame, int downFrame, int rivalJumpCount) {
		jumpMax = rivalJumpCount;
		setGravitys(speed, accel, jHeight, upFrame, airFrame, downFrame);
	}

	/// <summary>
	/// Marks the vehicle as a rival and drops it onto layer 0 at rivalPosX, searching from the
	/// current mPosY; call it after resetVehicle, which clears mIsRival.
	/// </summary>
	public void SetRival(float rivalPosX) {
		mIsRival = true;

		mPosX = rivalPosX;

		mPosY = mStage.GetHeightLayer(0, mPosX, mPosY);
	}

	/// <summary>
	/// Places the rival exactly, with no ground snapping.
	/// </summary>
	public void SetRival(float rivalPosX, float rivalPosY) {
		mIsRival = true;
		mPosX = rivalPosX;
		mPosY = rivalPosY;
	}

	/// <summary>
	/// mMissPosY of -500 makes resetVehicle start at height 0, since it spawns 500 above the miss
	/// point.
	/// </summary>
	public void initVehicle()
	{
		mChariVehicleType = CHARI_VEHICLE_TYPE_NORMAL;

		mMissPosX = 0;
		mMissPosY = -500;
		resetVehicle();

		// Scales the 0.95 offset limit by screen aspect relative to 16:9: a 16:9 screen keeps
		// 0.95, a 4:3 screen gives 0.95 * 4/3 * 9/16 = 0.7125.
		mCamHorizontalLimit = 0.95f * Screen.width / Screen.height * (9/16f);
	}

	/// <summary>
	/// Restores the vehicle for a start or retry: it respawns 500 above the last miss point, or at
	/// height 100 if that is below zero, with speeds, flags, items and zoom cleared.
	/// </summary>
	public void resetVehicle()
	{
		mChariVehicleType = CHARI_VEHICLE_TYPE_NORMAL;
		mIsJumping = false;
		mIsManualJump = false;
		mIsFlight = false;
		mIsFalling = false;
		mIsVelocitySetBySwamp = false;
		mIsHanamizu = false;
		mIsVelocitySetByCannon = false;
		mIsRival = false;
		mIsMiss = false;
		mIsGoal = false;
		mInvincible = false;
		mIsCantMoveByWallHit = false;

		mPlateauCounter = 0;

		mPosX = mMissPosX;
		mPosY = mMissPosY + 500;
		if (mPosY < 0) {
			mPosY = 100;
		}
		mSpeedX = 0;
		mSpeedY = 0;
		mAngle = 0;
		mRoadAngle = 0;
		mWheelBase = 80;
		mCamHorizontalOffset = 0.5f;
		mChariAnimeNo = 0;
		mChariLayer = 0;
		mBridgeSound = 0;
		mCoinCount = 0;
		mCoinTimer = 0;

		mIsKinematic = false;

		ResetItem();

		mFrogSpeed = 1.0f;
		mJumpCount = 0;
		mIsJumpZoom = false;
		mIsItemZoom = false;
	}

	/// <summary>
	/// Records the height at goal contact and the goal's height, then plays the jingle for the
	/// current mode; mIsGoal then blocks misses and jumps, and updateFrame stops once the vehicle
	/// is far enough past the camera.
	/// </summary>
	public void SetGoal(float goalY) {
		mStopPosY = mPosY;
		mGoalPosY = goalY;

		AudioManager.StopBgm (0);	// ゴールSEが流れている途中で次の曲が立ち上がるタイミングに励たときのためbgm停止
		if (MainGame.IsRider) {
			AudioManager.SeOut (SeDataIndex.SE_RIDER_GOAL_JINGLE);
		} else if (MainGame.IsCrayon) {
			AudioManager.SeOut (SeDataIndex.SE_CRAYON_GOAL_JINGLE);
		} else {
			AudioManager.SeOut (SeDataIndex.SE_GOAL_JINGLE);
		}

		mIsGoal = true;
	}

	public float GetStopPosY() {
		return mStopPosY;
	}

	public float GetGoalPosY() {
		return mGoalPosY;
	}

	public bool IsGoalEnd() {
		return true;
	}

	public bool IsGoal() {
		return mIsGoal;
	}

	/// <summary>
	/// Debug text: speed times 3600 / 100000 (1200 shows as 43.2), layer, height, ground height
	/// under the vehicle and active state flags.
	/// </summary>
	public string GetStatus() {
		string msg = (mSpeedX * 3600 / 100000) + "Km/H(" + mChariLayer + ") " + (int)mPosY + " " + (int)mStage.GetHeight(mPosX, mPosY) + "\n";
		if (mIsFlight) {
			msg += "Flight\n";
		}
		if (mIsFalling) {
			msg += "Falling\n";
		}
		if (mIsJumping) {
			msg += "Jumping(" + mJumpCount + ")\n";
		}
		if (mIsMiss) {
			msg += "Miss";
		}
		if (mIsGoal) {
			msg += "GOAL";
		}
		return msg;
	}

	public float GetPosX() {
		return mPosX;
	}

	/// <summary>
	/// Camera height follows the ground 1000 ahead on layer 0; heights under -50000 mean no ground,
	/// so it retries any layer at 1000 and then 2000 ahead, and the result is never more than 300
	/// below the vehicle.
	/// </summary>
	public float GetCameraY() {
		float camY = mStage.GetHeightLayer(0, mPosX + 1000, mPosY);
		if (camY < -50000) {
			camY = mStage.GetHeight(mPosX + 1000, mPosY + 10);
		}
		if (camY < -50000) {
			camY = mStage.GetHeight(mPosX + 2000, mPosY + 10);
		}
		if (camY < mPosY - 300) {
			return mPosY - 300;
		} else {
			return camY;
		}
	}

	/// <summary>
	/// Only downward motion feeds the camera, as half a frame of fall: -2250 per second gives
	/// -18.75.
	/// </summary>
	public float GetCamaraSpeedY() {
		if (mSpeedY >= 0) {
			return 0;
		} else {
			return mSpeedY * sFixedTimeHalf;
		}
	}

	public float GetPosY() {
		return mPosY;
	}

	public float GetAngle() {
		return mAngle;
	}

	public float GetPlayerPosX() {
		return mMissPlayerPosX;
	}

	public float GetPlayerPosY() {
		return mMissPlayerPosY;
	}

	public float GetPlayerAngle() {
		return mMissPlayerAngle;
	}

	public float GetWheelBase() {
		return mWheelBase;
	}

	public bool IsMiss() {
		return mIsMiss;
	}

	public int GetMissReason() {
		return mMissReason;
	}

	public int GetChariAnimeNo() {
		return mChariAnimeNo;
	}

	public float GetCameraOffset() {
		return mCamHorizontalOffset;
	}

	public float GetJetTimer() {
		return mJetTimer;
	}

	public float GetFrogTimer() {
		return mFrogTimer;
	}

	public int GetFrogPower() {
		return mFrogJumpPower;
	}

	public int GetHenshinFrame() {
		return mHenshinFrame;
	}

	public void UpdateHenshinFrame() {
		++mHenshinFrame;
	}

	/// <summary>
	/// Steps the frog sprite toward a target pose and changes its animation state, so call it once
	/// per frame; the target is 0 when falling, 6 when rising without a manual jump, and 4 while
	/// power charges with fewer than two jumps.
	/// </summary>
	public int GetFrogAnime() {
		int anime = 0;

		if (mSpeedY < 0) {
			anime = 0;
		} else if (mSpeedY > 0 && !mIsManualJump) {
			anime = 6;
		}

		if (mFrogJumpPower > 0 && mJumpCount < 2) {
			anime = 4;
		}

		// Holding the timer at 4 while idle means the first pose change comes one call after the
		// target changes, not up to six.
		if (anime == 0 && mFrogAnime == 0) {
			mFrogAnimeTimer = 4;
		}

		// The pose moves one step every 6 calls; stepping down skips pose 4 unless 4 is the
		// target, so 4 only shows while charging.
		mFrogAnimeTimer++;
		if (mFrogAnimeTimer >= 6) {
			mFrogAnimeTimer = 0;
			if (mFrogAnime < anime) {
				mFrogAnime++;
			} else if (mFrogAnime > anime) {
				mFrogAnime--;
				if (anime != 4 && mFrogAnime == 4) {
					mFrogAnime--;
				}
			}
		}

		return mFrogAnime;
	}


	public float GetGliderTimer() {
		return mGliderTimer;
	}

	public float GetPropellerTimer() {
		return mPropellerTimer;
	}

	public float GetDrillTimer() {
		return mDrillTimer;
	}

	public float GetWingTimer() {
		return mWingTimer;
	}

	public float GetWebTimer() {
		return mWebTimer;
	}

	/// <summary>
	/// swampFrame cycles 1 to 6 and then 0 while in swamp, so this reads false on every seventh
	/// swamp frame.
	/// </summary>
	public bool InSwamp() {
		return swampFrame > 0;
	}

	public bool InHanamizu() {
		return hanamizuFrame > 0;
	}

	public float GetSwampHeight() {
		return swampHeight;
	}

	public int GetJumpCount() {
		return mJumpCount;
	}

	public void SetCoinR(int r) {
		mCoinR = r;
	}

	/// <summary>
	/// Forces a CRASH and sets stopTime to 10; stopTime counts down only in subFixedUpdate, which
	/// does not run while mIsMiss is set, and resetVehicle does not clear it.
	/// </summary>
	public void Stepped() {
		stopTime = 10;
		miss(CRASH);
	}

	public bool IsStepped() {
		return stopTime > 0;
	}

	public bool GetInWater() {
		return inWater;
	}

	/// <summary>
	/// Per-frame entry point: the sign of cursorKey selects left or right, jumpKey 1 requests a
	/// jump, and jumpLevel 1 charges frog power while any other value releases it. Surface changes
	/// and rival collision run before speed and movement, and item timers count down after
	/// movement.
	/// </summary>
	public void updateFrame(int cursorKey, int jumpKey, int jumpLevel)
	{
		// mJumpInterval counts frames since the last normal jump for checkJumpTiming;
		// mJumpResetTimer counts down, and resetJumpCount does nothing until it is negative.
		mJumpInterval++;
		mJumpResetTimer--;

		// After the goal, updates stop once the vehicle is more than 2 * HALF_WIDTH ahead of
		// cameraX.
		if (mIsGoal && mPosX - mMainGame.cameraX > mMainGame.HALF_WIDTH * 2) {
			/*已经获胜*/
			return;
		}

		onIce = mStage.IsIce(mPosX, mChariLayer);
		bool oldInWater = inWater;
		bool oldIsVelocitySetBySwamp = mIsVelocitySetBySwamp;
		bool oldOnQuickSand = onQuickSand;
		//Hanamizu
		bool oldIsHanamizu = mIsHanamizu;

		// Surface codes from the stage: 1 water, 2 quicksand, 3 an instant CRASH, 4 swamp, 5
		// hanamizu; the previous-frame flags saved above let entry and exit sounds play once.
		int type = mStage.IsWaterOrQuickSand(mPosX, mPosY);
		inWater = type == 1;
		if (type == 3) {
			miss(CRASH);
		}
		onQuickSand = type == 2;
		mIsVelocitySetBySwamp = type == 4;

		if (mIsVelocitySetBySwamp) {
			if (!oldIsVelocitySetBySwamp) {
				AudioManager.SeOut (SeDataIndex.SE_DIVE_IN);
				AudioManager.SeOutWithLoop (SeDataIndex.SE_SWAMP);
			}
			// Swamp and hanamizu both refresh swampHeight from the stage while active.
			swampFrame = (swampFrame + 1) % 7;
			swampHeight = mStage.IsSwampHeight ();
		}else {
			if (oldIsVelocitySetBySwamp) {
				AudioManager.SeStop (SeDataIndex.SE_SWAMP);
			}
			swampFrame = 0;
		}

		// Hanamizu
		mIsHanamizu = type == 5;
		if (mIsHanamizu) {
			if (!oldIsHanamizu) {
				AudioManager.SeOut (SeDataIndex.SE_CRAYON_GLUE);
			}
			hanamizuFrame = (hanamizuFrame + 1) % 7;
			swampHeight = mStage.IsSwampHeight ();
		}else {
			if (oldIsHanamizu) {
			}
			hanamizuFrame = 0;
		}

		// Entering water refunds jumps, caps the fall at -300 and cuts forward speed to 40% of
		// maximum, e.g. 0.4 * 1500 = 600 before stageBaseSpeed.
		if (!oldInWater && inWater)
		{
			if (!mIsRival && !mMainGame.IsStartWait() && !mIsGoal)
			{
				AudioManager.SeOut(SeDataIndex.SE_DIVE_IN);
			}
			mJumpCount = 0;
			if (!mIsRival) {
				mMainGame.SetMyChariEffect(mJumpCount);
			}
			if (mSpeedY < -300) {
				mSpeedY = -300;
			}
			localRightKeyVelocityLimit = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_MAX_SPEED] + stageBaseSpeed;
			localRightKeyVelocityLimit *= 0.4f;
			if (mSpeedX > localRightKeyVelocityLimit) {
				mSpeedX = localRightKeyVelocityLimit;
			}
		}
		else if (oldInWater && !inWater && !mIsRival && !mMainGame.IsStartWait() && !mIsGoal && !mIsMiss)
		{
			AudioManager.SeOut(SeDataIndex.SE_DIVE_IN);
		}

		if (!oldOnQuickSand && onQuickSand) {
			AudioManager.SeOutWithLoop(SeDataIndex.SE_QUICKSAND);
		} else if (oldOnQuickSand && !onQuickSand) {
			AudioManager.SeStop (SeDataIndex.SE_QUICKSAND);
		}

		// The rival gets no cursor input, so its speed settles at cruise; autoPilot then picks the
		// jump before move integrates it.
		if (mIsRival)
		{
			subFixedUpdate(0);
			autoPilot();
			move();
		}
		else
		{
			// Recomputed every frame from the current camera scale.
			mHalfWidthDivid = 1.0f / (mMainGame.HALF_WIDTH / mMainGame.cameraScale);

			// The sign of CheckRival decides the outcome: positive bounces at half jump speed,
			// 1125 by default, and refunds jumps; negative crashes and sets stopTime to 5.
			int result = mMainGame.CheckRival(mPosX, mPosY, mSpeedY);
			if (result > 0)
			{
				mSpeedY = sNormalJumpVelocityY * 0.5f;
				mJumpResetTimer = 0;
				mJumpCount = 0;
				mMainGame.SetMyChariEffect(mJumpCount);
			}
			else if (result < 0)
			{
				miss(CRASH);
				stopTime = 5;
			}

			// Frog charging: a press while power is 0 starts it at 3 and is used up; later frames
			// add 3 up to 120, about 40 frames. Clearing jumpKey keeps the normal jump below from
			// also firing.
			if (jumpLevel == 1)
			{
				if (mFrogTimer > 0 && mFrogJumpPower == 0)
				{
					if (jumpKey == 1)
					{
						mFrogJumpPower += 3;
						jumpKey = 0;
					}
				}
				else if (mFrogTimer > 0 && mJumpCount < 2)
				{
					mFrogJumpPower += 3;
					if (mFrogJumpPower > 120)
					{
						mFrogJumpPower = 120;
					}
					jumpKey = 0;
				}
			}
			else
			{
				// Release fires the charged frog jump; power drops to 0 on every non-charging
				// frame, so a charge counts only when released.
				if (mFrogTimer > 0 && mJumpCount < 2 && mFrogJumpPower > 0)
				{
					jump();
					mFrogAnimeTimer = 6;
					jumpKey = 0;
				}
				mFrogJumpPower = 0;
			}

			// A press not used by frog charging goes to jump, which picks the mode-specific jump.
			if (jumpKey == 1)
			{
				jump();
			}

			subFixedUpdate(cursorKey);
			move();

			// Item timers are in seconds and lose sFixedTime each frame, so the 5-second jet lasts
			// 300 frames and 10-second items 600. On expiry each plays the mode's unequip sound;
			// glider, propeller and frog also drop the item zoom unless a jump zoom holds the
			// camera.
			if (mJetTimer > 0)
			{
				mJetTimer -= sFixedTime;
				if (mJetTimer < 0) {
					if (MainGame.IsRider) {
						AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_OFF);
					} else if (MainGame.IsCrayon) {
						AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_OFF);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
					}
					mJetTimer = 0;
					mHenshinFrame = 0;
				}
			}

			if (mGliderTimer > 0)
			{
				mGliderTimer -= sFixedTime;
				if (mGliderTimer <= 0) {
					if (MainGame.IsRider) {
						AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_OFF);
					} else if (MainGame.IsCrayon) {
						AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_OFF);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
					}
					mGliderTimer = 0;

					if (mIsItemZoom)
					{
						mIsItemZoom = false;
						if (!mIsJumpZoom)
						{
							mMainGame.ChangeCameraReset(16);
						}
					}
				}
			}

			// propeller timer
			if (mPropellerTimer > 0)
			{
				mPropellerTimer -= sFixedTime;
				if (mPropellerTimer <= 0) {
					if (MainGame.IsRider) {
						AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_OFF);
					} else if (MainGame.IsCrayon) {
						AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_OFF);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
					}
					mPropellerTimer = 0;
					mPropellerUp = 0;
					mHenshinFrame = 0;

					// camera
					if (mIsItemZoom)
					{
						mIsItemZoom = false;
						if (!mIsJumpZoom)
						{
							mMainGame.ChangeCameraReset(16);
						}
					}
				}
			}

			// wing timer
			if (mWingTimer > 0)
			{
				mWingTimer -= sFixedTime;
				if (mWingTimer < 0) {
					if (MainGame.IsRider) {
						AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_OFF);
					} else if (MainGame.IsCrayon) {
						AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_OFF);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
					}
					mWingTimer = 0;
				}
			}

			// frog timer
			if (mFrogTimer > 0)
			{
				// Frog halves movement speed while active; afterwards mFrogSpeed climbs back by
				// sFixedTimeHalf per frame, 60 frames from 0.5 to 1.
				mFrogSpeed = 0.5f;
				mFrogTimer -= sFixedTime;
				if (mFrogTimer <= 0) {
					if (MainGame.IsRider) {
						AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_OFF);
					} else if (MainGame.IsCrayon) {
						AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_OFF);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
					}
					mFrogTimer = 0;
					mFrogJumpPower = 0;

					// camera
					if (mIsItemZoom)
					{
						mIsItemZoom = false;
						if (!mIsJumpZoom)
						{
							mMainGame.ChangeCameraReset(16);
						}
					}
				}
			}
			else if (mFrogSpeed < 1.0f)
			{
				mFrogSpeed += sFixedTimeHalf;
				if (mFrogSpeed > 1.0f)
				{
					mFrogSpeed = 1.0f;
				}
			}

			// drill timer
			if (mDrillTimer > 0)
			{
				mDrillTimer -= sFixedTime;
				if (mDrillTimer < 0) {
					if (MainGame.IsRider) {
						AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_OFF);
					} else if (MainGame.IsCrayon) {
						AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_OFF);
					} else {
						AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
					}
					mHenshinFrame = 0;
					mDrillTimer = 0;
				}
			}

			// web timer
			if (mWebTimer > 0)
			{
				// The web timer also loses 1 per web jump, in jump.
				mWebTimer -= sFixedTime;
				if (mWebTimer < 0) {
					mWebTimer = 0;
				}
			}

			if (mIsGoal) {
				mGoalTimer++;
			}

		}
	}

	// 速度による移動量などの計算
	private void subFixedUpdate(int cursorKey)
	{
		// Sets horizontal speed for the frame. It builds a cruise, minimum and maximum band
		// adjusted for water, swamp, rival, jet and the stage cap, then lets the cursor key brake
		// or accelerate within it while shifting the camera offset, or eases speed back to cruise.
		// Nothing runs during a miss, and inside a cannon speed control is skipped.
		if (mIsMiss) {
			return;
		}

		// Dropping more than 1000 below the camera's lower limit counts as falling out.
		if (mPosY < mMainGame.GetCameraDownLimit () - 1000) {
			miss(FALL);
			return;
		}

		// Index is type * 3 + slot; stageBaseSpeed shifts all three speeds equally.
		localDefaultVelocity = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_SPEED] + stageBaseSpeed;
		localLeftKeyVelocityLimit = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_MIN_SPEED] + stageBaseSpeed;
		localRightKeyVelocityLimit = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_MAX_SPEED] + stageBaseSpeed;

		// Water scales the band to 40%. Swamp halves only the vehicle speeds before adding
		// stageBaseSpeed and clamps current speed to the new maximum at once.
		if (inWater) {
			localDefaultVelocity *= 0.4f;
			localLeftKeyVelocityLimit *= 0.4f;
			localRightKeyVelocityLimit *= 0.4f;
		} else if (mIsVelocitySetBySwamp) {
			localDefaultVelocity = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_SPEED] * 0.5f + stageBaseSpeed;
			localLeftKeyVelocityLimit = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_MIN_SPEED] * 0.5f + stageBaseSpeed;
			localRightKeyVelocityLimit = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_MAX_SPEED] * 0.5f + stageBaseSpeed;
			if (localRightKeyVelocityLimit > stageMaxSpeed) {
				localRightKeyVelocityLimit = stageMaxSpeed;
			}
			if (mSpeedX > localRightKeyVelocityLimit) {
				mSpeedX = localRightKeyVelocityLimit;
			}
		}
		// Rival cruises 5% faster: 1200 becomes 1260.
		if (mIsRival) {
			localDefaultVelocity *= 1.05f;
		}
		// With jet the left-key floor rises halfway toward cruise: (1200 + 900) / 2 = 1050.
		if (mJetTimer > 0) {
			localLeftKeyVelocityLimit = (localDefaultVelocity + localLeftKeyVelocityLimit) * 0.5f;
		}

		// Once the maximum reaches stageMaxSpeed the band is pinned just below it, so later steps
		// stay under the cap.
		if (localRightKeyVelocityLimit >= stageMaxSpeed) {
			localDefaultVelocity = stageMaxSpeed - 40;
			localLeftKeyVelocityLimit = stageMaxSpeed - 80;
			localRightKeyVelocityLimit = stageMaxSpeed;
		}

		moveLeftOrRight = false;

		if (!mIsKinematic)
		{
			//曲射砲じゃないならば
			if (!mIsRival && !mIsCantMoveByWallHit && !mIsVelocitySetByCannon && !mIsGoal)
			{
				// Left key brakes and lets the camera offset grow toward mCamHorizontalLimit; once
				// the offset is at the limit the key does nothing.
				if (cursorKey < 0)
				{
					if (mCamHorizontalOffset < mCamHorizontalLimit)
					{
						moveLeftOrRight = true;

						// On ice with wheels down the key cannot brake; clearing moveLeftOrRight
						// hands the frame to the coasting code, which on ice leaves speed
						// unchanged.
						if (!onIce || mIsJumping || mIsFlight || mIsFalling)
						{
							// Brakes by a tenth of the cruise-minimum gap per frame, 30 with
							// defaults, so 1200 reaches the floor of 900 in 10 frames.
							mSpeedX -= (localDefaultVelocity - localLeftKeyVelocityLimit) * 0.1f;
							if (mSpeedX < localLeftKeyVelocityLimit)
							{
								mSpeedX = localLeftKeyVelocityLimit;
							}

							// The offset grows by the cruise-minimum gap per second, as a fraction
							// of half the screen.
							mCamHorizontalOffset += (localDefaultVelocity - localLeftKeyVelocityLimit) * sFixedTime * mHalfWidthDivid;
							if (mCamHorizontalOffset > mCamHorizontalLimit)
							{
								mCamHorizontalOffset = mCamHorizontalLimit;
							}
						}
						else if (mSpeedX > localLeftKeyVelocityLimit)
						{
							moveLeftOrRight = false;
						}

						if (mSpeedX < localLeftKeyVelocityLimit)
						{
							mSpeedX = localLeftKeyVelocityLimit;
						}
					}
					// Holding left with a glider while descending adds 7% extra gravity each
					// frame, a dive.
					if (mGliderTimer > 0) {
						if (mIsJumping || mIsFlight || mIsFalling) {
							if (mSpeedY < 0) {
								mSpeedY += (sNormalGravityY * sFixedTime) * 0.07f;
							} else {
							}
						}
					}
				}
				else if (cursorKey > 0 && mCamHorizontalOffset > -mCamHorizontalLimit)
				{
					// Right key works only while the offset is above -limit; it accelerates and
					// moves the offset the other way.
					moveLeftOrRight = true;
					if (!onIce || mIsJumping || mIsFlight || mIsFalling)
					{
						if (mSpeedX > localRightKeyVelocityLimit)
						{
							// Already above maximum, as after a cannon or wind, speed is left
							// alone and the offset moves by the full maximum-cruise gap.
							mCamHorizontalOffset -= (localRightKeyVelocityLimit - localDefaultVelocity) * sFixedTime * mHalfWidthDivid;
							if (mCamHorizontalOffset < -mCamHorizontalLimit)
							{
								mCamHorizontalOffset = -mCamHorizontalLimit;
							}
						}
						else
						{
							if (inWater) {
								// Acceleration sAccelerationX * 60 per second is 35 per frame with
								// defaults, 14 in water; speed is then clamped between cruise and
								// maximum.
								mSpeedX += sAccelerationX * 24 * sFixedTime;
							} else {
								mSpeedX += sAccelerationX * 60 * sFixedTime;
							}
							if (mSpeedX > localRightKeyVelocityLimit)
							{
								mSpeedX = localRightKeyVelocityLimit;
							}
							if ((mSpeedX - localDefaultVelocity) < 0)
							{
								mSpeedX = localDefaultVelocity;
							}
							// The offset shifts by how far speed exceeds cruise: 1500 against 1200
							// moves it 300 * sFixedTime * mHalfWidthDivid per frame.
							mCamHorizontalOffset -= (mSpeedX - localDefaultVelocity) * sFixedTime * mHalfWidthDivid;
							if (mCamHorizontalOffset < -mCamHorizontalLimit)
							{
								mCamHorizontalOffset = -mCamHorizontalLimit;
							}
						}
					}
					else {
						moveLeftOrRight = false;
					}
				}
			}

			// With no effective input, speed eases toward cruise.
			if (!moveLeftOrRight)
			{
				if (mIsVelocitySetByCannon)
				{
					// Cannon flight keeps its launch speed, losing only 2.5% per second.
					mSpeedX -= mSpeedX * 0.025f * sFixedTime * 1.0f;
				}
				else if (mSpeedX > localDefaultVelocity)
				{
					if (mIsJumping || mIsFlight || mIsFalling)
					{
						// Above cruise, speed decays 20% per second in the air and 40% on the
						// ground, not at all on ice, and stops at cruise.
						mSpeedX -= mSpeedX * 0.2f * sFixedTime;
					}
					else if (onIce)
					{
					}
					else
					{
						mSpeedX -= mSpeedX * 0.4f * sFixedTime;
					}
					if (mSpeedX < localDefaultVelocity)
					{
						mSpeedX = localDefaultVelocity;
					}
				}
				else if (mSpeedX < localDefaultVelocity)
				{
					// Below cruise it accelerates as the right key does, stopping at cruise.
					if (inWater) {
						mSpeedX += sAccelerationX * 24 * sFixedTime;
					} else {
						mSpeedX += sAccelerationX * 60 * sFixedTime;
					}
					if (mSpeedX > localDefaultVelocity)
					{
						mSpeedX = localDefaultVelocity;
					}
				}
			}

			// Jet speed is clamped to maximum before the ratio applies each frame, so it settles
			// at maximum times mJetRatio, e.g. 1500 * 1.5 = 2250, without compounding.
			if (mJetTimer > 0)
			{
				if (mSpeedX > localRightKeyVelocityLimit)
				{
					mSpeedX = localRightKeyVelocityLimit;
				}
				mSpeedX *= mJetRatio;
			}

			// The wall flag set by miss lasts one frame: it blocks cursor input above, drops speed
			// to the minimum, nudges the offset and clears itself.
			if (mIsCantMoveByWallHit) {
				mSpeedX = localLeftKeyVelocityLimit;
				mCamHorizontalOffset += mCamHorizontalOffsetSpeed;
				mIsCantMoveByWallHit = false;
			}

			// Holds forward speed at 0 while stopTime counts down.
			if (stopTime > 0) {
				stopTime--;
				mSpeedX = 0;
			}
		}
	}

	private void resetJumpCount() {
		// After a first jump or frog jump sets mJumpResetTimer to 6, ground contacts in the next 7
		// frames keep the jump count.
		if (mJumpResetTimer >= 0) {
			return;
		}
		mJumpCount = 0;
		if (!mIsRival) {
			mMainGame.SetMyChariEffect(mJumpCount);
		}
	}

	/// <summary>
	/// Puts the vehicle into the miss state and sets how it tumbles. The rival always misses and
	/// sounds the crash only near the camera. The player ignores repeat misses, misses after the
	/// goal or inside a cannon; while invincible it only plays the crash sound and, for WALL, sets
	/// the blocked-move flag.
	/// </summary>
	private void miss(int reason) {
		if (mIsRival) {
			// Comparing squares avoids a square root; sx is half the view width in world units
			// minus 40.
			float dx = mMainGame.cameraX - mPosX;
			float sx = mMainGame.HALF_WIDTH / mMainGame.cameraScale - 40;
			if (dx * dx < sx * sx) {
				AudioManager.SeOut(SeDataIndex.SE_CRASH);
			}
		} else {
			print("MISS: " + reason);

			if (mIsMiss) {
				return;
			}

			if (mIsGoal) {
				return;
			}

			if (mIsKinematic) {
				return;
			}

			AudioManager.SeOut(SeDataIndex.SE_CRASH);

			if (reason == WALL) {
				mIsCantMoveByWallHit = true;
				if (mInvincible) {
					return;
				}
			} else if (reason == CRASH_NEEDLE) {
			}

			if (mInvincible) {
				return;
			}
		}

		// The miss point is where resetVehicle respawns, 500 higher, and what move passes to
		// mechanicsReset.
		mMissReason = reason;
		mMissPosX = mPosX;
		mMissPosY = mPosY;

		mMissPlayerPosX = mPosX;
		mMissPlayerPosY = mPosY;

		// Only a wall throws the rider figure backward, at -1000; every miss sends it up at 0.8 of
		// jump speed, 1800 by default.
		if (mMissReason == WALL) {
			mMissPlayerSpeedX = -1000;
		} else {
			mMissPlayerSpeedX = 0;
		}
		mMissPlayerSpeedY = sNormalJumpVelocityY * 0.8f;
		mMissPlayerAngle = 0;
		mMissPlayerChar = 0;

		mPosY += 50;
		mIsMiss = true;

		// FALL caps descent at -2000 and trims forward speed 20% only when the cap applies; other
		// reasons, when moving forward, reverse horizontal speed and pop up at full jump speed.
		if (reason == FALL) {
			if (mSpeedY < -2000) {
				mSpeedY = -2000;
				mSpeedX *= 0.8f;
			}
		} else {
			if (mSpeedX > 0) {
				mSpeedX = -mSpeedX;
				mSpeedY = sNormalJumpVelocityY;
			}
		}
	}

	/// <summary>
	/// Rival jump decision while jumps stay below jumpMax. It jumps at a gap when ground is over
	/// 1000 below the front, middle and rear wheels and it is not rising. It also jumps at a step
	/// when ground 200 ahead, searched from 1000 above, is at least 40 higher.
	/// </summary>
	private void autoPilot() {

		if (mIsMiss || mJumpCount >= jumpMax) {
			return;
		}

		// Later probes run only when earlier ones found no ground within 1000, so tmp > 1000
		// afterwards means all three missed.
		float tmp = mStage.GetDistance(mPosX + mWheelBase / 2, mPosY + 10);

		if (tmp > 1000) {
			tmp = mStage.GetDistance(mPosX, mPosY + 10);

			if (tmp > 1000) {
				tmp = mStage.GetDistance(mPosX - mWheelBase / 2, mPosY + 10);
			}
		}

		if (tmp > 1000 && mSpeedY <= 0) {
			jump();
		} else {
			tmp = mStage.GetHeight(mPosX + 200, mPosY + 1000);
			if (tmp - mPosY >= 40) {
				jump();
			}
		}
	}

	/// <summary>
	/// Handles a jump request; the first active mode in the order web, frog, wing, water, normal
	/// decides the result. Item and water jumps set speed from sqrt(2 * height * gravity) and are
	/// not manual, so they get no apex hover. Normal jumps need a free jump, a timed press,
	/// invincibility or the item allowance in checkJumpTiming.
	/// </summary>
	private void jump()
	{
		if (mIsMiss || mIsGoal) {
			return;
		}

		if (mWebTimer > 0) {
			// sqrt(20 * 8437.5) is about 411, a small hop; each web jump takes a second off the
			// timer and one of mWebCount's 5 hops, ending the web at zero.
			mSpeedY = Mathf.Sqrt(20 * -sFlightGravityY);
			mIsJumping = true;
			mIsManualJump = false;
			mWebTimer--;
			mWebCount--;
			if (mWebCount <= 0) {
				mWebTimer = 0;
			}
			if (mWebTimer < 0) {
				mWebTimer = 0;
			}
		} else if (mFrogTimer > 0) {

			if (mJumpCount >= 2) {
				//jumpMaxまで吹っ飛ぶとこの先に行けなくなる為、最大2回ジャンプとする
				return;
			}

			if (!mIsRival) {
				AudioManager.SeOut (SeDataIndex.SE_TRAMPOLINE);
			}

			// Equals sqrt(2 * h * 0.33g) with h = jHeight * (power / 60 + 1), and move gives frogs
			// 0.33 gravity, so the peak is h: full power 120 with jHeight 300 gives h 900 at about
			// 2239 per second; under 20 power the speed is about 1299.
			if (mFrogJumpPower >= 20) {
				mSpeedY = Mathf.Sqrt(sJumpHeight * ((mFrogJumpPower / 60f + 1) * 2f) * -sFlightGravityY * 0.33f);
			} else {
				mSpeedY = Mathf.Sqrt(200 * -sFlightGravityY);
			}
			mIsJumping = true;
			mIsManualJump = false;

			// Frog jumps count toward the limit of two above and arm the reset delay.
			mJumpResetTimer = 6;
			mJumpCount++;
			mMainGame.PlayingData.NumberOfFrogJump++;
		}
		else if (mWingTimer > 0) {
			AudioManager.SeOut(SeDataIndex.SE_ITEM_WING);
			// Wing jumps are unlimited, each at sqrt(200 * 8437.5), about 1299 per second.
			mSpeedY = Mathf.Sqrt(200 * -sFlightGravityY);
			mIsJumping = true;
			mIsManualJump = false;
			mMainGame.PlayingData.NumberOfWingJump++;
		} else if (inWater) {
			AudioManager.SeOut(SeDataIndex.SE_JUMP_1);
			// Water jumps use half the gravity term, about 919 per second.
			mSpeedY = Mathf.Sqrt(200 * -sFlightGravityY * 0.5f);
			mIsJumping = true;
			mIsManualJump = false;
			mMainGame.PlayingData.NumberOfWaterJump++;
		} else if (mJumpCount < jumpMax || checkJumpTiming () || mInvincible) {
			if (mPropellerTimer > 0 && !MainGame.IsRider && !MainGame.IsCrayon) {
				mMainGame.PlayingData.NumberOfPropellerJump++;
			}
			// Invincible jumps restart the count, so each uses first-jump speed.
			if (mJumpCount < 0 || mInvincible) {
				mJumpCount = 0;
			}
			// The first jump opens an unlimited timing window; later ones narrow it to 6 - count
			// frames, at least 2, around the interval just used. A second jump 20 frames after the
			// first gives count 1, limit 5 and a window of 18 to 22 frames for a jump past
			// jumpMax.
			if (mJumpCount == 0)
			{
				mJumpMinTime = 0;
				mJumpMaxTime = ushort.MaxValue;
				mJumpResetTimer = 6;
			}
			else
			{
				int timeLimit = 6 - mJumpCount;
				if (timeLimit < 2) {
					timeLimit = 2;
				}
				mJumpMinTime = mJumpInterval - (timeLimit / 2);
				mJumpMaxTime = mJumpMinTime + timeLimit;
			}
			mJumpInterval = 0;
			mJumpCount++;
			if (!mIsRival) {
			}
			mPlateauCounter = 0;
			jumpFrame = 0;
			mIsJumping = true;
			mIsManualJump = true;
			if (mIsRival) {
				// Rival jumps start at least at sRivalJumpVelocityY, 2317.5 by default.
				if (mSpeedY < sRivalJumpVelocityY) {
					mSpeedY = sRivalJumpVelocityY;
				}
			}
			else if (mGliderTimer > 0)
			{
				AudioManager.SeOut(SeDataIndex.SE_ITEM_GLIDER);
				// Glider jumps rise half as fast as normal ones, scaled by count the same way.
				if (mSpeedY < sNormalJumpVelocityY * (0.9f + mJumpCount * 0.1f) * 0.5f)
				{
					mSpeedY = sNormalJumpVelocityY * (0.9f + mJumpCount * 0.1f) * 0.5f;
				}
			}
			else if (mPropellerTimer > 0 && !MainGame.IsRider && !MainGame.IsCrayon)
			{
				AudioManager.SeOut(SeDataIndex.SE_ITEM_PROPELLER);
				// A propeller jump needs only a small upward start; mPropellerUp of 1 starts the
				// thrust ramp in move.
				if (mSpeedY <= 0)
				{
					mSpeedY = 120;
				}
				mPropellerUp = 1;
			}
			else
			{
				if (mJumpCount == 1)
				{
					AudioManager.SeOut (getJumpSE(SeDataIndex.SE_JUMP_1));
				}
				else if(mJumpCount == 2)
				{
					AudioManager.SeOut(getJumpSE(SeDataIndex.SE_JUMP_2));
				}
				else if(mJumpCount >= 3)
				{
					AudioManager.SeOut(getJumpSE(SeDataIndex.SE_JUMP_3));
				}
				mMainGame.SetMyChariEffect(mJumpCount);
				// Chained jumps get faster: 2250 * (0.9 + count * 0.1) gives 2250, 2475 and 2700
				// for counts 1 to 3, and speed is only raised, never lowered.
				if (mSpeedY < sNormalJumpVelocityY * (0.9f + mJumpCount * 0.1f))
				{
					mSpeedY = sNormalJumpVelocityY * (0.9f + mJumpCount * 0.1f);
				}
			}
		}
	}

	/// <summary>
	/// Extra jump allowance past jumpMax. Propeller allows up to 3 jumps, then refuses in the
	/// default mode but falls through in rider and crayon modes. Glider allows up to 3; otherwise
	/// the press must fall inside the window set by the previous jump.
	/// </summary>
	private bool checkJumpTiming() {
		// ジャンプがタイミングで行えなくても限界までジャンプできるようにする
		if (mPropellerTimer > 0) {
			if (mJumpCount < 3) {
				return true;
			} else {
				if (!MainGame.IsRider && !MainGame.IsCrayon) {
					return false;
				}
			}
		}
		if (mGliderTimer > 0) {
			return mJumpCount < 3;
		}

		return mJumpInterval >= mJumpMinTime && mJumpInterval < mJumpMaxTime;
	}

	/// <summary>
	/// Maps a jump sound to the same position in the rider or crayon block by subtracting SE_JUMP_1
	/// and adding the block start, which relies on SeDataIndex keeping the jump sounds in the same
	/// order; rider sounds apply only to the transformed player.
	/// </summary>
	private SeDataIndex getJumpSE(SeDataIndex orgSeNo) {
		if (MainGame.IsRider) {
			if (!mIsRival && isRiderTransformed()) {
				return orgSeNo - (int)SeDataIndex.SE_JUMP_1 + (int)SeDataIndex.SE_RIDER_JUMP_A;
			}
		} else if (MainGame.IsCrayon) {
			return orgSeNo - (int)SeDataIndex.SE_JUMP_1 + (int)SeDataIndex.SE_CRAYON_JUMP;
		}

		return orgSeNo;
	}

	/// <summary>
	/// Any running item timer counts as transformed.
	/// </summary>
	private bool isRiderTransformed() {
		if (mJetTimer > 0 || mGliderTimer > 0 || mPropellerTimer > 0 || mWingTimer > 0 || mFrogTimer > 0 || mDrillTimer > 0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Integrates one frame in one of three states: miss tumble, cannon hold, or driving, which
	/// moves through air or along the ground, calls calcHeight and resolves ceiling and wall
	/// contacts.
	/// </summary>
	private void move() {

		// The previous position feeds the segment test for mechanic 50 in calcHeight.
		mPrevPosX = mPosX;
		mPrevPosY = mPosY;

		if (mIsMiss)
		{
			// FALL keeps its speeds and moves vertically at a quarter rate; other misses fly on,
			// losing 2.5 of vertical speed per frame and spinning 24 degrees per frame.
			if (mMissReason == FALL)
			{
				mPosX += mSpeedX * sFixedTime;
				mPosY += mSpeedY * sFixedTime * 0.25f;
			}
			else
			{
				mPosX += mSpeedX * sFixedTime;
				mPosY += mSpeedY * sFixedTime;
				mSpeedY -= 2.5f;
				mAngle += sMissAngleVelocity * sFixedTime;

				// A wall miss also flies the rider figure under normal gravity; when it meets
				// layer 0 it stops and tips 3 degrees per frame, 30 frames to reach 90. With no
				// ground the floor is taken as -50000 and horizontal drift stops.
				if (mMissReason == WALL) {
					mMissPlayerPosX += mMissPlayerSpeedX * sFixedTime;
					mMissPlayerPosY += mMissPlayerSpeedY * sFixedTime;
					mMissPlayerSpeedY += sNormalGravityY * sFixedTime;

					float missPlayerGroundY = mStage.GetHeightLayer (0, mMissPlayerPosX, mMissPlayerPosY);

					if (missPlayerGroundY < -50000) {
						mMissPlayerSpeedX = 0;
						missPlayerGroundY = -50000;
					}

					if (missPlayerGroundY >= mMissPlayerPosY) {
						mMissPlayerPosY = missPlayerGroundY;
						mMissPlayerSpeedX = 0;
						mMissPlayerSpeedY = 0;
						if (mMissPlayerAngle < 90) {
							mMissPlayerAngle += 3;
						}
					} else if (mMissPlayerSpeedX < 0) {
						mMissPlayerSpeedX += 0.5f;
						if (mMissPlayerSpeedX >= 0) {
							mMissPlayerSpeedX = 0;
						}
					} else {
						mMissPlayerSpeedX -= 0.5f;
						if (mMissPlayerSpeedX <= 0) {
							mMissPlayerSpeedX = 0;
						}
					}
				}
			}
			// While missed, mechanicsReset gets the miss point rather than the current position.
			mMainGame.mechanicsReset(mMissPosX, mMissPosY);
			if (mPosY < mMainGame.GetCameraDownLimit () - 1000) {
			}
		}
		else if (mIsKinematic)
		{
			//曲射砲にいるなら
			Mechanics mechanics = mStage.IsMechanics(mPosX, mPosY, 0, 0, mIsRival, mIsJumping);

			// In the cannon the vehicle slides 4 units per frame toward the centre along sides
			// rising 0.15 per unit from the top edge. Once centred it waits mCannonWait frames (30
			// from entry), then launches with parameters[0] and [1] as speed and the mechanic's
			// angle.
			if (mechanics.mechanicsId == 7) {	// cannon
				float centerX = (mechanics.topLeft.x + mechanics.topRight.x) / 2;
				float y = mechanics.topLeft.y;
				if (mPosX < centerX) {
					y += (mPosX - mechanics.topLeft.x) * 0.15f;
					mPosX += 4;
				}
				if (mPosX > centerX) {
					y += (mechanics.topRight.x - mPosX) * 0.15f;
					mPosX -= 4;
				}
				mPosY = y;
				mAngle = 0;

				if (mPosX > centerX - 4 && mPosX < centerX + 4) {
					mPosX = centerX;
					mCannonWait--;
					if (mCannonWait <= 0) {
						if (!mIsRival) {
							AudioManager.SeOut(SeDataIndex.SE_CANNON_FIRE);
							mMainGame.SetMyChariEffect(3);
						}
						mIsKinematic = false;
						mIsVelocitySetByCannon = true;
						mIsJumping = true;
						mIsManualJump = false;
						mJumpCount = 0;
						mSpeedX = mechanics.parameters[0];
						mSpeedY = mechanics.parameters[1];
						mAngle = mechanics.angle;
					}
				}
			}
		}
		else
		{
			// Invincible vehicles skip integration and every contact check for the frame.
			if (mInvincible)
			{
				return;
			}


			float oldPosX = mPosX;
			float oldPosY = mPosY;

			// Ceiling is sampled at the start so the later clamp keeps the top 92 units below it.
			float ceilingY = mStage.GetCeiling(mPosX, oldPosY);

			if (mIsJumping || mIsFlight || mIsFalling)
			{
				// Airborne horizontal speed is halved by frog or quicksand, otherwise scaled by
				// mFrogSpeed while it recovers.
				if (mFrogTimer > 0 || onQuickSand) {
					mPosX += mSpeedX * sFixedTimeHalf;
				} else {
					mPosX += mSpeedX * sFixedTime * mFrogSpeed;
				}

				if (onQuickSand && mSpeedY < 0) {
					mSpeedY = -36;
				}

				float oldSpeedY = mSpeedY;
				// Gravity per mode as fractions of falling and rising gravity: glider 3% and 50%,
				// wing 10% and 100%, frog 33% both, water 1.8% falling and 50% rising with a
				// slight drift.
				if (mGliderTimer > 0) {
					if (mSpeedY < 0) {
						mSpeedY += sNormalGravityY * sFixedTime * 0.03f;
					} else {
						mSpeedY += sFlightGravityY * sFixedTime * 0.5f;
					}
				} else if (mWingTimer > 0) {
					if (mSpeedY < 0) {
						mSpeedY += sNormalGravityY * sFixedTime * 0.1f;
					} else {
						mSpeedY += sFlightGravityY * sFixedTime * 1.0f;
					}
				}else if (mFrogTimer > 0) {
					if (mSpeedY < 0) {
						mSpeedY += sNormalGravityY * sFixedTime * 0.33f;
					} else {
						mSpeedY += sFlightGravityY * sFixedTime * 0.33f;
					}
				}else if (mPropellerTimer > 0 && !MainGame.IsRider && !MainGame.IsCrayon) {	// propeller
					if (mSpeedY < 0) {
						mSpeedY += sNormalGravityY * sFixedTime;
						if (mSpeedY < -sNormalJumpVelocityY) {
							mSpeedY = -sNormalJumpVelocityY;
						}
					} else if (mPropellerUp > 0) {
						mSpeedY += -sFlightGravityY * sFixedTime * (0.1f + (mPropellerUp * 0.01f));
						if (mPropellerUp > 32) {
							mPropellerUp = 0;
						} else {
							mPropellerUp++;
						}
					} else {
						mSpeedY += sFlightGravityY * sFixedTime;
					}
				} else if (inWater) {
					if (mSpeedY < 0) {
						mSpeedY += sNormalGravityY * sFixedTime * 0.01814059f;
					} else {
						mSpeedY += sFlightGravityY * sFixedTime * 0.5f;
						mPosY -= 1;
						mPosX += 2;
					}
				} else if (mSpeedY < 0) {
					mSpeedY += sNormalGravityY * sFixedTime;
				} else {
					mSpeedY += sFlightGravityY * sFixedTime;
				}

				// Apex hover for manual jumps: when speed turns downward it is held at 0 on that
				// frame and while mPlateauCounter counts down. With sAirFrames 3 the hold lasts
				// three frames, the apex then counts 2 and 1; at 0 gravity returns. Propeller sets
				// 4, wing adds 3, water uses 6.
				if (mPlateauCounter > 0) {
					mPlateauCounter--;
					if (mPlateauCounter != 0) {
						mSpeedY = 0;
					}
				} else if (mIsManualJump && oldSpeedY >= 0 && mSpeedY < 0) {
					mSpeedY = 0;
					mPlateauCounter = sAirFrames;
					if (mPropellerTimer > 0) {
						mPlateauCounter = 4;
					}
					if (mWingTimer > 0) {
						mPlateauCounter += 3;
					}
					if (inWater) {
						mPlateauCounter = 6;
					}
				}

				// Quicksand holds descent at -36 and damps rising by a quarter each frame; swamp
				// quarters descent and ends the airborne state, and hanamizu ends it when
				// descending and caps rising at 1000.
				if (onQuickSand) {
					if (mSpeedY < 0) {
						mSpeedY = -36;
					} else {
						mSpeedY = mSpeedY * 3 / 4 ;
					}
					mChariAnimeNo = (mChariAnimeNo + 1) % 24;
					resetJumpCount();
				} else if (mIsVelocitySetBySwamp) {
					if (mSpeedY < 0) {
						mSpeedY /= 4;
						mIsJumping = false;
						mIsFlight = false;
						mIsFalling = false;
						resetJumpCount();
					} else {
						mSpeedY = mSpeedY * 3 / 4 ;
					}
				} else if (mIsHanamizu) {
					if (mSpeedY < 0) {
						mIsJumping = false;
						mIsFlight = false;
						mIsFalling = false;
						resetJumpCount();
					} else {
						if (mSpeedY > 1000) {
							mSpeedY = 1000;
						}
						mSpeedY = mSpeedY * 3 / 4 ;
					}
				}
				// Averaging old and new speed is exact for constant acceleration within the frame.
				mPosY += (mSpeedY + oldSpeedY) * sFixedTimeHalf;

				if (!mIsRival) {
				}

				jumpFrame++;
			}
			else
			{
				// Ground speed is scaled by mFrogSpeed for this step and divided back at the end,
				// so stored speed stays unscaled.
				mSpeedX *= mFrogSpeed;

				//山を登っている時と下っている時で速度と方向が違うので更新する
				float roadWidth = mWheelBase * Mathf.Cos(mAngle * (Mathf.PI / 180f)) / 2;//直線の道路の時のWheelBaseの1/2の横方向の長さ
				// Slope changes speed by sin(angle) * sSpeedDown per second: a 30 degree climb
				// loses 0.5 * 2109.4 / 60, about 17.6 per frame, while downhill gains; water
				// halves this and speed never goes negative.
				float newSpeedX;
				if (inWater) {
					newSpeedX = mSpeedX + Mathf.Sin(mRoadAngle * (Mathf.PI / 180f)) * sSpeedDown * sFixedTime * 0.5f;
				} else {
					newSpeedX = mSpeedX + Mathf.Sin(mRoadAngle * (Mathf.PI / 180f)) * sSpeedDown * sFixedTime;
				}
				if (newSpeedX < 0)
				{
					newSpeedX = 0;
				}
				// Moves along the road by average speed; on a downhill the horizontal advance is
				// at least speed * sFixedTime.
				float newPosX = mPosX + (((mSpeedX + newSpeedX) * sFixedTimeHalf) * Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)));
				if (mRoadAngle < 0 && newPosX < mPosX + mSpeedX * sFixedTime)
				{
					newPosX = mPosX + mSpeedX * sFixedTime;
				}
				float newPosY = ((mSpeedX + newSpeedX) * sFixedTimeHalf) * Mathf.Sin(mRoadAngle * (Mathf.PI / 180f)) + mPosY;

				// GetSameLayerX gives the x where the current layer ends; if the front wheel would
				// pass it the step splits at the moment the wheel reaches it.
				float layerWallx = mStage.GetSameLayerX(mChariLayer, mPosX + roadWidth);
				if (!onIce || mSpeedX > newSpeedX)//氷の上でないか、減速している時はアニメーション
				{
					mChariAnimeNo = (mChariAnimeNo + 1) % 24;
				}

				if (newPosX + roadWidth <= layerWallx)
				{
					mPosX = newPosX;
					mPosY = newPosY;
					mSpeedX = newSpeedX;

					newPosY = mStage.GetHeightLayer(mChariLayer, mPosX, mPosY);
					// Snaps onto the layer only within 25 units; bigger steps are left to
					// calcHeight.
					if (newPosY > mPosY - 25 && newPosY < mPosY + 25) {
						mPosY = newPosY;
					}
				}
				else if (layerWallx > 0)
				{
					// Fraction of the half-step spent before reaching the layer end; the rest
					// continues on the averaged new road angle, or tilted 15 degrees further down
					// if no road lies past the edge.
					float timeToWall = sFixedTimeHalf * (layerWallx - roadWidth - mPosX) / (newPosX - mPosX);
					mPosX = layerWallx - roadWidth;
					newSpeedX = mSpeedX + Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)) * sSpeedDown * sFixedTime * timeToWall / sFixedTimeHalf;
					if (newSpeedX < 0)
					{
						newSpeedX = 0;
					}
					mPosY = mPosY + (mSpeedX + newSpeedX) * timeToWall * Mathf.Sin(mRoadAngle * (Mathf.PI / 180f));

					mSpeedX = newSpeedX;


					float newRoadHeight = mStage.GetHeightLayer(mChariLayer, mPosX + roadWidth, mPosY);
					if (newRoadHeight >= -50000)
					{
						mRoadAngle = (mRoadAngle + mStage.GetAngleLayer(mChariLayer, mPosX + roadWidth, mPosY)) / 2;
						newSpeedX = mSpeedX + Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)) * sSpeedDown * sFixedTime * (sFixedTimeHalf - timeToWall) / sFixedTimeHalf;
						if (newSpeedX < 0)
						{
							newSpeedX = 0;
						}
					}
					else
					{
						mRoadAngle -= 15;
					}

					if (mRoadAngle < 0)
					{
						mPosX += (mSpeedX + newSpeedX) * (sFixedTimeHalf - timeToWall);
					}
					else
					{
						mPosX += (mSpeedX + newSpeedX) * (sFixedTimeHalf - timeToWall) * Mathf.Cos(mRoadAngle * (Mathf.PI / 180f));
					}
					mPosY = mPosY + (mSpeedX + newSpeedX) * (sFixedTimeHalf - timeToWall) * Mathf.Sin(mRoadAngle * (Mathf.PI / 180f));

					mSpeedX = newSpeedX;
				}
				else
				{
					mPosX = newPosX;
					mPosY = newPosY;
					mSpeedX = newSpeedX;

					newPosY = mStage.GetHeightLayer(mChariLayer, mPosX, mPosY);
					if (newPosY > mPosY - 25 && newPosY < mPosY + 25) {
						mPosY = newPosY;
					}
				}
				mSpeedX /= mFrogSpeed;
			}
			// calcHeight settles wheels, landing, items and mechanics at the new position.
			calcHeight(oldPosX, oldPosY);

			if (ceilingY < mPosY + 92) {
				if (mSpeedY > 0) {
					mSpeedY = 0;
				}
				mPosY = ceilingY - 92;
			}

			// Forward walls: GetWall tests from the old x to the front wheel, from the higher of
			// the old height and the lifted front. If blocked, the vehicle stops half a wheelbase
			// short, height is interpolated along the path, the ceiling is rechecked and
			// miss(WALL) runs.
			if (mPosX > oldPosX) {
				float y = oldPosY;
				if (Mathf.Sin(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2 > 0) {
					y += Mathf.Sin(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2;
				}
				float newPosX = mStage.GetWall(oldPosX, mPosX + Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2, mPosY + Mathf.Sin(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2, y);
				if (newPosX < mPosX + Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2) {
					newPosX -= Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2;
					float dx = mPosX - oldPosX;
					float dy = mPosY - oldPosY;
					if ((newPosX - oldPosX) / dx < 1) {
						mPosY = oldPosY + dy * (newPosX - oldPosX) / dx;
						if (ceilingY < mPosY + 92) {
							if (mSpeedY > 0) {
								mSpeedY = 0;
							}
							mPosY = ceilingY - 92;
						}
					}
					mPosX = newPosX;
					miss(WALL);
				}
			}

			if (!mIsRival) {
				// The stage pointer follows a point 1200 behind the player's rear wheel.
				mStage.PtrUpdate(mPosX - Mathf.Cos(mRoadAngle * (Mathf.PI / 180f)) * mWheelBase / 2 - 1200);
			}
		}
	}

	// オブジェクト同士の当たり判定

	private void calcHeight(float oldX, float oldY)
	{
		// Grounds the vehicle on the stage's height layers. It samples heights a, b and c under
		// the front wheel, centre and rear wheel, picks the layer, classifies which wheels lost
		// the road, places body and road angle, handles landing or walking off and levels the
		// lean, then processes pickups, wind and mechanics. Heights under -50000 mean no road.
		float roadWidth = mWheelBase * Mathf.Cos(mAngle * (Mathf.PI / 180f)) / 2;//直線の道路の時のWheelBaseの1/2の横方向の長さ
		float roadHeight = mWheelBase * Mathf.Sin(mAngle * (Mathf.PI / 180f)) / 2;//直線の道路の時のWheelBaseの1/2の縦方向の長さ
		float baseMyPosHeightMiddleBetweenWheelMyPosY = mPosY;

		//進む直線上の道の角度
		float oldRoadAngle = mRoadAngle;

		float a = -100000;//前輪の位置にある道路の高さ
		float b = -100000;//真ん中の位置にある道の高さ
		float c = -100000;//後輪の位置にある道路の高さ

		int oldLayer = mChariLayer;
		// Airborne sampling starts above the body: descending uses the higher of oldY + 50 and
		// newY + 50 so a surface crossed this frame is still found, and rising uses +10.
		if (mIsJumping || mIsFlight || mIsFalling)
		{
			if (mSpeedY < 0)//移動方向が下なら
			{
				baseMyPosHeightMiddleBetweenWheelMyPosY = oldY + 50;
				if (mPosY + 50 > baseMyPosHeightMiddleBetweenWheelMyPosY)
				{
					baseMyPosHeightMiddleBetweenWheelMyPosY = mPosY + 50;
				}
			}
			else
			{
				baseMyPosHeightMiddleBetweenWheelMyPosY += 10;
			}

			if (roadHeight < 0)
			{
				a = mStage.GetHeight(mPosX + roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY);
			}
			else
			{
				a = mStage.GetHeight(mPosX + roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY + roadHeight);
			}
			// In flight any layer may answer; the highest sample picks mChariLayer, the old layer
			// stays if none found ground, and a negative layer becomes 0.
			int layerAHeight = mChariLayer = mStage.GetUseLayer();//使用したレイヤーを記憶

			b = mStage.GetHeight(mPosX, baseMyPosHeightMiddleBetweenWheelMyPosY);
			int layerBHeight = mStage.GetUseLayer();//使用したレイヤーを記憶

			c = mStage.GetHeight(mPosX - roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY - roadHeight);
			int layerCHeight = mStage.GetUseLayer();//使用したレイヤーを記憶
			if (b > a)
			{
				mChariLayer = layerBHeight;
			}
			else
			{
				mChariLayer = layerAHeight;
			}
			if (c > b && c > a)
			{
				mChariLayer = layerCHeight;
			}
			if (a < -50000 && b < -50000 && c < -50000)
			{
				mChariLayer = oldLayer;
			}
			if (mChariLayer < 0)
			{
				mChariLayer = 0;
			}
			float oldHeight = a;
			// Samples from other layers that missed are retaken on the chosen layer, but ignored
			// if more than 80 above the sampling point.
			if (layerAHeight != mChariLayer && a < -50000)
			{
				a = mStage.GetHeightLayer(mChariLayer, mPosX + roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY + roadHeight);
				if (a > baseMyPosHeightMiddleBetweenWheelMyPosY + 80)
				{
					a = oldHeight;
				}
			}
			oldHeight = b;
			if (layerBHeight != mChariLayer && b < -50000)
			{
				b = mStage.GetHeightLayer(mChariLayer, mPosX, baseMyPosHeightMiddleBetweenWheelMyPosY);
				if (b > baseMyPosHeightMiddleBetweenWheelMyPosY + 80)
				{
					b = oldHeight;
				}
			}
			oldHeight = c;
			if (layerCHeight != mChariLayer && c < -50000)
			{
				c = mStage.GetHeightLayer(mChariLayer, mPosX - roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY - roadHeight);
				if (c > baseMyPosHeightMiddleBetweenWheelMyPosY + 80)
				{
					c = oldHeight;
				}
			}
		}
		else//ジャンプやフライトしていない地につけているなら
		{
			// On the ground sampling stays on the current layer, 3 above the body, with layer 4
			// read as 0; a negative result keeps the old layer.
			if (mChariLayer == 4) {
				mChariLayer = 0;
			}

			a = mStage.GetHeightLayer(mChariLayer, mPosX + roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY + roadHeight + 3);
			int layerAHeight = mStage.GetUseLayer();//使用したレイヤーを記憶

			b = mStage.GetHeightLayer(mChariLayer, mPosX, baseMyPosHeightMiddleBetweenWheelMyPosY + 3);
			int layerBHeight = mStage.GetUseLayer();//使用したレイヤーを記憶

			c = mStage.GetHeightLayer(mChariLayer, mPosX - roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY - roadHeight + 3);
			int layerCHeight = mStage.GetUseLayer();//使用したレイヤーを記憶

			if (b > a)
			{
				mChariLayer = layerBHeight;
			}
			else
			{
				mChariLayer = layerAHeight;
			}
			if (c > b && c > a)
			{
				mChariLayer = layerCHeight;
			}
			if (mChariLayer < 0)
			{
				mChariLayer = oldLayer;
			}
		}

		// ee is the highest sample, or the body height if all are more than 25 below it; the front
		// threshold e is 30 below ee, or 80 when the rear is highest.
		float ee = a;
		float shitaHanteiyoBasePos = -30;
		if (ee < b)
		{
			ee = b;
		}
		if (ee < c)
		{
			ee = c;
			shitaHanteiyoBasePos = -80;
		}

		if (ee < mPosY - 25)
		{
			ee = mPosY;
		}
		float e = ee;
		e += shitaHanteiyoBasePos;


		// Bits mark wheels whose road is missing or too far below ee: 1 front, 2 middle at 70
		// below, 4 rear at 90 below. With a = -100, b = 0, c = 0, ee is 0: only the front is low,
		// giving case 1.
		int lowRoadFlags = 0;

		// A grounded front wheel over a drop re-probes every layer 49 higher; higher ground there
		// takes the layer and raises ee.
		if (a < ee - 100 || a < -50000)
		{
			if (!mIsJumping && !mIsFlight && !mIsFalling)
			{
				a = mStage.GetHeight(mPosX + roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY + roadHeight + 49);

				if (a >= ee)
				{
					mChariLayer = mStage.GetUseLayer();
					ee = a;
				}
				e = ee - 40;

			}
		}

		if (a < e || a < -50000)
		{
			lowRoadFlags |= 1;
		}

		e = ee - 70;
		if (b < e || b < -50000)
		{
			lowRoadFlags |= 2;
		}

		e = ee - 90;
		if (c < e || c < -50000)
		{
			lowRoadFlags |= 4;
		}

		// A crest, middle above both ends, counts as the front dropping away.
		if ((lowRoadFlags & 6) == 0 && b > c && a < b)
		{
			lowRoadFlags |= 1;
		}

		// Bits mark wheels within 10 units above their road; none touching while grounded starts a
		// fall.
		int touchFlags = 0;

		if (mPosY + roadHeight < a + 10)
		{
			touchFlags |= 1;
		}

		if (mPosY < b + 10)
		{
			touchFlags |= 2;
		}

		if (mPosY - roadHeight < c + 10)
		{
			touchFlags |= 4;
		}

		float newMozNoHighPosY = 0;
		float baseMoznoPosY = 0;
		float newRoadAngle = 0;
		// Each pattern of low wheels sets body height and road angle; 57.29578 converts radians to
		// degrees. Rising to a surface more than 50 above requires the body to have been at or
		// above it last frame; otherwise it keeps its height.
		switch (lowRoadFlags)
		{
		case 0:
		case 2:
			baseMoznoPosY = (a + b) / 2;

			if (baseMoznoPosY - mPosY < 50 || oldY >= (a + b) / 2)
			{
				newMozNoHighPosY = (a + b) / 2;
			}
			else
			{
				newMozNoHighPosY = mPosY;
			}

			// Road angle from front to rear across the full wheelbase width.
			mRoadAngle = newRoadAngle = Mathf.Atan2(a - c, roadWidth + roadWidth) * 57.29578f;
			break;

		case 1:
			newMozNoHighPosY = baseMoznoPosY = b;
			// Front over a drop: sit on the middle with the middle-to-rear angle, nosing 5 more
			// degrees down when not rising.
			mRoadAngle = newRoadAngle = Mathf.Atan2(b - c, roadWidth) * 57.29578f;
			if (mRoadAngle <= 0)
			{
				mRoadAngle -= 5;
			}
			break;

		case 3:
			// Front and middle low: rest on the rear and tip 15 degrees down.
			newMozNoHighPosY = baseMoznoPosY = c;
			mRoadAngle = newRoadAngle = mStage.GetAngleLayer(mChariLayer, mPosX - roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY);
			mRoadAngle -= 15;
			break;

		case 4:
			// Rear low: rest on the middle with the middle-to-front angle, 5 more degrees up when
			// level or rising.
			if (b - mPosY < 50 || oldY >= b)
			{
				newMozNoHighPosY = b;
			}
			else
			{
				newMozNoHighPosY = mPosY;
			}
			baseMoznoPosY = b;
			mRoadAngle = newRoadAngle = Mathf.Atan2(a - b, roadWidth) * 57.29578f;
			if (mRoadAngle >= 0)
			{
				mRoadAngle += 5;
			}
			break;

		case 5:
			// Only the middle has road: balance on it with the stage's angle there.
			newMozNoHighPosY = baseMoznoPosY = b;

			mRoadAngle = newRoadAngle = mStage.GetAngleLayer(mChariLayer, mPosX, baseMyPosHeightMiddleBetweenWheelMyPosY);
			break;

		case 6:
			// Only the front has road, as at a step up: if reachable, a grounded vehicle slows to
			// half its minimum speed and climbs with 15 degrees extra pitch.
			if (a - mPosY < 50 || oldY >= a)
			{
				if (!mIsJumping && !mIsFlight && !mIsFalling)
				{
					mSpeedX = CHARI_VEHICLE_DEFAULT[mChariVehicleType * VEHICLE_PARAM_MAX + VEHICLE_MIN_SPEED] + stageBaseSpeed;
					mSpeedX *= 0.5f;
				}
				newMozNoHighPosY = a;
				mRoadAngle = newRoadAngle = mStage.GetAngleLayer(mChariLayer, mPosX + roadWidth, baseMyPosHeightMiddleBetweenWheelMyPosY);
				mRoadAngle += 15;
			}
			else
			{
				newMozNoHighPosY = mPosY;
			}
			baseMoznoPosY = a;
			break;

		case 7:
			// No road under any wheel: nothing to land on and a 15 degree downward tilt.
			newMozNoHighPosY = baseMoznoPosY = -100000;
			mRoadAngle = -15;
			newRoadAngle = 0;
			break;
		}

		bool landed = false;

		if (mIsJumping || mIsFlight || mIsFalling)//飛んでいるなら
		{
			// Landing needs the body within 49 of the landing height; while rising it lands only
			// on layer 0, layer 4 or the layer it left, so it can rise through other layers.
			if (mPosY <= newMozNoHighPosY + 49)
			{
				if (mSpeedY <= 0 || mChariLayer == 0 || mChariLayer == 4 || oldLayer == mChariLayer)
				{
					Vector2 velocity = new Vector2(mSpeedX, mSpeedY);

					// The road normal is (-sin angle, cos angle); a non-positive dot product means
					// moving into the road. On flat road that is mSpeedY <= 0; on a 30 degree
					// climb, velocity (1200, 100) gives about -513, so it lands while still
					// rising.
					Vector2 roadNormal = new Vector2(Mathf.Sin(-newRoadAngle * (Mathf.PI / 180f)), Mathf.Cos(-newRoadAngle * (Mathf.PI / 180f)));

					if (Vector2.Dot(roadNormal, velocity) <= 0)
					{
						float oldY2 = oldY;
						if (roadHeight > 0)
						{
							oldY2 += roadHeight;
						}
						// If the front wheel's path is not blocked, the plain height baseMoznoPosY
						// replaces the held one.
						float newPosX = mStage.GetWall(oldX, mPosX + roadWidth, mPosY + roadHeight, oldY2);
						if (newPosX >= mPosX + roadWidth)
						{
							newMozNoHighPosY = baseMoznoPosY;
						}
						mIsJumping = false;
						mIsFlight = false;
						mIsFalling = false;
						mIsManualJump = false;
						mPlateauCounter = 0;
						mSpeedY = 0;
						landed = true;
						mPosY = newMozNoHighPosY;
						resetJumpCount();
						mIsVelocitySetByCannon = false;
						if (mIsJumpZoom)
						{
							mIsJumpZoom = false;
							if (!mIsItemZoom)
							{
								mMainGame.ChangeCameraReset(16);
							}
						}
					}
				}
			}
		}
		else if (mPosY <= newMozNoHighPosY + 10)//着地状態を続けてるとき
		{
			// A grounded body at or within 10 above the surface is set onto it.
			mPosY = newMozNoHighPosY;
		}
		else if (touchFlags == 0)
		{
			// Walking off: with no wheel touching, a fall starts from rest.
			mIsFalling = true;
			mIsManualJump = false;
			mSpeedY = 0;
		}

		// Height used by the wind check; the pull-ups onto a or c below replace it.
		float oldChariPosY = mPosY;
		if (!mIsJumping && !mIsFlight)//着地してるなら
		{

			// Lean follows the road upward at once but drops at most 6 degrees per frame; the
			// wheels are then resampled for the new lean.
			if (mRoadAngle > mAngle)
			{
				mAngle = mRoadAngle;
			}
			else
			{
				mAngle -= 6;
				if (mAngle < mRoadAngle)
				{
					mAngle = mRoadAngle;
				}
			}
			roadWidth = mWheelBase * Mathf.Cos(mAngle * (Mathf.PI / 180f)) / 2;
			roadHeight = mWheelBase * Mathf.Sin(mAngle * (Mathf.PI / 180f)) / 2;
			a = mStage.GetHeightLayer(mChariLayer, mPosX + roadWidth, mPosY);
			b = mStage.GetHeightLayer(mChariLayer, mPosX, mPosY);
			c = mStage.GetHeightLayer(mChariLayer, mPosX - roadWidth, mPosY);

			ee = a;
			if (ee < b)
			{
				ee = b;
			}
			if (ee < c)
			{
				ee = c;
			}
			e = ee - 50;

			lowRoadFlags = 0;
			// Here a wheel is low if more than 50 below the highest sample or under -5000.
			if (a < e || a < -5000)
			{
				lowRoadFlags |= 1;
			}

			if (b < e || b < -5000)
			{
				lowRoadFlags |= 2;
			}

			if (c < e || c < -5000)
			{
				lowRoadFlags |= 4;
			}

			// When not falling and the road is level, rising or unchanged, front and rear wheels
			// within 25 above their road are pressed onto it.
			if (!mIsFalling && (mRoadAngle >= 0 || mRoadAngle == oldRoadAngle))
			{
				if (mPosY + roadHeight > a && mPosY + roadHeight < a + 25 && (lowRoadFlags & 1) == 0)
				{
					mPosY = a - roadHeight;
				}
				if (mPosY - roadHeight > c && mPosY - roadHeight < c + 25 && (lowRoadFlags & 4) == 0)
				{
					mPosY = c + roadHeight;
				}
			}

			// Wheels below their road are lifted onto it if the gap is under 50 or the surface is
			// below where the body was last frame.
			if (mPosY < b - 2)
			{
				if (b - 2 - mPosY < 50 || b - 2 < oldY)
				{
					mPosY = b - 2;
					newMozNoHighPosY = mPosY;
				}
			}

			if (mPosY + roadHeight < a)
			{
				if (a - roadHeight - mPosY < 50 || a - roadHeight < oldY)
				{
					if (mPosY > a)
					{
						oldChariPosY = a;
					}
					mPosY = a - roadHeight;
					newMozNoHighPosY = mPosY;
				}
			}

			if (mPosY - roadHeight < c)
			{
				if (c + roadHeight - mPosY < 50 || c + roadHeight < oldY)
				{
					if (mPosY < c)
					{
						oldChariPosY = c;
					}
					mPosY = c + roadHeight;
					newMozNoHighPosY = mPosY;
				}
			}



		}

		roadWidth = mWheelBase * Mathf.Cos(mAngle * (Mathf.PI / 180f)) / 2;
		roadHeight = mWheelBase * Mathf.Sin(mAngle * (Mathf.PI / 180f)) / 2;
		// Flight means every wheel more than 10 above its road, upward speed, or floating more
		// than 10 above the surface in water; grounded frames call resetJumpCount except during
		// propeller thrust.
		mIsFlight = mPosY > b + 10 && mPosY + roadHeight > a + 10 && mPosY - roadHeight > c + 10 || mSpeedY > 0.0f || inWater && mPosY > newMozNoHighPosY + 10;
		if (mJumpCount > 0 && !mIsFlight && mPropellerUp == 0) {
			resetJumpCount();
		}

		Mechanics mechanics;

		bool oldIsBlowing = mIsBlowing;
		mIsBlowing = false;
		// Pickups, goal and coin sounds are player-only.
		if (!mIsRival) {
			mMainGame.mechanicsReset (mPosX, mPosY);

			//Drillアイテムの攻撃
			if (mDrillTimer > 0)
			{
				mechanics = mStage.IsBlock(mPosX + 130, mPosY + 50, mPosX + 100, mPosY + 70, mPosX + 100, mPosY + 30);
			}

			// Coins and items are found within mCoinR of a point 60 above the body; parameters[1]
			// of 0 means not taken yet, and setting it to 1 stops a second pickup.
			mechanics = mStage.IsCoin(mPosX, mPosY + 60, mCoinR);

			if (mechanics != null) {
				// A random item becomes 160, 161 or 162, since Random.Range with ints excludes the
				// upper bound.
				if (mechanics.mechanicsId == 163) {	// random item
					mechanics.mechanicsId = 160 + UnityEngine.Random.Range (0, 3);
				}
				switch (mechanics.mechanicsId) {
				case 100:	// coin
					// From the third quick coin on SE_COIN_3 plays; mCoinTimer, 15 after a coin
					// and 5 after a 5coin, counts down only in frames without a pickup and clears
					// mCoinCount at 0.
					if (mechanics.parameters [1] == 0) {
						if (mCoinCount < 2) {
							AudioManager.SeOut (SeDataIndex.SE_COIN);
						} else {
							AudioManager.SeOut (SeDataIndex.SE_COIN_3);
						}
						mCoinCount++;
						mCoinTimer = 15;
						mechanics.parameters [1] = 1;
					}
					break;
				case 101:	// 5coin
					if (mechanics.parameters [1] == 0) {
						if (mCoinCount < 2) {
							AudioManager.SeOut (SeDataIndex.SE_COIN);
						} else {
							AudioManager.SeOut (SeDataIndex.SE_COIN_3);
						}
						mCoinCount++;
						mCoinTimer = 5;
						mMainGame.GainCoin (mechanics.parameters [2]);
						mechanics.parameters [1] = 1;
					}
					break;
				case 102:	// speed
				case 162:	// 成り切りアイテムとしてのジェットアイテム
				case 171:	// クレパスの成り切りアイテムとしてのジェット
					if (mechanics.parameters [1] == 0) {
						// Each item calls ResetItem first so only one item timer runs; jet lasts 5
						// seconds with its ratio from parameters[2] in percent, e.g. 150 gives
						// 1.5.
						ResetItem ();
						mJetTimer = 5;
						mJetRatio = mechanics.parameters [2] * 0.01f;
						if (mechanics.mechanicsId == 162) {
							AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_ON);
							mHenshinFrame = 1;
						} else if (mechanics.mechanicsId == 171) {
							AudioManager.SeOut (SeDataIndex.SE_CRAYON_ITEM_2);
							AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_ON);
							mHenshinFrame = 1;
						} else {
							AudioManager.SeOut (SeDataIndex.SE_ITEM_EQUIP);
							AudioManager.SeOut(SeDataIndex.SE_ITEM_JET);
						}
						mechanics.parameters[1] = 1;

						//プレイ記録データ：アイテム取得数の加算
						mMainGame.PlayingData.NumberOfItemGet++;
						if (mechanics.mechanicsId == 102) {
							mMainGame.PlayingData.NumberOfJet++;
						}

						// camera
						if (mIsItemZoom)
						{
							mIsItemZoom = false;
							if (!mIsJumpZoom)
							{
								mMainGame.ChangeCameraReset(16);
							}
						}
					}
					break;
				case 103:	// frog
					if (mechanics.parameters [1] == 0) {
						// Frog charge and sprite reset only when not already a frog, so a refresh
						// keeps them.
						if (mFrogTimer == 0) {
							mFrogJumpPower = 0;
							mFrogAnime = 0;
							mFrogAnimeTimer = 0;
						}

						ResetItem ();
						mFrogTimer = 10;

						AudioManager.SeOut (SeDataIndex.SE_ITEM_EQUIP);
						AudioManager.SeOut (SeDataIndex.SE_ITEM_FROG);
						mechanics.parameters [1] = 1;
					}
					break;
				case 104:	// glider
					if (mechanics.parameters [1] == 0) {
						ResetItem ();
						mGliderTimer = 10;

						AudioManager.SeOut (SeDataIndex.SE_ITEM_EQUIP);
						mechanics.parameters[1] = 1;
						mMainGame.PlayingData.NumberOfItemGet += 1;
						// zoom
						mMainGame.ChangeCameraAuto(1200, 16);
						// Glider and propeller zoom the camera out; expiry or picking up jet,
						// drill, wing or web resets it unless a jump zoom holds.
						mIsItemZoom = true;

					}
					break;
				case 105:	// propeller
				case 160:	// ナリキリのフェニックス
				case 170:	// クレパスのフェニックス
					if (mechanics.parameters [1] == 0) {
						ResetItem ();
						mPropellerTimer = 10;

						if (mechanics.mechanicsId == 160) {
							AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_ON);
							mHenshinFrame = 1;
						} else if (mechanics.mechanicsId == 170) {
							AudioManager.SeOut (SeDataIndex.SE_CRAYON_TRANSFORM_ON);
							AudioManager.SeOut (SeDataIndex.SE_CRAYON_ITEM_2);
							mHenshinFrame = 1;
						} else {
							AudioManager.SeOut (SeDataIndex.SE_ITEM_EQUIP);
						}
						mechanics.parameters[1] = 1;
						mMainGame.PlayingData.NumberOfItemGet += 1;

						// zoom
						mMainGame.ChangeCameraAuto(1200, 16);
						mIsItemZoom = true;
					}
					break;
				case 106:	// drill
				case 161:	// ナリキリのドリル
					if (mechanics.parameters [1] == 0) {
						ResetItem ();
						mDrillTimer = 10;

						if (mechanics.mechanicsId == 161) {
							AudioManager.SeOut (SeDataIndex.SE_RIDER_ITEM_EQUIP_ON);
							mHenshinFrame = 1;
						} else {
							AudioManager.SeOut (SeDataIndex.SE_ITEM_EQUIP);
							AudioManager.SeOut (SeDataIndex.SE_ITEM_DRILL);
						}
						mechanics.parameters[1] = 1;
						mMainGame.PlayingData.NumberOfItemGet += 1;

						// camera
						if (mIsItemZoom)
						{
							mIsItemZoom = false;
							if (!mIsJumpZoom)
							{
								mMainGame.ChangeCameraReset(16);
							}
						}
					}
					break;
				case 107:	// wing
					if (mechanics.parameters [1] == 0) {
						ResetItem ();
						mWingTimer = 10;

						AudioManager.SeOut (SeDataIndex.SE_ITEM_EQUIP);
						mechanics.parameters[1] = 1;
						mMainGame.PlayingData.NumberOfItemGet += 1;

						// camera
						if (mIsItemZoom)
						{
							mIsItemZoom = false;
							if (!mIsJumpZoom)
							{
								mMainGame.ChangeCameraReset(16);
							}
						}
					}
					break;
				case 108:	// trap
					// The web uses parameters[0] as its taken flag and lasts 5 web jumps or 10
					// seconds.
					if (mechanics.parameters [0] == 0) {
						ResetItem ();
						mWebTimer = 10;
						mWebCount = 5;

						AudioManager.SeOut (SeDataIndex.SE_COBWEB);
						mechanics.parameters [0] = 1;
						mMainGame.PlayingData.NumberOfTrappedWeb++;

						// camera
						if (mIsItemZoom)
						{
							mIsItemZoom = false;
							if (!mIsJumpZoom)
							{
								mMainGame.ChangeCameraReset(16);
							}
						}
					}
					break;
				case 180:	// bird
					if (mechanics.parameters [1] == 0) {
						mMainGame.AddGacha (1);
						mechanics.parameters [1] = 1;
					}
					break;
				case 198:	// goal
				case 199:
					if (!mIsGoal) {
						// Goal height comes from the mechanic's top edge; once mIsGoal is set
						// later goal contacts are ignored.
						SetGoal (mechanics.topLeft.y);
					}
					break;
				}
			} else if (mCoinTimer > 0) {
				mCoinTimer--;
				if (mCoinTimer == 0) {
					mCoinCount = 0;
				}
			}
		}

		// Wind is checked for both vehicles at oldChariPosY.
		mechanics = mStage.IsWind (mPosX, oldChariPosY);
		if (mechanics != null) {
			switch (mechanics.mechanicsId) {
			case 400:	// wind wall
				if (mIsJumping || mIsFlight || mIsFalling) {
					// A wind wall sets a speed floor of cruise plus 60 times its strength in the
					// air, 40 on the ground: strength 10 gives 1800 airborne at cruise 1200.
					// Negative wind also subtracts 6 or 4 times its strength per frame above that
					// floor; descent is cut to 30% under positive wind, 90% otherwise.
					if (mSpeedX < (localDefaultVelocity + mechanics.parameters [0] * 60)) {
						mSpeedX =  (localDefaultVelocity + mechanics.parameters[0] * 60);
					}
					if (mSpeedX > (localDefaultVelocity + mechanics.parameters [0] * 60) && mechanics.parameters[0] < 0) {
						mSpeedX += mechanics.parameters [0] * 6;
					}
				} else {
					if (mSpeedX < (localDefaultVelocity + mechanics.parameters [0] * 40)) {
						mSpeedX = (localDefaultVelocity + mechanics.parameters[0] * 40);
					}
					if (mSpeedX > (localDefaultVelocity + mechanics.parameters [0] * 40) && mechanics.parameters[0] < 0) {
						mSpeedX += mechanics.parameters [0] * 4;
					}
				}
				if (mSpeedY < 0) {
					if (mechanics.parameters[0] > 0) {
						mSpeedY *= 0.3f;
					} else {
						mSpeedY *= 0.9f;
					}
				}
				
				mIsBlowing = true;
				break;
			case 401:	// wind balloon
				if (mSpeedY < 0 && mechanics.parameters[0] > 0) {
					mSpeedY = 0;
				}
				// A wind balloon refunds jumps, cancels descent when blowing up, and adds
				// parameters[0] per second of upward speed, e.g. 600 gives 10 per frame.
				mJumpResetTimer = 0;
				mJumpCount = 0;
				mSpeedY += mechanics.parameters[0] * sFixedTime;
				mIsJumping = true;
				mIsBlowing = true;
				break;
			}
		}

		if (!mIsRival) {
			// The blow sound starts on entering wind and stops on leaving; in water a one-shot
			// stream sound plays instead.
			if (!oldIsBlowing && mIsBlowing) {
				if (inWater) {
					AudioManager.SeOut(SeDataIndex.SE_WATER_STREAM);
				} else {
					AudioManager.SeOutWithLoop(SeDataIndex.SE_BLOW);
				}
			} else if(oldIsBlowing && !mIsBlowing) {
				AudioManager.SeStop(SeDataIndex.SE_BLOW);
			}
		}

		// Contact mechanics are tested across the body's half-wheelbase extent; ids 6, 11, 46, 48,
		// 8, 72, 14, 36, 32 and 132 crash outright.
		mechanics = mStage.IsMechanics(mPosX, mPosY, roadWidth, roadHeight, mIsRival, mIsJumping);

		if (mechanics != null)
		{
			switch (mechanics.mechanicsId)
			{
			case 6:
			case 11:
			case 46:
			case 48:
				miss(CRASH);
				break;

			case 7:	// cannon
				// A cannon is entered only from the ground or a manual jump, and not while already
				// inside.
				if (!mIsJumping || mIsManualJump)
				{
					if (!mIsKinematic)	// miss 直後に上書きしないようにする
					{
						AudioManager.SeOut(SeDataIndex.SE_CANNON_IN);
						mIsKinematic = true;
						mCannonWait = 30;

						if (!mIsRival) {
							mMainGame.PlayingData.NumberOfEnterCanon++;
						}
					}
				}
				break;

			case 8:
			case 72:
				miss(CRASH);
				break;

			case 9:	// dokukinoko
				// Stompable enemy, ignored by rivals: parameters[0] of 1 is alive, 2 defeated.
				// With parameters[7] set, contact while landing or descending defeats it;
				// otherwise the body must have been above its top plus parameters[5] * 0.1 last
				// frame. Failing that, the rear and front wheel spots are tried, and a stomp there
				// breaks out before the crash.
				if (mIsRival)
				{
				}
				else if (mechanics.parameters[7] != 0)
				{
					if (landed || mSpeedY <= 0)
					{
						if (mechanics.parameters[0] == 1)
						{
							AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
							mechanics.parameters[0] = 2;

							//プレイ記録データ：鳥の撃破累計数を加算
							mMainGame.PlayingData.NumberOfBirdDefeat += 1;

							// Stomp bounce at half jump speed, 1125 by default, with jumps
							// refunded at once.
							mSpeedY = sNormalJumpVelocityY * 0.5f;
							mJumpResetTimer = 0;
							mJumpCount = 0;
							mMainGame.SetMyChariEffect(mJumpCount);
						}
					}
				}
				else if ((landed || mSpeedY <= 0) && oldY >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
				{
					if (mechanics.parameters[0] == 1)
					{
						AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
						mechanics.parameters[0] = 2;

						//プレイ記録データ：鳥の撃破累計数を加算
						mMainGame.PlayingData.NumberOfBirdDefeat += 1;

						mSpeedY = sNormalJumpVelocityY * 0.5f;
						mJumpResetTimer = 0;
						mJumpCount = 0;
						mMainGame.SetMyChariEffect(mJumpCount);
					}
				}
				else if (mechanics.parameters[0] == 1)
				{
					mechanics = mStage.IsMechanics(mPosX - roadWidth, mPosY - roadHeight, 0, 0, mIsRival, mIsJumping);
					if (mechanics != null && mechanics.mechanicsId == 9)
					{
						if ((landed || mSpeedY <= 0) && oldY - roadHeight >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
						{
							AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
							mechanics.parameters[0] = 2;

							//プレイ記録データ：鳥の撃破累計数を加算
							mMainGame.PlayingData.NumberOfBirdDefeat += 1;

							mSpeedY = sNormalJumpVelocityY * 0.5f;
							mJumpResetTimer = 0;
							mJumpCount = 0;
							mMainGame.SetMyChariEffect(mJumpCount);
							break;
						}
					}
					else
					{
						mechanics = mStage.IsMechanics(mPosX + roadWidth, mPosY + roadHeight, 0, 0, mIsRival, mIsJumping);
						if (mechanics != null && mechanics.mechanicsId == 9)
						{
							if ((landed || mSpeedY <= 0) && oldY + roadHeight >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
							{
								AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
								mechanics.parameters[0] = 2;

								//プレイ記録データ：鳥の撃破累計数を加算
								mMainGame.PlayingData.NumberOfBirdDefeat += 1;

								mSpeedY = sNormalJumpVelocityY * 0.5f;
								mJumpResetTimer = 0;
								mJumpCount = 0;
								mMainGame.SetMyChariEffect(mJumpCount);
								break;
							}
						}
					}
					miss(CRASH);
				}
				break;
				
			// Same stomp rules, with a 0.15 height margin on the centre check.
			case 37:	// karakasa
			case 38:
				if (mIsRival)
				{

				}
				else if (mechanics.parameters[7] != 0)
				{
					if (mechanics.parameters[0] == 1)
					{
						AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
						mechanics.parameters[0] = 2;

						mSpeedY = sNormalJumpVelocityY * 0.5f;
						mJumpResetTimer = 0;
						mJumpCount = 0;
						mMainGame.SetMyChariEffect(mJumpCount);
					}
				}
				else if ((landed || mSpeedY <= 0) && oldY >= mechanics.topLeft.y + mechanics.parameters[5] * 0.15f)
				{
					if (mechanics.parameters[0] == 1)
					{
						AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
						mechanics.parameters[0] = 2;

						mSpeedY = sNormalJumpVelocityY * 0.5f;
						mJumpResetTimer = 0;
						mJumpCount = 0;
						mMainGame.SetMyChariEffect(mJumpCount);
					}
				}
				else if (mechanics.parameters[0] == 1)
				{
					mechanics = mStage.IsMechanics(mPosX - roadWidth, mPosY - roadHeight, 0, 0, mIsRival, mIsJumping);
					if (mechanics != null && (mechanics.mechanicsId == 37 || mechanics.mechanicsId == 38))
					{
						if ((landed || mSpeedY <= 0) && oldY - roadHeight >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
						{
							AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
							mechanics.parameters[0] = 2;

							mSpeedY = sNormalJumpVelocityY * 0.5f;
							mJumpResetTimer = 0;
							mJumpCount = 0;
							mMainGame.SetMyChariEffect(mJumpCount);
							break;
						}
					}
					else
					{
						mechanics = mStage.IsMechanics(mPosX + roadWidth, mPosY + roadHeight, 0, 0, mIsRival, mIsJumping);
						if (mechanics != null && (mechanics.mechanicsId == 37 || mechanics.mechanicsId == 38))
						{
							if ((landed || mSpeedY <= 0) && oldY + roadHeight >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
							{
								AudioManager.SeOut(SeDataIndex.SE_RIVAL_STUMP);
								mechanics.parameters[0] = 2;

								mSpeedY = sNormalJumpVelocityY * 0.5f;
								mJumpResetTimer = 0;
								mJumpCount = 0;
								mMainGame.SetMyChariEffect(mJumpCount);
								break;
							}
						}
					}
					miss(CRASH);
				}
				break;

			case 39:	// dokudokune
				if (!mIsRival)
				{
					miss(CRASH);

				}
				break;

			case 14:	// imo
				mechanics.parameters[4] = 2;
				miss(CRASH);

				break;

			case 17:	// hashi
			case 71:
				// A moving bridge with parameters[2] set carries the vehicle parameters[0] units
				// in x and up its slope: a rise of 50 over width 200 with a 4-unit shift adds 1.
				if (mechanics.parameters[2] == 1)
				{
					roadWidth = mechanics.topRight.x - mechanics.topLeft.x;
					roadHeight = mechanics.topRight.y - mechanics.topLeft.y;
					mPosX += mechanics.parameters[0];
					mPosY += ((mechanics.parameters[0]) * roadHeight) / roadWidth;
				}
				break;

			case 36:
			case 32:
			case 132:
				miss(CRASH);

				break;


			case 47:	// fall
				miss(FALL);

				break;

			case 50:	// exit astr
				Debug.Log("ASTR");
				roadWidth = mechanics.topRight.x - mechanics.topLeft.x;
				// Crashes when the body is more than 15% of the width below the top edge, unless
				// the move from the previous position to the offset point crosses the top edge
				// segment.
				float newPosX = mechanics.topLeft.x - mechanics.paraf[0];
				float newPosY = mechanics.topLeft.y - mechanics.paraf[1];
				float limitY = mechanics.topLeft.y - ((0.5f * roadWidth) * 0.3f);
				if (mPosY < limitY && !BridgeUtil.ChackColSegments(mPrevPosX, mPrevPosY, mPosX + newPosX, mPosY + newPosY, mechanics.topLeft.x, mechanics.topLeft.y, mechanics.topRight.x, mechanics.topRight.y))
				{
				    Debug.Log("dx=" + (mPosX - mPrevPosX) + ", dy=" + (mPosY - mPrevPosY));
				    Debug.Log("dx2=" + (mechanics.topLeft.x - mechanics.paraf[0]) + ", dy2=" + (mechanics.topLeft.y - mechanics.paraf[1]));
					miss(CRASH);
				}

				break;

			case 60:	// climbing car
				if (!mIsRival)
				{
					// With any item active, contact defeats this enemy; otherwise the stomp rules
					// apply, with the wheel-spot checks matching ids 37 and 38.
					if (mJetTimer > 0 || mGliderTimer > 0 || mPropellerTimer > 0 || mWingTimer > 0 || mFrogTimer > 0 || mDrillTimer > 0)
					{
						if (mechanics.parameters[0] == 1)
						{
							AudioManager.SeOut(SeDataIndex.SE_RIDER_ENEMY_DEFEAT);
							mechanics.parameters[0] = 2;
							mSpeedY = sNormalJumpVelocityY * 0.5f;
							mJumpResetTimer = 0;
							mJumpCount = 0;
							mMainGame.SetMyChariEffect(mJumpCount);
						}
					}
					else if (mechanics.parameters[7] != 0)
					{
						if (mechanics.parameters[0] == 1)
						{
							AudioManager.SeOut(SeDataIndex.SE_RIDER_ENEMY_DEFEAT);
							mechanics.parameters[0] = 2;
							mSpeedY = sNormalJumpVelocityY * 0.5f;
							mJumpResetTimer = 0;
							mJumpCount = 0;
							mMainGame.SetMyChariEffect(mJumpCount);
						}
					}
					else if ((landed || mSpeedY <= 0) && oldY >= mechanics.topLeft.y + mechanics.parameters[5] * 0.15f)
					{
						if (mechanics.parameters[0] == 1)
						{
							AudioManager.SeOut(SeDataIndex.SE_RIDER_ENEMY_DEFEAT);
							mechanics.parameters[0] = 2;
							mSpeedY = sNormalJumpVelocityY * 0.5f;
							mJumpResetTimer = 0;
							mJumpCount = 0;
							mMainGame.SetMyChariEffect(mJumpCount);
						}
					}
					else if (mechanics.parameters[0] == 1)
					{
						mechanics = mStage.IsMechanics(mPosX - roadWidth, mPosY - roadHeight, 0, 0, mIsRival, mIsJumping);
						if (mechanics != null && (mechanics.mechanicsId == 37 || mechanics.mechanicsId == 38))
						{
							if ((landed || mSpeedY <= 0) && oldY - roadHeight >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
							{
								AudioManager.SeOut(SeDataIndex.SE_RIDER_ENEMY_DEFEAT);
								mechanics.parameters[0] = 2;
								mSpeedY = sNormalJumpVelocityY * 0.5f;
								mJumpResetTimer = 0;
								mJumpCount = 0;
								mMainGame.SetMyChariEffect(mJumpCount);
								break;
							}
						}
						else
						{
							mechanics = mStage.IsMechanics(mPosX + roadWidth, mPosY + roadHeight, 0, 0, mIsRival, mIsJumping);
							if (mechanics != null && (mechanics.mechanicsId == 37 || mechanics.mechanicsId == 38))
							{
								if ((landed || mSpeedY <= 0) && oldY + roadHeight >= mechanics.topLeft.y + mechanics.parameters[5] * 0.1f)
								{
									AudioManager.SeOut(SeDataIndex.SE_RIDER_ENEMY_DEFEAT);
									mechanics.parameters[0] = 2;
									mSpeedY = sNormalJumpVelocityY * 0.5f;
									mJumpResetTimer = 0;
									mJumpCount = 0;
									mMainGame.SetMyChariEffect(mJumpCount);
									break;
								}
							}
						}
						miss(CRASH);
					}
				}
				break;
			}
		}

		//飛んでいる際の回転処理
		if (mIsFlight)
		{
			// Lean in flight: propeller stays level, quicksand alternates between 3 and -3,
			// jumping pitches up 6 degrees per frame and falling drops 0.3, all within -30 to 40
			// degrees.
			if (mPropellerTimer > 0 && !MainGame.IsRider && !MainGame.IsCrayon) {
				mAngle = 0;
			}
			else if (onQuickSand) {
				if (mAngle <= 0) {
					mAngle = 3;
				} else {
					mAngle = -3;
				}
			}
			else if (mIsJumping)
			{
				mAngle += sFlightAngleVelocity * sFixedTime;
			}
			else if (mIsFalling || touchFlags == 0)
			{
				mIsFalling = true;
				mAngle -= sFlightAngleVelocity * sFixedTime * 0.05f;
			}
			if (mAngle > 40)
			{
				mAngle = 40;
			}
			if (mAngle < -30)
			{
				mAngle = -30;
			}
		}
		else if (mIsJumping)
		{
			// Still flagged as jumping but grounded, the lean climbs to the road angle.
			if (mAngle < mRoadAngle)
			{
				mAngle += sFlightAngleVelocity * sFixedTime;
			}
		}
		else
		{
			if (mechanics != null) {
				switch (mechanics.mechanicsId) {
				case 0:	// trampoline
				case 70:	// trampoline with ballet
					// Speed sqrt(2 * h * g) reaches height parameters[0]: 300 gives 2250, the
					// normal jump speed.
					mSpeedY = Mathf.Sqrt(mechanics.parameters[0] * 2 * -sFlightGravityY);
					mIsJumping = true;
					mIsManualJump = false;
					mechanics.parameters[1] = 1;

					if (!mIsRival) {
						//プレイ記録データ：トランポリン稼働回数を加算
						mMainGame.PlayingData.NumberOfTrampolineJump++;

						if (MainGame.IsCrayon) {
							AudioManager.SeOut (SeDataIndex.SE_CRAYON_FART);
						} else {
							AudioManager.SeOut (SeDataIndex.SE_TRAMPOLINE);
						}

						mMainGame.ChangeCameraAuto(1000, 16);
						mIsJumpZoom = true;
					}
					break;
				case 1:	// bridge
					// The bridge sound repeats at most every 6 grounded frames, while
					// MainGame.onBridge gets the wheel span each frame.
					if (!mIsRival && mBridgeSound == 0) {
						AudioManager.SeOut(SeDataIndex.SE_BRIDGE);
						mBridgeSound = 6;
					}
					mMainGame.onBridge(mechanics.id, mPosX - roadWidth, mPosX + roadWidth);
					break;
				}
			}

			if (mBridgeSound > 0) {
				mBridgeSound--;
			}
		}
	}

	// make sure item never overlaps
	private void ResetItem() {
		mJetTimer = 0;
		mFrogTimer = 0;
		mGliderTimer = 0;
		mPropellerTimer = 0;
		mPropellerUp = 0;
		mDrillTimer = 0;
		mWingTimer = 0;
		mWebTimer = 0;
		mWebCount = 0;
		mHenshinFrame = 0;
	}

    void Start()
    {

    }

    void Update()
    {

    }

}
