/*
 * Reads a binary resource of big-endian 32-bit integers into two static tables: a jagged index
 * table, then a flat data array. Start launches the loading coroutine, which spreads the data
 * array's decoding over several frames. The static LoadComplete and LoadPercent fields report
 * progress to other code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GrandPrix : MonoBehaviour
{
    public int[][] GRANDPRIX_NORMAL =
	{
		grandPrixNormal_11,
		grandPrixNormal_12,
		grandPrixNormal_13,
		grandPrixNormal_14,
		grandPrixNormal_15,
		grandPrixNormal_16,
		grandPrixNormal_17,
	};
	
	public int[][] GRANDPRIX_HARD =
	{
		grandPrixHard_11,
		grandPrixHard_12,
		grandPrixHard_13,
		grandPrixHard_14,
		grandPrixHard_15,
		grandPrixHard_16,
		grandPrixHard_17,
	};
	
	/// <summary>
	/// Static, so it is shared by every GrandPrix instance; each row's length is read from the
	/// resource.
	/// </summary>
	public static int[][] grandPrixIndex;
	public static int[] grandPrixData;
	static int[] grandPrixNormal_11;

	
	static int[] grandPrixNormal_12;
	
	static int[] grandPrixNormal_13;
	
	static int[] grandPrixNormal_14;

	static int[] grandPrixNormal_15;
	
	static int[] grandPrixNormal_16;
	
	static int[] grandPrixNormal_17;
	
	static int[] grandPrixHard_11;
	
	static int[] grandPrixHard_12;
	
	static int[] grandPrixHard_13;
	
	static int[] grandPrixHard_14;
	
	static int[] grandPrixHard_15;
	
	static int[] grandPrixHard_16;
	
	static int[] grandPrixHard_17;

	/// <summary>
	/// Static flags that other code can poll while the coroutine runs across frames.
	/// </summary>
	public static bool LoadComplete;
	public static float LoadPercent;
	
	public IEnumerator LoadGrandPrixData()
	{
		// Skips decoding when an earlier run has already filled the static tables.
		if ( !LoadComplete )
		{
			
		
			print ("GRANDPRIX DATA LOAD");
			
			int index = 0;
			TextAsset work = Resources.Load("stage/GrandPrixSet") as TextAsset;

			int b0 =work.bytes[index++]&0xff;
			int b1 =work.bytes[index++]&0xff;
			int b2 =work.bytes[index++]&0xff;
			int b3 =work.bytes[index++]&0xff;

			// Bytes are combined most significant first, e.g. 00 00 01 02 gives 258.
			int tableSize = (b0<<24)+(b1<<16)+(b2<<8)+b3;
			print ("TABLE SIZE: "+tableSize);
			grandPrixIndex = new int[tableSize][];

			for(int i=0;i<tableSize;i++)
			{
				b0 =work.bytes[index++]&0xff;
				b1 =work.bytes[index++]&0xff;
				b2 =work.bytes[index++]&0xff;
				b3 =work.bytes[index++]&0xff;
				int length = (b0<<24)+(b1<<16)+(b2<<8)+b3;

				grandPrixIndex[i]=new int[length];
				for(int j=0;j<length;j++)
				{
					b0 =work.bytes[index++]&0xff;
					b1 =work.bytes[index++]&0xff;
					b2 =work.bytes[index++]&0xff;
					b3 =work.bytes[index++]&0xff;
					grandPrixIndex[i][j]=(b0<<24)+(b1<<16)+(b2<<8)+b3;
				}
			}

			b0 =work.bytes[index++]&0xff;
			b1 =work.bytes[index++]&0xff;
			b2 =work.bytes[index++]&0xff;
			b3 =work.bytes[index++]&0xff;
			int dataSize = (b0<<24)+(b1<<16)+(b2<<8)+b3;
			// Subtracting 4 reports the offset where the data-size field began.
			print ("DATA START: "+(index-4)+" DATA SIZE: "+dataSize);
			grandPrixData=new int[dataSize];
			for(int i=0;i<dataSize;i++){

				b0 =work.bytes[index++]&0xff;
				b1 =work.bytes[index++]&0xff;
				b2 =work.bytes[index++]&0xff;
				b3 =work.bytes[index++]&0xff;
				grandPrixData[i]=(b0<<24)+(b1<<16)+(b2<<8)+b3;

				// True when i is 127, 255 and so on, so the coroutine yields once every 128
				// values. Integer division floors the percentage: i=127 with dataSize=1000 gives
				// 12.
				if( ( i & 0x7f) == 0x7f ){
					LoadPercent=i*100/dataSize;
					yield return null;
				}
			}
			
			print ("byte Convert(<<) END");
		}
		// Set on both paths, including the one that skipped loading.
		LoadComplete=true;
		yield return null;
	}
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadGrandPrixData());
	}

	// Update is called once per frame
	void Update () {
	
	}
}
