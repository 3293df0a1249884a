/*
 * Builds a panel for changing one option of a sticker item. The panel is a lazily created
 * singleton. On Start it reads the item named by the UI manager's ItemAccountID and fills two
 * unique-option rows (Option0 and Option1) and four normal-option rows (Option2 to Option5).
 * Clicking a row goes through OnBtnClick to SelectButton, which stores the choice in
 * curSelectIndex, marks the row by disabling it and shows the matching cost on ChangeBtn. Clicking
 * ChangeBtn checks the player's Ohoo or Gold against that cost, then either offers the shop or
 * opens UIStickerPopup with the item and the chosen index. UpdateAbilitySet redraws one row after
 * the item's data changes.
 */
using System;
using UnityEngine;

public class UIStickerOption : MonoBehaviour
{
	/// <summary>
	/// OnEnable sets this and OnDisable clears it, so it is non-null only while an instance is
	/// enabled.
	/// </summary>
	private static UIStickerOption s_inst;
	/// <summary>
	/// Index of the selected row, or -1 before any selection; 0 and 1 are unique options, 2 to 5
	/// are normal options.
	/// </summary>
	private int curSelectIndex = -1;
	/// <summary>
	/// Item being edited, looked up in Start; its AbilitySets and PassiveAbilitySets feed the rows.
	/// </summary>
	private Item pItem = null;


    //  Property ---------------------------------------------------
    private static UIStickerOption Inst
	{
		get
		{
			// Instantiate enables the prefab's component, and its OnEnable assigns s_inst, so the
			// getter can return s_inst without keeping obj.
			if (s_inst == null)
			{
				var obj = (GameObject)GameObject.Instantiate (Resources.Load("UI/UIStickerOption", typeof(GameObject)), Vector3.zero, Quaternion.identity) ;
				obj.name = "UIStickerOption";

				// Position and scale are reset after attaching, so they are taken relative to the
				// new parent.
				CFunc.UIChildAttach (obj);
				obj.gameObject.transform.localPosition = new Vector3(0f,0f,0f) ;
				obj.gameObject.transform.localScale = Vector3.one;

			}
			return s_inst;
		}
	}

    //  Override ---------------------------------------------------
    void OnEnable() { s_inst = this; }
	void OnDisable() { s_inst = null; }
	

	public static bool GetActive()
	{
		if (s_inst == null)
			return false;

		// Reports the object's own active flag; it also returns false when no instance exists.
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive( bool bActive )
	{
		UIStickerOption inst = null;

		// Showing creates the panel through Inst if needed; an existing instance is reused as it
		// is.
		if (bActive == true)
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;

			if ( inst )
			{
				// Deactivating first runs OnDisable at once and clears s_inst, while Destroy only
				// takes effect later in the frame, so GetActive and GetInst report no panel
				// immediately.
				if ( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );

				Destroy( inst.gameObject );
			}
		}
	}


	public static UIStickerOption GetInst()
	{
		return s_inst;
	}


