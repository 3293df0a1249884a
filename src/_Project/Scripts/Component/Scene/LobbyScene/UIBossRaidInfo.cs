/*
 * Shows HP bars for twelve hero slots in three teams of four, reading live Stat values from the
 * mob manager every frame. It uses the same static-instance pattern as UIBossRaid: SetActive(true)
 * instantiates UI/UIBossRaidInfo and OnEnable assigns s_inst. Start binds each slot's slider and
 * card once, and Update then only rewrites slider values and sprites.
 */
using UnityEngine;

public class UIBossRaidInfo : MonoBehaviour
{
    /// <summary>
    /// Needs at least three entries, one per team of four slots.
    /// </summary>
    public GameObject[] Team;
	private UISlider[] hpSlider;

    private static UIBossRaidInfo s_inst = null;

    private static UIBossRaidInfo Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIBossRaidInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIBossRaidInfo";
				CFunc.UIChildAttach(go);
				
				go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				go.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{
		s_inst = null;
	}

    public static bool GetActive()
	{
		if (s_inst == null)
			return false;
		
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive)
	{
		UIBossRaidInfo uiObj = null;
		
		if (bActive == true)
		{
			uiObj = UIBossRaidInfo.Inst;
		}
		else
		{
			uiObj = s_inst;
			
			if (uiObj != null)
			{
				if (uiObj.gameObject.activeSelf)
					uiObj.gameObject.SetActive(false);
				
				GameObject.Destroy(uiObj.gameObject);
			}
		}   
	}

	public static UIBossRaidInfo GetInst()
	{
		return s_inst;
	}

	void Start()
	{		
        InitString();	    
	}

	/// <summary>
	/// Relies on hpSlider being filled by InitString in Start; a slot with no hero has its bar set
	/// to zero.
	/// </summary>
	void Update()
	{
        //처리
        for (int i = 0; i < 12; ++i)
        {
            Body mob = SingletonMono<Managers>.I.Mob.GetHero((EUtil.MobSlot)(i + 1));
            if (mob != null)
            {
                float fHpRatio = mob.Stat.HP / mob.Stat.MaxHP;
                
                UISprite spt = hpSlider[i].transform.FindChild("Foreground").GetComponent<UISprite>();
                
                // Full HP gives battle_hp01, below full down to 30 percent gives battle_hp02, and
                // below 30 percent gives battle_hp03; a ratio of 0.5 gives battle_hp02.
                if (fHpRatio >= 1.0f)
                {
                    spt.spriteName = "battle_hp01";
                }
                else if (fHpRatio < 1.0f && fHpRatio >= 0.3f)
                {
                    spt.spriteName = "battle_hp02";
                }
                else if (fHpRatio < 0.3f)
                {
                    spt.spriteName = "battle_hp03";
                }

                hpSlider[i].value = fHpRatio;
            }
            else
                hpSlider[i].value = 0.0f;
        }
	}

	void InitString()
	{
		// Slot i maps to Team[i / 4], the child named by i % 4 + 1 followed by "Slot", and MobSlot
		// i + 1. For i = 5 that is Team[1], "2Slot" and MobSlot 6.
		hpSlider = new UISlider[12];
		for (int i = 0; i < 12; ++i)
		{
			int team = i / 4;
			int slot = (i % 4) + 1;			
			
			// 팀/몹
			Transform tf = Team[team].transform.FindChild(string.Format("{0}Slot", slot));
            hpSlider[i] = tf.FindChild("Slider").GetComponent<UISlider>();
	
            Body mob = SingletonMono<Managers>.I.Mob.GetHero((EUtil.MobSlot)(i + 1));
			if (mob != null)
			{
				tf.gameObject.SetActive(true);
				
				// 속성
				Transform property = tf.FindChild("card");
				property.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetMobPropertyTexture(mob.Stat.MyData.eProperty);
				Texture t = Resources.Load("Image/Mon/Mon" + mob.Stat.MyData.Icon, typeof(Texture)) as Texture;
				if(t)
					property.FindChild("Texture").GetComponent<UITexture>().mainTexture = t;

				// Lv
	            tf.FindChild("Label").GetComponent<UILabel>().text = string.Format("Lv.{0}", mob.Stat.Level);
			}
			else
				tf.gameObject.SetActive(false);
		}
	}
}
