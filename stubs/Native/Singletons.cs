// Stand-in for the iOS/Android native plug-ins: their scene singletons (created on first use, kept across
// scenes) and the record of every call made to the native side (also printed).
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	public static T instance { get { return Instance; } }
}

public abstract class ISN_Singleton<T> : SA_Singleton<T> where T : MonoBehaviour
{
}

public static class NativeCalls
{
	public static readonly List<string> Log = new List<string>();

	internal static void Record(string call)
	{
		Log.Add(call);
		Debug.Log("[native] " + call);
	}
}
