/*
 * Item-description popup placed at a target object's position, showing either its Right or Down
 * variant child. The static SetActive creates it on demand, stores the target and direction, and
 * lays it out. Clicking the popup destroys it, and OnDisable then clears the shared s_inst.
 */
using UnityEngine;

public class UIItemDescPopup : MonoBehaviour
{
    public enum PosDir
    {
        Right,
        Down,
    }

    private static UIItemDescPopup s_inst = null;

    private static UIItemDescPopup Inst
    {
        get
        {
            if (s_inst == null)
            {
                // Instantiating the active prefab runs OnEnable and sets s_inst, which the getter
                // then returns.
                GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIItemDescPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIItemDescPopup";
                CFunc.UIChildAttach(go);

                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    void OnEnable()
    {
        s_inst = this;
    }

    void OnDisable()
    {
        s_inst = null;
    }

    private void Delete()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        Setting();
    }

    void Setting()
    {
        // target must be non-null whenever Setting runs, both from SetActive and from Start.
        transform.position = target.transform.position;
        // Exactly one of the two variant children stays active, chosen by posDir.
        if(posDir == PosDir.Right)
        {
            transform.FindChild("Down").gameObject.SetActive(false);
            transform.FindChild("Right").gameObject.SetActive(true);
        }
        else if(posDir == PosDir.Down)
        {
            transform.FindChild("Right").gameObject.SetActive(false);
            transform.FindChild("Down").gameObject.SetActive(true);
        }
    }

    public void OnBtnClick()
    {
        Delete();
    }

    void Update()
    {
    }

    /**
    @fn         SetActive
    @brief      s_inst를 생성 또는 파괴한다.
    @param      bActive = bool
    @param      target = GameObject
    */
    public static void SetActive(bool bActive, GameObject target = null, PosDir posDir = PosDir.Right)
    {
        UIItemDescPopup inst = null;

        if (bActive)
        {
            inst = UIItemDescPopup.Inst;
            inst.gameObject.SetActive(true);
            inst.target = target;
            inst.posDir = posDir;
            // Setting runs here with the new target and direction; Start later runs it again with
            // the same fields.
            inst.Setting();
        }
        else
        {
            inst = s_inst;
            // Unity's bool conversion is false for null or destroyed objects, so closing with no
            // popup open returns early.
            if (inst == false)
                return;

            // Deactivating first clears s_inst through OnDisable before the frame-end Destroy.
            if (inst.gameObject.activeSelf)
                inst.gameObject.SetActive(false);

            Destroy(inst.gameObject);
        }
    }

    public static bool GetActive()
    {
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    private GameObject target;
    private PosDir posDir;
}
