/*
 * Turns binary stage files into int arrays and caches the most recent one by stage id.
 * ReadStageData maps an id to a resource name, loads it with Resources.Load, and decodes a
 * little-endian int count followed by that count minus one ints. ReadStageDataFromAsset decodes an
 * already loaded TextAsset the same way. Both write into the one static courseData array, so the
 * array a caller gets back is shared and is replaced by the next load. SpriteData and Mechanics
 * are field-only holders with no behavior of their own.
 */
using UnityEngine;

public class Stage {
    public static int[] stageGalaxy = { 1600,
        0, 0, 0, 1600, 0, 
        -1, -1, -1, -1 //predefined for galaxy mode
    };
    public static int[] stageGrandPrix = { 8000, //time limit
        0, 0, 0, 8000, 0,
        -1, -1, -1, 1200, -1, -1, -1, -1, 
        28, 35, 12, 16, 2, 16, -1//predefined for Grand-Prix mode
    };
	
   	/// <summary>
   	/// Indexed by stageId in ReadStageData. There are 18 groups of five names, 90 in all, so valid
   	/// ids run from 0 to 89; for example, id 7 picks "02_3_stage02_ite", and any other id throws
   	/// IndexOutOfRangeException.
   	/// </summary>
   	private	static	string[]	STAGE_FILENAME		={"01_1_stage01_ousi","01_2_stage01_ousi","01_3_stage01_ousi","01_4_stage01_ousi","01_5_stage01_ousi",
		"02_1_stage02_ite","02_2_stage02_ite","02_3_stage02_ite","02_4_stage02_ite","02_5_stage02_ite",
		"03_1_stage03_mizu","03_2_stage03_mizu","03_3_stage03_mizu","03_4_stage03_mizu","03_5_stage03_mizu",
		"04_1_stage04_sasori","04_2_stage04_sasori","04_3_stage04_sasori","04_4_stage04_sasori","04_5_stage04_sasori",
		"05_1_stage05_hitsuji","05_2_stage05_hitsuji","05_3_stage05_hitsuji","05_4_stage05_hitsuji","05_5_stage05_hitsuji",
		"06_1_stage06_futago","06_2_stage06_futago","06_3_stage06_futago","06_4_stage06_futago","06_5_stage06_futago",
		"07_1_stage07_otome","07_2_stage07_otome","07_3_stage07_otome","07_4_stage07_otome","07_5_stage07_otome",
		"08_1_stage08_tenbin","08_2_stage08_tenbin","08_3_stage08_tenbin","08_4_stage08_tenbin","08_5_stage08_tenbin",
		"09_1_stage09_yagi","09_2_stage09_yagi","09_3_stage09_yagi","09_4_stage09_yagi","09_5_stage09_yagi",
		"10_1_stage10_uo","10_2_stage10_uo","10_3_stage10_uo","10_4_stage10_uo","10_5_stage10_uo",
		"11_1_stage11_kani","11_2_stage11_kani","11_3_stage11_kani","11_4_stage11_kani","11_5_stage11_kani",
		"12_1_stage12_sisi","12_2_stage12_sisi","12_3_stage12_sisi","12_4_stage12_sisi","12_5_stage12_sisi",
	        //Bonus Extra Stage
		"13_1_extra1","13_2_extra1","13_3_extra1","13_4_extra1","13_5_extra1",
		"14_1_extra2","14_2_extra2","14_3_extra2","14_4_extra2","14_5_extra2",
		"15_1_extra3","15_2_extra3","15_3_extra3","15_4_extra3","15_5_extra3",
		"16_1_extra4","16_2_extra4","16_3_extra4","16_4_extra4","16_5_extra4",
		"17_1_extra5","17_2_extra5","17_3_extra5","17_4_extra5","17_5_extra5",
		"18_1_extra6","18_2_extra6","18_3_extra6","18_4_extra6","18_5_extra6"
	};
	private	static	int[]	courseData = null; // read from asset files
	/// <summary>
	/// Id of the stage whose data courseData holds, or -1 when it holds none or holds data from
	/// ReadStageDataFromAsset; -1 never matches a valid index.
	/// </summary>
	private	static	int	loadedData = -1;

