/*
 * Shows a single message label, spawned on demand from a resource prefab and destroyed when
 * hidden. The static instance is registered in OnEnable and cleared in OnDisable, so hiding leaves
 * none behind.
 */
using UnityEngine;

public class UIMsgLabel : MonoBehaviour {

  private static UIMsgLabel s_inst;
  private UILabel pLabel;
  private string sz = string.Empty;

  private static UIMsgLabel Inst {
    get {
      // The result relies on the new prefab's component having run OnEnable during Instantiate;
      // the getter never reads the spawned object's component.
      if (s_inst == null) {
        var o = UnityEngine.Object.Instantiate(Resources.Load("UI/UIMsgLabel", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        o.name = "UIMsgLabel";
        CFunc.UIChildAttach(o);
        o.gameObject.transform.localPosition = new Vector3(0f, 0f, -100f);
        o.gameObject.transform.localScale = Vector3.one;
      }
      return s_inst;
    }
  }

  void OnEnable() {
    s_inst = this;
  }

  void OnDisable() {
    s_inst = null;
  }

  void Start () {
    pLabel = transform.FindChild("Label").GetComponent<UILabel>();
    pLabel.text = sz;
  }

  public void Delete() {

  }

  public static void SetActive(bool bActive, string sz) {
    UIMsgLabel that = null;

    if (bActive) {
      that = UIMsgLabel.Inst;
      // Kept so Start can apply it when the label child has not been looked up yet.
      that.sz = sz;
      if (that.pLabel != null) {
        that.pLabel.text = sz;
      }
    } else {
      that = s_inst;
      if (that) {
        if (that.gameObject.activeSelf) {
          that.gameObject.SetActive(false);
        }
        GameObject.Destroy(that.gameObject);
      }
    }
  }
}
