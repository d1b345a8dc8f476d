/*
 * On click, goes back to the previous scene unless the static IsEnable flag is off or a dialog is
 * showing; each Awake turns the flag back on.
 */
using UnityEngine;

public class MenuBackButton : MonoBehaviour
{
	public static bool IsEnable { get; set; }
	
	void Awake()
	{
		IsEnable = true;
	}
	
	void OnClick()
	{
		if (!IsEnable || AppManager.IsShowingDialog()) return;
		
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		AppManager.BackScene();
	}
}
