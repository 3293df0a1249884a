/*
 * Shows the result popup after mail gifts are received, either for one gift or for a receive-all
 * action. SetActive(true) creates the popup through Inst and stores isAll, the gift, the mail type
 * and the friendship total. Start then picks one of three layouts from these values and starts the
 * ShowPopup coroutine for the entry effects. The static s_inst follows OnEnable and OnDisable, so
 * GetInst and GetActive see only an enabled popup, and the decide button closes it.
 */
using UnityEngine;
using System.Collections;

public class UIMailPopup : MonoBehaviour
{
    static UIMailPopup s_inst;
    /// <summary>
    /// Same on-demand creation as the notice popup, but from UI/UIMailPopup; s_inst is filled by
    /// OnEnable during instantiation.
    /// </summary>
    static UIMailPopup Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIMailPopup", typeof(GameObject)), 
                                                           Vector3.zero, Quaternion.identity);
                go.name = "UIMailPopup";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0,0,-200);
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

    public GameObject gDecide;

    bool isAll;
    /// <summary>
    /// The single received gift; read only when isAll is false, so SetActive must pass a gift in
    /// that case.
    /// </summary>
    MailManager.MailGift gift;
    /// <summary>
    /// Total friendship amount shown in the receive-all layout for gift mail.
    /// </summary>
    int allFriendShipCount;

    /// <summary>
    /// Effect objects spawned by ShowPopup and kept so that a rerun can destroy earlier ones.
    /// </summary>
    GameObject popupEffect;
    GameObject rewardEffect;
    
    EUtil.MailPostType mPType = EUtil.MailPostType.Gift;

    // Use this for initialization
    void Start ()
    {
        Transform main = transform.FindChild("main");

        gDecide.gameObject.transform.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
        main.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_49");
        // The star is hidden in every layout; only the sticker case in SetGiftSetting shows it
        // again.
        main.FindChild("Star").gameObject.SetActive(false);
    
        // A single gift gets its own icon and text. Receive-all for gift mail shows reward icon
        // 103 with the friendship total. Receive-all for any other mail type hides the icon, card
        // and background box and shows only a message.
        if (!isAll)
        {
            SetGiftSetting();
        }
        else if (mPType == EUtil.MailPostType.Gift)
        {
            main.FindChild("card").gameObject.SetActive(false);
            main.FindChild("icon").gameObject.SetActive(true);
            Texture texture = Resources.Load(string.Format("Image/RewardIcon/{0}", 103), typeof(Texture)) as Texture;
            main.FindChild("icon").GetComponent<UITexture>().mainTexture = texture;
            main.FindChild("icon").GetComponent<UITexture>().MakePixelPerfect();

            int count = 0;
            if (isAll)
                count = allFriendShipCount;
            else
                count = gift.RewardValue;

            // With a total of 30, the label is Text_563, a space, 30 and then Text_790.
            main.FindChild("Label2").GetComponent<UILabel>().text = string.Format("{0} {1}{2}", LangData.Get("Text_563"), count, LangData.Get("Text_790"));
        }
        else
        {
            main.FindChild("icon").gameObject.SetActive(false);
            main.FindChild("card").gameObject.SetActive(false);
            main.FindChild("bgbox").gameObject.SetActive(false);
            main.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_680"); //모두 받았어요.
        }

        StartCoroutine(ShowPopup());
    }

    /// <summary>
    /// Staged entry: main is hidden, then the popup sound and the ui_popup effect play at the
    /// popup's center. Main appears after 0.25 s, and 0.1 s later the reward sound plays and the
    /// ui_non effect is placed at the bgbox position inside main.
    /// </summary>
    IEnumerator ShowPopup()
    {
        Transform tMain = transform.FindChild("main");
        tMain.gameObject.SetActive(false);

        if (popupEffect != null)
        {
            DestroyImmediate(rewardEffect);
        }
        
        if (rewardEffect != null)
        {
            DestroyImmediate(rewardEffect);
        }

        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

        // popup effect
        popupEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effect/ui_popup", typeof(GameObject))); 
        popupEffect.name = "ui_popup";
        // Setting the parent keeps the world transform, so the local scale and position are reset
        // right after.
        popupEffect.transform.parent = transform;
        popupEffect.transform.localScale = Vector3.one;
        popupEffect.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(0.25f);

        tMain.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Reward_Effect);
        
        rewardEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effect/ui_non", typeof(GameObject)));
        rewardEffect.name = "effect";
        rewardEffect.transform.parent = tMain;
        rewardEffect.transform.localScale = Vector3.one;
        // bgbox is inactive in the all-received layout, but FindChild also finds inactive
        // children, so its position can still be read.
        rewardEffect.transform.localPosition = tMain.FindChild("bgbox").localPosition;
    }

    void SetGiftSetting()
    {
        Transform main = transform.FindChild("main");

        Transform tIcon = main.FindChild("icon");
        Transform tCard = main.FindChild("card");
        UILabel label = main.FindChild("Label2").GetComponent<UILabel>();
        
        // Mirrors the notice slot setup but writes a single label line with Text_790 appended. The
        // same sub index rules apply: 1012 becomes piece 12, and 205 becomes sticker 5 of grade 2.
        switch (gift.rewardType)
        {
        case EUtil.RewardType.Card:
            {
                tIcon.gameObject.SetActive(false);
                tCard.gameObject.SetActive(true);

                // Mob id taken from the sub index; reading Value requires the id to exist.
                MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(gift.RewardSubIndex);
                Transform main2 = tCard.FindChild("main");
                Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobInfo.Value.Icon), typeof(Texture)) as Texture;
                main2.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
                main2.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);
                
                Transform stars = main2.FindChild("Stars");
                
                // A rating of 4 shows stars 0 to 3 of the seven.
                for (int t = 0; t < 7; ++t)
                {
                    if (t < mobInfo.Value.Rating)
                    {
                        stars.FindChild(t.ToString()).gameObject.SetActive(true);
                    }
                    else
                    {
                        stars.FindChild(t.ToString()).gameObject.SetActive(false);
                    }
                }
                
                string name = LangData.Get(mobInfo.Value.Name);
                
                label.text = string.Format("{0} {1}", name, LangData.Get("Text_790")); //받았어요
            }
            break;
        case EUtil.RewardType.Sticker:
            {
                tIcon.gameObject.SetActive(true);
                tCard.gameObject.SetActive(false);
                UISprite star = main.FindChild("Star").GetComponent<UISprite>();
                star.gameObject.SetActive(true);
                                
                Texture texture = Resources.Load(string.Format("Image/Item/{0}_0", gift.RewardSubIndex), typeof(Texture)) as Texture;
                tIcon.GetComponent<UITexture>().mainTexture = texture;
                tIcon.GetComponent<UITexture>().MakePixelPerfect();
                
                int stickerIndex = gift.RewardSubIndex % 100;
                string name = LangData.Get(string.Format("Sticker_{0}", stickerIndex));
                name = name.Replace("\n", " ");
                label.text = string.Format("{0} {1}", name, LangData.Get("Text_790"));
                
                int grade = gift.RewardSubIndex / 100;
                if (grade == 1)       star.spriteName = "star_12";
                else if (grade == 2)  star.spriteName = "star_10";
                else if (grade == 3)  star.spriteName = "star_14";
                else if (grade == 4)  star.spriteName = "star_08";
                star.MakePixelPerfect();
            }
            break;
		case EUtil.RewardType.CardPiece:
			{
				tIcon.gameObject.SetActive(true);
				tCard.gameObject.SetActive(false);
				
				int cardMap = gift.RewardSubIndex - 1000;
				Texture texture = Resources.Load(CFunc.SetString("Image/Piece/Piece_" + cardMap.ToString()), typeof(Texture)) as Texture;
				tIcon.GetComponent<UITexture>().mainTexture = texture;
				tIcon.GetComponent<UITexture>().MakePixelPerfect();
				
				TrainingProductionData.TrainingProductionInfo info = (TrainingProductionData.I.GetTrainingProductionInfo(cardMap)).Value;
				label.text = string.Format("{0} {1}{2}", LangData.Get(info.szPieceName), gift.RewardValue, LangData.Get("Text_790"));
			}
			break;
        default:
            {
                tIcon.gameObject.SetActive(true);
                tCard.gameObject.SetActive(false);

                // Icon chosen by the reward type's numeric value; a type whose value is 5 loads
                // Image/RewardIcon/5.
                string name = string.Format("Image/RewardIcon/{0}", (int)gift.rewardType);
                Texture texture = Resources.Load(name, typeof(Texture)) as Texture;
                tIcon.GetComponent<UITexture>().mainTexture = texture;

                string text = CFunc.GetRewardText(gift.rewardType);
                label.text = string.Format("{0} {1}{2}", text, gift.RewardValue, LangData.Get("Text_790"));
            }
            break;
        }                               
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void OnSubmit(string sz)
    {

    }

    /// <summary>
    /// Only the decide button closes the popup; no request is sent from here.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("decide"))
        {
            Destroy(gameObject);
        }
    }

    // Static
    public static UIMailPopup GetInst()
    {
        return s_inst;
    }

    public static bool GetActive()
    {
        if (s_inst == null)
            return false;
        
        return s_inst.gameObject.activeSelf;
    }
    
    /// <summary>
    /// Opening stores all arguments before Start runs; when isAll is false a non-null gift is
    /// needed because Start reads its reward type. Closing deactivates first so OnDisable clears
    /// s_inst immediately, then Destroy removes the object at the end of the frame.
    /// </summary>
    public static void SetActive(bool bActive, bool isAll, EUtil.MailPostType mPType, 
                                 MailManager.MailGift gift = null, int allFriendShipCount = 0)
    {
        UIMailPopup obj = null;
        if (bActive)
        {
            obj = UIMailPopup.Inst;
            obj.isAll = isAll;
            obj.gift = gift;
            obj.mPType = mPType;
            obj.allFriendShipCount = allFriendShipCount;
        }
        else
        {
            obj = UIMailPopup.s_inst;
            if (obj)
            {
                if (obj.gameObject.activeSelf)
                {
                    UIMailPopup.s_inst.gameObject.SetActive(false);
                }
                Destroy(obj.gameObject);
            }
        }
    }
}
