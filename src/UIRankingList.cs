/*
 * Builds and shows the ranking list of one tournament league: a header with the user's place and
 * league art, and a scrollable grid with one row per rival plus one for the user. Inst creates the
 * panel from a Resources prefab, and OnEnable and OnDisable keep s_inst pointing at the enabled
 * copy, which GetActive and SetActive read. Start reads the selected league, RankingSettting fills
 * the header and starts the SetRanking coroutine, which rebuilds the rows, wires their start
 * buttons to OnBtnClick and then scrolls toward the user. OnBtnClick maps a clicked row back to a
 * rival index and opens the tournament ready screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRankingList : MonoBehaviour
{
	/// <summary>
	/// SelectLeague is the league index read in Start. LeagueRanking is the user's zero-based
	/// place, so place 1 is 0, and it is forced to 0 when the league is already passed. Both stay
	/// -1 until Start runs.
	/// </summary>
	private int SelectLeague = -1, LeagueRanking = -1;
    /// <summary>
    /// Scratch buffer of monster indices for the row being built. SetRanking clears it before each
    /// row, so the user's row, which adds none, draws no monster cards.
    /// </summary>
    List<int> arrayMob = new List<int>();
    /// <summary>
    /// Only OnEnable and OnDisable assign this, so it is non-null only while an instance is
    /// enabled.
    /// </summary>
    static UIRankingList s_inst;

    private static UIRankingList Inst
    {
        get
        {
            // The getter does not assign s_inst itself. The new copy's OnEnable does that during
            // Instantiate.
            if (s_inst == null)
            {
                GameObject pInst = (GameObject)Instantiate(Resources.Load("UI/UIRankingList", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                pInst.name = "UIRankingList";
                pInst.UIChildAttach();
                pInst.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                pInst.gameObject.transform.localScale = Vector3.one;                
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
    public Transform tTop, tBottom, tMid;
    public UIPanel pPanel;  //리스트뷰 가져오기
    
    private UIScrollView pView;//스크롤 어태치
    private UIGrid _listGrid;   //리스트 그리드 가져오기

    /// <summary>
    /// Empties the mob buffer and destroys every row under the grid. Destroy takes effect at the
    /// end of the frame, so the old rows still exist while the new ones are added.
    /// </summary>
    private void AllDelete()    //초기화
    {
        arrayMob.Clear();
        if (_listGrid)
        {
            foreach (var item in _listGrid.transform)
            {
                Destroy(((Transform)item).gameObject);
            }
        }
    }

    static System.Action<bool> bcm = null;
    void Start()
    {
        // The league shown is the one selected in the UI manager, which RankingSettting compares
        // with the user's own LeagueNum.
        SelectLeague = CFunc.GetUICM().SelectTournamentIndex;
        RankingSettting(SingletonMono<Managers>.I.UserInfo.Difficult, SingletonMono<Managers>.I.UserInfo.LeagueRanking);        
    }
    /// <summary>
    /// Difficult is not read. This method must run after SelectLeague is set, since every league
    /// lookup here uses it.
    /// </summary>
    private void RankingSettting(int Difficult, int _LeagueRanking) //랭킹 세팅
    {
        TournamentData.LeagueInfo LInfo = TournamentData.I.GetLeague(SelectLeague);
        LeagueRanking = _LeagueRanking;
        tMid.FindChild("mark").GetComponent<UISprite>().spriteName = LInfo.Symbol;
        tMid.FindChild("title").GetComponent<UILabel>().text = LangData.Get(LInfo.TournamentName);
        tMid.FindChild("subject").GetComponent<UILabel>().text = LangData.Get(LInfo.TournamentName + "_1");
        tBottom.FindChild("0btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_383");
        tBottom.FindChild("1btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_384");
        tBottom.FindChild("2btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Gold");
        tBottom.FindChild("0btn").gameObject.SetActive(false);
        tBottom.FindChild("1btn").gameObject.SetActive(false);
        tBottom.FindChild("2btn").gameObject.SetActive(false);
        // A user whose LeagueNum is past this league is shown in first place (LeagueRanking 0),
        // with all three trophy sprites set.
        if(SingletonMono<Managers>.I.UserInfo.LeagueNum > SelectLeague)
        {
            LeagueRanking = 0;
            tMid.FindChild("t").FindChild("t0").GetComponent<UISprite>().spriteName = "Trophy_Bronze";
            tMid.FindChild("t").FindChild("t0").GetComponent<UISprite>().MakePixelPerfect();
            tMid.FindChild("t").FindChild("t1").GetComponent<UISprite>().spriteName = "Trophy_Silver";
            tMid.FindChild("t").FindChild("t1").GetComponent<UISprite>().MakePixelPerfect();
            tMid.FindChild("t").FindChild("t2").GetComponent<UISprite>().spriteName = "Trophy_gold";
            tMid.FindChild("t").FindChild("t2").GetComponent<UISprite>().MakePixelPerfect();
        }

        // Places 1 to 9 use a single digit sprite in num2 with num1 hidden. For example,
        // LeagueRanking 2 shows sprite "3" and the bronze badge. Only places 1 to 3 get colored
        // badges.
        if(LeagueRanking + 1 >= 0 && LeagueRanking + 1 <= 9)
        {
            tMid.FindChild("num1").gameObject.SetActive(false);
            tMid.FindChild("num2").GetComponent<UISprite>().spriteName = (LeagueRanking + 1).ToString();            
            tMid.FindChild("num2").localPosition = new Vector3(12, -9.2f, 0);
            if(LeagueRanking + 1 == 1)
            {
                tMid.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_gold";
            }
            else if(LeagueRanking + 1 == 2)
            {
                tMid.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_Silver";
            }
            else if (LeagueRanking + 1 == 3)
            {
                tMid.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_bronze";
            }
            else
            {
                tMid.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_00";
            }

        }
        else
        {
            // Two-digit places are split into characters. The first digit gets its "_w" sprite in
            // num1, and the second gets "_w" only when it is 1, 2 or 3. For example, LeagueRanking
            // 11 gives "12", so num1 is "1_w" and num2 is "2_w", while 14 gives "15" and a plain
            // "5".
            tMid.FindChild("num2").gameObject.SetActive(true);
            tMid.FindChild("num2").localPosition = new Vector3(25, -9.2f, 0);
            string szR = (LeagueRanking + 1).ToString();            
            tMid.FindChild("num1").GetComponent<UISprite>().spriteName = szR[0].ToString() + "_w";
            if (szR[1].ToString() == "1" || szR[1].ToString() == "2" || szR[1].ToString() == "3")
            {
                tMid.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString() + "_w";
            }
            else
            {
                tMid.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString();
            }
        }

        _listGrid = pPanel.GetComponentInChildren<UIGrid>();
        pView = pPanel.GetComponent<UIScrollView>();
        tTop.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_1114");
        StartCoroutine(SetRanking(LInfo, LeagueRanking));
    }
        
    /// <summary>
    /// Builds totalRank + 1 rows, one for each rival plus one for the user. Row i shows place i and
    /// is named i - 1, which OnBtnClick parses back.
    /// </summary>
    private IEnumerator SetRanking(TournamentData.LeagueInfo LInfo, int LeagueRanking)
    {
        AllDelete();
        // User becomes 1 once the user's row is placed, so later rows read rival i - 2 instead of
        // i - 1. For example, with LeagueRanking 2 the user is row 3: rows 1 and 2 show rivals 0
        // and 1, and row 4 shows rival 2.
        int iCnt = LInfo.totalRank + 1, User = 0;
        for (int i = 1; i <= iCnt; i++)
        {
            
            GameObject _itemInfo = Instantiate(Resources.Load("UI/UIRankItem")) as GameObject;
            _itemInfo.name = (i-1).ToString();
            _itemInfo.transform.parent = _listGrid.transform;
            _itemInfo.transform.localScale = Vector3.one;
            
            arrayMob.Clear();
            TournamentData.TournamentInfo? tInfo = default(TournamentData.TournamentInfo?);
            if (LeagueRanking + 1 != i)
            {
                if (User == 0)
                {
                    tInfo = TournamentData.I.GetTournament(LInfo.TournamentName, i - 1).Value;
                }
                else
                {
                    tInfo = TournamentData.I.GetTournament(LInfo.TournamentName, i - 2).Value;
                }

                // Only the first zone of the rival's map that has settings is used, because the
                // break stops the scan after it. Monster indices of 0 or less are skipped.
                for (int j = 0; j < MapData.I.GetMapZoneCount(tInfo.Value.MapIndex); j++)
                {
                    MapData.ZoneMobInfo? pZone = MapData.I.GetZoneSetting(tInfo.Value.MapIndex, j);                   
                    if (pZone.HasValue)
                    {
                        for(int k = 0; k < pZone.Value.Monster.Count; k++)
                        {
                            if (pZone.Value.Monster[k].Spawn_MonsterIndex > 0)
                            {
                                arrayMob.Add(pZone.Value.Monster[k].Spawn_MonsterIndex);
                            }
                            
                        }
                        break;
                    }
                }
                Debug.Log("Npc Index : " + tInfo.Value.NpcIndex);
                MasterData.MasterInfo nInfo = MasterData.I.GetMasterInfo(tInfo.Value.NpcIndex).Value;
                _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = LangData.Get(nInfo.Name);

                if (LeagueRanking + 1 != i)
                {
                    Texture t = Resources.Load("Image/Player/" + nInfo.Texture, typeof(Texture)) as Texture;
                    if (t)
                    {
                        _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = t;
                    }
                }
            }
            //아이템 그리기
            for (int j = 0; j < arrayMob.Count; j++)
            {
                MobData.MobInfo? mob = MobData.I.GetMobInfo(arrayMob[j]);

                if (mob.HasValue)
                {
                    GameObject _iInfo = Instantiate(Resources.Load("UI/UIResultCardMob")) as GameObject;                    
                    _iInfo.transform.parent = _itemInfo.transform.FindChild("point");
                    _iInfo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    // Cards sit in one line under the row's point child at half scale, 45 units
                    // apart, so the fourth card (j = 3) is at x = 135.
                    float Width = 45 * (float)j;
                    float Height = 0;
                    _iInfo.transform.localPosition = new Vector3(Width, Height, -1);
                    
                    Texture t = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mob.Value.Icon), typeof(Texture)) as Texture;                    
                    _iInfo.transform.FindChild("img").GetComponent<UITexture>().mainTexture = t;
                    _iInfo.transform.FindChild("img").gameObject.name = mob.Value.Index.ToString();
                    
                    _iInfo.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mob.Value.eProperty);

                    // Star children are named 0 to 6, and the first Rating of them are shown. A
                    // rating of 3 turns on 0, 1 and 2 and hides the rest.
                    for (int istar = 0; istar < 7; istar++)
                    {
                        if (istar < mob.Value.Rating)
                        {
                            _iInfo.transform.FindChild(istar.ToString()).gameObject.SetActive(true);
                        }
                        else
                        {
                            _iInfo.transform.FindChild(istar.ToString()).gameObject.SetActive(false);
                        }
                    }
                    _iInfo.name = LangData.Get(mob.Value.Name);
                }
            }

            // 유저 정보&버튼

            if (LeagueRanking == i)
            {
                // Row i equal to LeagueRanking is the place just above the user; it also gets
                // UICenterOnClick. Rows below the user get the same enabled start button, the
                // user's row shows the nickname and background instead, and rows further above get
                // a disabled, empty button.
                _itemInfo.transform.FindChild("startbtn").GetComponent<UIButton>().isEnabled = true;
                _itemInfo.transform.FindChild("startbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1115");
                _itemInfo.transform.FindChild("playerbg").gameObject.SetActive(false);
                EventDelegate buttonEvent = new EventDelegate();
                buttonEvent.Set(this, "OnBtnClick");
                _itemInfo.transform.FindChild("startbtn").GetComponent<UIButton>().onClick.Add(buttonEvent);
                _itemInfo.AddComponent<UICenterOnClick>();
            }
            else if (LeagueRanking + 1 < i)
            {
                _itemInfo.transform.FindChild("startbtn").GetComponent<UIButton>().isEnabled = true;
                _itemInfo.transform.FindChild("startbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1115");
                _itemInfo.transform.FindChild("playerbg").gameObject.SetActive(false);
                EventDelegate buttonEvent = new EventDelegate();
                buttonEvent.Set(this, "OnBtnClick");
                _itemInfo.transform.FindChild("startbtn").GetComponent<UIButton>().onClick.Add(buttonEvent);
            }
            else if(LeagueRanking + 1 == i)
            {
                User = 1;
                _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.NickName;
                _itemInfo.transform.FindChild("startbtn").FindChild("Label").GetComponent<UILabel>().text = string.Empty;
                _itemInfo.transform.FindChild("startbtn").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("playerbg").gameObject.SetActive(true);
            }
            else
            {
                _itemInfo.transform.FindChild("startbtn").FindChild("Label").GetComponent<UILabel>().text = string.Empty;
                _itemInfo.transform.FindChild("startbtn").GetComponent<UIButton>().isEnabled = false;
                _itemInfo.transform.FindChild("playerbg").gameObject.SetActive(false);
            }

            // Row numbers use the same digit sprite scheme as the header. vOne and vTwo place num2
            // for one-digit and two-digit places.
            if(i >= 0 && i <= 9)
            {
                _itemInfo.transform.FindChild("num1").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("num2").GetComponent<UISprite>().spriteName = i.ToString();
                _itemInfo.transform.FindChild("num2").localPosition = vOne;
            }
            else
            {
                string szR = i.ToString();                
                _itemInfo.transform.FindChild("num1").GetComponent<UISprite>().spriteName = szR[0].ToString() + "_w";
                if (szR[1].ToString() == "1" || szR[1].ToString() == "2" || szR[1].ToString() == "3")
                {
                    _itemInfo.transform.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString() + "_w";
                }
                else
                {
                    _itemInfo.transform.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString();
                }
                _itemInfo.transform.FindChild("num2").localPosition = vTwo;
            }
            
            if (i == 1)
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_gold";                
            }
            else if(i == 2)
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_Silver";                
            }
            else if(i == 3)
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_bronze";                
            }
            else
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_00";                
            }
        }

        // Scrolling is deferred to the end of the frame in which the rows were created.
        yield return new WaitForEndOfFrame();

        int nTempRanking = LeagueRanking;
        float offset = 0.0f;
        float height = _listGrid.cellHeight;

        // When LeagueRanking is within the last four places, the target row is clamped to iCnt -
        // 5, and offset is the view height left over after whole cells. For example, with iCnt 20,
        // LeagueRanking 17, cellHeight 120 and a view height of 400, the target becomes 15 and the
        // offset 40, so the move is 120 * 15 - 40 = 1760.
        if (nTempRanking >= iCnt - 4)
        {
            nTempRanking = iCnt - 5;
            offset = pPanel.GetViewSize().y;
            offset %= height;
        }

        Vector3 pos = new Vector3(0, height * nTempRanking - offset, 0);

        // MoveRelative adds to the current position, so the view is reset first to make the move
        // absolute from the top.
        pView.ResetPosition();
        pView.MoveRelative(pos);

        _listGrid.Reposition();
        pPanel.Refresh();
        yield return new WaitForEndOfFrame();
    }    
    private Vector3 vTwo = new Vector3(-185, 8, 0);
    private Vector3 vOne = new Vector3(-197, 8, 0);
    void Update()
    {
    }

    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("0btn"))
        {          
        }
        else if(UIButton.current.gameObject.name.Equals("1btn"))
        {
        }
        else if(UIButton.current.gameObject.name.Equals("2btn"))
        {
        }
        else
        {
            // The row name is its zero-based index. Rows after the user's row are shifted down by
            // one to skip the user's entry, which matches the rival index SetRanking used. For
            // example, with LeagueRanking 2, row "3" selects rival 2 and row "1" selects rival 1.
            int npcindex = int.Parse(UIButton.current.transform.parent.name);
            if(LeagueRanking + 1 <= npcindex)
            {
                npcindex--;
            }
 
            // With an empty first deck team, no rival is selected. The popup only offers to open
            // deck setting, and the method returns either way.
            if (SingletonMono<Managers>.I.UserInfo.IsEmptyTeamInDeck(0) == true)
            {
                PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_1093"), LangData.Get("Text_213"), delegate (bool result)
                {
                    if (result == true)
                    {
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
                        return;
                    }
                });

                return;
            }            
            CFunc.GetUICM().SelectTournamentNpc = npcindex;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.TournamentReady, EUtil.MainUIMode.TopMenu);
        }
    }

    /// <summary>
    /// Returns false when no instance is enabled, since OnDisable clears s_inst.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// true goes through Inst, which creates the panel if none is enabled. false deactivates before
    /// Destroy: because Destroy is deferred, deactivating first runs OnDisable and clears s_inst at
    /// once, so GetActive and Inst see no instance within the same frame.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIRankingList pInst = null;
        if (bActive)
        {
            pInst = Inst;            
        }
        else
        {
            pInst = s_inst;
            if (pInst)
            {
                if (pInst.gameObject.activeSelf)
                {
                    pInst.gameObject.SetActive(false);
                }

                Destroy(pInst.gameObject);
            }
        }
    }
}
