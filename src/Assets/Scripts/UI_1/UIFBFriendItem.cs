/*
 * Displays a Facebook friend's gift cooldown, refreshed every frame from the record passed to Set,
 * and disables the gift button while it runs.
 */
using UnityEngine;

public class UIFBFriendItem : MonoBehaviour
{
	// UI's
	public UIButton giftBtn = null;
	public UIButton infoBtn = null;
	public UILabel giftTime = null;

	// Logic's
	private FBManager.FBFriend fInfo;

	public FBManager.FBFriend FriendInfo {
		get { return fInfo; } 
		set { fInfo = value; }
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	public void Set(FBManager.FBFriend fInfo)
	{
		this.fInfo = fInfo;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(fInfo == null)
			return;

		if(giftTime == null || giftBtn == null)
			return;
		
		if( fInfo.GiftRemainSecond > 0 )
		{
			// Fractions are truncated and hours do not wrap at 24; e.g. 3725 seconds gives 1, 2
			// and 5, shown as 01:02:05.
			int sec = (int)fInfo.GiftRemainSecond;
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
}
