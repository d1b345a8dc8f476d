/*
 * Sets the menu camera's orthographic size from the device's screen shape: Awake computes the size
 * and Start applies it, then calls CommonMenuBg.SyncUICamera. Two small id, version and name
 * holder classes sit alongside.
 */
using UnityEngine;

public class UIPackInfo
{
	public UIPackInfo(int id,int version,string name){
		Id = id;
		Version = version;
		Name = name;
	}
	
	public int Id{ get; set; }
	public int Version{ get; set; }
	public string Name{ get; set; }
}

public class CourseDataInfo
{
	public CourseDataInfo(int id,int version,string name){
		Id = id;
		Version = version;
		Name = name;
	}

	public int Id{ get; set; }
	public int Version{ get; set; }
	public string Name{ get; set; }
}

public class MenuCameraManager : MonoBehaviour {

	const int AppScreenWidth = 960;
	const int AppScreenHeight = 640;
	const float AppAspectRatio = 2.0f / 3.0f;
	const int DefaultCameraSize = 320;

	Camera MenuCamera { get; set; }
	float OrthographicSize { get; set; }

	void Awake() {
		MenuCamera = gameObject.GetComponent<Camera> ();
		OrthographicSize = CalculateCameraSize ();
	}

	// Use this for initialization
	void Start () {
		MenuCamera.orthographicSize = OrthographicSize;
		CommonMenuBg.SyncUICamera ();
	}

	/// <summary>
	/// Uses height divided by width. At or above 2/3 the size is ratio times 480, so 768x1024 gives
	/// 0.75 and a size of 360, and 640x960 gives the default 320. Wider screens such as 1080x1920
	/// (0.5625) keep 320.
	/// </summary>
	float CalculateCameraSize() {
		float ratio = (float)Screen.height / (float)Screen.width;
		float camSize = DefaultCameraSize;
		if( ratio >= AppAspectRatio) {
			//縦に長いデバイスのの場合のカメラサイズの計算
			camSize = ratio * 480.0f;
		} else {
			//横に長いデバイスのの場合のカメラサイズの計算
		}
		return camSize;
	}

}
