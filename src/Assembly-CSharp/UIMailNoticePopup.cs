/*
 * Shows one notice mail as a popup with its title, note text and up to five gift slots, and lets
 * the player claim the gifts with the decide button. SetActive(true) creates the popup from a
 * prefab through Inst and stores the mail. Unity's Start then reads that mail to fill the labels,
 * the button state and the slots, so the mail must be assigned before the first frame after
 * creation. The static s_inst is set in OnEnable and cleared in OnDisable, so GetInst and
 * GetActive see only an enabled popup. Clicking decide either closes the popup or asks the web
 * manager to claim the gifts.
 */
using UnityEngine;

public class UIMailNoticePopup : MonoBehaviour
{
    static UIMailNoticePopup s_inst;
    /// <summary>
    /// Creates the popup on demand from the UI/UIMailNoticePopup prefab, attaches it with
    /// CFunc.UIChildAttach and sets z to -200 and unit scale. The instance returned is s_inst,
    /// which OnEnable assigns when the new object is enabled during instantiation.
    /// </summary>
    static UIMailNoticePopup Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIMailNoticePopup", typeof(GameObject)), 
                                                           Vector3.zero, Quaternion.identity);
                go.name = "UIMailNoticePopup";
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
    
    /// <summary>
    /// Clearing here means a disabled or destroyed popup is no longer returned by GetInst, and the
    /// next Inst call builds a fresh one.
    /// </summary>
    void OnDisable()
    {
        s_inst = null;
    }

    public GameObject gDecide;
    /// <summary>
    /// The notice being shown; set only by SetActive and read by Start, SetNoticeMailSetting and
    /// OnBtnClick.
    /// </summary>
    MailManager.NoticePost noticeMail;
    /// <summary>
    /// Gift slot objects; SetNoticeMailSetting indexes the first five, so the array needs at least
    /// five entries.
    /// </summary>
    public GameObject[] items;
    EUtil.MailPostType mPType = EUtil.MailPostType.Gift;

    // Use this for initialization
    void Start ()
    {
        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

        gDecide.gameObject.transform.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");
        transform.Find("GetLabel").GetComponent<UILabel>().text = string.Empty;
        // The decide button is enabled only when the gifts are unclaimed and there is at least
        // one. GetLabel, whose text is cleared above, is shown only for a mail that was already
        // claimed.
        if (noticeMail.IsGetGift)
        {
            gDecide.GetComponent<UIButton>().isEnabled = false;
            transform.Find("GetLabel").gameObject.SetActive(true);
        }
        else
        {
            if (noticeMail.Gifts.Count <= 0)
            {
                gDecide.GetComponent<UIButton>().isEnabled = false;
                transform.Find("GetLabel").gameObject.SetActive(false);
            }
            else
            {
                gDecide.GetComponent<UIButton>().isEnabled = true;
                transform.Find("GetLabel").gameObject.SetActive(false);
            }
        }
        transform.FindChild("Label1").GetComponent<UILabel>().text = noticeMail.Title;

        SetNoticeMailSetting();
    }

    void SetNoticeMailSetting()
    {
        transform.FindChild("Texts").GetComponent<UITextList>().Add(noticeMail.Note);

        // Fills exactly five slots: slot i shows gift i while i is below the gift count, and the
        // rest are hidden. With two gifts, slots 0 and 1 are filled and slots 2 to 4 are turned
        // off. Gifts past the fifth are not displayed.
        for (int i = 0; i < 5; i++)
        {
            GameObject item = items[i];
            
            if (i < noticeMail.Gifts.Count)
            {
                MailManager.MailGift gift = noticeMail.Gifts[i];
                
                Transform tIcon = items[i].transform.FindChild("icon");
                Transform tCard = items[i].transform.FindChild("card");
                UISprite star = items[i].transform.FindChild("Star").GetComponent<UISprite>();
                // Hidden by default; only the sticker case turns it back on.
                star.gameObject.SetActive(false);
                UILabel label = items[i].transform.FindChild("Label").GetComponent<UILabel>();
                
                switch (gift.rewardType)
                {
                case EUtil.RewardType.Card:
                    {
                        tIcon.gameObject.SetActive(false);
                        tCard.gameObject.SetActive(true);
                        
                        // For a card reward the sub index is a mob id; the nullable result is read
                        // through Value, so the id must exist in MobData.
                        MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(gift.RewardSubIndex);
                        Transform main = tCard.FindChild("main");
                        Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobInfo.Value.Icon), typeof(Texture)) as Texture;
                        main.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
                        main.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);
                        
                        Transform stars = main.FindChild("Stars");
                        
                        // Turns on as many of the seven star children, named 0 to 6, as the mob's
                        // rating; a rating of 3 shows stars 0, 1 and 2 and hides 3 to 6.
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
                        label.text = name;
                    }
                    break;
                case EUtil.RewardType.Sticker:
                    {
                        tIcon.gameObject.SetActive(true);
                        tCard.gameObject.SetActive(false);
                        star.gameObject.SetActive(true);
                        
                        // Sticker sub indexes pack grade and sticker number: 205 loads
                        // Image/Item/205_0, is named by Sticker_5 (205 % 100) and has grade 2 (205
                        // / 100), which picks star_10. A grade outside 1 to 4 leaves the prefab's
                        // sprite name unchanged.
                        Texture texture = Resources.Load(string.Format("Image/Item/{0}_0", gift.RewardSubIndex), typeof(Texture)) as Texture;
                        tIcon.GetComponent<UITexture>().mainTexture = texture;
                        tIcon.GetComponent<UITexture>().MakePixelPerfect();
                        
                        int stickerIndex = gift.RewardSubIndex % 100;
                        string name = LangData.Get(string.Format("Sticker_{0}", stickerIndex));
                        // Newlines in the localized sticker name become spaces so the name stays
                        // on one label line.
                        name = name.Replace("\n", " ");
                        label.text = name;
                        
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
                        
                        // Piece sub indexes are offset by 1000: 1012 gives piece map 12, which
                        // loads Image/Piece/Piece_12 and training production entry 12, whose Value
                        // must exist.
                        int cardMap = gift.RewardSubIndex - 1000;
                        Texture texture = Resources.Load(CFunc.SetString("Image/Piece/Piece_" + cardMap.ToString()), typeof(Texture)) as Texture;
                        tIcon.GetComponent<UITexture>().mainTexture = texture;
                        tIcon.GetComponent<UITexture>().MakePixelPerfect();
                        
                        TrainingProductionData.TrainingProductionInfo info = (TrainingProductionData.I.GetTrainingProductionInfo(cardMap)).Value;
                        // Piece name on the first line, received count on the second.
                        label.text = string.Format("{0}\n{1}", LangData.Get(info.szPieceName), gift.RewardValue);
                    }
                    break;
                default:
                    {
                        tIcon.gameObject.SetActive(true);
                        tCard.gameObject.SetActive(false);
                        
                        // Other rewards pick their icon by the enum's numeric value, so each such
                        // reward type needs a matching Image/RewardIcon texture; the label is the
                        // reward text above the amount.
                        string name = string.Format("Image/RewardIcon/{0}", (int)gift.rewardType);
                        Texture texture = Resources.Load(name, typeof(Texture)) as Texture;
                        tIcon.GetComponent<UITexture>().mainTexture = texture;
                        
                        string text = CFunc.GetRewardText(gift.rewardType);
                        label.text = string.Format("{0}\n{1}", text, gift.RewardValue);
                    }
                    break;
                }                               
            }
            else
            {
                item.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void OnBtnClick()
    {
        // Only the button named decide reacts.
        if (UIButton.current.name.Equals("decide"))
        {
            // Notices that are already claimed or have no gifts just close. Otherwise the claim
            // request is sent with the notice index and the Notice type, and the popup stays open.
            if (noticeMail.IsGetGift || noticeMail.Gifts.Count <= 0)
            {
                Destroy(gameObject);
            }
            else
            {
                SingletonMono<Managers>.I.Web.SendGetPostGift(noticeMail.Index, EUtil.MailPostType.Notice, 0);
            }
        }
    }
    
    // Static
    public static UIMailNoticePopup GetInst()
    {
        return s_inst;
    }
    
    public static bool GetActive()
    {
        if (s_inst == null)
            return false;
        
        // Because OnDisable clears s_inst, an inactive popup is normally caught by the null check
        // above and reports false.
        return s_inst.gameObject.activeSelf;
    }
    
    /// <summary>
    /// Opening reuses a live instance or builds one, then stores the mail and type; Start runs
    /// later, so these values are in place when it reads them. Closing deactivates the popup first
    /// so OnDisable clears s_inst at once, while Destroy only removes the object at the end of the
    /// frame.
    /// </summary>
    public static void SetActive(bool bActive, EUtil.MailPostType mPType, MailManager.NoticePost noticemail = null)
    {
        UIMailNoticePopup obj = null;
        if (bActive)
        {
            obj = UIMailNoticePopup.Inst;
            obj.noticeMail = noticemail;    //상품 받기시 필요
            obj.mPType = mPType;
        }
        else
        {
            obj = UIMailNoticePopup.s_inst;
            if (obj)
            {
                if (obj.gameObject.activeSelf)
                {
                    UIMailNoticePopup.s_inst.gameObject.SetActive(false);
                }
                Destroy(obj.gameObject);
            }
        }
    }
}
