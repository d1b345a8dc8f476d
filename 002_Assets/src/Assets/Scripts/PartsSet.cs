/*
 * Looks up pixel rectangles in static int tables and applies them to a sprite built on
 * SimpleSprite. Each table is a flat array of four-int records: x, y, width, height. A set number
 * indexes TABLES to pick the table, and a parts number n reads entries 4n to 4n+3 of that table.
 * The shorter SetParts overloads fill any width or height not given from the record, then hand off
 * to the seven-argument form. That form, and the one taking a top margin, call SetSize,
 * SetPixelDimensions and SetLowerLeftPixel in that order. AdjustLeft and AdjustRight later shift
 * vertex heights on the built mesh and copy the result into the public vertices array.
 */
using UnityEngine;

/// <summary>
/// The constants below are plain ints passed as partsNo. Numbers between them, such as 8 or 10 to
/// 12, have no named constant here.
/// </summary>
public class PartsSet : SimpleSprite
{
  //---飛行系---

  //ドリル飛行バルーン
  public const int P_BALOON_DRILL = 0;

  //カエル飛行バルーン
  public const int P_BALOON_FROG = 1;

  //翼付き飛行バルーン
  public const int P_BALOON_WING = 2;

  //エアセット飛行バルーン
  public const int P_BALOON_AIRRIDE = 3;

  //ジャンプ台飛行バルーン
  public const int P_BALOON_JUMP = 4;

  //加速飛行バルーン
  public const int P_BALOON_SPEEDUP = 5;

  //滑空バイク
  public const int P_BIKE_GLIDER = 6;

  //颱風バイク
  public const int P_BIKE_PROPELLER = 7;

  //噴射バイク
  public const int P_BIKE_ROCKET = 9;


  //---接触系---

  //シャボン玉
  public const int P_BUBBLE = 13;

  //毒シャボン玉
  public const int P_BUBBLE_POISON = 14;

  //クモの巣
  public const int P_COBWEB = 15;

  //時間制限カウントダウン
  public const int P_COUNTDOWN_1 = 16;
  /// <summary>
  /// The countdown steps are consecutive, 16 to 20, so step k is P_COUNTDOWN_1 + k - 1. For
  /// example, step 3 gives 18.
  /// </summary>
  public const int P_COUNTDOWN_2 = 17;
  public const int P_COUNTDOWN_3 = 18;
  public const int P_COUNTDOWN_4 = 19;
  public const int P_COUNTDOWN_5 = 20;

  //スイッチ
  public const int P_SWITCH = 33;

  //トランポリン
  public const int P_TRAMPOLINE = 36;

  //トゲ
  public const int P_NEEDLE = 37;

  //トゲブロック
  public const int P_NEEDLE_BLOCK = 40;

  //落下ブロック
  public const int P_FALLING_BLOCKS = 41;
  public const int P_FALLING_BLOCK = 42;

  //メダル
  public const int P_MEDAL = 43;

  //移動ブロック
  public const int P_MOVING_BLOCK = 55;

  //岩
  public const int P_ROCK = 56;

  //取得演出
  public const int P_GET_COIN = 57;
  public const int P_GET_COIN_BASE = 58;

  //橋
  public const int P_BRIDGE_NORMAL = 59;
  public const int P_BRIDGE_BROKEN = 60;
  public const int P_BRIDGE_POLE = 61;

  //貫通バイク
  public const int P_BIKE_DRILL = 62;

  //(追加)無敵風
  public const int P_WIND = 66;

  //(追加)大砲
  public const int P_CANNON = 71;
  public const int P_CANNON_BASE = 72;
  public const int P_BIRD = 73;

  //シーソー
  public const int P_BALANCE_POLE = 82;
  public const int P_BALANCE_PLATE = 83;
  public const int P_BALANCE_CENTER = 84;

  //壊せるブロック
  public const int P_CRASHABLE_BLOCK = 85;
  public const int P_CRASH_BLOCK_1 = 86;


  //---水中系---

  //カエルバイク
  public const int P_BIKE_FROG = 90;

  //アクアバイク
  public const int P_FISH_AQUA = 97;

  //夢石バイク
  public const int P_FISH_PISCES = 101;

  //ベルトコンベア
  public const int P_BELTCONVEYOR_L = 105;
  public const int P_BELTCONVEYOR_R = 106;
  public const int P_BELTCONVEYOR = 107;

