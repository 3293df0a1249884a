/*
 * Drives a pop-up that requests manufacture of a hero for a selected monster, showing the
 * monster's card, its piece count and the gold cost. Callers open it through SetActive, which
 * creates the prefab once and stores the monster index and previous menu before Start fills the
 * card from MobData and TrainingProductionData. Pressing yes with enough gold hides the popup and
 * UI chrome, plays an effect and starts a coroutine that sends the request partway through. Result
 * then shows the finished hero in a second popup. The isEffecting flag, set between yes and
 * Result, makes Back return false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIManufacture : MonoBehaviour
{
	private static UIManufacture s_inst = null;
	private int SelectMobIndex = -1;
	private UIManager.UICommand pBeforeMenu = UIManager.UICommand.None;
	bool isEffecting = false;
	///////////////////////////////////////////////////////////
	private static UIManufacture Inst
	{
		get
		{
			// s_inst is assigned only in OnEnable, so the value returned here depends on the new
			// object enabling when it is instantiated.
			if (s_inst == null)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIManufacture", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				obj.name = "UIManufacture";
				CFunc.UIChildAttach(obj);
				obj.transform.localPosition = Vector3.one;
				obj.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	/// <summary>
	/// Unlike Inst, this never creates the UI, so it returns null when the pop-up is not open.
	/// </summary>
	public static UIManufacture GetInst()
	{
		return s_inst;
	}
	
	public Transform DetailTop;
	public Transform popup;
	public Transform afterpopup;
	
	public Transform tYes;
	public Transform tNo;
	
	private GameObject pHero = null;
	private GameObject effectResult = null;
	
	/// <summary>
	/// Stays null until SettingData runs, and a yes click is ignored while it is null.
	/// </summary>
	private TrainingProductionData.TrainingProductionInfo? tInfo = null;
	
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{
		if (pHero)
		{
			GameObject.DestroyImmediate(pHero);
		}
		if (effectResult)
		{
			Destroy(effectResult);
		}
		// The top HUD info is restored outside BattleZone only, matching the check in Result.
		if (SingletonMono<Managers>.I.Map.CurrentMapType != EUtil.MapType.BattleZone)
		{
			CFunc.GetHUDC().TopInfos.gameObject.SetActive(true);
		}
		s_inst = null;
	}
	
	public static bool GetActive()
	{
		if (s_inst == null) return false;
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// The fields are set right after Inst returns, and Start runs later, so SettingData already
	/// sees the chosen index.
	/// </summary>
	public static void SetActive(bool bActive, int SelectMobIndex, UIManager.UICommand BeforeMenu)
	{
		UIManufacture inst = null;
		
		if (bActive)
		{
			inst = UIManufacture.Inst;
			inst.SelectMobIndex = SelectMobIndex;
			inst.pBeforeMenu = BeforeMenu;
			inst.gameObject.SetActive(true);
		}
		else
		{
			inst = UIManufacture.s_inst;
			if (inst)
			{
				if (inst.gameObject.activeSelf)
				{
					// Deactivating first runs OnDisable's cleanup at once, since Destroy only
					// takes effect later in the frame.
					inst.gameObject.SetActive(false);
				}
				GameObject.Destroy(inst.gameObject);
			}
		}
	}
	
	void Start()
	{
		InitString();
		SettingData();
		popup.gameObject.SetActive(true);
		afterpopup.gameObject.SetActive(false);	
	}
	
	void InitString()
	{
		popup.FindChild("Label01").GetComponent<UILabel>().text = LangData.Get("Text_793");
		afterpopup.FindChild("btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_794");
		tYes.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1129");
		tNo.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1130");
	}
	
	void SettingData()
	{
		MobData.MobInfo sMobInfo = MobData.I.GetMobInfo(SelectMobIndex).Value;
		tInfo = TrainingProductionData.I.GetTrainingProductionInfo(SelectMobIndex);
		
		Transform card = popup.FindChild("card");
		Transform main = card.transform.FindChild("main");
		main.gameObject.SetActive(true);
		
		Texture MobSpriteT = Resources.Load(CFunc.SetString("Image/Mon/Mon" + sMobInfo.Icon), typeof(Texture)) as Texture;
		main.FindChild("Image").GetComponent<UITexture>().mainTexture = MobSpriteT;
		main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(sMobInfo.eProperty);
		
		int iCurrPieceCnt = SingletonMono<Managers>.I.UserInfo.GetBookHeroPieceCnt(sMobInfo.Index);
		// Shows owned pieces over the required count, for example 12/30.
		main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = iCurrPieceCnt.ToString() + "/" + tInfo.Value.RequirValues;
		main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().color = Color.green;
		
		Transform tStars = main.FindChild("Stars");
		
		// Turns on one star per rating point across seven star objects named 0 to 6; a rating of 3
		// shows stars 0, 1 and 2 and hides 3 to 6.
		for (int i = 0; i < 7; i++)
		{
			if (i < sMobInfo.Rating)
			{
				tStars.FindChild(i.ToString()).gameObject.SetActive(true);
			}
			else
			{
				tStars.FindChild(i.ToString()).gameObject.SetActive(false);
			}
		}
		popup.FindChild("Label00").GetComponent<UILabel>().text =
			string.Format(LangData.Get("Text_795"), LangData.Get(sMobInfo.Name));
		
		tYes.FindChild("Count").GetComponent<UILabel>().text = tInfo.Value.RequirGold.ToString();
	}
	
	void Update()
	{
	}
	
	public void OnBtnClick()
	{
		// Both buttons share this handler, and the branch is chosen by the clicked button's object
		// name.
		if (UIButton.current.name.Equals("yes"))
		{
			if (tInfo == null)
			{
				return;
			}
			
			// When gold is short, a yes/no pop-up is shown and confirming switches to the shop's
			// charge tab; this UI stays open.
			if (SingletonMono<Managers>.I.UserInfo.Gold < tInfo.Value.RequirGold)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.MakeCard, LangData.Get("Text_419"), LangData.Get("Text_1173"),
					(result) =>
					{
						if (result)
						{
							CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
						}
					}, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				isEffecting = true;
				
				GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Effect/evolution"));
				DeleteTime delMe = go.GetComponent<DeleteTime>();
				// The effect prefab's m_fLifeTime sets the coroutine's timing.
				StartCoroutine(evolutioneffectend(delMe.m_fLifeTime));
					
				popup.gameObject.SetActive(false);
				
				CFunc.GetUICM().backButton.SetActive(false);
				
				CFunc.GetHUDC().TopInfos.gameObject.SetActive(false);
				
			}
		}
		else if (UIButton.current.name.Equals("no"))
		{
			if (pBeforeMenu != UIManager.UICommand.None)
			{
				CFunc.GetUICM().SetUICommand(pBeforeMenu, EUtil.MainUIMode.TopMenu);
			}
			else
			{
				CFunc.GetUICM().AllClose(UIManager.CloseMenuType.None);
				UIResultPiece.GetInst().isEnableCheck(true, true);
			}
			// Destroying this object also runs OnDisable, which clears the hero model and restores
			// the top HUD.
			GameObject.Destroy(gameObject);
		}
	}
	
	IEnumerator evolutioneffectend(float fTime)
	{
		// With a lifetime of 6 seconds, the request is sent at 1.8 seconds and the completion
		// effect appears 0.3 seconds later, at 2.1 seconds.
		yield return new WaitForSeconds(fTime - 4.2f);
		SingletonMono<Managers>.I.Web.SendManufacturehero(SelectMobIndex);
		yield return new WaitForSeconds(0.3f);
		effectResult = (GameObject)GameObject.Instantiate(Resources.Load("Effect/evolution_complete"));
		effectResult.transform.localPosition = Vector3.zero;
	}
	
	
	/// <summary>
	/// Clears isEffecting, shows the after-popup with the hero's rating and name at level 1, and
	/// replaces any earlier hero model with a fresh one under the UI 3D point.
	/// </summary>
	public void Result()
	{
		isEffecting = false;
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_MaxLevel);
		
		afterpopup.gameObject.SetActive(true);
		
		if (pHero)
		{
			GameObject.DestroyImmediate(pHero);
		}
		
		MobData.MobInfo sMobInfo = MobData.I.GetMobInfo(SelectMobIndex).Value;
		
		string starsSpriteName = CFunc.GetRatingTexture(sMobInfo.Rating);
		afterpopup.FindChild("star").GetComponent<UISprite>().spriteName = starsSpriteName;
		afterpopup.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();
		
		afterpopup.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + "1 " + LangData.Get( sMobInfo.Name);
		
		pHero = SingletonMono<Managers>.I.Mob.CreateHUDHero(SelectMobIndex);
		Transform tCamera = CFunc.GetUI3DPoint();
		tCamera.transform.localPosition = new Vector3(0,-6,15);
		pHero.transform.parent = tCamera;
		pHero.transform.localPosition = Vector3.zero;
		pHero.GetComponent<CapsuleCollider>().radius = 2f;
		pHero.GetComponent<CapsuleCollider>().height = 6f;
		// The model uses half the monster's Size on every axis, so a Size of 2 gives a scale of 1.
		pHero.transform.localScale = new Vector3(sMobInfo.Size * 0.5f, sMobInfo.Size * 0.5f, sMobInfo.Size * 0.5f);
		
		CFunc.GetUICM().backButton.SetActive(true);
		if (SingletonMono<Managers>.I.Map.CurrentMapType != EUtil.MapType.BattleZone)
		{
			CFunc.GetHUDC().TopInfos.SetValueUpdate();
		}
	}
	
	public bool Back()
	{
		// Returns false only while the manufacture effect is playing, that is, between a confirmed
		// yes and Result.
		if (isEffecting == true) return false;
		else return true;
	}
}
