/*
 * Popup for clearing the selected dungeon at once with clear tickets. SetActive(true) goes through
 * Inst, which instantiates the prefab under the UI camera when none is live; the static s_inst is
 * kept by OnEnable and OnDisable rather than by the getter. QuickBtn sends the request through
 * Web, and the reply is shown through SetResult on the instance GetInst returns. Closing destroys
 * the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIQuickBattlePopup : MonoBehaviour
{
	static UIQuickBattlePopup s_inst = null;
	static UIQuickBattlePopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				// Instantiating the prefab runs OnEnable, which stores the new popup in s_inst, so
				// the getter can return it without assigning it here.
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIQuickBattlePopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIQuickBattlePopup";
				CFunc.UIChildAttach(go);
				go.transform.localPosition = new Vector3(0f, 0f, -20f);
				go.transform.localScale = Vector3.one;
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

	void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		// Value throws when the selected chapter and dungeon have no entry in DungeonData.
		DungeonData.DungeonInfo dInfo = DungeonData.I.GetDungeonInfo(CFunc.GetUICM().SelectChapter, CFunc.GetUICM().SelectDungeon).Value;
		transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get(dInfo.DungeonName);
		RefreshTicket();
		transform.FindChild("Result").gameObject.SetActive(false);
	}

	void RefreshTicket()
	{
		transform.FindChild("Ticket").GetComponent<UILabel>().text = string.Format("{0} / {1}", EtcData.UseClearTicketCount, SingletonMono<Managers>.I.UserInfo.ClearTicket);
		// The quick button is disabled while the owned tickets are fewer than one clear costs,
		// e.g. cost 1 and 0 owned.
		transform.FindChild("QuickBtn").GetComponent<UIButton>().isEnabled = SingletonMono<Managers>.I.UserInfo.ClearTicket >= EtcData.UseClearTicketCount;
	}

	// 퀵 던전 결과
	public void SetResult(bool isLevelUp, int clearGold, int currentExp, List<UserManager.RewardItem> rewardItems, bool isEventGold, bool isEventExp)
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Quick_Win);
		Transform result = transform.FindChild("Result");
		result.gameObject.SetActive(true);
		// The bracketed hex is an NGUI colour tag that turns the amount yellow when an event bonus
		// applied.
		result.FindChild("Gold").GetComponent<UILabel>().text = (isEventGold ? "[FFFF00]" : string.Empty) + CFunc.T(clearGold);
		result.FindChild("Exp").GetComponent<UILabel>().text = (isEventExp ? "[FFFF00]" : string.Empty) + currentExp.ToString();
		result.FindChild("LevelUp").gameObject.SetActive(isLevelUp);
		int count = rewardItems == null ? 0 : rewardItems.Count;
		// Reward labels are children named "0", "1" and so on, one per reward item; labels past
		// the item count are left untouched.
		for (int i = 0; i < count; i++)
		{
			result.FindChild("Reward").FindChild(i.ToString()).GetComponent<UILabel>().text = string.Format("{0} x {1}", CFunc.GetRewardText(rewardItems[i].rType), rewardItems[i].Value);
		}
		RefreshTicket();
		CFunc.GetHUDC().TopInfos.SetValueUpdate();
	}

	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals("QuickBtn"))
		{
			SingletonMono<Managers>.I.Web.SendQuickDungeonClear(CFunc.GetUICM().SelectChapter, CFunc.GetUICM().SelectDungeon);
		}
		else if (UIButton.current.name.Equals("CloseBtn"))
		{
			// The static SetActive acts on s_inst, which is this popup while it is enabled.
			SetActive(false);
		}
	}

	public static bool GetActive()
	{
		if (s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	public static UIQuickBattlePopup GetInst()
	{
		return s_inst;
	}

	public static void SetActive(bool bActive)
	{
		UIQuickBattlePopup inst = null;
		if (bActive)
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				// Deactivating first runs OnDisable, clearing s_inst at once, while Destroy only
				// takes effect at the end of the frame.
				if (inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				Destroy(inst.gameObject);
			}
		}
	}
}
