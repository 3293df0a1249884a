/*
 * Shows a singleton popup with one found user's portrait, level, name and last access time, and
 * offers either a friend request or a PvP challenge depending on the find type. SetActive(true)
 * creates the popup through Inst and stores the friend record and find type on it in the same
 * call, before Unity runs Start, which reads both to fill the view. Button clicks send web
 * requests through Managers, clear CFunc.tempFindResultInfo and close the popup.
 */
using UnityEngine;

public class UIFriendFind : MonoBehaviour
{
	/// <summary>
	/// Selects the friend-request or PvP layout in Start and the request that OnBtnClick sends.
	/// </summary>
	private EUtil.FindUserType fType;
	private UserManager.FriendInfo fi;

	private static UIFriendFind s_inst;
	private static UIFriendFind Inst {
		get {
			if( s_inst == null )
			{
				Object objPrefab = Resources.Load("UI/UIFriendFind",typeof(GameObject));
				GameObject goNew = (GameObject)Instantiate(objPrefab, Vector3.zero, Quaternion.identity);
				goNew.name="UIFriendFind";
	
				CFunc.UIChildAttach(goNew);
				goNew.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
				goNew.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	private void OnEnable()
	{
		s_inst = this;
	}
	
	private void OnDisable()
	{
		s_inst = null;
	}


	public static bool GetActive()
	{
		if( s_inst == null )
			return false;
		
		return s_inst.gameObject.activeSelf;
	}
	
	public static void SetActive( bool bActive, UserManager.FriendInfo fi = null, EUtil.FindUserType fType = EUtil.FindUserType.Friend )
	{
		UIFriendFind inst = null;
		if(bActive)
		{
			// Inst has already run OnEnable, but Start runs only later, so the values assigned
			// here are the ones Start reads.
			inst = Inst;
			inst.fi = fi;
			inst.fType = fType;
		}
		else
		{
			inst = s_inst;
			if( inst )
			{
				if( inst.gameObject.activeSelf )
					inst.gameObject.SetActive(false);
				GameObject.Destroy(inst.gameObject);
			}
		}
	}
	
	public static UIFriendFind GetInst()
	{
		return s_inst;
	}
	
	// Use this for initialization
	void Start ()
	{
		MasterData.MasterInfo mi = MasterData.I.GetMasterInfo(fi.MasterIndex).Value;
		
		// Image Load
		Texture playerMark = Resources.Load( "Image/Player/" + mi.Texture,typeof(Texture)) as Texture;
		// When the texture is not found, the prefab's own texture stays in place.
		if (playerMark)
		{
			transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = playerMark;
		}

		if( fType == EUtil.FindUserType.Friend)
		{
			transform.FindChild("Title").GetComponent<UILabel>().text= LangData.Get("Text_220");
			transform.FindChild("RequestBtn").FindChild("Sprite").GetComponent<UISprite>().spriteName = "icon_addFriend";
			transform.FindChild("RequestBtn").FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("RequestBtn").GetComponent<UIButton>().normalSprite = "list_button_type00";
		}
		else
		{
			transform.FindChild("Title").GetComponent<UILabel>().text= LangData.Get("Text_836");
			transform.FindChild("RequestBtn").FindChild("Sprite").GetComponent<UISprite>().spriteName = "icon_battle";
			transform.FindChild("RequestBtn").FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("RequestBtn").GetComponent<UIButton>().normalSprite = "list_button_type02";
		}

		transform.FindChild("InfoCloseBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_490");
		transform.FindChild("Name").GetComponent<UILabel>().text= string.Format("{0}{1} {2}",LangData.Get("Text_Level"), fi.Level, fi.NickName);
		
		string str = string.Empty;
		
		// LastAcessTime packs a unit selector in its ten-thousands digit and a count below that;
		// e.g. 20015 gives selector 2 and count 15, shown with the Text_225 suffix. Selector 0,
		// negative values and values of 40000 or more leave the label empty.
		int MultyNum = fi.LastAcessTime / 10000;

		switch(MultyNum)
		{
		case 0:
			break;
			
		case 1:
		{
			int num = fi.LastAcessTime % 10000;
			str = string.Format("{0} : {1}{2}", LangData.Get("Text_223"), num, LangData.Get("Text_224"));
			break;
		}
			
		case 2:
		{
			// For values from 20000 to 29999, the remainder by 20000 is the count below the
			// selector, just as in cases 1 and 3.
			int num = fi.LastAcessTime % 20000;
			str = string.Format("{0} : {1}{2}", LangData.Get("Text_223"), num, LangData.Get("Text_225"));
			break;
		}
			
		case 3:
		{
			int num = fi.LastAcessTime % 30000;
			str = string.Format("{0} : {1}{2}", LangData.Get("Text_223"), num, LangData.Get("Text_226"));
			break;
		}
		}
		
		transform.FindChild("Time").GetComponent<UILabel>().text= str;
		
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals("InfoBtn") )
		{
			SetActive(false);
			SingletonMono<Managers>.I.Web.SendOtherDeckInfo(fi.AccountID, EUtil.ReqUserInfoType.UserInfo, 0);
		}
		else if( UIButton.current.name.Equals("RequestBtn") )
		{
			if( fType == EUtil.FindUserType.Friend)
			{
				// When an extra quest is in progress and the friend list is open, the list is told
				// that the friend quest is done before the request goes out.
				if(SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest() && UIFriendList.GetActive())
				{
					UIFriendList.GetInst().SetFriendQuestEnd();
				}
				SingletonMono<Managers>.I.Web.SendRequestAddFriend( fi.AccountID );
			}
			else
			{
				// The PvP request uses the account from CFunc.tempFindResultInfo rather than fi,
				// so it has to be read before that field is cleared below.
				SingletonMono<Managers>.I.Web.SendOtherDeckInfo( CFunc.tempFindResultInfo.AccountID, EUtil.ReqUserInfoType.FriendPvpBattleInfo, 0);
			}
			CFunc.tempFindResultInfo = null;
			SetActive(false);
			
		}
		else if( UIButton.current.name.Equals("InfoCloseBtn")  )
		{
			CFunc.tempFindResultInfo = null;
			SetActive(false);
		}
	}
}
