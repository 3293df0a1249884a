/*
 * Shows the evolution chain of one monster: a 3D HUD model per stage, placed side by side under
 * the shared UI 3D point, with an info panel per stage. Each panel shows the stage's name and
 * rating, plus the material cost for the first three stages. SetActive stores the selected monster
 * index before Start builds the view, and GetEvolutionInfo supplies the chain and the starting
 * stage in curIndex. Buttons and drags step curIndex between minIndex and 3, sliding the info
 * panels and the model point together. OnDisable destroys the models.
 */
using UnityEngine;
using StansAssets.Animation;
using System.Collections.Generic;

public class UIEvolutionInfo : MonoBehaviour
{

	private static UIEvolutionInfo s_inst;
	
	private List<GameObject> pHeros;

	private Transform InfoScroll;

	private int SelectMobIndex = -1;

	/// <summary>
	/// The prefab's OnEnable assigns s_inst during Instantiate, and that is the value the getter
	/// returns.
	/// </summary>
	static UIEvolutionInfo Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIEvolutionInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				instance.name = "UIEvolutionInfo";
				instance.UIChildAttach();
				instance.gameObject.transform.localPosition = Vector3.zero;
				instance.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	public static UIEvolutionInfo GetInst()
	{
		return s_inst;
	}

	void OnEnable()
	{
		s_inst = this;
	}

	/// <summary>
	/// Destroys the created models immediately. They are parented under the shared UI 3D point, not
	/// under this popup, so they are not removed along with it.
	/// </summary>
	void OnDisable()
	{
		if(pHeros != null)
		{
			for(int i = 0; i < pHeros.Count; i++)
			{
				DestroyImmediate(pHeros[i]);
			}
		}

		s_inst = null;
	}
	
	//Active 여부
	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Start runs after this returns, so the index set here is the one CreateHero looks up.
	/// </summary>
	public static void SetActive(bool bActive, int SelectMobIndex)
	{
		UIEvolutionInfo inst = null;
		
		if (bActive)
		{
			inst = UIEvolutionInfo.Inst;
			
			inst.SelectMobIndex = SelectMobIndex;	
		}
		else
		{
			inst = s_inst;
			if(inst)
			{
				if (inst.gameObject.activeSelf == true)
				{
					inst.gameObject.SetActive(false);
				}
				
				Destroy(inst.gameObject);
			}
		}
	}

	/// <summary>
	/// The accumulated drag distance, in drag-delta units, needed to step one stage.
	/// </summary>
	private const int MoveNext = 150; 
	private float tempMoveX = 0.0f;
	private int curIndex = 0;
	private int minIndex = 0;
	

	private Camera worldCamera;
	private Camera guiCamera;
	// Use this for initialization
	void Start()
	{
		this.pHeros = new List<GameObject>();

		Transform a_uiPoint = CFunc.GetUI3DPoint();
		worldCamera = NGUITools.FindCameraForLayer(a_uiPoint.gameObject.layer);
		guiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);

