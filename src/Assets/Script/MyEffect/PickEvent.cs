/*
 * Reveals a gacha card when one touch ends on this object during the hero's turn. SetCard spawns
 * the "Effect/scap_op" card and dresses it with the mob's icon, property side material and rating
 * stars. It then opens a UIRandomInfo panel under UIItemEffect and destroys this object. SetCard
 * is public, so it can also be called directly.
 */
using UnityEngine;

public class PickEvent : MonoBehaviour
{
	/// <summary>
	/// Is4Rating and Num, together with the EffectMgr play counters, decide the highlight flag
	/// passed to UIRandomInfo.Init.
	/// </summary>
	public bool Is4Rating = false;
	public int ItemIndex = -1;
	public int Num = -1;
	Vector3 _touchPosition = Vector3.zero;
	int _touchFingerId = -1;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateControl(Time.deltaTime);
	}
	
	void UpdateControl(float deltaTime)
	{
		int touchCount = Input.touchCount;
		
		// Only exactly one touch is handled, so the loop runs once.
		if(touchCount == 1)
		{
			for (int i = 0; i < touchCount; i++)
			{
				Touch eachFinger = Input.GetTouch(i);
				
				switch (eachFinger.phase)
				{
				case TouchPhase.Began:
					break;
					
				case TouchPhase.Stationary:
					break;
					
				case TouchPhase.Ended:
					_touchPosition.Set(eachFinger.position.x, eachFinger.position.y, 0.0f);
					// Touches that land on UI are ignored.
					if(CFunc.IsUITouch(_touchPosition) == false)
					{
						if(SingletonMono<Managers>.I.Battle.IsHeroTurnCheck)
						{
							RaycastHit hit;
							// Picking uses the camera under StickerEffect/GameObject/Main Camera,
							// not the main camera.
							Transform ObjCamera = GameObject.Find("StickerEffect").transform.FindChild( "GameObject" ).FindChild( "Main Camera" );
							Camera _camera = ObjCamera.camera;
							bool bActionComplete = CFunc.GetPickEventObject(_camera, eachFinger.position, out hit);
							
							if ( bActionComplete )
							{
								// Each PickEvent reacts only when its own object is hit, even if
								// several of them read the same touch.
								if(gameObject == hit.transform.gameObject)
								{
									SetCard();
								}
							}
						}
					}
					break;
					
				case TouchPhase.Canceled:
					if (eachFinger.fingerId == _touchFingerId)
					{
					}
					break;
				}
			}
		}
		else if(touchCount == 2)
		{
		}
	}
	
	public void SetCard()
	{
		GameObject myEffect = Resources.Load("Effect/scap_op") as GameObject;
		// If the prefab is missing, SetCard returns before the Destroy at its end, so this object
		// stays.
		if( myEffect == null )
		{
			// 발생되는 모션이 없다...
			return;
		}
		GameObject go = Instantiate(myEffect) as GameObject;
		go.transform.localPosition =  Vector3.zero ;
		go.transform.position = transform.position;
		
		// With ItemIndex -1 the card is spawned but not dressed or renamed, and this object is
		// still destroyed.
		if(ItemIndex>-1)
		{
			MobData.MobInfo? Info = MobData.I.GetMobInfo(ItemIndex);
			if(Info != null)
			{
				Transform ShardChild = go.transform.FindChild("1").FindChild("2");
				
				Texture tex = (Resources.Load(CFunc.SetString("Image/Mon/Mon" + Info.Value.Icon), typeof(Texture))) as Texture;
				// Num picks the material "scap_crt" + Num. The mob icon is set on that loaded
				// material before it goes on the crt mesh.
				Material mat = (Resources.Load(CFunc.SetString("Material/scap_crt" + Num), typeof(Material))) as Material;
				mat.mainTexture = tex;
				ShardChild.FindChild("crt").GetComponent<MeshRenderer>().material = mat;
				
				string strMaterialName = CFunc.GetEffectMobPropertyTexture(Info.Value.eProperty);
				Material sideMat = (Resources.Load(CFunc.SetString("Material/" + strMaterialName), typeof(Material))) as Material;
				
				ShardChild.FindChild("side").GetComponent<MeshRenderer>().material = sideMat;
				
				// Stars 1 to 6 are shown up to Rating. For example, Rating 3 turns star1 to star3
				// on and star4 to star6 off.
				for(int i=1;i<=6;i++)
				{
					if(i<=Info.Value.Rating)
					{
						ShardChild.FindChild("star" + i.ToString()).gameObject.SetActive(true);
					}
					else
					{
						ShardChild.FindChild("star" + i.ToString()).gameObject.SetActive(false);
					}
				}
				
				GameObject SpawnPrefab = (GameObject)Instantiate (Resources.Load ("UI/UIRandomInfo", typeof(GameObject)) , Vector3.zero, Quaternion.identity);
				SpawnPrefab.transform.parent = UIItemEffect.GetInst().transform;
				SpawnPrefab.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
				SpawnPrefab.gameObject.transform.localScale = Vector3.one;
				
				// Rating 4 or above adds a fire effect under the card and plays the "good" sound.
				// If that prefab is missing, SetCard returns here: the panel is not initialized,
				// the card is not renamed and this object stays.
				if(Info.Value.Rating>=4)
				{
					//레어 이펙트 추가.
					GameObject RareEffect = Resources.Load("Effect/scap_op_fire") as GameObject;
					if( RareEffect == null )
					{
						// 발생되는 모션이 없다...
						return;
					}
					GameObject RareEffecttmp = Instantiate(RareEffect) as GameObject;
					RareEffecttmp.name = "scap_op_fire";
					RareEffecttmp.transform.parent = go.transform;
					RareEffecttmp.transform.localPosition =  Vector3.zero ;
					
					SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Gachya_Good);
				}
				else
				{
					SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Gachya_Card);
				}
				
				// The highlight flag is true only when Is4Rating is set, the play count has
				// reached the maximum, Num is 5 and the rating is at least 4.
				if(Is4Rating && SingletonMono<Managers>.I.EffectMgr.RandomBoxPlayCount>=SingletonMono<Managers>.I.EffectMgr.RandomBoxMaxCount && Num == 5)
				{
					if(Info.Value.Rating >= 4)
					{
						SpawnPrefab.GetComponent<UIRandomInfo>().Init(go, LangData.Get(Info.Value.Name), 1, true);
					}
					else
					{
						SpawnPrefab.GetComponent<UIRandomInfo>().Init(go, LangData.Get(Info.Value.Name), 1, false);
					}
				}
				else
				{
					SpawnPrefab.GetComponent<UIRandomInfo>().Init(go, LangData.Get(Info.Value.Name), 1, false);
				}
			}
			
			// PlusNum's result gives each card a numbered name. This also happens when no mob info
			// was found.
			int index = UIItemEffect.GetInst().PlusNum(1);
			go.name = "scap_op" + index;
		}
		
		// 발생된 이펙트 지운다..
		Destroy(gameObject);
	}
}
