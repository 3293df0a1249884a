// Stand-in for NGUI: UIPanel and UIRoot keep their values; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	Vector2 mViewSize = new Vector2(Screen.width, Screen.height);

	public Vector2 GetViewSize() { return mViewSize; }
	public void SetRect(float x, float y, float width, float height) { mViewSize = new Vector2(width, height); }
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight, minimumHeight, maximumHeight;
	public bool shrinkPortraitUI;
}
