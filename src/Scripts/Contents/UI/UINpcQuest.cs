/*
 * Shows a clickable quest icon that floats above an NPC. The static SetActive creates one shared
 * instance from the UI/UINpcQuest prefab under the HUD quest container, then stores the target,
 * the level flag and an object name on it, and SetActive(false) hides and destroys it. SetInit
 * picks the sprites and effect from the level flag, and LateUpdate keeps the icon above the target
 * every frame.
 */
using UnityEngine;
using System;

public class UINpcQuest : UnityEngine.MonoBehaviour
{
	private float fAddHeight = 20;
	private Vector3 vPos = Vector3.zero;
	private Camera _worldCam = null;
	private Camera _guiCam = null;
	private GameObject _target = null;

	private bool isLevel = false;

	private static System.Action<bool> bac;

	private static UINpcQuest s_inst = null;
	private static UINpcQuest Inst
	{
		get
		{
			if (s_inst == null)
			{
				// The getter returns s_inst, not go, so it relies on the new object's OnEnable
				// setting s_inst during Instantiate.
				GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("UI/UINpcQuest",typeof(GameObject)) , Vector3.zero, Quaternion.identity);
				go.name = "UINpcQuest";
                go.transform.parent = CFunc.GetHUDC().Quests;
                go.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
	}

	public GameObject gEffect;

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{

	}

	// Use this for initialization
	void Start ()
	{
		SetInit();
	}

	private void SetInit()
	{
		// With the level flag, the button shows icon00 and the effect is on; otherwise it shows
		// icon02 and the effect is off.
		if (isLevel)
		{
			bg.transform.parent.GetComponent<UIButton>().normalSprite = "village_event_icon00";
			bg.transform.parent.GetComponent<UIButton>().hoverSprite = "village_event_icon00";
			bg.spriteName = "village_event_icon00";

			if (!gEffect.activeSelf)
			{
				gEffect.SetActive(true);
			}
		}
		else
		{
			bg.transform.parent.GetComponent<UIButton>().normalSprite = "village_event_icon02";
			bg.transform.parent.GetComponent<UIButton>().hoverSprite = "village_event_icon02";
			bg.spriteName = "village_event_icon02";

			gEffect.SetActive(false);
		}
	}

	void LateUpdate()
	{
		if (!_target)
		{
			return;
		}
		
		// Both cameras are looked up by layer each frame, and nothing moves when no camera renders
		// the target's layer.
		_worldCam = NGUITools.FindCameraForLayer(_target.layer);
		_guiCam = NGUITools.FindCameraForLayer(gameObject.layer);
		
		if (_worldCam == null)
		{
			return;
		}

		// For example, a target at y=5 is projected from y=25 through the world camera's viewport
		// into GUI-camera space, with z pinned to 1.
		Vector3 pos = _target.transform.position;
		pos.y += fAddHeight;
		pos = _worldCam.WorldToViewportPoint(pos);
		pos = _guiCam.ViewportToWorldPoint(pos);
		pos.z = 1f;
		
		transform.position = pos;
	}

	public UISprite bg;

	public void OnBtnClick()
	{
		if (isLevel)
		{
            CFunc.GetHUDC().SetActiveNpcQuest(false);
			// The clicked button's object name is parsed as an int, so the objName given with
			// isLevel true must be numeric text.
			Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalk(_target, int.Parse(UIButton.current.gameObject.name), false);
		}
		else
		{
            // The popup reports the limit level of the player's current quest, and its callback
            // does nothing.
            var npc = QuestData.I.GetQuest(SingletonMono<Managers>.I.UserInfo.QuestNum).Value;
            string strText = string.Format(LangData.Get("Text_903"), npc.LimitLevel);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Quest, LangData.Get("Text_38"), strText, (bool result) =>
            {
            });
            CFunc.Loading(false);
		}
	}

	public void Reset(bool isLevel, GameObject obj = null, string objName = "")
	{
		this.isLevel = isLevel;
        _target = obj;
        gameObject.name = objName;

        SetInit();
    }

	public static bool GetActive()
	{
		if(s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive, bool isLevel = false, GameObject obj = null, string objName = "")
	{
		UINpcQuest ui = null;

		if(bActive)
		{
			ui = UINpcQuest.Inst;
            ui._target = obj;
            ui.isLevel = isLevel;

            // Only the level case reapplies SetInit here; otherwise the sprites stay as Start or
            // the last SetInit left them.
            if (ui.isLevel)
			{
				ui.SetInit();
			}

			ui.gameObject.name = objName;
		}
		else
		{
			ui = s_inst;

			if(ui)
			{
				if(ui.gameObject.activeSelf)
				{
					ui.gameObject.SetActive(false);
				}

				UnityEngine.Object.Destroy(ui.gameObject);
			}
		}
	}

	public static UINpcQuest GetInst()
	{
		return s_inst;
	}
}