	// Use this for initialization
	void Start () 
	{
		// The item comes from the UI manager's ItemAccountID, not from a SetActive argument.
		pItem = SingletonMono<Managers>.I.UserInfo.GetItem(CFunc.GetUICM().ItemAccountID);
		

		Transform curPlace = this.transform.FindChild("Top");

		Transform titleName = curPlace.FindChild("DetailTop").FindChild ("topname");
		titleName.GetComponent<UILabel> ().text = LangData.Get("Text_1268");
		
		Transform ItemInfo = curPlace.FindChild("StickerInfo");
		EUtil.ItemRating itemRate = pItem.Rating;
		UISprite itemSprite = ItemInfo.transform.FindChild("Star").GetComponent<UISprite>();
		itemSprite.spriteName = CFunc.GetRatingSpriteName(itemRate);
		// MakePixelPerfect resizes the sprite to the native size of the rating image just
		// assigned.
		itemSprite.MakePixelPerfect();

		// Item art is loaded from Resources by item index; for example, Index 1203 gives
		// Image/Item/1203_0.
		Texture itemTexture = Resources.Load(CFunc.SetString(new string[] { "Image/Item/" + pItem.Index + "_0" }), typeof(Texture)) as Texture;
		ItemInfo.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = itemTexture ;
		
		string itemName = LangData.Get(pItem.Name);
		// Line breaks in the localized name become spaces so the name fits the single Name label.
		itemName = itemName.Replace('\n',' ');
		ItemInfo.FindChild("Name").GetComponent<UILabel>().text = itemName;
		
		
		Transform uniqueOptionParent = curPlace.FindChild("UniqueOption");
		uniqueOptionParent.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1269");
		// Unique rows Option0 and Option1 map directly to AbilitySets[0] and [1]; a row past the
		// end of the list is disabled and given the item_list_button02 sprite.
		for (int i = 0; i < 2; i++)
		{
			string changeOption = string.Format("Option{0}", i );
			Transform option = uniqueOptionParent.FindChild(changeOption);
			if (pItem.AbilitySets.Count > i)
			{
				var aInfo = pItem.AbilitySets[i];
				SetOptionItem(aInfo, option);
			}
			else
			{
				option.GetComponent<UIButton>().isEnabled = false;
				option.GetComponent<UIButton>().disabledSprite = "item_list_button02";
				option.FindChild("Background").GetComponent<UISprite>().spriteName = "item_list_button02";
			}
		}
		
		Transform normalOptionParent = curPlace.FindChild("NormalOption");
		normalOptionParent.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1270");
		// Normal rows start at Option2, so PassiveAbilitySets[i] lands on Option{i+2}; for
		// example, entry 3 goes to Option5. Missing entries are disabled the same way.
		for ( int i = 0; i < 4; i++ )
		{
			string changeOption = string.Format("Option{0}", (i+2) );
			Transform option = normalOptionParent.FindChild(changeOption);
			if (pItem.PassiveAbilitySets.Count > i)
			{
				var aInfo = pItem.PassiveAbilitySets[i];
				SetOptionItem(aInfo, option);
			}
			else
			{
				option.GetComponent<UIButton>().isEnabled = false;
				option.GetComponent<UIButton>().disabledSprite = "item_list_button02";
				option.FindChild("Background").GetComponent<UISprite>().spriteName = "item_list_button02";
			}
		}
		
		Transform newOptionDesc = curPlace.FindChild("ChangeBtn");
		// ChangeBtn stays disabled, with its price and currency icon hidden, until SelectButton
		// runs; it is enabled nowhere else in this class.
		newOptionDesc.GetComponent<UIButton>().isEnabled = false ;
		newOptionDesc.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
		newOptionDesc.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_1293");

		newOptionDesc.FindChild ("Price").gameObject.SetActive (false);
		newOptionDesc.FindChild ("Texture").gameObject.SetActive (false);
	}

	
	// Update is called once per frame
	void Update () 
	{
	}

	
	
	
	
	/// <summary>
	/// Moves the selection by re-enabling the previously chosen row and then disabling the new one,
	/// which serves as the selected look and stops the row being clicked again.
	/// </summary>
	private void SelectButton(int index)
	{
		Transform parent = null;
		// Rows below 2 live under UniqueOption and the rest under NormalOption; while
		// curSelectIndex is still -1, the parent is looked up but the next check leaves it
		// untouched.
		if (curSelectIndex < 2)
		{
			parent = this.transform.FindChild("Top").FindChild("UniqueOption");
		}
		else
		{
			parent = this.transform.FindChild("Top").FindChild("NormalOption");
		}
		if (curSelectIndex >= 0)
			parent.FindChild(string.Format("Option{0}", curSelectIndex)).GetComponent<UIButton>().isEnabled = true;
		
		
		curSelectIndex = index ;

		if (curSelectIndex < 2)
		{
			parent = this.transform.FindChild("Top").FindChild("UniqueOption");
		}
		else
		{
			parent = this.transform.FindChild("Top").FindChild("NormalOption");
		}
		parent.FindChild(string.Format("Option{0}", curSelectIndex)).GetComponent<UIButton>().isEnabled = false;
		
		
		
		// Enables ChangeBtn with its price shown; unique rows cost EquipUniqueOptionCost in Ohoo
		// and normal rows cost EquipNormalOptionCost in Gold.
		Transform newOptionDesc = this.transform.FindChild("Top").FindChild("ChangeBtn");
		newOptionDesc.GetComponent<UIButton>().isEnabled = true;
		newOptionDesc.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_999") ;
		newOptionDesc.FindChild("Label1").GetComponent<UILabel>().text = string.Empty;

		UILabel optionCost = newOptionDesc.FindChild ("Price").GetComponent<UILabel>();
		UITexture optionCostIcon = newOptionDesc.FindChild ("Texture").GetComponent<UITexture>();
		optionCost.gameObject.SetActive (true);
		optionCostIcon.gameObject.SetActive (true);
		if (curSelectIndex < 2) {
			optionCost.text = EtcData.EquipUniqueOptionCost.ToString () ;
			// The icon path uses the RewardType's integer value as the file name.
			string resourcePath = string.Format ("Image/RewardIcon/{0}", (int)EUtil.RewardType.Ohoo);
			Texture texture = Resources.Load (resourcePath, typeof(Texture)) as Texture;
			optionCostIcon.mainTexture = texture ;
		} else {
			optionCost.text = EtcData.EquipNormalOptionCost.ToString () ;
			string resourcePath = string.Format ("Image/RewardIcon/{0}", (int)EUtil.RewardType.Gold);
			Texture texture = Resources.Load (resourcePath, typeof(Texture)) as Texture;
			optionCostIcon.mainTexture = texture ;
		}

	}

