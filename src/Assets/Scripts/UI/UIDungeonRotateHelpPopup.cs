/*
 * Shows a popup with a chapter's rotating mission rewards and marks the cleared missions.
 * SetActive(true) creates the prefab through Inst and stores the chapter and clear count, which
 * Start reads on the first frame. The close button or SetActive(false) destroys the popup, and
 * OnDisable clears the static handle.
 */
using UnityEngine;

public class UIDungeonRotateHelpPopup : MonoBehaviour
{
	private static UIDungeonRotateHelpPopup s_inst = null;
	private static UIDungeonRotateHelpPopup Inst
	{
		get
		{
			if(s_inst == null)
			{
				// Instantiating an active prefab runs OnEnable on the new component, which sets
				// s_inst, so the getter returns that instance.
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIDungeonRotateHelpPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIDungeonRotateHelpPopup";
				CFunc.UIChildAttach(go);
				go.transform.localPosition = new Vector3(0f, 0f, -20f);
				go.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	int SelectChapter = 0;
	int ClearMissionIndex = 0;	// 진행한 미션 수

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}

	// 챕터 순환 미션 보상과 달성 여부
	void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		DungeonData.ChapterInfo cInfo = DungeonData.I.GetChapter(SelectChapter).Value;
		transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get(cInfo.ChapterName);
		for(int i = 0; i < cInfo.RotateRewards.Length; i++)
		{
			// Each reward slot i needs a child named Mission plus i, for example Mission0, in the
			// prefab.
			Transform mission = transform.FindChild("Mission" + i);
			RewardData.RewardInfo? rInfo = RewardData.I.GetRewardInfo(cInfo.RotateRewards[i]);
			// Only the first prize is shown; when the lookup fails, the label keeps its prefab
			// text.
			if(rInfo != null)
				mission.FindChild("Reward").GetComponent<UILabel>().text = string.Format("{0} x {1}", CFunc.GetRewardText(rInfo.Value.PrizeDatas[0].Type), rInfo.Value.PrizeDatas[0].Value);
			// With ClearMissionIndex 2, Mission0 and Mission1 show Clear and the others hide it.
			mission.FindChild("Clear").gameObject.SetActive(i < ClearMissionIndex);
		}
	}

	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("CloseBtn"))
			SetActive(false);
	}

	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive, int SelectChapter = 0, int ClearMissionIndex = 0)
	{
		UIDungeonRotateHelpPopup inst = null;
		if(bActive)
		{
			inst = Inst;
			inst.SelectChapter = SelectChapter;
			inst.ClearMissionIndex = ClearMissionIndex;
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
