/*
 * Shows the round banner as a single live instance. SetActive(true) loads and attaches the prefab
 * if none is live. Start then shows the next round number and removes the banner after 1.5 s; in
 * versus battles it also resets the teams and has the rival play Call.
 */
using UnityEngine;
using System.Collections;

public class UIRoundFight : MonoBehaviour
{
    private static UIRoundFight s_inst = null;
    private static UIRoundFight Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIRoundFight", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIRoundFight";
                CFunc.UIChildAttach(go);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            // s_inst is filled by OnEnable, which Unity runs during Instantiate when the prefab is
            // active; otherwise this returns null.
            return s_inst;
        }
    }

    EUtil.RoundType eType = EUtil.RoundType.All;
    int nPlayedRound = 0;   // 지금까지 치른 라운드 수

    void OnEnable()
    {
        s_inst = this;
    }

    void OnDisable()
    {
        s_inst = null;
    }

    // 다음 라운드 표시 후 사라짐
    IEnumerator Start()
    {
        transform.FindChild("Round").GetComponent<UILabel>().text = string.Format("ROUND {0}", nPlayedRound + 1);
        transform.FindChild("Fight").gameObject.SetActive(eType == EUtil.RoundType.All);
        yield return new WaitForSeconds(1.5f);
        // Destroy takes effect only at the end of the frame, so the rest of this coroutine still
        // runs.
        SetActive(false, eType, 0);
        // 대전: 다음 라운드의 내 팀을 준비하고 상대가 다음 팀을 소환한다
        if (CFunc.IsVersusBattle())
        {
            Managers.I.Mob.TournamentGameReSetting();
            Managers.I.Battle.AllDieCheck = false;
            Managers.I.Mob.IsRivalSpawn = false;
            Managers.I.Mob.Rival.SetRivalAni("Call");
        }
    }

    public static void SetActive(bool bActive, EUtil.RoundType type, int playedRound)
    {
        UIRoundFight inst = null;
        if (bActive)
        {
            inst = Inst;
            inst.eType = type;
            inst.nPlayedRound = playedRound;
        }
        else
        {
            inst = s_inst;
            if (inst)
            {
                if (inst.gameObject.activeSelf)
                    inst.gameObject.SetActive(false);
                // Deactivating first runs OnDisable, which clears s_inst, so a new banner can be
                // made at once.
                Destroy(inst.gameObject);
            }
        }
    }
}
