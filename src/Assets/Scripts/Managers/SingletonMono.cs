using UnityEngine;

// 씬에 있는 하나뿐인 T를 찾고(없으면 만든다), 씬이 바뀌어도 남긴다.
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_inst;

	public static T I
	{
		get
		{
			if (!IsInstance)
			{
				s_inst = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(s_inst.gameObject);
			}
			return s_inst;
		}
	}

	public static bool IsInstance
	{
		get
		{
			if (s_inst == null)
			{
				// Unity's overloaded == treats a destroyed T as null, so the search runs again
				// after the instance is destroyed.
				s_inst = FindObjectOfType(typeof(T)) as T;
				if (s_inst != null)
				{
					DontDestroyOnLoad(s_inst.gameObject);
				}
			}
			return s_inst != null;
		}
	}
}
