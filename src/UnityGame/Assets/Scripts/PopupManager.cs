/*
 * Shows popups through UIPopup and keeps one result callback per popup ID until the dialog
 * answers. P creates a single PopupManager GameObject on first use and keeps it across scene
 * loads. Its Awake runs during AddComponent, so the callback table exists before P returns. Each
 * ShowPopup variant opens the popup and registers the callback. DelegateDialog later runs the
 * callback with the user's choice and forgets it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupManager : MonoBehaviour
{
	#region Instance
	private static PopupManager _instance;
	#endregion

    private Dictionary<EUtil.PopupID, Action<bool>> _delegates;

    public static PopupManager P
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PopupManager").AddComponent<PopupManager>();
                _instance.name = "PopupManager";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    void Awake()
    {
        _delegates = new Dictionary<EUtil.PopupID, Action<bool>>();
    }
    void OnDestroy()
    {
        if (_delegates != null)
        {
            _delegates.Clear();
            _delegates = null;
        }
    }

    #region Create Purchase String
    public EUtil.PopupID ShowPopup(EUtil.MoneyType purchase, int value,  EUtil.PopupID pID, string title, string msg, Action<bool> del)
    {
        UIPopup.SetActive(true, pID, purchase, title, msg, value);

        // If a callback for this ID is already pending, the popup is still shown but the new
        // callback is ignored. The first one stays registered.
        if (!_delegates.ContainsKey(pID))
        {
            _delegates.Add(pID, del);
        }

        return pID;
    }
    #endregion

    #region Create Avaliable String
    public EUtil.PopupID ShowPopup(EUtil.PopType t, EUtil.PopupID pID, string title, string msg, Action<bool> del, string szyes = "", string szno = "", string szdecide = "")
    {
        // Button labels left empty fall back to the localized Text_1129, Text_1130 and Text_48
        // strings.
        if (szyes.Equals(string.Empty))
        {
            szyes = LangData.Get("Text_1129");
        }

        if (szno.Equals(string.Empty))
        {
            szno = LangData.Get("Text_1130");
        }

        if (szdecide.Equals(string.Empty))
        {
            szdecide = LangData.Get("Text_48");
        }
        
        UIPopup.SetActive(true, pID, t, title, msg, szdecide, szyes, szno);

        if (!_delegates.ContainsKey(pID))
        {
            _delegates.Add(pID, del);
        }

        return pID;
    }
    #endregion

    #region Create Exit String
    public EUtil.PopupID ShowExitPopup(EUtil.PopupID pID, string title, string msg, Action<bool> del)
    {
        UIPopup.SetActive(true, pID, title, msg);

        if (!_delegates.ContainsKey(pID))
        {
            _delegates.Add(pID, del);
        }

        return pID;
    }
    #endregion

    public void DelegateDialog(EUtil.PopupID pID, bool bCheck)
    {
        // The callback is removed after it runs, so each registration answers once. An ID with no
        // pending callback only logs a warning.
        if (_delegates.ContainsKey(pID))
        {
            _delegates[pID]( bCheck );
            _delegates.Remove(pID);
        }
		else
		{
			Debug.LogWarning("undefined id:" + pID);
		}
    }
}
