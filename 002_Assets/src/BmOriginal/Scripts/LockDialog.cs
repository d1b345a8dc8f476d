/*
 * Shows a lock dialog with a coin cost. Initialize sets the mode and the cost, and Start writes
 * the cost into the label. A click plays the position tween in unlock mode, or reverses the alpha
 * and scale tweens otherwise, and marks the dialog as triggered. When a tween finishes after that,
 * IsFinished is set and, outside unlock mode, the dialog destroys itself.
 */
using UnityEngine;

public class LockDialog : MonoBehaviour
{
	private TweenAlpha AlphaTweener { get; set; }
	private TweenScale ScaleTweener { get; set; }
	private TweenPosition PositionTweener { get; set; }
	private UILabel CoinLabel { get; set; }
	public bool IsTriggered { get; private set; }
	public bool IsFinished { get; private set; }
	private int NeedCoins { get; set; }
	private bool IsUnlockMode { get; set; }
	
	public void Initialize(bool isUnlockMode, int coins)
	{
		IsUnlockMode = isUnlockMode;
		NeedCoins = coins;
	}
	
	void Awake ()
	{
		AlphaTweener = GetComponent<TweenAlpha>();
		ScaleTweener = GetComponent<TweenScale>();
		PositionTweener = GetComponent<TweenPosition>();
		CoinLabel = Helper.FindChildComponent<UILabel>(gameObject, "LockDialogCoinLabel", true);
		// Awake resets the cost to 0, so Initialize must be called after Awake and before Start
		// for its value to reach the label.
		NeedCoins = 0;
	}
	
	// Use this for initialization
	void Start ()
	{
		PositionTweener.enabled = false;
		CoinLabel.text = "" + NeedCoins;
	}
	
	void OnClick ()
	{
		if (IsUnlockMode)
		{
			AudioManager.SeOut(SeDataIndex.SE_ITEM_EQUIP);
			PositionTweener.enabled = true;
		}
		else
		{
			AlphaTweener.PlayReverse();
			ScaleTweener.PlayReverse();
		}
		IsTriggered = true;
	}

	public void OnFinish_fromNGUI()
	{
		// Tween-finish events that arrive before any click are ignored.
		if (IsTriggered)
		{
			IsFinished = true;
			if (!IsUnlockMode)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
