/*
 * Shows a popup with two tabs: a list of event notices with a detail pane, and a four-week daily
 * reward calendar. Static SetActive creates the popup from a prefab through Inst and stores the
 * requested tab. Start then builds the notice list, shows the first notice, fills the calendar and
 * applies the tab. The live instance is held in s_inst from OnEnable to OnDisable. List items are
 * named with their notice index, and clicks, highlighting and the detail pane all work through
 * that name. Closing destroys the popup and clears the user's just-received daily gift flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StansAssets.Animation;
using StansAssets;
using System.Linq;

/// <summary>
/// 이벤트 팝업.
/// </summary>
public class UIEventPopup : MonoBehaviour
{
	public enum NoticeEventType { Main, Daily }
	/// <summary>
	/// Which tab is shown. SetActive assigns it before Start runs, and SetMode reads it.
	/// </summary>
	private NoticeEventType eEventMode;

	public UIButton NoticeTab;
	public UIButton DailyTab;

	public Transform tNotice;
	public Transform tDaily;
	public UIPanel pPanel;
	private UIScrollView pView;

	private UIGrid _listGrid;

	private GameObject EventCheckAni;
	public UIScrollBar scrollbar;

	private static UIEventPopup s_inst;
	/// <summary>
	/// Creates the popup from the UI/UIEventPopup prefab when none exists. The value returned is
	/// s_inst, which the new instance's OnEnable assigns during Instantiate; the local variable is
	/// not returned.
	/// </summary>
	static UIEventPopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject instance = (GameObject)Instantiate(Resources.Load("UI/UIEventPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				instance.name = "UIEventPopup";
				instance.UIChildAttach();
				instance.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				instance.gameObject.transform.localScale = Vector3.one;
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
	
	/// <summary>
	/// Destroys every item under the notice grid. Destroy is deferred, so these children stay in
	/// the hierarchy until the end of the frame.
	/// </summary>
	void AllDelete()
	{
		if(this._listGrid)
		{
			foreach (Transform t in _listGrid.transform)
			{
				Destroy(t.gameObject);
			}
		}
	}

	void Delete()
	{
		Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		// The grid and scroll view are looked up here, so AllDelete, InitEventNotice and SelectBg
		// only work once Start has run.
		this._listGrid = this.pPanel.GetComponentInChildren<UIGrid>();
		pView = (UIScrollView)pPanel.GetComponent<UIScrollView>();

		// InitData must run before InitString. Its coroutine creates the list items synchronously
		// up to its first yield, so the SelectBg call that follows finds them.
		InitData();
		InitString();
	}

	void InitString()
	{
		// Plays the popup sound each time the popup starts, then fills the static labels from
		// LangData.
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		Transform tmpTrans = this.transform.FindChild("DailyEventTitle");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_942");

		tmpTrans = NoticeTab.transform.FindChild("Label");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_178");

		tmpTrans = DailyTab.transform.FindChild("Label");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_942");

		tmpTrans = transform.FindChild("CloseBtn").FindChild("Label");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_48");


		tmpTrans = tDaily.FindChild("Label1");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_938");
		tmpTrans = tDaily.FindChild("Label2");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_939");
		tmpTrans = tDaily.FindChild("Label3");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_940");
		tmpTrans = tDaily.FindChild("Label4");
		tmpTrans.GetComponent<UILabel>().text = LangData.Get("Text_941");

		int currentWeek = SingletonMono<Managers>.I.UserInfo.DailyEventDay / 7;
		int currentDay = SingletonMono<Managers>.I.UserInfo.DailyEventDay % 7;

		// Fills the 4 x 7 calendar. reward_index = week * 7 + day runs from 0 to 27, and each cell
		// is found by name as WeekN/RewardM. For example, week 1, day 2 gives index 9.
		for(int week = 0; week < 4; ++week)
		{
			Transform weekTrans = tDaily.FindChild(string.Format("Week{0}", week));

			tmpTrans = weekTrans.FindChild("Label");
			tmpTrans.GetComponent<UILabel>().text = string.Format(LangData.Get("Text_946"), week + 1);

			for(int day = 0; day < 7; ++day)
			{
				int reward_index = week * 7 + day;

				UserManager.RewardItem rewardItem = DailyEventRewardData.I.GetRewardItem(reward_index);

				// The reward icon is loaded by the numeric value of the reward type.
				string rewardIconPath = string.Format("Image/RewardIcon/{0}", (int)rewardItem.rType);
				Texture texture = Resources.Load(rewardIconPath, typeof(Texture)) as Texture;

				Transform rewardTrans = weekTrans.FindChild(string.Format("Reward{0}", day));

				UIInfoListener rewardInfoListener = rewardTrans.GetComponent<UIInfoListener>();
				if(rewardInfoListener == null)
				{
					rewardInfoListener = rewardTrans.gameObject.AddComponent<UIInfoListener>();
				}

				// The listener's name holds the tooltip text, the reward name and amount. The
				// first and last column set its position to Left and Right; the middle columns
				// keep their existing pos.
				rewardInfoListener.name = string.Format("{0} x {1}", CFunc.GetRewardText(rewardItem.rType), rewardItem.Value);
				if(day == 0)
				{
					rewardInfoListener.pos = UIInfoListener.Pos.Left;
				}
				else if(day == 6)
				{
					rewardInfoListener.pos = UIInfoListener.Pos.Right;
				}

				UITexture rewardTexture = rewardTrans.FindChild("Texture").GetComponent<UITexture>();
				rewardTexture.mainTexture = texture;
				rewardTexture.MakePixelPerfect();

				// MakePixelPerfect sizes the texture to its source image. Icons wider or taller
				// than 55 are then scaled to 90 percent.
				if(rewardTexture.width > 55 || rewardTexture.height > 55)
				{
					rewardTexture.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				}

				// Take DailyEventDay = 9 with a gift just received: cells 0 to 8 show the check at
				// once, cell 9 starts hidden and gets the animated check, and later cells stay
				// hidden. Without a fresh gift, cells 0 to 9 all show the check directly.
				if(SingletonMono<Managers>.I.UserInfo.RecvDailyEventGift == true)
				{
					if(reward_index < SingletonMono<Managers>.I.UserInfo.DailyEventDay)
					{
						rewardTrans.FindChild("Check").gameObject.SetActive(true);
						rewardTrans.FindChild("Check").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_532");
					}
					else if(reward_index == SingletonMono<Managers>.I.UserInfo.DailyEventDay)
					{
						rewardTrans.FindChild("Check").gameObject.SetActive(false);
						rewardTrans.FindChild("Check").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_532");

						StartCoroutine(StartRecvDailyEventEffect(rewardTrans));
					}
					else
					{
						rewardTrans.FindChild("Check").gameObject.SetActive(false);
					}
				}
				else
				{
					rewardTrans.FindChild("Check").gameObject.SetActive(reward_index <= SingletonMono<Managers>.I.UserInfo.DailyEventDay);
					rewardTrans.FindChild("Check").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_532");
				}

				// Gold and Ohoo show the bare amount. Every other type is prefixed with x.
				switch(rewardItem.rType)
				{
				case EUtil.RewardType.Gold:
				case EUtil.RewardType.Ohoo:
					rewardTrans.FindChild("Value").GetComponent<UILabel>().text = rewardItem.Value.ToString();
					break;
				default:
					rewardTrans.FindChild("Value").GetComponent<UILabel>().text = string.Format("x{0}", rewardItem.Value);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Waits 0.3 seconds, then plays the check animation over the given cell. When the Effect2
	/// alpha tween finishes, it calls EndRecvDailyEventEffect on this object by name, so that
	/// method name must not change.
	/// </summary>
	IEnumerator StartRecvDailyEventEffect(Transform parent)
	{
		yield return new WaitForSeconds(0.3f);

		EventCheckAni = (Instantiate(Resources.Load("UI/EventCheckAni")) as GameObject);
		EventCheckAni.transform.parent = parent;
		EventCheckAni.transform.localPosition = Vector3.zero;
		EventCheckAni.transform.localScale = Vector3.one;

		TweenAlpha twAlpha = EventCheckAni.transform.FindChild("Effect2").GetComponent<TweenAlpha>();
		twAlpha.eventReceiver = gameObject;
		twAlpha.callWhenFinished = "EndRecvDailyEventEffect";
	}

	/// <summary>
	/// Recomputes the current cell from DailyEventDay (9 gives Week1/Reward2), makes its check
	/// visible and destroys the animation object held in EventCheckAni.
	/// </summary>
	void EndRecvDailyEventEffect()
	{
		int currentWeek = SingletonMono<Managers>.I.UserInfo.DailyEventDay / 7;
		int currentDay = SingletonMono<Managers>.I.UserInfo.DailyEventDay % 7;

		Transform weekTrans = tDaily.FindChild(string.Format("Week{0}", currentWeek));
		Transform rewardTrans = weekTrans.FindChild(string.Format("Reward{0}", currentDay));
		rewardTrans.FindChild("Check").gameObject.SetActive(true);

		Destroy(EventCheckAni);
	}

	void InitData()
	{
		StartCoroutine(InitEventNotice());

		// With no notices, the detail pane is left unfilled, but SetMode still runs so the
		// starting tab is applied.
		if(EventNoticeData.I.EventNoticeInfos.Count > 0)
		{
			int i_firstIndex = EventNoticeData.I.GetFirstIndex();
			SetEvent(i_firstIndex);
			SelectBg(i_firstIndex);
		}

		SetMode();
	}

	/// <summary>
	/// Fills the detail pane for the notice with the given index: its title, a countdown line and
	/// the content text.
	/// </summary>
	void SetEvent(int index)
	{
		tNotice.FindChild("Texts").GetComponent<UITextList>().Clear();

		EventNoticeData.EventNoticeInfo eventInfo = EventNoticeData.I.GetData(index).Value;

		tNotice.FindChild("title").GetComponent<UILabel>().text = LangData.Get(eventInfo.Title);

		// A notice that has not started shows the time until its start. A started notice shows the
		// time until its end, unless EndDate is the string -1 or the end has passed; then the date
		// label is cleared. A span of 2 days 5 hours renders as 2, the Text_808 string, a space,
		// 5, then the Text_809 string. Under one day, hours and minutes go into the Text_962
		// format.
		System.DateTime dtStartTime = System.Convert.ToDateTime(eventInfo.StartDate);
		int result = System.DateTime.Compare(dtStartTime, SingletonMono<Managers>.I.TimeEvent.Now);
		if (result > 0)
		{
			System.TimeSpan span = dtStartTime - SingletonMono<Managers>.I.TimeEvent.Now;
			int spanDay = span.Days;
			int spanHour = span.Hours;
			int spanMin = span.Minutes;

			string time = string.Empty;
			if (spanDay > 0)
			{
				time = spanDay + LangData.Get("Text_808") + " " + spanHour + LangData.Get("Text_809");
			}
			else
			{
				time = string.Format(LangData.Get("Text_962"), spanHour, spanMin);
			}
			
			tNotice.FindChild("date").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_1305"), time);
		}
		else if (!eventInfo.EndDate.Equals("-1"))
		{
			System.DateTime dtEndTime = System.Convert.ToDateTime(eventInfo.EndDate);
			result = System.DateTime.Compare(dtEndTime, SingletonMono<Managers>.I.TimeEvent.Now);
			if (result > 0)
			{
				System.TimeSpan span = dtEndTime - SingletonMono<Managers>.I.TimeEvent.Now;
				int spanDay = span.Days;
				int spanHour = span.Hours;
				int spanMin = span.Minutes;

				string time = string.Empty;
				if (spanDay > 0)
				{
					time = spanDay + LangData.Get("Text_808") + " " + spanHour + LangData.Get("Text_809");
				}
				else
				{
					time = string.Format(LangData.Get("Text_962"), spanHour, spanMin);
				}
				
				tNotice.FindChild("date").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_1306"), time);
			}
			else
			{
				tNotice.FindChild("date").GetComponent<UILabel>().text = string.Empty;
			}
		}
		else
		{
			tNotice.FindChild("date").GetComponent<UILabel>().text = string.Empty;
		}

		// The old lines are cleared at the top of the method. The content is split on newline
		// characters, and each line is added to the text list as its own entry.
		string[] content = LangData.Get(eventInfo.Contents).Split("\n".ToCharArray());
		for(int i_Index = 0, i_Max = content.Length; i_Index < i_Max; ++i_Index)
		{
			tNotice.FindChild("Texts").GetComponent<UITextList>().Add(content[i_Index]);
		}

		// Returns the scrollbar to its start for each notice shown.
		scrollbar.value = 0;
	}

	/// <summary>
	/// Rebuilds the notice list. It removes the old items, then creates one item per enabled
	/// notice, named with its Index so that clicks and SelectBg can map back to the data.
	/// </summary>
	IEnumerator InitEventNotice()
	{
		AllDelete();
		if (EventNoticeData.I.EventNoticeInfos.Count < 0)
		{
			yield break;
		}
		for (int i = 0; i < EventNoticeData.I.EventNoticeInfos.Count; ++i)
		{
			EventNoticeData.EventNoticeInfo eInfo = EventNoticeData.I.EventNoticeInfos[i];
			// Notices with Enable of zero or less get no list item.
			if (eInfo.Enable <= 0)
				continue;

			GameObject _itemInfo = (Instantiate(Resources.Load("UI/UIEventPopupItem")) as GameObject);
			_itemInfo.name = eInfo.Index.ToString();
			_itemInfo.transform.parent = this._listGrid.transform;
			_itemInfo.transform.localScale = Vector3.one;
			_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
			_itemInfo.transform.FindChild("title").GetComponent<UILabel>().text = LangData.Get(eInfo.Title);

			System.DateTime dtStartTime = System.Convert.ToDateTime(eInfo.StartDate);
			int result = System.DateTime.Compare(dtStartTime, SingletonMono<Managers>.I.TimeEvent.Now);
			// Items follow the same start/end split as SetEvent. Upcoming notices more than a day
			// away get the event_list_00 background and a Text_943 tag. Running ones get
			// event_list_01, with Text_944 while NewDate is still ahead and Text_947 after it.
			if (result > 0)
			{
				System.TimeSpan span = dtStartTime - SingletonMono<Managers>.I.TimeEvent.Now;
				int spanDay = span.Days;
				int spanHour = span.Hours;
				int spanMin = span.Minutes;

				string time = string.Empty;
				if (spanDay > 0)
				{
					_itemInfo.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "event_list_00";
					time = spanDay + LangData.Get("Text_808") + " " + spanHour + LangData.Get("Text_809");
					_itemInfo.transform.FindChild("Label1").GetComponent<UILabel>().color = new Color(1f, 0.7254902f, 0f);
					_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_943");
					_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().color = new Color(1f, 0.3529412f, 0f);
				}
				else
				{
					time = string.Format(LangData.Get("Text_962"), spanHour, spanMin);
				}
				
				_itemInfo.transform.FindChild("Label1").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_1305"), time);
			}
			else if (!eInfo.EndDate.Equals("-1"))
			{
				_itemInfo.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "event_list_01";
				System.DateTime dtEndTime = System.Convert.ToDateTime(eInfo.EndDate);
				result = System.DateTime.Compare(dtEndTime, SingletonMono<Managers>.I.TimeEvent.Now);
				if (result > 0)
				{
					System.TimeSpan span = dtEndTime - SingletonMono<Managers>.I.TimeEvent.Now;
					int spanDay = span.Days;
					int spanHour = span.Hours;
					int spanMin = span.Minutes;

					string time = string.Empty;
					if (spanDay > 0)
					{
						time = spanDay + LangData.Get("Text_808") + " " + spanHour + LangData.Get("Text_809");
					}
					else
					{
						time = string.Format(LangData.Get("Text_962"), spanHour, spanMin);
					}
					
					_itemInfo.transform.FindChild("Label1").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_1306"), time);
					_itemInfo.transform.FindChild("Label1").GetComponent<UILabel>().color = new Color(0f, 0.54509807f, 1f);

					System.DateTime dtNew = System.Convert.ToDateTime(eInfo.NewDate);
					int resultNew = System.DateTime.Compare(dtNew, SingletonMono<Managers>.I.TimeEvent.Now);
					if (resultNew > 0)
					{
						_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_944");
						_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().color = Color.green;
					}
					else
					{
						_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_947");
						_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().color = Color.white;
					}
				}
				else
				{
					_itemInfo.transform.FindChild("Label1").GetComponent<UILabel>().text = string.Empty;
					_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().text = string.Empty;
				}
			}
			else
			{
				_itemInfo.transform.FindChild("Label1").GetComponent<UILabel>().text = string.Empty;
				_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_947");
				_itemInfo.transform.FindChild("Label2").GetComponent<UILabel>().color = Color.white;
			}
			
			// Each item calls OnEventBtnClick by method name. The handler finds the clicked item
			// through UIButton.current.
			EventDelegate buttonEvent = new EventDelegate();
			buttonEvent.Set(this, "OnEventBtnClick");
			_itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);
		}

		// Layout waits for the end of the frame so the items destroyed by AllDelete are gone
		// before the grid repositions and the scroll view resets.
		yield return new WaitForEndOfFrame();

		this._listGrid.Reposition();
		pView.ResetPosition();
		pPanel.Refresh();

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Disables the button of the tab being shown and enables the other one, then shows the
	/// matching content root.
	/// </summary>
	void SetMode()
	{
		if(eEventMode == NoticeEventType.Main)
		{
			NoticeTab.isEnabled = false;
			DailyTab.isEnabled = true;

			tNotice.gameObject.SetActive(true);
			tDaily.gameObject.SetActive(false);
		}
		else if(eEventMode == NoticeEventType.Daily)
		{
			NoticeTab.isEnabled = true;
			DailyTab.isEnabled = false;

			tNotice.gameObject.SetActive(false);
			tDaily.gameObject.SetActive(true);

			// Switching to the daily tab also re-fills the first notice and its highlight in the
			// hidden notice pane.
			int i_firstIndex = EventNoticeData.I.GetFirstIndex();
			SetEvent(i_firstIndex);
			SelectBg(i_firstIndex);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void OnEventBtnClick()
	{
		// The clicked item's name is its notice index. Clicking the item that is already selected
		// does nothing.
		int index = int.Parse(UIButton.current.gameObject.name);
		if (this.SelectIndex != index)
		{
			this.SetEvent(index);
			this.SelectBg(index);
			this.SelectIndex = index;
		}
		
	}

	/// <summary>
	/// Starts at -1 so the first click always applies. The initial selection made in InitData does
	/// not set it.
	/// </summary>
	int SelectIndex = -1;
	
	/// <summary>
	/// Highlights the item named iIndex with event_list_02. Every other item goes back to
	/// event_list_00 if its notice has not started, or event_list_01 otherwise. Each item name must
	/// parse as an int that GetData can resolve.
	/// </summary>
	void SelectBg(int iIndex)
	{
		if (this._listGrid)
		{
			foreach (Transform t in _listGrid.transform)
			{
				if (t.gameObject.name.Equals(iIndex.ToString()))
				{
					t.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "event_list_02";
				}
				else
				{
					int i = int.Parse(t.gameObject.name);
					EventNoticeData.EventNoticeInfo eInfo = EventNoticeData.I.GetData(i).Value;
					System.DateTime dtStartTime = System.Convert.ToDateTime(eInfo.StartDate);
					int result = System.DateTime.Compare(dtStartTime, SingletonMono<Managers>.I.TimeEvent.Now);
					if (result > 0)
					{
						t.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "event_list_00";
					}
					else
					{
						t.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "event_list_01";
					}
				}
			}
		}
	}
	
	
	public void OnBtnClick()
	{
		// Dispatches on the clicked button's GameObject name, so the close and tab buttons must
		// keep these names.
		if(UIButton.current.gameObject.name.Equals("CloseBtn"))
		{
			this.OnEscapeKey();
		}
		else if(UIButton.current.gameObject.name.Equals("NoticeTab"))
		{
			eEventMode = NoticeEventType.Main;
			SetMode();
		}
		else if(UIButton.current.gameObject.name.Equals("DailyTab"))
		{
			eEventMode = NoticeEventType.Daily;
			SetMode();
		}
	}
	
	/// <summary>
	/// Destroys the popup and clears RecvDailyEventGift, so the next open takes the plain check
	/// path instead of the receive animation.
	/// </summary>
	public void OnEscapeKey()
	{
		this.Delete();
		SingletonMono<Managers>.I.UserInfo.RecvDailyEventGift = false;
	}

	/// <summary>
	/// Opening reuses the live instance or creates one, then sets the tab. For a new instance,
	/// Start runs later and applies this mode. On an instance that has already started, the new
	/// mode only shows at the next SetMode call.
	/// </summary>
	public static void SetActive(bool bActive, NoticeEventType eMode)
	{
		UIEventPopup inst = null;
		if (bActive)
		{
			inst = UIEventPopup.Inst;
			inst.gameObject.SetActive(true);
			inst.eEventMode = eMode;
		}
		else
		{
			// Closing deactivates the object first, which runs OnDisable and clears s_inst at
			// once, then destroys it. With no instance, it does nothing.
			inst = s_inst;
			if(inst)
			{
				if (inst.gameObject.activeSelf == true)
				{
					inst.gameObject.SetActive(false);
				}

				Destroy(inst.gameObject);
			}
		}
	}

	//Active 여부
	public static bool GetActive()
	{
		// Returns false when no instance exists; otherwise returns the object's own active flag.
		if(s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}

	//인스턴스 반환
	public static UIEventPopup GetInst()
	{
		return s_inst;
	}
}