	/// <summary>
	/// Click handler shared by all rows and ChangeBtn; UIButton.current names the button that
	/// fired, and Option0 to Option5 map to indexes 0 to 5.
	/// </summary>
	public void OnBtnClick()
	{
		UIButton now = UIButton.current;
		
		if (now.name.Equals("Option0")) {
			SelectButton (0);
		} else if (now.name.Equals("Option1")) {
			SelectButton (1);
		} else if (now.name.Equals("Option2")) {
			SelectButton (2);
		} else if (now.name.Equals("Option3")) {
			SelectButton (3);
		} else if (now.name.Equals("Option4")) {
			SelectButton (4);
		} else if (now.name.Equals("Option5")) {
			SelectButton (5);
		} else if (now.name.Equals("ChangeBtn")) {

			// ChangeBtn is only enabled by SelectButton, so curSelectIndex is a real row here, and
			// the currency checked matches the price SelectButton displayed.
			if (curSelectIndex < 2) {
				// With too little Ohoo, a yes/no popup opens and yes switches to the shop's Ohoo
				// tab; either way the method returns without opening the confirmation popup.
				if (EtcData.EquipUniqueOptionCost > SingletonMono<Managers>.I.UserInfo.Ohoo) {

					PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.NoneGold,
				                           LangData.Get ("Text_48"), LangData.Get ("Text_474"), (bool result) => {
						if (result) {
							CFunc.GetUICM ().SelectShopTab = EUtil.ShopTab.Ohoo ;
							CFunc.GetUICM().SetUICommand( UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu );
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}
			} else {
				// Normal rows get the same check in Gold, and yes opens the shop's Charge tab.
				if (EtcData.EquipNormalOptionCost > SingletonMono<Managers>.I.UserInfo.Gold) {
					PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.NoneGold,
				                           LangData.Get ("Text_Gold"), LangData.Get ("Text_1173"), (bool result) => {
						if (result) {
							CFunc.GetUICM ().SelectShopTab = EUtil.ShopTab.Charge ;
							CFunc.GetUICM().SetUICommand( UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu );
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}
			}

			//Show warning popup
			UIStickerPopup.SetActive(true, pItem, curSelectIndex );
		}
	}
	
	/// <summary>
	/// Fills one row by showing its One child and writing the stat name with the rarity color
	/// prefix. The value gets a % sign for PercentInc options and, whatever the AddType, for the
	/// accuracy, avoid and critical stats. For example, Accuracy with AddValue 5 shows +5%, while a
	/// flat stat shows +5.
	/// </summary>
	private void SetOptionItem(ItemAbilityData.AbilityInfo aInfo, Transform option)
	{
		option.FindChild ("One").gameObject.SetActive (true);

		string valueColor = CFunc.ItemRateColor(aInfo.Rarity);
		string optionvalue = string.Format("{0}{1}", valueColor, CFunc.GetItemAbility(aInfo.StatCategory)) ;
		option.FindChild("Name").GetComponent<UILabel>().text = optionvalue ;
		if (aInfo.AddType == EUtil.ItemAddType.PercentInc ||
		    aInfo.StatCategory == EUtil.ItemAbility.Accuracy ||
		    aInfo.StatCategory == EUtil.ItemAbility.Avoid ||
		    aInfo.StatCategory == EUtil.ItemAbility.CriDamage ||
		    aInfo.StatCategory == EUtil.ItemAbility.CriPercent ||
		    aInfo.StatCategory == EUtil.ItemAbility.CriResist)
		{
			optionvalue = string.Format("{0}+{1}%", valueColor, aInfo.AddValue) ;
		}
		else
		{
			optionvalue = string.Format("{0}+{1}", valueColor, aInfo.AddValue) ;
		}
		option.FindChild("Value").GetComponent<UILabel>().text = optionvalue ;
	}

	/// <summary>
	/// Redraws one row after the item's options change. The data comes from selectIndex: below 2
	/// from AbilitySets, otherwise from PassiveAbilitySets[selectIndex-2]. The row itself is found
	/// by name from curSelectIndex.
	/// </summary>
	public void UpdateAbilitySet( int selectIndex ) 
	{
		if (selectIndex < 2)
		{
			var curPlace = this.transform.FindChild("Top");
			var parentRoot = curPlace.FindChild("UniqueOption");
			string changeOption = string.Format("Option{0}", curSelectIndex );
			var option = parentRoot.FindChild(changeOption);
			var aInfo = pItem.AbilitySets[selectIndex];
			SetOptionItem(aInfo, option);
		}
		else
		{
			var curPlace = this.transform.FindChild("Top");
			var parentRoot2 = curPlace.FindChild("NormalOption");
			string changeOption2 = string.Format("Option{0}", curSelectIndex );
			var option2 = parentRoot2.FindChild(changeOption2);
			var aInfo2 = pItem.PassiveAbilitySets[selectIndex-2];
			SetOptionItem(aInfo2, option2);
		}
	}
}
