/*
 * Formats localized battle log lines and shows them on the HUD. The buff and typed overloads build
 * the text from LangData format strings, then pass it to the string overload. That overload places
 * the text on the HUD's first label and moves the label's earlier text into the HUD text list.
 */
using UnityEngine;

public class MsgTextManager : MonoBehaviour
{
	private GameObject _root;
	/// <summary>
	/// This holds the text returned by the last label Setup. The next call appends it to the HUD
	/// text list, so the very first call appends an empty string.
	/// </summary>
	private string szBeforeText = string.Empty;
	
	public virtual void Initialize()
	{
	}
	
	public void MstBuffText(string attacker, string receiver, string buffName, EUtil.BuffEffectKind buffType)
	{
		// When attacker and receiver are equal, the receiver name is replaced by the localized
		// Text_762 string before formatting.
		if (attacker.Equals(receiver))
		{
			receiver = LangData.Get("Text_762");
		}

		// Only the Master kind picks Text_756. Every other kind uses Text_757.
		string szType = (buffType == EUtil.BuffEffectKind.Master) ? LangData.Get("Text_756") : LangData.Get("Text_757");

		string szText = string.Format(LangData.Get("Text_911"), attacker, receiver, buffName, szType);

		MsgText(szText, EUtil.MessageType.Buff);
	}

	public void MsgText(string attacker, string receiver, EUtil.MessageType dType, float fAmount = 0)
	{
		string szText = string.Empty;

		switch (dType)
		{
		case EUtil.MessageType.Critical:
			szText = string.Format(LangData.Get("Text_912"), attacker, receiver);
			break;

		case EUtil.MessageType.AddHP:
			szText = string.Format(LangData.Get("Text_913"), attacker, fAmount);
			break;

		case EUtil.MessageType.Die:
			szText = string.Format(LangData.Get("Text_914"), attacker, receiver);
			break;

		// Miss and DisableDamage pass receiver as the first format argument and attacker second,
		// the reverse of Critical and Die. A type with no case here, such as Buff, leaves the text
		// empty.
		case EUtil.MessageType.Miss:
			szText = string.Format(LangData.Get("Text_915"), receiver, attacker);
			break;

		case EUtil.MessageType.DisableDamage:
			szText = string.Format(LangData.Get("Text_916"), receiver, attacker);
			break;
		}

		MsgText(szText, dType, fAmount);
	}

	public void MsgText(string szText, EUtil.MessageType dType, float fAmount = 0)
	{
		int iAmount = (int)System.Math.Floor(fAmount);

		CFunc.GetHUDC().TextList.Add(szBeforeText);
		szBeforeText = CFunc.GetHUDC().FirstLabel.GetComponent<UIStateLabel>().Setup(szText, dType);
	}

	public virtual void Delete()
	{
		_root = null;
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
