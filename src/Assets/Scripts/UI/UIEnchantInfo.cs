/*
 * Popup that shows the stats of the hero card currently selected in CFunc.GetUICM. SetActive(true)
 * creates the prefab, whose OnEnable sets s_inst; Open must then be called to fill the labels.
 * SetActive(false) destroys it, and GetInst returns null while no popup exists.
 */
using UnityEngine;

public class UIEnchantInfo : MonoBehaviour {

	private static UIEnchantInfo s_inst = null;

	static UIEnchantInfo Inst
	{
		get
		{
			if(s_inst == null)
			{
				// The getter only creates the popup; OnEnable is what assigns s_inst, so the
				// return below gives the new component.
				GameObject obj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("UI/UIEnchantInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				obj.name = "UIEnchantInfo";
				CFunc.UIChildAttach(obj);
				obj.gameObject.transform.localPosition = Vector3.zero;
				obj.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	public static UIEnchantInfo GetInst()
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
		if(s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive)
	{
		UIEnchantInfo pPup = null;
		if(bActive)
		{
			pPup = Inst;
		}
		else
		{
			pPup = s_inst;
			if(pPup)
			{
				if(pPup.gameObject.activeSelf)
					pPup.gameObject.SetActive(false);
				Destroy(pPup.gameObject);
			}
		}
	}

	// 강화할 카드(선택 카드) 정보 표시
	public void Open()
	{
		transform.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_88");
		UserManager.HeroInfo info = CFunc.GetUICM().SelectInfo;
		Transform tInfo = transform.FindChild("Info");
		// With no selected card the Info group is hidden and only the title label is set.
		tInfo.gameObject.SetActive(info != null);
		if(info == null)
			return;

		// Requires the card's MobIndex to exist in MobData, because .Value is read directly.
		MobData.MobInfo mInfo = MobData.I.GetMobInfo(info.MobIndex).Value;
		tInfo.FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_Level") + info.MobLevel + " " + LangData.Get(mInfo.Name);
		tInfo.FindChild("Image").GetComponent<UITexture>().mainTexture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mInfo.Icon), typeof(Texture)) as Texture;
		tInfo.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(info.eProperty);
		tInfo.FindChild("Label0").GetComponent<UILabel>().text = info.Hp.ToString();
		tInfo.FindChild("Label1").GetComponent<UILabel>().text = info.Attack.ToString();
		tInfo.FindChild("Label2").GetComponent<UILabel>().text = info.Defense.ToString();
		// The critical value gets a percent sign, so 15 is shown as "15%".
		tInfo.FindChild("Label3").GetComponent<UILabel>().text = info.CriticalPercent.ToString() + "%";
	}
}
