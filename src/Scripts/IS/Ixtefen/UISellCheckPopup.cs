/*
 * Sell popup with two modes: Check1 shows the chosen sell options as O or X and, on yes, sends the
 * sell request and closes the sell popup; Check2 shows sold counts per grade and the gold earned.
 * SetActive(true) stores the type and five values for Start, and either button destroys the popup.
 */
using UnityEngine;

public class UISellCheckPopup : MonoBehaviour
{
	// Check1: 판매 확인, Check2: 판매 결과
	public enum PType
	{
		Check1,
		Check2,
	}

	private static UISellCheckPopup s_inst;

	private PType eType;

	// Check1: 등급별 선택(0/1), 20레벨 포함 / Check2: 등급별 판매 수, 판매 골드
	private int[] values;

	private static UISellCheckPopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("UI/UISellCheckPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UISellCheckPopup";
				CFunc.UIChildAttach(gameObject);
				gameObject.transform.localPosition = new Vector3(0f, 0f, -20f);
				gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	private void OnEnable()
	{
		s_inst = this;
	}

	private void OnDisable()
	{
		s_inst = null;
	}

	private void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		transform.FindChild("yes").FindChild("Label").GetComponent<UILabel>().text = LangData.Get(eType == PType.Check1 ? "Text_1129" : "Text_48");
		// The no button appears only in Check1, so Check2 has just a confirm button.
		transform.FindChild("no").gameObject.SetActive(eType == PType.Check1);
		for (int i = 0; i < 4; i++)
		{
			// In Check1 a value of 1 shows O and any other value X; in Check2 the count is shown
			// as is.
			transform.FindChild("Rating" + (i + 1)).GetComponent<UILabel>().text = eType == PType.Check1 ? (values[i] == 1 ? "O" : "X") : values[i].ToString();
		}
		// values[4] is the level-20 flag in Check1 and the gold total in Check2, formatted by
		// CFunc.T.
		transform.FindChild("Value").GetComponent<UILabel>().text = eType == PType.Check1 ? (values[4] == 1 ? "O" : "X") : CFunc.T(values[4]);
	}

	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals("yes"))
		{
			if (eType == PType.Check1)
			{
				// Sends the four grade flags followed by the level-20 flag, in the order SetActive
				// stored them.
				SingletonMono<Managers>.I.Web.SendSellTotalHero(values[0], values[1], values[2], values[3], values[4]);
				UISellPopup.SetActive(false);
			}
			SetActive(false, eType, 0, 0, 0, 0, 0);
		}
		else if (UIButton.current.name.Equals("no"))
		{
			SetActive(false, eType, 0, 0, 0, 0, 0);
		}
	}

	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive, PType type, int value1, int value2, int value3, int value4, int value5)
	{
		UISellCheckPopup inst = null;
		if (bActive)
		{
			inst = Inst;
			inst.eType = type;
			inst.values = new int[] { value1, value2, value3, value4, value5 };
			// Returning here keeps the open path out of the destroy code below.
			return;
		}
		inst = s_inst;
		if ((bool)inst)
		{
			if (inst.gameObject.activeSelf)
			{
				inst.gameObject.SetActive(false);
			}
			Object.Destroy(inst.gameObject);
		}
	}
}
