/*
 * Provides sine and cosine in degrees plus a 2D segment intersection test. The eight-float
 * overload turns endpoints into start-plus-direction vectors and passes them to the vector
 * overload, which solves for both segment parameters with cross products.
 */
using UnityEngine;


public class BridgeUtil
{

	private BridgeUtil()
	{

	}

	public static float CosDeg(float val)
	{
		return Mathf.Cos(val*Mathf.Deg2Rad);
	}

	public static float SinDeg(float val)
	{
		return Mathf.Sin(val*Mathf.Deg2Rad);
	}

	static public bool ChackColSegments(float x1s, float y1s, float x1e, float y1e, float x2s, float y2s, float x2e, float y2e)
	{
		return  ChackColSegments(new Vector2(x1s,y1s),new Vector2(x1e-x1s,y1e-y1s),new Vector2(x2s,y2s),new Vector2(x2e-x2s,y2e-y2s));
	}

	/// <summary>
	/// s1:線１の始点
	/// s2:線２の始点
	/// v1:線の終点(線１のベクトル)
	/// v2:線の終点(線２のベクトル)
	/// ２線分が交差していればtrue
	/// </summary>
	static public bool ChackColSegments(Vector2 s1,Vector2 v1,Vector2 s2,Vector2 v2)
	{
		const float EPS=0.00001f;
		Vector2 di = s2 - s1;
		
		float div = Vec2Cross( v1, v2 );
		
		if( div == 0 )
		{
			return false;
		}
		
		float cross1 = Vec2Cross( di, v1 );
		float cross2 =  Vec2Cross( di, v2 );
	
		// Each ratio is one segment's parameter at the crossing and must fall in [0,1], widened by
		// EPS. For example, s1 (0,0), v1 (2,0), s2 (1,-1) and v2 (0,2) give div 4 and both ratios
		// 0.5. Parallel segments (div 0) are never counted as crossing.
		float ratio1 = cross2 / div;
		float ratio2 = cross1 / div;
		if( ratio1 + EPS < 0 || ratio1 - EPS > 1 || ratio2 + EPS < 0 || ratio2 - EPS > 1 )
		{
			//線分外で当たってる
			return false;
		}
		
		return true;
	}

	//ベクトルｖｘｖの外積演算を行う関数
	public static float Vec2Cross( Vector2 v1, Vector2 v2 )
	{
		return (( v1.x * v2.y ) - ( v1.y * v2.x ));
	}
}
