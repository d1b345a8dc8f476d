// Stand-in for NGUI's EventDelegate: a target script and the name of its method, or a C# callback, called on Execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	Callback mCachedCallback;
	bool mRawDelegate;

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call.Target as MonoBehaviour;
		mRawDelegate = (object)mTarget == null;
		if (!mRawDelegate) {
			mMethodName = call.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	Callback Get()
	{
		if (mRawDelegate) {
			return mCachedCallback;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) {
			return null;
		}
		if (mCachedCallback == null || mCachedCallback.Target != (object)mTarget || mCachedCallback.Method.Name != mMethodName) {
			MethodInfo method = null;
			for (Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType) {
				method = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			if (method == null || method.ReturnType != typeof(void)) {
				Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
				return null;
			}
			mCachedCallback = (Callback)method.CreateDelegate(typeof(Callback), mTarget);
		}
		return mCachedCallback;
	}

	void Execute()
	{
		Callback call = Get();
		if (call != null) {
			call();
		}
	}

	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null) {
			return;
		}
		for (int i = 0; i < list.Count; ) {
			EventDelegate del = list[i];
			if (del != null) {
				del.Execute();
				if (i >= list.Count) {
					break;
				}
				if (list[i] != del) {
					continue;
				}
			}
			++i;
		}
	}
}
