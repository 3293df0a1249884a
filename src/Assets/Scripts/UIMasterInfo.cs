/*
 * Shows a panel for the currently selected master. It builds the master's 3D model under the
 * shared UI 3D point, two active skill slots with icons and level labels, up to four buff names,
 * and a skill description popup. The panel is a lazily created singleton: SetActive(true) loads
 * the prefab through Inst, and the instance's OnEnable registers itself in s_inst.
 * SetActive(false) deactivates and destroys the panel, and OnDisable removes the model and clears
 * s_inst. Open builds the dynamic content, while Start sets the fixed localized labels and caches
 * DescPopup, which OnButtonClick uses.
 */
using UnityEngine;
using EUtil;

public class UIMasterInfo : MonoBehaviour 
{
	private GameObject pMaster = null;
	private GameObject DescPopup = null;
	#region Single
	private static UIMasterInfo s_inst = null;
	/// <summary>
	/// s_inst is not assigned here. It is filled by OnEnable when the instantiated prefab is
	/// active, so this getter only returns non-null if that happens during Instantiate.
	/// </summary>
	private static UIMasterInfo Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject prefabObj = Instantiate(Resources.Load("UI/UIMasterInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				prefabObj.name = "UIMasterInfo";
				CFunc.UIChildAttach(prefabObj);
				prefabObj.gameObject.transform.localPosition = Vector3.zero;
				prefabObj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	/// <summary>
	/// Unlike Inst, this never creates the panel, so it returns null while the panel is not shown.
	/// </summary>
	public static UIMasterInfo GetInst()			{		return s_inst;	}
	#endregion
	#region MonoBase
	void OnEnable()
	{
		s_inst = this;
	}
	/// <summary>
	/// The model is parented to the shared UI 3D point rather than this panel, so it must be
	/// destroyed here or it would outlive the panel.
	/// </summary>
	void OnDisable()
	{
		if(pMaster) DestroyImmediate(pMaster);
		if(DescPopup != null) DescPopup.SetActive(false);
		s_inst = null;
	}
	public static bool GetActive()
	{
		if(s_inst == null) return false;
		return s_inst.gameObject.activeSelf;
	}
	/// <summary>
	/// For true, Inst is read only for its side effect of creating the panel. For false,
	/// deactivating first makes OnDisable run at once, while Destroy only removes the object at the
	/// end of the frame.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIMasterInfo pGameObject = null;
		if(bActive)  pGameObject = Inst;
		else
		{
			pGameObject = s_inst;
			if(pGameObject)
			{
				if(pGameObject.gameObject.activeSelf == true) pGameObject.gameObject.SetActive(false);
				Destroy(pGameObject.gameObject);
			}
		}
	}
	// Use this for initialization
	void Start () 
	{
		InitString();
	}
	// Update is called once per frame
	void Update () 
	{
	}
	#endregion
	#region UIString
	/// <summary>
	/// Every child path here must exist in the prefab; a missing name makes FindChild return null
	/// and the chained call throws.
	/// </summary>
	void InitString()
	{
		transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1020");
		Transform MidTr = transform.FindChild("Middle");

		MidTr.FindChild("Skills").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1021");
		MidTr.FindChild("Skills").FindChild("TextActive").GetComponent<UILabel>().text = LangData.Get("Text_106");
		MidTr.FindChild("Skills").FindChild("TextPassive").GetComponent<UILabel>().text = LangData.Get("Text_109");

		MidTr.FindChild("ChangeMasterBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1024");
		DescPopup = MidTr.FindChild("DescPopup").gameObject;
		DescPopup.SetActive(false);
	}
	#endregion
	public void Open()
	{
		RefreshMasterInfo();
	}
	/// <summary>
	/// Destroys any previous model first, so repeated Open calls replace the model instead of
	/// stacking copies.
	/// </summary>
	void RefreshMasterInfo()
	{
		StopAllCoroutines();
		if( pMaster ) DestroyImmediate( pMaster );
		
		// Value throws if the selected master index has no entry.
		MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo( Managers.I.UserInfo.SelectMasterIndex ).Value;
		
		pMaster = Instantiate(Resources.Load( CFunc.SetString("Player/" + masterInfo.Resources), typeof(GameObject) )) as GameObject;
		pMaster.GetComponent<Player>().UIInit(masterInfo.Resources, 0, masterInfo.Texture, string.Empty );
		
		Transform tr = CFunc.GetUI3DPoint();
		// The shared 3D point is repositioned on every refresh, and the model is then placed at
		// its origin.
		tr.transform.localPosition = new Vector3(-2.4f, 2.4f, -1f);
		
		pMaster.transform.parent = tr;
		pMaster.transform.rotation = Quaternion.Euler(new Vector3(20F, 180F, 0F ));
		pMaster.transform.localPosition = Vector3.zero;
		
		// This assumes the Player prefab carries a CapsuleCollider.
		CapsuleCollider masterCollider = pMaster.GetComponent<CapsuleCollider>();
		masterCollider.radius = 1f;	masterCollider.height = 3f;
		pMaster.transform.localScale = new Vector3(1, 1, 1);

		Transform Skills = transform.FindChild("Middle").FindChild("Skills");

		// 액티브 스킬
		if( masterInfo.ActiveSkillIndex1 != -1)
		{
			UITexture Texture = Skills.FindChild("SkillBox1").FindChild("Texture").GetComponent<UITexture>();
			Texture.gameObject.SetActive(true);
			Texture mainTexture = Resources.Load("Image/MasterSkill/" + masterInfo.ActiveSkillIcon1, typeof(Texture)) as Texture; 
			Texture.mainTexture = mainTexture;
			SkillData.SkillInfo skillInfo = (SkillData.SkillInfo)SkillData.I.GetSkill(masterInfo.ActiveSkillIndex1);
			// Buff and debuff skills hide the level label. Other skills show the user level capped
			// at MAXMasterRefUserLevel; for example, a cap of 30 and user level 45 shows "Lv.30".
			if( skillInfo.attackType == AttackType.BuffAttack || skillInfo.attackType == AttackType.DeBuffAttack)
			{
				Skills.FindChild("SkillBox1").FindChild("Label").gameObject.SetActive(false);
			}
			else
			{
				Skills.FindChild("SkillBox1").FindChild("Label").GetComponent<UILabel>().text =
				string.Format("Lv.{0}", Mathf.Min(EtcData.MAXMasterRefUserLevel, Managers.I.UserInfo.UserLevel));				
			}					
		}
		else
		{
			// An index of -1 marks an empty slot, so both its icon and its label are hidden.
			Skills.FindChild("SkillBox1").FindChild("Texture").gameObject.SetActive(false);
			Skills.FindChild("SkillBox1").FindChild("Label").gameObject.SetActive(false);
		}
		// 수동 스킬
		if( masterInfo.ActiveSkillIndex2 != -1)
		{
			UITexture Texture = Skills.FindChild("SkillBox2").FindChild("Texture").GetComponent<UITexture>();
			Texture.gameObject.SetActive(true);
			Texture mainTexture = Resources.Load("Image/MasterSkill/" + masterInfo.ActiveSkillIcon2, typeof(Texture)) as Texture; 
			Texture.mainTexture = mainTexture;
			SkillData.SkillInfo skillInfo = (SkillData.SkillInfo)SkillData.I.GetSkill(masterInfo.ActiveSkillIndex2);
			if( skillInfo.attackType == AttackType.BuffAttack || skillInfo.attackType == AttackType.DeBuffAttack)
			{
				Skills.FindChild("SkillBox2").FindChild("Label").gameObject.SetActive(false);
			}
			else
			{
				Skills.FindChild("SkillBox2").FindChild("Label").GetComponent<UILabel>().text =
				string.Format("Lv.{0}", Mathf.Min(EtcData.MAXMasterRefUserLevel, Managers.I.UserInfo.UserLevel));				
			}
		}
		else
		{
			Skills.FindChild("SkillBox2").FindChild("Texture").gameObject.SetActive(false);
			Skills.FindChild("SkillBox2").FindChild("Label").gameObject.SetActive(false);
		}
		// 버프 스킬
		UIPanel scrollView = Skills.FindChild("Panel").GetComponent<UIPanel>();
		// Exactly four buff slots are read, so Buffs needs at least four entries. A -1 entry
		// clears label SkillN and hides the matching OneN object; this method never turns it back
		// on.
		for( int i=0; i<4; ++i)
		{
			UILabel BuffLabel = scrollView.transform.FindChild(string.Format("Skill{0}", i+1)).GetComponent<UILabel>();
			if( masterInfo.Buffs[i] != -1)
			{
				BuffData.BuffInfo buffInfo = (BuffData.BuffInfo)BuffData.I.GetBuffInfo(masterInfo.Buffs[i]);
				string BuffStr = LangData.GetBuff(buffInfo.Name);
				BuffLabel.transform.GetComponent<ScrollLabel>().Set(BuffStr);
			}
			else
			{
				BuffLabel.transform.GetComponent<ScrollLabel>().Set(string.Empty);
				Skills.FindChild(string.Format("One{0}", i+1)).gameObject.SetActive(false);
			}
		}
		
		transform.FindChild("Middle").FindChild("MasterBack").FindChild("Name").GetComponent<UILabel>().text = LangData.Get(masterInfo.Name);
	}
	#region Button
	public void OnButtonClick()
	{
		if (UIButton.current.name.Equals("ChangeMasterBtn"))
		{
			// Asks the UI manager to switch to master selection and closes any open skill
			// description.
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.MasterSelect, MainUIMode.TopMenu);
			if (DescPopup.activeSelf)
				DescPopup.SetActive(false);
		}
		else if (UIButton.current.name.Equals("SkillBox1"))
		{
			MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex).Value;
			SkillData.SkillInfo? Info = SkillData.I.GetSkill(masterInfo.ActiveSkillIndex1);
			if (Info != null)
			{
				if (DescPopup.activeSelf == false)
					DescPopup.SetActive(true);
				// Only x is changed, moving the popup beside the first box (-50) while keeping its
				// y and z; the second box uses 30.
				Vector3 Pos = DescPopup.transform.localPosition;
				Pos.x = -50;
				DescPopup.transform.localPosition = Pos;
				SkillData.SkillInfo DescInfo = Info.Value;
				DescPopup.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get(DescInfo.SkillName);
				DescPopup.transform.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get(DescInfo.SkillContent);
			}
		}
		else if (UIButton.current.name.Equals("SkillBox2"))
		{
			MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex).Value;
			SkillData.SkillInfo? Info = SkillData.I.GetSkill(masterInfo.ActiveSkillIndex2);
			if (Info != null)
			{
				if (DescPopup.activeSelf == false)
					DescPopup.SetActive(true);
				Vector3 Pos = DescPopup.transform.localPosition;
				Pos.x = 30;
				DescPopup.transform.localPosition = Pos;
				SkillData.SkillInfo DescInfo = Info.Value;
				DescPopup.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get(DescInfo.SkillName);
				DescPopup.transform.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get(DescInfo.SkillContent);
			}
		}
		else if (UIButton.current.name.Equals("DescPopup") && DescPopup.activeSelf)
		{
			DescPopup.SetActive(false);
		}
	}
	#endregion
}
