/*
 * Runs a popup for selling heroes in bulk by rating. Start counts, for each rating from 1 to 4,
 * the unlocked heroes not placed in a slot, shows those counts, resets every toggle and disables
 * the yes button. The toggle callbacks Notify1 to Notify4 store 0/1 flags and turn the yes button
 * on or off, while NotifyLevel only stores its own flag. Yes hands all five flags to
 * UISellCheckPopup, and no destroys the popup. The static members keep a single instance through
 * s_inst, which OnEnable sets and OnDisable clears.
 */
using System;
using UnityEngine;

public class UISellPopup : MonoBehaviour
{
	/// <summary>
	/// Holds the popup only while it is enabled, so it is null both before it is created and after
	/// it is disabled or destroyed.
	/// </summary>
	private static UISellPopup s_inst;

	public Transform gYes;

	public Transform notice;

	public Transform t0;

	public Transform t1;

	public Transform t2;

	public Transform t3;

	/// <summary>
	/// Each flag is 1 while its rating toggle is checked and 0 otherwise, and the flags are passed
	/// on as-is when yes is clicked.
	/// </summary>
	private int Check1;

	private int Check2;

	private int Check3;

	private int Check4;

	private int Check20;

	/// <summary>
	/// Hero counts per rating, filled once in Start and never recounted, so later changes to the
	/// hero list are not reflected while the popup is open.
	/// </summary>
	private int Rating1;

	private int Rating2;

	private int Rating3;

	private int Rating4;

