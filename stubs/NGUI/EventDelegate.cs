// Stand-in for NGUI: EventDelegate, a target and method name (called by reflection) or a callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCallback = null;
	}

	// Parameters the delegate does not set are passed as null (zero for value types), as NGUI does.
	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		MethodInfo m = mTarget.GetType().GetMethod(mMethodName, f, null, Type.EmptyTypes, null) ?? mTarget.GetType().GetMethod(mMethodName, f);
		if (m == null) return false;
		m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, new object[m.GetParameters().Length], null);
		return true;
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		return d != null && (mCallback != null ? mCallback == d.mCallback : d.mCallback == null && mTarget == d.mTarget && mMethodName == d.mMethodName);
	}

	// Runs every delegate of the list; like NGUI on a device, an exception is logged (and kept for the host) and the rest still run.
	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; list != null && i < list.Count; ++i)
		{
			try { list[i]?.Execute(); }
			catch (Exception e) { Engine.Exceptions.Add(e); Debug.LogError(e); }
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}
}
