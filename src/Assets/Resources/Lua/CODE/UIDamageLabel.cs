/*
 * Shows a floating combat-text label over a battle unit and lets it drift upward in GUI space.
 * Setup (damage, critical, miss, disable, recovery) or SetBuff (buff or debuff name) picks the
 * text, font size and gradient colours and stores the target. Start and then each LateUpdate
 * project the unit's anchor point from the unit's world camera into the GUI camera. LateUpdate
 * waits delayTime before it enables the label, its TweenAlpha and DeleteTime and starts the rise.
 * Setup or SetBuff must run before Start, because Start reads _target at once.
 */
using UnityEngine;

public class UIDamageLabel : MonoBehaviour
{
	public float delayTime;
	public float buffDelayTime = 0.5f;
	public float moveSpeed = 10.0f;
	public float buffMoveSpeed = 10.0f;

	public int commonFontSize = 70; 
	public int criticalFontSize = 70;
	public int missFontSize = 70;
	public int disableFontSize = 70;
	public int recoveryFontSize = 70;
	public int buffFontSize = 30;

	public Color greenTop = new Color(100/255f,255/255f,0/255f);
	public Color greenBottom = new Color(0/255f,150/255f,0/255f);
	public Color redTop = new Color(255/255f,0/255f,0/255f);
	public Color redBottom = new Color(110/255f,0/255f,0/255f);
	public Color purpleTop = new Color(255/255f,0/255f,200/255f);
	public Color purpleBottom = new Color(95/255f,10/255f,128/255f);
	public Color blueTop = new Color(0/255f,100/255f,255/255f);
	public Color blueBottom = new Color(0/255f,50/255f,128/255f);
	public Color yellowTop = new Color(240/255f,250/255f,0/255f);
	public Color yellowBottom = new Color(255/255f,150/255f,0/255f);


	Camera _worldCam;
	Camera _guiCam;


	protected Body _target;
	protected bool IsHero;

	EUtil.DamageType damageType;

	int idamageAmount;
	UILabel pLabel;

	private float flHeight = 2.0f;
	private float fhHeight = 3.0f;

	private Color cMyMob = new Color(1,0	,0	,1);
	private Color cEnemyMob = new Color(1,1	,1	,1);
	private Color cPurple = new Color(1,0	,227/255f	,1);

	float riseDeltaY;
	float curTime;


	private Vector3 vlocalScale = new Vector3(1.0f, 1.0f, 1.0f);
	
	Vector3 OriginPos = Vector3.zero;
	Vector3 increasePos = Vector3.zero;
	void Start ()
	{
		// _target comes from Setup or SetBuff; if neither ran first, this line throws.
		gameObject.name = _target.name;
		riseDeltaY = 0.0f;

		transform.localScale = vlocalScale;
		transform.localPosition = Vector3.zero;

		_worldCam = NGUITools.FindCameraForLayer(_target.gameObject.layer);
		_guiCam = NGUITools.FindCameraForLayer(gameObject.layer);


		Vector3 worldPos = Vector3.zero;
		// A boss in a boss raid anchors at the shared boss target point raised 10 units. Any other
		// unit anchors at its own position raised 2 units, or 3 units for a non-hero in an odd
		// slot (ONE, THREE, FIVE, SEVEN).
		if( Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid && _target.IsBoss == true)
		{
			worldPos = Managers.I.BossRaid.BossTargetPos;
			worldPos.y += 10.0f;
		}
		else
		{
			worldPos = _target.transform.position;

			float fCalcHeight = flHeight;
			if( !_target.Hero )
			{
				switch( _target.eSlotNum )
				{
				case EUtil.MobSlot.ONE:
				case EUtil.MobSlot.THREE:
				case EUtil.MobSlot.FIVE:
				case EUtil.MobSlot.SEVEN:
					fCalcHeight = fhHeight;
					break;
				default:
					break;
				}
			}
			worldPos.y += fCalcHeight;
		}
		  
		Vector3 viewportPos = _worldCam.WorldToViewportPoint(worldPos);
		// The unit's screen position is carried from its world camera into the GUI camera's space,
		// so the label sits over the unit whatever the two cameras are.
		Vector3 guiPos = _guiCam.ViewportToWorldPoint(viewportPos);

		// Flattened onto the GUI plane so the label's depth does not depend on the world point's
		// depth.
		guiPos.z = 0;
		transform.position = guiPos;

		OriginPos = transform.localPosition;
	}

	/// <summary>
	/// Only clears the cached cameras; LateUpdate looks them up again while the target still
	/// exists.
	/// </summary>
	public void Delete()
	{
		_worldCam = null;
		_guiCam = null;
	}

	public void Setup(Body pTarget, bool isHero, EUtil.DamageType dType, int damageAmount)
	{
		pLabel = transform.FindChild("Text").GetComponent<UILabel>();
		_target = pTarget;
		IsHero = isHero;
		damageType =  dType;

		idamageAmount = damageAmount;

		string strText;

		EUtil.TextColorType colorType = EUtil.TextColorType.Yellow;

		switch( dType )
		{
		case EUtil.DamageType.Common :
			
			// Common hits above 3200 are tinted purple, the rest red: 3500 shows purple and 3200
			// shows red.
			if( idamageAmount > 3200 )
			{
				colorType = EUtil.TextColorType.Purple;
			}
			else
			{
				colorType = EUtil.TextColorType.Red;
			}

			pLabel.fontSize = commonFontSize;
			pLabel.text = damageAmount.ToString();
			break;
		case EUtil.DamageType.Critical :

			pLabel.fontSize = criticalFontSize;
			strText = string.Format("{0}\n{1}", LangData.Get("Text_179"), damageAmount);
			pLabel.text = strText;
			colorType = EUtil.TextColorType.Yellow;
			break;
		case EUtil.DamageType.Miss :

			pLabel.fontSize = missFontSize;

			colorType = EUtil.TextColorType.Blue;
			pLabel.text = LangData.Get("Text_182");
			break;
		case EUtil.DamageType.DisableDamage:

			pLabel.fontSize = disableFontSize;
			colorType = EUtil.TextColorType.Yellow;
			pLabel.text = LangData.Get("Text_180");
			break;
		case EUtil.DamageType.Recovery :

			pLabel.fontSize = recoveryFontSize;
			pLabel.text = damageAmount.ToString() + " " + LangData.Get("Text_181");
			colorType = EUtil.TextColorType.Green;
			break;
		// Any other type keeps the prefab text and gets the yellow gradient set above.
		default:

			break;
		}

		SetTextColor(colorType);
	}

