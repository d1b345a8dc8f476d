/*
 * Shows one friend row, with a name, a thumbnail and the present and request buttons that Awake
 * finds among the children. InitWithData sets the name at once and queues a worker on this row's
 * WorkerManager, which Update advances each frame. The worker initializes both buttons with the
 * friend's id, asks for the icon if it is not yet available, checks again each frame until it is,
 * then applies the texture.
 */
using UnityEngine;
using System.Collections;

public class FriendListItem : MonoBehaviour
{
	private Texture2D  _thumbnail;
	private string _userName = string.Empty;
	
	public  Texture2D Thumbnail 
	{
		get { return _thumbnail; }
		set {
			// When the target widget was not found, these setters return before storing anything,
			// so the backing field also keeps its old value.
			if (TexThumb == null) return;
			_thumbnail = value;
			TexThumb.mainTexture = _thumbnail;
		}
	}
	public string UserName 
	{
		get { return _userName; }
		set {
			if (LabelName == null) return;
			_userName = value;
			LabelName.text = _userName;
		}
	}
	private UITexture TexThumb { get; set; }
	private UILabel LabelName { get; set; }

	public LifePresentButton PresentButton { get; private set; }
	public LifeRequestButton RequestButton { get; private set; }
	
	public Binding.cFriend Data { get; set; }
	
	private WorkerManager WorkerMng {get;set;}
	
	void Awake ()
	{
		TexThumb = Helper.FindChildComponent<UITexture>(gameObject,"Thumbnail",true);
		LabelName = Helper.FindChildComponent<UILabel>(gameObject,"NameLabel",true);
		PresentButton = Helper.FindChildComponent<LifePresentButton>(gameObject,"LifeButtonSprite",true);
		RequestButton = Helper.FindChildComponent<LifeRequestButton>(gameObject,"LifeRequestSprite",true);
		
		WorkerMng = new WorkerManager();
	}

	void Update ()
	{
		WorkerMng.Update();
	}
	
	public void InitWithData(Binding.cFriend data)
	{
		Data = data;
		UserName = data.name;
		
		WorkerMng.AddWorker(WorkerInitialize(), true);
	}

	private IEnumerator WorkerInitialize()
	{
		if (PresentButton != null) PresentButton.Initialize(Data.talbetoId);
		if (RequestButton != null) RequestButton.Initialize(Data.talbetoId);
		
		Texture2D tex = null;
		if (!TalbetoController.checkIcon(Data.talbetoId))
		{
			TalbetoController.asyncFetchIcon(Data.talbetoId);
		}
		while(!TalbetoController.checkIcon(Data.talbetoId)) yield return null;
		
		tex = TalbetoController.getIconTexture(Data.talbetoId);
		if (tex != null) Thumbnail = tex;
		
		yield break;
	}
}
