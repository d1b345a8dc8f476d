/*
 * Builds and scrolls a four-layer background. SetBG creates the layers for one theme number and
 * has to run before MoveBG, because MoveBG dereferences those layers and the theme info. MoveBG
 * turns camera X into texture offsets at different rates, so the layers scroll with parallax. It
 * also moves the lower layers with camera Y and, for theme 14, pulses the alpha of the top layer.
 */
using UnityEngine;

public class BgAnimation : MonoBehaviour 
{
	public GameObject prefabSora;
	public GameObject prefabEnkei;
	public GameObject prefabKinkei;
	public GameObject prefabChoKinkei;
	private GameObject	bg1;
	private GameObject	bg2;
	private GameObject	bg3;
	private GameObject	bg4;
	private Vector3 Bg4Pos;

	/// <summary>
	/// Oscillator for the theme-14 top layer. Each MoveBG call adds the speed to the value; the
	/// speed falls while the value is 0 or more and rises while it is below 0, so the value swings
	/// back and forth around 0.
	/// </summary>
	private int		m_GaimAlpha;
	private int		m_GaimAlphaSpeed;
	private Color  FadeColor = new Color (1.0f,1.0f,1.0f,1.0f);

	private float	bg4posX;

	private bool bgOkay;

	private bool fixForground;
	private bool fixBackground;

	private bool IsRidersBG;
	private bool IsCrayonsBG;
	private int bgsetNo;

	ThemeInfo themeInfo;

	public void MoveBG(float cameraX, float cameraY, int isFever)
	{
		int posX;
		
		// The cast truncates before the wrap, and C# % keeps the sign, so a negative camera X
		// gives a negative offset. For example, cameraX 150000 gives offsets 1500, 952 and 664 for
		// the three layers.
		posX = (int)(cameraX * 0.01f) % 2048;
		bg1.GetComponent<SimpleSprite>().SetLowerLeftPixel( posX, 512 );
		posX = (int)(cameraX * 0.02f) % 2048;
		bg2.GetComponent<SimpleSprite>().SetLowerLeftPixel( posX, 512 );
		posX = (int)(cameraX * 0.1f) % 2048;
		bg3.GetComponent<SimpleSprite>().SetLowerLeftPixel( posX, 512);

		if (IsCrayonsBG)
		{
			// SetBG never assigns bg4 for theme 15, so returning here keeps the bg4 calls below
			// from running.
			return;
		}

		if (IsRidersBG)
		{
			m_GaimAlpha += m_GaimAlphaSpeed;
			if(m_GaimAlpha>=0)
			{
				m_GaimAlphaSpeed--;
			}
			else
			{
				m_GaimAlphaSpeed++;
			}

			
			// Maps the oscillator to alpha and clamps both ends: 0 gives 128/255, about 0.5; 128
			// or more gives 1; -128 or less gives 0.
			if(m_GaimAlpha>=128)
			{
				FadeColor.a=1.0f;
			}
			else if(m_GaimAlpha<=-128)
			{
				FadeColor.a=0.0f;
			}
			else
			{
				FadeColor.a=(m_GaimAlpha+128)/255.0f;
			}
			posX = (int)(cameraX * 0.01f) % 2048;
			bg4.GetComponent<SimpleSprite>().SetLowerLeftPixel( posX, 512);
			bg4.GetComponent<SimpleSprite>().SetColor( FadeColor );
		}
		else if(fixForground)
		{
			posX = (int)(cameraX * 0.5f) % 1024;
			bg4.GetComponent<SimpleSprite>().SetLowerLeftPixel(posX, themeInfo.ForegroundItemSize[1]);
		}
		else
		{
			// The cast and % bind tighter than the subtraction: cameraX 1000 gives 1500, so x is
			// -476. For non-negative camera X the result runs from 1024 down to -1023.
			Bg4Pos.x = 1024-(int)(cameraX*1.5f)%2048;

			float posY;

			posY = -340.0f - (cameraY*0.03f);
			// Caps the layer at y -320, and fixBackground pins it there. For example, cameraY 1000
			// gives -370, while cameraY -1000 gives -310, which is capped to -320.
			if (posY > -320.0f || fixBackground)
			{
				posY = -320.0f;
			}
			bg2.transform.position = new Vector3( 0.0f, posY, 19.0f);
			
			posY = -380.0f - (cameraY*0.1f);

			if (posY > -320.0f)
			{
				posY = -320.0f;
			}
			bg3.transform.position = new Vector3( 0.0f, posY, 18.0f);
		}
		bg4.transform.position = Bg4Pos;
	}

