/*
 * Drives a master model: Init registers it as the player's or the rival's battle master, while
 * UIInit only names, textures and poses it for UI screens. StartSkill runs PlaySkill. PlaySkill
 * plays the skill clip, waits fSkillTime and applies the skill through the mob manager. It then
 * stands again and clears IsPlaySkill and the battle's pending master skill type.
 */
using UnityEngine;
using System.Collections;

// 마스터 캐릭터 (전투의 내 마스터/상대 마스터, UI 화면의 마스터 모델)
public class Player : MonoBehaviour
{
    public float fSkillTime = 1.5f;     // 마스터 스킬 연출 시간

    private int _index = -1;
    private MasterData.MasterInfo _masterInfo;
    private EUtil.EMobState _eState = EUtil.EMobState.Stand;
    private bool _isPlaySkill = false;

    public int Index                            { get { return _index; } set { _index = value; } }
    public MasterData.MasterInfo MasterInfo     { get { return _masterInfo; } }
    public EUtil.EMobState EState               { get { return _eState; } }
    public bool IsPlaySkill                     { get { return _isPlaySkill; } }

    // UI 모드별 동작: 0 기본, 1 패배, 2 승리, 3 선택
    static readonly string[] UIAnis = { "CommonStand", "Lose", "Win", "UIWin" };

    // 전투용: 마스터 정보를 받고 MobManager에 등록
    public void Init(EUtil.PlayerType type, MasterData.MasterInfo info)
    {
        _masterInfo = info;
        _index = info.MasterIndex;
        SetTexture(info.Texture);

        if (type == EUtil.PlayerType.Player)
            Managers.I.Mob.MyPlayer = this;
        else
            Managers.I.Mob.Rival = this;

        SetAni("BattleStand");
    }

    // UI 화면용 모델
    public void UIInit(string resources, int type, string texture, string layerName = "")
    {
        name = resources;
        SetTexture(texture);
        if (!string.IsNullOrEmpty(layerName))
            CFunc.SetChildLayer(gameObject, LayerMask.NameToLayer(layerName));
        // type indexes UIAnis, so only 0 to 3 are valid; any other value throws.
        SetAni(UIAnis[type]);
    }

    void SetTexture(string texture)
    {
        Texture tex = Resources.Load(CFunc.SetString("Player/Texture/", texture), typeof(Texture)) as Texture;
        // Going through material rather than sharedMaterial gives each renderer its own material
        // copy, so other models using the same material keep their texture.
        foreach (SkinnedMeshRenderer r in GetComponentsInChildren<SkinnedMeshRenderer>())
            r.material.mainTexture = tex;
    }

    public void SetAni(string ani)
    {
        // Only Win and UIWin count as the Win state; every other clip, Lose included, counts as
        // Stand.
        _eState = (ani.Equals("Win") || ani.Equals("UIWin")) ? EUtil.EMobState.Win : EUtil.EMobState.Stand;
        GetComponent<Animation>().Play(ani);
    }

    public void SetRivalAni(string ani)
    {
        SetAni(ani);
    }

    // 소환(Call) 애니메이션 이벤트: 대전 상대의 이번 라운드 팀을 소환
    public void CallEvent()
    {
        // Only PvP, guild and tournament battles summon here; for other battle types the event
        // does nothing.
        if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp || Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
            StartCoroutine(Managers.I.Map.PvpEnemyMonsterSetting(Managers.I.Battle.CurrnetRound));
        else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
            StartCoroutine(Managers.I.Map.EnemyEventMonsterSetting(Managers.I.Battle.CurrnetRound));
    }

    public void SetVisible(bool visible)
    {
        foreach (SkinnedMeshRenderer r in GetComponentsInChildren<SkinnedMeshRenderer>())
            r.enabled = visible;
    }

    // 마스터 스킬 발동
    public void StartSkill(EUtil.SkillModeType mode)
    {
        _isPlaySkill = true;
        StartCoroutine(PlaySkill(mode));
    }

    IEnumerator PlaySkill(EUtil.SkillModeType mode)
    {
        // The clip is named after the mode, so Skill00 plays "Skill00"; the state is then forced
        // to Skill.
        SetAni(mode.ToString());
        _eState = EUtil.EMobState.Skill;
        yield return new WaitForSeconds(fSkillTime);

        // Skill00 uses ActiveSkillIndex1 and every other mode uses ActiveSkillIndex2. A null
        // lookup skips the effect but still resets the state below.
        SkillData.SkillInfo? skill = SkillData.I.GetSkill(mode == EUtil.SkillModeType.Skill00 ? _masterInfo.ActiveSkillIndex1 : _masterInfo.ActiveSkillIndex2);
        if (skill != null)
        {
            // Buff and debuff skills pass the whole skill to SetMasterBuffHit; all others deal
            // ConstantValue as master skill damage.
            if (skill.Value.attackType == EUtil.AttackType.BuffAttack || skill.Value.attackType == EUtil.AttackType.DeBuffAttack)
                Managers.I.Mob.SetMasterBuffHit(skill.Value);
            else
                Managers.I.Mob.SetDamageMasterSkill(skill.Value.ConstantValue, true);
        }

        SetAni("BattleStand");
        Managers.I.Battle.FireMasterSkillType = EUtil.SkillModeType.None;
        _isPlaySkill = false;
    }
}
