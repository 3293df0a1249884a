/*
 * Asks the player to confirm changing one sticker option. SetActive(true) creates the singleton
 * and stores the item and option position, and Start uses them to show that option's name and
 * value. Choosing yes sends the change request for that position and closes the popup; no just
 * closes it.
 */
using System;
using UnityEngine;


public class UIStickerPopup : MonoBehaviour
{
	private static UIStickerPopup s_inst;
	private Item itemInfo;
	/// <summary>
	/// Below 2 this indexes AbilitySets; from 2 upward it indexes PassiveAbilitySets at
	/// optionPosition-2, so 4 reads PassiveAbilitySets[2].
	/// </summary>
	private int optionPosition = 0;


    //  Property ---------------------------------------------------
    private static UIStickerPopup Inst
	{
		get
		{
			// The new instance's OnEnable assigns s_inst during Instantiate.
			if (s_inst == null)
			{
				var obj = (GameObject)GameObject.Instantiate (Resources.Load("UI/UIStickerPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) ;
				obj.name = "UIStickerPopup";
				
				CFunc.UIChildAttach (obj);
				obj.gameObject.transform.localPosition = new Vector3(0f,0f,0f) ;
				obj.gameObject.transform.localScale = Vector3.one;
				
			}
			return s_inst;
		}
	}

    //  Override ---------------------------------------------------
    void OnEnable() { s_inst = this;  }
	void OnDisable() { s_inst = null; }
	

	public static bool GetActive()
	{
		if (s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive( bool bActive, Item itemInfo = null, int optionPosition = 0 )
	{
		UIStickerPopup inst = null;

		if (bActive == true)
		{
			inst = Inst;
			inst.itemInfo = itemInfo ;
			inst.optionPosition = optionPosition;
		}
		else
		{
			inst = s_inst;

			if ( inst )
			{
				// Deactivation clears s_inst at once, while the Destroy completes later in the
				// frame.
				if ( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );

				Destroy( inst.gameObject );
			}
		}
	}


	public static UIStickerPopup GetInst()
	{
		return s_inst;
	}



	// Use this for initialization
	void Start () 
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

		this.transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_1268") ;
		this.transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_1292") ;
		this.transform.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_1272") ;
		
		this.transform.FindChild("yes").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1129") ;
		this.transform.FindChild("no").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1130") ;


		Transform option = this.transform.FindChild("Option");
		// Both branches assign aInfo, so the .Value reads below always find a value.
		ItemAbilityData.AbilityInfo? aInfo = null;
		if (optionPosition < 2) {
			aInfo = itemInfo.AbilitySets [optionPosition];
		
		} else {
			aInfo = itemInfo.PassiveAbilitySets [optionPosition - 2];

		}
		string valueColor = CFunc.ItemRateColor(aInfo.Value.Rarity);
		option.FindChild("Name").GetComponent<UILabel>().text = string.Format("{0}{1}", valueColor, CFunc.GetItemAbility(aInfo.Value.StatCategory)) ;

		// The % sign applies to PercentInc options and to the accuracy, avoid and critical stats,
		// as in the option panel.
		if (aInfo.Value.AddType == EUtil.ItemAddType.PercentInc ||
			aInfo.Value.StatCategory == EUtil.ItemAbility.Accuracy ||
			aInfo.Value.StatCategory == EUtil.ItemAbility.Avoid ||
			aInfo.Value.StatCategory == EUtil.ItemAbility.CriDamage ||
			aInfo.Value.StatCategory == EUtil.ItemAbility.CriPercent ||
			aInfo.Value.StatCategory == EUtil.ItemAbility.CriResist)
		{
			option.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}+{1}%", valueColor, aInfo.Value.AddValue) ;
		}
		else
		{
			option.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}+{1}", valueColor, aInfo.Value.AddValue) ;
		}
	}

	
	// Update is called once per frame
	void Update () 
	{
	}

	
	
	
	
	public void OnBtnClick()
	{
		UIButton now = UIButton.current;
		
		if (now.name.Equals("yes"))
		{
			// Sends the change request through the Web manager with the item's account id and the
			// option index, then closes without waiting for a reply.
			SingletonMono<Managers>.I.Web.SendChangeStickerOption (this.itemInfo.ItemAccountID, this.optionPosition);
			SetActive (false);
		}
		else if (now.name.Equals("no"))
		{
			SetActive (false);
		}
	}
}