	/// <summary>
	/// Read stage data file
	/// </summary>
	public static int [] ReadStageData(int stageId) {
		// A repeat call with the same id returns the very same array without reading the file, so
		// any change a caller makes to it is seen by later callers.
		if ( loadedData == stageId )  return(courseData);
		int offset=0; // offset of bytearray

		// release prev stage data - attempt to decrease memory footprint
		if (courseData!=null) { 
		   // Clearing the marker together with the array means a failed load below leaves no id
		   // pointing at missing data.
		   loadedData = -1;
		   courseData= null;
		   System.GC.Collect();
		}

		// load selected stage
		TextAsset workAsset = Resources.Load("stage/" + STAGE_FILENAME[stageId]) as TextAsset;
		int nextDataSize;
		if (System.BitConverter.IsLittleEndian) {
			// can directly assign bytearray to integer
			//get next data size
			nextDataSize = System.BitConverter.ToInt32(workAsset.bytes, offset);

			//increment iterator to 4 bytes
			offset += sizeof(System.Int32);
			// The header counts itself, so a header of 5 means four ints follow, in bytes 4 to 19;
			// a header below 1 gives a negative length and the allocation throws.
			courseData = new int[nextDataSize - 1]; // size of int[] (data size is included in data. remove)
			for (int i = 0; i < nextDataSize - 1; i++) 
			{
				courseData[i] = System.BitConverter.ToInt32(workAsset.bytes, offset);
				offset += sizeof(int);
			}
		} else  {
			// On big-endian hosts each int is rebuilt byte by byte with the first byte as the
			// lowest, so the file is read as little-endian on every host and both branches give
			// the same values.
			int tmp1 = workAsset.bytes[offset++] & 0xff;
			int tmp2 = workAsset.bytes[offset++] & 0xff;
			int tmp3 = workAsset.bytes[offset++] & 0xff;
			int tmp4 = workAsset.bytes[offset++] & 0xff;
			nextDataSize = (tmp4 << 24)+(tmp3 << 16)+(tmp2 << 8)+tmp1;
			courseData = new int[nextDataSize-1];
			for (int i=0;i<nextDataSize-1;i++) {
				tmp1 = workAsset.bytes[offset++] & 0xff;
				tmp2 = workAsset.bytes[offset++] & 0xff;
				tmp3 = workAsset.bytes[offset++] & 0xff;
				tmp4 = workAsset.bytes[offset++] & 0xff;
				courseData[i] = (tmp4 << 24)+(tmp3 << 16)+(tmp2 << 8)+tmp1;
			}
		}
		// Set only after a full decode, so a cache hit above always returns complete data.
		loadedData = stageId;
		return(courseData);

    }
	
	public static int [] ReadStageDataFromAsset(TextAsset work) {
		int	offset=0; // offset of bytearray
		
		int nextDataSize;
		if (System.BitConverter.IsLittleEndian) {
			nextDataSize = System.BitConverter.ToInt32(work.bytes, offset);
			offset += sizeof(System.Int32);
		Debug.Log("log:"+nextDataSize);
			courseData = new int[nextDataSize-1]; // size of int[] (data size is included in data. remove)
			for (int i=0;i<nextDataSize-1;i++) {
				courseData[i] = System.BitConverter.ToInt32(work.bytes,offset);
				offset += sizeof(int);
			}
		} else {
			int tmp1 = work.bytes[offset++] & 0xff;
			int tmp2 = work.bytes[offset++] & 0xff;
			int tmp3 = work.bytes[offset++] & 0xff;
			int tmp4 = work.bytes[offset++] & 0xff;
			nextDataSize = (tmp4 << 24)+(tmp3 << 16)+(tmp2 << 8)+tmp1;
			courseData = new int[nextDataSize-1];
			for (int i=0;i<nextDataSize-1;i++) {
				tmp1 = work.bytes[offset++] & 0xff;
				tmp2 = work.bytes[offset++] & 0xff;
				tmp3 = work.bytes[offset++] & 0xff;
				tmp4 = work.bytes[offset++] & 0xff;
				courseData[i] = (tmp4 << 24)+(tmp3 << 16)+(tmp2 << 8)+tmp1;
			}
		}
		// The decoded array belongs to no stage id, so the marker is reset and the next
		// ReadStageData call reloads from file, even for the id that was cached before.
		loadedData = -1;
		return(courseData);
	}
}


public class SpriteData {
	public int id;
	public int imageId;
	public	int	layer;
	public Vector2 centerPos;
	public float angle;
	public float scale;
}
public class Mechanics {
	public int id;
	public int mechanicsId;
	public int layer;
	public int imageId;
	public	int[]	parameters;
	public float[] paraf;
	public float angle;
	public float scale;
	public bool skipOkay;
	public bool isBeam; // special flag for beam. it is part of mechanics because special rendering treatment
	public bool isFall; // some mecha does not fall (donut, heart...)

	public int onMechaIndex;
		
	public Vector2 topLeft;
	public Vector2 topRight;


}