	public void SetBuff(Body pTarget, string buffName, EUtil.BuffEffectKind buffKind)
	{
		pLabel = transform.FindChild("Text").GetComponent<UILabel>();
		damageType =  EUtil.DamageType.Buff;
		_target = pTarget;
		pLabel.fontSize = buffFontSize;
		// Buff labels use buffDelayTime (0.5 by default) in place of the inspector delay, so they
		// appear after a short wait.
		delayTime = buffDelayTime;
		
		EUtil.TextColorType colorType = EUtil.TextColorType.Green;
		if (buffKind == EUtil.BuffEffectKind.Debuff)
			colorType = EUtil.TextColorType.Red;
		else
			colorType = EUtil.TextColorType.Green;
		
		pLabel.text = buffName;

		// The label, its fade and its DeleteTime are switched off so nothing shows or expires
		// before LateUpdate passes delayTime and turns them back on.
		pLabel.enabled = false;

		pLabel.transform.GetComponent<TweenAlpha>().enabled = false;
		GetComponent<DeleteTime>().enabled = false;

		SetTextColor(colorType);
	}

	void SetTextColor(EUtil.TextColorType nColorType)
	{
		// The base colour is reset to white before the gradient ends are set for the chosen
		// colour. Purple gets a white effect colour and every other case gets black.
		pLabel.color = Color.white;

		switch( nColorType )
		{
		case EUtil.TextColorType.Green :
			pLabel.gradientTop = greenTop;
			pLabel.gradientBottom = greenBottom;
			pLabel.effectColor = Color.black;
			break;
		case EUtil.TextColorType.Red :
			pLabel.gradientTop = redTop;
			pLabel.gradientBottom = redBottom;
			pLabel.effectColor = Color.black;
			break;
		case EUtil.TextColorType.Purple :
			pLabel.gradientTop = purpleTop;
			pLabel.gradientBottom = purpleBottom;
			pLabel.effectColor = Color.white;
			break;
		case EUtil.TextColorType.Blue :
			pLabel.gradientTop = blueTop;
			pLabel.gradientBottom = blueBottom;
			pLabel.effectColor = Color.black;
			break;
		case EUtil.TextColorType.Yellow :
			pLabel.gradientTop = yellowTop;
			pLabel.gradientBottom = yellowBottom;
			pLabel.effectColor = Color.black;
			break;
		default:
			break;
		}
	}


	void LateUpdate () 
	{
		// A destroyed target compares equal to null in Unity, so the label stops moving but stays
		// in place.
		if(_target == null)
		{
			return;
		}

		if( _worldCam == null )
		{
			_worldCam = NGUITools.FindCameraForLayer(_target.gameObject.layer);
		}

		if( _guiCam == null )
		{
			_guiCam = NGUITools.FindCameraForLayer(gameObject.layer);
		}

		// curTime counts from the first LateUpdate. Until it reaches delayTime the label is left
		// hidden at the spot Start placed it.
		curTime += Time.deltaTime;
		if( curTime < delayTime )
		{
			return;
		}

		pLabel.enabled = true;
		
		pLabel.transform.GetComponent<TweenAlpha>().enabled = true;
		GetComponent<DeleteTime>().enabled = true;

		Vector3 worldPos = Vector3.zero;
		if( Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid && _target.IsBoss == true)
		{
			worldPos = Managers.I.BossRaid.BossTargetPos;
			worldPos.y += 10.0f;
		}
		else
		{
			// Same anchor rules as in Start, re-evaluated each frame so the label follows a moving
			// unit.
			worldPos = _target.transform.position;

			float fCalcHeight = flHeight;
			if( !_target.Hero )
			{
				switch( _target.eSlotNum )
				{
				case EUtil.MobSlot.ONE:
				case EUtil.MobSlot.THREE:
				case EUtil.MobSlot.FIVE:
				case EUtil.MobSlot.SEVEN:
					fCalcHeight = fhHeight;
					break;
				default:
					break;
				}
			}
			worldPos.y += fCalcHeight;
		}

		Vector3 viewportPos = _worldCam.WorldToViewportPoint(worldPos);
		Vector3 guiPos = _guiCam.ViewportToWorldPoint(viewportPos);

		guiPos.z = 0;
		transform.position = guiPos;

		// Buff labels rise at moveSpeed and all other types at buffMoveSpeed.
		float speed = damageType == EUtil.DamageType.Buff ? moveSpeed :  buffMoveSpeed;
		// riseDeltaY grows linearly with time and the position was just reset to the anchor, so
		// the label climbs at a steady rate above it. With speed 10 it reaches 10 after one
		// second, an offset of 100 local units.
		riseDeltaY += Time.deltaTime * speed;
		
		increasePos.x = transform.localPosition.x;
		increasePos.y = transform.localPosition.y + (riseDeltaY * 10) ;
		increasePos.z = transform.localPosition.z;

		transform.localPosition = increasePos;
	}
}
