// Stand-in for NGUI's UITweener: moves its factor from 0 to 1 (or back) over its duration, then stops and calls its finished callbacks.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	float amountPerDelta {
		get {
			if (mDuration != duration) {
				mDuration = duration;
				float amount = duration > 0f ? 1f / duration : 1000f;
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor {
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public Direction direction {
		get { return mAmountPerDelta < 0f ? Direction.Reverse : Direction.Forward; }
	}

	protected virtual void Start()
	{
		Update();
	}

	protected void Update()
	{
		mFactor += amountPerDelta * Time.deltaTime;
		if (duration == 0f || mFactor > 1f || mFactor < 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			EventDelegate.Execute(onFinished);
			// Stops unless a callback has just played it again.
			if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) {
				enabled = false;
			}
		}
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	void Play(bool forward)
	{
		float amount = amountPerDelta;
		mAmountPerDelta = forward ? Mathf.Abs(amount) : -Mathf.Abs(amount);
		enabled = true;
		Update();
	}

	public void Reset()
	{
		mFactor = mAmountPerDelta < 0f ? 1f : 0f;
	}
}
