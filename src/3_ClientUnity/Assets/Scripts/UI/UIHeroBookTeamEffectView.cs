/*
 * Shows a scrollable list of team (party) effects for the hero book, either the effects the
 * selected hero can take part in or those the current deck's team triggers. A static show/hide API
 * creates the prefab on demand and destroys it on close. The single live instance is tracked
 * through s_inst, which OnEnable sets and OnDisable clears. After creation, Start fills the fixed
 * labels and then builds the list once through TeamLoadCard. Each list row's name, four passive
 * descriptions and member cards or icons are filled in a per-item callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIHeroBookTeamEffectView : MonoBehaviour
{
    public enum TeamEffectOpenType
    {
        CanUseEffect,
        CurrentTeamEffect,
    };

    /// <summary>
    /// The one live view, or null; set while the object is enabled, so it also serves as the "is
    /// open" check.
    /// </summary>
    private static UIHeroBookTeamEffectView s_inst = null;

    private UIPanel TeamPanel;

    /// <summary>
    /// Chosen before activation by SetActive and read once in TeamLoadCard to pick the data source.
    /// </summary>
    private UIHeroBookTeamEffectView.TeamEffectOpenType effectOpenType;

    private static UIHeroBookTeamEffectView Inst
    {
        get
        {
            // Instantiating an active prefab runs OnEnable at once, which stores the new component
            // in s_inst, so the getter can return it without a GetComponent call.
            if (s_inst == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIHeroBookTeamEffectView", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIHeroBookTeamEffectView";
                CFunc.UIChildAttach(go);
                go.transform.localPosition = Vector3.one;
                go.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    public static UIHeroBookTeamEffectView GetInst()
    {
        return s_inst;
    }

    void OnEnable()
    {
        s_inst = this;
    }

    void OnDisable()
    {
        s_inst = null;
    }

    public static bool GetActive()
    {
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    public static void SetActive(bool bActive, TeamEffectOpenType effectType = TeamEffectOpenType.CanUseEffect)
    {
        UIHeroBookTeamEffectView inst = null;

        if (bActive)
        {
            inst = UIHeroBookTeamEffectView.Inst;
            // The mode must be set here, before Start runs TeamLoadCard, or the list would be
            // built for the default mode.
            inst.effectOpenType = effectType;
            inst.gameObject.SetActive(true);
        }
        else
        {
            inst = s_inst;
            // UnityEngine.Object's bool conversion treats both null and already-destroyed objects
            // as false, so closing twice simply returns.
            if (inst == false)
                return;

            // Deactivating first runs OnDisable and clears s_inst immediately, rather than waiting
            // for Destroy to take effect at the end of the frame.
            if (inst.gameObject.activeSelf)
                inst.gameObject.SetActive(false);

            Destroy(inst.gameObject);
        }
    }

    void Start()
    {
        // TeamPanel must be cached before TeamLoadCard, which reads its UIScrollView2.
        TeamPanel = transform.FindChild("CardView").GetComponent<UIPanel>();

        InitString();

        TeamLoadCard();
    }

    void InitString()
    {
        transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_392");
        transform.FindChild("AllPartyBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_688");
    }

    void TeamLoadCard()
    {
        UIScrollView2 Grid = TeamPanel.GetComponent<UIScrollView2>();
        // Clears rows from any earlier build so the list holds only the entries returned below.
        Grid.RemoveAll();

        // 【보유영웅에 따른 진영 리스트】
        List<PartyData.PartyInfo> teamList = null;
        if (effectOpenType == TeamEffectOpenType.CanUseEffect)
        {
            teamList = PartyData.I.GetCanUserPartyInfo(CFunc.GetUICM().SelectHeroBookIndex);
        }
        else
        {
            // 【현재 팀에 따른 진영 리스트】
            int deckIdx = CFunc.GetUICM().SelectDeck;
            int teamIdx = CFunc.GetUICM().SelectTeam;

            // Each of the team's four slots is resolved to a mob index, and an empty slot (no hero
            // found) becomes -1. For example, heroes in slots 0 and 2 only give { m0, -1, m2, -1
            // }.
            UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(deckIdx, teamIdx);
            UserManager.HeroInfo hero0 = SingletonMono<Managers>.I.UserInfo.GetHero(teamInfo.mobAccountIndex0);
            UserManager.HeroInfo hero1 = SingletonMono<Managers>.I.UserInfo.GetHero(teamInfo.mobAccountIndex1);
            UserManager.HeroInfo hero2 = SingletonMono<Managers>.I.UserInfo.GetHero(teamInfo.mobAccountIndex2);
            UserManager.HeroInfo hero3 = SingletonMono<Managers>.I.UserInfo.GetHero(teamInfo.mobAccountIndex3);

            int mobIdx0 = hero0 != null ? hero0.MobIndex : -1;
            int mobIdx1 = hero1 != null ? hero1.MobIndex : -1;
            int mobIdx2 = hero2 != null ? hero2.MobIndex : -1;
            int mobIdx3 = hero3 != null ? hero3.MobIndex : -1;
            teamList = PartyData.I.GetPartyInfoByTeam(new int[] { mobIdx0, mobIdx1, mobIdx2, mobIdx3 });
        }

        GameObject ItemPrefab = Resources.Load("UI/UITeamEffectListItem") as GameObject;

        //! 카드 초기화
        int iTotal = teamList.Count;
        // An empty result shows the "not" label with its localized text in place of the list; any
        // result hides it.
        if (iTotal > 0)
        {
            transform.FindChild("not").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("not").GetComponent<UILabel>().text = LangData.Get("Text_423");
            transform.FindChild("not").gameObject.SetActive(true);
        }
        // The callback reads teamList[index], so the grid must call it only with indices from 0 to
        // iTotal - 1.
        Grid.Init(iTotal, (item, index) =>
        {
            PartyData.PartyInfo info = teamList[index];

            // 이름
            item.Target.transform.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(info.name);

            // 패시브
            Transform passive = item.Target.transform.FindChild("Passive");
            // Each row has four passive slots named "0" to "3", so info.passiveIndex needs at
            // least four entries. A slot is shown only when its index resolves to buff info.
            for (int i = 0; i < 4; i++)
            {
                Transform pass = passive.FindChild(i.ToString());
                int passiveIdx = info.passiveIndex[i];
                BuffData.BuffInfo? bInfo = BuffData.I.GetBuffInfo(passiveIdx);
                if (bInfo != null)
                {
                    pass.gameObject.SetActive(true);

                    UILabel lb = pass.FindChild("Label").GetComponent<UILabel>();
                    string s = LangData.GetBuff(bInfo.Value.Desc);
                    lb.text = s;
                }
                else
                {
                    pass.gameObject.SetActive(false);
                }
            }

            Transform indexed = item.Target.transform.FindChild("Index");
            Transform icon = item.Target.transform.FindChild("Icon");
            // Index-type parties show member cards, and every other type shows type icons, so
            // exactly one of the two groups is visible per row.
            indexed.gameObject.SetActive(info.type == PartyData.PartyType.Index);
            icon.gameObject.SetActive(info.type != PartyData.PartyType.Index);

            // 진영 타입에 따라 뿌려준다.
            switch (info.type)
            {
                case PartyData.PartyType.Index:
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            Transform child = indexed.FindChild(string.Format("UICardItem{0}", i));
                            int mobIdx = info.partyMember[i];
                            // For Index parties, partyMember holds mob indices; -1 hides that
                            // card, and otherwise the card is filled by SetData with its select
                            // mark turned off.
                            if (mobIdx != -1)
                            {
                                child.gameObject.SetActive(true);
                                child.FindChild("main").FindChild("select").gameObject.SetActive(false);
                                SetData(child, mobIdx);
                            }
                            else
                            {
                                child.gameObject.SetActive(false);
                            }
                        }
                    }
                    break;
                default:
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            UISprite sp = icon.FindChild(string.Format("Icon{0}", i)).GetComponent<UISprite>();
                            int iconType = info.partyMember[i];
                            // For other party types, partyMember holds an icon type that CFunc
                            // turns into a sprite name together with info.type; -1 hides that
                            // sprite.
                            if (iconType != -1)
                            {
                                sp.spriteName = CFunc.GetTeamEffectIconName(info.type, iconType);
                                sp.MakePixelPerfect();
                            }
                            else
                            {
                                sp.gameObject.SetActive(false);
                            }
                        }
                    }
                    break;
            }
        }, ItemPrefab);

        // Resetting the scroll position and refreshing the panel after filling makes the new rows
        // start from the top and draw at once.
        Grid.ResetPosition();

        TeamPanel.Refresh();
    }

    public void OnBtnClick()
    {
        // Buttons are told apart by the GameObject name of UIButton.current, so renaming the
        // buttons in the prefab breaks this dispatch.
        if (UIButton.current.gameObject.name.Equals("CloseBtn"))
        {
            SetActive(false);
        }
        else if (UIButton.current.gameObject.name.Equals("AllPartyBtn"))
        {
            // When the hero book is already open, it is only switched to mode 1. Otherwise this
            // view closes first, and then the UI manager is asked to open the hero book with
            // dictionary mode 1 preselected.
            if (UIHeroBook.GetActive())
            {
                UIHeroBook.GetInst().ChangeMode(1);
            }
            else
            {
                // 아니면 열어준다
                SetActive(false);
                CFunc.GetUICM().SelectDicMode = 1;
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBook, EUtil.MainUIMode.TopMenu);
            }
        }
    }

    void SetData(Transform t, int MobIndex)
    {
        // MobIndex must have a MobData entry, because .Value on an empty nullable throws
        // InvalidOperationException.
        MobData.MobInfo mInfo = MobData.I.GetMobInfo(MobIndex).Value;

        Transform child = t.transform.FindChild("main");
        child.gameObject.SetActive(true);
        // Image
        Texture tex = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mInfo.Icon), typeof(Texture)) as Texture;
        child.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;

        // Property
        child.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mInfo.eProperty);

        // Cost
        child.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mInfo.Cost.ToString();

        // Star
        Transform starParent = child.FindChild("Stars");
        // Seven star children named "0" to "6" are toggled so that the first Rating of them are
        // shown. For example, Rating 3 shows 0 to 2 and hides 3 to 6.
        for (int i = 0; i < 7; i++)
        {
            if (i < mInfo.Rating)
                starParent.FindChild(i.ToString()).gameObject.SetActive(true);
            else
                starParent.FindChild(i.ToString()).gameObject.SetActive(false);
        }
    }

    public void OnTeamCardClick()
    {
        Debug.Log("@@@@@");
    }

    void Update()
    {
    }
}