	private static UISellPopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				// Nothing here assigns s_inst; the new object's OnEnable does, and Unity runs it
				// during Instantiate when the prefab is active. If it is not active, the getter
				// returns null.
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UISellPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UISellPopup";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = new Vector3(0f, 0f, -10f);
				gameObject.gameObject.transform.localScale = Vector3.one;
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
		gYes.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_1137");
		// Stays disabled until one of the Notify handlers checks a rating that has at least one
		// hero.
		gYes.GetComponent<UIButton>().isEnabled = false;
		base.transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_1138");
		base.transform.FindChild("Label20").GetComponent<UILabel>().text = LangData.Get("Text_1139");
		notice.FindChild("0").GetComponent<UILabel>().text = LangData.Get("Text_1140");
		notice.FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_1141");
		notice.FindChild("2").GetComponent<UILabel>().text = LangData.Get("Text_1142");
		if (SingletonMono<Managers>.I.UserInfo.Heros.Count > 0)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Heros.Count; i++)
			{
				UserManager.HeroInfo heroInfo = SingletonMono<Managers>.I.UserInfo.Heros[i];
				// Only heroes with IsLock 0 that are not in a slot are counted, and ratings
				// outside 1–4 are ignored. For example, three rating-2 heroes with one locked give
				// Rating2 = 2.
				if (heroInfo != null && heroInfo.IsLock == 0 && !SingletonMono<Managers>.I.UserInfo.CheckSlotExistMob(heroInfo.MobAccountID))
				{
					if (heroInfo.Rating == 1)
					{
						Rating1++;
					}
					else if (heroInfo.Rating == 2)
					{
						Rating2++;
					}
					else if (heroInfo.Rating == 3)
					{
						Rating3++;
					}
					else if (heroInfo.Rating == 4)
					{
						Rating4++;
					}
				}
			}
		}
		t0.transform.FindChild("cnt").GetComponent<UILabel>().text = Rating1.ToString();
		t0.transform.FindChild("label0").GetComponent<UILabel>().text = LangData.Get("Text_1143");
		t0.transform.FindChild("Toggle").GetComponent<UIToggle>().value = false;
		t1.transform.FindChild("cnt").GetComponent<UILabel>().text = Rating2.ToString();
		t1.transform.FindChild("label0").GetComponent<UILabel>().text = LangData.Get("Text_1144");
		t1.transform.FindChild("Toggle").GetComponent<UIToggle>().value = false;
		t2.transform.FindChild("cnt").GetComponent<UILabel>().text = Rating3.ToString();
		t2.transform.FindChild("label0").GetComponent<UILabel>().text = LangData.Get("Text_1145");
		t2.transform.FindChild("Toggle").GetComponent<UIToggle>().value = false;
		t3.transform.FindChild("cnt").GetComponent<UILabel>().text = Rating4.ToString();
		t3.transform.FindChild("label0").GetComponent<UILabel>().text = LangData.Get("Text_1146");
		t3.transform.FindChild("Toggle").GetComponent<UIToggle>().value = false;
		base.transform.FindChild("checklevel").GetComponent<UIToggle>().value = false;
	}

	private void Update()
	{
	}

	public void Notify1()
	{
		// Checking a rating enables yes only if that rating has heroes; otherwise the button keeps
		// its state. Unchecking disables yes only when the other checked ratings add up to 0. With
		// Rating2 = 5 and Check2 = 1, unchecking rating 1 gives a sum of 5, so yes stays enabled.
		Check1 = ((UIToggle.current.value ? 1 : 0));
		if (Check1 == 1)
		{
			if (Rating1 > 0)
			{
				gYes.GetComponent<UIButton>().isEnabled = true;
			}
			return;
		}
		int selectedCount = 0;
		if (Check2 == 1)
		{
			selectedCount += Rating2;
		}
		if (Check3 == 1)
		{
			selectedCount += Rating3;
		}
		if (Check4 == 1)
		{
			selectedCount += Rating4;
		}
		if (selectedCount <= 0)
		{
			gYes.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void Notify2()
	{
		// Follows the same rule as Notify1, applied to rating 2.
		Check2 = ((UIToggle.current.value ? 1 : 0));
		if (Check2 == 1)
		{
			if (Rating2 > 0)
			{
				gYes.GetComponent<UIButton>().isEnabled = true;
			}
			return;
		}
		int selectedCount = 0;
		if (Check1 == 1)
		{
			selectedCount += Rating1;
		}
		if (Check3 == 1)
		{
			selectedCount += Rating3;
		}
		if (Check4 == 1)
		{
			selectedCount += Rating4;
		}
		if (selectedCount <= 0)
		{
			gYes.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void Notify3()
	{
		Check3 = ((UIToggle.current.value ? 1 : 0));
		if (Check3 == 1)
		{
			if (Rating3 > 0)
			{
				gYes.GetComponent<UIButton>().isEnabled = true;
			}
			return;
		}
		int selectedCount = 0;
		if (Check1 == 1)
		{
			selectedCount += Rating1;
		}
		if (Check2 == 1)
		{
			selectedCount += Rating2;
		}
		if (Check4 == 1)
		{
			selectedCount += Rating4;
		}
		if (selectedCount <= 0)
		{
			gYes.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void Notify4()
	{
		Check4 = ((UIToggle.current.value ? 1 : 0));
		if (Check4 == 1)
		{
			if (Rating4 > 0)
			{
				gYes.GetComponent<UIButton>().isEnabled = true;
			}
			return;
		}
		int selectedCount = 0;
		if (Check1 == 1)
		{
			selectedCount += Rating1;
		}
		if (Check2 == 1)
		{
			selectedCount += Rating2;
		}
		if (Check3 == 1)
		{
			selectedCount += Rating3;
		}
		if (selectedCount <= 0)
		{
			gYes.GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void NotifyLevel()
	{
		// This flag never changes the yes button's state.
		Check20 = (UIToggle.current.value ? 1 : 0);
		UnityEngine.Debug.Log("NotifyLevel =>" + Check20);
	}

	public void OnBtnClick()
	{
		// The buttons are told apart by their GameObject names "yes" and "no".
		if (UIButton.current.name.Equals("yes"))
		{
			// This popup stays open underneath; only the five flags are handed over.
			UISellCheckPopup.SetActive(bActive: true, UISellCheckPopup.PType.Check1, Check1, Check2, Check3, Check4, Check20);
		}
		else if (UIButton.current.name.Equals("no"))
		{
			UnityEngine.Object.Destroy(base.gameObject);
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

	public static void SetActive(bool bActive)
	{
		UISellPopup uISellPopup = null;
		if (bActive)
		{
			// An existing instance is reused as it is, and its Start does not run again, so its
			// counts and toggles are not reset.
			uISellPopup = Inst;
			return;
		}
		uISellPopup = s_inst;
		if ((bool)uISellPopup)
		{
			if (uISellPopup.gameObject.activeSelf)
			{
				// Deactivating first runs OnDisable at once, which clears s_inst before the
				// deferred Destroy takes effect.
				uISellPopup.gameObject.SetActive(value: false);
			}
			UnityEngine.Object.Destroy(uISellPopup.gameObject);
		}
	}
}
