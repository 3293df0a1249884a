/*
 * Receives camera animation events for battles and runs what each moment needs: the capture roll
 * on a clicked monster, the end-of-battle report, the quest escape and capture scenes, and a chain
 * of pre-battle dialogue shots. Most methods read and set shared flags on CFunc, such as
 * isCameraAni, and reach game state through SingletonMono<Managers>.I. The dialogue chain stores a
 * talk target in CFunc.eTalkTarget and shows a speech bubble. After one second, AutoBattleTalk
 * uses that target to pick the next camera clip by name and play it. Timed steps run as coroutines
 * on this component, so they stop if its GameObject is deactivated or destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraEvent : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Rolls a capture attempt against Mob.CheckClickMob and does nothing when no monster is
    /// selected. It hides the capture markers and that monster's HP mark, then rolls and computes a
    /// success percent. It spawns the hunt effect and passes the outcome to the effect's
    /// CaptureTime component. A success resets UserInfo.HuntFailCount and a failure increments it.
    /// </summary>
    public void CaptureStartEvent()
    {
        if (SingletonMono<Managers>.I.Mob.CheckClickMob)
        {
            CFunc.ActiveAllCapture(false, SingletonMono<Managers>.I.Mob.CheckClickMob);
            SingletonMono<Managers>.I.Mob.DeleteHpMark(SingletonMono<Managers>.I.Mob.CheckClickMob.name);
            // Range with int arguments excludes the upper bound, so the roll is 0 to 99. The
            // attempt succeeds when the roll is less than or equal to the percent, so a percent of
            // 0 still wins on a roll of 0.
            int randomValue = UnityEngine.Random.Range(0, 100);

            float finalPercent = 0.0f;

            // Only ratings below 5 get a chance from CaptureData; for any other rating
            // finalPercent stays 0.
            if (SingletonMono<Managers>.I.Mob.CheckClickMob.Stat.MyData.Rating < 5)
            {
                // Value throws InvalidOperationException if GetRating returns null for this
                // rating.
                CaptureData.CaptureInfo? info = CaptureData.I.GetRating(
                    SingletonMono<Managers>.I.Mob.CheckClickMob.Stat.MyData.Rating);
                // The chance grows with the cube of the missing HP fraction: Base + (1 -
                // HP/MaxHP)^3 * Coefficient. With Base 10, Coefficient 50 and Max 40, full HP
                // gives 10. Zero HP gives 60, which the Max check below caps to 40.
                finalPercent = info.Value.Base
                    + (float) Math.Pow(
                        1.0f - (SingletonMono<Managers>.I.Mob.CheckClickMob.Stat.HP
                            / SingletonMono<Managers>.I.Mob.CheckClickMob.Stat.MaxHP), 3)
                    * info.Value.Coefficient;
                if (finalPercent > info.Value.Max)
                {
                    finalPercent = info.Value.Max;
                }
            }

            // Keeps the percent within 0..100 whatever the table values are.
            if (finalPercent > 100.0f)
            {
                finalPercent = 100.0f;
            }
            else if (finalPercent < 0.0f)
            {
                finalPercent = 0.0f;
            }

            // Bosses get -1 after clamping, so the roll, which is never below 0, can never
            // succeed.
            if (SingletonMono<Managers>.I.Mob.CheckClickMob.IsBoss)
            {
                finalPercent = -1;
            }

            // The cast truncates, e.g. 16.9 becomes 16.
            int percent = (int) finalPercent;

            GameObject captureEffect =
                (GameObject) Instantiate(Resources.Load("Effect/hunt"));
            captureEffect.name = "hunt";
            Debug.Log(
                "Capture HP => " + SingletonMono<Managers>.I.Mob.CheckClickMob.Stat.HP + "@@@"
                + SingletonMono<Managers>.I.Mob.CheckClickMob.Stat.MaxHP);
            Debug.Log("Capture Percent => " + percent + "% //" + randomValue);
            if (randomValue <= percent)
            {
                // The effect is started at the monster's parent position, with true passed for a
                // success and false below for a failure.
                captureEffect.GetComponent<CaptureTime>().Init(
                    SingletonMono<Managers>.I.Mob.CheckClickMob.transform.parent.position, true);
                SingletonMono<Managers>.I.UserInfo.HuntFailCount = 0;
            }
            else
            {
                captureEffect.GetComponent<CaptureTime>().Init(
                    SingletonMono<Managers>.I.Mob.CheckClickMob.transform.parent.position, false);
                SingletonMono<Managers>.I.UserInfo.HuntFailCount++;
            }

            captureEffect.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }

    /// <summary>
    /// Leaves capture mode: clears the capture, camera-animation and hunter-button flags and
    /// removes every monster mark. The capture button is shown again when Mob.CheckHPDown reports
    /// true.
    /// </summary>
    public void CaptureEndEvent()
    {
        CFunc.isCaptureMode = false;
        CFunc.isCameraAni = false;
        SingletonMono<Managers>.I.UserInfo.HunterBtnClick = false;
        SingletonMono<Managers>.I.Mob.DeleteAllMobMark();
        if (SingletonMono<Managers>.I.Mob.CheckHPDown() && !SingletonMono<Managers>.I.UserInfo.HunterBtnClick)
        {
            CFunc.GetHUDC().VisibleCaptureButton(true);
        }
    }

    // 퀘스트 카메라 퀘스트 마지막 카메라 연출
    public void QuestCameraEvent()
    {
        // Turns off auto play and marks a camera animation as running before the quest's final
        // camera clip plays.
        CFunc.isAuto = false;
        CFunc.isCameraAni = true;
        GameObject go = Camera.main.gameObject;

        string strClipName = "quest_boss_escape_11";
        // Selects the clip named quest_boss_escape_11 among the camera's animation states; if none
        // matches, Play runs whatever clip was already set.
        foreach (AnimationState state in go.animation)
        {
            if (strClipName.Equals(state.clip.name))
            {
                go.animation.clip = state.clip;
                break;
            }
        }

        go.animation.Play();
    }

    // 퀘스트 이벤트에서 시작 전 카메라 연출시 실행되는 이벤트
    public void QuestEventStartCamera()
    {
        // 대전투를 위한 이벤트
        if (SingletonMono<Managers>.I.Battle.IsQuest)
        {
            // Quest 52 plays the escape scene and quest 55 the capture scene, both on the object
            // named Valkyrie_4 after hiding the battle UI. Other quests do nothing here.
            if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 52)
            {
                CFunc.GetHUDC().BattleUIVisible(false);

                Transform valkyrieMob = GameObject.Find("Valkyrie_4").transform;
                if (valkyrieMob != null)
                {
                    StartCoroutine(EscapeQuestEventAfter(valkyrieMob));
                }
            }
            else if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 55)
            {
                CFunc.GetHUDC().BattleUIVisible(false);
                Transform aiMob = GameObject.Find("Valkyrie_4").transform;
                if (aiMob != null)
                {
                    StartCoroutine(CaptureQuestEventAfter(aiMob));
                }
            }
        }
    }

    /// <summary>
    /// Timed escape scene of about 4.5 seconds. After 1 s it shows the battle talk bubble with text
    /// 303 for 2.5 s, then hides it and spawns a teleport effect at the target. It destroys the
    /// target, waits 1 s, removes the effect and opens UIQuestEvent.
    /// </summary>
    private IEnumerator EscapeQuestEventAfter(Transform target)
    {
        yield return new WaitForSeconds(1.0f);

        Transform tMark = CFunc.GetHUDC().GetBattleTalk();
        tMark.gameObject.SetActive(true);
        tMark.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("303");

        yield return new WaitForSeconds(2.5f);

        Transform t = CFunc.GetHUDC().GetBattleTalk();
        tMark.gameObject.SetActive(false);

        Body pBody = target.GetComponent<Body>();

        GameObject effect = (GameObject) Instantiate(Resources.Load("Effect/teleport"));
        effect.name = "return2";
        effect.transform.position = pBody.transform.position;

        // The target is destroyed only after its position has been copied to the effect.
        Destroy(target.gameObject);

        yield return new WaitForSeconds(1.0f);
        Destroy(effect);
        UIQuestEvent.SetActive(true);
    }

    /// <summary>
    /// Capture scene with the same pattern. After 1 s it spawns the HuntQuestEvent effect at the
    /// target, turned 180 degrees. It removes the target 1.9 s later, and 1 s after that removes
    /// the effect and opens UIQuestEvent.
    /// </summary>
    private IEnumerator CaptureQuestEventAfter(Transform target)
    {
        yield return new WaitForSeconds(1.0f);

        GameObject captureEffect = (GameObject) Instantiate(Resources.Load("Effect/HuntQuestEvent"));
        captureEffect.name = "hunt";
        captureEffect.transform.position = target.position;

        captureEffect.transform.localRotation = Quaternion.Euler(0, 180, 0);

        yield return new WaitForSeconds(1.9f);

        Destroy(target.gameObject);

        yield return new WaitForSeconds(1.0f);
        Destroy(captureEffect);
        UIQuestEvent.SetActive(true);
    }

    public void BossStartEvent()
    {
    }

    public void BossEndEvent()
    {
    }

    public void EndEvent()
    {
    }

    private IEnumerator SetUIMode()
    {
        // WaitForEndOfFrame resumes after the current frame has been rendered, so the result UI
        // mode switch lands after that frame.
        yield return new WaitForEndOfFrame();
        CFunc.BattleResultUIMode();
    }

    /// <summary>
    /// Reports a won battle. It vibrates if the BattleEndVib option is 1 and schedules the result
    /// UI mode. It then picks one report, checking battle type first and dungeon type second: guild
    /// battle, PvP, tournament, and non-quest exploration by dungeon type. For quests it sends a
    /// daily or piece dungeon clear, and otherwise a quest clear for UserInfo.QuestNum.
    /// </summary>
    public void ResultEvent()
    {
        if (CFunc.GetOption().gameOption.BattleEndVib == 1)
        {
            Handheld.Vibrate();
        }

        StartCoroutine(SetUIMode());

        if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
        {
            // 길드전
            SingletonMono<Managers>.I.Web.SendEndAttackGuild(
                SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID,
                SingletonMono<Managers>.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Win);
            // Cleared only after the send call above has read accountID from it.
            SingletonMono<Managers>.I.UserInfo.OtherUserInfoData = null;
        }
        else if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
        {
            // pvp
            if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Friend)
            {
                // Friend duels send nothing to the server; the result window opens locally as a
                // win, with the current duel score and rank as the before values.
                UIPvpResult.ResultInfo resultInfo = new UIPvpResult.ResultInfo();
                resultInfo.isWin = true;
                resultInfo.beforeDuelScore = SingletonMono<Managers>.I.UserInfo.DuelScore;
                resultInfo.beforeRank = SingletonMono<Managers>.I.UserInfo.DuelRanking;
                UIPvpResult.SetActive(true, resultInfo, false);
            }
            else
            {
                // Other PvP modes report the win to the server with the opponent's account ID.
                SingletonMono<Managers>.I.Web.SendEndPvp(
                    SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID,
                    SingletonMono<Managers>.I.Battle.PvpMode, true);
            }
        }
        else if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
        {
            // Tournament opens the result window straight away with a win flag.
            UIResult.SetActive(true, true, 0, 0, 0, false, false, false, null);
        }
        else if (SingletonMono<Managers>.I.Battle.IsQuest == false)
        {
            // 탐색모드
            if (EUtil.DungeonType.Normal == SingletonMono<Managers>.I.Battle.DungeonType)
            {
                // An exploration battle whose dungeon type is not Normal, Daily or Piece sends no
                // report.
                SingletonMono<Managers>.I.Web.SendDungeonClear();
            }
            else if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
            {
                SingletonMono<Managers>.I.Web.SendDailyDungeonClear();
            }
            else if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece)
            {
                SingletonMono<Managers>.I.Web.SendPieceDungeonClear();
            }
        }
        else if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
        {
            // 일일 던전
            SingletonMono<Managers>.I.Web.SendDailyDungeonClear();
        }
        else if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece)
        {
            SingletonMono<Managers>.I.Web.SendPieceDungeonClear();
        }
        else
        {
            // 퀘스트
            SingletonMono<Managers>.I.Web.SendQuestClear(SingletonMono<Managers>.I.UserInfo.QuestNum);
        }
    }

    // 대전투를 위한 카메라 연출
    public void daesa_camera_start_enemy()
    {
        // First shot of the pre-battle dialogue. It stores Rival as the talk target and shows the
        // current map NPC's Dialogue_1 in the talk bubble. After one second, AutoBattleTalk moves
        // on.
        CFunc.eTalkTarget = EUtil.BattleTalkTarget.Rival;

        Transform tMark = CFunc.GetHUDC().GetBattleTalk();
        tMark.gameObject.SetActive(true);

        // Value throws if no master info exists for Map.CurrentMapNPC.
        MasterData.MasterInfo? info = MasterData.I.GetMasterInfo(
            SingletonMono<Managers>.I.Map.CurrentMapNPC);
        tMark.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(info.Value.Dialogue_1);
        StartCoroutine(AfterNext());
    }

    public void daesa_camera_enemy_player()
    {
        // Second shot: the player's line, text key Text_447, with My as the talk target.
        CFunc.eTalkTarget = EUtil.BattleTalkTarget.My;

        Transform tMark = CFunc.GetHUDC().GetBattleTalk();
        tMark.gameObject.SetActive(true);

        tMark.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_447");

        StartCoroutine(AfterNext());
    }

    public void daesa_camera_player_enemy()
    {
        // Third shot: the NPC's Dialogue_2, with RivalTwo as the talk target.
        CFunc.eTalkTarget = EUtil.BattleTalkTarget.RivalTwo;

        Transform tMark = CFunc.GetHUDC().GetBattleTalk();
        tMark.gameObject.SetActive(true);

        MasterData.MasterInfo? info = MasterData.I.GetMasterInfo(
            SingletonMono<Managers>.I.Map.CurrentMapNPC);

        tMark.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(info.Value.Dialogue_2);

        StartCoroutine(AfterNext());
    }

    public void daesa_camera_enemy_start()
    {
        // Final shot: brings the battle UI back and finishes setup in LastTalk.
        CFunc.GetHUDC().BattleUIVisible(true);
        StartCoroutine(LastTalk());
    }

    private IEnumerator LastTalk()
    {
        // After 0.3 s it sets up the tournament UI or, for guild battle and PvP, the PvP UI. It
        // then clears isCameraAni and plays the rival's Call animation if a rival exists.
        yield return new WaitForSeconds(0.3f);
        if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
        {
            CFunc.GetHUDC().SettingTournamentUI();
        }
        else if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle
            || SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
        {
            CFunc.GetHUDC().SettingPvpUI();
        }

        CFunc.isCameraAni = false;

        if (SingletonMono<Managers>.I.Mob.Rival)
        {
            SingletonMono<Managers>.I.Mob.Rival.SetRivalAni("Call");
        }
    }

    private IEnumerator AfterNext()
    {
        // Leaves the current line on screen for one second before the camera moves on.
        yield return new WaitForSeconds(1.0f);
        AutoBattleTalk();
    }

    /// <summary>
    /// Hides the talk bubble and plays the camera clip for the next shot. Rival leads to
    /// daesa_camera_enemy_player, My to daesa_camera_player_enemy and RivalTwo to
    /// daesa_camera_enemy_start, the same names as the methods above. In a PvP battle that has
    /// already ended it returns at once and leaves the bubble as it is.
    /// </summary>
    public void AutoBattleTalk()
    {
        if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
        {
            if (SingletonMono<Managers>.I.Battle.EndPvp == true)
            {
                return;
            }
        }
        
        Transform tTalk = CFunc.GetHUDC().GetBattleTalk();
        tTalk.gameObject.SetActive(false);

        GameObject go = Camera.main.gameObject;

        if (CFunc.eTalkTarget == EUtil.BattleTalkTarget.Rival)
        {
            string strClipName = "daesa_camera_enemy_player";
            foreach (AnimationState state in go.animation)
            {
                if (strClipName.Equals(state.clip.name))
                {
                    go.animation.clip = state.clip;
                    break;
                }
            }

            go.animation.Play();
        }
        else if (CFunc.eTalkTarget == EUtil.BattleTalkTarget.My)
        {
            string strClipName = "daesa_camera_player_enemy";
            foreach (AnimationState state in go.animation)
            {
                if (strClipName.Equals(state.clip.name))
                {
                    go.animation.clip = state.clip;
                    break;
                }
            }

            go.animation.Play();
        }
        else if (CFunc.eTalkTarget == EUtil.BattleTalkTarget.RivalTwo)
        {
            string strClipName = "daesa_camera_enemy_start";
            foreach (AnimationState state in go.animation)
            {
                if (strClipName.Equals(state.clip.name))
                {
                    go.animation.clip = state.clip;
                    break;
                }
            }

            go.animation.Play();
        }
    }

    // pvp에서 띄어지는 카메라
    public void pvp_start_ani()
    {
        // Starts the PvP intro: marks a camera animation as running and hides the battle UI. Both
        // are undone later by daesa_camera_enemy_start and LastTalk.
        CFunc.isCameraAni = true;
        CFunc.GetHUDC().BattleUIVisible(false);
        daesa_camera_start_enemy();
    }

    // 그라운드 보스 시작시 카메라 이펙트
    public void ground_boss_camera_ani()
    {
        // The boss start and escape hooks clear isCameraAni before handing over to BossRaid; the
        // action hook below leaves the flag as it is.
        CFunc.isCameraAni = false;
        SingletonMono<Managers>.I.BossRaid.PlayBossRaid();
    }

    //도망시 카메라
    public void ground_boss_escape_camera_ani()
    {
        CFunc.isCameraAni = false;
        SingletonMono<Managers>.I.BossRaid.EndPlayBossRaid();
    }

    // 패턴1, 3 카메라 이펙트
    public void ground_boss_action_camera_ani()
    {
        SingletonMono<Managers>.I.BossRaid.ActionCameraBossRaid();
    }
}
