/*
 * After fStartDelayTime, spawns fMaxCount copies of the Resources prefab "Effect/{effectName}" as
 * children of this object, fDelayTime apart, each at a random local x and z within the configured
 * ranges. It then waits out the last copy's DeleteTime lifetime and destroys itself.
 */
using UnityEngine;
using System.Collections;

// 운석효과..
public class Meteo : MonoBehaviour
{
    public string effectName;				// 이펙트 조각

    public int fMaxCount = 9;				// 폭발 갯수...
    public float fStartDelayTime = 1.0f;	// 시작하자마자 몇초후 생성 할 것 인가.
    public float fDelayTime = 1.0f;		// 폭발가 폭발 사이의 기간...
    
    public float fRandomMinX = -5.0f;		// 폭발이 무작위로 일어나는 범위 설정..
    public float fRandomMaxX = 5.0f;
    public float fRandomMinZ = -5.0f;
    public float fRandomMaxZ = 5.0f;

    void Start()
    {
        StartCoroutine(RandomMeteo());
    }
    
	void Update()
	{
	}

	IEnumerator RandomMeteo()
	{
		float fLastTime = 0.0f;
		
        yield return new WaitForSeconds(fStartDelayTime);

	    for( int i = 0 ; i  < fMaxCount ; i++ )
        {
    	    string effectPath = string.Format( "Effect/{0}" , effectName );
    	    GameObject eneffect = (GameObject)GameObject.Instantiate(Resources.Load(effectPath)) ;
		    eneffect.name = "meteo_area";
            eneffect.transform.parent        = transform ;
		    eneffect.transform.localPosition = Vector3.zero ;
		    		
		    Vector3 tempPos = Vector3.zero;
		    // localPosition was just zeroed, so y is always 0 and every piece sits at this
		    // object's height.
		    tempPos.y =  eneffect.transform.localPosition.y;
		    tempPos.x = Random.Range( fRandomMinX , fRandomMaxX ) ;
		    tempPos.z = Random.Range( fRandomMinZ , fRandomMaxZ );
		    
		    eneffect.transform.localPosition = tempPos ;
		    
		    // Each spawned prefab needs a DeleteTime component. Only the last piece's lifetime is
		    // kept.
		    fLastTime = eneffect.GetComponent<DeleteTime>().m_fLifeTime;
		    
		    // There is no wait after the final piece, so with the defaults the total is 1 + 8 × 1
		    // seconds plus the last piece's lifetime.
		    if( i != fMaxCount - 1 ) yield return new WaitForSeconds(fDelayTime);
        }
	    
		// If fMaxCount is 0 or less, fLastTime stays 0 and the object is destroyed right after the
		// start delay.
		yield return new WaitForSeconds(fLastTime);
		
	    Destroy(gameObject);
	}
}
