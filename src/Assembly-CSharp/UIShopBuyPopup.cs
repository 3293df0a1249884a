/*
 * Shows a shop purchase popup as a single instance created on demand from the "UI/UIShopBuyPopup"
 * resource. SetActive(true, index) creates it and stores the item index, and Start then fills the
 * labels, the item image chosen from that index, and the rating sprite. SetActive(false, ...)
 * hides and destroys it, and both buttons close it that way. The shared s_inst is written only by
 * OnEnable and OnDisable, so it points at the popup only while the popup is enabled.
 */
using UnityEngine;

public class UIShopBuyPopup : MonoBehaviour
{
	private static UIShopBuyPopup s_inst = null;
	/// <summary>
	/// Stays -1 until SetActive(true, index) sets it, and Start reads it later.
	/// </summary>
	private int itemIndex = -1;

	#region Unit Init
	static UIShopBuyPopup Inst
	{
		get {
			// s_inst is not set here: instantiating the prefab runs OnEnable, which sets it. If
			// that did not happen, the getter would return null.
			if( s_inst == null ) {
				GameObject cloneObj = Instantiate( Resources.Load( "UI/UIShopBuyPopup", typeof(GameObject) ), Vector3.zero, Quaternion.identity ) as GameObject;
				cloneObj.name = "UIShopBuyPopup";
				CFunc.UIChildAttach(cloneObj );
				cloneObj.gameObject.transform.localPosition = new Vector3( 0, 0, 0 );
				cloneObj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	private void OnEnable() { s_inst = this; }
	private void OnDisable() { s_inst = null; }
	#endregion
	

	public static bool GetActive()
	{
		if( s_inst == null ) return false;

		return s_inst.gameObject.activeSelf;
	}
	
	public static void	SetActive( bool bActive , int itemIndex)
	{
		UIShopBuyPopup inst = null;
		if( bActive ) {
			inst = Inst;
			// Start runs after this call returns, so InitString sees this index rather than the
			// default -1.
			inst.itemIndex = itemIndex;
		}
		else { 
			inst = s_inst;	
			if (!inst) {
				return;
			}
			
			// Deactivating first runs OnDisable at once and clears s_inst. Destroy only takes
			// effect at the end of the frame, so a GetActive call in between already returns
			// false.
			if( inst.gameObject.activeSelf  ) {
				inst.gameObject.SetActive( false );
			}
			Destroy( inst.gameObject );
		}
	}
	public static UIShopBuyPopup GetInst() { return s_inst; }

	// Use this for initialization
	void Start ()
	{
		InitString();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void InitString()
	{
		Transform	tr	= this.transform.FindChild("Item");
		string itemNo = "100_0";
		
		// C# % keeps the sign of the dividend. Index 5 gives 2 and picks "301_0", while -1 gives
		// -1, which matches no case and keeps "100_0".
		int type = itemIndex % 3;
		switch(type)
		{
		case 0 :
			itemNo = "100_0";
			break;
		case 1 :
			itemNo = "102_0";
			break;
		case 2 :
			itemNo = "301_0";
			break;
		}

		Texture texture = Resources.Load(CFunc.SetString( "Image/Item/" + itemNo ), typeof(Texture) ) as Texture;
		
		(tr.FindChild("Image")).GetComponent<UITexture>().mainTexture = texture;
		(tr.FindChild("Name")).GetComponent<UILabel>().text = LangData.Get("Text_846");
		(tr.FindChild("0")).GetComponent<UILabel>().text = LangData.Get("Text_100")+" +10";
		(tr.FindChild("1")).GetComponent<UILabel>().text = LangData.Get("Text_101")+" +10";
		(tr.FindChild("Price")).GetComponent<UILabel>().text = 1000+"";
		
		UISprite sprite = (tr.FindChild("Star")).GetComponent<UISprite>();
		// The rating is fixed at Legend whatever the item index.
		EUtil.ItemRating rating = (EUtil.ItemRating)EUtil.ItemRating.Legend;
		sprite.spriteName = CFunc.GetRatingSpriteName(rating );
		sprite.MakePixelPerfect();
		
		(transform.FindChild("YesBtn").FindChild("Label")).GetComponent<UILabel>().text = LangData.Get("Text_1129");
		(transform.FindChild("NoBtn").FindChild("Label")).GetComponent<UILabel>().text = LangData.Get("Text_1130");
		
		
		(this.transform.FindChild("Text")).GetComponent<UILabel>().text = LangData.Get("Text_1154");
		(this.transform.FindChild("Text2")).GetComponent<UILabel>().text = LangData.Get("Text_1155");
	}

	public void OnBtnClick()
	{
		if(UIButton.current.gameObject.name.Equals("YesBtn"))
		{
			// Both buttons only close the popup, and the index passed on close is ignored.
			UIShopBuyPopup.SetActive(false , -1);
		}
		else if(UIButton.current.gameObject.name.Equals("NoBtn"))
		{
			UIShopBuyPopup.SetActive(false , -1);
		}
	}
}
