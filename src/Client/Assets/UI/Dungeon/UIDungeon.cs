/*
 * Builds and drives a scrolling dungeon chapter list in an NGUI panel, kept as a single scene
 * instance through a static reference that OnEnable sets and OnDisable clears. Start wires up the
 * grid and scroll view, then runs SetChapter, which clears the grid and creates one row per
 * chapter, showing it as unlocked or locked and filling in star progress and the reward. A final
 * row offers the next episode. Each row is named after its chapter index, and the click handlers
 * read that name to know which chapter to open or claim. CompleteRewardChapter finds a row by the
 * same name to show a claimed reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDungeon : MonoBehaviour
{
	/// <summary>
	/// Set only by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
	/// enabled.
	/// </summary>
	static UIDungeon s_inst = null;
	private int SelectNum = -1;
	public Transform tTop;

	Vector3 vTwo = new Vector3( 25.0f, -9.2f , 0.0f );
	Vector3 vOne = new Vector3( 13.0f, -9.2f , 0.0f );
	
	/// <summary>
	/// Loads and attaches the prefab when no instance is live, but returns s_inst, so it gives null
	/// if the new object's OnEnable has not run.
	/// </summary>
	static UIDungeon Inst
	{
		get
		{
			if( s_inst == null )
			{
				GameObject go = GameObject.Instantiate( Resources.Load("UI/UIDungeon" , typeof( GameObject)) , Vector3.zero , Quaternion.identity ) as GameObject;
				go.name = "UIDungeon";
				CFunc.UIChildAttach( go );
				
				go.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				go.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	/// <summary>
	/// Unlike Inst, this never creates the UI and returns null when none is open.
	/// </summary>
	public static UIDungeon GetInst(){ return s_inst; }
	
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{
		s_inst = null;
	}
	
	/// <summary>
	/// Destroy is deferred, so the old rows stay under the grid for the rest of this frame.
	/// </summary>
	void AllDelete()
	{
		if(_listGrid)
		{
			foreach(Transform child in  _listGrid.transform)
			{
				Destroy(child.gameObject);
			}
		}
	}
	
	/// <summary>
	/// _listGrid and pView must be assigned before SetChapter runs, because every row uses them;
	/// pPanel has to be set on the component.
	/// </summary>
	void Start () 
	{
		if(SingletonMono<Managers>.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.Exploration)==false)
		{
			UITutorialPopup.SetActive( true ,EUtil.TutorialIndex.Exploration, LangData.Get("Text_188") );
		}

		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();
		InitString();
		StartCoroutine(SetChapter());
	}

	public void ResetDungeon()
	{
		StartCoroutine(SetChapter());
	}
	
	void InitString()
	{
		Transform DetailTop = tTop.FindChild( "DetailTop" );
		DetailTop.FindChild("infoLabel").GetComponent< UILabel >().text = LangData.Get("Text_533");
		DetailTop.FindChild("Label0").GetComponent< UILabel >().text = LangData.Get("Text_534");
		DetailTop.FindChild("Label1").GetComponent< UILabel >().text = LangData.Get("Text_535");
	}
	
	/// <summary>
	/// Rebuilds the whole list, so ResetDungeon can call it again after state changes without
	/// leaving duplicate rows.
	/// </summary>
	IEnumerator SetChapter()
	{
		AllDelete();
		// The episode number is the clear count plus one, so a count of 0 shows episode 1.
		tTop.FindChild("Title").FindChild("Label").GetComponent< UILabel >().text = string.Format(LangData.Get("Text_543"), SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount+1);
		foreach(int key in DungeonData.I.ChapterInfos.Keys)
		{
			DungeonData.ChapterInfo cInfo = DungeonData.I.GetChapter(key).Value;
			
			// Chapters with an index of 1000 or more are left out of the list.
			if(cInfo.ChapterIndex >= 1000) continue;
			
			int isReward = SingletonMono<Managers>.I.UserInfo.GetRewardChapter(key);
			
			int iTotalStar = SingletonMono<Managers>.I.UserInfo.GetChapterStar(key);
			// Fill ratio for the star bar; for example, 6 of 9 stars gives 0.667 and the normal
			// bar, while 9 of 9 gives 1.0 and the full-bar sprite.
			float iStarValue = (float)iTotalStar /(float)cInfo.MaxStar;
		
			GameObject _itemInfo = Instantiate(Resources.Load("UI/UIDungeonItem")) as GameObject;
			
			// The row name holds the chapter index, which OnBtnClick, OnBtnRewardClick and
			// CompleteRewardChapter parse or match.
			_itemInfo.name = cInfo.ChapterIndex.ToString();
			
			_itemInfo.transform.parent = _listGrid.transform;
			_itemInfo.transform.localScale = Vector3.one;
			_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
			
			Texture t = Resources.Load("Image/Chapter/" + cInfo.Symbol, typeof( Texture )) as Texture;
			if(t)
			{
				_itemInfo.transform.FindChild("mark").GetComponent< UITexture >().mainTexture = t;
			}
			
			_itemInfo.transform.FindChild("mark").GetComponent< UITexture >().MakePixelPerfect();
			_itemInfo.transform.FindChild("title").GetComponent< UILabel >().text = LangData.Get(cInfo.ChapterName);
			_itemInfo.transform.FindChild("subject").GetComponent< UILabel >().text = LangData.Get(cInfo.ChapterDesc);
			_itemInfo.transform.FindChild("mark").GetComponent< UITexture >().color = Color.white;
			
			// The reward id moves with the clear count, so chapter reward 100 with 2 full clears
			// reads reward 102.
			RewardData.RewardInfo rInfo = RewardData.I.GetRewardInfo(cInfo.ChapterReward + SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount).Value;
			
			Transform tRewardItem = _itemInfo.transform.FindChild("RewardItem");
			Transform RewardItemCard = tRewardItem.FindChild("Card");
			Transform RewardItemTexture = tRewardItem.FindChild("Texture");
			Transform Question = tRewardItem.FindChild("Question");
			Transform Reward = _itemInfo.transform.FindChild("Reward");
			Transform Lock = _itemInfo.transform.FindChild("Lock");

			// A chapter is unlocked when the cleared index is at or past it.
			if((int)SingletonMono<Managers>.I.UserInfo.ClearChapterIndex >= (int)cInfo.ChapterIndex)
			{
				
				// 보상
				UIInfoListener infol = tRewardItem.GetComponent<UIInfoListener>();
				// Reuses a listener the prefab may already have and adds one only if it is
				// missing.
				if(infol == null)
					infol = tRewardItem.gameObject.AddComponent<UIInfoListener>();
			
				infol.name = string.Format( "{0} x {1}", CFunc.GetRewardText(rInfo.PrizeDatas[0].Type), rInfo.PrizeDatas[0].Value) ;
				infol.pos = UIInfoListener.Pos.Right;
				infol.enabled = true;

				
				_itemInfo.transform.FindChild("mark").GetComponent< UITexture >().color = Color.white;
				
				Question.gameObject.SetActive(false);
				Reward.gameObject.SetActive(true);
				Lock.gameObject.SetActive(false);

				EventDelegate buttonEvent = new EventDelegate();
				buttonEvent.Set(this, "OnBtnClick");
				_itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);

				int iCntStart = DungeonData.I.ChapterMaxStar(cInfo.ChapterIndex);

				UIButton rewardBtn = Reward.FindChild("rewardBtn").GetComponent< UIButton >();
				// A value of 1 means the reward was already claimed, so the button is disabled and
				// shows the claimed text.
				if(isReward == 1)
				{
					rewardBtn.disabledSprite = "reword_button00";
					rewardBtn.isEnabled = false;
					rewardBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_532");
				}
				else
				{
					// The reward can be claimed only when GetMaxCheck passes; otherwise the button
					// is disabled with a different sprite.
					if(!SingletonMono<Managers>.I.UserInfo.GetMaxCheck(cInfo.ChapterIndex))
					{
						rewardBtn.disabledSprite = "reword_button02";
						rewardBtn.isEnabled = false;
						rewardBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_192");
						
					}
					else
					{
						rewardBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_192");
						rewardBtn.GetComponent<UIButton>().isEnabled = true;
						EventDelegate buttonEvent2 = new EventDelegate();
						buttonEvent2.Set(this, "OnBtnRewardClick");
						rewardBtn.GetComponent< UIButton >().onClick.Add(buttonEvent2);
					}
				}
				if(iStarValue >= 1.0f)
				{
					Reward.FindChild("starBar").FindChild("Foreground").GetComponent<UISprite>().spriteName = "Chapter_bar02";
				}
				else
				{
					Reward.FindChild("starBar").FindChild("Foreground").GetComponent<UISprite>().spriteName = "Chapter_bar01";
				}
				Reward.FindChild("starBar").GetComponent<UISlider>().value = iStarValue;
				Reward.FindChild("starBar").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0} / {1}",iTotalStar, cInfo.MaxStar);

				switch(rInfo.PrizeDatas[0].Type)
				{
				case EUtil.RewardType.Card:
					RewardItemCard.gameObject.SetActive(true);
					RewardItemTexture.gameObject.SetActive(false);

					MobData.MobInfo? mob = MobData.I.GetMobInfo(rInfo.PrizeDatas[0].SubIndex);

					Transform main = RewardItemCard.FindChild("main");

					Texture t0 = null;
					t0 = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mob.Value.Icon) , typeof(Texture)) as Texture;
					
					main.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = t0;
					
					// 속성
					main.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mob.Value.eProperty);
					
					// 별
					Transform stars = main.FindChild("Stars");
					// Star children are named "0" to "6"; the first Rating of them are shown, so
					// rating 3 shows 0, 1 and 2.
					for(int istar = 0; istar < 7;++istar)
					{
						if(istar < mob.Value.Rating)
						{
							stars.FindChild(istar.ToString()).gameObject.SetActive(true);
						}
						else
						{
							stars.FindChild(istar.ToString()).gameObject.SetActive(false);
						}
					}
					break;
				case EUtil.RewardType.CardPiece:
					RewardItemCard.gameObject.SetActive(false);
					RewardItemTexture.gameObject.SetActive(true);
					// Piece sub-indexes start at 1000, so 1005 loads Image/Piece/Piece_5.
					int index = rInfo.PrizeDatas[0].SubIndex - 1000;
					Texture tPiece = Resources.Load(CFunc.SetString("Image/Piece/Piece_" + index.ToString()), typeof(Texture)) as Texture;
					RewardItemTexture.GetComponent<UITexture>().mainTexture = tPiece;
					break;
				default:
					RewardItemCard.gameObject.SetActive(false);
					RewardItemTexture.gameObject.SetActive(true);
					
					// Other reward types load an icon named by the enum's integer value.
					string path = string.Format("Image/RewardIcon/{0}", (int)rInfo.PrizeDatas[0].Type);
					
					Texture rewardIcon = Resources.Load(path, typeof(Texture)) as Texture;
					RewardItemTexture.GetComponent<UITexture>().mainTexture = rewardIcon;
					break;
				}
			}
			else
			{
				UIInfoListener infol = tRewardItem.GetComponent<UIInfoListener>();
				// Locked rows turn off any tooltip listener from the prefab, so a hidden reward
				// shows no info.
				if(infol)
					infol.enabled = false;

				// A dark gray tint marks the chapter symbol as locked.
				_itemInfo.transform.FindChild("mark").GetComponent< UITexture >().color = new Color(50.0f/255.0f, 50.0f/255.0f, 50.0f /255.0f);

				Question.gameObject.SetActive(true);
				RewardItemCard.gameObject.SetActive(false);
				RewardItemTexture.gameObject.SetActive(false);
				Reward.gameObject.SetActive(false);
				Lock.gameObject.SetActive(true);
				Lock.FindChild("locklabel").GetComponent<UILabel>().text = LangData.Get("dungeon_lock");
			}
			RewardItemTexture.GetComponent<UITexture>().MakePixelPerfect();
		}
			
		// The next-episode row appears only while the clear count is within the normal maximum.
		if(SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount <= EtcData.NormalDungeonMAXInstalment)
		{
			GameObject nextEpisode = Instantiate(Resources.Load("UI/UIDungeonNextEpisode")) as GameObject;
			
			nextEpisode.name = "UIDungeonNextEpisode";
			nextEpisode.transform.parent = _listGrid.transform;
			nextEpisode.transform.localScale = Vector3.one;
			
			int iStar = SingletonMono<Managers>.I.UserInfo.GetAllChapterStar();
			int iTotal = 0;
			
			// This total counts the max stars of every chapter, including those of index 1000 or
			// more that the list leaves out.
			foreach(int i in DungeonData.I.ChapterInfos.Keys)
			{
				DungeonData.ChapterInfo cInfo = DungeonData.I.GetChapter(i).Value;
				iTotal += cInfo.MaxStar;
			}
			
			nextEpisode.transform.FindChild("Count").GetComponent<UILabel>().text = string.Format("({0} / {1})", iStar, iTotal);
			
			UIButton nextEpisodeBtn = nextEpisode.transform.FindChild("NextEpisodeBtn").GetComponent< UIButton >();
			// The button offers the episode after the current one, so a count of 0 shows 2.
			nextEpisodeBtn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_554") , SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount + 2);
			
			UILabel title = nextEpisode.transform.FindChild("Title").GetComponent<UILabel>();
			UISprite back = nextEpisode.transform.FindChild("Back").GetComponent<UISprite>();
			UILabel desc = nextEpisode.transform.FindChild("Desc").GetComponent<UILabel>();
			
			title.text = LangData.Get("Text_540");
			
			if(SingletonMono<Managers>.I.UserInfo.IsAllDungeonClear == 1)
			{
				nextEpisodeBtn.isEnabled = true;
				// This shares OnBtnClick with the rows; the handler tells them apart by the button
				// name.
				EventDelegate buttonEvent = new EventDelegate(this, "OnBtnClick");
				nextEpisodeBtn.GetComponent< UIButton >().onClick.Add(buttonEvent);
				
				title.color = Color.yellow;
				back.spriteName = "chapter_over_listbar";
				desc.color = Color.red;
				desc.text = LangData.Get("Text_552");
			}
			else
			{
				nextEpisodeBtn.isEnabled = false;
				
				title.color = Color.white;
				back.spriteName = "chapter_over_listbar2";
				desc.color = Color.white;
				desc.text = LangData.Get("Text_542");
			}
		}

		// Waiting for the frame end lets the deferred Destroy calls finish, so Reposition lays out
		// only the new rows.
		yield return new WaitForEndOfFrame();
		_listGrid.Reposition();
		pView.ResetPosition();
		pPanel.Refresh();

		yield return new WaitForEndOfFrame();		
	}
	
	void Update () 
	{
	}

	public void OnBtnRewardClick()
	{
		// The reward button sits under Reward under the row, so the grandparent's name is the
		// chapter index.
		int key = int.Parse(
								UIButton.current.transform.parent.parent.gameObject.name);
		SingletonMono< Managers >.I.Web.SendRewardDungeonChapter(key);
	}
	
	/// <summary>
	/// Matches rows by name, so chapterIndex must be the chapter index as text; rows that don't
	/// match are left alone.
	/// </summary>
	public void CompleteRewardChapter( string chapterIndex )
	{
		if(_listGrid)
		{
			foreach(Transform child in  _listGrid.transform)
			{
				if(child.gameObject.name.Equals(chapterIndex))
				{
					Transform rewardBtn = child.FindChild("Reward").FindChild("rewardBtn");
					rewardBtn.GetComponent<UIButton>().isEnabled = false;
					rewardBtn.GetComponent<UIButton>().disabledSprite = "reword_button00";
					rewardBtn.FindChild("Background").GetComponent<UISprite>().spriteName = "reword_button00";
					rewardBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_532");
				}
			}
		}
	}

	public void OnBtnClick()
	{
		// The next-episode button opens a confirmation instead of a chapter.
		if( UIButton.current.name.Equals("NextEpisodeBtn") )
			OnReCountBtn();
		else
		{
			// int.Parse throws if a clicked object's name is not a number.
			SelectNum = int.Parse( UIButton.current.gameObject.name );
			CFunc.GetUICM().SelectChapter = SelectNum;
			CFunc.GetUICM().SetUICommand( UIManager.UICommand.DungeonDetail , EUtil.MainUIMode.TopMenu );	
		}
	}

	/// <summary>
	/// The clear-count request is sent only after the player confirms the popup.
	/// </summary>
	public void OnReCountBtn()
	{
		PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonCount, LangData.Get("Text_784"), LangData.Get("Text_785"),
		                         ((bool result) => {
			if(result)
			{
				SingletonMono< Managers >.I.Web.SendAddallDungeonClearCount();
			}
			return;
		}), string.Empty, string.Empty, string.Empty);
	}
	
	public static bool GetActive()
	{
		if( s_inst == null ) return false;
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// True only makes sure an instance exists and does not change its active state; false hides
	/// the instance and destroys it, which clears s_inst through OnDisable.
	/// </summary>
	public static void SetActive( bool bActive )
	{
		UIDungeon m = null;
		if( bActive )	m = Inst;
		else			m = s_inst;
		
		if(	m )
		{
			if( bActive == false )
			{
				if( m.gameObject.activeSelf ) m.gameObject.SetActive( false );				
				GameObject.Destroy( m.gameObject );
			}			
		}	
	}
	
	public UIPanel pPanel;
	private UIScrollView pView;
	private UIGrid _listGrid;
	static System.Action < bool > aud;
}
