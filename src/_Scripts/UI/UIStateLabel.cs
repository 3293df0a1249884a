/*
 * Shows a short pop-in message: Setup sets the text in yellow at alpha 0 and scale 1.4. Update
 * then eases the colour toward the yellow at alpha 200/255 and shrinks the scale toward 1. Both
 * use unscaled time, so they keep running while the game is paused.
 */
using UnityEngine;

public class UIStateLabel : MonoBehaviour
{
    private UILabel pLabel = null;

    
    private Color pColor = Color.white;
    private Color pEndColor = Color.white;

    private Vector3 pScale =  new Vector3(1.4f, 1.4f, 1.4f);
    private Vector3 pEndScale = Vector3.one;

    bool Isstart = true;
    bool IsStartScale = true;

    Color TempColor;
	// Use this for initialization
	void Start () 
    {
	}

    /// <summary>
    /// Caches the UILabel on the first call, then restarts both animations, so a repeated Setup
    /// call replays the effect.
    /// </summary>
    public string Setup(string sz, EUtil.MessageType dType)
    {
        if (pLabel == null)
        {
            pLabel = this.gameObject.GetComponent<UILabel>();
        }

        pLabel.text = sz;

        TempColor = CFunc.SetTextColor(EUtil.TextColorType.Yellow);
        TempColor.a = 200.0f / 255.0f;
        pLabel.color = TempColor;
        pEndColor = pLabel.color;


        pColor = pLabel.color;
        pColor.a = 0.0f;
        pLabel.color = pColor;

        Isstart = true;

        transform.localScale = pScale;
        IsStartScale = true;
        return pLabel.text ;
    }

	// Update is called once per frame
	void Update () 
    {
        if (Isstart && pLabel)
        {
            if (pLabel.color.a < 1.0f)
            {
                // Each frame moves a share of the remaining distance equal to deltaTime times 8.
                // For example, at 60 fps about 13% of the gap to the target colour closes per
                // frame.
                pLabel.color = Color.Lerp(pLabel.color, pEndColor, Time.unscaledDeltaTime * 8.0f);
            }

            if (pLabel.color.a >= 1.0f)
            {
                Isstart = false;
            }
        }

        if (IsStartScale && pLabel)
        {
            if (transform.localScale.x > 1.0f)
            {
                // Uses the same easing with factor 14, so the shrink from 1.4 finishes faster than
                // the fade.
                transform.localScale = Vector3.Lerp(transform.localScale, pEndScale, Time.unscaledDeltaTime * 14.0f);
            }

            if (transform.localScale.x <= 1.0f)
            {
                IsStartScale = false;
            }
        }
	}
}
