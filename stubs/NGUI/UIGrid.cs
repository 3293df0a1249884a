// Stand-in for NGUI: layout and scrolling (UIGrid, UIScrollView, UIDragScrollView, UICenterOnClick), plain positions only.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	// Active children in their order, one a row, cellHeight apart downwards.
	public void Reposition()
	{
		int row = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(0f, -cellHeight * row++, t.localPosition.z);
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;

	void Awake() { mStart = transform.localPosition; }

	public void ResetPosition() { transform.localPosition = mStart; }

	public void MoveRelative(Vector3 relative) { transform.localPosition += relative; }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnClick : MonoBehaviour { }
