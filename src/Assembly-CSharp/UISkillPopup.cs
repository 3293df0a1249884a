/*
 * Shows a popup listing an attacker's basic attack and skills, created on demand from the
 * "UI/UISkillPopup" resource. SetActive(true, attacker) creates it and stores the attacker. Start,
 * which runs later, plays a popup sound, labels the rows, and fills one, two or three rows
 * depending on the attacker's skill count. Closing happens either through SetActive(false) or
 * through the button, which destroys the object directly. In both cases OnDisable clears s_inst.
 */
using UnityEngine;

public class UISkillPopup : MonoBehaviour
{
	private static UISkillPopup s_inst = null;

	private Body Attacker;

	public Transform one;
	public Transform two;
	public Transform three;

	#region Unit Init
	static UISkillPopup Inst
	{
		get {
			if( s_inst == null ) {
				GameObject cloneObj = Instantiate( Resources.Load( "UI/UISkillPopup", typeof(GameObject) ), Vector3.zero, Quaternion.identity ) as GameObject;
				cloneObj.name = "UISkillPopup";
				CFunc.UIChildAttach(cloneObj );
				// The popup is placed at this fixed offset instead of the origin used by the other
				// popups.
				cloneObj.gameObject.transform.localPosition = new Vector3( -12f, -89f, -200f );
				cloneObj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	private void OnEnable() { s_inst = this; }
	private void OnDisable() { s_inst = null; }
	#endregion

	// Use this for initialization
	void Start ()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

		(this.one.FindChild("Label1")).GetComponent<UILabel>().text = LangData.Get("Text_0");
		(this.two.FindChild("Label1")).GetComponent<UILabel>().text = LangData.Get("Text_1179") + "1";
		(this.three.FindChild("Label1")).GetComponent<UILabel>().text = LangData.Get("Text_1179") + "2";

		// Attacker must already be set here. SetActive(true, attacker) assigns it in the same
		// frame the object is created, before Start runs.
		UserManager.HeroInfo info = SingletonMono<Managers>.I.UserInfo.GetHero(Attacker.MobAccountID);
		// The count leaves out the basic attack: a count of 1 shows two rows, a count of 2 shows
		// three, and any other count leaves the rows as the prefab has them.
		int count = Attacker.Stat.MyData.SkillTotalCnt;
		if(count == 1)
		{
			// Names and descriptions come from the hero's MobLevel. Only the skill rows get an MP
			// cost label, and the basic-attack row does not.
			SkillData.SkillInfo Skill0 		= Attacker.Stat.AttackData;
			SkillData.SkillInfo Skill1 		= Attacker.Stat.SkillData0;
			
			this.one.gameObject.SetActive(true);
			this.two.gameObject.SetActive(true);
			this.three.gameObject.SetActive(false);

			(this.one.FindChild("Label2")).GetComponent<UILabel>().text = Skill0.GetName(info.MobLevel);
			(this.one.FindChild("Label3")).GetComponent<UILabel>().text = Skill0.GetDesc(info.MobLevel);
			(this.two.FindChild("Label2")).GetComponent<UILabel>().text = Skill1.GetName(info.MobLevel);
			(this.two.FindChild("Label3")).GetComponent<UILabel>().text = Skill1.GetDesc(info.MobLevel);
			(this.two.FindChild("Label4")).GetComponent<UILabel>().text = string.Format(LangData.Get("Text_771"), Skill1.MPConsume);
		}
		else if(count == 2)
		{
			SkillData.SkillInfo Skill0 		= Attacker.Stat.AttackData;
			SkillData.SkillInfo Skill1 		= Attacker.Stat.SkillData0;
			SkillData.SkillInfo Skill2 		= Attacker.Stat.SkillData1;

			this.one.gameObject.SetActive(true);
			this.two.gameObject.SetActive(true);
			this.three.gameObject.SetActive(true);

			(this.one.FindChild("Label2")).GetComponent<UILabel>().text = Skill0.GetName(info.MobLevel);
			(this.one.FindChild("Label3")).GetComponent<UILabel>().text = Skill0.GetDesc(info.MobLevel);
			(this.two.FindChild("Label2")).GetComponent<UILabel>().text = Skill1.GetName(info.MobLevel);
			(this.two.FindChild("Label3")).GetComponent<UILabel>().text = Skill1.GetDesc(info.MobLevel);
			(this.two.FindChild("Label4")).GetComponent<UILabel>().text = string.Format(LangData.Get("Text_771"), Skill1.MPConsume);
			(this.three.FindChild("Label2")).GetComponent<UILabel>().text = Skill2.GetName(info.MobLevel);
			(this.three.FindChild("Label3")).GetComponent<UILabel>().text = Skill2.GetDesc(info.MobLevel);
			(this.three.FindChild("Label4")).GetComponent<UILabel>().text = string.Format(LangData.Get("Text_771"), Skill2.MPConsume);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public static UISkillPopup GetInst() { return s_inst; }

	public static bool GetActive()
	{
		if( s_inst == null ) return false;

		return s_inst.gameObject.activeSelf;
	}
	public void OnBtnClick()
	{
		// Destroying directly still clears s_inst, because the object is disabled as it is
		// destroyed.
		Destroy(this.gameObject);
	}

	public static void SetActive( bool bActive, Body Attacker = null )
	{
		UISkillPopup inst = null;
		if( bActive ) {
			inst = Inst;
			inst.Attacker = Attacker;
		}
		else { 
			inst = s_inst;	
			if (inst==null) {
				return;
			}
			
			// Deactivating first clears s_inst right away, ahead of the deferred Destroy.
			if( inst.gameObject.activeSelf  ) {
				inst.gameObject.SetActive( false );
			}
			Destroy( inst.gameObject );
		}
	}

}