	public void SetBG(int bg )
	{
		if( bg == 0 )
		{
			bg = 1;
		}

		themeInfo = DataManager.GetThemeInfo(bg);

		IsCrayonsBG = bg == 15;
		IsRidersBG = bg == 14;

		float posY = 320.0f;
		bg1 = AppManager.Instantiate( prefabSora, new Vector3(0.0f, posY,20.0f), Quaternion.identity, null, true );
		bg1.layer = 8;

		if( IsRidersBG || IsCrayonsBG )
		{
		   posY = -320.0f;
		}
		else
		{
		   posY = -340.0f;
		}

		bg2 = AppManager.Instantiate( prefabEnkei, new Vector3(0.0f, posY, 19.0f), Quaternion.identity, null, true );
		bg2.layer = 8;

		if( !IsRidersBG && !IsCrayonsBG )
		{
			posY = -380.0f;
		}
		bg3 = AppManager.Instantiate( prefabKinkei, new Vector3(0.0f, posY, 18.0f), Quaternion.identity, null, true );
		bg3.layer = 8;

		fixForground = themeInfo.IsFixForeground;
		fixBackground = themeInfo.IsFixBackground;

		if (IsRidersBG)
		{
			Bg4Pos = new Vector3(0.0f, 320.0f, 20);
		}
		else if (bg == 9)
		{
			Bg4Pos = new Vector3(0.0f, -270.0f, 1.2f);
		}
		else if (bg == 10)
		{
			Bg4Pos = new Vector3(0.0f, -240.0f, 1.2f);
		}
		else
		{
			Bg4Pos = new Vector3(0.0f, -300.0f, 1.2f);
		}
		bg4posX = 0;

		if (IsRidersBG)
		{
			// This replaces the theme-14 position set above. posY is still -320 at this point, and
			// depth 18.9 puts the layer between bg2 and bg3. Starting the oscillator at 128 makes
			// the layer fully opaque at first.
			Bg4Pos = new Vector3(0.0f, posY, 18.9f);
			bg4 = AppManager.Instantiate( prefabChoKinkei, Bg4Pos, Quaternion.identity, null, true );
			
			bg4.GetComponent<SimpleSprite>().SetSize( ( 1264+84 ), 640.0f );
			bg4.GetComponent<SimpleSprite>().SetPixelDimensions( 1214, 512 );
			bg4.GetComponent<SimpleSprite>().SetLowerLeftPixel( 0, 512 );
			
			bg4.layer = 8;
			m_GaimAlpha = 1024/8;
			m_GaimAlphaSpeed = 0;
		}
		else if (IsCrayonsBG)
		{
		}
		else
		{
			bg4 = AppManager.Instantiate( prefabChoKinkei, Bg4Pos, Quaternion.identity, null, true );
			
			// The displayed size is three quarters of the theme's listed size, so 1024 becomes
			// 768.
			bg4.GetComponent<SimpleSprite>().SetSize( themeInfo.ForegroundItemSize[2] * 3 / 4, themeInfo.ForegroundItemSize[3] * 3 / 4 );
			bg4.GetComponent<SimpleSprite>().SetPixelDimensions( themeInfo.ForegroundItemSize[0], themeInfo.ForegroundItemSize[1] );
			bg4.GetComponent<SimpleSprite>().SetLowerLeftPixel( 0, themeInfo.ForegroundItemSize[1] );

			bg4.layer = 9;
		}
		bgOkay = true;

		bgsetNo = bg;

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(bgOkay)
		{
		}
	}
}