  //(追加)炎
  public const int P_FIRE = 108;
  //(追加)波
  public const int P_WAVE = 112;
  public const int P_MARUTA = 113;


  //チョックライダー
  public const int P_BEAM_FIGHTER = 114;
  /// <summary>
  /// The three notice records are consecutive, 115 to 117.
  /// </summary>
  public const int P_BEAM_NOTICE_1 = 115;
  public const int P_BEAM_NOTICE_2 = 116;
  public const int P_BEAM_NOTICE_3 = 117;
  public const int P_LASER = 118;

  public const int P_FRAIL_BLOCK = 123;


  //沼
  public const int P_SWAMP = 124;

  public const int P_BIKE_WING = 125;

  //ゲージ
  public const int P_FROG_METER = 129;
  public const int P_FROG_METER_FULL = 130;

  /// <summary>
  /// The three helmet records are consecutive, 131 to 133.
  /// </summary>
  public const int P_WATER_HELMET_1 = 131;
  public const int P_WATER_HELMET_2 = 132;
  public const int P_WATER_HELMET_3 = 133;
  public const int P_WATER_BUBBLE = 134;
  public const int P_DIE_FLOOR = 135;

  /// <summary>
  /// Ten numbers, 136 to 145, lie between P_NUMBER_0 and P_METER, and only 136 is named.
  /// </summary>
  public const int P_NUMBER_0 = 136;

  public const int P_METER = 146;

  public const int P_EDGE_LEFT = 147;

  public const int P_EDGE_RIGHT = 148;
  public const int P_EDGE_BOTTOM = 149;

  public const int P_WATER_SCREEN_TOP = 150;

  /// <summary>
  /// setNo 0. This table holds 151 records, so valid partsNo run from 0 to 150. Records 21 to 32
  /// all hold the same rectangle, so those parts draw identical pixels. For example, partsNo 33
  /// reads entries 132 to 135: 1165, 594, 192, 192.
  /// </summary>
  private static int[] PARTS_TABLE_01 =
  {
    387, 1369,128, 128,
    387, 1499,128, 128,
    387, 1629,128, 128,
    387, 1759,128, 128,
    387, 1889,128, 128,
    1071, 1351,128, 128,
    1545,  814,202,  64,
    909,  814,316,  65,
    1227,  814,316,  65,
    1749,  814,200,  64,
    1217, 1221,200,  64,
    1419, 1221,200,  64,
    1621, 1221,200,  64,
    1,    1235,384, 384,
    1,    1621,384, 384,
    1347, 1544, 96,  96,
    1217, 1677,123, 125,
    1217, 1804,123, 125,
    1347, 1287,123, 125,
    1472, 1287,123, 125,
    1597, 1287,123, 125,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1357,  464, 80,  80,
    1165,  594,192, 192,
    1767,  387,192, 192,
    1767,  581,192, 192,
    1217, 1931,100, 100,
    1359,  594, 64,  96,
    1359,  692, 64,  96,
    1961,  387, 64,  96,
    1445,  633,256, 128,
    843,  387,600,  75,
    1722, 1287,100, 100,
    1239,  881,160, 160,
    1401,  881,160, 160,
    1563,  881,160, 160,
    1725,  881,160, 160,
    1887,  881,160, 160,
    909, 1059,160, 160,
    909, 1221,160, 160,
    909, 1383,160, 160,
    909, 1545,160, 160,
    909, 1707,160, 160,
    909, 1869,160, 160,
    1071, 1059,160, 160,
    209, 2007, 40,  40,
    1679,    1,320, 320,
    1347, 1970, 72,  72,
    1691, 1414, 72,  72,
    1679,  323,100,  50,
    1781,  323,100,  50,
    1961,  485, 50, 110,
    1609, 1059,144, 128,
    1755, 1059,144, 128,
    1901, 1059,144, 128,
    1071, 1221,144, 128,
    843,  594,320,  80,
    843,  676,320,  80,
    1445,  387,320,  80,
    1445,  469,320,  80,
    1445,  551,320,  80,
    1067,  881,170, 153,
    1411, 1059,196, 102,
    1961,  597, 80,  80,
    1961,  679, 80,  80,
    1347, 1642, 80,  80,
    1347, 1724, 80,  80,
    1347, 1806, 80,  80,
    1347, 1888, 80,  80,
    1445, 1414, 80,  80,
    1527, 1414, 80,  80,
    1609, 1414, 80,  80,
    411, 2019, 14,  14,
    1,  2007, 90,  40,
    251,2007, 36,  36,
    387, 1235,132, 132,
    909,  881,156, 176,
    521,  1,384, 384,
    907,  1,384, 384,
    1293, 1,384, 384,
    1071,1481,128, 128,
    1071,1611,128, 128,
    1071,1741,128, 128,
    1071,1871,128, 128,
    1217,1287,128, 128,
    1217,1417,128, 128,
    1217,1547,128, 128,
    521, 814,192, 192,
    521,1008,192, 192,
    521,1202,192, 192,
    521,1396,192, 192,
    521,1590,192, 192,
    521,1784,192, 192,
    715, 814,192, 192,
    715,1008,192, 192,
    2001,   1, 40, 128,
    2001, 131, 40, 128,
    843,  464,512, 128,
    1, 1,128,1232,
    131, 1, 128,1232,
    261, 1, 128,1232,
    391, 1, 128,1232,
    521,387,320, 425,
    1823,1221, 64,  64,
    1233,1059,176, 136,
    1883, 323, 56,  56,
    1941, 323, 56,  56,
    1703, 743, 56,  56,
    93,  2007, 56,  32,
    1411, 1163, 56,  56,
    1469, 1163, 56,  56,
    1527, 1163, 56,  56,
    151, 2007, 56,  32,
    1824, 1287,100, 100,
    1926, 1287,100, 100,
    715, 1202,138, 206,
    715, 1410,138, 206,
    715, 1618,138, 206,
    715, 1826,138, 206,
    2013,  485, 32, 108,
    1703,  633, 32, 108,
    521, 1978, 72,  64,
    595, 1978, 72,  64,
    1951,  814, 72,  64,
    387, 2019, 22,  22,
    1347,1414, 96, 128,
    843,  758, 54,  54,
    899,  758, 54,  54,
    955,  758, 54,  54,
    1011,  758, 54,  54,
    1067,  758, 54,  54,
    1831, 1414, 54,  54,
    1887, 1414, 54,  54,
    1943, 1414, 54,  54,
    1445, 1496, 54,  54,
    1445, 1552, 54,  54,
    1445, 1608, 54,  54,
    1889, 1221, 64,  64,
    1955, 1221, 64,  64,
    1765, 1414, 64,  64,
    411, 2035, 8,   8
  };

