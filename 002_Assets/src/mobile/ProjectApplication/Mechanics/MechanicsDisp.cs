/*
 * Builds and animates the visible pieces for one level mechanism. Initialize reads a Mechanics
 * record (mechanicsId, the topLeft/topRight corners, angle, and the parameters/paraf arrays). From
 * that it instantiates prefab pieces, or asks MainGame for wall meshes, and keeps them in
 * mechaParts. ResetParts is then called repeatedly: it repositions, re-skins, fades or shows and
 * hides those same pieces from the record's current values, and it writes counters and one-shot
 * flags back into the record. BridgeDown sinks moving-floor planks under a span, and RemoveParts
 * destroys the pieces. Each id's mechaParts index layout is set in Initialize and read by the
 * other three methods, so Initialize must run first, and a layout change for one id has to be
 * repeated in every switch that handles that id.
 */
using UnityEngine;

public class MechanicsDisp : MonoBehaviour
{
	/// <summary>
	/// Prefab sources indexed 0, 2, 3, 4, 5, 6, 7 and 8 below. In every SetParts call in this file,
	/// the first argument equals the index of the prefab the piece was instantiated from, for
	/// example prefabPartsSets[6] with SetParts(6, ...).
	/// </summary>
	public GameObject[]	prefabPartsSets;
	/// <summary>
	/// Effect prefabs spawned next to or after a piece. Index 0 is used by id 19 when its block
	/// breaks, 1 by id 101, 2 when ids 100/101 are collected, 3 by ids 102-107, and 4 when those
	/// are collected.
	/// </summary>
	public GameObject[]	prefabEffect;

	/// <summary>
	/// Base image index for ids 102 to 107, looked up with mechanicsId - 102, so the six entries
	/// line up with those six ids. For example, id 104 reads entry 2 (24), and parameters[0] = 10
	/// then adds 10 / 4 = 2 to give image 26.
	/// </summary>
	private		int[]		ITEM_IMAGE_ID = { 36, 12, 24, 48, 0, 60 };
	/// <summary>
	/// Gap left for the end cap before the first conveyor segment in id 17, and the distance the
	/// right cap sits in from the far end. Id 11 also passes it as the second SetParts argument.
	/// </summary>
	private		const int	BRIDGE_SIZE = 40;
	/// <summary>
	/// Spacing of the turret pieces in ids 46 and 48. It matches the blockMinimumSize / 100 piece
	/// count, so the pieces step evenly across the width.
	/// </summary>
	private		const int	BRIDGE_SIZE3 = 100;
	private		Color		SHADOW_COLOR = new Color( 0.6f, 0.6f, 0.6f, 1.0f );
	
	private		Color		FALCON_COLOR = new Color( 0.3f, 0.3f, 1.0f, 1.0f );
	private		Color		FALCON_BEAM_COLOR = new Color( 1.0f, 0.3f, 0.3f, 1.0f );
	private		Color		BROKEN_BRIDGE_COLOR = new Color( 1.0f, 0.3f, 0.3f, 1.0f );

	// トランポリン跳ね回り用テーブル
	private		float[]	TRAMPOLINE_ANIME_TABLE = { 
												0.5f,
												0.2f,
												0.6f,
												1.0f,
												0.5f,
												1.0f,
												0.5f,
												1.0f,
												0.7f,
												0.5f,
												0.3f,
												0.4f,
												0.5f
												};

	/// <summary>
	/// Shared scratch colour whose RGB stays white. Each caller sets only .a before SetColor, and
	/// the alpha left by one case carries into the next use, so every SetColor call sets the alpha
	/// first.
	/// </summary>
	private		Color				FadeColor = new Color( 1, 1, 1, 1 );

	
	void Start()
	{
	}

	/// <summary>
	/// MainGame instance used by the wall, shadow and ceiling factory calls for ids 12, 30 and 1001
	/// to 1004.
	/// </summary>
	private		MainGame		mMainGame;
	/// <summary>
	/// Mechanics record being drawn. Both Initialize and ResetParts write into its parameters array
	/// and corners, so this display and the game logic share that state.
	/// </summary>
	private		Mechanics		thisMecha;
	/// <summary>
	/// Pieces for this mechanism. The length and meaning of each slot depend on mechanicsId; some
	/// slots are left null on purpose (ids 19, 100, 1004), and id 47 leaves the whole array null.
	/// </summary>
	private		GameObject[]	mechaParts;
	private		bool			initialized;
	
