/*
 * Shows a static boss profile panel with name, level, star rating, sub and main type, attribute,
 * and base HP, attack and defense. It follows the same lifecycle as the boss HP panel:
 * SetActive(true, b) creates the panel and stores the boss, Start fills every label once from that
 * boss's data, and SetActive(false) deactivates and destroys it. GetActive reports whether an
 * enabled panel exists.
 */
using UnityEngine;
using System;

public class UIBossInfo : MonoBehaviour
{
	private static UIBossInfo s_inst = null;
    
    private Body boss;

    /// <summary>
    /// Instantiates UI/UIBossInfo when no panel is enabled and returns the s_inst that OnEnable
    /// assigned during Instantiate.
    /// </summary>
    private static UIBossInfo Inst
    {
        get
        {
            if (s_inst == null)
            {
				GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIBossInfo", typeof(GameObject)),
                                                                 Vector3.zero, Quaternion.identity);
				obj.name = "UIBossInfo";
                // CFunc.UIChildAttach places the object in the UI; its local position and scale
                // are reset afterward.
                CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = Vector3.zero;
                obj.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }


	private void OnEnable()
	{
		s_inst = this;
	}

	private void OnDisable()
	{
		s_inst = null;
	}

    // Use this for initialization
    void Start()
    {
        Transform info = transform.FindChild("Info");
        info.FindChild("name").GetComponent<UILabel>().text = LangData.Get(boss.Stat.MyData.Name);
        info.FindChild("level").GetComponent<UILabel>().text = string.Format("Lv. {0}", boss.Stat.Level);
        // Rating selects the star sprite by name, for example Rating 3 gives star3;
        // MakePixelPerfect then resizes the sprite to match that image.
        info.FindChild("rating").GetComponent<UISprite>().spriteName = string.Format("star{0}", boss.Stat.MyData.Rating);
        info.FindChild("rating").GetComponent<UISprite>().MakePixelPerfect();

        Transform attribute = transform.FindChild("TopAttribute");
        // Each attribute row gets its label text and its icon from CFunc lookups that use the same
        // type value.
        attribute.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobSubText(boss.Stat.MyData.eSubType);
        attribute.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobSubTexture(boss.Stat.MyData.eSubType);
        
        attribute.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobMainText(boss.Stat.MyData.eMainType);
        attribute.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobMainTexture(boss.Stat.MyData.eMainType);
        
        attribute.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobAttrText(boss.Stat.MyData.eProperty);
        attribute.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobAttrTexture(boss.Stat.MyData.eProperty);


        transform.FindChild("Hp").FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_99");
        // The shown HP, attack and defense come from MyData rather than from live stat values, so
        // they do not change during combat.
        transform.FindChild("Hp").FindChild("Value").GetComponent<UILabel>().text = boss.Stat.MyData.Hp.ToString();

        transform.FindChild("Att").FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_100");
        transform.FindChild("Att").FindChild("Value").GetComponent<UILabel>().text = boss.Stat.MyData.Attack.ToString();

        transform.FindChild("Def").FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_101");
        transform.FindChild("Def").FindChild("Value").GetComponent<UILabel>().text = boss.Stat.MyData.Defense.ToString();
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// b defaults to null, but Start dereferences boss.Stat, so activating the panel needs a
    /// non-null b. The false path deactivates before destroying, so s_inst is cleared immediately.
    /// </summary>
    public static void SetActive(bool bActive, Body b = null)
    {
        UIBossInfo instance = null;
        if (bActive == true)
        {
            instance = Inst;

            instance.boss = b;
        }
        else
        {
            instance = s_inst;
            if (instance != null)
            {
                if (instance.gameObject.activeSelf == true)
                {
                    instance.gameObject.SetActive(false);
                }

                Destroy(instance.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns false when no panel is enabled, including right after SetActive(false), because
    /// OnDisable has already cleared s_inst.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }


}
