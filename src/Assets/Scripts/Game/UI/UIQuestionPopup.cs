/*
 * Shows a popup whose eight labels are filled from localized text keys, and it closes when its yes
 * button is pressed. The static SetActive creates it from a Resources prefab on demand or hides
 * and destroys the live one. OnEnable and OnDisable keep s_inst current.
 */
using UnityEngine;

public class UIQuestionPopup : MonoBehaviour
{
    private static UIQuestionPopup		s_inst		= null;
    private static UIQuestionPopup		Inst	
	{
		get
		{
			if( s_inst == null )
			{
                // OnEnable on the new instance sets s_inst during Instantiate; the getter only
                // returns that reference.
                GameObject go = Object.Instantiate(Resources.Load("UI/UIQustionPopup", typeof( GameObject ))
                                                                    , Vector3.zero, Quaternion.identity) as GameObject;
				go.name = "UIQustionPopup";
				CFunc.UIChildAttach( go );
                go.gameObject.transform.localPosition = new Vector3( 0f, 0f, -10f );
				go.gameObject.transform.localScale = Vector3.one;
			}
            return s_inst;
		}
	}

    public GameObject gYes;

    void OnEnable()
    {
        s_inst = this;
    }

    void OnDisable()
    {
        s_inst = null;
    }


    void Start()
    {
        transform.FindChild( "Label0" ).GetComponent<UILabel>().text = LangData.Get( "Text_89" );
        transform.FindChild( "Label1" ).GetComponent<UILabel>().text = LangData.Get( "Text_76" );
        transform.FindChild( "Label2" ).GetComponent<UILabel>().text = LangData.Get( "Text_92" );
        transform.FindChild( "Label3" ).GetComponent<UILabel>().text = LangData.Get( "Text_90" );
        transform.FindChild( "Label01" ).GetComponent<UILabel>().text = LangData.Get( "Text_951" );
        transform.FindChild( "Label02" ).GetComponent<UILabel>().text = LangData.Get( "Text_952" );
        transform.FindChild( "Label03" ).GetComponent<UILabel>().text = LangData.Get( "Text_953" );
        transform.FindChild( "Label04" ).GetComponent<UILabel>().text = LangData.Get( "Text_954" );
    }

    void Update()
    {
    }
    
    public void OnBtnClick()
    {
        // Only the button named yes closes the popup; any other button routed here does nothing.
        if( UIButton.current.name.Equals( "yes" ) )
        {
            Destroy( gameObject );
        }
    }

    public static bool GetActive()
    {
        // Returns false when there is no live instance; otherwise it returns the active state of
        // its GameObject.
        if( s_inst == null )
        {
            return false;
        }
        return s_inst.gameObject.activeSelf;
    }

    public static void SetActive( bool bActive )
    {
        UIQuestionPopup inst = null;
        if( bActive )
        {
            inst = Inst;
        }
        else
        {
            inst = s_inst;
            if( inst )
            {
                // Deactivating before Destroy runs OnDisable now, so s_inst is already null before
                // the deferred destruction.
                if( inst.gameObject.activeSelf )
                {
                    inst.gameObject.SetActive( false );
                }

                Destroy( inst.gameObject );
            }
        }
    }
}