  /// <summary>
  /// setNo 1. Blank lines only group records visually; indexing runs straight through them. The
  /// rectangles 331,561,140,146 and 331,709,140,146 each appear twice, at different parts numbers.
  /// </summary>
  private static int[] PARTS_TABLE_02 =
  {
    473, 561,152,132,
    473, 695,152,132,
    473, 829,152,132,
    1, 355,328,132,
    527, 125,465, 80,
    1,   125,524, 116,
    331, 355,360, 80,

    613,   1,392,56,
    455, 305,346, 46,
    1,   551,296, 60,
    479, 243,444, 60,
    331, 437,356, 60,
    613,  59,358, 60,
    1, 923,236, 60,
    1, 675,256, 60,
    1, 737,242, 60,
    1, 799,242, 60,
    1, 243,476, 60,
    1, 613,274, 60,
    1, 489,298, 60,
    627, 561,174, 60,
    693, 355,230, 60,
    1,  1,610,60,
    1,  63,610,60,
    331, 499,336, 60,

    331, 857, 132,132,

    245, 737,78,78,
    245, 817,78,78,

    239, 923,78,78,
    839, 623,78,78,
    919, 623,78,78,

    689,  437,234,54,
    331, 561,140,146,
    331, 709,140,146,

    627, 813,72,72,
    627, 887,72,72,
    707, 877,72,72,
    707, 951,72,72,
    789, 733,72,72,
    863, 733,72,72,
    937, 733,72,72,
    789, 807,72,72,
    789, 881,72,72,
    863, 807,72,72,


    669, 499,216,56,
    925, 243,54,54,

    627, 733,78,78,
    707, 733,80,70,
    737, 623,100,90,
    707, 805,80,70,

    331, 561,140,146,
    331, 709,140,146,

    925, 355,98,98,
    627, 623,108,108,

    1,  861,242,60,
    1,  305,452,48,
    259, 675,54,54,

    789, 955,64,64,
    937, 807,64,64
  };

