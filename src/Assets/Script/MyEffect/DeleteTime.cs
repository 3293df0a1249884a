using UnityEngine;

// m_fLifeTime 초 뒤 자신을 지운다 (꺼져 있는 동안은 시간이 가지 않음)
public class DeleteTime : MonoBehaviour
{
	public float m_fLifeTime = 1.0f;
	public bool destroyImmediate = false;
	private float fTime = 0.0f;

	void Update()
	{
		fTime += Time.deltaTime;
		if( fTime < m_fLifeTime )
			return;

		if( destroyImmediate )
			DestroyImmediate( gameObject );
		else
			Destroy( gameObject );
	}
}
