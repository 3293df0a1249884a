/*
 * Shows a quest-event panel whose notice text depends on the current quest index. On confirmation
 * it records a victory and sends the player back to the village. The static SetActive creates the
 * panel from a Resources prefab on demand or removes the live one, and OnEnable and OnDisable keep
 * s_inst pointing at the active instance.
 */
using UnityEngine;

public class UIQuestEvent : MonoBehaviour
{
    private static UIQuestEvent		s_inst		= null;
	private static UIQuestEvent		Inst	
	{
		get
		{
			if( s_inst == null )
			{
                // Instantiating the prefab runs OnEnable on the new object, and that is what fills
                // s_inst before the getter returns it.
                GameObject go = Object.Instantiate(Resources.Load("UI/UIQuestEvent", typeof( GameObject ))
																		, Vector3.zero, Quaternion.identity) as GameObject;
				go.name = "UIQuestEvent";
				CFunc.UIChildAttach( go );
                go.gameObject.transform.localPosition = new Vector3( 0f, 0f, -200f );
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

    public static UIQuestEvent GetInst()
    {
        return s_inst;
    }

    public Transform conBtn;

    void Start()
    {
        // Only quest indices 52 and 55 replace the notice text; any other index keeps the text
        // already in the prefab.
        if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 52)
        {
            transform.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("304");
        }
        else if( SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 55)
            transform.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("305");
        conBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("837");
    }

    void InitData()
    {
    }

    void Update()
    {
    }

    public void EndAni()
    {
       
    }
	
	public static void SetActive( bool bActive)
	{
		UIQuestEvent inst = null;
		if(bActive)
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;
			if(inst)
			{
				if(inst.gameObject.activeSelf)
				{
					// Deactivating first runs OnDisable at once and clears s_inst, because Destroy
					// only takes effect later in the frame.
					inst.gameObject.SetActive(false);
				}

				Destroy(inst.gameObject);
			}
		}
	}

    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("conformBtn"))
        {
            SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
            SingletonMono<Managers>.I.Battle.ClearInit();
            SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
            Destroy(gameObject);
        }
    }
}
