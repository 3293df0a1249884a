/*
 * Shows the outcome of a guild battle: a win sprite with the result panel, or a loss sprite with a
 * failure text. On a win, the panel shows the fixed guild gold bonus plus an optional item or hero
 * reward. SetActive creates the panel through the on-demand Inst and copies the outcome and reward
 * into public fields. Start then reads those fields to build the display once. The OK button
 * leaves through OnEscapekey, which clears the battle state and loads the village.
 */
using System;
using UnityEngine;

public class UIBattleResult : MonoBehaviour
{
	public UISprite resultSprite;
	public GameObject result;
	public UILabel failText;
	
	/// <summary>
	/// These fields are set by SetActive before Start runs; HideInInspector keeps them out of the
	/// Inspector while they stay public.
	/// </summary>
	[HideInInspector]
	public bool IsWin;
	[HideInInspector]
	public UserManager.HeroInfo rewardHero;
	[HideInInspector]
	public Item rewardItem;
	[HideInInspector]
	public EUtil.GuildBattleReward rewardType;

	private static UIBattleResult s_inst = null;
	
	
	private static UIBattleResult Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject child = Instantiate(Resources.Load("UI/UIBattleResult", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				child.name = "UIBattleResult";
				CFunc.UIChildAttach(child);
				child.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				child.gameObject.transform.localScale = Vector3.one;
			}			
			
			return s_inst;
		}
	}  
	
	/// <summary>
	/// rewardType decides whether ResultSetting reads hInfo or item, so the other one may be left
	/// null. Closing deactivates first so OnDisable clears s_inst at once, before the deferred
	/// Destroy.
	/// </summary>
	public static void SetActive( bool bActive, bool isWin, EUtil.GuildBattleReward rewardType, UserManager.HeroInfo hInfo = null, Item item = null)
	{
		UIBattleResult tInst = null;
		
		if(bActive)
		{
			tInst = Inst;
			tInst.IsWin = isWin;
			tInst.rewardType = rewardType;
			tInst.rewardHero = hInfo;
			tInst.rewardItem = item;
		}
		else
		{
			tInst = s_inst;
			if(tInst)
			{
				if(tInst.gameObject.activeSelf)
					tInst.gameObject.SetActive(false);
				GameObject.Destroy(tInst.gameObject);	
			}
		}
	}
		
	public static UIBattleResult GetInst()
	{
		return s_inst;
	}	 
    
	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}
	
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{
		// Closing the result also resets CFunc.isCameraAni to false.
		CFunc.isCameraAni = false;
		s_inst = null;
	}
	
	void Start ()
	{
		InitString();
		
		// A loss shows only the fail text and never reads the reward fields.
		if(IsWin)
		{
			failText.gameObject.SetActive(false);
            resultSprite.spriteName = "win";
			result.SetActive(true);
			ResultSetting();
		}
		else
		{
			failText.gameObject.SetActive(true);
            resultSprite.spriteName = "loss";
			result.SetActive(false);
		}
	}
	
	void InitString()
	{
		failText.text = LangData.Get("Text_47");
		transform.FindChild("OkBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void ResultSetting()
	{
		result.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_49");
		result.transform.FindChild("GuildReward").GetComponent<UILabel>().text = LangData.Get("Text_50");
		result.transform.FindChild("AddReward").GetComponent<UILabel>().text = LangData.Get("Text_51");
		// The gold line shows EtcData.GuildBattleBonus whatever the reward type.
		result.transform.FindChild("Gold").GetComponent<UILabel>().text = EtcData.GuildBattleBonus.ToString();
		
		// Non hides both reward views and fills the RewardEmpty label. Item and Hero each hide
		// RewardEmpty and the other view. Any other value leaves all three as they are in the
		// prefab.
		if(rewardType == EUtil.GuildBattleReward.Non)
		{
			result.transform.FindChild("Item").gameObject.SetActive(false);
			result.transform.FindChild("CardItem").gameObject.SetActive(false);
			result.transform.FindChild("RewardEmpty").GetComponent<UILabel>().text = LangData.Get("Text_52");
		}
		else if(rewardType == EUtil.GuildBattleReward.Item)
		{
			result.transform.FindChild("CardItem").gameObject.SetActive(false);
			result.transform.FindChild("RewardEmpty").gameObject.SetActive(false);
			
			// Item artwork is loaded by path from the item index with the suffix _0, so index 12
			// loads Image/Item/12_0.
			Texture ItemTexture = Resources.Load(CFunc.SetString("Image/Item/" + rewardItem.Index + "_0"), typeof(Texture)) as Texture;
			result.transform.FindChild("Item").GetComponent<UITexture>().mainTexture = ItemTexture;
		}
		else if(rewardType == EUtil.GuildBattleReward.Hero)
		{
			result.transform.FindChild("Item").gameObject.SetActive(false);
			result.transform.FindChild("RewardEmpty").gameObject.SetActive(false);

			
			System.Nullable<MobData.MobInfo> mInfo = MobData.I.GetMobInfo(rewardHero.MobIndex);
			
			// When the hero's mob index has no MobData entry, the card stays visible with its
			// prefab content.
			if(mInfo != null)
			{
				Transform tItem = result.transform.FindChild("CardItem").FindChild("main");			
				Texture ItemTexture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mInfo.Value.Icon), typeof(Texture)) as Texture;
				tItem.FindChild("Image").GetComponent<UITexture>().mainTexture = ItemTexture;
				tItem.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mInfo.Value.eProperty);		
				tItem.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mInfo.Value.Cost.ToString();
				tItem.FindChild("New").gameObject.SetActive(false);
				Transform Stars = tItem.FindChild("Stars");
				// There are seven star children named 0 to 6, and the first Rating of them are
				// shown.
				for(int j = 0; j < 7; j++)
				{
					if(j < mInfo.Value.Rating)
						Stars.FindChild(j.ToString()).gameObject.SetActive(true);
					else
						Stars.FindChild(j.ToString()).gameObject.SetActive(false);
				}
				tItem.FindChild("LeaderBg").gameObject.SetActive(false);
			}
		}
	}
	
	public void OnBtnClick()
	{
		if(UIButton.current.gameObject.name.Equals("OkBtn"))
		{
			OnEscapekey();
		}
	}	  
	
	/// <summary>
	/// Clears the battle manager, then changes stage to the Village map on a black background; the
	/// OK button uses this same path.
	/// </summary>
	public void OnEscapekey()
	{
		SingletonMono<Managers>.I.Battle.ClearInit();
		SingletonMono<Managers>.I.Stage.Next( EUtil.MapType.Village, "Village", EUtil.BGType.Black);
		
	}
	
        
}
