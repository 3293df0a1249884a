/*
 * Popup that lists received reward items under a title that depends on where they came from.
 * SetActive(true) creates the prefab through Inst and copies the list and source parameters into
 * the instance. On its first frame Start reads them to fill the title and one label per item. The
 * confirm button calls SetActive(false), which destroys the object, and OnDisable clears the
 * handle.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRewardPopup : MonoBehaviour
{
	/// <summary>
	/// Only ChapterReward, DungeonRotateReward, Achievement and BossRaid produce a title in
	/// GetTitle; the other types give an empty one.
	/// </summary>
	public enum RewardRecvType
	{
		None,
		TimeBonus,
		ChapterReward,
		Achievement,
		DungeonRotateReward,
		ShopPiece,
		BossRaid,
	}

	private static UIRewardPopup s_inst = null;
	private static UIRewardPopup Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIRewardPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIRewardPopup";
				CFunc.UIChildAttach(go);
				go.transform.localPosition = new Vector3(0f, 0f, -20f);
				go.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	RewardRecvType eType = RewardRecvType.None;
	List<UserManager.RewardItem> rewardItems;
	/// <summary>
	/// Holds a chapter index or an achievement index, depending on eType.
	/// </summary>
	int iIndex = -1;
	int iBossIndex = -1;
	int iBossLevel = -1;
	/// <summary>
	/// A value of 1 adds " KILL" to the boss raid title.
	/// </summary>
	int iIsKill = 0;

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
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Reward_Effect);

		transform.FindChild("ConfirmBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
		transform.FindChild("Title").GetComponent<UILabel>().text = GetTitle();

		Transform list = transform.FindChild("RewardList");
		// A null list shows no items; otherwise a child named "0", "1", and so on must exist for
		// each item.
		int count = rewardItems == null ? 0 : rewardItems.Count;
		for(int i = 0; i < count; i++)
		{
			UserManager.RewardItem item = rewardItems[i];
			list.FindChild(i.ToString()).GetComponent<UILabel>().text = string.Format("{0} x {1}", CFunc.GetRewardText(item.rType), item.Value);
		}
	}

	// 챕터/업적 보상은 그 이름, 보스 레이드 보상은 보스의 레벨과 이름
	string GetTitle()
	{
		switch(eType)
		{
		case RewardRecvType.ChapterReward:
		case RewardRecvType.DungeonRotateReward:
			DungeonData.ChapterInfo? chapter = DungeonData.I.GetChapter(iIndex);
			// A chapter index that is not found gives an empty title instead of throwing.
			return chapter.HasValue ? LangData.Get(chapter.Value.ChapterName) : string.Empty;
		case RewardRecvType.Achievement:
			AchievementData.AchievementInfo? achievement = AchievementData.I.GetAchievementInfo(iIndex);
			return achievement.HasValue ? LangData.Get(achievement.Value.Name) : string.Empty;
		case RewardRecvType.BossRaid:
			MobData.MobInfo? boss = MobData.I.GetMobInfo(iBossIndex);
			// bossLevel 12 with a found boss and isKill 1 gives "Lv.12 name KILL"; a missing boss
			// leaves the name part empty.
			return string.Format("Lv.{0} {1}{2}", iBossLevel, boss.HasValue ? LangData.Get(boss.Value.Name) : string.Empty, iIsKill == 1 ? " KILL" : string.Empty);
		}
		return string.Empty;
	}

	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("ConfirmBtn"))
		{
			// When closing, only bActive matters; the type, index and list arguments are ignored.
			SetActive(false, RewardRecvType.None, -1, null);
		}
	}

	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive, RewardRecvType type, int index, List<UserManager.RewardItem> items, int bossIndex = -1, int bossLevel = -1, int isKill = 0)
	{
		UIRewardPopup inst = null;
		if(bActive)
		{
			inst = Inst;
			inst.eType = type;
			// The caller's list is kept by reference and read later in Start.
			inst.rewardItems = items;
			inst.iIndex = index;
			inst.iBossIndex = bossIndex;
			inst.iBossLevel = bossLevel;
			inst.iIsKill = isKill;
		}
		else
		{
			inst = s_inst;
			if(inst)
			{
				if(inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				Destroy(inst.gameObject);
			}
		}
	}
}
