/*
 * A tutorial tooltip that shows one of nine localized texts, chosen by number, at the vertical
 * world position of a target object. The background sprite is chosen from the estimated number of
 * printed lines. SetActive(true, num, target) creates the popup through Inst, stores the target
 * and number, and calls Setting at once; Start calls Setting again on the first frame. Setting
 * reads target.transform, so the popup needs a target whenever it is shown.
 */
using UnityEngine;

public class UITutorialDescPopup : MonoBehaviour {
	public UILabel pLabel;

	private static UITutorialDescPopup s_inst;

	private GameObject target;

	/// <summary>
	/// Numbers 1 to 9 select a text. Zero, the default, and any other value fall through to the
	/// literal "None".
	/// </summary>
	private int iNum = 0;
	private static UITutorialDescPopup Inst
	{
		get
		{
			if ( s_inst == null )
			{
				GameObject _goRoot = GameObject.Instantiate( Resources.Load( "UI/UITutorialDescPopup", typeof( GameObject ) ), Vector3.zero, Quaternion.identity ) as GameObject;
				_goRoot.name = "UITutorialDescPopup";
				CFunc.UIChildAttach( _goRoot );
				_goRoot.gameObject.transform.localPosition = new Vector3( 0, 0,  0);
				_goRoot.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	void OnEnable(){ s_inst = this; }
	void OnDisable(){ s_inst = null; }

	void Delete()
	{
		Destroy (gameObject);
	}
	
	void Start ()
	{		
		Setting ();

	}

	private void Setting()
	{
		Vector3 _vPos = target.transform.position;

		// Only the target's world y is copied; x and z are set to 0, so the popup stays
		// horizontally centred.
		transform.position = new Vector3( 0, _vPos.y, 0 );

		switch( iNum )
		{
		case 1: { pLabel.text = LangData.Get( "Text_948" ); break; }
		case 2: { pLabel.text = LangData.Get( "Text_949" ); break; }
		case 3: { pLabel.text = LangData.Get( "Text_950" ); break; }
		case 4: { pLabel.text = LangData.Get( "Text_955" ); break; }
		case 5: { pLabel.text = LangData.Get( "Text_956" ); break; }
		case 6: { pLabel.text = LangData.Get( "Text_957" ); break; }
		case 7: { pLabel.text = LangData.Get( "Text_958" ); break; }
		case 8: { pLabel.text = LangData.Get( "Text_965" ); break; }
		case 9: { pLabel.text = LangData.Get( "Text_1263" ); break; }
		default : { pLabel.text = "None"; break; }
		}

		// Estimates the line count as printed height divided by font size, truncated. For example,
		// a height of 130 at font size 24 gives 5.41, which becomes 5 and selects help_tip_box02.
		int _iCount = ( int )( pLabel.printedSize.y / pLabel.fontSize );

		if( _iCount < 6 )
		{
			transform.FindChild( "Bg" ).GetComponent<UISprite>().spriteName = "help_tip_box02";//6문장 짜리
			transform.FindChild( "Bg" ).GetComponent<UISprite>().MakePixelPerfect();
		}
		else if( _iCount >= 6 && _iCount < 11 )
		{
			transform.FindChild( "Bg" ).GetComponent<UISprite>().spriteName = "help_tip_box01";//10문장 짜리
			transform.FindChild( "Bg" ).GetComponent<UISprite>().MakePixelPerfect();
		}
		else if( _iCount >= 11 )
		{
			transform.FindChild( "Bg" ).GetComponent<UISprite>().spriteName = "help_tip_box00";//14문장 짜리
			transform.FindChild( "Bg" ).GetComponent<UISprite>().MakePixelPerfect();
		}

	}
		
	void Update ()
	{
		
	}

	public void OnBtnClick()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// The target and Num are stored before Setting runs, because Setting reads both of them.
	/// </summary>
	public static void SetActive( bool bActive, int Num = 0, GameObject target = null )
	{
		UITutorialDescPopup _inst = null;
		if ( bActive )
		{
			_inst = Inst;
			_inst.gameObject.SetActive( true );
			
			_inst.target = target;
			_inst.iNum = Num;
			_inst.Setting();
			
			
		}
		else
		{
			_inst = s_inst;
			if ( _inst )
			{
				// SetActive(false) here triggers OnDisable, which clears s_inst before the
				// deferred Destroy.
				if ( _inst.gameObject.activeSelf == true ) { _inst.gameObject.SetActive( false ); }
				Destroy( _inst.gameObject );
			}
		}
		
	}

	public static bool GetActive()
	{
		if ( s_inst == null ) { return false; }
		return s_inst.gameObject.activeSelf;
		
	}

}
