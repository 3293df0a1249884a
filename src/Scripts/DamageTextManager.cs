/*
 * Shows floating labels for damage numbers and buff names on the HUD. Both Add methods work the
 * same way. They find the HUD child "DamageInfos" and load the "UI/UIDamageLabel" prefab when
 * these are not yet cached. They then put a new copy of the prefab under that child and pass the
 * data to its UIDamageLabel. Delete clears only the root, so the next Add looks it up again.
 */
using UnityEngine;
using EUtil;

public class DamageTextManager : MonoBehaviour
{
	private GameObject _root = null;
	private GameObject _damageLabel = null;

	public virtual void Initialize()
	{
		_root = CFunc.GetChild(CFunc.GetHUD(), "DamageInfos");
	}

	public void AddDamageText(Body pTarget, bool isPlayer, DamageType dType, float damageAmount)
	{
		// Initialize may not have run yet, or Delete may have cleared the root, so the root is
		// looked up here on demand.
		if(_root == null)
			_root = CFunc.GetChild(CFunc.GetHUD(), "DamageInfos");

		// Both Add methods share this one cached prefab, so it is loaded from Resources only once.
		if(_damageLabel == null)
			_damageLabel = Resources.Load("UI/UIDamageLabel", typeof(GameObject)) as GameObject;

		GameObject o = Instantiate(_damageLabel) as GameObject;
		UIDamageLabel new_label = o.GetComponent<UIDamageLabel>();
		new_label.transform.parent = _root.transform;

		// Floor rounds toward negative infinity before the int cast, so 12.9 gives 12, 0.4 gives 0
		// and -0.5 gives -1.
		int damage = (int)System.Math.Floor(damageAmount);

		if (damage > 0)
		{
			new_label.Setup(pTarget, isPlayer,dType, damage);
		}
		else new_label.Setup(pTarget, isPlayer,dType, damage);
	}

	public void AddBuffText(Body pTarget, string buffName, BuffEffectKind buffKind)
	{
		if(_root == null)
			_root = CFunc.GetChild(CFunc.GetHUD(), "DamageInfos");
		
		if(_damageLabel == null)
			_damageLabel = Resources.Load("UI/UIDamageLabel", typeof(GameObject)) as GameObject;
		
		GameObject o = Instantiate(_damageLabel) as GameObject;
		UIDamageLabel new_label = o.GetComponent<UIDamageLabel>();
		// Parenting under the root makes the label part of the HUD's DamageInfos group.
		new_label.transform.parent = _root.transform;
		new_label.SetBuff(pTarget, buffName, buffKind);
	}

	public void Clear()
	{
	}

	void SetupBuffText()
	{

	}

	public virtual void Delete()
	{
		_root = null;
	}

	// Update is called once per frame
	private void Update()
	{

	}
}
