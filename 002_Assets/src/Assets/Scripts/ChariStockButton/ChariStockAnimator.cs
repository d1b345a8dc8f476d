/*
 * Shows how long until the next life and the current life count, reading both from LifeManager
 * every frame and drawing the count with two digit sprites. Update adds up frame time, and once
 * StockUpdateDuration is reached it fires OnStockUpdate a single time. If life is not above
 * LifeMax, it then hides the time label and plays the alpha and scale tweens on both digits.
 * OnAnimationFinished_FromNGUI is the exit point: it raises OnAnimationFinished and destroys this
 * object.
 */
using System;
using UnityEngine;

//
//
//	ライフアニメスクリプト
//
// ライフ表示アニメーション
//

public class ChariStockAnimator : MonoBehaviour
{
	#region Constant Value

	/// <summary>
	/// The digit (0–9) goes into the slot, so a units digit of 7 selects the sprite "LifeNum7".
	/// </summary>
	private const string NumberSpriteNameFormat = "LifeNum{0}";

	#endregion

	#region Serialize Field

	/// <summary>
	/// Seconds of accumulated frame time before OnStockUpdate fires. A value of zero or less fires
	/// it on the first Update.
	/// </summary>
	[SerializeField]
	private float StockUpdateDuration;

	#endregion

	#region Event
	
	public event Action OnStockUpdate;
	public event Action OnAnimationFinished;

	#endregion

	#region Property
	
	private UILabel StateLabel{get;set;}
	private UISprite Digit1Sprite{get;set;}
	private UISprite Digit2Sprite{get;set;}

	private float ElapsedTime{get;set;}
	private int DisplayLife{get;set;}
	/// <summary>
	/// One-shot gate. Once it is true, Update only refreshes the label and digits.
	/// </summary>
	private bool IsStockUpdated{get;set;}

	#endregion

	#region Method

	// --------------------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	// --------------------------------------------------------------------------
	private void Awake()
	{
		// Child components are looked up by name once here, so Start and Update can use them every
		// frame.
		this.StateLabel = Helper.FindChildComponent<UILabel>(this.gameObject, "StockAnimLabel");
		this.Digit1Sprite = Helper.FindChildComponent<UISprite>(this.gameObject, "StockAnimDigit01Sprite");
		this.Digit2Sprite = Helper.FindChildComponent<UISprite>(this.gameObject, "StockAnimDigit02Sprite");

		this.ElapsedTime = 0.0f;
		this.IsStockUpdated = false;
	}

	private void Start()
	{
		// Sets the label and digits before the first Update, so the prefab's own values are never
		// shown.
		this.StateLabel.text = LifeManager.GetLifeIncrementalRestTimeString();
		this.UpdateStockSprite();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 更新.
	/// </summary>
	// --------------------------------------------------------------------------
	private void Update()
	{
		this.StateLabel.text = LifeManager.GetLifeIncrementalRestTimeString();
		this.UpdateStockSprite();

		if(!this.IsStockUpdated)
		{
			// Uses Time.deltaTime, so the wait is measured in seconds rather than frames.
			this.ElapsedTime += Time.deltaTime;
			if(this.ElapsedTime >= this.StockUpdateDuration)
			{
				// ストックの表示を更新
				if(this.OnStockUpdate != null)
				{
					this.OnStockUpdate();
					// Life above LifeMax is the unlimited case. The digits stay hidden and the
					// time label stays visible, with no tween.
					if(LifeManager.Life() > LifeManager.LifeMax())
					{
						this.Digit1Sprite.gameObject.SetActive(false);
						this.Digit2Sprite.gameObject.SetActive(false);
					}
					else
					{
                        //無限大じゃない場合の処理
						this.StateLabel.gameObject.SetActive(false);
						// The alpha and scale tweens are played forward on both digit sprites.
						this.Digit1Sprite.GetComponent<TweenAlpha>().PlayForward();
						this.Digit1Sprite.GetComponent<TweenScale>().PlayForward();
						this.Digit2Sprite.GetComponent<TweenAlpha>().PlayForward();
						this.Digit2Sprite.GetComponent<TweenScale>().PlayForward();
					}
				}
				// Set even when OnStockUpdate has no subscriber, so the timer stops either way.
				this.IsStockUpdated = true;
			}
		}
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ストックの画像を更新.
	/// </summary>
	// --------------------------------------------------------------------------
	private void UpdateStockSprite()
	{
		int life = LifeManager.Life();
		if(life > LifeManager.LifeMax())
		{
			this.Digit1Sprite.gameObject.SetActive(false);
			this.Digit2Sprite.gameObject.SetActive(false);
			return;
		}

		// Example: life 27 gives units 7 and tens 2. Life 5 gives units 5 and tens 0.
		int lifeDigit01 = life % 10;
		int lifeDigit02 = (life % 100) / 10;

		this.Digit1Sprite.spriteName = string.Format(NumberSpriteNameFormat, lifeDigit01);
		this.Digit2Sprite.spriteName = string.Format(NumberSpriteNameFormat, lifeDigit02);
		// A tens digit of 0 hides the second sprite, so 5 shows as a single digit.
		this.Digit2Sprite.gameObject.SetActive(!(lifeDigit02 == 0));
		this.DisplayLife = life;
	}

	/// <summary>
	/// Public so an outside caller can end the animation. The event is raised before Destroy, which
	/// Unity carries out at the end of the frame.
	/// </summary>
	public void OnAnimationFinished_FromNGUI()
	{
		if(this.OnAnimationFinished != null)
			this.OnAnimationFinished();
		
		Destroy(this.gameObject);
	}

	#endregion
}
