/*
 * Drives a screen for equipping, unequipping, selling and inspecting items on the hero held in
 * CFunc.GetUICM().SelectInfo. The static Inst property loads the "UI/UIItemList" prefab on demand,
 * and OnEnable/OnDisable keep s_inst pointing at the live component. Start caches child
 * transforms, then InitData fills the hero stat labels and the three equip slots and ends in
 * InitList. InitList rebuilds TempInventory from the user's unequipped items through SetSort
 * (filter by eFilter, order by Rating) and feeds it to the scroll view three items per row. Button
 * handlers set SelectItem, SelectSlotNum and iMode and send equip, unequip or sell requests
 * through Managers.Web; the matching Result methods write the answer into hero and item data and
 * redraw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIItemList : MonoBehaviour {
	/// <summary>
	/// Chooses which unequipped items SetSort keeps: All keeps every one, Attack keeps WeaponRune,
	/// Defence keeps DefenceRune, HP keeps HPRune and Critical keeps CriRune.
	/// </summary>
	public enum FilterMode
	{
		All,
		Attack,
		Defence,
		HP,
		Critical,
	}

	/// <summary>
	/// None makes a slot click show the equipped item's info; ItemEquip is set by the EquipBtn
	/// branch of OnBtnClick so that the next slot click asks to equip SelectItem into that slot.
	/// </summary>
	private enum ItemMode
	{
		None = -1,
		ItemEquip = 0,		// 아이템 장착
	}

	/// <summary>
	/// One row of up to three item account ids as read by ItemSetting, with -1 marking an empty
	/// cell.
	/// </summary>
	public class TempItems
	{
		public int Index;
		public int IndexOne;
		public int IndexTwo;
		public int IndexThree;
	
		/// <summary>
		/// Every field starts at -1, so a fresh row describes three empty cells.
		/// </summary>
		public TempItems()
		{
			Index = -1;
			IndexOne = -1;
			IndexTwo = -1;
			IndexThree = -1;
		}
	}
	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it is null while the screen object is inactive
	/// or gone; GetInst returns it without creating anything.
	/// </summary>
	static UIItemList s_inst = null;
	public static UIItemList GetInst()
	{
		return s_inst;
	}

	/// <summary>
	/// Created in Start and cleared in OnDestroy.
	/// </summary>
	List<TempItems> _tItems = null;
	public List<TempItems> TItems
	{
		get { return _tItems; }
	}

	/// <summary>
	/// The filtered, sorted list the scroll view shows; SetSort refills it on each InitList, and
	/// cell i of row r shows element r*3+i.
	/// </summary>
	List<Item> TempInventory;			// 임시 인벤
	/// <summary>
	/// Returns whatever list object TempInventory holds now; sorting in SetSort replaces that
	/// object, so a reference taken earlier can go stale.
	/// </summary>
	public List<Item> TInventory
	{
		get { return TempInventory; }
	}
	/// <summary>
	/// ItemAccountID of the highlighted card, or -1; it is parsed back from the card's GameObject
	/// name, which SetItems sets.
	/// </summary>
	int SelectItem = -1;				// 선택 정보
	/// <summary>
	/// Equip slot 0 to 2 chosen for unequipping, or -1 when none is chosen; the UnEquipBtn branch
	/// refuses to act while it is -1.
	/// </summary>
	int SelectSlotNum = -1;				// 슬롯 정보
	/// <summary>
	/// Account id of the item whose info popup is open, so ItemInfo can close the popup when the
	/// same item is clicked again.
	/// </summary>
	int ClickItem = -1;					// 아이템 디스크립션 정보
	ItemMode iMode = ItemMode.None;		// 모드

	/// <summary>
	/// Cached in Start; InitString, InitData and SetSelectValue look up their labels under these.
	/// </summary>
	UnityEngine.Transform Top = null;
	UnityEngine.Transform Bottom = null;
	UnityEngine.Transform HeroInfo = null;
	/// <summary>
	/// True sorts by Rating descending, false ascending; OnRatingBtn flips it.
	/// </summary>
	private bool IsSortRating = true;

	/// <summary>
	/// Card currently highlighted, so OnItemClick can turn its buttons off before highlighting
	/// another; InitList resets it because the cards are rebuilt.
	/// </summary>
	Transform curSelectSticker = null;

	Vector3 vPickPos = Vector3.zero;
	Vector3 _touchPosition = Vector3.zero;


	/// <summary>
	/// CardView panel; its UIScrollView2 on the same object is pView.
	/// </summary>
	UIPanel pPanel;
	UIScrollView2 pView;
	/// <summary>
	/// The three equip slot buttons indexed by slot number; their GameObject names "Equip0" to
	/// "Equip2" are matched by OnEquipSlotClick and ItemBgImage.
	/// </summary>
	public UIButton[] items;
	/// <summary>
	/// Children "0" to "2" point at the slots a picked item can go into; shown only while iMode is
	/// ItemEquip.
	/// </summary>
	public GameObject Arrwos;
	public Transform EquipBtn;
	public Transform SellBtn;
	public Transform UnEquipBtn;

	public Transform popupItemInfo;
	/// <summary>
	/// Filter buttons; BtnsSelectImage disables the one whose name matches the active filter so it
	/// reads as pressed.
	/// </summary>
	public GameObject[] BottonBtns;

	FilterMode eFilter = FilterMode.All;

	/// <summary>
	/// Each card SetItems fills with an item is appended here; SetBg walks this list by card name.
	/// </summary>
	protected List<GameObject> ItemCards;

	/// <summary>
	/// Instantiating the prefab runs its UIItemList.OnEnable, which sets s_inst; the getter then
	/// returns s_inst rather than the clone it just made.
	/// </summary>
	private static UIItemList Inst
	{
		get
		{
			if( s_inst == null )
			{
				// Loaded from Resources and attached under the UI root by CFunc.UIChildAttach
				// before its transform is reset to the origin at unit scale.
				GameObject clone = GameObject.Instantiate( Resources.Load( "UI/UIItemList", typeof( GameObject ) ), Vector3.zero, Quaternion.identity ) as GameObject;
				clone.name = "UIItemList";

				CFunc.UIChildAttach( clone );
				clone.gameObject.transform.localPosition = new Vector3( 0f, 0f, 0f );
				clone.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	void Update()
	{

	}

	/// <summary>
	/// True creates the screen if needed through Inst; false hides and destroys an existing one and
	/// does nothing when there is none.
	/// </summary>
	public static void SetActive( bool bActive )
	{
		UIItemList inst = null;

		if( bActive )
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;

			if( inst )
			{
				// Deactivating first runs OnDisable at once and clears s_inst, so GetActive and
				// GetInst report no screen even before the deferred Destroy completes.
				if( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );

				GameObject.Destroy( inst.gameObject );
			}
		}
	}

	/// <summary>
	/// The instance enabled most recently becomes the one returned by GetInst.
	/// </summary>
	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}

	void OnDestroy()
	{
		// Releases the lists Start created.
		TempInventory.Clear();
		TempInventory = null;

		_tItems.Clear();
		_tItems = null;

		BottonBtns = null;

		ItemCards.Clear();
		ItemCards = null;
	}

	/// <summary>
	/// False when there is no instance, otherwise the object's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		if( s_inst == null )
			return false;

		return s_inst.gameObject.activeSelf;
	}

		// Use this for initialization
	void Start () {
		// The lists must exist, and Top must be found before HeroInfo and pPanel, because
		// SetDefaultSlot, InitString and InitData all read these.
		TempInventory = new List<Item>();
		_tItems = new List<TempItems>();
		ItemCards = new List<GameObject>();

		Top = transform.FindChild( "Top" );
		Bottom = transform.FindChild( "Bottom" );
		HeroInfo = Top.FindChild( "heroInfo" );

		pPanel = Top.FindChild( "CardView" ).GetComponent<UIPanel>();
		pView = pPanel.GetComponent<UIScrollView2>();

		iMode = ItemMode.None;
		// Slot arrows stay hidden until the equip button puts the screen into ItemEquip mode.
		Arrwos.SetActive( false );

		SetDefaultSlot();

		InitString();
		InitData();

		// Marks "allB" pressed to match the initial FilterMode.All.
		BtnsSelectImage( "allB" );
	}

	// 슬롯 셋팅
	void SetDefaultSlot()
	{
		// Picks the first occupied slot in the order 0, 1, 2; e.g. EquipItem0 = -1 and EquipItem1
		// = 57 give SelectSlotNum 1 and highlight "Equip1". With all three empty it stays -1,
		// "Equip-1" matches no slot so every slot is drawn unhighlighted, and UnEquipBtn is
		// disabled.
		SelectSlotNum = -1;

		bool bSet = false;

		if( CFunc.GetUICM().SelectInfo.EquipItem0 >= 0 )
		{
			SelectSlotNum = 0;
			bSet = true;
		}

		if( bSet == false &&
			CFunc.GetUICM().SelectInfo.EquipItem1 >= 0 )
		{
			SelectSlotNum = 1;
			bSet = true;
		}

		if( bSet == false &&
			CFunc.GetUICM().SelectInfo.EquipItem2 >= 0 )
		{
			SelectSlotNum = 2;
			bSet = true;
		}

		ItemBgImage( "Equip" + SelectSlotNum.ToString() );
		if( bSet == false )
		{
			UnEquipBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			UnEquipBtn.GetComponent<UIButton>().isEnabled = true;
		}
	}

	// Set Manual UnEquipButton
	void SettingUnEquipBtn()
	{
		// Same occupancy test as SetDefaultSlot, but only enables or disables UnEquipBtn and
		// leaves SelectSlotNum and the slot highlight alone.
		bool bSet = false;

		if( CFunc.GetUICM().SelectInfo.EquipItem0 >= 0 )
		{
			bSet = true;
		}

		if( bSet == false &&
			CFunc.GetUICM().SelectInfo.EquipItem1 >= 0 )
		{
			bSet = true;
		}

		if( bSet == false &&
			CFunc.GetUICM().SelectInfo.EquipItem2 >= 0 )
		{
			bSet = true;
		}

		if( bSet == false )
		{
			UnEquipBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			UnEquipBtn.GetComponent<UIButton>().isEnabled = true;
		}
	}

	void InitString()
	{
		// Fixed captions from LangData keys; every child named here must exist in the prefab,
		// since FindChild returns null for a missing child and the GetComponent call on it would
		// throw.
		Top.FindChild( "topname" ).GetComponent<UILabel>().text = LangData.Get( "Text_105" );
		Top.FindChild( "topname2" ).GetComponent<UILabel>().text = LangData.Get( "Text_425" );

		Top.FindChild( "UnEquipBtn" ).FindChild("Label").GetComponent<UILabel>().text = LangData.Get( "Text_426" );

		Top.FindChild( "titledesc" ).GetComponent<UILabel>().text = LangData.Get( "Text_141" );
		Top.FindChild( "ShopBtn" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_575" );

		Transform bottom = transform.FindChild( "Bottom" );
		bottom.FindChild( "allB" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_147" );
		bottom.FindChild( "ratingBtn" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_152" );

		// Children "0" to "7" are stat captions; "000" to "777" get totals in InitData and "00" to
		// "77" get item previews in SetSelectValue.
		HeroInfo.FindChild( "0" ).GetComponent<UILabel>().text = LangData.Get( "Text_99" );
		HeroInfo.FindChild( "1" ).GetComponent<UILabel>().text = LangData.Get( "Text_100" );
		HeroInfo.FindChild( "2" ).GetComponent<UILabel>().text = LangData.Get( "Text_101" );
		HeroInfo.FindChild( "3" ).GetComponent<UILabel>().text = LangData.Get( "Text_102" );
		HeroInfo.FindChild( "4" ).GetComponent<UILabel>().text = LangData.Get( "Text_103" );
		HeroInfo.FindChild( "5" ).GetComponent<UILabel>().text = LangData.Get( "Text_167" );
		HeroInfo.FindChild( "6" ).GetComponent<UILabel>().text = LangData.Get( "Text_168" );
		HeroInfo.FindChild( "7" ).GetComponent<UILabel>().text = LangData.Get( "Text_169" );
	}
	

	void InitData()
	{
		// Redraws everything tied to hero state and ends in InitList, so a filter change, sort
		// toggle, equip or unequip result that calls this also rebuilds the list and drops the
		// selection.
		UserManager.HeroInfo info = CFunc.GetUICM().SelectInfo;
		List<Item> inventory = SingletonMono<Managers>.I.UserInfo.Inventory;

		// Each total is the base stat plus CFunc.GetAddValueFromHeroItem over the whole inventory;
		// the int cast truncates the bonus, e.g. base 1200 with bonus 150.6 shows 1350.
		int hp = info.Hp + (int)CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.HP, inventory );
		int atk = info.Attack + (int)CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.Attack, inventory );
		int def = info.Defense + (int)CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.Defence, inventory );

		// Rate stats stay float and are shown with a "%" suffix using default float formatting.
		float ctp = info.CriticalPercent + CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.CriPercent, inventory );
		float ctd = info.CriticalDamage + CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.CriDamage, inventory );
		float ctr = info.CriticalResist + CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.CriResist, inventory );
		float ava = info.Avoid + CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.Avoid, inventory );
		float acy = info.Accuracy + CFunc.GetAddValueFromHeroItem( info, EUtil.ItemAbility.Accuracy, inventory );

		HeroInfo.FindChild( "000" ).GetComponent<UILabel>().text = ((int)hp).ToString();
		HeroInfo.FindChild( "111" ).GetComponent<UILabel>().text = ((int)atk).ToString();
		HeroInfo.FindChild( "222" ).GetComponent<UILabel>().text = ((int)def).ToString();
		HeroInfo.FindChild( "333" ).GetComponent<UILabel>().text = ((float)ctp).ToString() + "%";
		HeroInfo.FindChild( "444" ).GetComponent<UILabel>().text = ((float)ctd).ToString() + "%";
		HeroInfo.FindChild( "555" ).GetComponent<UILabel>().text = ((float)ctr).ToString() + "%";
		HeroInfo.FindChild( "666" ).GetComponent<UILabel>().text = ((float)ava).ToString() + "%";
		HeroInfo.FindChild( "777" ).GetComponent<UILabel>().text = ((float)acy).ToString() + "%";

		MobData.MobInfo mobInfo = MobData.I.GetMobInfo(CFunc.GetUICM().SelectInfo.MobIndex).Value;
		// Level text, the hero's level and the localized mob name joined with a space.
		Top.FindChild( "name" ).GetComponent<UILabel>().text = LangData.Get( "Text_Level" ) + CFunc.GetUICM().SelectInfo.MobLevel.ToString() + " " + LangData.Get( mobInfo.Name );

		Transform UICardItem = Top.FindChild( "UICardItem" ).FindChild( "main" );
		// Portrait loaded from "Image/Mon/Mon" plus mobInfo.Icon.
		Texture tex = (Texture)Resources.Load( CFunc.SetString( new string[] { "Image/Mon/Mon" + mobInfo.Icon } ), typeof( Texture ) );
		UICardItem.FindChild( "Image" ).GetComponent< UITexture >().mainTexture = tex;

		UICardItem.FindChild( "Property" ).GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( mobInfo.eProperty );
		UICardItem.FindChild( "Level" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_Level" ) + info.MobLevel.ToString();
		// The Max badge and a red level label appear once the level reaches
		// EtcData.MonsterBasicMAXLevel.
		UICardItem.FindChild("Max").gameObject.SetActive(info.MobLevel >= EtcData.MonsterBasicMAXLevel);

		if(info.MobLevel >= EtcData.MonsterBasicMAXLevel)
		{
			UICardItem.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
		}

		Transform stars = UICardItem.FindChild( "Stars" );
		// Shows the first Rating of seven star children; e.g. Rating 4 shows "0" to "3" and hides
		// "4" to "6".
		for( int i = 0; i < 7; i++ )
		{
			if( i < mobInfo.Rating )
			{
				stars.FindChild( i.ToString() ).gameObject.SetActive( true );
			}
			else
			{
				stars.FindChild( i.ToString() ).gameObject.SetActive( false );
			}
		}

		// Slots below mobInfo.EquipItemCount are drawn, the rest hidden; e.g. a count of 2 hides
		// slot 2. An occupied slot shows the item icon "Image/Item/{Index}_0" and its rating
		// sprite, an empty one (-1) shows the "Text_Sticker" label.
		for( int i = 0; i < 3; i++ )
		{
			// Re-enabled on every redraw, since each slot button's enabled state is reset here.
			items[i].GetComponent<UIButton>().isEnabled = true;

			if( mobInfo.EquipItemCount > i )
			{
				if( i == 0 )
				{
					// -1 marks an empty slot; any other value is an item account id looked up
					// through UserInfo.GetItem.
					if( CFunc.GetUICM().SelectInfo.EquipItem0 == -1 )
					{
						items[i].transform.FindChild( "Label" ).gameObject.SetActive( true );
						items[i].transform.FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_Sticker" );
						items[i].transform.FindChild( "info" ).gameObject.SetActive( false );
					}
					else
					{
						items[i].transform.FindChild( "Label" ).gameObject.SetActive( false );

						Item item0 = SingletonMono<Managers>.I.UserInfo.GetItem( CFunc.GetUICM().SelectInfo.EquipItem0 );
						items[i].transform.FindChild( "info" ).gameObject.SetActive( true );
						Texture icon = (Texture)Resources.Load( CFunc.SetString( new string[] { "Image/Item/" + item0.Index + "_0" } ), typeof( Texture ) );
						items[i].transform.FindChild( "info" ).FindChild( "icon" ).GetComponent< UITexture >().mainTexture = icon;

						items[i].transform.FindChild( "info" ).FindChild( "Star" ).GetComponent< UISprite >().spriteName = CFunc.GetItemEquipRaingImgName( item0.Rating );
						// MakePixelPerfect resizes the sprite to the native size of the newly
						// assigned rating image.
						items[i].transform.FindChild( "info" ).FindChild( "Star" ).GetComponent< UISprite >().MakePixelPerfect();
					}
				}
				else if( i == 1 )
				{
					if( CFunc.GetUICM().SelectInfo.EquipItem1 == -1 )
					{
						items[i].transform.FindChild( "Label" ).gameObject.SetActive( true );
						items[i].transform.FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_Sticker" );
						items[i].transform.FindChild( "info" ).gameObject.SetActive( false );
					}
					else
					{
						items[i].transform.FindChild( "Label" ).gameObject.SetActive( false );

						Item item0 = SingletonMono<Managers>.I.UserInfo.GetItem( CFunc.GetUICM().SelectInfo.EquipItem1 );
						items[i].transform.FindChild( "info" ).gameObject.SetActive( true );
						Texture icon = (Texture)Resources.Load( CFunc.SetString( new string[] { "Image/Item/" + item0.Index + "_0" } ), typeof( Texture ) );
						items[i].transform.FindChild( "info" ).FindChild( "icon" ).GetComponent< UITexture >().mainTexture = icon;

						items[i].transform.FindChild( "info" ).FindChild( "Star" ).GetComponent< UISprite >().spriteName = CFunc.GetItemEquipRaingImgName( item0.Rating );
						items[i].transform.FindChild( "info" ).FindChild( "Star" ).GetComponent< UISprite >().MakePixelPerfect();
					}
				}
				else if( i == 2 )
				{
					if( CFunc.GetUICM().SelectInfo.EquipItem2 == -1 )
					{
						items[i].transform.FindChild( "Label" ).gameObject.SetActive( true );
						items[i].transform.FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_Sticker" );
						items[i].transform.FindChild( "info" ).gameObject.SetActive( false );
					}
					else
					{
						items[i].transform.FindChild( "Label" ).gameObject.SetActive( false );

						Item item0 = SingletonMono<Managers>.I.UserInfo.GetItem( CFunc.GetUICM().SelectInfo.EquipItem2 );
						items[i].transform.FindChild( "info" ).gameObject.SetActive( true );
						Texture icon = (Texture)Resources.Load( CFunc.SetString( new string[] { "Image/Item/" + item0.Index + "_0" } ), typeof( Texture ) );
						items[i].transform.FindChild( "info" ).FindChild( "icon" ).GetComponent< UITexture >().mainTexture = icon;

						items[i].transform.FindChild( "info" ).FindChild( "Star" ).GetComponent< UISprite >().spriteName = CFunc.GetItemEquipRaingImgName( item0.Rating );
						items[i].transform.FindChild( "info" ).FindChild( "Star" ).GetComponent< UISprite >().MakePixelPerfect();
					}
				}
			}
			else
			{
				// Slots this hero type cannot use are deactivated.
				items[i].gameObject.SetActive( false );
			}
		}

		// Rebuilds the list, so InitData callers also get a fresh filtered list.
		InitList( 0 );
	}

	public void InitList( int pos )
	{
		// Order matters: SetSort must refill TempInventory before the view is rebuilt from it, and
		// the old highlight reference is dropped because its card is about to be replaced.
		SetSort();
		pView.RemoveAll();
		curSelectSticker = null;
		// -1 resets the preview labels to "0" since nothing is selected after a rebuild.
		SetSelectValue( -1 );

		// Row prefab for the scroll view; each row holds three cells reached through
		// UIItem3.ChildTrans.
		GameObject prefab = Resources.Load( "UI/UIStickerListItem" ) as GameObject;

		// Row count is the ceiling of Count / 3; e.g. 7 items give 2 full rows plus remainder 1,
		// so 3 rows, and 0 items give 0 rows.
		int remain = TempInventory.Count % 3;
		int count = TempInventory.Count / 3 + ( remain > 0 ? 1 : 0 );

		// Fills one row: cell i shows TempInventory[index * 3 + i] or is blanked past the end;
		// e.g. row 2 of 7 items covers indices 6, 7, 8 and shows one item and two empty cells. The
		// callback reads the TempInventory field, so it sees the list SetSort assigned last.
		pView.Init(count, (item, index) =>
			{
				for( int i = 0; i < 3; i ++ )
				{
					int ItemIndex = index * 3 + i;
					UIItem3 script = item.Target.GetComponent<UIItem3>();
					if (ItemIndex < TempInventory.Count)
					{
						SetItems(script.ChildTrans[i], TempInventory[ItemIndex]);
					}
					else
					{
						SetItems(script.ChildTrans[i], null);
					}
				}
			}
			, prefab);
		// Scroll back to the start and refresh the panel so the new rows are laid out.
		pView.ResetPosition();
		pPanel.Refresh();
	}

	/// <summary>
	/// Same as InitList(0); used after a sale.
	/// </summary>
	public void RefrashList()
	{
		InitList( 0 );
	}

	void SetSort()
	{
		// Refills from UserInfo.Inventory, keeping only items with IsEquip == 0 and, for any
		// filter but All, only the matching rune category.
		TempInventory.Clear();

		if(eFilter == FilterMode.All)
		{
			for( int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; i++ )
			{
				if( SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0 )
				{
					TempInventory.Add( SingletonMono<Managers>.I.UserInfo.Inventory[i] );
				}
			}
		}
		else if(eFilter == FilterMode.Attack)
		{
			for( int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; i++ )
			{
				if( SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0 && 
					SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.WeaponRune )
				{
					TempInventory.Add( SingletonMono<Managers>.I.UserInfo.Inventory[i] );
				}
			}
		}
		else if(eFilter == FilterMode.Defence)
		{
			for( int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; i++ )
			{
				if( SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0 &&
					SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.DefenceRune )
				{
					TempInventory.Add( SingletonMono<Managers>.I.UserInfo.Inventory[i] );
				}
			}
		}
		else if( eFilter == FilterMode.HP )
		{
			for( int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; i++ )
			{
				if( SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0 &&
					SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.HPRune )
				{
					TempInventory.Add( SingletonMono<Managers>.I.UserInfo.Inventory[i] );
				}
			}
		}
		else if( eFilter == FilterMode.Critical )
		{
			for( int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; i++ )
			{
				if( SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0 &&
					SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.CriRune )
				{
					TempInventory.Add( SingletonMono<Managers>.I.UserInfo.Inventory[i] );
				}
			}
		}


		// An empty result is left unsorted.
		if( TempInventory.Count > 0 )
		{
			if( IsSortRating == true )
			{
				// OrderBy and OrderByDescending are stable, so items of equal Rating keep
				// inventory order; ToList makes a new list that replaces TempInventory.
				IEnumerable<Item> sortedEnum1 = TempInventory.OrderByDescending( go => go.Rating );
				TempInventory = sortedEnum1.ToList();
			}
			else
			{
				IEnumerable<Item> sortedEnum1 = TempInventory.OrderBy( go => go.Rating );
				TempInventory = sortedEnum1.ToList();
			}
		}
	}

	public void ItemSetting( TempItems _t, Transform item )
	{
		// Fills the three cells of a row from a TempItems; an index above -1 is looked up with
		// GetItem, anything else blanks the cell.
		Transform child0 = item.GetComponent<UIItem3>().ChildTrans[0];
		Transform child1 = item.GetComponent<UIItem3>().ChildTrans[1];
		Transform child2 = item.GetComponent<UIItem3>().ChildTrans[2];
		if( _t.IndexOne > -1 )
		{
			Item item0 = SingletonMono<Managers>.I.UserInfo.GetItem( _t.IndexOne );
			SetItems( child0, item0 );
		}
		else
		{
			SetItems( child0, null );
		}

		if( _t.IndexTwo > -1 )
		{
			Item item1 = SingletonMono<Managers>.I.UserInfo.GetItem( _t.IndexTwo );
			SetItems( child1, item1 );
		}
		else
		{
			SetItems( child1, null );
		}

		if( _t.IndexThree > -1 )
		{
			Item item2 = SingletonMono<Managers>.I.UserInfo.GetItem( _t.IndexThree );
			SetItems( child2, item2 );
		}
		else
		{
			SetItems( child2, null );
		}
	}

	void SetItems( Transform item, Item pItem)
	{
		// A filled card shows image, star, name and ability lines; it is highlighted only if its
		// account id equals SelectItem, so the selection survives a redraw of the same card.
		if( pItem != null )
		{
			item.transform.FindChild( "Image" ).gameObject.SetActive( true );
			item.transform.FindChild( "New" ).gameObject.SetActive( false );
			item.transform.FindChild( "Star" ).gameObject.SetActive( true );
			item.transform.FindChild( "Name" ).gameObject.SetActive( true );
			item.transform.FindChild( "0" ).gameObject.SetActive( true );
			item.transform.FindChild( "1" ).gameObject.SetActive( true );
			item.transform.FindChild( "2" ).gameObject.SetActive( true );
			item.transform.FindChild( "3" ).gameObject.SetActive( true );
			item.transform.FindChild( "4" ).gameObject.SetActive( true );

			item.transform.FindChild( "line1" ).gameObject.SetActive( true );
			item.transform.FindChild( "line2" ).gameObject.SetActive( true );

			item.transform.FindChild( "New" ).gameObject.SetActive( false );

			if( pItem.ItemAccountID == SelectItem )
			{
				item.transform.FindChild( "EquipBtn" ).gameObject.SetActive( true );
				item.transform.FindChild( "SellBtn" ).gameObject.SetActive( true );
				item.transform.FindChild( "OptionBtn" ).gameObject.SetActive( true );
				item.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box_01";
			}
			else
			{
				item.transform.FindChild( "EquipBtn" ).gameObject.SetActive( false );
				item.transform.FindChild( "SellBtn" ).gameObject.SetActive( false );
				item.transform.FindChild( "OptionBtn" ).gameObject.SetActive( false );
				item.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box";
			}



			// The card's GameObject name is its only link to its item: OnItemClick and OnBtnClick
			// parse it with int.Parse and SetBg compares it.
			item.name = pItem.ItemAccountID.ToString();

			EUtil.ItemRating nRate = pItem.Rating;

			item.FindChild( "Name" ).GetComponent<UILabel>().text = LangData.Get( pItem.Name );

			// Item icons load from "Image/Item/{Index}_0", the same path the equip slots use.
			Texture t = (Texture)Resources.Load( CFunc.SetString( new string[] { "Image/Item/" + pItem.Index + "_0" } ), typeof( Texture ) );
			item.transform.FindChild( "Image" ).GetComponent< UITexture >().mainTexture = t;

			UISprite us = item.transform.FindChild( "Star" ).GetComponent<UISprite>();
			us.spriteName = CFunc.GetRatingSpriteName( nRate );
			us.MakePixelPerfect();
			
			// NGUI EventDelegate bound by method name; onClick is cleared first so a redrawn card
			// calls OnItemClick once per click.
			EventDelegate Delegate = new EventDelegate();
			Delegate.Set( this, "OnItemClick" );
			item.GetComponent<UIButton>().onClick.Clear();
			item.GetComponent<UIButton>().onClick.Add( Delegate );

			EventDelegate eD = new EventDelegate();
			eD.Set( this, "OnBtnClick" );
			// All three action buttons share one delegate to OnBtnClick, which tells them apart by
			// button name.
			item.transform.FindChild( "EquipBtn" ).GetComponent<UIButton>().onClick.Add( eD );

			item.transform.FindChild( "SellBtn" ).GetComponent<UIButton>().onClick.Add( eD );
			item.transform.FindChild( "OptionBtn" ).GetComponent<UIButton>().onClick.Add( eD );

			string sRateColor = string.Empty;
			// Clears labels "0" to "4" first so a redrawn card shows no lines from its previous
			// item.
			for( int i = 0; i < 5; i++ )
			{
				item.transform.FindChild( i.ToString() ).GetComponent< UILabel >().text = string.Empty;
			}

			// Ability lines go to labels "0", "1" and so on; a "%" is appended when AddType is
			// PercentInc or the stat is one of the five rate stats, e.g. a flat Attack 30 ends in
			// " +30" and CriPercent 5 ends in " +5%". Each line starts with the rarity colour from
			// CFunc.ItemRateColor.
			for( int i = 0; i < pItem.AbilitySets.Count; i++ )
			{
				item.transform.FindChild( i.ToString() ).gameObject.SetActive( true );
				sRateColor = CFunc.ItemRateColor( pItem.AbilitySets[i].Rarity );

				string str = string.Empty;
				if( pItem.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist )
				{
					str = string.Format( "{0}{1} +{2}%", sRateColor, CFunc.GetItemAbility( pItem.AbilitySets[i].StatCategory ), pItem.AbilitySets[i].AddValue );
				}
				else
				{
					str = string.Format( "{0}{1} +{2}", sRateColor, CFunc.GetItemAbility( pItem.AbilitySets[i].StatCategory ), pItem.AbilitySets[i].AddValue );
				}
				item.transform.FindChild( i.ToString() ).GetComponent< UILabel >().text = str;
			}

			// Passive lines are written from label "2" upward, e.g. two abilities fill "0" and "1"
			// and the first passive goes to "2".
			for( int i = 0; i < pItem.PassiveAbilitySets.Count; i++ )
			{
				item.transform.FindChild( ( i + 2 ).ToString() ).gameObject.SetActive( true );
				sRateColor = CFunc.ItemRateColor( pItem.PassiveAbilitySets[i].Rarity );

				string str = string.Empty;
				string str2 = string.Empty;
				if( pItem.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist )
				{
					str2 = string.Format( "{0}{1} +{2}%", sRateColor, CFunc.GetItemAbility( pItem.PassiveAbilitySets[i].StatCategory ), pItem.PassiveAbilitySets[i].AddValue );
				}
				else
				{
					str2 = string.Format( "{0}{1} +{2}", sRateColor, CFunc.GetItemAbility( pItem.PassiveAbilitySets[i].StatCategory ), pItem.PassiveAbilitySets[i].AddValue );
				}
				item.transform.FindChild( ( i + 2 ).ToString() ).GetComponent< UILabel >().text = str2;

			}

			// Only filled cards are recorded for SetBg.
			ItemCards.Add( item.gameObject );
		}
		else
		{
			item.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box_02";

			// An empty cell hides every part, including the action buttons.
			item.transform.FindChild( "Image" ).gameObject.SetActive( false );
			item.transform.FindChild( "New" ).gameObject.SetActive( false );
			item.transform.FindChild( "Star" ).gameObject.SetActive( false );
			item.transform.FindChild( "Name" ).gameObject.SetActive( false );
			item.transform.FindChild( "0" ).gameObject.SetActive( false );
			item.transform.FindChild( "1" ).gameObject.SetActive( false );
			item.transform.FindChild( "2" ).gameObject.SetActive( false );
			item.transform.FindChild( "3" ).gameObject.SetActive( false );
			item.transform.FindChild( "4" ).gameObject.SetActive( false );

			item.transform.FindChild( "line1" ).gameObject.SetActive( false );
			item.transform.FindChild( "line2" ).gameObject.SetActive( false );
			item.transform.FindChild( "SellBtn" ).gameObject.SetActive( false );
			item.transform.FindChild( "OptionBtn" ).gameObject.SetActive( false );
			item.transform.FindChild( "EquipBtn" ).gameObject.SetActive( false );
			item.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box";
		}
	}

	public void OnBtnItemClick()
	{
	}

	public void OnItemClick()
	{
		// The clicked card's name is its item account id as set in SetItems.
		SelectItem = int.Parse( UIButton.current.name ); ;
		if( SelectItem == -1 )
			return;


		// Turns the previous card's buttons off and restores its plain background before this card
		// is highlighted.
		if(curSelectSticker != null)
		{
			curSelectSticker.FindChild("EquipBtn").gameObject.SetActive(false);
			curSelectSticker.FindChild("SellBtn").gameObject.SetActive(false);
			curSelectSticker.FindChild("OptionBtn").gameObject.SetActive(false);
			curSelectSticker.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box";
		}

		curSelectSticker = UIButton.current.transform;
		UIButton.current.transform.FindChild( "EquipBtn" ).gameObject.SetActive( true );
		UIButton.current.transform.FindChild( "SellBtn" ).gameObject.SetActive( true );
		UIButton.current.transform.FindChild( "OptionBtn" ).gameObject.SetActive( true );
		UIButton.current.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box_01";

		// Updates the stat preview with what this item would add.
		SetSelectValue( SelectItem );
	}

	public void OnBtnClick()
	{
		// Closes any info popup and leaves equip mode first, so each branch below starts from a
		// neutral state; the branch is then chosen by UIButton.current.name.
		ItemInfo( false, null, null );
		UIItemDescPopup.SetActive( false, null, UIItemDescPopup.PosDir.Right );

		Arrwos.SetActive( false );
		iMode = ItemMode.None;

		if( UIButton.current.name.Equals( "EquipBtn" ) )
		{
			// 캐릭터에게 장착 해야 한다.
			SelectItem = int.Parse( UIButton.current.transform.parent.gameObject.name );

			// Only enters ItemEquip mode and shows arrows; the equip request is sent later from
			// OnEquipSlotClick once a slot is picked.
			iMode = ItemMode.ItemEquip;

			MobData.MobInfo mobInfo = MobData.I.GetMobInfo(CFunc.GetUICM().SelectInfo.MobIndex).Value;
			Arrwos.SetActive( true );
			// Shows one arrow per usable slot; an EquipItemCount outside 1 to 3 leaves the arrow
			// children as they were.
			if( mobInfo.EquipItemCount == 1 )
			{
				Arrwos.transform.FindChild( "0" ).gameObject.SetActive( true );
				Arrwos.transform.FindChild( "1" ).gameObject.SetActive( false );
				Arrwos.transform.FindChild( "2" ).gameObject.SetActive( false );
			}
			else if( mobInfo.EquipItemCount == 2 )
			{
				Arrwos.transform.FindChild( "0" ).gameObject.SetActive( true );
				Arrwos.transform.FindChild( "1" ).gameObject.SetActive( true );
				Arrwos.transform.FindChild( "2" ).gameObject.SetActive( false );
			}
			else if( mobInfo.EquipItemCount == 3 )
			{
				Arrwos.transform.FindChild( "0" ).gameObject.SetActive( true );
				Arrwos.transform.FindChild( "1" ).gameObject.SetActive( true );
				Arrwos.transform.FindChild( "2" ).gameObject.SetActive( true );
			}
		}
		else if( UIButton.current.name.Equals( "UnEquipBtn" ) )
		{
			// Unequipping needs a chosen slot; with none, an information popup is shown and
			// nothing is sent.
			if(SelectSlotNum == -1)
			{
				PopupManager.P.ShowPopup( EUtil.PopType.Decide
										, EUtil.PopupID.EquipItem
										, LangData.Get("Text_Sticker")
										, LangData.Get("Text_434")
										, (bool result) =>
											{
											}
										, string.Empty, string.Empty, string.Empty);

				return;
			}

			// Asks the player to pay EtcData.UnequipCost in Ohoo; the lambda reads SelectSlotNum
			// when the player answers, not when the popup opens.
			PopupManager.P.ShowPopup( EUtil.MoneyType.Ohoo
									, EtcData.UnequipCost
									, EUtil.PopupID.SellItem
									, LangData.Get( "Text_Sticker" )
									, LangData.Get( "Text_435" )
									, (bool result) =>
										{
											if( result )
											{
												// Stays -1 if SelectSlotNum is outside 0 to 2;
												// otherwise the item id held in that slot.
												int UnEquipIndex = -1;
												if(SelectSlotNum == 0)
												{
													UnEquipIndex = CFunc.GetUICM().SelectInfo.EquipItem0;
												}
												else if(SelectSlotNum == 1)
												{
													UnEquipIndex = CFunc.GetUICM().SelectInfo.EquipItem1;
												}
												else if(SelectSlotNum == 2)
												{
													UnEquipIndex = CFunc.GetUICM().SelectInfo.EquipItem2;
												}

												SingletonMono<Managers>.I.Web.SendUnEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, SelectSlotNum, UnEquipIndex );
											}
										}
									);
		}
		else if ( UIButton.current.name.Equals( "ShopBtn" ))
		{
			// The tab is set before the shop command so the shop opens on it.
			CFunc.GetUICM().SelectSpecialShopTab = EUtil.ShopTab.StickerGacya;
			//특수 상점 UI Open
			CFunc.GetUICM().SetUICommand( UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu );
		}
		else if( UIButton.current.name.Equals( "OptionBtn" ) )
		{
			// The item id is handed over through UICM.ItemAccountID before the option screen
			// opens.
			SelectItem = int.Parse( UIButton.current.transform.parent.gameObject.name );

			CFunc.GetUICM().ItemAccountID = SelectItem;
			CFunc.GetUICM().SetUICommand( UIManager.UICommand.StickerOption, EUtil.MainUIMode.TopMenu );
		}
		else if( UIButton.current.name.Equals( "SellBtn" ) )
		{
			// The item id comes from the name of the card that owns this button.
			SelectItem = int.Parse( UIButton.current.transform.parent.gameObject.name );
			if( SelectItem == -1 )
			{
				PopupManager.P.ShowPopup( EUtil.PopType.Decide
										, EUtil.PopupID.SelectItem
										, LangData.Get( "Text_Sticker" )
										, LangData.Get( "Text_430" )
										, (bool result) =>
											{
											}
										, string.Empty, string.Empty, string.Empty);
				return;
			}

			// The sale price from CFunc.ItemSellPrice is placed into the "Text_438" format string.
			Item pItem = SingletonMono<Managers>.I.UserInfo.GetItem( SelectItem );
			int itemPrice = CFunc.ItemSellPrice( pItem );

			string szContent = string.Format( LangData.Get( "Text_438" ), itemPrice );

			PopupManager.P.ShowPopup( EUtil.PopType.YesNo
									, EUtil.PopupID.SellItem
									, LangData.Get( "Text_Sticker" )
									, szContent
									, (bool result) =>
										{
											// The sell request is sent only when the player
											// answers yes.
											if( result )
											{
												// send sell item
												SingletonMono<Managers>.I.Web.SendSellheroitem( SelectItem );
											}
										}
									, string.Empty, string.Empty, string.Empty);
		}
		else if( UIButton.current.gameObject.name.Equals( "tipBtn" ) )
		{
			// Opens tutorial entry 9 anchored on the tip button.
			UITutorialDescPopup.SetActive( true, 9, UIButton.current.gameObject );
		}
	}

	public void SellItemResult( int SellItemIndex, int plusGold )
	{
		// Reports the gold gained through "Text_439"; the list is rebuilt from UserInfo.Inventory
		// as it stands, as this method does not remove the sold item itself.
		PopupManager.P.ShowPopup( EUtil.PopType.Decide, EUtil.PopupID.SellItem, LangData.Get( "Text_Sticker" ), string.Format( LangData.Get( "Text_439" ), plusGold ), (bool result) => { }, string.Empty, string.Empty, string.Empty );
		SelectItem = -1;

		// A sold item may have been the last one, so UnEquipBtn's state is recomputed before the
		// list rebuild.
		SettingUnEquipBtn();
		RefrashList();
	}

	public void EquipItemResult(int MobAccountID, int EquipPos, int EquipItem, int DelItem )
	{
		// Leaves equip mode and drops the selection, because the equipped item leaves the list.
		SelectItem = -1;
		Arrwos.SetActive( false );
		iMode = ItemMode.None;

		// Writes EquipItem into the slot field named by EquipPos on the hero found by
		// MobAccountID; an EquipPos outside 0 to 2 changes no slot.
		UserManager.HeroInfo heroinfo = SingletonMono<Managers>.I.UserInfo.GetHero( MobAccountID );
		if( EquipPos == 0 )
		{
			heroinfo.EquipItem0 = EquipItem;
		}
		else if( EquipPos == 1 )
		{
			heroinfo.EquipItem1 = EquipItem;
		}
		else if( EquipPos == 2 )
		{
			heroinfo.EquipItem2 = EquipItem;
		}

		Item getItem = SingletonMono<Managers>.I.UserInfo.GetItem( EquipItem );
		// IsEquip = 1 makes SetSort drop the item from the list.
		getItem.IsEquip = 1;

		// -1 means no item is to be removed from the inventory.
		if( DelItem != -1 )
		{
			SingletonMono<Managers>.I.UserInfo.DeleteItem( DelItem );
		}



		// Recomputes UnEquipBtn, then InitData redraws slots, stats and list.
		SettingUnEquipBtn();

		InitData();
	}

	public void UnEquipItemResult(int MobAccountID, int EquipPos, int UnEquipItem, int Ohoo )
	{
		// Both resets force a fresh slot choice before another unequip.
		SelectItem = -1;
		SelectSlotNum = -1;

		// Clears the slot field named by EquipPos on the hero found by MobAccountID.
		UserManager.HeroInfo heroinfo = SingletonMono<Managers>.I.UserInfo.GetHero( MobAccountID );
		if( EquipPos == 0 )
		{
			heroinfo.EquipItem0 = -1;
		}
		else if( EquipPos == 1 )
		{
			heroinfo.EquipItem1 = -1;
		}
		else if( EquipPos == 2 )
		{
			heroinfo.EquipItem2 = -1;
		}

		Item getItem = SingletonMono<Managers>.I.UserInfo.GetItem( UnEquipItem );
		// IsEquip = 0 makes the item show up in the list again.
		getItem.IsEquip = 0;

		SettingUnEquipBtn();
		// No slot is named "None", so every slot is drawn unhighlighted.
		ItemBgImage( "None" );
		InitData();
	}

	public void OnEquipSlotClick()
	{
		// In ItemEquip mode a slot click asks to equip SelectItem there; in None mode it shows the
		// equipped item's info and makes that slot SelectSlotNum.
		UIItemDescPopup.SetActive( false, null, UIItemDescPopup.PosDir.Right );

		// The three branches differ only in slot number and in which EquipItem field they read.
		if( UIButton.current.name.Equals( "Equip0" ) )
		{
			// An empty slot gets the "Text_432" prompt, an occupied one "Text_433"; yes sends
			// SendEquipheroitem with this slot and SelectItem and leaves equip mode set until
			// EquipItemResult clears it, while no hides the arrows and returns to None.
			if( iMode == ItemMode.ItemEquip )
			{
				if( CFunc.GetUICM().SelectInfo.EquipItem0 == -1 )
				{
					PopupManager.P.ShowPopup( EUtil.PopType.YesNo
											, EUtil.PopupID.EquipItem
											, LangData.Get( "Text_Sticker" )
											, LangData.Get( "Text_432" )
											, (bool result) =>
											{
												if( result )
												{
													SingletonMono<Managers>.I.Web.SendEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, 0, SelectItem );
												}
												else
												{
													Arrwos.SetActive( false );
													iMode = ItemMode.None;
												}
									        }
											, string.Empty, string.Empty, string.Empty);
				}
				else
				{
					PopupManager.P.ShowPopup( EUtil.PopType.YesNo
											, EUtil.PopupID.EquipItem
											, LangData.Get( "Text_Sticker" )
											, LangData.Get( "Text_433" )
											, (bool result) =>
											{
												if( result )
												{
													SingletonMono<Managers>.I.Web.SendEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, 0, SelectItem );
												}
												else
												{
													Arrwos.SetActive( false );
													iMode = ItemMode.None;
												}
											}
											, string.Empty, string.Empty, string.Empty);
				}
			}
			else if(iMode == ItemMode.None)
			{
				// Clicking the same occupied slot again closes the popup through the ClickItem
				// check in ItemInfo, while the slot stays selected.
				if(CFunc.GetUICM().SelectInfo.EquipItem0 >= 0)
				{
					Item getItem = SingletonMono<Managers>.I.UserInfo.GetItem( CFunc.GetUICM().SelectInfo.EquipItem0 );

					ItemInfo( true, UIButton.current.gameObject, getItem );
					SelectSlotNum = 0;
					ItemBgImage("Equip" + SelectSlotNum.ToString());
				}
				else
				{
					// An empty slot closes the info popup and forgets the clicked item.
					ClickItem = -1;
					popupItemInfo.gameObject.SetActive( false );
				}
			}
		}
		else if( UIButton.current.name.Equals( "Equip1" ) )
		{
			// Same flow as Equip0, sending slot 1 and reading EquipItem1.
			if( iMode == ItemMode.ItemEquip )
			{
				if( CFunc.GetUICM().SelectInfo.EquipItem1 == -1 )
				{
					PopupManager.P.ShowPopup( EUtil.PopType.YesNo
											, EUtil.PopupID.EquipItem
											, LangData.Get( "Text_Sticker" )
											, LangData.Get( "Text_432" )
											, (bool result) =>
											 {
												 if( result )
												 {
													 SingletonMono<Managers>.I.Web.SendEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, 1, SelectItem );
												 }
												 else
												 {
													 Arrwos.SetActive( false );
													 iMode = ItemMode.None;
												 }
											 }
											, string.Empty, string.Empty, string.Empty);
				}
				else
				{
					PopupManager.P.ShowPopup( EUtil.PopType.YesNo
											, EUtil.PopupID.EquipItem
											, LangData.Get( "Text_Sticker" )
											, LangData.Get( "Text_433" )
											, (bool result) =>
											 {
												 if( result )
												 {
													 SingletonMono<Managers>.I.Web.SendEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, 1, SelectItem );
												 }
												 else
												 {
													 Arrwos.SetActive( false );
													 iMode = ItemMode.None;
												 }
											 }
											, string.Empty, string.Empty, string.Empty);
				}
			}
			else if( iMode == ItemMode.None )
			{
				if( CFunc.GetUICM().SelectInfo.EquipItem1 >= 0 )
				{
					Item getItem = SingletonMono<Managers>.I.UserInfo.GetItem( CFunc.GetUICM().SelectInfo.EquipItem1 );

					ItemInfo( true, UIButton.current.gameObject, getItem );
					SelectSlotNum = 1;
					ItemBgImage("Equip" + SelectSlotNum.ToString());
				}
				else
				{
					ClickItem = -1;
					popupItemInfo.gameObject.SetActive( false );
				}
			}
		}
		else if( UIButton.current.name.Equals( "Equip2" ) )
		{ 
			// Same flow as Equip0, sending slot 2 and reading EquipItem2.
			if( iMode == ItemMode.ItemEquip )
			{
				if( CFunc.GetUICM().SelectInfo.EquipItem2 == -1 )
				{
					PopupManager.P.ShowPopup( EUtil.PopType.YesNo
											, EUtil.PopupID.EquipItem
											, LangData.Get( "Text_Sticker" )
											, LangData.Get( "Text_432" )
											, (bool result) =>
											 {
												 if( result )
												 {
													 SingletonMono<Managers>.I.Web.SendEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, 2, SelectItem );
												 }
												 else
												 {
													 Arrwos.SetActive( false );
													 iMode = ItemMode.None;
												 }
											 }
											, string.Empty, string.Empty, string.Empty);
				}
				else
				{
					PopupManager.P.ShowPopup( EUtil.PopType.YesNo
											, EUtil.PopupID.EquipItem
											, LangData.Get( "Text_Sticker" )
											, LangData.Get( "Text_433" )
											, (bool result) =>
											 {
												 if( result )
												 {
													 SingletonMono<Managers>.I.Web.SendEquipheroitem( CFunc.GetUICM().SelectInfo.MobAccountID, 2, SelectItem );
												 }
												 else
												 {
													 Arrwos.SetActive( false );
													 iMode = ItemMode.None;
												 }
											 }
											, string.Empty, string.Empty, string.Empty);
				}
			}
			else if( iMode == ItemMode.None )
			{
				if( CFunc.GetUICM().SelectInfo.EquipItem2 >= 0 )
				{
					Item getItem = SingletonMono<Managers>.I.UserInfo.GetItem( CFunc.GetUICM().SelectInfo.EquipItem2 );

					ItemInfo( true, UIButton.current.gameObject, getItem );
					SelectSlotNum = 2;

					ItemBgImage("Equip" + SelectSlotNum.ToString());
				}
				else
				{
					ClickItem = -1;
					popupItemInfo.gameObject.SetActive( false );
				}
			}
		}
	}

	public void OnSortBtnClick()
	{
		// Leaves equip mode and closes popups whatever button was pressed; an unknown button name
		// changes nothing else.
		Arrwos.SetActive( false );
		iMode = ItemMode.None;

		ItemInfo(false, null, null);
		UIItemDescPopup.SetActive( false, null, UIItemDescPopup.PosDir.Right );

		// Button names map to filters: allB to All, AttackB to Attack, DefenceB to Defence, HpB to
		// HP, CriB to Critical; InitData then re-runs SetSort with the new filter.
		if( UIButton.current.name.Equals( "allB" ) )
		{
			SelectItem = -1;
			eFilter = FilterMode.All;

			InitData();
			BtnsSelectImage( UIButton.current.name );
		}
		else if( UIButton.current.name.Equals( "AttackB" ) )
		{
			SelectItem = -1;
			eFilter = FilterMode.Attack;

			InitData();
			BtnsSelectImage( UIButton.current.name );
		}
		else if( UIButton.current.name.Equals( "DefenceB" ) )
		{
			SelectItem = -1;
			eFilter = FilterMode.Defence;

			InitData();
			BtnsSelectImage( UIButton.current.name );
		}
		else if( UIButton.current.name.Equals( "HpB" ) )
		{
			SelectItem = -1;
			eFilter = FilterMode.HP;

			InitData();
			BtnsSelectImage( UIButton.current.name );
		}
		else if( UIButton.current.name.Equals( "CriB" ) )
		{
			SelectItem = -1;
			eFilter = FilterMode.Critical;

			InitData();
			BtnsSelectImage( UIButton.current.name );
		}
	}

	public void ItemInfo(bool isVisible, GameObject target = null, Item pItem = null )
	{
		// With isVisible true the panel opens; a second call for the same item closes it and
		// resets ClickItem, so repeated clicks toggle.
		if( isVisible )
		{
			popupItemInfo.gameObject.SetActive( true );
			// With no item the panel is shown with whatever text it already had.
			if( pItem == null )
				return;

			if( ClickItem == pItem.ItemAccountID )
			{
				UIItemDescPopup.SetActive( false, null, UIItemDescPopup.PosDir.Right );

				popupItemInfo.gameObject.SetActive( false );
				ClickItem = -1;
				return;
			}
			ClickItem = pItem.ItemAccountID;


			string szString = LangData.Get( pItem.Name );
			// Newlines in the name become spaces so it fits the one-line title.
			szString = szString.Replace( '\n', ' ' );
			popupItemInfo.FindChild( "Label" ).GetComponent<UILabel>().text = szString;

			string sRateColor = string.Empty;
			string str = string.Empty;

			// Ability lines each end with a newline and passive lines are joined without a
			// trailing one; e.g. two abilities and one passive give "a1\na2\np1", while two
			// abilities and no passive give "a1\na2\n".
			for( int i = 0; i < pItem.AbilitySets.Count; i++ )
			{
				
				sRateColor = CFunc.ItemRateColor( pItem.AbilitySets[i].Rarity );
				if( pItem.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
					pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist )
				{
					str += string.Format( "{0}{1} +{2}%", sRateColor, CFunc.GetItemAbility( pItem.AbilitySets[i].StatCategory ), pItem.AbilitySets[i].AddValue );
				}
				else
				{
					str += string.Format( "{0}{1} +{2}", sRateColor, CFunc.GetItemAbility( pItem.AbilitySets[i].StatCategory ), pItem.AbilitySets[i].AddValue );
				}
				str += "\n";
			}

			for( int i = 0; i < pItem.PassiveAbilitySets.Count; i++ )
			{
				sRateColor = CFunc.ItemRateColor( pItem.PassiveAbilitySets[i].Rarity );
				if( pItem.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist )
				{
					str += string.Format( "{0}{1} +{2}%", sRateColor, CFunc.GetItemAbility( pItem.PassiveAbilitySets[i].StatCategory ), pItem.PassiveAbilitySets[i].AddValue );
				}
				else
				{
					str += string.Format( "{0}{1} +{2}", sRateColor, CFunc.GetItemAbility( pItem.PassiveAbilitySets[i].StatCategory ), pItem.PassiveAbilitySets[i].AddValue );
				}

				if( i < (pItem.PassiveAbilitySets.Count - 1) )
					str += "\n";
			}

			popupItemInfo.FindChild( "Label1" ).GetComponent<UILabel>().text = str;

			// The description popup opens below the clicked slot.
			UIItemDescPopup.SetActive( true, target, UIItemDescPopup.PosDir.Down );
		}
		else
		{
			UIItemDescPopup.SetActive( false, null, UIItemDescPopup.PosDir.Right );
			popupItemInfo.gameObject.SetActive( false );
		}
	}

	void BtnsSelectImage(string szName)
	{
		// Nothing to mark if no filter buttons are assigned.
		if( BottonBtns == null )
			return;

		for(int i = 0; i < BottonBtns.Length; i++)
		{
			GameObject obj = BottonBtns[i];

			// The matching button is disabled so the current filter cannot be picked again and
			// reads as selected.
			if( szName.Equals( obj.name ) )
			{
				obj.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				obj.GetComponent<UIButton>().isEnabled = true;
			}
		}
	}

	public void OnRatingBtn()
	{
		Arrwos.SetActive( false );
		iMode = ItemMode.None;

		// The arrow sits at 0 degrees for descending order (IsSortRating true) and at 180 for
		// ascending.
		IsSortRating = !IsSortRating;

		if( IsSortRating == true )
		{
			UIButton.current.transform.FindChild( "arrow" ).localRotation = Quaternion.Euler( 0,0,0 );
		}
		else
		{
			UIButton.current.transform.FindChild( "arrow" ).localRotation = Quaternion.Euler( 0, 0, 180 );
		}

		// InitData rebuilds the list in the new order and clears the selection.
		InitData();
	}

	private void SetBg(string name)
	{
		if( ItemCards == null )
			return;

		for( int i = 0; i < ItemCards.Count; i++ )
		{
			GameObject res = ItemCards[i];

			// Unity's overloaded null check also skips cards that have been destroyed.
			if( res != null )
			{
				if( res.name.Equals( name ) )
				{
					res.transform.FindChild( "EquipBtn" ).gameObject.SetActive( true );
					res.transform.FindChild( "SellBtn" ).gameObject.SetActive( true );
					res.transform.FindChild( "OptionBtn" ).gameObject.SetActive( true );
					res.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box_01";

					// The name must be a numeric account id, since it is passed through int.Parse.
					SetSelectValue( int.Parse( name ) );
				}
				else
				{
					res.transform.FindChild( "EquipBtn" ).gameObject.SetActive( false );
					res.transform.FindChild( "SellBtn" ).gameObject.SetActive( false );
					res.transform.FindChild( "OptionBtn" ).gameObject.SetActive( false );
					res.transform.FindChild( "Bg0" ).GetComponent<UISprite>().spriteName = "item_box";
				}
			}
		}
	}

	void SetSelectValue(int itemAccount)
	{
		// -1 sets every preview label to "0".
		if(itemAccount == -1)
		{

			HeroInfo.FindChild("00").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("11").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("22").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("33").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("44").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("55").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("66").GetComponent<UILabel>().text = "0";
			HeroInfo.FindChild("77").GetComponent<UILabel>().text = "0";
			return;
		}

		UserManager.HeroInfo tempHero = CFunc.GetUICM().SelectInfo;
		// The item is looked up by account id to preview its bonus on the selected hero.
		Item tempItem = SingletonMono<Managers>.I.UserInfo.GetItem(itemAccount);

		List<Item> inventory = SingletonMono<Managers>.I.UserInfo.Inventory;

		int hp = tempHero.Hp + (int)CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.HP, inventory );
		int atk = tempHero.Attack + (int)CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Attack, inventory );
		int def = tempHero.Defense + (int)CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Defence, inventory );

		float ctp = tempHero.CriticalPercent + CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.CriPercent, inventory );
		float ctd = tempHero.CriticalDamage + CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.CriDamage, inventory );
		float ctr = tempHero.CriticalResist + CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.CriResist, inventory );
		float ava = tempHero.Avoid + CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Avoid, inventory );
		float acy = tempHero.Accuracy + CFunc.GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Accuracy, inventory );

		int addhp;
		int addatk;
		int adddef;
		float addctp;
		float addctd;
		float addctr;
		float addava;
		float addacy;

		// Each preview is the gain from this one item alone, computed by the local
		// GetAddValueFromHeroItem against the hero's base stats.
		addhp = (int)GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.HP, tempItem );
		addatk = (int)GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Attack, tempItem );
		adddef = (int)GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Defence, tempItem );
		addctp = GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.CriPercent, tempItem );
		addctd = GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.CriDamage, tempItem );
		addctr = GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.CriResist, tempItem );
		addava = GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Avoid, tempItem );
		addacy = GetAddValueFromHeroItem( tempHero, EUtil.ItemAbility.Accuracy, tempItem );

		// Only a positive gain is shown, e.g. addhp 0 shows an empty label and addctp 2.5 shows
		// "+2.5%"; with no selection the labels read "0" instead.
		HeroInfo.FindChild("00").GetComponent<UILabel>().text = addhp > 0 ? string.Format("+{0}", addhp) : "";
		HeroInfo.FindChild("11").GetComponent<UILabel>().text = addatk > 0 ? string.Format("+{0}", addatk) : "";
		HeroInfo.FindChild("22").GetComponent<UILabel>().text = adddef > 0 ? string.Format("+{0}", adddef) : "";

		HeroInfo.FindChild("33").GetComponent<UILabel>().text = addctp > 0f ? string.Format("+{0}%", addctp) : "";
		HeroInfo.FindChild("44").GetComponent<UILabel>().text = addctd > 0f ? string.Format("+{0}%", addctd) : "";
		HeroInfo.FindChild("55").GetComponent<UILabel>().text = addctr > 0f ? string.Format("+{0}%", addctr) : "";
		HeroInfo.FindChild("66").GetComponent<UILabel>().text = addava > 0f ? string.Format("+{0}%", addava) : "";
		HeroInfo.FindChild("77").GetComponent<UILabel>().text = addacy > 0f ? string.Format("+{0}%", addacy) : "";
	}

	public float GetAddValueFromHeroItem( UserManager.HeroInfo hero, EUtil.ItemAbility abilityType, Item item )
	{
		// Sums one item's bonus to one stat over AbilitySets and PassiveAbilitySets; no item gives
		// 0.
		if( item == null )
			return 0f;

		float nValue = 0f;

		// Base value for percent bonuses is the hero's own stat, without other equipped items.
		switch( abilityType )
		{
			case EUtil.ItemAbility.HP: nValue = hero.Hp; break;
			case EUtil.ItemAbility.Attack: nValue = hero.Attack; break;
			case EUtil.ItemAbility.Defence: nValue = hero.Defense; break;
			case EUtil.ItemAbility.CriPercent: nValue = hero.CriticalPercent; break;
			case EUtil.ItemAbility.CriDamage: nValue = hero.CriticalDamage; break;
			case EUtil.ItemAbility.CriResist: nValue = hero.CriticalResist; break;
			case EUtil.ItemAbility.Avoid: nValue = hero.Avoid; break;
			case EUtil.ItemAbility.Accuracy: nValue = hero.Accuracy; break;
		}

		float addValue = 0f;
		for( int i = 0; i < item.AbilitySets.Count; i++ )
		{
			ItemAbilityData.AbilityInfo nAbility = item.AbilitySets[i];
			if( nAbility.StatCategory == abilityType )
			{
				// For HP, Attack and Defence, FlatInc adds AddValue and PercentInc adds base *
				// AddValue / 100; e.g. Attack 400 with a 10 percent ability and a flat 25 passive
				// gives 40 + 25 = 65. Any other AddType adds nothing for these stats.
				if( abilityType == EUtil.ItemAbility.HP ||
					abilityType == EUtil.ItemAbility.Attack ||
					abilityType == EUtil.ItemAbility.Defence )
				{
					if( (int)nAbility.AddType == (int)EUtil.ItemAddType.FlatInc )
					{
						addValue += nAbility.AddValue;
					}
					else if( nAbility.AddType == EUtil.ItemAddType.PercentInc )
					{
						addValue += (nValue * nAbility.AddValue / 100f);
					}
				}
				else
				{
					// Rate stats add AddValue directly whatever the AddType.
					addValue += nAbility.AddValue;
				}
			}
		}

		// Passives follow the same rules as the main abilities.
		for( int i = 0; i < item.PassiveAbilitySets.Count; i++ )
		{
			ItemAbilityData.AbilityInfo nAbility = item.PassiveAbilitySets[i];
			if( nAbility.StatCategory == abilityType )
			{
				if( abilityType == EUtil.ItemAbility.HP ||
					abilityType == EUtil.ItemAbility.Attack ||
					abilityType == EUtil.ItemAbility.Defence )
				{
					if( (int)nAbility.AddType == (int)EUtil.ItemAddType.FlatInc )
					{
						addValue += nAbility.AddValue;
					}
					else if( nAbility.AddType == EUtil.ItemAddType.PercentInc )
					{
						addValue += (nValue * nAbility.AddValue / 100f);
					}
				}
				else
				{
					addValue += nAbility.AddValue;
				}
			}
		}

		return addValue;
	}

	private void ItemBgImage(string name)
	{
		// The slot whose GameObject name equals name gets "item_Slot01" on both its normal sprite
		// and its Background; all others get "item_Slot00", so a name matching no slot, such as
		// "None" or "Equip-1", resets them all.
		for( int i = 0; i < items.Length; i++ )
		{
			if( items[i].gameObject.name.Equals( name ) )
			{
				items[i].normalSprite = "item_Slot01";
				items[i].transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "item_Slot01";
			}
			else
			{
				items[i].normalSprite = "item_Slot00";
				items[i].transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "item_Slot00";
			}
				
		}
	}
}
