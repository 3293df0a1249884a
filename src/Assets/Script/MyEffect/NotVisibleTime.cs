using UnityEngine;

// 시간이 다 되면 지운다...

[AddComponentMenu("MyEffect/NotVisible")]
public class NotVisibleTime : MonoBehaviour
{
	protected float m_fTime_cur = 0.0f;

	public float m_fLifeTime	   = 0.1f;

	// Use this for initialization
	void Start () {
		
		m_fTime_cur = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fTime_cur += Time.deltaTime;
		if (m_fLifeTime <= m_fTime_cur)
		{
			// The object is hidden, not destroyed, and the timer resets, so reactivating it shows
			// another full m_fLifeTime.
			gameObject.SetActive(false);
			m_fTime_cur = 0.0f;
		}
	}
}
