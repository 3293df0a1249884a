/*
 * Toggles a drop-down list of up to seven text entries on click and reports the picked entry to
 * another object by message. The list is a prefab instance held in mDropDown; clicking again,
 * losing selection or picking an item destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDropDownBtn : MonoBehaviour
{
	//드랍다운 아이템 선택시 호출
	[HideInInspector]
	public GameObject reciever = null;
	[HideInInspector]
	public string callFuncName;
	private GameObject mDropDown;

	//드랍 아이템리스트
	[HideInInspector]
	public List<string> items = new List<string>();

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void Close()
	{
		if (mDropDown != null)
		{
			Debug.Log("Close");
			Destroy(mDropDown);
			mDropDown = null;
		}
	}

	void OnClick()
	{
		if (mDropDown == null)
		{
			CreateDropDown();
		}
		else
		{
			Close();
		}
	}

	void OnSelect(bool isSelected)
	{
		if (!isSelected)
		{
			Close();
		}
	}

	void CreateDropDown()
	{
		mDropDown = (GameObject)Instantiate(Resources.Load("UI/UICardDropDown", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		CFunc.UIChildAttach(mDropDown);
		mDropDown.transform.localPosition = Vector3.zero;
		mDropDown.transform.localScale = Vector3.one;

		Transform items = mDropDown.transform.FindChild("Items");
		// Row i (1-7) shows items[i-1] when that entry exists and carries i as its parameter;
		// extra rows are hidden. With six or seven entries, the list moves to fixed offsets.
		for (int i = 1; i <= 7; i++)
		{
			Transform item = items.FindChild(string.Format("SortItem{0}", i));
			if (this.items.Count >= i)
			{
				item.gameObject.SetActive(true);
				item.FindChild("Label").GetComponent<UILabel>().text = this.items[i - 1];

				UIEventListener e = UIEventListener.Get(item.gameObject);
				
				e.parameter = i;
				e.onPress = OnItemClick;
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
		if (this.items.Count == 6)
		{
			items.transform.localPosition = new Vector3(0, -240, 0);
		}
		if (this.items.Count == 7)
		{
			items.transform.localPosition = new Vector3(0, -208, 0);
		}
	}

	void OnItemClick(GameObject item, bool isPress)
	{
		if (isPress)
		{
			UIEventListener ev = item.GetComponent<UIEventListener>();
			if (reciever != null)
			{
				// The message carries the 1-based position, so the first entry sends 1.
				int selected = (int)ev.parameter;

				reciever.SendMessage(callFuncName, selected);
			}
			Close();
		}
	}
}
