/*
 * Shows a team-info panel as a singleton loaded on demand from a UI prefab, fills its labels with
 * localized text and draws a five-sided stat chart as a mesh built at runtime. OnEnable sets
 * s_inst and OnDisable clears it, so SetActive(true) relies on the prefab carrying this component
 * to make the new copy the instance. Awake clones a "Stats" child under the scene object
 * "InfoValue". Open then shows that clone, writes the stat labels and rebuilds the polygon object
 * beside it. OnDisable destroys both created objects.
 */
using UnityEngine;

public class UITeamInfo : MonoBehaviour
{
	public UISprite spRank;
	public UILabel lbHp;
	public UILabel lbAttack;
	public UILabel lbDefence;
	public UILabel lbSkillRe;
	public UILabel lbHpRe;
	public UILabel SkillInfo1;
	public UILabel SkillInfo2;
	/// <summary>
	/// Holds the panel that is currently enabled, and is null while none is enabled.
	/// </summary>
	private static UITeamInfo s_inst = null;
	
	// 객체 생성 처리.	
	static private UITeamInfo Inst
	{
		get
		{
			if ( s_inst == null )
			{
				// An active prefab runs Awake and OnEnable during Instantiate, so s_inst is
				// already set when the getter returns it below.
				GameObject tObject = ( GameObject )Instantiate( Resources.Load("UI/UITeamInfo", typeof( GameObject )), Vector3.zero, Quaternion.identity );
				tObject.name = "UITeamInfo";
				
				CFunc.UIChildAttach( tObject );
				
				tObject.gameObject.transform.localPosition = Vector3.zero;
				tObject.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	/// <summary>
	/// Unlike Inst, this never creates the panel and returns null while it is closed.
	/// </summary>
	public static UITeamInfo GetInst()
	{
		return s_inst;
	}

	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{
		if ( myObject != null )
			DestroyImmediate( myObject );
		if (stat != null)
			DestroyImmediate( stat );

		s_inst = null;
	}

	public static bool GetActive()
	{
		if ( s_inst == null )
			return false;
		
		return s_inst.gameObject.activeSelf;
	}	
	
	public static void SetActive( bool bActive )
	{
		
		UITeamInfo inst = null;

		if ( bActive )
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;
			
			if ( inst )
			{
				// Deactivating first makes OnDisable run at once, so the clones are destroyed and
				// s_inst is cleared before Destroy takes effect at the end of the frame.
				if ( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );
				Destroy( inst.gameObject );
			}
		}
	}

	GameObject myObject;
	GameObject stat;

	void Awake()
	{
		// Needs a scene object "InfoValue" with a child "Stats"; if it is missing, the lookup
		// fails with a null reference.
		GameObject select = GameObject.Find( "InfoValue" ).transform.FindChild( "Stats" ).gameObject;
		stat = Instantiate( select ) as GameObject;
		stat.transform.parent = GameObject.Find( "InfoValue" ).transform;
		stat.name = "Stats2";
	}

	void Start()
	{
		InitString();
	}
	
	void Update()
	{
		
	}

	private void InitString()
	{
		// Each child path here must exist in the prefab, or the lookup throws.
		transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1174");

		Transform Stat = transform.FindChild("Stat");
		Stat.FindChild("StatLabel").GetComponent<UILabel>().text = LangData.Get("Text_141");
		Stat.FindChild("Text0").GetComponent<UILabel>().text = LangData.Get("Text_99");
		Stat.FindChild("Text1").GetComponent<UILabel>().text = LangData.Get("Text_100");
		Stat.FindChild("Text2").GetComponent<UILabel>().text = LangData.Get("Text_101");
		Stat.FindChild("Text3").GetComponent<UILabel>().text = LangData.Get("Text_1179");
		Stat.FindChild("Text4").GetComponent<UILabel>().text = LangData.Get("Text_758");

		
		transform.FindChild("Skill").FindChild("StatLabel").GetComponent<UILabel>().text = LangData.Get("Text_1179");
		transform.FindChild("Grade").FindChild("StatLabel").GetComponent<UILabel>().text = LangData.Get("Text_1181");

		transform.FindChild("ExitBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_490");

	}
	
	public void OnButtonClick()
	{
		// Only ExitBtn is handled; clicks on other buttons that route here do nothing.
		if ( UIButton.current.name.Equals("ExitBtn") )
		{
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
		}
	}

	public void Open()
	{
		SetSkillInfo();
		SetValueInfo();
	}

	private void SetSkillInfo()
	{
		SkillInfo1.text = LangData.Get("Text_1182");
		SkillInfo2.text = LangData.Get("Text_1183");
	}

	private void SetValueInfo()
	{
		if (!stat.activeSelf)
			stat.SetActive(true);

		float x = 480.0f / Screen.width;
		float y = 800.0f / Screen.height;

		Vector3 tmp = new Vector3(0.35f, 0.35f, 0.35f);
		stat.transform.localScale = new Vector3(tmp.x, tmp.y, tmp.z);
		stat.transform.localPosition = new Vector3(-3.2f, -9.9f, -1);

		// Removes the previous chart so that calling Open again replaces the polygon instead of
		// stacking another.
		if (myObject != null)
			DestroyImmediate(myObject);

		// Every stat is zero, so the labels show "0" and all five chart vertices fall on the
		// origin.
		int level = 0;
		float attack = 0f;
		float defence = 0f;
		float hp = 0f;
		float healthRe = 0f;
		float skillRe = 0f;

		lbHp.text = hp.ToString();
		lbAttack.text = attack.ToString();
		lbDefence.text = defence.ToString();
		lbHpRe.text = healthRe.ToString();
		lbSkillRe.text = skillRe.ToString();

		myObject = new GameObject();
		myObject.name = "PolygonTeamInfo";

		Mesh mesh = new Mesh();
		MeshFilter meshFilter = myObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = myObject.AddComponent<MeshRenderer>();

		float operate = attack / 180.0f + defence / 28.0f + hp / 640.0f + healthRe / 6.0f + skillRe / 6.0f;

		mesh = CreateMesh(0, hp, attack, defence, healthRe, skillRe);

		Material tmat = Resources.Load(CFunc.SetString("Material/uivalue")) as Material;
		meshRenderer.material = tmat;
		meshFilter.mesh = mesh;

		// Uses the stat clone's parent and x/y position, one unit further along negative z. The
		// 180° turn about y mirrors the chart horizontally.
		myObject.transform.parent = GameObject.Find( "InfoValue" ).transform;
		myObject.transform.localPosition = new Vector3(-3.2f, -9.9f, -2);
		myObject.transform.localRotation = Quaternion.Euler(0,180,0);
	}


	/// <summary>
	/// Reused on every CreateMesh call, so each call overwrites all five corners.
	/// </summary>
	private Vector3[] nodePos = new Vector3[5];
	/// <summary>
	/// Maps each stat linearly onto its own axis and clamps it at the axis end. For example, hp
	/// 48000 gives 1.7 × 48000 / 96000 = 0.85 on the y axis, and any hp above 96000 stops at 1.7.
	/// Only the outer end is clamped, so negative stats would point the other way.
	/// </summary>
	Mesh CreateMesh(int num, float hp, float attack, float defence, float hpre, float skillre)
	{
		float maxAttack = 9000.0f;
		float maxDefence = 1400.0f;
		float maxHP = 96000.0f;
		float maxHPRe = 150.0f;
		float maxSkillRe = 150.0f;

		//NGUI의 스프라이트 비율이 800:480.
		float x1 = 1.7f * hp / maxHP;
		if ( x1 > 1.7f ) x1 = 1.7f;
		nodePos[0] = new Vector3( 0, x1, 0);       //hp
		float x2 = -1.6f * attack / maxAttack;
		if ( x2 < -1.6f ) x2 = -1.6f;
		float y2 = 0.55f * attack / maxAttack;
		if ( y2 > 0.55f ) y2 = 0.55f;
		nodePos[1] = new Vector3( x2, y2, 0);	//attack
		float x3 = -1.0f * defence / maxDefence;
		if ( x3 < -1.0f ) x3 = -1.0f;
		float y3 = -1.3f * defence / maxDefence;
		if ( y3 < -1.3f ) y3 = -1.3f;
		nodePos[2] = new Vector3( x3, y3, 0);    //defence
		float x4 = 1.0f * hpre / maxHPRe;
		if ( x4 > 1.0f ) x4 = 1.0f;
		float y4 = -1.3f * hpre / maxHPRe;
		if ( y4 < -1.3f ) y4 = -1.3f;
		nodePos[3] = new Vector3( x4, y4, 0);    //healthRe
		float x5 = 1.6f * skillre / maxSkillRe;
		if ( x5 > 1.6f ) x5 = 1.6f;
		float y5 = 0.55f * skillre / maxSkillRe;
		if ( y5 > 0.55f ) y5 = 0.55f;
		nodePos[4] = new Vector3( x5, y5, 0);    //SkillRe

		Mesh mesh = new Mesh();		
		
		Vector3[] vertices = new Vector3[nodePos.Length];
		for (int i = 0; i < nodePos.Length; i++)
		{
			vertices[i] = nodePos[i];
		}

		//uv 좌표 셋팅
		Vector2[] uv = new Vector2[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			// Even vertices get UV (0,0) and odd vertices get (1,1).
			if(i % 2 == 0)
			{
				uv[i] = new Vector2(0,0);
			}else
			{
				uv[i] = new Vector2(1,1);
			}
		}
		
		// Builds a triangle fan around vertex 0. Five vertices give 9 indices: (0,1,2), (0,2,3),
		// (0,3,4). A nonzero num gives (0,4,3), (0,3,2), (0,2,1) instead, which reverses the
		// winding so the opposite side faces forward.
		int[] triangles = new int[3 * (vertices.Length - 2)];
		int vcnt = 0;
		int ecnt = 0;
		int scnt = 0;

		if(num == 0)
		{
			vcnt = 0;
			ecnt = 1;
			scnt = 2;
			
			for(int i = 0; i < triangles.Length; i += 3)
			{
				triangles[i] = vcnt;
				triangles[i + 1] = ecnt;
				triangles[i + 2] = scnt;
				ecnt++;
				scnt++;
			}
		}else
		{
			vcnt = 0;
			ecnt = vertices.Length - 1;
			scnt = vertices.Length - 2;
			
			for(int i = 0; i < triangles.Length; i += 3)
			{
				triangles[i] = vcnt;
				triangles[i + 1] = ecnt;
				triangles[i + 2] = scnt;
				ecnt--;
				scnt--;
			}
		}
		
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
		mesh.name = "MyMesh";
		
		return mesh;

	}

}
