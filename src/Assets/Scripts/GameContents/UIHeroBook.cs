/*
 * Drives a two-tab hero collection screen: one tab shows a filtered grid of hero cards, the other
 * a list of team bonus sets. Callers open it through the static SetActive, which loads the prefab,
 * lets Awake and OnEnable register the instance, then writes the starting tab and filters before
 * Start runs. Start builds the rating drop-down, loads both scroll views and shows the chosen tab;
 * the rating drop-down and element buttons later rebuild the hero list through SetSort and
 * DicLoadCard. Filter choices are also copied to the object returned by CFunc.GetUICM(). Update
 * turns a short single-finger tap on a team card into an info popup.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


public class UIHeroBook : MonoBehaviour
{
	/// <summary>
	/// Rating filter for the hero tab. Rating1 to Rating6 have the values 1 to 6, the same order as
	/// the drop-down entries Start adds, and All is 0.
	/// </summary>
	public enum SortFirstMode
	{
		All,
		Rating1,
		Rating2,
		Rating3,
		Rating4,
		Rating5,
		Rating6,
	}

	/// <summary>
	/// Element filter for the hero tab; the category button that matches the current value is shown
	/// disabled by SortSelectButton.
	/// </summary>
	public enum SortSecondMode
	{
		All,
		Water,
		Fire,
		Wind,
		Land,
		None
	}
	
	/// <summary>
	/// Set by OnEnable; Inst, GetInst and GetActive all read it, and it becomes null in Unity's
	/// sense once SetActive(false) destroys the object.
	/// </summary>
	static private UIHeroBook s_inst;

	UIHeroBook.SortFirstMode sortFMode;
	UIHeroBook.SortSecondMode sortSMode;
	public UIHeroBook.SortFirstMode SortFMode
	{
		get{return sortFMode;}
		set{sortFMode = value;}
	}

	public UIHeroBook.SortSecondMode SortSMode
	{
		get{return sortSMode;}
		set{sortSMode = value;}
	}
	
	UIPanel DicPanel;
	UIPanel TeamPanel;
	public UIDropDownBtn PopupList;
	public UIButton categoryAllBtn;
	public UIButton categoryWaterBtn;
	public UIButton categoryFirBtn;
	public UIButton categoryWindBtn;
	public UIButton categoryLandBtn;
	public UIButton categoryNoneBtn;

	public Transform DicBtn;
	public Transform TeamBtn;

	public Transform	Dic;
	public Transform	Team;

	public Transform	lastBottom;

	private UIDragScrollView SelectSlot;

	/// <summary>
	/// Heroes shown on the hero tab, rebuilt by SetSort on each filter change and read by the row
	/// callback in DicLoadCard when rows are filled.
	/// </summary>
	protected List<MobData.MobInfo> _bookheros ;
	public List<MobData.MobInfo> BookHeros
	{
		get { return _bookheros ;}
		set { _bookheros = value ;}
	}
	
	/// <summary>
	/// 0 shows the hero grid, 1 shows the team list; ChangeMode ignores other values except for
	/// storing them.
	/// </summary>
	private int DicMode = 0;

	/// <summary>
	/// Tap state kept between frames by Update: set on touch begin over a team card and cleared
	/// when the touch ends.
	/// </summary>
	bool bCheckClick;
	GameObject PickObj;
	Vector3 vPickPos	= Vector3.zero;
	Vector3 _touchPosition = Vector3.zero;
	/// <summary>
	/// Gains the selected account ID on each DicLoadCard call, or -1 when nothing is selected; the
	/// key check keeps Add from throwing on a repeat.
	/// </summary>
	private IDictionary<int, bool> SelectedMobIndexList = new SortedDictionary<int, bool>();
	
	/// <summary>
	/// Creates the screen from the UI/UIHeroBook prefab on first use. It returns s_inst, not the
	/// new object, so it relies on the new object's OnEnable having run during Instantiate; if the
	/// prefab were saved inactive this would still return null.
	/// </summary>
	static private UIHeroBook Inst{
		get {
			if (s_inst == null) {
				GameObject gamedataView = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIHeroBook"
				                                                                            , typeof(GameObject)) 
				                                                               , Vector3.zero, Quaternion.identity);
				gamedataView.name = "UIHeroBook";
				CFunc.UIChildAttach(gamedataView);
				gamedataView.gameObject.transform.localPosition = Vector3.zero;
				gamedataView.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	/// <summary>
	/// Unlike Inst, never creates the screen and returns null when none is open.
	/// </summary>
	static public UIHeroBook GetInst()
	{
		return s_inst;
	}

	void	OnEnable()
	{
		s_inst = this;
	}

	/// <summary>
	/// Dropping the list here means a disabled screen must go through Awake again, by being
	/// recreated, before SetSort can run.
	/// </summary>
	void OnDisable()
	{
		_bookheros.Clear();
		_bookheros = null;
	}

	static public bool GetActive()
	{
		if (s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// With true, the screen is created if needed and the tab and both filters are written before
	/// it is enabled, so Start, which runs later, builds its views from these values. With false,
	/// the screen is destroyed rather than hidden, so the next open starts from a fresh prefab
	/// copy.
	/// </summary>
	static public void SetActive(bool bActive, int DicMode, UIHeroBook.SortFirstMode nSelectRating, UIHeroBook.SortSecondMode nSelectProperty)
	{
		if (bActive) {
			var view = Inst;
			view.DicMode = DicMode;
			view.sortFMode = nSelectRating;
			view.sortSMode = nSelectProperty ;
			view.gameObject.SetActive(true);
		} else {
			var view = s_inst;
			if (view) {
				if (view.gameObject.activeSelf) {
					view.gameObject.SetActive(false);
				}					
				GameObject.Destroy(view.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Runs before OnEnable and before SetActive writes the modes; the CardView panels found here
	/// are the scroll views DicLoadCard and TeamLoadCard fill.
	/// </summary>
	void Awake()
	{
		_bookheros	= new List<MobData.MobInfo>();
		DicPanel = Dic.FindChild ("CardView").GetComponent<UIPanel> ();
		TeamPanel = Team.FindChild ("CardView").GetComponent<UIPanel> ();
	}

	/// <summary>
	/// The seven drop-down entries are added in SortFirstMode order, and the drop-down reports its
	/// choice by calling OnPopupListClick on this object by name.
	/// </summary>
	void Start()
	{
		PopupList.items.Clear();
		PopupList.items.Add( LangData.Get("Text_400") ); // 전체 
		PopupList.items.Add( LangData.Get("Text_401") ); // 1성
		PopupList.items.Add( LangData.Get("Text_402") ); // 2성
		PopupList.items.Add( LangData.Get("Text_403") ); // 3성
		PopupList.items.Add( LangData.Get("Text_404") );// 4성
		PopupList.items.Add( LangData.Get("Text_405") );// 5성
		PopupList.items.Add( LangData.Get("Text_406") );  // 6성
		PopupList.reciever = gameObject;
		PopupList.callFuncName = "OnPopupListClick";
		SetPopupListBtnSetting();

		SortSelectButton(sortSMode);

		// InitString writes a default title, and ChangeMode then replaces it for tabs 0 and 1, so
		// this order decides which title stays.
		InitString ();
		DicLoadCard ();
		TeamLoadCard ();
		ChangeMode (DicMode);
	}

	/// <summary>
	/// Shows the text of the current rating filter on the closed drop-down; it uses the same text
	/// keys, in the same order, as the list built in Start.
	/// </summary>
	private void SetPopupListBtnSetting()
	{
		switch( sortFMode )
		{
		case UIHeroBook.SortFirstMode.All:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_400") ;
			break;
		case UIHeroBook.SortFirstMode.Rating1:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_401") ;
			break;
		case UIHeroBook.SortFirstMode.Rating2:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_402") ;
			break;
		case UIHeroBook.SortFirstMode.Rating3:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_403") ;
			break;
		case UIHeroBook.SortFirstMode.Rating4:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_404") ;
			break;
		case UIHeroBook.SortFirstMode.Rating5:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_405") ;
			break;
		case UIHeroBook.SortFirstMode.Rating6:
			PopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_406");
			break;
		}	
	}

	/// <summary>
	/// Stores the tab both here and in CFunc.GetUICM(), disables the button of the tab now shown,
	/// and swaps the visible panels; the bottom area under lastBottom is only shown on the hero
	/// tab.
	/// </summary>
	public void ChangeMode( int mode)
	{
		DicMode	= mode;
		CFunc.GetUICM().SelectDicMode	= DicMode;
		if (DicMode == 0) {
			DicBtn.GetComponent<UIButton>().isEnabled	= false;
			TeamBtn.GetComponent<UIButton>().isEnabled	= true;
			transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text	= LangData.Get("Text_391");// "동료 도감";

			SortSelectButton(sortSMode);
		
			Dic.gameObject.SetActive(true);
			lastBottom.gameObject.SetActive(true);
			Team.gameObject.SetActive(false);
		}
		else if(DicMode == 1){
			DicBtn.GetComponent<UIButton>().isEnabled	= true;
			TeamBtn.GetComponent<UIButton>().isEnabled	= false;
			transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text	= LangData.Get("Text_392");// "팀 도감";
			Team.gameObject.SetActive(true);
			Dic.gameObject.SetActive(false);
			lastBottom.gameObject.SetActive(false);

		}
	}

	/// <summary>
	/// Exactly one category button, the one equal to mode, ends up disabled, which marks it as
	/// selected and stops it being pressed again.
	/// </summary>
	void SortSelectButton(UIHeroBook.SortSecondMode mode)
	{
		categoryAllBtn.isEnabled = mode != UIHeroBook.SortSecondMode.All;
		categoryWaterBtn.isEnabled = mode != UIHeroBook.SortSecondMode.Water;
		categoryFirBtn.isEnabled = mode != UIHeroBook.SortSecondMode.Fire;
		categoryWindBtn.isEnabled = mode != UIHeroBook.SortSecondMode.Wind;
		categoryLandBtn.isEnabled = mode != UIHeroBook.SortSecondMode.Land;
		categoryNoneBtn.isEnabled = mode != UIHeroBook.SortSecondMode.None;
	}

	/// <summary>
	/// Fills the fixed labels. The two progress lines read the player's collection when this runs,
	/// so they are not refreshed by later filter changes; for example 12 collected out of 40 shows
	/// as 12 / 40 after the label text.
	/// </summary>
	void InitString()
	{
		transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text	= LangData.Get("Text_19"); // 도감 
		categoryAllBtn.transform.FindChild("Label").GetComponent<UILabel>().text			= LangData.Get("Text_147"); // 전체 
		
		transform.FindChild("DetailTop").FindChild("DicBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_19");  // 도감 
		transform.FindChild("DetailTop").FindChild("TeamBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_395"); // 팀 도감 
		
		Dic.transform.FindChild("info").FindChild("text").GetComponent<UILabel>().text = LangData.Get("Text_105");  // 수집진척도
		Dic.transform.FindChild("info").FindChild("tex0").GetComponent<UILabel>().text = LangData.Get("Text_397");
		Dic.transform.FindChild("info").FindChild("tex1").GetComponent<UILabel>().text = LangData.Get("Text_398");
		Dic.transform.FindChild("info").FindChild("tex2").GetComponent<UILabel>().text = LangData.Get("Text_399") + " : "+ SingletonMono<Managers>.I.UserInfo.heroBook.Count.ToString()+ " / "+ MobData.I.GetHeroBookMobCount().ToString(); // 수령률 
		int nMaxLevelcnt = SingletonMono<Managers>.I.UserInfo.GetBookMaxLevelCnt();
		Dic.transform.FindChild("info").FindChild("tex3").GetComponent<UILabel>().text = LangData.Get("Text_665") + " : " + nMaxLevelcnt.ToString()+ " / "+ MobData.I.GetHeroBookMobCount().ToString(); // 최대 성장 수령률
	}

	/// <summary>
	/// num counts from 1, so the first entry maps to All and, for example, num 4 maps to Rating3.
	/// Only the hero tab is rebuilt, and repeating the current choice does nothing.
	/// </summary>
	public void OnPopupListClick( int num )
	{
		UIHeroBook.SortFirstMode mode = (UIHeroBook.SortFirstMode)(num-1) ;
		if( sortFMode == mode )
			return ;
		sortFMode = mode ;
		CFunc.GetUICM().SelectRating = sortFMode ;
		SetPopupListBtnSetting() ;
		DicLoadCard() ;
	}

	/// <summary>
	/// Rebuilds the hero list from MobData by element first, then rating. RatingN keeps only heroes
	/// whose Rating equals N. The Land filter matches the Earth property.
	/// </summary>
	void SetSort()
	{
		_bookheros.Clear();
		// Mob
		if(sortSMode == UIHeroBook.SortSecondMode.All)
		{
			foreach (MobData.MobInfo info in MobData.I.MobInfos.Values)
			{
				// The loop stops at the first entry whose Index is above 10000, so no later entry
				// is examined, whatever its Index.
				if(info.Index > 10000)
					break;

				if(sortFMode == UIHeroBook.SortFirstMode.All)
				{
					_bookheros.Add(info);
				}
				else if(sortFMode == UIHeroBook.SortFirstMode.Rating1)
				{
					if(info.Rating == 1)
					{
						_bookheros.Add(info);
					}
				}
				else if(sortFMode == UIHeroBook.SortFirstMode.Rating2)
				{
					if(info.Rating == 2)
					{
						_bookheros.Add(info);
					}
				}
				else if(sortFMode == UIHeroBook.SortFirstMode.Rating3)
				{
					if(info.Rating == 3)
					{
						_bookheros.Add(info);
					}
				}
				else if(sortFMode == UIHeroBook.SortFirstMode.Rating4)
				{
					if(info.Rating == 4)
					{
						_bookheros.Add(info);
					}
				}
				else if(sortFMode == UIHeroBook.SortFirstMode.Rating5)
				{
					if(info.Rating == 5)
					{
						_bookheros.Add(info);
					}
				}
				else if(sortFMode == UIHeroBook.SortFirstMode.Rating6)
				{
					if(info.Rating == 6)
					{
						_bookheros.Add(info);
					}
				}
			}
		}
		else if(sortSMode == UIHeroBook.SortSecondMode.Fire )
		{
			foreach (MobData.MobInfo info in MobData.I.MobInfos.Values)
			{
				if(info.Index > 10000)
					break;

				if(info.eProperty == EUtil.MobProperty.Fire)
				{
					if(sortFMode == UIHeroBook.SortFirstMode.All)
					{
						_bookheros.Add(info);
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating1)
					{
						if(info.Rating == 1)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating2)
					{
						if(info.Rating == 2)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating3)
					{
						if(info.Rating == 3)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating4)
					{
						if(info.Rating == 4)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating5)
					{
						if(info.Rating == 5)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating6)
					{
						if(info.Rating == 6)
						{
						
							_bookheros.Add(info);
						}
					}						
				}	
			}
		}
		else if(sortSMode == UIHeroBook.SortSecondMode.Land )
		{
			foreach (MobData.MobInfo info in MobData.I.MobInfos.Values)
			{
				if(info.Index > 10000)
					break;

				if(info.eProperty == EUtil.MobProperty.Earth)
				{
					if(sortFMode == UIHeroBook.SortFirstMode.All)
					{
						_bookheros.Add(info);
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating1)
					{
						if(info.Rating == 1)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating2)
					{
						if(info.Rating == 2)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating3)
					{
						if(info.Rating == 3)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating4)
					{
						if(info.Rating == 4)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating5)
					{
						if(info.Rating == 5)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating6)
					{
						if(info.Rating == 6)
						{
							_bookheros.Add(info);
						}
					}						
				}		
			}
		}
		else if(sortSMode == UIHeroBook.SortSecondMode.Water )
		{
			foreach (MobData.MobInfo info in MobData.I.MobInfos.Values)
			{
				if(info.Index > 10000)
					break;

				if(info.eProperty == EUtil.MobProperty.Water)
				{
					if(sortFMode == UIHeroBook.SortFirstMode.All)
					{
						_bookheros.Add(info);
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating1)
					{
						if(info.Rating == 1)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating2)
					{
						if(info.Rating == 2)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating3)
					{
						if(info.Rating == 3)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating4)
					{
						if(info.Rating == 4)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating5)
					{
						if(info.Rating == 5)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating6)
					{
						if(info.Rating == 6)
						{
							_bookheros.Add(info);
						}
					}						
				}		
			}
		}
		else if(sortSMode == UIHeroBook.SortSecondMode.Wind )
		{
			foreach (MobData.MobInfo info in MobData.I.MobInfos.Values)
			{
				if(info.Index > 10000)
					break;

				if(info.eProperty == EUtil.MobProperty.Wind)
				{
					if(sortFMode == UIHeroBook.SortFirstMode.All)
					{
						_bookheros.Add(info);
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating1)
					{
						if(info.Rating == 1)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating2)
					{
						if(info.Rating == 2)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating3)
					{
						if(info.Rating == 3)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating4)
					{
						if(info.Rating == 4)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating5)
					{
						if(info.Rating == 5)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating6)
					{
						if(info.Rating == 6)
						{
							_bookheros.Add(info);
						}
					}						
				}		
			}
		}
		else if(sortSMode == UIHeroBook.SortSecondMode.None )
		{
			foreach (MobData.MobInfo info in MobData.I.MobInfos.Values)
			{
				if(info.Index > 10000)
					break;

				if(info.eProperty == EUtil.MobProperty.None)
				{
					if(sortFMode == UIHeroBook.SortFirstMode.All)
					{
						_bookheros.Add(info);
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating1)
					{
						if(info.Rating == 1)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating2)
					{
						if(info.Rating == 2)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating3)
					{
						if(info.Rating == 3)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating4)
					{
						if(info.Rating == 4)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating5)
					{
						if(info.Rating == 5)
						{
							_bookheros.Add(info);
						}
					}
					else if(sortFMode == UIHeroBook.SortFirstMode.Rating6)
					{
						if(info.Rating == 6)
						{
							_bookheros.Add(info);
						}
					}						
				}		
			}
		}

		// sort
		if (_bookheros.Count > 0) {
			// With every element shown, heroes are grouped by Rating while keeping the MobData
			// order inside each rating, because OrderBy is stable; a single element is ordered by
			// Index.
			if( sortSMode == UIHeroBook.SortSecondMode.All )
			{
				_bookheros = _bookheros.OrderBy (go => go.Rating ).ToList ();
			}
			else
			{
				_bookheros = _bookheros.OrderBy (go => go.Index ).ToList ();
			}
		}
	}

	/// <summary>
	/// Rebuilds the hero grid: filters the list, clears the scroll view and gives it one row per
	/// nine heroes. Each row prefab has children Slot0 to Slot8 with the card as the first child of
	/// each slot.
	/// </summary>
	void DicLoadCard()
	{
		SetSort ();

		int iSelectedMobAccountID = -1 ;
		if( CFunc.GetUICM().SelectInfo != null )
			iSelectedMobAccountID = CFunc.GetUICM().SelectInfo.MobAccountID;

		if( SelectedMobIndexList.ContainsKey(iSelectedMobAccountID) == false )
		{
			SelectedMobIndexList.Add(iSelectedMobAccountID, true) ;
		}
		
		UIScrollView2 scrollView = DicPanel.GetComponent<UIScrollView2>();
		scrollView.RemoveAll() ;
		
		GameObject	slotChild = Resources.Load ("UI/UIHeroBookItem") as GameObject ;
		// Integer division plus one, so 20 heroes give 3 rows with slots 20 to 26 blank, and 18
		// heroes also give 3 rows, the last one blank.
		int count = (_bookheros.Count / 9) + 1;

		// The callback fills a row when the scroll view asks for it and reads _bookheros at that
		// time, not when Init is called.
		scrollView.Init( count , (item,  index) => {

			// 9 개씩 묶어 

			for(int i = 0; i < 9; ++i)
			{
				// Position in _bookheros for this slot; row 2, slot 4 reads entry 22.
				int ObjIdx = (index * 9) + i;
			
				Transform slot = item.Target.transform.FindChild(string.Format("Slot{0}", i ));
				Transform cardItem	= slot.GetChild(0);
				if( ObjIdx < _bookheros.Count)
				{				
					MobData.MobInfo mobInfo = _bookheros[ObjIdx] ;
					cardItem.GetComponent<UIButton>().isEnabled = true;
					
					EventDelegate ev = new EventDelegate();
					ev.Set(this, "OnCardClick");
					// Rows are reused, so old click handlers are removed before OnCardClick is
					// attached again.
					cardItem.GetComponent<UIButton>().onClick.Clear();
					cardItem.GetComponent<UIButton>().onClick.Add(ev); 
					
					Transform main = cardItem.transform.FindChild("main");
					main.gameObject.SetActive(true);
					
					Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobInfo.Icon), typeof(Texture)) as Texture ;
					main.FindChild("Image").GetComponent<UITexture>().mainTexture = texture ;
					main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.eProperty);
					
					main.FindChild("m").gameObject.SetActive(false);

					// Only ratings 5 and 6 can show the "m" label, and only when the player holds
					// at least the piece count the training data requires for that hero.
					if( mobInfo.Rating > 4 )
					{
						TrainingProductionData.TrainingProductionInfo? defaultInfo = TrainingProductionData.I.GetTrainingProductionInfo( mobInfo.Index ) ;
						if( defaultInfo.HasValue )
						{
							int haveCnt = SingletonMono<Managers>.I.UserInfo.GetBookHeroPieceCnt( mobInfo.Index );
							if( haveCnt >= defaultInfo.Value.RequirValues )
							{
								main.FindChild("m").gameObject.SetActive(true);
								main.FindChild("m").GetComponent<UILabel>().text = LangData.Get("Text_482"); //"승급가능";
							}
						}
					}

					// The blind cover is shown for heroes the player has not got.
					if( SingletonMono<Managers>.I.UserInfo.IsGetHeroBookValue( mobInfo.Index, EUtil.HeroBookCheckType.Index ) )
					{
						main.FindChild("blind").gameObject.SetActive(false) ;	
					}
					else
					{
						main.FindChild("blind").gameObject.SetActive(true) ;	
					}
					
					if( SingletonMono<Managers>.I.UserInfo.IsGetHeroBookValue(mobInfo.Index, EUtil.HeroBookCheckType.Reward ) )
					{
						main.FindChild("maxLevel").gameObject.SetActive(true);	
					}
					else
					{
						main.FindChild("maxLevel").gameObject.SetActive(false);	
					}

					// new
					if( SingletonMono<Managers>.I.UserInfo.IsGetHeroBookValue(mobInfo.Index, EUtil.HeroBookCheckType.New ) )
					{
						main.FindChild("new").gameObject.SetActive(true);	
					}
					else
					{
						main.FindChild("new").gameObject.SetActive(false);	
					}

					// 최대 성장
					if( SingletonMono<Managers>.I.UserInfo.IsGetHeroBookValue(mobInfo.Index, EUtil.HeroBookCheckType.MaxLevel ) )
					{
						main.FindChild("maxLevel").gameObject.SetActive(true);	
					}
					else
					{
						main.FindChild("maxLevel").gameObject.SetActive(false);	
					}
					
					// Stars
					Transform stars = main.FindChild("Stars") ;
					// The Stars object has children named 0 to 6; the first Rating of them are
					// shown, so Rating 3 turns on 0, 1 and 2.
					for( int i1=0; i1<7; i1++ )
					{
						if( i1 < mobInfo.Rating )	stars.FindChild( i1.ToString() ).gameObject.SetActive(true) ;
						else 						stars.FindChild( i1.ToString() ).gameObject.SetActive(false) ;
					}											
					
					// The card's name carries the hero Index for OnCardClick, which parses it
					// back. It also replaces the card's prefab name, so hero tab cards fail the
					// UICardItem name test in Update.
					cardItem.name  = mobInfo.Index.ToString();
				}
				else
				{
					// Blank slots get a placeholder name and a disabled button so they cannot
					// reach OnCardClick.
					cardItem.name  = (-9999).ToString();
					cardItem.GetComponent<UIButton>().isEnabled = false;
					cardItem.transform.FindChild("main").gameObject.SetActive(false);
				}
			}
		}, slotChild);
		
		scrollView.ResetPosition();
		DicPanel.Refresh();
	}

	/// <summary>
	/// Builds one row per team set from PartyData, each showing its name, up to four passive
	/// bonuses and four members. Each set needs at least four passiveIndex and four partyMember
	/// entries.
	/// </summary>
	void TeamLoadCard()
	{
		UIScrollView2 scrollView = TeamPanel.GetComponent<UIScrollView2>();
		scrollView.RemoveAll() ;
		
		GameObject	slotChild = Resources.Load ("UI/UITeamEffectListItem") as GameObject ;
		int count = (PartyData.I.partyInfos.Count);
		// count 만큼 slot 을 뽑아 

		scrollView.Init( count , (item,  index) => {

			PartyData.PartyInfo partyInfo = PartyData.I.partyInfos[index];

			// Name 
			item.Target.transform.FindChild("Name").GetComponent<UILabel>().text = LangData.Get( partyInfo.name );
			// passive
			Transform Passives = item.Target.transform.FindChild("Passive");
			for(int i = 0; i < 4; ++i)
			{
				
				Transform Passive 	= Passives.FindChild(i.ToString());
				int nBuffIndex = partyInfo.passiveIndex[i];

				// A bonus index with no buff data hides that passive line instead of showing empty
				// text.
				BuffData.BuffInfo? defaultInfo = BuffData.I.GetBuffInfo( nBuffIndex );
				if( defaultInfo.HasValue ) 
				{
					Passive.gameObject.SetActive(true);
					UILabel label = Passive.transform.FindChild("Label").GetComponent<UILabel>();
					string strBuffDesc = defaultInfo.Value.Desc;
					label.text = LangData.GetBuff(strBuffDesc);
				}
				else
				{
					Passive.gameObject.SetActive(false);
				}
			}
			
			// itemset
			Transform co = item.Target.transform.FindChild("Index");
			Transform col = item.Target.transform.FindChild("Icon");

			// Sets of type Index show full hero cards, and other types show icons only; just one
			// of the two groups is visible.
			co.gameObject.SetActive(partyInfo.type == PartyData.PartyType.Index);
			col.gameObject.SetActive(partyInfo.type != PartyData.PartyType.Index);

			if(partyInfo.type == PartyData.PartyType.Index)
			{
				for(int i = 0; i < 4; ++i)
				{
					Transform cardItem = co.FindChild( string.Format("UICardItem{0}", i) );
					int partyMemberIndex = partyInfo.partyMember[i];
					// A member value of -1 marks an empty position and hides its card.
					if( partyMemberIndex != -1)
					{
						cardItem.gameObject.SetActive(true);
						cardItem.FindChild("main").FindChild("select").gameObject.SetActive(false);
						SetData(cardItem, partyMemberIndex);;
					}
					else
					{
						cardItem.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for(int i = 0; i < 4; ++i)
				{
					UISprite iconSprite = col.FindChild( string.Format("Icon{0}", i) ).GetComponent<UISprite>();
					int memberindex = partyInfo.partyMember[i];
					if( memberindex != -1)
					{
						// For icon sets the member value goes to CFunc.GetTeamEffectIconName along
						// with the set type, which returns the sprite name.
						iconSprite.spriteName = CFunc.GetTeamEffectIconName(partyInfo.type , memberindex);
						iconSprite.MakePixelPerfect();
					}
					else
					{
						iconSprite.gameObject.SetActive(false);
					}
				}
			}

		}, slotChild);
		
		scrollView.ResetPosition();
		TeamPanel.Refresh();
	}
	/// <summary>
	/// Fills a team card from MobData. Reading Value throws InvalidOperationException if MobIndex
	/// has no entry, so each Index-type member must exist in MobData. The index label written here
	/// is the one Update reads back on a tap.
	/// </summary>
	void SetData( Transform t, int MobIndex)
	{
		MobData.MobInfo mobInfo = (MobData.I.GetMobInfo( MobIndex)).Value;;
		
		t.FindChild("index").GetComponent<UILabel>().text = mobInfo.Index.ToString();
		Transform main = t.transform.FindChild("main");
		main.gameObject.SetActive(true);			
		Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobInfo.Icon), typeof(Texture)) as Texture ;
		main.FindChild("Image").GetComponent<UITexture>().mainTexture = texture ;
		main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.eProperty);
		
		// cost
		main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mobInfo.Cost.ToString();
		
		// Stars
		Transform stars = main.FindChild("Stars") ;
		for( int i1=0; i1<7; i1++ )
		{
			if( i1 < mobInfo.Rating )	stars.FindChild( i1.ToString() ).gameObject.SetActive(true) ;
			else 						stars.FindChild( i1.ToString() ).gameObject.SetActive(false) ;
		}						

		
		MobIndex.ToString();
	}

	public void OnCardClick()
	{
		// Any description popup that is open is closed before the hero info screen opens.
		UIDescPopup.SetActive( false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);

		// The card name is the hero Index set in DicLoadCard, and it is stored in CFunc.GetUICM()
		// before the command is sent.
		int nItemIndex = int.Parse(UIButton.current.name);
		CFunc.GetUICM().SelectHeroBookIndex	= nItemIndex;
		if( SingletonMono<Managers>.I.UserInfo.IsGetHeroBookValue( nItemIndex, EUtil.HeroBookCheckType.Index ) )
		{
			Debug.Log ("OnCardClick 1-!!!! => "+ nItemIndex);
			CFunc.GetUICM().SetUICommand( UIManager.UICommand.HeroBookInfo, EUtil.MainUIMode.TopMenu );

		}
		else
		{
			Debug.Log ("OnCardClick 2-!!!! => "+ nItemIndex);
			CFunc.GetUICM().SetUICommand( UIManager.UICommand.HeroBookInfo, EUtil.MainUIMode.TopMenu );

		}
	}

	public void OnTeamCardClick()
	{
		Debug.Log ("@@@@@");
	}
	/*
	 * Footer UI
	 */ 
	public void OnBtnModeClick()
	{
		if (UIButton.current.name.Equals ("DicBtn"))
		{
			ChangeMode (0);
		}
		else if(UIButton.current.name.Equals ("TeamBtn"))
		{
			ChangeMode (1);
		}
	}
	
	/*
	 * Category UI
	 * */  
	public void OnBtnClick()
	{			
		if(UIButton.current.name.Equals ("allB"))
		{
			if(sortSMode == UIHeroBook.SortSecondMode.All)
				return;

			sortSMode = UIHeroBook.SortSecondMode.All;
			CFunc.GetUICM().SelectProperty = SortSMode;

			SortSelectButton(sortSMode);
			DicLoadCard();
		}
		else if(UIButton.current.name.Equals ("waterB"))
		{
			if(sortSMode == UIHeroBook.SortSecondMode.Water)
				return;

			sortSMode = UIHeroBook.SortSecondMode.Water;
			CFunc.GetUICM().SelectProperty = SortSMode;

			SortSelectButton(sortSMode);
			DicLoadCard();
		}
		else if(UIButton.current.name.Equals ("fireB"))
		{		
			if(sortSMode == UIHeroBook.SortSecondMode.Fire)
				return;

			sortSMode = UIHeroBook.SortSecondMode.Fire;
			CFunc.GetUICM().SelectProperty = SortSMode;

			SortSelectButton(sortSMode);
			DicLoadCard();
		}
		else if(UIButton.current.name.Equals ("windB"))
		{			
			if(SortSMode == UIHeroBook.SortSecondMode.Wind)
				return;
			sortSMode = UIHeroBook.SortSecondMode.Wind;
			CFunc.GetUICM().SelectProperty = SortSMode;

			SortSelectButton(sortSMode);
			DicLoadCard();
		}
		else if(UIButton.current.name.Equals ("landB"))
		{
			if(sortSMode == UIHeroBook.SortSecondMode.Land)
				return;

			sortSMode = UIHeroBook.SortSecondMode.Land;
			CFunc.GetUICM().SelectProperty = SortSMode;

			SortSelectButton(sortSMode);
			DicLoadCard();
		}
		else if(UIButton.current.name.Equals ("noneB"))
		{
			if(sortSMode == UIHeroBook.SortSecondMode.None)
				return;

			sortSMode = UIHeroBook.SortSecondMode.None;
			CFunc.GetUICM().SelectProperty = SortSMode;

			SortSelectButton(sortSMode);
			DicLoadCard();
		}
	}

	/// <summary>
	/// Closes the rating drop-down and always reports the back action as handled.
	/// </summary>
	public bool	Back()
	{
		PopupList.Close() ;
		return	true ;
	}

	/// <summary>
	/// Only frames with exactly one touch are handled, so the loop runs once.
	/// </summary>
	void Update()
	{
		int TouchCount =Input.touchCount;
		if( TouchCount == 1)
		{
			for( int i=0; i<TouchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				
				switch( touch.phase)
				{
				// A touch starting on a UI item tagged listItemChild with a name containing
				// UICardItem marks a possible tap; team cards keep such names, while hero grid
				// cards were renamed.
				case TouchPhase.Began:
					{
						_touchPosition.Set(touch.position.x, touch.position.y, 0.0f);
						RaycastHit hitInfo ;
						if ( CFunc.IsUITouch( _touchPosition ) &&
						    CFunc.GetUIPickObject( _touchPosition , out hitInfo ) &&
						    hitInfo.collider.tag.Equals("listItemChild")&&
						    hitInfo.collider.gameObject.name.Contains("UICardItem") )
						{
							// The start point is taken from Input.mousePosition while the end
							// point comes from the touch; both are screen pixels.
							vPickPos = Input.mousePosition ;
							PickObj	 = hitInfo.collider.gameObject;
							bCheckClick = true ;
						}
					}
					break;
					
				case TouchPhase.Stationary:
					break;
					
				case TouchPhase.Ended:
					{
						_touchPosition.Set(touch.position.x, touch.position.y, 0.0f);
						if( CFunc.IsUITouch( _touchPosition ) )
						{
							// A finger moving more than 10 pixels counts as a drag, so the tap is
							// cancelled; this break leaves the switch.
							if( Vector3.Distance( vPickPos , _touchPosition ) > 10.0f )
							{
								bCheckClick = false ;
								break ;
							}
							
							if( bCheckClick && PickObj != null )
							{
								UIDescPopup.SetActive( false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
								// The popup is opened only if it is not already showing, using the
								// hero Index parsed from the card's index label that SetData
								// wrote.
								if( !UIPopupInfo.GetActive() )
								{
									string Index	= PickObj.transform.FindChild("index").GetComponent<UILabel>().text;
									int item = int.Parse(Index);
									UIPopupInfo.SetDefaultActive(true, item);
								}
								
								bCheckClick = false ;
								PickObj = null ;
							}
							
						}
					}
					break;
				}
			}
		}
	}
}
