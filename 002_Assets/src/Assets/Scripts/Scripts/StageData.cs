/*
 * Builds a side-scrolling stage from packed integer arrays and answers terrain and object queries
 * about it. AddStage appends a block of three ground polylines (course1 to course3, where a y of
 * -100000 marks a gap) and a run of Mechanics records. Everything in a block is shifted by
 * offsetX/offsetY, so successive calls lay blocks end to end, and ClearStage empties it all.
 * Queries such as GetHeightLayer, GetDistance, GetWall, GetCeiling, IsMechanics and IsCoin scan
 * forward from cached start indices that PtrUpdate and SetCheckMechaPtr move, so callers must keep
 * those pointers at or left of the positions they ask about. updateFrame advances the shared clock
 * mechaMoveTiming and animates each mechanic in place, and several queries also change mechanic
 * state as a side effect (pressing switches, sinking clouds, starting cars). GetDistance leaves
 * the winning layer and mechanic index in useLayer and useMechaIndex, which later calls read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour but is built through its own constructor taking a MainGame, and its
/// Start and Update are empty, so nothing here runs unless callers invoke AddStage, PtrUpdate, the
/// query methods and updateFrame.
/// </summary>
public class StageData : MonoBehaviour
{
	/// <summary>
	/// Target of the side effects that stage data triggers: character gravity, vertical limits,
	/// camera changes, rival spawns, play counters, rider counts on seesaws, and beamMechaCount,
	/// which bounds how early mechanic scans may stop.
	/// </summary>
	MainGame	mMainGame;

	/// <summary>
	/// Shape constants for bridges (ids 1 and 25): each arc's radius is span times BRIDGE_R and its
	/// centre sits span times BRIDGE_FACTOR above the deck line. Both are public statics, so
	/// changing them affects every bridge built afterwards.
	/// </summary>
	public static float	BRIDGE_FACTOR = 1.4f;
	public static float	BRIDGE_R = 1.49f;

	public const float	ASTEROID_ASPECT_RATIO = 0.5f;

	/// <summary>
	/// Five flags, all set to false by the constructor.
	/// </summary>
	public bool[]	mAttraction = new bool[5];

	/// <summary>
	/// Start indices for the course scans. PtrUpdate only ever raises them and ClearStage sets them
	/// to 0, so a query for an x left of the point at course1ptr (and likewise for the others)
	/// finds no segment.
	/// </summary>
	int		course1ptr = 0;
	int		course2ptr = 0;
	int		course3ptr = 0;
	/// <summary>
	/// First mechanic index examined by every scan that starts at mechaPtr; set only through
	/// SetCheckMechaPtr and reset by ClearStage.
	/// </summary>
	int		mechaPtr = 0;

	/// <summary>
	/// Base height taken from the last id-1005 record and copied into parameters[8] of every later
	/// id 34 or 35 wave; it persists across AddStage calls until ClearStage.
	/// </summary>
	int		waveBase = 0;

	/// <summary>
	/// Absolute indices of targets named by switches with ids below 100, gathered while one
	/// AddStage call parses records and cleared at its end.
	/// </summary>
	List<int>			targetList = new List<int>();
	/// <summary>
	/// Source of Mechanics.id; counts up across AddStage calls and restarts at 0 on ClearStage.
	/// </summary>
	int					serialNo;

	/// <summary>
	/// Per-group coin tallies indexed by coinGroupId; AddStage writes the count from the data and
	/// resets the bonus to 0. ClearStage does not clear these arrays.
	/// </summary>
	public int[]	coinGroups = new int[100];
	public int[]	coinBonus = new int[100];
	int		coinGroupId = 0;
	int		coinGroupCount = 0;

	/// <summary>
	/// Sentinel returned by GetCourceData when the index is past the end of the list or the course
	/// number is not 0, 1 or 2.
	/// </summary>
	Vector2	noData = new Vector2(-10000f, -10000f);

	/// <summary>
	/// World position where the next AddStage block begins. Every x and most y values in the block
	/// are shifted by these, and the block's end advances offsetX by the block width and offsetY by
	/// the block's height change.
	/// </summary>
	public int		offsetX;
	int		offsetY;

	/// <summary>
	/// Right x and list index of the last id-1004 ceiling piece, used to detect when the next piece
	/// starts exactly where it ended; -10000 after ClearStage so the first piece does not match.
	/// </summary>
	int		prevCeilingX;
	int		prevCeilingIdx = 0;

	/// <summary>
	/// Ground polylines as x,y points appended in data order; a y of -100000 marks no ground, and
	/// neighbouring points with equal x form vertical steps. The scans take the first segment whose
	/// x range holds the query x, and PtrUpdate assumes x rises along each list.
	/// </summary>
	List<Vector2>	course1 = new List<Vector2>();
	List<Vector2>	course2 = new List<Vector2>();
	List<Vector2>	course3 = new List<Vector2>();
	/// <summary>
	/// All stage objects in data order. Switches store indices into this list, and the shown code
	/// only appends to it or clears it, so those indices stay valid until ClearStage.
	/// </summary>
	List<Mechanics>	mechanics = new List<Mechanics>();
	List<SpriteData>	layers = new List<SpriteData>();

	List<int>		grandPrixId = new List<int>();

	/// <summary>
	/// Seconds per frame for every per-second speed in this class. At the default 1/60 the frequent
	/// factor 60*sFixedTime equals 1, so such terms become per-frame amounts.
	/// </summary>
	public float sFixedTime = (1f/60f);
	/// <summary>
	/// Gravity for the id 37/38 jumps. AddStage turns a height h into the launch speed
	/// sqrt(2*h*3000), e.g. h = 300 gives about 1341.6, and updateFrame removes 3000*sFixedTime
	/// from the speed each frame, so the peak is about h above the start.
	/// </summary>
	const int FISH_B_GRAVITY = 3000;

	/// <summary>
	/// Clears the five flags and puts the stage into its empty state through ClearStage.
	/// </summary>
	public StageData(MainGame mainGame)
	{
		mMainGame = mainGame;
		for (int i = 0; i < 5; i ++)
			mAttraction[i] = false;
		ClearStage();
	}

	/// <summary>
	/// Empties all courses and mechanics and resets offsets, pointers, the serial and coin-group
	/// counters, waveBase and prevCeilingX. course1 is reseeded with the point (-990, 0), so the
	/// first appended block joins a ground point left of the origin. coinGroups, coinBonus and
	/// targetList contents are left as they are.
	/// </summary>
	public void	ClearStage()
	{
		print("ClearStage");
		course1.Clear();
		course2.Clear();
		course3.Clear();
		mechanics.Clear();
		layers.Clear();
		offsetX = 0;
		offsetY =0;
		course1.Add(new Vector2(-990f, 0f));
		serialNo = 0;
		course1ptr = course2ptr = course3ptr = mechaPtr = coinGroupId = coinGroupCount = 0;
		// The clock starts at -80 and gains 60*sFixedTime per updateFrame call, so at the default
		// step it reaches 0 after 80 frames.
		mechaMoveTiming = -80f;
		waveBase = 0;
		prevCeilingX = -10000;
	}
	
	/// <summary>
	/// Parses a block that starts at index 0 of the array.
	/// </summary>
	public void AddStage(int[] stageSet)
		{
			AddStage(stageSet, 0, 0);
		}
/// <summary>
/// Frame clock shared by animated mechanics; ResetSwitchTarget also records it as the start of a
/// rotating rod's cycle.
/// </summary>
public		float	mechaMoveTiming;

	//========================================================================
	// ステージ追加
	// startPos = スタート位置（デフォルトは0）
	// grandPrixId = グランプリ識別子（デフォルトは0）
	//========================================================================
	public void AddStage(int[] stageSet, int startPos, int grandPrixId)
	{
		// Reads the block layout [width, height change, course1 pairs, -1, course2 pairs, -1,
		// course3 pairs, -1, records, -1] from startPos on, with i as the single cursor that every
		// read advances. Course points and record corners are shifted by the current offsets, and
		// type-specific values follow each record's four corner values. Switches refer to later
		// records while ids 300 and 1004 look at earlier ones, so records are processed strictly
		// in data order.
		int		i = startPos;

		// インデックス0に次のポイントが来る。
		int		stageWidth = stageSet[i++];
		// The new vertical offset is applied only after the whole block is parsed, so every point
		// in this block uses the old offsetY.
		int		nextOffsetY = offsetY + stageSet[i++];
		// The -100000 sentinels mean no previous point, so on an empty course the first point is
		// never treated as a duplicate.
		int		lastX = -100000;
		int		lastY = -100000;

		// インデックス位置にあるデータが負値(-1)であればデータ終了。


		int		pointX;
		int		pointY;
		// Last point added to the course being read, where a y of -100000 means the last point was
		// a gap. These values decide how the course is closed at the block's right edge.
		int		lastLoopStartX = offsetX;
		int		lastLoopStartY = -100000;

		// Continuing from the course's current last point lets the first point of this block be
		// dropped when it repeats the previous block's end point. For example, an end at (3000,
		// 200) and a first pair (0, 0) with offsets (3000, 200) give the same point, which is
		// dropped.
		if (course1.Count > 0) {
			lastX = (int)course1[course1.Count - 1].x;
			lastY = (int)course1[course1.Count - 1].y;
		}
		// Reads x,y pairs until a negative x; x = 0 is a valid point at the block's left edge.
		while ((pointX = stageSet[i ++]) >= 0) {
			pointY = stageSet[i ++];
			// A gap y of -100000 is stored without offsetY, so it stays exactly -100000 and is
			// still recognised as a gap.
			if (pointY == -100000) {
				if (pointX + offsetX != lastX || pointY != lastY) {
					course1.Add(new Vector2(pointX + offsetX, pointY));
					lastX = lastLoopStartX = pointX + offsetX;
					lastY = lastLoopStartY = pointY;
				}
			} else if (pointX + offsetX != lastX || pointY + offsetY != lastY) {
				course1.Add(new Vector2(pointX + offsetX, pointY + offsetY));
				lastX = lastLoopStartX = pointX + offsetX;
				lastY = lastLoopStartY = pointY + offsetY;
			}
		}

		// If course1 ends before the block's right edge, it is closed with gap points: a solid
		// last point first drops to a gap at its own x, then the gap runs to the edge. E.g. width
		// 3000, offsetX 0 and last point (2500, 200) append (2500, -100000) and (3000, -100000).
		if( lastLoopStartX < stageWidth + offsetX ) {

			if( lastLoopStartY > -100000 ) {

				course1.Add( new Vector2( lastLoopStartX, -100000 ) );

			}

			course1.Add(new Vector2(stageWidth + offsetX, -100000f));

		}

		// Reset for course2, which unlike course1 may have no points in a block.
		lastLoopStartX = offsetX; 
		lastLoopStartY = -100000; 

		if (course2.Count > 0) {
			lastX = (int)course2[course2.Count - 1].x;
			lastY = (int)course2[course2.Count - 1].y;
		}
		// An immediate -1 means course2 has no points in this block. A single gap point at the
		// right edge keeps the course spanning the block, and moving lastLoopStartX to the edge
		// skips the closing step below.
		if (stageSet[i] < 0) {
			course2.Add(new Vector2(stageWidth + offsetX, -100000));
			lastLoopStartX = stageWidth + offsetX;
		}
		while ((pointX = stageSet[i ++]) >= 0) {
			pointY = stageSet[i ++];
			if (pointY == -100000) {
				if (pointX + offsetX != lastX || pointY != lastY) {
					course2.Add(new Vector2(pointX + offsetX, pointY));
					lastX = lastLoopStartX = pointX + offsetX;
					lastY = lastLoopStartY = -100000;
				}
			} else if (pointX + offsetX != lastX || pointY + offsetY != lastY) {
				// Before each new solid point, a gap point at the same x is inserted when the
				// course is empty or its last point is a gap further left, so ground rises out of
				// a gap as a vertical step instead of a slope. E.g. last (1000, -100000) and new
				// (1500, 400) append (1500, -100000) then (1500, 400).
				if (course2.Count == 0) {
					course2.Add(new Vector2(pointX + offsetX, -100000));
				} else if (course2[course2.Count - 1].y <= -100000f) {
					if (course2[course2.Count - 1].x < pointX + offsetX) {
						course2.Add(new Vector2(pointX + offsetX, -100000f));
					}
				}
				course2.Add(new Vector2(pointX + offsetX, pointY + offsetY));
				lastX = lastLoopStartX = pointX + offsetX;
				lastY = lastLoopStartY = pointY + offsetY;
			}
		}

		// Only a solid last point short of the right edge is closed off, with a vertical drop at
		// its x and a gap to the edge; a course already ending in a gap is left as it is.
		if( lastLoopStartY > -100000 && lastLoopStartX < stageWidth + offsetX ) {
			course2.Add(new Vector2(lastLoopStartX, -100000f));
			course2.Add(new Vector2(stageWidth + offsetX, -100000f));
		}

		// course3 is read with the same rules as course2.
		if (course3.Count > 0) {
			lastX = (int)course3[course3.Count - 1].x;
			lastY = (int)course3[course3.Count - 1].y;
		}

		lastLoopStartX = offsetX;
		lastLoopStartY = -100000;

		if (stageSet[i] < 0) {
			course3.Add(new Vector2(stageWidth + offsetX, -100000));
			lastLoopStartX = stageWidth + offsetX;
		}
		while ((pointX = stageSet[i ++]) >= 0) {
			pointY = stageSet[i ++];
			if (pointY == -100000) {
				if (pointX + offsetX != lastX || pointY != lastY) {
					course3.Add(new Vector2(pointX + offsetX, pointY));
					lastX = lastLoopStartX = pointX + offsetX;
					lastY = lastLoopStartY = -100000;
				}
			} else if (pointX + offsetX != lastX || pointY + offsetY != lastY) {
				if (course3.Count == 0) {
					course3.Add(new Vector2(pointX + offsetX, -100000));
				} else if (course3[course3.Count - 1].y <= -100000f) {
					if (course3[course3.Count - 1].x < pointX + offsetX) {
						course3.Add(new Vector2(pointX + offsetX, -100000f));
					}
				}
				course3.Add(new Vector2(pointX + offsetX, pointY + offsetY));
				lastX = lastLoopStartX = pointX + offsetX;
				lastY = lastLoopStartY = pointY + offsetY;
			}
		}

		if( lastLoopStartY > -100000 && lastLoopStartX < stageWidth + offsetX ) {
			course3.Add(new Vector2(lastLoopStartX, -100000f));
			course3.Add(new Vector2(stageWidth + offsetX, -100000f));
		}

		// flameStart hands each id 13/14/43/44 record a pair of phase values 45 apart, then adds 5
		// more, so successive ones get (0, 45), (50, 95), (100, 145). boardExec numbers the id
		// 100/101 coins of this block in order.
		int	p;
		int	flameStart = 0;
		int boardExec = 0;
		// Records are read until a negative id; each branch must consume exactly its record's
		// values, or every later record is misread.
		while (((p = stageSet[i ++]) >= 0)) {
			// Id 200 is a coin-group header with one value, the group's coin count, and no corner
			// values.
			if( p == 200 ) {

				coinGroupId ++;
				// Group ids run 1 to 99 and wrap back to 1, so index 0 of the coin arrays is never
				// written.
				if( coinGroupId == 100 )
					coinGroupId = 1;
				coinGroupCount = stageSet[ i ++];
				coinGroups[ coinGroupId ] = coinGroupCount;
				coinBonus[ coinGroupId ] = 0;

			} else if (p == 1200) {
				// Id 1200 skips its four corner values, passes the next six to the player
				// character's setGravitys with the third multiplied by 25, then steps past those
				// six.
				i += 4;
				mMainGame.GetMyChari().setGravitys(stageSet[i], stageSet[i + 1], stageSet[i + 2] * 25, stageSet[i + 3], stageSet[i + 4], stageSet[i + 5]);
				i += 6;
			} else if (p == 1300) {
				// Id 1300 skips two values and passes the next two, as upper and lower limit, to
				// MainGame.SetLimit.
				i += 2;

				int		upLimit = stageSet[i ++];
				int		downLimit = stageSet[i ++];
				mMainGame.SetLimit(upLimit, downLimit);

			} else {
				// Every other id becomes a Mechanics record whose id is the next serial number and
				// whose corners are shifted by the block offsets.
				Mechanics	m = new Mechanics();
				m.id = serialNo ++;
				m.mechanicsId = p;
				m.topLeft.x = stageSet[i ++] + offsetX;
				m.topLeft.y = stageSet[i ++] + offsetY;
				m.topRight.x = stageSet[i ++] + offsetX;
				m.topRight.y = stageSet[i ++] + offsetY;
				// skipOkay true lets scans stop at this record once it starts right of the search
				// range; the types below that set it false are scanned past even when they start
				// further right. isBeam marks records that count toward mMainGame.beamMechaCount
				// in the height and contact scans.
				m.skipOkay = true;
m.isBeam = false;

				// isFall marks cars that follow a supporting mechanic; only id 300 sets it.
				m.isFall = false;
				// Ids 1600 and up collapse to 1600. The last two digits go to parameters[4], and
				// the range picks parameters[6]: 1600-1699 gives 0, 1700-1799 gives -1, 1800 and
				// above gives 1. E.g. 1742 gives id 1600, [4] = 42 and [6] = -1. Any nonzero third
				// data value becomes 180.
				if (p >= 1600) {
					m.mechanicsId = 1600;
					m.parameters = new int[8];
					m.parameters[0] = 0;
					m.parameters[1] = stageSet[i ++];
					m.parameters[2] = stageSet[i ++];
					m.parameters[3] = stageSet[i ++];
					if( m.parameters[3] != 0 )
						m.parameters[3] = 180;
					m.parameters[4] = p % 100;
					m.parameters[5] = 0;		// ターゲット位置
					m.parameters[6] = 0;		// 計算方向

					// Starting the counter at 29 makes updateFrame's first tick reach 30, so the
					// first toggle happens on the first update.
					m.parameters[7] = 29;	// 次回ターゲット設定時刻
					if (p >= 1800) {
						m.parameters[6] = 1;
					} else if (p >= 1700) {
						m.parameters[6] = -1;
					}
				} else {
					switch (p) {
					// Id 300 becomes a car (id 0) that checks what lies under its centre among the
					// records parsed so far. If GetHeight finds a surface 95 to 105 below its top
					// and attributes it to a mechanic (layer 4), the car rides that mechanic
					// through isFall and onMechaIndex. A surface outside that band marks it isFall
					// with no support (-1), and a course surface inside the band leaves it a plain
					// car.
					case 300:
						m.mechanicsId = 0;
						float	h = GetHeight((m.topLeft.x + m.topRight.x) / 2f, m.topLeft.y);
						if (h >= m.topLeft.y - 105f && h <= m.topLeft.y - 95f) {
							if (GetUseLayer() == 4) {
								m.isFall = true;
								m.onMechaIndex = useMechaIndex;
							}
						} else {
							m.isFall = true;
							m.onMechaIndex = -1;
}
// Both car ids keep one value from the data in parameters[0].
m.parameters = new int[2];
m.parameters[0] = stageSet[i ++];
m.parameters[1] = 0;		// 計算方向
break;
case 0:
						m.parameters = new int[2];
						m.parameters[0] = stageSet[i ++];
						m.parameters[1] = 0;		// 計算方向
						break;
					// Bridges: id 25 becomes id 1 with parameters[0] = 1. The deck is forced level
					// and split into tn = span/100 segments; [1] is the broken flag, [2] = tn/2
					// the middle segment and [3] = tn. paraf holds the squared radius, the centre
					// offset, the centre x and a fall amount updateFrame grows by 4 each frame. It
					// then holds, for each joint j, x at 4+3j, y at 5+3j and segment j's angle at
					// 6+3j, followed by the middle segment's midpoint and angle.
					case 1:
					case 25:
												{
						float	t = m.topRight.x - m.topLeft.x;
						m.topRight.y = m.topLeft.y;
						// Truncating division: a 450-wide bridge gets 4 segments, and since the
						// joints still span the full width each segment is wider than 100.
						int	tn = (int)(t / 100f);
						m.parameters = new int[4];
						if( m.mechanicsId == 25 ) {
							m.parameters[0] = 1;
							m.mechanicsId = 1;
						} else {
							m.parameters[0] = 0;
						}
						m.parameters[1] = 0;
						m.parameters[2] = tn / 2;
						m.parameters[3] = tn;

						m.paraf = new float[4 + tn * 3 + 3 + 3];
						
						// The joints lie on a circle of radius span*BRIDGE_R centred
						// span*BRIDGE_FACTOR above the deck, so the ends sit about 0.004*span
						// below the deck and the middle about 0.09*span below. E.g. span 1000
						// gives tn = 10, ends about 3.6 below the deck and a middle 90 below.
						float	r = t * BRIDGE_R;			// 半径
						m.paraf[0] = t * BRIDGE_R;
						m.paraf[0] *= m.paraf[0];			// ゆがみ判定用の距離（半径の２乗）
						m.paraf[1] = t * BRIDGE_FACTOR;		// 補正値
						m.paraf[2] = (m.topRight.x + m.topLeft.x) * 0.5f;
						m.paraf[3] = 8f;		// 起きてる橋の最大角度

						// ang0 is the negative angle from the centre to the left end; the joints
						// are spaced evenly in angle from ang0 to -ang0.
						float	ex = m.topLeft.x - m.paraf[2];
						float	ey = Mathf.Sqrt(m.paraf[0] - ex * ex);
						float	ang0 = Mathf.Atan2(ex, ey);	// 始めと終りの角度を計算
						for (int j = 0; j <= tn; j ++) {
							float	ang = ang0 - ang0 * 2f * j / tn;
							ex = Mathf.Sin(ang) * r;
							ey = Mathf.Cos(ang) * r;
							float	x = m.paraf[2] + ex;
							float	y = m.topLeft.y + m.paraf[1] - ey;
							m.paraf[4 + j * 3] = x;
							m.paraf[5 + j * 3] = y;
						}
						// Slope of segment j in degrees, from joint j to joint j+1.
						for (int j = 0; j < tn; j ++) {
							ex = m.paraf[7 + j * 3] - m.paraf[4 + j * 3];
							ey = m.paraf[8 + j * 3] - m.paraf[5 + j * 3];
							m.paraf[6 + j * 3] = Mathf.Atan2(ey, ex) * Mathf.Rad2Deg;
						}
						// The middle segment's midpoint and angle are stored after the joints.
						// Once the bridge is broken, the height queries use only this midpoint,
						// within 50 units of its x, for the middle segment.
						m.paraf[7 + tn * 3] = (m.paraf[4 + m.parameters[2] * 3] + m.paraf[7 + m.parameters[2] * 3]) * 0.5f;
						m.paraf[8 + tn * 3] = (m.paraf[5 + m.parameters[2] * 3] + m.paraf[8 + m.parameters[2] * 3]) * 0.5f;
						m.paraf[9 + tn * 3] = m.paraf[6 + m.parameters[2] * 3];
						}
						break;
					case 2:
						// Id 2 is always 600 wide, whatever its right corner in the data.
						m.topRight.x = m.topLeft.x + 600f;
						m.parameters = new int[1];
						m.parameters[0] = 0;
						break;
					case 3:
						m.parameters = new int[1];
						m.parameters[0] = 0;
						break;
					// Id 4 moves in updateFrame while parameters[0] is 0, by [1] per second in x
					// (0 here) and [2] per second in y; SetSwitchTarget stops it by setting [0] to
					// -1.
					case 4:
						m.parameters = new int[3];
						m.parameters[0] = 0;	// ステータス
						m.parameters[1] = 0;	// 有無
						m.parameters[2] = stageSet[i ++];	// 移動スピード（左の値とセットです)
						m.skipOkay = false;
						break;
					// Waves keep their base corners in [0..3] because updateFrame rebuilds the
					// corners from them every frame. [4] and [5] are the x and y swing and [6] the
					// frames per half cycle; ids 34 and 35 also carry waveBase in [8].
					case 5:
					case 34:
					case 35:
						if( p == 5 )
							m.parameters = new int[8];
						else
						{
							m.parameters = new int[9];
							m.parameters[8] = waveBase;
						}
						m.parameters[0] = (int)m.topLeft.x;
						m.parameters[1] = (int)m.topLeft.y;
						m.parameters[2] = (int)m.topRight.x;
						m.parameters[3] = (int)m.topRight.y;
						m.parameters[4] = stageSet[i ++];	// フレーム
						m.parameters[5] = stageSet[i ++];	// 揺れ幅
						m.parameters[6] = stageSet[i ++];	// 周期
						m.parameters[7] = 0;				// ビームヒットフレーム
						m.skipOkay = false;
						m.isBeam = true;
						// With no swing at all the record becomes an id 4 with zero speeds, a
						// platform that stays put while still counting as a beam record.
						if( m.parameters[4] == 0 && m.parameters[5] == 0 ) {
							m.parameters[0] = 0;
							m.parameters[1] = 0;
							m.parameters[2] = 0;
							m.mechanicsId = 4;
						} else {
							// A zero period is replaced by 10000 so the phase
							// mechaMoveTiming*PI/[6] has a nonzero divisor; one full cycle then
							// takes 20000 frames.
							if( m.parameters[6] == 0 )
								m.parameters[6] = 10000;
						}
						break;
					case 6:
						// Id 6 takes its angle in degrees straight from the data.
						m.angle = stageSet[i ++];
						m.parameters = new int[1];
						m.parameters[0] = 0;
						break;
					case 7:
						m.parameters = new int[2];
						m.parameters[0] = stageSet[i ++];
						m.parameters[1] = stageSet[i ++];
						// Id 7 takes a direction vector, e.g. (0, 100) gives 90 degrees and (100,
						// 100) gives 45.
						m.angle = Mathf.Atan2(m.parameters[1], m.parameters[0]) * Mathf.Rad2Deg;
						break;
					case 8:
					case 72:
						// Rolling balls: paraf[0] is the horizontal speed, starting at [1] and
						// raised by [2] per second once rolling, and paraf[1] the vertical speed;
						// [3] is the diameter. updateFrame moves them only while [0] is above 0.
						m.parameters = new int[4];
						m.parameters[0] = 0;
						m.parameters[1] = stageSet[i ++];		// 最大速度
						m.parameters[2] = stageSet[i ++];		// 初速
						m.parameters[3] = (int)(m.topRight.x - m.topLeft.x);
						m.paraf = new float[2];
						m.paraf[0] = m.parameters[1];		// 転がる回転数と・・・
						m.paraf[1] = 0;			// 落下速度
						m.skipOkay = false;
						m.isBeam = true;
						break;
					case 9:
					case 39:
						// Bobbing floats: [1] is the rest height, [2] the horizontal speed per
						// second, [3] the bob amplitude and [5] the width; paraf[0] is the bob
						// angle and paraf[2] its step per frame. E.g. a period of 120 gives about
						// 0.0524 rad per frame, one bob every 120 frames.
						m.parameters = new int[8];
						m.parameters[0] = 0;	// 行程
						m.parameters[1] = (int)m.topLeft.y;		// 高さ
						m.parameters[2] = stageSet[i ++];		// スクロールスピード
						m.parameters[3] = stageSet[i ++];		// 振幅
						m.parameters[4] = 0;					// カウンタ
						m.parameters[5] = (int)(m.topRight.x - m.topLeft.x);
						m.parameters[7] = 0;
						m.paraf = new float[3];
						m.paraf[0] = 0;							// 角度
						m.paraf[1] = 0;							// 速度
						m.paraf[2] = 2f * Mathf.PI / stageSet[i ++];	// 角速度
						m.skipOkay = false;
						m.isBeam = true;
						break;
					case 10:
						m.parameters = new int[1];
						m.parameters[0] = 0;
						break;
					case 11:
						// Rotating rod: base corners in [0..3], the full slide offset in [4] and
						// [5], [6] = 0 while running, and [7] the clock value its 64-frame cycle
						// counts from.
						m.parameters = new int[8];
						m.parameters[0] = (int)m.topLeft.x;
						m.parameters[1] = (int)m.topLeft.y;
						m.parameters[2] = (int)m.topRight.x;
						m.parameters[3] = (int)m.topRight.y;
						m.parameters[4] = stageSet[i ++];
						m.parameters[5] = stageSet[i ++];
						m.parameters[6] = 0;
						m.parameters[7] = 0;
						m.skipOkay = false;
						m.isBeam = true;
						break;
					// Moving floor: [4] is the data speed plus 5, at least 1; [5] the signed
					// distance to travel; [6] stops it when nonzero; [7] counts frames and may
					// start negative as a delay.
					case 12:
						m.parameters = new int[8];
						m.parameters[0] = (int)m.topLeft.x;
						m.parameters[1] = (int)m.topLeft.y;
						m.parameters[2] = (int)m.topRight.x;
						m.parameters[3] = (int)m.topRight.y;
						// E.g. a data speed of -8 gives -3, which is raised to 1.
						m.parameters[4] = stageSet[i ++] + 5;	// 速度
						if (m.parameters[4] <= 0) {
							m.parameters[4] = 1;
						}
						m.parameters[5] = stageSet[i ++];	// 移動する距離
						m.parameters[6] = 0;	// 方向
						// updateFrame raises [7] before testing it, so a start of -30 leaves the
						// floor still for 30 frames.
						m.parameters[7] = stageSet[i ++];	// カウンタ
						m.skipOkay = false;
						break;
					case 13:
					case 14:
						// Floating clouds: [0] and [1] are phase angles in degrees from flameStart
						// and [2], [3] their per-frame steps from the width; [4] is the state, [5]
						// a sideways drift, [6] and [7] rise and sway strengths, and [8] a delay
						// counted up while negative.
						m.parameters = new int[9];
						m.parameters[0] = flameStart;		// フレーム値
						flameStart += 45;
						m.parameters[1] = flameStart;		// フレーム値
						flameStart += 5;
						// Integer steps shrink with width: a 300-wide cloud gets 3 and 2, and any
						// width over 900 gets 0 for [2].
						m.parameters[2] = (int)(900f / (m.topRight.x - m.topLeft.x));	// 落下速度
						m.parameters[3] = (int)(600f / (m.topRight.x - m.topLeft.x));	// 揺れ速度
						m.parameters[4] = 0;			// ステータス
						m.parameters[5] = 20;			// 上昇幅
						m.parameters[6] = 120;			// 上昇スピード
						m.parameters[7] = 32;			// 上昇速度
						m.parameters[8] = 0;			// 停止位置
						m.skipOkay = false;
						m.isBeam = true;
						break;
					case 15:
					case 16:
						// Seesaws: [0] is the length of each end zone, [1] the largest rise or
						// drop of an end, [2] the tilt in tenths of a degree (so ±900 is ±90°),
						// [3] the step type 15 uses to swing back, and [4] whether it reacts to
						// riders.
						m.parameters = new int[5];
						m.parameters[0] = stageSet[i ++];				// 端っこの長さ
						m.parameters[1] = stageSet[i ++];				// 最大の傾き
						m.parameters[2] = 0;			// 傾き
						m.parameters[3] = 3;			// 現在の増大率
						m.parameters[4] = 0;			// オン・オフ
						break;
					case 17:
					case 71:
						m.parameters = new int[4];
						m.parameters[0] = stageSet[i ++];				// 階段の高さ
						m.parameters[1] = 0;			// 状態
						m.parameters[2] = 1;			// スイッチ0:off,1:on
						m.parameters[3] = 0;			// ボールがあったらon
						{
							float	dx = m.topRight.x - m.topLeft.x;
							float	dy = m.topRight.y - m.topLeft.y;
							m.paraf = new float[4];
							// For a level top the underside is simply 128 lower. For a slope at
							// angle r each end moves 128*sin r in x and 128*cos r down, e.g. r =
							// 30° shifts x by 64 and y by about -110.9.
							if( dy == 0 ) {
								m.paraf[0] = m.topLeft.x;
								m.paraf[1] = m.topLeft.y - 128;
								m.paraf[2] = m.topRight.x;
								m.paraf[3] = m.topRight.y - 128;
							} else {
								float	r = Mathf.Atan2(dy, dx);
								m.paraf[0] = m.topLeft.x + 128 * Mathf.Sin(r);
								m.paraf[1] = m.topLeft.y - 128 * Mathf.Cos(r);
								m.paraf[2] = m.topRight.x + 128 * Mathf.Sin(r);
								m.paraf[3] = m.topRight.y - 128 * Mathf.Cos(r);
							}
						}
						break;
					case 18:
						// Id 18 becomes an id 4 mover whose data value goes to [1], the x speed
						// updateFrame applies.
						m.parameters = new int[3];
						m.mechanicsId = 4;
						m.parameters[0] = 0;	// 動いている?
						m.parameters[1] = stageSet[i ++];	// Y ベクトル
						m.parameters[2] = 0;	// 計算済みフラグ
						m.skipOkay = false;
						m.isBeam = true;
						break;
					case 19:
						m.parameters = new int[2];
						m.parameters[0] = 0;
						m.parameters[1] = stageSet[i ++];
						break;
					case 20:
					case 21:
					case 22:
					case 120:
					case 121:
					case 122:
						// Switches 20 (pressed), 21 (automatic) and 22 (trap), plus the 100-higher
						// ids that start reversed. Up to eight target offsets follow, each
						// relative to this switch's own index, since mechanics.Count equals the
						// index this record will get. E.g. a switch at index 40 with offsets 2, 3,
						// 0 stores 42, 43 and -1.
						m.parameters = new int[10];
						m.parameters[0] = 0;
						m.parameters[9] = 0;
						for (int j = 0; j < 8; j ++) {
							int	target = stageSet[i ++];
							m.parameters[j + 1] = mechanics.Count + target;
							// A 0 offset ends the list with -1; with eight nonzero offsets no -1
							// is stored and the readers stop after eight.
							if (target == 0) {
								m.parameters[j + 1] = -1;
								break;
							}
							// Targets of normal switches are put into their held state after the
							// whole block is read, because they can lie later in the list. Ids
							// above 100 skip this and instead start with [0] = -1.
							if (m.mechanicsId < 100) {
								targetList.Add(mechanics.Count + target);
							}
						}
						if (m.mechanicsId > 100) {
							m.parameters[0] = -1;
							m.mechanicsId -= 100;
						}
						break;
					case 1302:
						// Id 1302 becomes a trap switch (22) with no targets; the -20000 in [1]
						// tells IsMechanics to call ChangeCamera with [2] and [3] instead.
						m.parameters = new int[10];
						m.parameters[0] = 0;
						m.parameters[1] = -20000;
						m.parameters[2] = stageSet[i ++];
						m.parameters[3] = stageSet[i ++];
						m.mechanicsId = 22;
						break;
					case 30:		// 左右から出てきて左右に消える橋
					case 31:		// 下から出てきて左に消える橋
						m.parameters = new int[5];
						// Sliding bridges: [0] is 0 for id 30 and 1 for id 31, after which both
						// become id 30. [1] is the depth used for the underside line in paraf, [2]
						// a speed, and [3], [4] state flags. GetWall and GetCeiling treat only
						// variant 1 as solid from the side and from below.
						m.parameters[0] = m.mechanicsId - 30;
						m.mechanicsId = 30;
						m.parameters[1] = stageSet[i ++];		// 高さ
						m.parameters[2] = stageSet[i ++];		// 出てくる速度
						m.parameters[3] = 1;		// ステータス・出る
						m.parameters[4] = 1;		// オン・オフ
						{
							float	dx = m.topRight.x - m.topLeft.x;
							float	dy = m.topRight.y - m.topLeft.y;
							m.paraf = new float[4];
							if( dy == 0 ) {
								m.paraf[0] = m.topLeft.x;
								m.paraf[1] = m.topLeft.y - m.parameters[1];
								m.paraf[2] = m.topRight.x;
								m.paraf[3] = m.topRight.y - m.parameters[1];
							} else {
								float	r = Mathf.Atan2(dy, dx);
								m.paraf[0] = m.topLeft.x + m.parameters[1] * Mathf.Sin(r);
								m.paraf[1] = m.topLeft.y - m.parameters[1] * Mathf.Cos(r);
								m.paraf[2] = m.topRight.x + m.parameters[1] * Mathf.Sin(r);
								m.paraf[3] = m.topRight.y - m.parameters[1] * Mathf.Cos(r);
							}
						}
						break;
					case 32:		// button で消えてく parameters[1] = 3で１ブロック
					case 33:		// button で消えてく parameters[1] = 2で１ブロック
					case 132:
					case 133:
						// Beam emitters: the low bit of the id goes to [9] and is cleared from the
						// id, so 33 becomes 32 with mode 1 and 133 becomes 132. [0] is the firing
						// interval, [1] the per-frame beam step, [2] the longest beam, [4..7] flag
						// which of four beams are active, and [8] turns it on. paraf stores x, y
						// and length for each beam.
						m.parameters = new int[10];
						m.parameters[0] = stageSet[i ++];
						m.parameters[1] = stageSet[i ++];
						m.parameters[2] = stageSet[i ++];
						// Starting two below the interval makes the first beam fire on the second
						// update after switching on.
						m.parameters[3] = m.parameters[0] - 2;	// 発射タイミング
						m.parameters[4] = 0;	// 発射中か
						m.parameters[5] = 0;	// 発射中か２
						m.parameters[6] = 0;	// 発射中か３
						m.parameters[7] = 0;	// 発射中か４
						m.parameters[8] = 0;	// オン・オフ
						m.parameters[9] = m.mechanicsId & 1;	// モード
						m.mechanicsId &= 0xFE;
						m.paraf = new float[12];
						m.isBeam = true;
						break;
					case 36:		// エクスプロージョンの上にビーム
						// Rising slope: [1] is its base height, [2] the wait before it first
						// rises, [3] the rise height, [4], [5] and [6] the frame lengths of
						// rising, staying up and lowering, and [0] its on state. [4] also sets the
						// wait before it rises again, and paraf[0] counts frames within the
						// current phase.
						m.parameters = new int[10];
						m.parameters[0] = 0;	// オン・オフ
						m.parameters[1] = (int)m.topLeft.y;		// 坂の底
						m.parameters[2] = stageSet[i ++];		// 待つフレーム
						m.parameters[3] = stageSet[i ++];		// 坂の高さ
						m.parameters[4] = stageSet[i ++];		// 坂1
						m.parameters[5] = stageSet[i ++];		// 坂2
						m.parameters[6] = stageSet[i ++];		// 坂3
						m.parameters[7] = stageSet[i ++];		// 坂4
						m.parameters[8] = 0;	// 発射中か
						m.parameters[9] = 0;	// 発射終了済み
						m.paraf = new float[1];
						m.paraf[0] = 0;			// 上がり具合
						break;
					case 37:		// 上下移動するエクスペリメント・パラボラ
					case 38:		// 上下移動するエクスペリメント・加速度
						// Jumping floats: [1] is the rest height, [2] the horizontal speed per
						// second, [3] the frames between jumps and [6] the counter within the
						// cycle. paraf[2] is the launch speed, paraf[1] the current vertical speed
						// and paraf[0] the tilt angle.
						m.parameters = new int[8];
						m.parameters[0] = 0;	// オン・オフ
						m.parameters[1] = (int)m.topLeft.y;		// 元の高さ
						m.parameters[2] = stageSet[i ++];		// 移動量(x)
						m.parameters[3] = stageSet[i ++];		// 全体フレーム数
						m.parameters[4] = 0;	// フレーム数
						m.parameters[5] = (int)(m.topRight.x - m.topLeft.x);
						m.parameters[6] = 0;	// 水から上がったカウンタ
						m.parameters[7] = 0;
						m.paraf = new float[3];
						m.paraf[0] = 0;							// 角度
						m.paraf[1] = 0;							// 速度
						m.paraf[2] = Mathf.Sqrt(stageSet[i ++] * 2 * FISH_B_GRAVITY); // 距離
						m.skipOkay = false;
						m.isBeam = true;
						break;
					case 43:		// 上下移動するブロック
					case 44:		// 上下移動するブロック
						// Ids 43 and 44 become clouds 13 and 14 that take their hold times,
						// vertical speed and rotation from the data instead of the fixed values
						// above.
						m.mechanicsId -= 30;
						m.parameters = new int[9];
						m.parameters[0] = flameStart;		// フレーム値
						flameStart += 45;
						m.parameters[1] = flameStart;		// フレーム値
						flameStart += 5;
						m.parameters[2] = (int)(900f / (m.topRight.x - m.topLeft.x));	// 上がり速度
						m.parameters[3] = (int)(600f / (m.topRight.x - m.topLeft.x));	// 戻り速度
						m.parameters[4] = 0;			// ステータス
						m.parameters[5] = stageSet[i ++];			// 状態保持フレーム1
						m.parameters[6] = stageSet[i ++];			// 上下速度
						m.parameters[7] = stageSet[i ++];			// 回転量
						m.parameters[8] = stageSet[i ++];			// 状態保持フレーム2
						m.skipOkay = false;
						m.isBeam = true;
						break;
					// Ids 46, 47 and 48 need no parameters; the queries read only their corners.
					case 46:		// 吹き上げ（制御なしバージョン）
						break;
					case 47:		// 上昇気流
						break;
					case 48:		// 上昇気流
						break;
					case 50:		// エグゾースト
						// Exhaust: corners copied to [0..3] and paraf, [5] an x shifted by
						// offsetX, [6] an on/off value and [7] a movement amount from the data.
						m.parameters = new int[8];
						m.parameters[0] = (int)m.topLeft.x;
						m.parameters[1] = (int)m.topLeft.y;
						m.parameters[2] = (int)m.topRight.x;
						m.parameters[3] = (int)m.topRight.y;
						m.parameters[4] = 0;		// 現在オン？
						m.parameters[5] = stageSet[i ++] + offsetX;		// 刺さる X 位置
						m.parameters[6] = stageSet[i ++];				// オン・オフ
						m.parameters[7] = stageSet[i ++];				// 移動量 f(x)
						m.paraf = new float[4];
						m.paraf[0] = m.topLeft.x;
						m.paraf[1] = m.topLeft.y;
						m.paraf[2] = m.topRight.x;
						m.paraf[3] = m.topRight.y;
						break;
					case 51:		// ステルスポッド
					case 52:
					case 53:
						// Ids 51-53 keep state fields plus an x position shifted by offsetX in
						// [4].
						m.parameters = new int[5];
						m.parameters[0] = 0;		// ステータス
						m.parameters[1] = 0;		// 停止位置
						m.parameters[2] = 0;		// 近づく距離
						m.parameters[3] = 0;		// ステータスカウンタ
						m.parameters[4] = stageSet[i ++] + offsetX;		// 刺さる X 位置

						break;
					case 60:	// 急降下ボール
						// Id 60 has the ball fields with eight parameters. The height queries
						// treat it as a ball, while IsMechanics tests it in its float branch.
						m.parameters = new int[8];
						m.parameters[0] = 0;
						m.parameters[1] = stageSet[i ++];		// 最大速度
						m.parameters[2] = stageSet[i ++];		// 初速
						m.parameters[3] = (int)(m.topRight.x - m.topLeft.x);
						m.parameters[7] = 0;
						m.paraf = new float[2];
						m.paraf[0] = m.parameters[1];		// 転がる回転数と・・・
						m.paraf[1] = 0;			// 落下速度
						m.skipOkay = false;
						m.isBeam = true;
						break;
					case 70:	// 車（レベルデザイン省略用）
						// Id 70 keeps one data value and a flag in [1].
						m.parameters = new int[2];
						m.parameters[0] = stageSet[i ++];	// ずらしてる時間
						m.parameters[1] = 0;	// 居たか
						break;
					case 100:	// 普通コイン
					case 101:	// アイテムコイン
									// Coins: [0] is the animation frame, [1] is 0 while active
									// (SetSwitchTarget sets -1), and [2] the coin's order within
									// this block.
									m.parameters = new int[3];
									m.parameters[0] = 0;
									m.parameters[1] = 0;	// 生成フラグ
						m.parameters[2] = boardExec ++;
						break;
					case 103:	// アイテムコイン
					case 104:	// アイテムコイン
					case 105:	// アイテムコイン
					case 106:	// アイテムコイン
					case 107:	// アイテムコイン
					case 108:	// アイテムコイン
						m.parameters = new int[3];
						m.parameters[0] = 0;
						m.parameters[1] = 0;	// 生成フラグ
						m.parameters[2] = 0;
						break;
					case 102:	// アイテムコイン
					case 109:	// アイテムコイン
					case 110:	// アイテムコイン
						// Ids 102, 109 and 110 all become 102 and differ only in [2]: 200, 175 or
						// 150.
						m.parameters = new int[3];
						m.parameters[0] = 0;
						m.parameters[1] = 0;	// 生成フラグ
						m.parameters[2] = 200;
						if (p == 109) {
							m.parameters[2] = 175;
						}
						else if (p == 110) {
							m.parameters[2] = 150;
						}
						m.mechanicsId = 102;
							break;
						case 160:
						case 161:
						case 162:
						case 163:
						case 170:
						case 171:
						// These ids keep their own id and get a fixed 150 in [2].
						m.parameters = new int[3];
						m.parameters[0] = 0;
						m.parameters[1] = 0;	// 生成フラグ
					m.parameters[2] = 150;
						break;
					case 180:	// シークレット箱
						// Secret box: a ride flag and counter; updateFrame animates [0] in a
						// 32-frame cycle.
						m.parameters = new int[2];
						m.parameters[0] = 0;		// 乗ってるか
						m.parameters[1] = 0;		// カウンタ
						break;
					case 251:	// コンボ箱
					case 252:	// コンボ箱
					case 253:	// コンボ箱
						// Combo boxes: [0] is the shown value, [1] the frame count within the
						// current step and [2] the step index into the table in updateFrame.
						m.parameters = new int[3];
						m.parameters[0] = 0;
						m.parameters[1] = 0;
						m.parameters[2] = 0;
						break;
					case 400:	// ファン
						// Fan: [0] is the strength IsWind hands out, [2] a copy IsWind restores
						// into [0] on every hit, [1] counts frames, and [3] is 0 while active
						// (SetSwitchTarget sets -1).
						m.parameters = new int[4];
						m.parameters[0] = stageSet[i ++];	// ファンの強さ
						m.parameters[1] = 0;	// ファンを付けてからのカウンタ
						m.parameters[2] = m.parameters[0];	// ファンの強さ
						m.parameters[3] = 0;	// オン・オフ
						break;
					case 401:	// アブソーバ
						// Absorber: same fields as the fan; IsWind gives it a taller reach below
						// its top.
						m.parameters = new int[4];
						m.parameters[0] = stageSet[i ++];	// ファンの強さ
						m.parameters[1] = 0;	// ファンを付けてからのカウンタ
						m.parameters[2] = m.parameters[0];	// ファンの強さ
						m.parameters[3] = 0;	// オン・オフ
						break;
					case 500:	// ライバル
						m.parameters = new int[1];
						m.parameters[0] = 0;
						break;
					case 501:	// ライバル
						// Rival spawner: ResetSwitchTarget passes [1], [2] and [3] to
						// MainGame.AddRival together with the top-left corner.
						m.parameters = new int[4];
						m.parameters[0] = 0;					// 現在の状態
						m.parameters[1] = stageSet[i ++];		// 横移動スピード
						m.parameters[2] = stageSet[i ++];		// 縦移動スピード
						m.parameters[3] = stageSet[i ++];		// カウンタ
						break;
					case 502:	// グランプリ人
						// Ids 500 and 502 hold one state field; ResetSwitchTarget spawns a rival
						// at their corner without extra values.
						m.parameters = new int[1];
						m.parameters[0] = 0;
						break;
                    case 600:	// テレビ
                        break;
                    case 1000:	// ステータス
						// Status area: IsIce reports ice where [0] is 3.
						m.parameters = new int[1];
						m.parameters[0] = stageSet[i ++];
						break;
					case 1001:	// 水場
						// Water: [0] is a level shifted by offsetY, while IsWaterOrQuickSand
						// compares against the top corner height.
						m.parameters = new int[1];
						m.parameters[0] = stageSet[i ++] + offsetY;
						break;
					case 1002:	// 池
						// Pond: [0] is the water level shifted by offsetY; IsWaterOrQuickSand
						// compares y against it and against the top.
						m.parameters = new int[2];
						m.parameters[0] = stageSet[i ++] + offsetY;	// 水位
						m.parameters[1] = 0;						// 登録済みか
						break;
					case 1003:	// 沼
						// Swamp: y must stay above this height, 124 below the top, to count as
						// inside.
						m.parameters = new int[1];
						m.parameters[0] = (int)(m.topLeft.y - 124f);		// 沼の限界高さ
						break;
					case 1004:	// 天井下がり橋
						{
							// Ceiling pieces: [0] belongs to the left edge and [1] to the right
							// edge, 4000 where no piece adjoins. When this piece starts at the
							// previous piece's right x, the lower of the two meeting edges stores
							// the height step and the other stores 0. E.g. previous right y 500
							// and this left y 600 give previous [1] = 100 and this [0] = 0; a left
							// y of 400 gives previous [1] = 0 and this [0] = 100.
							m.parameters = new int[2];
							if (prevCeilingX == m.topLeft.x) {
								m.parameters[0] = 0;
								mechanics[prevCeilingIdx].parameters[1] = 0;
								if (m.topLeft.y > mechanics[prevCeilingIdx].topRight.y) {
									mechanics[prevCeilingIdx].parameters[1] = (int)(m.topLeft.y - mechanics[prevCeilingIdx].topRight.y);	// 角度(xz:4000/xy:0)
								} else {
									m.parameters[0] = (int)(mechanics[prevCeilingIdx].topRight.y - m.topLeft.y);	// 角度(xz:4000/xy:0)
								}
							} else {
								m.parameters[0] = 4000;	// 角度(xz:4000/xy:0)
							}
								m.parameters[1] = 4000;	// 角度(xz:4000/xy:0)
							prevCeilingX = (int)m.topRight.x;
							// The record will be added at index mechanics.Count right after the
							// switch, so this is its own index.
							prevCeilingIdx = mechanics.Count;
						}
						break;
					case 1005:	// クジラの波設定
						// Sets the base height copied into later id 34/35 waves.
						waveBase = (int)m.topLeft.y;
						break;
					}
				}
				// Added only after the type setup, so inside the switch mechanics.Count is this
				// record's own index.
				mechanics.Add(m);
			}
		}
		// Held states are applied only after every record of the block exists, since targets can
		// come after their switch.
		for (int j = 0; j < targetList.Count; j ++) {
			SetSwitchTarget(targetList[j]);
		}
		targetList.Clear();
		// The next block starts at this block's right edge and new height.
		offsetX += stageWidth;
		offsetY = nextOffsetY;

		// In grand prix mode the vertical limits follow the block: 2500 above and below the new
		// offsetY.
		if (MainGame.IsGrandPrix) {
			mMainGame.SetLimit(offsetY + 2500, offsetY - 2500);
		}
	}

	/// <summary>
	/// Puts a switch target into its held state by writing the field its update or query checks:
	/// [0] = -1 for movers, balls and id 1600; [6] = -1 stops rods and moving floors; [2] = 0 turns
	/// stairs off; ids 400-499 get [3] = -1 and ids 100-399 get [1] = -1. Ids of 500 and above
	/// other than 1600 are left unchanged.
	/// </summary>
	private void	SetSwitchTarget(int ptr)
	{
		if (mechanics[ptr].mechanicsId == 4
			|| mechanics[ptr].mechanicsId == 8
			|| mechanics[ptr].mechanicsId == 60
			|| mechanics[ptr].mechanicsId == 72
			|| mechanics[ptr].mechanicsId == 1600
			) {
			mechanics[ptr].parameters[0] = -1;
		} else if (mechanics[ptr].mechanicsId == 11) {
			mechanics[ptr].parameters[6] = -1;
		} else if (mechanics[ptr].mechanicsId == 12) {
			mechanics[ptr].parameters[6] = -1;
		} else if (mechanics[ptr].mechanicsId == 17
					|| mechanics[ptr].mechanicsId == 71) {
			mechanics[ptr].parameters[2] = 0;
		} else if (mechanics[ptr].mechanicsId == 600) {		// テレビ
		} else if (mechanics[ptr].mechanicsId >= 500) {

		} else if (mechanics[ptr].mechanicsId >= 400) {
			mechanics[ptr].parameters[3] = -1;
		} else if (mechanics[ptr].mechanicsId >= 100) {
			mechanics[ptr].parameters[1] = -1;	// 0 は生成フラグ
		}
	}

	/// <summary>
	/// Releases a target, reversing SetSwitchTarget for each type, with side effects: rods restart
	/// their 64-frame cycle from the current clock and moving floors play their sound. Ids of 500
	/// and above other than 600 and 1600 spawn a rival at the target's corner, id 501 with its own
	/// speeds and counter.
	/// </summary>
	private void	ResetSwitchTarget(int ptr)
	{
		if (mechanics[ptr].mechanicsId == 4
			|| mechanics[ptr].mechanicsId == 8
			|| mechanics[ptr].mechanicsId == 60
			|| mechanics[ptr].mechanicsId == 72
			|| mechanics[ptr].mechanicsId == 1600
		) {
			mechanics[ptr].parameters[0] = 0;
		} else if (mechanics[ptr].mechanicsId == 11) {
			mechanics[ptr].parameters[6] = 0;
			// Rounding the clock into [7] makes (clock - [7]) & 63 start at 0 now, so the rod
			// begins its slide from its base position.
			mechanics[ptr].parameters[7] = (int)(mechaMoveTiming + 0.5f);
		} else if (mechanics[ptr].mechanicsId == 12) {
			AudioManager.SeOut(SeDataIndex.SE_MOVING_FLOOR);
			mechanics[ptr].parameters[6] = 0;
		} else if (mechanics[ptr].mechanicsId == 17
					|| mechanics[ptr].mechanicsId == 71) {
			mechanics[ptr].parameters[2] = 1;
		} else if (mechanics[ptr].mechanicsId == 600) {

		} else if (mechanics[ptr].mechanicsId == 501) {
			mMainGame.AddRival(mechanics[ptr].topLeft.x,
								mechanics[ptr].topLeft.y,
								mechanics[ptr].parameters[1],
								mechanics[ptr].parameters[2],
								mechanics[ptr].parameters[3]
								);
		} else if (mechanics[ptr].mechanicsId >= 500) {
			mMainGame.AddRival(mechanics[ptr].topLeft.x, mechanics[ptr].topLeft.y);
		} else if (mechanics[ptr].mechanicsId >= 400) {
			mechanics[ptr].parameters[3] = 0;
		} else if (mechanics[ptr].mechanicsId >= 100) {
			mechanics[ptr].parameters[1] = 0;		// 0 は生成フラグ
		}
	}

	/// <summary>
	/// Course 0, 1 or 2 maps to course1, course2 or course3; any other number gives noData.
	/// </summary>
	public Vector2	GetCourceData(int courceNo, int idx)
	{
		if (courceNo == 0) {
			return GetCourceData(course1, idx);
		} else if (courceNo == 1) {
			return GetCourceData(course2, idx);
		} else if (courceNo == 2) {
			return GetCourceData(course3, idx);
		}
		return noData;
	}

	/// <summary>
	/// Returns null once idx reaches the list length.
	/// </summary>
	public Mechanics GetCourceMechanics(int idx)
	{
		if (mechanics.Count <= idx)
			return null;
		return mechanics[idx];
	}
	
	public Vector2	GetCourceData(List<Vector2> cource, int idx)
	{
		if (cource.Count <= idx)
			return noData;
		return cource[idx];
	}

	//########################################################################
	// これからのポインタを事前に設定（高速化のための処理です）
	//########################################################################
	public void	PtrUpdate(float x)
	{
		// Each course pointer advances while the next point's x is at or left of x, starting from
		// its current value, so pointers never move back. E.g. points at x 0, 500 and 1000 with x
		// = 700 leave the pointer at 1, and the segment scans then begin at the 500 point. Courses
		// with fewer than two points keep their pointer.
		if (course1.Count >= 2) {
			for (int i = course1ptr; i < course1.Count - 1; i ++) {
				if (course1[i + 1].x > x)
					break;
				course1ptr = i + 1;
			}
		}

		if (course2.Count >= 2) {
			for (int i = course2ptr; i < course2.Count - 1; i ++) {
				if (course2[i + 1].x > x)
					break;
				course2ptr = i + 1;
			}
		}

		if (course3.Count >= 2) {
			for (int i = course3ptr; i < course3.Count - 1; i ++) {
				if (course3[i + 1].x > x)
					break;
				course3ptr = i + 1;
			}
		}
	}

	//########################################################################
	// これからのポインタを事前に設定（高速化のための処理です）
	//########################################################################
	public void	SetCheckMechaPtr(int idx)
	{
		// Records before idx are ignored by every scan that starts at mechaPtr, including
		// updateFrame.
		mechaPtr = idx;
	}

	//########################################################################
	// これからの見通しをたてて氷の部分だけを返す（速度調整のための関数です）
	//########################################################################
	public bool	IsIce(float x, int layer)
	{
		// Looks for the status record (id 1000) whose span covers x and reports ice when its [0]
		// is 3. The scan returns false at the first record starting right of x, whatever its
		// skipOkay, so a status record listed after such a record is not reached. Layers outside
		// 0..2 are never icy.
		if (layer >= 0 && layer < 3 && mechanics.Count > 0) {
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if (mechanics[i].topLeft.x > x)
					return false;
				if (mechanics[i].topRight.x >= x && mechanics[i].mechanicsId == 1000) {
					return mechanics[i].parameters[0] == 3;
				}
			}
		}
		return false;
	}

	//########################################################################
	// 水上の高さ
	//########################################################################
	private float	waterLine;
	/// <summary>
	/// Height of the last water surface IsWaterOrQuickSand found when it returned 1; other results
	/// leave it unchanged.
	/// </summary>
	public	float	WaterLine()
	{
		return waterLine;
	}

	//########################################################################
	// これからの見通しをたてて水の付く高さを調べる
	//########################################################################
	public int	IsWaterOrQuickSand(float x, float y)
	{
		// Returns 1 when y is at least 100 below a water (1001) top, 2 or 3 for a pond (1002) with
		// y between its level and 10 above its top, 4 for a swamp (1003), 5 for moving swamp
		// stairs (71), or 0 for none. The first record covering x that matches decides. A record
		// that does not cover x ends the scan only if it is skipOkay and starts right of x.
		if (mechanics.Count > 0) {
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if (mechanics[i].topLeft.x <= x && mechanics[i].topRight.x >= x) {
					if (mechanics[i].topLeft.y >= y + 100f && mechanics[i].mechanicsId == 1001) {
						waterLine = mechanics[i].topLeft.y;
						return 1;
					} else if (mechanics[i].topLeft.y >= y - 10f
								&& mechanics[i].mechanicsId == 1002
								&& mechanics[i].parameters[0] < y) {
						// 3 when y is in the lower half between level and top, else 2; e.g. top
						// 500 and level 300 give 3 for y = 350 and 2 for y = 450.
						if ((mechanics[i].topLeft.y + mechanics[i].parameters[0]) / 2 > y)
							return 3;
						return 2;
					} else if (mechanics[i].mechanicsId == 1003
							&& mechanics[i].topLeft.y >= y - 6f
							&& mechanics[i].parameters[0] < y) {
						// The swamp top, or the stairs' edge height for id 71, is kept for
						// IsSwampHeight.
						mSwampHeight = mechanics[i].topLeft.y;
						return 4;
					} else if (mechanics[i].mechanicsId == 71) {
						float	dx = mechanics[i].topRight.x - mechanics[i].topLeft.x;
						float	dy = mechanics[i].topRight.y - mechanics[i].topLeft.y;
						// Height of the stairs' top edge at x; y counts as inside from 128 below
						// that edge up to 6 above it.
						float	heightOffset = mechanics[i].topLeft.y + dy * (x - mechanics[i].topLeft.x) / dx;
						if (heightOffset >= y - 6f && heightOffset - 128f < y) {
							mSwampHeight = heightOffset;
							return 5;
						}
					}
				} else if (mechanics[i].skipOkay && mechanics[i].topLeft.x > x) {
					break;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the height stored by the last 4 or 5 result of IsWaterOrQuickSand; it is not reset
	/// between calls.
	/// </summary>
	public float	IsSwampHeight()
	{
		return mSwampHeight;
	}

	//########################################################################
	// これからの見通しをたてて風を調べる
	//########################################################################
	public Mechanics	IsWind(float x, float y)
	{
		// Returns the first active fan (400) or absorber (401) covering x whose vertical reach
		// holds y: a fan covers y from 420 below its top up to the top, an absorber from 1380
		// below its top to just under 100 above it. The saved strength [2] is copied back into [0]
		// before returning. Records with [3] not 0 are ignored, and the scan stops at the first
		// skipOkay record starting more than 110 right of x.
		for (int i = mechaPtr; i < mechanics.Count; i ++) {
			if (mechanics[i].mechanicsId == 400 || mechanics[i].mechanicsId == 401) {	// ファン
				if (mechanics[i].topLeft.x <= x && mechanics[i].topRight.x >= x) {
					float	offset = mechanics[i].topLeft.y;
					if (mechanics[i].mechanicsId == 400) {
						if (offset <= y + 100f + 320f && offset >= y && mechanics[i].parameters[3] == 0) {
							mechanics[i].parameters[0] = mechanics[i].parameters[2];
							return mechanics[i];
						}
					} else {
						if (y < offset + 100f && y >= offset - 1280f - 100f && mechanics[i].parameters[3] == 0) {
							mechanics[i].parameters[0] = mechanics[i].parameters[2];
							return mechanics[i];
						}
					}
				}
			}

			if (mechanics[i].skipOkay && mechanics[i].topLeft.x > x + 110f) {
				break;
			}
		}
		return null;
	}

	//########################################################################
	// これからの見通しをたてて置物を調べる
	//########################################################################
	public Mechanics	IsMechanics(float x, float y, float wx, float wy, bool isRival, bool isJump)
	{
		// Runs two passes from mechaPtr. The first presses switches covering x; the second returns
		// the first record touched by (x, y) or, for some types, by the point shifted by (wx, wy)
		// either way. Bridges and stairs stood on while not jumping are remembered in afterFlameEx
		// and returned only when nothing else hits, the last such match winning.
		if (mechanics.Count > 0) {
			int		afterFlameEx = -1;
			for (int j = mechaPtr; j < mechanics.Count; j ++) {
				if (mechanics[j].mechanicsId >= 20 && mechanics[j].mechanicsId <= 22 && mechanics[j].topLeft.x <= x && mechanics[j].topRight.x >= x) {
					// [0] is 0 for a fresh switch, -1 for a reversed one, and 1 or 3 once pressed;
					// 1 is skipped here and 3 matches neither branch below, so each switch acts
					// once.
					if (mechanics[j].parameters[0] == 1) {
						continue;
					}
					// Id 20 reacts to player or rival within 25 units of its height. A fresh one
					// releases its targets and a reversed one holds them, and only the player's
					// press is counted.
					if (mechanics[j].mechanicsId == 20) {
					// スイッチ
						float	h = mechanics[j].topLeft.y;
						if (h <= y + 25f && h >= y - 25f) {
							if (mechanics[j].parameters[0] == 0) {
								if (! isRival)
									mMainGame.PlayingData.NumberOfControlSwitch ++;
								AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
								mechanics[j].parameters[0] = 1;
								for (int i = 0; i < 8; i ++) {
									int		idx = mechanics[j].parameters[i + 1];
									if (idx < 0)
										break;
									ResetSwitchTarget(idx);
								}
							} else if (mechanics[j].parameters[0] == -1) {
								if (! isRival)
									mMainGame.PlayingData.NumberOfControlSwitch ++;
								AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
								mechanics[j].parameters[0] = 3;
								for (int i = 0; i < 8; i ++) {
									int		idx = mechanics[j].parameters[i + 1];
									if (idx < 0)
										break;
									SetSwitchTarget(idx);
								}
							}
						}
					} else {
						// Automatic switches and traps react to the player only.
						if (isRival)
							continue;
						if (mechanics[j].mechanicsId == 21) {
						// 自動スイッチ
							float	h = mechanics[j].topLeft.y;
							// Id 21 triggers when its top lies between y and 100 above y.
							if (h <= y + 100f && h >= y) {
								if (mechanics[j].parameters[0] == 0) {
									mechanics[j].parameters[0] = 1;
									for (int i = 0; i < 8; i ++) {
										int		idx = mechanics[j].parameters[i + 1];
										if (idx < 0)
											break;
										ResetSwitchTarget(idx);
									}
								} else if (mechanics[j].parameters[0] == -1) {
									mechanics[j].parameters[0] = 1;
									for (int i = 0; i < 8; i ++) {
										int		idx = mechanics[j].parameters[i + 1];
										if (idx < 0)
											break;
										SetSwitchTarget(idx);
									}
								}
							}
						} else if (mechanics[j].mechanicsId == 22) {
						// スイッチのトラップ
							if (mechanics[j].parameters[0] == 0) {
								// A trap fires as soon as the player is inside its span, with no
								// height check.
								mechanics[j].parameters[0] = 1;
								if (mechanics[j].parameters[1] == -20000) {
									mMainGame.ChangeCamera(mechanics[j].parameters[2], mechanics[j].parameters[3]);
								} else {
									for (int i = 0; i < 8; i ++) {
										int		idx = mechanics[j].parameters[i + 1];
										if (idx < 0)
											break;
										ResetSwitchTarget(idx);
									}
								}
							} else if (mechanics[j].parameters[0] == -1) {
								mechanics[j].parameters[0] = 1;
								for (int i = 0; i < 8; i ++) {
									int		idx = mechanics[j].parameters[i + 1];
									if (idx < 0)
										break;
									SetSwitchTarget(idx);
								}
							}
						}
					}
				}
				// This pass ends at the first skipOkay record starting more than 110 units right
				// of x.
				if (mechanics[j].skipOkay && mechanics[j].topLeft.x > x + 110f) {
					break;
				}
			}
			
			// In this pass an early stop is allowed only after as many isBeam records as
			// mMainGame.beamMechaCount have been passed, so that many beam records ahead are
			// examined even beyond the usual range.
			int		curBeamMechaCount = mMainGame.beamMechaCount;
			for (int j = mechaPtr; j < mechanics.Count; j ++) {
				if (mechanics[j].mechanicsId == 32 || mechanics[j].mechanicsId == 132) {	// FOG のキューブ
					for (int i = 0; i < 4; i ++) {
						// Each of the four beams is a horizontal bar (x, y, length) in paraf; it
						// hits when active, x lies on it and the bar's height is within 10 units
						// of the span from y to y+100.
						if (mechanics[j].parameters[4 + i] != 0
							&& mechanics[j].paraf[i * 3] <= x
							&& mechanics[j].paraf[i * 3] + mechanics[j].paraf[i * 3 + 2] >= x
							&& mechanics[j].paraf[i * 3 + 1] - 10f < y + 100f
							&& mechanics[j].paraf[i * 3 + 1] + 10f > y) {
							return mechanics[j];
						}
					}
					// The id 32 emitter body hits when x is within 30 units of its span and its
					// top lies between y and y+100.
					if (mechanics[j].mechanicsId == 32
						&& mechanics[j].topLeft.x <= x + 30f && mechanics[j].topRight.x >= x - 30f
						&& mechanics[j].topLeft.y <= y + 100f && mechanics[j].topLeft.y >= y) {
						return mechanics[j];
					}
				} else if (mechanics[j].mechanicsId == 11) {
					// A rod with a vertical slide ([5] not 0) hits for y between 225 below its top
					// and 25 above; one without it hits within 15 units sideways for y between 180
					// and 20 below its top.
					if (mechanics[j].parameters[5] != 0) {
						if (mechanics[j].topLeft.x <= x && mechanics[j].topRight.x >= x) {
							if (mechanics[j].topLeft.y - 125f < y + 100f && mechanics[j].topLeft.y + 25f > y) {
								return mechanics[j];
							}
						}
					} else {
						if (mechanics[j].topLeft.x - 15 <= x && mechanics[j].topRight.x + 15f >= x) {
							if (mechanics[j].topLeft.y - 90f < y + 90f && mechanics[j].topLeft.y - 10f > y + 10f) {
								return mechanics[j];
							}
						}
					}
				} else if (mechanics[j].mechanicsId == 9 || mechanics[j].mechanicsId == 37 || mechanics[j].mechanicsId == 38 || mechanics[j].mechanicsId == 39 || mechanics[j].mechanicsId == 60) {		// 浮き輪のある魚(9)・パラボラ(37)・ロケット(38)・水面(39)・水面(60)
					// Floats use a band around the top, half a diameter tall, extended 10 above
					// and 50 below; horizontally only 20% to 70% of the width counts, widened 30
					// each side. E.g. width 200 and top 1000 give y from 900 to 1060 and x from
					// left+10 to left+170.
					float	width = mechanics[j].topRight.x - mechanics[j].topLeft.x;
					float	diameter = width;
					float	offset = mechanics[j].topLeft.y;
					// Id 60 uses a doubled diameter and a band centre raised by half its width.
					if( mechanics[j].mechanicsId == 60 ) {
						offset += width * 0.5f;
						diameter *= 2;
					}
					// Only active floats ([0] = 1) are touched, and [7] records which point
					// touched: 0 the centre, 1 the point shifted by +(wx, wy), 2 by -(wx, wy),
					// while id 39 stores 1 for both shifted points. On floats other than 39 a
					// shifted point must be at or above the top.
					if (mechanics[j].parameters[0] == 1 && y <= offset + diameter * 0.25f + 10 && y >= offset - diameter * 0.25f - 50) {
						float	ox = x - mechanics[j].topLeft.x;
						if (ox >= width * 0.2f - 30 && ox <= width * 0.7f + 30) {
							mechanics[j].parameters[7] = 0;
							return mechanics[j];
						}
					}
					if (mechanics[j].mechanicsId != 39) {
						if (mechanics[j].parameters[0] == 1 && y + wy <= offset + diameter * 0.25f + 10 && y + wy >= offset) {
							float	ox = x + wx - mechanics[j].topLeft.x;
							if (ox >= width * 0.2f - 30 && ox <= width * 0.7f + 30) {
								mechanics[j].parameters[7] = 1;
								return mechanics[j];
							}
						}
						if (mechanics[j].parameters[0] == 1 && y - wy <= offset + diameter * 0.25f + 10 && y - wy >= offset) {
							float	ox = x - wx - mechanics[j].topLeft.x;
							if (ox >= width * 0.2f - 30 && ox <= width * 0.7f + 30) {
								mechanics[j].parameters[7] = 2;
								return mechanics[j];
							}
						}
					} else {
						if (mechanics[j].parameters[0] == 1 && y + wy <= offset + diameter * 0.25f + 10 && y + wy >= offset - diameter * 0.25f - 50) {
							float	ox = x + wx - mechanics[j].topLeft.x;
							if (ox >= width * 0.2f - 30 && ox <= width * 0.7f + 30) {
								mechanics[j].parameters[7] = 1;
								return mechanics[j];
							}
						}
						if (mechanics[j].parameters[0] == 1 && y - wy <= offset + diameter * 0.25f + 10 && y - wy >= offset - diameter * 0.25f - 50) {
							float	ox = x - wx - mechanics[j].topLeft.x;
							if (ox >= width * 0.2f - 30 && ox <= width * 0.7f + 30) {
								mechanics[j].parameters[7] = 1;
								return mechanics[j];
							}
						}
					}
				} else if (mechanics[j].mechanicsId == 0 || mechanics[j].mechanicsId == 70) {	// 車(0)(70)
					// Cars are touched when y is from 110 below their top to 10 above, at x or at
					// the point shifted back by (wx, wy).
					float	offset = mechanics[j].topLeft.y;
					if (mechanics[j].topLeft.x <= x && mechanics[j].topRight.x >= x && y - 10f <= offset && y + 10f >= offset - 100f) {
						return mechanics[j];
					} else if (mechanics[j].topLeft.x <= x - wx && mechanics[j].topRight.x >= x - wx && y - wy - 10f <= offset && y - wy + 10f >= offset - 100f) {
						return mechanics[j];
					}
				} else if (mechanics[j].mechanicsId < 100 && mechanics[j].topLeft.x <= x && mechanics[j].topRight.x >= x) {
					// Other mechanics below id 100 covering x: offset becomes the surface height
					// at x, -100000 for types with no standing surface, and each type then applies
					// its own contact rule.
					float	offset = -100000f;
					if (mechanics[j].mechanicsId == 1) {				// 橋
						// Bridge surface: find the segment holding x and interpolate. A broken
						// bridge's middle segment counts only within 50 units of its stored
						// midpoint, and near-vertical segments (dx < 1) use their left end.
						for (int i = 0; i < mechanics[j].parameters[3]; i ++) {
							if (x >= mechanics[j].paraf[4+i*3] && x <= mechanics[j].paraf[7+i*3]) {
								if (i == mechanics[j].parameters[2] && mechanics[j].parameters[1] == 1) {
									if (x >= mechanics[j].paraf[7 + mechanics[j].parameters[3] * 3] - 50
										&& x <= mechanics[j].paraf[7 + mechanics[j].parameters[3] * 3] + 50) {
										offset = mechanics[j].paraf[8 + mechanics[j].parameters[3] * 3];
									}
								} else {
									float	dx = mechanics[j].paraf[7+i*3] - mechanics[j].paraf[4+i*3];
									float	dy = mechanics[j].paraf[8+i*3] - mechanics[j].paraf[5+i*3];
									if (dx < 1f) {
										offset = mechanics[j].paraf[5+i*3];
									} else {
										offset = mechanics[j].paraf[5+i*3] + dy * (x - mechanics[j].paraf[4+i*3]) / dx;
									}
								}
								break;
							}
						}
						// Standing contact needs the surface within 25 of y and no jump; stairs
						// use 5.
						if (!isJump && offset <= y + 25 && offset >= y - 25) {
							afterFlameEx = j;
						}
					} else if (mechanics[j].mechanicsId == 17 || mechanics[j].mechanicsId == 71) {	// 階段
						float	dx = mechanics[j].topRight.x - mechanics[j].topLeft.x;
						float	dy = mechanics[j].topRight.y - mechanics[j].topLeft.y;
						offset = mechanics[j].topLeft.y + dy * (x - mechanics[j].topLeft.x) / dx;
						if (!isJump && offset <= y + 5 && offset >= y - 5) {
							afterFlameEx = j;
						}
					} else if (mechanics[j].mechanicsId == 34 || mechanics[j].mechanicsId == 36 || mechanics[j].mechanicsId == 47) {	// 波(34)・エクスプロージョン(36)・アップドラフトの穴(47)
						offset = -100000f;
					} else {
						offset = mechanics[j].topLeft.y;
					}
					// Spikes hit from their top down 100 units.
					if (mechanics[j].mechanicsId == 6) {	// 回転ささくれ
						if (y <= offset && y >= offset - 100f) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 7) {	// 棒
						// Poles hit from 2 below the top to 160 above it.
						if (y + 2f > offset && y <= offset + 160f) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 8 || mechanics[j].mechanicsId == 60 || mechanics[j].mechanicsId == 72) {	// ボール
						// Balls: a band check, then a circle of radius width/2 + 20 around the
						// top-left y at mid-width, tested with y+50 as the body point. E.g. width
						// 100 and top 500 with x at mid-width hit for y from 410 to just under
						// 500, and at y = 450 for x within 70 of mid-width.
						float width = mechanics[j].topRight.x - mechanics[j].topLeft.x;
						if (y < offset && y + 40f >= offset - width * 0.5f) {
							float	dy = y + 50 - mechanics[j].topLeft.y;
							float	dx = x - mechanics[j].topLeft.x - width * 0.5f;
							float	r = width * 0.5f + 20;	// 半径
							if (dx * dx + dy * dy < r * r) {
								return mechanics[j];
							}
						}
					} else if (mechanics[j].mechanicsId == 14) {					// フワフワ雲（使ってない）
						// Id 14 clouds hit only the player and only while floating ([4] = 1),
						// using a circle of radius 0.45*width centred half a width below the top.
						if (!isRival && mechanics[j].parameters[4] == 1) {
							float width = mechanics[j].topRight.x - mechanics[j].topLeft.x;
							float	r = width * 0.45f;	// 半径
							float	dx = x - mechanics[j].topLeft.x - width * 0.5f;
							float	dy = y + 50 - (mechanics[j].topLeft.y - width * 0.5f);
							if (dx * dx + dy * dy <= r * r) {
								return mechanics[j];
							}
						}
					} else if (mechanics[j].mechanicsId == 32) {					// FOG のキューブ面
						if (y < offset + 30 && y + 100 > offset - 30) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 36) {					// エクスプロージョン
						if (y <= offset) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 46) {					// 水まわり下面
						if (y < offset + 80) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 47) {	// 上昇気流
						if (y <= offset) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 48) {	// 炎と岩戸
						if (y + 80 >= offset) {
							return mechanics[j];
						}
					} else if (mechanics[j].mechanicsId == 50) {	// エグゾースト
						// Exhaust hits for y from its top down half its width plus 140.
						float	h = mechanics[j].topRight.x - mechanics[j].topLeft.x;
						if ((y <= offset && y >= offset - h * 0.5f)
							|| (y <= offset && y + 140 >= offset - h * 0.5f)) {
							return mechanics[j];
						}
					} else if (! isJump && offset <= y + 5 && offset >= y - 5) {
						// Standing on cars 2, 3 or 19 starts them by setting [0] from 0 to 1; the
						// contact itself is not returned.
						if (mechanics[j].mechanicsId == 2 || mechanics[j].mechanicsId == 3 || mechanics[j].mechanicsId == 19) {	// 自動車
							if (mechanics[j].parameters[0] == 0) {
								mechanics[j].parameters[0] = 1;
							}
						}
					}
				}
				if (mechanics[j].isBeam) {
					curBeamMechaCount --;
				}
				if (curBeamMechaCount <= 0 && mechanics[j].skipOkay && mechanics[j].topLeft.x > x + 110f) {
					break;
				}
			}
			if (afterFlameEx >= 0) {
				return mechanics[afterFlameEx];
			}
		}
		return	null;
	}

	//########################################################################
	// これからの見通しをたててコインを調べる
	//########################################################################
	public Mechanics	IsCoin(float x, float y, float r)
	{
		// Returns the first coin-like record near (x, y). Id 198 counts as soon as its left edge
		// is within 50 right of x, with no height check; ids 100 to 299 count within 50 units of
		// their span in x and 100 units of their top in y. The scan stops at the first skipOkay
		// record starting more than r right of x.
		if (mechanics.Count > 0) {
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				int		idx = mechanics[i].mechanicsId - 100;
				if (idx == 98) {
					if (mechanics[i].topLeft.x <= x + 50f) {
						return mechanics[i];
					}
				} else if (idx >= 0 && idx < 200) {
					if (idx == 99) {
						idx = 4;
					} else if (idx >= 80) {
						idx = 3;
					} else if (idx >= 2) {
						idx = 2;
					}
					if (mechanics[i].topLeft.x <= x + 50f && mechanics[i].topRight.x >= x - 50f && y + 50f + 50f >= mechanics[i].topLeft.y && y - 50f - 50f <= mechanics[i].topLeft.y) {
						return mechanics[i];
					}
				}
				if (mechanics[i].skipOkay && mechanics[i].topLeft.x > x + r) {
					break;
				}
			}
		}
		return null;
	}

	//########################################################################
	// 近くの地形を調べ高さを返す
	//########################################################################
	private	float	GetHeightLayerZero(float x, float y)
	{
		// Shorthand for GetHeightLayer on course 0.
		return GetHeightLayer(0, x, y);
	}

	/// <summary>
	/// Set by IsWaterOrQuickSand and read through IsSwampHeight.
	/// </summary>
	float		mSwampHeight;

	//########################################################################
	// 近くの地形を調べ高さを返す
	//########################################################################
	public float	GetHeightLayer(int layer, float x, float y)
	{
		// Records the requested layer in useLayer, then takes the course's height at x by
		// interpolating the segment holding x; a vertical segment gives its first point. Layer 4
		// instead uses GetHeight, which overwrites useLayer. Mechanics below id 100 covering x
		// then raise the result to the highest surface no more than 25 above y; with nothing found
		// it stays -100000.
		useLayer = layer;
		float	offset = -100000f;
		float	offset2 = -100000f;
		float	dx, dy;

		// Only segments from the course pointer on are searched, and the first whose x range holds
		// x wins; a segment between gap points yields about -100000.
		if (layer == 0 && course1.Count >= 2) {
			for (int i = course1ptr; i < course1.Count - 1; i ++) {
				if (course1[i].x <= x && course1[i + 1].x >= x) {
					dx = course1[i + 1].x - course1[i].x;
					dy = course1[i + 1].y - course1[i].y;
					if (dx == 0) {
						offset = course1[i].y;
					} else {
						offset = course1[i].y + dy * (x - course1[i].x) / dx;
					}
					break;
				}
			}
		} else if (layer == 1 && course2.Count >= 2) {
			for (int i = course2ptr; i < course2.Count - 1; i ++) {
				if (course2[i].x <= x && course2[i + 1].x >= x) {
					dx = course2[i + 1].x - course2[i].x;
					dy = course2[i + 1].y - course2[i].y;
					if (dx == 0) {
						offset = course2[i].y;
					} else {
						offset = course2[i].y + dy * (x - course2[i].x) / dx;
					}
					break;
				}
			}
		} else if (layer == 2 && course3.Count >= 2) {
			for (int i = course3ptr; i < course3.Count - 1; i ++) {
				if (course3[i].x <= x && course3[i + 1].x >= x) {
					dx = course3[i + 1].x - course3[i].x;
					dy = course3[i + 1].y - course3[i].y;
					if (dx == 0) {
						offset = course3[i].y;
					} else {
						offset = course3[i].y + dy * (x - course3[i].x) / dx;
					}
					break;
				}
			}
		} else if (layer == 4) {
			offset = GetHeight(x, y);
		}

		// Mechanics are skipped entirely for y at or below -30000.
		if (mechanics.Count > 0  && y > -30000f) {
			int		curBeamMechaCount = mMainGame.beamMechaCount;
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if (mechanics[i].topLeft.x <= x && mechanics[i].topRight.x >= x && mechanics[i].mechanicsId < 100) {

					if (mechanics[i].mechanicsId == 1) {	// 橋
						offset2 = -100000f;
						for (int j = 0; j < mechanics[i].parameters[3]; j ++) {
							if (x >= mechanics[i].paraf[4+j*3] && x <= mechanics[i].paraf[7+j*3]) {
								if (j == mechanics[i].parameters[2] && mechanics[i].parameters[1] == 1) {
									if (x >= mechanics[i].paraf[7 + mechanics[i].parameters[3] * 3] - 50
										&& x <= mechanics[i].paraf[7 + mechanics[i].parameters[3] * 3] + 50) {
										offset2 = mechanics[i].paraf[8 + mechanics[i].parameters[3] * 3];
									}
								} else {
									dx = mechanics[i].paraf[7+j*3] - mechanics[i].paraf[4+j*3];
									dy = mechanics[i].paraf[8+j*3] - mechanics[i].paraf[5+j*3];
									if (dx < 1f) {
										offset2 = mechanics[i].paraf[5+j*3];
									} else {
										offset2 = mechanics[i].paraf[5+j*3] + dy * (x - mechanics[i].paraf[4+j*3]) / dx;
									}
								}
								break;
							}
						}
						if (offset2 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 4) {	// 風船
						offset2 = mechanics[i].topLeft.y;
						// A balloon widens the acceptance by one frame of its vertical speed [2]
						// plus 10.
						if (offset2 - mechanics[i].parameters[2] * sFixedTime - 10 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 5 || mechanics[i].mechanicsId == 35) {	// 波
						// Waves widen the acceptance by the difference between the wave's sine at
						// step [7] and step [7]-1 of its half period.
						float	th1 = mechanics[i].parameters[7] * Mathf.PI / mechanics[i].parameters[6];
						float	th2 = (mechanics[i].parameters[7] - 1) * Mathf.PI / mechanics[i].parameters[6];

						float	oy1 = Mathf.Sin(th1) * mechanics[i].parameters[5];
						float	oy2 = Mathf.Sin(th2) * mechanics[i].parameters[5];
						offset2 = mechanics[i].topLeft.y;

						if (offset2 - oy1 + oy2 - 10 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 8 || mechanics[i].mechanicsId == 60 || mechanics[i].mechanicsId == 72) {// 丸太
						dx = (mechanics[i].topRight.x - mechanics[i].topLeft.x) * 0.5f;
						float	px = x - mechanics[i].topLeft.x - dx;
						// offset is the top-left y plus the half-chord sqrt(r²-px²) at x, with r
						// half the width; when accepted, the ball drops one unit per call.
						offset2 = mechanics[i].topLeft.y + Mathf.Sqrt(dx * dx - px * px);
						if (offset2 <= y + 25 && offset2 > offset) {
							mechanics[i].topLeft.y --;
							mechanics[i].topRight.y --;
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 9 || mechanics[i].mechanicsId == 37 || mechanics[i].mechanicsId == 38 || mechanics[i].mechanicsId == 39) {	// 浮き輪・パラボラ・ロケット・水面
						// Floats offer no standing surface to this query.
						offset2 = -100000f;
					} else if (mechanics[i].mechanicsId == 12 || mechanics[i].mechanicsId == 17 || mechanics[i].mechanicsId == 30 || mechanics[i].mechanicsId == 71) {	// 動く・階段・左右にはける橋
						// Straight surfaces along the top edge; id 71's is lowered by 60.
						dx = mechanics[i].topRight.x - mechanics[i].topLeft.x;
						dy = mechanics[i].topRight.y - mechanics[i].topLeft.y;
						offset2 = mechanics[i].topLeft.y + dy * (x - mechanics[i].topLeft.x) / dx;
						if (mechanics[i].mechanicsId == 71) {
							offset2 -= 60;	//		SWAMP_MOVE_TOP_OFFSET
						}
						if (offset2 <= y + 25 && offset2 > offset) {
							offset = offset2;
						} else if (mechanics[i].mechanicsId == 12) {	// 動く床
							// A moving floor still travelling ([5] >= 0 and [7] > 0) also counts
							// when it lies within one frame of its travel, [4]*60*sFixedTime,
							// beyond the usual tolerance.
							if (mechanics[i].parameters[5] >= 0 && mechanics[i].parameters[7] > 0) {
								dy = mechanics[i].parameters[4] * 60 * sFixedTime;
								if (offset2 - dy <= y + 25 && offset2 > offset) {
									offset = offset2;
								}
							}
						}
					} else if (mechanics[i].mechanicsId == 13) {	// フワフワ雲
						// Cloud top on a circle of radius 0.45*width, which at the centre is
						// 0.05*width below the top-left y; outside the circle there is no surface.
						// An accepted cloud sinks one unit per call.
						dx = (mechanics[i].topRight.x - mechanics[i].topLeft.x);
						float	r = dx * 0.45f;	// 半径
						float	ox = x - mechanics[i].topLeft.x - dx * 0.5f;
						if (ox * ox <= r * r) {
							offset2 = mechanics[i].topLeft.y + Mathf.Sqrt(r * r - ox * ox) - dx * 0.5f;
							if (offset2 <= y + 25 && offset2 > offset) {
								mechanics[i].topLeft.y --;
								mechanics[i].topRight.y --;
								offset = offset2;
							}
						}
					} else if (mechanics[i].mechanicsId == 14) {	// 使ってない
						continue;
					} else if (mechanics[i].mechanicsId == 15 || mechanics[i].mechanicsId == 16) {	// 傾くやつ
						// Seesaw ends: the tilt [2] in tenths of a degree gives a lift of
						// [1]*sin([2]/10°), subtracted in the left end zone and added in the
						// right; the middle has no surface. E.g. [1] = 40 and [2] = 300 raise the
						// right end by 20 and lower the left by 20.
						float	angle = mechanics[i].parameters[1] * Mathf.Sin(mechanics[i].parameters[2] * .1f * Mathf.Deg2Rad);
						if (x <= mechanics[i].topLeft.x + mechanics[i].parameters[0]){
							offset2 = mechanics[i].topLeft.y - angle;
						} else if (x >= mechanics[i].topRight.x - mechanics[i].parameters[0]) {
							offset2 = mechanics[i].topLeft.y + angle;
						} else {
							offset2 = -100000f;
						}
						if (offset2 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 19) {	// 自動車
						// A car 19 is solid only while its counter [0] is at most [1].
						if (mechanics[i].parameters[0] <= mechanics[i].parameters[1]) {
							offset2 = mechanics[i].topLeft.y;
							if (offset2 <= y + 25 && offset2 > offset) {
								offset = offset2;
							}
						}
					} else if (mechanics[i].mechanicsId == 21 || mechanics[i].mechanicsId == 22) {	// 自動スイッチ
						continue;
					} else if (mechanics[i].mechanicsId == 50) {	// エグゾースト
						offset2 = mechanics[i].topLeft.y;
						if (offset2 - 10 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 32) {	// FOG のキューブ面
						// The emitter's surface sits 35 above its corner.
						offset2 = mechanics[i].topLeft.y + 35;
						if (offset2 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					} else if (mechanics[i].mechanicsId == 34 || mechanics[i].mechanicsId == 36 || mechanics[i].mechanicsId == 47) {	// 波(34)・エクスプロージョン(36)・アップドラフトの穴(47)
						offset2 = -100000f;
					} else {
						offset2 = mechanics[i].topLeft.y;
						// Spikes present a surface 98 below their top.
						if (mechanics[i].mechanicsId == 6) {	// 回転ささくれ
							offset2 -= 98;
						}
						if (offset2 <= y + 25 && offset2 > offset) {
							offset = offset2;
						}
					}
				}
				if (mechanics[i].isBeam) {
					curBeamMechaCount --;
				}
				if (curBeamMechaCount <= 0 && mechanics[i].skipOkay && mechanics[i].topLeft.x > x + 110f) {
					break;
				}
			}
		}

		// A small bump from dekoBoko is added for every 140 units of x when a surface was found
		// and x > 0.
		if (offset > -10000f && x > 0) {
			// E.g. x = 1000 gives index 7, value 3, adding 0.75.
			int		idx = (int)(x / 140f) % 16;
			offset += dekoBoko[idx] * 0.25f;
		}
		return	offset;
	}
	
	/// <summary>
	/// Sixteen bump heights, scaled by 0.25 where used, so the ground varies by at most ±0.75; the
	/// pattern repeats every 2240 units of x.
	/// </summary>
	int[]		dekoBoko = new int[]{
		0,-2, 2,
		0, -2, 2,
		0, 3, 0,
		-3, 0, 1,
		-1, 0, 2,
		-2};

	//########################################################################
	// 勾配を調べる
	//########################################################################
	public float	GetAngleLayer(int layer, float x, float y)
	{
		// Slope in degrees of the segment holding x on course 0, 1 or 2, searched from that
		// course's pointer; 0 when no segment holds x or for any other layer. The right end is
		// exclusive here, so a vertical segment never matches. E.g. (0, 0) to (100, 100) gives 45.
		float	angle = 0;
		if (layer == 0 && course1.Count >= 2) {
			for (int i = course1ptr; i < course1.Count - 1; i ++) {
				if (course1[i].x <= x && course1[i + 1].x > x) {
					angle = Mathf.Atan2(course1[i + 1].y - course1[i].y, course1[i + 1].x - course1[i].x) * Mathf.Rad2Deg;
					break;
				}
			}
		}
		if (layer == 1 && course2.Count >= 2) {
			for (int i = course2ptr; i < course2.Count - 1; i ++) {
				if (course2[i].x <= x && course2[i + 1].x > x) {
					angle = Mathf.Atan2(course2[i + 1].y - course2[i].y, course2[i + 1].x - course2[i].x) * Mathf.Rad2Deg;
					break;
				}
			}
		}
		if (layer == 2 && course3.Count >= 2) {
			for (int i = course3ptr; i < course3.Count - 1; i ++) {
				if (course3[i].x <= x && course3[i + 1].x > x) {
					angle = Mathf.Atan2(course3[i + 1].y - course3[i].y, course3[i + 1].x - course3[i].x) * Mathf.Rad2Deg;
					break;
				}
			}
		}
		return angle;
	}

	//########################################################################
	// エクセラカップの同じ順位の判定
	//########################################################################
	public float	GetSameLayerX(int layer, float x)
	{
		// Returns the x where the segment holding x ends on course 0, 1 or 2, or for layer 4 the
		// right edge of the first mechanic below id 100 covering x; -1 when none.
		if (layer == 0 && course1.Count >= 2) {
			for (int i = course1ptr; i < course1.Count - 1; i ++) {
				if (course1[i].x <= x && course1[i + 1].x > x) {
					return course1[i + 1].x;
				}
			}
		}
		if (layer == 1 && course2.Count >= 2) {
			for (int i = course2ptr; i < course2.Count - 1; i ++) {
				if (course2[i].x <= x && course2[i + 1].x > x) {
					return course2[i + 1].x;
				}
			}
		}
		if (layer == 2 && course3.Count >= 2) {
			for (int i = course3ptr; i < course3.Count - 1; i ++) {
				if (course3[i].x <= x && course3[i + 1].x > x) {
					return course3[i + 1].x;
				}
			}
		}
		if (layer == 4 && mechanics.Count > 0) {
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if (mechanics[i].topLeft.x <= x && mechanics[i].topRight.x > x && mechanics[i].mechanicsId < 100) {
					return mechanics[i].topRight.x;
				}
			}
		}
		return -1f;
	}

	/// <summary>
	/// Layer of the last GetDistance result (0-2 a course, 4 a mechanic, -1 nothing) or the layer
	/// last passed to GetHeightLayer, whichever ran last; the ball update reads it right after
	/// GetDistance.
	/// </summary>
	int		useLayer;
	/// <summary>
	/// Index of the mechanic GetDistance last picked; meaningful only while useLayer is 4.
	/// </summary>
	int		useMechaIndex;

	//########################################################################
	// GetHeight で使われたコースを取得
	//########################################################################
	public int	GetUseLayer()
	{
		// Reports the layer left by the last height query; AddStage's id 300 setup calls it right
		// after GetHeight.
		return useLayer;
	}

	//########################################################################
	// 一番近くの地形を調べ高さを返す
	//########################################################################
	public float	GetHeight(float x, float y)
	{
		// Surface height below (x, y); with nothing found it is y - 100000.
		return	y - GetDistance(x, y);
	}
	
	//########################################################################
	// 一番近くの地形を調べ距離を返す
	//########################################################################
	public float	GetDistance(float x, float y)
	{
		// Finds the closest surface over all three courses and the mechanics below id 100 and
		// returns y minus its height. Course surfaces must be at or below y, while mechanic
		// surfaces may be up to 25 above, giving a negative distance. A later candidate replaces
		// an earlier one only when strictly closer, so on a tie the one checked first keeps it.
		float	distance = 100000f;
		float	offset = -100000f;
		useLayer = -1;

		float	dx, dy;

		if (course1.Count >= 2) {
			for (int i = course1ptr; i < course1.Count - 1; i ++) {
				if (course1[i].x <= x && course1[i + 1].x >= x) {
					dx = course1[i + 1].x - course1[i].x;
					dy = course1[i + 1].y - course1[i].y;
					if (dx == 0) {
						offset = course1[i].y;
						// Vertical segments test both end heights.
						if (offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 0;
						}
						offset = course1[i + 1].y;
						if (offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 0;
						}
					} else {
						offset = course1[i].y + dy * (x - course1[i].x) / dx;
						if (offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 0;
						}
					}
				}
			}
		}
		if (course2.Count >= 2) {
			for (int i = course2ptr; i < course2.Count - 1; i ++) {
				if (course2[i].x <= x && course2[i + 1].x >= x) {
					dx = course2[i + 1].x - course2[i].x;
					dy = course2[i + 1].y - course2[i].y;
					if (dx == 0) {
						offset = course2[i].y;
						if (offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 1;
						}
						offset = course2[i + 1].y;
						// Heights below -90000 on course2 and course3 come from gap points and are
						// not taken here.
						if (offset > -90000f && offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 1;
						}
					} else {
						offset = course2[i].y + dy * (x - course2[i].x) / dx;
						if (offset > -90000f && offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 1;
						}
					}
				}
			}
		}
		if (course3.Count >= 2) {
			for (int i = course3ptr; i < course3.Count - 1; i ++) {
				if (course3[i].x <= x && course3[i + 1].x >= x) {
					dx = course3[i + 1].x - course3[i].x;
					dy = course3[i + 1].y - course3[i].y;
					if (dx == 0) {
						offset = course3[i].y;
						if (offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 2;
						}
						offset = course3[i + 1].y;
						if (offset > -90000f && offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 2;
						}
					} else {
						offset = course3[i].y + dy * (x - course3[i].x) / dx;
						if (offset > -90000f && offset <= y && y - offset < distance) {
							distance = y - offset;
							useLayer = 2;
						}
					}
				}
			}
		}

		if (mechanics.Count > 0) {
			int		curBeamMechaCount = mMainGame.beamMechaCount;
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if (mechanics[i].topLeft.x <= x && mechanics[i].topRight.x >= x && mechanics[i].mechanicsId < 100) {
					dx = mechanics[i].topRight.x - mechanics[i].topLeft.x;
					dy = mechanics[i].topRight.y - mechanics[i].topLeft.y;

					if (mechanics[i].mechanicsId == 1) {	// 橋
						offset = -10000f;
						for (int j = 0; j < mechanics[i].parameters[3]; j ++) {
							if (x >= mechanics[i].paraf[4+j*3] && x <= mechanics[i].paraf[7+j*3]) {
								if (j == mechanics[i].parameters[2] && mechanics[i].parameters[1] == 1) {
									if (x >= mechanics[i].paraf[7 + mechanics[i].parameters[3] * 3] - 50
										&& x <= mechanics[i].paraf[7 + mechanics[i].parameters[3] * 3] + 50) {
										offset = mechanics[i].paraf[8 + mechanics[i].parameters[3] * 3];
									}
								} else {
									dx = mechanics[i].paraf[7+j*3] - mechanics[i].paraf[4+j*3];
									dy = mechanics[i].paraf[8+j*3] - mechanics[i].paraf[5+j*3];
									if (dx < 1f) {
										offset = mechanics[i].paraf[5+j*3];
									} else {
										offset = mechanics[i].paraf[5+j*3] + dy * (x - mechanics[i].paraf[4+j*3]) / dx;
									}
								}
								break;
							}
						}
					} else if (mechanics[i].mechanicsId == 4) {	// 風船から乗っちゃう部分
						offset = mechanics[i].topLeft.y;
					} else if (mechanics[i].mechanicsId == 5 || mechanics[i].mechanicsId == 35) {	// 波(5・35)
						offset = mechanics[i].topLeft.y;

					} else if (mechanics[i].mechanicsId == 8 || mechanics[i].mechanicsId == 60 || mechanics[i].mechanicsId == 72) {// 丸太
						dx *= 0.5f;
						float	px = x - mechanics[i].topLeft.x - dx;
						offset = mechanics[i].topLeft.y + Mathf.Sqrt(dx * dx - px * px);
						// For balls the acceptance compares the top-left y, not the surface, with
						// y.
						if (mechanics[i].topLeft.y <= y && y - offset < distance) {
							useMechaIndex = i;
							useLayer = 4;
							distance = y - offset;
						}
					} else if (mechanics[i].mechanicsId == 9 || mechanics[i].mechanicsId == 37 || mechanics[i].mechanicsId == 38 || mechanics[i].mechanicsId == 39) {	// 浮き輪・パラボラ・ロケット・水面
						offset = -100000f;
					} else if (mechanics[i].mechanicsId == 12 || mechanics[i].mechanicsId == 17 || mechanics[i].mechanicsId == 30 || mechanics[i].mechanicsId == 71) {	// 動く・階段・左右にはける橋
						dx = mechanics[i].topRight.x - mechanics[i].topLeft.x;
						dy = mechanics[i].topRight.y - mechanics[i].topLeft.y;
						offset = mechanics[i].topLeft.y + dy * (x - mechanics[i].topLeft.x) / dx;
						if (mechanics[i].mechanicsId == 71) {
							offset -= 60;	//		SWAMP_MOVE_TOP_OFFSET
						}
						if (mechanics[i].mechanicsId == 12) {	// 動く床だけ特別な処理
							if (mechanics[i].parameters[5] >= 0 && mechanics[i].parameters[7] > 0) {
								dy = mechanics[i].parameters[4] * 60 * sFixedTime;
								// A moving floor is taken only while travelling, within one frame
								// of its travel of y+25.
								if (offset - dy <= y + 25f && y - offset < distance) {
									useMechaIndex = i;
									useLayer = 4;
									distance = y - offset;
								}
							}
						}
					} else if (mechanics[i].mechanicsId == 13) {	// フワフワ雲
						dx = (mechanics[i].topRight.x - mechanics[i].topLeft.x);
						float	r = dx * 0.45f;	// 半径
						float	ox = x - mechanics[i].topLeft.x - dx * 0.5f;
						if (ox * ox > r * r)
							offset = -100000f;
						else
							offset = mechanics[i].topLeft.y + Mathf.Sqrt(r * r - ox * ox) - dx * 0.5f;
					} else if (mechanics[i].mechanicsId == 14) {	// つかってない
						continue;
					} else if (mechanics[i].mechanicsId == 15 || mechanics[i].mechanicsId == 16) {	// 傾くやつ
						float	angle = mechanics[i].parameters[1] * Mathf.Sin(mechanics[i].parameters[2] * .1f * Mathf.Deg2Rad);
						if (x <= mechanics[i].topLeft.x + mechanics[i].parameters[0]){
							offset = mechanics[i].topLeft.y - angle;
						} else if (x >= mechanics[i].topRight.x - mechanics[i].parameters[0]) {
							offset = mechanics[i].topLeft.y + angle;
						} else {
							offset = -100000f;
						}
					} else if (mechanics[i].mechanicsId == 19) {	// 自動車
						if (mechanics[i].parameters[0] <= mechanics[i].parameters[1]) {
							offset = mechanics[i].topLeft.y;
						} else {
							continue;
						}
					} else if (mechanics[i].mechanicsId == 21 || mechanics[i].mechanicsId == 22) {	// 自動スイッチ
						continue;
					} else if (mechanics[i].mechanicsId == 50) {	// エグゾースト
						offset = mechanics[i].topLeft.y;
					} else if (mechanics[i].mechanicsId == 32) {	// FOG のキューブ面
						offset = mechanics[i].topLeft.y + 35;
					} else if (mechanics[i].mechanicsId == 34 || mechanics[i].mechanicsId == 36 || mechanics[i].mechanicsId == 47) {	// 波(34)・エクスプロージョン(36)・アップドラフトの穴(47)
						offset = -100000f;
					} else {
						offset = mechanics[i].topLeft.y;
						if (mechanics[i].mechanicsId == 6) {	// 回転ささくれ
							offset -= 98;
						}
					}
					// Any surface up to 25 above y that is closer than the best so far becomes the
					// result.
					if (offset <= y + 25f && y - offset < distance) {
						useMechaIndex = i;
						useLayer = 4;
						distance = y - offset;
					}
				}
				if (mechanics[i].isBeam) {
					curBeamMechaCount --;
				}
				if (curBeamMechaCount <= 0 && mechanics[i].skipOkay && mechanics[i].topLeft.x > x + 110f) {
					break;
				}
			}
			// A cloud that won sinks one unit, so standing on it lowers it a little on each call.
			if (useLayer == 4 && mechanics[useMechaIndex].mechanicsId == 13) {	// フワフワ雲
				mechanics[useMechaIndex].topLeft.y --;
				mechanics[useMechaIndex].topRight.y --;
			}
		}
		// The bump is subtracted from the distance, which raises the implied height by the same
		// amount.
		if (distance < 10000f && x > 0) {
			int		idx = (int)(x / 140f) % 16;
			distance -= dekoBoko[idx] * 0.25f;
		}
		return	distance;
	}
	
	//########################################################################
	// これ先に壁がないか調べて距離を返す
	//########################################################################
	public float	GetWall(float startX, float endX, float y, float oldY)
	{
		// 簡易判定
		float	ary = y + 50;
		// Looks between startX and endX, at probe height ary = y + 50, for the first wall and
		// returns its x, or endX + 100 when nothing blocks. On course1 only vertical rising steps
		// count, with their upper point at or above both oldY and ary; course2 and course3 are not
		// checked.
		if (course1.Count >= 2) {
			for (int i = course1ptr; i < course1.Count - 1; i ++) {
				if (course1[i].y < course1[i + 1].y) {	// 上り坂だけ
					if (course1[i + 1].y >= oldY && course1[i + 1].y >= ary) {
						if (course1[i].x >= startX && course1[i].x <= endX && course1[i].x == course1[i + 1].x) {
							print("WALL");
							return course1[i].x;
						}
					}
				}
			}
		}

		if (mechanics.Count > 0) {
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				// An intact stopper ([0] = 0) is a wall from its top down a height equal to its
				// width.
				if (mechanics[i].mechanicsId == 10) {	// ストッパー
					if (mechanics[i].parameters[0] == 0) {
						if (mechanics[i].topLeft.x >= startX && mechanics[i].topLeft.x <= endX && mechanics[i].topLeft.y - (mechanics[i].topRight.x - mechanics[i].topLeft.x) <= ary && mechanics[i].topLeft.y >= ary) {
							return mechanics[i].topLeft.x;
						}
					}
				} else if (mechanics[i].mechanicsId == 11) {	// まわる棒
					// A rod's left edge blocks when its top lies between 50 and 100 above y; a
					// vertically sliding rod that spans endX near body height gives the middle of
					// startX and endX instead.
					if (mechanics[i].topLeft.x >= startX && mechanics[i].topLeft.x <= endX && mechanics[i].topLeft.y - 100 <= y && mechanics[i].topLeft.y >= ary) {
						return mechanics[i].topLeft.x;
					}
					if (mechanics[i].parameters[5] != 0 && mechanics[i].topLeft.x <= endX && mechanics[i].topRight.x >= endX
						&& mechanics[i].topLeft.y - 150 <= y + 100 && mechanics[i].topLeft.y + 10 >= y) {
						return (startX + endX) * 0.5f;
					}
				} else if (mechanics[i].mechanicsId == 12) {	// 動く鉄床
					// Moving floor: while it is still travelling, its top is lowered by one frame
					// of travel before the test.
					float	ofsY = 0;
					if (mechanics[i].parameters[5] < 0 || mechanics[i].parameters[7] <= 0) {
						;
					} else {
						ofsY = mechanics[i].parameters[4] * 60 * sFixedTime;
					}
					if (mechanics[i].topLeft.x >= startX && mechanics[i].topLeft.x <= endX && mechanics[i].topLeft.y - ofsY >= ary) {
						return mechanics[i].topLeft.x;
					}
				} else if (mechanics[i].mechanicsId == 36) {	// エクスプロージョン
					if (mechanics[i].topLeft.x >= startX && mechanics[i].topLeft.x <= endX && mechanics[i].topLeft.y >= ary) {
						return mechanics[i].topLeft.x;
					}
				} else if ((mechanics[i].mechanicsId == 30 && mechanics[i].parameters[0] == 1) || mechanics[i].mechanicsId == 17) {	// 回転橋
					// Level variant-1 sliding bridges and level stairs block when their top is at
					// or above ary and their top minus [1] is at or below y.
					if (mechanics[i].topLeft.y == mechanics[i].topRight.y
						 && mechanics[i].topLeft.x >= startX && mechanics[i].topLeft.x <= endX
						 && mechanics[i].topLeft.y - mechanics[i].parameters[1] <= y && mechanics[i].topLeft.y >= ary) {
						return mechanics[i].topLeft.x;
					}
				} else if (mechanics[i].mechanicsId == 1004) {	// 沼
					// Ceiling pieces with a height step at their left edge ([0] not 0) block when
					// their top is at or below ary.
					if (mechanics[i].parameters[0] != 0 && mechanics[i].topLeft.x >= startX && mechanics[i].topLeft.x <= endX && mechanics[i].topLeft.y <= ary) {
						return mechanics[i].topLeft.x;
					}
				}
				// Unlike the other scans, this stop test is measured from endX.
				if (mechanics[i].skipOkay && mechanics[i].topLeft.x > endX + 110f) {
					break;
				}
			}
		}
		return	endX + 100f;
	}

	//########################################################################
	// これ先に天井がないか調べて距離を返す
	//########################################################################
	public float	GetCeiling(float x, float y)
	{
		// Returns the lowest underside above y among mechanics near x, starting from y + 1000 when
		// none is lower. Variant-1 sliding bridges and stairs use the paraf underside line, joined
		// to the top corners by slanted ends. Cars 2, 3 and 19, rods without vertical slide and
		// emitters use fixed depths below their top (80, 60, 50, 90 and 35), and ceiling pieces
		// their top edge.
		float	oldY = y + 1000f;
		
		if (mechanics.Count > 0) {
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if ((mechanics[i].mechanicsId == 30 && mechanics[i].parameters[0] == 1) || (mechanics[i].mechanicsId == 17 || mechanics[i].mechanicsId == 71)) {	// 回転橋と階段
					// Between the underside ends the line runs parallel to the top edge.
					if (x >= mechanics[i].paraf[0] && x <= mechanics[i].paraf[2]) {
						float	dx = mechanics[i].topRight.x - mechanics[i].topLeft.x;
						float	dy = mechanics[i].topRight.y - mechanics[i].topLeft.y;
						float	ofY = mechanics[i].paraf[1] + dy * (x - mechanics[i].paraf[0]) / dx;
						if (ofY > y && ofY < oldY) {
							oldY = ofY;
						}
					} else if (x >= mechanics[i].topLeft.x && x < mechanics[i].paraf[0]) {
						float	dx = mechanics[i].paraf[0] - mechanics[i].topLeft.x;
						float	dy = mechanics[i].paraf[1] - mechanics[i].topLeft.y;
						float	ofY = mechanics[i].topLeft.y + dy * (x - mechanics[i].topLeft.x) / dx;
						if (ofY > y && ofY < oldY) {
							oldY = ofY;
						}
					} else if (x >= mechanics[i].paraf[2] && x <= mechanics[i].topRight.x) {
						float	dx = mechanics[i].topRight.x - mechanics[i].paraf[2];
						float	dy = mechanics[i].topRight.y - mechanics[i].paraf[3];
						float	ofY = mechanics[i].paraf[3] + dy * (x - mechanics[i].paraf[2]) / dx;
						if (ofY > y && ofY < oldY) {
							oldY = ofY;
						}
					}
				} else if (mechanics[i].mechanicsId == 2) {
					if (x >= mechanics[i].topLeft.x && x <= mechanics[i].topRight.x && mechanics[i].topLeft.y - 80 > y && mechanics[i].topLeft.y - 80 < oldY) {
						oldY = mechanics[i].topLeft.y - 80;
					}
				} else if (mechanics[i].mechanicsId == 3) {
					if (x >= mechanics[i].topLeft.x && x <= mechanics[i].topRight.x && mechanics[i].topLeft.y - 60 > y && mechanics[i].topLeft.y - 60 < oldY) {
						oldY = mechanics[i].topLeft.y - 60;
					}
				} else if (mechanics[i].mechanicsId == 11 && mechanics[i].parameters[5] == 0) {
					if (x >= mechanics[i].topLeft.x && x <= mechanics[i].topRight.x && mechanics[i].topLeft.y - 90 > y && mechanics[i].topLeft.y - 90 < oldY) {
						oldY = mechanics[i].topLeft.y - 90;
					}
				} else if (mechanics[i].mechanicsId == 19) {
					if (x >= mechanics[i].topLeft.x && x <= mechanics[i].topRight.x && mechanics[i].topLeft.y - 50 > y && mechanics[i].topLeft.y - 50 < oldY) {
						oldY = mechanics[i].topLeft.y - 50;
					}
				} else if (mechanics[i].mechanicsId == 32) {
					if (x >= mechanics[i].topLeft.x && x <= mechanics[i].topRight.x && mechanics[i].topLeft.y - 35 > y && mechanics[i].topLeft.y - 35 < oldY) {
						oldY = mechanics[i].topLeft.y - 35;
					}
				} else if (mechanics[i].mechanicsId == 1004) {
					if (x >= mechanics[i].topLeft.x && x <= mechanics[i].topRight.x) {
						float	dx = mechanics[i].topRight.x - mechanics[i].topLeft.x;
						float	dy = mechanics[i].topRight.y - mechanics[i].topLeft.y;
						float	ofY = mechanics[i].topLeft.y + dy * (x - mechanics[i].topLeft.x) / dx;
						if (ofY > y && ofY < oldY) {
							oldY = ofY;
						}
					}
				}
				
				if (mechanics[i].skipOkay && mechanics[i].topLeft.x > x + 110f) {
					break;
				}
			}
		}
		return	oldY;
	}
	
	//########################################################################
	// これ先にブロックがないか調べる
	//########################################################################
	public Mechanics	IsBlock(float x, float y, float x2, float y2, float x3, float y3)
	{
		// Tests three probe points against intact stoppers (id 10). A stopper within 10 units of a
		// probe's x and within 20 of its span from the top down its width breaks ([0] = 1), plays
		// a crash sound and, outside rider mode, counts a rock crash. Several can break in one
		// call; the return value is null, so callers see a break only through the stoppers' state.
		if (mechanics.Count > 0) {

			int		curBeamMechaCount = mMainGame.beamMechaCount;
			for (int i = mechaPtr; i < mechanics.Count; i ++) {
				if (mechanics[i].mechanicsId == 10) {	// ストッパー
					if (mechanics[i].parameters[0] == 0) {
						float	l = mechanics[i].topRight.x - mechanics[i].topLeft.x;
						if (mechanics[i].topLeft.x <= x + 10f && mechanics[i].topRight.x >= x - 10f
						 && mechanics[i].topLeft.y - l <= y + 20f && mechanics[i].topLeft.y >= y - 20f) {
							mechanics[i].parameters[0] = 1;
							AudioManager.SeOut(SeDataIndex.SE_BLOCK_CRASH);
							if (! MainGame.IsRider)
								mMainGame.PlayingData.NumberOfRockCrash ++;
						} else if (mechanics[i].topLeft.x <= x2 + 10f && mechanics[i].topRight.x >= x2 - 10f
						 && mechanics[i].topLeft.y - l <= y2 + 20f && mechanics[i].topLeft.y >= y2 - 20f) {
							mechanics[i].parameters[0] = 1;
							AudioManager.SeOut(SeDataIndex.SE_BLOCK_CRASH);
							if (! MainGame.IsRider)
								mMainGame.PlayingData.NumberOfRockCrash ++;
						} else if (mechanics[i].topLeft.x <= x3 + 10f && mechanics[i].topRight.x >= x3 - 10f
						 && mechanics[i].topLeft.y - l <= y3 + 20f && mechanics[i].topLeft.y >= y3 - 20f) {
							mechanics[i].parameters[0] = 1;
							AudioManager.SeOut(SeDataIndex.SE_BLOCK_CRASH);
							if (! MainGame.IsRider)
								mMainGame.PlayingData.NumberOfRockCrash ++;
						}
					}
				}
				if (mechanics[i].isBeam) {
					curBeamMechaCount --;
				}
				if (curBeamMechaCount <= 0 && mechanics[i].skipOkay && mechanics[i].topLeft.x > x + 110f) {
					break;
				}
			}
		}
		return	null;
	}
	
	/// <summary>
	/// Surface height of mechanic idx at x for cars riding it: seesaws use their tilted end zones
	/// and give -100000 in the middle, other types the line through their top corners.
	/// </summary>
	float	GetHeightMecha(int idx, float x)
	{
		if (mechanics[idx].mechanicsId == 15 || mechanics[idx].mechanicsId == 16) {
			float	angle = mechanics[idx].parameters[1] * Mathf.Sin(mechanics[idx].parameters[2] * .1f * Mathf.Deg2Rad);
			if (x <= mechanics[idx].topLeft.x + mechanics[idx].parameters[0]){
				return mechanics[idx].topLeft.y - angle;
			} else if (x >= mechanics[idx].topRight.x - mechanics[idx].parameters[0]) {
				return mechanics[idx].topLeft.y + angle;
			} else {
				return -100000f;
			}
		}
		float	dx = mechanics[idx].topRight.x - mechanics[idx].topLeft.x;
		float	dy = mechanics[idx].topRight.y - mechanics[idx].topLeft.y;
		return mechanics[idx].topLeft.y + dy * (x - mechanics[idx].topLeft.x) / dx;
	}
	
	const int HANAMIZU_DEPTH = 60;

	/// <summary>
	/// Advances the clock by one frame and steps each mechanic from mechaPtr on, each type keeping
	/// its state in its parameters and paraf arrays. isFever lets coins 100/101 animate even while
	/// held.
	/// </summary>
	public void updateFrame(float startX, float endX, float vehicleX, bool isFever) {

		mechaMoveTiming += sFixedTime * 60f;

		if (mechanics.Count > 0) {

			for( int i = mechaPtr; i < mechanics.Count; i ++) {

				if( mechanics[i].topLeft.x > endX && mechanics[i].topRight.x < startX ) {
					if (mechanics[i].skipOkay)
						break;
					continue;
				}

				// A car carried by another mechanic snaps its top to 100 above that mechanic's
				// surface under its centre whenever the gap leaves the 97 to 103 band.
				if (mechanics[i].isFall) {
					if (mechanics[i].onMechaIndex >= 0) {
						float	height = GetHeightMecha(mechanics[i].onMechaIndex, (mechanics[i].topLeft.x + mechanics[i].topRight.x) * 0.5f);
						switch (mechanics[i].mechanicsId) {
							case 0:
							if (height >= mechanics[i].topLeft.y - 97f || height <= mechanics[i].topLeft.y - 103f) {
								mechanics[i].topLeft.y = mechanics[i].topRight.y = height + 100;
							}
							break;

							default:
							break;
						}
					} else {

					}
				} // エクスプロージョンはここでいじるな

				switch (mechanics[i].mechanicsId) {
				case 1:
					// Broken bridge ([1] = 1): the middle segment's midpoint drops by paraf[3],
					// which grows by 4 each frame (12, 16, 20, ...), and its stored angle gains 1.
					// Segments left of the middle turn toward -90° and those right of it toward
					// +90°, the turn step starting at 3.5 and shrinking by 0.85 per segment.
					// Joints are rebuilt from each end toward the middle with segments 102 long.
					if (mechanics[i].parameters[1] == 1) {
						int		n = mechanics[i].parameters[3];
						mechanics[i].paraf[3] += 4f;
						mechanics[i].paraf[8+n*3] -= mechanics[i].paraf[3];
						mechanics[i].paraf[9+n*3] ++;

						float	mx = mechanics[i].paraf[4];
						float	my = mechanics[i].paraf[5];
						float	speed = 3.5f;
						for (int j = 0; j < mechanics[i].parameters[2]; j ++) {
							if (mechanics[i].paraf[6+j*3] > -90f) {
								mechanics[i].paraf[6+j*3] -= speed;
								speed *= 0.85f;
								if (speed < 0)
									speed = 0;
								if (mechanics[i].paraf[6+j*3] < -90f)
									mechanics[i].paraf[6+j*3] = -90f;
								
							}
							mx += 102f * Mathf.Cos(mechanics[i].paraf[6+j*3] * Mathf.Deg2Rad);
							my += 102f * Mathf.Sin(mechanics[i].paraf[6+j*3] * Mathf.Deg2Rad);
							mechanics[i].paraf[7+j*3] = mx;
							mechanics[i].paraf[8+j*3] = my;
						}

						mx = mechanics[i].paraf[4+n*3];
						my = mechanics[i].paraf[5+n*3];
						speed = 3.5f;
						for (int j = n - 1; j > mechanics[i].parameters[2]; j --) {
							if (mechanics[i].paraf[6+j*3] < 90f) {
								mechanics[i].paraf[6+j*3] += speed;
								speed *= 0.85f;
								if (speed < 0)
									speed = 0;
								if (mechanics[i].paraf[6+j*3] > 90f)
									mechanics[i].paraf[6+j*3] = 90f;
							}
							mx -= 102f * Mathf.Cos(mechanics[i].paraf[6+j*3] * Mathf.Deg2Rad);
							my -= 102f * Mathf.Sin(mechanics[i].paraf[6+j*3] * Mathf.Deg2Rad);
							mechanics[i].paraf[4+j*3] = mx;
							mechanics[i].paraf[5+j*3] = my;
						}
					}
					break;

				case 2:
				case 3:		// 車
					// Started cars shake for 15 frames, shifting x by (count & 3)*8 - 12, that is
					// -4, 4, 12, -12 repeating, with a sound on counts 1, 6 and 11. From count 16
					// they fall at (count - 15)*60 units per second, 1, 2, 3 units per frame at
					// the default step.
					if (mechanics[i].parameters[0] > 0) {
						int		p = mechanics[i].parameters[0];
						if (p <= 15) {
							if ((p %5) == 1) {
								AudioManager.SeOut(SeDataIndex.SE_BRIDGE);
							}
							p = (p & 3) * 8 - 12;
							mechanics[i].topLeft.x += p;
							mechanics[i].topRight.x += p;
						} else {
							p = (p - 15) * 60;
							mechanics[i].topLeft.y -= p * sFixedTime;
							mechanics[i].topRight.y -= p * sFixedTime;
				}
						mechanics[i].parameters[0] ++;
				}
					break;

				case 4:		// 雲の橋
					// Drifts while [0] is 0 (not held), keeping the top edge level.
					if (mechanics[i].parameters[0] == 0) {
						mechanics[i].topLeft.x += mechanics[i].parameters[1] * sFixedTime;
						mechanics[i].topRight.x += mechanics[i].parameters[1] * sFixedTime;
						mechanics[i].topLeft.y += mechanics[i].parameters[2] * sFixedTime;
						mechanics[i].topRight.y = mechanics[i].topLeft.y;
					}
					break;

				case 5:		// 波
				case 34:	// 津波（オフ）
				case 35:	// 津波（オン）
{
					// Corners follow an ellipse around their base with th = clock*PI/[6], so a
					// full cycle takes 2*[6] frames. E.g. [6] = 60 with swings 0 and 40 moves the
					// wave up to 40 above and below its base every 120 frames.
					float	th = mechaMoveTiming * Mathf.PI / mechanics[i].parameters[6];

					float	ofsX = Mathf.Cos(th) * mechanics[i].parameters[4];
					float	ofsY = Mathf.Sin(th) * mechanics[i].parameters[5];
					mechanics[i].topLeft.x = mechanics[i].parameters[0] + ofsX;
					mechanics[i].topLeft.y = mechanics[i].parameters[1] + ofsY;
					mechanics[i].topRight.x = mechanics[i].parameters[2] + ofsX;
					mechanics[i].topRight.y = mechanics[i].parameters[3] + ofsY;
}
					break;

				case 6:			// 回転ささくれ
					// Spike frame within a 39-step cycle of the clock.
					mechanics[i].parameters[0] = ((int)mechaMoveTiming) % 39;
					break;

				case 8:
				case 60:	// ボール
				case 72:	// アクションゲーム地方のボール

					// Balls move only once started ([0] > 0); the speed paraf[0] grows by [2] per
					// second, py is the top-left y minus half the diameter, and GetDistance probes
					// 25 above py. States 2 and up are a launch: state 2 sets an upward 2500 per
					// second and becomes 3, then gravity of 7347 per second squared applies and
					// the ball is pushed 1000 per second forward.
					if (mechanics[i].parameters[0] <= 0)
						break;

					mechanics[i].paraf[0] += mechanics[i].parameters[2] * sFixedTime;
					float	dx = mechanics[i].paraf[0] * sFixedTime;
					float	px = (mechanics[i].topLeft.x + mechanics[i].topRight.x) * 0.5f;
					float	py = mechanics[i].topLeft.y - mechanics[i].parameters[3] * 0.5f;
					float	height = GetDistance(px, py + 25);
					if (mechanics[i].parameters[0] >= 2) {
						if (mechanics[i].parameters[0] == 2) {
							mechanics[i].paraf[1] = -2500f;
							mechanics[i].parameters[0] = 3;
						}
						mechanics[i].topLeft.y -= mechanics[i].paraf[1] * sFixedTime;
						mechanics[i].paraf[1] += 7347f * sFixedTime;

						// 落っこちてるときの推進力
						dx = 1000f * sFixedTime;
					} else if (height >= 0 && height <= 30 + mechanics[i].paraf[1] * sFixedTime) {
						// On the ground (within 30 plus one frame of fall): snap to the surface
						// and stop falling, then move along the slope of the layer GetDistance
						// just stored in useLayer. The step is scaled by the cosine of the slope,
						// and the ball is lifted when the surface ahead is higher.
						mechanics[i].topLeft.y = py + 25 - height + mechanics[i].parameters[3] * 0.5f;
						py = mechanics[i].topLeft.y - mechanics[i].parameters[3] * 0.5f;
						mechanics[i].paraf[1] = 0;
						float	th = GetAngleLayer(useLayer, px, py) * Mathf.Deg2Rad;
						dx *= Mathf.Cos(th);
						px += dx + mechanics[i].parameters[3] * Mathf.Sin(th) * 0.5f;
						height = GetHeightLayer(useLayer, px, py) - mechanics[i].parameters[3] * 0.5f + mechanics[i].parameters[3] * 0.5f * Mathf.Cos(th);
						if (height > py) {
							mechanics[i].topLeft.y = height + mechanics[i].parameters[3] * 0.5f;
						}
					} else {
						mechanics[i].topLeft.y -= mechanics[i].paraf[1] * sFixedTime;
						mechanics[i].paraf[1] += 7347f * sFixedTime;
					}

					mechanics[i].topLeft.x += dx;
					mechanics[i].topRight.x += dx;
					mechanics[i].topRight.y = mechanics[i].topLeft.y;
					// Rolling turns the ball by dx*360/(PI*diameter) degrees, e.g. 10 units on a
					// 100-wide ball is about 11.46 degrees.
					mechanics[i].angle -= dx * 360 / (Mathf.PI * mechanics[i].parameters[3]);
					break;

				case 9:		// 浮き輪のある魚の移動
				case 39:	// 浮き輪のある水
					// Floats move sideways once started; state 1 bobs around the rest height by
					// paraf[2] per frame, wrapping the angle at 2π, and any higher state falls
					// with gravity 7347 per second squared.
					if (mechanics[i].parameters[0] <= 0)
						break;
					mechanics[i].topLeft.x += mechanics[i].parameters[2] * sFixedTime;
					mechanics[i].topRight.x += mechanics[i].parameters[2] * sFixedTime;
					if (mechanics[i].parameters[0] == 1) {
						mechanics[i].paraf[0] += mechanics[i].paraf[2];
						if (mechanics[i].paraf[0] > Mathf.PI * 2)
							mechanics[i].paraf[0] -= Mathf.PI * 2;
						if (mechanics[i].mechanicsId == 9) {
							mechanics[i].parameters[4] += 1;
						} else if (mechanics[i].mechanicsId == 39) {
							mechanics[i].parameters[4] += 1;
						}
						mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1] + Mathf.Sin(mechanics[i].paraf[0]) * mechanics[i].parameters[3];
					} else {
						mechanics[i].paraf[1] -= 7347f * sFixedTime;
						mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].topLeft.y + mechanics[i].paraf[1] * sFixedTime;
					}
					break;

				case 37:		// パラボラ
				case 38:		// ビーム
					if (mechanics[i].parameters[0] <= 0)
						break;
					mechanics[i].topLeft.x += mechanics[i].parameters[2] * sFixedTime;
					mechanics[i].topRight.x += mechanics[i].parameters[2] * sFixedTime;
					if (mechanics[i].parameters[0] == 1) {
						mechanics[i].parameters[4] ++;
						mechanics[i].parameters[6] ++;
						// When the counter [6] reaches [3] the float splashes and launches at
						// paraf[2]; afterwards it follows a projectile path with gravity 3000, its
						// tilt paraf[0] taken from its velocity, until it sinks back to the rest
						// height and [6] restarts at 0. E.g. a launch of 1341.6 stays up about
						// 0.89 s, roughly 54 frames.
						if (mechanics[i].parameters[6] == mechanics[i].parameters[3]) {
							AudioManager.SeOut(SeDataIndex.SE_SPLASH);
							mechanics[i].paraf[1] = mechanics[i].paraf[2];
						} else if (mechanics[i].parameters[6] > mechanics[i].parameters[3]) {
							mechanics[i].topLeft.y += (mechanics[i].paraf[1] - 0.5f * FISH_B_GRAVITY * sFixedTime) * sFixedTime;
							mechanics[i].topRight.y = mechanics[i].topLeft.y;
							mechanics[i].paraf[1] -= FISH_B_GRAVITY * sFixedTime;
							mechanics[i].paraf[0] = Mathf.Atan2(-mechanics[i].paraf[1], -mechanics[i].parameters[2] * 2) * Mathf.Rad2Deg;
							if (mechanics[i].topLeft.y <= mechanics[i].parameters[1]) {
								mechanics[i].parameters[6] = 0;
								mechanics[i].paraf[0] = 0;
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1];
							}
						} else {
						}
					} else {
						mechanics[i].paraf[1] -= 7347f * sFixedTime;
						mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].topLeft.y + mechanics[i].paraf[1] * sFixedTime;
					}
					break;

				case 10:
					// A broken stopper counts frames since breaking.
					if (mechanics[i].parameters[0] > 0) {
						mechanics[i].parameters[0] ++;
					}
					break;

				case 11:		// 回転棒
					if (mechanics[i].parameters[6] == 0) {
						// 64-frame cycle from [7]: frames 0-15 slide out linearly to the full
						// offset, 16-20 hold, and 21-63 slide back over 42 frames. With [4] = 160,
						// frame 7 gives 160*8/16 = 80 and frame 42 gives 160*21/42 = 80, using
						// integer division.
						int		flame = (int)(mechaMoveTiming - mechanics[i].parameters[7]) & 0x3F;
						float	ofsX, ofsY;
						if (flame < 16) {
							ofsX = mechanics[i].parameters[4] * (flame + 1) / 16;
							ofsY = mechanics[i].parameters[5] * (flame + 1) / 16;
							mechanics[i].topLeft.x = mechanics[i].parameters[0] + ofsX;
							mechanics[i].topLeft.y = mechanics[i].parameters[1] + ofsY;
							mechanics[i].topRight.x = mechanics[i].parameters[2] + ofsX;
							mechanics[i].topRight.y = mechanics[i].parameters[3] + ofsY;
						} else if (flame > 20) {
							ofsX = mechanics[i].parameters[4] * (0x3f - flame) / 42;
							ofsY = mechanics[i].parameters[5] * (0x3f - flame) / 42;
							mechanics[i].topLeft.x = mechanics[i].parameters[0] + ofsX;
							mechanics[i].topLeft.y = mechanics[i].parameters[1] + ofsY;
							mechanics[i].topRight.x = mechanics[i].parameters[2] + ofsX;
							mechanics[i].topRight.y = mechanics[i].parameters[3] + ofsY;
						}
						if (flame == 0) {
							if (mechanics[i].parameters[4] != 0 || mechanics[i].parameters[5] != 0)
								AudioManager.SeOut(SeDataIndex.SE_INTERPOSE_BLOCK);
						}
					}
					break;

				case 12:	// 移動床
					// While running ([6] = 0) the counter [7] rises; once above 0 the offset is
					// [7]*[4] toward the signed distance [5], clamped there. Reaching it, or
					// having [5] = 0, sets [6] = 1 and stops the floor; e.g. [4] = 7 and [5] = 70
					// arrive on count 10.
					if (mechanics[i].parameters[6] == 0) {
						mechanics[i].parameters[7] ++;
					if (mechanics[i].parameters[7] <= 0)
						break;
					int		cnt = 1;
					if (mechanics[i].parameters[5] != 0) {
							float	ofsY;
							if (mechanics[i].parameters[5] < 0) {
								ofsY = mechanics[i].parameters[7] * -mechanics[i].parameters[4];
								if (ofsY <= mechanics[i].parameters[5]) {
									ofsY = mechanics[i].parameters[5];
									cnt ++;
								}
							} else {
								ofsY = mechanics[i].parameters[7] * mechanics[i].parameters[4];
								if (ofsY >= mechanics[i].parameters[5]) {
									ofsY = mechanics[i].parameters[5];
									cnt ++;
								}
						}
						mechanics[i].topLeft.y = mechanics[i].parameters[1] + ofsY;
						mechanics[i].topRight.y = mechanics[i].parameters[3] + ofsY;
					} else {
							cnt ++;
					}
					if (cnt == 2)
						mechanics[i].parameters[6] = 1;
					}
					break;

				case 13:
				case 14:
					// Floating (state 1): after the delay in [8], the phases advance, x moves by
					// the sway difference [7]*(sin new - sin old) plus [5]/10, and y rises by
					// ([6]*0.6*cos + [6]) per second plus 2 units.
					if (mechanics[i].parameters[4] == 1) {
						if (mechanics[i].parameters[8] >= 0) {
							float	a1 = mechanics[i].parameters[0] * Mathf.Deg2Rad;
							mechanics[i].parameters[0] += mechanics[i].parameters[2];
							mechanics[i].parameters[1] += mechanics[i].parameters[3];
							float	offX1 = -mechanics[i].parameters[7] * Mathf.Sin(a1) + mechanics[i].parameters[5] * 0.1f;
							a1 = mechanics[i].parameters[0] * Mathf.Deg2Rad;
							offX1 += mechanics[i].parameters[7] * Mathf.Sin(a1);
							mechanics[i].topLeft.x += offX1;
							mechanics[i].topRight.x += offX1;
							a1 = mechanics[i].parameters[1] * Mathf.Deg2Rad;

							float	offY = mechanics[i].parameters[6] * Mathf.Cos(a1) * 0.6f + mechanics[i].parameters[6];
							offY *= sFixedTime;
							mechanics[i].topLeft.y += offY + 2;
							mechanics[i].topRight.y += offY + 2;
						} else {
							mechanics[i].parameters[8] ++;
						}
					} else if (mechanics[i].parameters[4] > 10) {
						mechanics[i].topLeft.y = -100000f;
						mechanics[i].topRight.y = -100000f;
					} else if (mechanics[i].parameters[4] > 1) {
						mechanics[i].topLeft.y -= mechanics[i].parameters[4] - 1;
						mechanics[i].topRight.y -= mechanics[i].parameters[4] - 1;
						mechanics[i].parameters[4] ++;
					}
					break;

				case 15:
				case 16:
					if (mechanics[i].parameters[4] == 1) {
						float	angle = mechanics[i].parameters[1] * Mathf.Sin(mechanics[i].parameters[2] * .1f * Mathf.Deg2Rad);
						int		countL = mMainGame.CountChari(mechanics[i].topLeft.x, mechanics[i].topLeft.x + mechanics[i].parameters[0], mechanics[i].topLeft.y - angle);
						int		countR = mMainGame.CountChari(mechanics[i].topRight.x - mechanics[i].parameters[0], mechanics[i].topRight.x, mechanics[i].topLeft.y + angle);
						// Riders are counted on each end zone. An imbalance shifts the tilt by 10
						// per rider of difference each frame, clamped to ±900, resets the return
						// step to 2 and plays a sound. When balanced, type 15 steps back toward
						// level by [3], which drops by 1 each time it crosses level, so the swings
						// shrink until [3] is 0; type 16 stays tilted.
						if (countL == countR) {
							if (mechanics[i].mechanicsId == 15) {
								if (mechanics[i].parameters[2] > 0) {
									mechanics[i].parameters[2] -= mechanics[i].parameters[3];
									if (mechanics[i].parameters[2] < 0)
										mechanics[i].parameters[3] --;
								} else if (mechanics[i].parameters[2] < 0) {
									mechanics[i].parameters[2] += mechanics[i].parameters[3];
									if (mechanics[i].parameters[2] > 0)
										mechanics[i].parameters[3] --;
								}
							}
						} else {
							mechanics[i].parameters[2] += (countL - countR) * 10;
							if (mechanics[i].parameters[2] >= 900)
								mechanics[i].parameters[2] = 900;
							else if (mechanics[i].parameters[2] <= -900)
								mechanics[i].parameters[2] = -900;
							mechanics[i].parameters[3] = 2;
							AudioManager.SeOut(SeDataIndex.SE_BALANCE);
						}
					}
					break;

				case 19:
					// Once started, the counter runs up to [1] + 12; the queries treat the car as
					// solid only while [0] <= [1].
					if (mechanics[i].parameters[0] > 0 && mechanics[i].parameters[0] <= mechanics[i].parameters[1] + 11) {
						mechanics[i].parameters[0] ++;
				}
					break;

				case 32:
				case 132:		// FOG の床
					// While on ([8] > 0), each frame the interval counter rises and each active
					// beam moves by [1] while its length shrinks by [1], capped at [2]. A beam
					// whose right end passes 100 left of startX is freed. Every [0] frames one
					// free beam starts 144 left of the emitter, 36 long.
					if (mechanics[i].parameters[8] > 0) {
						mechanics[i].parameters[3] ++;
						for (int j = 0; j < 4; j ++) {
							if (mechanics[i].parameters[4 + j] != 0) {
								mechanics[i].paraf[j * 3] += mechanics[i].parameters[1];
								mechanics[i].paraf[j * 3 + 2] -= mechanics[i].parameters[1];
								if (mechanics[i].paraf[j * 3 + 2] > mechanics[i].parameters[2])
									mechanics[i].paraf[j * 3 + 2] = mechanics[i].parameters[2];
								if (mechanics[i].paraf[j * 3] + mechanics[i].paraf[j * 3 + 2] < startX - 100)
									mechanics[i].parameters[4 + j] = 0;
							}
						}
						
						if (mechanics[i].parameters[3] >= mechanics[i].parameters[0]) {
							mechanics[i].parameters[3] = 0;
							for (int j = 0; j < 4; j ++) {
								if (mechanics[i].parameters[4 + j] == 0) {
									AudioManager.SeOut(SeDataIndex.SE_LASER);
									mechanics[i].parameters[4 + j] = 1;
									mechanics[i].paraf[j * 3] = mechanics[i].topLeft.x - 144;
									mechanics[i].paraf[j * 3 + 1] = mechanics[i].topLeft.y;
									mechanics[i].paraf[j * 3 + 2] = 36;
									break;
								}
							}
						}
					}
					break;

				case 36:
					// Phases while on: 1 waits [2] frames, 2 rises over [4] frames to [3] above
					// the base, 3 stays up [5] frames, 4 lowers over [6] frames, and 5 waits [4]
					// frames and returns to 2 with a sound. paraf[0] counts frames in the phase
					// and keeps the overshoot when a phase ends; a zero height [3] pins it at 0.
					// [8] mirrors it as an int and [9] counts all frames.
					if (mechanics[i].parameters[0] > 0) {
						mechanics[i].paraf[0] += 60 * sFixedTime;
						mechanics[i].parameters[8] = (int)mechanics[i].paraf[0];
						mechanics[i].parameters[9] ++;
						if (mechanics[i].parameters[3] == 0) {
							mechanics[i].paraf[0] = 0;
						} else if (mechanics[i].parameters[0] == 1) {
							if (mechanics[i].parameters[8] >= mechanics[i].parameters[2]) {
								mechanics[i].parameters[0] ++;
								mechanics[i].paraf[0] -= mechanics[i].parameters[2];
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1] + mechanics[i].parameters[3] * mechanics[i].paraf[0] / mechanics[i].parameters[4];
							}
						} else if (mechanics[i].parameters[0] == 2) {
							if (mechanics[i].parameters[8] >= mechanics[i].parameters[4]) {
								mechanics[i].parameters[0] ++;
								mechanics[i].paraf[0] -= mechanics[i].parameters[4];
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1] + mechanics[i].parameters[3];
							} else {
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1] + mechanics[i].parameters[3] * mechanics[i].paraf[0] / mechanics[i].parameters[4];
							}
						} else if (mechanics[i].parameters[0] == 3) {
							if (mechanics[i].parameters[8] >= mechanics[i].parameters[5]) {
								mechanics[i].parameters[0] ++;
								mechanics[i].paraf[0] -= mechanics[i].parameters[5];
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1] + mechanics[i].parameters[3] * (mechanics[i].parameters[6] - mechanics[i].paraf[0]) / mechanics[i].parameters[6];
							}
						} else if (mechanics[i].parameters[0] == 4) {
							if (mechanics[i].parameters[8] >= mechanics[i].parameters[6]) {
								mechanics[i].parameters[0] ++;
								mechanics[i].paraf[0] -= mechanics[i].parameters[6];
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1];
							} else {
								mechanics[i].topLeft.y = mechanics[i].topRight.y = mechanics[i].parameters[1] + mechanics[i].parameters[3] * (mechanics[i].parameters[6] - mechanics[i].paraf[0]) / mechanics[i].parameters[6];
							}
						} else if (mechanics[i].parameters[0] == 5) {
							if (mechanics[i].parameters[8] >= mechanics[i].parameters[4]) {
								if (mechanics[i].parameters[3] != 0)
									AudioManager.SeOut(SeDataIndex.SE_BLAZE);
								mechanics[i].parameters[0] = 2;
								mechanics[i].paraf[0] -= mechanics[i].parameters[4];
							}
						}
					}
					break;

				case 70:
					break;


				case 100:
				case 101:

				// Coins animate in a 24-frame cycle unless held ([1] not 0); during fever they
				// animate even when held.
				if( isFever || mechanics[i].parameters[1] == 0)
						mechanics[i].parameters[0] = (mechanics[i].parameters[0] + 1) % 24;
					break;
				case 102:
				case 103:
				case 104:
				case 105:
				case 106:
				case 107:
						// Ids 102-107 run a 48-frame cycle and the secret box a 32-frame one,
						// whether held or not.
						mechanics[i].parameters[0] = (mechanics[i].parameters[0] + 1) % 48;
					break;
				case 180:
						mechanics[i].parameters[0] = (mechanics[i].parameters[0] + 1) % 32;
					break;

				case 251:	// コンボ箱
					{
						// Combo boxes walk a table of (value, duration) pairs: [1] counts frames
						// and, once past the duration, the next pair's value goes to [0]. Each
						// pair thus lasts duration + 1 frames, e.g. 252 shows 1, 2, 3, 2 for 7
						// frames each.
						int[]	timing = new int[]{0, 12, 1, 6, 2, 6, 3, 6, 2, 6, 1, 6};
						int	t = mechanics[i].parameters[0];
						int	c = mechanics[i].parameters[1] + 1;
						int	n = mechanics[i].parameters[2];
						if (c > timing[n * 2 + 1]) {
							c = 0;
							n = (n + 1) % (timing.Length / 2);
							t = timing[n * 2];
						}
						mechanics[i].parameters[0] = t;
						mechanics[i].parameters[1] = c;
						mechanics[i].parameters[2] = n;
					}
					break;

				case 252:	// コンボ箱
					{
						int[]	timing = new int[]{1, 6, 2, 6, 3, 6, 2, 6};
						int	t = mechanics[i].parameters[0];
						int	c = mechanics[i].parameters[1] + 1;
						int	n = mechanics[i].parameters[2];
						if (c > timing[n * 2 + 1]) {
							c = 0;
							n = (n + 1) % (timing.Length / 2);
							t = timing[n * 2];
						}
						mechanics[i].parameters[0] = t;
						mechanics[i].parameters[1] = c;
						mechanics[i].parameters[2] = n;
					}
					break;

				case 253:	// コンボ箱
					{
						int[]	timing = new int[]{3, 6, 4, 6, 5, 6, 4, 6};
						int	t = mechanics[i].parameters[0];
						int	c = mechanics[i].parameters[1] + 1;
						int	n = mechanics[i].parameters[2];
						if (c > timing[n * 2 + 1]) {
							c = 0;
							n = (n + 1) % (timing.Length / 2);
							t = timing[n * 2];
						}
						mechanics[i].parameters[0] = t;
						mechanics[i].parameters[1] = c;
						mechanics[i].parameters[2] = n;
					}
					break;
				case 400:		// ファン
				case 401:		// ファン
						// Fans and absorbers count frames in [1].
						mechanics[i].parameters[1] ++;
					break;

				case 1600:
{
					// Id 1600 while not held: every 30 frames a negative direction toggles [5]
					// between 0 and 1 and a positive one sets it to 1; direction 0 leaves it
					// alone.
					if (mechanics[i].parameters[0] == 0) {
						if (mechanics[i].parameters[6] != 0) {
							mechanics[i].parameters[7] ++;
							if (mechanics[i].parameters[7] >= 30) {
								mechanics[i].parameters[7] = 0;
								if (mechanics[i].parameters[6] < 0) {
									mechanics[i].parameters[5] = (mechanics[i].parameters[5] + 1) & 1;
								} else {
									mechanics[i].parameters[5] = 1;
								}
							}
						}
					}
}
					break;
					
				}
				
				// Each record is updated before this test, so the first skipOkay record beyond
				// endX is still stepped; records that are not skipOkay never end the loop.
				if (mechanics[i].skipOkay && mechanics[i].topLeft.x > endX) {
					break;
				}
				
			}
		}
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
