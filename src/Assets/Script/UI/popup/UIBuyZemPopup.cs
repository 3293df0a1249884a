/*
 * Shows a lazily loaded singleton shop popup listing six products, using the same OnEnable and
 * OnDisable instance tracking as the other popups. Start localises the title and close button,
 * then fills Item0 to Item5 from the product table and the shop manager's market item data. Each
 * buy button is renamed to its product index, so a click can be turned into a purchase request.
 */
using UnityEngine;
using System.Collections;

public class UIBuyZemPopup : MonoBehaviour {
	
	#region Instance
	private static UIBuyZemPopup s_inst = null;
	private static UIBuyZemPopup Inst{
		get{
			if (s_inst == null){
				GameObject obj = (GameObject)Instantiate (Resources.Load ("UI/UIBuyZemPopup",
				                                                           typeof(GameObject)),
				                                          Vector3.zero, Quaternion.identity);
				obj.name = "UIBuyZemPopup";
				CFunc.UIChildAttach(obj);
				obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				obj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	public static void SetActive(bool bActive){
		UIBuyZemPopup _inst = null;
		if (bActive) {
			_inst = Inst;
		} else {
			_inst = s_inst;
			if (_inst){
				if (_inst.gameObject.activeSelf){
					_inst.gameObject.SetActive (false);
				}
				Destroy (_inst.gameObject);
			}
		}
	}
	void OnEnable() {
		s_inst = this;
	}
	void OnDisable() {
		s_inst = null;
	}
	public static bool GetActive(){
		if(s_inst == null){
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}
	public static UIBuyZemPopup GetInst(){
		return s_inst;
	}
	#endregion Instance
	/// <summary>
	/// Order matters: entry i fills the child named Item{i}, and the loop reads exactly six
	/// entries.
	/// </summary>
	private string[] productID = {
		"ohoo_200_01",
		"ohoo_1000_01",
		"ohoo_2000_01",
		"ohoo_6000_01",
		"ohoo_10000_01",
		"ohoo_20000_01"
	};

	void Start () {
		transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1109");
		transform.FindChild("CloseBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_490");
		StartCoroutine(SetZemItem());
	}
	private IEnumerator SetZemItem(){
		for(int i=0; i<6; i++){
			Transform item = transform.FindChild(string.Format("Item{0}",i));
			ProductData.ProductDataInfo pInfo = ProductData.GetProduct(productID[i]).Value;
			ProductData.ProductPriceInfo pPrice = ProductData.GetProductPrice(pInfo.ProductIndex,EUtil.MarketType.PlayStore).Value;
			
			string name = LangData.Get(pInfo.Name); //name
			string desc = LangData.Get(pInfo.Desc0);// desc
			
			item.FindChild("Label").GetComponent<UILabel>().text = name;
			// The icon path is built from the product's Icon field; the texture is sized to its
			// pixel dimensions, then scaled to 70%.
			Texture tex =  Resources.Load(CFunc.SetString("Image/Shop/" + pInfo.Icon),typeof(Texture)) as Texture;
			item.FindChild("Texture").GetComponent<UITexture>().mainTexture = tex;
			item.FindChild("Texture").GetComponent<UITexture>().MakePixelPerfect();
			item.FindChild("Texture").GetComponent<UITexture>().transform.localScale = new Vector3(0.7f, 0.7f ,1);
			UIButton btn = item.FindChild("Button").GetComponent<UIButton>();
			UILabel iconLabel = btn.transform.FindChild("IconLabel").GetComponent<UILabel>();
			UILabel price = btn.transform.FindChild("Label").GetComponent<UILabel>();
			// The GameObject name carries the product index for SetItemClick, which reads it back
			// from UIButton.current.
			btn.gameObject.name = pInfo.ProductIndex.ToString();
			EventDelegate buttonEvent = new EventDelegate();
			// Clearing before adding keeps a single handler even if this runs again on the same
			// button.
			btn.onClick.Clear();
			buttonEvent.Set(this, "SetItemClick");
			btn.onClick.Add(buttonEvent);
			Soomla.Store.MarketItem mItem = SingletonMono<Managers>.I.ShopMgr.GetMarketItem(pInfo.Product_ID);
			if(mItem != null){
				// A missing market item, or an empty or NONE currency code, shows BUY instead of a
				// code; a missing item also makes the price label read NULL DATA.
				if(mItem.MarketCurrencyCode.Equals(string.Empty) || mItem.MarketCurrencyCode.Equals("NONE")){
					iconLabel.text = "BUY";
				}else{
					iconLabel.text = mItem.MarketCurrencyCode;
				}
			}else{
				iconLabel.GetComponent<UILabel>().text = "BUY";
			}
			if(mItem != null){
				price.text = mItem.MarketPriceAndCurrency;
			}else{
				price.text = "NULL DATA";
			}
		}
		// Nothing yields before this point, so the whole list is filled during the StartCoroutine
		// call in Start.
		yield break;
	}
	
	void Update(){
		
	}
	
	public void OnBtnClick() {
		if(UIButton.current.name.Equals("CloseBtn")) {
			SetActive(false);
		}
	}
	public void SetItemClick() {
		// Parses the button name set in SetZemItem back to the product index, so a non-numeric
		// button name throws here.
		int index = int.Parse(UIButton.current.gameObject.name);
		SingletonMono<Managers>.I.ShopMgr.RequestBuy(index.ToString());
	}
}
