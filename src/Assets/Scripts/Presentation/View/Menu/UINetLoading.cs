/*
 * Shows a full-screen loading panel with a localized label, created and destroyed through the
 * static SetActive. It uses the same singleton pattern as the other menu views: OnEnable records
 * the instance and OnDisable clears it.
 */
using UnityEngine;

public class UINetLoading : MonoBehaviour
{
    private static UINetLoading s_inst = null;

    #region Instance func

    /// <summary>
    /// Instantiating the active prefab runs OnEnable, which assigns s_inst before the getter
    /// returns it.
    /// </summary>
    private static UINetLoading Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject inst = Instantiate(Resources.Load("UI/UINetLoading", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                inst.name = "UINetLoading";
                CFunc.UIChildAttach(inst);

                inst.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                inst.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    public static void SetActive(bool bActive)
    {
        UINetLoading _inst = null;

        if (bActive)
        {
            _inst = Inst;
        }

        else
        {
            // It is deactivated first so that OnDisable clears s_inst right away; Destroy only
            // completes at the end of the frame.
            _inst = s_inst;

            if (_inst)
            {
                if (_inst.gameObject.activeSelf)
                    _inst.gameObject.SetActive(false);

                Destroy(_inst.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns false when there is no instance.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }
        else
        {
            return s_inst.gameObject.activeSelf;
        }
    }

    public static UINetLoading GetInst()
    {
        return s_inst;
    }

    private void OnEnable()
    {
        s_inst = this;
    }

    private void OnDisable()
    {
        s_inst = null;
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // The label text is set once, when the panel first starts.
        transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1036");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