  /// <summary>
  /// setNo 2. The table holds eight identical one-pixel records at the origin. SetParts(2, n) for
  /// any n from 0 to 7 sets size 1 by 1 and lower-left (0, 1).
  /// </summary>
  private static int[] PARTS_TABLE_03 =
  {
    0, 0, 1, 1,  0, 0, 1, 1,  0, 0, 1, 1,  0, 0, 1, 1,  0, 0, 1, 1,  0, 0, 1, 1,  0, 0, 1, 1,  0, 0, 1, 1
  };

  /// <summary>
  /// setNo 5. There is a single record, so only partsNo 0 is valid. SetParts(5, 0) sets size 152 by
  /// 512 and lower-left (0, 512).
  /// </summary>
  private static int[] PARTS_TABLE_06 =
  {
    0, 0, 152, 512
  };


  /// <summary>
  /// setNo 3. The cells are mostly 256 pixels square on a 258-pixel pitch: x runs 1, 259, 517 and
  /// so on. The rectangle 1291, 259 appears at two parts numbers.
  /// </summary>
  private static int[] PARTS_TABLE_04 =
  {
    1, 1, 256, 256,
    259, 1, 256, 256,
    517, 1, 256, 256,
    775, 1, 256, 256,
    1033, 1, 256, 256,
    1291, 1, 256, 256,
    1549, 1, 256, 256,

    1, 259, 256, 256,
    1, 517, 256, 256,
    1, 775, 256, 256,
    1, 1033, 256, 256,
    1, 1291, 256, 256,
    1, 1549, 256, 256,

    259, 259, 256, 256,
    517, 259, 256, 256,

    259, 1033, 255, 256,
    775, 259, 256, 256,
    1033, 259, 256, 256,
    1291, 259, 256, 256,
    1549, 259, 256, 256,

    259, 517, 256, 256,
    1291, 259, 256, 256,

    259, 775, 256, 256
  };

  /// <summary>
  /// setNo 4. This is the only public table. It is allocated as 200 ints, room for 50 records, so
  /// lookups read whatever has been stored in it at that moment.
  /// </summary>
  public static int[] PARTS_TABLE_05 = new int[200];

  /// <summary>
  /// setNo 6. Unlike tables 01, 02, 04 and 09, whose coordinates start at 1 with 2-pixel gaps,
  /// these coordinates start at 0 with no gap. One record here is also a one-pixel rectangle at the
  /// origin.
  /// </summary>
  private static int[] PARTS_TABLE_07 =
  {
    640, 946,64,64,
    704, 946,64,64,
    784, 948,64,64,
    512, 928,64,88,
    960, 542,64,100,
    896, 646,64,100,
    960, 642,64,100,
    576, 928,64,80,
    640, 866,64,80,
    704, 866,64,80,
    896, 542,64,104,

    768, 256, 256, 158,
    512, 0, 512, 256,
    768, 702, 104, 32,
    512, 256, 256, 256,
    0, 512, 256, 128,
    384, 992, 70, 20,
    768, 734, 98, 20,
    768, 670, 124, 32,
    640, 800, 134, 28,
    640, 768, 144, 32,
    640, 828, 136, 22,
    784, 768, 148, 20,
    640, 850, 140, 16,

    0, 896, 128, 128,
    128, 896, 128, 128,
    512, 672, 128, 128,

    0, 640, 128, 256,
    128, 640, 128, 256,
    256, 512, 128, 256,
    256, 768, 128, 256,

    0, 0, 512, 512,
    784, 788, 64, 80,
    784, 868, 64, 80,
    848, 788, 64, 80,

    512, 800, 128, 128,
    640, 512, 128, 128,
    768, 414, 128, 128,
    0, 0, 1, 1,

    384, 512, 128, 160,
    384, 672, 128, 160,
    384, 832, 128, 160,
    512, 512, 128, 160,
    896, 414, 128, 128,
    640, 640, 128, 128,
    768, 542, 128, 128,
  };

  /// <summary>
  /// setNo 7. The records vary in size, from 64 by 120 up to 512 by 1024.
  /// </summary>
  private static int[] PARTS_TABLE_08 =
  {
    1544,228, 88,  88,
    1672,216, 88,  88,

    1672,0, 96,  96,
    1224,0, 320,  320,

    512,736, 504,  256,

    512,0, 560,  736,

    1072,512, 128,  128,
    1072,640, 128,  128,
    1072,768, 128, 128,

    0,0, 512,  1024,

    1672,96, 64,  120,

    1072,0, 152,  512,
    1544,128, 100,  100,

    1072,896, 128,  128,
    1544,0, 128,  128,
  };

