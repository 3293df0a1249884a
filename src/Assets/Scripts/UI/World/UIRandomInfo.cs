/*
 * Pins a UI label to a world object. Init stores the target and sets the label text, Start finds
 * the world and GUI cameras, and LateUpdate moves the label each frame by projecting the target
 * through both cameras.
 */
using UnityEngine;

public class UIRandomInfo : MonoBehaviour
{
    GameObject target;
    protected Camera worldCamera;
    protected Camera guiCamera;
    bool isFirst;

    private Body tartgetBody;

    void OnEnable()
    {
    }
    void OnDisable()
    {
    }
    void Start()
    {
        Camera mCamera = GameObject.Find("StickerEffect").transform.FindChild("GameObject").FindChild("Main Camera").camera;
        // The world camera is kept only if Init already set a target; otherwise LateUpdate returns
        // every frame.
        if(target)
        {
            worldCamera = mCamera;
        }
        guiCamera = NGUITools.FindCameraForLayer (base.gameObject.layer);

        isFirst = true;
    }

    public void Delete()
    {
        worldCamera = null;
        guiCamera = null;
    }

    public void Init(GameObject p,string szName,int level, bool isConform = false)
    {
        target = p;
        if(isConform)
        {
            // Puts a red localized line first, then switches back to white for the name.
            SetName(string.Format("[FF0000]{0}[FFFFFF]\n{1}", LangData.Get("Text_1240"), szName));
        }
        else
        {
            SetName(szName);
        }
    }

    public void SetName(string szName)
    {
        transform.Find("Label").GetComponent<UILabel>().text = szName;
    }

    void Update()
    {
    }

    /// <summary>
    /// Added to the target's y before projecting, so -1 puts the anchor one unit below the target.
    /// </summary>
    float fAddHeight = -1f;
    void LateUpdate()
    {
        if(target == null)
            return;

        if(worldCamera == null || guiCamera == null)
            return;

        Vector3 vec = target.transform.position;
        vec.y = target.transform.position.y + fAddHeight;

        Vector3 pos = worldCamera.WorldToViewportPoint(vec);
        pos = guiCamera.ViewportToWorldPoint(pos);
        // Flattens the label onto the GUI plane.
        pos.z = 0;
        transform.position = pos;
    }
}
