/*
 * A single tutorial marker that is loaded on demand from a Resources prefab, attached under the
 * UI, and kept over a target object every frame. Its button advances the tutorial and, when the
 * PVP or Exploration tutorial ends, starts an AI match or a dungeon. Cameras are looked up once in
 * Start, so they follow the layer of the target set before the marker's first frame.
 */
using UnityEngine;

public class UITutorialTarget : MonoBehaviour
{
	private static UITutorialTarget s_inst;
	private GameObject target;
	protected Camera worldCamera;
	protected Camera guiCamera;
	private bool UIMode;

	/// <summary>
	/// The getter never assigns s_inst itself; it depends on OnEnable of the new instance, so it
	/// returns null if that object does not enable, which callers check with !qTarget.
	/// </summary>
	private static UITutorialTarget Instance {
		get {
			if(s_inst == null) {
				var qObject = Instantiate(Resources.Load("UI/UITutorialTarget", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				qObject.name = "UITutorialTarget";
				CFunc.UIChildAttach(qObject);
				qObject.gameObject.transform.localPosition = new Vector3(0f, 0f, -100f);
				qObject.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}

	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDestroy()
	{
		// Clear the reference only when it is this object, so destroying an older marker does not
		// unregister a newer one.
		if(s_inst == this) {
			s_inst = null;
		}
	}

	/// <summary>
	/// Unlike Instance, this never creates a marker; with none present it reports false.
	/// </summary>
	public static bool GetActive() {
		if(s_inst == null) {
			return false;
		}

		return s_inst.gameObject.activeSelf;
	}

	void Start () 
	{
		if(target)
		{
			worldCamera = NGUITools.FindCameraForLayer(target.layer);
		}

		guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	public void Delete()
	{
		worldCamera = null;
		guiCamera = null;
		Destroy(gameObject);
	}

	public static void SetVisibleCheck(bool bCheck)
	{
		if(s_inst) {
			s_inst.gameObject.SetActive(bCheck);
		}
	}

	public static void SetVisible(GameObject p, bool ui)
	{
		UITutorialTarget qTarget = UITutorialTarget.Instance;

		if (!qTarget) return;

		qTarget.target = p;
		qTarget.UIMode = ui;
	}

	public static void SetNotVisible()
	{
		// Going through Instance means that with no marker present, one is created and then
		// destroyed at once.
		UITutorialTarget qTarget = UITutorialTarget.Instance;
		
		if (!qTarget) return;
		
		qTarget.Delete();
	}

	void Update() {
	}

	public void OnBtnClick() {
		SingletonMono<Managers>.I.Tutorial.CurrentTIndex++;

		Debug.Log("UITutorialTarget::OnBtnClick CurrentTIndex => " + SingletonMono<Managers>.I.Tutorial.CurrentTIndex);
		// A finished tutorial hides the black background; an unfinished one moves on to the next
		// detail step.
		if(SingletonMono<Managers>.I.Tutorial.TutorialEndCheck()) {
			CFunc.GetHUDC().SetBlackBg(false);
			if(SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.PVP) {
				SingletonMono<Managers>.I.Tutorial.EndTutorial((int)SingletonMono<Managers>.I.Tutorial.tIndex);
				SetNotVisible();
				// An empty team in the battle deck stops before the match request and offers to go
				// to deck setting instead.
				if (SingletonMono<Managers>.I.UserInfo.IsEmptyTeamInDeck(CFunc.GetOption().BattleDeck))
				{
					PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck, LangData.Get ("Text_1093"), LangData.Get ("Text_213"), (bool result)=>{
						if (result){
							//덱편성으로 이동
							CFunc.GetUICM ().SetUICommand (UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}

				SingletonMono<Managers>.I.Web.SendStartAIPvpMatch();
			} else if(SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.Exploration) {
				CFunc.GetUICM().SelectChapter = 0;
				CFunc.GetUICM().SelectDungeon = 1;

				SingletonMono<Managers>.I.Tutorial.EndTutorial((int)SingletonMono<Managers>.I.Tutorial.tIndex);
				SingletonMono<Managers>.I.UserInfo.isDungeonRePlay = false;
				SingletonMono<Managers>.I.Web.SendStartcontent(1, EUtil.DungeonType.Common, 0, 0, 0, 0, 0);
				SetNotVisible();
			}

		} else {
			SingletonMono<Managers>.I.Tutorial.DetailTutorial();
		}

	}
	
	void LateUpdate() 
	{
		if(target == null)
		{
			return;
		}
		
		// In UI mode the target already sits in GUI space, so its position is copied. Otherwise a
		// target at world viewport (0.5, 0.5) maps to the centre of the GUI camera's view, with z
		// flattened to 0.
		if(UIMode)
		{
			transform.position = target.transform.position;
		}
		else
		{
			if (worldCamera == null || guiCamera == null) return;
			Vector3 pos = target.transform.position;
			Vector3 posInWorld = worldCamera.WorldToViewportPoint(pos);
			posInWorld = guiCamera.ViewportToWorldPoint(posInWorld);
			//원하는 z값으로 설정..
			posInWorld.z = 0f;
			transform.position = posInWorld;
		}
	}
}
