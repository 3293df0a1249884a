/*
 * Shows a skill description bubble placed at a target object, on its right or left side.
 * SetActive(true) creates the single instance if needed, copies the target, texts and side into it
 * and calls Setting; on a fresh instance Start runs Setting again with the same fields. Setting
 * picks that side's child, pushes a left bubble back on screen, fills the labels and chooses one
 * of three background sizes from the line count. Clicking the bubble or calling SetActive(false)
 * destroys it, and OnDisable clears the instance reference.
 */
using UnityEngine;

public class UIDescPopup : MonoBehaviour
{
	public enum PosDir
	{
		Right,
		Left,
	}
	private static UIDescPopup s_inst = null;

	private GameObject target;

	private PosDir posDir = PosDir.Right;

	string szSkillName = string.Empty;
	string szSkillDesc = string.Empty;
	string szSkillMp = string.Empty;

	private static UIDescPopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("UI/UIDescPopup", typeof(GameObject)),
														Vector3.zero, Quaternion.identity);
				obj.name = "UIDescPopup";
				CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                obj.gameObject.transform.localScale    = Vector3.one;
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

	void Delete()
	{
		Destroy(gameObject);
	}

	void Start()
	{
		Setting();
	}

	void Setting()
	{
		transform.position = target.transform.position;

		Transform	DescTF =  null;
		if(posDir == PosDir.Right)
		{
			DescTF = transform.FindChild("Right");
			transform.FindChild("Left").gameObject.SetActive(false);
		}
		else if(posDir == PosDir.Left)
		{
			DescTF = transform.FindChild("Left");
			transform.FindChild("Right").gameObject.SetActive(false);


			// Estimates the left edge as local x minus the 356 bubble width plus half the screen
			// width; below zero, the bubble is shifted right by the overflow plus 10. For example,
			// width 800 and x -500 give -456, which moves x to -34.
			int devWideSize = Screen.width / 2;
			float finalDescX = 	( transform.localPosition.x - 356f + devWideSize);

			if(finalDescX < 0.0f)
			{
				Vector3 transformLocalPos =	transform.localPosition;
				transformLocalPos.x += Mathf.Abs(finalDescX);
				transformLocalPos.x += 10.0f;
				transform.localPosition = transformLocalPos;
			}
		}

		DescTF.gameObject.SetActive(true);
		UILabel desc = DescTF.FindChild("Desc").GetComponent<UILabel>();
		DescTF.FindChild("Title").GetComponent<UILabel>().text	= szSkillName;
		DescTF.FindChild("Mp").GetComponent<UILabel>().text		= szSkillMp;
		desc.text													= szSkillDesc;

		// 텍스트가 7줄 이상 12줄 미만인가
		int descLineCount = (int)(desc.printedSize.y / desc.fontSize);
		if (descLineCount < 7)
		{
			DescTF.FindChild("bg").GetComponent<UISprite>().spriteName = "skill_info";
			DescTF.FindChild("bg").GetComponent<UISprite>().MakePixelPerfect();
			DescTF.FindChild("bg").GetComponent<UIButton>().normalSprite = "skill_info";
			DescTF.FindChild("bg").GetComponent<UIButton>().hoverSprite = "skill_info";
			DescTF.FindChild("bg").GetComponent<UIButton>().pressedSprite = "skill_info";
			// Each collider's center is minus half its height (67 of 134, 102 of 204, 132 of 264),
			// so the clickable area extends downward from the bubble's top.
			DescTF.FindChild("bg").GetComponent<BoxCollider>().center = new Vector3(0, -67f, 0);
			DescTF.FindChild("bg").GetComponent<BoxCollider>().size = new Vector3(356, 134, 1);

			desc.height = 90;

		}
		else if (descLineCount >= 7 && descLineCount < 12)
		{
			DescTF.FindChild("bg").GetComponent<UISprite>().spriteName = "skill_info2";
			DescTF.FindChild("bg").GetComponent<UISprite>().MakePixelPerfect();
			DescTF.FindChild("bg").GetComponent<UIButton>().normalSprite = "skill_info2";
			DescTF.FindChild("bg").GetComponent<UIButton>().hoverSprite = "skill_info2";
			DescTF.FindChild("bg").GetComponent<UIButton>().pressedSprite = "skill_info2";
			DescTF.FindChild("bg").GetComponent<BoxCollider>().center = new Vector3(0, -102, 0);
			DescTF.FindChild("bg").GetComponent<BoxCollider>().size = new Vector3(356, 204, 1);

			desc.height = 160;
		}
		else if (descLineCount >= 12)
		{
			DescTF.FindChild("bg").GetComponent<UISprite>().spriteName = "skill_info3";
			DescTF.FindChild("bg").GetComponent<UISprite>().MakePixelPerfect();
			DescTF.FindChild("bg").GetComponent<UIButton>().normalSprite = "skill_info3";
			DescTF.FindChild("bg").GetComponent<UIButton>().hoverSprite = "skill_info3";
			DescTF.FindChild("bg").GetComponent<UIButton>().pressedSprite = "skill_info3";
			DescTF.FindChild("bg").GetComponent<BoxCollider>().center = new Vector3(0, -132, 0);
			DescTF.FindChild("bg").GetComponent<BoxCollider>().size = new Vector3(356, 264, 1);

			desc.height = 220;
		}
	}

	public void OnBtnClick()
	{
		Delete();
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// When opening, target must be non-null because Setting reads its position; the default
	/// arguments only suit closing.
	/// </summary>
	public static void SetActive(bool bActive, GameObject target = null, string szSkillName = "", string szSkillDesc = "", string szSkillMp = "", PosDir posDir = PosDir.Right)
	{
		UIDescPopup inst = null;
		if (bActive == true)
		{
			inst = Inst;
			inst.gameObject.SetActive(true);

			inst.target	= target;

			inst.szSkillName = szSkillName;
			inst.szSkillDesc = szSkillDesc;
			inst.szSkillMp = szSkillMp;
			inst.posDir = posDir;
			inst.Setting();
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				if (inst.gameObject.activeSelf == true)
				{
					inst.gameObject.SetActive(false);
				}
				Destroy(inst.gameObject);
			}
		}
	}

	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}

		return s_inst.gameObject.activeSelf;
	}
}
