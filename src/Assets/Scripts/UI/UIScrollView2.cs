/*
 * Builds a vertical list under this transform by cloning a template once per row, naming each
 * clone by its index and placing rows cellHeight apart downward. Each clone goes to a callback to
 * be filled. The first Init records the panel position, which ResetPosition restores.
 */
using UnityEngine;
using System;

// 줄 단위 리스트 스크롤뷰: 패널 아래에 템플릿으로 "UIScrollView2ItemIndex:n" 줄들을 만들고 채운다.
public class UIScrollView2 : MonoBehaviour
{
	public float cellWidth = 100.0f;
	public float cellHeight = 100.0f;

	Vector3 vStartPos;
	bool bStartPos = false;

	public void Init(int count, Action<UIListItem, int> onItem, GameObject template)
	{
		if (!bStartPos)
		{
			vStartPos = transform.localPosition;
			bStartPos = true;
		}

		// Init only appends rows, so call RemoveAll first when rebuilding.
		for (int i = 0; i < count; i++)
		{
			GameObject go = (GameObject)Instantiate(template);
			go.name = "UIScrollView2ItemIndex:" + i;
			go.transform.parent = transform;
			// With cellHeight 100, row 3 sits at y = -300.
			go.transform.localPosition = new Vector3(0f, -cellHeight * i, 0f);
			go.transform.localScale = Vector3.one;

			UIListItem item = new UIListItem();
			item.Target = go;
			onItem(item, i);
		}
	}

	public void RemoveAll()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(transform.GetChild(i).gameObject);
	}

	public void ResetPosition()
	{
		if (bStartPos)
			transform.localPosition = vStartPos;
	}
}
