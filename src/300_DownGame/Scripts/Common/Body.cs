/*
 * Represents one battle combatant, hero or enemy, and ties it to the managers, the HUD and its own
 * State, Calculator and Anim components. Setup attaches and initializes those components, applies
 * the position advantage, size, texture and default effects, and creates the target lists, so it
 * must run before any action method. Action methods such as SetAttack, SetSkill and SetDashAttack
 * refuse when MyTurn is set or Anim is not ready, and otherwise issue an order to Anim;
 * FixedUpdate then moves a dashing body toward targetPos. Incoming effects arrive through SetHit,
 * SetBuffHit and SetDie, and death ends in FinishDieMeshFade, which notifies the managers and
 * destroys the object. MakeActionCommand packs the same state, buff rolls and per-target damage
 * into PvP action records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EUtil;
using UnityEngine;
using StansAssets.Animation;

public class Body : MonoBehaviour 
{	
	/// <summary>
	/// Distance kept along z between a dashing body and its target. Heroes subtract it and others
	/// add it, so a target at z = 10 gives a targetPos.z of 7.5 for a hero and 12.5 for an enemy.
	/// </summary>
	private const float _Gap = 2.5f;
	private bool _hero;
	/// <summary>
	/// Bodies this one acts on. Created in Setup and DummySetup. IncreaseAttackEvent scales its
	/// event budget by the list's Count, the dash methods aim at element 0, and MakeActionCommand
	/// builds one ActionTarget per entry.
	/// </summary>
	private List<Body> _targetList;
	/// <summary>
	/// Receivers of add-buffs. SetAddBuffHit empties it whenever it runs with check set.
	/// </summary>
	private List<Body> _addBuffTargetList;
	private bool _isLeader;
	/// <summary>
	/// Read by SetCommonHitEffect to suppress the HUD hit effect. This class writes it only through
	/// the IsDie property.
	/// </summary>
	private bool _isDie;
	/// <summary>
	/// Set by FinishDieMeshFade once the fade-out has completed and the battle is still playing.
	/// </summary>
	private bool _isRealDie;
	private bool _IsBeforeDie;
	private Anim _animCtrl;
	private State _state;
	private Calculator _cal;
	private EUtil.MobSlot _eSlotNum;
	public int Spawn_Index;
	private int _MobAccountID;
	private bool _bBattleReady;
	private bool _bRunReady;
	/// <summary>
	/// Dash destination. SetDashAttack and SetDashSkill write it, and FixedUpdate steers the
	/// rigidbody toward it.
	/// </summary>
	private Vector3 targetPos;
	private bool _IsBoss;
	/// <summary>
	/// When true, every action method returns false without issuing an order. SetBuffHit sets it
	/// when the body becomes stunned.
	/// </summary>
	private bool _MyTurn;
	private bool _MyOneOrder;
	private bool _isManualSelectTarget;
	private bool _MyOrdering;
	private bool _isAversion;
	private bool _isUseHitTakeGold;
	/// <summary>
	/// One buff effect object per buff ImageIndex. HideBuffEffect and DeleteBuffEffect iterate it,
	/// and SetBuffHit fills it.
	/// </summary>
	private IDictionary<int, GameObject> buffEffects;
	private EUtil.DieState dState;
	/// <summary>
	/// Makes DieBack run its body only once.
	/// </summary>
	private bool OneDie;
	public Transform resourceBody;
	public Transform effect_dummy_non;
	public Transform effect_dummy_trail;
	public Transform effect_dummy_00;
	public Transform effect_dummy_01;
	public Transform effect_dummy_02;
	public Transform effect_dummy_top;
	public Transform effect_dummy_Defense;
	public Transform effect_dummy_Rwep00;
	public Transform effect_dummy_Lwep00;
	public Transform effect_dummy_mouth00;
	public Transform effect_dummy_Rhand00;
	public Transform effect_dummy_Lhand00;
	public Transform effect_dummy_Rfoot00;
	public Transform effect_dummy_Lfoot00;
	public Transform effect_dummy_boss;
	public Transform shadow;
	private GameObject _teleportEffect1;
	private GameObject _teleportEffect2;
	private GameObject _dashTrailEffect;
	private bool _IsDefense;
	private EUtil.SkillModeType _SkillMode;
	private GameObject _MySpTrigger;
	/// <summary>
	/// Squared distance to targetPos at the previous physics step. The dash methods reset it to
	/// +infinity, so the first step of a dash never counts as arrival.
	/// </summary>
	private float lastSqrMag;
	/// <summary>
	/// Hit events this body has dealt as an attacker. IncreaseAttackEvent adds to it and resets it
	/// to 0 once the whole attack has been delivered.
	/// </summary>
	private int nAttackedEventCount;
	private bool _isAlpha;
	private bool _isCommandAttackBuffApply;
	private bool _isCommandAddBuffApply;
	private bool isBuffLabelTextOn;
	/// <summary>
	/// Both stay -1 until Setup assigns the deck and team.
	/// </summary>
	private int _myTeam = -1;
	private int _myDeck = -1;
	private int _RepeatCount = 1;
	private float ReadySpeed = 3f;
	/// <summary>
	/// Magnitude of the dash velocity. FixedUpdate multiplies it by 4 in BossRaid, which gives 200.
	/// </summary>
	private float DashSpeed = 50f;
	/// <summary>
	/// GameObjects whose renderers are faded on death and toggled by SetVisible.
	/// SettingPlayShaderMesh fills the list, and Delete sets it to null.
	/// </summary>
	private List<GameObject> AlphaMeshList = new List<GameObject>();
	private Vector3 vDieEffectPos = Vector3.zero;

	// 접근자 또는 생성자 ---------------------------------------------------------------
	public bool Hero				{get {return _hero;} 			set {_hero = value;}}
	public List<Body> TargetList	{get {return _targetList; } 	set {_targetList = value; }}
	public List<Body> AddBuffTargetList { get { return _addBuffTargetList; } set { _addBuffTargetList = value; } }
	public bool IsLeader			{get {return _isLeader;} 		set {_isLeader = value;}}
	public bool IsDie				{get {return _isDie;} 		set {_isDie = value;}}
	public bool IsRealDie			{get {return _isRealDie;} 		set {_isRealDie = value;}}
	public bool IsBeforeDie			{get {return _IsBeforeDie;} 	set {_IsBeforeDie = value;}}
	
	// 계산이 필요없는 직통 하는 것
	public Anim AnimCtrl			{get {return _animCtrl;}		set {_animCtrl = value;}}
	public State Stat				{get {return _state;} 			set {_state = value;}}
	public Calculator Cal			{get {return _cal; } 			set {_cal = value; }}
	public EUtil.MobSlot eSlotNum	{get {return _eSlotNum; }		set{_eSlotNum = value;}}
	// ex) set 인경우에는 대입만 해주면 value 값이 바뀌고 get은 값을 받아오면 
	//	   외부에서도 접근이 가능하다
	public int MobAccountID			{get {return _MobAccountID; }	set{_MobAccountID = value;}}
	public Vector3 Rot { get { return vRot; } }
	/// <summary>
	/// Euler angles applied as the local rotation of buff effects on non-hero bodies.
	/// </summary>
	private Vector3 vRot =new Vector3(0,1,0);
	public Vector3 DashOriginPos { get { return _dashOriginPos; } set { _dashOriginPos = value; } }
	private Vector3 _dashOriginPos = Vector3.zero;

	public bool bBattleReady		{get {return _bBattleReady;}		set {_bBattleReady = value; } }
	public bool bRunReady			{get {return _bRunReady;}			set {_bRunReady = value; } }

	public bool IsBoss				{ get { return _IsBoss; } 			set { _IsBoss = value; } }
	public bool MyTurn				{ get { return _MyTurn; } 			set { _MyTurn = value; } }
	public bool MyOneOrder			{ get { return _MyOneOrder; } 		set { _MyOneOrder = value; } }
	public bool IsManualSelectTarget{ get { return _isManualSelectTarget; } set { _isManualSelectTarget = value; } }		//targetingType이 RandomTypeM인 것만 true로 설정
	/// <summary>
	/// True for 0.3 seconds after each SetOrdering call.
	/// </summary>
	public bool MyOrdering			{ get { return _MyOrdering; } 			}		
	/// <summary>
	/// Reads the order straight from the Anim controller, so it requires _animCtrl to be assigned.
	/// </summary>
	public EUtil.EOrderType MyOrder	{ get { return _animCtrl.eOrder; } }	// 현재 동작 명령

	public int MyTeam { get { return _myTeam; } }
	public int MyDeck { get { return _myDeck; } }

	public bool IsAversion { get { return _isAversion; } set { _isAversion = value; } }				//어버전 상태

	public bool IsUseHitTakeGold { get { return _isUseHitTakeGold; } set { _isUseHitTakeGold = value; } }							//프로잇팩트 사용후 히트되면 골드 획득


	public GameObject TeleportEffect1 { get { return _teleportEffect1; } set { _teleportEffect1 = value; } }
	public GameObject TeleportEffect2 { get { return _teleportEffect2; } set { _teleportEffect2 = value; } }
	public GameObject DashTrailEffect { get { return _dashTrailEffect; } set { _dashTrailEffect = value; } }
	public int RepeatCount {get {return _RepeatCount;} set{_RepeatCount = value;}}
	public bool IsDefense { get { return _IsDefense; } set { _IsDefense = value; } }				// 일반방어모션을 취함
	public EUtil.SkillModeType SkillMode { get { return _SkillMode; } set { _SkillMode = value; } }			// 해당 스킬
	public GameObject MySpTrigger { get { return _MySpTrigger; } set { _MySpTrigger = value; } }
	public int AttackedEventCount { get { return nAttackedEventCount; } set { nAttackedEventCount = value; } }
	public bool IsAlpha { get { return _isAlpha; } }
	public bool IsCommandAttackBuffApply { get { return _isCommandAttackBuffApply; } set { _isCommandAttackBuffApply = value; } }
	public bool IsCommandAddBuffApply { get { return _isCommandAddBuffApply; } set { _isCommandAddBuffApply = value; } }

	//===========================================================================================================
	// UI에서 사용할 때의 Mob 
	//===========================================================================================================
	public void UISetup(bool isUI, EUtil.MobSlot eNum, MobData.MobInfo mobInfo, int Level, bool isHeight = true)
	{
		// shadow is re-resolved by child name only when the field is already set. If it is unset,
		// it stays null and ChangeSize skips shadow scaling.
		if(shadow != null)
		{
			shadow = transform.FindChild("shadow");
		}

		// The display-only setup skips the buff effect map, deck and team, the position advantage,
		// rigidbody handling, default effects and the target lists.
		_eSlotNum = eNum;
		// Component 추가
		_state	= this.gameObject.AddComponent<State>();
		
		// State Init()
		_state.Init(this, mobInfo, Level);
		
		// Component 추가
		_cal	= this.gameObject.AddComponent<Calculator>();
		
		// _cal Init
		_cal.Init(this);
		
		// 에니메이션 CTRL Set
		_animCtrl = resourceBody.gameObject.GetComponent<Anim>();
		// Anim is looked up on resourceBody, not on this object. When it is absent, _animCtrl
		// stays null and Init is skipped.
		if(_animCtrl)
			_animCtrl.Init(this);
		
		// 그외 처리
		this.transform.localRotation = UnityEngine.Quaternion.Euler(0, 180, 0);
		// The body is turned 180 degrees on y and reset to unit scale before MobSettingChange
		// resizes resourceBody.
		this.transform.localScale = Vector3.one;
		
		// Common Setting
		MobSettingChange(isUI, isHeight);
	}
	//===========================================================================================================
	// Mob Setting( 몬스터 생성시 스텟 설정한다 덱정보 등 설정 )
	//===========================================================================================================
	public void Setup(int deck, int team, EUtil.MobSlot eNum, MobData.MobInfo mobInfo, int Level, int MobAccountID= -1, bool isHero=false, List<int> buffs = null)
	{
		if(shadow != null)
		{
			shadow = transform.FindChild("shadow");
		}

		// A sorted map, so iteration over buff effects follows ImageIndex order.
		this.buffEffects = new SortedDictionary<int, GameObject> ();
		_myDeck = deck;
		_myTeam = team;

		_MobAccountID = MobAccountID;							// servermobAccountID
		_eSlotNum = eNum;		// m_vSlotPos posIndex

		// The slot enum is cast and shifted down by one, so an enum value of 1 gives index 0.
		// Heroes wrap modulo 4, so an enum value of 6 gives 5 % 4 = 1.
		int positionIndex = (int)this._eSlotNum - 1;
		if (isHero) {
			positionIndex = positionIndex % 4;
		}

		//어드밴티지 계산 
		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp ||
			Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament ||
			isHero) {
			AdvantageSetMobInfoAtPosition (positionIndex, ref mobInfo);
		}

		// Component 추가
		_state	= this.gameObject.AddComponent<State>(); //State 스크립트를 붙인다
		
		// State Init()
		_state.Init(this, mobInfo, Level, buffs);
		
		// Component 추가
		_cal	= this.gameObject.AddComponent<Calculator>();
		
		// _cal Init
		_cal.Init(this);
		
		// 에니메이션 CTRL Set
		_animCtrl = resourceBody.gameObject.GetComponent<Anim>();
		if(_animCtrl) _animCtrl.Init(this); //에니메이션 관련

		// 다수의 몹을 위해. 바디 리지드바디 Freeze하는 것은 모험인것 같다.
		if (!isHero) {
			if (this.rigidbody) {
				this.rigidbody.freezeRotation = false;
			}
			SetStand();
		} else {
			this.gameObject.AddComponent<Rigidbody>();

			if (this.rigidbody) {
				this.rigidbody.freezeRotation = true;
			}
		}
		_hero = isHero;
		
		// Common Setting
		MobSettingChange();

		// Only Setup creates the teleport and dash trail objects. After UISetup or DummySetup,
		// _dashTrailEffect stays null and SetDashEffect returns at once.
		SetDefaultEffect ();

		// The target lists are created last. The dash, buff and command methods index them without
		// null checks.
		_targetList = new List<Body>();
		_addBuffTargetList = new List<Body> ();
	}
	
	// 더미일 경우 this.gameObject 에다가 붙일수 없으므로 따로 
	public void DummySetup(EUtil.MobSlot eNum, MobData.MobInfo mobInfo, int Level, bool isHero =false, List<int> buffs = null)
	{
		this.buffEffects = new SortedDictionary<int, GameObject> ();
		this._eSlotNum = eNum;
		// Unlike Setup, the advantage is always applied here, using the slot index without the
		// modulo-4 wrap.
		AdvantageSetMobInfoAtPosition ((int)_eSlotNum - 1, ref mobInfo);
		_state = gameObject.AddComponent<State> ();
		_state.Init (this, mobInfo, Level, buffs);
		
		_cal = gameObject.AddComponent<Calculator> ();
		_cal.Init (this);

		// There is no Anim.Init and no MobSettingChange here, so the mesh list, size, texture and
		// stand motion are left untouched.
		this._animCtrl = _animCtrl = resourceBody.gameObject.GetComponent<Anim> ();
		this._hero = isHero;
		this._targetList = new List<Body> ();
		this._addBuffTargetList = new List<Body> ();
	}

	//===========================================================================================================
	//데이터 clear
	//===========================================================================================================
	public void Delete()
	{
		// Nulling the lists makes later SetVisible and DieStateMeshFade calls skip their mesh
		// work. FinishDieMeshFade calls this right before Destroy.
		if(AlphaMeshList != null)
		{
			AlphaMeshList.Clear();
			AlphaMeshList = null;
		}

		if(_addBuffTargetList != null)
		{
			_addBuffTargetList.Clear();
			_addBuffTargetList = null;
		}

		if(_targetList != null)
		{
			_targetList.Clear();
			_targetList = null;
		}

		_cal.Delete();
	}

	//===========================================================================================================
	//Fade in/Fade out 시키기 위해 Mesh 저장
	//===========================================================================================================
	public void SettingPlayShaderMesh()
	{
		// Skinned meshes are gathered from the whole hierarchy, plain meshes only from under
		// resourceBody. Entries are appended without a duplicate check, so each call adds the
		// renderers again.
		SkinnedMeshRenderer[] meshes = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var mesh in meshes) 
		{
			AlphaMeshList.Add(mesh.gameObject);
		}

		MeshRenderer[] meshSet = this.resourceBody.GetComponentsInChildren<MeshRenderer> ();
		foreach (var item in meshSet)
		{
			AlphaMeshList.Add (item.gameObject);
		}
	}

	//===========================================================================================================
	//궁극기 게이지 체크
	//===========================================================================================================
	public EUtil.SkillFireLevel GetSkillFire()
	{
		// With two skills, the second skill's cost is checked first, so TwoFull wins when both are
		// affordable. For example, SkillPoint 60 with costs 40 and 80 gives 60/80 = 0.75, which is
		// not enough, then 60/40 = 1.5, which returns OneFull. A skill count other than 1 or 2
		// falls through to None.
		if (_state.MyData.SkillTotalCnt == 2) {
			
			float imsi1 = _state.SkillPoint / _state.SkillData1.MPConsume;
			if (imsi1 >= 1.0f)
				return EUtil.SkillFireLevel.TwoFull;
			
			float imsi0 = _state.SkillPoint / _state.SkillData0.MPConsume;
			if (imsi0 >= 1.0f)
				return EUtil.SkillFireLevel.OneFull;
			
		}
		else if (_state.MyData.SkillTotalCnt == 1)
		{
			float imsi = _state.SkillPoint / _state.SkillData0.MPConsume;
			if(imsi >= 1.0f)
				return EUtil.SkillFireLevel.OneFull;
		}
		
		return EUtil.SkillFireLevel.None;
	}

	//===========================================================================================================
	//몹 사이즈 조정
	//===========================================================================================================
	public void ChangeSize(float size, bool isUI = false, bool isHeight = true)
	{
		// Outside the UI, resourceBody is lifted by Height × size when isHeight is set. In the UI
		// it sits at y 0.5 when size is positive; otherwise its position is unchanged.
		if (!isUI)
		{
			if(isHeight)
				resourceBody.transform.localPosition = new Vector3(0, _state.MyData.Height * size, 0);
		}
		else
		{
			if (size > 0)
				resourceBody.transform.localPosition = new Vector3(0, 0.5f, 0);
		}
		// Bosses double the scale: a size of 1.5 scales resourceBody and the shadow to 3 on every
		// axis.
		if (_IsBoss) {
			resourceBody.transform.localScale = new Vector3 ((size * 2), (size * 2), (size * 2));
			if (shadow != null) {
				shadow.localScale = new Vector3 ((size * 2), (size * 2), (size * 2));
			}
		} else {
			resourceBody.transform.localScale = new Vector3 (size, size, size); //다리모션에 변화를 줌
			if (shadow != null) {
				shadow.localScale = new Vector3 (size, size,size);
			}
		}
	}
	//===========================================================================================================
	//몹 속성 조정
	//===========================================================================================================
	private void MobSettingChange(bool isUI = false, bool isHeight = true)
	{
		// The renderers are collected before any texture swap, so the fade list exists even when
		// the method returns early for lack of a texture.
		SettingPlayShaderMesh();
		// 1) 사이즈
		ChangeSize(_state.MyData.Size, isUI, isHeight);

		//  3) 이미지 특수 2) 데이터에서 특수이미지가 있으면 특수 이미지로 변경
		string imgName = string.Empty;
		
		// A Texture value other than -1 selects a variant texture named imageName, then an
		// underscore, then that number.
		if(_state.MyData.Texture != -1)
			imgName = _state.MyData.imageName+"_"+ _state.MyData.Texture;
		
		Texture imgTexture = null;
		
		// 몹의 이미지를 로딩하는 부분 ( 기획데이터 및 상성에 따라, 부분적으로 교체되는 몹 이미지를 반영한다 )
		imgTexture = imgTexture = Resources.Load("Mob/"+imgName,typeof(Texture)) as Texture;

		// When no texture loads, the meshes keep their prefab textures.
		if (imgTexture == null) {
			return;
		}
		// Each renderer's material is replaced with the loaded texture. Reading .material gives
		// each renderer its own material instance, so other bodies sharing the prefab are
		// unaffected.
		SkinnedMeshRenderer[] meshes = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		if(meshes.Length > 0)
		{
			foreach (var mesh in meshes) 
			{
				if (imgTexture)
					mesh.material.mainTexture = imgTexture;
			}
		} 
		
		//prefab에 있는 mesh
		MeshRenderer[] meshSet = this.resourceBody.GetComponentsInChildren<MeshRenderer> ();
		if (meshSet.Length > 0)
		{
			foreach(var item in meshSet)
			{
				if (imgTexture)
					item.material.mainTexture = imgTexture;
			}
		}
	}

	//===========================================================================================================
	// 에니메이션 Command
	//===========================================================================================================
	void Update()
	{
	}

	void FixedUpdate()
	{
		// Only bodies with a rigidbody are moved, such as heroes from Setup or a prefab that
		// already carries one.
		if (this.rigidbody == null) return;
		
		if (CFunc.eGameMode == EUtil.GameMode.Battle && _animCtrl)
		{
			// Dash movement runs only while Anim's order is one of the two dash-move orders.
			if(_animCtrl.eOrder == EUtil.EOrderType.DashAttackMove || _animCtrl.eOrder == EUtil.EOrderType.DashSkillMove)
			{
				float dashSpeed = this.DashSpeed;
				if (Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid)
					dashSpeed *= 4.0f;

				// Velocity is recomputed every physics step as a unit vector toward targetPos
				// times the dash speed, so the path bends if targetPos changes.
				Vector3 dir = (targetPos - transform.position).normalized * dashSpeed;
				this.rigidbody.velocity = dir;
				
				float currentSqrMag = ((targetPos - transform.position).sqrMagnitude);
				// Arrival is detected when the squared distance stops shrinking. For example,
				// distances of 9, 4, 1, 0.25 and then 0.36 trigger at the last step, when the body
				// has passed the target. The body then switches to the matching strike order and
				// is stopped.
				if(currentSqrMag >= lastSqrMag)
				{
					switch(_animCtrl.eOrder)
					{
					case EUtil.EOrderType.DashAttackMove:
						if(_animCtrl) _animCtrl.PlayOrder(EUtil.EOrderType.DashAttack);
						break;
					case EUtil.EOrderType.DashSkillMove:
						if(_animCtrl) _animCtrl.PlayOrder(EUtil.EOrderType.DashSkill);
						break;
					}
					
					this.rigidbody.velocity = Vector3.zero;
				}
				// The distance is stored every step, so the next step compares against the most
				// recent one.
				lastSqrMag = currentSqrMag;
			}
		}
	}

	//===========================================================================================================
	// Mesh 투명 및 제거
	//===========================================================================================================

	// MeshRenderer 
	protected void DieStateMeshFade()
	{
		// Each mesh fades to alpha 0 over 0.5 s, or 0.7 s for heroes. Only the last tween carries
		// the completion callback, so FinishDieMeshFade fires once. An empty list starts no tween,
		// and the callback never fires from here.
		if(AlphaMeshList != null)
		{
			for(int i = 0; i < AlphaMeshList.Count; i++)
			{
				Hashtable hashtable = new Hashtable();
				hashtable.Add("alpha", 0.0f);

				if(!_hero)
					hashtable.Add("time", 0.5f);
				else
					hashtable.Add("time", 0.7f);

				if(i == AlphaMeshList.Count - 1)
				{
					hashtable.Add("oncomplete", "FinishDieMeshFade");
					hashtable.Add("oncompletetarget", gameObject);
				}

				iTween.FadeTo(AlphaMeshList[i], hashtable);	
			}
		}
	}

	protected void FinishDieMeshFade()
	{
		// Outside an active battle, the body is neither marked dead nor removed.
		if(!Managers.I.Battle.IsPlayingBattle) return;
		
		_isRealDie = true;

		if(!_hero)
		{
			// In BossRaid, an enemy's death ends the raid and returns before Delete and Destroy,
			// so the boss object stays in the scene.
			if(Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid) 
			{
				Managers.I.BossRaid.EndPlayBossRaid();
				return;
			}
			else
			{
				if(UIBattleInfo.GetActive())
				{
					UIBattleInfo.GetInst().OnDieMonster(this);
				}

				// Regular enemies are reported to the battle UI when it is shown, then removed
				// from the manager's current enemy set.
				Managers.I.Mob.OneDeleteNowBattleEnemy(this); //적 전체에서 해당 몹를 삭제		
			}	
		}
		else
		{
			if(UIBattleInfo.GetActive())
			{
				UIBattleInfo.GetInst().OnDieMonster(this);
			}
			// The hero removal call takes no body argument, unlike the enemy path.
			Managers.I.Mob.OneDeleteNowBattleHero(); //hero(카드) 전체에서 해당 hero(카드)의 몹을 삭제
		}

		this.Delete();//데이터 clear
		Destroy(this.gameObject); //몹을 삭제시킴
	}

	//===========================================================================================================
	// Stand
	//===========================================================================================================
	
	public bool SetStand()
	{
		if(_animCtrl)
		{
			// Stand Motion
			_animCtrl.PlayOrder(EUtil.EOrderType.Stand);
		}
		
		// Always returns true, whether or not an Anim controller exists.
		return true;
	}
	
	/// <summary>
	/// Returns true once the attacker has delivered every hit event of its current action to every
	/// target. SetHit calls it once per target hit, so the count accumulates across targets.
	/// </summary>
	private bool IncreaseAttackEvent(Body attacker) {
		attacker.AttackedEventCount++;
		
		int maxEventCount = 0;
		if (attacker.SkillMode == EUtil.SkillModeType.Attack) {
			// The budget is the number of hit events per animation × the data's repeat count. For
			// a skill, the mode actually played is resolved first through
			// CFunc.GetPlaySkillAniType.
			maxEventCount = attacker.AnimCtrl.AttackEventCnt * attacker.Stat.MyData.AttackCnt;
		} else {
			EUtil.SkillModeType replassedMode = CFunc.GetPlaySkillAniType (attacker);
			if (replassedMode == EUtil.SkillModeType.Skill00) {
				maxEventCount = attacker.AnimCtrl.Skill0EventCnt * attacker.Stat.MyData.Skill0Cnt;
			} else if (replassedMode == EUtil.SkillModeType.Skill01) {
				maxEventCount = attacker.AnimCtrl.Skill1EventCnt * attacker.Stat.MyData.Skill1Cnt;
			}
		}

		if (maxEventCount > 0) {
			// Example: 2 events × 3 attacks × 2 targets = 12, so the 12th call resets the counter
			// and returns true.
			if (maxEventCount * attacker.TargetList.Count <= attacker.AttackedEventCount) {
				attacker.AttackedEventCount = 0;
				return true;
			}
		} else {
			// A zero budget, such as a mode with no matching skill, resets the counter and never
			// reports the last hit.
			attacker.AttackedEventCount = 0;
			return false;
		}
		return false;
	}

	//===========================================================================================================
	// Hit
	//===========================================================================================================
	public bool SetHit(Body attacker, out bool isLast )
	{
		// The last-hit flag is computed before damage, so the skill point gain below already knows
		// whether this hit closes the attack.
		isLast = IncreaseAttackEvent (attacker);

		// Damage 처리
		bool bMiss = _cal.SetDamage(attacker, attacker.SkillMode);

		// Hit effect 
		if (attacker.SkillMode == SkillModeType.Attack) {
			// Only normal attacks grant the attacker skill points here, through the attacker's own
			// Calculator.
			attacker.Cal.RandomSkillPoint (true, isLast);
		}

		if (!bMiss) {
			// Damage SFX Play
			Managers.I.Sound.EffectSoundPlay(CM_SOUND.SFX_M_hit);
			
			if(_animCtrl)
			{
				// Hit Motion
				if(IsDefense)
				{
					SetCommonDefenseHitEffect();
				}
				else
				{
					SetCommonHitEffect(attacker);

					// A boss in BossRaid shows the hit effect but keeps its current animation.
					if(Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid && IsBoss) return true;

					// The Hit order is skipped while the body is in an Attack, Action or Skill
					// state, so a counter-hit does not interrupt its own move.
					if(_animCtrl.eMobState != EUtil.EMobState.Attack && _animCtrl.eMobState != EUtil.EMobState.Action && _animCtrl.eMobState != EUtil.EMobState.Skill)
					{
						//피격당하는 시점은 밀려나는 느낌을 줘야되서 여기서 설정
						_animCtrl.PlayOrder(EUtil.EOrderType.Hit);
					}
				}
			}
		}
		else
		{
			// Miss Motion
			_animCtrl.PlayOrder(EUtil.EOrderType.Miss);	
		}
		
		// return
		return bMiss;
	}

	public bool SetBuffHit(Body attacker, bool isAddBuff = false, bool isDummyTest = false)
	{
		// Tool mode applies no buffs and reports false.
		if (CFunc.isToolMode) {
			return false;
		}

		SkillData.SkillInfo skillInfo;
		bool havaSkillinfo = true;
		// The SkillInfo follows the attacker's SkillMode. Any mode other than Attack, Skill00 or
		// Skill01 returns false without applying anything.
		if (attacker.SkillMode == EUtil.SkillModeType.Attack) {
			skillInfo = attacker.Stat.AttackData;
		} else if (attacker.SkillMode == SkillModeType.Skill00) {
			skillInfo = attacker.Stat.SkillData0;
		} else if (attacker.SkillMode == SkillModeType.Skill01) {
			skillInfo = attacker.Stat.SkillData1;
		} else {
			havaSkillinfo = false;
			skillInfo = new SkillData.SkillInfo ();
		}

		if (havaSkillinfo == false) {
			return false;
		}

		// Each SkillInfo carries two attack-buff slots and two add-buff slots. isAddBuff picks the
		// pair, and an index of -1 in either slot is skipped by the overload.
		if (isAddBuff == false) {
			SetBuffHit(skillInfo.AttackBuffIndex1, attacker, isDummyTest);
			SetBuffHit(skillInfo.AttackBuffIndex2, attacker, isDummyTest);
		} else {
			SetBuffHit(skillInfo.AddBuffIndex1, attacker, isDummyTest);
			SetBuffHit(skillInfo.AddBuffIndex2, attacker, isDummyTest);
		}
		return true;
	}



	public void SetBuffHit(int buffIndex, Body attacker, bool isDummyTest = false)
	{
		// -1 marks an empty buff slot. A missing BuffData entry or an immunity also leaves the
		// body unchanged.
		if(buffIndex == -1) return;

		BuffData.BuffInfo? imsiInfo = BuffData.I.GetBuffInfo(buffIndex);
		if (imsiInfo.HasValue == false)
		{
			return;
		}
		
		if(Managers.I.Mob.IsImmunityBuffCheck(this, imsiInfo.Value)) return;

		
		// Buff Data 넣는 부분
		State.BuffState parTmp = new State.BuffState();
		parTmp.Attacker = attacker;
		
		//스티치는 다른 버프를 달여있다면 스티치 버프는 사라짐
		if(imsiInfo.Value.BuffEffect == EUtil.BuffEffect.Sticky && Managers.I.Mob.IsHaveBuff(this, EUtil.BuffEffect.Sticky))
		{
			int tmpIndex = (int)imsiInfo.Value.BuffAttType[0].AddValue;
			imsiInfo = BuffData.I.GetBuffInfo(tmpIndex);
			Managers.I.Mob.RemoveBuff(this, EUtil.BuffEffect.Sticky, isDummyTest); //스티치 버프를 삭제함
		}

		// The new buff is compared with an existing buff of the same effect by the magnitude of
		// its attack and defense values, so negative debuff values compare the same way.
		if(Managers.I.Mob.IsHaveBuff(this, imsiInfo.Value.BuffEffect)) //대상에 버프가 있다면 
		{
			float att = Mathf.Abs(imsiInfo.Value.BuffAttType[0].AddValue);
			float def = Mathf.Abs(imsiInfo.Value.BuffAttType[1].AddValue);

			float imsiAtt = Mathf.Abs(Managers.I.Mob.GetAddValueBuff(this, imsiInfo.Value.BuffEffect, 0));
			float imsiDef = Mathf.Abs(Managers.I.Mob.GetAddValueBuff(this, imsiInfo.Value.BuffEffect, 1));

			// 1공격 2방어
			if(att > imsiAtt || def > imsiDef) //두개 버프 중 하나라도 걸려있는 버프보다 강하면 버프 갱신
			{
				Managers.I.Mob.RemoveBuff(this, imsiInfo.Value.BuffEffect, isDummyTest);
			}
			else if(att == imsiAtt && def == imsiDef) //두개의 버프수치가 같다면 그냥 삭제
			{
				Managers.I.Mob.RemoveBuff(this, imsiInfo.Value.BuffEffect, isDummyTest);
			}
			else //버프가 이미 걸려있고 강한버프가 아니면 리턴
			{
				return;
			}
		}

		parTmp.buffData = imsiInfo.Value;
		// Dummy tests skip the messages, effect objects, stun handling and HUD refresh, and only
		// record and apply the buff.
		if(!isDummyTest)
		{
			// Immediate buffs show no battle message or floating text.
			if(parTmp.buffData.TurnCheck != EUtil.BuffTurnCheck.Immediately)
			{
				string attackerName = LangData.Get(attacker.Stat.MyData.Name);
				string targetName = LangData.Get(Stat.MyData.Name);
				string skillName = LangData.GetBuff(parTmp.buffData.Name);
				Managers.I.Msg.MstBuffText(attackerName, targetName, skillName, parTmp.buffData.BuffEffectKind);
				this.AddBuffText(skillName, parTmp.buffData.BuffEffectKind);
			}

			// Only one visual exists per ImageIndex. If any current buff with the same ImageIndex
			// already owns an effect object, the new buff gets none.
			bool isHaveSameEffect = false;
			for(int i = 0; i < _state.BuffStates.Count; i++)
			{
				State.BuffState bState = _state.BuffStates[i];
				if(bState != null)
				{
					if(bState.buffData.ImageIndex == parTmp.buffData.ImageIndex)
					{
						if(bState.effect)
							isHaveSameEffect = true;
					}
				}
			}

			// An ImageIndex of -1 means the buff has no visual.
			if(!isHaveSameEffect && parTmp.buffData.ImageIndex != -1)
			{
				EffectData.EffectInfo? EffectInfo = EffectData.I.GetEffect(parTmp.buffData.ImageIndex);	
				string nameShow = CFunc.SetString(new string[]{"Effect/", EffectInfo.Value.EffectName});
				var obj = Instantiate(Resources.Load(nameShow)) as GameObject;
				if(!obj) return;
			
				// An existing map entry for this ImageIndex is overwritten, not destroyed.
				if(!buffEffects.ContainsKey(parTmp.buffData.ImageIndex))
				{
					buffEffects.Add(parTmp.buffData.ImageIndex, obj);
				}
				else
				{
					buffEffects[parTmp.buffData.ImageIndex] = obj;
				}
				
				// The effect object is named after its ImageIndex.
				obj.name = parTmp.buffData.ImageIndex.ToString();
				obj.transform.parent = CFunc.GetBodyDummy(this, EffectInfo.Value.keyPoint);
				obj.transform.localPosition = Vector3.zero;
				
				Vector3 localPos = Vector3.zero;
				localPos.x = obj.transform.localPosition.x;
				// The effect is parented to the dummy selected by keyPoint, then lowered by this
				// mob's Height and raised by 0.2. A Height of 1.0 gives a local y of -0.8.
				localPos.y = obj.transform.localPosition.y  - Stat.MyData.Height;
				localPos.z = obj.transform.localPosition.z;
				
				// 그밖에 데이터화 시키지 않으면, boss의 위치가 같이 이동하지 않는 위치처럼, 같이 적용되지 않는 문제점이 있음 
				localPos.y = localPos.y + 0.2f;
				obj.transform.localPosition = localPos;
				if(!this.Hero) {
					obj.transform.localRotation = UnityEngine.Quaternion.Euler(vRot);
				}
				
				obj.transform.forward = this.transform.forward;
				// The effect is scaled to this mob's data size through CFunc.ReLocalScale.
				CFunc.ReLocalScale(obj, Stat.MyData.Size);
				parTmp.effect = obj;
			}
			else
				parTmp.effect = null;
		}
			
		// Immediate buffs take effect now through ActionBuffApply. They stay in BuffStates only
		// while TurnC is below TurnCnt. Every other buff is queued in BuffStates for turn-based
		// handling.
		if(parTmp.buffData.TurnCheck == EUtil.BuffTurnCheck.Immediately)
		{
			SingletonMono<Managers>.I.Mob.ActionBuffApply(this, parTmp, isDummyTest);
			if(parTmp.TurnC < parTmp.buffData.TurnCnt)
			{
				Stat.BuffStates.Add(parTmp);
			}
		}
		else
		{
			Stat.BuffStates.Add(parTmp);
		}
		
		// Turn Check
		if(!isDummyTest)
		{
			// The stun check runs after the buff is stored. A stunned body is flagged as having
			// acted, so every action method refuses it, and a hero's select button is disabled.
			if(Managers.I.Mob.IsSturn(this))
			{
				// 기절 당하는 몬스터는 턴을 바로 종료 시킨다
				MyOneOrder = true; //턴이 끝나고 게이지가 0이됨.
				MyTurn = true; //내 턴이 아니다
				if(Hero)
					CFunc.GetHUDC().SelectBtnEnable(eSlotNum, false);
			}

			// The card buff display refreshes after each non-dummy application. Paths that
			// returned earlier skip this refresh.
			CFunc.GetHUDC().CardBuffUpdate();
		}
	}
	
	//===========================================================================================================
	// Die
	//===========================================================================================================
	public bool SetDie(Body attacker, bool isBuff = false, EUtil.DieState _dStat = EUtil.DieState.CommonDie)
	{
		dState = _dStat;

		if(_animCtrl)
		{
			// Buff deaths and deaths without an attacker show no hit effect.
			if(!isBuff && attacker != null)
				SetCommonHitEffect(attacker);
			
				//전투종료 중 모션 설정
			if(_animCtrl.eMobState != EUtil.EMobState.Attack && _animCtrl.eMobState != EUtil.EMobState.Action && _animCtrl.eMobState != EUtil.EMobState.Skill)
			{
				//Die Motion
				_animCtrl.PlayOrder(EUtil.EOrderType.Die);
			}
			else
			{
				StartCoroutine(WaitDieCheckState());
			}
		}
		
		if(_hero)
		{
			// The hero slot is mapped to a HUD button index: ONE → 1, TWO → 2, THREE → 0, FOUR →
			// 3. Other slots leave the HUD as it is.
			switch(_eSlotNum)
			{
				case EUtil.MobSlot.ONE 		: CFunc.GetHUDC().SettingDieBtnNotEnable(1); break;
				case EUtil.MobSlot.TWO		: CFunc.GetHUDC().SettingDieBtnNotEnable(2); break;
				case EUtil.MobSlot.THREE 	: CFunc.GetHUDC().SettingDieBtnNotEnable(0); break;
				case EUtil.MobSlot.FOUR	 	: CFunc.GetHUDC().SettingDieBtnNotEnable(3); break;
			}
		}

		// The death count and the skill point reset happen even without an Anim controller. The
		// method always returns true.
		Managers.I.Battle.IncDieMobCount(Hero);
		_cal.ResetSkillPoint();
		
		return true;
	}

	IEnumerator WaitDieCheckState()
	{
		// Each check waits one physics step, then starts a fresh coroutine instead of looping,
		// until the state is no longer Attack, Action or Skill.
		yield return new WaitForFixedUpdate();
		//전투종료 중 모션 설정
		if(_animCtrl.eMobState != EUtil.EMobState.Attack && _animCtrl.eMobState != EUtil.EMobState.Action && _animCtrl.eMobState != EUtil.EMobState.Skill)
		{
			//Die Motion
			_animCtrl.PlayOrder(EUtil.EOrderType.Die);
			yield break;
		}
		StartCoroutine(WaitDieCheckState());
	}
	
	/// <summary>
	/// Plays the hit effect and motion without any damage, event counting or skill points. Always
	/// returns true.
	/// </summary>
	public bool SetHitDown(Body attacker)
	{
		if(_animCtrl)
		{
			SetCommonHitEffect(attacker);
			//전투종료 중 모션 설정
			if(_animCtrl.eMobState != EUtil.EMobState.Attack && _animCtrl.eMobState != EUtil.EMobState.Action && _animCtrl.eMobState != EUtil.EMobState.Skill)
			{
				//Hit Motion
				_animCtrl.PlayOrder(EUtil.EOrderType.Hit);
			}
		}
		
		return true;
	}
	
	//===========================================================================================================
	// Defense
	//===========================================================================================================
	
	public bool SetDefense()
	{
		// Every action method follows this pattern: refuse while MyTurn is set, refuse unless Anim
		// reports ready, then issue one order and return true.
		if(MyTurn)
		{
			return false;
		}

		if(!_animCtrl.ReadyCheck()) return false;

		if(_animCtrl)
		{
			_animCtrl.PlayOrder(EUtil.EOrderType.Defense);
		}
		
		return true;
	}
	
	//===========================================================================================================
	// Attack
	//===========================================================================================================

	public bool SetAttack()
	{
		if(MyTurn)
		{
			return false;
		}

		if(!_animCtrl.ReadyCheck()) return false;

		if(_animCtrl)
		{
			// Only issues the Attack order. Damage arrives later through SetHit on each target.
			_animCtrl.PlayOrder(EUtil.EOrderType.Attack);
		}
		
		return true;
	}

	public bool SetRangeAttack()
	{
		if(MyTurn)
		{
			return false;
		}

		if(!_animCtrl.ReadyCheck()) return false;

		if(_animCtrl)
		{
			// Same guards as SetAttack, with the RangeAttack order.
			_animCtrl.PlayOrder(EUtil.EOrderType.RangeAttack);
		}
		
		return true;
	}

	public bool SetBuffAttack()
	{
		if(MyTurn)
		{
			return false;
		}

		if(!_animCtrl.ReadyCheck()) return false;

		if(_animCtrl)
		{
			// Same guards as SetAttack, with the BuffAttack order.
			_animCtrl.PlayOrder(EUtil.EOrderType.BuffAttack);
		}
		
		return true;
	}


	public bool SetDashAttack()
	{
		if(MyTurn)
		{
			return false;
		}
		if(!_animCtrl.ReadyCheck()) return false;
		
		if(_animCtrl)
		{
			_animCtrl.PlayOrder(EUtil.EOrderType.DashAttackMove);
		}

		// The trail is enabled before the body starts moving, so it draws the whole dash.
		SetDashEffect(true);
		
		// The starting position is stored in DashOriginPos.
		DashOriginPos = this.transform.position;
		// The dash aims at the first target, or at the raid's boss position when that target is
		// the BossRaid boss. An empty list leaves the previous targetPos.
		if (_targetList.Count > 0 )
		{
			if(Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid && _targetList[0].IsBoss)
				targetPos = Managers.I.BossRaid.BossTargetPos;
			else
				targetPos = this._targetList[0].transform.position;
		}

		if(_hero)
			targetPos.z -= _Gap;
		else
			targetPos.z += _Gap;

		// Setting the distance to +infinity means the first FixedUpdate step cannot trigger
		// arrival.
		lastSqrMag = float.PositiveInfinity;

		return true;
	}
	
	//===========================================================================================================
	// Skill
	//===========================================================================================================

	public bool SetSkill()
	{
		if(MyTurn) return false;
		if(!_animCtrl.ReadyCheck()) return false;
		
		// Skill points are reset for the current SkillMode only after both guards pass, so a
		// refused skill costs nothing.
		_cal.RestSetSkillPoint (SkillMode);

		if(_animCtrl)
		{
			_animCtrl.PlayOrder(EUtil.EOrderType.StartSkill);
		}
		
		return true;
	}

	public bool SetRangeSkill()
	{
		if(MyTurn) return false;
		if(!_animCtrl.ReadyCheck()) return false;
		
		// Same as SetSkill, with the StartRangeSkill order.
		_cal.RestSetSkillPoint (SkillMode);

		if(_animCtrl)
		{
			_animCtrl.PlayOrder(EUtil.EOrderType.StartRangeSkill);
		}
		
		return true;
	}

	public bool SetBuffSkill()
	{
		if(MyTurn) return false;
		if(!_animCtrl.ReadyCheck()) return false;
		
		// Same as SetSkill, with the StartBuffSkill order.
		_cal.RestSetSkillPoint (SkillMode);

		if(_animCtrl)
		{
			_animCtrl.PlayOrder(EUtil.EOrderType.StartBuffSkill);
		}
		
		return true;
	}

	public bool SetDashSkill()
	{
		if(MyTurn)
		{
			return false;
		}
		if(!_animCtrl.ReadyCheck()) return false;

		if(_animCtrl)
		{
			// Unlike SetDashAttack, this path neither enables the dash trail nor resets skill
			// points, and it issues DashAction rather than a dash-move order.
			_animCtrl.PlayOrder(EUtil.EOrderType.DashAction);
		}

		DashOriginPos = this.transform.position;
		if (_targetList.Count > 0 )
		{
			if(Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid && _targetList[0].IsBoss)
				targetPos = Managers.I.BossRaid.BossTargetPos;
			else
				targetPos = this._targetList[0].transform.position;
		}
		
		if(_hero)
			targetPos.z -= _Gap;
		else
			targetPos.z += _Gap;
		
		lastSqrMag = float.PositiveInfinity;
		
		return true;
	}

	//===========================================================================================================
	// 각종 Effect 
	//===========================================================================================================

	private void SetDefaultEffect()
	{
		// Both teleport objects are attached through CFunc.ENodeAttach and start inactive, ready
		// to be switched on by callers.
		_teleportEffect1 = Instantiate(Resources.Load("Effect/teleport")) as GameObject;
		_teleportEffect1.name = "teleport";
		CFunc.ENodeAttach(_teleportEffect1);
		_teleportEffect1.SetActive(false);
		
		_teleportEffect2 = Instantiate(Resources.Load("Effect/teleport")) as GameObject;
		_teleportEffect2.name = "teleport";
		CFunc.ENodeAttach(_teleportEffect2);
		_teleportEffect2.SetActive(false);
		
		// The dash trail follows effect_dummy_trail with its TrailRenderer disabled. SetDashEffect
		// toggles it.
		_dashTrailEffect = Instantiate(Resources.Load("Effect/dash_trail")) as GameObject;
		_dashTrailEffect.name = "dash";
		_dashTrailEffect.transform.parent = effect_dummy_trail;
		_dashTrailEffect.transform.localPosition = Vector3.zero;
		_dashTrailEffect.GetComponent<TrailRenderer> ().enabled = false;
	}

	private void SetCommonDefenseHitEffect()
	{
		GameObject commonEffect = null;
		commonEffect = Instantiate(Resources.Load("Effect/defense")) as GameObject;
		commonEffect.name = "defense";

		GameObject effectObj = CFunc.GetChild(gameObject, "effect_dummy_Defense");
		if(!effectObj) return;

		commonEffect.transform.parent = effectObj.transform;
		commonEffect.transform.localPosition = new Vector3(0,0,0);
		
		// Non-heroes clear the effect's y rotation. Scale then follows this mob's data size.
		if(!Hero)
		{
			Vector3 vRotation = commonEffect.transform.localRotation.eulerAngles;
			vRotation.y = 0;
			commonEffect.transform.localRotation = UnityEngine.Quaternion.Euler(vRotation);
		}
		
		commonEffect.transform.localScale = new Vector3(_state.MyData.Size, _state.MyData.Size, _state.MyData.Size);
	}

	public void SetCommonDefenseEffect()
	{
		GameObject commonEffect = null;
		commonEffect = Instantiate(Resources.Load("Effect/defense")) as GameObject;
		commonEffect.name = "defense";

		GameObject effectObj = CFunc.GetChild(gameObject, "effect_dummy_Defense");
		if(!effectObj) return;

		commonEffect.transform.parent = effectObj.transform;
		commonEffect.transform.localPosition = new Vector3(0,0,0);

		if(!Hero)
		{
			Vector3 vRotation = commonEffect.transform.localRotation.eulerAngles;
			vRotation.y = 0;
			commonEffect.transform.localRotation = UnityEngine.Quaternion.Euler(vRotation);
		}

		commonEffect.transform.localScale = new Vector3(_state.MyData.Size, _state.MyData.Size, _state.MyData.Size);
		// On top of the hit variant, a voluntary defense grants the defense skill point bonus and
		// adds a concentration effect on the body.
		_cal.SetPlusSkillPoint(Stat.MyData.GetMagicPointOnDefence);
		GameObject imsi = Instantiate(Resources.Load("Effect/concentration")) as GameObject;
		imsi.name = "concentration";
		
		imsi.transform.parent = CFunc.GetBodyDummy(this, 3);
		imsi.transform.localPosition = new Vector3(0,0,0);



	}

	private void SetCommonHitEffect(Body Attacker)
	{
		int imsiImage1 = -1;
		int imsiImage2 = -1;
		// Hit effect ids are stored as strings and parsed per attacker SkillMode. Any mode other
		// than Skill00 or Skill01 uses the normal attack data.
		if (Attacker.SkillMode == SkillModeType.Skill00) {
			imsiImage1 = int.Parse (Attacker.Stat.SkillData0.HitEffectImage1);
			imsiImage2 = int.Parse (Attacker.Stat.SkillData0.HitEffectImage2);
		}
		else if (Attacker.SkillMode == SkillModeType.Skill01) {
			imsiImage1 = int.Parse (Attacker.Stat.SkillData1.HitEffectImage1);
			imsiImage2 = int.Parse (Attacker.Stat.SkillData1.HitEffectImage2);
		}
		else {
			imsiImage1 = int.Parse(Attacker.Stat.AttackData.HitEffectImage1);
			imsiImage2 = int.Parse(Attacker.Stat.AttackData.HitEffectImage2);
		}

		// An id of -1 means no effect in that slot. Each of the two slots spawns at most one
		// effect.
		if (imsiImage1 != -1) {
			EffectData.EffectInfo? EffectInfo00 = EffectData.I.GetEffect (imsiImage1);
			if (EffectInfo00 != null) {
				string nameShow1 = CFunc.SetString (new string[]{"Effect/", EffectInfo00.Value.EffectName});
				GameObject commonEffect = Instantiate (Resources.Load (nameShow1)) as GameObject;
				commonEffect.name = "hit00"; 

				commonEffect.transform.parent = CFunc.GetBodyDummy (this, EffectInfo00.Value.keyPoint);
				commonEffect.transform.localPosition = Vector3.zero;
				
				Vector3 localPos2 = Vector3.zero;
				localPos2.x = commonEffect.transform.localPosition.x;
				// The effect is lowered by the attacker's Height, not this body's, then raised by
				// 0.2.
				localPos2.y = commonEffect.transform.localPosition.y - Attacker.Stat.MyData.Height;
				localPos2.z = commonEffect.transform.localPosition.z;
				
				// 그밖에 데이터화 시키지 않으면, boss의 위치가 같이 이동하지 않는 위치처럼, 같이 적용되지 않는 문제점이 있음 
				localPos2.y = localPos2.y + 0.2f;
				commonEffect.transform.localPosition = localPos2;
				commonEffect.transform.forward = transform.forward;
				// A boss attacker's effect is scaled by this body's size, any other by the
				// attacker's size.
				if (Attacker.IsBoss) {
					CFunc.ReLocalScale (commonEffect, _state.MyData.Size); 
				} else {
					CFunc.ReLocalScale (commonEffect, Attacker.Stat.MyData.Size); 
				}
			}
		}

		if (imsiImage2 != -1) {
			EffectData.EffectInfo? EffectInfo01 = EffectData.I.GetEffect (imsiImage2);
			if (EffectInfo01 != null) {
				string nameShow1 = CFunc.SetString (new string[]{"Effect/", EffectInfo01.Value.EffectName});
				GameObject commonEffect = Instantiate (Resources.Load (nameShow1)) as GameObject;
				commonEffect.name = "hit01"; 
				
				commonEffect.transform.parent = CFunc.GetBodyDummy (this, EffectInfo01.Value.keyPoint);
				commonEffect.transform.localPosition = Vector3.zero;
				
				Vector3 localPos2 = Vector3.zero;
				localPos2.x = commonEffect.transform.localPosition.x;
				localPos2.y = commonEffect.transform.localPosition.y - Attacker.Stat.MyData.Height;
				localPos2.z = commonEffect.transform.localPosition.z;
				
				// 그밖에 데이터화 시키지 않으면, boss의 위치가 같이 이동하지 않는 위치처럼, 같이 적용되지 않는 문제점이 있음 
				localPos2.y = localPos2.y + 0.2f;
				commonEffect.transform.localPosition = localPos2;
				commonEffect.transform.forward = transform.forward;
				
				if (Attacker.IsBoss) {
					CFunc.ReLocalScale (commonEffect, _state.MyData.Size); 
				} else {
					CFunc.ReLocalScale (commonEffect, Attacker.Stat.MyData.Size); 
				}
				
			}
		}

		// The HUD hit flash for this slot shows only when the attacker is not a hero and this body
		// is not flagged dead.
		if(!Attacker.Hero && !IsDie) 
			CFunc.GetHUDC().SetEffectUIHit(eSlotNum);
	}


	private void SetCriHitEffect(Body Attacker)
	{
		GameObject commonEffect = null;
		commonEffect = Instantiate(Resources.Load("Effect/crihit")) as GameObject;
		commonEffect.name = "crihit";
		// Placed in world space at effect_dummy_01 without a parent, so it does not follow the
		// body.
		commonEffect.transform.position = effect_dummy_01.position;
		CFunc.ReLocalScale(commonEffect, Attacker.Stat.MyData.Size);
	}
	
	public void SetDashEffect(bool isStart)
	{
		// Bodies set up without default effects have no trail and are ignored.
		if(!_dashTrailEffect) return;
		
		TrailRenderer remain01 = _dashTrailEffect.GetComponent<TrailRenderer>() as TrailRenderer;
		if(remain01)
		{
			if(isStart)
			{
				remain01.enabled = true;
			}
			else
			{
				remain01.enabled = false;
			}
		}
	}
	
	//===========================================================================================================
	// Hp 0 이하 
	//===========================================================================================================
	public void DieBack()
	{
		// Guarded by OneDie, so a second call does nothing, even when the first stopped early in
		// FinishDieMeshFade.
		if(!OneDie)
		{
			// A Rating of 3 or below gets one scrap effect, higher ratings the other. Either is
			// placed 0.5 above the body, and with no parent the local position equals the world
			// position.
			if (Stat.MyData.Rating <= 3) {
				GameObject effect = Instantiate(Resources.Load("Effect/scap_test")) as GameObject;	
				effect.name = "scap_test";
				vDieEffectPos = this.transform.position;
				
				vDieEffectPos.y = vDieEffectPos.y+0.5f;
				
				effect.transform.localPosition = vDieEffectPos;
				
			} else {
				GameObject effect = Instantiate(Resources.Load("Effect/scap_s_test")) as GameObject;	
				effect.name = "scap_s_test";
				vDieEffectPos = this.transform.position;
				
				vDieEffectPos.y = vDieEffectPos.y+0.5f;
				effect.transform.localPosition = vDieEffectPos;
			}
			// Calls the fade-finish step directly, so this path removes the body without the mesh
			// fade.
			FinishDieMeshFade();
			OneDie = true;
		}	
	}

	/// <summary>
	/// 아드벤티지 계산을 추가합니다.
	/// 추가되는 능력치는 인벤토리에 장착된 아이템 이펙트 보너스와 같은 방식으로 추가됩니다.
	/// </summary>
	/// <param name="positionIndex">0 ~ 3</param>
	/// <param name="mobInfo">Mob info.</param>
	void AdvantageSetMobInfoAtPosition(int positionIndex, ref MobData.MobInfo mobInfo) {
		BattlePosAdvantageData.AdvantageInfo? advantageInfo =  BattlePosAdvantageData.I.GetPosAdvantageInfosInfo(positionIndex);
		if (advantageInfo.HasValue == false) {
			return;
		}
		BattlePosAdvantageData.AdvantageInfo posAdvantageInfo = advantageInfo.Value;

		// Bonuses are fractions of the base value, truncated to int. Attack 100 with a bonus of
		// 0.15 becomes 115, while a 0.1 bonus on a value of 9 adds 0. A missing entry leaves the
		// stats unchanged.
		mobInfo.Attack  += (int)(mobInfo.Attack * posAdvantageInfo.DamageBonus);
		mobInfo.Defense += (int)(mobInfo.Defense * posAdvantageInfo.DefenceBonus); 
		mobInfo.Hp += (int)(mobInfo.Hp * posAdvantageInfo.StaminaBonus); 
	}

	/// <summary>
	/// 버프 이펙트 보이기/감추기
	/// </summary>
	/// <param name="isHide">If set to <c>true</c> is hide.</param>
	public void HideBuffEffect(bool isHide) {
		// isHide is passed straight to SetActive, so true activates the effects and false
		// deactivates them. Null entries are skipped.
		foreach (var item in this.buffEffects.Values) {
			if (item != null) {
				if (item.activeSelf != isHide) {
					item.SetActive (isHide);
				}
			}
		}
	}

	/// <summary>
	/// 버프 이펙트들을 제거합니다.
	/// </summary>
	/// <param name="haveBuffCount">나한테 적용중인 버프 개수.</param>
	public void DeleteBuffEffect(IDictionary<int,int> haveBuffCount){
		// Keys are collected first because the map cannot be modified while it is being
		// enumerated. Every effect whose ImageIndex is absent from haveBuffCount is removed.
		List<int> removeKeyList = new List<int>();
		foreach (var key in buffEffects.Keys) {
			if (!haveBuffCount.ContainsKey(key)) {
				removeKeyList.Add(key);
			}
		}
		
		for (int i = 0; i< removeKeyList.Count; i++) {
			int removeKey = removeKeyList[i];
			GameObject effect = buffEffects[removeKey];
			if(effect) {
				// Effects that have a DeleteTime component are destroyed after its lifetime,
				// others at once. The map entry is removed immediately in both cases.
				DeleteTime deleteTime = effect.GetComponent<DeleteTime>();
				if (deleteTime != null) {
					StartCoroutine (DelayDeleteBuff (effect, deleteTime.m_fLifeTime));
				} else {
					Destroy(effect);
				}
			}
			buffEffects.Remove(removeKey);
		}
		
		removeKeyList.Clear ();
	}


	private IEnumerator DelayDeleteBuff(GameObject effect, float time) {
		yield return new WaitForSeconds (time);
		Destroy (effect);
	}
	
	/// <summary>
	/// 보이기 / 안보이기.
	/// </summary>
	/// <param name="visible">If set to <c>true</c> visible.</param>
	public void SetVisible(bool visible) {
		// Visibility is switched by deactivating the mesh GameObjects, not the renderers. Nothing
		// happens after Delete has nulled the list.
		if (AlphaMeshList != null) {
			for(int i = 0; i < AlphaMeshList.Count; i++) {
				SkinnedMeshRenderer skinMesh = AlphaMeshList [i].GetComponent<SkinnedMeshRenderer> ();
				if (skinMesh) {
					if (skinMesh.gameObject.activeSelf != visible) {
						skinMesh.gameObject.SetActive(visible);
					}
				}
				
				MeshRenderer mesh = AlphaMeshList [i].GetComponent<MeshRenderer> ();
				if (mesh) {
					if (mesh.gameObject.activeSelf != visible) {
						mesh.gameObject.SetActive(visible);
					}
				}
			}
		}
	}
	
	//===========================================================================================================
	// Id or Ad buff attack
	//===========================================================================================================
	public void SetAttackBuffHit(bool check = false)
	{
		// Runs only when check is true. The roll uses the current SkillMode's chance; any other
		// mode has a chance of 0.
		if (check) {
			int attackBuffChance = 0;
			
			if (_SkillMode == EUtil.SkillModeType.Attack) {
				attackBuffChance = _state.AttackData.AttackBuffChance;
			} else if (_SkillMode == EUtil.SkillModeType.Skill00) {
				attackBuffChance = _state.SkillData0.AttackBuffChance;
			} else if (_SkillMode == EUtil.SkillModeType.Skill01) {
				attackBuffChance = _state.SkillData1.AttackBuffChance;
			}
			
			// Random.Range with ints returns 0 to 99, so a chance of 30 succeeds 30 times in 100,
			// 0 never succeeds, and 100 always does.
			int value = UnityEngine.Random.Range (0, 100);
			// A flag set from a PvP command forces the buff regardless of the roll and is consumed
			// when it fires.
			if (IsCommandAttackBuffApply || value < attackBuffChance) {
				IsCommandAttackBuffApply = false;
				if (TargetList.Count > 0) {
					for (int i = 0; i < TargetList.Count; i++) {
						TargetList [i].SetBuffHit (this);
					}
				}
			}
		}
	}
	
	public void SetAddBuffHit(bool check = false)
	{
		if (check) {
			int addBuffChance = 0;
			if (_SkillMode == EUtil.SkillModeType.Attack) {
				addBuffChance = _state.AttackData.AddBuffChance;
			} else if (_SkillMode == EUtil.SkillModeType.Skill00) {
				addBuffChance = _state.SkillData0.AddBuffChance;
			} else if (_SkillMode == EUtil.SkillModeType.Skill01) {
				addBuffChance = _state.SkillData1.AddBuffChance;
			}
			
			int value = UnityEngine.Random.Range (0, 100);
			// Same roll as SetAttackBuffHit, using the add-buff chance, the add-buff flag and
			// AddBuffTargetList.
			if (IsCommandAddBuffApply || value < addBuffChance) {
				IsCommandAddBuffApply = false;
				if (AddBuffTargetList.Count > 0) {
					for (int i = 0; i < AddBuffTargetList.Count; i++) {
						AddBuffTargetList [i].SetBuffHit (this, true);
					}
				}
			}
			// The list is emptied whenever check is true, whether or not buffs were applied.
			AddBuffTargetList.Clear ();
		}
	}
	// =========================================================================================================
	// other
	// =========================================================================================================
	public void SetOrdering()
	{
		// Repeated calls start overlapping timers, and the earliest one clears the flag.
		_MyOrdering = true;
		StartCoroutine(OrderingTimer());
	}
	
	IEnumerator OrderingTimer()
	{
		float _Timer = 0.3f;
		
		yield return new WaitForSeconds(_Timer);
		_MyOrdering = false;
	}
	
	//===========================================================================================================
	// 서버컨텐츠 - Command
	//===========================================================================================================
	public void FireNextTurnActionCommand() {
		ActionCommand actionCommand = new ActionCommand ();
		actionCommand.Clear ();
		// Sends only HP and skill point sync data with the NextTurn type, and no targets.
		actionCommand.syncHP = this._state.HP;
		actionCommand.syncMP = this._state.SkillPoint;
		actionCommand.attackerSlot = this._eSlotNum;
		actionCommand.actionType = EUtil.PvpActionType.NextTurn;

		Managers.I.Web.SendPvpAction (actionCommand);
	}

	public ActionCommand MakeActionCommand(EUtil.EMobState eMobState, bool isDummyTest = false) {
		ActionCommand actionCommand = new ActionCommand();
		actionCommand.Clear ();
		actionCommand.attackerSlot = this._eSlotNum;
		actionCommand.syncHP = this._state.HP;
		actionCommand.syncMP = this._state.SkillPoint;
		// A Defense command carries only the sync data and its type. Every other state rolls buffs
		// and lists targets.
		if (eMobState != EMobState.Defense) {
			int addBuffChance = 0;
			int attackBuffChance = 0;
			
			// A SkillMode other than the three leaves actionType as Clear set it and both chances
			// at 0.
			if(this._SkillMode == EUtil.SkillModeType.Attack)
			{
				actionCommand.actionType = EUtil.PvpActionType.Attack;
				addBuffChance = _state.AttackData.AddBuffChance;
				attackBuffChance = _state.AttackData.AttackBuffChance;
			}else if(this._SkillMode == EUtil.SkillModeType.Skill00)
			{
				actionCommand.actionType = EUtil.PvpActionType.Skill1;
				addBuffChance = _state.SkillData0.AddBuffChance;
				attackBuffChance = _state.SkillData0.AttackBuffChance;
			}else if(this._SkillMode == EUtil.SkillModeType.Skill01)
			{
				actionCommand.actionType = EUtil.PvpActionType.Skill2;
				addBuffChance = _state.SkillData1.AddBuffChance;
				attackBuffChance = _state.SkillData1.AttackBuffChance;
			}
			
			
			
			// Same 0 to 99 roll as SetAttackBuffHit. Each buff kind is rolled independently.
			int value = UnityEngine.Random.Range (0, 100);
			if (value < attackBuffChance) {
				actionCommand.attackBuffApply = true;
			}
			
			value = UnityEngine.Random.Range (0, 100);
			if (value < addBuffChance) {
				actionCommand.addBuffApply = true;
			}
			
			
			// Outside dummy tests, the rolled outcomes are stored, so later SetAttackBuffHit and
			// SetAddBuffHit calls apply exactly what the command reported.
			if (isDummyTest == false) {
				this.IsCommandAttackBuffApply = actionCommand.attackBuffApply;
				this.IsCommandAddBuffApply = actionCommand.addBuffApply;
			}
			
			for(int i = 0; i < this.TargetList.Count; i++) {
				Body target = this.TargetList[i];
				ActionTarget actionTarget = new ActionTarget();
				actionTarget.targetSlot = target.eSlotNum;
				
				// Damage, critical and miss for each target are computed now by the target's
				// Calculator and written into the ActionTarget.
				target.Cal.GetActionCommandDamage(this, ref actionTarget.Damage, ref actionTarget.Cri, ref actionTarget.Miss, isDummyTest);
				// targetEnemy is true when attacker and target differ in Hero. It is overwritten
				// for each target, so the last target decides the final value.
				if (this.Hero) {
					if (target.Hero) {
						actionCommand.targetEnemy = false;
					} else {
						actionCommand.targetEnemy = true;
					}
				} else {
					if (target.Hero) {
						actionCommand.targetEnemy = true;
					} else {
						actionCommand.targetEnemy = false;
					}
				}
				actionCommand.targetSlotList.Add(actionTarget);
			}
			
			// The add-buff targets are encoded the same way, with slots only and the side taken
			// from the last target.
			for(int i = 0; i < this.AddBuffTargetList.Count; i++) {
				Body target = this.AddBuffTargetList[i];
				if (this.Hero) {
					if (target.Hero) {
						actionCommand.addBuffTargetEnemy = false;
					} else {
						actionCommand.addBuffTargetEnemy = true;
					}
				} else {
					if (target.Hero) {
						actionCommand.addBuffTargetEnemy = true;
					} else {
						actionCommand.addBuffTargetEnemy =false;
					}
				}
				actionCommand.addBuffTargetSlotList.Add(target.eSlotNum);
			}
		} else {
			actionCommand.actionType = EUtil.PvpActionType.Defense;
		}
		return actionCommand;
	}
	
	public void FireActionCommand(EUtil.EMobState eMobState) {
		// Builds the command from the current state and sends it without a dummy flag, so the buff
		// flags on this body are updated as well.
		ActionCommand actionCommand = MakeActionCommand(eMobState);
		
		Managers.I.Web.SendPvpAction (actionCommand);
	}
	
	// =========================================================================================================
	// 몬스터 상태에 따른 데미지 텍스트
	// =========================================================================================================
	public void AddDamageText(EUtil.DamageType dType, float damageAmount)
	{
		GameObject _damageLabel = CFunc.GetDamageLabelPrefab ();
		// Damage is floored before display: 12.9 shows 12, and -0.5 shows -1.
		int addAmount = (int) System.Math.Floor (damageAmount);
		GameObject pLabel = (GameObject) Instantiate (_damageLabel); 

		UIDamageLabel label = pLabel.GetComponent<UIDamageLabel>();
		label.transform.parent = CFunc.GetHUDDamageInfos().transform;
		label.Setup(this, _hero, dType, addAmount);
	}
	
	public void AddBuffText(string buffName, EUtil.BuffEffectKind buffKind)
	{
		StartCoroutine (SetBuffText (buffName, buffKind));
	}

	private IEnumerator SetBuffText(string buffName, EUtil.BuffEffectKind buffKind)
	{
		// Only one buff label per body is shown at a time. Each label holds the slot for 0.5 s,
		// and a busy body retries every 0.1 s by starting a new coroutine, so simultaneous buffs
		// appear at least 0.5 s apart, in no guaranteed order.
		if (this.isBuffLabelTextOn == false) {
			this.isBuffLabelTextOn = true;
			GameObject _damageLabel = CFunc.GetDamageLabelPrefab ();
			GameObject pLabel = (GameObject)Instantiate (_damageLabel); 
			pLabel.transform.parent = CFunc.GetHUDDamageInfos().transform;
			UIDamageLabel label = pLabel.GetComponent<UIDamageLabel> ();
			label.SetBuff (this, buffName, buffKind);

			yield return new WaitForSeconds(0.5f);
			this.isBuffLabelTextOn = false;

		} else {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(SetBuffText(buffName, buffKind));
		}
	}
}
