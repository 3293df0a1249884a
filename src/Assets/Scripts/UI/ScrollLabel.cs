/*
 * Scrolls a label's text to the left when it is longer than maxLength characters, and jumps back
 * to the resting position once it has moved the text's length times charWidth.
 */
using UnityEngine;

// 긴 설명을 옆으로 흘려 보여주는 라벨
public class ScrollLabel : MonoBehaviour
{
	public float speed = 30.0f;
	public int maxLength = 20;	// 이 글자 수보다 길면 흐른다
	public float charWidth = 20.0f;

	Vector3 vStartPos;
	bool bScroll = false;

	public void Set(string text)
	{
		// Stop runs first so the label is back at rest before vStartPos is captured; otherwise a
		// mid-scroll position would become the new start.
		Stop();
		GetComponent<UILabel>().text = text;
		vStartPos = transform.localPosition;
		bScroll = text.Length > maxLength;
	}

	public void Stop()
	{
		if (bScroll)
			transform.localPosition = vStartPos;
		bScroll = false;
	}

	void Update()
	{
		if (!bScroll)
			return;

		Vector3 pos = transform.localPosition;
		pos.x -= speed * Time.deltaTime;
		if (pos.x < vStartPos.x - GetComponent<UILabel>().text.Length * charWidth)
			pos.x = vStartPos.x;
		transform.localPosition = pos;
	}
}