		InitString();
		CreateHero();
	}

	// Update is called once per frame
	void Update()
	{

	}

	void LateUpdate()
	{

	}

	void InitString()
	{
		Transform DetailTop = this.transform.FindChild("DetailTop");
		DetailTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_421");
		DetailTop.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get("Text_687");

		InfoScroll = this.transform.FindChild("EvolutionScroll");
	}

	void CreateHero()
	{
		// curIndex receives the starting stage from GetEvolutionInfo. With no chain, nothing is
		// built and the slide buttons keep their prefab state.
		TrainingEvolutionData.EvolutionInfo? evoinfo = TrainingEvolutionData.I.GetEvolutionInfo(this.SelectMobIndex, out curIndex);

		if (evoinfo.HasValue == false)
			return;

		Transform HeroPoint = CFunc.GetUI3DPoint();

		// jOb starts at 2 and advances for every stage, found or not, so stage i passes i + 2 to
		// GetEvolutionConfigInfo.
		int jOb = 2;

		for(int i = 0; i < evoinfo.Value.MobIndexs.Length; ++i)
		{
			Transform pInfo = this.InfoScroll.FindChild(string.Format("Info{0}", i));

			MobData.MobInfo? in_mobInfo = MobData.I.GetMobInfo(evoinfo.Value.MobIndexs[i]);

			// A stage without mob data hides its panel and raises minIndex, the lowest stage that
			// the left button and drags can reach.
			if (in_mobInfo.HasValue == false)
			{
				pInfo.gameObject.SetActive(false);

				minIndex++;
				jOb++;
				continue;
			}

			GameObject in_monster = SingletonMono<Managers>.I.Mob.CreateHUDHero(in_mobInfo.Value.Index);

			HeroPoint.transform.localPosition = new Vector3(0.0f, -5.14f, -4.0f);
			in_monster.transform.parent = HeroPoint;
			// Models sit 4 units apart along x under the shared point.
			in_monster.transform.localPosition = new Vector3(i * 4.0f, 0.0f, 0.0f);

			CapsuleCollider CapCollider = in_monster.GetComponent<CapsuleCollider>();
			// Zeroes the model's capsule collider size.
			CapCollider.radius = 0;
			CapCollider.height = 0;

			in_monster.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			pHeros.Add(in_monster);

			string mobName = LangData.Get(in_mobInfo.Value.Name);

			pInfo.FindChild("Name").GetComponent<UILabel>().text = mobName;
			string strChar = CFunc.GetRatingTexture(in_mobInfo.Value.Rating);
			pInfo.FindChild("star").GetComponent<UISprite>().spriteName = strChar;	

			pInfo.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();

			// Only the first three stages show a material cost; later stages hide the cost
			// widgets.
			if(i < 3)
			{
				TrainingEvolutionData.EvolutionConfigInfo? Econfig = TrainingEvolutionData.I.GetEvolutionConfigInfo(jOb, in_mobInfo.Value.eProperty);

				pInfo.FindChild("Label").GetComponent<UILabel>().text = Econfig.Value.Material1_Quantity.ToString();

				Texture itemTexture = Resources.Load("Image/RewardIcon/"+ Econfig.Value.Material1_Type.ToString(), typeof(Texture)) as Texture;

				pInfo.FindChild("Texture").GetComponent<UITexture>().mainTexture = itemTexture;
			}
			else
			{
				pInfo.FindChild("Sprite").gameObject.SetActive(false);
				pInfo.FindChild("Label").gameObject.SetActive(false);
				pInfo.FindChild("Texture").gameObject.SetActive(false);
			}

			jOb++;
		}

		// Aligns both rows to curIndex. For stage 2, the panels move to x = -1.5 and the model
		// point to x = -16.
		Vector3 scrollPos = this.InfoScroll.position;
		scrollPos.x = curIndex * -0.75f;
		this.InfoScroll.position = scrollPos;

		Vector3 pointPos = HeroPoint.transform.localPosition;
		pointPos.x = curIndex * -8.0f;

		HeroPoint.position = pointPos;

		this.transform.FindChild("RightSlotBtn").gameObject.SetActive(true);
		this.transform.FindChild("LeftSlotBtn").gameObject.SetActive(true);
                
        // Stage 3 hides the right button, and stage minIndex hides the left one.
        if(curIndex == 3)
            this.transform.FindChild("RightSlotBtn").gameObject.SetActive(false);
        else if(curIndex == minIndex)
            this.transform.FindChild("LeftSlotBtn").gameObject.SetActive(false);
	}
	
	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals("RightSlotBtn"))
		{
			MoveChar(true);
		}
		else if (UIButton.current.name.Equals("LeftSlotBtn"))
		{
			MoveChar(false);
		}
	}

	/// <summary>
	/// isLeft true moves to the next stage and false to the previous one. The move is refused at
	/// either bound, and both rows tween to the new stage over 0.5 seconds.
	/// </summary>
	private void MoveChar(bool isLeft)
	{
		if(isLeft == true && curIndex == 3)
			return;
			
		if(isLeft == false && curIndex == minIndex)
			return;
	
		curIndex = (isLeft == true)?curIndex + 1:curIndex - 1;

		Vector3 scrollPos = this.InfoScroll.position;
		scrollPos.x = curIndex * -0.75f;
		
		iTween.MoveTo(InfoScroll.gameObject, iTween.Hash("position", scrollPos, "time", 0.5f));

		Transform HeroPoint = CFunc.GetUI3DPoint();

		Vector3 pointPos = HeroPoint.transform.localPosition;
		pointPos.x = curIndex * -8.0f;
		
		iTween.MoveTo(HeroPoint.gameObject, iTween.Hash("position", pointPos, "time", 0.5f));


		this.transform.FindChild("RightSlotBtn").gameObject.SetActive(true);
		this.transform.FindChild("LeftSlotBtn").gameObject.SetActive(true);

		if(curIndex == 3)
			this.transform.FindChild("RightSlotBtn").gameObject.SetActive(false);
		else if(curIndex == minIndex)
			this.transform.FindChild("LeftSlotBtn").gameObject.SetActive(false);
	}

	/// <summary>
	/// Sums the horizontal drag; a leftward drag moves to the next stage. Once the sum passes 150
	/// in either direction, one step is taken and the sum resets. For example, drags of -60, -60
	/// and -40 (total -160) advance once.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		this.tempMoveX += delta.x;

		bool isLeft = false;

		if(delta.x < 0.0f)
			isLeft = true;

		if(Mathf.Abs(this.tempMoveX) > MoveNext)
		{
			this.MoveChar(isLeft);
			this.tempMoveX = 0.0f;
        }
	}

	/// <summary>
	/// Discards any partial drag distance so the next drag starts from zero.
	/// </summary>
	public void OnDragEnd()
	{
		this.tempMoveX = 0.0f;
	}
}
