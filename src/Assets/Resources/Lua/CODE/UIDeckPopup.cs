/*
 * Runs a single popup that shows the chosen master's portrait and the three teams of the current
 * battle deck, and lets the player switch to another deck. The static Inst property loads the
 * prefab on demand. OnEnable and OnDisable keep s_inst pointing at the live instance. Deck buttons
 * check that the target deck has a team, save the switch through the option object and redraw. The
 * OK button sends the current deck to the server.
 */
using UnityEngine;
using System;

public class UIDeckPopup : MonoBehaviour
{		   
	static UIDeckPopup s_inst;

	/// <summary>
	/// Loads and attaches the prefab when none is alive. It returns s_inst, which is only set when
	/// the new instance's OnEnable runs; if the prefab is saved inactive, the getter returns null.
	/// </summary>
	static UIDeckPopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				var obj = Instantiate(Resources.Load("UI/UIDeckPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				obj.name = "UIDeckPopup";
				CFunc.UIChildAttach(obj);
				
				obj.gameObject.transform.localPosition = new Vector3(0.0f, 00.0f, 0.0f);
				obj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	static System.Action<bool> atx;
	static System.Action<bool> aty;
	static System.Action<bool> atz;

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		// Cleared on disable so GetActive and GetInst report no popup once it is closed.
		s_inst = null;
	}

	public static bool GetActive()
	{
		if(s_inst == null)
		{
			return false;
		}

		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive)
	{
		UIDeckPopup inst = null;

		if (bActive == true)
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				// Deactivating first fires OnDisable and clears s_inst right away, because Destroy
				// only takes effect at the end of the frame.
				if (inst.gameObject.activeSelf == true)
					inst.gameObject.SetActive(false);

				Destroy(inst.gameObject);
			}
		}
	}

	public static UIDeckPopup GetInst()
	{
		return s_inst;
	}

	void Start () 
	{
		Managers.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

		transform.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_580");
		transform.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get("Text_595");			
		transform.FindChild("OkBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");


		Transform trDeck = transform.FindChild("Deck");
		trDeck.FindChild("MasterText").GetComponent<UILabel>().text = LangData.Get("Text_572");
		trDeck.FindChild("DeckText").GetComponent<UILabel>().text = LangData.Get("Text_590");

		SetMasterInfos();
		SetDeckInfos();
	}

	void Update()
	{

	}

	public void OnBtnClick()
	{
		// 보통 닫기 버튼
		if( UIButton.current.name.Equals( "OkBtn" ) )
		{
			OnEscapeKey();
		}
		else if(UIButton.current.gameObject.name.Equals("1DeckBtn"))
		{
			// A deck with an empty team cannot be chosen: a notice is shown, its callback does
			// nothing, and the saved deck is left as it was.
			if(Managers.I.UserInfo.IsEmptyTeamInDeck(0))
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_1093"), LangData.Get("Text_593"), (bool result) => { }, string.Empty, string.Empty, string.Empty);
				return;
			}

			// Deck indexes are zero-based, so the button labelled 1 saves deck 0, and the redraw
			// shows that deck's teams and disables its button.
			CFunc.GetOption().SaveBattleDeckTeam(0, CFunc.GetOption().BattleTeam);
			SetDeckInfos();
		}
		else if(UIButton.current.gameObject.name.Equals("2DeckBtn"))
		{
			if(Managers.I.UserInfo.IsEmptyTeamInDeck(1))
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_1093"), LangData.Get("Text_593"), (bool result) => { }, string.Empty, string.Empty, string.Empty);
				return;
			}
			
			CFunc.GetOption().SaveBattleDeckTeam(1, CFunc.GetOption().BattleTeam);
			SetDeckInfos();
		}
		else if(UIButton.current.gameObject.name.Equals("3DeckBtn"))
		{
			if(Managers.I.UserInfo.IsEmptyTeamInDeck(2))
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_1093"), LangData.Get("Text_593"), (bool result) => { }, string.Empty, string.Empty, string.Empty);
				return;
			}
			
			CFunc.GetOption().SaveBattleDeckTeam(2, CFunc.GetOption().BattleTeam);
			SetDeckInfos();
		}
	}

	public void OnEscapeKey()
	{
		// Only reports the currently selected deck to the server; the popup is not closed here.
		Managers.I.Web.SendChangePvpDeck(CFunc.GetOption().BattleDeck);
	}

	void SetMasterInfos()
	{
		Transform trDeck = transform.FindChild("Deck");

		Transform trMaster = trDeck.FindChild("Master");
		// Assumes a master entry exists for the selected index; Nullable.Value throws otherwise.
		MasterData.MasterInfo pMasterInfo = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex).Value;

		Texture texMaster = Resources.Load("Image/Portrait/" + pMasterInfo.Texture, typeof(Texture)) as Texture;
		trMaster.FindChild("Texture").GetComponent<UITexture>().mainTexture = texMaster;
	}

	void SetDeckInfos()
	{
		Transform trDeck = transform.FindChild("Deck");

		int nBattleDeck = CFunc.GetOption().BattleDeck;

		Transform trTeams = trDeck.FindChild("Deck");

		// Three passes, each used both for deck button i+1 and for team i of the current deck.
		// Only the button of the deck in use is disabled.
		for (int i = 0; i < 3; ++i)
		{
			string str = string.Format("{0}DeckBtn", (i + 1));

			bool isEnable = nBattleDeck == i ? false : true;

			trDeck.FindChild(str).GetComponent<UIButton>().isEnabled = isEnable;
			trDeck.FindChild(str).FindChild("Label").GetComponent<UILabel>().text = string.Format("{0} {1}", (i + 1), LangData.Get("Text_Deck"));
						
			UserManager.teamInfo userTeam = Managers.I.UserInfo.GetTeamInfo(nBattleDeck, i);

			Transform trTeam = trTeams.FindChild(string.Format("{0}Team", (i + 1)));

			// Korean puts the number and the word on one line; every other language breaks the
			// line between them.
			if(LangData.lType == EUtil.Language.Korean)
			{
				str = string.Format("{0} {1}", (i + 1), LangData.Get("Text_Team"));
			}
			else
			{
				str = string.Format("{0}\n{1}", (i + 1), LangData.Get("Text_Team"));
			}
			
			trTeam.FindChild("Name").GetComponent<UILabel>().text = str;

			// A team with no members is hidden as a whole, and the rank and card setup below is
			// skipped.
			if(userTeam.IsAllEmpty())
			{
				trTeam.gameObject.SetActive(false);
				continue;
			}

			trTeam.gameObject.SetActive(true);

			//종합능력치
			float fAttack;
			float fCriAtk;
			float fDef;
			float fCriDef;
			float fHP;

			Managers.I.UserInfo.GetAttributeTeamValue(nBattleDeck, i, out fAttack, out fCriAtk, out fDef, out fCriDef, out fHP);

			// The team's combined attack, critical, defence and HP values are turned into a rank
			// sprite name, then sized to its pixel size and scaled to 70%.
			string strRank = CFunc.GetRank(fAttack, fCriAtk, fDef, fCriDef, fHP);
			UISprite pClass = trTeam.FindChild("Class").GetComponent<UISprite>();
			pClass.spriteName = strRank;
			pClass.MakePixelPerfect();
			pClass.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);

			// Each team has four card slots read from mobAccountIndex0 to mobAccountIndex3. An
			// index of -1, an unknown hero or missing mob data hides that card.
			for (int j = 0; j < 4; j++)
			{
				int nHeroIndex = -1;
				switch (j)
				{
				case 0:
					nHeroIndex = userTeam.mobAccountIndex0;
					break;
				case 1:
					nHeroIndex = userTeam.mobAccountIndex1;
					break;
				case 2:
					nHeroIndex = userTeam.mobAccountIndex2;
					break;
				case 3:
					nHeroIndex = userTeam.mobAccountIndex3;
					break;
				}
					
				GameObject goCard = trTeam.FindChild(string.Format("Card{0}", j)).gameObject;

				if (nHeroIndex == -1)
				{
					goCard.SetActive(false);
					continue;
				}

				UserManager.HeroInfo pHeroInfo = Managers.I.UserInfo.GetHero(nHeroIndex);

				if (pHeroInfo == null)
				{
					goCard.SetActive(false);
					continue;
				}

				goCard.SetActive(true);
							
				System.Nullable<MobData.MobInfo> pMobData = MobData.I.GetMobInfo(pHeroInfo.MobIndex);

				if (pMobData.HasValue == true)
				{
					Transform trCard = goCard.transform.FindChild("main");
												
					Texture texIcon = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + pMobData.Value.Icon }), typeof(Texture)) as Texture;
					trCard.FindChild("Image").GetComponent<UITexture>().mainTexture = texIcon;
					trCard.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pMobData.Value.eProperty);

					Transform trRatings = trCard.FindChild("Stars");
					// Seven star objects named "0" to "6" exist; stars below the rating are shown,
					// so a rating of 4 lights stars 0 to 3 and hides 4 to 6.
					for (int k = 0; k < 7; k++)
					{
						if (k < pMobData.Value.Rating)
						{
							trRatings.FindChild(k.ToString()).gameObject.SetActive(true);
						}
						else
						{
							trRatings.FindChild(k.ToString()).gameObject.SetActive(false);
						}
					}
				}
				else
				{
					goCard.SetActive(false);
				}
			}
		}
	}
}