	/// <summary>
	/// Switches once on mechanicsId to create every piece the later ResetParts calls will move.
	/// Positions are mostly the midpoint of the top edge or topLeft. Small offsets from distanceZ
	/// order pieces of the same mechanism relative to one another. The local variables of all cases
	/// share one switch scope, so later cases reuse names declared earlier (i, wallHeight,
	/// waterWidth, bridgeLength and others).
	/// </summary>
	public void Initialize( MainGame mainGame, Mechanics mecha )
	{
		mMainGame = mainGame;
		thisMecha = mecha;
		float gposX, gposY;
		float distanceZ = 0.95f;
		// Horizontal width of the mechanism. Many cases use it as a size and divide by the
		// sprite's base width to get a scale; for example, a width of 156 in id 8 gives 156 / 312
		// = 0.5.
		float blockMinimumSize = mecha.topRight.x - mecha.topLeft.x;
		
		switch( mecha.mechanicsId ) {
		// ハネトランポリン
		case 0:
			mechaParts = new GameObject[ 1 ];
			// The trampoline sits 50 left of the centre and 100 below the top, anchored
			// bottom-left. ResetParts repeats the same formula every call, so the two must stay
			// equal or the piece jumps.
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f - 50.0f;
			gposY = mecha.topLeft.y - 100;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_TRAMPOLINE );
			break;

		// 動く床
		case 1:
			int		i;
			// parameters[3] is the plank count. Slots 0 to max-1 hold the planks and slots max and
			// max+1 hold the two poles, which is why ResetParts and BridgeDown can index planks
			// directly by i.
			int		max = thisMecha.parameters[ 3 ];
			mechaParts = new GameObject[ max + 2 ];	// +2 for hinge
			gposY = mecha.topLeft.y +50;
			gposX = mecha.topLeft.x;
			// The first pass places the pole at topLeft.x and then moves gposX to topRight.x, so
			// the second pass puts the other pole on the right edge at the same height.
			for ( int j = 0; j < 2; j++ ) {
				mechaParts[ max + j ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
				mechaParts[ max + j ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BRIDGE_POLE );
				gposX = mecha.topRight.x;	// 右もやる
			}
			for ( i = 0; i < max; i++ ) {
				// Plank i spans from (paraf[4+3i], paraf[5+3i]) to (paraf[7+3i], paraf[8+3i]),
				// with its angle in paraf[6+3i]. A plank's right end is the next plank's left end,
				// so the planks form a chain. For example, plank 0 is centred between (paraf[4],
				// paraf[5]) and (paraf[7], paraf[8]).
				gposX = ( mecha.paraf[ 4 + i * 3 ] + mecha.paraf[ 7 + i * 3 ] ) * 0.5f;
				gposY = ( mecha.paraf[ 5 + i * 3 ] + mecha.paraf[ 8 + i * 3 ] ) * 0.5f;

				mechaParts[ i ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
				// The plank indexed by parameters[2] is drawn with the broken image only when
				// parameters[0] is 1. BridgeDown checks the same pair before arming the fall.
				if ( i == mecha.parameters[ 2 ] && mecha.parameters[ 0 ] == 1 ) {
					mechaParts[ i ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BRIDGE_BROKEN );
				} else {
					mechaParts[ i ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BRIDGE_NORMAL );
				}
				mechaParts[ i ].transform.eulerAngles = new Vector3( 0, 0, mecha.paraf[ 6 + i * 3 ] );
			}
			break;

		// 落下するブロック
		case 2:
		case 3:
			mechaParts = new GameObject[ 1 ];
			// Ids 2 and 3 share this layout and differ only in the image chosen below. The piece
			// is anchored at its upper centre on the top edge, and ResetParts moves it to the same
			// point every call.
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			if ( mecha.mechanicsId == 2 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_FALLING_BLOCKS );
			} else {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_FALLING_BLOCK );
			}
			break;

		// 動くブロック
		case 4:
		case 5:
			print( "MOVING BLOCK" );
			// The block is split into three pieces so it can stretch: an 8-wide left cap, a middle
			// piece covering the remaining width, and an 8-wide right cap. The third SetParts
			// argument selects offsets 0, 8 and 32 in the same image. For a width of 100, the
			// pieces start at x, x+8 and x+92 and the middle covers 84.
			mechaParts = new GameObject[ 3 ];
			gposX = mecha.topLeft.x;
			gposY = mecha.topLeft.y;
			const int kBlockWidth = 8;
			blockMinimumSize = mecha.topRight.x - mecha.topLeft.x;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_MOVING_BLOCK, 0, kBlockWidth, kBlockWidth );
			gposX += kBlockWidth;
			int middleWidth = ( int )( mecha.topRight.x - mecha.topLeft.x - 2 * kBlockWidth );
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_MOVING_BLOCK, 0 + kBlockWidth, 24, middleWidth );
			gposX += middleWidth;
			mechaParts[ 2 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 2 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 2 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_MOVING_BLOCK, 0 + kBlockWidth * 4, kBlockWidth, kBlockWidth );
			break;
		
		// 金のブタさん
		case 6:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			// Placed 52 below the top and turned by the record's angle. ResetParts later swaps
			// this image for 38 or 39 according to parameters[0].
			gposY = mecha.topLeft.y - 52;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ],
					new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 37 );
			mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, mecha.angle );
			break;
		
		// 地震ブロック
		case 7:
			// Two pieces: a base anchored bottom-centre and slightly in front, and a barrel 100
			// above it turned by mecha.angle. No ResetParts case handles id 7, so both stay as
			// built.
			mechaParts = new GameObject[ 2 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ - 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_CANNON_BASE );
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY + 100, distanceZ ), Quaternion.identity );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_CANNON );
			mechaParts[ 1 ].transform.eulerAngles = new Vector3( 0, 0, mecha.angle );
			break;
		
		// 金箱
		case 8:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_ROCK );
			// Scaled to the mechanism width against a 312 base. parameters[0] works as a
			// played-once flag: the sound plays only while it is 0 and then sets it to 1, so
			// rebuilding the piece does not repeat it.
			mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / 312f, blockMinimumSize / 312f, 1.0f );
			if ( mecha.parameters[ 0 ] == 0 ) {
				AudioManager.SeOut( SeDataIndex.SE_RUMBLE );
				mecha.parameters[ 0 ] = 1;
			}
			break;
		
		// チェッカーが見てる
		case 9:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			// The frame is offset by parameters[4]. ResetParts later uses parameters[4] / 2 % 9,
			// cycling nine frames that change every two ticks.
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BIRD + mecha.parameters[ 4 ] );
			mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / 80f, blockMinimumSize / 80f, 1.0f );
			if ( mecha.parameters[ 0 ] == 0 ) {
				AudioManager.SeOut( SeDataIndex.SE_BIRD );
				mecha.parameters[ 0 ] = 1;
			}
			break;
		
		// どっかぁん
		case 10:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			// Centred vertically half the width below the top and scaled against a 128 base.
			// ResetParts steps through break frames from parameters[0] and finally hides the
			// piece.
			gposY = mecha.topLeft.y - blockMinimumSize * 0.5f;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ - 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_CRASHABLE_BLOCK );
			mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / 128f, blockMinimumSize / 128f, 1.0f );
			break;
		
		// 朽ちた扉
		case 11:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y - blockMinimumSize / 2.0f;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ],
					new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, BRIDGE_SIZE,
					0, 256, ( int )blockMinimumSize * 2, 128, ( int )blockMinimumSize );
			// Rotation comes from the direction vector (parameters[4], parameters[5]) using
			// Atan2(y, x). For example, (0, 1) gives 90 degrees and (1, 1) gives 45.
			float beamAngle = Mathf.Atan2( mecha.parameters[ 5 ], mecha.parameters[ 4 ] ) * Mathf.Rad2Deg;
			mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, beamAngle );
			break;
		
		// 見えぬ壁
		case 12:
			mechaParts = new GameObject[ 2 ];
			// The wall reaches 2000 below the top edge. Both pieces come from MainGame and carry a
			// WallScript, which is why RemoveParts handles id 12 in its wall branch and ResetParts
			// edits their vertices directly.
			int wallHeight = ( int )( mecha.topLeft.y - 2000 );
			mechaParts[ 0 ] = mMainGame.MakeWall( 0,
					mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y, wallHeight, 0 );
			mechaParts[ 1 ] = mMainGame.MakeWallTop( 0,
					mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y, wallHeight, -0.05f );
			break;
		
		// よせてはかえるサーフィン用
		// BOARDING TOP
		case 13:
			// Setting parameters[4] to 1 starts the visible state. ResetParts fades the piece as
			// parameters[4] rises above 1 and hides it past 10.
			mecha.parameters[ 4 ] = 1;
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y - blockMinimumSize / 2.0f;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 13, 0, 384, ( int )blockMinimumSize, 384, ( int )blockMinimumSize );
			break;

		// よせてはかえるサーフィン用
		// BOARDING DOWN
		case 14:
			mecha.parameters[ 4 ] = 1;
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y - blockMinimumSize / 2.0f;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 14, 0, 384, ( int )blockMinimumSize, 384, ( int )blockMinimumSize );
			break;
		
		// 揺れる床
		case 15:
		case 16:
			// Eight pieces. Slots 0 to 2 are the left plate (32 cap, stretched middle, 32 cap), 3
			// to 5 are the right plate, 6 is the pole and 7 is the centre. parameters[0] is each
			// plate's total width, so the middle is parameters[0] - 64. For example, 128 gives a
			// 64-wide middle and a plate running from topLeft.x to topLeft.x + 128.
			mechaParts = new GameObject[ 8 ];
			gposX = mecha.topLeft.x;
			gposY = mecha.topLeft.y;
			int kFinalBlockWidth = 32;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_PLATE, 0, 32, kFinalBlockWidth );
			gposX += kFinalBlockWidth;
			// i is the plank counter declared in id 1's case, reused here as the stretched middle
			// width.
			i = mecha.parameters[ 0 ] - 64;
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_PLATE, 0 + kFinalBlockWidth, 26, i );
			gposX += i;
			mechaParts[ 2 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 2 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 2 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_PLATE, 0 + kFinalBlockWidth + 26, kFinalBlockWidth, kFinalBlockWidth );
			// The right plate starts parameters[0] in from the right edge so that it ends exactly
			// at topRight.x.
			gposX = mecha.topRight.x - mecha.parameters[ 0 ];
			gposY = mecha.topLeft.y;
			mechaParts[ 3 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 3 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 3 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_PLATE, 0, kFinalBlockWidth, kFinalBlockWidth );
			gposX += kFinalBlockWidth;
			i = mecha.parameters[ 0 ] - 64;
			mechaParts[ 4 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 4 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 4 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_PLATE, kFinalBlockWidth, 26, i );
			gposX += i;
			mechaParts[ 5 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 5 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 5 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_PLATE, kFinalBlockWidth + 26, kFinalBlockWidth, kFinalBlockWidth );
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y - 20;
			mechaParts[ 6 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.2f ), Quaternion.identity );
			// The pole spans the gap between the plate centres: the width minus parameters[0].
			// ResetParts later recomputes its length and tilt from the swing.
			mechaParts[ 6 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_POLE, 0, 14, ( int )( mecha.topRight.x - mecha.topLeft.x ) - mecha.parameters[ 0 ] );
			mechaParts[ 7 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 7 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_CENTER );
			// parameters[4] is set to 1 here; this method does not read it.
			mecha.parameters[ 4 ] = 1;
			break;
		
		// 動く吊り橋
		case 17:
			int		bridgePostAddLimit = 80;
			int		bridgePostSizeOnePiece = 384;
			float	bridgeHeightDiff = mecha.topRight.y - mecha.topLeft.y;
			gposX = mecha.topLeft.x;
			gposY = mecha.topLeft.y;
			// The bridge runs along the slope, so its length is the hypotenuse of the width and
			// the height difference. For example, 600 across and 800 up gives 1000.
			int bridgeLength = ( int )Mathf.Sqrt( blockMinimumSize * blockMinimumSize + bridgeHeightDiff * bridgeHeightDiff );
			// This is ceil((length - 80) / 384): 384-long segments covering everything but 80. For
			// a length of 800 it is (800 + 383 - 80) / 384 = 2, a full 384 segment and one of 800
			// - 80 - 384 = 336. ResetParts recomputes the same count with the literals 384 and 80,
			// so they must stay equal.
			int bridgePartsCount = ( bridgeLength + bridgePostSizeOnePiece - 1 - bridgePostAddLimit ) / bridgePostSizeOnePiece;
			mechaParts = new GameObject[ bridgePartsCount + 2 ];	// [bridgePartsCount] ROPE PARTS [ bridgePartsCount + 1 ] COVERING
			// The last slot is the left cap and also the root every other piece is parented to. It
			// is created at the origin so the children below can be placed in bridge-local
			// coordinates before the root is moved.
			mechaParts[ bridgePartsCount + 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( 0, 0, 0 ), Quaternion.identity );
			mechaParts[ bridgePartsCount + 1 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ bridgePartsCount + 1 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BELTCONVEYOR_L );
			// right end
			mechaParts[ bridgePartsCount ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( bridgeLength - BRIDGE_SIZE, 0, 0 ), Quaternion.identity );
			mechaParts[ bridgePartsCount ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ bridgePartsCount ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BELTCONVEYOR_R );
			// Parenting happens while the root is still at the origin and unrotated, so each
			// child's position becomes its offset along the bridge. Moving or rotating the root
			// earlier would turn these world positions into wrong local offsets.
			mechaParts[ bridgePartsCount ].transform.parent = mechaParts[ bridgePartsCount + 1 ].transform;
				
			for ( int j = 0; j < bridgePartsCount; j++ ) {
				// A negative parameters[0] runs the belt the other way: segments are laid from the
				// right end leftward and flipped 180 degrees around Y, so the scrolling texture
				// appears mirrored.
				if ( mecha.parameters[ 0 ] >= 0 ) {
					mechaParts[ j ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( BRIDGE_SIZE + j * bridgePostSizeOnePiece, 0, 0 ), Quaternion.identity );
					mechaParts[ j ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
					// Segments get full 384 width until the remaining length (less the 80 reserve)
					// is shorter. The last one is then cut to what is left, so the segments end 80
					// short of the far end, where the right cap begins.
					if ( bridgeLength - bridgePostAddLimit - j * bridgePostSizeOnePiece >= bridgePostSizeOnePiece ) {
						mechaParts[ j ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BELTCONVEYOR, 0, bridgePostSizeOnePiece, bridgePostSizeOnePiece );
					} else {
						mechaParts[ j ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BELTCONVEYOR, 0, bridgeLength - bridgePostAddLimit - j * bridgePostSizeOnePiece, bridgeLength - bridgePostAddLimit - j * bridgePostSizeOnePiece );
					}
					mechaParts[ j ].transform.parent = mechaParts[ bridgePartsCount + 1 ].transform;
				} else {
					mechaParts[ j ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( bridgeLength - BRIDGE_SIZE - j * bridgePostSizeOnePiece, 0, 0 ), Quaternion.identity );
					mechaParts[ j ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
					if ( bridgeLength - bridgePostAddLimit - j * bridgePostSizeOnePiece >= bridgePostSizeOnePiece ) {
						mechaParts[ j ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BELTCONVEYOR, 0, bridgePostSizeOnePiece, bridgePostSizeOnePiece );
					} else {
						mechaParts[ j ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BELTCONVEYOR, 0, bridgeLength - bridgePostAddLimit - j * bridgePostSizeOnePiece, bridgeLength - bridgePostAddLimit - j * bridgePostSizeOnePiece );
					}
					mechaParts[ j ].transform.eulerAngles = new Vector3( 0, 180, 0 );
					mechaParts[ j ].transform.parent = mechaParts[ bridgePartsCount + 1 ].transform;
				}
			}
			// Only after all children are attached is the root placed at topLeft and tilted by the
			// slope angle, which carries the whole bridge with it.
			mechaParts[ bridgePartsCount + 1 ].transform.position = new Vector3( gposX, gposY, distanceZ + 0.1f );
			mechaParts[ bridgePartsCount + 1 ].transform.eulerAngles = new Vector3( 0, 0, Mathf.Atan2( bridgeHeightDiff, blockMinimumSize ) * Mathf.Rad2Deg );
			break;
		
		// The bridge reuses locals declared in id 17's case. Its 500-long pieces are stored in
		// reverse order, so the piece at local x 0 sits in the last slot and serves as the root.
		// For a length of 1200 there are 3 pieces: x 0 and 500 full width, and x 1000 cut to 200
		// in slot 0.
		case 71:
			// 吊り橋横
			gposX = mecha.topLeft.x;
			gposY = mecha.topLeft.y;
			bridgeHeightDiff = mecha.topRight.y - mecha.topLeft.y;
			bridgeLength = ( int )Mathf.Sqrt( blockMinimumSize * blockMinimumSize + bridgeHeightDiff * bridgeHeightDiff );
			bridgePartsCount = ( bridgeLength + 500 - 1 ) / 500;
			
			mechaParts = new GameObject[ bridgePartsCount ];	// only bridge parts no rope
			for ( int j = 0; j < bridgePartsCount; j++ ) {
				mechaParts[ bridgePartsCount - 1 - j ] = ( GameObject ) Instantiate( prefabPartsSets[ 7 ], new Vector3( j * 500, 0, 0 ), Quaternion.identity );
				mechaParts[ bridgePartsCount - 1 - j ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
				if ( bridgeLength - j * 500 >= 500 ) {
					mechaParts[ bridgePartsCount - 1 - j ].GetComponent<PartsSet>().SetParts( 7, 4 );
				} else {
					mechaParts[ bridgePartsCount - 1 - j ].GetComponent<PartsSet>().SetParts( 7, 4, 0, bridgeLength - j * 500, bridgeLength - j * 500 );
				}
				// The j == 0 piece is the root itself and is not parented to itself; every later
				// piece is parented while the root is still at the origin.
				if ( j > 0 ) {
					mechaParts[ bridgePartsCount - 1 - j ].transform.parent = mechaParts[ bridgePartsCount - 1 ].transform;
				}
			}
			mechaParts[ bridgePartsCount - 1 ].transform.position = new Vector3( gposX, gposY, distanceZ );
			mechaParts[ bridgePartsCount -1 ].transform.eulerAngles = new Vector3( 0, 0, Mathf.Atan2( bridgeHeightDiff, blockMinimumSize ) * Mathf.Rad2Deg );
			break;
		
		// 光るブロック
		case 19:
			// Only slot 0 is filled. Slot 1 stays null until ResetParts creates the break effect,
			// and both ResetParts and RemoveParts check it for null.
			mechaParts = new GameObject[ 2 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_FRAIL_BLOCK );
			break;

		case 20:
			mechaParts = new GameObject[ 1 ];
			gposX = mecha.topLeft.x;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ],
					new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT );
			// parameters[0] chooses between the two end images of the spring. ResetParts steps the
			// animation through image 34 between them.
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 33 );
			} else {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 35 );
			}
			break;
		
		// 波のブロック
		case 30:
			// wallDepth is the rise from left to right. The block is first built flat with length
			// equal to the slope length, then rotated so its far end lines up with the sloped top
			// edge.
			float wallDepth = mecha.topRight.y - mecha.topLeft.y;
			// The wall bottom sits at parameters[1] and parameters[2] selects the layer passed to
			// MakeWallTop2 and MakeWall2. Shadows and body use the same bottom, wallHeight2.
			int wallHeight2 = ( int )( mecha.topLeft.y - mecha.parameters[ 1 ] );
			// gposX is the flat end point at left + sqrt(width^2 + depth^2). For a width of 300
			// and depth of 400, that is left + 500, and the rotation below is Atan2(400, 300),
			// about 53.13 degrees.
			gposX = mecha.topLeft.x + Mathf.Sqrt( blockMinimumSize * blockMinimumSize + wallDepth * wallDepth );
			gposY = mecha.topLeft.y;
			mechaParts = new GameObject[ 5 ];
			mechaParts[ 0 ] = mMainGame.MakeWallTop2(
					mecha.parameters[ 2 ], mecha.topLeft.x, gposY, gposX, gposY, wallHeight2, distanceZ + 0.09f );
			mechaParts[ 0 ].GetComponent<WallScript>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 1 ] = mMainGame.MakeWallShadow( mecha.topLeft.x, wallHeight2, mecha.topLeft.x, gposY,
					wallHeight2, distanceZ + 0.08f, 128, 0 );
			mechaParts[ 2 ] = mMainGame.MakeWallShadow( gposX, mecha.topLeft.y, gposX, wallHeight2,
					wallHeight2, distanceZ + 0.08f, 128, 0 );
			mechaParts[ 3 ] = mMainGame.MakeWallShadowB( mecha.topLeft.x, wallHeight2, gposX, wallHeight2,
					wallHeight2, distanceZ + 0.08f );
			mechaParts[ 4 ] = mMainGame.MakeWall2(
					mecha.parameters[ 2 ], mecha.topLeft.x, gposY, gposX, gposY, wallHeight2, wallHeight2, distanceZ + 0.1f );
			// All other pieces become children of the top piece, so one rotation of slot 0 tilts
			// the whole block. RemoveParts destroys them from the last slot down so each child is
			// deleted before its parent.
			for ( int k = 1; k < mechaParts.Length; k++ ) {
				mechaParts[ k ].transform.parent = mechaParts[ 0 ].transform;
			}
			// Level blocks skip the rotation and keep the identity rotation they were created
			// with.
			if ( wallDepth != 0 ) {
				mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, Mathf.Atan2( wallDepth, blockMinimumSize ) * Mathf.Rad2Deg );
			}
			break;
		
		// ずんばら空
		case 32:
		case 132:
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			// 0 - 11: arrows
			// 12: bottom arrow
			if ( mecha.mechanicsId == 32 ) {
				// Slots 0 to 11 hold four arrows of three pieces each (head, stretched shaft,
				// tail) and slot 12 the bottom arrow. Only id 32 adds the bow in slot 13, so id
				// 132 has 13 slots. All arrow pieces start hidden until ResetParts fills them.
				mechaParts = new GameObject[ 14 ];
				// 13: bow
				mechaParts[ 13 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ - 0.05f ), Quaternion.identity );
				mechaParts[ 13 ].GetComponent<PartsSet>().SetParts( 0, 114 );
			} else {
				mechaParts = new GameObject[ 13 ];
			}
			mechaParts[ 12 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX - 116, gposY, distanceZ - 0.05f ), Quaternion.identity );
			mechaParts[ 12 ].GetComponent<PartsSet>().SetParts( 0, 117 );
			mechaParts[ 12 ].SetActive( false );
			for ( int k = 0; k < 12; k++ ) {
				gposX = mecha.topLeft.x;
				gposY = mecha.topLeft.y;
				mechaParts[ k ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ],
						new Vector3( gposX, gposY, distanceZ ),
						Quaternion.identity );
				mechaParts[ k ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT );
				mechaParts[ k ].SetActive( false );
			}
			
			// parameters[8] is set to 1 here; this method does not read it.
			mecha.parameters[ 8 ] = 1;
			break;

		// ビューフォート水流
		// WIDTH
		// PARA 3 * [4-7]
		// DEST WIDTH [8]
		case 34:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			// water width
			float waterWidth;
			// The branch adds the absolute value of parameters[5], so waterWidth = parameters[3] +
			// |parameters[5]| - parameters[8]. For example, 200, -100 and 20 give 280.
			if ( mecha.parameters[ 5 ] < 0 ) {
				waterWidth = mecha.parameters[ 3 ] - mecha.parameters[ 5 ] - mecha.parameters[ 8 ];
			} else {
				waterWidth = mecha.parameters[ 3 ] + mecha.parameters[ 5 ] - mecha.parameters[ 8 ];
			}
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ] , new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 112 );
			// Widths up to 240 keep scale 1. Anything between 240 and 480 is raised to 480, so the
			// scale jumps from 1 straight to 2 and grows linearly from there. For 280 the scale is
			// 2; for 720 it is 3.
			if ( waterWidth > 240 ) {
				if ( waterWidth < 480 ) {
					waterWidth = 480;
				}
				mechaParts[ 0 ].transform.localScale = new Vector3( waterWidth / 240, waterWidth / 240, 1.0f );
			}
			break;
		
		// toi toi 交互ビューフォート
		case 35:
			// Slot 3 is the stretched middle and the root. The water piece (slot 0) and the two
			// 20-wide end pieces (slots 1, 2) are created at local offsets while the root is at
			// the origin, then parented, then the root is moved. For a width of 200, the ends sit
			// at -90 and +90 and the middle covers 160.
			mechaParts = new GameObject[ 4 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			// water width
			if ( mecha.parameters[ 5 ] < 0 ) {
				waterWidth = mecha.parameters[ 3 ] - mecha.parameters[ 5 ] - mecha.parameters[ 8 ];
			} else {
				waterWidth = mecha.parameters[ 3 ] + mecha.parameters[ 5 ] - mecha.parameters[ 8 ];
			}
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( 70, 0, 0.01f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 112 );
			if ( waterWidth > 240 ) {
				if ( waterWidth < 480 ) {
					waterWidth = 480;
				}
				mechaParts[ 0 ].transform.localScale = new Vector3( waterWidth / 240, waterWidth / 240, 1.0f );
			}
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( -blockMinimumSize / 2 + 10, 0, 0.0f ), Quaternion.identity );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetParts( 0, 113, 0, 20, 20 );
			mechaParts[ 2 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( blockMinimumSize / 2 - 10, 0, 0 ), Quaternion.identity );
			mechaParts[ 2 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			mechaParts[ 2 ].GetComponent<PartsSet>().SetParts( 0, 113, 44, 20, 20 );
			mechaParts[ 3 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( 0, 0, 0 ), Quaternion.identity );
			mechaParts[ 3 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
			mechaParts[ 3 ].GetComponent<PartsSet>().SetParts( 0, 113, 20, 24, ( int )( blockMinimumSize - 40 ) );
			mechaParts[ 0 ].transform.parent = mechaParts[ 3 ].transform;
			mechaParts[ 1 ].transform.parent = mechaParts[ 3 ].transform;
			mechaParts[ 2 ].transform.parent = mechaParts[ 3 ].transform;
			mechaParts[ 3 ].transform.position = new Vector3( gposX, gposY, distanceZ - 0.1f );
			break;

		// 見開き探せ
		case 36:
			// The column count is (width / 100, rounded down) * 2 - 1, with columns every 50 from
			// left + 50. A width of 300 gives 5 columns spanning left + 50 to left + 250, and 5 *
			// 6 = 30 pieces.
			int PairCount = ( int )( blockMinimumSize / 100 ) * 2 - 1;
			mechaParts = new GameObject[ PairCount * 6 ];
			gposX = mecha.topLeft.x + 50;
			gposY = mecha.topLeft.y;
			for ( int k = 0; k < PairCount; k++ ) {
				mechaParts[ k ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX + k * 50, gposY, distanceZ ), Quaternion.identity );
				mechaParts[ k ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
				// Because + binds tighter than &, the frame is 108 + ((parameters[9] / 6 + k) &
				// 3), cycling four frames. Neighbouring columns are one frame apart.
				mechaParts[ k ].GetComponent<PartsSet>().SetParts( 0, 108 + ( mecha.parameters[ 9 ] / 6 + k & 3 ) );
				
				for ( int j = 0; j < 5; j++ ) {
					// Five more rows per column, 1224 then every 264 further below the top. Column
					// k of row j is stored at (j + 1) * PairCount + k, the index ResetParts uses
					// too.
					mechaParts[ ( j + 1 ) * PairCount + k ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX + k * 50, gposY - 1224 - 264 * j, distanceZ ), Quaternion.identity );
					mechaParts[ ( j + 1 ) * PairCount + k ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
					mechaParts[ ( j + 1 ) * PairCount + k ].GetComponent<PartsSet>().SetParts( 0, 108 + ( mecha.parameters[ 9 ] / 6 + k & 3 ), 0, 128, 128, 960, 272, 272 );
				}
			}
			
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				thisMecha.parameters[ 0 ] = 1;
			}
			break;
		
		// てっぱんねる
		case 37:
		case 38:
		case 39:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], 
					new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			
			// Folds a six-step counter into a back-and-forth sequence: (parameters[4] / 6) % 6
			// yields 0 to 5, and 4 and 5 become 2 and 1. The result runs 0, 1, 2, 3, 2, 1, one
			// step every 6 ticks. For example, parameters[4] = 30 gives 5, which folds to 1.
			int periodCount = ( thisMecha.parameters[ 4 ] / 6 ) % 6;
			if ( periodCount >= 4 ) {
				periodCount = 6 - periodCount;
			}
			if ( mecha.mechanicsId != 39 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 101 + periodCount );
			} else {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 97 + periodCount );
			}
			// Scaled against a 192 base. Id 38 is also rotated by paraf[0] in ResetParts, which
			// Initialize does not do.
			mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / 192, blockMinimumSize / 192, 1.0f );
			if ( mecha.parameters[ 0 ] == 0 ) {
				mecha.parameters[ 0 ] = 1;
			}
			break;
		
		// てっぱんねる１００
		case 46:
			// One piece per full 100 of width, every BRIDGE_SIZE3 from left + 50. A width of 350
			// gives 3 pieces at +50, +150 and +250. Id 48 repeats this layout anchored
			// upper-centre and turned 180 degrees.
			int ITalletPartsCount = ( int )( blockMinimumSize / 100 );
			mechaParts = new GameObject[ ITalletPartsCount ];
			gposX = mecha.topLeft.x + 50;
			gposY = mecha.topLeft.y;
			for ( int k = 0; k < ITalletPartsCount; k++ ) {
				mechaParts[ k ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX + k * BRIDGE_SIZE3, gposY, distanceZ ), Quaternion.identity );
				mechaParts[ k ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER );
				mechaParts[ k ].GetComponent<PartsSet>().SetParts( 0, 135 );
			}
			break;
		
		// 劣化版キャノン
		case 47:
			// No pieces are created, so mechaParts keeps its previous value (null on a fresh
			// component) and RemoveParts then skips it entirely.
			break;

		// てっぱんねる逆
		case 48:
			int VTalletPartsCount = ( int )( blockMinimumSize / 100 );
			mechaParts = new GameObject[ VTalletPartsCount ];
			gposX = mecha.topLeft.x + 50;
			gposY = mecha.topLeft.y;
			for ( int k = 0; k < VTalletPartsCount; k++ ) {
				mechaParts[ k ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX + k * BRIDGE_SIZE3, gposY, distanceZ ), Quaternion.identity );
				mechaParts[ k ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_CENTER );
				mechaParts[ k ].GetComponent<PartsSet>().SetParts( 0, 135 );
				mechaParts[ k ].transform.eulerAngles = new Vector3( 0, 0, 180 );
			}
			break;

		// アリ？
		case 60:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			// Starts half of parameters[3] below the top edge, scaled against a 57.1 base.
			// ResetParts moves it to half of parameters[3] above the top once parameters[0]
			// reaches 2.
			gposY = mecha.topLeft.y - mecha.parameters[ 3 ] * 0.5f;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 6 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 6, 4 );
			mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / 57.1f, blockMinimumSize / 57.1f, 1.0f );
			break;

		// ハネトランポリン
		case 70:
			// Slot 0 is the spring and slot 1 an extra sprite, anchored bottom-right and created
			// hidden. ResetParts shows, enlarges, moves, fades and hides it at set ticks of the
			// jump counter.
			mechaParts = new GameObject[ 2 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f - 50.0f;
			gposY = mecha.topLeft.y - 100;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 7 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 7, 12 );
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 7 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_RIGHT );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetParts( 7, 2 );
			mechaParts[ 1 ].SetActive( false );
			break;

		// 地面落下装置
		case 72:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 7 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 7, 3 );
			// The same scale as id 8. Unlike id 8, it sets the flag without the rumble, so the
			// rumble in ResetParts only plays if parameters[0] is still 0 there.
			mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / 312f, blockMinimumSize / 312f, 1.0f );
			if ( mecha.parameters[ 0 ] == 0 ) {
				mecha.parameters[ 0 ] = 1;
			}
			break;

		// 100
		case 100:
			mechaParts = new GameObject[ 2 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			// The frame cycles through 12 images, changing every 2 ticks of parameters[0]. The
			// array has two slots but slot 1 stays null here.
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_MEDAL + mecha.parameters[ 0 ] / 2 % 12 );
			mechaParts[ 0 ].transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
			break;

		case 101:
			mechaParts = new GameObject[ 2 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_MEDAL + mecha.parameters[ 0 ] / 2 % 12 );
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabEffect[ 1 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			// A negative parameters[1] marks an item already taken, so a rebuilt item starts
			// hidden together with its effect.
			if ( mecha.parameters[ 1 ] < 0 ) {
				mechaParts[ 0 ].SetActive( false );
				mechaParts[ 1 ].SetActive( false );
			}
			break;

		// 百万
		case 102:
		case 103:
		case 104:
		case 105:
		case 106:
		case 107:
			mechaParts = new GameObject[ 2 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 8 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			// The base image comes from ITEM_IMAGE_ID and advances one frame every 4 ticks of
			// parameters[0].
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 8, ITEM_IMAGE_ID[ mecha.mechanicsId - 102 ] + mecha.parameters[ 0 ] / 4, 0, 80, 160, 80, 160 );
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabEffect[ 3 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
			if ( mecha.parameters[ 1 ] < 0 ) {
				mechaParts[ 0 ].SetActive( false );
				mechaParts[ 1 ].SetActive( false );
			}
			break;

		case 108:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_COBWEB, 0, 96, 192, 96, 192 );
			break;

		// 種取
		case 160:
		case 161:
		case 162:
		case 163:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 6 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			// The four ids map to images 0 to 3 of prefab set 6 at triple size. Ids 170 and 171
			// below map to images 0 and 1 of set 7 at double size. A negative parameters[1] starts
			// them hidden.
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 6, mecha.mechanicsId - 160 );
			mechaParts[ 0 ].transform.localScale = new Vector3( 3.0f, 3.0f, 1.0f );
			if ( mecha.parameters[ 1 ] < 0 ) {
				mechaParts[ 0 ].SetActive( false );
			}
			break;

		case 170:
		case 171:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 7 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 7, mecha.mechanicsId - 170 );
			mechaParts[ 0 ].transform.localScale = new Vector3( 2.0f, 2.0f, 1.0f );
			if ( mecha.parameters[ 1 ] < 0 ) {
				mechaParts[ 0 ].SetActive( false );
			}
			break;

		case 198:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f + 40;
			gposY = mecha.topLeft.y + 256;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 5 ], new Vector3( gposX, gposY, distanceZ + 0.05f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 5, 0 );
			break;

		case 51:
		case 251:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y + 58;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 2 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			// parameters[0] picks the image directly. The next case adds 4 to it, so the two
			// groups use separate image ranges of set 2.
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 2, mecha.parameters[ 0 ] );
			mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, mecha.angle );
			break;

		case 52:
		case 53:
		case 252:
		case 253:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y + 66;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 2 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 2, 4 + mecha.parameters[ 0 ] );
			mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, mecha.angle );
			break;

		// リバーススイッチ
		case 400:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y - 160;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			// The frame cycles five images, changing every 6 ticks of parameters[1]. For example,
			// parameters[1] = 37 gives 37 / 6 % 5 = 1.
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_WIND + mecha.parameters[ 1 ] / 6 % 5, 0, 320, 1280, 80, 320 );
			// Zero or negative parameters[0] flips the image 180 degrees; the piece is shown only
			// while parameters[3] is 0.
			if ( mecha.parameters[ 0 ] <= 0 ) {
				mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, 180 );
			}
			mechaParts[ 0 ].SetActive( mecha.parameters[ 3 ] == 0 );
			break;

		case 401:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y - 640;
			mechaParts[ 0 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( gposX, gposY, distanceZ + 0.1f ), Quaternion.identity );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_WIND + mecha.parameters[ 1 ] / 6 % 5, 0, 320, 1280, 80, 320 );
			// The sideways variant sits 640 below the top and faces 270 degrees for a negative
			// parameters[0], otherwise 90.
			if ( mecha.parameters[ 0 ] < 0 ) {
				mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, 270 );
			} else {
				mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, 90 );
			}
			mechaParts[ 0 ].SetActive( mecha.parameters[ 3 ] == 0 );
			break;

		// 水
		case 1001:
			mechaParts = new GameObject[ 2 ];
			// wallHeight is the local from id 12's case, here taken from parameters[0]. The water
			// body sits at z 2.0 and its surface strip at 1.999, so the strip is just in front of
			// the body.
			wallHeight = mecha.parameters[ 0 ];
			mechaParts[ 0 ] = mMainGame.MakeWall( mMainGame.WATER_LAYER,
					mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y, wallHeight, 2.0f );
			mechaParts[ 1 ] = ( GameObject ) Instantiate( prefabPartsSets[ 0 ], new Vector3( mecha.topLeft.x, mecha.topLeft.y, 1.999f ), Quaternion.identity );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.UPPER_LEFT );
			mechaParts[ 1 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_WATER_SCREEN_TOP, 1, 6, ( int )( mecha.topRight.x - mecha.topLeft.x ), 8, 32 );
			break;

		// 溶岩
		case 1002:
			mechaParts = new GameObject[ 1 ];
			wallHeight = mecha.parameters[ 0 ];
			// MakeWall2 uses the layer after water and the same bottom twice. ResetParts scrolls
			// this mesh's UVs every call.
			mechaParts[ 0 ] = mMainGame.MakeWall2( mMainGame.WATER_LAYER + 1,
					mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y, wallHeight, wallHeight, distanceZ );
			break;

		case 1003:
			mechaParts = new GameObject[ 1 ];
			wallHeight = mecha.parameters[ 0 ];
			mechaParts[ 0 ] = mMainGame.MakeWallTop2( mMainGame.WATER_LAYER + 1,
					mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y, wallHeight, 0.05f );
			break;

		// 天井
		case 1004:
			// A 4000-tall ceiling plus optional left and right edge shadows and a bottom shadow. A
			// slot is left null when its shadow flag is 0, and RemoveParts' wall branch skips
			// nulls for this id.
			mechaParts = new GameObject[ 4 ];
			mechaParts[ 0 ] = mMainGame.MakeCeiling( 0,
					mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y, 4000, 0 );
			int shadowWidth = 128;
			gposY = mecha.topLeft.y;
			// The shadow is at most 128 wide and no wider than the ceiling itself.
			if ( blockMinimumSize < shadowWidth ) {
				shadowWidth = ( int )blockMinimumSize;
			}
			if ( mecha.parameters[ 0 ] != 0 ) {
				// The shadow is shifted along the ceiling slope over the shadow width. For a left
				// y of 500, right y of 600, width 400 and shadow 128, the left shift is 100 * 128
				// / 400 = 32 and the right shift would be -32.
				int leftShadowShift = ( int )( ( mecha.topRight.y - mecha.topLeft.y ) * shadowWidth / blockMinimumSize );
				mechaParts[ 1 ] = mMainGame.MakeWallShadow( mecha.topLeft.x, mecha.topLeft.y - 100, mecha.topLeft.x, mecha.topLeft.y,
						( int )( gposY + 4000 ), -0.001f, shadowWidth, leftShadowShift );
			} else {
				mechaParts[ 1 ] = null;
			}
			if ( mecha.parameters[ 1 ] != 0 ) {
				int rightShadowShift = ( int )( ( mecha.topLeft.y - mecha.topRight.y ) * shadowWidth / blockMinimumSize );
				mechaParts[ 2 ] = mMainGame.MakeWallShadow( mecha.topRight.x, mecha.topRight.y, mecha.topRight.x, mecha.topRight.y - 100,
						( int )( gposY + 4000 ), -0.001f, shadowWidth, rightShadowShift );
			} else {
				mechaParts[ 2 ] = null;
			}
			mechaParts[ 3 ] = mMainGame.MakeWallShadowB( mecha.topLeft.x, mecha.topLeft.y, mecha.topRight.x, mecha.topRight.y,
					( int )( gposY + 4000 ), -0.001f );
			break;

		case 1600:
			mechaParts = new GameObject[ 1 ];
			gposX = ( mecha.topLeft.x + mecha.topRight.x ) * 0.5f;
			gposY = mecha.topLeft.y;
			// Depth comes from parameters[1] in hundredths, offset by -0.5, so 50 gives z 0 and
			// 100 gives 0.5.
			distanceZ = mecha.parameters[ 1 ] * 0.01f - 0.5f;

			int newWidth = 256;
			// Image numbers below 50 come from prefab set 3. Those from 50 up come from set 4 with
			// 50 subtracted. GetWidth supplies the sprite's base width for scaling, falling back
			// to 256 when it reports less than 1.
			if ( mecha.parameters[ 4 ] < 50 ) {
				mechaParts[ 0 ] = ( GameObject ) Instantiate(
						prefabPartsSets[ 3 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 3, mecha.parameters[ 4 ] );
				newWidth = mechaParts[ 0 ].GetComponent<PartsSet>().GetWidth( 3, mecha.parameters[ 4 ] );
			} else {
				mechaParts[ 0 ] = ( GameObject ) Instantiate(
						prefabPartsSets[ 4 ], new Vector3( gposX, gposY, distanceZ ), Quaternion.identity );
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 4, mecha.parameters[ 4 ] - 50 );
				newWidth = mechaParts[ 0 ].GetComponent<PartsSet>().GetWidth( 4, mecha.parameters[ 4 ] - 50 );
			}
			
			if ( newWidth < 1 ) {
				newWidth = 256;
			}
			
			mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER );
			mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, mecha.parameters[ 3 ], mecha.parameters[ 2 ] );
			// In crayon mode, set-4 images use a fixed scale of 2.0 (1.4 for image 59). Otherwise
			// the piece is scaled so its base width matches the mechanism width; for example, a
			// width of 512 with a 256 sprite gives 2.
			if ( mecha.parameters[ 4 ] >= 50 && MainGame.IsCrayon ) {
				if ( mecha.parameters[ 4 ] == 59 ) {
					mechaParts[ 0 ].transform.localScale = new Vector3( 1.4f, 1.4f, 1 );
				} else {
					mechaParts[ 0 ].transform.localScale = new Vector3( 2.0f, 2.0f, 1 );
				}
			} else {
				mechaParts[ 0 ].transform.localScale = new Vector3( blockMinimumSize / newWidth, blockMinimumSize / newWidth, 1 );
			}
			break;
		}
	}
	
	/// <summary>
	/// Destroys the pieces, choosing the cleanup by id because the two kinds of piece carry
	/// different scripts. Pieces from MainGame's wall factories carry a WallScript, and prefab
	/// pieces carry a PartsSet. Each piece is deactivated and its script's Delete is called before
	/// DestroyImmediate. mechaParts itself is not cleared.
	/// </summary>
	public void RemoveParts()
	{
		if ( mechaParts != null ) {
			// Water mixes the two kinds: slot 0 is a wall mesh and slot 1 a PartsSet strip, so
			// each slot gets its matching Delete.
			if ( thisMecha.mechanicsId == 1001 ) {
				if ( mechaParts[ 0 ] != null ) {
					mechaParts[ 0 ].SetActive( false );
					mechaParts[ 0 ].GetComponent<WallScript>().Delete();
					DestroyImmediate( mechaParts[ 0 ] );
				}
				if ( mechaParts[ 1 ] != null ) {
					mechaParts[ 1 ].SetActive( false );
					mechaParts[ 1 ].GetComponent<PartsSet>().Delete();
					DestroyImmediate( mechaParts[ 1 ] );
				}
			} else if ( thisMecha.mechanicsId != 1600 &&
					( thisMecha.mechanicsId == 12 || thisMecha.mechanicsId == 30 || thisMecha.mechanicsId >= 1001 ) ) {
				// Covers ids 12, 30 and every id from 1001 up except 1600, whose pieces are
				// PartsSet prefabs. The reverse loop deletes id 30's children before their parent
				// in slot 0. Null slots, such as id 1004's missing shadows, are skipped.
				for ( int i = mechaParts.Length - 1; i >= 0; i-- ) {
					if ( mechaParts[ i ] != null ) {
						mechaParts[ i ].SetActive( false );
						mechaParts[ i ].GetComponent<WallScript>().Delete();
						DestroyImmediate( mechaParts[ i ] );
					}
				}
			} else if ( thisMecha.mechanicsId == 19 ||
					( thisMecha.mechanicsId >= 100 && thisMecha.mechanicsId <=107 ) ) {
				// Slot 0 is always a PartsSet piece here. Slot 1 is either null (id 19 before
				// breaking, id 100 before collection) or an effect, so it is only destroyed.
				mechaParts[ 0 ].SetActive( false );
				mechaParts[ 0 ].GetComponent<PartsSet>().Delete();
				DestroyImmediate( mechaParts[ 0 ] );
				if ( mechaParts[ 1 ] != null ) {
					DestroyImmediate( mechaParts[ 1 ] );
				}
			} else {
				// This path calls GetComponent<PartsSet> on every slot without a null check, so
				// every id that reaches it relies on Initialize filling every slot with a PartsSet
				// piece.
				for ( int i = 0; i < mechaParts.Length; i++ ) {
					mechaParts[ i ].SetActive( false );
					mechaParts[ i ].GetComponent<PartsSet>().Delete();
					DestroyImmediate( mechaParts[ i ] );
				}
			}
		}
	}
	
	/// <summary>
	/// Per-tick update of the pieces from the record's current values. It does nothing before
	/// Initialize has stored a record. Several cases also advance counters or flags in
	/// thisMecha.parameters, so calling it more than once per tick speeds those animations up.
	/// </summary>
	public void ResetParts( float mPosX, float mPosY )
	{
		if ( thisMecha == null ) {
			return;
		}
		float gposX;
		float gposY;
		float distZ = 0.95f;
		float blockMinimumSize = thisMecha.topRight.x - thisMecha.topLeft.x;
		switch( thisMecha.mechanicsId ) {
		// ハネトランポリン
		case 0:
		case 70:
			// とんだ
			if ( thisMecha.parameters[ 1 ] > 0 ) {
				if ( thisMecha.mechanicsId == 70 ) {
					// とんだら反応
					if ( thisMecha.parameters[ 1 ] == 1 ) {
						// On the first tick the extra sprite is moved to z 0, reset to normal size
						// and full alpha, and shown.
						Vector3		localPos = mechaParts[ 1 ].transform.position;
						localPos.z = 0;
						mechaParts[ 1 ].transform.position = localPos;
						mechaParts[ 1 ].transform.localScale = new Vector3( 1, 1, 1 );
						FadeColor.a = 1.0f;
						mechaParts[ 1 ].GetComponent<PartsSet>().SetColor( FadeColor );
						mechaParts[ 1 ].SetActive( true );
					} else if ( thisMecha.parameters[ 1 ] == 4 ) {
						mechaParts[ 1 ].transform.localScale = new Vector3( 1.5f, 1.5f, 1.5f );
					} else if ( thisMecha.parameters[ 1 ] == 7 ) {
						// At tick 7 the extra sprite jumps to 8 left and 8 below the spring and
						// drops to 30 percent alpha. At tick 10 it is hidden.
						Vector3		localPos = mechaParts[ 0 ].transform.position;
						localPos.x -= 8;
						localPos.y -= 8;
						mechaParts[ 1 ].transform.position = localPos;
						FadeColor.a = 0.3f;
						mechaParts[ 1 ].GetComponent<PartsSet>().SetColor( FadeColor );
					} else if ( thisMecha.parameters[ 1 ] == 10 ) {
						mechaParts[ 1 ].SetActive( false );
					}
				}
				
				// Height scale is table entry (tick - 1) + 0.5. Tick 1 gives 0.5 + 0.5 = 1.0 and
				// tick 2 gives 0.7. Ticks 1 to 12 read entries 0 to 11. When the counter reaches
				// the table length (13), it drops to 0 and the scale returns to 1.
				mechaParts[ 0 ].transform.localScale = new Vector3( 1, TRAMPOLINE_ANIME_TABLE[ thisMecha.parameters[ 1 ] - 1 ] + 0.5f, 1 );
				thisMecha.parameters[ 1 ]++;
				if ( thisMecha.parameters[ 1 ] >= TRAMPOLINE_ANIME_TABLE.Length ) {
					thisMecha.parameters[ 1 ] = 0;
					mechaParts[ 0 ].transform.localScale = new Vector3( 1, 1, 1 );
				}
			}
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f - 50;
			gposY = thisMecha.topLeft.y - 100;
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
			break;

		// 動く床
		case 1:
			int		i;
			int		max = thisMecha.parameters[ 3 ];
			for ( i = 0; i < max; i++ ) {
				// Each plank is recentred on its paraf endpoints every call. This also undoes the
				// 20-unit dip BridgeDown applies.
				gposX = ( thisMecha.paraf[ 4 + i * 3 ] + thisMecha.paraf[ 7 + i * 3 ] ) * 0.5f;
				gposY = ( thisMecha.paraf[ 5 + i * 3 ] + thisMecha.paraf[ 8 + i * 3 ] ) * 0.5f;

				// parameters[1] == 1 is set by BridgeDown when the broken plank is stepped on. The
				// broken plank then takes the pose stored after the chain: position
				// (paraf[7+3max], paraf[8+3max]) and angle paraf[9+3max]. For max = 2 the planks
				// read paraf[4] to paraf[11] and the broken pose reads paraf[13] to paraf[15].
				if ( thisMecha.parameters[ 1 ] == 1 ) {
					// もど去れ
					if ( i == thisMecha.parameters[ 2 ] ) {
						gposX = thisMecha.paraf[ 7 + max * 3 ];
						gposY = thisMecha.paraf[ 8 + max * 3 ];
						mechaParts[i].transform.eulerAngles = new Vector3( 0, 0, thisMecha.paraf[ 9 + max * 3 ] );
					} else {
						mechaParts[i].transform.eulerAngles = new Vector3( 0, 0, thisMecha.paraf[ 6 + i * 3 ] );
					}
				}
				mechaParts[ i ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
			}
			break;

		// 落下するブロック
		case 2:
		case 3:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y;
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
			break;

		// 動くブロック
		case 4:
		case 5:
			gposX = thisMecha.topLeft.x;
			gposY = thisMecha.topLeft.y;
			// Re-lays the three pieces from the left edge: +8 after the left cap, +(width - 16)
			// after the middle. This matches the offsets Initialize used, so a width of 100 again
			// gives x, x+8 and x+92.
			for ( i = 0; i < 3; i++ ) {
				mechaParts[ i ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
				if ( i == 1 ) {
					gposX += thisMecha.topRight.x - thisMecha.topLeft.x - 16;
				} else {
					gposX += 8;
				}
			}
			break;
		
		// 金のブタ
		case 6:
			int		frameNumber = thisMecha.parameters[ 0 ];
			// Frame selection by parameters[0]: below 3 shows 37, from 6 to 35 shows 39, and the
			// remaining values (3 to 5, and 36 or more) show 38.
			if ( frameNumber < 3 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 37 );
			} else if ( frameNumber >= 6 && frameNumber < 36 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 39 );
			} else {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 38 );
			}
			break;
		
		// 地面落下装置
		case 8:
		case 72:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y;
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ );
			mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, thisMecha.angle );
			// Plays the rumble once per record. The flag Initialize set for id 8 means this only
			// sounds for an id 72 record whose flag is still 0.
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				AudioManager.SeOut( SeDataIndex.SE_RUMBLE );
				thisMecha.parameters[ 0 ] = 1;
			}
			break;
			
		// アリ？
		case 60:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y - thisMecha.parameters[ 3 ] * 0.5f;
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				thisMecha.parameters[ 0 ] = 1;
			}
			// Once parameters[0] reaches 2, the piece moves from half of parameters[3] below the
			// top edge to half above it, anchors at its middle and takes the record's angle.
			if ( thisMecha.parameters[ 0 ] >= 2 ) {
				// にゅっと伸びる
				gposY = thisMecha.topLeft.y + thisMecha.parameters[ 3 ] * 0.5f;
				mechaParts[ 0 ].GetComponent<PartsSet>().SetAnchor( SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER );
				mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, thisMecha.angle );
			} else {
				// Before that, the image is chosen from the angle: (int)angle % 180 / 45 gives 0
				// to 3 for angles from 0 up, and 3 is folded onto 1. For example, 90 gives image 6
				// and 135 gives image 5.
				int		ReversalNumber = ( int )thisMecha.angle % 180 / 45;
				if ( ReversalNumber == 3 ) {
					ReversalNumber = 1;
				}
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 6, 4 + ReversalNumber );
			}
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ );

			break;

		// チェッカーが見てる
		case 9:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y;
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ );
			// Nine frames, each held for two ticks of parameters[4].
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BIRD + thisMecha.parameters[ 4 ] / 2 % 9 );
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				AudioManager.SeOut( SeDataIndex.SE_BIRD );
				thisMecha.parameters[ 0 ] = 1;
			}
			break;
		
		// どっかぁん
		case 10:
			// Break frames advance every 5 ticks of parameters[0], offsets 0 to 4 for ticks 1 to
			// 24. At 25 both top corners move to -100000 and the piece is hidden.
			if ( thisMecha.parameters[ 0 ] > 0 ) {
				if ( thisMecha.parameters[ 0 ] / 5 < 5 ) {
					mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_CRASHABLE_BLOCK + thisMecha.parameters[ 0 ] / 5 );
				} else {
					thisMecha.topLeft.y = thisMecha.topRight.y = -100000;
					mechaParts[ 0 ].SetActive( false );
				}
			}
			break;
		
		// 朽ちた扉
		case 11:
			// The door follows the corners only while parameters[6] is 0, 50 below the top edge.
			if ( thisMecha.parameters[ 6 ] == 0 ) {
				gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
				gposY = thisMecha.topLeft.y - 50;
				mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
			}
			break;
		
		// 見えぬ壁
		case 12:
			// Stages 0 and 1 rebuild both meshes from the corners; stage 1 then moves to 2, after
			// which this case leaves the meshes as they are.
			if ( thisMecha.parameters[ 6 ] == 0 || thisMecha.parameters[ 6 ] == 1 ) {
				int wallHeight = ( int )( thisMecha.topLeft.y - 2000 - 1024 );
				// The wall shifts left by parameters[0] rounded down to a multiple of 1024. For
				// example, 2500 shifts it 2048. wallHeight puts the bottom 3024 below the top
				// edge.
				int shift = ( thisMecha.parameters[ 0 ] / 1024 ) * 1024;
				float left = thisMecha.topLeft.x - shift;
				float right = thisMecha.topRight.x - shift;
				float top1 = thisMecha.topLeft.y;
				float top2 = thisMecha.topRight.y;
				
				// upper
				WallScript		WS1 = mechaParts[ 0 ].GetComponent<WallScript>();
				// Vertex order is 0 top-left, 1 bottom-left, 2 bottom-right, 3 top-right. The two
				// left vertices take the shifted left x and the two right ones the shifted right
				// x, and the bottoms share wallHeight.
				WS1.vertices[ 0 ].x = WS1.vertices[ 1 ].x = left;
				WS1.vertices[ 2 ].x = WS1.vertices[ 3 ].x = right;
				WS1.vertices[ 1 ].y = WS1.vertices[ 2 ].y = wallHeight;
				WS1.vertices[ 0 ].y = top1;
				WS1.vertices[ 3 ].y = top2;
				WS1.SetUp();
				
				// under
				WallScript		WS2 = mechaParts[ 1 ].GetComponent<WallScript>();
				// The lower strip's vertices are written relative to its own transform's y. It
				// spans x 0 to (right - left) and a 120-unit band below each top corner. After
				// editing vertices, SetUp is called to rebuild the mesh.
				float posY = mechaParts[ 1 ].transform.position.y;
				WS2.vertices[ 0 ].x = WS2.vertices[ 1 ].x = 0; 
				WS2.vertices[ 2 ].x = WS2.vertices[ 3 ].x = right - left; 
				WS2.vertices[ 0 ].y = top1 - posY;
				WS2.vertices[ 1 ].y = top1 - 120 - posY;
				WS2.vertices[ 2 ].y = top2 - 120 - posY;
				WS2.vertices[ 3 ].y = top2 - posY;
				WS2.SetUp();
				
				// 第二段階
				if ( thisMecha.parameters[ 6 ] == 1 ) {
					thisMecha.parameters[ 6 ] = 2;
				}
			}
			break;
		
		// たづなUP
		case 13:
		case 14:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y - ( thisMecha.topRight.x - thisMecha.topLeft.x ) / 2;
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
			// parameters[4] above 10 hides the piece. From 2 to 10, alpha is (11 - value) * 0.1: 2
			// gives 0.9, 6 gives 0.5 and 10 gives 0.1.
			if ( thisMecha.parameters[ 4 ] > 10 ) {
				mechaParts[ 0 ].SetActive( false );
			} else if ( thisMecha.parameters[ 4 ] > 1 ) {
				FadeColor.a = ( 11 - thisMecha.parameters[ 4 ] ) * 0.1f;
				mechaParts[ 0 ].GetComponent<PartsSet>().SetColor( FadeColor );
			}
			break;
		
		case 15:
		case 16:
			// swing = parameters[1] * sin(parameters[2] tenths of a degree). For example,
			// parameters[1] = 40 and parameters[2] = 900 give sin 90 = 1 and a swing of 40.
			float swing = thisMecha.parameters[ 1 ] * Mathf.Sin( thisMecha.parameters[ 2 ] * 0.1f * Mathf.Deg2Rad );
			gposY = thisMecha.topLeft.y - swing;
			gposX = thisMecha.topLeft.x;
			
			// Walks the six plate pieces with the same offsets as Initialize. After the left
			// middle (k = 1), gposX advances by parameters[0] - 64. At k = 2 it jumps to the right
			// plate and the y flips from top - swing to top + swing, so one plate dips while the
			// other rises.
			for ( int k = 0; k < 6; k++ ) {
				mechaParts[ k ].transform.position = new Vector3( gposX, gposY, distZ + 0.1f );
				if ( k == 1 || k == 4 ) {
					gposX += thisMecha.parameters[ 0 ]- 64;
				} else if ( k == 2 ) {
					gposY = thisMecha.topLeft.y + swing;
					gposX = thisMecha.topRight.x - thisMecha.parameters[ 0 ];
				} else {
					gposX += 32;
				}
			}
			// The pole joins the plate centres. The horizontal run is the width minus
			// parameters[0] and the rise is 2 * swing, so its length and angle are recomputed each
			// tick. Piece 7, the centre, is not moved.
			float rodAngle = Mathf.Atan2( swing * 2, thisMecha.topRight.x - thisMecha.topLeft.x - thisMecha.parameters[ 0 ] );
			float ropeLength = Mathf.Sqrt( swing * swing * 4 + ( thisMecha.topRight.x - thisMecha.topLeft.x - thisMecha.parameters[ 0 ] ) * ( thisMecha.topRight.x - thisMecha.topLeft.x - thisMecha.parameters[ 0 ] ) );
			mechaParts[ 6 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_BALANCE_POLE, 0, 10, ( int )ropeLength );
			mechaParts[ 6 ].transform.eulerAngles = new Vector3( 0, 0, rodAngle * Mathf.Rad2Deg );
			break;
		case 17:
			// The belt scrolls only while parameters[2] is 1. parameters[3] is a texture offset
			// kept in 0 to 127 by & 127, so a step below 0 wraps; for example, 0 - 4 becomes 124.
			if ( thisMecha.parameters[ 2 ] == 1 ) {
				float bridgeHeightDiff = thisMecha.topRight.y - thisMecha.topLeft.y;
				int bridgeLength = ( int )Mathf.Sqrt( blockMinimumSize * blockMinimumSize + bridgeHeightDiff * bridgeHeightDiff );
				int bridgePartsCount = ( bridgeLength + 384 - 1 - 80 ) / 384;
				if ( thisMecha.parameters[ 0 ] >= 0 ) {
					// Forward speed is parameters[0] / 2 per tick; for example, 8 moves the offset
					// down by 4.
					thisMecha.parameters[ 3 ] = ( thisMecha.parameters[ 3 ] - thisMecha.parameters[ 0 ] / 2 ) & 127;
				} else {
					// Reverse speed comes from parameters[0] + 12, with any non-negative half
					// replaced by -2, giving a step of -1. For example, -20 gives -8 and a step of
					// -4, while -6 gives 6, which becomes -2 and a step of -1.
					int	bridgeMoveCount = thisMecha.parameters[ 0 ] + 12;
					if ( bridgeMoveCount / 2 >= 0 ) {
						bridgeMoveCount = -2;
					}
					thisMecha.parameters[ 3 ] = ( thisMecha.parameters[ 3 ] + bridgeMoveCount / 2 ) & 127;
				}
				for ( int j = 0; j < bridgePartsCount; j++ ) {
					mechaParts[ j ].GetComponent<PartsSet>().SetPartsLeft( 0, PartsSet.P_BELTCONVEYOR, thisMecha.parameters[ 3 ] );
				}
			}
			break;

		// 光るブロック
		case 19:
			// When parameters[0] first equals parameters[1], the break sound plays and the effect
			// spawns 50 below the top edge. The null check on slot 1 keeps this to one time.
			if ( thisMecha.parameters[ 0 ] == thisMecha.parameters[ 1 ] ) {
				if ( mechaParts[ 1 ] == null ) {
					AudioManager.SeOut( SeDataIndex.SE_FRAGILE_BLOCK );
					gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
					gposY = thisMecha.topLeft.y - 50;
					mechaParts[ 1 ] = ( GameObject ) Instantiate(
							prefabEffect[ 0 ],
							new Vector3( gposX, gposY, distZ ),
							Quaternion.identity );
				}
			} else if ( thisMecha.parameters[ 0 ] > thisMecha.parameters[ 1 ] ) {
				// After that, the block fades by 0.2 per tick past the break point. For example, 3
				// ticks past gives alpha 0.4, and at 5 ticks alpha reaches 0 and the block is
				// hidden.
				FadeColor.a = 1 - ( thisMecha.parameters[ 0 ] - thisMecha.parameters[ 1 ] ) * 0.2f;
				if ( FadeColor.a > 0 ) {
					mechaParts[ 0 ].GetComponent<PartsSet>().SetColor( FadeColor );
				} else {
					mechaParts[ 0 ].SetActive( false );
				}
			}
			break;

		// ばねブロック
		case 20:
			// A small state machine in parameters[0]. States 1 and 3 show image 34 and move to 2
			// or 4. States 2 and 4 count parameters[9] up to 10, then show image 35 or 33 and
			// settle in state 5, which this case leaves alone.
			if ( thisMecha.parameters[ 0 ] == 1 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 34 );
				thisMecha.parameters[ 0 ] = 2;
			} else if ( thisMecha.parameters[ 0 ] == 2 ) {
				thisMecha.parameters[ 9 ]++;
				if ( thisMecha.parameters[ 9 ] >= 10 ) {
					mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 35 );
					thisMecha.parameters[ 0 ] = 5;
				}
			} else if ( thisMecha.parameters[ 0 ] == 3 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 34 );
				thisMecha.parameters[ 0 ] = 4;
			} else if ( thisMecha.parameters[ 0 ] == 4 ) {
				thisMecha.parameters[ 9 ]++;
				if ( thisMecha.parameters[ 9 ] >= 10 ) {
					mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 33 );
					thisMecha.parameters[ 0 ] = 5;
				}
			}
			break;
		
		// 魔王の矢
		case 32:
		case 132:
			bool	bAttachLarge = false;
			// Each arrow set owns four consecutive images, picked by parameters[9]. After the
			// arrows, imageIndex is lowered by one to address the bottom arrow's frames.
			int		imageIndex = 118 + 4 * thisMecha.parameters[ 9 ];
			for ( i = 0; i < 4; i++ ) {
				// For each of the four arrows whose parameters[4+i] is non-zero, paraf holds x, y
				// and total width in three consecutive entries. The head is 18 wide and the tail
				// 18 wide at x + width - 18. The shaft covers width - 36 from x + 18 and is drawn
				// only when the width exceeds 36. For a width of 100, the pieces sit at x, x + 18
				// and x + 82.
				if ( thisMecha.parameters[ 4 + i ] != 0 ) {
					gposX = thisMecha.paraf[ i * 3 ];
					gposY = thisMecha.paraf[ i * 3 + 1 ];
					int	ArrowWidthParameter = ( int )thisMecha.paraf[ i * 3 + 2 ];
					mechaParts[ i * 3 ].transform.position = new Vector3( gposX, gposY, distZ );
					mechaParts[ i * 3 ].GetComponent<PartsSet>().SetParts( 0, imageIndex, 0, 18, 18 );
					mechaParts[ i * 3 ].SetActive( true );
					if ( ArrowWidthParameter > 36 ) {
						mechaParts[ i * 3 + 1 ].transform.position = new Vector3( gposX + 18, gposY, distZ );
						mechaParts[ i * 3 + 1 ].GetComponent<PartsSet>().SetParts( 0, imageIndex, 18, 20, ArrowWidthParameter - 36 );
						mechaParts[ i * 3 + 1 ].SetActive( true );
					} else {
						mechaParts[ i * 3 + 1 ].SetActive( false );
					}
					// Any shown arrow shorter than parameters[2] forces the bottom arrow onto its
					// fixed frame below.
					if ( ArrowWidthParameter < thisMecha.parameters[ 2 ] ) {
						bAttachLarge = true;
					}
					mechaParts[ i * 3 + 2 ].transform.position = new Vector3( gposX +  ArrowWidthParameter - 18, gposY, distZ );
					mechaParts[ i * 3 + 2 ].GetComponent<PartsSet>().SetParts( 0, imageIndex, 38, 18, 18 );
					mechaParts[ i * 3 + 2 ].SetActive( true );
				} else {
					mechaParts[ i * 3 ].SetActive( false );
					mechaParts[ i * 3 + 1 ].SetActive( false );
					mechaParts[ i * 3 + 2 ].SetActive( false );
				}
			}
			imageIndex--;
			// The bottom arrow's frame depends on the ticks since parameters[3]. Below 24 it
			// alternates between two frames every 6 ticks. From 24 to 59 it cycles three frames;
			// for example, 30 gives (5 - 4) % 3 = 1. From 60 it is hidden unless the short-arrow
			// rule above shows it.
			int		attachShift = thisMecha.parameters[ 0 ] - thisMecha.parameters[ 3 ];
			if ( attachShift < 24 ) {
				mechaParts[ 12 ].GetComponent<PartsSet>().SetParts( 0, imageIndex - attachShift / 6 % 2 );
				mechaParts[ 12 ].SetActive( true );
			} else if ( attachShift < 60 ) {
				mechaParts[ 12 ].GetComponent<PartsSet>().SetParts( 0, imageIndex - ( attachShift / 6 - 4 ) % 3 );
				mechaParts[ 12 ].SetActive( true );
			} else {
				mechaParts[ 12 ].SetActive( false );
			}
			if ( bAttachLarge ) {
				mechaParts[ 12 ].GetComponent<PartsSet>().SetParts( 0, imageIndex );
				mechaParts[ 12 ].SetActive( true );
			}
			break;

		// ビューフォート水流
		case 34:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y;
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ );
			break;

		// toi toi交互ビューフォート
		case 35:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y;
			mechaParts[ 3 ].transform.position = new Vector3( gposX, gposY, distZ );
			break;

		// 見開き探せ
		case 36:
			int PairCount = ( int )( blockMinimumSize / 100 ) * 2 - 1;
			gposX = thisMecha.topLeft.x + 50;
			gposY = thisMecha.topLeft.y;
			for ( i = 0; i < PairCount; i++ ) {
				// The top row is re-framed with a different phase, (parameters[9] + 7i) / 6 & 3,
				// and alternate columns are pushed 0.1 back in z. The lower rows keep the frame
				// formula Initialize used.
				mechaParts[ i ].transform.position = new Vector3( gposX + i * 50, gposY, distZ + i % 2 * 0.1f );
				mechaParts[ i ].GetComponent<PartsSet>().SetParts( 0, 108 + ( ( thisMecha.parameters[ 9 ] + i * 7 ) / 6 & 3 ) );
				
				for ( int j = 0; j < 5; j++ ) {
					mechaParts[ ( j + 1 ) * PairCount + i ].transform.position = new Vector3( gposX + i * 50, gposY - 1224 - 264 * j, distZ );
					mechaParts[ ( j + 1 ) * PairCount + i ].GetComponent<PartsSet>().SetParts( 0, 108 + ( thisMecha.parameters[ 9 ] / 6 + i & 3 ), 0, 128, 128, 960, 272, 272 );
				}
			}
			
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				thisMecha.parameters[ 0 ] = 1;
			}
			break;

		// てっぱんねる、３方向
		case 37:
		case 38:
		case 39:
			gposX = ( thisMecha.topLeft.x + thisMecha.topRight.x ) * 0.5f;
			gposY = thisMecha.topLeft.y;
			// Same back-and-forth frame fold as Initialize: 0, 1, 2, 3, 2, 1.
			int periodCount = ( thisMecha.parameters[ 4 ] / 6 ) % 6;
			if ( periodCount >= 4 ) {
				periodCount = 6 - periodCount;
			}
			mechaParts[ 0 ].transform.position = new Vector3( gposX, gposY, distZ );
			if ( thisMecha.mechanicsId == 37 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 101 + periodCount );
			} else if ( thisMecha.mechanicsId == 38 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 101 + periodCount );
				mechaParts[ 0 ].transform.eulerAngles = new Vector3( 0, 0, thisMecha.paraf[ 0 ] );
			} else {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, 97 + periodCount );
			}
			
			if ( thisMecha.parameters[ 0 ] == 0 ) {
				thisMecha.parameters[ 0 ] = 1;
			}
			break;

		// 100
		case 100:
		case 101:
			// A positive parameters[1] marks the item as taken this tick. It is set to -1 so this
			// runs once, the old effect is replaced by the pickup effect at the item's position,
			// and that effect destroys itself after one second. The item is then shown only while
			// parameters[1] is not negative.
			if ( thisMecha.parameters[ 1 ] > 0 ) {
				thisMecha.parameters[ 1 ] = -1;
				DestroyImmediate( mechaParts[ 1 ] );
				gposX = mechaParts[ 0 ].transform.position.x;
				gposY = mechaParts[ 0 ].transform.position.y;
				mechaParts[ 1 ] = ( GameObject ) Instantiate(
						prefabEffect[ 2 ], new Vector3( gposX, gposY, distZ ), Quaternion.identity );
				Destroy( mechaParts[ 1 ], 1 );
			}
			mechaParts[ 0 ].SetActive( thisMecha.parameters[ 1 ] >= 0 );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_MEDAL + thisMecha.parameters[ 0 ] / 2 );
			if ( ! mechaParts[ 0 ].activeSelf && thisMecha.parameters[ 1 ] >= 0 ) {
				mechaParts[ 1 ].SetActive( true );
			}
			break;
		
		// 百万
		case 102:
		case 103:
		case 104:
		case 105:
		case 106:
		case 107:
			// Same collection step as ids 100/101, with the larger pickup effect, which lasts 0.8
			// seconds. Here the activeSelf check runs before the item's visibility is updated.
			if ( thisMecha.parameters[ 1 ] > 0 ) {
				thisMecha.parameters[ 1 ] = -1;
				DestroyImmediate( mechaParts[ 1 ] );
				gposX = mechaParts[ 0 ].transform.position.x;
				gposY = mechaParts[ 0 ].transform.position.y;
				mechaParts[ 1 ] = ( GameObject ) Instantiate(
						prefabEffect[ 4 ], new Vector3( gposX, gposY, distZ ), Quaternion.identity );
				Destroy( mechaParts[ 1 ], 0.8f );
			}
			if ( ! mechaParts[ 0 ].activeSelf && thisMecha.parameters[ 1 ] >= 0 ) {
				mechaParts[ 1 ].SetActive( true );
			}
			mechaParts[ 0 ].SetActive( thisMecha.parameters[ 1 ] >= 0 );
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 8, ITEM_IMAGE_ID[ thisMecha.mechanicsId - 102 ] + thisMecha.parameters[ 0 ] / 4, 0, 80, 160, 80, 160  );
			break;
		
		case 108:
			// Once parameters[0] is positive, both top corners move to -100000 and the piece is
			// hidden. The pulse below keeps running.
			if ( thisMecha.parameters[ 0 ] > 0 ) {
				thisMecha.topLeft.y = thisMecha.topRight.y = -100000;
				mechaParts[ 0 ].SetActive( false );
			}
			thisMecha.parameters[ 2 ]++;
			// The pulse scale is 1 + 0.1 * sin(parameters[2] * pi / 12), a 24-tick cycle. For
			// example, tick 6 gives 1.1 and tick 18 gives 0.9.
			float YAYscale = Mathf.Sin( thisMecha.parameters[ 2 ] * Mathf.PI / 12 ) * 0.1f + 1;
			mechaParts[ 0 ].transform.localScale = new Vector3( YAYscale, YAYscale, 1 );
			break;

		// 種取
		case 160:
		case 161:
		case 162:
		case 163:
		case 170:
		case 171:
			// A positive parameters[1] becomes -1 and hides the piece. Because only positive
			// values are changed, once hidden it stays hidden.
			if ( thisMecha.parameters[ 1 ] > 0 ) {
				thisMecha.parameters[ 1 ] = -1;
			}
			mechaParts[ 0 ].SetActive( thisMecha.parameters[ 1 ] >= 0 );
			break;
		
		// リバーススイッチ
		case 400:
		case 401:
			// Re-frames the wind with the same five-frame cycle Initialize used and shows it only
			// while parameters[3] is 0. The rotation set in Initialize is kept.
			mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 0, PartsSet.P_WIND + thisMecha.parameters[ 1 ] / 6 % 5, 0, 320, 1280, 80, 320 );
			mechaParts[ 0 ].SetActive( thisMecha.parameters[ 3 ] == 0 );
			break;
		
		// 溶岩
		case 1002:
			WallScript WWS = mechaParts[ 0 ].GetComponent<WallScript>();
			// parameters[1] counts ticks and is added to every UV y before dividing by 512,
			// scrolling the lava texture by 1/512 per tick. For example, a top y of 1000 after 24
			// ticks gives uvs[0].y = 1024 / 512 = 2.0.
			thisMecha.parameters[ 1 ]++;
			int bottomY = thisMecha.parameters[ 0 ] + thisMecha.parameters[ 1 ];
			int topLeftY = ( int )thisMecha.topLeft.y + thisMecha.parameters[ 1 ];
			int topRightY = ( int )thisMecha.topRight.y + thisMecha.parameters[ 1 ];
			WWS.uvs[ 1 ].y = bottomY / 512.0f;
			WWS.uvs[ 2 ].y = bottomY / 512.0f;
			WWS.uvs[ 0 ].y = topLeftY / 512.0f;
			WWS.uvs[ 3 ].y = topRightY / 512.0f;
			WWS.SetUp();
			break;

		case 1600:
			// parameters[5] is an animation offset added to the image chosen in Initialize, using
			// the same set-3/set-4 split at 50.
			if ( thisMecha.parameters[ 4 ] < 50 ) {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 3, thisMecha.parameters[ 4 ] + thisMecha.parameters[ 5 ] );
			} else {
				mechaParts[ 0 ].GetComponent<PartsSet>().SetParts( 4, thisMecha.parameters[ 4 ] - 50 + thisMecha.parameters[ 5 ] );
			}
			break;
		}
	}
	
	/// <summary>
	/// These accessors return fixed fallbacks (-1, -1 and false) before Initialize has stored a
	/// record. ResetBeam clears isBeam on the shared record, so IsBeam then returns false for every
	/// reader of that record.
	/// </summary>
	public float	GetRightPosition()
	{
		if ( thisMecha == null ) {
			return -1;
		}
		return thisMecha.topRight.x;
	}
	
	public int	GetId()
	{
		if ( thisMecha == null ) {
			return -1;
		}
		return thisMecha.id;
	}
	
	public bool	IsBeam()
	{
		if ( thisMecha == null ) {
			return false;
		}
		return thisMecha.isBeam;
	}
	
	public void		ResetBeam()
	{
		if ( thisMecha == null ) {
			return;
		}
		thisMecha.isBeam = false;
	}

	/// <summary>
	/// Sinks the moving-floor planks that overlap the span from startX to endX. Other ids are
	/// ignored.
	/// </summary>
	public void	BridgeDown( float startX, float endX )
	{
		if ( thisMecha == null ) {
			return;
		}
		float	leftX;
		float	rightX;
		float	gposY;
		float	distz = 0.95f;
	
		switch( thisMecha.mechanicsId ) {
		// 動く床
		case 1:
			int		max = thisMecha.parameters[ 3 ];
			for ( int i = 0; i < max; i++ ) {
				leftX = thisMecha.paraf[ 4 + i * 3 ];
				rightX = thisMecha.paraf[ 7 + i * 3 ];
				// A plank overlaps when its right end is at or past startX and its left end at or
				// before endX. For example, the span 150 to 300 catches a plank from 100 to 200
				// but not one from 310 to 400.
				if ( rightX >= startX && leftX <= endX ) {
					// Once the broken plank has fallen (parameters[1] == 1), it is left at the
					// pose ResetParts gives it.
					if ( i == thisMecha.parameters[ 2 ] && thisMecha.parameters[ 1 ] == 1 ) {
						continue;
					}
					leftX = ( thisMecha.paraf[ 4 + i * 3 ] + thisMecha.paraf[ 7 + i * 3 ] ) * 0.5f;
					// The plank is drawn 20 below its resting centre. The next ResetParts call
					// recomputes the centre from paraf, which lifts it back.
					gposY = ( thisMecha.paraf[ 5 + i * 3 ] + thisMecha.paraf[ 8 + i * 3 ] ) * 0.5f - 20;
					mechaParts[ i ].transform.position = new Vector3( leftX, gposY, distz + 0.1f );
					// Touching the broken plank while it is marked broken (parameters[0] == 1)
					// sets parameters[1] to 1. ResetParts then moves that plank to its fallen
					// pose.
					if ( i == thisMecha.parameters[ 2 ]  && thisMecha.parameters[ 0 ] == 1 ) {
						// もど去れ
						thisMecha.parameters[ 1 ] = 1;
					}
				}
			}
			break;
		}
	}

	void Update()
	{

	}
}
