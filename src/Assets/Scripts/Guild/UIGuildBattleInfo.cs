/*
 * A guild-battle window with three tabs. BattleInfo shows both guilds' scores and one label per
 * battle-state entry. MyGuildInfo and EnemyGuildInfo show a level, name and member-count header
 * with one label per member. Open clears the list, disables the chosen tab's button and rebuilds
 * the list from GuildManager. The tab buttons call back through OnBtnClick by their names. The
 * window is created from a Resources prefab on demand and destroyed when closed.
 */
using UnityEngine;

public class UIGuildBattleInfo : MonoBehaviour
{
	// 탭 (버튼 이름 = 탭 이름)
	public enum Tab
	{
		BattleInfo,
		MyGuildInfo,
		EnemyGuildInfo,
	}

	private static UIGuildBattleInfo s_inst = null;
	private static UIGuildBattleInfo Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIGuildBattleInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIGuildBattleInfo";
				CFunc.UIChildAttach(go);
				go.transform.localPosition = Vector3.zero;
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

	public void Open(Tab tab)
	{
		Transform list = transform.FindChild("List");
		// Destroy only takes effect at the end of the frame, so for that frame the old labels sit
		// beside the new ones.
		for (int i = list.childCount - 1; i >= 0; i--)
			Destroy(list.GetChild(i).gameObject);

		GuildManager guild = SingletonMono<Managers>.I.Guild;
		// Indices 0–2 cover every Tab member. Each button is found by its tab's name and is
		// disabled only for the open tab, so Open(MyGuildInfo) leaves BattleInfo and
		// EnemyGuildInfo clickable.
		for (int i = 0; i < 3; i++)
			transform.FindChild(((Tab)i).ToString()).GetComponent<UIButton>().isEnabled = (Tab)i != tab;

		if (tab == Tab.BattleInfo)
		{
			transform.FindChild("Title").GetComponent<UILabel>().text = string.Format("{0} : {1}", guild.MyGuild.BattleScore, guild.EnemyGuild.BattleScore);
			for (int i = 0; i < guild.BattleState.Count; i++)
				AddLine(list, i, guild.BattleState[i].ToString());
		}
		else
		{
			GuildManager.GuildInfo info = tab == Tab.MyGuildInfo ? guild.MyGuild : guild.EnemyGuild;
			transform.FindChild("Title").GetComponent<UILabel>().text = string.Format("Lv.{0} {1} ({2}/{3})", info.Level, info.Name, info.CurrentUser, info.MaxUser);
			for (int i = 0; i < info._guildUsers.Count; i++)
			{
				GuildManager.GuildUserInfo gui = info._guildUsers[i];
				// 가려진 상대 길드원은 로비(UIGuildBattle)처럼 번호로만 보인다
				if (tab == Tab.EnemyGuildInfo && gui.BattleInfo.IsBlind())
					AddLine(list, i, string.Format("No.{0} {1}", gui.BattleInfo.BlindIndex + 1, LangData.Get("Text_307")));
				else
					AddLine(list, i, string.Format("Lv.{0} {1}", gui.Level, gui.NickName));
			}
		}
	}

	void AddLine(Transform list, int index, string text)
	{
		// Each line is a bare UILabel named by its index under List.
		GameObject go = new GameObject(index.ToString());
		go.transform.parent = list;
		go.AddComponent<UILabel>().text = text;
	}

	public void OnBtnClick()
	{
		string name = UIButton.current.name;
		if (name.Equals("CloseBtn"))
			CFunc.GetUICM().BackMenu();
		else if (System.Enum.IsDefined(typeof(Tab), name))
			Open((Tab)System.Enum.Parse(typeof(Tab), name));
	}

	public static bool GetActive()
	{
		if (s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	public static UIGuildBattleInfo GetInst()
	{
		return s_inst;
	}

	public static void SetActive(bool bActive)
	{
		UIGuildBattleInfo inst = null;
		if (bActive)
			inst = Inst;
		else
		{
			inst = s_inst;
			if (inst)
			{
				if (inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				Destroy(inst.gameObject);
			}
		}
	}
}
