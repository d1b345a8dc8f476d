// Stand-in plumbing for Unity IAP: the store's answers, given on the next frame by a hidden object, as the real store answers later.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	internal sealed class PurchasingAnswers : MonoBehaviour
	{
		static readonly List<Action> s_pending = new List<Action>();
		static PurchasingAnswers s_instance;

		internal static void Later(Action answer)
		{
			s_pending.Add(answer);
			if (s_instance == null) {
				GameObject go = new GameObject("UnityPurchasing");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<PurchasingAnswers>();
			}
		}

		internal static void Clear()
		{
			s_pending.Clear();
		}

		void Update()
		{
			Action[] now = s_pending.ToArray();
			s_pending.Clear();
			foreach (Action answer in now) {
				try {
					answer();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}
