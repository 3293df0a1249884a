/*
 * Shows all of a sticker item's options with one position marked, and lets the player request
 * another change of that position. SetActive(true) creates the singleton and stores the item and
 * option position before Start runs. Start fills the labels and the cost, then writes every unique
 * and passive option into the row named by its AbilityIndex. The row whose AbilityIndex equals
 * optionPosition is highlighted and starts a two-second effect coroutine that re-enables Ok. Ok
 * checks the currency, sends the change request for the same position and closes; BackBtn just
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UIStickerOptionPopup : MonoBehaviour
{
	/// <summary>
	/// OnEnable and OnDisable keep this non-null only while an instance is enabled.
	/// </summary>
	private static UIStickerOptionPopup s_inst;
	private Item itemInfo;
	/// <summary>
	/// Below 2 means a unique option (AbilitySets, paid in Ohoo); otherwise a passive option
	/// (PassiveAbilitySets[position-2], paid in Gold).
	/// </summary>
	private int optionPosition = 0;
	/// <summary>
	/// Row last highlighted by SetOptionItem.
	/// </summary>
	private Transform selectOption = null;
	private bool isResultPlaying;


    //  Property ---------------------------------------------------
    private static UIStickerOptionPopup Inst
	{
		get
		{
			// The new instance's OnEnable sets s_inst during Instantiate, and the getter returns
			// it.
			if (s_inst == null)
			{
				var obj = (GameObject)GameObject.Instantiate (Resources.Load("UI/UIStickerOptionPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) ;
				obj.name = "UIStickerOptionPopup";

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
		UIStickerOptionPopup inst = null;

		if (bActive == true)
		{
			// The fields are assigned right after Instantiate, and Start runs later, before the
			// first frame, so it already sees them.
			inst = Inst;
			inst.itemInfo = itemInfo ;
			inst.optionPosition = optionPosition ;
		}
		else
		{
			inst = s_inst;

			if ( inst )
			{
				// Deactivating first clears s_inst through OnDisable right away; Destroy finishes
				// later in the frame.
				if ( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );

				Destroy( inst.gameObject );
			}
		}
	}


	public static UIStickerOptionPopup GetInst()
	{
		return s_inst;
	}



	// Use this for initialization
	void Start () 
	{
		isResultPlaying = true ;
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Quick_Win);

		this.transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_1268") ;
		this.transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_1269") ;
		this.transform.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_1270") ;
		
		// Ok stays disabled until ResultEffect has waited its two seconds.
		this.transform.FindChild("Ok").GetComponent<UIButton>().isEnabled = false;
		this.transform.FindChild("Ok").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_479");

		UILabel optionCost = this.transform.FindChild ("Ok").FindChild ("Price").GetComponent<UILabel>();
		UITexture optionCostIcon = this.transform.FindChild ("Ok").FindChild ("Texture").GetComponent<UITexture>();
		if (optionPosition < 2) {
			optionCost.text = EtcData.EquipUniqueOptionCost.ToString () ;
			string resourcePath = string.Format ("Image/RewardIcon/{0}", (int)EUtil.RewardType.Ohoo);
			Texture texture = Resources.Load (resourcePath, typeof(Texture)) as Texture;
			optionCostIcon.mainTexture = texture ;
		} else {
			optionCost.text = EtcData.EquipNormalOptionCost.ToString () ;
			string resourcePath = string.Format ("Image/RewardIcon/{0}", (int)EUtil.RewardType.Gold);
			Texture texture = Resources.Load (resourcePath, typeof(Texture)) as Texture;
			optionCostIcon.mainTexture = texture ;
		}
		
		// Rows are picked by each option's AbilityIndex rather than its list position, so
		// Option{n} shows the option whose AbilityIndex is n.
		for( int i =0; i < itemInfo.AbilitySets.Count; i++ )
		{
			ItemAbilityData.AbilityInfo aInfo = itemInfo.AbilitySets[i];
			
			string option = string.Format("Option{0}", aInfo.AbilityIndex) ;
			Transform optionParent = this.transform.FindChild(option);
			SetOptionItem(aInfo, optionParent);
		}
		
		for( int i =0; i < itemInfo.PassiveAbilitySets.Count; i++ )
		{
			ItemAbilityData.AbilityInfo aInfo = itemInfo.PassiveAbilitySets[i];
			
			string option = string.Format("Option{0}", aInfo.AbilityIndex) ;
			Transform optionParent = this.transform.FindChild(option);
			SetOptionItem(aInfo, optionParent);
		}
	}

	
	// Update is called once per frame
	void Update () 
	{
	}

	
	
	
	
	public void OnBtnClick()
	{
		UIButton now = UIButton.current;
		
		if (now.name.Equals("Ok"))
		{
			if (optionPosition < 2) {
				// With too little currency, the shop is offered; accepting switches to the shop
				// tab and also closes this popup.
				if (EtcData.EquipUniqueOptionCost > SingletonMono<Managers>.I.UserInfo.Ohoo) {

					PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.NoneGold,
				                           LangData.Get ("Text_48"), LangData.Get ("Text_474"), (bool result) => {
						if (result) {
							CFunc.GetUICM ().SelectShopTab = EUtil.ShopTab.Ohoo ;
							CFunc.GetUICM().SetUICommand( UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu );
							SetActive (false);
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}
			} else {
				if (EtcData.EquipNormalOptionCost > SingletonMono<Managers>.I.UserInfo.Gold) {
					PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.NoneGold,
				                           LangData.Get ("Text_Gold"), LangData.Get ("Text_1173"), (bool result) => {
						if (result) {
							CFunc.GetUICM ().SelectShopTab = EUtil.ShopTab.Charge ;
							CFunc.GetUICM().SetUICommand( UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu );
							SetActive (false);
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}
			}

			// Ok is disabled before sending so a second click cannot send another request before
			// the popup is gone.
			this.transform.FindChild("Ok").GetComponent<UIButton>().isEnabled = false;
			SingletonMono<Managers>.I.Web.SendChangeStickerOption (this.itemInfo.ItemAccountID, this.optionPosition);
			SetActive (false);
		}
		else if (now.name.Equals("BackBtn"))
		{
			SetActive (false);
		}
	}
	
	private void SetOptionItem(ItemAbilityData.AbilityInfo aInfo, Transform option)
	{
		option.FindChild ("One").gameObject.SetActive (true);
		// The row at optionPosition gets a different back sprite and label, is stored in
		// selectOption and starts the result effect; other rows only get their text.
		if (aInfo.AbilityIndex == this.optionPosition) {
			this.selectOption = option;

			UISprite selectIcon = option.FindChild ("Back").GetComponent<UISprite>();
			selectIcon.spriteName = "item_list_button03";

			UILabel selectText = option.FindChild ("Back").FindChild("Label").GetComponent<UILabel>();
			selectText.text = LangData.Get("Text_1024") ;

			StartCoroutine(ResultEffect(option));

		}
		string valueColor = CFunc.ItemRateColor(aInfo.Rarity);
		option.FindChild("Name").GetComponent<UILabel>().text = string.Format("{0}{1}", valueColor, CFunc.GetItemAbility(aInfo.StatCategory)) ;
		
		// The % rule matches the option panel: PercentInc options plus the accuracy, avoid and
		// critical stats.
		if (aInfo.AddType == EUtil.ItemAddType.PercentInc ||
		    aInfo.StatCategory == EUtil.ItemAbility.Accuracy ||
		    aInfo.StatCategory == EUtil.ItemAbility.Avoid ||
		    aInfo.StatCategory == EUtil.ItemAbility.CriDamage ||
		    aInfo.StatCategory == EUtil.ItemAbility.CriPercent ||
		    aInfo.StatCategory == EUtil.ItemAbility.CriResist)
		{
			option.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}+{1}%", valueColor, aInfo.AddValue) ;
		}
		else
		{
			option.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}+{1}", valueColor, aInfo.AddValue) ;
		}
	}

	/// <summary>
	/// Spawns the effect prefab as a child of the marked row at its local origin with unit scale,
	/// waits two seconds, then enables Ok.
	/// </summary>
	private IEnumerator ResultEffect(Transform parent) {
		var obj = (GameObject)GameObject.Instantiate (Resources.Load("Effect/ui_lose", typeof(GameObject))) ;
		obj.name = "win" ;
		obj.transform.parent = parent ;
		obj.transform.localScale = Vector3.one ;
		obj.transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds (2f);

		this.transform.FindChild("Ok").GetComponent<UIButton>().isEnabled = true;

		
		yield break;
	}

	/// <summary>
	/// Redraws one option, reading AbilitySets[selectIndex] below 2 and
	/// PassiveAbilitySets[selectIndex-2] otherwise, and places it by AbilityIndex. If that option
	/// is the marked position, SetOptionItem starts another effect coroutine, which again enables
	/// Ok after two seconds.
	/// </summary>
	public void UpdateAbilitySet( int selectIndex ) 
	{
		if (selectIndex < 2)
		{
			ItemAbilityData.AbilityInfo aInfo = itemInfo.AbilitySets[selectIndex];
			
			string option = string.Format("Option{0}", aInfo.AbilityIndex) ;
			Transform optionParent = this.transform.FindChild(option);
			SetOptionItem(aInfo, optionParent);
		}
		else
		{
			ItemAbilityData.AbilityInfo aInfo = itemInfo.PassiveAbilitySets[selectIndex-2];
			
			string option = string.Format("Option{0}", aInfo.AbilityIndex) ;
			Transform optionParent = this.transform.FindChild(option);
			SetOptionItem(aInfo, optionParent);
		}
	}
}
