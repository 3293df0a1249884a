/*
 * Menu of upgrade actions for the card selected in the UI manager. On Start it sets the button
 * labels and enables each action based on the card's level, rating and mob data. It also shows the
 * training tutorial if that tutorial is not yet cleared. OnButtonClick then sends the UI command
 * for the pressed button. The single instance is kept in s_inst through the same Inst and
 * SetActive pattern, but here OnDisable rather than OnDestroy clears it, so a hidden menu counts
 * as absent.
 */
using UnityEngine;

public class UICardEnchantMenu : MonoBehaviour {

	private static UICardEnchantMenu s_inst = null;
	
	static UICardEnchantMenu Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject obj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("UI/UICardEnchantMenu", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				obj.name = "UICardEnchantMenu";
				CFunc.UIChildAttach(obj);
				obj.gameObject.transform.localPosition = Vector3.zero;
				obj.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}
	
	public static UICardEnchantMenu GetInst()
	{
		return s_inst;
	}

	// Use this for initialization
	void OnEnable()
	{
		s_inst = this;
	}
	
	/// <summary>
	/// Because it is cleared on disable, GetActive returns false and Inst builds a new copy as soon
	/// as the menu is merely deactivated.
	/// </summary>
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
		// s_inst is copied into a local first, since deactivating runs OnDisable and nulls s_inst
		// before Destroy is called.
		UICardEnchantMenu pPup = null;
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
	
	// Use this for initialization
	void Start () 
	{
		InitString();
		
		if(!SingletonMono<Managers>.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.Traning))
		{
			UITutorialPopup.SetActive(true, EUtil.TutorialIndex.Traning, LangData.Get("Text_87"));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void InitString()
	{
		transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_88");
		transform.FindChild("LevelupBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_89");
		transform.FindChild("TranscendenceBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_90");
		transform.FindChild("Combine").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_76");
		transform.FindChild("EvolutionBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_92");
		transform.FindChild("EquipItemBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_93");
		
		// Level-up is turned off once the card has reached its own max level.
		if(CFunc.GetUICM().SelectInfo.MobLevel >= CFunc.GetUICM().SelectInfo.MaxLevel)
		{
			transform.FindChild("LevelupBtn").GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			transform.FindChild("LevelupBtn").GetComponent<UIButton>().isEnabled = true;
		}
		
		// Combine and evolution share one rule: rating 3 or lower and at least the basic max
		// level. A rating-3 card at that level enables both, while a rating-4 card disables both.
		if(CFunc.GetUICM().SelectInfo.Rating <= 3 && CFunc.GetUICM().SelectInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
		{
			transform.FindChild("Combine").GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			transform.FindChild("Combine").GetComponent<UIButton>().isEnabled = false;
		}
		if(CFunc.GetUICM().SelectInfo.Rating <= 3 && CFunc.GetUICM().SelectInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
		{
			transform.FindChild("EvolutionBtn").GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			transform.FindChild("EvolutionBtn").GetComponent<UIButton>().isEnabled = false;
		}
		// Transcendence is turned off once the card's max level has reached the transcendence cap.
		if(CFunc.GetUICM().SelectInfo.MaxLevel >= EtcData.TranscendenceMAXLevel)
		{
			transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = true;
		}
		
		// Equipment upgrade is enabled only when the card's mob data lists at least one equip
		// item.
		MobData.MobInfo pInfo = MobData.I.GetMobInfo(CFunc.GetUICM().SelectInfo.MobIndex).Value;		
		if(pInfo.EquipItemCount <= 0)
		{
			transform.FindChild("EquipItemBtn").GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			transform.FindChild("EquipItemBtn").GetComponent<UIButton>().isEnabled = true;
		}
		
	}
	#region Button
	public void OnButtonClick()
	{
		// Every button routes here and is told apart by its object name. Each match sends its
		// command in top-menu mode, except the help button, which opens the question popup
		// instead.
		if(UIButton.current.name.Equals("LevelupBtn"))
		{

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.CardLevelup, EUtil.MainUIMode.TopMenu);
		}
		if(UIButton.current.name.Equals("Combine"))
		{

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.CardCompose, EUtil.MainUIMode.TopMenu);
		}
		//진화
		if(UIButton.current.name.Equals("EvolutionBtn"))
		{

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.CardEvolution, EUtil.MainUIMode.TopMenu);
		}
		//초월
		if(UIButton.current.name.Equals("TranscendenceBtn"))
		{

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.CardTranscendence, EUtil.MainUIMode.TopMenu);
		}
		//장비강화
		if(UIButton.current.name.Equals("EquipItemBtn"))
		{

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.ItemList, EUtil.MainUIMode.TopMenu);
		}
		if(UIButton.current.name.Equals("HelpBtn"))
		{
			 UIQuestionPopup.SetActive(true);	
		}
	}
	
	#endregion
	
	public void Open()
	{
	}
}
