/*
 * Drives a button that sends a life present to one friend identified by TalbeToID. Initialize
 * stores the id and enables the button only if PresentManager allows a send to it. A click checks
 * again and requires being online, then sends, disables the button and sends "OnPresentSend" to
 * the current scene object. Awake must run before Initialize because it fetches the UIButton.
 */
using UnityEngine;

public class LifePresentButton : MonoBehaviour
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
		Send();
	}
	
	private bool CheckState()
	{
		bool enable = true;
		
		// An empty id, which is the value Awake sets, disables the button without asking
		// PresentManager.
		if (TalbeToID == string.Empty || !PresentManager.CheckEnableSendLife(TalbeToID)) enable = false;
		
		ButtonComponent.isEnabled = enable;
		
		Debug.Log("LifePresent is Enabled("+TalbeToID+") ->" + enable);
		
		return enable;
	}
	
	public bool CheckEnableSend()
	{
		return CheckState();
	}
	
	public void Send()
	{
		if( CheckState() && AppManager.CheckOnline() )
		{
			AudioManager.SeOut(SeDataIndex.SE_KETTEI);
			PresentManager.SendLife(TalbeToID);
			ButtonComponent.isEnabled = false;
			
			AppManager.CurrentSceneObject.SendMessage("OnPresentSend");
		}
	}
}
