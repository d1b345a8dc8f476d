/*
 * Keyboard test hook: H shows SceneHideTest and S shows SceneStackTest through
 * AppManager.ShowScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneHideTest : MonoBehaviour {
	void Start () {
	}
	void Update () {
		if( Input.GetKeyDown(KeyCode.H) ) {
			AppManager.ShowScene( "SceneHideTest", true );
		}
		else if( Input.GetKeyDown(KeyCode.S) ) {
			AppManager.ShowScene( "SceneStackTest", true );
		}
		else if( Input.GetKeyDown(KeyCode.C) ) {
		}
	}
}