  /// <summary>
  /// setNo 8. There are 72 records of 80 by 80 on an 82-pixel pitch, filling a 12-column by 6-row
  /// grid. Records 0 to 35 run down each column of the first six columns. After that the order
  /// mixes rows and columns: record 36 is at (493, 1), but record 42 is at (575, 1) and record 43
  /// at (657, 1). So partsNo cannot be computed from the grid position with one formula.
  /// </summary>
  private static int[] PARTS_TABLE_09 =
  {
    1,  1, 80, 80,
    1,  83, 80, 80,
    1,  165, 80, 80,
    1,  247, 80, 80,
    1,  329, 80, 80,
    1,  411, 80, 80,
    83,  1, 80, 80,
    83,  83, 80, 80,
    83,  165, 80, 80,
    83,  247, 80, 80,
    83,  329, 80, 80,
    83,  411, 80, 80,
    165,  1, 80, 80,
    165,  83, 80, 80,
    165,  165, 80, 80,
    165,  247, 80, 80,
    165,  329, 80, 80,
    165,  411, 80, 80,
    247,  1, 80, 80,
    247,  83, 80, 80,
    247,  165, 80, 80,
    247,  247, 80, 80,
    247,  329, 80, 80,
    247,  411, 80, 80,
    329,  1, 80, 80,
    329,  83, 80, 80,
    329,  165, 80, 80,
    329,  247, 80, 80,
    329,  329, 80, 80,
    329,  411, 80, 80,
    411,  1, 80, 80,
    411,  83, 80, 80,
    411,  165, 80, 80,
    411,  247, 80, 80,
    411,  329, 80, 80,
    411,  411, 80, 80,

    493,  1, 80, 80,
    493,  83, 80, 80,
    493,  165, 80, 80,
    493,  247, 80, 80,
    493,  329, 80, 80,
    493,  411, 80, 80,
    575,  1, 80, 80,
    657,  1, 80, 80,
    739,  1, 80, 80,
    821,  1, 80, 80,
    903,  1, 80, 80,
    575,  83, 80, 80,
    575,  165, 80, 80,
    575,  247, 80, 80,
    575,  329, 80, 80,
    575,  411, 80, 80,
    657,  83, 80, 80,
    739,  83, 80, 80,
    821,  83, 80, 80,
    903,  83, 80, 80,
    657,  165, 80, 80,
    657,  247, 80, 80,
    657,  329, 80, 80,
    657,  411, 80, 80,
    739,  165, 80, 80,
    821,  165, 80, 80,
    903,  165, 80, 80,
    739,  247, 80, 80,
    739,  329, 80, 80,
    739,  411, 80, 80,
    821,  247, 80, 80,
    903,  247, 80, 80,
    821,  329, 80, 80,
    821,  411, 80, 80,
    903,  329, 80, 80,
    903,  411, 80, 80
  };

  /// <summary>
  /// Index setNo k picks PARTS_TABLE_0(k+1). A setNo or partsNo out of range throws
  /// IndexOutOfRangeException. In the two- and five-argument overloads this happens before any base
  /// call. In the seven- and eight-argument overloads, SetSize and SetPixelDimensions have already
  /// run when it throws.
  /// </summary>
  private static int[][] TABLES = { PARTS_TABLE_01,
                       PARTS_TABLE_02,
                       PARTS_TABLE_03,
                       PARTS_TABLE_04,
                       PARTS_TABLE_05,
                      PARTS_TABLE_06,
                     PARTS_TABLE_07,
                     PARTS_TABLE_08,
                     PARTS_TABLE_09
                    };

  /// <summary>
  /// This array is written only by AdjustLeft and AdjustRight. After either call it holds the four
  /// mesh vertex positions, including the shift.
  /// </summary>
  public UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[4];

  /// <summary>
  /// Source and display size both come from the record, with no margin. For example, SetParts(0, 0)
  /// gives SetSize(128, 128), SetPixelDimensions(128, 128) and lower-left (387, 1369 + 128 = 1497).
  /// </summary>
  public void SetParts(int setNo, int partsNo)
  {
    int i = partsNo * 4;
    this.SetParts(setNo, partsNo, 0,
                  TABLES[setNo][i + 2], TABLES[setNo][i + 2],
                  TABLES[setNo][i + 3], TABLES[setNo][i + 3]);
  }

