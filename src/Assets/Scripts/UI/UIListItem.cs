using UnityEngine;

// UIScrollView2의 한 줄 ("UIScrollView2ItemIndex:n")
public class UIListItem
{
	public GameObject Target;
}
