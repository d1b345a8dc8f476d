// Stand-in for Prime31 Etcetera's EtceteraAndroid: the photo and album choosers return the picture file that the host
// named with Pick (once), else report cancelled; a file reads into a Texture2D.
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		static string s_Picked;

		// Host call: the picture file that the next photo or album chooser returns.
		public static void Pick(string path)
		{
			s_Picked = path;
		}

		public static void promptToTakePhoto(string name)
		{
			string path = Picked("photo " + name);
			if (path == null) {
				EtceteraAndroidManager.photoChooserCancelled();
			} else {
				EtceteraAndroidManager.photoChooserSucceeded(path);
			}
		}

		public static void promptForPictureFromAlbum(string name)
		{
			string path = Picked("album " + name);
			if (path == null) {
				EtceteraAndroidManager.albumChooserCancelled();
			} else {
				EtceteraAndroidManager.albumChooserSucceeded(path);
			}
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

		static string Picked(string chooser)
		{
			string path = s_Picked;
			s_Picked = null;
			Debug.Log("Etcetera " + chooser + ": " + (path == null ? "nothing picked, cancelled" : path));
			return path;
		}
	}
}
