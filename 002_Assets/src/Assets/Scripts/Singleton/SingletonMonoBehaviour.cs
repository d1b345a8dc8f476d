using UnityEngine;

/// <summary>
/// シーン上に1つだけ存在するMonoBehaviourの基底クラス
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				T[] found = FindObjectsOfType<T>();
				if (found.Length > 0) {
					instance = found[0];
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// 自身をインスタンスとして登録する。既に別のインスタンスがあれば自身を破棄してfalseを返す
	/// </summary>
	protected bool CheckInstance()
	{
		if (instance == null) {
			instance = this as T;
			return true;
		}
		if (instance == this) {
			return true;
		}
		Destroy(this);
		return false;
	}
}
