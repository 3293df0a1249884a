/*
 * Fixes the UIRoot height range and sets the UI camera size from the screen size.
 */
using UnityEngine;

public class UIResize : MonoBehaviour
{
    private Rect _screenSize;
    public Camera uiCamera;

    void Awake()
    {
        SetHightRatio();
    }

    void Start()
    {

    }

    public void SetHightRatio()
    {
        UIRoot uiRoot = this.gameObject.GetComponent<UIRoot>();
        uiRoot.shrinkPortraitUI = true;
        uiRoot.manualHeight = 480;
        uiRoot.minimumHeight = 480;
        uiRoot.maximumHeight = 1920;
        float wRatio = 800.0f / Screen.width;
        float nRatio = 480.0f / Screen.height;
        // Takes the larger ratio. For example, 1600 by 900 gives 0.5 and 0.533, so 0.533 is used.
        float nSizeRatio = (wRatio) > (nRatio) ? wRatio : nRatio;
        uiCamera.orthographicSize = nSizeRatio;
    }
}
