/*
 * Drives the village camera when the player talks to an NPC. It plays a per-NPC zoom-in clip and
 * hands the quest over to QuestMgr when the clip ends. On the way back it plays the matching
 * zoom-out clip and restores the village HUD. NpcCameraTalkReverse builds the out clip name from
 * the NPC name stored by NpcCameraTalk, so the two must be called in that order. After zooming
 * out, the current quest decides whether a dungeon, PvP or friend screen opens or the NPC quest
 * window is shown.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraEventVillage : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    // default / dungeon_0 / butler_0 / 이런식으로 온다
    private string szNpcName = string.Empty;

    /// <summary>
    /// Hides the NPC quest marker and the village HUD, then plays the clip named Camera_&lt;npc
    /// name&gt;_in. The clip length comes from the matching state. With no match the length stays 0
    /// and Play runs the already set clip, so SetQuest follows 0.1 s later.
    /// </summary>
    public void NpcCameraTalk(GameObject npc, int iIndex, bool isReturn)
    {
        CFunc.GetHUDC().SetActiveNpcQuest(false);
        CFunc.GetHUDC().SetVillageVisible(false);

        szNpcName = npc.name;

        GameObject go = Camera.main.gameObject;
        string strClipName = "Camera_" + npc.name + "_in";
        float fLength = 0.0f;
        foreach (AnimationState state in go.animation)
        {
            if (state.clip.name.Equals(strClipName))
            {
                go.animation.clip = state.clip;
                fLength = go.animation.clip.length;
                break;
            }
        }

        go.animation.Play();
        StartCoroutine(NpcCameraEnd(fLength, iIndex, isReturn));
    }

    private IEnumerator NpcCameraEnd(float fLength, int index, bool isReturn)
    {
        // The extra 0.1 s lets the clip finish before the quest is set; e.g. a 2 s clip calls
        // SetQuest after 2.1 s.
        yield return new WaitForSeconds(fLength + 0.1f);

        SingletonMono<Managers>.I.QuestMgr.SetQuest(index, isReturn);
    }

    public void NpcCameraTalkReverse()
    {
        CFunc.GetHUDC().SetVillageVisible(false);

        GameObject go = Camera.main.gameObject;
        float fLength = 0.0f;
        // Built from the name stored by the last NpcCameraTalk call.
        string strClipName = "Camera_" + szNpcName + "_out";
        foreach (AnimationState state in go.animation)
        {
            if (state.clip.name.Equals(strClipName))
            {
                go.animation.clip = state.clip;
                fLength = go.animation.clip.length;
                break;
            }
        }

        // Unlike the zoom-in, this clip is played by name.
        go.animation.Play(strClipName);
        StartCoroutine(NpcCameraReverseEnd(fLength));
    }

    private IEnumerator NpcCameraReverseEnd(float fLength)
    {
        // Waits out the zoom-out clip, restores the HUD, then reads the current quest
        // (UserInfo.QuestNum) and its NPC. Value throws if either lookup returns null.
        yield return new WaitForSeconds(fLength + 0.1f);
        CFunc.GetHUDC().SetActiveNpcQuest(true);
        CFunc.GetHUDC().SetVillageVisible(true);

        QuestData.QuestInfo ev =
            QuestData.I.GetQuest(SingletonMono<Managers>.I.UserInfo.QuestNum).Value;

        NpcData.NpcInfo nInfo = NpcData.I.GetNpc(ev.NpcIndex).Value;
        GameObject obj = CFunc.GetHUDC().GetNpc(nInfo.Name);

        SingletonMono<Managers>.I.Stage.SettingVillageBtn();

        // Below the quest's LimitLevel nothing opens. When QuestMgr.CheckProcessExtraQuest is
        // true, the quest type picks a screen or server request, and an unknown type does nothing.
        // Otherwise the NPC quest window opens for this quest.
        if (SingletonMono<Managers>.I.UserInfo.UserLevel >= ev.LimitLevel)
        {
            if (SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
            {
                if (ev.type.Equals("Daily"))
                {
                    // Uses the local date: Monday maps to dungeon 1 and so on through Sunday to 7.
                    // The index is set before the ready screen opens.
                    string WhatDay = DateTime.Today.DayOfWeek.ToString();
                    int iDungeonIndex = 0;
                    switch (WhatDay)
                    {
                        case "Monday":
                            iDungeonIndex = 1;
                            break;
                        case "Tuesday":
                            iDungeonIndex = 2;
                            break;
                        case "Wednesday":
                            iDungeonIndex = 3;
                            break;
                        case "Thursday":
                            iDungeonIndex = 4;
                            break;
                        case "Friday":
                            iDungeonIndex = 5;
                            break;
                        case "Saturday":
                            iDungeonIndex = 6;
                            break;
                        case "Sunday":
                            iDungeonIndex = 7;
                            break;
                    }

                    CFunc.GetUICM().SelectDungeon = iDungeonIndex;
                    CFunc.GetUICM().SetUICommand(
                        UIManager.UICommand.DailyDungeonBattleReady, EUtil.MainUIMode.TopMenu);
                }
                else if (ev.type.Equals("Expedition"))
                {
                    CFunc.GetUICM().SetUICommand(
                        UIManager.UICommand.DungeonMain, EUtil.MainUIMode.TopMenu);
                }
                else if (ev.type.Equals("Piece"))
                {
                    CFunc.GetUICM().SetUICommand(
                        UIManager.UICommand.PieceDungeon, EUtil.MainUIMode.TopMenu);
                }
                else if (ev.type.Equals("DuelContents"))
                {
                    SingletonMono<Managers>.I.Web.SendGetPvpInfo();
                }
                else if (ev.type.Equals("Friend"))
                {
                    SingletonMono<Managers>.I.Web.SendFriendList();
                }
            }
            else
            {
                UINpcQuest.SetActive(true, true, obj, ev.Index.ToString());
            }
        }
    }

    public void settitleLogin()
    {
    }
}
