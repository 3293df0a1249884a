/*
 * Drives one row of a friend list. Init stores the row type, the friend record and a message
 * receiver, and Start, which must run after Init, shows the button group that matches the type and
 * fills in the portrait, nation, guild mark, name and last access time. For Game and Facebook
 * rows, Start also finds the gift button and its countdown label, which Update then refreshes
 * every frame. Clicks are forwarded by SendMessage to the receiver, with the friend's account ID.
 */
using UnityEngine;

public class UIFriendItem : MonoBehaviour
{
	public enum FriendItemType
	{
		Game = 0,
		Recommend = 1,
		Request = 2,
		Facebook = 3
	}
	
	/// <summary>
	/// Target object and method name for SendMessage in OnBtnClick; when no receiver is set, clicks
	/// are ignored.
	/// </summary>
	private GameObject eventReceiver = null;
	private string funcName = null;

	public GameObject recommendBtns = null;
	public GameObject requestBtns = null;
	public GameObject gameBtns = null;
	public GameObject fbBtns = null;
	
	// Logic's
	private UserManager.FriendInfo fi;
	private UIFriendItem.FriendItemType type;
	private UIButton giftBtn = null;
	private UILabel giftTime = null;
	
	public UserManager.FriendInfo FriendInfo {
		get { return fi; } 
		set { fi = value; }
	}
	
	// Use this for initialization
	void Start ()
	{
		// Only the group matching type stays active, and the activeSelf checks at the end of Start
		// rely on these calls.
		recommendBtns.SetActive(type == UIFriendItem.FriendItemType.Recommend);
		requestBtns.SetActive(type == UIFriendItem.FriendItemType.Request);
		gameBtns.SetActive(type == UIFriendItem.FriendItemType.Game);
		fbBtns.SetActive(type == UIFriendItem.FriendItemType.Facebook);
		
		MasterData.MasterInfo mi = MasterData.I.GetMasterInfo(fi.MasterIndex).Value;
		
		// Image Load
		Texture playerMark = Resources.Load( "Image/Player/" + mi.Texture,typeof(Texture)) as Texture;
		if (playerMark)
		{
			transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = playerMark;
		}

		if(type == UIFriendItem.FriendItemType.Facebook)
		{
			transform.FindChild("Nation").gameObject.SetActive(false);
			transform.FindChild("Mark").gameObject.SetActive(false);
		}
		else
		{

			// For example, Nation 3 selects the sprite select_Country_icon03.
			transform.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", fi.Nation);
			
			Transform markTF = transform.FindChild("Mark");
			// Guild members get a three-layer mark: g1 and g2 come from the MarkA and MarkB
			// textures, and g0 comes from the league of the previous season.
			if( fi.IsGuild )
			{
				playerMark = Resources.Load( "Image/Guild/MarkA" + fi.MarkA,typeof(Texture)) as Texture;
				if (playerMark)
				{
					markTF.FindChild("g1").GetComponent<UITexture>().mainTexture = playerMark;
				}
				
				playerMark = Resources.Load( "Image/Guild/MarkB" + fi.MarkB,typeof(Texture)) as Texture;
				if (playerMark)
				{
					markTF.FindChild("g2").GetComponent<UITexture>().mainTexture = playerMark;
				}
				
				markTF.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(fi.BeforeSeasonLeague);
			}
			else
			{
				markTF.gameObject.SetActive(false);
			}
		}

		transform.FindChild("Name").GetComponent<UILabel>().text= string.Format("{0}{1} {2}",LangData.Get("Text_Level"), fi.Level, fi.NickName);
		
		string str = string.Empty;
		
		// Uses the same packed last-access decoding as UIFriendFind; e.g. 10042 gives selector 1
		// and count 42, shown with the Text_224 suffix.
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
		
		// Recommend and Request rows never set these two fields, so Update returns early for them.
		if( gameBtns.activeSelf )
		{
			giftBtn = gameBtns.transform.FindChild("GiftBtn").GetComponent<UIButton>();
			giftTime = giftBtn.transform.FindChild("Count").GetComponent<UILabel>();
		}
		
		if( fbBtns.activeSelf )
		{
			giftBtn = fbBtns.transform.FindChild("GiftBtn").GetComponent<UIButton>();
			giftTime = giftBtn.transform.FindChild("Count").GetComponent<UILabel>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(giftTime == null || giftBtn == null)
			return;
		
		if( fi.GiftRemainSecond > 0 )
		{
			int sec = (int)fi.GiftRemainSecond;
			int hou = sec / 60 / 60;
			int min = (sec / 60) % 60;
			int s = (sec % 60) % 60;
			
			giftTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",hou, min, s);
			giftBtn.isEnabled = false;
		}
		else
		{
			giftTime.text = string.Empty;
			giftBtn.isEnabled = true;
		}
	}
	
	// 초기화
	public void Init( UIFriendItem.FriendItemType type, UserManager.FriendInfo fi, GameObject receiver, string funcName )
	{
		this.type = type;
		this.fi = fi;
		eventReceiver = receiver;
		this.funcName = funcName;
	}
	
	public void OnBtnClick()
	{
		if(eventReceiver != null )
		{
			// Every button wired to this method sends the same account ID, so the receiver cannot
			// tell from this call which button was pressed.
			eventReceiver.SendMessage(funcName, fi.AccountID);
		}
	}
}
