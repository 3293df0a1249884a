/*
 * Shows a popup with a piece image, a title, a subject, a piece count and the piece's localised
 * name, built from a prefab loaded from Resources. SetActive(true) creates or reuses the single
 * instance tracked by s_inst and fills its labels. The decide button, the escape key or
 * SetActive(false) destroys it.
 */
using UnityEngine;

public class UIPopupPiece : MonoBehaviour {
	private static UIPopupPiece	s_inst;
	
	/// <summary>
	/// Returns non-null only because OnEnable sets s_inst while Instantiate activates the prefab.
	/// </summary>
	private static UIPopupPiece Inst
	{
		get
		{
			if( s_inst == null )
			{
				GameObject gTemp = (GameObject)Instantiate( Resources.Load("UI/UIPopupPiece", typeof(GameObject)), Vector3.zero, Quaternion.identity );
				gTemp.name = "UIPopupPiece";
				
				CFunc.UIChildAttach( gTemp  );
				
				gTemp.gameObject.transform.localPosition = new Vector3( 0.0f, 0.0f, -200.0f );
				gTemp.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}

	public GameObject gDecide;

	void OnEnable()
	{
		s_inst = this;
	}
	void OnDisable()
	{
		s_inst = null;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnSubmit(string sz)
	{
	}
	
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals( "decide" ) )
		{
			Destroy( gameObject );
		}
	}

	public static UIPopupPiece GetInst() { return s_inst; }
	
	public static bool GetActive()
	{
		if( s_inst == null )
			return false;

		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// The image path and the name both come from MobIndex; for example MobIndex 12 loads
	/// Image/Piece/Piece_12, and the name label uses that index's entry in the training production
	/// table.
	/// </summary>
	public static void SetActive( bool bActive, string szTitle, string szSubject, int MobIndex, int PieceCnt, string szDecide = "OK" )
	{
		UIPopupPiece CS = null;
		if( bActive )
		{
			CS = Inst;
			CS.gDecide.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szDecide;
			CS.transform.FindChild("Label1").GetComponent<UILabel>().text = szTitle;
			CS.transform.FindChild("Label2").GetComponent<UILabel>().text = szSubject;
			CS.transform.FindChild("Label3").GetComponent<UILabel>().text = PieceCnt.ToString();
			Texture bkImg = Resources.Load( CFunc.SetString("Image/Piece/Piece_" + MobIndex ), typeof(Texture)) as Texture;
			CS.transform.FindChild("Piece").GetComponent<UITexture>().mainTexture = bkImg;
			TrainingProductionData.TrainingProductionInfo productionInfo = TrainingProductionData.I.GetTrainingProductionInfo(MobIndex).Value;
			CS.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get( productionInfo.szPieceName );
		}
		else
		{
			// Deactivating before Destroy clears s_inst through OnDisable right away, since the
			// destroy itself is deferred to the end of the frame.
			CS = UIPopupPiece.s_inst;
			if( CS )
			{
				if( CS.gameObject.activeSelf )
					CS.gameObject.SetActive( false );
				
 				Destroy( CS.gameObject );
			}
		}
	}
	
	public void OnEscapekey()
	{
		Destroy( gameObject );
	}
}
