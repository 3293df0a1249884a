public partial class WebManager : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Handles the server's answer to a nickname purchase. Past the null check, every path turns
    /// the loading indicator off: two error branches that show a popup and return, or a success
    /// path. On success it applies the new currency balance, syncs any limited-product data into
    /// the shop, then stores the new nickname and closes the nickname popup.
    /// </summary>
    public void RecvBuyProductNickName(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvBuyProductNickName=>" + e.data);
        }
        // The error code "106503" gets its own fixed localized message instead of the text
        // CFunc.SetError builds from the code. It is tested before the general non-zero check
        // below, so it never reaches that branch.
        if (e.data["e"].ToString().Equals("106503")) {
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1243"), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        // Any result code other than "0" counts as failure: CFunc.SetError maps the code to popup
        // text, and nothing in the user's state is changed.
        if (!e.data["e"].ToString().Equals("0")) {
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        CFunc.Loading(false);
        // BuyInfo is optional; when it is absent, balances stay as they are and only the HUD
        // refresh and the later steps run.
        JSONObject buyInfo = e.data.GetField("BuyInfo");
        if (buyInfo != null) {
            // MoneyValue is assigned, not added, so the server must send the full new balance, not
            // the amount spent. For example, a Gold value of 1500 sets Gold to 1500 whatever it
            // was before.
            EUtil.MoneyType moneyType = (EUtil.MoneyType)int.Parse(buyInfo.GetField("MoneyType").ToString());
            int moneyValue = int.Parse(buyInfo.GetField("MoneyValue").ToString());
            switch (moneyType) {
            case EUtil.MoneyType.Gold:
                SingletonMono<Managers>.I.UserInfo.Gold = moneyValue;
                SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
                break;
            case EUtil.MoneyType.Ohoo:
                SingletonMono<Managers>.I.UserInfo.Ohoo = moneyValue;
                SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
                break;
            case EUtil.MoneyType.FriendShipPoint:
                SingletonMono<Managers>.I.UserInfo.FriendShipPoint = moneyValue;
                break;
            // A Cash result leaves UserInfo unchanged, and so does any MoneyType not listed here.
            case EUtil.MoneyType.Cash:
                break;
            case EUtil.MoneyType.DuelCoin:
                SingletonMono<Managers>.I.UserInfo.DuelCoin = moneyValue;
                break;
            case EUtil.MoneyType.RaidCoin:
                SingletonMono<Managers>.I.UserInfo.RaidCoin = moneyValue;
                break;
            default:
                break;
            }
        }
        // The top HUD values are refreshed even when BuyInfo was missing, so the display always
        // reflects whatever UserInfo now holds.
        CFunc.GetHUDC().TopInfos.SetValueUpdate();
        JSONObject limitData = e.data.GetField("LimitProductData");
        // LimitProductData is applied only when present and non-empty. It carries the purchase
        // limits and timers for one product, found by ProductIndex.
        if (limitData != null && limitData.Count > 0) {
            int productIndex = int.Parse(limitData.GetField("ProductIndex").ToString());
            // When the product is already in ShopMgr, its four limit fields are overwritten in
            // place. When it is not, a new ShopItem is built from the same fields and appended, so
            // later lookups by this index find it.
            ShopManager.ShopItem shopItem = SingletonMono<Managers>.I.ShopMgr.GetShopItem(productIndex);
            if (shopItem != null) {
                shopItem.ConstraintType = int.Parse(limitData.GetField("ConstraintType").ToString());
                shopItem.RemainBuyCount = int.Parse(limitData.GetField("RemainBuyCount").ToString());
                shopItem.FreeRemainTime = int.Parse(limitData.GetField("FreeRemainTime").ToString());
                shopItem.ResetRemainTime = int.Parse(limitData.GetField("ResetRemainTime").ToString());
                // Product index 101 has an extra effect: its ResetRemainTime is also copied to
                // UserInfo.MonthRemainTime, and the HUD is told to reset that timer.
                if (productIndex == 101) {
                    SingletonMono<Managers>.I.UserInfo.MonthRemainTime = shopItem.ResetRemainTime;
                    CFunc.GetHUDC().ResetMonthRemainTime();
                }
                if (CFunc.isWebLog) {
                    UnityEngine.Debug.Log(string.Concat(new object[]{"@@@@@@", productIndex, "@@", shopItem.ConstraintType, "@@", shopItem.RemainBuyCount, "@@", shopItem.FreeRemainTime, "@@", shopItem.ResetRemainTime}));
                }
            } else {
                // Only Index and the four limit fields are set on the new item; any other ShopItem
                // members keep their defaults.
                ShopManager.ShopItem newItem = new ShopManager.ShopItem();
                newItem.Index = productIndex;
                newItem.ConstraintType = int.Parse(limitData.GetField("ConstraintType").ToString());
                newItem.RemainBuyCount = int.Parse(limitData.GetField("RemainBuyCount").ToString());
                newItem.FreeRemainTime = int.Parse(limitData.GetField("FreeRemainTime").ToString());
                newItem.ResetRemainTime = int.Parse(limitData.GetField("ResetRemainTime").ToString());
                if (productIndex == 101) {
                    SingletonMono<Managers>.I.UserInfo.MonthRemainTime = newItem.ResetRemainTime;
                    CFunc.GetHUDC().ResetMonthRemainTime();
                }
                if (CFunc.isWebLog) {
                    UnityEngine.Debug.Log(string.Concat(new object[]{"######", productIndex, "##", newItem.ConstraintType, "##", newItem.RemainBuyCount, "##", newItem.FreeRemainTime, "##", newItem.ResetRemainTime}));
                }
                SingletonMono<Managers>.I.ShopMgr.ShopItems.Add(newItem);
            }
            // Only one shop window is refreshed, chosen by ShopMgr.CommonShop, and only if that
            // window is currently active. Otherwise the updated data is just stored for the next
            // time the shop is shown.
            if (SingletonMono<Managers>.I.ShopMgr.CommonShop) {
                if (UIShop.GetActive()) {
                    UIShop.GetInst().DataUpdate(productIndex);
                }
            } else if (UISpecialShop.GetActive()) {
                UISpecialShop.GetInst().DataUpdate(productIndex);
            }
        }
        // The new nickname is read with .str, the raw string value of the field, and then pushed
        // to the HUD profile.
        SingletonMono<Managers>.I.UserInfo.NickName = e.data.GetField("NewNickName").str;
        CFunc.GetHUDC().TopInfos.SetProfileUpdate();
        // The nickname popup is closed last, after every state change above has been made.
        if (UINickPopup.GetActive()) {
            UINickPopup.SetActive(false, 1, 0f);
        }
    }
    /// <summary>
    /// Handles a server broadcast about a player and a monster. It formats a localized line and
    /// appends it to the chat history, the open chat window and the HUD's last-chat display.
    /// </summary>
    public void RecvNoticeHero(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvNoticeHero=>" + e.data);
        }
        // A failed notice is dropped silently: no popup appears, and the loading state is not
        // touched.
        if (!e.data["e"].ToString().Equals("0")) {
            return;
        }
        string nickName = e.data.GetField("NickName").str;
        int mobIndex = int.Parse(e.data.GetField("MobIndex").ToString());
        // If MobData has no entry for the index, the notice is discarded and nothing is added to
        // chat.
        System.Nullable<MobData.MobInfo> mobInfo = MobData.I.GetMobInfo(mobIndex);
        if (!mobInfo.HasValue) {
            return;
        }
        // Text_853 is used as a format string: {0} gets the nickname, {1} the mob's Rating and {2}
        // the localized mob name. Text_977 is then put in front, separated by one space.
        string heroText = string.Format(LangData.Get("Text_853"), nickName, mobInfo.Value.Rating, LangData.Get(mobInfo.Value.Name));
        string message = LangData.Get("Text_977") + " " + heroText;
        // The message goes to three places: the stored chat history, the live chat window only if
        // it is open, and the HUD's last-chat line.
        CFunc.AddChatting(message);
        if (UIChat.GetActive()) {
            UIChat.GetInst().AddMsg(message);
        }
        CFunc.GetHUDC().SetLastChat();
    }
    /// <summary>
    /// Same chat path as RecvNoticeHero, but the message body is the server's Note text, used as
    /// sent and prefixed with Text_977.
    /// </summary>
    public void RecvNotice(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvNotice=>" + e.data);
        }
        if (!e.data["e"].ToString().Equals("0")) {
            return;
        }
        string note = e.data.GetField("Note").str;
        string message = LangData.Get("Text_977") + " " + note;
        CFunc.AddChatting(message);
        if (UIChat.GetActive()) {
            UIChat.GetInst().AddMsg(message);
        }
        CFunc.GetHUDC().SetLastChat();
    }
    /// <summary>
    /// Returns a copy of the string with spaces removed, taking out the first remaining space on
    /// each pass.
    /// </summary>
    private string subGap(string _str) {
        string text = _str;
        // The loop keeps going only while the first space is past position 0. A string that starts
        // with a space is returned as is: " a b" stays " a b", while "a b c" becomes "abc".
        while (text.IndexOf(" ") > 0) {
            int gapIndex = text.IndexOf(" ");
            text = text.Substring(0, gapIndex) + text.Substring(gapIndex + 1);
        }
        return text;
    }
    /// <summary>
    /// Sends a store receipt to the server as a purchase request. The args array is, in order:
    /// AccountID, ProductID, the fixed value 2, itemIndex, and the receipt with its line breaks
    /// removed. The result comes back through RecvBuyproduct_inappapple.
    /// </summary>
    public void SendBuyproduct_inappapple(int itemIndex, string ProductID, string r) {
        JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
        request.AddField("pN", "buyproduct_inappapple");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        request.AddField("arg", args);
        args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        args.Add(ProductID);
        args.Add(2);
        args.Add(itemIndex);
        // This log and the two after the loop are written whatever CFunc.isWebLog says; only the
        // last log line checks the flag.
        UnityEngine.Debug.Log("SendBuyproduct_inappapple!!!!! Start => length " + r.Length);
        string receipt = string.Empty;
        int lineCount = 0;
        // Each line of r is trimmed and the lines are joined with no separator, so "ab \n  cd\n"
        // gives "abcd" with lineCount 2. Spaces inside a line are kept.
        using (System.IO.StringReader reader = new System.IO.StringReader(r)) {
            string line;
            while ((line = reader.ReadLine()) != null) {
                receipt += line.Trim();
                lineCount++;
            }
        }
        args.Add(receipt);
        UnityEngine.Debug.Log("Line Cnt = > " + lineCount);
        UnityEngine.Debug.Log("r => length " + receipt.Length);
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("SendBuyproduct_inappapple!!!!!");
        }
        // The request object is sent on the "fromclient" event; the pN field names the server
        // operation.
        Emit("fromclient", request);
    }
    /// <summary>
    /// Handles the result of a store purchase. On success it logs an analytics event, applies the
    /// new balance and any limited-product data, and closes the purchase popup and banner. It then
    /// plays one of three reward presentations (sticker, card piece, or a plain confirmation) or
    /// starts the random-box sequence.
    /// </summary>
    public void RecvBuyproduct_inappapple(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvBuyproduct_inappapple=>" + e.data);
        }
        // Failures show the error popup under PopupID.PieceDungeon and return before any field of
        // the response is read.
        if (!e.data["e"].ToString().Equals("0")) {
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PieceDungeon, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        CFunc.Loading(false);
        // IsRandomBox chooses the presentation at the end of this method: 0 for a single reward, 1
        // for the random-box sequence. Any other value shows nothing beyond the state updates.
        int isRandomBox = int.Parse(e.data.GetField("IsRandomBox").ToString());
        int buyProductIndex = int.Parse(e.data.GetField("ProductIndex").ToString());
        JSONObject buyInfo = e.data.GetField("BuyInfo");
        if (buyInfo != null) {
            EUtil.MoneyType moneyType = (EUtil.MoneyType)int.Parse(buyInfo.GetField("MoneyType").ToString());
            int moneyValue = int.Parse(buyInfo.GetField("MoneyValue").ToString());
            // The analytics label is built as NickName/Step3/UserLevel/local time as yyyy-MM-dd
            // HH:mm:ss/ProductIndex/n/MoneyType/m. The event value is the new balance, widened to
            // long.
            string logLabel = string.Concat(new object[]{
                SingletonMono<Managers>.I.UserInfo.NickName,
                "/Step3/",
                SingletonMono<Managers>.I.UserInfo.UserLevel,
                "/",
                System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                "/ProductIndex/",
                buyProductIndex.ToString(),
                "/MoneyType/",
                ((int)moneyType).ToString()
            });
            SingletonMono<Managers>.I.Analytics.LogEvent("BuyShop", "ZemBuy", logLabel, (long)moneyValue);
            // As in the nickname handler, the balance is replaced by MoneyValue, and only Gold and
            // Ohoo play the purchase sound.
            switch (moneyType) {
            case EUtil.MoneyType.Gold:
                SingletonMono<Managers>.I.UserInfo.Gold = moneyValue;
                SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
                break;
            case EUtil.MoneyType.Ohoo:
                SingletonMono<Managers>.I.UserInfo.Ohoo = moneyValue;
                SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
                break;
            case EUtil.MoneyType.FriendShipPoint:
                SingletonMono<Managers>.I.UserInfo.FriendShipPoint = moneyValue;
                break;
            case EUtil.MoneyType.Cash:
                break;
            case EUtil.MoneyType.DuelCoin:
                SingletonMono<Managers>.I.UserInfo.DuelCoin = moneyValue;
                break;
            case EUtil.MoneyType.RaidCoin:
                SingletonMono<Managers>.I.UserInfo.RaidCoin = moneyValue;
                break;
            default:
                break;
            }
        }
        // The limited-product sync is the same as in RecvBuyProductNickName: update the ShopItem
        // in place or append a new one, mirror index 101 into MonthRemainTime, then refresh the
        // active shop window.
        JSONObject limitData = e.data.GetField("LimitProductData");
        if (limitData != null && limitData.Count > 0) {
            int productIndex = int.Parse(limitData.GetField("ProductIndex").ToString());
            ShopManager.ShopItem shopItem = SingletonMono<Managers>.I.ShopMgr.GetShopItem(productIndex);
            if (shopItem != null) {
                shopItem.ConstraintType = int.Parse(limitData.GetField("ConstraintType").ToString());
                shopItem.RemainBuyCount = int.Parse(limitData.GetField("RemainBuyCount").ToString());
                shopItem.FreeRemainTime = int.Parse(limitData.GetField("FreeRemainTime").ToString());
                shopItem.ResetRemainTime = int.Parse(limitData.GetField("ResetRemainTime").ToString());
                if (productIndex == 101) {
                    SingletonMono<Managers>.I.UserInfo.MonthRemainTime = shopItem.ResetRemainTime;
                    CFunc.GetHUDC().ResetMonthRemainTime();
                }
                if (CFunc.isWebLog) {
                    UnityEngine.Debug.Log(string.Concat(new object[]{"@@@@@@", productIndex, "@@", shopItem.ConstraintType, "@@", shopItem.RemainBuyCount, "@@", shopItem.FreeRemainTime, "@@", shopItem.ResetRemainTime}));
                }
            } else {
                ShopManager.ShopItem newItem = new ShopManager.ShopItem();
                newItem.Index = productIndex;
                newItem.ConstraintType = int.Parse(limitData.GetField("ConstraintType").ToString());
                newItem.RemainBuyCount = int.Parse(limitData.GetField("RemainBuyCount").ToString());
                newItem.FreeRemainTime = int.Parse(limitData.GetField("FreeRemainTime").ToString());
                newItem.ResetRemainTime = int.Parse(limitData.GetField("ResetRemainTime").ToString());
                if (productIndex == 101) {
                    SingletonMono<Managers>.I.UserInfo.MonthRemainTime = newItem.ResetRemainTime;
                    CFunc.GetHUDC().ResetMonthRemainTime();
                }
                if (CFunc.isWebLog) {
                    UnityEngine.Debug.Log(string.Concat(new object[]{"######", productIndex, "##", newItem.ConstraintType, "##", newItem.RemainBuyCount, "##", newItem.FreeRemainTime, "##", newItem.ResetRemainTime}));
                }
                SingletonMono<Managers>.I.ShopMgr.ShopItems.Add(newItem);
            }
            if (SingletonMono<Managers>.I.ShopMgr.CommonShop) {
                if (UIShop.GetActive()) {
                    UIShop.GetInst().DataUpdate(productIndex);
                }
            } else if (UISpecialShop.GetActive()) {
                UISpecialShop.GetInst().DataUpdate(productIndex);
            }
        }
        // GetRewardItems builds the reward list from the whole response. Only its first entry is
        // checked below to choose the single-reward presentation.
        System.Collections.Generic.List<UserManager.RewardItem> rewardItems = GetRewardItems(e.data);
        // When the purchase popup was open it is closed, and the HUD's battle-reset Ohoo display
        // is refreshed.
        if (UIBuyZemPopup.GetActive()) {
            UIBuyZemPopup.SetActive(false);
            CFunc.GetHUDC().RefreshBattleResetOhoo();
        }
        // An open banner is dismissed through its escape-key handler, the same path as a back
        // press.
        if (UIBanner.GetActive()) {
            UIBanner.GetInst().OnEscapeKey();
        }
        if (isRandomBox == 0) {
            // Sticker reward: the back button is hidden and the special shop is closed, so the
            // effect plays without other UI on top.
            if (rewardItems[0].rType == EUtil.RewardType.Sticker) {
                CFunc.GetUICM().backButton.SetActive(false);
                UISpecialShop.SetActive(false, EUtil.ShopTab.RaidCoin);
                // If the effect prefab cannot be loaded, the method returns here. Balances and
                // shop data have already been applied; only the animation is skipped.
                UnityEngine.GameObject effectPrefab = UnityEngine.Resources.Load(CFunc.SetString(new string[]{"Effect/randombox"})) as UnityEngine.GameObject;
                if (effectPrefab == null) {
                    return;
                }
                UnityEngine.GameObject stickerEffect = UnityEngine.Object.Instantiate(effectPrefab) as UnityEngine.GameObject;
                stickerEffect.name = "StickerEffect";
                // Setting lightmapIndex to -1 on every child renderer detaches the instance from
                // scene lightmaps.
                foreach (UnityEngine.Renderer childRenderer in stickerEffect.GetComponentsInChildren<UnityEngine.Renderer>()) {
                    childRenderer.lightmapIndex = -1;
                }
                JSONObject changeList = e.data.GetField("ChangeList");
                // Every sticker entry in ChangeList writes its SerialNumber to the same
                // EffectUIload component, so when there are several, the last one's number is
                // kept.
                for (int index = 0; index < changeList.Count; index++) {
                    EUtil.RewardType rewardType = (EUtil.RewardType)int.Parse(changeList[index].GetField("Type").ToString());
                    if (rewardType == EUtil.RewardType.Sticker) {
                        int serialNumber = int.Parse(changeList[index].GetField("SerialNumber").ToString());
                        stickerEffect.GetComponent<EffectUIload>().ItemIndex = serialNumber;
                        stickerEffect.GetComponent<EffectUIload>().e = EUtil.RandomBoxEffectType.Shop;
                    }
                }
            } else if (rewardItems[0].rType == EUtil.RewardType.CardPiece) {
                // Card-piece reward: the full reward list is passed to the reward popup in
                // ShopPiece mode.
                UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.ShopPiece, -1, rewardItems, -1, -1, 0);
            } else {
                // Any other first reward type just gets a plain confirmation popup.
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Shop, LangData.Get("Text_20"), LangData.Get("Text_744"), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            }
        } else if (isRandomBox == 1) {
            // Random-box path: the back button is hidden and the shop is closed before EffectMgr
            // takes over the screen.
            CFunc.GetUICM().backButton.SetActive(false);
            UIShop.SetActive(false, EUtil.ShopTab.RandomBox);
            SingletonMono<Managers>.I.EffectMgr.RandomBoxPlayCount = 0;
            // RandomBoxMaxCount is RandomBoxCount divided by 5 with integer division: 10 gives 2,
            // 12 also gives 2, and 4 gives 0.
            SingletonMono<Managers>.I.EffectMgr.RandomBoxMaxCount = int.Parse(e.data.GetField("RandomBoxCount").ToString()) / 5;
            JSONObject changeList = e.data.GetField("ChangeList");
            // The list is cleared first so that entries from an earlier purchase are not played
            // again. Each new entry keeps its position in ChangeList as its index.
            SingletonMono<Managers>.I.EffectMgr.RandomBoxInfos.Clear();
            for (int index = 0; index < changeList.Count; index++) {
                EffectManager.RandomBoxInfo boxInfo = new EffectManager.RandomBoxInfo();
                boxInfo.index = index;
                boxInfo.type = (EUtil.RewardType)int.Parse(changeList[index].GetField("Type").ToString());
                boxInfo.MobIndex = int.Parse(changeList[index].GetField("MobIndex").ToString());
                SingletonMono<Managers>.I.EffectMgr.RandomBoxInfos.Add(boxInfo);
            }
            // Is4Rating is reset and the play counter was zeroed above, before RandomBoxPlay
            // starts from the freshly built list.
            SingletonMono<Managers>.I.EffectMgr.Is4Rating = false;
            SingletonMono<Managers>.I.EffectMgr.RandomBoxPlay();
        }
    }
    /// <summary>
    /// Sends a store purchase with its purchase data and signature. Args are AccountID, the product
    /// index as an int, MarketType, the purchase data parsed as JSON, and the signature string. The
    /// reply arrives in RecvBuyproduct_Inapp.
    /// </summary>
    public void SendBuyproduct_Inapp(string pIndex, int MarketType, string originalJson, string signature) {
        JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
        request.AddField("pN", "buyproduct_inapp");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        request.AddField("arg", args);
        args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        // pIndex must be a decimal integer string. int.Parse throws FormatException otherwise, and
        // that happens before anything is sent.
        int productIndex = int.Parse(pIndex);
        args.Add(productIndex);
        args.Add(MarketType);
        // originalJson is parsed into a JSONObject, so it goes to the server as a nested object,
        // not as a quoted string.
        JSONObject purchaseData = new JSONObject(originalJson);
        args.Add(purchaseData);
        args.Add(signature);
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("SendBuyproduct_Inapp!!!!!");
        }
        Emit("fromclient", request);
    }
    /// <summary>
    /// Mirrors RecvBuyproduct_inappapple step for step: error popup, analytics, balance
    /// replacement, limited-product sync, then the reward or random-box presentation. A change to
    /// one handler usually has to be made in both.
    /// </summary>
    public void RecvBuyproduct_Inapp(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvBuyproduct_Inapp=>" + e.data);
        }
        if (!e.data["e"].ToString().Equals("0")) {
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PieceDungeon, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        CFunc.Loading(false);
        // IsRandomBox is read right after the success check; 0 and 1 select the presentations
        // further down.
        int isRandomBox = int.Parse(e.data.GetField("IsRandomBox").ToString());
        int buyProductIndex = int.Parse(e.data.GetField("ProductIndex").ToString());
        JSONObject buyInfo = e.data.GetField("BuyInfo");
        if (buyInfo != null) {
            EUtil.MoneyType moneyType = (EUtil.MoneyType)int.Parse(buyInfo.GetField("MoneyType").ToString());
            int moneyValue = int.Parse(buyInfo.GetField("MoneyValue").ToString());
            // Same label layout as the other purchase handler, so events from both handlers share
            // one format.
            string logLabel = string.Concat(new object[]{
                SingletonMono<Managers>.I.UserInfo.NickName,
                "/Step3/",
                SingletonMono<Managers>.I.UserInfo.UserLevel,
                "/",
                System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                "/ProductIndex/",
                buyProductIndex.ToString(),
                "/MoneyType/",
                ((int)moneyType).ToString()
            });
            SingletonMono<Managers>.I.Analytics.LogEvent("BuyShop", "ZemBuy", logLabel, (long)moneyValue);
            switch (moneyType) {
            case EUtil.MoneyType.Gold:
                SingletonMono<Managers>.I.UserInfo.Gold = moneyValue;
                SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
                break;
            case EUtil.MoneyType.Ohoo:
                SingletonMono<Managers>.I.UserInfo.Ohoo = moneyValue;
                SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
                break;
            case EUtil.MoneyType.FriendShipPoint:
                SingletonMono<Managers>.I.UserInfo.FriendShipPoint = moneyValue;
                break;
            case EUtil.MoneyType.Cash:
                break;
            case EUtil.MoneyType.DuelCoin:
                SingletonMono<Managers>.I.UserInfo.DuelCoin = moneyValue;
                break;
            case EUtil.MoneyType.RaidCoin:
                SingletonMono<Managers>.I.UserInfo.RaidCoin = moneyValue;
                break;
            default:
                break;
            }
        }
        // Limited-product data is stored or updated in ShopMgr before any reward UI opens, so a
        // shop refreshed afterwards shows the new remaining count and timers.
        JSONObject limitData = e.data.GetField("LimitProductData");
        if (limitData != null && limitData.Count > 0) {
            int productIndex = int.Parse(limitData.GetField("ProductIndex").ToString());
            ShopManager.ShopItem shopItem = SingletonMono<Managers>.I.ShopMgr.GetShopItem(productIndex);
            if (shopItem != null) {
                shopItem.ConstraintType = int.Parse(limitData.GetField("ConstraintType").ToString());
                shopItem.RemainBuyCount = int.Parse(limitData.GetField("RemainBuyCount").ToString());
                shopItem.FreeRemainTime = int.Parse(limitData.GetField("FreeRemainTime").ToString());
                shopItem.ResetRemainTime = int.Parse(limitData.GetField("ResetRemainTime").ToString());
                if (productIndex == 101) {
                    SingletonMono<Managers>.I.UserInfo.MonthRemainTime = shopItem.ResetRemainTime;
                    CFunc.GetHUDC().ResetMonthRemainTime();
                }
                if (CFunc.isWebLog) {
                    UnityEngine.Debug.Log(string.Concat(new object[]{"@@@@@@", productIndex, "@@", shopItem.ConstraintType, "@@", shopItem.RemainBuyCount, "@@", shopItem.FreeRemainTime, "@@", shopItem.ResetRemainTime}));
                }
            } else {
                ShopManager.ShopItem newItem = new ShopManager.ShopItem();
                newItem.Index = productIndex;
                newItem.ConstraintType = int.Parse(limitData.GetField("ConstraintType").ToString());
                newItem.RemainBuyCount = int.Parse(limitData.GetField("RemainBuyCount").ToString());
                newItem.FreeRemainTime = int.Parse(limitData.GetField("FreeRemainTime").ToString());
                newItem.ResetRemainTime = int.Parse(limitData.GetField("ResetRemainTime").ToString());
                if (productIndex == 101) {
                    SingletonMono<Managers>.I.UserInfo.MonthRemainTime = newItem.ResetRemainTime;
                    CFunc.GetHUDC().ResetMonthRemainTime();
                }
                if (CFunc.isWebLog) {
                    UnityEngine.Debug.Log(string.Concat(new object[]{"######", productIndex, "##", newItem.ConstraintType, "##", newItem.RemainBuyCount, "##", newItem.FreeRemainTime, "##", newItem.ResetRemainTime}));
                }
                SingletonMono<Managers>.I.ShopMgr.ShopItems.Add(newItem);
            }
            if (SingletonMono<Managers>.I.ShopMgr.CommonShop) {
                if (UIShop.GetActive()) {
                    UIShop.GetInst().DataUpdate(productIndex);
                }
            } else if (UISpecialShop.GetActive()) {
                UISpecialShop.GetInst().DataUpdate(productIndex);
            }
        }
        // Only rewardItems[0].rType decides the single-reward presentation.
        System.Collections.Generic.List<UserManager.RewardItem> rewardItems = GetRewardItems(e.data);
        if (UIBuyZemPopup.GetActive()) {
            UIBuyZemPopup.SetActive(false);
            CFunc.GetHUDC().RefreshBattleResetOhoo();
        }
        if (UIBanner.GetActive()) {
            UIBanner.GetInst().OnEscapeKey();
        }
        if (isRandomBox == 0) {
            if (rewardItems[0].rType == EUtil.RewardType.Sticker) {
                CFunc.GetUICM().backButton.SetActive(false);
                UISpecialShop.SetActive(false, EUtil.ShopTab.RaidCoin);
                // When the prefab is missing, the return skips only the sticker effect; state
                // changes made earlier in the method stay.
                UnityEngine.GameObject effectPrefab = UnityEngine.Resources.Load(CFunc.SetString(new string[]{"Effect/randombox"})) as UnityEngine.GameObject;
                if (effectPrefab == null) {
                    return;
                }
                UnityEngine.GameObject stickerEffect = UnityEngine.Object.Instantiate(effectPrefab) as UnityEngine.GameObject;
                stickerEffect.name = "StickerEffect";
                foreach (UnityEngine.Renderer childRenderer in stickerEffect.GetComponentsInChildren<UnityEngine.Renderer>()) {
                    childRenderer.lightmapIndex = -1;
                }
                JSONObject changeList = e.data.GetField("ChangeList");
                // The last sticker entry in ChangeList sets the component's ItemIndex, and the
                // effect type is marked as Shop.
                for (int index = 0; index < changeList.Count; index++) {
                    EUtil.RewardType rewardType = (EUtil.RewardType)int.Parse(changeList[index].GetField("Type").ToString());
                    if (rewardType == EUtil.RewardType.Sticker) {
                        int serialNumber = int.Parse(changeList[index].GetField("SerialNumber").ToString());
                        stickerEffect.GetComponent<EffectUIload>().ItemIndex = serialNumber;
                        stickerEffect.GetComponent<EffectUIload>().e = EUtil.RandomBoxEffectType.Shop;
                    }
                }
            } else if (rewardItems[0].rType == EUtil.RewardType.CardPiece) {
                UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.ShopPiece, -1, rewardItems, -1, -1, 0);
            } else {
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Shop, LangData.Get("Text_20"), LangData.Get("Text_744"), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            }
        } else if (isRandomBox == 1) {
            CFunc.GetUICM().backButton.SetActive(false);
            UIShop.SetActive(false, EUtil.ShopTab.RandomBox);
            SingletonMono<Managers>.I.EffectMgr.RandomBoxPlayCount = 0;
            // Integer division: a RandomBoxCount of 15 gives a max count of 3.
            SingletonMono<Managers>.I.EffectMgr.RandomBoxMaxCount = int.Parse(e.data.GetField("RandomBoxCount").ToString()) / 5;
            JSONObject changeList = e.data.GetField("ChangeList");
            // The old RandomBoxInfos are dropped first; the new entries are then added in
            // ChangeList order, with Type and MobIndex parsed from each.
            SingletonMono<Managers>.I.EffectMgr.RandomBoxInfos.Clear();
            for (int index = 0; index < changeList.Count; index++) {
                EffectManager.RandomBoxInfo boxInfo = new EffectManager.RandomBoxInfo();
                boxInfo.index = index;
                boxInfo.type = (EUtil.RewardType)int.Parse(changeList[index].GetField("Type").ToString());
                boxInfo.MobIndex = int.Parse(changeList[index].GetField("MobIndex").ToString());
                SingletonMono<Managers>.I.EffectMgr.RandomBoxInfos.Add(boxInfo);
            }
            SingletonMono<Managers>.I.EffectMgr.Is4Rating = false;
            SingletonMono<Managers>.I.EffectMgr.RandomBoxPlay();
        }
    }
    /// <summary>
    /// Turns on the loading indicator and asks the server for the daily dungeon index.
    /// RecvGetdailydungeonindex turns the indicator off and acts on the answer.
    /// </summary>
    public void SendGetdailydungeonindex() {
        CFunc.Loading(true);
        JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
        request.AddField("pN", "getdailydungeonindex");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        request.AddField("arg", args);
        args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("SendGetdailydungeonindex!!!!!");
        }
        Emit("fromclient", request);
    }
    /// <summary>
    /// On success, the server's dungeon index becomes the UI manager's selected dungeon, and the UI
    /// switches to the daily-dungeon battle-ready screen in top-menu mode.
    /// </summary>
    public void RecvGetdailydungeonindex(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvGetdailydungeonindex=>" + e.data);
        }
        // On failure no dungeon is selected and the UI stays where it is.
        if (!e.data["e"].ToString().Equals("0")) {
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PieceDungeon, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        CFunc.Loading(false);
        int dailyDungeonIndex = int.Parse(e.data.GetField("DailyDungeonIndex").ToString());
        // The selection is stored before SetUICommand runs, so it is already set when the command
        // switches the UI.
        CFunc.GetUICM().SelectDungeon = dailyDungeonIndex;
        CFunc.GetUICM().SetUICommand(UIManager.UICommand.DailyDungeonBattleReady, EUtil.MainUIMode.TopMenu);
    }
    /// <summary>
    /// Sends the account ID together with the given external userID as a login request, with the
    /// loading indicator on until RecvFacebooklogin answers.
    /// </summary>
    public void SendFacebooklogin(string userID) {
        CFunc.Loading(true);
        JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
        request.AddField("pN", "facebooklogin");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        request.AddField("arg", args);
        args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        args.Add(userID);
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("SendFacebooklogin!!!!!");
        }
        Emit("fromclient", request);
    }
    /// <summary>
    /// Handles the login reply. Errors show a popup under PopupID.FaceBook. LoginState 1 gets its
    /// own message and stops there. Any other state reloads the friend list if that window is open.
    /// </summary>
    public void RecvFacebooklogin(SocketIO.SocketIOEvent e) {
        if (e.data == null) {
            return;
        }
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("RecvFacebooklogin=>" + e.data);
        }
        if (!e.data["e"].ToString().Equals("0")) {
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.FaceBook, LangData.Get("Text_231"), CFunc.SetError(e.data["e"].ToString()), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        CFunc.Loading(false);
        // Only LoginState 1 is treated specially; every other value, including 0, goes on to the
        // friend-list reload.
        int loginState = int.Parse(e.data.GetField("LoginState").ToString());
        if (loginState == 1) {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.FaceBook, LangData.Get("Text_38"), LangData.Get("Text_1245"), new System.Action<bool>(result => { }), string.Empty, string.Empty, string.Empty);
            return;
        }
        // If the friend list window is closed, nothing more happens; the server-side state is all
        // that changed.
        if (UIFriendList.GetActive()) {
            UIFriendList.GetInst().LoadFacebookFriend();
        }
    }
    /// <summary>
    /// Sends a coupon code and event type together with the account ID, and turns on the loading
    /// indicator. The matching reply handler is responsible for turning it off.
    /// </summary>
    public void SendCoupon(string couponID, int eventType) {
        CFunc.Loading(true);
        JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
        request.AddField("pN", "coupon");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        request.AddField("arg", args);
        args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        args.Add(couponID);
        args.Add(eventType);
        if (CFunc.isWebLog) {
            UnityEngine.Debug.Log("SendCoupon!!!!!");
        }
        Emit("fromclient", request);
    }
}
