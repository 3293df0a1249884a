/*
 * Displays the rewards earned for finishing a quest, with one panel per reward kind, and for four
 * specific quests it also shows a master reward. SetActive(true, ...) creates the prefab through
 * Inst and stores the quest index, level-up flag and reward list on the new instance. Start runs
 * on a later frame, so InitData sees these values. InitData hides every panel and then calls
 * SettingReward for each reward, so only the kinds that are present become visible. The close
 * button destroys the panel, reverses the village camera and may open an achievement or review
 * popup next.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIQuestResult : MonoBehaviour
{
    #region 마지막퀘스트 
    /// <summary>
    /// These four quest indices make InitData pass isMaster. SettingReward's master lookup matches
    /// the same numbers as literals, so both places must change together.
    /// </summary>
    private const int QUESTNUM1 = 7;
    private const int QUESTNUM2 = 17;
    private const int QUESTNUM3 = 29;
	private const int QUESTNUM4 = 40;
    #endregion

    private static UIQuestResult		s_inst		= null;
	private static UIQuestResult Inst	
	{
		get
		{
			if( s_inst == null )
			{
                // OnEnable on the instantiated object sets s_inst; the getter itself never assigns
                // it.
                GameObject go = Object.Instantiate(Resources.Load("UI/UIQuestResult", typeof(GameObject))
                                                                    , Vector3.zero, Quaternion.identity) as GameObject;
				go.name = "UIQuestResult";
				CFunc.UIChildAttach( go );
                go.gameObject.transform.localPosition = new Vector3( 0f, 0f, -10f );
				go.gameObject.transform.localScale = Vector3.one;
			}
            return s_inst;
		}
	}

    void OnEnable()
    {
        s_inst = this;        
    }

    void OnDisable()
    {
        s_inst = null;
    }

    void Start()
    {
        InitData();
    }

    public Transform btn;
	public Transform hero;
	public Transform item;
	public Transform ohoo;
	public Transform gold;
	public Transform exp;
    public Transform piece;
    public Transform master;
    public Transform LevelUpEffect;

    /// <summary>
    /// Stays -1 until SetActive(true, ...) assigns the real index, which happens before Start calls
    /// InitData.
    /// </summary>
    private int iQuestIndex = -1;
    public List<UserManager.RewardItem>rewardItem;
    private bool isLevelup = false;
    void InitData()
    {
        QuestData.QuestInfo qinfo = QuestData.I.GetQuest(iQuestIndex).Value;

        transform.FindChild( "Label1" ).GetComponent<UILabel>().text = LangData.Get( "Text_1106" );
        transform.FindChild( "Label2" ).GetComponent<UILabel>().text = LangData.Get( "Text_1107" );
        transform.FindChild("btn").FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_48" );

        if(isLevelup)
            LevelUpEffect.gameObject.SetActive(true);

        // Every reward panel starts hidden so that only the kinds present in the reward list are
        // shown.
        gold.gameObject.SetActive( false );
        hero.gameObject.SetActive( false );
        item.gameObject.SetActive( false );
        ohoo.gameObject.SetActive( false );
        exp.gameObject.SetActive( false );
        piece.gameObject.SetActive(false);

        master.gameObject.SetActive(false);

        // A missing reward entry for the quest ends setup here, leaving every panel hidden even if
        // rewardItem has entries.
        RewardData.RewardInfo? rInfo = RewardData.I.GetRewardInfo(qinfo.RewardIndex);

        if (!rInfo.HasValue) return;

        if (rewardItem != null && rewardItem.Count > 0)
        {
            for (int i = 0; i < rewardItem.Count; i++)
            {
                // Entries of type None are skipped; a null or empty list leaves every panel
                // hidden.
                if (rewardItem[i].rType == EUtil.RewardType.None )
                {
                    continue;
                }
                else
                {
                    Debug.Log("@#$@#$" + rewardItem[i].rType);

                    // For the four listed quests, the master panel is switched on and filled again
                    // for every non-None reward, not just once.
                    if (iQuestIndex == QUESTNUM1 || iQuestIndex == QUESTNUM2 || iQuestIndex == QUESTNUM3 || iQuestIndex == QUESTNUM4)
                    {
                        SettingReward(qinfo, rewardItem[i], true);
                    }
                    else
                    {
                        SettingReward(qinfo, rewardItem[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each reward type has its own panel, so two rewards of the same type leave only the later one
    /// on screen. CardPiece and the default branch both write to the piece panel.
    /// </summary>
    private void SettingReward(QuestData.QuestInfo qInfo, UserManager.RewardItem pD, bool isMaster = false)
    {
        switch (pD.rType)
        {
            case EUtil.RewardType.Gold:
                gold.gameObject.SetActive(true);
                gold.FindChild("text").GetComponent<UILabel>().text = LangData.Get("Text_Gold");
                gold.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
                break;
            case EUtil.RewardType.Ohoo:
                ohoo.gameObject.SetActive(true);
                ohoo.FindChild("text").GetComponent<UILabel>().text = LangData.Get("Text_1109");
                ohoo.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
                break;
            case EUtil.RewardType.Card:
                hero.gameObject.SetActive(true);
	            MobData.MobInfo mInfo = MobData.I.GetMobInfo( pD.SubIndex ).Value;
	            Texture tex = Resources.Load( CFunc.SetString(new string[]{"Image/Mon/Mon" + mInfo.Icon}), typeof( Texture ) ) as Texture;
	            hero.FindChild( "img" ).GetComponent<UITexture>().mainTexture = tex;
	            hero.FindChild( "property" ).GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( mInfo.eProperty );
	            hero.FindChild( "Result" ).GetComponent<UILabel>().text = LangData.Get(mInfo.Name);
	            UISprite star = hero.transform.FindChild( "star" ).GetComponent<UISprite>();
	
	            // Ratings 1 to 7 each map to one star sprite; any other rating keeps the sprite
	            // already set on the prefab.
	            if( mInfo.Rating == 1 ) star.spriteName = "star_13";
	            else if( mInfo.Rating == 2 ) star.spriteName = "star_09";
	            else if( mInfo.Rating == 3 ) star.spriteName = "star_12";
	            else if( mInfo.Rating == 4 ) star.spriteName = "star_10";
	            else if (mInfo.Rating == 5) star.spriteName = "star_14";
	            else if (mInfo.Rating == 6) star.spriteName = "star_08";
	            else if (mInfo.Rating == 7) star.spriteName = "star_11";
	            star.MakePixelPerfect();
                break;
            case EUtil.RewardType.Exp:
                exp.gameObject.SetActive(true);
                exp.FindChild("text").GetComponent<UILabel>().text = "EXP";
                exp.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
                break;
            case EUtil.RewardType.Sticker:
				item.gameObject.SetActive( true );

	            // SubIndex packs a grade and a sticker number. For example, 305 gives grade 3
	            // (star_14), texture Image/Item/305_0 and name key Sticker_5. Grades outside 1 to
	            // 4 leave the star sprite unchanged.
	            int grade = pD.SubIndex / 100;
	            switch( grade )
	            {
	                case 1: item.FindChild( "star" ).GetComponent<UISprite>().spriteName = "star_12"; break;
	                case 2: item.FindChild( "star" ).GetComponent<UISprite>().spriteName = "star_10"; break;
	                case 3: item.FindChild( "star" ).GetComponent<UISprite>().spriteName = "star_14"; break;
	                case 4: item.FindChild( "star" ).GetComponent<UISprite>().spriteName = "star_08"; break;
	            }
	            item.FindChild( "star" ).GetComponent<UISprite>().MakePixelPerfect();
	            Texture tex2 = Resources.Load( CFunc.SetString(new string[]{"Image/Item/" + pD.SubIndex + "_0"}), typeof( Texture ) ) as Texture;
	            item.FindChild( "img" ).GetComponent<UITexture>().mainTexture = tex2;
	
	            int value = pD.SubIndex % 100;
	            string itemName = LangData.Get( string.Format( "Sticker_{0}", value ) );
	            itemName = itemName.Replace( "\n", " " );
	            item.FindChild( "Result" ).GetComponent<UILabel>().text = itemName;

                break;
            case EUtil.RewardType.CardPiece:
                piece.gameObject.SetActive(true);

                // Card piece SubIndex values are offset by 1000, so 1012 loads
                // Image/Piece/Piece_12 and production entry 12.
                int iPiece = pD.SubIndex - 1000;
                Texture tex3 = Resources.Load(CFunc.SetString(new string[] { "Image/Piece/Piece_" + iPiece }), typeof(Texture)) as Texture;
                piece.FindChild("img").GetComponent<UITexture>().mainTexture = tex3;

                var pInfo = TrainingProductionData.I.GetTrainingProductionInfo(iPiece).Value;
                
                piece.FindChild("Result").GetComponent<UILabel>().text = string.Format("{0} x {1}", LangData.Get(pInfo.szPieceName), pD.Value);
                break;
           
            default:
                // Types without their own case reuse the piece panel, with an icon named after the
                // type's integer value. Master rewards draw nothing here and appear only through
                // the isMaster block below.
                if (pD.rType != EUtil.RewardType.Master)
                {
                    piece.gameObject.SetActive(true);
                    string imgStr = string.Format("Image/RewardIcon/{0}", (int)pD.rType);
                    Texture tex4 = Resources.Load(imgStr, typeof(Texture)) as Texture;
                    piece.FindChild("img").GetComponent<UITexture>().mainTexture = tex4;
                    piece.FindChild("Result").GetComponent<UILabel>().text = string.Format("{0} x {1}", CFunc.GetRewardText(pD.rType), pD.Value);
                }
                break;
        }

        if (isMaster)
        {
            master.gameObject.SetActive(true);

            // When FirstMasterIndex is -1 or lower, the master panel stays visible with its prefab
            // content and only a log line is written.
            if (SingletonMono<Managers>.I.UserInfo.FirstMasterIndex > -1)
            {
                int masterIdx = 0;
                // Each of the four quests reads its own column of the row chosen by
                // FirstMasterIndex; for example, quest 17 reads Quest2.
                switch (iQuestIndex)
                {
                    case 7:
                        masterIdx = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest1;
                        break;
                    case 17:
                        masterIdx = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest2;
                        break;
                    case 29:
                        masterIdx = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest3;
                        break;
                    case 40:
                        masterIdx = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest4;
                        break;
                }

                var mInfo = MasterData.I.GetMasterInfo(masterIdx).Value;
            
                // If no icon exists for this master, the image keeps whatever texture it already
                // had.
                Texture tex4 = Resources.Load("Image/RewardIcon/master" + masterIdx, typeof(Texture)) as Texture;
                if (tex4)
                {
                
                    master.FindChild("img").GetComponent<UITexture>().mainTexture = tex4;
                }
                master.FindChild("Result").GetComponent<UILabel>().text = LangData.Get(mInfo.Name);
            }
            else
            {
                Debug.Log("Not Find MasterData!!!");
            }
        }
    }
    
	public void OnBtnClick()
	{
        if (UIButton.current.gameObject.name.Equals( "btn" ))
        {
            OnEscapekey();
        }
	}
	
	/// <summary>
	/// Returns false when no instance exists; otherwise it reports whether the instance's
	/// GameObject is active.
	/// </summary>
	public static bool GetActive()
	{
		if(s_inst == null)
	    {
	        return false;
	    }
	    return s_inst.gameObject.activeSelf;
	}

    public static void SetActive(bool bActive, int iQuestIndex, List<UserManager.RewardItem> rewardList, bool isLevelup)
    {
        UIQuestResult inst = null;
        if(bActive)
        {
            // These fields are set right after creation and before Start runs, and Start is when
            // InitData reads them.
            inst = Inst;
            inst.iQuestIndex = iQuestIndex;
            inst.isLevelup = isLevelup;
            inst.rewardItem = rewardList;
        }
        else
        {
            inst = s_inst;
            if(inst)
            {
                // Deactivating first clears s_inst through OnDisable immediately, since Destroy is
                // deferred.
                if(inst.gameObject.activeSelf)
                {
                    inst.gameObject.SetActive(false);
                }
    
                Destroy(inst.gameObject);
            }
        }
    }
    
    public static UIQuestResult GetInst()
	{
	    return s_inst;
	}
    
	void Update()
	{
	}

    public void OnEscapekey()
    {
        ((Camera)Camera.main).GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
        Destroy(gameObject);
        // A pending achievement popup takes precedence; the review popup opens only when no
        // achievement popup is due. Destroy is deferred, so this code still runs after the call
        // above.
        if (SingletonMono<Managers>.I.Stage.IsShowAssignmentPopup)
        {
            SingletonMono<Managers>.I.Stage.OpenAchievementPopup();
        }
        else if (SingletonMono<Managers>.I.Stage.IsShowReview)
        {
            // The flag is cleared before the popup opens, so the review popup is offered only
            // once.
            SingletonMono<Managers>.I.Stage.IsShowReview = false;
            UIReviewPopup.SetActive(true);
        }
    }
}