  /// <summary>
  /// The caller chooses widths while heights still come from the record, so leftMargin with a
  /// smaller sw selects a strip inside the record. For example, SetParts(0, 0, 32, 64, 64) gives
  /// lower-left (419, 1497) and a size of 64 by 128.
  /// </summary>
  public void SetParts(int setNo, int partsNo, int leftMargin, int sw, int dw)
  {
    int i = partsNo * 4;
    this.SetParts(setNo, partsNo, leftMargin,
                  sw, dw,
                  TABLES[setNo][i + 3], TABLES[setNo][i + 3]);
  }

  /// <summary>
  /// The y passed is the record y plus sh rather than plus the record height, so a smaller sh moves
  /// that edge too. For example, record 0 of set 0 with sh 64 gives y 1433.
  /// </summary>
  public void SetParts(int setNo, int partsNo, int leftMargin, int sw, int dw, int sh, int dh)
  {
    int i = partsNo * 4;
    this.SetSize(dw, dh);
    this.SetPixelDimensions(sw, sh);
    this.SetLowerLeftPixel(TABLES[setNo][i] + leftMargin, TABLES[setNo][i + 1] + sh);
  }

  /// <summary>
  /// topMargin is added to y along with sh. For example, SetParts(0, 0, 0, 128, 128, 10, 64, 64)
  /// gives y 1369 + 10 + 64 = 1443.
  /// </summary>
  public void SetParts(int setNo, int partsNo, int leftMargin, int sw, int dw, int topMargin, int sh, int dh)
  {
    int i = partsNo * 4;
    this.SetSize(dw, dh);
    this.SetPixelDimensions(sw, sh);
    this.SetLowerLeftPixel(TABLES[setNo][i] + leftMargin, TABLES[setNo][i + 1] + topMargin + sh);
  }

  /// <summary>
  /// This only moves the sprite and leaves size and pixel dimensions as they are. bottom is added
  /// to the record y with no height added, so passing the record height as bottom matches
  /// SetPartsLeft.
  /// </summary>
  public void SetPartsBottomLeft(int setNo, int partsNo, int left, int bottom)
  {
    int i = partsNo * 4;
    this.SetLowerLeftPixel(TABLES[setNo][i] + left, TABLES[setNo][i + 1] + bottom);
  }

  /// <summary>
  /// This gives the same lower-left that SetParts(setNo, partsNo) would with leftMargin 0, without
  /// touching size.
  /// </summary>
  public void SetPartsLeft(int setNo, int partsNo, int leftMargin)
  {
    int i = partsNo * 4;
    this.SetLowerLeftPixel(TABLES[setNo][i] + leftMargin, TABLES[setNo][i + 1] + TABLES[setNo][i + 3]);
  }

  /// <summary>
  /// Only the width has an accessor; heights are read internally by the SetParts overloads.
  /// </summary>
  public int GetWidth(int setNo, int partsNo)
  {
    int i = partsNo * 4;
    return TABLES[setNo][i + 2];
  }

  /// <summary>
  /// This adds dY to the y of mesh vertices 0 and 3, copies all four vertices into the vertices
  /// field, then calls UpdateVerts, UpdateUVs and base Init in that order. For example, dY -5 moves
  /// a vertex at y 10 to 5.
  /// </summary>
  public void AdjustLeft(int dY)
  {
    UnityEngine.Vector3[] meshVertices = m_spriteMesh.vertices;
    meshVertices[0].y += dY;
    meshVertices[3].y += dY;
    if (meshVertices.Length >= 4 && vertices.Length >= 4)
    {
      for (int i = 0; i < 4; i++)
      {
        vertices[i].x = meshVertices[i].x;
        vertices[i].y = meshVertices[i].y;
        vertices[i].z = meshVertices[i].z;
      }
    }
    m_spriteMesh.UpdateVerts();
    m_spriteMesh.UpdateUVs();
    base.Init();
  }

  /// <summary>
  /// This works like AdjustLeft, except that only vertex 3 is shifted by dY before the copy and
  /// refresh.
  /// </summary>
  public void AdjustRight(int dY)
  {
    UnityEngine.Vector3[] meshVertices = m_spriteMesh.vertices;
    meshVertices[3].y += dY;
    if (meshVertices.Length >= 4 && vertices.Length >= 4)
    {
      for (int i = 0; i < 4; i++)
      {
        vertices[i].x = meshVertices[i].x;
        vertices[i].y = meshVertices[i].y;
        vertices[i].z = meshVertices[i].z;
      }
    }
    m_spriteMesh.UpdateVerts();
    m_spriteMesh.UpdateUVs();
    base.Init();
  }
}
