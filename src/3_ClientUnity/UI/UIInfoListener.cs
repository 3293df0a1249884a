/*
 * Shows a small tooltip box with the text in name while the object is pressed and removes it on
 * release. Start adds a fixed-size collider so press events reach the object. CreateInfoBox sizes
 * the box to the label and, for Left or Right, shifts it to extend away from that edge.
 */
using UnityEngine;

public class UIInfoListener : MonoBehaviour
{
    public enum Pos
    {
        Center,
        Left,
        Right,
    }
    /// <summary>
    /// Left shifts the box right of the anchor, Right shifts it left, and Center leaves it centred.
    /// </summary>
    public Pos pos = Pos.Center;

    private GameObject infobox;

    public string name = string.Empty;
    
    void Start()
    {
        //! 히트 박스 생성해준다.
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        // A 55 by 55 hit area in local units, added at runtime, so the object needs no collider in
        // its prefab.
        box.size = new Vector3(55, 55, 1);
    }

    void Update()
    {
    }

    public void OnPress(bool isDown)
    {
        if (isDown)
        {
            CreateInfoBox();
        }
        else
        {
            // Releasing destroys the box made on press; each press creates a new one.
            Destroy(infobox);
        }
    }

    void CreateInfoBox()
    {
        infobox = (GameObject)Instantiate(CFunc.GetInfoBoxPrefab(), Vector3.zero, Quaternion.identity);

        infobox.transform.parent = transform;
        infobox.transform.localScale = Vector3.one;

        //! 스트링 설정
        UILabel label = infobox.transform.FindChild("Label").GetComponent<UILabel>();
        label.text = name;
        // The background is 30 units wider than the text, giving 15 units of padding per side.
        int xLen = label.width + 30;

        //! 박스 설정
        UISprite sp = infobox.transform.FindChild("Back").GetComponent<UISprite>();
        sp.width = xLen;

        infobox.transform.localPosition = new Vector3(0, 45, 0);

        float boxX = 0;
        if (pos == Pos.Left)
        {
            // The box is offset by half its width minus 15, so that edge sits 15 units past the
            // anchor. For example, a label 70 wide gives xLen 100 and boxX = 50 - 15 = 35 (integer
            // division).
            boxX += (xLen / 2) - 15;
        }
        else if (pos == Pos.Right)
        {
            boxX -= (xLen / 2) - 15;
        }
        sp.transform.localPosition = new Vector3(boxX, 0, 0);
        label.transform.localPosition = new Vector3(boxX, 0, 0);
    }
}
