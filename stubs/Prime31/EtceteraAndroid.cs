// Stand-in for Prime31 Etcetera's EtceteraAndroid: there is no camera or album here, so both choosers report cancelled; a file reads into a Texture2D.
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void promptToTakePhoto(string name)
		{
			Debug.Log("Etcetera photo " + name + ": no camera, cancelled");
			EtceteraAndroidManager.photoChooserCancelled();
		}

		public static void promptForPictureFromAlbum(string name)
		{
			Debug.Log("Etcetera album " + name + ": no album, cancelled");
			EtceteraAndroidManager.albumChooserCancelled();
		}

		public static Texture2D textureFromFileAtPath(string filePath)
		{
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) {
				return null;
			}
			Texture2D tex = new Texture2D(1, 1);
			if (!tex.LoadImage(File.ReadAllBytes(filePath))) {
				return null;
			}
			return tex;
		}
	}
}
