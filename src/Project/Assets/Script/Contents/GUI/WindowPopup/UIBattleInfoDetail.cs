/*
 * Shows a detail popup for one battle Body. It holds the Body's icon, property sprite, level and
 * name, star rating, an HP bar whose sprite follows the HP ratio, and up to six buffs and six
 * debuffs with scrolling text. It uses the same on-demand singleton as the other panels: Inst
 * loads the prefab, OnEnable and OnDisable keep s_inst, and SetActive opens or destroys the popup.
 * SetActive stores the chosen Body right after creation, and Start runs later, so InitData reads
 * that Body. Nothing refreshes the popup after Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleInfoDetail : MonoBehaviour
{

	private static UIBattleInfoDetail s_inst = null;
	
	public Transform info;
	/// <summary>
	/// Read-only view of the Body handed to SetActive; null when the popup was opened without one.
	/// </summary>
	public Body selectBody { get { return m_SelectBody; } }
	private static UIBattleInfoDetail Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject child = Instantiate(Resources.Load("UI/UIBattleInfoDetail", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				child.name = "UIBattleInfoDetail";
				CFunc.UIChildAttach(child);
				child.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				child.gameObject.transform.localScale = Vector3.one;
			}			
			
			return s_inst;
		}
	}  
	
	private void OnEnable()
	{
		s_inst = this;
	}
	
	private void OnDisable()
	{
		s_inst = null;
	}

	public static bool GetActive()
	{
		if(s_inst == null)
		return false;
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// pSelectBody is assigned after Inst returns and before Start runs. A second call while the
	/// popup is open replaces the Body, but the display stays as the first Start built it.
	/// </summary>
	public static void SetActive(bool bActive, Body pSelectBody = null)
	{
		UIBattleInfoDetail tInst = null;
		
		if(bActive)
		{
			tInst = Inst;
			tInst.m_SelectBody = pSelectBody;
		}
		else
		{
			tInst = s_inst;
			if(tInst)
			{
				if(tInst.gameObject.activeSelf)
					tInst.gameObject.SetActive(false);
				GameObject.Destroy(tInst.gameObject);	
			}
		}
	}
		
	/// <summary>
	/// Returns null whenever no instance is enabled.
	/// </summary>
	public static UIBattleInfoDetail GetInst()
	{
		return s_inst;
	}	
	
	Transform Center;
	Body m_SelectBody;
	
	void Start ()
	{
		
		Center = this.transform.FindChild("Center");
		
		Center.FindChild("title0").GetComponent<UILabel>().text = LangData.Get("Text_721");
		Center.FindChild("title1").GetComponent<UILabel>().text = LangData.Get("Text_720");
		
		InitData();
	}
	
	void InitData()
	{
		// With no Body, the titles are still set, but every other field keeps its prefab content.
		if(m_SelectBody == null)
			return;
		
		// The property sprite and star rating come from the MobData entry for the Body's index,
		// while the icon and name come from the Body's own data. .Value throws when the index has
		// no entry.
		MobData.MobInfo mobinfo = MobData.I.GetMobInfo(m_SelectBody.Stat.MyData.Index).Value;
		Texture t = Resources.Load(CFunc.SetString("Image/Mon/Mon" + m_SelectBody.Stat.MyData.Icon), typeof(Texture)) as Texture;
		
		Transform main = info.FindChild("main");
		main.FindChild("Image").GetComponent<UITexture>().mainTexture = t;
		main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobinfo.eProperty);
		main.FindChild("Level").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", m_SelectBody.Stat.Level, LangData.Get(m_SelectBody.Stat.MyData.Name));
		
		// A hero at or above EtcData.MonsterBasicMAXLevel gets a red level label; non-hero bodies
		// keep the label's prefab color.
		if(m_SelectBody.Hero)
		{
			if(m_SelectBody.Stat.Level >= EtcData.MonsterBasicMAXLevel)
				main.FindChild("Level").GetComponent<UILabel>().color = Color.red;
			else
				main.FindChild("Level").GetComponent<UILabel>().color = Color.white;
		}			
		main.FindChild("Star").FindChild("Label").GetComponent<UILabel>().text = mobinfo.Rating.ToString();
		
		float mobhp = m_SelectBody.Stat.HP;
		float mobmaxhp = m_SelectBody.Stat.MaxHP;
		// Both values are floats, so the ratio is fractional: 30 of 120 HP gives 0.25. A MaxHP of
		// 0 yields Infinity or NaN rather than an exception.
		float hprate = mobhp / mobmaxhp;
		
		
		main.FindChild("Hpbar").GetComponent<UISlider>().value = hprate;		
		
		SetHPTextureChange(main.FindChild("Hpbar").FindChild("Foreground").GetComponent<UISprite>(), hprate);
		
		List<State.BuffState> BuffList = new List<State.BuffState>();
		List<State.BuffState> debuffList = new List<State.BuffState>();
		
		// Buffs with TurnCheck Basic are skipped. The rest are split by BuffEffectKind, and any
		// kind other than Buff or Debuff is dropped.
		for(int i = 0; i < m_SelectBody.Stat.BuffStates.Count; ++i)
		{
			State.BuffState state = m_SelectBody.Stat.BuffStates[i];
			
			if(state.buffData.TurnCheck == EUtil.BuffTurnCheck.Basic)
				continue;
			
			if(state.buffData.BuffEffectKind == EUtil.BuffEffectKind.Buff)
				BuffList.Add(state);
			else if(state.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
				debuffList.Add(state);
		}
		
		// Buff
		Transform Buff = this.transform.FindChild("Center").FindChild("buff");
		UIPanel BuffPanel = Buff.FindChild("Panel").GetComponent<UIPanel>();
		// Six fixed rows: row i shows the i-th buff, rows past the list are stopped and hidden,
		// and buffs past the sixth are not shown. Text rows sit under Panel, and icons sit
		// directly under buff. The color codes print the name in red brackets and the description
		// in white.
		for (int i = 0; i < 6; i++)
        {
            UILabel text = BuffPanel.transform.FindChild(string.Format("Text{0}", i)).GetComponent<UILabel>();
            Transform icon = Buff.FindChild(string.Format("Icon{0}", i));

            if (i < BuffList.Count)
            {
                icon.gameObject.SetActive(true);
                text.gameObject.SetActive(true);

                string Name = string.Format("[FF0000][{0}][FFFFFF] {1}", LangData.GetBuff(BuffList[i].buffData.Name), LangData.GetBuff(BuffList[i].buffData.Desc));
                text.GetComponent<ScrollLabel>().Set(Name);
            }
            else
            {
                text.GetComponent<ScrollLabel>().Stop();
                icon.gameObject.SetActive(false);
                text.gameObject.SetActive(false);
            }
        }
		
		// Debuff
		Transform DeBuff = this.transform.FindChild("Center").FindChild("debuff");
		UIPanel DebuffPanel = DeBuff.FindChild("Panel").GetComponent<UIPanel>();
		// Debuffs use the same six-row layout.
		for (int i = 0; i < 6; i++)
        {
            UILabel text = DebuffPanel.transform.FindChild(string.Format("Text{0}", i)).GetComponent<UILabel>();
            Transform icon = DeBuff.FindChild(string.Format("Icon{0}", i));

            if (i < debuffList.Count)
            {
                icon.gameObject.SetActive(true);
                text.gameObject.SetActive(true);
				
                string Name = string.Format("[FF0000][{0}][FFFFFF] {1}", LangData.GetBuff(debuffList[i].buffData.Name), LangData.GetBuff(debuffList[i].buffData.Desc));
                text.GetComponent<ScrollLabel>().Set(Name);
            }
            else
            {
                text.GetComponent<ScrollLabel>().Stop();
                icon.gameObject.SetActive(false);
                text.gameObject.SetActive(false);
            }
        }
		
		BuffList.Clear();
		debuffList.Clear();
	}
	
	/// <summary>
	/// HP of 1 or more uses hp_bar01, 0.3 up to 1 uses hp_bar02, and below 0.3 uses hp_bar03; 0.5
	/// picks hp_bar02. NaN fails every test and leaves the sprite unchanged.
	/// </summary>
	void SetHPTextureChange(UISprite sp, float hp)
	{
		if(hp >= 1.0f)
		{
			sp.spriteName = "hp_bar01";
		}
		else if(hp < 1.0f && hp >= 0.3f)
		{
			sp.spriteName = "hp_bar02";
		}
		else if(hp < 0.3f)
		{
			sp.spriteName = "hp_bar03";
		}
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void OnBtnClick()
	{
		if(UIButton.current.gameObject.name.Equals("CloseBtn"))
		{
			// Destroying the object also runs OnDisable, which clears s_inst.
			Destroy(gameObject);
		}
	}	    
}
