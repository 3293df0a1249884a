/*
 * Shows the player's unequipped items as a scrolling grid of three cards per row, with a category
 * filter, a rating sort that can be flipped between descending and ascending, selection of one
 * card, and sell or option actions on it. Other code reaches the instance through static members:
 * the instance is created from a prefab on demand and tracked through OnEnable and OnDisable.
 * Start finds the child widgets, and every refresh then goes through InitList. InitList has
 * SetSort rebuild TempInventory from the user inventory, then has the scroll view bind each row to
 * three cards through SetItems. Each card's GameObject name holds its item's account ID, or "-1"
 * for an empty slot, and the click handlers parse that name back to find the chosen item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIStickerList : MonoBehaviour 
{
	/// <summary>
	/// Card whose sell and option buttons are currently shown, so OnItemClick can hide them again
	/// when another card is picked.
	/// </summary>
	private Transform curSelectSticker = null;

	/// <summary>
	/// Filtered and sorted working copy of the inventory that the grid shows. SetSort refills it on
	/// every refresh. It stays null until Start runs.
	/// </summary>
	private List<Item> TempInventory;
	/// <summary>
	/// Current category filter, read by SetSort. Only the filter buttons in OnBtnClick change it.
	/// </summary>
	private FilterMode eFilter = FilterMode.All;
	
	/// <summary>
	/// Filter buttons; BtnsSelectImage disables the pressed one so it reads as the active tab.
	/// </summary>
	public GameObject[] BottonBtns = null;
	public UIPanel pPanel;
	private UIScrollView2 pView;

	/// <summary>
	/// Card objects that received a real item in SetItems; SetBg walks this list by card name.
	/// </summary>
	protected List<GameObject> ItemCards;

	/// <summary>
	/// Each value other than All matches one item category in SetSort; All keeps every unequipped
	/// item.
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
	/// Set in OnEnable and cleared in OnDisable, so it is non-null only while an instance is
	/// enabled.
	/// </summary>
	private static UIStickerList s_inst = null;
	/// <summary>
	/// Creates the prefab and attaches it under the UI root when no enabled instance exists. It
	/// returns s_inst, which relies on OnEnable running during Instantiate for an active prefab.
	/// </summary>
	private static UIStickerList Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameobj = (GameObject)Instantiate(Resources.Load("UI/UIStickerList", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameobj.name = "UIStickerList";
				CFunc.UIChildAttach(gameobj);
				gameobj.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameobj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	/// <summary>
	/// Drops both lists when the object is destroyed, for example through SetActive(false).
	/// </summary>
	private void OnDestroy()
	{
		TempInventory.Clear();
		TempInventory = null;
		ItemCards.Clear();
		ItemCards = null;
	}

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}


	/// <summary>
	/// Reports false when no instance is enabled, without creating one.
	/// </summary>
	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Passing true only makes sure an instance exists. Passing false hides the instance and then
	/// destroys it.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIStickerList script = null;

		if (bActive)
		{
			script = Inst;
		}
		else
		{
			script = s_inst;
			if(script)
            {
				// Deactivating first makes OnDisable clear s_inst at once, while Destroy itself
				// completes later in the frame.
				if(script.gameObject.activeSelf == true)
                {
					script.gameObject.SetActive(false);
				}
				Destroy(script.gameObject);
			}
		}
	}

	/// <summary>
	/// Unlike Inst, this never creates the window and may return null.
	/// </summary>
	public static UIStickerList GetInst()
	{
		return s_inst;
	}

	/// <summary>
	/// Account ID of the selected item, or -1 for no selection. SetItems compares it with each item
	/// to decide which card shows its buttons.
	/// </summary>
	private int SelectItem = -1;
	/// <summary>
	/// True sorts by rating from highest to lowest; OnRatingBtn flips it.
	/// </summary>
	private bool IsSortRating = true;

	// Use this for initialization
	void Start () 
	{
		// The lists are created here rather than in OnEnable, so InitList must not run before
		// Start.
		TempInventory = new List<Item>();
		ItemCards = new List<GameObject>();
		Transform Top = transform.FindChild("Top");
		pPanel = Top.FindChild("CardView").GetComponent<UIPanel>();
		pView = pPanel.GetComponent<UIScrollView2>();
		Top.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_425");
		Transform Bottom = transform.FindChild("Bottom");
		Bottom.FindChild("allB").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_147");
		Bottom.FindChild("ratingBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_152");
		Bottom.FindChild("ShopBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_575");

		// Labels are set from LangData before the first build of the grid.
		InitList();
	}

	/// <summary>
	/// Rebuilds the whole grid from the current filter and sort order, so it is called after any
	/// change to either, or after a sale.
	/// </summary>
	private void InitList()
	{
		SetSort();
		// Clears the old rows before Init so that a shorter list leaves no stale rows behind.
		pView.RemoveAll();
		GameObject go = Resources.Load("UI/UIStickerListItem") as GameObject;

		// Rounds the row count up. With 7 items, remainder is 1 and rowcnt is 2 + 1 = 3.
		int remainder = TempInventory.Count % 3;
		int rowcnt = (TempInventory.Count / 3) + (remainder > 0 ? 1 : 0);
		// The scroll view calls this for each visible row index. The row's three slots map to
		// positions index*3 to index*3+2; with 7 items, row 2 gets position 6 plus two empty slots
		// at 7 and 8.
		pView.Init(rowcnt, delegate (UIListItem item, int index) {
			for (int i = 0; i < 3; i++)
			{
				int pos = index * 3 + i;
				UIItem3 script = item.Target.GetComponent<UIItem3>();

				if (pos < TempInventory.Count)
				{
					SetItems(script.ChildTrans[i], TempInventory[pos]);
				}
				else
				{
					SetItems(script.ChildTrans[i], null);
				}
			}
			return;

		}, go);

		// The view is reset to the start after a rebuild, so a change of filter or sort shows the
		// top of the list.
		pView.ResetPosition();

		pPanel.Refresh();
	}

	/// <summary>
	/// Fills one card slot with an item, or blanks it when pItem is null.
	/// </summary>
	private void SetItems(Transform item, Item pItem)
	{
		if(pItem != null)
        {
			item.transform.FindChild("Image").gameObject.SetActive(true);
			item.transform.FindChild("New").gameObject.SetActive(false);
			item.transform.FindChild("Star").gameObject.SetActive(true);
			item.transform.FindChild("Name").gameObject.SetActive(true);
			item.transform.FindChild("0").gameObject.SetActive(true);
			item.transform.FindChild("1").gameObject.SetActive(true);
			item.transform.FindChild("2").gameObject.SetActive(true);
			item.transform.FindChild("3").gameObject.SetActive(true);
			item.transform.FindChild("4").gameObject.SetActive(true);
			item.transform.FindChild("line1").gameObject.SetActive(true);
			item.transform.FindChild("line2").gameObject.SetActive(true);
            // Re-applies the selected look when a card is bound again, so the selection is kept
            // when rows are redrawn.
            if (SelectItem == pItem.ItemAccountID)
            {
				item.transform.FindChild("SellBtn").gameObject.SetActive(true);
				item.transform.FindChild("OptionBtn").gameObject.SetActive(true);
				item.transform.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box_01";
			}
            else
            {
				item.transform.FindChild("SellBtn").gameObject.SetActive(false);
				item.transform.FindChild("OptionBtn").gameObject.SetActive(false);
				item.transform.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box";
			}
			// The name stores the account ID so that OnItemClick and OnItemBtnClick can parse the
			// item back out of the clicked object.
			item.name = pItem.ItemAccountID.ToString();
			EUtil.ItemRating rating = pItem.Rating;

			// 이름
			item.transform.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(pItem.Name);
			// 아이템 이미지
			Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + pItem.Index + "_0"), typeof(Texture)) as Texture;
			item.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = tex as Texture;

			// 등급
			UISprite sprite = item.transform.FindChild("Star").GetComponent<UISprite>();
			sprite.spriteName = CFunc.GetRatingSpriteName(rating);
			sprite.MakePixelPerfect();

			EventDelegate ItemClick = new EventDelegate();
			ItemClick.Set(this, "OnItemClick");
			item.GetComponent<UIButton>().onClick.Clear();
			item.GetComponent<UIButton>().onClick.Add(ItemClick);

			EventDelegate ItemBtnClick = new EventDelegate();
			ItemBtnClick.Set(this, "OnItemBtnClick");
			UIButton sellBtn = item.transform.FindChild("SellBtn").GetComponent<UIButton>();
			// Places the sell and option buttons at fixed x positions of 25 and -25 each time a
			// card is bound.
			Vector3 pos = sellBtn.transform.localPosition;
			pos.x = 25f;
			sellBtn.transform.localPosition = pos;
			sellBtn.onClick.Clear();
			sellBtn.onClick.Add(ItemBtnClick);
			UIButton optionBtn = item.transform.FindChild("OptionBtn").GetComponent<UIButton>();
			pos = optionBtn.transform.localPosition;
			pos.x = -25f;
			optionBtn.transform.localPosition = pos;
			optionBtn.onClick.Clear();
			optionBtn.onClick.Add(ItemBtnClick);

			string szColor = string.Empty;
			// 수치
			for (int i = 0; i < 5; ++i)
			{
				// Clears all five stat labels first, so a slot that showed an item with more stats
				// keeps no old text.
				item.transform.FindChild(i.ToString()).GetComponent<UILabel>().text = string.Empty;
			}
			// Regular abilities fill the labels from "0" upward.
			for(int i = 0; i < pItem.AbilitySets.Count; ++i)
            {
				item.transform.FindChild(i.ToString()).gameObject.SetActive(true);
				szColor = CFunc.ItemRateColor(pItem.AbilitySets[i].Rarity);

				string szValue = string.Empty;
				// Percent add types, and the accuracy, avoid and critical stats, get a "%" suffix.
				// A value of 5 with color prefix c and name n gives "cn +5%".
				if (pItem.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc
					|| pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy
					|| pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid
					|| pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage
					|| pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent
					|| pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
				{
					szValue = string.Format("{0}{1} +{2}%", szColor, CFunc.GetItemAbility(pItem.AbilitySets[i].StatCategory), pItem.AbilitySets[i].AddValue);
				}
				else
				{
					szValue = string.Format("{0}{1} +{2}", szColor, CFunc.GetItemAbility(pItem.AbilitySets[i].StatCategory), pItem.AbilitySets[i].AddValue);
				}
				item.transform.FindChild(i.ToString()).GetComponent<UILabel>().text = szValue;
			}
			// Passive abilities start at label "2", so passive index 0 goes to "2" and index 1 to
			// "3".
			for (int i = 0; i < pItem.PassiveAbilitySets.Count; ++i)
			{
				item.transform.FindChild((i + 2).ToString()).gameObject.SetActive(true);
				szColor = CFunc.ItemRateColor(pItem.PassiveAbilitySets[i].Rarity);

				string szText = string.Empty;
				string szValue = string.Empty;
				if (pItem.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc
					|| pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy
					|| pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid
					|| pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage
					|| pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent
					|| pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
				{
					szValue = string.Format("{0}{1} +{2}%", szColor, CFunc.GetItemAbility(pItem.PassiveAbilitySets[i].StatCategory), pItem.PassiveAbilitySets[i].AddValue);
				}
				else
				{
					szValue = string.Format("{0}{1} +{2}", szColor, CFunc.GetItemAbility(pItem.PassiveAbilitySets[i].StatCategory), pItem.PassiveAbilitySets[i].AddValue);
				}
				item.transform.FindChild((i + 2).ToString()).GetComponent<UILabel>().text = szValue;
			}

			// Each bind of a real item adds the card to the list that SetBg reads.
			ItemCards.Add(item.gameObject);
		}
		else
        {
			// A name of "-1" makes int.Parse in the click handlers return -1, which they treat as
			// no item.
			item.name = "-1";
			item.transform.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box_02";
			item.transform.FindChild("Image").gameObject.SetActive(false);
			item.transform.FindChild("New").gameObject.SetActive(false);
			item.transform.FindChild("Star").gameObject.SetActive(false);
			item.transform.FindChild("Name").gameObject.SetActive(false);
			item.transform.FindChild("0").gameObject.SetActive(false);
			item.transform.FindChild("1").gameObject.SetActive(false);
			item.transform.FindChild("2").gameObject.SetActive(false);
			item.transform.FindChild("3").gameObject.SetActive(false);
			item.transform.FindChild("4").gameObject.SetActive(false);
			item.transform.FindChild("line1").gameObject.SetActive(false);
			item.transform.FindChild("line2").gameObject.SetActive(false);
			item.transform.FindChild("SellBtn").gameObject.SetActive(false);
			item.transform.FindChild("OptionBtn").gameObject.SetActive(false);
			item.transform.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box";
		}
	}

	/// <summary>
	/// Copies unequipped items (IsEquip == 0) from the user inventory, keeping only the active
	/// filter's category, then orders them by Rating.
	/// </summary>
	private void SetSort()
	{
		TempInventory.Clear();
		// 원본 기준 필터, 등급 역순 정렬
		if (eFilter == FilterMode.All)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; ++i)
			{
				if (SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0)
				{
					TempInventory.Add(SingletonMono<Managers>.I.UserInfo.Inventory[i]);
				}
			}
		}
		else if (eFilter == FilterMode.Attack)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; ++i)
			{
				if (SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0
					&& SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.AttackRune)
				{
					TempInventory.Add(SingletonMono<Managers>.I.UserInfo.Inventory[i]);
				}
			}
		}
		else if (eFilter == FilterMode.Defence)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; ++i)
			{
				if (SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0
					&& SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.DefenceRune)
				{
					TempInventory.Add(SingletonMono<Managers>.I.UserInfo.Inventory[i]);
				}
			}
		}
		else if (eFilter == FilterMode.HP)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; ++i)
			{
				if (SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0
					&& SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.HPRune)
				{
					TempInventory.Add(SingletonMono<Managers>.I.UserInfo.Inventory[i]);
				}
			}
		}
		else if (eFilter == FilterMode.Critical)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Inventory.Count; ++i)
			{
				if (SingletonMono<Managers>.I.UserInfo.Inventory[i].IsEquip == 0
					&& SingletonMono<Managers>.I.UserInfo.Inventory[i].Category == EUtil.ItemCategory.CriRune)
				{
					TempInventory.Add(SingletonMono<Managers>.I.UserInfo.Inventory[i]);
				}
			}
		}

		// LINQ OrderBy and OrderByDescending are stable, so items with the same rating keep their
		// inventory order.
		if (TempInventory.Count > 0)
        {
			if (IsSortRating)
            {
				TempInventory = TempInventory.OrderByDescending(go => go.Rating).ToList();
			}
            else
            {
				TempInventory = TempInventory.OrderBy(go => go.Rating).ToList();
            }
        }
	}

	/// <summary>
	/// Flips the sort direction and turns the pressed button's arrow 0° for descending or 180° for
	/// ascending. SelectItem is not cleared, so the selected card stays highlighted after the
	/// rebuild.
	/// </summary>
	public void OnRatingBtn()
	{
		IsSortRating = !IsSortRating;
        if (IsSortRating)
        {
			UIButton.current.transform.FindChild("arrow").localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
        {
			UIButton.current.transform.FindChild("arrow").localRotation = Quaternion.Euler(0f, 0f, 180f);
		}
		InitList();
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// Moves the selected look from the previous card to the clicked one, without rebuilding the
	/// list.
	/// </summary>
	public void OnItemClick()
	{
		SelectItem = int.Parse(UIButton.current.gameObject.name);

        // An empty slot still stores -1 in SelectItem but leaves the highlight where it was.
        if (SelectItem == -1)
        {
			// 잘못 선택된 경우 재선택 시도하지 않는다.
			return;
		}
		if (curSelectSticker != null)
        {
			curSelectSticker.FindChild("SellBtn").gameObject.SetActive(false);
			curSelectSticker.FindChild("OptionBtn").gameObject.SetActive(false);
			curSelectSticker.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box";
		}
		curSelectSticker = UIButton.current.transform;
		curSelectSticker.FindChild("SellBtn").gameObject.SetActive(true);
		curSelectSticker.FindChild("OptionBtn").gameObject.SetActive(true);
		curSelectSticker.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box_01";
	}

	/// <summary>
	/// The sell and option buttons sit directly under their card, so the parent's name gives the
	/// item's account ID.
	/// </summary>
	public void OnItemBtnClick()
	{
        if (UIButton.current.name.Equals("OptionBtn"))
        {
			SelectItem = int.Parse(UIButton.current.transform.parent.gameObject.name);

			if (SelectItem == -1)
			{
				// 잘못 선택된 경우 재선택 시도하지 않는다.
				return;
			}

			// Passes the chosen item to the UI manager before it switches to the option screen.
			CFunc.GetUICM().ItemAccountID = SelectItem;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.StickerOption, EUtil.MainUIMode.TopMenu);
		}
        else if (UIButton.current.name.Equals("SellBtn"))
        {
			SelectItem = int.Parse(UIButton.current.transform.parent.gameObject.name);

			// An empty slot shows a notice popup rather than a sell prompt.
			if (SelectItem == -1)
			{
				// 선택된 것이 없는 경우,
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.SelectItem, LangData.Get("Text_Sticker"), LangData.Get("Text_430"), delegate (bool result)
				{
					return;
				});
				return;
			}
			Item item = SingletonMono<Managers>.I.UserInfo.GetItem(SelectItem);
			// The confirm message is built from the price of the item looked up by account ID.
			int SellPrice = CFunc.ItemSellPrice(item);
			string szPopMsg = string.Format(LangData.Get("Text_438"), SellPrice);
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.SellItem, LangData.Get("Text_Sticker"), szPopMsg, delegate (bool result)
			{
				if (result)
				{
					// The callback reads the SelectItem field when the player confirms, not when
					// the popup opens. The list refreshes later, in SellItemResult.
					SingletonMono<Managers>.I.Web.SendSellheroitem(SelectItem);
				}
				return;
			});
		}
	}

	/// <summary>
	/// Called after a sale completes. It shows the gold gained, clears the selection and rebuilds
	/// the grid from the inventory as it is now.
	/// </summary>
	public void SellItemResult(int SellItemIndex, int plusGold)
	{
		// 아이템 판매 후, 팝업 출력
		PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.SellItem, LangData.Get("Text_Sticker"), string.Format(LangData.Get("Text_439"), plusGold), delegate (bool result)
		{
			return;
		});

		SelectItem = -1;
		InitList();
	}

	/// <summary>
	/// Handles the bottom and top buttons by the name of the pressed object. Any open item
	/// description popup is closed first.
	/// </summary>
	public void OnBtnClick()
	{
		UIItemDescPopup.SetActive(false, null);
		if (UIButton.current.gameObject.name.Equals("tipBtn"))
		{
			UITutorialDescPopup.SetActive(true, 9, UIButton.current.gameObject);
		}
		else if (UIButton.current.name.Equals("allB"))
		{
			// Each filter button clears the selection, applies its filter, rebuilds the list and
			// then marks itself as the active tab.
			SelectItem = -1;
			eFilter = FilterMode.All;
			InitList();
			BtnsSelectImage(UIButton.current.name);
		}
		else if (UIButton.current.name.Equals("AttackB"))
		{
			SelectItem = -1;
			eFilter = FilterMode.Attack;
			InitList();
			BtnsSelectImage(UIButton.current.name);
		}
		else if (UIButton.current.name.Equals("DefenceB"))
		{
			SelectItem = -1;
			eFilter = FilterMode.Defence;
			InitList();
			BtnsSelectImage(UIButton.current.name);
		}
		else if (UIButton.current.name.Equals("HpB"))
		{
			SelectItem = -1;
			eFilter = FilterMode.HP;
			InitList();
			BtnsSelectImage(UIButton.current.name);
		}
		else if (UIButton.current.name.Equals("CriB"))
		{
			SelectItem = -1;
			eFilter = FilterMode.Critical;
			InitList();
			BtnsSelectImage(UIButton.current.name);
		}
		else if (UIButton.current.name.Equals("ShopBtn"))
		{
			// Picks the shop tab before issuing the command, so the shop opens on that tab.
			CFunc.GetUICM().SelectSpecialShopTab = EUtil.ShopTab.StickerGacya;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
		}
	}

	/// <summary>
	/// Disables only the button whose name matches and enables all others. Nothing happens if no
	/// buttons are assigned.
	/// </summary>
	private void BtnsSelectImage(string szName)
	{
		if (BottonBtns == null)
		{
			return;
		}
		for (int i = 0; i < BottonBtns.Length; ++i)
		{
			GameObject item = BottonBtns[i];
			if (szName.Equals(item.name))
			{
				item.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				item.GetComponent<UIButton>().isEnabled = true;
			}
		}
	}

	/// <summary>
	/// Shows the buttons and the selected background on the card named after the given account ID,
	/// and resets every other tracked card.
	/// </summary>
	private void SetBg(string name)
	{
		if (ItemCards == null)
		{
			// 초기화되지 않으면 처리하지 않는다.
			return;
		}

		for (int i = 0; i < ItemCards.Count; ++i)
		{
			GameObject card = ItemCards[i];
			// The Unity null check skips cards that have since been destroyed.
			if (card)
            {
				if (card.name.Equals(name) == true)
				{
					card.transform.FindChild("EquipBtn").gameObject.SetActive(true);
					card.transform.FindChild("SellBtn").gameObject.SetActive(true);
					card.transform.FindChild("OptionBtn").gameObject.SetActive(true);
					card.transform.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box_01";
				}
				else
				{
					card.transform.FindChild("EquipBtn").gameObject.SetActive(false);
					card.transform.FindChild("SellBtn").gameObject.SetActive(false);
					card.transform.FindChild("OptionBtn").gameObject.SetActive(false);
					card.transform.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box";
				}
			}
		}
	}
}
