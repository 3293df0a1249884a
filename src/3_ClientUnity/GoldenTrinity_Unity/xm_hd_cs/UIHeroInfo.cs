/*
 * Draws a name label, with optional star rating and leader badge, over a character. Outside
 * UI-character mode, it tracks the character's screen position each frame by projecting its world
 * position through the world camera into the GUI camera's space. One of the Init overloads sets
 * the target and height, Start finds both cameras by layer, and LateUpdate positions the label.
 * Update destroys the label once the target's Body reports HP at or below zero.
 */
using UnityEngine;

public class UIHeroInfo : MonoBehaviour
{
    private GameObject target;
    protected Vector3 vPos = Vector3.zero;
    private float fScale = 1.0f;
    /// <summary>
    /// Extra world-space lift added on top of the height offset and scale in LateUpdate.
    /// </summary>
    private float fAddHeight = 0.5f;

    protected Camera worldCamera;
    protected Camera guiCamera;

    /// <summary>
    /// Set at the end of Start, so the HP check in Update runs only after the cameras have been
    /// looked up.
    /// </summary>
    private bool isFirst = false;
    /// <summary>
    /// Assigned only by the seven-argument Init, so only those labels destroy themselves when HP
    /// runs out.
    /// </summary>
    private Body tartgetBody = null;

    private bool _isUICharacter = false;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Start()
    {
        // The world camera is found from the target's layer, so the target must be set by Init
        // before Start runs; without it, worldCamera stays null and LateUpdate does nothing.
        if (target)
        {
            worldCamera = NGUITools.FindCameraForLayer(target.layer);
        }
        
        guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        isFirst = true;
    }

    public void Delete()
    {
        // Clearing the cameras stops LateUpdate's tracking without destroying the label.
        worldCamera = null;
        guiCamera = null;
    }

    public void Init(GameObject p, float h, string szText)
    {
        target = p;
        vPos = Vector3.zero;
        vPos.y = h;

        fScale = 1.0f;

        SetName(szText);

        transform.FindChild("Rating").gameObject.SetActive(false);
    }

    public void Init(GameObject p, float h, string szName, int level)
    {
        target = p;
        vPos = Vector3.zero;
        vPos.y = h;

        fScale = 1.0f;

        SetName(LangData.Get("Text_Level") + level + " " + szName);

        transform.FindChild("Rating").gameObject.SetActive(false);
    }

    public void Init(GameObject p, float h, string szName, int rating, int level, bool isUICharacter = false, bool isLeader = false)
    {
        _isUICharacter = isUICharacter;
        target = p;
        tartgetBody = target.GetComponent<Body>();

        // A UI character gets a one-time local offset of h and a reset rotation, and LateUpdate
        // skips it. Other targets store h in vPos for per-frame tracking.
        if (isUICharacter)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            Vector3 pos = transform.localPosition;
            pos.y += h;
            transform.localPosition = pos;
        }
        else
        {
            vPos = Vector3.zero;
            vPos.y = h;
            fScale = 1.0f;
        }

        SetName(LangData.Get("Text_Level") + level + " " + szName);

        // 별들
        string starName = string.Empty;
        // Ratings 1 to 7 pick star_01 to star_07. The texture is assigned only when Resources.Load
        // returns one.
        switch (rating)
        {
            case 1: starName = "star_01"; break;
            case 2: starName = "star_02"; break;
            case 3: starName = "star_03"; break;
            case 4: starName = "star_04"; break;
            case 5: starName = "star_05"; break;
            case 6: starName = "star_06"; break;
            case 7: starName = "star_07"; break;
        }
        Texture tex = Resources.Load(CFunc.SetString("Image/Stars/", starName), typeof(Texture)) as Texture;
        if (tex)
        {
            transform.FindChild("Rating").GetComponent<UITexture>().mainTexture = tex;
        }
        transform.FindChild("LeaderBg").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");
        transform.FindChild("LeaderBg").gameObject.SetActive(isLeader);
    }

    public void SetName(string szName)
    {
        transform.Find("Label").GetComponent<UILabel>().text = szName;
    }

    void Update()
    {
        //. 첫 받아올 때 보다 초기화 되면 파괴한다.
        if (isFirst && tartgetBody != null && tartgetBody.Stat.HP <= 0)
        {
            Destroy(gameObject);
        }
    }

    void LateUpdate()
    {
        if (_isUICharacter)
            return;

        if (target == null)
            return;

        if (worldCamera == null || guiCamera == null)
            return;

        Vector3 pos = target.transform.position;
        // Label height equals target y plus vPos.y * fScale plus fScale plus fAddHeight. For
        // example, y = 2 and h = 1.5 with the defaults give 2 + 1.5 + 1 + 0.5 = 5.
        pos.y = target.transform.position.y + (vPos.y * fScale) + fScale + fAddHeight;

        // World to viewport on the scene camera, then viewport to world on the GUI camera, maps
        // the point into UI space. z is zeroed to keep the label on the UI plane.
        Vector3 postTarget = worldCamera.WorldToViewportPoint(pos);
        postTarget = guiCamera.ViewportToWorldPoint(postTarget);

        postTarget.z = 0;
        transform.position = postTarget;
    }
}
