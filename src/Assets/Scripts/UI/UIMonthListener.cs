/*
 * Shows an info box while the attached widget is held down, filled with a localized title and the
 * remaining month time, and hides it on release.
 */
using UnityEngine;

public class UIMonthListener : MonoBehaviour {
  [SerializeField]
  public GameObject infobox;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public void OnPress(bool isDown) {
    if (isDown) {
      infobox.SetActive(true);
      infobox.transform.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_959");
      infobox.transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + CFunc.SecToFullTime4((int)SingletonMono<Managers>.I.UserInfo.MonthRemainTime);

    } else {
      infobox.SetActive(false);
    }
  }
}
