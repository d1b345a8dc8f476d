/*
 * Works like the life-present button but requests a life instead: Initialize stores the friend id
 * and enables the button only when PresentManager.CheckEnableRequest accepts it. A click checks
 * again, requires being online, sends the request and disables the button. Unlike the present
 * button, it sends no message to the scene.
 */
using UnityEngine;

public class LifeRequestButton : MonoBehaviour
{
	private UIButton ButtonComponent { get; set; }
	private UISprite ButtonSprite { get; set; }
	public string TalbeToID{get;private set;}
	
	void Awake ()
	{
		ButtonComponent = gameObject.GetComponent<UIButton>();
		ButtonSprite    = Helper.FindChildComponent<UISprite>(gameObject,string.Empty,true);
		
		TalbeToID = string.Empty;
	}
	// Use this for initialization
	void Start ()
	{
		ButtonComponent.enabled = true;
	}
	
	public void Initialize(string talbetoId)
	{
		TalbeToID = talbetoId;
		ButtonComponent.isEnabled = CheckState();
	}
	
	private void OnClick()
	{
		if( CheckState() && AppManager.CheckOnline() )
		{
			AudioManager.SeOut(SeDataIndex.SE_KETTEI);
			PresentManager.SendRequest(TalbeToID);
			
			ButtonComponent.isEnabled = false;
		}
	}
	
	private bool CheckState()
	{
		bool enable = true;
		
		if (TalbeToID == string.Empty || !PresentManager.CheckEnableRequest(TalbeToID)) enable = false;
		
		ButtonComponent.isEnabled = enable;
		
		return enable;
	}
}
