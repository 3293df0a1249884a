/*
 * Shows the give-up menu during a battle, using the same pattern: one tracked instance, created on
 * demand and cleared on disable. Start plays a popup sound and sets the button texts, some of
 * which depend on the current dungeon type. OnBtnClick picks an action from the name of the
 * pressed button. Most actions store an exit type on CFunc.GetUICM() and then call ExitGame(false)
 * on the HUD. Once an exit has started, isFistClick blocks any further clicks.
 */
using System;
using UnityEngine;

public class UIGiveupPopup : MonoBehaviour {

	private static UIGiveupPopup s_inst;
	static private Action<bool> avf, avg;
	/// <summary>
	/// Becomes true when an exit is started, and nothing resets it; shop and manager presses
	/// refused for level leave it false, so another button can still be chosen.
	/// </summary>
	bool isFistClick;
	static public UIGiveupPopup GetInst()
	{ return s_inst; }

	void OnEnable()
	{ s_inst = this; }
	
	void OnDisable()
	{ s_inst = null; }

	static public bool GetActive()
	{
		if(s_inst == null)
		{
			return false;
		}
		
		return s_inst.gameObject.activeSelf;
	}

	static public void SetActive(bool bActive)
	{
		UIGiveupPopup inst = null;
		
		if( bActive )
		{
			// Only makes sure the instance exists; the label texts are set later, when Start runs.
			inst = Inst;
		}
		else
		{
			inst = s_inst;
			if(inst)
			{
				// Hiding first clears s_inst through OnDisable, so GetActive returns false before
				// Destroy completes.
				if( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );
				
				Destroy( inst.gameObject );
			}
		}
	}
	
	static private UIGiveupPopup Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject gPopup = Instantiate(Resources.Load("UI/UIGiveupPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				gPopup.name = "UIGiveupPopup";
				
				CFunc.UIChildAttach(gPopup);
				gPopup.gameObject.transform.localPosition = Vector3.zero;
				gPopup.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay( CM_SOUND.SFX_Popup );
		InitString();
	}

	void Update()
	{}

	void InitString()
	{
		transform.FindChild ("Title").GetComponent<UILabel> ().text = LangData.Get ("Text_1212");
		transform.FindChild ("Desc").GetComponent<UILabel> ().text = LangData.Get ("Text_1213");
		transform.FindChild ("GoManagerBtn").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_89");
		transform.FindChild ("GoShopBtn").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_1215");

		var villageBtn = transform.FindChild ("GoVillageBtn");
		villageBtn.FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_480");
		// Common uses Text_1216, and Daily or Piece use Text_1217; any other dungeon type keeps
		// the prefab's label.
		if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Common) {
			transform.FindChild ("GoBuffItemBtn").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_1216");
		} else if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece) {
			transform.FindChild ("GoBuffItemBtn").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_1217");
		}
		// Daily hides the dungeon button and moves the village button to x = 0 to fill the gap;
		// types other than Common, Piece and Daily change neither button.
		if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Common || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece) {
			transform.FindChild ("GoDungeonBtn").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_1219");
		} else if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily) {
			var pos = villageBtn.localPosition;
			pos.x = 0;
			villageBtn.localPosition = pos;
			transform.FindChild ("GoDungeonBtn").gameObject.SetActive(false);
		}
	}
	
	public void OnBtnClick()
	{
		// Stops a second press from calling ExitGame again or from overwriting exitType.
		if (isFistClick) {
			return;
		}
		if (UIButton.current.gameObject.name.Equals ("CloseBtn")) {
			SetActive(false);
		} else if (UIButton.current.gameObject.name.Equals ("GoManagerBtn")) {
			// A user at level 2 only sees a notice whose callback does nothing, and this popup
			// stays open; level 3 or higher exits to the manager. The shop button below needs
			// level 4.
			if(SingletonMono<Managers>.I.UserInfo.UserLevel < 3) {
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_48"), LangData.Get("Text_819"), 
				                         (bool result)=> {
					return;
				}, string.Empty, string.Empty, string.Empty);
			} else {
				isFistClick = true;
				CFunc.GetUICM ().exitType = EUtil.ExitType.GiveupManager;
				CFunc.GetHUDC ().ExitGame (false);
			}
		} else if (UIButton.current.gameObject.name.Equals ("GoShopBtn")) {
			if(SingletonMono<Managers>.I.UserInfo.UserLevel < 4) {
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_48"), LangData.Get("Text_819"), 
				                         (bool result)=> {
					return;
				}, string.Empty, string.Empty, string.Empty);
			} else {
				isFistClick = true;
				CFunc.GetUICM ().exitType = EUtil.ExitType.GiveupShop;
				CFunc.GetHUDC ().ExitGame (false);
			}
		} else if (UIButton.current.gameObject.name.Equals ("GoBuffItemBtn")) {
			isFistClick = true;
			// A dungeon type outside these three leaves exitType unchanged, but ExitGame is still
			// called.
			if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Common) {
				CFunc.GetUICM ().exitType = EUtil.ExitType.CommonDungeonReady;
			} else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece) {
				CFunc.GetUICM ().exitType = EUtil.ExitType.PieceDungeonReady;
			} else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily) {
				CFunc.GetUICM ().exitType = EUtil.ExitType.DailyDungeonReady;
			}
			CFunc.GetHUDC ().ExitGame (false);
		} else if (UIButton.current.gameObject.name.Equals ("GoVillageBtn")) {
			isFistClick = true;
			CFunc.GetUICM ().exitType = EUtil.ExitType.Village;
			CFunc.GetHUDC ().ExitGame (false);
		} else if (UIButton.current.gameObject.name.Equals ("GoDungeonBtn")) {
			isFistClick = true;
			// Only Common and Piece set an exit type here, because Start hides this button for
			// Daily.
			if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Common) {
				CFunc.GetUICM ().exitType = EUtil.ExitType.CommonDungeon;
			}
			else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece) {
				CFunc.GetUICM ().exitType = EUtil.ExitType.PieceDungeon;
			}
			CFunc.GetHUDC ().ExitGame (false);
		}
	}
}
