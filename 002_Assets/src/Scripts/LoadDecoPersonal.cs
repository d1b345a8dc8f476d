/*
 * Loads a decoration theme into decoMaterial's texture and PartsSet.PARTS_TABLE_05, reading either
 * from Resources or from a PackedTheme's data dictionary. The texture and the table sit in
 * separate try blocks, so a missing image still lets the table load, and the reverse.
 */
using UnityEngine;

// デコテーマ用 テクスチャとATLASをロードしつつMAterialにセットする。
public class LoadDecoPersonal : MonoBehaviour {
	public Material decoMaterial;

	// ローカル=========
	private Texture2D workTexture;
	//==================

	public void SetAtlasSet (string filename)
	{
		try {
			TextAsset mapData = Resources.Load("_deco" + filename)as TextAsset;
			workTexture = new Texture2D(2, 2);
			workTexture.LoadImage (mapData.bytes);
			decoMaterial.mainTexture = workTexture;
			workTexture = null;
		} catch (System.Exception e) {
			print("FILE NOT FOUND _deco" + filename + "/" + e);
		}
		try {
			TextAsset mapData = Resources.Load("_table" + filename)as TextAsset;
			// Four bytes per entry, big-endian; leftover bytes past a multiple of four are
			// ignored. Bytes 00 00 01 02 give 258, and a first byte of 0x80 or more gives a
			// negative int.
			for (int i=0; i<mapData.bytes.Length/4; i++) {
				int s0 = mapData.bytes [i * 4 + 0]&0xff;
				int s1 = mapData.bytes [i * 4 + 1]&0xff;
				int s2 = mapData.bytes [i * 4 + 2]&0xff;
				int s3 = mapData.bytes [i * 4 + 3]&0xff;
				PartsSet.PARTS_TABLE_05[i] = (s0 << 24) + (s1 << 16) + (s2 << 8) + s3;
			}
		} catch (System.Exception e) {
			print ("FILE NOT FOUND _table" + filename + "/" + e);
		}
		Resources.UnloadUnusedAssets();
	}
	public void SetAtlasSetFromPack(PackedTheme pack){
		string filename = pack.ThemeName;
		TextAsset mapData;
		try {
			// A missing key leaves mapData null, so the next line throws and the catch below
			// reports it.
			pack.Data.TryGetValue("_deco" + filename, out mapData);
			workTexture = new Texture2D(2, 2);
			workTexture.LoadImage (mapData.bytes);
			decoMaterial.mainTexture = workTexture;
			workTexture = null;
		} catch (System.Exception e) {
			print("FILE NOT FOUND _deco" + filename + "/" + e);
		}
		try {
			pack.Data.TryGetValue("_table" + filename, out mapData);
			for (int i=0; i<mapData.bytes.Length/4; i++) {
				int s0 = mapData.bytes [i * 4 + 0]&0xff;
				int s1 = mapData.bytes [i * 4 + 1]&0xff;
				int s2 = mapData.bytes [i * 4 + 2]&0xff;
				int s3 = mapData.bytes [i * 4 + 3]&0xff;
				PartsSet.PARTS_TABLE_05[i] = (s0 << 24) + (s1 << 16) + (s2 << 8) + s3;
			}
		} catch (System.Exception e) {
			print ("FILE NOT FOUND _table" + filename + "/" + e);
		}
		Resources.UnloadUnusedAssets();
	}
}
