/*
 * Static home of game-wide flags and modes, and of helpers used by UI and battle code: lookups of
 * HUD children and scene objects, raycast picks per layer, a capped chat history, text and time
 * formatting, sprite and colour choice by enum, and stat sums for heroes. Most UI helpers go
 * through GetHUD, so they need UI.GetInst to return a live instance. Scene helpers use
 * GameObject.Find, which returns null for missing or inactive objects, so GetPNode and
 * GetZoneSetting throw when their object is absent. ClearInit resets only the account-bound part
 * of the state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// 게임 전역 상태와 공용 함수
public static class CFunc
{
	public static bool isWebLog = false;
	public static bool isTotalDebug = false;
	public static bool isToolMode = false;
	public static bool isConnecting = false;
	public static bool isLogin = false;
	public static bool isPause = false;
	public static bool isfocus = true;
	public static bool isfast = false;
	public static bool isAuto = false;
	public static bool isGlobalFast = false;
	public static bool isGlobalAuto = false;
	public static bool isCaptureMode = false;
	public static bool isCameraAni = false;
	public static bool IsFacebookLogined = false;
	public static bool bActiveAllGroundAndMonsterGauge = true;
	public static float BeforeTimeScale = 1f;
	public static float ChecklowHP = 0.3f;	// 포획 가능한 HP 비율
	public static int BliendNation1 = -1;
	public static int BliendNation2 = -1;
	public static int BossIndex = -1;
	public static int BossRemainTime = 0;
	public static EUtil.GameMode eGameMode = EUtil.GameMode.OutGame;
	public static EUtil.UIMode eUIMode = EUtil.UIMode.Login;
	public static EUtil.BattleBtnMode eBtnMode = EUtil.BattleBtnMode.Battle;
	public static EUtil.BossRaidState eBossRaidState = EUtil.BossRaidState.None;
	public static EUtil.BattleTalkTarget eTalkTarget = EUtil.BattleTalkTarget.My;
	public static Transform tMyCenter;
	public static Transform tEnemyCenter;
	public static UserManager.FriendInfo tempFindResultInfo;
	public static Color DisableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	static List<string> chatQueue = new List<string>();
	static GameObject damageLabelPrefab;
	static GameObject infoBoxPrefab;

	// UI
	public static UI GetHUDC() { return UI.GetInst(); }
	public static GameObject GetHUD() { return GetHUDC().gameObject; }
	public static UIManager GetUICM() { return GetHUDC().UManager; }
	public static Option GetOption() { return Option.Inst; }
	/// <summary>
	/// Camera.main needs a camera tagged MainCamera; without one this throws.
	/// </summary>
	public static MainCamera MCamera() { return Camera.main.GetComponent<MainCamera>(); }
	public static GameObject GetHUDChild(string name) { return GetChild(GetHUD(), name); }
	public static GameObject GetHUDDamageInfos() { return GetChild(GetHUD(), "DamageInfos"); }
	public static Transform GetUI3DPoint() { return GetChild(GetHUD(), "UI3DPoint").transform; }

	// 하위 전체에서 이름으로 찾는다
	public static GameObject GetChild(GameObject go, string name)
	{
		// The search includes inactive descendants and the root itself, which is skipped; the
		// first match in depth-first order wins.
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
		{
			if (t != go.transform && t.name == name)
				return t.gameObject;
		}
		// FindChild also accepts a slash-separated path, which the plain name comparison above
		// cannot match.
		Transform child = go.transform.FindChild(name);
		return child ? child.gameObject : null;
	}

	// 화면을 UI 루트(UICamera) 밑에 붙인다
	public static void UIChildAttach(this GameObject go)
	{
		// Setting parent keeps the world transform, so callers fix localPosition and localScale
		// afterwards, as UIQuickBattlePopup does.
		go.transform.parent = GetChild(GetHUD(), "UICamera").transform;
		// Every descendant, inactive ones too, moves to the UI layer so the UI camera draws it and
		// GetUIPickObject can hit it.
		SetChildLayer(go, LayerMask.NameToLayer("UI"));
	}

	public static void DeleteUIChild()
	{
		// Destroy is deferred to the end of the frame, so the child list does not change during
		// this loop.
		foreach (Transform t in GetChild(GetHUD(), "UICamera").transform)
			UnityEngine.Object.Destroy(t.gameObject);
	}

	public static void SetChildLayer(GameObject go, int layer)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.layer = layer;
	}

	public static void ReLocalScale(GameObject obj, float size)
	{
		// Scale multiplies the current value, so two calls with 2 give four times the size.
		obj.transform.localScale = obj.transform.localScale * size;
	}

	public static void Loading(bool bActive)
	{
		UILoading.SetActive(bActive);
	}

	// 예외가 나면 네트워크 대기 화면을 닫는다
	public static void HandleException(string condition, string stackTrace, LogType type)
	{
		// The signature matches Unity's log callback; only exceptions close the loading screen,
		// other log types are ignored.
		if (type == LogType.Exception)
			Loading(false);
	}

	public static void VillageUIMode(bool isMenu) { GetHUDC().SetActiveNpcQuest(!isMenu); }
	public static void MainUIMode(bool isMenu) { UIMyInfo.SetActive(!isMenu); }
	public static void UserInfoUIMode(bool isOpen) { GetUI3DPoint().gameObject.SetActive(!isOpen); }
	// 결과 화면용: 전투 HUD, 몹 게이지, 타겟 표시를 끈다
	public static void BattleResultUIMode()
	{
		GetHUDC().BattleUIVisible(false);
		GetHUDC().MobGaugeAllDelete();
		UITarget.SetNotVisible();
	}

	// 팝업 동안 UI 위의 파티클을 감춘다
	public static void SetUIEFfectVisible(bool b)
	{
		foreach (ParticleSystem p in GetHUD().GetComponentsInChildren<ParticleSystem>())
			p.renderer.enabled = b;
	}

	// 포획 연출 동안 대상 외의 포획 표시를 감춘다
	public static void ActiveAllCapture(bool b, Body except)
	{
		foreach (Transform t in GetHUDC().transform.FindChild("CaptureTargets"))
		{
			// Markers are matched by name, so every marker named like the excluded body is left as
			// it is; except must not be null.
			if (t.name != except.name)
				t.gameObject.SetActive(b);
		}
	}

	public static void ActiveAllGroundAndMonsterGauge(bool b)
	{
		// Repeated calls with the same value do nothing; the flag records the last applied state.
		if (bActiveAllGroundAndMonsterGauge == b)
			return;
		bActiveAllGroundAndMonsterGauge = b;
		GetHUDChild("MonsterGauge").SetActive(b);
		// The map ground is toggled only when an object named after the loaded level exists.
		if (GetBaseGround())
			Managers.I.Map.ActiveMyNoGround(b);
	}

	// 씬 오브젝트
	public static GameObject GetVillage3D() { return GameObject.Find("Village3D"); }
	public static GameObject GetNpcs() { return GameObject.Find("Npcs"); }
	public static GameObject GetBaseGround() { return GameObject.Find(Application.loadedLevelName); }
	public static Transform GetPNode() { return GameObject.Find("PNode").transform; }
	public static void PNodeAttach(GameObject go) { go.transform.parent = GetPNode(); }
	public static void ENodeAttach(GameObject go) { go.transform.parent = GameObject.Find("ENode").transform; }
	public static ZoneSetting GetZoneSetting() { return GameObject.Find("ZoneSetting").GetComponent<ZoneSetting>(); }

	public static GameObject GetVillageNightLight()
	{
		GameObject village = GetVillage3D();
		return village ? GetChild(village, "NightLight") : null;
	}

	public static GameObject GetDamageLabelPrefab()
	{
		// Unity's bool conversion is false for a missing or destroyed object, so the prefab is
		// loaded again in that case and cached otherwise.
		if (!damageLabelPrefab)
			damageLabelPrefab = Resources.Load("UI/UIDamageLabel", typeof(GameObject)) as GameObject;
		return damageLabelPrefab;
	}

	public static GameObject GetInfoBoxPrefab()
	{
		if (!infoBoxPrefab)
			infoBoxPrefab = Resources.Load("UI/UIInfoBox", typeof(GameObject)) as GameObject;
		return infoBoxPrefab;
	}

	// 터치 판정
	static bool Pick(Camera cam, Vector3 pos, out RaycastHit hit, int mask)
	{
		// The ray runs without a length limit from the camera through the screen point, and hits
		// only layers whose bit is set in mask.
		return Physics.Raycast(cam.ScreenPointToRay(pos), out hit, Mathf.Infinity, mask);
	}

	public static bool GetUIPickObject(Vector3 pos, out RaycastHit hit)
	{
		// Uses the camera on the HUD's UICamera child and a mask with only the UI layer's bit set.
		return Pick(GetChild(GetHUD(), "UICamera").GetComponent<Camera>(), pos, out hit, 1 << LayerMask.NameToLayer("UI"));
	}

	public static bool IsUITouch(Vector3 pos)
	{
		RaycastHit hit;
		return GetUIPickObject(pos, out hit);
	}

	public static bool GetEnemyMobPick(Vector3 pos, out RaycastHit hit) { return Pick(Camera.main, pos, out hit, 1 << LayerMask.NameToLayer("EnemyMob")); }
	public static bool GetMyMobPick(Vector3 pos, out RaycastHit hit) { return Pick(Camera.main, pos, out hit, 1 << LayerMask.NameToLayer("MyMob")); }
	/// <summary>
	/// A mask of -1 has every bit set, so any layer can be hit.
	/// </summary>
	public static bool GetPickEventObject(Camera cam, Vector3 pos, out RaycastHit hit) { return Pick(cam, pos, out hit, -1); }
	public static bool IsGuildBattlePlayerTouch(Vector3 pos, out RaycastHit hit) { return Pick(Camera.main, pos, out hit, -1); }

	// 채팅
	public static void AddChatting(string msg)
	{
		chatQueue.Add(msg);
		// Only the newest 50 messages are kept: the 51st drops the oldest.
		if (chatQueue.Count > 50)
			chatQueue.RemoveAt(0);
	}

	public static int ChatQueueCount() { return chatQueue.Count; }

	public static void LastChatQueue(Transform bg)
	{
		// Needs at least one message; an empty queue makes the index -1 and throws.
		bg.FindChild("Label").GetComponent<UILabel>().text = chatQueue[chatQueue.Count - 1];
	}

	public static void SetInitChatting(UITextList textList)
	{
		foreach (string msg in chatQueue)
			textList.Add(msg);
	}

	// 계정 변경시 초기화
	public static void ClearInit()
	{
		// Only login, boss raid, the friend search result and chat are reset; modes and the other
		// flags keep their values.
		isLogin = false;
		BossIndex = -1;
		BossRemainTime = 0;
		eBossRaidState = EUtil.BossRaidState.None;
		tempFindResultInfo = null;
		chatQueue.Clear();
	}

	// 문자열
	public static string SetString(params string[] strs) { return string.Concat(strs); }
	public static string SetError(string code) { return LangData.GetError(code); }
	/// <summary>
	/// Thousands separators with invariant culture: 1234567 gives "1,234,567", and 0 gives "0".
	/// </summary>
	public static string T(int value) { return value.ToString("#,0", CultureInfo.InvariantCulture); }
	public static string GetLanguageSubText(EUtil.Language lang) { return lang.ToString(); }
	/// <summary>
	/// Language keys are "Text_" plus the enum member name, e.g. "Text_Gold" for Gold.
	/// </summary>
	public static string GetRewardText(EUtil.RewardType type) { return LangData.Get("Text_" + type); }
	public static string GetItemAbility(EUtil.ItemAbility ability) { return LangData.Get("Text_" + ability); }
	public static string GetUIMobAttrText(EUtil.MobProperty p) { return LangData.Get("Text_" + p); }
	public static string GetUIMobMainText(EUtil.MobMainType t) { return LangData.Get("Text_" + t); }
	public static string GetUIMobSubText(EUtil.MobSubType t) { return LangData.Get("Text_" + t); }
	public static string SkillAttackSubTypeText(EUtil.AttackSubType t) { return LangData.Get("Text_" + t); }
	/// <summary>
	/// The localized text is a format string whose {0} receives cnt.
	/// </summary>
	public static string TargetTypeText(EUtil.TargetType t, int cnt) { return string.Format(LangData.Get("Text_" + t), cnt); }
	public static string BuffTurnText(Enum turnCheck, int cnt) { return string.Format(LangData.Get("Text_" + turnCheck), cnt); }

	public static bool IsContainsSpecialText(string text)
	{
		foreach (char c in text)
		{
			// Any char that is not a letter, digit or whitespace counts, so punctuation and
			// symbols return true while letters of any script do not; an empty string returns
			// false.
			if (!char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c))
				return true;
		}
		return false;
	}

	// type 0 : 한 시간 미만이면 분:초, 1 : 시:분:초
	public static string SecToFullTime(int sec, int type = 0)
	{
		// Type 0 below an hour gives minutes and seconds, e.g. 125 gives "02:05"; otherwise hours
		// lead, e.g. 3725 gives "01:02:05".
		if (type == 0 && sec < 3600)
			return string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
		return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	public static string SecToFullTime2(int sec, int type)
	{
		// From a full day on, days lead and the rest always has three fields: 90061 gives "1d
		// 01:01:01".
		return sec < 86400 ? SecToFullTime(sec, type) : string.Format("{0}d {1}", sec / 86400, SecToFullTime(sec % 86400, 1));
	}

	/// <summary>
	/// Hours wrap at 24 and seconds are dropped: 90061 gives "1d 01:01"; SecToFullTime4 gives "1d
	/// 1h" for the same value.
	/// </summary>
	public static string SecToFullTime3(int sec) { return string.Format("{0}d {1:00}:{2:00}", sec / 86400, sec / 3600 % 24, sec / 60 % 60); }
	public static string SecToFullTime4(int sec) { return string.Format("{0}d {1}h", sec / 86400, sec / 3600 % 24); }

	public static EUtil.Language GetDeviceLanguage()
	{
		string name = Application.systemLanguage.ToString();
		EUtil.Language lang;
		// Unity's ChineseTraditional name maps to Chinese_TW; names the enum lacks, and None, fall
		// back to English.
		if (Enum.TryParse(name == "ChineseTraditional" ? "Chinese_TW" : name, out lang) && lang != EUtil.Language.None)
			return lang;
		return EUtil.Language.English;
	}

	// 색, 스프라이트
	static string[] ratingSprites = { "star_13", "star_09", "star_12", "star_10", "star_14", "star_08", "star_11" };
	/// <summary>
	/// The rating is clamped to 1 through 7 and then used one-based, so 0 or less picks the first
	/// entry and 9 the last.
	/// </summary>
	public static string GetRatingTexture(int rating) { return ratingSprites[Math.Clamp(rating, 1, ratingSprites.Length) - 1]; }
	// 스티커 등급 1~4는 몬스터 등급 3~6과 같은 별
	public static string GetRatingSpriteName(EUtil.ItemRating rating) { return GetRatingTexture((int)rating + 2); }
	public static string GetItemEquipRaingImgName(EUtil.ItemRating rating) { return GetRatingSpriteName(rating); }

	// Rarity는 획득 확률(10000 기준, 낮을수록 희귀)
	static string[] rarityColors = { "[FFFFFF]", "[2BFF2B]", "[2290FF]", "[C040FF]", "[FFB400]" };
	/// <summary>
	/// Each 2000 below 10000 moves one colour up: 10000 gives index 0, 5000 gives 2, 0 gives 5
	/// clamped to the last; values above 10000 clamp to 0.
	/// </summary>
	public static string ItemRateColor(int rarity) { return rarityColors[Math.Clamp((10000 - rarity) / 2000, 0, rarityColors.Length - 1)]; }

	public static Color SetTextColor(EUtil.TextColorType type)
	{
		switch (type)
		{
			case EUtil.TextColorType.Green: return new Color(0.17f, 1f, 0.17f, 1f);
			case EUtil.TextColorType.Red: return new Color(1f, 0.2f, 0.2f, 1f);
			case EUtil.TextColorType.Purple: return new Color(0.75f, 0.25f, 1f, 1f);
			case EUtil.TextColorType.Blue: return new Color(0.13f, 0.56f, 1f, 1f);
			// Yellow, and any value not listed, fall to this colour.
			default: return new Color(1f, 0.85f, 0f, 1f);
		}
	}

	public static Color GetRewardColorText(EUtil.RewardType type)
	{
		switch (type)
		{
			case EUtil.RewardType.Gold: return SetTextColor(EUtil.TextColorType.Yellow);
			case EUtil.RewardType.Ohoo: return SetTextColor(EUtil.TextColorType.Blue);
			case EUtil.RewardType.Exp: return SetTextColor(EUtil.TextColorType.Green);
			case EUtil.RewardType.Card:
			case EUtil.RewardType.CardPiece: return SetTextColor(EUtil.TextColorType.Purple);
			// Reward types not listed are white.
			default: return new Color(1f, 1f, 1f, 1f);
		}
	}

	// 속성/주타입/종족 아이콘 (UIBattleInfo와 같은 아이콘)
	public static string GetUIMobAttrTexture(EUtil.MobProperty p)
	{
		switch (p)
		{
			case EUtil.MobProperty.Earth: return "icon_02";
			case EUtil.MobProperty.Fire: return "icon_05";
			case EUtil.MobProperty.Water: return "icon_08";
			case EUtil.MobProperty.Wind: return "icon_11";
			default: return "icon_13";
		}
	}

	public static string GetUIMobPropertyTexture(EUtil.MobProperty p) { return GetUIMobAttrTexture(p); }
	public static string GetMobPropertyTexture(EUtil.MobProperty p) { return GetUIMobAttrTexture(p); }
	/// <summary>
	/// The member name is lowercased, e.g. Fire gives "scap_side_fire".
	/// </summary>
	public static string GetEffectMobPropertyTexture(EUtil.MobProperty p) { return "scap_side_" + p.ToString().ToLower(); }

	public static string GetUIMobMainTexture(EUtil.MobMainType t)
	{
		switch (t)
		{
			case EUtil.MobMainType.Support: return "icon_01";
			case EUtil.MobMainType.Attack: return "icon_04";
			case EUtil.MobMainType.Defense: return "icon_07";
			default: return "icon_10";
		}
	}

	public static string GetUIMobSubTexture(EUtil.MobSubType t)
	{
		switch (t)
		{
			case EUtil.MobSubType.Nature: return "icon_00";
			case EUtil.MobSubType.Animal: return "icon_03";
			case EUtil.MobSubType.Human: return "icon_06";
			case EUtil.MobSubType.Heaven: return "icon_09";
			default: return "icon_12";
		}
	}

	public static string GetTeamEffectIconName(PartyData.PartyType type, int value)
	{
		switch (type)
		{
			case PartyData.PartyType.Property: return GetUIMobAttrTexture((EUtil.MobProperty)value);
			case PartyData.PartyType.MainType: return GetUIMobMainTexture((EUtil.MobMainType)value);
			case PartyData.PartyType.SubType: return GetUIMobSubTexture((EUtil.MobSubType)value);
			// Any other party type treats value as a star rating, clamped as in GetRatingTexture.
			default: return GetRatingTexture(value);
		}
	}

	// 팀 전투력(5개 수치의 합)으로 정한 등급 스프라이트
	static string[] ranks = { "F", "E", "D", "C", "B", "A", "S" };
	public static string GetRank(float hp, float atk, float def, float cri, float skill)
	{
		float power = hp + atk + def + cri + skill;
		int rank = 0;
		// Thresholds double from 1000: below 1000 is F, 1000 E, 2000 D, 4000 C, 8000 B, 16000 A
		// and 32000 or more S, so a power of 5000 gives "class_C".
		for (float limit = 1000f; rank < ranks.Length - 1 && power >= limit; limit *= 2f)
			rank++;
		return "class_" + ranks[rank];
	}

	// 5개 수치를 가장 큰 값 기준 오각형 그래프로 만든다
	public static Mesh CreateMesh(float z, params float[] values)
	{
		// Max throws on an empty values array.
		float max = values.Max();
		Vector3[] vertices = new Vector3[values.Length + 1];
		int[] triangles = new int[values.Length * 3];
		vertices[0] = new Vector3(0f, 0f, z);
		for (int i = 0; i < values.Length; i++)
		{
			// Vertex 0 is the centre; the first spoke points straight up at 90 degrees and later
			// ones step clockwise by 360/n, 72 degrees for five values.
			double angle = (90.0 - 360.0 / values.Length * i) * Math.PI / 180.0;
			// Radii are relative to the largest value: 50 and 100 give 0.5 and 1; when the largest
			// is 0 or less every spoke collapses onto the centre.
			float r = max > 0f ? values[i] / max : 0f;
			vertices[i + 1] = new Vector3((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r, z);
			triangles[i * 3] = 0;
			triangles[i * 3 + 1] = i + 1;
			// Each triangle joins the centre, spoke i and the next spoke, the last one wrapping to
			// vertex 1 to close the shape.
			triangles[i * 3 + 2] = (i + 1) % values.Length + 1;
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		return mesh;
	}

	// 판매가: 스티커 등급과 옵션 수
	public static int ItemSellPrice(Item item)
	{
		// Rating value 2 with three options gives 100 * 3 * 3 = 900; an item with no options sells
		// for 0.
		return 100 * ((int)item.Rating + 1) * (item.AbilitySets.Count + item.PassiveAbilitySets.Count);
	}

	// 전투
	public static EUtil.MobSlot GetHeroSlot(int index) { return (EUtil.MobSlot)(index + 1); }

	static float HeroStat(UserManager.HeroInfo hero, EUtil.AttributeType type)
	{
		switch (type)
		{
			case EUtil.AttributeType.Hp: return hero.Hp;
			case EUtil.AttributeType.Attack: return hero.Attack;
			case EUtil.AttributeType.Defense: return hero.Defense;
			case EUtil.AttributeType.CriticalPercent: return hero.CriticalPercent;
			case EUtil.AttributeType.CriticalDamage: return hero.CriticalDamage;
			case EUtil.AttributeType.CriticalResist: return hero.CriticalResist;
			// Avoid and Accuracy come from the mob table, where Value throws for an unknown
			// MobIndex; the default also serves any type not listed.
			case EUtil.AttributeType.Avoid: return MobData.I.GetMobInfo(hero.MobIndex).Value.Avoid;
			default: return MobData.I.GetMobInfo(hero.MobIndex).Value.Accuracy;
		}
	}

	// 장착한 스티커의 옵션 합 (ItemAbility와 AttributeType은 같은 순서)
	public static float GetAddValueFromHeroItem(UserManager.HeroInfo hero, EUtil.ItemAbility ability, List<Item> inventory)
	{
		float add = 0f;
		foreach (Item item in inventory)
		{
			// Only items in the hero's three equip slots count.
			if (item.ItemAccountID != hero.EquipItem0 && item.ItemAccountID != hero.EquipItem1 && item.ItemAccountID != hero.EquipItem2)
				continue;
			List<ItemAbilityData.AbilityInfo> abilities = new List<ItemAbilityData.AbilityInfo>(item.AbilitySets);
			abilities.AddRange(item.PassiveAbilitySets);
			foreach (ItemAbilityData.AbilityInfo a in abilities)
			{
				if (a.StatCategory != ability)
					continue;
				// Percent options apply only to abilities up to Defence, as a percent of the
				// hero's base stat through the shared enum order: base Attack 200 with 10 gives
				// 20; all other options add AddValue as it is.
				add += a.AddType == EUtil.ItemAddType.PercentInc && ability <= EUtil.ItemAbility.Defence ? HeroStat(hero, (EUtil.AttributeType)ability) * a.AddValue / 100f : a.AddValue;
			}
		}
		return add;
	}

	// 패시브 버프(리더, 군주, 영웅, 동료 효과) 중 대상이 맞는 것의 합. 액티브 버프는 전투 중 State가 적용한다
	public static float GetAddValuePassiveBuff(int deck, int team, UserManager.HeroInfo hero, EUtil.AttributeType type, List<int> buffs, bool isHero)
	{
		MobData.MobInfo? mob = MobData.I.GetMobInfo(hero.MobIndex);
		float add = 0f;
		if (mob == null)
			return add;
		foreach (int index in buffs)
		{
			// -1 marks an empty buff slot.
			BuffData.BuffInfo? buff = index == -1 ? null : BuffData.I.GetBuffInfo(index);
			if (buff == null || buff.Value.BuffType == EUtil.BuffType.ActiveBuff)
				continue;
			// Only the first target entry is checked; a None field accepts any mob, and a set
			// field must equal the hero's mob.
			BuffData.BuffTargetInfo target = buff.Value.BuffTargetInfo[0];
			if ((target.Property != EUtil.MobProperty.None && target.Property != mob.Value.eProperty)
				|| (target.MainType != EUtil.MobMainType.None && target.MainType != mob.Value.eMainType)
				|| (target.SubType != EUtil.MobSubType.None && target.SubType != mob.Value.eSubType))
				continue;
			foreach (BuffData.BuffAttributeInfo att in buff.Value.BuffAttType)
			{
				if (att.AttrType == type)
					add += att.AddType == EUtil.BuffAddType.PercentInc ? HeroStat(hero, type) * att.AddValue / 100f : att.AddValue;
			}
		}
		return add;
	}

	// 팀에 같은 주타입 몬스터가 없는가
	public static bool CheckNotSameTemMobMainTypeInTeam(int deck, int team, bool isHero)
	{
		List<EUtil.MobMainType> types = new List<EUtil.MobMainType>();
		// Four hero slots are checked; empty ones, null or MobIndex -1, are skipped, and the first
		// repeated main type returns false.
		for (int i = 0; i < 4; i++)
		{
			// isHero reads the player's own deck; otherwise the hero comes from the other user's
			// team at that index.
			UserManager.HeroInfo hero = isHero ? Managers.I.UserInfo.GetHero(deck, team, i) : Managers.I.UserInfo.OtherUserInfoData.deckInfos[team].heros[i];
			if (hero == null || hero.MobIndex == -1)
				continue;
			EUtil.MobMainType mainType = MobData.I.GetMobInfo(hero.MobIndex).Value.eMainType;
			if (types.Contains(mainType))
				return false;
			types.Add(mainType);
		}
		return true;
	}

	// 라운드를 겨루는 대전(PvP, 길드전, 토너먼트: BattleManager가 함께 다루는 3판 2승제)인가
	public static bool IsVersusBattle()
	{
		EUtil.BattleType type = Managers.I.Battle.MainBattleType;
		return type == EUtil.BattleType.Pvp || type == EUtil.BattleType.GuildBattle || type == EUtil.BattleType.Tournament;
	}

	// 적이 모두 죽었고 마지막 존이면 클리어 (던전 외에는 한 존)
	public static bool CheckZoneClear()
	{
		// Any enemy still in battle means the zone is not clear.
		if (Managers.I.Mob.NowBattleEnemyList.Count > 0)
			return false;
		if (IsVersusBattle())
			return Managers.I.Battle.TournamentWinHero >= 1; // 3판 2승제: 이번이 두 번째 승리
		// Non-dungeon battles clear once the enemies are gone; a dungeon clears only in its last
		// zone, e.g. index 3 of 3 zones.
		return Managers.I.Battle.MainBattleType != EUtil.BattleType.Dungeon
			|| MapData.I.GetMapZoneCount(Managers.I.Map.CurrentMapID) == Managers.I.Map.NowFightZoneIndx;
	}

	// 전투 영웅이 보유 영웅과 다르면(변조) true
	public static bool CheckCH()
	{
		foreach (Body body in Managers.I.Mob.HeroList)
		{
			// Battle heroes missing from the user's list are skipped; a different mob index or
			// level on any listed one returns true.
			UserManager.HeroInfo hero = Managers.I.UserInfo.GetHero(body.Stat.MyData.MobAccountID);
			if (hero != null && (hero.MobIndex != body.Stat.MyData.Index || hero.MobLevel != body.Stat.Level))
				return true;
		}
		return false;
	}

	public static EUtil.Offense GetOffenseType(EUtil.AttackType attackType, EUtil.EMobState state)
	{
		bool isSkill = state == EUtil.EMobState.Skill;
		switch (attackType)
		{
			// Each attack type has an attack and a skill variant, picked by whether the state is
			// Skill.
			case EUtil.AttackType.DashAttack: return isSkill ? EUtil.Offense.DashSkill : EUtil.Offense.DashAttack;
			case EUtil.AttackType.RangeAttack: return isSkill ? EUtil.Offense.RangeSkill : EUtil.Offense.RangeAttack;
			case EUtil.AttackType.BuffAttack: return isSkill ? EUtil.Offense.BuffSkill : EUtil.Offense.BuffAttack;
			case EUtil.AttackType.DeBuffAttack: return isSkill ? EUtil.Offense.DeBuffSkill : EUtil.Offense.DeBuffAttack;
			default: return EUtil.Offense.None;
		}
	}

	// 스킬 모드의 애니메이션 이름 (MobData의 Skill0Name/Skill1Name)
	public static string GetPlaySkillAniName(Body body)
	{
		return body.SkillMode == EUtil.SkillModeType.Skill01 ? body.Stat.MyData.Skill1Name : body.Stat.MyData.Skill0Name;
	}

	public static EUtil.SkillModeType GetPlaySkillAniType(Body body)
	{
		if (body.SkillMode == EUtil.SkillModeType.None)
			return body.SkillMode;
		string name = GetPlaySkillAniName(body);
		// A skill named "Skill00" or "Skill01" sets the mode; any other name keeps SkillMode, so
		// mode Skill01 with Skill1Name "Skill00" returns Skill00.
		if (name == "Skill00")
			return EUtil.SkillModeType.Skill00;
		return name == "Skill01" ? EUtil.SkillModeType.Skill01 : body.SkillMode;
	}

	// 현재 공격/스킬의 히트 이펙트
	public static EffectData.EffectInfo? GetEffectData(Body body, EUtil.EOrderType order)
	{
		// 일반 공격 오더는 AttackData, 스킬 오더는 스킬 모드의 스킬
		bool attack = order == EUtil.EOrderType.Attack || order == EUtil.EOrderType.RangeAttack || order == EUtil.EOrderType.BuffAttack || order == EUtil.EOrderType.DashAttack;
		// A skill order while SkillMode is neither Skill00 nor Skill01 falls back to AttackData.
		SkillData.SkillInfo info = attack ? body.Stat.AttackData : body.SkillMode == EUtil.SkillModeType.Skill00 ? body.Stat.SkillData0
			: body.SkillMode == EUtil.SkillModeType.Skill01 ? body.Stat.SkillData1 : body.Stat.AttackData;
		return EffectData.I.GetEffect(info.ImageName);
	}

	// EffectInfo.keyPoint 순서의 더미
	public static Transform GetBodyDummy(Body body, int keyPoint)
	{
		Transform[] dummies = { body.effect_dummy_00, body.effect_dummy_01, body.effect_dummy_02, body.effect_dummy_top, body.effect_dummy_Defense,
			body.effect_dummy_Rwep00, body.effect_dummy_Lwep00, body.effect_dummy_mouth00, body.effect_dummy_Rhand00, body.effect_dummy_Lhand00,
			body.effect_dummy_Rfoot00, body.effect_dummy_Lfoot00, body.effect_dummy_boss };
		// keyPoint 0 through 12 picks from the list in this order, e.g. 3 is the top dummy;
		// anything outside that range gives effect_dummy_non.
		return keyPoint >= 0 && keyPoint < dummies.Length ? dummies[keyPoint] : body.effect_dummy_non;
	}
}
